using UnityEngine;
using System.Collections;

public class AdvWait : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        StartCoroutine(LoadDebugScene() );
    }

    // Update is called once per frame
    void Update()
    {

    }

    IEnumerator LoadDebugScene()
    {
        // Waits briefly before fading to the debug scene instead of loading it from Start.
        yield return new WaitForSeconds(0.1f);
        FadeManager.Instance.LoadLevel("adv_debug", ConstManager.FADE_INOUT_SPD);
    }
}

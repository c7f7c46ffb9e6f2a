using Sugoroku.Api;
using Sugoroku.Api.Registration;
using UnityEngine;
    
public class RegistrationRefleshStrategy : MonoBehaviour, IRegistrationRefleshStrategy
{
    // Use this for initialization
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
    }
    
    /// <summary>
    /// Called when the registration is refreshed; returns to the title scene.
    /// </summary>
    public void Execute()
    {
        Debug.Log("RegistrationRefleshStrategy::Execute()");
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("title_sample", ConstManager.FADE_INOUT_SPD);
    }
}

/*
 * Shows a swipe hint in which the finger sprite traces its curved path twice over the arrow
 * sprite, one step per frame. The whole icon then destroys itself.
 */
using UnityEngine;
using System.Collections;

public class SwipeIcon : MonoBehaviour
{
    GameObject YubiObject;
    GameObject YajirushiObject;

    Yubi YubiMove;

    /// <summary>
    /// Keeps the finger one depth above the arrow. This needs the child references set in Start, so
    /// call it only after Start has run.
    /// </summary>
    public void SetDepth(int depth)
    {
        YubiObject.GetComponent<UI2DSprite>().depth = depth + 1;
        YajirushiObject.GetComponent<UI2DSprite>().depth = depth;
    }
	IEnumerator SelfDestroy()
    {
        
        while (true)
        {
            if (YubiMove.Run()) break;
            yield return null;
        }
        
        while (true)
        {
            if (YubiMove.Run()) break;
            yield return null;
        }

        Destroy(this.gameObject);
    }
	void Start () 
    {
        YubiObject = this.gameObject.transform.FindChild("Yubi").gameObject;
        YajirushiObject = this.gameObject.transform.FindChild("Yajirushi").gameObject;

        YubiMove = YubiObject.GetComponent<Yubi>();

        StartCoroutine(SelfDestroy());
    }
	
	
}

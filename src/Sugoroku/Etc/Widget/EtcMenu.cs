/*
 * Sets up the other-menu screen. It hides the sub-header's back button. After half a second it
 * sets the UIAnchor to run only once, so the anchor can keep placing the menu during that first
 * half second.
 */
using UnityEngine;
using System.Collections;
using Sugoroku.Api.Friend;

namespace Sugoroku.Etc.Widget
{
    public class EtcMenu : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            SubHeader SubHeaderCom = GameObject.Find("SubHeader").GetComponent<SubHeader>();
            SubHeaderCom.HideBackButton(true, false);

            StartCoroutine(SetAnchorState());
        }
        
        // Update is called once per frame
        void Update()
        {       
        }

        IEnumerator SetAnchorState()
        {
            yield return new WaitForSeconds(0.5f);

            UIAnchor Anchor = this.gameObject.GetComponent<UIAnchor>();
            Anchor.runOnlyOnce = true;
        }
        
    }
}

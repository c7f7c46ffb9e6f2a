/*
 * When tapped, copies the invite code shown on screen to the clipboard.
 */
using UnityEngine;

namespace Sugoroku.Friend.Invite {
    public class CopyButton : MonoBehaviour {
        // Use this for initialization
        void Start() {
        }

        // Update is called once per frame
        void Update() {
        }

        void OnClick() {
            Debug.Log("Clicked --> " + gameObject.name);
			SoundPlayer.playSoundSE (SoundDefine.SE.TOUCH, true);

			// Reads the Code/Caption label under this button's parent, so the button must stay a
			// sibling of Code.
			UILabel caption = gameObject.transform.parent.Find("Code/Caption").GetComponent<UILabel>();
            UtilsPlugin.SetClipBoard( caption.text );
        }
    }
}

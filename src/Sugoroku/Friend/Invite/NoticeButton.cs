/*
 * On tap, plays the touch sound and opens a notice popup under UI Root that explains how to share
 * the copied code and where to enter one.
 */
using UnityEngine;

namespace Sugoroku.Friend.Invite {
    public class NoticeButton : MonoBehaviour {
        // Use this for initialization
        void Start() {
        }

        // Update is called once per frame
        void Update() {
        }

        void OnClick() {
            Debug.Log("Clicked --> " + gameObject.name);
			SoundPlayer.playSoundSE (SoundDefine.SE.TOUCH, true);
            
            PopupOkMenu instance = PopupOkMenu.createInstance();
            instance.SetPriority(10);
            instance.transform.parent = GameObject.Find("UI Root").transform;
            instance.transform.localScale = new Vector3(1, 1, 1);
            instance.setBodyText("注意事項\nコピーしたコードを、メール等で友達に\n伝えてください。コード入力は、\n「招待コード入力」から行えます。");
            // This popup is given no name or callbacks and is opened directly with null arguments.
            instance.open(null, null);

        }
    }
}

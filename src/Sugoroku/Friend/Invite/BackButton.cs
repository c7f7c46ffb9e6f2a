using UnityEngine;

namespace Sugoroku.Friend.Invite {
    public class BackButton : MonoBehaviour {
        // Use this for initialization
        void Start() {
        }

        // Update is called once per frame
        void Update() {
        }

        /// <summary>
        /// Always returns to the main scene, whichever scene opened this screen.
        /// </summary>
        void OnClick() {
			SoundPlayer.playSoundSE (SoundDefine.SE.TOUCH, true);
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("main", ConstManager.FADE_INOUT_SPD);

        }
    }
}

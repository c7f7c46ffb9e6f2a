/*
 * Once the app version check has an answer, hides or places the invite-code button. On tap it
 * locks input and fades to the invite_code_input scene.
 */
using Sugoroku.Friend.Invite;
using UnityEngine;

public class InviteCodeButton : MonoBehaviour {
    public InviteCodeButton() {
    }

        private int flagSetMenu = -1;

        private void Start() {
        }
        
        private void Update() {
            // Runs every frame until checkForVerUp returns something other than -1; flagSetMenu
            // then becomes 1, so the layout happens only once.
            if(flagSetMenu == -1 && AppVersionChecker.checkForVerUp(Sugoroku.Api.ApiBroker.LatestVersion) != -1){
                if(AppVersionChecker.checkForVerUp(Sugoroku.Api.ApiBroker.LatestVersion) == 1){
                    // 友達を招待するメニューを非表示に
                    this.gameObject.SetActive(false);
                }else{
                    Vector3 pos_search = GameObject.Find("UI Root").transform.Find("Search Button").gameObject.transform.localPosition;
                    Vector3 pos_accep = GameObject.Find("UI Root").transform.Find("Acceptation Button").gameObject.transform.localPosition;
                    float dif = System.Math.Abs( pos_search.y - pos_accep.y );
                    // Puts the button two steps below Search, using the Search-to-Acceptation gap
                    // as the step: Search y 100 and Acceptation y 40 give a gap of 60 and a y of
                    // -20.
                    this.gameObject.transform.localPosition = new Vector3( pos_search.x, pos_search.y - dif*2.0f, pos_search.z );
                }
                flagSetMenu = 1;
            }
        }

        private void OnClick() {
            Debug.Log("Clicked --> " + gameObject.name);
            // Footer touch and every collider under UI Root are turned off, so no second tap lands
            // during the fade.
            FooterConfig.IsEnableTouch = false;
            var root = GameObject.Find("UI Root");
            if (root != null) {
                SceneTransit.SetAllCollider(root, false);
            }
            SoundPlayer.playSoundSE(SoundDefine.SE.TOUCH, true);
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("invite_code_input", ConstManager.FADE_INOUT_SPD);
        }
}

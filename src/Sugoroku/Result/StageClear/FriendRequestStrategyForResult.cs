/*
 * Handles the result screen's friend request popup: when it is clicked, the popup and the friend
 * application objects are destroyed and the scene fades to ExitProceed.
 */
using UnityEngine;
using Sugoroku.Friend;

namespace Sugoroku.Result.StageClear
{
    /// <summary>
    /// ステージクリア時のフレンド申請クラス
    /// </summary>
    public class FriendRequestStrategyForResult : FriendRequestStrategy
    {

        /// <summary>
        /// 初期化
        /// </summary>
        private void Start()
        {
        }

        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {
        }

        /// <summary>
        /// ポップアップがクリックされた
        /// </summary>
        public void OnPopupClicked()
        {
            Destroy(GameObject.Find("PopupOkMenu"));
            Destroy(GameObject.Find("Friend Application Context"));
            Destroy(GameObject.Find("Friend Application Controller"));
            // This is the same exit as ResultManager's TransitEnter, with the popup removed as
            // well.
            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("ExitProceed", ConstManager.FADE_INOUT_SPD);
        }
    }
}

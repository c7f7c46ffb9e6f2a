using UnityEngine;

namespace Sugoroku.Card.Widget
{
    /// <summary>
    /// 前画面に戻るボタン
    /// </summary>
    public class BackButton : MonoBehaviour
    {
        /// <summary>
        /// ボタンのロック状態
        /// </summary>
        /// 
        /// <value>
        ///     <c>true</c> if this instance is locked; otherwise, <c>false</c>.
        /// </value>
        public bool IsLocked { set; get; }

        void Start()
        {
            this.IsLocked = false;
        }

        void Update()
        {
        #if (UNITY_ANDROID) && !UNITY_EDITOR
            if ((Application.platform == RuntimePlatform.Android) && (Input.GetKeyUp(KeyCode.Escape)) && (this.IsLocked == false))
            {
                this.OnClick();
            }
        #endif
        }

        /// <summary>
        /// 前画面へ遷移しクリックロックをかける
        /// </summary>
        void OnClick()
        {
            if (this.IsLocked)
            {
                return;
            }

            Debug.Log("Clicked --> " + this.gameObject.name);

            this.IsLocked = true;

            GameObject uiRoot = GameObject.Find("UI Root");

            if(uiRoot != null){
                SceneTransit.SetAllCollider(uiRoot, false);
            }
            CardApplicationController cardApplicationController = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
            cardApplicationController.BackScene();
        }
    }
}

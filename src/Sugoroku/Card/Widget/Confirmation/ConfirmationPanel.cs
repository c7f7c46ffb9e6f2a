/*
 * Prepares the confirmation popup on start. It moves the panel to the world origin and sets its
 * UIPanel depth to 255. It then has the view helper hide the panel, so the popup starts hidden
 * until something shows it.
 */
using UnityEngine;

namespace Sugoroku.Card.Widget.Confirmation
{
    /// <summary>
    /// 確認ポップアップのPanel Widget
    /// </summary>
    public class ConfirmationPanel : MonoBehaviour
    {
        void Start()
        {
            // カードサービス確認ポップアップを無理やり1000DepthでCameraに映るように移動する(Assets/Script/Contact/ContactMenu.cs参考)
            this.gameObject.transform.position = new Vector3(0f, 0f, 0f);

            // depthを無理やり255に変更する(Assets/Script/Contact/ContactMenu.cs参考)
            UIPanel uiPanel = this.gameObject.GetComponent<UIPanel>();
            uiPanel.depth = 255;

            // 色々初期化
            CardConfirmationViewHelper cardConfirmationViewHelper = GameObject.Find("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper>();
            cardConfirmationViewHelper.DisappearConfirmationPanel(this.gameObject);
        }

        void Update()
        {

        }
    }
}

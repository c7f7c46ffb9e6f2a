/*
 * Drives the hand animation for the growing explanation. Start shows the hand only when the second
 * growing explanation has not been played. In that case the first Update opens that explanation
 * and disables the footer, the back button and the confirmation Negative button. It then sets the
 * played flag and saves a tips bit, so this block runs once. On every frame the hand moves down by
 * 0.015 along Y and returns to 0 once below -0.2.
 */
using UnityEngine;

namespace Sugoroku.Card.Widget
{
    /// <summary>
    /// 強化合成の説明  の手アニメーションWidget
    /// </summary>
    public class Hand2DSprite : MonoBehaviour
    {
        private float positionY;

        void Start()
        {
            if (!CardApplicationController.isPlayedCardGrowingAdv2)
            {
                this.gameObject.SetActive(true);
            }
            else
            {
                this.gameObject.SetActive(false);
            }
        }

        void Update()
        {
            if (!CardApplicationController.isPlayedCardGrowingAdv2)
            {
                // 強化合成の説明２ を開く
                CardAdvController advController = GameObject.Find("Card Adv Controller").GetComponent<CardAdvController>();
                advController.OpenCardGrowingAdv2();

                // フッター ロック
                FooterConfig.IsEnableTouch = false;

                // Back ボタン ロック
                UIButton backButton = GameObject.Find("Back Button").GetComponent<UIButton>();
                backButton.isEnabled = false;

                // 確認ポップアップ Negative ボタン ロック
                UIButton negativeButton = GameObject.Find("UI Root/Button Panel/Negative Button").GetComponent<UIButton>();
                negativeButton.isEnabled = false;

                // 無限ループを防ぐために一度だけ行うようにするフラグ
                CardApplicationController.isPlayedCardGrowingAdv2 = true;
                BitFlag.Set(ref SingletonMonoBehaviour<AppSave>.Instance.appsave.TipsViewFlg, 65);
                SingletonMonoBehaviour<AppSave>.Instance.Write();
            }

            // 手アニメーション
            this.positionY -= 0.015f;
            // positionY starts at 0, so the first frame replaces the object's original world Y
            // with -0.015.
            var pos = new Vector3(this.transform.position.x, this.positionY, this.transform.position.z);
            this.transform.position = pos;
            // Starting from 0, fourteen steps of -0.015 reach -0.21, the first value below -0.2,
            // so one cycle lasts 14 frames.
            if (this.positionY < -0.2f)
            {
                this.positionY = 0.0f;
            }
        }
    }
}

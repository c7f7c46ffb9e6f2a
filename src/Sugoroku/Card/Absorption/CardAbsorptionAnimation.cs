using UnityEngine;

namespace Sugoroku.Card.Absorption
{
    /// <summary>
    /// Card absorption animation ("Card Absorption Animation" of the card_absorption scene, shown
    /// after a growing synthesis): once the materials have been absorbed the exp slider grows; when
    /// growing is complete (the slider is done or the character is tapped) the improvement screen
    /// with the grown card follows.
    /// </summary>
    public class CardAbsorptionAnimation : MonoBehaviour
    {
        // 素材を吸収するまでの時間
        private const float ABSORPTION_TIME = 1.0f;

        private bool isCompleted;

        private void Start()
        {
            // Invoked later, so the slider has run its own Start (which hides the gauges) first.
            Invoke("GrowExp", ABSORPTION_TIME);
        }

        private void GrowExp()
        {
            FindObjectOfType<Widget.AvailableExpSlider>().GrowExp();
        }

        /**
         * <summary>経験値成長終了時のイベント処理</summary>
         */
        public void OnCompleteGrowing()
        {
            // A tap and the end of the slider may both come: the scene is changed once.
            if (isCompleted)
            {
                return;
            }
            isCompleted = true;
            CancelInvoke("GrowExp");
            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("card_improvement", ConstManager.FADE_INOUT_SPD);
        }
    }
}

/*
 * Drives the experience gauge shown while one card absorbs others. Start reads the shared card
 * context, sets the slider to the base card's progress toward its next level, and hides the gauge
 * sprites and the result sprite. GrowExp is called from outside; it shows those sprites, writes
 * the gained amount on the label and starts the SetSlider coroutine. SetSlider animates the slider
 * through each gained level and then to the final progress. Every method looks up its objects by
 * scene name, so renaming those objects breaks the lookups.
 */
using UnityEngine;
using System.Collections;
using Sugoroku.Card.Growing;

/// <summary>
/// 受け継ぐ経験値スライダー
/// </summary>
namespace Sugoroku.Card.Absorption.Widget
{
    public class AvailableExpSlider : MonoBehaviour
    {
        /**
         * <summary>コンストラクタ</summary>
         */
        public AvailableExpSlider()
        {
        }

        /**
         * <summary>スタートアップ</summary>
         */
        private void Start()
        {
            // 合成経験コンテキストを取得
            GameObject context = GameObject.Find("Card Application Context");
            // The growing context is a component on the same object as the application context, so
            // both come from the one object found above. The service is built anew from the master
            // card data each time it is needed.
            CardApplicationContext cardApplicationContext = context.GetComponent<CardApplicationContext>();
            CardGrowingContext cardGrowingContext = cardApplicationContext.GetComponent<CardGrowingContext>();
            CardGrowingService cardGrowingService = new CardGrowingService(cardApplicationContext.MasterCardDictionary);

            // The slider sits on this same object, and its value is used as the fraction of the
            // current level already filled.
            UISlider availableExpSlider = this.gameObject.GetComponent<UISlider>();

            // 最大レベルならスライダーMAXに
            if (cardGrowingService.IsMaxLevel(cardGrowingContext.BaseCard))
            {
                // At the top level there is no next level to measure against, so the gauge is
                // shown full.
                availableExpSlider.value = 1.0f;
            }
            else
            {
                // 最大レベルでなければ、必要経験値と現在の経験値を比率化して設定する
                float calculateNecessaryExp = cardGrowingService.CalculateRelativeNecessaryExp(cardGrowingContext.BaseCard);
                Debug.Log("Calculate necessary exp --> " + calculateNecessaryExp);
                float calculateCurrentExp = cardGrowingService.CalculateRelativeCurrentExp(cardGrowingContext.BaseCard);
                Debug.Log("Calculate current exp --> " + calculateCurrentExp);
                // This is the ratio of experience held to experience needed; for example, 30 of
                // 120 gives 0.25.
                availableExpSlider.value = calculateCurrentExp / calculateNecessaryExp;
            }
            Debug.Log("Available exp slider --> " + availableExpSlider.value);

            // 経験値スライダ用背景ゲージを非表示(成長処理まで)
            UI2DSprite backgroundGauge = GameObject.Find("Background 2D Sprite").GetComponent<UI2DSprite>();
            // The gauge sprites and the result sprite stay hidden until GrowExp turns them on.
            backgroundGauge.enabled = false;

            // 経験値スライダ用前景ゲージを非表示(成長処理まで)
            UI2DSprite foregroundGauge = GameObject.Find("Foreground 2D Sprite").GetComponent<UI2DSprite>();
            foregroundGauge.enabled = false;

            // クリックすると成長処理のトリガーを発生させるコンポーネント(成長処理までは非表示)
            UI2DSprite result2DSprite = GameObject.Find("Result 2D Sprite").GetComponent<UI2DSprite>();
            result2DSprite.enabled = false;
        }

        /**
         * <summary>更新</summary>
         */
        private void Update()
        {
        }

        /**
         * <summary>経験値を成長させる</summary>
         */
        public void GrowExp()
        {
            Debug.Log("Grow exp !");

            // 経験値スライダ用背景ゲージを表示
            UI2DSprite backgroundGauge = GameObject.Find("Background 2D Sprite").GetComponent<UI2DSprite>();
            backgroundGauge.enabled = true;
            // Background, foreground and then the label get the depths 256, 257 and 258, so they
            // are layered in that order.
            backgroundGauge.depth = 256;

            // 経験値スライダ用前景ゲージを表示
            UI2DSprite foregroundGauge = GameObject.Find("Foreground 2D Sprite").GetComponent<UI2DSprite>();
            foregroundGauge.enabled = true;
            foregroundGauge.depth = 257;

            // クリックすると成長処理のトリガーを発生させるコンポーネント
            UI2DSprite result2DSprite = GameObject.Find("Result 2D Sprite").GetComponent<UI2DSprite>();
            // The result sprite is enabled here, but SetSlider only makes it rise when a level is
            // gained.
            result2DSprite.enabled = true;

            GameObject context = GameObject.Find("Card Application Context");
            CardApplicationContext cardApplicationContext = context.GetComponent<CardApplicationContext>();
            CardGrowingContext cardGrowingContext = cardApplicationContext.GetComponent<CardGrowingContext>();
            CardGrowingService cardGrowingService = new CardGrowingService(cardApplicationContext.MasterCardDictionary);

            // 経験値スライダに表示するラベルの更新
            UILabel availableLabel = GameObject.Find("Available Label").GetComponent<UILabel>();
            // The label shows the gained experience with a plus sign; an ExpAdd of 40 reads "+40".
            availableLabel.text = "+" + cardGrowingContext.ExpAdd.ToString();
            availableLabel.depth = 258;

            // 成長後の成長レベルを取得
            uint growingLevel = cardGrowingContext.GrowingCard.Level;
            Debug.Log("growing level --> " + growingLevel);
            // 基準カードの最大レベルを取得
            uint maxLevel = cardGrowingService.GetMaxLevel(cardGrowingContext.BaseCard);
            Debug.Log("max level --> " + maxLevel);

            // The fill runs as a coroutine, one slider step per frame, so GrowExp returns at once.
            StartCoroutine(SetSlider());
        }

        /**
         * <summary>経験値バーの設定</summary>
         */
        protected IEnumerator SetSlider()
        {
            // Plays the fill in two phases: a full sweep for each gained level, then a sweep to
            // the final share of the new level.
            Debug.Log("SetSlider");
            // 合成経験コンテキストを取得
            GameObject context = GameObject.Find("Card Application Context");
            CardApplicationContext cardApplicationContext = context.GetComponent<CardApplicationContext>();
            CardGrowingContext cardGrowingContext = cardApplicationContext.GetComponent<CardGrowingContext>();
            CardGrowingService cardGrowingService = new CardGrowingService(cardApplicationContext.MasterCardDictionary);

            UISlider availableExpSlider = this.gameObject.GetComponent<UISlider>();

            // 成長後の成長レベルを取得
            uint growingLevel = cardGrowingContext.GrowingCard.Level;
            // currentLevel is a local counter, so the base card's own level is not changed here.
            uint currentLevel = cardGrowingContext.BaseCard.Level;

            // The result sprite rises once, before any sweep, and only when at least one level is
            // gained.
            if (currentLevel < growingLevel)
            {
                // Result出現時の演算を担うコンポーネントを取得
                Result2DSprite result2DSprite = GameObject.Find("Result 2D Sprite").GetComponent<Result2DSprite>();
                result2DSprite.Rise();
            }

            // There is one pass for each gained level, so going from level 3 to level 5 fills and
            // empties the gauge twice.
            while (currentLevel < growingLevel)
            {
                Debug.Log("Current level --> " + currentLevel);
                // The slider moves up 0.1 per frame; starting at 0.35, it passes 1.0 after seven
                // frames and is then reset to 0 for the next level.
                while (availableExpSlider.value < 1.0f)
                {
                    // 1フレームごとに0.1ずつ増やす
                    availableExpSlider.value += 0.1f;
                    yield return null;
                }
                availableExpSlider.value = 0.0f;
                currentLevel++;
            }

            // The final share is measured against the need at the grown level, and the material
            // cards count toward current experience.
            float necessaryExp = cardGrowingService.CalculateRelativeNecessaryExp(cardGrowingContext.BaseCard, growingLevel);
            Debug.Log("Calculate necessary exp --> " + necessaryExp);
            float currentExp = cardGrowingService.CalculateRelativeCurrentExp(cardGrowingContext.BaseCard, cardGrowingContext.MaterialCardList);
            Debug.Log("Calculate current exp --> " + currentExp);
            float percentageExp = currentExp / necessaryExp;
            // The slider steps while it is more than 0.1 short, then snaps to the exact share. For
            // 0.63 from 0, it steps to 0.6 in six frames and is then set to 0.63. If the slider is
            // already at or above the share, no step runs.
            while ((percentageExp - availableExpSlider.value) > 0.1f)
            {
                // 1フレームごとに0.1ずつ増やす
                availableExpSlider.value += 0.1f;
                yield return null;
            }
            availableExpSlider.value = percentageExp;
        }

        protected IEnumerator SetSliderDeprecated()
        {
            // Same two-phase fill as SetSlider, but it moves the result sprite by hand and signals
            // the absorption animation at the end.
            Debug.Log("SetSlider");
            // 合成経験コンテキストを取得
            GameObject context = GameObject.Find("Card Application Context");
            CardApplicationContext cardApplicationContext = context.GetComponent<CardApplicationContext>();
            CardGrowingContext cardGrowingContext = cardApplicationContext.GetComponent<CardGrowingContext>();
            CardGrowingService cardGrowingService = new CardGrowingService(cardApplicationContext.MasterCardDictionary);

            UISlider availableExpSlider = this.gameObject.GetComponent<UISlider>();

            // ランク上げResultスプライトの初期位置を下に設定する
            UI2DSprite resultl2DSprite = GameObject.Find("Result 2D Sprite").GetComponent<UI2DSprite>();
            // The result sprite starts at y = -150 and keeps its x and z.
            resultl2DSprite.gameObject.transform.localPosition =
                new Vector3(resultl2DSprite.gameObject.transform.localPosition.x,
                            -150.0f,
                            resultl2DSprite.gameObject.transform.localPosition.z);

            // 成長後の成長レベルを取得
            uint growingLevel = cardGrowingContext.GrowingCard.Level;
            uint currentLevel = cardGrowingContext.BaseCard.Level;

            while (currentLevel < growingLevel)
            {
                Debug.Log("Current level --> " + currentLevel);
                while (availableExpSlider.value < 1.0f)
                {
                    // 1フレームごとに0.1ずつ増やす
                    availableExpSlider.value += 0.1f;

                    // ランク上げResultスプライトを浮き出していくアニメーション
                    resultl2DSprite.gameObject.transform.localPosition =
                        new Vector3(resultl2DSprite.gameObject.transform.localPosition.x,
                                    resultl2DSprite.gameObject.transform.localPosition.y + 20.0f,
                                    resultl2DSprite.gameObject.transform.localPosition.z);
                    // Each slider step also lifts the sprite 20 units, so seven steps from -150
                    // bring it to -10.
                    yield return null;
                }
                // After each level the slider empties and the sprite drops back to -150 for the
                // next sweep.
                availableExpSlider.value = 0.0f;
                // ランク上げResultスプライトを元に戻す
                resultl2DSprite.gameObject.transform.localPosition =
                    new Vector3(resultl2DSprite.gameObject.transform.localPosition.x,
                                -150.0f,
                                resultl2DSprite.gameObject.transform.localPosition.z);

                currentLevel++;
            }

            float necessaryExp = cardGrowingService.CalculateRelativeNecessaryExp(cardGrowingContext.BaseCard, growingLevel);
            Debug.Log("Calculate necessary exp --> " + necessaryExp);
            float currentExp = cardGrowingService.CalculateRelativeCurrentExp(cardGrowingContext.BaseCard, cardGrowingContext.MaterialCardList);
            Debug.Log("Calculate current exp --> " + currentExp);
            float percentageExp = currentExp / necessaryExp;
            while ((percentageExp - availableExpSlider.value) > 0.1f)
            {
                // 1フレームごとに0.1ずつ増やす
                availableExpSlider.value += 0.1f;
                yield return null;
            }
            availableExpSlider.value = percentageExp;

            // 経験値成長終了時のイベント処理
            CardAbsorptionAnimation cardAbsorptionAnimation = GameObject.Find("Card Absorption Animation").GetComponent<CardAbsorptionAnimation>();
            // Only after the final snap is the absorption animation told that growing is complete.
            cardAbsorptionAnimation.OnCompleteGrowing();
        }
    }
}

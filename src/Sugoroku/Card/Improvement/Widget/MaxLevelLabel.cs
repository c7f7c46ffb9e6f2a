/*
 * Shows the grown card's maximum level and makes that label blink when growing raised
 * BoostSameSync. Start computes the rise and sets the text once, and Update then drives the colour
 * every frame.
 */
using UnityEngine;
using Sugoroku.Card;
using Sugoroku.Card.Growing;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Improvement.Widget {
	/**
	 * 強化カードの最大レベルを取得し、成長後ラベルに設定します。
	 */
	public class MaxLevelLabel : MonoBehaviour {
		/**
		 *  最大レベルを超えて成長した時に色を点滅させます。
		 */
		private UILabel maxLevelLabel;
		/// <summary>
		/// BoostSameSync of the grown card minus that of the base card. Blinking runs only while
		/// this is positive.
		/// </summary>
		private long    growingBeyondMaxLevel;
		private float   waitTime;
		/// <summary>
		/// True while the colour fades from white toward red, and false while it returns to white.
		/// </summary>
		private bool    redText = true;

		private void Start() {
			CardApplicationContext cardApplicationContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
			CardApplicationService cardApplicationService = new CardApplicationService(cardApplicationContext.MasterCardDictionary);
			CardGrowingContext cardGrowingContext = cardApplicationContext.GetComponent<CardGrowingContext>();
			
			// max level
			long befoorGrowingCount = cardGrowingContext.BaseCard.BoostSameSync;
			long afterGrowingCount  = cardGrowingContext.GrowingCard.BoostSameSync;
			this.growingBeyondMaxLevel = afterGrowingCount - befoorGrowingCount;
			UserCardTableEntity card = cardGrowingContext.GrowingCard;
			this.maxLevelLabel = GameObject.Find("Level Panel/Max Label").GetComponent<UILabel>();
			this.maxLevelLabel.text = cardApplicationService.GetMaxLevel(card).ToString();
		}
		
		// Update is called once per frame
		private void Update () {
			if (0 < growingBeyondMaxLevel) {
				waitTime += Time.deltaTime;
				float fade = 1f;
				if (redText) {
					// Fade falls from 1 to 0.3 in about 1.05 seconds (1 - 1.05 / 1.5 = 0.3) and
					// then climbs back over the same time, so a full blink lasts about 2.1
					// seconds.
					fade = 1f - waitTime / 1.5f;
				} else {
					fade = 0.3f + waitTime / 1.5f;
				}
				
				if (fade < 0.3f && redText) {
					redText = false;
					fade = 0.3f;
					waitTime = 0f;
				} else if (1.0f < fade && !redText) {
					redText = true;
					fade = 1.0f;
					waitTime = 0f;
				}
				// Red stays at 1 while green and blue follow fade, so the label shifts between
				// white and red.
				this.maxLevelLabel.color = new Color(1f, fade, fade, 1f);
			}
		}
	}
}

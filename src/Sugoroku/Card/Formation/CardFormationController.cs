/*
 * Runs the formation screen: switching the shown deck, toggling the arrow buttons, and building
 * the before/after swap confirmation. ChangeMainDeck asks CardFormationContext to switch, which
 * rolls back the old deck's edits, then resets the old deck's view and refreshes the index, cost,
 * HP, deck cards, leader skill and party skill buttons for the new deck. ShowConfirmationPanel
 * compares the card at the context's Position with the card selected in CardListController. It
 * computes HP, attack and cost for the current main deck and for a clone with the swap applied,
 * and attaches the change handler to the positive button. Every widget is looked up by scene path
 * on each call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Card.Formation.Widget;
using Sugoroku.Card.Formation.Widget.Confirmation;
using Sugoroku.Card.Evolution;
using Sugoroku.Card.List;
using ChangeConfirmationButton = Sugoroku.Card.Formation.Widget.Confirmation.ChangeButton;

namespace Sugoroku.Card.Formation
{
		public class CardFormationController : MonoBehaviour
		{		
	
			// 表示モード
			public CardFormationMode CurrentMode { get; set; }

			// 右又は左を押したかどうか
			public bool IsClickedMove { get; set; }

			// スキル名を取得する
			public static string GetSkillName (UserCardTableEntity userCard, SkillTableEntity.CATEGORY category)
			{
				// The "none" caption is returned when there is no card, no master entry, or no
				// skill of the requested category. Skills are searched in master list order, and
				// the first match wins. A skill id missing from SkillDictionary makes the indexer
				// throw.
				string skillName = "なし";
				if (userCard != null) {
					CardApplicationContext context = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
          
					CardMasterListJSONEntity masterCard = null;
					if (context.MasterCardDictionary != null && context.MasterCardDictionary.ContainsKey (userCard.CardId)) {
						masterCard = context.MasterCardDictionary [userCard.CardId];
					}
					if (masterCard != null) {
						IList<CardSkillTableEntity> cardSkillList = masterCard.SkillList;
						foreach (var cardSkill in cardSkillList) {
							SkillTableEntity skill = context.SkillDictionary [cardSkill.SkillId];
							if (skill.Category == (byte)category) {
								skillName = skill.Description;
								break;
							}
						}
					}
				}
				return skillName;
			}

		
			// 指定したデッキに切り替える
			public void ChangeMainDeck (sbyte deckId)
			{
				CardApplicationContext cardApplicationContext = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
		
				CardFormationContext context = CardFormationContext.Instance;

				sbyte oldDeckId = context.ChangeMainDeck (deckId);

				// -1 means nothing was rolled back, or the same deck was asked for, so only a real
				// previous main deck gets its view reset with true.
				if (oldDeckId >= 0 ) {
						DeckCard.ResetView (oldDeckId, true);
				}

				DeckTableEntity mainDeck = context.GetMainDeck ();
		
				CardApplicationService service = new CardApplicationService (cardApplicationContext.MasterCardDictionary);
		
				IList<UserCardTableEntity>userCardList = cardApplicationContext.GetUserCardListInDeck (mainDeck);
		
				// Index 4 is taken as the leader and passed to GetSkillName with the LEADER
				// category. The list must hold at least five entries, or the indexer throws.
				UserCardTableEntity leaderCard = userCardList [4];
		
				// デッキ前後ボタン
				MainDeckIndexBtn mainDeckIndexBtn = GameObject.Find ("indexOf").GetComponent<MainDeckIndexBtn> ();
		
				// The index widget is zero-based against the deck id. Example: deck 3 is passed as
				// 2.
				mainDeckIndexBtn.SetIndex (deckId - 1);

				// Cost表示を変更
				CurrentCostLabel CurrentCostLabel = GameObject.Find ("Cost Panel/Current Label").GetComponent<CurrentCostLabel> ();
		
				CurrentCostLabel.SetCost (deckId);

				// HP表示を変更
				Widget.HpLabel hpLabel = GameObject.Find ("Hp Panel/Value Label").GetComponent<Sugoroku.Card.Formation.Widget.HpLabel> ();
		
				hpLabel.SetHp (deckId);

				// The new deck's view is reset with false after the labels are updated. The old
				// deck was reset with true above.
				DeckCard.ResetView (deckId, false);

				GameObject leaderSkill = GameObject.Find ("LeaderSkill");
		
				string skillName = GetSkillName (leaderCard, SkillTableEntity.CATEGORY.LEADER);

				UILabel skillText = leaderSkill.transform.FindChild ("SkillText").GetComponent<UILabel> ();

				skillText.text = skillName;


				// パーティースキル表示を変更
				ComboButton comboButton = GameObject.Find ("Combo Button").GetComponent<ComboButton> ();
				// Both party skill buttons are refreshed with the same deck id.
				comboButton.SetFormationSkill (deckId);
		
				ParallelButton parallelButton = GameObject.Find ("Parallel Button").GetComponent<ParallelButton> ();
				
				parallelButton.SetFormationSkill (deckId);
			}
	
			/// <summary>
			/// Each arrow button is looked up first and skipped when absent, so scenes without
			/// arrows do not throw.
			/// </summary>
			public void DisableTrigger ()
			{	
				
				if (GameObject.Find ("Right Button") != null) {
					UIButton rightButton = GameObject.Find ("Right Button").GetComponent<UIButton> ();
					rightButton.isEnabled = false;
				}
				if (GameObject.Find ("Left Button") != null) {
					UIButton leftButton = GameObject.Find ("Left Button").GetComponent<UIButton> ();
					leftButton.isEnabled = false;
				}
			}
		
			private void DisableRouletteTrigger (sbyte deckId)
			{
		
				// Paths are built from the deck id. Example: deck 2 targets
				// "BaseRoulette2/.../Position1" through Position6. A missing object makes
				// GetComponent fail with a NullReferenceException.
				BoxCollider collider = GameObject.Find ("BaseRoulette" + deckId + "/RouletteParts/RouletteCardColliders/Colliders/Position1").GetComponent<BoxCollider> ();
				collider.enabled = false;
		
				BoxCollider collider2 = GameObject.Find ("BaseRoulette" + deckId + "/RouletteParts/RouletteCardColliders/Colliders/Position2").GetComponent<BoxCollider> ();
				collider2.enabled = false;
				
				BoxCollider collider3 = GameObject.Find ("BaseRoulette" + deckId + "/RouletteParts/RouletteCardColliders/Colliders/Position3").GetComponent<BoxCollider> ();
				collider3.enabled = false;
				
				BoxCollider collider4 = GameObject.Find ("BaseRoulette" + deckId + "/RouletteParts/RouletteCardColliders/Colliders/Position4").GetComponent<BoxCollider> ();
				collider4.enabled = false;
				
				BoxCollider collider5 = GameObject.Find ("BaseRoulette" + deckId + "/RouletteParts/RouletteCardColliders/Colliders/Position5").GetComponent<BoxCollider> ();
				collider5.enabled = false;
				
				BoxCollider collider6 = GameObject.Find ("BaseRoulette" + deckId + "/RouletteParts/RouletteCardColliders/Colliders/Position6").GetComponent<BoxCollider> ();
				collider6.enabled = false;										
			}
	
			/// <summary>
			/// Mirror of DisableTrigger, re-enabling whichever arrow buttons exist.
			/// </summary>
			public void EnableTrigger ()
			{
		
				if (GameObject.Find ("Right Button") != null) {
					UIButton rightButton = GameObject.Find ("Right Button").GetComponent<UIButton> ();
					rightButton.isEnabled = true;
				}
				if (GameObject.Find ("Left Button") != null) {
					UIButton leftButton = GameObject.Find ("Left Button").GetComponent<UIButton> ();
					leftButton.isEnabled = true;
				}
			}
		
			private void EnableRouletteTrigger (sbyte deckId)
			{
		
				// Mirror of DisableRouletteTrigger over the same six collider paths, setting
				// enabled back to true.
				BoxCollider collider = GameObject.Find ("BaseRoulette" + deckId + "/RouletteParts/RouletteCardColliders/Colliders/Position1").GetComponent<BoxCollider> ();
				collider.enabled = true;
		
				BoxCollider collider2 = GameObject.Find ("BaseRoulette" + deckId + "/RouletteParts/RouletteCardColliders/Colliders/Position2").GetComponent<BoxCollider> ();
				collider2.enabled = true;
				
				BoxCollider collider3 = GameObject.Find ("BaseRoulette" + deckId + "/RouletteParts/RouletteCardColliders/Colliders/Position3").GetComponent<BoxCollider> ();
				collider3.enabled = true;
				
				BoxCollider collider4 = GameObject.Find ("BaseRoulette" + deckId + "/RouletteParts/RouletteCardColliders/Colliders/Position4").GetComponent<BoxCollider> ();
				collider4.enabled = true;
				
				BoxCollider collider5 = GameObject.Find ("BaseRoulette" + deckId + "/RouletteParts/RouletteCardColliders/Colliders/Position5").GetComponent<BoxCollider> ();
				collider5.enabled = true;
				
				BoxCollider collider6 = GameObject.Find ("BaseRoulette" + deckId + "/RouletteParts/RouletteCardColliders/Colliders/Position6").GetComponent<BoxCollider> ();
				collider6.enabled = true;										
			}
			
			// 編成変更確認画面を表示
			public void ShowConfirmationPanel ()
			{	
				
				UserApiBroker userApiBroker = GameObject.Find ("User Api Broker").GetComponent<UserApiBroker> ();
			
				// The user's cost limit is passed to every HP and attack calculation and shown as
				// the max cost on both sides.
				int costMax = userApiBroker.userStatusTableEntity.CostMax;

				CardConfirmationViewHelper helper = GameObject.Find ("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper> ();
				
				// The confirmation panel appears first, then its caption and the formation panel
				// depths are set.
				helper.AppearConfirmationPanel ();

				UILabel captionLabel = GameObject.Find ("Confirmation Panel/Caption Label").GetComponent<UILabel> ();

				captionLabel.text = "パーティーメンバー入れ替え";

				UIPanel formationPanel = GameObject.Find ("Formation Panel").GetComponent<UIPanel> ();
				// NGUI draws higher-depth panels on top. The caption, before and after panels sit
				// at 32767, above the formation panel's 255.
				formationPanel.depth = 255;

				UIPanel captionPanel = GameObject.Find ("Formation Panel/Caption Panel").GetComponent<UIPanel> ();
				captionPanel.depth = 32767;
								
				CardApplicationContext cardApplicationContext = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
		
				CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;
		
				CardFormationService service = new CardFormationService (cardApplicationContext.MasterCardDictionary);
		
				UIPanel beforePanel = GameObject.Find ("Formation Panel/Before Panel").GetComponent<UIPanel> ();
				beforePanel.depth = 32767;
						
				UserCardTableEntity beforeCard = context.ChangeUserCard;
				
				UILabel beforeNameLabel = GameObject.Find ("Formation Panel/Before Panel/Name Label").GetComponent<UILabel> ();
		
				string beforeName = null;

				Texture2D beforeTexture = null;		
				
				// A CardId of 0 in the slot is shown as the blank placeholder texture with the
				// unset caption instead of loading a thumbnail.
				if (beforeCard.CardId == 0) {
						beforeTexture = SingletonMonoBehaviour<CardFormationContext>.Instance.BlankCharaCard;
						beforeName = "未設定";
				} else {
						beforeTexture = CardUtility.LoadThumbnailImage (beforeCard.CardId);
						beforeName = service.GetName (beforeCard);
				}
				
				beforeNameLabel.text = beforeName;
						
				// The sprite covers the whole texture, with its pivot at the bottom-left corner
				// and 100 pixels per unit, the same settings used for the after card below.
				Sprite beforeSprite = Sprite.Create (beforeTexture, new Rect (0, 0, beforeTexture.width, beforeTexture.height), new Vector2 (0f, 0f), 100f, 1, SpriteMeshType.FullRect);
			
				UI2DSprite beforeCardSprite = GameObject.Find ("Formation Panel/Before Panel/Character 2D Sprite").GetComponent<UI2DSprite> ();
		
				beforeCardSprite.sprite2D = beforeSprite;

				beforeTexture = null;

				DeckTableEntity deck = context.GetMainDeck ();
		
				IList<UserCardTableEntity> beforeUserCardList = cardApplicationContext.GetUserCardListInDeckAddingFriend (deck);

				// Before stats come from the current main deck. The after side repeats the same
				// HP, attack and cost calculations on the swapped clone, so the two columns are
				// computed the same way.
				long beforeHp = service.CalculateHpInDeck (beforeUserCardList, costMax);

				UILabel beforeHpLabel = GameObject.Find ("Formation Panel/Before Panel/Hp Label").GetComponent<UILabel> ();
		
				beforeHpLabel.text = beforeHp.ToString ();
		
				long beforeAttack = service.CalculateAttackInDeck (beforeUserCardList, costMax);

				UILabel beforeAttackLabel = GameObject.Find ("Formation Panel/Before Panel/Attack Label").GetComponent<UILabel> ();
		
				beforeAttackLabel.text = beforeAttack.ToString ();

				UIPanel beforeCostPanel = GameObject.Find ("Formation Panel/Before Panel/Cost Panel").GetComponent<UIPanel> ();
				// Cost panels sit one depth above their parent panels at 32768, so the cost text
				// draws over them.
				beforeCostPanel.depth = 32768;
	
				int beforeCost = service.CalculateCostInDeck (beforeUserCardList);

				UILabel beforeCurrentCostLabel = GameObject.Find ("Formation Panel/Before Panel/Cost Panel/Current Label").GetComponent<UILabel> ();
		
				beforeCurrentCostLabel.text = beforeCost.ToString ();
				
				// Both current-cost labels are reset to white each time the panel opens.
				beforeCurrentCostLabel.color = new Color (1f, 1f, 1f, 1f);
	
				UILabel beforeCostMaxLavel = GameObject.Find ("Formation Panel/Before Panel/Cost Panel/Max Label").GetComponent<UILabel> ();
		
				beforeCostMaxLavel.text = costMax.ToString ();
		
		
				UIPanel afterPanel = GameObject.Find ("Formation Panel/After Panel").GetComponent<UIPanel> ();
				afterPanel.depth = 32767;
		
				CardListController cardListController = SingletonMonoBehaviour<CardListController>.Instance;
		
				// The after card is used with no null or zero-id check, so a card must be selected
				// in the list before this runs.
				UserCardTableEntity afterCard = cardListController.GetUserCardByPosition (cardListController.SelectionCardPosition);
				
				string afterName = service.GetName (afterCard);

				UILabel afterNameLabel = GameObject.Find ("Formation Panel/After Panel/Name Label").GetComponent<UILabel> ();
		
				afterNameLabel.text = afterName;
		
				Texture2D afterTexture = CardUtility.LoadThumbnailImage (afterCard.CardId);

				Sprite afterSprite = Sprite.Create (afterTexture, new Rect (0, 0, afterTexture.width, afterTexture.height), new Vector2 (0f, 0f), 100f, 1, SpriteMeshType.FullRect);
		
				UI2DSprite afterCardSprite = GameObject.Find ("Formation Panel/After Panel/Character 2D Sprite").GetComponent<UI2DSprite> ();
		
				afterCardSprite.sprite2D = afterSprite;
		
				afterTexture = null;
				
				// 入れ替え後のデッキを作成
				DeckTableEntity afterDeckTable = CardFormationService.CloneDeck (deck);
		
				afterDeckTable = CardFormationService.SetUniqueCardId (afterDeckTable, context.Position, afterCard.UniqueCardId);
		
				IList<UserCardTableEntity> afterUserCardList = cardApplicationContext.GetUserCardListInDeckAddingFriend (afterDeckTable);
		
				long afterHp = service.CalculateHpInDeck (afterUserCardList, costMax);

				UILabel afterHpLabel = GameObject.Find ("Formation Panel/After Panel/Hp Label").GetComponent<UILabel> ();
		
				afterHpLabel.text = afterHp.ToString ();
		
				long afterAttack = service.CalculateAttackInDeck (afterUserCardList, costMax);

				UILabel afterAttackLabel = GameObject.Find ("Formation Panel/After Panel/Attack Label").GetComponent<UILabel> ();
		
				afterAttackLabel.text = afterAttack.ToString ();

				UIPanel afterCostPanel = GameObject.Find ("Formation Panel/After Panel/Cost Panel").GetComponent<UIPanel> ();
				afterCostPanel.depth = 32768;
				
				int afterCost = service.CalculateCostInDeck (afterUserCardList);

				UILabel afterCurrentCostLabel = GameObject.Find ("Formation Panel/After Panel/Cost Panel/Current Label").GetComponent<UILabel> ();
		
				afterCurrentCostLabel.text = afterCost.ToString ();
				
				afterCurrentCostLabel.color = new Color (1f, 1f, 1f, 1f);

				UILabel afterCostMaxLavel = GameObject.Find ("Formation Panel/After Panel/Cost Panel/Max Label").GetComponent<UILabel> ();
		
				afterCostMaxLavel.text = costMax.ToString ();
		
				UILabel positiveLabel = GameObject.Find ("Positive Button/Caption Label").GetComponent<UILabel> ();
		
				positiveLabel.text = "入れ替える";
					
				CardApplicationController controller = GameObject.Find ("Card Application Controller").GetComponent<CardApplicationController> ();
								
				// 入力イベントのハンドラ設定
				ChangeConfirmationButton positiveButton = GameObject.Find ("Positive Button").GetComponent<ChangeConfirmationButton> ();
				// The handler component is added only when missing, so reopening the panel reuses
				// the existing one.
				if(positiveButton == null) {
					positiveButton = GameObject.Find ("Positive Button").AddComponent<ChangeConfirmationButton>();
				}
				
				// The negative button is shown only after the positive handler is in place, and
				// its caption is set next.
				helper.AppearNegativeButton ();
				
				UILabel negativeLabel = GameObject.Find ("Negative Button/Caption Label").GetComponent<UILabel> ();
				
				negativeLabel.text = "戻る";

				// チュートリアル中は戻るを押せなくする
				if (GlobalTutorial.IsTutorial) {
					// While the tutorial runs, the back button is disabled, so swapping is the
					// only way forward.
					GameObject.Find ("Negative Button").GetComponent<UIButton> ().isEnabled = false;
				}
		}
	}
}

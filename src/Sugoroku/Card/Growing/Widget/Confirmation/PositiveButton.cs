/*
 * Decides, when the positive button is clicked, whether to grow the base card right away or first
 * show a confirmation dialog about the same-card boost limit. OnClick compares the base card's
 * current BoostSameSync and the value CalculateBoostSameSync predicts after using the material
 * cards against the "boost_same_sync_max" config value. ShowConfirmationPanel sets goGrowingFlag
 * on the shared view helper, so any later click skips both checks and goes straight to GoGrow.
 * GoGrow locks input across the screen before asking the controller to grow the card.
 */
using UnityEngine;


using Sugoroku.Api.Data;

namespace Sugoroku.Card.Growing.Widget.Confirmation{
	/// <summary>
	/// Positive button.
	/// </summary>
	public class PositiveButton : MonoBehaviour {

		// Use this for initialization
		void Start () {
				}

		// Update is called once per frame
		void Update () {
				}

		//********************************************************************************
		/// <summary>
		/// 確認トランザクションメッセージの表示
		/// </summary>
		//********************************************************************************
		void OnClick() {

				CardConfirmationViewHelper cardConfirmationViewHelper = GameObject.Find("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper>();
				// Get card application context
				CardApplicationContext cardApplicationContext	= GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
				// Get card growing context
				CardGrowingContext cardGrowingContext			= cardApplicationContext.GetComponent<CardGrowingContext>();
				// Initialize card growing service
				CardGrowingService cardGrowingService			= new CardGrowingService(cardApplicationContext.MasterCardDictionary);
				// ushort.Parse throws if the config value is not a whole number between 0 and
				// 65535, so the click stops here with no dialog and no growth.
				string boostSameSyncMax = DataApiBroker.GetDataConfig("boost_same_sync_max").ConfigValue;
				ushort boostSameSyncMaxNumber = ushort.Parse(boostSameSyncMax);
				var baseCard = cardGrowingContext.BaseCard;
				long nextBoostSameSync = cardGrowingService.CalculateBoostSameSync(cardGrowingContext.BaseCard, cardGrowingContext.MaterialCardList);

				Debug.Log("goGrowingFlag"+cardConfirmationViewHelper.goGrowingFlag);

				// Example with a max of 5: if the base is already at 5 and the materials would
				// bring it to 6, dialog 1 is shown; if they would leave it at 5, the card grows
				// without asking.
				if (baseCard.BoostSameSync >= boostSameSyncMaxNumber && !cardConfirmationViewHelper.goGrowingFlag) {

						// Asks only when the materials would raise the count further; an unchanged
						// count means nothing is lost, so the card grows directly.
						if (nextBoostSameSync > baseCard.BoostSameSync) {
								Debug.Log("baseCard=="+boostSameSyncMaxNumber);
		                        ShowConfirmationPanel(1);
						}else{
								//成長
								GoGrow();
						}

				}else if(nextBoostSameSync >= boostSameSyncMaxNumber + 1 && !cardConfirmationViewHelper.goGrowingFlag){

						Debug.Log("nextBoostSameSync=="+nextBoostSameSync);
						// Example with a max of 5: a base at 3 whose materials give 7 meets 7 >= 6
						// and gets dialog 2; a result of exactly 5 falls through to GoGrow.
						ShowConfirmationPanel(2);

				}else {
                        //成長
						GoGrow();
				}
		}

		//********************************************************************************
		/// <summary>
		/// 成長
		/// </summary>
		//********************************************************************************
		void GoGrow () {

						//ボタンのロック
						NegativeButton negativeButton = GameObject.Find("Button Panel/Negative Button").GetComponent<NegativeButton>();
						// Every way back or out is locked before GrowCard runs, so no further
						// touch can act while the growth request is in progress.
						negativeButton.IsLocked	= true;

						GameObject uiRoot	= GameObject.Find("UI Root");
						// If "UI Root" is missing, the collider step is skipped, but the footer
						// and back button are still locked.
						if(uiRoot != null){
								SceneTransit.SetAllCollider(uiRoot, false);
								}
						FooterConfig.IsEnableTouch = false;
						Sugoroku.Card.Widget.BackButton backButton	= GameObject.Find("Back Button").GetComponent<Sugoroku.Card.Widget.BackButton>();
						backButton.IsLocked	= true;
		                CardGrowingController cardGrowingController = GameObject.Find ("Card Application Controller").GetComponent<CardGrowingController> ();
		                cardGrowingController.GrowCard ();
				}

				//********************************************************************************
				/// <summary>
				/// ダイアログの作成
				/// </summary>
				//********************************************************************************
				void ShowConfirmationPanel (int flag) {

						CardConfirmationViewHelper cardConfirmationViewHelper = GameObject.Find ("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper> ();
						// Setting this first makes the next click skip the limit checks and grow
						// at once.
						cardConfirmationViewHelper.goGrowingFlag = true;

						cardConfirmationViewHelper.AppearConfirmationPanel ();

						UILabel panelLabel = GameObject.Find ("Confirmation Panel/Caption Label").GetComponent<UILabel> ();
						panelLabel.text = "強化合成確認";
						// The depths rise from 256 to 262 in build order, so each widget set later
						// is drawn over the ones set before it.
						panelLabel.depth = 256;
						cardConfirmationViewHelper.AppearPositiveButton ();
						UISprite positiveButtonSprite = GameObject.Find ("Confirmation Panel/Positive Button/Background Sprite").GetComponent<UISprite> ();
						positiveButtonSprite.depth = 257;			

						UILabel positiveButtonLabel = GameObject.Find ("Confirmation Panel/Positive Button/Caption Label").GetComponent<UILabel> ();
						positiveButtonLabel.text = "はい";
						positiveButtonLabel.depth = 258;

						cardConfirmationViewHelper.AppearNegativeButton ();
						UISprite negativeButtonSprite = GameObject.Find ("Confirmation Panel/Negative Button/Background Sprite").GetComponent<UISprite> ();
						negativeButtonSprite.depth = 259;				

						UILabel negativeButtonLabel = GameObject.Find ("Confirmation Panel/Negative Button/Caption Label").GetComponent<UILabel> ();
						negativeButtonLabel.text = "戻る";
						negativeButtonLabel.depth = 260;

						UIPanel noticePanel = GameObject.Find ("Notice Panel").GetComponent<UIPanel> ();
						noticePanel.depth = 261;

						UILabel noticeLabel = GameObject.Find ("Notice Label").GetComponent<UILabel> ();
						switch (flag) {
						case 1:
								noticeLabel.text = "限界突破の上限に達しています。\n\nこのまま合成を行いますか？";
								break;
						case 2:
								noticeLabel.text = "限界突破の上限を超えています。\n\nこのまま合成を行いますか？";
								break;
						// Any flag other than 1 or 2 leaves the notice label with whatever text it
						// already had.
						default:
								break;
						}
						noticeLabel.depth = 262;
						}

				}
}

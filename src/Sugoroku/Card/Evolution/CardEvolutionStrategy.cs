/*
 * Applies the server's evolution answer on the client, or restores the confirmation panel when the
 * call fails. Execute reads the base card and the held materials from CardEvolutionContext,
 * updates the shared card lists in CardApplicationContext, refreshes the user status and header,
 * then fades into the magic scene. Fail gives control back to the user without touching any card
 * data.
 */
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Evolution
{
	/// <summary>
	/// Handles the evolution answer: the base card and its materials leave the user's cards, the
	/// evolved card joins them, the header shows the medals left, and the magic animation starts.
	/// </summary>
	public class CardEvolutionStrategy : MonoBehaviour, ICardEvolutionStrategy
	{
		public void Execute (CardEvolutionJSONEntity cardEvolutionResult)
		{
			CardApplicationContext cardAppContext = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
			CardEvolutionContext context = cardAppContext.GetComponent<CardEvolutionContext> ();

			// The base card goes in first, then every held material list is flattened in, so one
			// RemoveUserCard call drops them all.
			List<UserCardTableEntity> usedCardList = new List<UserCardTableEntity> ();
			usedCardList.Add (context.BaseCard);
			foreach (List<UserCardTableEntity> materialCardList in context.HavingMaterialCardDictionary.Values) {
				usedCardList.AddRange (materialCardList);
			}
			// Removal runs before the evolved card is added, and both happen before the context
			// fields are set.
			cardAppContext.RemoveUserCard (usedCardList);
			cardAppContext.AddUserCard (cardEvolutionResult.UserCard);
			// The evolved card and its master row are kept on the evolution context, where later
			// readers of that context find them.
			context.UserEvolutionCard = cardEvolutionResult.UserCard;
			context.MasterEvolutionCard = cardAppContext.GetMasterCard (cardEvolutionResult.UserCard.CardId);

			UserApiBroker userApiBroker = GameObject.Find ("User Api Broker").GetComponent<UserApiBroker> ();
			// The status from the response replaces the stored one before SetParameter, so the
			// header reads the new medal count.
			userApiBroker.SetUserStatus (cardEvolutionResult.UserStatus);
			HeaderConfig header = GameObject.Find ("MainHeader").GetComponent<HeaderConfig> ();
			header.SetParameter ();

			// 詳細を閉じたら進化カード選択に戻る
			CardApplicationController cardApp = GameObject.Find ("Card Application Controller").GetComponent<CardApplicationController> ();
			// The status flag is set and "card_list" is stacked as the scene to go back to before
			// the fade; loading "card_magic" is the last step.
			cardApp.GetComponent<CardEvolutionController> ().CurrentCardEvolutionStatuses = CardEvolutionStatuses.COMMITMENT;
			cardApp.PushCardScene ("card_list");
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel ("card_magic", ConstManager.FADE_INOUT_SPD);
		}

		/// <summary>
		/// Gives the input back and shows the server's message on the confirmation panel.
		/// </summary>
		public void Fail (ApiException apiException)
		{
			GameObject uiRoot = GameObject.Find ("UI Root");
			// "UI Root" may be missing, so its colliders are only switched back on when it is
			// found.
			if (uiRoot != null) {
				SceneTransit.SetAllCollider (uiRoot, true);
			}
			FooterConfig.IsEnableTouch = true;
			CardConfirmationViewHelper helper = GameObject.Find ("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper> ();
			helper.AppearConfirmationPanel ();
			// The positive button is hidden and the negative one shown, so the user can only
			// dismiss the panel.
			GameObject.Find ("Confirmation Panel/Caption Label").GetComponent<UILabel> ().text = "進化合成確認";
			helper.DisappearPositiveButton (GameObject.Find ("Confirmation Panel/Positive Button"), GameObject.Find ("Confirmation Panel/Negative Button"));
			helper.AppearNegativeButton ();
			// The notice shows the error text taken from the ApiException.
			GameObject.Find ("Notice Label").GetComponent<UILabel> ().text = apiException.GetErrorMessage ();
		}
	}
}

/*
 * Commits a swap from the card list into the main deck, then closes the panel and steps back a
 * scene.
 */
using UnityEngine;
using Sugoroku.Api.Db.User;
using Sugoroku.Card.List;

namespace Sugoroku.Card.Formation.Widget.Confirmation
{
	/// <summary>
	/// 編成の入れ替え確認パネルの「入れ替える」ボタン。
	/// 一覧で選んだカードを編成中の位置に入れたデッキをメインデッキにして、編成画面に戻る。
	/// </summary>
	public class ChangeButton : MonoBehaviour
	{
		void OnClick()
		{
			CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;
			CardListController cardListController = SingletonMonoBehaviour<CardListController>.Instance;
			UserCardTableEntity afterCard = cardListController.GetUserCardByPosition(cardListController.SelectionCardPosition);

			// The change is built on a clone, and only the finished deck is handed to SetMainDeck.
			DeckTableEntity afterDeck = CardFormationService.CloneDeck(context.GetMainDeck());
			// Position comes from the tapped roulette slot (1 to 6). Any other value matches no
			// case, so the deck is left as it was.
			afterDeck = CardFormationService.SetUniqueCardId(afterDeck, context.Position, afterCard.UniqueCardId);
			context.SetMainDeck(afterDeck);

			CardConfirmationViewHelper helper = GameObject.Find("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper>();
			helper.DisappearConfirmationPanel(GameObject.Find("Confirmation Panel"));

			// BackScene returns to the scene stacked before the list, which is "card_formation".
			GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>().BackScene();
		}
	}
}

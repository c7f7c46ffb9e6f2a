/*
 * Starts choosing a card for the tapped roulette slot.
 */
using UnityEngine;
namespace Sugoroku.Card.Formation.Widget
{
/// <summary>
/// ルーレットのカード位置(Position1～6).タップでその位置に入れるカードを一覧から選ぶ.
/// </summary>
public class RouletteCardCollider : MonoBehaviour
{
	/// <summary>
	/// クリック時.
	/// </summary>
	void OnClick()
	{
		Debug.Log("Clicked --> " + this.gameObject.name);

		CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;
		// The slot number is read from the object name, so "Position3" gives 3. Any other naming
		// makes int.Parse throw.
		context.Position = int.Parse(this.gameObject.name.Substring("Position".Length));
		// 入れ替え前のカード(空きは CardId 0)
		context.ChangeUserCard = CardApplicationContext.Instance.GetUserCardListInDeck(context.GetMainDeck())[context.Position - 1];

		// 一覧の「入れ替える」から編成画面に戻る
		CardApplicationController.Instance.PushCardScene("card_formation");
		// "card_formation" is stacked first, so leaving the list comes back to this screen.
		FadeManager.Instance.LoadLevel("card_list", ConstManager.FADE_INOUT_SPD);
	}
}
}

/*
 * Turns a press on one grid button into either a card detail view or a tap action. OnPress records
 * the press and starts CheckPressTime, which waits frame by frame until release or 0.2 s. A long
 * hold loads the card's detail. A tap is routed by the current card service: formation shows a
 * swap confirmation, growing without a base card picks this card and loads that scene, and
 * otherwise the card's pick is toggled. The card is found through the number in the object's name.
 */
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using Sugoroku.Card.Detail.Widget;
using Sugoroku.Card.Formation;
using Sugoroku.Card.Growing;

namespace Sugoroku.Card.List.Widget
{
	/// <summary>
	/// One card of the card list grid ("Card Button" + position, from 1). A press held 0.2 s
	/// shows the card's detail; a tap acts by the card service (base card, pick, formation swap);
	/// a picked card shows its pick number.
	/// </summary>
	public class CardButton : MonoBehaviour
	{
		public bool IsSelected { get; set; }

		// 選択した順番(1から、未選択は0)
		public int SelectionNumber { get; set; }

		// 選択番号の表示(グリッドの子に付いた UI2DSprite が選択マーク)
		public void SetSelected2DSprite (int selectionNumber)
		{
			// Reuses a sprite already on the button and adds one only when it is missing, so
			// repeated calls replace the mark instead of stacking components.
			UI2DSprite mark = this.gameObject.GetComponent<UI2DSprite> ();
			if (mark == null) {
				mark = this.gameObject.AddComponent<UI2DSprite> ();
			}
			// The path comes from the number, e.g. 3 gives "Image/Card/Selection3"; if no texture
			// loads, the mark keeps its previous sprite.
			Texture2D texture = Resources.Load<Texture2D> ("Image/Card/Selection" + selectionNumber);
			if (texture != null) {
				mark.sprite2D = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
			}
		}

		// プレス中か否か
		private bool isPressed;

		void OnPress (bool isPressed)
		{
			// CheckPressTime reads this field every frame, so a release written here ends its wait
			// early.
			this.isPressed = isPressed;
			if (isPressed) {
				StartCoroutine (CheckPressTime ());
			}
		}

		// 押して 0.2秒経てば詳細、それより前に離せばタップ
		public IEnumerator CheckPressTime ()
		{
			float startTime = Time.time;
			while (this.isPressed && Time.time - startTime < 0.2f) {
				yield return null;
			}
			// Decides by elapsed time, not the flag, so a release first seen after 0.2 s, e.g. at
			// 0.25 s, still counts as a long press.
			if (Time.time - startTime >= 0.2f) {
				ExecuteLongPressEvent ();
			} else {
				ExecuteClickEvent ();
			}
			this.isPressed = false;
		}

		// グリッドでの位置(1から)
		private int Position ()
		{
			// "Card Button12" gives 12; a name without a number after the prefix makes int.Parse
			// throw.
			return int.Parse (Regex.Replace (this.gameObject.name, "^Card Button", string.Empty));
		}

		void ExecuteLongPressEvent ()
		{
			CardApplicationController.Instance.LoadCardDetail (CardListController.Instance.GetUserCardByPosition (Position ()));
			// 詳細のお気に入りボタンは SortCardList の添字(0から)を取る
			LockButton lockButton = CardDetailPanel.Instance.GetComponentInChildren<LockButton> (true);
			if (lockButton != null) {
				// Position counts from 1 and the lock button takes a 0-based index, so Card
				// Button1 maps to 0.
				lockButton.SetButton (Position () - 1);
			}
		}

		void ExecuteClickEvent ()
		{
			CardListController controller = CardListController.Instance;
			CardApplicationController application = CardApplicationController.Instance;
			if (application.CurrentCardService == CardServices.FORMATION) {
				controller.SelectionCardPosition = Position ();
				application.GetComponent<CardFormationController> ().ShowConfirmationPanel ();
				return;
			}
			// Only while no base card is set does a tap choose one; after that, taps fall through
			// to the pick toggle below.
			if (application.CurrentCardService == CardServices.GROWING && CardApplicationContext.Instance.GetComponent<CardGrowingContext> ().BaseCard == null) {
				application.GetComponent<CardGrowingController> ().SelectBaseCard (controller.GetUserCardByPosition (Position ()));
				FadeManager.Instance.LoadLevel ("card_growing", ConstManager.FADE_INOUT_SPD);
				return;
			}
			if (this.IsSelected) {
				controller.excludeCard (this);
			} else {
				controller.includeCard (this, false);
			}
		}
	}
}

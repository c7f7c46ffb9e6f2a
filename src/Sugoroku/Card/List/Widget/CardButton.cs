using UnityEngine;

namespace Sugoroku.Card.List.Widget
{
	/// <summary>
	/// One card of the card list grid ("Card Button" + position, from 1). A tap picks the card
	/// or puts it back; a picked card shows its pick number.
	/// </summary>
	public class CardButton : MonoBehaviour
	{
		public bool IsSelected { get; set; }

		// 選択した順番(1から、未選択は0)
		public int SelectionNumber { get; set; }

		// 選択番号の表示(グリッドの子に付いた UI2DSprite が選択マーク)
		public void SetSelected2DSprite (int selectionNumber)
		{
			UI2DSprite mark = this.gameObject.GetComponent<UI2DSprite> ();
			if (mark == null) {
				mark = this.gameObject.AddComponent<UI2DSprite> ();
			}
			Texture2D texture = Resources.Load<Texture2D> ("Image/Card/Selection" + selectionNumber);
			if (texture != null) {
				mark.sprite2D = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
			}
		}

		void OnClick ()
		{
			CardListController controller = CardListController.Instance;
			if (this.IsSelected) {
				controller.excludeCard (this);
			} else {
				controller.includeCard (this, false);
			}
		}
	}
}

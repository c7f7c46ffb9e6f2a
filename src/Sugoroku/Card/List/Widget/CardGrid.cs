using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.List.Widget
{
	/// <summary>
	/// The card list grid ("Card Grid"): one "Card Button{n}" child (n from 1) for each card of
	/// CardListController.SortCardList, in its order, with the card's lock mark and pick number.
	/// </summary>
	public class CardGrid : MonoBehaviour
	{
		void Start ()
		{
			if (CardListController.Instance != null && CardListController.Instance.SortCardList != null) {
				StartCoroutine (ResetUserCards ());
			}
		}

		/// <summary>
		/// Rebuilds the buttons: the old ones go at the end of this frame, the new ones are laid
		/// out on the next.
		/// </summary>
		public IEnumerator ResetUserCards ()
		{
			foreach (Transform child in this.transform) {
				Destroy (child.gameObject);
			}
			yield return null;

			CardListController controller = CardListController.Instance;
			IList<UserCardTableEntity> selection = controller.GetSelectionCardList ();
			for (int i = 0; i < controller.GetSortCardCount (); i++) {
				SortCardEntity card = controller.SortCardList [i];
				GameObject buttonObject = new GameObject ("Card Button" + (i + 1));
				buttonObject.transform.parent = this.transform;
				buttonObject.AddComponent<BoxCollider> ();
				buttonObject.AddComponent<UIButton> ();
				CardButton button = buttonObject.AddComponent<CardButton> ();

				GameObject lockObject = new GameObject ("Lock 2D Sprite");
				lockObject.transform.parent = buttonObject.transform;
				lockObject.AddComponent<UI2DSprite> ().alpha = card.Lock == 1 ? 255f : 0f;

				// A picked card keeps its pick number after a re-sort.
				for (int s = 0; selection != null && s < selection.Count; s++) {
					if (selection [s].UniqueCardId == card.UniqueCardId) {
						button.IsSelected = true;
						button.SelectionNumber = s + 1;
						button.SetSelected2DSprite (s + 1);
					}
				}
			}
			UIGrid grid = this.GetComponent<UIGrid> ();
			if (grid != null) {
				grid.Reposition ();
			}
		}
	}
}

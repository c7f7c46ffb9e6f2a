/*
 * One card slot in the book. Start names the object after its card id and, when isOpen, shows the
 * card icon and enables clicks; otherwise it shows the Cover child. Update turns both sprites off
 * while the item's world y lies outside -1.5 to 1.5, acting only on changes. Clicks forward the
 * item to callbackObject.
 */
using UnityEngine;

namespace Sugoroku.Card.Book.Widget
{
	public class CardBookItem : MonoBehaviour {

		public int cardId = 0;
		public bool isOpen = false;

		public GameObject callbackObject;
		
		/// <summary>
		/// Starts true, so an item first seen outside the range is hidden on its first Update.
		/// </summary>
		private bool		isDispRange = true;
		private UI2DSprite	cIcon;
		private UI2DSprite	cCover;
		
		// Use this for initialization
		void Start () {
		
		ItemIcon itemIcon = gameObject.GetComponent<ItemIcon>();
		
		gameObject.name = "CardBookItem" + cardId;
		
		if ( this.isOpen)
		{
			itemIcon.changeIcon(ItemIcon.Category.Card, cardId);
		}
			
		UIButton uIButton = gameObject.GetComponent<UIButton>();
		uIButton.isEnabled = this.isOpen;

		GameObject cover = this.gameObject.transform.Find("Cover").gameObject;
		cover.SetActive(!this.isOpen);

		this.cIcon  = gameObject.GetComponent<UI2DSprite>();
		this.cCover = cover.GetComponent<UI2DSprite>();
		}
		
		// Update is called once per frame
		void Update () {

			bool isCurrentDisp = false;
			if (-1.5f <= gameObject.transform.position.y)
			{
				if (gameObject.transform.position.y <= 1.5f)
				{
					isCurrentDisp = true;
				}
			}
			
			if (this.isDispRange != isCurrentDisp)
			{
				this.isDispRange = isCurrentDisp;
				this.cIcon.enabled = isCurrentDisp;
				this.cCover.enabled = isCurrentDisp;
			}
		}
		
		private void OnClick()
		{
			SoundPlayer.playSoundSE(SoundDefine.SE.TAP_SYSTEM_SE, true, false, false);

			if (this.callbackObject != null)
			{
				this.callbackObject.SendMessage("OnCardBookItemClicked", gameObject);
			}
		}
		
		
		public static CardBookItem createInstance(GameObject parent) {

			// Returns null if the prefab cannot be loaded; otherwise the new object is parented
			// under the grid at unit scale.
			GameObject gameObject  = MyUtils.loadResourcePrefab("Card/CardBookItem", "Prefab");
			
			if(gameObject == null){
				return null;
			}
			
			gameObject.transform.parent = parent.transform;
			gameObject.transform.localScale = new Vector3(1, 1, 1);
			
			return gameObject.GetComponent<CardBookItem>();
		}
	}
}

/*
 * Requests the user's item list on start and lays out one ItemListButton per returned item once
 * the answer arrives. The broker and strategy components are added to this object, so the
 * strategy's SendMessage reaches OnUserItemListReceived here.
 */
using UnityEngine;
using Sugoroku.Api.Item;

namespace Sugoroku.Item.Widget {
	public class ItemGrid : MonoBehaviour {
		private const	int	ITEM_TOP	= 0;
		private const	int	ITEM_HEIGHT	= 126;
		
		void Start(){
			ItemApiBroker itemApi = gameObject.AddComponent<ItemApiBroker>();
			IItemUListStrategy itemStrategy = gameObject.AddComponent<ItemUListStrategy>();
			itemApi.RequestItemUList(itemStrategy);
		}
		
		void Update(){
		}
		
		public void OnUserItemListReceived(){
			ItemUListStrategy itemStrategy = gameObject.GetComponent<ItemUListStrategy>();
			
			int i= ITEM_TOP;
			foreach(ItemUListStrategy.ITEM_INFO item in itemStrategy.itemList){
				GameObject obj = ItemListButton.createInstance();
				obj.transform.localPosition = new Vector3(0, i, 0);
				obj.transform.name = item.item_id.ToString();
				
				
				ItemListButton itemButton = obj.GetComponent<ItemListButton>();
				itemButton.itemId = item.item_id;
				itemButton.count = item.num;
				
				// Buttons stack downward 126 units apart: the third item sits at y = -252.
				i -= ITEM_HEIGHT;
			}
			
			//コライダーサイズ反映
			BoxCollider boxcol = gameObject.GetComponent<BoxCollider>();
			boxcol.enabled = false;
			boxcol.enabled = true;
			
			//UIAnchorのrun oncheck on時位置合わせ
			UIAnchor anchor = gameObject.GetComponent<UIAnchor>();
			anchor.runOnlyOnce = true;
		}
	}
}

/*
 * Shows one row of the owned-ticket list. createInstance loads the prefab into the item grid, the
 * caller sets itemId and count, and Start draws the ticket icon, name and count on the first
 * frame.
 */
using UnityEngine;
using Sugoroku;


namespace Sugoroku.Item
{
	namespace Widget
	{
		public class ItemListButton : MonoBehaviour
		{
			public int shopId;
			public int itemId;
			public int count;


			// Use this for initialization
			void Start()
			{
				// アイコンの変更
				ItemIcon cItemIcon = gameObject.transform.Find( "ItemIcon" ).GetComponent<ItemIcon>();
				cItemIcon.changeIcon( ItemIcon.Category.Ticket, itemId );
				// 名前
				UILabel cItemName = gameObject.transform.Find( "Name/Value" ).GetComponent<UILabel>();
				cItemName.text = ItemIcon.getIconViewName( ItemIcon.Category.Ticket, itemId );
				// 所持数
				UILabel cItemCount = gameObject.transform.Find( "Count/Value" ).GetComponent<UILabel>();
				// A count of 99 shows "99", while 100 or more shows "99+".
				if ( count < 100 )
				{
					cItemCount.text = count.ToString();
				}
				else
				{
					cItemCount.text = "99+";
				}
			}
			
			// Update is called once per frame
			void Update()
			{
			}


			/// <summary>
			/// インスタンスの作成
			/// </summary>
			public static GameObject createInstance()
			{
				GameObject go = MyUtils.loadResourcePrefab( "ItemList/ItemListButton", "Prefab" );
				// A missing grid path makes this lookup throw.
				go.transform.parent = GameObject.Find( "UI Root/Item Scroll View/Item Grid" ).transform;
				go.transform.localScale = new Vector3( 1f, 1f, 1f );

				return go;
			}
		}
	}
}

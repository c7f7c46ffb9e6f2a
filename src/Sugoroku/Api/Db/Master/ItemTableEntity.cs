/*
 * Keeps a static table that maps item ids to names, filled from an item list fetched from the
 * server. connect creates or reuses one GameObject that carries an ItemTableEntity, adds an
 * ItemMListStrategy to it and asks ItemApiBroker for the list. OnMasterItemListReceived copies the
 * strategy's itemList into the table and then calls endConnect, which destroys that object and
 * clears both static references. getItemName reads the table and returns null until the table is
 * filled, and for unknown ids.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sugoroku.Api.Item;

namespace Sugoroku.Api.Db.Master
{
    public class ItemTableEntity : MonoBehaviour
    {
        /// <summary>
        /// Non-null only between connect and endConnect, and isConnect reports exactly this, so a
        /// second connect while a request is pending does nothing.
        /// </summary>
        private static ItemMListStrategy itemMListStrategy;
        private static GameObject tempItemMListObject;
        public ItemTableEntity()
        {
        }

        /// <summary>
        /// Static, so the names outlive the GameObject that endConnect destroys; it stays null
        /// until the first list arrives.
        /// </summary>
        private static Dictionary<Int32, String> master = null;
        public static void connect()
        {
            if (isConnect() == true)
            {
                return;
            }

            if (tempItemMListObject == null)
            {
                tempItemMListObject = new GameObject("ItemTableEntity");
                tempItemMListObject.AddComponent<ItemTableEntity>();
            }

            // Each connect adds a fresh strategy component, either on the object created above or
            // on the one that Start adopted.
            itemMListStrategy = tempItemMListObject.AddComponent<ItemMListStrategy>();
            ItemApiBroker.Instance.RequestItemMList(itemMListStrategy);
        }
        public static void endConnect()
        {
            if ( isConnect() == false)
            {
                return;
            }

            if (tempItemMListObject != null)
            {
                UnityEngine.GameObject.Destroy(tempItemMListObject);
            }

            tempItemMListObject = null;
            itemMListStrategy = null;
        }
        public static bool isConnect()
        {
            return (itemMListStrategy != null);
        }

        public static String getItemName(Int32 itemId)
        {
            if ((master == null) || (master.ContainsKey(itemId) == false))
            {
                return null;
            }

            return master[itemId];
        }

        void Start()
        {
            // An ItemTableEntity placed in a scene adopts its own GameObject and starts the
            // request; the component created by connect finds tempItemMListObject already set and
            // does not connect again.
            if (tempItemMListObject == null)
            {
                tempItemMListObject = gameObject;
                connect();
            }
        }

        void OnMasterItemListReceived()
        {
            if (master == null)
            {
                master = new Dictionary<int, string>();
            }

            // The table is rebuilt, not merged, so ids missing from the new list disappear; if the
            // strategy or its list is null, the table ends up empty.
            master.Clear();

            if ((itemMListStrategy != null) && (itemMListStrategy.itemList != null))
            {
                foreach (ItemMListStrategy.ITEM_INFO item in itemMListStrategy.itemList)
                {
                    // Dictionary.Add throws on a repeated item_id, which would leave the loop
                    // before endConnect runs.
                    master.Add(item.item_id, item.name);
                }
            }

            // Destroys the GameObject that holds this component, so nothing after this call should
            // use this instance's gameObject.
            endConnect();
        }
    }
}

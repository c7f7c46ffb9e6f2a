/*
 * Holds one shop item's id, name and value; after construction only setData can change them.
 */
using UnityEngine;

public class MapShopItemData
{
	public MapShopItemData()
	{
		// An id of -1 marks an empty item, which MapShopList.setItem rejects.
		this.itemId = -1;
		this.name = null;
		this.value = 0;
	}
	
	public MapShopItemData(int _id, string _name, int _value)
	{
		setData (_id, _name, _value);
	}
	
	
	
	public int itemId { get; private set; }
	public string name { get; private set; }
	public int value { get; private set; }
	
	public void setData(int _id, string _name, int _value)
	{
		itemId = _id;
		name = _name;
		value = _value;
	}
}

/*
 * Shows one shop item in two NGUI labels and, when buy is touched, sends that item by message to a
 * registered GameObject. setItem only stores the item and raises a flag; Update writes the labels
 * on a later frame.
 */
using UnityEngine;

public class MapShopList : MonoBehaviour 
{
	private GameObject callBackTarget;
	private string callBackFunctionName;
	
	
	private MapShopItemData itemData;
	
	
	public UILabel uiLabelItemName;
	public UILabel uiLabelItemValue;
	
	private bool fUpdate = false;
	
	
	
	public void setItem(MapShopItemData item)
	{
		if (item == null)
		{
			return;
		}
		
		if (item.itemId < 0)
		{
			return;
		}
		
		itemData = item;
		fUpdate = true;
	}

	public void setCallBackEvent(GameObject _callBackTarget, string _callBackFunctionName)
	{
		callBackTarget = _callBackTarget;
		callBackFunctionName = _callBackFunctionName;
	}
	
	
	
	public void Update()
	{
		if (fUpdate == false)
		{
			return;
		}
		
		// The flag stays raised until both labels are assigned, so the text is written on the
		// first frame they exist.
		if (uiLabelItemName != null && uiLabelItemValue != null)
		{
			uiLabelItemName.text = itemData.name;
			uiLabelItemValue.text = itemData.value.ToString();
			fUpdate = false;
		}
	}
	
	public void onTouchBuy()
	{
		if (callBackTarget != null)
		{
			// itemData is null here if setItem never accepted an item.
			callBackTarget.SendMessage(callBackFunctionName, itemData, SendMessageOptions.DontRequireReceiver);
		}
	}
	
}

/*
 * Fills a yes/no confirmation popup with one present's icon, title and detail text. Nothing
 * changes when the present's category casts to None, and an unassigned icon or title widget is
 * left untouched.
 */
using UnityEngine;

[System.Serializable]
public class PopupGetPresent : PopupYNMenu
{
	//---------------------------------------
	// private変数
	//---------------------------------------
	[SerializeField] private ItemIcon	icon;
	[SerializeField] private UILabel lblTitle;

	//---------------------------------------
	// public関数
	//---------------------------------------
	public void setData(PresentData pData)
	{
		ItemIcon.Category category = (ItemIcon.Category)pData.category;
		if(category == ItemIcon.Category.None)
		{
			return;
		}
		
		if(icon != null)
		{
			icon.changeIcon(category, pData.category_sub);
		}
		if(lblTitle != null)
		{
			lblTitle.text = pData.mainTitle;
		}
		setBodyText(pData.detail);
	}
}

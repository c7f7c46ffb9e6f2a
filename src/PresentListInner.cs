/*
 * Row content view, made of an icon, New badge, titles and date, that PresentList pools and lends
 * between rows. changeViewData reparents it under the borrowing row and refreshes each assigned
 * widget from one PresentData.
 */
using UnityEngine;

public class PresentListInner : MonoBehaviour
{
	//---------------------------------------
	// private static定数
	//---------------------------------------
	private const uint	 NEW_LAPSED_TIME = 20000;

	//---------------------------------------
	// private変数
	//---------------------------------------
	private Transform gObjTrans = null;

	//---------------------------------------
	// public変数
	//---------------------------------------
	public ItemIcon		uiSpriteIcon = null;
	public UISprite		uiSpriteBg = null;
	public UISprite		uiSpriteNew = null;
	public UILabel		uiLabelTitle = null;
	public UILabel		uiLabelShortDetail = null;
	public UILabel		uiLabelDate = null;
	
	//---------------------------------------
	// public関数
	//---------------------------------------
	public static PresentListInner createInstance()
	{
		// Returns null when the prefab cannot be loaded.
		var pref = MyUtils.loadResourcePrefab("PresentListInner", "Prefab/PresentBox");
		if(pref == null)
		{
			return null;
		}

		return pref.GetComponent<PresentListInner>();
	}

	public void changeParent(Transform parent)
	{
		if(gObjTrans == null)
		{
			gObjTrans = gameObject.transform;
		}

		// A null parent leaves the inner where it is.
		if(parent != null)
		{
			MyUtils.setRelationShip(parent, gObjTrans);
		}
	}

	public void changeViewData(Transform parent, PresentData pData)
	{
		changeParent(parent);

		if(uiSpriteIcon != null)
		{
			uiSpriteIcon.changeIcon((ItemIcon.Category)pData.category, pData.category_sub);
		}

		// The New badge is set on every call, so a pooled inner shows it again for a recent gift.
		if(uiSpriteNew != null)
		{
			// The badge shows while lapsedData is below 20000 in lapsedData's own units: 19999
			// shows it, 20000 hides it.
			uiSpriteNew.enabled = pData.lapsedData < NEW_LAPSED_TIME;
		}
		if(uiLabelTitle != null)
		{
			uiLabelTitle.text = pData.fromTitle;
		}
		if(uiLabelShortDetail != null)
		{
			uiLabelShortDetail.text = pData.shortTitle;
		}
		if(uiLabelDate != null)
		{
			uiLabelDate.text = pData.date;
		}
	}
}

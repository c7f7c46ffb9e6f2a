/*
 * Provides the swappable visual for one event entry, loaded from a prefab and moved between
 * buttons. changeViewData reparents it under a button and shows either the downloaded banner,
 * sized to the sprite, or a caption with the world name. Update copies the background's colour
 * onto the banner each frame so both share the same tint.
 */
using UnityEngine;


// イベント選択ボタンのアイテム
// 中身を入れ替えられるのとスクロールビュー表示時に使用する変数を持たせられる


public class EventSelectButtonInner : MonoBehaviour
{
	public static EventSelectButtonInner createInstance()
	{
		GameObject go = MyUtils.loadResourcePrefab( "EventSelectButtonInner", "Prefab/Main" );
		if( go == null )
		{
			return null;
		}

		return go.GetComponent<EventSelectButtonInner>();
	}

	public void changeParent(Transform parent)
	{
		// The transform is cached lazily because changeParent can be the first call made on a new
		// instance.
		if (gObjTrans == null) {
			gObjTrans	= this.gameObject.transform;
		}
		if (parent != null) {
			MyUtils.setRelationShip(parent, gObjTrans, true);
		}
	}

	// 表示状態を変更
	public void changeViewData(Transform parent, EventSelectButton.EventSelectData pData)
	{
		changeParent(parent);
		if(null != cBanner && null != pData.sprBunner)
		{
			cBanner.gameObject.SetActive(true);
			cBanner.sprite2D = pData.sprBunner;
			// For example, a texture rect of 480 by 110 sets the banner widget to 480 by 110.
			cBanner.width = (int)pData.sprBunner.textureRect.width;
			cBanner.height = (int)pData.sprBunner.textureRect.height;
			if(cCaption != null){ cCaption.gameObject.SetActive(false); }
		}
		else
		{
			cBanner.gameObject.SetActive(false);
			// Without a sprite the caption is shown instead, holding the world name, or empty text
			// when there is no world.
			if(cCaption != null)
			{
				cCaption.gameObject.SetActive(true);
				if(pData.worldMaster != null){
					cCaption.text = pData.worldMaster.Name;
				}
				else{
					cCaption.text = string.Empty;
				}
			}
		}
	}

	private Transform gObjTrans;							// オブジェクトを紐付けるトランスフォーム
	[SerializeField]
	private UISprite		cBackGround	= null;				// 背景画像
	[SerializeField]
	private UI2DSprite		cBanner		= null;				// 通常時の画像
	[SerializeField]
	private UILabel			cCaption = null;				// キャプション用ラベル
	
	void Update()
	{
		if (cBackGround == null) {
			return;
		}
		if (cBanner == null) {
			return;
		}
		
		cBanner.color	= cBackGround.color;
	}

}

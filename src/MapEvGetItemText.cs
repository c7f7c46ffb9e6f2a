/*
 * Extends the event icon with a signed number and a body sprite laid out to its right. Start
 * creates bodyText before the base Start so that the overridden attachViewSprite can attach the
 * body sprite, then sums the parts' widths and places the number and body from left to right.
 * attachViewSprite chooses between a number and a base image by icon type, and adds a sign sprite
 * for Exp and EventPoint. playEffectAnimation runs the base sequence and then slides the number
 * and body in from the right, starting them hidden.
 */
using UnityEngine;


public class MapEvGetItemText : MapEvEffectIcon 
{
#region member var
	
	[SerializeField]
	protected MapEventImageNumberPN evNumber;
	
	protected MyImageText bodyText;

	/// <summary>
	/// Width and height of the whole group, set in Start and used by getWidth and getHeight instead
	/// of the icon's size alone.
	/// </summary>
	protected int totalViewWidth;
	protected int totalViewHeight;

	//----------------------------
	// 獲得する取得アイテム用の変数

	/// <summary>表示する値</summary>
	[SerializeField]
	protected int viewValue;

#endregion
#region static method

	/// <summary>
	/// インスタンス生成
	/// </summary>
	public static MapEvGetItemText createIntstance(Vector3 position, int depth, Color color, int value, MapAnimeDefine.EffectIconType type = MapAnimeDefine.EffectIconType.None)
	{
		GameObject prefab = MapResPath.instance.loadPrefab("MapEvGetItemText", MapResPath.PrefabKind.Effect);
		MapEvGetItemText ret = null;
		if (prefab != null)
		{
			prefab.transform.localPosition = position;
			ret = prefab.GetComponent<MapEvGetItemText>();
			// Calls the four-argument initialize, which also stores the value; all of it is set
			// before Start runs.
			ret.initialize(value, depth, color, type);
		}
		return ret;
	}

#endregion
#region MonoBehaviour method

	protected override void Start()
	{
		// Created one step above the icon's depth, and before base.Start because the
		// attachViewSprite override that base.Start triggers attaches to bodyText.
		bodyText = MyImageText.createInstance(0f, 0f, depth + 1, null, GraphicsDefine.Anchor.Center);
		bodyText.setParent(gameObject);
		
		totalViewWidth = 0;
		totalViewHeight = 0;
		
		base.Start();
		
		// Total width is half the icon plus the number plus the body: with 80, 60 and 40 that
		// gives 40 + 60 + 40 = 140.
		totalViewWidth = (int)(icon.getWidth() * 0.5f);
		if (evNumber != null)
		{
			totalViewWidth += evNumber.getWidth();
		}
		
		if (bodyText != null)
		{
			totalViewWidth += bodyText.getWidth();
		}
		
		totalViewHeight = icon.getHeight();
		
		// The number starts at x 0 and the body follows at the number's width, both placed at
		// minus half the icon height.
		float mx = 0.0f;
		if (evNumber != null)
		{
			evNumber.setPosition(mx, -(totalViewHeight * 0.5f), GraphicsDefine.Anchor.CenterLeft);
			mx += evNumber.getWidth();
		}
		
		if (bodyText != null)
		{
			bodyText.setPosition(mx, -(totalViewHeight * 0.5f), GraphicsDefine.Anchor.CenterLeft);
		}
	}

#endregion
	//================================================================
	// main
	//================================================================
#region main method
	
	/// <summary>
	/// 初期化
	/// </summary>
	protected void initialize(int _value, int _depth, Color _color, MapAnimeDefine.EffectIconType type)
	{
		// The base initialize sets depth, color and type; only viewValue is stored here.
		initialize(_depth, _color, type);
		viewValue = _value;
	}
	
	protected override void attachViewSprite()
	{ 
		MyImageBase spRender = null;
		// プレイヤー以下(アーティスト以上)ならちゃんと背景付けます
		bool IsPlayerType = (int)iconType >= 200 ? true : false;
		
		// IsPlayerType is read before this call because the base method subtracts 200 from any
		// iconType at or above 200, so the Exp and EventPoint check below sees the reduced type.
		base.attachViewSprite();
		
		// 数値
		if(evNumber != null)
		{
			// プレイヤー以下は
			if (!IsPlayerType)
			{
				// Creates a new object under this one as the number's parent. The number receives
				// the absolute value at initialize and the signed value through setValue.
				GameObject preNum = new GameObject();
				MyUtils.setRelationShip (gameObject.transform, preNum.transform);
				evNumber.initialize(preNum, depth + 1, Mathf.Abs(viewValue));
				evNumber.setValue(viewValue);
				evNumber.setColor( color );
			}
			//アーティストならベースの画像
			else
			{
				// Types at or above 200 show the MapEventGetText0200 image on the body, tinted
				// with color, instead of a number.
				spRender = MySpriteRenderer.createInstance(effectAtlasSet, "MapEventGetText"+ string.Format("{0:D4}",200));
				if (bodyText != null && spRender != null)
				{
					spRender.setColor( color );
					bodyText.attachSprite(spRender);
				}
			}
		}

		// 表示するものが[経験値]か[イベントポイント]の場合を想定した画像
		if(iconType == MapAnimeDefine.EffectIconType.Exp || iconType == MapAnimeDefine.EffectIconType.EventPoint)
		{
			// +か−か
			if (viewValue < 0)
			{
				// Negative values use the MapEventGetText0101 image; zero and positive values use
				// the MapEventGetText0100 image.
				spRender = MySpriteRenderer.createInstance(effectAtlasSet, "MapEventGetText"+ string.Format("{0:D4}",101));
			}
			else
			{
				spRender = MySpriteRenderer.createInstance(effectAtlasSet, "MapEventGetText"+ string.Format("{0:D4}",100));
			}
			
			if (spRender != null)
			{
				spRender.setColor( color );
				bodyText.attachSprite(spRender);
			}
			
		}
	}

	/// <summary>
	/// 横幅取得
	/// </summary>
	public override int getWidth()
	{
		// Scales the stored total: 140 at scale 1.5 gives 210.
		return (int)(totalViewWidth * gObjTrans.localScale.x);
	}
	/// <summary>
	/// 縦幅取得
	/// </summary>
	public override int getHeight()
	{
		return (int)(totalViewHeight * gObjTrans.localScale.y);
	}


	/// <summary>
	/// 本体スプライトを返す
	/// </summary>
	public MyImageText getBodySprites()
	{
		return bodyText;
	}

	/// <summary>
	/// 数字関係スプライトを返す
	/// </summary>
	public MyImageText getNumberSprites()
	{
		// Null when no number component is set.
		return evNumber == null ? null : evNumber.textSprite;
	}

	public override void playEffectAnimation(bool fNegative = false)
	{
		if (icon == null) return;
		
		// 再生中なら戻る
		if (effectPlayList != null)
			return;
		
		// Runs the whole base sequence first, which leaves effectPlayList for the slide-ins below
		// to be added to.
		base.playEffectAnimation(fNegative);

		const float MOVE_X = 100f;
		MapColor mColor = null;

		// 数値
		if( evNumber != null && evNumber .textSprite != null)
		{
			// Shifted 100 to the right and made fully transparent at once, so nothing shows before
			// its slide starts.
			evNumber.textSprite.addPosition( MOVE_X, 0 );
			
			mColor = MapColor.attach( evNumber.textSprite.gObj, false );
			if( mColor != null )
			{
				mColor.setAlpha(0f,true);
				mColor.forcedUpdate();
			}
			
			MapAnimeMoveAppear moveNum = MapAnimeManager.createMapAnimeObject<MapAnimeMoveAppear> (evNumber.textSprite.gObj, false);
			if (moveNum != null) {
				// Moves back by -(100 * 0.01) = -1 over 200, starting at 400.
				moveNum.setAnimeInfo (new Vector3 (-(MOVE_X * 0.01f), 0f, 0f), EFF_POPUP_TIME,  MapAnimeDefine.DeleteType.FadeOut);
				moveNum.play (1, EFF_FADEOUT_TIME);
				effectPlayList.Add (moveNum);
			}
		}
		
		// 背景
		if( bodyText != null)
		{
			bodyText.addPosition( MOVE_X, 0 );
			mColor = MapColor.attach( bodyText.gObj, false );
			if( mColor != null )
			{
				mColor.setAlpha(0f,true);
				mColor.forcedUpdate();
			}

			MapAnimeMoveAppear moveBaseIcon = MapAnimeManager.createMapAnimeObject<MapAnimeMoveAppear> (bodyText.gObj, false);
			if (moveBaseIcon != null) {
				moveBaseIcon.setAnimeInfo (new Vector3 (-(MOVE_X * 0.01f), 0f, 0f), EFF_POPUP_TIME,  MapAnimeDefine.DeleteType.FadeOut);
				moveBaseIcon.play (1, EFF_FADEOUT_TIME);
				effectPlayList.Add (moveBaseIcon);
			}
		}
	}

#endregion
}

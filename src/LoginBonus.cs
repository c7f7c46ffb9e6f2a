/*
 * Builds and animates a seven-day login reward popup. Awake caches the day1 to day7 icons, stamps
 * and count labels, then hides the object. A caller fills it with SetBonusType and SetRewardItem,
 * sets a callback target, and then calls Open. SetBonusType sets the caption and raises a flag
 * that Update turns into the LoadEventBanner coroutine, which downloads a banner chosen by the
 * bonus type. Open scales the popup in and slides the current day's stamp into place, and the
 * iTween completion callbacks then show the mask and the get effect.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LoginBonus : MonoBehaviour
{
	/// <summary>
	/// The list strategy compares these values as ints with the server's category numbers, so the
	/// order fixes the codes: NEW_COMMER 0, NORMAL 1, TOTAL 2, EVENT 3; END means no banner load is
	/// pending.
	/// </summary>
	public enum BONUS_TYPE
	{
		NEW_COMMER,
		NORMAL,
		TOTAL,
		EVENT,
		END,
	}


	/// <summary>
	/// type selects the reward kind 1 to 6 in SetRewardIconInfo; value1 is a card id, ticket id or
	/// amount; value2 is used only as the ticket count for type 5.
	/// </summary>
	public struct BONUS_INFO
	{
		public int type;
		public int value1;
		public int value2;
	}


	GameObject goSendTarget;
	GameObject[] goRewardIcon;
	GameObject[] goGetStamp;
	GameObject goNext;
	GameObject goRewardGet;
	GameObject goGetEffect;
	GameObject goBlackMask;
	GameObject goRewardFrame;

	UILabel cCaption;
	ItemIcon[] cRewardIcon;
	UILabel[] cRewardLabel;

	PopupOkMenu cRewardPopup;

	UI2DSprite cEventBanner;
	/// <summary>
	/// One-based day being awarded now, set by SetRewardItem and read by Open; values outside 1 to
	/// 7 skip the stamp animation.
	/// </summary>
	int targetDay;
	int eventId;			// 指定イベントで使用

	/// <summary>
	/// Set by SetBonusType and consumed by Update; Update only runs while the object is active, so
	/// the download starts once the popup is shown.
	/// </summary>
	bool loadBanner;
	BONUS_TYPE loadBannerType;


	void	Awake()
	{
		cCaption = gameObject.transform.Find( "Caption" ).GetComponent<UILabel>();

		goRewardIcon = new GameObject[7];
		goGetStamp = new GameObject[7];
		cRewardIcon = new ItemIcon[7];
		cRewardLabel = new UILabel[7];

		// Each slot is found by the child name "day1" to "day7"; a missing child makes the chained
		// lookups throw here.
		for ( int i = 0; i < 7; ++i )
		{
			goRewardIcon[i] = gameObject.transform.Find( "day" + (i+1) ).gameObject;
			cRewardIcon[i] = goRewardIcon[i].GetComponent<ItemIcon>();
			goGetStamp[i] = goRewardIcon[i].transform.Find( "Stamp" ).gameObject;
			goGetStamp[i].transform.localPosition = new Vector3( -25f, 25f, 0f );
			goGetStamp[i].transform.localScale = new Vector3( 1f, 1f, 1f );

			cRewardLabel[i] = goRewardIcon[i].transform.Find( "Count" ).GetComponent<UILabel>();
			cRewardLabel[i].text = string.Empty;
		}

		goNext = gameObject.transform.Find( "RewardNext" ).gameObject;
		goGetEffect = gameObject.transform.Find( "GetEffect" ).gameObject;
		goRewardFrame = gameObject.transform.Find("RewardFrame").gameObject;

		cEventBanner = gameObject.transform.Find("EventBanner").GetComponent<UI2DSprite>();
		cEventBanner.gameObject.SetActive(false);
		loadBannerType = BONUS_TYPE.END;

		goBlackMask = gameObject.transform.Find( "BlackMask" ).gameObject;

		// Hides the popup right after setup so it stays invisible until Open.
		Close();
	}


	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (loadBanner)
		{
			loadBanner = false;
			StartCoroutine(LoadEventBanner());
		}
	}


	/// <summary>
	/// インスタンスの作成
	/// </summary>
	public static GameObject createInstance()
	{
		GameObject go = MyUtils.loadResourcePrefab( "LoginBonus", "Prefab" );
		go.transform.parent = GameObject.Find( "UI Root" ).transform;
		go.transform.localPosition = new Vector3( 0f, 0f, 0f );
		go.transform.localScale = new Vector3( 1f, 1f, 1f );

		return go;
	}


	/// <summary>
	/// 表示
	/// </summary>
	public void Open()
	{
		// Starting from scale zero lets ScaleTo grow the popup to full size over 0.5 s, after
		// which OnOpenComplete shows the black mask hidden below.
		gameObject.SetActive( true );
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localScale = Vector3.zero;

		// スタンプが表示されている箇所にポップアップを開いて移動。ｙ座標+60
		// スケールで大きくして、最終的にスタンプを表示

		iTween.ScaleTo( gameObject, iTween.Hash( "x", 1f, "y", 1f, "z", 1f, "time", 0.5f, "oncomplete", "OnOpenComplete" ) );

		goBlackMask.SetActive( false );

		// The root's x scale converts the icon's local x into the target coordinate handed to
		// MoveTo.
		float scaleRate = GameObject.Find("UI Root").transform.localScale.x;


		// 次から取るエフェクトを非表示に
		goNext.SetActive( false );
		// エフェクトを非表示に
		goGetEffect.SetActive( false );


		// For example, targetDay 3 gives index 2, the third slot. targetDay 0, which SetRewardItem
		// treats as all days stamped, returns here, so no stamp moves and the effect stays hidden.
		int index = targetDay - 1;
		if ( index < 0 || 7 <= index )
		{
			return;
		}

		float fStampMoveBase_X = goRewardIcon[index].transform.localPosition.x;

		// The stamp starts 700 units right of its icon at height 60. After a 1 s delay it slides
		// over 1 s to the icon's x, and OnStampMoved on this object then shows the effect.
		goGetStamp[index].transform.localPosition = new Vector3( fStampMoveBase_X + 700f, 60f, 0f );
		iTween.MoveTo( goGetStamp[index], iTween.Hash( "x", fStampMoveBase_X*scaleRate, "time", 1f, "delay", 1f, "oncomplete", "OnStampMoved", "oncompletetarget", gameObject ) );

		// Parenting the effect to the stamp makes it travel with the stamp; it stays under the
		// last stamp used.
		goGetEffect.transform.parent = goGetStamp[index].transform;
		goGetEffect.transform.localPosition = new Vector3( 0f, 0f, 0f );
		goGetEffect.transform.localScale = new Vector3( 1f, 1f, 1f );
	}


	/// <summary>
	/// 非表示
	/// </summary>
	public void Close()
	{
		gameObject.SetActive( false );
	}


	/// <summary>
	/// 結果を通知するゲームオブジェクトの指定
	/// </summary>
	public void SetCallbackObject( GameObject target )
	{
		// OnPopupClicked uses this target without a null check, so it must be set before OK can be
		// pressed.
		goSendTarget = target;
	}


	/// <summary>
	/// ボーナス種別に応じた表示
	/// </summary>
	/// <param name="type">ボーナス種別</param>
	/// <param name="id">イベント時のイベントID</param>
	public void SetBonusType( BONUS_TYPE type, int id = 0)
	{
		// タイトル設定
		// 連続ログインボーナスを廃止
		switch ( type )
		{
		// TOTAL and END match no case, so the caption keeps its previous text; eventId changes
		// only for EVENT and later goes into the banner file name.
		case BONUS_TYPE.NEW_COMMER:
			cCaption.text = "新規ログインボーナス";
			break;
		case BONUS_TYPE.NORMAL:
			cCaption.text = "ログインボーナス";
			break;
		case BONUS_TYPE.EVENT:
			cCaption.text = "限定ログインボーナス";
			eventId = id;
			break;
		}

		// 7日目の枠を非表示にする
		goRewardFrame.SetActive(false);

		// バナーを表示して、読み込みのための用意
		cEventBanner.gameObject.SetActive(true);
		// The flag may be set while the popup is closed; the coroutine then starts on the first
		// Update after activation.
		loadBanner = true;
		loadBannerType = type;
	}

	/// <summary>
	/// items is keyed by day 1 to 7. For example, activeDay 3 stamps days 1 to 3 at (0, 60) and
	/// leaves days 4 to 7 unstamped; activeDay 0 stamps every present day.
	/// </summary>
	public	void	SetRewardItem( Dictionary<int, BONUS_INFO> items, int activeDay )
	{
		targetDay = activeDay;
		for ( int i = 0; i < 7; ++i )
		{
			int day = i + 1;
			if ( !items.ContainsKey(day) )
			{
				// Only the icon is hidden, and that day's stamp keeps whatever state it had.
				cRewardIcon[i].gameObject.SetActive( false );
			}
			else
			{
				SetRewardIconInfo( items[day], cRewardIcon[i], cRewardLabel[i] );
				if ( day <= activeDay || activeDay == 0 )
				{
					goGetStamp[i].SetActive( true );
					goGetStamp[i].transform.localPosition = new Vector3( 0f, 60f, 0f );
					goGetStamp[i].transform.localScale = new Vector3( 1f, 1f, 1f );
				}
				else
				{
					goGetStamp[i].SetActive( false );
				}
			}
		}
	}


	// エントリーを解析して、該当する数値を突っ込む
	void	SetRewardIconInfo( BONUS_INFO info, ItemIcon itemIcon, UILabel countLabel, UILabel nameLabel = null )
	{
		// 数量を初期化
		countLabel.text = string.Empty;


		// Counts of 1 or less show no label, so medals with value1 1 show a bare icon and value1 5
		// shows "x5". Types outside 1 to 6 leave the icon unchanged and the label empty.
		// SetRewardItem passes no nameLabel, so the name texts are not built from there.
		switch ( info.type )
		{
		case 1:		// カード
			itemIcon.changeIcon( ItemIcon.Category.Card, info.value1 );
			if ( nameLabel != null )
			{
				nameLabel.text = ItemIcon.getIconViewName(ItemIcon.Category.Card, info.value1) + "を獲得！";
			}
			break;
		case 2:     // メダル
			itemIcon.changeIcon( ItemIcon.Category.Medal, 0 );
			if ( 1 < info.value1 )
			{
				countLabel.text = "x" + info.value1.ToString();
			}
			if ( nameLabel != null )
			{
				nameLabel.text = ItemIcon.getIconViewName( ItemIcon.Category.Medal, 0 ) + info.value1 + "枚を獲得！";
			}
			break;
		case 3:		// ソールジェム
			itemIcon.changeIcon( ItemIcon.Category.Soul, 0 );
			if ( 1 < info.value1 )
			{
				countLabel.text = "x" + info.value1.ToString();
			}
			if (nameLabel != null)
			{
				nameLabel.text = ItemIcon.getIconViewName(ItemIcon.Category.Soul, 0) + info.value1 + "個を獲得！";
			}
			break;
		case 4:		// パワーストーン
			itemIcon.changeIcon( ItemIcon.Category.Stone, 0 );
			if ( 1 < info.value1 )
			{
				countLabel.text = "x" + info.value1.ToString();
			}
			if (nameLabel != null)
			{
				nameLabel.text = ItemIcon.getIconViewName(ItemIcon.Category.Stone, 0) + info.value1 + "個を獲得！";
			}
			break;
		// Tickets alone use value1 as the ticket id and value2 as the count.
		case 5:		// アイテム(チケット)
			itemIcon.changeIcon(ItemIcon.Category.Ticket, info.value1);
			if ( 1 < info.value2 )
			{
				countLabel.text = "x" + info.value2.ToString();
			}
			if (nameLabel != null)
			{
				nameLabel.text = ItemIcon.getIconViewName(ItemIcon.Category.Ticket, info.value1) + info.value2 + "個を獲得！";
			}
			break;
		case 6:		// 友情ポイント
			itemIcon.changeIcon( ItemIcon.Category.FrientPt, 0 );
			if ( 1 < info.value1 )
			{
				countLabel.text = "x" + info.value1.ToString();
			}
			if (nameLabel != null)
			{
				nameLabel.text = ItemIcon.getIconViewName(ItemIcon.Category.FrientPt, 0) + info.value1 + "ptを獲得！";
			}
			break;
		default:
			break;
		}
	}

	void	OnStampMoved()
	{
		goGetEffect.SetActive( true );
	}

	/// <summary>
	/// A child OK button reaches this through SendMessage to its parent, and it is forwarded to
	/// goSendTarget.
	/// </summary>
	void	OnPopupClicked()
	{
		goSendTarget.SendMessage( "OnLoginBonusOKClicked" );
	}

	void OnOpenComplete()
	{
		goBlackMask.SetActive( true );
	}

    IEnumerator LoadEventBanner()
    {
		// TOTAL and END leave the path null, so no request is made.
		string FilePath = null;
		// 連続ログインボーナスを廃止
		switch (loadBannerType)
		{
		case BONUS_TYPE.NEW_COMMER:
			FilePath = InstManager.getBaseServer() + "/Banner/LoginNewBanner.png";
			break;
		case BONUS_TYPE.NORMAL:
			FilePath = InstManager.getBaseServer() + "/Banner/LoginNormalBanner.png";
			break;
		case BONUS_TYPE.EVENT:
			// For example, EVENT with eventId 12 requests base server +
			// "/Banner/LoginEventBanner12.png".
			FilePath = InstManager.getBaseServer() + "/Banner/LoginEventBanner" + eventId.ToString() + ".png";
			break;
		}
		
		// The reset happens before the yield, so a later SetBonusType can queue a fresh type.
		loadBannerType = BONUS_TYPE.END;
		if (FilePath != null)
		{
			using (WWW www = new WWW(FilePath))
			{
				yield return www;

				if (string.IsNullOrEmpty(www.error) && www.texture != null)
				{
					// The sprite spans the whole texture with a bottom-left pivot at 100 pixels
					// per unit; on an error or a null texture the banner keeps its previous
					// sprite.
					Sprite bannerSprite = Sprite.Create(www.texture, new Rect(0.0f, 0.0f, www.texture.width, www.texture.height), new Vector2(0, 0), 100);

					cEventBanner.sprite2D = bannerSprite;
					bannerSprite = null;
				}
			}
		}

		yield return null;
    }
}

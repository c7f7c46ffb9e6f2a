/*
 * Drives a gacha mode menu: on start it shows the user's card count against their card limit, and
 * it pages a row of mode buttons and two banner images sideways. PageMoveNext and PageMovePrev
 * start an iTween value tween from 0 to -1 or +1 and place the incoming banner off screen. Each
 * tween step calls OnPageMoveUpdate, which turns the change since prevMove into pixel offsets.
 * OnPageMoveFinish then clears IsPageMove, swaps the banner slot and notifies the parent.
 * ImageLoad waits for the GachaData lists, then downloads one banner sprite per mode.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ガチャメニュー表示用クラス
/// </summary>
public class GacMenuManager : MonoBehaviour {

	#region 定数
	// =====================================================
	// 定数
	// =====================================================

	/// <summary>有料ガチャ用コードが存在したらもう一個増やす</summary>
	public enum GachaMode {
		/// <summary>
		/// Free, Stone and Event are 0, 1 and 2, and End (3) is used as the mode count for array
		/// sizes, loop bounds and wrap-around.
		/// </summary>
		Free,
		Stone,
		Event,
		End,
	}
	/// <summary>
	/// Spacing between adjacent buttons, so one full page move shifts every button by this many
	/// units.
	/// </summary>
	private const float BUTTON_WIDTH = 160.0f;
	private const float PAGE_MOVE_TIME = 0.2f;

	#endregion
	/******************************************************/
	#region メンバ変数
	// =====================================================
	// メンバ変数
	// =====================================================
	GachaMode gachaMode = new GachaMode();
	GameObject goParent;
	GameObject goClone;
	GameObject[] goButton;
	GameObject[] goBanner;
	/// <summary>
	/// A spare button that stands in at the edge for a button that has just wrapped to the other
	/// end of the row, so the row looks continuous.
	/// </summary>
	UIButton	cClone;
	UILabel		cCloneCaption;
	UIButton[] cButton;
	UILabel[] cCaption;
	GacMenuItem[] cMenuItem;
	UI2DSprite[] cBanner;
	Sprite[] cBannerSprite;
	UILabel		cCardInfo;

	/// <summary>ページ移動で移動中に入力を禁止するフラグ</summary>
	public bool IsPageMove { get; set; }
	/// <summary>同じく、ボタン押下直後ならtrue</summary>
	public bool IsPressedExecute { get; set; }
	/// <summary>前回のページ移動距離</summary>
	float prevMove;
	/// <summary>どっちのバナーを動かすかを明記するフラグ</summary>
	bool bannerSwitch;

	#endregion
	/******************************************************/
	#region PUBLIC_METHOD
	// =====================================================
	// PUBLIC_METHOD
	// =====================================================

	/// <summary>
	///	初期化
	/// </summary>
	void Start () {
		goButton = new GameObject[(int)GachaMode.End];
		cButton = new UIButton[(int)GachaMode.End];
		cCaption = new UILabel[(int)GachaMode.End];
		cMenuItem = new GacMenuItem[(int)GachaMode.End];
		// Two banner slots take turns: one shows the current mode while the other slides in.
		goBanner = new GameObject[2];
		cBanner = new UI2DSprite[2];

		cCardInfo = gameObject.transform.Find("PlayerInfo/CardInfo/Value").GetComponent<UILabel>();
		int CardLimit = 0;
		Sugoroku.Api.Db.User.UserStatusTableEntity userStatus = GameObject.Find ("User Api Broker").GetComponent<UserApiBroker>().userStatusTableEntity;
		if(userStatus != null){
			CardLimit = userStatus.MaxCard;
		}
		int CardCount = 0;
		Sugoroku.Card.CardApplicationContext cardContext = ObjectAccess.getCardContext();
		if(cardContext != null){
			CardCount = cardContext.GetUserCardCount();
		}
		// Shown as count/limit, for example "12/50". Either side stays 0 when its source is null.
		cCardInfo.text = CardCount.ToString() + "/" + CardLimit.ToString();
		int sceneParamNum = (int)GachaMode.Stone;
		if( SceneTransit.GetSceneParam() != "" ) {
			sceneParamNum = int.Parse( SceneTransit.GetSceneParam() );
		}
		// The parameter is cleared after reading, so a later entry into the scene without a new
		// parameter starts from the default Stone mode.
		SceneTransit.SetSceneParam( "" );
	}

	/// <summary>
	///	更新
	/// </summary>
	void Update () {
		// 左右の矢印のアニメ
		GacMenuArrow.updateArrowAnime( Time.deltaTime );
	}

	/// <summary>
	/// ボタンがドラッグされたら
	/// </summary>
	/// <param name="delta">Delta.</param>
	void OnDrag(Vector2 delta) {
	}

	/// <summary>
	///　親を設定
	/// </summary>
	/// <param name="parent">親オブジェクト</param>
	public void SetParent( GameObject parent ) {
		goParent = parent;
	}

	/// <summary>
	///　左向き矢印が押されたら
	/// </summary>
	public void OnLeftArrowButtonClicked() {
	}

	/// <summary>
	///　右向き矢印が押されたら
	/// </summary>
	public void OnRightArrowButtonClicked() {
	}

	#endregion
	/******************************************************/
	#region PRIVATE_METHOD
	// =====================================================
	// PRIVATE_METHOD
	// =====================================================

	/// <summary>
	///	ページ移動（次へ移動）
	/// </summary>
	void PageMoveNext() {
		if( IsPageMove ) {
			return;
		}
		// ページ移動開始
		IsPageMove = true;
		// Resetting prevMove makes the first update measure its step from 0.
		prevMove = 0f;
		// iTween calls OnPageMoveUpdate by name with values going from 0 to -1, which moves the
		// content left, and calls OnPageMoveFinish when done.
		iTween.ValueTo( gameObject, iTween.Hash(
			"From", 0f,
			"To",	-1f,
			"time", PAGE_MOVE_TIME,
			"onupdate", "OnPageMoveUpdate",
			"oncomplete", "OnPageMoveFinish" ));
		// 次のパネルを取得
		GachaMode checkMode = (GachaMode)((int)GetActiveMode() + 1);
		// Wraps past the last mode, for example Event (2) + 1 = 3 = End, which becomes Free.
		if( (int)GachaMode.End <= (int)checkMode ) {
			checkMode = GachaMode.Free;	// ループさせる
		}

		// どっち側のバナーが動かすか
		if( !bannerSwitch ) {
			// 次に表示するバナーを右端においておく
			goBanner[0].transform.localPosition = new Vector3( 640f, -300f, 0f );
			cBanner[0].sprite2D = cBannerSprite[(int) checkMode];
		} else {
			goBanner[1].transform.localPosition = new Vector3( 640f, -300f, 0f );
			cBanner[1].sprite2D = cBannerSprite[(int) checkMode];
		}
		// 矢印アニメを右向きに起動
		GacMenuArrow.startSelectAnime( GacMenuArrow.ArrowDirect.Right );
	}

	/// <summary>
	///	ページ移動（前へ移動）
	/// </summary>
	void PageMovePrev() {
		if( IsPageMove ) {
			return;
		}
		// ページ移動開始
		IsPageMove = true;
		prevMove = 0f;
		iTween.ValueTo( gameObject, iTween.Hash(
			"From", 0f,
			"To",	1f,
			"time", PAGE_MOVE_TIME,
			"onupdate", "OnPageMoveUpdate",
			"oncomplete", "OnPageMoveFinish" ));
		// 前のパネルを取得
		GachaMode checkMode = (GachaMode)((int)GetActiveMode() - 1);
		// Wraps below the first mode, for example Free (0) - 1 = -1, which becomes Event.
		if( checkMode < 0 ) {
			checkMode = GachaMode.Event;	// ループさせる
		}

		// どっち側のバナーが動かすか
		if( !bannerSwitch ) {
			// 次に表示するバナーを左端においておく
			goBanner[0].transform.localPosition = new Vector3( -640f, -300f, 0f );
			cBanner[0].sprite2D = cBannerSprite[(int) checkMode];
		} else {
			goBanner[1].transform.localPosition = new Vector3( -640f, -300f, 0f );
			cBanner[1].sprite2D = cBannerSprite[(int) checkMode];
		}
		// 矢印アニメを左向きに起動
		GacMenuArrow.startSelectAnime( GacMenuArrow.ArrowDirect.Left );
	}

	/// <summary>
	///	オーバーライドされたページ移動処理
	/// </summary>
	/// <param name="value"></param>
	void OnPageMoveUpdate( float value ) {
		// ボタンの横移動
		float differ = (value - prevMove) * BUTTON_WIDTH;
		Vector3 newPos;
		for( int cnt=0; cnt<(int)GachaMode.End; ++cnt ) {
			newPos = cButton[cnt].transform.localPosition;
			newPos.x += differ;
			// クローン用ボタンを用意しておく
			if( 200f <= newPos.x ) {
				goClone.transform.localPosition = newPos;
				cCloneCaption.text = cCaption[cnt].text;
				newPos.x -= BUTTON_WIDTH * (int)GachaMode.End;
			} else if( newPos.x < -200f ) {
				goClone.transform.localPosition = newPos;
				cCloneCaption.text = cCaption[cnt].text;
				newPos.x += BUTTON_WIDTH * (int)GachaMode.End;
			}
			cButton[cnt].transform.localPosition = newPos;
		}
		newPos = goClone.transform.localPosition;
		newPos.x += differ;
		goClone.transform.localPosition = newPos;

		// バナーの横移動
		float differBanner = (value - prevMove) * 640f;
		for( int cnt=0; cnt<2; ++cnt ) {
			newPos = goBanner[cnt].transform.localPosition;
			newPos.x += differBanner;
			goBanner[cnt].transform.localPosition = newPos;
		}

		prevMove = value;
	}

	/// <summary>
	///	ページ移動完了処理
	/// </summary>
	void OnPageMoveFinish() {
		IsPageMove = false;
		bannerSwitch = !bannerSwitch;
		// 親へ通知
		goParent.SendMessage( "OnUpdateCost", false, SendMessageOptions.DontRequireReceiver );
		GacMenuArrow.startDefaultAnime();
	}

	/// <summary>
	///　アクティブなモードを返す
	/// </summary>
	/// <returns>アクティブなモード</returns>
	public GachaMode GetActiveMode() {
		// Returns the first menu item reporting active. It falls back to Stone when there are no
		// items, every item is null, or none is active.
		if( cMenuItem != null ) {
			for(int cnt=0; cnt<(int)GachaMode.End; ++cnt) {
				if( cMenuItem[cnt] == null ) {
					continue;
				}
				if( cMenuItem[cnt].IsActive() ) {
					// 選択されてるのでそれを返す
					return (GachaMode)cnt;
				}
			}
		}
		// 予備としてストーンガチャを返しておく
		return GachaMode.Stone;
	}
	
	/// <summary>
	///	フリーガチャ、ソーシャルガチャで使用するガチャボタン画像を非同期でロードする
	/// </summary>
	/// <returns></returns>
	IEnumerator ImageLoad() {
		// Polls once per frame until the friend and stone lists exist and the event API reports
		// its gacha list finished.
		while(SingletonMonoBehaviour<GachaData>.Instance.GachaListFriend==null || SingletonMonoBehaviour<GachaData>.Instance.GachaListStone==null ||
		    !SingletonMonoBehaviour<GachaData>.Instance.EventAPI.IsGachaListFinish){
			yield return null;
		}
		
		//バナー画像を表示
		cBannerSprite = new Sprite[(int)GachaMode.End];
		for(int i = 0; i < (int)GachaMode.End; i++) {
			Log.i("* GacMenuManager Banner[" + i + "]");
			string FilePath = InstManager.getBaseServer () + "/Gac/GacBanner" + i + ".png";
			
			//WWWで、バナー画像を取得
			using (var www = new WWW(FilePath)) {
				// Yielding on the WWW suspends the coroutine until the download completes.
				yield return www;
				
				// Pivot (0,0) anchors the sprite at its bottom-left, at 100 pixels per unit.
				cBannerSprite[i] = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0f, 0f), 100f, 1, SpriteMeshType.Tight);
			}
		}
		
		GachaMode active = GetActiveMode();
		// Slot 0 starts with the active mode's banner, which matches bannerSwitch starting false.
		cBanner[0].sprite2D = cBannerSprite[(int) (active)];
		
		yield return null;
	}

	#endregion
}

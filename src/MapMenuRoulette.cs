/*
 * Roulette item that moves together with a separate cancel button (the HideRoulette item) and the
 * RouManager. Slides run as a small step machine: funcSlide holds a step that Update calls each
 * frame, and the step returns itself to keep waiting or null to finish. Sliding in starts the base
 * slide at once, then waits until both parts have stopped before bringing in the cancel button and
 * restoring the sorting layer. Sliding out sends the cancel button first and waits for it before
 * this item leaves. The moving and screen checks combine both parts.
 */
using UnityEngine;

public class MapMenuRoulette : MapMenuObject {
	// =============================================
	// データメンバー
	// ---------------------------------------------

	private RouManager				rouMgr;			// ルーレットマネージャー
	private MapMenuObject			cancelBtn;		// キャンセルボタン

	// ※背景を取り外し不可能、ルーレットの背景の基準とする
	[SerializeField] private UIWidget footerWidget;	// フッターのUIWidget

	// デリゲート
	delegate FunctionSlide FunctionSlide();
	private FunctionSlide funcSlide = null;

	// =============================================
	// メソッド
	// ---------------------------------------------

	public MapMenuRoulette() {
	}

	// 取得・設定
	private static MapMenuRoulette inst = null;

	// 初期化
	protected override void Awake() {
		// A later instance destroys its object, and inst is only set after setup succeeds.
		if ( inst != null ) {
			Destroy( this.gameObject );
			return;
		}

		base.Awake();
		cancelBtn = null;

		funcSlide = null;
		inst = this;
	}

	private void Start() {
		rouMgr = RouManager.Instance;
		// 位置調整
		if ( footerWidget != null ) {
			// ヘッダ（フッター）の領域 + 半分が 画面内外を含まない。
			// 1280x720画面の場合、ヘッダ（フッター）同士の隙間を埋めるのは画像がないため、グラフィックではフォロー不可能。
			// ※かなり大きなズレ。そもそものデータが解像度が考慮されていない仕様
			//   →ルーレットの 最下部の  ( ロゴ or 背景 ) の "が足りない" ため修正しようにもドット絵が足りない。
			Vector3 widgetPos = UICamera.mainCamera.WorldToScreenPoint( footerWidget.gameObject.transform.position );
			Vector3 rouBtnPos = UICamera.mainCamera.WorldToScreenPoint( gameObject.transform.parent.position );

			float adjustPix  = UIRoot.GetPixelSizeAdjustment( gameObject );
			// Top edge of the footer in UI pixels: the footer's scaled screen y plus its height.
			float headFotBt  = widgetPos.y * adjustPix + footerWidget.height;	// Top補正
			// Lower edge of the roulette body: its parent's scaled screen y minus half the shown
			// roulette size.
			float rouLowTop  = rouBtnPos.y * adjustPix - rouMgr.getViewRouletteSize() * 0.5F;	// ルーレット本体のTop
			// フッターとルーレットが一部でも重り合っっている
			if ( rouLowTop < headFotBt ) {
				Vector3 rouPos = gameObject.transform.parent.localPosition;
				// Raises the parent by the overlap: a footer top of 150 and a roulette bottom of
				// 120 lift it by 30.
				rouPos.y += ( headFotBt - rouLowTop );
				gameObject.transform.parent.localPosition = rouPos;
			}
		}

		// キャンセルボタン取得
		cancelBtn = SingletonMonoBehaviour<MapUIMenuPanel>.Instance.getObject( UiNo.HideRoulette );
		// Hides this item at start; because cancelBtn is already set, the checks below take it
		// into account.
		changeStatus( Status.UnActive );
	}

	// フレーム更新
	protected virtual void Update() {
		if ( funcSlide == null ) return;

		// Each step is replaced by what it returns, and the loop ends once a step returns null.
		funcSlide = funcSlide();
	}

	// 触れるかセット
	public override void setEnableCollider(bool flag) {
		// Instead of a collider on this object, touch is switched on the RouManager, only while
		// visible, and the cancel button gets the same flag.
		this.fEnableCollider = flag;
		if ( rouMgr != null ) rouMgr.enableTouch( fEnableView && flag );
		if ( cancelBtn != null ) cancelBtn.setEnableCollider( flag );
	}

	// スライドイン
	private FunctionSlide execSlideIn() {
		// Keeps waiting while either this item or the cancel button is still moving.
		if ( isMoving() ) return ( new FunctionSlide( execSlideIn ) );
		// 表示更新
		if ( cancelBtn != null ) cancelBtn.slideIn();
		if ( rouMgr != null ) {
			changeDefaultLayer();
			rouMgr.setEnableWaitingAction( true, 1.0F );
		}

		// ★チュートリアル中は、スワイプアイテムは決められた地点以外使用できないため、そもそも出さない。
		if( GlobalTutorial.IsTutorial && MapTutorialManager.instance.getForcedSkillCharaIndex() >= 0 == true) return ( null );

		// プレイヤースワイプアイテム管理
		if ( MapRouletteSwipeIcon.instance != null ) MapRouletteSwipeIcon.instance.startAction();

		return ( null );
	}

	public override void slideIn() {
		// 表示位置を取得
		if ( rouMgr != null ) {
			// Restores the roulette values and moves it to the front layer for the duration of the
			// slide.
			rouMgr.recoverRouletteValue();
			changeMoveLayer();
		}
		// ベースの位置を再取得
		this.slideIn(0.0F, 0.0F);
		// 後は、移動完了に掛けて、処理する
		funcSlide = new FunctionSlide( execSlideIn );
	}

	// スライドアウト
	private FunctionSlide execSlideOut() {
		// This item only leaves after the cancel button has finished its own slide.
		if ( cancelBtn != null && cancelBtn.isMoving() ) return ( new FunctionSlide( execSlideOut ) );
		// 表示更新
		this.slideOut(4);
		return ( null );
	}
	public override void slideOut() {
		// Set first, so the next Update already waits on the cancel button that starts moving on
		// the following line.
		funcSlide = new FunctionSlide( execSlideOut );
		if ( cancelBtn != null ) cancelBtn.slideOut();
		if ( MapRouletteSwipeIcon.instance != null ) MapRouletteSwipeIcon.instance.cancelAction();

		if ( rouMgr != null ) {
			rouMgr.setEnableWaitingAction( false );
			changeMoveLayer();	// 自身もしくはキャンセルボタンを移動
		}
	}

	// 移動中か判定 | 全体で移動中であるか（本体かキャンセルボタンが移動中）
	public override bool isMoving() {
		bool checkMove = base.isMoving();
		// Counts as moving when either part moves.
		if ( cancelBtn != null ) return ( checkMove || cancelBtn.isMoving() );
		return ( checkMove );
	}

	// 画面外か判定 | 全体で画面外であるか（本体とキャンセルボタンが非表示）
	public override bool isScreenOut() {
		bool checkScrn = base.isScreenOut();
		// Off screen only when both parts are.
		if ( cancelBtn != null ) return ( checkScrn && cancelBtn.isScreenOut() );
		return ( checkScrn );
	}

	// 画面内か判定 | 全体で画面内であるか（本体かキャンセルボタンが表示）
	public override bool isScreenIn() {
		// 関数が残っていると溶かす前の判定
		if ( funcSlide != null ) return ( false );
		bool checkScrn = base.isScreenIn();
		if ( cancelBtn != null ) return ( checkScrn && cancelBtn.isScreenIn() );
		return ( checkScrn );
	}

	// =============================================
	// 座標取得
	// ---------------------------------------------

	// レイヤー変更（自身の）
	public void changeMoveLayer() {
		if ( rouMgr != null ) rouMgr.changeSortingLayer( "UIFadeForward" );
	}

	// レイヤー変更（既存に戻す）
	public void changeDefaultLayer() {
		if ( rouMgr != null ) rouMgr.changeSortingLayer( "Default" );
	}

	// 画面位置
	public static Vector3 getScreenViewPosition() {
		// Gives a zero vector when no instance exists.
		if ( inst == null ) return ( new Vector3(0.0F,0.0F,0.0F) );
		return ( UICamera.mainCamera.WorldToScreenPoint( inst.gObjTrans.position ) );
	}
}

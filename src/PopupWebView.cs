/*
 * Popup that hosts a WebViewObject inside a PopupMenuFrame, kept as one static instance and built
 * from a prefab on demand by createInstance. open(url) appends four app ids to the address and
 * sizes the frame once, to the space between the sub header and the main footer. It also sets the
 * web view margins in screen pixels, places the popup below the header, loads the address and
 * opens. The web view stays hidden until Fadein succeeds, and close hides it again.
 */
using UnityEngine;

public class PopupWebView : PopupMenu {
	/// <summary>
	/// Frame width cap in UI units; narrower screens use their full width.
	/// </summary>
	private const float VIEW_MAX_WIDTH = 640.0F;

	private PopupMenuFrame menuFrame;

	// システム
	private WebViewObject webView;
	[SerializeField] private UILabel captionLabel;

	// 状態
	private Vector2 viewSize = new Vector2( VIEW_MAX_WIDTH, 0.0F );

	// =============================================
	// 生成 / 破棄
	// ---------------------------------------------

	public PopupWebView() {
	}

	private static PopupWebView instance = null;
	public static PopupWebView Instance {
		get {return instance;}
	}

	// ウインドウが開いてるか
	public static bool IsOpen {
		get {
			if ( instance == null ) return ( false );
			return ( !instance.isClose() );
		}
	}

	// インスタンス生成
	public static PopupWebView createInstance( Transform parent = null, string caption = null, int prio = -1 ) {
		// A prefab is loaded only when no instance exists; otherwise the existing one is reused.
		if ( instance == null ) {
			GameObject gameObject = MyUtils.loadResourcePrefab( "PopupWebView", "Prefab/Map/UI" );	// 汎用
			if ( gameObject == null ) return ( null );
			gameObject.name = "PopupWebView";
			if ( parent != null ) MyUtils.setRelationShip( parent, gameObject.transform, true );

			instance = gameObject.GetComponent<PopupWebView>();
			if ( instance != null ) {
				// A negative prio keeps the prefab's own priority.
				if ( prio >= 0 ) instance.Priotity = prio;
				instance.Initialize();
			}
		}
		// The caption is replaced on every call, even for an existing instance, and null becomes
		// empty.
		if ( instance.captionLabel != null ) {
			if ( caption == null ) caption = string.Empty;
			instance.captionLabel.text = caption;
		}
		return ( instance );
	}

	// 初期化
	protected virtual void Awake() {
		if ( instance != null && instance != this ) {
			Destroy( gameObject );
			return;
		}
		instance = this;
		// Initialize can run from both Awake and createInstance; its null checks make a repeat
		// only re-fetch missing parts and reapply the priority.
		Initialize();
	}

	// 破棄
	protected virtual void OnDestroy() {
		if ( instance == this ) instance = null;
	}

	// =============================================
	// プロパティ
	// ---------------------------------------------

	// 初期化
	protected override void Initialize() {
		if ( menuFrame == null ) menuFrame = this.gameObject.GetComponentInChildren<PopupMenuFrame>();
		if ( webView == null ) webView = this.gameObject.GetComponent<WebViewObject>();

		this.SetPriority( this.Priotity );
	}

	// =============================================
	// 開閉処理
	// ---------------------------------------------

	// OPEN
	public override bool Fadein() {
		bool result = base.Fadein();
		// The web view is shown only once the base fade-in reports success.
		if ( result && webView != null ) webView.SetVisibility( true );
		return ( result );
	}

	public override bool Wait() {
		// While the base Wait returns true, Escape is not handled here.
		if ( base.Wait() ) return ( true );

		// WebViewのプレビュー画面
		if ( Input.GetKeyUp( KeyCode.Escape ) ) {
			// The Escape key, which Unity also reports for the Android back button, steps back in
			// the page history instead of closing.
			if ( webView != null ) webView.EvaluateJS( @"history.back();" );
		}
		return ( false );
	}

	public void open( string url ) {
		if ( url != null ) url = url + "?app_id_1=" + WWW.EscapeURL(Sugoroku.Api.ApiBroker.GetAppId1()) + "&app_id_2=" + WWW.EscapeURL(Sugoroku.Api.ApiBroker.GetAppId2()) + "&app_id_3=" + WWW.EscapeURL(Sugoroku.Api.ApiBroker.GetAppId3()) + "&app_id_4=" + WWW.EscapeURL(Sugoroku.Api.ApiBroker.GetAppId4());
		if ( menuFrame != null ) {
			float headerHeight = 0.0F;
			float footerHeight = 0.0F;
			if ( SubHeader.Instance != null ) headerHeight = SubHeader.Instance.getViewHeight();

			// サイズ調整
			Vector2 uiSize = MapUIViewPoint.getUIScreenSize();
			// Sizing happens only on the first open; later opens reuse the stored size and
			// margins.
			if ( this.viewSize.y <= 0.0F ) {
				GameObject footer = ObjectAccess.getMainFooter();
				if ( footer != null ) {	// フッターがあるなら
					UIWidget widget = footer.GetComponent<UIWidget>();
					if ( widget != null ) footerHeight = widget.height;
				}

				// A 600-wide UI gives a 600-wide frame, while a 720-wide UI keeps 640.
				if ( uiSize.x < VIEW_MAX_WIDTH ) this.viewSize.x = uiSize.x;
				// For example, a UI height of 1136 with a 100 header and a 120 footer leaves 916.
				this.viewSize.y = uiSize.y - ( headerHeight + footerHeight );
				menuFrame.setFrameSize( this.viewSize );
				if ( webView != null ) {
					// These ratios turn UI units into screen pixels, because SetMargins takes
					// pixels.
					float renderRate = (float)Screen.width / uiSize.x;
					float renderVRate = (float)Screen.height / uiSize.y;
					// Centres the view horizontally with a 24-unit inset: a 720 UI, a 640 view and
					// a Screen.width of 1080 give ceil((40 + 24) * 1.5) = 96.
					int ofsLeft  = Mathf.CeilToInt( ( ( uiSize.x - this.viewSize.x ) * 0.5F + 24 ) * renderRate );
					webView.Init( null );
					webView.SetMargins( 
						 ofsLeft 
						,Mathf.CeilToInt( ( headerHeight + 110 ) * renderVRate )
						,ofsLeft
						,Mathf.CeilToInt( ( footerHeight + 110 ) * renderVRate )
					);
					webView.SetVisibility( false );
				}
				// The caption sits 72 units below the frame's top edge.
				if ( this.captionLabel != null ) this.captionLabel.gameObject.transform.localPosition = new Vector3( 0.0F, this.viewSize.y * 0.5F - 72.0F, 0.0F );
			}

			Vector3 pos = this.gameObject.transform.localPosition;
			// Puts the frame just under the header: a UI height of 1136, a header of 100 and a
			// frame of 916 give 568 - 100 - 458 = 10.
			pos.y = uiSize.y * 0.5F - headerHeight - menuFrame.getFrameSize().y * 0.5F;
			this.gameObject.transform.localPosition = pos;

			if ( webView != null ) webView.LoadURL( url );
		}
		this.open();
	}

	// CLOSE
	public override void close() {
		// The web view is hidden before the base close starts.
		if ( webView != null ) webView.SetVisibility( false );
		base.close();
	}
}

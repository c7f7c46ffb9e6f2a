/*
 * Runs the game-over sequence: offers a continue, sends the stage result to the server, can open
 * the stone store, and plays the game-over effect. gameOver activates the object and picks the
 * first step; Update then calls funcExec each frame and stores the step it returns, so each step
 * returns itself to keep waiting, the next step to move on, or null to end. popUpMenu must be null
 * before a new popup opens, nextExec holds the step to run after an error popup, and fContinue
 * records the player's choice for isContinue.
 */
using UnityEngine;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

public class MapBtlGameOverManager : MonoBehaviour {

	public enum GameOverType : byte
	{
		Roulette = 0,
		Damage,
		Death,
		Battle,
		RetireMap,
		RetireBattle,
	}

	/// <summary>
	/// A step returns the delegate to run on the next frame; this self-referencing type lets each
	/// step choose its successor.
	/// </summary>
	private delegate FuncGameOverExec FuncGameOverExec();

	public const		int		viewDepth = 99;
	private const string PREFAB_NAME = "MapBtlGameOver";

	private		static MapBtlGameOverManager		instance = null;
	public		static MapBtlGameOverManager		Instance { get { return getInstance(); } }

	/// <summary>
	/// Uses an object already in the scene with the prefab's name, otherwise loads the prefab;
	/// returns null if neither gives an object.
	/// </summary>
	public static MapBtlGameOverManager getInstance()
	{
		if( instance == null )
		{
			GameObject obj = GameObject.Find ( PREFAB_NAME );
			if( obj == null)
			{
				obj = MyUtils.loadResourcePrefab( PREFAB_NAME, "Prefab/MapBtlCommon" );
				if( obj == null )
					return null;
			}
			instance = obj.GetComponent<MapBtlGameOverManager>();
		}

		return instance;
	}

	private		FuncGameOverExec	funcExec;
	private		PopupMenu			popUpMenu;
	private		FuncGameOverExec	nextExec;

	public		GameOverType		gType { get; private set; }
	private		bool				fContinue;

	private		StageResultApiBroker	resultBroker;

	void Awake()
	{
		if( instance == null )
			instance = this;
		
		// A second manager destroys itself so only one drives the sequence.
		if( instance != this )
		{
			Destroy( this.gameObject );
		}
		else
		{
			funcExec = null;
			popUpMenu = null;
		}
	}

	void OnDestroy()
	{
		if( instance == this )
			instance = null;
	}

	// Use this for initialization
	void Start ()
	{
		// Starts hidden; gameOver activates it again.
		this.gameObject.SetActive( false );
	}
	
	// Update is called once per frame
	void Update ()
	{
		if( funcExec == null )
			return;

		funcExec = funcExec();
	}

	/// <summary>
	/// Waits on the continue popup until it is closed with a button id of 0 or more; 0 means
	/// continue, any other id goes to the game-over effect. With no popup, returns null and the
	/// sequence ends.
	/// </summary>
	private FuncGameOverExec execWaitContinueSelect()
	{
		//キーの選択を待っている時
		if( popUpMenu != null )
		{
			//ユーザーが選択中
			if( popUpMenu.isClose() == false )
			{
				return new FuncGameOverExec( execWaitContinueSelect );
			}
			int result = popUpMenu.getLastClickedButtonId();
			if( result < 0 )
			{
				//選択中。
				return new FuncGameOverExec( execWaitContinueSelect );
			}
			popUpMenu = null;

			if( result == 0 )
			{
				//コンティニューへ
				fContinue = true;
				return new FuncGameOverExec( execContinueInit );
			}else
			{
				//ゲームオーバー演出へ。
				fContinue = false;
				return new FuncGameOverExec( execGameOverEffectInit );
			}
		}
		return null;
	}

	/// <summary>
	/// Builds a JSON body with the instance code, the numeric status and the stock card query,
	/// encrypts it with DES and PKCS7 padding using the UTF-8 bytes of ApiBroker.secretKey1, and
	/// sends the base64 IV and ciphertext through RequestRecoverGet. Returns false when no result
	/// broker is found, true after sending.
	/// </summary>
	private bool startResultConnection( StageResultApiBroker.RESULT_STATE state )
	{
		resultBroker = ObjectAccess.getResultBroker();
		if( resultBroker == null )
			return false;
		
		// Cleared before sending so waiting steps do not react to an earlier request's finish
		// flag.
		resultBroker.isFinish = false;
		
		SaveManager.SugorokuData.Data	sgrkData = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data;
		StringBuilder sb = new StringBuilder();
		sb.Append( "{" );
		sb.Append( "\"instance_code\":\""+ sgrkData.InstanceCode +"\"," );
		sb.Append( "\"status\":"+ (int)state +"," );
		sb.Append( SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.StockCard.getStockQueryParam(false));
		sb.Append( "}" );
		
		//----Api共通処理
		System.Security.Cryptography.DESCryptoServiceProvider desCrypto = new System.Security.Cryptography.DESCryptoServiceProvider();
		desCrypto.Padding = System.Security.Cryptography.PaddingMode.PKCS7;
		//共通鍵
		desCrypto.Key = System.Text.Encoding.UTF8.GetBytes( Sugoroku.Api.ApiBroker.secretKey1 );
		// The IV read from the provider is sent with the ciphertext as the iv parameter.
		byte[] encIV = desCrypto.IV;
		//文字列をByte型に変換
		byte[] srcByte = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
		//暗号化実行
		System.Security.Cryptography.ICryptoTransform StrEnc = desCrypto.CreateEncryptor();
		byte[] encByte = StrEnc.TransformFinalBlock(srcByte, 0, srcByte.Length);
		StrEnc.Dispose();
		
		System.Collections.Generic.IDictionary<string, string> param = new System.Collections.Generic.Dictionary<string, string>();
		param.Add ( "iv", System.Convert.ToBase64String(encIV));
		param.Add ( "json", System.Convert.ToBase64String(encByte));
		
		resultBroker.RequestRecoverGet( param );
		return true;
	}
	
	private FuncGameOverExec execContinueInit()
	{
		// If the request cannot start, the continue is dropped in favour of the game-over effect.
		if( startResultConnection( StageResultApiBroker.RESULT_STATE.CONTINUE ) == false )
		{
			return new FuncGameOverExec( execGameOverEffectInit );
		}

		return new FuncGameOverExec( execContinue );
	}

	/// <summary>
	/// Polls the continue request. On an exception, code 20204 asks via a Yes/No popup whether to
	/// open the store, and any other code shows an OK popup whose next step is the game-over
	/// effect. On success, or with no broker, the object is hidden and the sequence ends.
	/// </summary>
	private FuncGameOverExec execContinue()
	{
		if( resultBroker != null )
		{
			if( resultBroker.isFinish == false )
				return new FuncGameOverExec( execContinue );
			resultBroker.isFinish = false;

			Sugoroku.Api.ApiException e = resultBroker.getException();
			if(e != null) {
				fContinue = false;
				if( e.GetErrorCode() == 20204 )
				{
					//アイテム不足でコンティニュー出来なかったので、異空石購入へ移行。
					createPopup( PopupMenu.MenuType.YesNo, "異空石が足りないため\nコンティニューできませんでした。\n異空石を購入しますか？" );
					return new FuncGameOverExec( execWaitSelectStore );
				}else{
					createPopup( PopupMenu.MenuType.Ok, "Error ! Code=" + e.GetErrorCode(), new FuncGameOverExec( execGameOverEffectInit) );
					return new FuncGameOverExec( execWaitErrorEnd );
				}
			}
		}
		// After a battle game-over, continuing refills the roulette count to its maximum.
		if( gType == GameOverType.Battle )
			SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Roulette.Val = SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Roulette.MaxVal;
		this.gameObject.SetActive(false);

		//ゲーム終了
		return null;
	}

	/// <summary>
	/// Waits until the error popup closes with a button, destroys it, then hands control to
	/// nextExec; a null nextExec ends the sequence.
	/// </summary>
	private FuncGameOverExec execWaitErrorEnd()
	{
		if( popUpMenu != null )
		{
			if( popUpMenu.isClose() == false )
				return new FuncGameOverExec( execWaitErrorEnd );

			int result = popUpMenu.getLastClickedButtonId();
			if( result < 0 )
				return new FuncGameOverExec( execWaitErrorEnd );
			
			Destroy( popUpMenu.gameObject );
			popUpMenu = null;
		}

		// nextExec is cleared so a later popup does not inherit it.
		FuncGameOverExec nexFunc = nextExec;
		nextExec = null;
		return nexFunc;
	}

	/// <summary>
	/// Yes (id 0) opens the store and No goes to the game-over effect; the popup is destroyed
	/// either way.
	/// </summary>
	private FuncGameOverExec execWaitSelectStore()
	{
		FuncGameOverExec retFunc = new FuncGameOverExec( execWaitSelectStore );
		if( popUpMenu != null )
		{
			if( popUpMenu.isClose() == false )
				return retFunc;

			int result = popUpMenu.getLastClickedButtonId();
			if( result < 0 )
				return retFunc;
			
			if( result == 0 )
			{
				retFunc = new FuncGameOverExec( execStoreInit );
			}
			else
			{
				retFunc = new FuncGameOverExec( execGameOverEffectInit );
			}

			Destroy( popUpMenu.gameObject );
			popUpMenu = null;
		}
		return retFunc;
	}

	private	FuncGameOverExec	execStoreInit()
	{
		SimplePurchaseManager	spManager = SimplePurchaseManager.createInstance();
		if( spManager != null )
		{
			// The store is parented under this object; execStoreMain deletes it once it stops
			// executing.
			MyUtils.setRelationShip( this.gameObject.transform, spManager.gameObject.transform, true );
		}

		return new FuncGameOverExec( execStoreWaitPrepare );
	}

	/// <summary>
	/// Waits until the purchase manager reports it is running, so execStoreMain does not mistake a
	/// not-yet-started store for a finished one.
	/// </summary>
	private FuncGameOverExec execStoreWaitPrepare()
	{
		if( SimplePurchaseManager.Instance != null && SimplePurchaseManager.Instance.isExecute() )
		{
			return new FuncGameOverExec( execStoreMain );
		}
		return new FuncGameOverExec( execStoreWaitPrepare );
	}

	private FuncGameOverExec	execStoreMain()
	{
		if( SimplePurchaseManager.Instance != null && SimplePurchaseManager.Instance.isExecute() )
		{
			return new FuncGameOverExec( execStoreMain );
		}

		SimplePurchaseManager.deleteInstance();
		// initContinuePopup sets funcExec to the continue prompt, or to the effect if it cannot
		// open; returning funcExec keeps that step, since Update assigns this return value back to
		// funcExec.
		initContinuePopup(); 

		return funcExec;
	}

	/// <summary>
	/// Picks battle tips for battle and retired-battle types, map tips otherwise, attaches the
	/// effect under this object, then sends the result with a boss or non-boss status from the
	/// saved battle data. If no broker is found, resultBroker becomes null and execGameOverEffect
	/// skips the server wait.
	/// </summary>
	private FuncGameOverExec execGameOverEffectInit()
	{
		//メインユーザーの最終画面をやっつけるために
		if( gType == GameOverType.Battle || gType == GameOverType.RetireBattle )
			MapBtlEffGameOver.Instance.tipsType = MapBtlEffGameOverTips.TipsType.Battle;
		else
			MapBtlEffGameOver.Instance.tipsType = MapBtlEffGameOverTips.TipsType.Map;
		MyUtils.setRelationShip(this.gameObject.transform, MapBtlEffGameOver.Instance.gameObject.transform, true);

		if( MapUIFadeManager.Instance != null )
		{
			MapUIFadeManager.Instance.fadeIn( 0.0f, MapUIFadeManager.FadeRenderLayer.Forward );
		}

		//戦闘終了
		if( SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.IsBoss )
		{
			//ボスバトル終了処理
			startResultConnection( StageResultApiBroker.RESULT_STATE.BOSS_AFTER );
		}
		else
		{
			//それ以外の戦闘終了
			startResultConnection( StageResultApiBroker.RESULT_STATE.BOSS_BEFORE );
		}

		return new FuncGameOverExec( execGameOverEffect );
	}

	private FuncGameOverExec execGameOverEffect()
	{
		// Waits for the effect to finish, then for the bonus stock broker to disconnect and the
		// result request to complete.
		if( MapBtlEffGameOver.Instance.isPlaying() )
			return new FuncGameOverExec( execGameOverEffect );

		if( resultBroker != null )
		{
			if( MapBonusStockApiBroker.Instance.isConnect() )
				return new FuncGameOverExec(execGameOverEffect);

			if( resultBroker.isFinish == false )
				return new FuncGameOverExec( execGameOverEffect );

			Sugoroku.Api.ApiException e = resultBroker.getException();
			if(e != null) {
				// On error, RetireFlg is set and an OK popup with no next step is shown, so
				// closing it ends the sequence without the header refresh or the lithograph
				// adjustment below.
				createPopup( PopupMenu.MenuType.Ok, "Error ! Code=" + e.GetErrorCode(), null );
				SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.RetireFlg = true;
				return new FuncGameOverExec( execWaitErrorEnd );
			}
			resultBroker.isFinish = false;
			MapBonusStockApiBroker.deleteInstance();
		}

		HeaderConfig	header = ObjectAccess.getMainHeaderConfig();
		if( header != null )
		{
			header.SetHeaderData();
		}

		SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.RetireFlg = true;
		// Removes lithographs earned this run from the held count, e.g. 5 held with 2 from the
		// bonus leaves 3, then zeroes the bonus.
		SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Item.Lithograph -= SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Lithograph;
		SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Bonus.Lithograph = 0;		//獲得したバトルditemを0にしておく
		this.gameObject.SetActive(false);

		//こっからメインユーザーの最終画面が得あるべき
		return null;
	}


	/// <summary>
	/// Entry point: activates the object, deletes any previous effect instance and records the
	/// type. Retirements skip the continue prompt and go straight to the effect.
	/// </summary>
	public void gameOver( GameOverType _gType)
	{
		this.gameObject.SetActive( true );

		MapBtlEffGameOver.deleteInstance();
		gType = _gType;

		//リタイヤはコンティニューウィンドウ出さない。
		if( _gType == GameOverType.RetireMap || _gType == GameOverType.RetireBattle )
		{
			funcExec = new FuncGameOverExec( execGameOverEffectInit  );
			return;
		}
		initContinuePopup();
	}

	private void initContinuePopup()
	{
		// If the prompt cannot open, because a popup is already set or no instance exists, the
		// effect starts instead.
		if( openPopupContinue() == false)
		{
			Log.i( "gameOver() Error Not Open Window!" );
			funcExec = new FuncGameOverExec( execGameOverEffectInit );
			return;
		}
		funcExec = new FuncGameOverExec( execWaitContinueSelect);
	}

	private bool openPopupContinue()
	{
		if( popUpMenu != null )
			return false;

		popUpMenu = MapBtlPopupContinue.Instance;
		if( popUpMenu == null )
			return false;

		// Only Roulette gives the roulette reason; every other type shows the HP reason.
		MapBtlPopupContinue.ReasonType reason = MapBtlPopupContinue.ReasonType.Hp;
		if( gType == GameOverType.Roulette )
			reason = MapBtlPopupContinue.ReasonType.Roulette;

		MapBtlPopupContinue.Instance.open(reason, null, null);
		return true;
	}

	/// <summary>
	/// Opens an OK or Yes/No popup at priority 100 under this object and stores the step to follow.
	/// Returns false with nextExec unchanged if a popup is already set, creation fails or the type
	/// is neither.
	/// </summary>
	private bool createPopup( PopupMenu.MenuType mType, string bodyText, FuncGameOverExec _nextExec = null )
	{
		if( popUpMenu != null )
			return false;
		
		if( mType == PopupMenu.MenuType.Ok )
		{
			popUpMenu = PopupOkMenu.createInstance();
			if( popUpMenu == null )
				return false;
			((PopupOkMenu)popUpMenu).setBodyText( bodyText );
		}
		else if( mType == PopupMenu.MenuType.YesNo )
		{
			popUpMenu = PopupYNMenu.createInstance();
			if( popUpMenu == null )
				return false;
			((PopupYNMenu)popUpMenu).setBodyText( bodyText );
		}
		else
			return false;

		popUpMenu.SetPriority( 100 );
		MyUtils.setRelationShip( this.gameObject.transform, popUpMenu.gameObject.transform, true );

		nextExec = _nextExec;
		
		return true;
	}

	public void setParent(Transform parent)
	{
		MyUtils.setRelationShip(parent, this.gameObject.transform, true);
	}

	/// <summary>
	/// True while a step is queued; callers can poll it to learn when the sequence has ended.
	/// </summary>
	public bool isExecute()
	{
		return ( funcExec != null );
	}

	public bool isContinue()
	{
		return fContinue;
	}

}

/*
 * Keeps a Noah SDK connection alive across scenes, registers the user's GUID once connected, and
 * then sends the Noah ID to the game server. Start and every resume launch
 * DelayConnectionAndCommit, which connects with the action id, and the SDK answers through the
 * NoahHandlerInterface callbacks. OnConnect sets isSuccess and sends SetGUID when a user id is
 * known; otherwise Update polls until CheckAuth supplies one. A successful OnGUID then calls
 * GetNoahId. Connect, commit and SetGUID failures each retry at most three times, each with its
 * own counter. ShowBanner, ShowOffer, SetUserId and GetOfferFlag do nothing until isSuccess is
 * set.
 */
using UnityEngine;
using System.Collections;
using NoahUnity;
using Sugoroku.Api.Noah;

public class NoahHandler : MonoBehaviour, NoahHandlerInterface {

	/// <summary>
	/// Read once in Start and passed to SetDebugMode; this class does not pass later changes on.
	/// </summary>
	public static bool noahDebug;
	/// <summary>
	/// Counts connect retries made from OnConnect; NoahConnect resets this counter but not the
	/// other two.
	/// </summary>
	private int	retryCnt;
	private int retryCntCommit;
	private int retryCntSetGUID;
	private bool isStart = false;
	private bool isConnect = false;
	private bool isSuccess = false;
	/// <summary>
	/// Set only by a successful OnGUID and not cleared on resume, so after the first success Update
	/// stops re-sending the GUID. OnConnect checks only isStartSetGUID and can still send it.
	/// </summary>
	private bool isSetGUID = false;
	/// <summary>
	/// Marks that SetGUID has been sent for the current connection, so Update and OnConnect each
	/// send it at most once until a resume clears the flag.
	/// </summary>
	private bool isStartSetGUID = false;
	public string noahId = string.Empty;
	public string userId = string.Empty;
	private NoahApiBroker noahApiBroker;

	public static	string app_name				= string.Empty;
	public static	string consumer_key			= "YOUR_CONSUMER_KEY";
	public static	string secret_key			= "YOUR_SECRET_KEY";
	public static	string action_id			= "YOUR_ACTION_ID";

	/// <summary>
	/// DontDestroyOnLoad keeps this object alive across scene loads, and with it the SDK callbacks
	/// and the broker added in Start.
	/// </summary>
	public void Awake() {
		//シーン切り替えで破棄されないようにする
		DontDestroyOnLoad (transform.gameObject);
	}

	/// <summary>
	/// Adds the NoahApiBroker that GetNoahId later uses. GetNoahId is only reached after a
	/// connection that Start itself begins.
	/// </summary>
	public void Start () {
		//GameObjectにNoahApiBrokerを追加
		this.noahApiBroker = this.gameObject.AddComponent<NoahApiBroker>();

		Log.i ("******************** NoahHandler start " );
		Log.i ("*** consumer_key : " + consumer_key);
		Log.i ("*** secret_key : ****");
		Log.i ("*** action_id : " + action_id);

		retryCnt = 0;
		retryCntCommit = 0;
		retryCntSetGUID =0;

		isConnect = false;
		isSuccess = false;
		isSetGUID = false;

		Log.i ("*** Noah Debug : " + noahDebug);
		Noah.Instance.SetDebugMode (noahDebug);
		Log.i ("*** Noah Version[" + Noah.Instance.GetVersion() + "]");
		// The coroutine waits half a second before connecting, so isSuccess stays false for at
		// least that long after Start.
		StartCoroutine ("DelayConnectionAndCommit");
		isStart = true;
	}

	public void Update () {

		// ここで SetGUID を Noah に登録する
		// SetGUID が出来ていないと、クライアントから一時非表示を救えなかった場合に、
		// 運営が個別に救うことができなくなる
		// Noah4->Noah5へ移行。Noah5からは、Connectの前にSetGUIDを呼ばないと連携が出来ないため、
		// SetGUIDの登録場所を調整
		if (isSuccess && !isStartSetGUID && !isSetGUID) {
			// A user id counts as known when CheckAuth reports a positive id or userId is already
			// set; otherwise this check repeats every frame.
			if ((0 < CheckAuth.Instance.UserId) || (userId != string.Empty)) {
				Log.i ("********** NoahHandler Update() --- CheckAuth.Instance.UserId : " + CheckAuth.Instance.UserId);
				Log.i ("********** NoahHandler Update() --- userID : " + userId);
				isStartSetGUID = true;
				// An explicitly set userId takes priority over the CheckAuth id.
				if (userId == string.Empty) {
					userId = CheckAuth.Instance.UserId.ToString();
				}
				Log.i ("********** NoahHandler Update() --- forSetGUID userID : " + userId);
				Noah.Instance.SetGUID(userId);
			}
		}
	}

	public void OnApplicationPause (bool flag) {
		Log.i ("********** NoahHandler OnApplicationPause --- flag : " + flag);

		//resume callback
		if (flag) {
			//ポーズ時
			Log.i ("********** NoahHandler OnApplicationPause --- suspend");
			// Pausing closes any banner before suspending the SDK.
			Noah.Instance.CloseBanner ();
			Noah.Instance.Suspend ();
			isStart = false;
		}
		else {
			//リジューム時
			Log.i ("********** NoahHandler OnApplicationPause --- resume");
			// Resume starts over: all three retry counters and the connection flags are reset and
			// a new delayed connect is launched. Until the next OnConnect succeeds, isSuccess is
			// false and public calls are ignored.
			retryCnt = 0;
			retryCntCommit = 0;
			retryCntSetGUID =0;

			isConnect = false;
			isSuccess = false;
			isStartSetGUID = false;
			Noah.Instance.Resume ();
			StartCoroutine ("DelayConnectionAndCommit");
			isStart = true;
		}
	}

	/// <summary>
	/// Suspends and then closes the SDK. Because of DontDestroyOnLoad, this runs only on an
	/// explicit Destroy or at application quit.
	/// </summary>
	public void OnDestroy(){
		Noah.Instance.Suspend ();
		Noah.Instance.Close ();
	}








	//---------- NoahUnity.NoahHandlerInterface ----------
	/**
	 * 15分のタイマー
	 */
	public void On15minutes(){
	}

	/** 
	 * 広告計測用完了通知
	 * アプリ開始後、１回のみ発生するコールバック
	 * @param arg 結果情報が格納されるJSON 
	 */
	public void OnCommit( string arg ) {
		Log.i ("********** NoahHandler OnCommit");
		// Each callback receives its result as a JSON string; a payload that does not decode to an
		// object is ignored.
		Hashtable results	= NewJSON.JsonDecode (arg) as Hashtable;
		if (null == results) {
			return;
		}
		foreach( string key in results.Keys ){
			Log.i (key + "[" + results[key] + "]");
		}
		// int.Parse throws on a non-numeric result, and a missing "result" or "action_id" key
		// makes ToString throw, so the payload must carry both.
		string str_result   = results["result"].ToString();
		string str_action_id = results["action_id"].ToString();

		switch (NoahUnity.Noah.ConvertResultState (int.Parse(str_result))) {
		case Noah.ResultState.Unconnected:
			Log.i ("***** NoahHandler OnCommit() --- Noah.ResultState.Unconnected");
			break;
		case Noah.ResultState.Failure:
			Log.i ("***** NoahHandler OnCommit() --- Noah.ResultState.Failure");
			// A failed commit is re-sent with the action id echoed in the payload, at most three
			// times; after that, failures are only logged.
			if (retryCntCommit < 3) {
				retryCntCommit++;
				Log.i ("********** NoahHandler OnCommit() --- retryCntCommit : " + retryCntCommit);
				Log.i ("Noah Commit Retry...["+retryCntCommit+"]");
				Noah.Instance.Commit (str_action_id);
			}
			break;
		case Noah.ResultState.Success:
			Log.i ("***** NoahHandler OnCommit() --- Noah.ResultState.Success");
			// 正常終了時の処理
			break;
		case Noah.ResultState.None:
			break;
		}
	}
	/** 
	 * アプリ起動時の通信情報
	 * 起動後、１回のみ発生するコールバック 
	 * @param arg 結果情報が格納されるJSON 
	 */
	public void OnConnect( string arg ) {
		Log.i ("********** NoahHandler OnConnect");
		Hashtable results	= NewJSON.JsonDecode( arg ) as Hashtable;
		if (null == results) {
			return;
		}
		foreach( string key in results.Keys ){
			Log.i (key + "[" + results[key] + "]");
		}
		string str_result   = results["result"].ToString();

		switch (NoahUnity.Noah.ConvertResultState (int.Parse(str_result))) {
		case Noah.ResultState.Unconnected:
			Log.i ("********** NoahHandler OnConnect --- Noah.ResultState.Unconnected");
			break;
		case Noah.ResultState.Failure:
			Log.i ("********** NoahHandler OnConnect --- Noah.ResultState.Failure or Connect success (+ Commit Fairue?)");
			// A failed connect restarts the full delayed connect-and-commit coroutine, up to three
			// times; NoahConnect or a resume resets the count.
			if (retryCnt < 3) {
				retryCnt++;
				Log.i ("********** NoahHandler Update --- retryCnt : " + retryCnt);
				Log.i ("Noah Connect Retry...["+retryCnt+"]");
				StartCoroutine ("DelayConnectionAndCommit");
			}
			break;
		case Noah.ResultState.Success:
		// None is handled like Success, so either one makes the connection usable.
		case Noah.ResultState.None:
			Log.i ("********** NoahHandler OnConnect --- Noah.ResultState.Success (or CommitOver?)");
			isSuccess = true;

			Log.i ("********** NoahHandler OnConnect() --- CheckAuth.Instance.UserId : " + CheckAuth.Instance.UserId);
			Log.i ("********** NoahHandler OnConnect() --- userID : " + userId);

			// 正常終了時の処理
			if (!isStartSetGUID) {
				// If no user id is known yet, nothing is sent here, and Update keeps checking each
				// frame while isSuccess holds.
				if ((0 < CheckAuth.Instance.UserId) || (userId != string.Empty)) {
					isStartSetGUID = true;
					if (userId == string.Empty) {
						userId = CheckAuth.Instance.UserId.ToString();
					}
					Log.i ("********** NoahHandler OnConnect() --- forSetGUID userID : " + userId);
					Noah.Instance.SetGUID(userId);
				}
			}
			break;
		}
		isConnect = false;
	}
	/**
	 * GUIDの削除完了通知
	 * @param arg 結果情報が格納されるJSON 
	 */
	public void OnDelete( string arg ) {
		// Decodes and branches on the result without changing any handler state. The point,
		// purchase, banner, review, reward, offer and shop callbacks below do the same, and the
		// banner callback also logs.
		Hashtable results	= NewJSON.JsonDecode( arg ) as Hashtable;
		if (null == results) {
			return;
		}
		string str_result = results["result"].ToString();

		switch (NoahUnity.Noah.ConvertResultState (int.Parse (str_result))) {
		case Noah.ResultState.Unconnected:
			break;
		case Noah.ResultState.Failure:
			break;
		case Noah.ResultState.Success:
			break;
		}
	}
	/** お小遣い取得完了通知
	 * @param arg 結果情報が格納されるJSON
	 */
	public void OnGetPoint( string arg ) {
		Hashtable results	= NewJSON.JsonDecode( arg ) as Hashtable;
		if (null == results) {
			return;
		}
		string str_result   = results["result"].ToString();
		string str_point    = results["point"].ToString();

		switch (NoahUnity.Noah.ConvertResultState (int.Parse (str_result))) {
		case Noah.ResultState.Unconnected:
			break;
		case Noah.ResultState.Failure:
			break;
		case Noah.ResultState.Success:
			break;
		}
	}
	/**
	 * GUIDの登録完了通知
	 * @param arg 結果情報が格納されるJSON 
	 */
	public void OnGUID( string arg ) {
		Log.i ("********** NoahHandler OnGUID");
		Hashtable results	= NewJSON.JsonDecode( arg ) as Hashtable;
		if (null == results) {
			return;
		}
		string str_result = results["result"].ToString();

		Log.i ("********** NoahHandler OnGUID --- Noah OnGUID Callbacked result : " + str_result);

		switch (NoahUnity.Noah.ConvertResultState (int.Parse (str_result))) {
		case Noah.ResultState.Unconnected:
			Log.i ("********** NoahHandler OnGUID --- Noah OnGUID Callbacked.[Unconnected]");
			break;
		case Noah.ResultState.Failure:
			Log.i ("********** NoahHandler OnGUID --- Noah OnGUID Callbacked.[Failure]");
			if (retryCntSetGUID < 3) {
				retryCntSetGUID++;
				Log.i ("********** NoahHandler OnGUID() --- retryCntSetGUID : " + retryCntSetGUID);
				Log.i ("Noah setGUID Retry...["+retryCntSetGUID+"]");
				// Retries use the CheckAuth id, replacing any userId set earlier, and stop after
				// three attempts.
				userId = CheckAuth.Instance.UserId.ToString();
				Log.i ("********** NoahHandler OnGUID() --- forSetGUID userID : " + userId);
				Noah.Instance.SetGUID(userId);
			}
			break;
		case Noah.ResultState.Success:
			Log.i ("********** NoahHandler OnGUID --- Noah OnGUID Callbacked.[Success]");
			isSetGUID = true;
			// Only a confirmed GUID leads to fetching the Noah ID and uploading it.
			GetNoahId();
			break;
		}
	}
	/**
	 * ポイントサイト側ポイント購入データ取得 
	 * アプリ起動後、１回のみ発生するコールバック
	 * @param arg 結果情報が格納されるJSON 
	 */
	public void OnPurchased( string arg ) {
		Hashtable results	= NewJSON.JsonDecode( arg ) as Hashtable;
		if (null == results) {
			return;
		}
		string str_result = results["result"].ToString();
		string str_count  = results["goods_count"].ToString();

		switch (NoahUnity.Noah.ConvertResultState (int.Parse (str_result))) {
		case Noah.ResultState.Unconnected:
			break;
		case Noah.ResultState.Failure:
			break;
		case Noah.ResultState.Success:
			break;
		}
	}
	/** 
	 * お小遣い使用通知
	 * @param arg 結果情報が格納されるJSON
	 */
	public void OnUsedPoint( string arg ) {
		Hashtable results	= NewJSON.JsonDecode( arg ) as Hashtable;
		if (null == results) {
			return;
		}
		string str_result = results["result"].ToString();
		string str_point  = results["point"].ToString();

		switch (NoahUnity.Noah.ConvertResultState (int.Parse (str_result))) {
		case Noah.ResultState.Unconnected:
			break;
		case Noah.ResultState.Failure:
			break;
		case Noah.ResultState.Success:
			break;
		}
	}
	/**
	 * バナー表示結果通知
	 * @param arg 結果情報が格納されるJSON
	 */
	public void OnBannerView( string arg ) {
		Hashtable results	= NewJSON.JsonDecode( arg ) as Hashtable;
		if (null == results) {
			return;
		}
		string str_result = results["result"].ToString();

		switch (NoahUnity.Noah.ConvertResultState (int.Parse (str_result))) {
		case Noah.ResultState.Unconnected:
			Log.i ("********** NoahHandler OnBannerView --- OnBannerView-Unconnected");
			break;
		case Noah.ResultState.Failure:
			Log.i ("********** NoahHandler OnBannerView --- OnBannerView-Failure");
			break;
		case Noah.ResultState.Success:
			Log.i ("********** NoahHandler OnBannerView --- OnBannerView-Success");
			break;
		case Noah.ResultState.Ok:
			Log.i ("********** NoahHandler OnBannerView --- OnBannerView-Ok");
			break;
		case Noah.ResultState.Cancel:
			Log.i ("********** NoahHandler OnBannerView --- OnBannerView-Close");
			break;
		case Noah.ResultState.Other:
			Log.i ("********** NoahHandler OnBannerView --- OnBannerView-Change");
			break;
		}
	}
	/**
	 * レビュー表示結果通知
	 * @param arg 結果情報が格納されるJSON
	 */
	public void OnReview( string arg ) {
		Hashtable results	= NewJSON.JsonDecode( arg ) as Hashtable;
		if (null == results) {
			return;
		}
		string str_result = results["result"].ToString();

		switch (NoahUnity.Noah.ConvertResultState (int.Parse (str_result))) {
		case Noah.ResultState.Unconnected:
			break;
		case Noah.ResultState.Failure:
			break;
		case Noah.ResultState.Success:
			break;
		case Noah.ResultState.Ok:
			break;
		case Noah.ResultState.Cancel:
			break;
		}
	}
	/**
	 * リワード表示結果通知
	 * @param arg 結果情報が格納されるJSON
	 */
	public void OnRewardView( string arg ) {
		Hashtable results	= NewJSON.JsonDecode( arg ) as Hashtable;
		if (null == results) {
			return;
		}
		string str_result = results["result"].ToString();

		switch (NoahUnity.Noah.ConvertResultState (int.Parse (str_result))) {
		case Noah.ResultState.Unconnected:
			break;
		case Noah.ResultState.Failure:
			break;
		case Noah.ResultState.Success:
			break;
		}
	}
	/**
	 * オファーウォール表示結果通知
	 * @param arg 結果情報が格納されるJSON
	 */
	public void OnOffer( string arg ) {
		Hashtable results	= NewJSON.JsonDecode( arg ) as Hashtable;
		if (null == results) {
			return;
		}
		string str_result = results["result"].ToString();

		switch (NoahUnity.Noah.ConvertResultState (int.Parse (str_result))) {
		case Noah.ResultState.Success:
			break;
		case Noah.ResultState.Cancel:
			break;
		}
	}
	/**
	 * ショップ表示結果通知
	 * @param arg 結果情報が格納されるJSON
	 */
	public void OnShop( string arg ) {
		Hashtable results	= NewJSON.JsonDecode( arg ) as Hashtable;
		if (null == results) {
			return;
		}
		string str_result = results["result"].ToString();

		switch (NoahUnity.Noah.ConvertResultState (int.Parse (str_result))) {
		case Noah.ResultState.Success:
			break;
		case Noah.ResultState.Cancel:
			break;
		}
	}


	/**
	 * バナーウォール画面終了通知
	 * @param arg 結果情報が格納されるJSON 
	 */
	public void NoahBannerWallViewControllerDidFnish( string arg ) {
	}
	/**
	 * オファーウォール画面終了通知
	 * @param arg 結果情報が格納されるJSON 
	 */
	public void NoahOfferViewControllerDidDisappear( string arg ) {
	}
	/**
	 * Noah SDKへの再接続
	 * */
	public void NoahConnect () {
		// Resets only the connect retry count and the connection flags; the commit and GUID
		// counters and isStartSetGUID keep their values.
		retryCnt = 0;
		isConnect = false;
		isSuccess = false;
		StartCoroutine ("DelayConnectionAndCommit");
	}

	/**
	 * ユーザＩＤをユーザデバイスのＩＤに設定
	 * */
	public void SetUserId (string user_id) {
		Log.i ("********** NoahHandler SetUserId");
		// Ignored until OnConnect has set isSuccess; the id given here becomes the one ShowOffer
		// passes to the SDK.
		if (!isSuccess) {
			Log.i ("Noah is not connect.");
			return;
		}
		userId = user_id;
		Noah.Instance.SetGUID (user_id);
	}

	//バナー
	/**
	 * バナーウォールの表示
	 * */
	public void ShowBanner () {
		Log.i ("********** NoahHandler ShowBanner");
		if (!isSuccess) {
			Log.i ("Noah is not connect.");
			return;
		}
		Log.i ("*** NoahHandler ShowBanner --- Screen.width : " + Screen.width);
		Log.i ("*** NoahHandler ShowBanner --- Screen.height : " + Screen.height);
		// The banner uses the fixed BannerFit480x60 size at offset 0,0; the screen size is only
		// logged.
		Noah.Instance.ShowBannerView( Noah.BannerSize.BannerFit480x60, 0, 0);
		//バナーウォールのアニメーション指定 	
		Noah.Instance.SetBannerEffect( Noah.BannerEffect.EaseFade );
	}

	/**
	 * バナーウォールの削除
	 * */
	public void CloseBanner () {
		Log.i ("********** NoahHandler CloseBanner");
		Noah.Instance.CloseBanner();
	}

	//オファーウォール
	/**
	 * オファーウォール表示可否フラグ取得
	 * @return オファーウォール表示可否フラグ 
	 */
	public bool GetOfferFlag() {
		Log.i ("********** NoahHandler GetOfferFlag");
		if (!isSuccess) {
			Log.i ("*** Noah is not connect.");
			return false;
		}
		return Noah.Instance.GetOfferFlag ();
	}

	/**
	 * オファーウォールの表示
	 * */
	public void ShowOffer() {
		Log.i ("********** NoahHandler ShowOffer[" + userId + "]");
		if (!isSuccess) {
			Log.i ("*** Noah is not connect.");
			return;
		}
		// Passes the stored userId, which is still empty if no GUID has been sent yet, and opens
		// in horizontal orientation.
		Noah.Instance.Offer(userId, Noah.Orientation.Horizontal );
	}

	/**
	 * NoahIDの取得とサーバーへの登録
	 */
	public void GetNoahId() {
		if (!isSuccess) {
			Log.i ("*** Noah is not connect.");
			return;
		}

		noahId = Noah.Instance.GetNoahID();
		Log.i ("*** Noah GetNoahId[" + noahId + "]");
		// An empty Noah ID or the value "0" ends here without contacting the server.
		if (noahId.Length == 0) {
			return;
		}
		if (noahId == "0") {
			return;
		}
		// The NoahSetStrategy on this object is reused, or added once, and receives the server's
		// answer to RequestNoahSet.
		INoahSetStrategy noahGetStrategy = this.gameObject.GetComponent<NoahSetStrategy> ();
		if (noahGetStrategy == null) {
			noahGetStrategy = this.gameObject.AddComponent<NoahSetStrategy> ();
		}
		noahApiBroker.RequestNoahSet (noahId, noahGetStrategy);
	}

	public bool IsSuccess(){
		return isSuccess;
	}

	/**
	 * Noah SDKの接続開始
	 * */
	public IEnumerator DelayConnection () {
		Log.i ("********** NoahHandler DelayConnection");
		// Both coroutines suspend the SDK, wait 0.5 s of scaled time and resume before connecting.
		// With Time.timeScale at 0 the wait never ends. This variant connects without an action
		// id, so no commit is bundled.
		Noah.Instance.Suspend();
		yield return new WaitForSeconds(0.5f);
		Noah.Instance.Resume();
		// Noah1: 接続開始 > 広告計測 の、通常の順序で呼び出す
		Noah.Instance.Connect(consumer_key,secret_key);
	}

	/**
	 * Noah SDKの接続開始
	 * */
	public IEnumerator DelayConnectionAndCommit () {
		Log.i ("********** NoahHandler DelayConnectionAndCommit");
		Noah.Instance.Suspend();
		yield return new WaitForSeconds(0.5f);
		Noah.Instance.Resume();
		// Noah2: 広告計測を、接続開始コール内から呼び出すパターン(処理の軽量化)
		Noah.Instance.Connect (consumer_key, secret_key, action_id);
	}



}

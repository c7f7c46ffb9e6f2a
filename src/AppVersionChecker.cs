/*
 * Decides at startup whether the running app version needs an update by comparing it with a latest
 * and a required version, and if it does, creates one GameObject carrying this component to show a
 * popup. check stores the outcome in the static execStatus and creates the instance. Callers then
 * query isForcedError or call isConfirme, which opens the yes/no popup; the forced case shows an
 * OK popup in Start. Choosing to update opens the store and sets fOpenStore, and the next focus
 * event tears down named scene objects and reloads the title scene. Cancel marks the object for
 * destruction, which Update carries out once the popup is closed; OnDestroy then resets the static
 * state.
 */
using UnityEngine;
using System;

public class AppVersionChecker : MonoBehaviour {
	private const string BUNDLE_ID	 = "jp.qualatia.googleplay.sa0005";
	private const string FORCED_CHANGE_SCENE = "title_sample";

	public static string CURRENT_APP_VERSION {
		// Read through UtilsPlugin on every access rather than cached here.
		get { return UtilsPlugin.GetAppVersion();}
	}

	private enum ExecStatus : byte {
		None,
		ForcedVersionUp,
		ConfirmVersionUp,
		Destroy,
	}

	/// <summary>
	/// Static so callers can query it before the instance exists or after it is gone; OnDestroy
	/// resets it to None.
	/// </summary>
	private static ExecStatus		execStatus;
	private static AppVersionChecker instance				= null;
	private PopupMenu			popupMenu					= null;
	protected string			newVersion;

	/// <summary>
	/// Static, so it outlives the instance: a later check with the same request version in this
	/// process starts the game without prompting again.
	/// </summary>
	private static string		checkedRequestVersion		= null;
	/// <summary>
	/// Set when the user chooses to update; OnApplicationFocus consumes it.
	/// </summary>
	private bool				fOpenStore;

	public static AppVersionChecker Instance {
		get {
			return instance;
		}
	}

	/* インスタンス生成*/
	private static AppVersionChecker createInstance( string newVersion ) {
		Log.i (" +++ AppVersionChecker createInstance +++ ");

		GameObject obj = new GameObject( "AppVersionChecker" );
		if ( obj != null ) {
			// AddComponent runs Awake before it returns, so Awake has already set instance and the
			// "00.00.00" default; the assignment below then replaces that default with the real
			// version.
			instance = obj.AddComponent<AppVersionChecker>();
			if ( instance != null ) {
				instance.newVersion = newVersion;
			}
		}
		return null;
	}

	// バージョン番号の　「.」区切りの文字列を整数数値へのキャストを行う
	// バージョン番号は　"[Major].[Minor].[Patch]"　のフォーマットでのみ対応。
	// 精度:uint32
	// 不正文字列で変換時エラー。
	private static uint convertVersion(string version) {
		string[] versions = version.Split('.');
		if ((versions == null) || (versions.Length < 3)) {
			return 0;
		}
		// Weights each part by powers of 100, e.g. "1.2.3" becomes 1*10000 + 2*100 + 3 = 10203;
		// Convert.ToUInt32 throws on non-numeric parts.
		uint num = (Convert.ToUInt32(versions[0]) * 10000) + (Convert.ToUInt32(versions[1]) * 100) + Convert.ToUInt32(versions[2]);
		return num;
	}

	//------------------- メソッド
	public static bool check( string lastestVersion, string requestVersion )
	{
		
		// 一回だけ行う
		if ( instance != null ) {
			// Once an instance exists, later calls return false until OnDestroy clears it.
			return false;
		}

		// バージョンデータが取れていない場合は起動できるようにする
		if ( string.IsNullOrEmpty(lastestVersion) || string.IsNullOrEmpty(requestVersion) ) {
			Log.i (" AppVersionChecker.check : Error Version");
			return true;
		}

		// 現在バージョンと最新バージョンが一緒の場合
		string currentVersion = CURRENT_APP_VERSION;
		if ( lastestVersion.Equals(currentVersion) ) {
			Log.i (" AppVersionChecker.check : New Version");
			return true;
		}

		// 前回起動した際にみたの要求バージョンと一緒の場合は、ゲーム起動できる
		if ( (!string.IsNullOrEmpty(checkedRequestVersion)) && (checkedRequestVersion.Equals(requestVersion)) ) {
			Log.i (" AppVersionChecker.check : Checked Version");
			return true;
		}

		// サーバーに乗っている最新のバージョン
		uint currentConvertVersion  = AppVersionChecker.convertVersion( currentVersion );
		uint requestConvertVersion  = AppVersionChecker.convertVersion( requestVersion );
		// Example: current "1.2.3" (10203) below request "1.3.0" (10300) forces the update; an
		// equal or higher current only asks for confirmation.
		if ( currentConvertVersion < requestConvertVersion ) {
			Log.i (" AppVersionChecker.check : Forced Version Up");
			execStatus = ExecStatus.ForcedVersionUp;
			createInstance( lastestVersion );
			return false;
		}

		Log.i (" AppVersionChecker.check : Confirm Version Up");
		execStatus = ExecStatus.ConfirmVersionUp;
		AppVersionChecker.createInstance( lastestVersion );
		checkedRequestVersion = requestVersion;	// チェックした要求バージョンを設定しておく

		return false;
	}

	/* 強制バージョンアップ*/
	public static bool isForcedError () {
		return (execStatus == ExecStatus.ForcedVersionUp);
	}

	/* 確認バージョンアップ*/
	public static bool isConfirme (){
		// This call also opens the yes/no popup; openConfirmMenu ignores it while a popup is
		// already held.
		if ( instance != null ) {
			instance.openConfirmMenu();
		}
		return (execStatus == ExecStatus.ConfirmVersionUp);
	}

	//------------------- イベント
	void Awake() {
		if ( instance == null ) {
			instance = this;
		}

		// A second component finds instance already set to another object and destroys its own
		// GameObject.
		if ( instance != this ) {
			UnityEngine.Object.Destroy(this.gameObject);
			return;
		}

		popupMenu = null;
		fOpenStore = false;
		if (newVersion == null){
			newVersion = "00.00.00";
		}
	}

	private void Start() {
		// Only the forced case opens a popup here; the confirm popup waits for isConfirme.
		if ( execStatus == ExecStatus.ForcedVersionUp ) {
			PopupOkMenu menu = PopupOkMenu.createInstance();
			menu.setBodyText( "最新のVer." + newVersion + "が配布されています。" + "\n" + "アプリをアップデートして下さい。" );
			menu.setCallBack("OnOpenStore", gameObject );
			setPopMenu(menu);
		}
	}

	void OnDestroy() {
		if ( instance == this ) {
			instance = null;
			OnPopupDestroy();
			fOpenStore = false;
			execStatus = ExecStatus.None;
		}
	}

	private void Update() {
		if ( execStatus == ExecStatus.Destroy ) {
			// Destruction waits until the popup is gone or reports itself closed.
			if ((popupMenu == null) || (popupMenu.isClose())) {
				UnityEngine.Object.Destroy(this.gameObject);
			}
		}
	}

	void OnApplicationFocus (){
		Log.i ("OnApplicationFocus()");

		if ( fOpenStore ) {
			/* データを再読込する場合最初からになるようにflgを消す。*/
			string[] objectNames = { "SaveManager", "StageWorld", "MainFooter", "MainHeader" };
			foreach (string objectName in objectNames) {
				GameObject obj = GameObject.Find (objectName);
				if (obj != null) {
					Destroy(obj);
				}
			}
			InstManager.WorldName = string.Empty;
			InstManager.StageName = string.Empty;

			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel(FORCED_CHANGE_SCENE, ConstManager.FADE_INOUT_SPD);
			fOpenStore = false;
		}
	}

	void OnApplicationPause (){
		Log.i ("OnApplicationPause()");
	}

	private void openConfirmMenu() {
		if ( popupMenu != null ) {
			return;
		}

		PopupYNMenu menu = PopupYNMenu.createInstance();
		menu.setBodyText( "最新のVer." + newVersion + "が配布されています。" + "\n" + "アプリをアップデートしますか？" );
		menu.setCallBack("OnOpenStore", "OnCancel", gameObject );
		setPopMenu(menu);
	}


	private void setPopMenu(PopupMenu menu) {
		// Any previous popup is destroyed first, so at most one popup is tracked.
		if ( popupMenu != null ) {
			OnPopupDestroy();
		}
		
		popupMenu = menu;
		if ( popupMenu != null ) {
			// 親子関係を作る
			if ((UIRoot.list != null) && (UIRoot.list.Count > 0)) {
				// Parents the popup under the first UIRoot, when one exists, then raises its
				// priority and pulls it forward on z.
				MyUtils.setRelationShip(UIRoot.list[0].gameObject.transform, popupMenu.gameObject.transform, true );
			}
			
			// 手前に移動させる
			popupMenu.SetPriority(255);
			menu.gameObject.transform.localPosition = new Vector3( 0f, 0f, -10f );
		}
	}

	private void OnPopupDestroy() {
		if ( popupMenu != null ) {
			UnityEngine.Object.Destroy(popupMenu.gameObject);
			popupMenu = null;
		}
	}

	// キャンセル
	void OnCancel() {
		if ( popupMenu != null ) {
			// The close callback names OnPopupDestroy on this object, which destroys the popup and
			// clears the field.
			popupMenu.close( "OnPopupDestroy", this.gameObject );
		}
		execStatus = ExecStatus.Destroy;
	}

	// バージョンアップを行う
	void OnOpenStore() {
		Log.i (" << OnOpenStore() >>");
		if ( popupMenu != null ) {
			popupMenu.close( "OnPopupDestroy", this.gameObject );
		}
		fOpenStore = true;

		// パラメータ取得
		DateTime today	= DateTime.Now;
		// Parts are joined without padding, so hour 9 and minute 5 give "95".
		string	 paramStr = today.Year.ToString() + today.Month.ToString() + today.Day.ToString() + today.Hour.ToString() + today.Minute.ToString();

		Log.i (" ++++++++++++++++++++++++++ ");
		Log.i (" PackageName = " + UtilsPlugin.GetPackageName());

		string url = "market://details?id=" + BUNDLE_ID + "&" + paramStr;
		Application.OpenURL(url);
	}

	/// サーバーに乗っているバージョンを確認する(メソッドの名前適当。)
	/// Androidで戻り0で使用。
	/// - returns:
	///   -1 エラー
	///   0 同バージョン ゲーム通常起動
	///   1 違うバージョン
	public static int checkForVerUp ( string lastestVersion ) {
		string currentVersion = CURRENT_APP_VERSION;

		Log.i ("********** AppVersionChecker --- currentVersion : " + currentVersion );
		Log.i ("********** AppVersionChecker --- lastestVersion : " + lastestVersion );

		// 現在バージョンと最新バージョンが一緒の場合

		if (string.IsNullOrEmpty (lastestVersion)) {
			Log.i ("*** AppVersionChecker checkForVerUp : Error Version");
			return -1;
		} else {
			if (lastestVersion.Equals (currentVersion)) {
				Log.i ("*** AppVersionChecker checkForVerUp : Same Version");
				return 0;
			} else {
				if (convertVersion (currentVersion) < convertVersion (lastestVersion)){
					Log.i ("*** current Convert Ver = " + convertVersion (currentVersion) +
					" / lastest Convert Ver = " + convertVersion (lastestVersion));
					Log.i ("*** AppVersionChecker checkForVerUp : Old Version");
					return 0;
				}
				Log.i ("*** AppVersionChecker checkForVerUp : Neｗ Version");
				return 1;
			}
		}
	}

	
}

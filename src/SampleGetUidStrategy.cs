/*
 * Handles the result of a user-id request. On success, Execute hands the id to the handler on the
 * "Noah" object when the scene has one, then starts DoPlay. DoPlay waits for the version check and
 * for any API call in progress, requests the tutorial status and picks the first instruction
 * script from it. On failure, error code 20106 starts the first tutorial script, and 20108 opens a
 * yes/no popup: yes starts a registration refresh request, while no or closing it destroys the
 * popup.
 */
using UnityEngine;
using System.Collections;
using Sugoroku.Api.Auth;
using Sugoroku.Api.Registration;
using Sugoroku.Api;

public class SampleGetUidStrategy : MonoBehaviour, IAuthGetUidStrategy
{
	//	Use this for initialization
	private void Start()
	{
	}
	
	//	Update is called once per frame
	private void Update()
	{
	}

	private IEnumerator DoPlay()
	{
		// Polls once per frame and stays paused while isConfirme returns true.
		while(AppVersionChecker.isConfirme())
		{
			yield return null;
		}

		MapGarbageCollectManager.outputUsedMemory(" ++++ SampleGetUidStrategy : DoPlay 00");
		
		// チュートリアル進行状況の取得
		TutoApiBroker tutoapi = GameObject.Find ( "TutoApiBroker" ).GetComponent<TutoApiBroker> ();
		//	ApiBroker Busyチェック
		while( ApiBroker.IsAnyConnecting )
		{
			yield return null;
		}
		// Waiting first for no connection keeps the status request from overlapping another API
		// call; the next loop then waits for its reply.
		tutoapi.RequestStatus();
		while(!tutoapi.IsStatusFinish)
		{
			yield return null;
		}
		
		
		
		MapGarbageCollectManager.outputUsedMemory(" ++++ SampleGetUidStrategy : DoPlay 01");

		// チュートリアルのフェイズが１のときはチュートリアル画面表示（新規ユーザー）
		if (tutoapi.TutoTable.Status == 1) {
			// Status 1 sends the player straight to the first tutorial script; any other value
			// below 100 still marks the tutorial as active.
			GlobalTutorial.IsTutorial = true;

			Log.i("*** SampleGetUidStrategy.DoPlay() --- finish input name, sendEvent for PartyTrack!");
			Partytrack.sendEvent(Partytrack.EVENT_ID_INPUT_NAME);

			InstSystem.Load("tutorial_first.txt", "EnterProceed");
		} else {
			//	チュートリアル未完了ならステータスをセットしておく
			if(tutoapi.TutoTable.Status < 100)
			{
				GlobalTutorial.IsTutorial = true;
			}

			string isTutorialInst = PreviewLabs.PlayerPrefs.GetString("tutorialInst");

			// A missing or empty "tutorialInst" preference selects inst_full.txt, and any stored
			// value selects inst.txt.
			if ( isTutorialInst == null || isTutorialInst.Length == 0 ) {
				InstSystem.Load("inst_full.txt", "main");
			} else {
				InstSystem.Load("inst.txt", "main");
			}
		}

		MapGarbageCollectManager.outputUsedMemory(" ++++ SampleGetUidStrategy : DoPlay 02");
	}


	/// <summary>
	/// Success the specified userId.
	/// </summary>
	/// <param name="userId">User identifier.</param>
	public void Execute(int userId)
	{
		Debug.Log("NewUserSuccess");

		//ユーザーIDをnoahに登録する
		Debug.Log(">>>>> userId = " + userId);
		MapGarbageCollectManager.outputUsedMemory(" ++++ SampleGetUidStrategy : Execute 00");

		//noah(アクセス解析)
		GameObject noadhObj = GameObject.Find("Noah");
		if(noadhObj){
			NoahHandler noah = noadhObj.GetComponent<NoahHandler>();
			noah.SetUserId( userId.ToString() );
		}
		MapGarbageCollectManager.outputUsedMemory(" ++++ SampleGetUidStrategy : Execute 01");

		StartCoroutine(DoPlay());
	}

	/// <summary>
	/// Fail with the specified exception.
	/// </summary>
	/// <param name="apiException">Api exception.</param>
	public void Fail(ApiException apiException)
	{
		Debug.Log("NewUserFail");

		if (apiException.GetErrorCode() == 20106) {
			//	ユーザー登録、チュートリアル開始フラグオン
			GlobalTutorial.IsTutorial = true;
			InstSystem.Load("tutorial_first.txt", "entry_sample");
		} else if (apiException.GetErrorCode() == 20108) {
	
			PopupYNMenu prefab = PopupYNMenu.createInstance();
			prefab.gameObject.name = "ErrorNotice";
			prefab.gameObject.transform.parent = GameObject.Find("UI Root").transform;
			prefab.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			prefab.setBodyText("この端末は機種変更手続済みです。\n新しい端末として使用しますか？");
			prefab.setCallBack("OnErrorNoticeOKClicked", "OnErrorNoticeNOClicked", this.gameObject);
			prefab.callBackClose.set(this.gameObject, "OnErrorNoticeNOClicked");
			prefab.SetPriority(30);

		}
	}

	public void OnErrorNoticeOKClicked() {

		RegistrationApiBroker api = this.gameObject.AddComponent<RegistrationApiBroker>();
		IRegistrationRefleshStrategy strategy = this.gameObject.AddComponent<RegistrationRefleshStrategy>();
		api.RequestReflesh (strategy);
			
	}

	public void OnErrorNoticeNOClicked() {

		// Found by the name given to the popup when it was created in Fail.
		GameObject.Destroy (GameObject.Find ("ErrorNotice"));

	}
}

/*
 * Runs the title screen. Awake attaches an AuthApiBroker; the Start coroutine loads AppSave and
 * sound, starts the BGM, hides the start label and user-ID panel and disables the logo collider,
 * then waits on CheckAuth before showing the user ID and re-enabling the collider. Update pulses
 * the start label and shows the Noah banner once a user ID exists. Tapping the logo runs DoPlay,
 * which polls checkResumeData until the resume check ends, closes the banner and sends the UID
 * request.
 */
using System;
using System.Collections;

using UnityEngine;

using Sugoroku.Api.Auth;

/// <summary>
/// タイトル画面の処理
/// </summary>
public class TitleManager : MonoBehaviour
{
    // 演出なので check の更新間隔は短くしておく
    const float START_LABEL_UPDATE_TIME = 1.5f;

    AuthApiBroker authApiBroker;
    UILabel startLabel;
    float waitTime;
    bool updateVec;     // ラベルアルファ更新値（true : プラス値、 false : マイナス値）
    /// <summary>
    /// Set once the banner has been shown, and cleared in OnApplicationPause so Update shows the
    /// banner again.
    /// </summary>
    bool noahBanner = false;

    /// <summary>
    /// バージョン表示用 UILabel 
    /// </summary>
    [SerializeField]
    private UILabel versionLabel;

    /// <summary>
    /// ユーザーID表示用 UILabel
    /// </summary>
    [SerializeField]
    private UILabel userIdLabel;
	private GameObject userIdParentObject;

    BoxCollider startCollider;

    // タイトル画面に来たときに、復帰データーチェックを行ったか
    private bool fCheckResume = false;

	static int num = 0;

    /// <summary>
    /// Awake
    /// </summary>
    void Awake()
    {
        // Added in Awake so the broker already exists when Start passes it to CheckAuth.
        authApiBroker = gameObject.AddComponent<AuthApiBroker>();
    }  // end of Awake()


    /// <summary>
    /// Start
    /// </summary>
    IEnumerator Start()
    {
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
                MapGarbageCollectManager.outputUsedMemory(" ** TitleManager : Start 00");

        //Attach時に新たにインスタンスを生成しても、
        //既にインスタンスがある場合は処理が実行されない
        SaveManagerBase<AppSave>.Attach<AppSave>("AppSave");

        // Attach must come first: Instance finds the object with FindObjectOfType and returns null
        // when no AppSave exists.
        SingletonMonoBehaviour<AppSave>.Instance.Read();




        //■■■■■■サウンドの初期化■■■■■■■                 
        SoundPlayer.initialize();



        // Takes the BGM volume from the saved options that Read has just loaded.
        gameObject.GetComponent<AudioSource>().volume = SingletonMonoBehaviour<AppSave>.Instance.appsave.Option.BgmVolume;
        gameObject.GetComponent<AudioSource>().Play();


        //ロゴの当たり判定
        startCollider = GameObject.Find("Logo 2D Sprite").GetComponent<BoxCollider>();
        // Kept off until the auth check ends, so a tap cannot start DoPlay early.
        startCollider.enabled = false;

        //ラベル取得
        startLabel = GameObject.Find("StartLabel").GetComponent<UILabel>();


		if(versionLabel != null)
		{
			versionLabel.text = "Ver." + UtilsPlugin.GetAppVersion();

            // モードの表示があれば削除する
            Transform modeTrans = versionLabel.gameObject.transform.childCount > 0 ? versionLabel.gameObject.transform.GetChild(0) : null;
            if (modeTrans != null)
            {
                UILabel modeLabel = modeTrans.GetComponent<UILabel>();

                GameObject.Destroy(modeTrans.gameObject);
            }
		}


		MapGarbageCollectManager.outputUsedMemory(" ** TitleManager : Start 01");

		if(userIdLabel != null) {
			userIdParentObject = userIdLabel.gameObject.transform.parent.gameObject;
			// The parent panel stays hidden unless the check returns a user ID.
			userIdParentObject.SetActive(false);
		}  // end of if()

		if(startLabel != null) {
			startLabel.gameObject.SetActive(false);
		}

		// SimpleRequest resets UserId to 0 and, when the broker is null, marks the check finished
		// at once.
		CheckAuth.Instance.SimpleRequest(authApiBroker);

		// Yields one frame at a time until Execute, Fail or cancel sets the finish flag.
		while(CheckAuth.Instance.IsFinish == false) {
			yield return null;
		}  // end of while()

		// A UserId of 0 means the check failed or no user was found, so the panel stays hidden.
		if(CheckAuth.Instance.UserId > 0 && userIdLabel != null) {
			userIdParentObject.SetActive(true);
			userIdLabel.text = CheckAuth.Instance.UserId.ToString();
		}  // end of if()

		if(startLabel != null) {
			startLabel.gameObject.SetActive(true);
		}

		startCollider.enabled = true;
    }  // end of Start()

	public void OnApplicationPause(bool flag)
	{
		Log.i ("********** TitleManager.OnApplicationPause --- flag : " + flag);
		// Cleared on both pause and resume, so the banner is shown again once Update finds the
		// handler ready.
		noahBanner = false;
	}

    // 毎フレーム呼ばれる
    void Update()
    {
        //認証済みならノアの処理を行う
        if(GameObject.Find("Noah") && !this.noahBanner && CheckAuth.Instance.UserId > 0) {

            NoahHandler noah = GameObject.Find("Noah").GetComponent<NoahHandler>();


            if(noah.IsSuccess()) {
				noah.ShowBanner();
                this.noahBanner = true;
            }
        }


        if(startLabel != null)
        {
            // Fades from 1.0 down to 0.3 and back: falling, alpha = 1 - t/1.5 reaches 0.3 at t =
            // 1.05 s; rising, 0.3 + t/1.5 exceeds 1.0 after another 1.05 s, giving a cycle of
            // about 2.1 s.
            waitTime += Time.deltaTime;

            float alpha;

            if(updateVec == false)
            {
                alpha = 1.0f - (waitTime / START_LABEL_UPDATE_TIME);


            }
            else
            {
                alpha = 0.3f + (waitTime / START_LABEL_UPDATE_TIME);


            }

            // Clamps the value and resets the timer at each turn, so every half-cycle starts
            // exactly at 0.3 or 1.0.
            if(alpha < 0.3f && updateVec == false)
            {
                updateVec = true;
                alpha = 0.3f;
                waitTime = 0.0f;
            }
            else if( 1.0f < alpha && updateVec == true)
            {
                updateVec = false;
                alpha = 1.0f;
                waitTime = 0.0f;
            }

            startLabel.alpha = alpha;
            // The black effect color uses the same alpha, so the outline or shadow fades together
            // with the text.
            startLabel.effectColor = new Color(0.0f, 0.0f, 0.0f, alpha);
        }
        else if(GameObject.Find("StartLabel") != null)
        {
            // Picks up the label if it did not exist when Start ran.
            startLabel = GameObject.Find("StartLabel").GetComponent<UILabel>();
        }
    }  // end of Update()



    //ロゴ押下時に呼ばれるio
    public void OnTouchScreen()
    {
        if(GameObject.Find("ErrorNotice") == null) {  // エラー表示していない時に認証を行う

            //当たり判定を解除する
            startCollider.enabled = false;

            //処理スタートさせる
            StartCoroutine(DoPlay());

        }  // end of if()
    }  // end of OnTouchScreen()


	/// <summary>
	/// デバイス移行ボタン押下時
	/// </summary>
	public void OnDeviceChangeButton()
	{
		SoundPlayer.playSoundSE(SoundDefine.SE.BUTTON_NEXT_SE);

		Sugoroku.Registration.DeviceChangeWindow deviceChange = Sugoroku.Registration.DeviceChangeWindow.createInstance();
	}


    //-- 認証の処理 --
    private IEnumerator DoPlay()
    {
        MapGarbageCollectManager.outputUsedMemory(" ** TitleManager : DoPlay");

        //復帰モードかの確認
        while(checkResumeData())
        {
            yield return null;
        }

        MapGarbageCollectManager.outputUsedMemory(" ++++ TitleManager : checkResumeData End");

        if(GameObject.Find("Noah"))
        {
            NoahHandler noah = GameObject.Find("Noah").GetComponent<NoahHandler>();
            noah.CloseBanner();
        }

        Log.i(" ++++ TitleManager : Noar Close End");

        // Each tap adds another SampleGetUidStrategy component, which receives the result of the
        // UID request.
        IAuthGetUidStrategy authGetUidStrategy = gameObject.AddComponent<SampleGetUidStrategy>();

        authApiBroker.RequestAuthGetUid(authGetUidStrategy, new long[] {
            Sugoroku.Api.ApiException.ERROR_CODE_NO_USER_ID
        });



        MapGarbageCollectManager.outputUsedMemory(" ++++ TitleManager : Auth Request End");

    }


    //--------------------
    //  復帰専用処理関係
    //--------------------
    private bool checkResumeData() {
        // Only the first call of a check reads the save and sends the request; later calls just
        // poll. The flag is reset at the end so the next tap checks again.
        if(fCheckResume == false) {  // リザルトとかからの復帰で通過した時は、復帰チェックリクエストを発行しない

            //バイナリーファイルが存在するか
            if(!SaveManager.IsExistData()) {
                return false;  // 存在しない場合は、処理を終了する
            }  // end of if()

            SaveManagerBase<SaveManager>.Attach<SaveManager>("SaveManager");

            bool bRead = SingletonMonoBehaviour<SaveManager>.Instance.Read(SaveManager.saveFileName);

            // An unreadable save is deleted, and its SaveManager object is destroyed as well.
            if(!bRead) {

                SaveManager.DeleteData();
                GameObject.Destroy(SingletonMonoBehaviour<SaveManager>.Instance.gameObject); // これ以上のチェックは必要ないので、保存データ削除、SaveManagerも削除する

                return false;
            }


			//バージョンチェック
			if(SingletonMonoBehaviour<SaveManager>.Instance.header.CompareVersion(SaveManager.SaveHeader.MAJOR_VER, SaveManager.SaveHeader.MINOR_VER, SaveManager.SaveHeader.REV_VER) > 0)
			{
				SaveManager.DeleteData();	// バージョンが現在のバージョンより上なので、復帰データを削除
				return false;
			}

			//復旧データのインスタンスコードチェック
			ResumeApiBroker.Instance.RequestCheckInstance(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.InstanceCode, new long[] { 
				Sugoroku.Api.ApiException.ERROR_CODE_NO_USER_ID
			});

			fCheckResume = true;
        }

        // Still waiting for the server, so DoPlay keeps polling.
        if(ResumeApiBroker.Instance.isConnect() == true) {
            return true;  // 通信中
        }

        // 復旧チュートリアルなら、復旧処理開始
        if(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.IsTutorial == true && SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.Stage == 0) {
            ResumeApiBroker.Instance.forcedEnableInstanceCode();
        }

        // The save is deleted when the server rejected the instance code, or when it was accepted
        // but the saved play already reached its result.
        if(ResumeApiBroker.Instance.fArrowInstanceCode == false) {
            SaveManager.DeleteData();  // インスタンスコードが無効だったので、保存データ削除
        }
        else {  // 完了してたらデータ削除

            // 完了してるかチェック
            if(SingletonMonoBehaviour<SaveManager>.Instance.sugorokudata.data.IsResult == true) {
                SaveManager.DeleteData();
            }
        }  // end of if()

        // Drops the broker and the SaveManager so the next check starts from scratch.
        ResumeApiBroker.deleteInstance();
        GameObject.Destroy(SingletonMonoBehaviour<SaveManager>.Instance.gameObject); // これ以上のチェックは必要ないので、保存データ削除、SaveManagerも削除する

        fCheckResume = false;
        return false;  // 通信終了
    }

	/// <summary>
	/// 移行失敗後のタイトルに戻ってきたとき用
	/// タイトルの初期化を全くしないので、別な処理を挟む
	/// </summary>
	public void refreshTitle()
	{
		// Only re-enables the logo collider, since none of the Start setup is repeated here.
		startCollider.enabled = true;
	}

}  // end of class

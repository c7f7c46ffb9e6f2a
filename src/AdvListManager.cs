/*
 * Drives the episode review screen. Start adds an API broker and a review strategy to this game
 * object and requests the list, and the strategy's reply arrives at OnStageReviewReceived, which
 * fills the world grid. Picking a world slides to the episode page and fills its grid. Picking an
 * episode plays its script in the adventure panel, and Update closes that panel when playback
 * ends.
 */
using UnityEngine;
using Sugoroku;
using Sugoroku.Api.AdvList;

public class AdvListManager : MonoBehaviour {

	void Awake() {
	}

	private AdvListApiBroker advListApiBroker;

	private MapAdvManager advManager;
	private bool isAdvDisp = false;
	/// <summary>
	/// Set once the return to the menu scene has begun, so further Escape presses during the fade
	/// are ignored.
	/// </summary>
	private bool isBacked = false;
	/// <summary>
	/// True while the world list is on screen; PageMove flips it after each slide, and the back
	/// button uses it to choose between leaving the scene and sliding back.
	/// </summary>
	private bool isWorldPage = true;

	// Use this for initialization
	void Start () {
		
		isBacked = false;
		advManager = GameObject.Find("UI Root").transform.Find ("AdvPanel").GetComponent<MapAdvManager>();
		// アプリセーブのロード
		SaveManagerBase<AppSave>.Attach<AppSave>("AppSave");
		
		//ブローカーを作ってリクエスト
		advListApiBroker = gameObject.AddComponent<AdvListApiBroker>();
		IStageReviewStrategy stageReviewStrategy = gameObject.AddComponent<StageReviewStrategy>();
		// The strategy sits on this same game object, so the SendMessage it sends after parsing
		// reaches OnStageReviewReceived below.
		advListApiBroker.RequestGetReview(stageReviewStrategy);
	}
	
	// Update is called once per frame
	void Update () {
		//Android限定
		if (Application.platform == RuntimePlatform.Android) {
			if (Input.GetKeyUp(KeyCode.Escape) && !isBacked) {
				OnBackButtonClicked();
			}
		}
		
		// isAdvDisp is set when an episode opens; polling isPlaying each frame closes the panel as
		// soon as the script stops playing.
		if (isAdvDisp && ! advManager.isPlaying ()) {
			advManager.close ();
			isAdvDisp = false;
		}
	}

	/// <summary>
	/// APIから情報を受け取った
	/// </summary>
	public void OnStageReviewReceived(){
		Sugoroku.AdvList.Widget.WorldGrid g = GameObject.Find ("UI Root/WorldList/World Scroll View/World Grid").GetComponent<Sugoroku.AdvList.Widget.WorldGrid> ();
		g.CreateList ();
	}

	/// <summary>
	/// ワールドリスト選択したとき
	/// </summary>
	/// <param name="item">Item.</param>
	public void OnWorldListButtonClicked(GameObject item){
		Sugoroku.AdvList.Widget.WorldListButton w = item.GetComponent<Sugoroku.AdvList.Widget.WorldListButton>();
		
		// Only reachable from the world page, so this slides to the episode page before that list
		// is rebuilt for the chosen world.
		PageMove ();
		
		Sugoroku.AdvList.Widget.AdvGrid g = GameObject.Find ("UI Root/AdvList/Adv Scroll View/Adv Grid").GetComponent<Sugoroku.AdvList.Widget.AdvGrid> ();
		g.CreateList (w.worldId);
	}

	/// <summary>
	/// エピソード選択したとき
	/// </summary>
	/// <param name="item">Item.</param>
	public void OnAdvListButtonClicked(GameObject item){
		Sugoroku.AdvList.Widget.AdvListButton w = item.GetComponent<Sugoroku.AdvList.Widget.AdvListButton> ();
		
		string m_adv = w.fileName;
		
		advManager.set(m_adv, null);
		advManager.open();
		isAdvDisp = true;

	}

	/// <summary>
	/// 戻るボタンを押した時の処理
	/// </summary>
	public void  OnBackButtonClicked(){
		SoundPlayer.playSoundSE(SoundDefine.SE.SE_CURSOR, true);
		if (isWorldPage) {
			isBacked = true;
		
			GameObject root = GameObject.Find("UI Root");
			if( root != null )
			{
				// Colliders under the UI root are switched off so no button reacts while the fade
				// to the menu runs.
				SceneTransit.SetAllCollider( root, false);
			}
		
			FadeManager.Instance.LoadLevel("etc_menu", ConstManager.FADE_INOUT_SPD);

		} else {
			PageMove ();
		}
	}

	/// <summary>
	/// スキップボタンクリック時の動作
	/// </summary>
	public void OnSkipButtonClicked(){
		advManager.close ();
		isAdvDisp = false;
	}
	
	/// <summary>
	/// ページ移動
	/// </summary>
	void PageMove() {
		GameObject root = GameObject.Find("UI Root");
		GameObject worldPage = GameObject.Find("UI Root/WorldList");
		GameObject advPage = GameObject.Find("UI Root/AdvList");

		if (isWorldPage) {
			// iTween moves in world space by default, so the 700-unit offset is scaled by the
			// root's x scale; both pages move together over 0.5 s.
			iTween.MoveTo (worldPage, iTween.Hash ("x", -700f * root.transform.localScale.x, "time", 0.5f));
			iTween.MoveTo (advPage, iTween.Hash ("x", 0f, "time", 0.5f));
		} else {
			iTween.MoveTo (worldPage, iTween.Hash ("x", 0f, "time", 0.5f));
			iTween.MoveTo (advPage, iTween.Hash ("x", 700f * root.transform.localScale.x, "time", 0.5f));
		}
		
		isWorldPage = !isWorldPage;
	}
}

/*
 * Drives the result screen with a state machine that is updated every frame. INIT reads
 * GachaData.ResultRet: for more than one result it builds a window with a grid of card thumbnails,
 * otherwise it goes straight to DETAIL. Tapping a thumbnail records its index and enters DETAIL,
 * which opens the card detail panel. DetailRun waits for that panel to disappear, then returns to
 * LIST or, for a single result, to the gacha scene. The back buttons call GacBack.
 */
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Card;
using System.Collections.Generic;

public class GacResultManager : MonoBehaviour {

	public enum StateEnum {
		INIT = 0,
		LIST,
		DETAIL,
		MAX = 3
	}

	private GameObject window;
	private int TapIndex;
	/// <summary>
	/// After Init this holds the same list as ResultRet; its count decides between the list path
	/// and the direct detail path.
	/// </summary>
	private List<GacExecEntity> gacExecEntity = new List <GacExecEntity>();

	private StateMachine<StateEnum> State = new StateMachine<StateEnum>();

	void Start () {
		CreateState();
	}

	void Update () {
		State.Update();
	}

	void GacBack() {

		SoundPlayer.playSoundSE(SoundDefine.SE.SE_SYS_KETTEI_DECIDE);
		if (window != null) {
			window.GetComponent<GacResultWindow>().SetButtonEnable(false);
		}
		if (GlobalTutorial.IsTutorial) {
			AdvSystem.Load("C00_W00_S00_00.txt", "main_nml_member", "TUTORIAL1");
		} else {
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("gacha", ConstManager.FADE_INOUT_SPD);
		}
	}

	/// <summary>
	/// INIT has only an update callback, so Init runs on the first Update after Start and then
	/// changes the state itself.
	/// </summary>
	void CreateState() {
		State.AddUpdate(StateEnum.INIT, Init);
		State.Add(StateEnum.LIST, ListEnter, ListRun, ListExit);
		State.Add(StateEnum.DETAIL, DetailEnter, DetailRun, DetailExit);
		State.SetState(StateEnum.INIT);
	}

	//ボタンにメソッドを設定
	List<EventDelegate> SetDelegate(MonoBehaviour Mono, string Name){

		List<EventDelegate> set = new List<EventDelegate>();
		EventDelegate ed = new EventDelegate();
		ed.target = Mono;
		ed.methodName = Name;
		set.Add(ed);

		return set;
	}

	void Init() {

		// UIRootのカメラを非表示、スプライトの表示
		if (!GlobalTutorial.IsTutorial) {
			GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetDraw(true);
			GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetCollider(true);
		} else {
			GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetBgDraw(true);
		}

		// 引いたガチャの結果を取得
		gacExecEntity = SingletonMonoBehaviour<GachaData>.Instance.ResultRet;

		// 単発以上はガチャ結果を一覧表示
		if( gacExecEntity.Count > 1 ) {

			// ウィンドウを生成
			window = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/Gac/GacResult/GacResultWindow"));
			window.name = "GacResultWindow";
			window.transform.parent = GameObject.Find("UI Root").transform;
			window.transform.localScale = new Vector3(1f, 1f, 1f);

			Thumb thm = new Thumb();

			// 結果に並びに合わせてアイコンを表示
			for(int i=0; i<gacExecEntity.Count; i++) {

				// アイコンのインスタンス生成
				GameObject cardIcon = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefab/Gac/GacResult/GetCard"));
				cardIcon.transform.parent = GameObject.Find("Grid").transform;
				cardIcon.transform.localScale = new Vector3(1f, 1f, 1f);
				// The index stored as the name is what GacDetail parses back to find the tapped
				// result.
				cardIcon.name = i.ToString();

				byte[] jpg = thm.GetBuff2Index(SingletonMonoBehaviour<GachaData>.Instance.ResultRet[i].CardId);
				// Bytes 16 to 19 and 20 to 23 of the buffer are reversed before BitConverter, so
				// on a little-endian platform they are read as big-endian width and height.
				byte[] width = {jpg[19],jpg[18],jpg[17],jpg[16]};
				int imgWidth = System.BitConverter.ToInt32(width, 0);
				byte[] height = {jpg[23],jpg[22],jpg[21],jpg[20]};
				int imgHeight = System.BitConverter.ToInt32(height, 0);
				Texture2D tex = new Texture2D(imgWidth,imgHeight,TextureFormat.ARGB32,false);
				tex.LoadImage(jpg);
				cardIcon.GetComponent<UI2DSprite>().sprite2D = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0, 0));

				// cardIconにデリゲートを追加する
				List<EventDelegate> set2 = SetDelegate(this, "GacDetail");
				cardIcon.transform.GetComponent<UIButton>().onClick = set2;
			}
			// Closed only after every icon has fetched its buffer.
			thm.Close();

			// ソート
			GameObject.Find("Grid").GetComponent<UIGrid>().Reposition();

			// ウィンドウのボタンにデリゲート追加
			List<EventDelegate> set = SetDelegate(this, "GacBack");
			window.GetComponent<GacResultWindow>().SetButtonEvent(set);

			// The window's Yes button and BackBtn share the same GacBack delegate list.
			GameObject.Find("BackBtn").GetComponent<UIButton>().onClick = set;

			State.SetState(StateEnum.LIST);

		} else { 
			// 単発はそのまま詳細表示
			List<EventDelegate> set = SetDelegate(this, "GacBack");
			GameObject.Find("BackBtn").GetComponent<UIButton>().onClick = set;

			// TapIndex is still 0 here, so DETAIL shows the first and only result.
			State.SetState(StateEnum.DETAIL);
		}
	}

	void ListEnter() {
		window.SetActive(true);
	}

	void ListRun() {

	}

	void ListExit() {
		window.SetActive(false);
	}

	void GacDetail() {

		SoundPlayer.playSoundSE(SoundDefine.SE.SE_SYS_KETTEI_DECIDE);

		// UIButton.current is the button whose click is being handled, so its name gives the
		// result index.
		TapIndex = int.Parse(UIButton.current.name);
		State.SetState(StateEnum.DETAIL);
	}

	void DetailEnter() {
		// カード情報表示コントローラとコンテキストの取得
		CardApplicationController controller = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
		CardApplicationContext context = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();

		// カードの情報を所得し、表示
		MasterCardTableEntity entity = context.GetMasterCard(SingletonMonoBehaviour<GachaData>.Instance.ResultRet[TapIndex].CardId);
		SingletonMonoBehaviour<CardApplicationController>.Instance.LoadCardDetail(entity);
	}

	void DetailRun() {

			// Polled every frame while in DETAIL; once the panel can no longer be found, the
			// detail state ends.
			GameObject obj = GameObject.Find("Card Detail Panel");

			// 次のコールバックでリストに戻る
			if(obj == null) {
			    if( gacExecEntity.Count > 1 ) {
				    State.SetState(StateEnum.LIST);
			    } else {
				    SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("gacha", ConstManager.FADE_INOUT_SPD);
			    }
			}
	}

	void DetailExit() {

	}
}

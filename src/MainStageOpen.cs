/*
 * Builds the world icons on the main map once master data has loaded and sets IsLoadEnd, which
 * MainManager.Start polls. MakeObjects waits for flags and dictionaries on MainApiBroker and
 * MainStageApiBroker, then instantiates one StageIcon prefab per world under Stages, placed at the
 * world's Xpos and Ypos, with sprites named from OrderId and a shared click list calling
 * MainIconManager.Click. A world's button is enabled when any of its stages is active, or for
 * world 1001 during the tutorial. More than four enabled worlds turns on the arrows and drag
 * scrolling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;

public class MainStageOpen : MonoBehaviour {

	private class MainObject {
		public Vector2 pos;
		public string	SprtName;
		public string	WorldName;

		public MainObject() {
		}

		public MainObject(Vector2 _pos, string _sprtname, string _worldname) {
			pos = _pos;
			SprtName = _sprtname;
			WorldName = _worldname;
		}
	}

	/// <summary>
	/// Static and reset in Awake, so each scene load waits for a fresh build.
	/// </summary>
	public static bool IsLoadEnd
	{
		get;
		private set;
	}

	//ステージ名簿
	private List<MainObject> WorldObjscts = new List<MainObject>();

	//僕の世界遺産
	private MainApiBroker MainApi;

	private MainStageApiBroker StageApi;

	public IEnumerator MakeObjects()
	{
		//ここで情報がロードされるまで待ちます
		//通信重くて不安になるなかれ
		//まず１回はやる
		MainApi = GameObject.Find("MainApiBroker").GetComponent<MainApiBroker>();
		StageApi = GameObject.Find("StageApiBroker").GetComponent<MainStageApiBroker>();
		// Polled every frame with no timeout until all five conditions hold.
		while(MainApi.IsExistWorldList == false || StageApi.IsFinishMasterList == false || MainStageApiBroker.stageMasterDictionary == null || StageApi.stageTravelDictionary == null || MainApi.IsExistPickupList == false) {
			yield return null;
		}

		List<EventDelegate> OnClickList = new List<EventDelegate>();
		EventDelegate myDelegate = new EventDelegate();
		myDelegate.target = GameObject.Find("Stages").GetComponent<MainIconManager>();
		myDelegate.methodName = "Click";
		OnClickList.Add(myDelegate);

		
		//------------------
		int ret = 0;
		// ワールドのアクティヴカウント.5以上でドラッグスクロールする
		int worldActiveCount = 0;
		// ワールド数
		List<WorldMasterTableEntity> worldList = MainApi.GetWorldMasterTableList(0);
		for( int i=0; i<worldList.Count; ++i ) {
			// OrderId 7 gives "WorldIcon00007" and "WorldName00007".
			string iconName = "WorldIcon" + (worldList[i].OrderId).ToString("00000");
			string worldName = "WorldName" + (worldList[i].OrderId).ToString("00000");
			WorldObjscts.Add(new MainObject(new Vector2((float)172, (float)220), iconName, worldName));

			var Prefab = (GameObject) Instantiate(Resources.Load("Prefab/Main/StageIcon"));
			MainObject Obj = WorldObjscts[ret];
			Prefab.transform.parent = GameObject.Find("Stages").transform;
			Prefab.transform.localPosition = new Vector3((float)worldList[i].Xpos, (float)worldList[i].Ypos, (float)0);
			Prefab.transform.localScale = new Vector3(1, 1, 1);
			Prefab.transform.FindChild("Point").GetComponent<UISprite>().spriteName = Obj.SprtName;
			Prefab.transform.FindChild("WorldNameSprite").GetComponent<UISprite>().spriteName = Obj.WorldName;
			//座標特定用のキー番号を/
			Prefab.name = ret.ToString();

			//コールバック登録
			Prefab.GetComponent<UIButton>().onClick = OnClickList;
			Prefab.GetComponent<UIButton>().disabledColor = new Color(0.25f, 0.25f, 0.25f, 1);
			//------------------
			
			Prefab.GetComponent<UIButton>().isEnabled = false;
			
			// Indexing throws if the stage master has no entry for this WorldId.
			List<StageMasterTableEntity> stageMasterList = MainStageApiBroker.stageMasterDictionary[worldList[i].WorldId];
			foreach(StageMasterTableEntity stageMaster in stageMasterList) 
			{
				if (stageMaster.Active == 1 || ( worldList[i].WorldId == 1001 && GlobalTutorial.IsTutorial ) )
				{//アクティブでワールドIDが1001(チュートリアル中のみ)ならボタン押下可能
					Prefab.GetComponent<UIButton>().isEnabled = true;
					//ズームレベルのアニメーション
					Transform worldSpriteTransform = Prefab.transform.FindChild("Point");
					worldSpriteTransform.gameObject.AddComponent<WorldFloater>();
					worldActiveCount++;
					// break counts each world once, however many of its stages are active.
					break;
				}
			}
			ret++;
		}
		worldList.Clear();
		worldList = null;
		
		if (worldActiveCount > 4)
		{//最終ワールド以外アクティブ状態から移設
			//ドラッグスクロールの開放
			GameObject.Find("Yazirushi").GetComponent<MainYazirushi>().SetDistance( (((worldActiveCount - 1) >> 2) + 1) );
			GameObject.Find("Yazirushi").GetComponent<MainYazirushi>().SetActive(true);
			GameObject.Find("Main Camera").GetComponent<MainMapMove>().DragOk = true;
		}
		//ここからアクティブになる
		
		IsLoadEnd = true;

		//コルーチン
		yield return null;
		
	}


	//起動時に初期化
	void Awake()
	{
		IsLoadEnd = false;
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}
}

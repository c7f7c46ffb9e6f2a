/*
 * Builds the event-selection popup: Start waits for the event API connection and for MainApiBroker
 * to hold the world and pickup lists, then gathers a weekly entry, an event entry and one entry
 * per pickup world. The entry count sets the frame and scroll-area sizes before the list is handed
 * to EventSelectScrollViewManager, and the panel stays transparent until then.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Sugoroku.Api.Db.Master;

public class EventSelect : MonoBehaviour{
	
	private UIPanel cPanel;
	
	[SerializeField]
	private PopupMenuFrame menuFrame;
	
	void Awake(){
		cPanel = gameObject.GetComponent<UIPanel>();
		
		//最初は非表示にしておく
		cPanel.alpha = 0f;
	}
	
	IEnumerator Start(){
		
		// Polls once per frame until the connection started here stops reporting itself as
		// connecting.
		EventApiBroker.Instance.connection(true);
		while(EventApiBroker.Instance.isConnect()){
			yield return null;
		}
		
		List<EventSelectButton.EventSelectData> addList = new List<EventSelectButton.EventSelectData>();
		
		//ワールドリストが一時的に置いてあるマネージャ
		MainApiBroker mainApi = GameObject.Find("MainApiBroker").GetComponent<MainApiBroker>();
		while(!mainApi.IsExistWorldList || !mainApi.IsExistPickupList){
			yield return null;
		}
		
		//週間ワールドのワールド情報の取得
		WorldMasterTableEntity tempWorld = mainApi.GetWeeklyWorldMasterTable(-1);
		if(tempWorld != null){
			EventSelectButton.EventSelectData addData = new EventSelectButton.EventSelectData();
			// The weekly entry is keyed by the week number modulo 7, so a Week of 10 gives 3.
			addData.Init(EventSelectButton.EventType.EventType_Weelky, tempWorld.Week%7);
			addData.SetWorld(tempWorld);
			addList.Add(addData);
		}
		
		//イベントワールドのワールド情報の取得
		EventBaseEntity ev = EventBaseEntity.getEventData(AppEventDefine.Category.Point, true);//ポイント系イベントに限る
		// Unlike the weekly entry, the event entry is added even when no point-category event
		// exists, with version 0, so the list always holds at least one entry.
		int evVersion = 0;
		if(ev != null){
			evVersion = (int)ev.version;
		}
		WorldMasterTableEntity tempEvWorld = mainApi.GetEventWorldMasterTable(ev);
		EventSelectButton.EventSelectData addEvData = new EventSelectButton.EventSelectData();
		addEvData.Init(EventSelectButton.EventType.EventType_Event, evVersion);
		addEvData.SetWorld(tempEvWorld);
		addList.Add(addEvData);
		
		//ピックアップワールドのワールド情報の取得
		List<WorldPickUpTableEntity> pickupList = mainApi.GetWorldPickUpTableList();
		if(pickupList != null){
			for(int i = 0; i < pickupList.Count; i++){
				if(pickupList[i].worldMaster == null)continue;
				
				EventSelectButton.EventSelectData addPickupData = new EventSelectButton.EventSelectData();
				addPickupData.Init(EventSelectButton.EventType.EventType_PickUp, pickupList[i].WorldId);
				addPickupData.SetWorld(pickupList[i].worldMaster);
				addList.Add(addPickupData);
			}
		}
		
		if(menuFrame != null){
			//リストの大きさを設定
			float listH = 0;
			// Below four entries the Middle frame is used and the view height is capped at 120 per
			// row, so two entries give at most 240; four or more get a fixed 480 view with the
			// frame made 120 taller, 600.
			if(addList.Count < 4){
				menuFrame.setFrameSize(PopupMenuFrame.SizeType.Middle);
				listH = menuFrame.getFrameSize().y;
				if(listH > 120f*addList.Count){
					listH = 120f*addList.Count;
				}
			}else{
				listH = 480f;
				
				menuFrame.setFrameSize(new Vector2(-1f, listH + 120f));
			}
			
			SingletonMonoBehaviour<EventSelectScrollViewManager>.Instance.setViewArea( 0f , listH );
		}
		
		//リストの生成
		SingletonMonoBehaviour<EventSelectScrollViewManager>.Instance.createList(addList.ToArray());
		
		//初期化が終わったので表示する
		cPanel.alpha = 1f;
	}

  private void Update()
  {
  
  }
  
  public static EventSelect createInstance()
  {
    GameObject prefab = MyUtils.loadResourcePrefab("Main/EventSelect", "Prefab");
    
    if (prefab == null)
    {
      return null;
    }
    
    prefab.transform.parent = GameObject.Find("UI Root").transform;
    prefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
    
    return prefab.GetComponent<EventSelect>();
  }
  
  public void OnCloseButtonClicked()
  {
    SoundPlayer.playSoundSE( SoundDefine.SE.SE_08_Button , true, false, false);
    GameObject.Destroy(gameObject);
  }
}

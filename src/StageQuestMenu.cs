/*
 * Builds the stage list for the world in MainQuestMenu.WorldId and handles stage selection. Start
 * requests the bonus stock list, and Create starts a coroutine that waits for master stages,
 * travel records and that request, then instantiates one button per stage. Each button shows name,
 * stamina, boss, reward, stocked souls, difficulty, slate progress and enabled state. Buttons are
 * named by index, and Click parses that name to find the stage entry. It then checks stamina, and
 * either offers recovery through a popup or locks the list, stores the selection and fades to the
 * next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

public class StageQuestMenu : MonoBehaviour {
	private MainStageApiBroker StageApi;
	private Hashtable table=new Hashtable();
	private int openworld=10;

    private BoxCollider stageQuestMenuCollider;
	
	void Start () {
		StageApi = GameObject.Find("StageApiBroker").GetComponent<MainStageApiBroker>();
		// CreateObjects keeps waiting while this connection is still in progress.
		MapBonusStockApiBroker.Instance.connection( MapBonusStockApiBroker.CONN_TYPE.GET_LIST, null );
        stageQuestMenuCollider = this.gameObject.GetComponent<BoxCollider>();
	}

    void Update() {
        // Disabling then re-enabling leaves the collider enabled every frame, even if something
        // else turned it off.
        if (stageQuestMenuCollider != null) {
            stageQuestMenuCollider.enabled = false;
            stageQuestMenuCollider.enabled = true;
        }
    }

	public void ActYes(){
		//デッキ編成画面へ
		
		//フェードアウト開始
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("main", ConstManager.FADE_INOUT_SPD);	//LoadLevelで終了まで待機

		//選択したステージのノードが閉じるアニメを流す　終了直前にYN画面を消去
		GameObject.Find("YNMenu").GetComponent<FloatingMenu>().WaitFinish();
	}

	public void ActNo(){
		//閉じるアニメ
		GameObject.Find("YNMenu").GetComponent<FloatingMenu>().WaitFinish();
	}

	//スタミナの確認 YWへ渡す情報など
	private static PopupMenu popupMenu = null;

	public void Click(){
		// The button name is the stage index set in CreateObjects: a button named "2" selects
		// stageMasterList[2]. int.Parse throws if the name is not numeric.
		int cnt = int.Parse(UIButton.current.name);

        HeaderStamina staminaBar = GameObject.Find("StaminaBar").GetComponent<HeaderStamina>();

        var playerStamina = staminaBar.GetNowStamina();

        Debug.Log("Current Stamina --> " + playerStamina);

        //押されたところのstageid＋１＃を入れてMainMenuに飛ぶ
		Sugoroku.Api.Db.Master.StageMasterTableEntity stageMasterData = null;
        {
            List<Sugoroku.Api.Db.Master.StageMasterTableEntity> stageMasterList = MainStageApiBroker.stageMasterDictionary[MainQuestMenu.WorldId];
            stageMasterData = stageMasterList[cnt];
        }

		int requestStamina = stageMasterData.Stamina;

        Debug.Log("Necessary Stamina --> " + requestStamina);

        // Only a strict shortfall opens the popup: needing 10 with 10 available proceeds.
        if (requestStamina > playerStamina) {
            {
                {
                    PopupYNMenu yesNo = PopupYNMenu.createInstance();
                    yesNo.gameObject.name = "StaminaError";
                    yesNo.gameObject.transform.parent = GameObject.Find("UI Root").transform;
                    yesNo.gameObject.transform.localScale = new Vector3(1, 1, 1);
                    yesNo.setBodyText( "スタミナが足りません。\n異空石[ff7700]1個[ffffff]を消費して回復しますか？");
                    // The No button and closing the popup both route to OnStaminaErrorNOClicked.
                    // Both handlers find the popup by the name "StaminaError" to destroy it.
                    yesNo.setCallBack("OnStaminaErrorOKClicked", "OnStaminaErrorNOClicked", this.gameObject);
                    yesNo.callBackClose.set(this.gameObject, "OnStaminaErrorNOClicked");
                    yesNo.SetPriority(255);
                }
            }

            return;
        }

		// Every child is expected to carry a UIButton. Disabling them all blocks further
		// selections while the fade runs.
		for(int i=0;i < this.gameObject.transform.childCount; i++){
			this.gameObject.transform.GetChild(i).GetComponent<UIButton>().isEnabled = false;
		}
		MainQuestMenu.SetSelectStageData( null, stageMasterData );
		InstManager.StageName=MainQuestMenu.StageInfo.Name;

		//詳細表示選択画面への遷移
		//フェードアウト開始 
		SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("main_nml_member", ConstManager.FADE_INOUT_SPD);
	}
	public void Open(){

	}
	IEnumerator CreateObjects(){
		// Checks once per frame until master stages, the finished master list and travel records
		// exist and the bonus stock request has finished.
		while(MainStageApiBroker.stageMasterDictionary==null||!StageApi.IsFinishMasterList||StageApi.stageTravelDictionary==null || MapBonusStockApiBroker.Instance.isConnect()){
			yield return null;
		}

		Transform t=gameObject.transform;

		// One delegate list is shared by every button. All of them call Click, which tells them
		// apart through UIButton.current.
		List<EventDelegate> list = new List<EventDelegate>();
		EventDelegate myDelegate = new EventDelegate();
		myDelegate.target = this;

		myDelegate.methodName = "Click";
		list.Add(myDelegate);

		// At tutorial progress 50 the world is forced to 9001 before any lookup, so the list and
		// the stage data come from that world.
		if (GlobalTutorial.IsTutorial && GlobalTutorial.Progress == 50) {
			//チュートリアル中　クエストチュートリアルの時WorldId=9001に強制遷移する
			MainQuestMenu.WorldId=9001;
		}

		Thumb thumb=new Thumb();
		List<EnemyTableEntity> enemy = GameObject.Find("EnemyApiBroker").GetComponent<EnemyApiBroker>().EnemyList;
        List<Sugoroku.Api.Db.Master.StageMasterTableEntity> stageMasterList = MainStageApiBroker.stageMasterDictionary[MainQuestMenu.WorldId];
        List<Sugoroku.Api.Db.User.StageUserTableEntity> stageUserList = null;
        {
            // With no travel record for the world, stageUserList stays null, every slate stays
            // hidden and no clear mark or reward badge is shown.
            if (StageApi.stageTravelDictionary.ContainsKey(MainQuestMenu.WorldId)) {
                stageUserList = StageApi.stageTravelDictionary[MainQuestMenu.WorldId];
            }
        }

        int stagecount = stageMasterList.Count;
		for( int i = 0; i < stagecount; i++){
			GameObject obj =  (GameObject)Instantiate(Resources.Load("Prefab/Main/nml_more/nmlquest_sub"));

			obj.name = i.ToString();

            Sugoroku.Api.Db.Master.StageMasterTableEntity stageTable = stageMasterList[i];

			// DB StageId is 1 origin.
			// Controller Data is 0 origin.
			if (i < 9) {
				obj.transform.FindChild("ExStage").gameObject.SetActive(false);
				obj.transform.FindChild("StageNo/Value").gameObject.GetComponent<UISprite>().spriteName = "stage_no_" + (i+1).ToString();
			} else {
				obj.transform.FindChild("StageNo").gameObject.SetActive(false);
				obj.transform.FindChild("ExStage").gameObject.SetActive(true);
			}

			obj.transform.FindChild("StageName/Value").gameObject.GetComponent<UILabel>().text = stageTable.Name;
			obj.transform.FindChild("Stamina/Value").gameObject.GetComponent<UILabel>().text=stageTable.Stamina.ToString();

			obj.transform.parent=t;

			int bossid = 0;
			// Reads up to three boss ids and stops at the first 0, so the last non-zero one wins.
			// Ids are 1-based into the enemy list: BossId {12, 7, 0} gives enemy[6].CardId. A
			// leading 0 leaves bossid at 0.
			for (int j = 0; j < 3; j++) {
				if (0 == stageTable.BossId[j]) {
					break;
				} else {
					bossid = enemy[stageTable.BossId[j] - 1].CardId;
				}
			}
			ItemIcon boss = obj.transform.FindChild("BossIcon").GetComponent<ItemIcon>();
			boss.changeIcon(ItemIcon.Category.Card, bossid);

			ItemIcon reward = obj.transform.FindChild("RewardIcon").GetComponent<ItemIcon>();

			SetRewardInfo(reward, stageTable.SlateBonusType, stageTable.SlateBonusValue1, stageTable.SlateBonusValue2);

			
			// Stocked soul count is looked up by the stage's own world and stage ids.
			int soulCount = Sugoroku.Api.Db.Master.StockBonusTableEntity.Instance.getStockBonusData(
					(uint)stageTable.WorldId, (uint)stageTable.StageId).BonusValue;
			//文字反映をしてみる
			obj.transform.FindChild("StockSoul/Value").gameObject.GetComponent<UILabel>().text=soulCount.ToString();


			//難易度のアイコンを出したり出さなかったりする
			obj.transform.FindChild("Difficulty").gameObject.SetActive(true);
			// Difficulty 3 shows the hard sprite and 4 the very hard one. Any other value hides
			// the icon.
			if(stageTable.Difficulty == 3){
				//Spriteの名前をHardにする
				obj.transform.FindChild("Difficulty").GetComponent<UISprite>().spriteName="stage_hard";
			}
			else if(stageTable.Difficulty == 4){
				//Spriteの名前をVehryhardにする
				obj.transform.FindChild("Difficulty").GetComponent<UISprite>().spriteName="stage_veryhard";
			}
			else{
				obj.transform.FindChild("Difficulty").gameObject.SetActive(false);
			}
			obj.transform.localScale=new Vector3(1,1,1);

			UIButton ub=obj.GetComponent<UIButton>();
			ub.onClick=list;


			//クリアした座標アイコンを初期化
			obj.transform.FindChild("Sekiban/0/HideIcon").gameObject.SetActive(true);
			obj.transform.FindChild("Sekiban/1/HideIcon").gameObject.SetActive(true);
			obj.transform.FindChild("Sekiban/2/HideIcon").gameObject.SetActive(true);
			obj.transform.FindChild("Sekiban/3/HideIcon").gameObject.SetActive(true);
			obj.transform.FindChild("Sekiban/4/HideIcon").gameObject.SetActive(true);

			obj.transform.FindChild("RewardGet").gameObject.SetActive(false);// とりあえずここに入れておく

			//クリアした時の該当ステージIdのところのスレートIdを見てアイコンを消す
            if (stageUserList != null) {
                for(int j=0;j<(stageUserList.Count);++j){
                    // Index i is 0-based and StageId is 1-based, so stage i pairs with StageId i +
                    // 1. Only the first matching record is used.
                    if(i+1 == stageUserList[j].StageId){
                        StageUserTableEntity userStage = stageUserList[j];
                        if(userStage.Slate_1 == 1){
                            obj.transform.FindChild("Sekiban/0/HideIcon").gameObject.SetActive(false);
                        }
                        if(userStage.Slate_2 == 1){
                            obj.transform.FindChild("Sekiban/1/HideIcon").gameObject.SetActive(false);
                        }
                        if(userStage.Slate_3 == 1){
                            obj.transform.FindChild("Sekiban/2/HideIcon").gameObject.SetActive(false);
                        }
                        if(userStage.Slate_4 == 1){
                            obj.transform.FindChild("Sekiban/3/HideIcon").gameObject.SetActive(false);
                        }
                        if(userStage.Slate_5 == 1){
                            obj.transform.FindChild("Sekiban/4/HideIcon").gameObject.SetActive(false);
                        }

                        //クリアチェック
                        if (userStage.Status == StageUserTableEntity.STATUS_CLEAR_STAGE){
                            obj.transform.FindChild("clear").gameObject.GetComponent<UI2DSprite>().enabled = true;
                        }

                        //盤面がすべてクリアされている時
                        if(userStage.GetSlateNum()==5){
                            //RewardGetのアイコンをonにする
                            obj.transform.FindChild("RewardGet").gameObject.SetActive(true);
                        }
                        break;
                    }
                }
            }
			// Legend category hides the board right after it is enabled here.
			obj.transform.FindChild("Sekiban").gameObject.SetActive(true);

			//レジェンドでは盤面含めた諸々非表示
			if(MainQuestMenu.CategoryType == MainDefine.CATEGORY.LEGEND){
				obj.transform.FindChild("Sekiban").gameObject.SetActive(false);
			}
			// Only Active == 1 enables a button, except the first stage during tutorial progress
			// 50.
			if(stageTable.Active==1){
				
				if (GlobalTutorial.IsTutorial && GlobalTutorial.Progress == 50 && i == 0) {
					//チュートリアルの時だけ無効化する
					ub.isEnabled = false;
				} else {
					ub.isEnabled = true;
				}

			}else{
				
				//無効にする
				ub.isEnabled = false;
			}
		}
		thumb.Close();
		// Grid layout runs once, after all children have been parented.
		this.gameObject.GetComponent<UIGrid>().Reposition();
		UIAnchor anchor = this.gameObject.GetComponent<UIAnchor>();
		anchor.runOnlyOnce = true;
	}

	public void Create(){
		StartCoroutine(CreateObjects());
	}

	public void Move(){
	}

	/// <summary>
	/// Card (1) and ticket (5) take their id from value1 and their count from value2. Medal, soul,
	/// stone and friend points take their count from value1. An unknown type leaves the icon
	/// unchanged, and any count of zero or below shows as 1, so type 2 with value1 500 shows
	/// "×500".
	/// </summary>
	public void SetRewardInfo(ItemIcon icon, int type, int value1, int value2) {
		int val = 0;

		switch (type) {
		case 1:
			icon.changeIcon(ItemIcon.Category.Card, value1);
			val = value2;
			break;
		case 2:
			icon.changeIcon(ItemIcon.Category.Medal, 0);
			val = value1;
			break;
		case 3:
			icon.changeIcon(ItemIcon.Category.Soul, 0);
			val = value1;
			break;
		case 4:
			icon.changeIcon(ItemIcon.Category.Stone, 0);
			val = value1;
			break;
		case 5:
			icon.changeIcon(ItemIcon.Category.Ticket, value1);
			val = value2;
			break;
		case 6:
			icon.changeIcon(ItemIcon.Category.FrientPt, 0);
			val = value1;
			break;
		default:
			break;
		}

		if (val <= 0) {
			val = 1;
		}

		UILabel valLabel = icon.gameObject.GetComponentInChildren<UILabel>();
		if (valLabel != null) {
			valLabel.text = "×" + val;
		}
	}

    // Stamina追加ダイアログ
    public void OnStaminaErrorOKClicked() {
        // Reuses a ShopApiBroker already on this object or adds one, requests stamina recovery,
        // then removes the popup.
        ShopMainMenu.ShopType = "Stamina";
        ShopApiBroker shopApiBroker = gameObject.GetComponent<ShopApiBroker>();

        if (shopApiBroker == null) {
            shopApiBroker = gameObject.AddComponent<ShopApiBroker>();
        }

        shopApiBroker.RequestRecoverGet();

        Object.Destroy(GameObject.Find("StaminaError"));
    }

    // Stamina追加ダイアログ
    public void OnStaminaErrorNOClicked() {
        // Only removes the popup. Stamina and the stage list are left unchanged.
        Object.Destroy(GameObject.Find("StaminaError"));
    }

}

/*
 * Talks to the gacha endpoints and turns their JSON replies into shared state and scene changes.
 * RequestGet fetches the gacha list. RespondGet splits the entries by cost type into the friend
 * and stone lists on the GachaData singleton, then sets RespondFinish. RequestResultGet and
 * TutoRequestResultGet request a draw. Their handlers build GacExecEntity results, register the
 * drawn cards with the CardApplicationContext, fill in rarity from the master card table, store
 * the results on GachaData and load the GacAnim scene. An empty or null draw reply instead opens
 * an OK popup, whose close callbacks SelfDestroy and ButtonOver re-enable the execute button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Card;
using System;
using MiniJSON;

/// <summary>
/// Requests go through the inherited GetJSON coroutine, and each one passes a handler that receives
/// the raw response string.
/// </summary>
public class GacApiBroker : ApiBroker {
	// ガチャレッツゴー
	private const string PATH_GAC_EXEC = "gacha/exec";
	// ガチャ情報取得
	private const string PATH_GET_LIST = "gacha/list";
	// チュートリアル専用ガチャレっつごー
	private const string OATH_TUTO_GACHA = "tutorial/gacha";

	/// <summary>
	/// Set only when a draw reply is empty, so that SelfDestroy can destroy the popup and
	/// ButtonOver can call WaitFinish on it.
	/// </summary>
	private PopupOkMenu okmenu;

	/// <summary>
	/// In the shown code only RespondGet sets this, to true, and it does so after both lists are
	/// stored on GachaData.
	/// </summary>
	public bool RespondFinish { get; set; }

	/// <summary>
	/// ガチャ情報取得レスポンスゲー
	/// </summary>
	private void RespondGet(string json){
		// The reply is a two-level map of kind, then gacha id, then a field map. Every field is
		// cast to string before conversion, so a value sent as a JSON number rather than a quoted
		// string throws an InvalidCastException.
		IDictionary dict = (IDictionary) Json.Deserialize (json);
		var listFriend = new List<GacListEntity>();
		var listStone = new List<GacListEntity>();

		// The outer kind key is not used itself; entries from every kind go through the same
		// cost-type split below.
		foreach(string kind in dict.Keys){
			IDictionary gachaList = (IDictionary)dict[kind];
			foreach(string gachaId in gachaList.Keys){
				IDictionary gacha = (IDictionary)gachaList[gachaId];

				GacListEntity tmp = new GacListEntity ();
				tmp.GachaId = Convert.ToInt32((string)gacha ["gacha_id"]);
				tmp.Name = (string)gacha ["name"];
				tmp.CostType = Convert.ToSByte((string)gacha ["cost_type"]);
				tmp.CostNum = Convert.ToUInt16((string)gacha ["cost_num"]);
				tmp.CostNumFirst = Convert.ToUInt16((string)gacha ["cost_num_first"]);
				tmp.DataFirstReset = Convert.ToDateTime((string)gacha ["date_first_reset"]);
				tmp.LotteryId = Convert.ToInt32((string)gacha ["lotter_id"]);
				tmp.Active = Convert.ToSByte((string)gacha ["active"]);
				tmp.Week = Convert.ToSByte((string)gacha["week"]);
				tmp.DataStart = Convert.ToDateTime((string)gacha ["date_start"]);
				tmp.DataEnd = Convert.ToDateTime((string)gacha ["date_end"]);
				tmp.DateUpdate = Convert.ToDateTime((string)gacha ["date_update"]);

                Log.i("******************************************* name : " + tmp.Name);
                Log.i("******************************************* costType : " + tmp.CostType);

				//フレンド10連の表示例：team0_gacha_friend_10.png
				if(tmp.CostType == 1){
					// Cost type 1 goes to the friend list and 2 to the stone list; an entry with
					// any other cost type is parsed but dropped.
					listFriend.Add(tmp);
				//ダイヤガチャの表示例：team0_gacha_diamond_10.png
                }
                else if (tmp.CostType == 2)
                {
					listStone.Add(tmp);
				}
			}
		}

		// Both lists are replaced wholesale, so a gacha missing from this reply is gone from
		// GachaData afterwards.
		SingletonMonoBehaviour<GachaData>.Instance.GachaListFriend = listFriend;
		SingletonMonoBehaviour<GachaData>.Instance.GachaListStone = listStone;
		// Set last, so anything polling RespondFinish finds both lists already in place.
		RespondFinish = true;
	}
	
	/// <summary>
	/// かぎ１０もうｙぇゑゑゑな！って言われましたのでもうやめます(断念)
	/// </summary>
	private void SelfDestroy(){
		// OKボタン有効化
		GacMenuWindow b = GameObject.Find ("GacMenuWindow").GetComponent<GacMenuWindow> ();
		// Clears the click guard on GacMenuWindow so the execute button works again before the
		// popup goes away and the main scene loads.
		b.IsClickedExecute = false;
		
		// Runs as the popup's close callback registered in RespondResultGet, so okmenu is set by
		// the time this executes.
		GameObject.Destroy (this.okmenu.gameObject);//終わろうよ・・・
		
		// メインに戻る
		SceneTransit.LoadLevel("main");
	}
	
	/// <summary>
	/// 閉じるボタン押下時
	/// </summary>
	private void ButtonOver(){
		// OKボタン有効化
		GacMenuWindow b = GameObject.Find ("GacMenuWindow").GetComponent<GacMenuWindow> ();
		b.IsClickedExecute = false;
		
		// Unlike SelfDestroy, this leaves the popup to finish through WaitFinish and stays in the
		// current scene.
		okmenu.WaitFinish ();
	}

	//チュートリアル専用！
	private void TutoRespondResultGet(string json){
		// The tutorial reply is a single card object rather than a card_list map, so exactly one
		// result is built.
		IDictionary dict = (IDictionary) Json.Deserialize (json);
		
		CardApplicationContext cardApplicationContext =
			GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
		
		GacExecEntity ap = new GacExecEntity ();
		ap.Init ();
		List <GacExecEntity> returnList = new List <GacExecEntity> ();
		
		
		// Takes the user-card fields parsed by CardApiBroker.GetUserCard, then adds the new flag;
		// Convert.ToSByte accepts it as either a string or a number.
		ap.Copy (CardApiBroker.GetUserCard (dict));
		ap.NewFlag = Convert.ToSByte (dict ["new"]);
		// Rarity stays 0 when no master card record exists for the card id.
		ap.Rarity = 0;
		
		if(cardApplicationContext != null)
		{
			MasterCardTableEntity entity = cardApplicationContext.GetMasterCard(ap.CardId);
			if (entity != null)
			{
				ap.Rarity = entity.Rare;
			}
		}
		
		returnList.Add (ap);
		
		
		cardApplicationContext.AddUserCard (ap);
		
		// 通信終了後に引いたカード情報を渡す
		SingletonMonoBehaviour<GachaData>.Instance.ResultRet = returnList;
		
		// カードカードガチャアニメーターへ
		GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetDraw(false);
		// Drawing and colliders on UI Root are turned off before loading GacAnim, and ResultRet is
		// already stored by then.
		GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetCollider(false);
		SceneTransit.LoadLevel("GacAnim");
	}
	
	/// <summary>
	/// ガチャ実行リザルト
	/// </summary>
	private void RespondResultGet(string json){

		// An empty JSON array or a null reply counts as a failed draw. A popup with a
		// could-not-purchase message is shown, and nothing from the reply is applied.
		if (json == "[]" || json == null) {
			okmenu = PopupOkMenu.createInstance ();
			okmenu.SetPriority(10);
			okmenu.transform.parent = GameObject.Find ("UI Root").transform;
			okmenu.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			// Both callbacks are invoked by method name on this object: closing runs SelfDestroy,
			// and the close button runs ButtonOver.
			okmenu.callBackClose.set (this.gameObject, "SelfDestroy");
			okmenu.callBackCloseButton.set (this.gameObject, "ButtonOver");
			okmenu.setBodyText ("何らかの理由により購入できませんでした。");

			return;
		}

        Log.i("*** GacApiBroker.RespondResultGet() --- use for gacha : " + GameObject.Find("UI Root/GacMenuWindow2").GetComponent<GacMenuWindow>().PageGac);
        // PageGac 1 is treated as a stone draw, and only such draws send the stone-gacha tracking
        // event.
        if (GameObject.Find("UI Root/GacMenuWindow2").GetComponent<GacMenuWindow>().PageGac == 1)
        {
            Log.i("*** GacApiBroker.RespondResultGet() --- use stone, sendEvent for PartyTrack!");
            Partytrack.sendEvent(Partytrack.EVENT_ID_GACHA_STONE);
        }

		IDictionary dict = (IDictionary) Json.Deserialize (json);
		
		List <GacExecEntity> returnList = new List<GacExecEntity>();
		
		/* presentlist:カード以外のガチャは複数n回入る
		 * と同時に今引いたものが 1 ならこの配列に入る
		 * ガチャから直接アムールが出たときそれをクライアントに伝えるため */
		int presentlist = 0;
		
		CardApplicationContext cardApplicationContext =
			GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
		
		
		// 取得した結果を種類ごとに反映する
		foreach (string kind in dict.Keys) {
			if (kind == "card_list") {
				IDictionary card_list = (IDictionary) dict [kind];
				// A card_list key whose value is null is skipped.
				if(card_list == null)continue;
				
				foreach (string key in card_list.Keys) {
					GacExecEntity ap = new GacExecEntity ();
					ap.Init ();
					IDictionary after = (IDictionary)card_list [key];
					
					// Card entries carry full user-card data, so they are also added to the
					// context. Present entries below only carry user_id and value_1, which is used
					// as the card id.
					ap.Copy (CardApiBroker.GetUserCard (after));
					ap.NewFlag = Convert.ToSByte (after ["new"]);
					ap.Rarity = 0;
					
					returnList.Add (ap);
					
					// 使うが渡す必要がないのでここで作る
					cardApplicationContext.AddUserCard (ap);
				}
			}
			else if (kind == "present_list") {
				
				IDictionary present_list = (IDictionary) dict [kind];
				
				if(present_list == null)continue;
				
				foreach(string key in present_list.Keys) {
					GacExecEntity ap = new GacExecEntity ();
					
					ap.Init ();
					
					IDictionary after = (IDictionary)present_list [key];
					
					// Presents share returnList with cards. For example, a 10-draw giving 8 cards
					// and 2 presents yields 10 results and a PresentCount of 2.
					ap.UserId = Convert.ToInt32((string)after ["user_id"]);
					ap.CardId = Convert.ToInt32((string)after ["value_1"]);
					ap.NewFlag = Convert.ToSByte (after ["new"]);
					
					returnList.Add (ap);
					
					// カードがでてないので加算
					++presentlist;
				}
			}
			else if (kind == "user_status") {
				// ユーザー情報反映させる
				GameObject.Find ("User Api Broker").GetComponent<UserApiBroker> ().SetUserStatus (
					(IDictionary) dict [kind]);
			}
			else if (kind == "stone_num") {
				// 二色情報反映

				int t = Convert.ToInt32 (dict[kind]);
                // stone_num may arrive as a string or a number, and Convert.ToInt32 handles
                // either.
                GameObject.Find("User Api Stone").GetComponent<UserStoneApiBroker>().userStoneTableEntity.StoneNum = t;
			}
		}
		
		// 再取得
		GameObject.Find("MainHeader").GetComponent<HeaderConfig>().SetHeaderData();
		
		
		// 終わったら作り直しを通す
		if(cardApplicationContext != null)
		{
			// Rarity is filled in for both cards and presents by card id. Entries without a master
			// record keep the 0 set by Init.
			for(int i = 0, size = returnList.Count ; i < size; i++)
			{
				MasterCardTableEntity entity = cardApplicationContext.GetMasterCard(returnList[i].CardId);
				if (entity == null)continue;
				
				returnList[i].Rarity = entity.Rare;
			}
		}

		SingletonMonoBehaviour<GachaData>.Instance.ResultRet = returnList;
		SingletonMonoBehaviour<GachaData>.Instance.PresentCount = presentlist;
		
		// Called only after ResultRet and PresentCount are both stored on GachaData.
		SingletonMonoBehaviour<GachaData>.Instance.SortGachaResult();
		
		// カードカードガチャアニメーターへ
		GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetDraw(false);
		GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetCollider(false);
		SceneTransit.LoadLevel("GacAnim");
	}

	/// <summary>
	/// ガチャ情報取得リクエストゲー
	/// </summary>
	public void RequestGet(){
		// The list request sends no parameters, and RespondGet handles the reply.
		StartCoroutine (GetJSON (PATH_GET_LIST, RespondGet, null));
	}
	
	
	/// <summary>
	/// ガチャリクエストごー
	/// </summary>
	public void RequestResultGet(int GachaId, int Count){
		Dictionary<string,string> list = new Dictionary<string, string>();
		list.Add ("gacha_id", GachaId.ToString());
		list.Add ("count", Count.ToString());
		// Both values are sent as strings; for example, a 10-pull of gacha 3 sends gacha_id=3 and
		// count=10.
		StartCoroutine (GetJSON (PATH_GAC_EXEC, RespondResultGet, list));
	}
	
	/// <summary>
	/// ガチャ実行
	/// </summary>
	public void TutoRequestResultGet(){
		//チュートリアルガチャ処理だよ！
		
		GameObject.Find("Gacha").GetComponent<UIButton>().isEnabled = false;
		
		// The Gacha button is disabled before the request so it cannot be pressed again while the
		// request is pending; nothing in this class re-enables it.
		StartCoroutine (GetJSON (OATH_TUTO_GACHA, TutoRespondResultGet));
	}

	void Start() {
	}

	private class RequestClass
	{
		public int GachaId;				// ガチャID
		public int Count;					// 回数

		public RequestClass(int GachaId, int Count)
		{
			this.GachaId = GachaId;
			this.Count = Count;
		}
	}
}

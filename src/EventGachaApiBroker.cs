/*
 * Defines the result entity for one event lottery draw and a broker that loads an event's gacha
 * list and carries out draws. The broker picks its endpoints by event category: point in Awake,
 * then the first active category in Start, which also requests the list at once. RequestExecGacha
 * sends a gacha id and count. RespondExecGacha then updates the ranking broker's own status, keeps
 * only card results, adds cards not sent to the present box to the card cache, hands the results
 * to GachaData and loads the GacAnim scene. An empty response instead shows a popup whose close
 * callback returns to the main scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Sugoroku;
using Sugoroku.Api;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Db.Master;
using Sugoroku.Card;

////////////////////////////////////////////////////////////////////////////////
// くじエンティティ(くじ実行処理時に発行される)
///////////////////////////////////////////////////////////////////////////
public class EventGachaExecEntity : GacExecEntity
{
	/// <summary>
	/// Every field is reset, so a new entity starts with zeros, no present-box flag and Medal as
	/// its type.
	/// </summary>
	public override void Init()
	{
		base.Init();

		// 初期化
		this.LotId = 0;
		this.OrderId = 0;
		this.LimitNum = 0;
		this.Probablity = 0;
		this.Type = PresentTableEntity.PresentType.Medal;
		this.Value1 = 0;
		this.Value2 = 0;
		this.CurrentNum = 0;
		this.SentToPresentBox = false;
		this.PresentId = 0;
	}
	// くじID
	public int LotId { get; set; }
	// くじ順番
	public int OrderId { get; set; }
	// 出現回数制限
	public int LimitNum { get; set; }
	// 確率
	public int Probablity { get; set; }
	// 付与情報
	public PresentTableEntity.PresentType Type { get; set; }
	// 付与情報内容1
	public int Value1 { get; set; }
	// 付与情報内容2
	public int Value2 { get; set; }
	// くじ実行回数
	public int CurrentNum { get; set; }
	// プレゼント配布を行ったか否か
	public bool SentToPresentBox { get; set; }
	// プレゼントボックスのIDを格納する
	public int PresentId { get; set; }
}

/**
 * @class	EventGachaApiBroker
 *
 * @brief	イベントガチャ情報取得API
 */
public class EventGachaApiBroker : ApiBroker
{
	/// <summary>
	/// Each of these suffixes is joined to a category prefix in SetEventCategory.
	/// </summary>
	private const string PATH_GACHA_LIST = "gachalist";			///< ガチャ一覧取得
	private const string PATH_EXEC_GACHA = "execgacha";			///< ガチャを引く

	private string apiGachaList;
	private string apiExecGacha;

	/// <summary>
	/// Kept so the SelfDestroy and ButtonOver callbacks can reach the error popup.
	/// </summary>
	private PopupOkMenu okmenu;

	// ガチャリストの設定
	public List<GacListEntity> GachaList { get; set; }
	// ガチャリストの取得終了->true
	public bool IsGachaListFinish { get; set; }
	// ガチャ実行の取得終了->true
	public bool IsExecGachaFinish { get; set; }

	/// <summary>
	/// Any unlisted category falls back to the point endpoints. Battle gives "event/hunt/gachalist"
	/// and "event/hunt/execgacha".
	/// </summary>
	public void SetEventCategory(AppEventDefine.Category cat)
	{
		switch (cat)
		{
			case AppEventDefine.Category.Point:
			apiGachaList = EventApiBroker.PATH_POINT + PATH_GACHA_LIST;
			apiExecGacha = EventApiBroker.PATH_POINT + PATH_EXEC_GACHA;
			break;

			case AppEventDefine.Category.StageUp:
			apiGachaList = EventApiBroker.PATH_STAGE + PATH_GACHA_LIST;
			apiExecGacha = EventApiBroker.PATH_STAGE + PATH_EXEC_GACHA;
			break;

			case AppEventDefine.Category.Battle:
			apiGachaList = EventApiBroker.PATH_HUNT + PATH_GACHA_LIST;
			apiExecGacha = EventApiBroker.PATH_HUNT + PATH_EXEC_GACHA;
			break;

		default:
			apiGachaList = EventApiBroker.PATH_POINT + PATH_GACHA_LIST;
			apiExecGacha = EventApiBroker.PATH_POINT + PATH_EXEC_GACHA;
			break;
		}
	}


	/*!
	 @brief     ガチャリスト取得
	 @return	なし
	 @param		なし
	 */
	public void RequestGetGachaList()
	{
		// Cleared before the request, so code polling IsGachaListFinish never sees the list from a
		// previous request.
		GachaList = null;
		IsGachaListFinish = false;
		StartCoroutine(GetJSON(apiGachaList , (json) => RespondGetGachaList(json)));
	}

	/*!
	 @brief     ガチャリスト取得の成否
	 @return	なし
	 @param		なし
	 */
	void RespondGetGachaList(string json)
	{
		Log.i("*** EventGachaApiBroker.RespondGetGachaList(json : " + json + ")");
		// 取得したデータをデシリアライズして、ガチャリスト変数に格納する。
		var result = MiniJSON.Json.Deserialize(json) as System.Collections.IDictionary;
		// Each value in the response dictionary is one gacha entry; the keys themselves are
		// ignored, and the list follows the dictionary's enumeration order.
		if (result != null)
		{
			GachaList = new List<GacListEntity>();
			foreach (var key in result.Keys)
			{
				var list = (System.Collections.IDictionary)result[key];
				GacListEntity info = new GacListEntity();
				// Values go straight through Convert, so a non-numeric or malformed date value
				// throws out of this callback and IsGachaListFinish stays false.
				info.GachaId = Convert.ToInt32(list["gacha_id"]);
				info.EventCategory = Convert.ToInt32(list["event_category"]);
				info.EventVersion = Convert.ToInt32(list["event_version"]);
				info.CostNum = Convert.ToUInt16(list["point"]);
				info.LotteryId = Convert.ToInt32(list["lot_id"]);
				info.Active = Convert.ToSByte(list["active"]);
				info.DataStart = Convert.ToDateTime(list["date_start"]);
				info.DataEnd = Convert.ToDateTime(list["date_end"]);
				info.DateUpdate = Convert.ToDateTime(list["date_update"]);
				GachaList.Add(info);
			}
		}
		else
		{
			Log.i("********** EventGachaExecEntity RespondGetGachaList --- result null");
		}
		// Set on both branches, so an unparsable response still reports finished while GachaList
		// stays null.
		IsGachaListFinish = true;
	}

	/// <summary>
	/// Close callback of the error popup: removes the popup and returns to the main scene.
	/// </summary>
	void SelfDestroy()
	{
		Destroy(okmenu.gameObject);
		SceneTransit.LoadLevel("main");
	}

	/// <summary>
	/// Close-button callback that lets the popup end its wait.
	/// </summary>
	void ButtonOver()
	{
		okmenu.WaitFinish();
	}

	/*!
	 @brief     ガチャを引く
	 @return	なし
	 @param		なし
	 */
	public void RequestExecGacha(int index, int count)
	{
		Log.i("********** EventGachaExecEntity RequestExecGacha( index<gacha id> : " + index + " / count : " + count + " )");
		Log.i("********** EventGachaExecEntity RequestExecGacha --- GachaList.Count : " + ((GachaList != null) ? GachaList.Count : 0));
		// With no list loaded, nothing is sent. The index argument is sent as the gacha id, not
		// used as a position in GachaList.
		if (GachaList == null)
			return;

		Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("gacha_id", index.ToString());
		param.Add("count", count.ToString());

        //プレイメソッドコール
        StartCoroutine(GetJSON(apiExecGacha, (json) => RespondExecGacha(json), param));
    }

	/*!
	 @brief     ガチャを引く成否
	 @return	なし
	 @param		なし
	 */
	void RespondExecGacha(string json)
	{
		//取得出来なかった場合は、"[]"となる
		if (json == "[]" || json == null)
		{
			// The popup is placed under "UI Root" at unit scale, and its callbacks are invoked by
			// method name on this GameObject. IsExecGachaFinish is not set on this path.
			okmenu = PopupOkMenu.createInstance();
			okmenu.SetPriority(10);
			okmenu.transform.parent = GameObject.Find("UI Root").transform;
			okmenu.transform.localScale = new Vector3(1f, 1f, 1f);
			okmenu.callBackClose.set(this.gameObject, "SelfDestroy");
			okmenu.callBackCloseButton.set(this.gameObject, "ButtonOver");
			okmenu.setBodyText("何らかの理由により購入できませんでした。");
			return;
		}

		// 各マスタデータの取得
		CardApplicationContext context = ObjectAccess.getCardContext();

		//取得したデータをデシリアライズ
		var ret_result = (System.Collections.IDictionary)MiniJSON.Json.Deserialize(json);

		int userId = 0;
		// The own-status update reads "user_event_info"; without a ranking broker, userId stays 0
		// on every card result.
		if (EventApiBroker.Instance.RankingBroker != null)
		{
			// 基礎情報の更新
			EventApiBroker.Instance.RankingBroker.UpdateMyStatus((System.Collections.IDictionary)ret_result["user_event_info"]);
			userId = EventApiBroker.Instance.RankingBroker.MyStatus.UserId;
		}

		//データを格納する為のリストを作成
		List<GacExecEntity> gacha_list = new List<GacExecEntity>();

		//リストで取得したデータを取り出す
		var eventGacha_list = (System.Collections.IList)ret_result["gacha_result"];
		// Counts every entry sent to the present box, whatever its type.
		int presentCount = 0;
		foreach (System.Collections.IDictionary eventGacha in eventGacha_list)
		{
			// Null entries are skipped and neither counted nor listed.
			if (eventGacha == null) continue;
			var obj = new EventGachaExecEntity();
			obj.Init();
			DictionaryConverter converter = new DictionaryConverter(eventGacha);
			obj.LotId = converter.convertInt("lot_id", 0);
			obj.OrderId = converter.convertInt("order_id", 0);
			obj.LimitNum = converter.convertInt("limit_num", 0);
			obj.Probablity = converter.convertInt("probability", 0);
			obj.CurrentNum = converter.convertInt("current_num", 0);
			obj.NewFlag = (sbyte)converter.convertInt("new", 0);
			// Any non-zero value counts as sent.
			obj.SentToPresentBox = (converter.convertInt("sent_to_present_box", 0) == 0) ? false : true;
			obj.PresentId = converter.convertInt("present_id", 0);
			if (obj.SentToPresentBox)
			{
				presentCount += 1;
			}

			// 付与情報を取得
			obj.Type = (PresentTableEntity.PresentType)Convert.ToInt32(eventGacha["type"]);
			obj.Value1 = converter.convertInt("value_1", 0);
			obj.Value2 = converter.convertInt("value_2", 0);
			// Only card entries reach the result list. An item already counted in presentCount is
			// still counted even when it is not a card, so presentCount can exceed the number of
			// listed results.
			switch (obj.Type)
			{
			case PresentTableEntity.PresentType.Card:// カード

					// リストに格納する
					obj.UniqueCardId = converter.convertUInt("unique_card_id", 0);
					obj.UserId = userId;
					// For a card, Value1 carries the card id.
					obj.CardId = obj.Value1;

					// マスタデータからレア情報を取得
					MasterCardTableEntity masterCard = null;
					if (context != null)
					{
						masterCard = context.GetMasterCard(obj.CardId);
					}
					if (masterCard != null)
					{
						obj.Rarity = masterCard.Rare;
					}

					// キャッシュのカードデータに追加
					if (!obj.SentToPresentBox && context != null)
					{
						context.AddUserCard(obj);
					}
					break;

			default:
					// カード以外は結果リストに格納しない
					continue;
			}

			//List<GacExecEntity>に格納
			gacha_list.Add(obj);
		}
		// The finish flag is set before the results are stored in GachaData, sorted, and the scene
		// is changed.
		IsExecGachaFinish = true;
		SingletonMonoBehaviour<GachaData>.Instance.ResultRet = gacha_list;
		SingletonMonoBehaviour<GachaData>.Instance.PresentCount = presentCount;
		SingletonMonoBehaviour<GachaData>.Instance.SortGachaResult();

        // Hides the persistent UI root and turns off its colliders before the animation scene
        // loads.
        GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetDraw(false);
        GameObject.Find("UI Root").GetComponent<UIRootUndestroy>().SetCollider(false);
		SceneTransit.LoadLevel("GacAnim");

	}

	// Awake is called when the script instance is being loaded.
	void Awake()
	{
		// Point endpoints are set here so both paths are non-null before Start chooses a category.
		SetEventCategory(AppEventDefine.Category.Point);
	}

	// Use this for initialization
	void Start()
	{
		// 現在アクティブのイベントで設定する
		for (int i = 0; i < (int)AppEventDefine.Category.Max; i++)
		{
			// The first active category in enum order wins; if none is active, the point endpoints
			// from Awake remain.
			if (EventBaseEntity.isActive((AppEventDefine.Category)i)) {
				SetEventCategory((AppEventDefine.Category)i);
				break;
			}
		}
		// The list request goes out automatically as soon as the component starts.
		RequestGetGachaList();
	}

	// Update is called once per frame
	void Update()
	{

	}
}

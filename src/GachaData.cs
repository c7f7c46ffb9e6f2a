using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The gacha data the gacha scenes share, on the object "GachaData" that lasts across them: the
/// gacha brokers beside it, the friend / stone / event gacha lists, and the last draw's result
/// (read by the animation and result scenes).
/// </summary>
public class GachaData : SingletonMonoBehaviour<GachaData>
{
	public GacApiBroker API { get; private set; }
	public EventGachaApiBroker EventAPI { get; private set; }

	public List<GacListEntity> GachaListFriend { get; set; }
	public List<GacListEntity> GachaListStone { get; set; }

	// 最後に引いた結果と、プレゼントボックスへ送られた数
	public List<GacExecEntity> ResultRet { get; set; }
	public int PresentCount { get; set; }

	// 無料ガチャか、ガチャの種類 (0: フレンド, 1: 石, 2: イベント)
	public bool isFree { get; set; }
	public int TypeGacha { get; set; }

	public bool RespondFinish
	{
		get { return API.RespondFinish; }
	}

	void Awake()
	{
		if (Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		API = gameObject.GetComponent<GacApiBroker>();
		if (API == null) API = gameObject.AddComponent<GacApiBroker>();
		EventAPI = gameObject.GetComponent<EventGachaApiBroker>();
		if (EventAPI == null) EventAPI = gameObject.AddComponent<EventGachaApiBroker>();
	}

	// ガチャ一覧 (通常とイベント) を取り直す
	public void APIexec()
	{
		API.RespondFinish = false;
		GachaListFriend = null;
		GachaListStone = null;
		API.RequestGet();
		EventAPI.RequestGetGachaList();
	}

	// 結果をレアリティの高い順に並べる (同じレアリティは引いた順)
	public void SortGachaResult()
	{
		if (ResultRet == null) return;
		ResultRet = ResultRet.OrderByDescending(r => r.Rarity).ToList();
	}
}

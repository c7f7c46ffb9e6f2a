/*
 * Runs a step-driven connection sequence that refreshes the cached event list, the point event's
 * ranking and reward state, and the point magnification data. connection() either requests the
 * event list or, while the last refresh is still fresh, only re-sorts cached events by the current
 * time and jumps to the magnification steps. After that, execConnection advances connectStep one
 * step at a time, waiting on fConnect or on the child brokers' finish flags before moving on. The
 * singleton lives on its own persistent GameObject, which also carries the ranking and reward
 * brokers that Awake finds or attaches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Sugoroku.Api;
using Sugoroku.Api.Db.Master;

/**
 * @class	EventApiBroker
 *
 * @brief	イベント情報取得API
 */
public class EventApiBroker : ExApiBroker
{
    /// <summary>
    /// Both child brokers are components on this broker's own GameObject and stay null until Awake
    /// has run.
    /// </summary>
    private EventRankingApiBroker	evRankApiBroker = null;     /*!< ランキング情報のAPIブローカー */
	private EventRewardApiBroker	evRewardApiBroker = null;	/*!< 報酬情報のAPIブローカー */

	public EventApiBroker()
	{}

	/// <summary>
	/// Cleared by deleteInstance and OnDestroy, so the next access to Instance builds a fresh
	/// GameObject.
	/// </summary>
	static EventApiBroker instance = null;	///< EventApiBrokerのシングルトンオブジェクト
	public static EventApiBroker Instance
	{
		get { return createInstance(); }
	}
	/// <summary>
	/// AddComponent runs Awake on the new component at once, and Awake registers it as instance;
	/// the assignment here stores that same object.
	/// </summary>
	public static EventApiBroker createInstance()
	{
		if (instance == null)
		{
			GameObject work = new GameObject { name = "EventApiBroker" };
			instance = work.AddComponent<EventApiBroker>();
		}
		return instance;
	}
	/// <summary>
	/// stopConnection runs first so connectStep is reset to -1 before the object goes away.
	/// </summary>
	public static void deleteInstance()
	{
		if (instance != null)
		{
			instance.stopConnection();
			DestroyObject(instance.gameObject);
			instance = null;
		}
	}

	/*!
	 @brief ランキング情報のAPIブローカーへの参照を取得する
	 @return ランキング情報のAPIブローカーへの参照
	 */
	public EventRankingApiBroker RankingBroker
	{
		get { return evRankApiBroker; }
	}

	/*!
	 @brief 報酬情報のAPIブローカーへの参照を取得する
	 @return 報酬情報のAPIブローカーへの参照
	 */
	public EventRewardApiBroker RewardBroker
	{
		get { return evRewardApiBroker; }
	}

	/// <summary>
	/// Only the first instance is kept; the GameObject of any later instance is destroyed.
	/// </summary>
	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		if (instance != this)
		{
			Destroy(this.gameObject);
		}

		// ランキング情報の取得
		evRankApiBroker = this.gameObject.GetComponent<EventRankingApiBroker>();
		// GetComponent is tried first so a child broker already on the object is reused rather
		// than duplicated.
		if (evRankApiBroker == null)
		{
			evRankApiBroker = this.gameObject.AddComponent<EventRankingApiBroker>();
		}

		// 報酬情報の取得
		evRewardApiBroker = this.gameObject.GetComponent<EventRewardApiBroker>();
		if (evRewardApiBroker == null)
		{
			evRewardApiBroker = this.gameObject.AddComponent<EventRewardApiBroker>();
		}

		// Keeps this broker and both child brokers alive across scene loads.
		DontDestroyOnLoad(this.gameObject);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Only the registered singleton clears the static reference, so destroying a duplicate
		// leaves the live instance in place.
		if (instance == this) instance = null;
	}

    /// <summary>
    /// Shared path prefixes. EventGachaApiBroker joins PATH_POINT with "gachalist" to get
    /// "event/point/gachalist".
    /// </summary>
    public const string PATH_POINT = "event/point/";
    public const string PATH_STAGE = "event/stagerank/";
    public const string PATH_HUNT = "event/hunt/";
	private const string PATH_GET_LIST = "event/base/eventlist";		///< イベント一覧取得
	private const string PATH_GET_MAGNI = "magnification";				///< 倍率取得

    // 通信メイン
	private int	connectStep = -1;
	/// <summary>
	/// Static, so the refresh window survives re-creation of the singleton; it is set only in step
	/// 2, after a point event's reward list has arrived.
	/// </summary>
	private static DateTime nextUpdateTime;
    public void connection(bool fActiveOnly)
    {
        // Any sequence already running is stopped so the step machine always restarts from a known
        // step.
        stopConnection();
		DateTime now = DateManager.Instance.getCurrentTime();
		// Inside the refresh window no list request is sent; cached events are only moved between
		// active and inactive by the current time.
		if (!DateManager.isPastPeriod(now, nextUpdateTime))
		{
			// 時間的にまだ取得しない場合
			EventBaseEntity.updateActive();
			connectStep = 10;
		}
		else
		{
			// 新規でイベント一覧の取得
			connectStep = 0;
			RequestList(fActiveOnly);
		}
        StartCoroutine("OnConnect");
    }
    public override void stopConnection()
    {
        connectStep = -1;
        base.stopConnection();
    }

	/*!
	 * @brief   通信中かどうか.
	 *
	 * @param	none
	 * @return	通信状態
	 */
	public override bool isConnect()
	{
		return connectStep >= 0;
	}

	// 通信の継続処理
	protected override void execConnection()
	{
		// A case that breaks early, because a request is still in flight or a child broker is
		// unfinished, leaves connectStep unchanged so the same step is retried on the next call.
		switch (connectStep)
		{
		case 0:
			// イベント一覧を受信待ちしている必要がある
			if (fConnect) break;

			// Only a running point event triggers the ranking and reward fetches. Otherwise
			// nextUpdateTime is not advanced, so the next connection requests the list again.
			if (EventBaseEntity.isActive(AppEventDefine.Category.Point))
			{
				// ランキングに参加しているかどうかをチェック
				if (evRankApiBroker != null)
				{
					evRankApiBroker.RequestPointInit();
				}
				connectStep++;
			}
			else
			{
				connectStep = 10;
			}
			break;

			// ポイント関連データの取得
		case 1:
			// A null child broker skips the wait as well as the request.
			if ((evRankApiBroker != null) && (!evRankApiBroker.IsMyInitFinish)) break;

			// 順位及び報酬履歴を取得
			if (evRewardApiBroker != null)
			{
				evRewardApiBroker.RequestListPointGet();
			}
			connectStep++;
			break;

		case 2:
			if ((evRewardApiBroker != null) && (!evRewardApiBroker.IsRewardListFinish)) break;

			// Moves the next refresh to the coming half-hour boundary, keeping the seconds. At
			// 14:12:40 it adds 18 minutes, giving 14:30:40; at 14:47:05 it adds 13, giving
			// 15:00:05.
			DateTime now = DateManager.Instance.getCurrentTime();
			int minute = now.Minute;
			if (minute < 30) nextUpdateTime = now.AddMinutes(30 - minute);
			else nextUpdateTime = now.AddMinutes(60 - minute);
			connectStep = 10;
			break;

			// 倍率の取得が必要な場合
			case 10:
			// Steps 10 to 12 check one category each, and each later step waits for the previous
			// request to finish before checking the next.
			if (EventPointMagnificationEntity.isNeedConnect(AppEventDefine.Category.Point))
			{
				RequestMagnification(AppEventDefine.Category.Point);
			}
			connectStep++;
			break;
		case 11:
			if (fConnect) break;
			if (EventPointMagnificationEntity.isNeedConnect(AppEventDefine.Category.Battle))
			{
				RequestMagnification(AppEventDefine.Category.Battle);
			}
			connectStep++;
			break;
		case 12:
			if (fConnect) break;
			if (EventPointMagnificationEntity.isNeedConnect(AppEventDefine.Category.StageUp))
			{
				RequestMagnification(AppEventDefine.Category.StageUp);
			}
			connectStep++;
			break;

		case 13:
			// 受信待ち中
			if (fConnect) break;

			// ここまで来ていれば処理終了
			stopConnection();
			break;
		}
	}

	// イベント一覧の取得
	private void RequestList(bool fActiveOnly)
    {
        if (fActiveOnly)
        {
            Request(PATH_GET_LIST, "current", "1", ResponseList);       // 一覧取得
        }
        else
        {
            Request(PATH_GET_LIST, null, null, ResponseList);           // 過去から現在まで取得
        }
    }

	// イベント一覧の取得成功
	void ResponseList(object result)
	{
		try
		{
			// Any failure, including a response that is not a list, empties both cached event
			// lists, so no list from an earlier response remains.
			EventBaseEntity.set((System.Collections.IList)result, DATE_FORMAT);
		}
		catch (Exception e)
		{
			EventBaseEntity.clear();
			Log.i(" EventApiBroker : ResponseList Error " + e.ToString());
		}
	}

	// ポイントの倍率取得（表示用）
	void RequestMagnification(AppEventDefine.Category cat)
	{
		// Only the point category sends a request; the other categories reach the end without one.
		switch (cat)
		{
		case AppEventDefine.Category.Point:
			Request(PATH_POINT + PATH_GET_MAGNI, null, ResponseMagnification);
			break;
		case AppEventDefine.Category.StageUp:
		case AppEventDefine.Category.Battle:
		default:
			// 未対応
			break;
		}
		// ResponseMagnification reads this to pick the slot to store into. It relies on the
		// response arriving after this line and on only one request being open at a time, which
		// steps 11 to 13 ensure by waiting on fConnect.
		magniCategory = cat;
	}
	AppEventDefine.Category magniCategory;
	void ResponseMagnification(object result)
	{
		EventPointMagnificationEntity.set(magniCategory, (System.Collections.IDictionary)result, DATE_FORMAT);
		// Reset to None once the entry has been stored.
		magniCategory = AppEventDefine.Category.None;
	}
}

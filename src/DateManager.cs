/*
 * Estimates server time by adding the real time elapsed since the last server response to that
 * response's timestamp. Stamina regeneration is derived from the last recovery timestamp, and a
 * running count of recoveries already credited is kept. Because of that count, each recovery is
 * reported once between calls to updateServerTime.
 */
using System;
using UnityEngine;

/// <summary>
/// サーバー時刻の管理。API の応答ごとにサーバー時刻とスタミナの最終回復時刻を受け取り、
/// 以後の経過時間を足して現在時刻とする。
/// </summary>
public class DateManager
{
	/// <summary>スタミナ 1 の回復にかかる時間</summary>
	public static readonly TimeSpan STAMINA_RECOVER_INTERVAL = TimeSpan.FromMinutes(5);

	static DateManager instance;

	public static DateManager Instance
	{
		get
		{
			if (instance == null) instance = new DateManager();
			return instance;
		}
	}

	bool hasServerTime;
	DateTime serverTime;
	float receivedAt;           // serverTime を受け取った時の Time.realtimeSinceStartup
	/// <summary>
	/// A year of 9999 is the sentinel for "no recovery info". updateTimeForStaminaRecover reports
	/// nothing while it is set.
	/// </summary>
	DateTime lastStaminaRecover = new DateTime(9999, 1, 1);
	int countedRecover;         // lastStaminaRecover 以降、既に加算済みの回復回数

	/// <summary>サーバー時刻と、スタミナの最終回復時刻 (回復情報が無い時は 9999 年) を設定する</summary>
	public void updateServerTime(DateTime serverTime, DateTime lastStaminaRecover)
	{
		this.serverTime = serverTime;
		receivedAt = Time.realtimeSinceStartup;
		hasServerTime = true;
		this.lastStaminaRecover = lastStaminaRecover;
		countedRecover = 0;
	}

	/// <summary>現在時刻 (サーバー時刻を受け取る前は端末の時刻)</summary>
	public DateTime getCurrentTime()
	{
		if (!hasServerTime) return DateTime.Now;
		// realtimeSinceStartup keeps counting while the game is paused, so the device clock
		// setting does not affect the result.
		return serverTime.AddSeconds(Time.realtimeSinceStartup - receivedAt);
	}

	/// <summary>
	/// 次のスタミナ回復までの時間を返す。addStamina には前回の呼び出しから新たに回復した量が入る。
	/// </summary>
	public TimeSpan updateTimeForStaminaRecover(out int addStamina)
	{
		addStamina = 0;
		DateTime now = getCurrentTime();
		// Before any recovery info, or if the server time is ahead of now, a full interval is
		// returned and nothing is added.
		if (lastStaminaRecover.Year == 9999 || now < lastStaminaRecover) return STAMINA_RECOVER_INTERVAL;
		TimeSpan elapsed = now - lastStaminaRecover;
		// With 5-minute steps and 12 minutes elapsed, recovered is 2 and countedRecover was 0, so
		// 2 are added and 3 minutes are returned. A call at 13 minutes adds 0 and returns 2
		// minutes.
		int recovered = (int)(elapsed.Ticks / STAMINA_RECOVER_INTERVAL.Ticks);
		addStamina = recovered - countedRecover;
		countedRecover = recovered;
		return TimeSpan.FromTicks(STAMINA_RECOVER_INTERVAL.Ticks - elapsed.Ticks % STAMINA_RECOVER_INTERVAL.Ticks);
	}

	/// <summary>now が end を過ぎているか</summary>
	public static bool isPastPeriod(DateTime now, DateTime end)
	{
		return now > end;
	}

	/// <summary>now が start から end の間にあるか</summary>
	public static bool isInsideOfPeriod(DateTime now, DateTime start, DateTime end)
	{
		return start <= now && now <= end;
	}
}

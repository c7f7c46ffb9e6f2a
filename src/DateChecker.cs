using System;

/// <summary>
/// 基準時刻から指定の分数が過ぎたかを調べる (マスタの再取得間隔などに使う)。
/// </summary>
public class DateChecker
{
	DateTime baseTime;
	readonly int intervalMinutes;
	bool pastAtStart;

	/// <param name="baseTime">基準時刻</param>
	/// <param name="intervalMinutes">経過とみなす分数</param>
	/// <param name="pastAtStart">true なら最初の判定は経過済みとする</param>
	public DateChecker(DateTime baseTime, int intervalMinutes, bool pastAtStart)
	{
		this.baseTime = baseTime;
		this.intervalMinutes = intervalMinutes;
		this.pastAtStart = pastAtStart;
	}

	/// <summary>経過していれば true。update が true なら、経過時に基準時刻を今に更新する。</summary>
	public bool isPastTime(bool update)
	{
		DateTime now = DateManager.Instance.getCurrentTime();
		bool past = pastAtStart || now >= baseTime.AddMinutes(intervalMinutes);
		if (past && update)
		{
			baseTime = now;
			pastAtStart = false;
		}
		return past;
	}
}

using System;

namespace Sugoroku.Friend
{
	/// <summary>
	/// Rules the friend and mail screens share.
	/// </summary>
	public class FriendApplicationService
	{
		/// <summary>
		/// How long ago a time was, against the server's clock: "N分前", "N時間前" or "N日前".
		/// </summary>
		public static string CalculateLastLogin(DateTime time)
		{
			TimeSpan span = Sugoroku.Api.ApiBroker.LastServerDatetime - time;
			if (span.TotalHours < 1)
			{
				return Math.Max(0, (int)span.TotalMinutes) + "分前";
			}
			if (span.TotalDays < 1)
			{
				return (int)span.TotalHours + "時間前";
			}
			return (int)span.TotalDays + "日前";
		}
	}
}

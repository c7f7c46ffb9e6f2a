/*
 * A plain data holder for the helper part of a stage result, which
 * StageResultTableEntity.HelperStatus points to.
 */
using System;

namespace Sugoroku.Api.Db.User
{
	/// <summary>
	/// ステージ結果に載る助っ人の情報 (ステータスとリーダーカード)。
	/// </summary>
	public class HelperStatusTableEntity : TableEntity
	{
		public UserStatusTableEntity Status { get; set; }

		public UserCardTableEntity Leader { get; set; }
	}
}

/*
 * Base for the row classes here; it gives each row insert and update timestamps.
 */
using System;

namespace Sugoroku.Api.Db
{
	/*
	 * テーブルデータ情報取得クラス
	 */
	public class TableEntity 
	{
		public TableEntity()
		{
		}

		public DateTime DateInsert
		{
			get;
			set;
		}

		public DateTime DateUpdate
		{
			get;
			set;
		}
	}
}

namespace Sugoroku.Api.Db.Master
{
	/// <summary>
	/// 宝箱の中身: 種類 (PresentTableEntity.PresentType の番号) と値 (Value1 = id, Value2 = 個数)。
	/// PresentTableEntity.SetResultItem がプレゼントに写す。
	/// </summary>
	public class BoxTableEntity
	{
		public int Type;
		public int Value1;
		public int Value2;
	}
}

namespace Sugoroku.Api.Game
{
	/// <summary>
	/// セーブデータの Category (short) と比べるマップの種類。値は MapStageInfo.MapDataType と同じ。
	/// </summary>
	public static class MapDataType
	{
		// 通常のワールド
		public const short MAIN = (short)MapStageInfo.MapDataType.Normal;
	}
}

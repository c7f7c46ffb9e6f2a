namespace AppEventDefine
{
	/// <summary>
	/// イベントの種類
	/// </summary>
	public enum Category
	{
		None = 0,
		Point,
		StageUp,
		Battle,
		/// <summary>
		/// Max counts the entries before it; keep it last.
		/// </summary>
		Max
	}
}

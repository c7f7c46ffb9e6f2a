namespace Sugoroku.Card.Evolution
{
	/// <summary>
	/// Steps in order; SELECTION is 0 and the default.
	/// </summary>
	public enum CardEvolutionStatuses : int
	{
		SELECTION,			//	進化するカード選択
		CONFIRMATION,		//	進化確認
		COMMITMENT			//	確定
	};
}

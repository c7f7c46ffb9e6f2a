namespace Sugoroku.Card.Sale
{
	/// <summary>
	/// Sale steps in order, with two confirmations before COMMITMENT.
	/// </summary>
	public enum CardSaleStatuses : int
	{
		SELECTION,				//	売却するカード選択
		CONFIRMATION_RARITY,	//	レアリティ確認
		CONFIRMATION_SALE,		//	売却最終確認
		COMMITMENT				//	確定
	};
}

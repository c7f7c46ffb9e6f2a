namespace Sugoroku.Card
{
	/// <summary>
	/// OUT is 0, so a default CardServices value means OUT.
	/// </summary>
	public enum CardServices : int
	{
		OUT,					//	出て行くよ
		GROWING,				//	成長
		EVOLUTION,				//	進化
		FORMATION,				//	編成
		CHARA,					//	カード図鑑
		MATERIAL				//	素材
	};
}

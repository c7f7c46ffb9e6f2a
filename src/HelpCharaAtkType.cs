/// <summary>
/// 助っ人キャラの攻撃属性。1 から 5 はユニットの Kind（火・水・木・光・闇）と同じ並び、ALL は全属性。
/// </summary>
public enum HelpCharaAtkType : byte
{
	NONE = 0,
	FIRE,
	WATER,
	WOOD,
	LIGHT,
	DARK,
	ALL,
}

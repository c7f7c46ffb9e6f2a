/// <summary>
/// ユニットの属性色。COLOR はバトル中の 0 始まりの属性（Kind - 1）と同じ並び。
/// </summary>
public class UnitColor
{
	public enum COLOR
	{
		FIRE = 0,
		WATER,
		WOOD,
		LIGHT,
		DARK,
	}
}

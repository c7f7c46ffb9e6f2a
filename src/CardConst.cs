/// <summary>
/// Maps element kind bytes to display names and affinity percentages. KindPercent reads row Src,
/// column Dst of the 5×5 table, so FIRE against EARTH gives 150, and a Dst at or past MAX gives 0.
/// </summary>
public sealed class CardConst
{
	public enum Kind
	{
		FIRE,
        WATER,
        EARTH,
        HOLY,
        DARK, 
        MAX
    }

    private static readonly string[] name = {
		"火",
		"水",
		"木", 
		"光",
		"闇", 
	};

	// 相性
	private static readonly int[,] Percent = {
	// ┌ 対象 火, 水, 木, 光, 闇
	// ┌ 火
		{ 100,  50, 150, 100, 100 },
	// ┌ 水
		{ 150, 100,  50, 100, 100 },
	// ┌ 木
		{  50, 150, 100, 100, 100 },
	// ┌ 光
		{ 100, 100, 100, 100, 150 },
	// ┌ 闇
		{ 100, 100, 100, 150, 100 },
	};

	public static string KindName(byte val)
	{
		if (val >= (byte)Kind.MAX) {
			return "error!!";
		}
		return name[val];
	}

	public static int KindPercent(byte Src, byte Dst)
	{
		if (Dst >= (byte)Kind.MAX) {
			return 0;
		}
		return Percent[Src, Dst];
	}
}

/// <summary>
/// uint のビットフラグ操作。配列版は 32 ビットずつ要素をまたいで通し番号で扱う
/// (ビット 32 は配列の 1 番目の要素の最下位ビット)。
/// </summary>
public static class BitFlag
{
	public static bool Get(uint flags, int bit)
	{
		// C# uses only the low five bits of a uint shift count, so bit must be 0 to 31 here.
		return (flags & (1u << bit)) != 0;
	}

	public static void Set(ref uint flags, int bit)
	{
		flags |= 1u << bit;
	}

	public static bool Get(uint[] flags, int bit)
	{
		// Bit 33 reads flags[1], bit 1.
		return Get(flags[bit / 32], bit % 32);
	}

	public static void Set(ref uint[] flags, int bit)
	{
		Set(ref flags[bit / 32], bit % 32);
	}
}

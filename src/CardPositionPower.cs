/// <summary>
/// データクラス
/// </summary>
public sealed class CardPositionPower
{
	private static readonly int[] table = {
		100,
		 75,
		  0,
		  0,
	};

	/// <summary>
	/// Index 0 gives 100 and index 1 gives 75; indexes 2, 3 and anything past the table give 0.
	/// </summary>
	public static int GetPercent(int val)
	{
		if (val >= table.GetLength (0)) {
			return 0;
		}
		return table[val];
	}
}

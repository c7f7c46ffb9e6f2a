/// <summary>
/// メモリ上の値を改ざんツールから読み取りにくくするための変換。encode した値を decode すると元に戻る。
/// ビットを回すだけなので 0 は 0 のまま (SaveManager の構造体は new しただけの 0 を値 0 として読む)。
/// </summary>
public static class ConvertMemory
{
	/// <summary>
	/// Rotates left by n. Only 13 and 19 are passed, and they sum to 32, so each undoes the other.
	/// </summary>
	static uint Rotate(uint v, int n) { return (v << n) | (v >> (32 - n)); }

	/// <summary>
	/// encode(1) gives 1 &lt;&lt; 13 = 8192, and decode(8192) rotates it back to 1.
	/// </summary>
	public static int encode(int value) { return (int)Rotate((uint)value, 13); }
	public static int decode(int value) { return (int)Rotate((uint)value, 19); }

	/// <summary>
	/// Rotates left by 3 within 8 bits. For example, 1 becomes 8, and decode turns 8 back into 1.
	/// </summary>
	public static byte encode(byte value) { return (byte)((value << 3) | (value >> 5)); }
	public static byte decode(byte value) { return (byte)((value >> 3) | (value << 5)); }

	public static sbyte encode(sbyte value) { return (sbyte)encode((byte)value); }
	public static sbyte decode(sbyte value) { return (sbyte)decode((byte)value); }

	/// <summary>
	/// Rotates left by 5 within 16 bits. The ushort casts keep the sign bit from spreading on the
	/// right shift.
	/// </summary>
	public static short encode(short value) { return (short)(((ushort)value << 5) | ((ushort)value >> 11)); }
	public static short decode(short value) { return (short)(((ushort)value >> 5) | ((ushort)value << 11)); }

	// float はビット列のまま int と同じ回し方で変換する
	public static float encode(float value) { return System.BitConverter.Int32BitsToSingle(encode(System.BitConverter.SingleToInt32Bits(value))); }
	public static float decode(float value) { return System.BitConverter.Int32BitsToSingle(decode(System.BitConverter.SingleToInt32Bits(value))); }
}

/// <summary>
/// メモリ上の値を改ざんツールから読み取りにくくするための変換。encode した値を decode すると元に戻る。
/// </summary>
public static class ConvertMemory
{
	// ビットを回転させるだけなので 0 は 0 のまま (new した構造体の 0 埋めの値は 0 と読める)
	static uint Rotl(uint v, int n, int bits) { uint mask = bits == 32 ? 0xffffffffu : (1u << bits) - 1; v &= mask; return ((v << n) | (v >> (bits - n))) & mask; }

	public static int encode(int value) { return (int)Rotl((uint)value, 7, 32); }
	public static int decode(int value) { return (int)Rotl((uint)value, 25, 32); }

	public static byte encode(byte value) { return (byte)Rotl(value, 3, 8); }
	public static byte decode(byte value) { return (byte)Rotl(value, 5, 8); }

	public static sbyte encode(sbyte value) { return unchecked((sbyte)encode(unchecked((byte)value))); }
	public static sbyte decode(sbyte value) { return unchecked((sbyte)decode(unchecked((byte)value))); }

	public static short encode(short value) { return unchecked((short)Rotl(unchecked((ushort)value), 5, 16)); }
	public static short decode(short value) { return unchecked((short)Rotl(unchecked((ushort)value), 11, 16)); }

	// float はビット列のまま int と同じ変換をする
	public static float encode(float value) { return System.BitConverter.Int32BitsToSingle(encode(System.BitConverter.SingleToInt32Bits(value))); }
	public static float decode(float value) { return System.BitConverter.Int32BitsToSingle(decode(System.BitConverter.SingleToInt32Bits(value))); }
}

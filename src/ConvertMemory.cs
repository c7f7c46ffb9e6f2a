/// <summary>
/// メモリ上の値を改ざんツールから読み取りにくくするための変換。encode した値を decode すると元に戻る。
/// </summary>
public static class ConvertMemory
{
	const int KEY_INT = 0x5A3C96E1;
	const byte KEY_BYTE = 0xA7;

	public static int encode(int value) { return value ^ KEY_INT; }
	public static int decode(int value) { return value ^ KEY_INT; }

	public static byte encode(byte value) { return (byte)(value ^ KEY_BYTE); }
	public static byte decode(byte value) { return (byte)(value ^ KEY_BYTE); }

	public static sbyte encode(sbyte value) { return (sbyte)(value ^ unchecked((sbyte)KEY_BYTE)); }
	public static sbyte decode(sbyte value) { return (sbyte)(value ^ unchecked((sbyte)KEY_BYTE)); }

	public static short encode(short value) { return (short)(value ^ unchecked((short)KEY_INT)); }
	public static short decode(short value) { return (short)(value ^ unchecked((short)KEY_INT)); }

	// float はビット列のまま int と同じ鍵で変換する
	public static float encode(float value) { return System.BitConverter.Int32BitsToSingle(System.BitConverter.SingleToInt32Bits(value) ^ KEY_INT); }
	public static float decode(float value) { return System.BitConverter.Int32BitsToSingle(System.BitConverter.SingleToInt32Bits(value) ^ KEY_INT); }
}

/*
 * Keeps a growable byte list with one cursor shared by reads and writes. Shorts and ints are
 * encoded big-endian, and strings as a two-byte length followed by UTF-8 bytes. The fixed-size
 * writers, skip and setIndex call isOutOfRange with growth on, which pads the list with zero bytes
 * so the cursor can run past the end. readByte, readShort and readInt call it with growth off and
 * return the caller's error value instead. set and clear put the cursor back at 0, but writes
 * leave it after the data, so setIndex(0) is needed before reading back what was just written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public class BinaryData
{
    private List<byte> dataArray;
	
    private int dataIndex;
	
    public BinaryData() 
    {
		dataArray = new List<byte>();
		dataIndex = 0;
	}
	
	public void delete()
	{
		clear();
		dataArray = null;
		dataIndex = 0;
	}
	
    public void set(byte[] array)
    {
		clear();
        if (array == null) {
            return;
        }
		
		dataArray.AddRange(array);
		dataIndex = 0;
    }
	
	public void clear()
	{
		if (dataArray != null) {
			dataArray.Clear();
		}
		dataIndex = 0;
	}
	
	/// <summary>
	/// A negative count, the default, jumps the cursor to the end; otherwise the list is
	/// zero-padded as needed and the cursor advances, so skipping past the end grows the data.
	/// </summary>
	public void skip(int skipIndex = -1)
	{
		if (skipIndex < 0) {
			dataIndex = dataArray.Count;
		} else {
			isOutOfRange(skipIndex, true);
			dataIndex += skipIndex;
		}
	}
	
	/// <summary>
	/// Past the end the list is padded up to the index: with 4 bytes, setIndex(7) moves the cursor
	/// to 4, appends 3 zeros, then sets it to 7.
	/// </summary>
	public void setIndex(int index)
	{
		if (dataArray.Count < index) {
			dataIndex = dataArray.Count;
			isOutOfRange(index - dataArray.Count);
		}
		dataIndex = index;
	}
	
	/// <returns>TRUE: out of range</returns>
	/// <param name="length">Length.</param>
	private bool isOutOfRange(int length, bool fAdd = true)
	{
		// True when fewer than length bytes remain from the cursor. With growth on, just enough
		// zeros are appended to make Count equal dataIndex + length: Count 3, cursor 2, length 4
		// gives 3 < 6, so 4 − (3 − 2) = 3 zeros are added, and the result still reports true.
		if (length <= 0) {
			return false;
		}
		
		if (dataArray == null) {
			return false;
		}
		
		bool flag = (dataArray.Count < dataIndex + length);
		if (flag && fAdd) {
			length -= (dataArray.Count - dataIndex);
			for (int cnt = 0; cnt < length; cnt++) {
				dataArray.Add(0);
			}
		}
		return flag;
	}
	
	public void writeByte(int b)
	{
		// Overwrites in place, unlike write, which inserts; only the low 8 bits of the value are
		// kept.
		isOutOfRange(1);
		
		dataArray[dataIndex] = (byte)(b & 0xFF);
		dataIndex += 1;
	}
	
	public void writeShort(int s)
	{
		isOutOfRange(2);
		
		// High byte first: 0x1234 stores 0x12 then 0x34, and bits above the low 16 are dropped.
		dataArray[dataIndex]   = (byte)((s >> 8) & 0xFF);
		dataArray[dataIndex+1] = (byte)(s & 0xFF);
		dataIndex += 2;
	}
	
	public void writeInt(int i)
	{
		isOutOfRange(4);
		
		dataArray[dataIndex]   = (byte)((i >> 24) & 0xFF);
		dataArray[dataIndex+1] = (byte)((i >> 16) & 0xFF);
		dataArray[dataIndex+2] = (byte)((i >> 8) & 0xFF);
		dataArray[dataIndex+3] = (byte)(i & 0xFF);
		dataIndex += 4;
	}
	
	public void write(byte[] array, int index = 0, int length = 0)
	{
		if (array == null) {
			return;
		}
		// A length of 0 means the whole array, and the index must be below length, so write(arr,
		// 2, 2) writes nothing.
		if (length == 0) {
			length = array.Length;
		}
		
		if (index < 0 || index >= length) {
			return;
		}
		
		// This inserts up to length bytes of the array from index at the position and shifts later
		// bytes, so it never overwrites; the position advances by the bytes inserted.
		byte[] part = array.Skip(index).Take(length).ToArray();
		dataArray.InsertRange(dataIndex, part);
		dataIndex += part.Length;
	}
	
	public void writeString(string text)
	{
		byte[] buffer = null;
		
		int length = 0;
		if (text != null) {
			buffer = Encoding.UTF8.GetBytes(text);
			if (buffer != null) {
				length = buffer.Length;
			}
		}
		Log.i("length00=" + length);
		// "ab" ends up as 0x00 0x02 0x61 0x62. The prefix goes through writeShort, which
		// overwrites, while the text goes through write, which inserts. Null or empty text writes
		// only a zero prefix.
		writeShort(length);

		if(length > 0)
		{
			write(buffer);
		}
	}
	
	public int readByte(int errorValue = 0)
	{
		if (isOutOfRange(1, false)) {
			return errorValue;
		}
		
		int b = dataArray[dataIndex];
		dataIndex += 1;
		return b;
	}
	
	public int readShort(int errorValue = 0)
	{
		if (isOutOfRange(2, false)) {
			return errorValue;
		}
		
		// Both bytes are masked, so the result is unsigned, in 0..65535.
		int s = ((dataArray[dataIndex] & 0xFF) << 8) | 
				(dataArray[dataIndex+1] & 0xFF);
		dataIndex += 2;
		return s;
	}
	
	public int readInt(int errorValue = 0)
	{
		if (isOutOfRange(4, false)) {
			return errorValue;
		}
		
		// The top byte lands in the sign bit, so 0xFF 0xFF 0xFF 0xFE reads back as -2.
		int i = ((dataArray[dataIndex] & 0xFF) << 24) | 
				((dataArray[dataIndex+1] & 0xFF) << 16) | 
				((dataArray[dataIndex+2] & 0xFF) << 8) | 
				(dataArray[dataIndex+3] & 0xFF);
		dataIndex += 4;
		return i;
	}
	
	public byte[] read(int length)
	{
		// Returns null for a non-positive length or when fewer than length bytes remain past the
		// cursor.
		if (length <= 0) {
			return null;
		}
		
		if (isOutOfRange(length)) {
			return null;
		}
		byte[] buffer = new byte[length];
		dataArray.CopyTo(dataIndex, buffer, 0, length);
		dataIndex += length;
		return buffer;
	}
	
	public string readString()
	{
		byte[] buffer = null;
		int length = readShort();
		// A zero prefix, or a missing one that readShort reports as its default 0, gives an empty
		// string.
		if (length <= 0) {
			return string.Empty;
		}
		Log.i("length01=" + length);

		buffer = read(length);

		return Encoding.UTF8.GetString(buffer);
	}
	
	public void trace(string title = "")
	{
		string strbuf = "[Binary Data " + title + "]\n";
		
		int ti = 0;
		int tnum = dataArray.Count;
		// Prints eight bytes per line in unpadded hex, so 5 appears as 0x5.
		while (ti < tnum) {
			for (int tj = 0; tj < 8; tj++) {
				if (ti >= tnum) {
					break;
				}
				strbuf += string.Format("0x{0:x}, ", dataArray[ti]);
				ti++;
			}
			strbuf += "\n";
		}
		Log.i(strbuf);
	}
}

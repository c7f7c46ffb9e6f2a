/*
 * Reads a RIFF/WAVE byte array by walking the chunks after the 12-byte header. It takes the format
 * fields from "fmt " and stops at the first "data" chunk to record where PCM starts and how many
 * frames it holds; "fmt " must come first for the frame size to be known.
 */
using System;

/// <summary>
/// WAV (RIFF) データのヘッダを読み、PCM データの位置と形式を得る。
/// </summary>
public class WavFileInfo
{
	public int Channels;
	public int Frequency;
	public int BitPerSample;
	/// <summary>data チャンクの PCM の開始位置</summary>
	public int TrueWavBufIdx;
	/// <summary>1 チャンネルあたりのサンプル数</summary>
	public int TrueSamples;

	/// <summary>ヘッダを読む。WAV でなければ false (各値は 0 のまま)。</summary>
	public bool Analyze(byte[] data)
	{
		if (data == null || data.Length < 12 || ReadTag(data, 0) != "RIFF" || ReadTag(data, 8) != "WAVE") return false;
		int pos = 12;
		while (pos + 8 <= data.Length)
		{
			string tag = ReadTag(data, pos);
			int size = BitConverter.ToInt32(data, pos + 4);
			int body = pos + 8;
			if (tag == "fmt ")
			{
				Channels = BitConverter.ToInt16(data, body + 2);
				Frequency = BitConverter.ToInt32(data, body + 4);
				BitPerSample = BitConverter.ToInt16(data, body + 14);
			}
			else if (tag == "data")
			{
				TrueWavBufIdx = body;
				// Example: 2 channels at 16 bits give 4 bytes per frame, so 8000 data bytes make
				// 2000 samples.
				int bytesPerFrame = Channels * (BitPerSample / 8);
				// Clamped to the bytes actually present when the file is shorter than its header
				// claims.
				int length = Math.Min(size, data.Length - body);
				TrueSamples = bytesPerFrame > 0 ? length / bytesPerFrame : 0;
				return bytesPerFrame > 0;
			}
			// Chunks are padded to even length, so a size of 17 advances 8 + 18 bytes.
			pos = body + size + (size & 1);
		}
		return false;
	}

	static string ReadTag(byte[] data, int pos)
	{
		return System.Text.Encoding.ASCII.GetString(data, pos, 4);
	}
}

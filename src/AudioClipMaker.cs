/*
 * Converts raw 8-bit or 16-bit PCM bytes into a Unity AudioClip. Samples are read interleaved, one
 * channel after another, and scaled to floats in the range -1 to 1. A null is returned, and no
 * clip is made, when the arguments are invalid or the data is too short.
 */
using UnityEngine;

/// <summary>
/// PCM データ (8 / 16 ビット) から AudioClip を作る。
/// </summary>
public class AudioClipMaker
{
	/// <param name="start">PCM の開始位置</param>
	/// <param name="samples">1 チャンネルあたりのサンプル数</param>
	public AudioClip Create(string name, byte[] data, int start, int bitPerSample, int samples, int channels, int frequency, bool is3D, bool stream)
	{
		if (data == null || samples <= 0 || channels <= 0 || (bitPerSample != 8 && bitPerSample != 16)) return null;
		int bytesPerSample = bitPerSample / 8;
		int count = samples * channels;
		// The needed length is count × bytes per sample. For example, 100 samples × 2 channels at
		// 16 bits needs start + 400 bytes.
		if (start + count * bytesPerSample > data.Length) return null;
		float[] pcm = new float[count];
		for (int i = 0; i < count; i++)
		{
			int pos = start + i * bytesPerSample;
			// 8 ビットは符号なし、16 ビットは符号付きリトルエンディアン
			pcm[i] = bitPerSample == 8 ? (data[pos] - 128) / 128f : (short)(data[pos] | (data[pos + 1] << 8)) / 32768f;
		}
		AudioClip clip = AudioClip.Create(name, samples, channels, frequency, is3D, stream);
		clip.SetData(pcm, 0);
		return clip;
	}
}

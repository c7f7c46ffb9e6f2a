/*
 * Holds either bytes already read from the cache or a WWW request in progress. The first IsFinish
 * check after the request completes stores the bytes and writes them to the cache path.
 * convertSprite builds a sprite from whichever bytes are present.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// ImageDownLoader.download の結果。IsFinish が true になるまで待ってから convertSprite で画像を得る。
/// </summary>
public class DownLoadImageData
{
	WWW www;
	readonly string cachePath;
	byte[] bytes;

	/// <summary>保存済みの画像をそのまま使う</summary>
	public DownLoadImageData(string cachePath, byte[] cached)
	{
		this.cachePath = cachePath;
		bytes = cached;
	}

	/// <summary>url から取得して cachePath に保存する</summary>
	public DownLoadImageData(string url, string cachePath)
	{
		this.cachePath = cachePath;
		www = new WWW(url);
	}

	/// <summary>取得が終わったか (失敗も終わりに含む)</summary>
	public bool IsFinish
	{
		get
		{
			// With no request pending, either because the cache was used or because the request
			// was finished or cleared, the data counts as final.
			if (www == null) return true;
			if (!www.isDone) return false;
			// Only a successful download is written to the cache, and missing folders are created
			// first. A failed download leaves bytes null.
			if (string.IsNullOrEmpty(www.error))
			{
				bytes = www.bytes;
				Directory.CreateDirectory(Path.GetDirectoryName(cachePath));
				File.WriteAllBytes(cachePath, bytes);
			}
			www.Dispose();
			www = null;
			return true;
		}
	}

	/// <summary>画像の Sprite (取得できなかった時は null)</summary>
	public Sprite convertSprite()
	{
		if (!IsFinish || bytes == null) return null;
		// The 2×2 size is only a starting size. LoadImage resizes the texture to fit the image.
		Texture2D texture = new Texture2D(2, 2);
		if (!texture.LoadImage(bytes)) return null;
		// The pivot is the bottom-left corner, at 100 pixels per unit.
		return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0f, 0f), 100f, 1, SpriteMeshType.FullRect);
	}

	public void clear()
	{
		bytes = null;
		if (www != null)
		{
			www.Dispose();
			www = null;
		}
	}
}

/*
 * Decides, from the cached file's write time and the given update time, whether an image is loaded
 * from the local cache or downloaded into it. Either way, the caller gets a DownLoadImageData to
 * poll.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// サーバーの画像 (バナーなど) を取得して persistentDataPath に保存する。
/// 保存済みの画像が更新日時より新しければ取得せずにそれを使う。
/// </summary>
public static class ImageDownLoader
{
	/// <param name="fileName">画像ファイル名</param>
	/// <param name="folder">サーバー上と保存先のフォルダ</param>
	public static DownLoadImageData download(string fileName, string folder)
	{
		// MinValue means that any cached copy is new enough, so this overload downloads only when
		// no file is present.
		return download(fileName, folder, DateTime.MinValue);
	}

	/// <param name="dateUpdate">サーバーの画像の更新日時。保存済みの画像がこれより古ければ取得し直す。</param>
	public static DownLoadImageData download(string fileName, string folder, DateTime dateUpdate)
	{
		string cachePath = Path.Combine(Path.Combine(Application.persistentDataPath, folder), fileName);
		// A cached file is kept when its write time is at or after dateUpdate. Otherwise it is
		// fetched again and overwritten.
		if (File.Exists(cachePath) && File.GetLastWriteTime(cachePath) >= dateUpdate)
		{
			return new DownLoadImageData(cachePath, File.ReadAllBytes(cachePath));
		}
		return new DownLoadImageData(InstManager.getBaseServer() + "/" + folder + "/" + fileName, cachePath);
	}
}

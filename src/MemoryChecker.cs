using System.IO;
using UnityEngine;

/// <summary>
/// 端末の空き容量の確認と、タイトルへの復帰。
/// </summary>
public static class MemoryChecker
{
	/// <summary>path のあるドライブに size バイトの空きがあるか</summary>
	public static bool isExistFreeSpace(string path, long size)
	{
		DriveInfo drive = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path)));
		return drive.AvailableFreeSpace >= size;
	}

	/// <summary>タイトル (最初のシーン) に戻る</summary>
	public static void returnTitle()
	{
		Application.LoadLevel(0);
	}
}

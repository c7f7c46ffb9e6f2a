/*
 * A coroutine waits until another component has filled in the list name and the next scene. It
 * then downloads a text list of files and saves each listed file under persistentDataPath, keeping
 * the same relative path. It moves to the next scene through FadeManager afterwards.
 */
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// "inst" シーンの管理。InstSystem から受け取った一覧ファイルをサーバーから取得し、
/// 一覧に載っているファイル (シナリオなど) を persistentDataPath に保存してから次のシーンへ進む。
/// </summary>
public class InstManager : MonoBehaviour
{
	/// <summary>読み込み中の表示に出すワールド名とステージ名</summary>
	public static string WorldName = string.Empty;
	public static string StageName = string.Empty;

	/// <summary>取得する一覧ファイルの名前 (InstSystem が設定する)</summary>
	public string listname;
	/// <summary>取得後に進むシーン (InstSystem が設定する)</summary>
	public string next;

	/// <summary>ダウンロードするファイルを置いているサーバー</summary>
	public static string getBaseServer()
	{
		return Sugoroku.Api.ApiBroker.getHost();
	}

	IEnumerator Start()
	{
		// InstSystem が一覧と次のシーンを渡すまで待つ
		while (string.IsNullOrEmpty(listname) || string.IsNullOrEmpty(next))
		{
			yield return null;
		}

		SetLabel("InstWorld", WorldName);
		SetLabel("InstStage", StageName);
		InstTile tile = GetComponent<InstTile>();
		if (tile != null) tile.Run();

		string list = null;
		// If the list itself fails to download, no files are fetched, but the move to the next
		// scene still happens.
		using (WWW www = new WWW(getBaseServer() + "/" + listname))
		{
			yield return www;
			if (string.IsNullOrEmpty(www.error)) list = www.text;
			else Debug.LogError("download error. [" + listname + "] " + www.error);
		}

		// 一覧は 1 行に 1 ファイル (persistentDataPath からの相対パス)
		if (list != null)
		{
			// Trim removes a trailing '\r' as well, so lists with CRLF line endings work. Blank
			// lines are skipped.
			foreach (string line in list.Split('\n'))
			{
				string file = line.Trim();
				if (file.Length == 0) continue;
				using (WWW www = new WWW(getBaseServer() + "/" + file))
				{
					yield return www;
					if (!string.IsNullOrEmpty(www.error))
					{
						Debug.LogError("download error. [" + file + "] " + www.error);
						// A failed file is logged and skipped. The remaining files are still
						// fetched.
						continue;
					}
					string path = Path.Combine(Application.persistentDataPath, file);
					// Subfolders in the relative path are created before the file is written.
					Directory.CreateDirectory(Path.GetDirectoryName(path));
					File.WriteAllBytes(path, www.bytes);
				}
			}
		}

		FadeManager.Instance.LoadLevel(next, ConstManager.FADE_INOUT_SPD);
	}

	static void SetLabel(string name, string text)
	{
		GameObject obj = GameObject.Find(name);
		if (obj == null) return;
		UILabel label = obj.GetComponent<UILabel>();
		if (label != null) label.text = text;
	}
}

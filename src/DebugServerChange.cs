/*
 * Keeps a component that destroys its own GameObject as soon as it wakes, while still offering a
 * static IsSceneTitle setter that stores the flag and toggles the collider of an existing
 * instance.
 */
using UnityEngine;

/// <summary>
/// 昔の残骸（前の人が作ったデバッグ用サーバー切り替えスクリプト）
/// 今回はサーバー切り替えいらないから消す
/// 参照しているところがあるかもしれないから、この空っぽクラスを置いておく
/// 目に見えなくていいんだよ
/// </summary>
public class DebugServerChange : MonoBehaviour
{
	private static bool fSceneTitle = false;

    private UILabel serverLabel;

    private static DebugServerChange instance = null;

	public static bool IsSceneTitle 
	{
		set
		{
			fSceneTitle = value;

			if(DebugServerChange.instance != null) {
				if(DebugServerChange.instance.gameObject.collider != null) {
					DebugServerChange.instance.gameObject.collider.enabled = fSceneTitle;
				}
			}
		}
	}

	void Awake()
	{
		GameObject.Destroy(this.gameObject);
	}
}

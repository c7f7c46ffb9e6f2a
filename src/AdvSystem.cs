/*
 * Carries a script name, next scene and jump label across a scene change. Load creates a holder
 * object, which on its first frame survives the fade into the adv scene. It then waits for the
 * fade to end, hands the three values to the AdvTestManager on AdvObject and destroys itself.
 */
using UnityEngine;
using System.Collections;

public class AdvSystem : MonoBehaviour {
	// シーン名
	const string SCENE = "adv";

    // シナリオファイル名
    public string scriptFileName = "text";
    public string nextscene = "adv";

    static string objectName = "AdvObject";

    // フレームを跨ぐ必要があった場合に使用
    protected bool isChangeFrame = false;

    public string jump = string.Empty;

	/// <summary>
	/// 初期化
	/// </summary>
	IEnumerator Start()
	{
		
		// シーン切り替えが必要な時
		if (isChangeFrame) {
			// オブジェクトを破棄させない
			DontDestroyOnLoad(this.gameObject);

			// フェードを使用してシーン切り替え
			FadeManager.Instance.LoadLevel(SCENE, ConstManager.FADE_INOUT_SPD);

			// 1フレームスタータに処理を移す
			yield return null;
		}
		// フラグをオフに
		isChangeFrame = false;

		// フェードから戻ってくるまで待つ
		while (true) {
			// フェードが終わった時に呼び出し
			if (FadeManager.Instance.isFading == false) {

                // Text名をデバックへ渡す
				GameObject.Find(objectName).GetComponent<AdvTestManager>().text = scriptFileName;
                GameObject.Find(objectName).GetComponent<AdvTestManager>().next = nextscene;
                GameObject.Find(objectName).GetComponent<AdvTestManager>().jump = jump;

                // 自身を破棄
				DestroyObject(this.gameObject);
			}

			// Polls once per frame until FadeManager reports the fade is over.
			yield return 0;
		}
	}

	/// <summary>
	/// 自身のパラメタを設定し、呼び出し先の動作を行わせる
	/// </summary>
	public static AdvSystem Load(string scrName, string scene, string jump = "")
	{
		// 次のシーン情報を持つオブジェクトの生成
		var objParam = new GameObject ("ParamObject", new System.Type[] { typeof(AdvSystem) } );
        AdvSystem param = objParam.GetComponent<AdvSystem> ();

        param.scriptFileName = scrName;
        param.nextscene = scene;
        param.jump = jump;

        // Start has not run yet when Load returns, so this flag is seen there and triggers the
        // scene switch.
        param.isChangeFrame = true;
		return param;
	}
}

using UnityEngine;

/// <summary>
/// ミッションルーレットをすごろくにしてしまったので、
/// 各升のコマのクラス
/// </summary>
public class MissionPiece : MonoBehaviour
{
	/// <summary>
	/// Never assigned in this class, so it stays false unless set elsewhere.
	/// </summary>
	private bool isClear;

	/// <summary>
	/// オブジェクトが確定した時点で呼ばれる
	/// </summary>
	void Awake ()
	{
	}

	/// <summary>
	/// 更新される前に初回呼ばれる
	/// </summary>
	void Start ()
	{
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update()
	{
	}

	/// <summary>
	/// 升をクリックした際に呼ばれるメソッド
	/// </summary>
	void OnClick()
	{
		// Every square passes the same fixed reward values; only the clear flag differs between
		// squares.
		MissionRewardWindow wnd = MissionRewardWindow.createInstance();
		wnd.SetRewardInfo(1, 1, 1, 1, this.isClear);
	}
}

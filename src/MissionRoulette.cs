/*
 * Drives the completion button on the mission board. Awake finds the normal and completion buttons
 * and hides the completion one, SetComplete swaps them and sets compMode, and Update then pulses
 * the completion button's light while compMode is on. Start calls SetComplete unconditionally, so
 * the completed state shows from the first frame.
 */
using UnityEngine;

/// <summary>
/// ミッションルーレットをすごろくにしてしまったので、
/// すごろくを管理するクラス
/// マップ情報、コマ情報の管理
/// </summary>
public class MissionRoulette : MonoBehaviour
{
	private const float BUTTON_LIGHT_TIME = 0.5f;		//完了ボタンの点滅速度
	private GameObject goCompButtonG, goCompButtonR;
	private UI2DSprite cCompLight;
	private float waitTime;
	private bool turnFlagLight;
	private bool compMode;

	#region MonoBehaviourメソッドオーバーライド
	/// <summary>
	/// オブジェクトが確定した時点で呼ばれる
	/// </summary>
	void Awake ()
	{
		//完成後のガイドボタンのオブジェクトを取得
		goCompButtonG = transform.Find("CompButtonG").gameObject;
		goCompButtonR = transform.Find("CompButtonR").gameObject;
		cCompLight = goCompButtonR.transform.Find("Light").GetComponent<UI2DSprite>();
		//完成後ガイドボタンは非アクティブにしておく
		goCompButtonR.SetActive(false);
	}

	/// <summary>
	/// 更新される前に初回呼ばれる
	/// </summary>
	void Start ()
	{
		//デバック用
		SetComplete();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	void Update ()
	{
		//コンプ時の完了ボタンの点滅処理
		if(compMode)
		{
			waitTime += Time.deltaTime;
			// Alpha rises from 0 toward 1 over BUTTON_LIGHT_TIME, or falls from 1 when
			// turnFlagLight is set; e.g. 0.25 s into a phase gives 0.5.
			float alpha = waitTime/BUTTON_LIGHT_TIME;
			if(!turnFlagLight)
			{
				cCompLight.alpha = alpha;
			}
			else
			{
				cCompLight.alpha = 1.0f - alpha;
			}
			// Time beyond the limit is dropped when the phase restarts, and the direction flips.
			if(BUTTON_LIGHT_TIME <= waitTime)
			{
				waitTime = 0.0f;
				turnFlagLight = !turnFlagLight;
			}
		}
	}
	#endregion

	#region 外部公開メソッド
	/// <summary>
	/// 指定したミッションをアクティブにする
	/// </summary>
	public void SetActiveMission(int id, bool active)
	{
	}
	
	/// <summary>
	/// ミッションをすべて完了状態にする
	/// </summary>
	public void SetComplete()
	{
		goCompButtonG.SetActive(false);
		goCompButtonR.SetActive(true);
		compMode = true;
	}
	#endregion

	/// <summary>
	/// コンプリートボタンをクリックした時点でコレ
	/// 報酬画面を表示する
	/// </summary>
	public void OnCompleteButtonClicked()
	{
		MissionRewardWindow wnd = MissionRewardWindow.createInstance();
		// Mission id 0 makes the window show the completion-bonus caption.
		wnd.SetRewardInfo(1, 1, 1, 0, true);
	}
}

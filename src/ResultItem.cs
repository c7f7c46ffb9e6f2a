/*
 * Sets pushFlg once the Yes button is clicked, and slides the window in or destroys it on request.
 * Callers poll GetPushFlg.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// リザルトのアイテム獲得ウィンドウ。WindowChild/Yes のボタンが押されると GetPushFlg が true になる。
/// SetScrolling で宝箱の開封後に画面外から滑り込み、WaitFinish で閉じる。
/// </summary>
public class ResultItem : MonoBehaviour
{
	// 滑り込む距離と時間
	const float SCROLL_DISTANCE = 400f;
	const float SCROLL_TIME = 0.3f;

	bool pushFlg;

	void Awake()
	{
		Transform yes = transform.Find("WindowChild/Yes");
		if (yes != null && yes.GetComponent<UIButton>() != null) {
			EventDelegate.Add(yes.GetComponent<UIButton>().onClick, OnYes);
		}
	}

	void OnYes()
	{
		pushFlg = true;
	}

	public bool GetPushFlg()
	{
		return pushFlg;
	}

	public void SetScrolling()
	{
		// The scene position is read first as the target, so the window starts 400 units lower and
		// tweens back to where it was placed, over 0.3 s.
		Vector3 to = transform.localPosition;
		transform.localPosition = to + new Vector3(0f, -SCROLL_DISTANCE, 0f);
		TweenPosition.Begin(gameObject, SCROLL_TIME, to);
	}

	public void WaitFinish()
	{
		Destroy(gameObject);
	}
}

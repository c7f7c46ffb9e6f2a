/*
 * Keeps the chest count for the grid and scrolls the grid up by whole rows so lower chests come
 * into view, either as a delayed tween or snapped to the end.
 */
using UnityEngine;

/*==========================================================================================

		宝箱の管理

============================================================================================*/
public class TreasureChestViewer : MonoBehaviour
{
	public int TreasureChestCount { get; set; }

	// メンバ
	private TweenPosition tweenPosition;

	//==============================================================================
	//  更新系メソッド.ちなみにラムダ式はTweenに対応していない
	//==============================================================================

	/** 開始時 */
	private void Start()
	{
	}

	/** フレーム更新 */
	private void Update()
	{
	}

	//==============================================================================
	//  プライベートメソッド
	//==============================================================================

	/** イベントをクリア */
	private void ClearEvent()
	{
		if(tweenPosition != null)
		{
			tweenPosition.onFinished.Clear();
		}
	}

	/** 位置を上に移動させる */
	public void Scroll(float delay)
	{
		ClearEvent();
		// 上に移動させて下の段を見えるようにする
		UIGrid uiGrid = this.gameObject.GetComponent<UIGrid>();
		// With TreasureChestCount 28 and maxPerLine 4, (28-20+4)/4 = 3, so the grid moves 315 up
		// over 3 s; integer division truncates toward zero, and maxPerLine 0 throws
		// DivideByZeroException.
		int lineNum = (TreasureChestCount - 20 + 4) / uiGrid.maxPerLine;
		// With count 10 and 4 per line, (10-16)/4 = -1, so nothing scrolls.
		if (lineNum < 0)
		{
			return;
		}
		float moveY = 105.0f*(float)lineNum;
		float secY  = (float)lineNum;
		tweenPosition = TweenPosition.Begin(this.gameObject, secY, new Vector3(
				this.transform.localPosition.x,
				this.transform.localPosition.y + moveY,
				this.transform.localPosition.z) );
		tweenPosition.delay = delay;
	}

	public void ScrollSkip()
	{
		// With no scroll started yet, builds the tween with no delay just to get its target; if
		// Scroll returns early, there is nothing to snap.
		if (tweenPosition == null)
		{
			Scroll( 0.0f );
		}
		ClearEvent();
		if(tweenPosition != null)
		{
        	tweenPosition.enabled = false;
			// Places the grid at the tween's end so a skip shows the final scroll at once.
			this.gameObject.transform.localPosition = tweenPosition.to;
        }
	}
}

/*
 * Builds a row of digit objects for a value, centres the row and reveals the glyphs one by one.
 * play destroys any previous row, creates one glyph per decimal digit plus an optional percent
 * sign, hides them and starts the first. Update then calls updatePlay, which starts the next glyph
 * once the current one has moved past its first timeline. clear destroys the glyphs and resets the
 * indices; it also runs on destroy.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// マップイベント演出：アイテム取得表示(数値)
/// </summary>
public class MapEvGetItemValue : MonoBehaviour
{
	private List<MapEvGetItemNum> nums = null;
	private int	playIndex = 0;
	private int playIndexMax = 0;
	private float playSpeed = 0.0f;
	private int viewValue = 0;
	private bool fPercentage;
	private int viewDepth = 0;
	private Color viewColor = Color.white;

	/********************************************************************/
	// 作成
	/********************************************************************/
	private void OnDestroy()
	{
		clear();
	}
	/********************************************************************/
	// 通常処理
	/********************************************************************/
	private void Update()
	{
		if (isPlaying()) {
			updatePlay();
		}
	}


	public void setValue(int value, bool fPer)
	{
		viewValue = value;
		fPercentage = fPer;
	}
	public void setColor(Color col)
	{
		viewColor = col;
	}

	/// <summary>
	/// 演出を開始
	/// </summary>
	public void play()
	{
		clear();

		// Negative values show nothing and leave isPlaying false.
		if (viewValue < 0) {
			return;
		}

		nums = new List<MapEvGetItemNum>();
		float x = 0.0f;
		float width = 64.0f;
		float offsetX = -20.0f;
		int v = viewValue;
		if (fPercentage) {
			MapEvGetItemNum num = MapEvGetItemNum.createInstance(MapEvGetItemNum.PERCENTAGE_CODE);
			if (num != null) {
				num.gameObject.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
				// Each glyph sits 44 units left of the previous one, so the percent sign, added
				// first, is rightmost.
				x -= (width+offsetX);
				num.setColor(viewColor);
				num.setDepth(viewDepth);
				nums.Add(num);

				// 親子表示関連付け
				MyUtils.setRelationShip(gameObject.transform, num.gameObject.transform);
			}
		}

		// A do-while, so 0 still gets one glyph. Digits are added from least significant, right to
		// left, which is also the reveal order.
		do {
			int n = v % 10;
			MapEvGetItemNum num = MapEvGetItemNum.createInstance(n);
			if (num != null) {
				num.gameObject.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
				x -= (width+offsetX);
				num.setColor(viewColor);
				num.setDepth(viewDepth);
				nums.Add(num);

				// 親子表示関連付け
				MyUtils.setRelationShip(gameObject.transform, num.gameObject.transform);
			}
			v /= 10;
		}
		while(v > 0);
		// 中心点計算
		x = (x+(width+offsetX))*0.5f;
		foreach(MapEvGetItemNum num in nums) {
			if (num == null) continue;

			Vector3 pos = num.transform.localPosition;
			pos.x -= x;
			num.transform.localPosition = pos;
			num.gameObject.SetActive(false);
		}
		playIndex = -1;
		playIndexMax = nums.Count;

		playSpeed = 1.5f;

		// とりあえず最初の数値は演出しておく
		updatePlay();
	}

	private bool updatePlay()
	{
		if (nums == null) {
			return false;
		}

		if (playIndexMax <= 0) {
			return false;
		}
		// Glyphs overlap: the next one starts as soon as the current one leaves timeline 0 or
		// stops.
		if (playIndex >= 0) {
			if (nums[playIndex].isPlaying()) {
				// 途中であれば一つ進める必要があるか見て見る
				if (nums[playIndex].getPlayIndex() == 0) {			// 最初の方を演出中だったら処理しない
					return true;
				}
			}
		}
		playIndex++;
		// After the last glyph starts, the next call pushes playIndex to playIndexMax, so
		// isPlaying turns false while that glyph may still be on its later timelines.
		if (isPlaying()) {
			nums[playIndex].gameObject.SetActive(true);
			nums[playIndex].play(playSpeed);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// 演出中か判定
	/// </summary>
	public bool isPlaying()
	{
		// 演出してないか演出が終了した
		if (playIndexMax <= 0) {
			return false;
		}
		if (playIndex < playIndexMax) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// クリア
	/// </summary>
	public void clear()
	{
		if (nums != null) {
			// Destroys the glyph objects themselves as well as the list entries.
			for (int i = playIndexMax-1; i >= 0; i--) {
				MapEvGetItemNum obj = nums[i];
				if (obj == null) continue;
				nums.RemoveAt(i);
				Destroy(obj.gameObject);
			}
			nums.Clear();
			nums = null;
		}
		playIndex = -1;
		playIndexMax = 0;
	}

	public void setDepth(int depth)
	{
		viewDepth = depth;
		if (nums != null) {
			foreach (MapEvGetItemNum num in nums) {
				if (num == null) continue;

				num.setDepth(viewDepth);
			}
		}
	}
}

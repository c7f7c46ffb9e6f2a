/*
 * Shows one digit or a percent sign on a label and plays the label's animation timelines one after
 * another. play resets the text, font, colour and depth and starts timeline 0. Update starts the
 * next timeline each time the current one stops, and sets playIndex to -1 after the last one,
 * which is what isPlaying reports. The first timeline uses whiteFont and the later ones use the
 * label's own font.
 */
using UnityEngine;

/// <summary>
/// マップイベント演出：アイテム取得表示(数値)
/// </summary>
public class MapEvGetItemNum : MonoBehaviour
{
	/// <summary>
	/// Passing this as the value shows PERCENTAGE_CHARA instead of a digit.
	/// </summary>
	public const int PERCENTAGE_CODE = -1;
	public const string PERCENTAGE_CHARA = "%";

	[SerializeField] protected UIFont whiteFont;

	private UIFont normalFont;
	private UILabel lblNum;
	private Color textColor = Color.white;
	/// <summary>
	/// playIndex is the running timeline, or -1 when idle or finished.
	/// </summary>
	private int playIndexMax = 0, playIndex = -1;
	private int textValue = 0;
	private int selfDepth = 0;
	private int textDepth = 0;

	public MyAnimeObject animeObject
	{
		get;
		private set;
	}

	/********************************************************************/
	// 作成
	/********************************************************************/
	// インスタンスの生成
	public static MapEvGetItemNum createInstance(int value)
	{
		MapEvGetItemNum ret = null;
		GameObject obj = MyUtils.loadResourcePrefab("MapEvGetItemNum", "Prefab/Map/EventEffect/NormalEvent");
		if (obj != null) {
			ret = obj.GetComponent<MapEvGetItemNum>();
			if (ret != null) {
				ret.textValue = value;
			}
		}
		return ret;
	}
	/********************************************************************/
	// 通常処理
	/********************************************************************/
	private void Update()
	{
		if (playIndex < 0) return;

		if (animeObject != null && animeObject.isPlaying() == false) {
			playIndex++;
			if (playIndex >= playIndexMax) {
				playIndex = -1;
				return;
			}
			if (lblNum != null) {
				lblNum.bitmapFont = normalFont;
			}
			animeObject.play(playIndex, 1);
		}
	}

	private void initialize(int value)
	{
		// The label's own depth and font are cached only once, so setDepth adds to the original
		// prefab depth instead of stacking.
		if (lblNum == null) {
			lblNum = gameObject.GetComponent<UILabel>();
			selfDepth = lblNum.depth;
			if (normalFont == null) {
				normalFont = lblNum.bitmapFont;
			}
		}
		if (lblNum != null) {
			lblNum.bitmapFont = whiteFont;
			if (value == PERCENTAGE_CODE) {
				lblNum.text = PERCENTAGE_CHARA;
			}
			else {
				lblNum.text = value.ToString();
			}
			lblNum.color = textColor;
			// For example, a prefab depth of 5 with setDepth(10) gives 15 however often either
			// method runs; values set before this point are only stored, and are applied here.
			lblNum.depth = selfDepth+textDepth;
		}
		if (animeObject == null) {
			animeObject = gameObject.GetComponent<MyAnimeObject>();
			if (animeObject != null) {
				playIndexMax = animeObject.getTimeLinesCount();
			}
		}
		playIndex = 0;
	}

	/// <summary>
	/// 演出を開始
	/// </summary>
	public void play(float speed=1.0f)
	{
		initialize(textValue);
		if (animeObject != null) {
			animeObject.setPlaySpeed(speed);
			animeObject.play(playIndex, 1);
		}
	}
	/// <summary>
	/// 再生位置を取得
	/// </summary>
	public int getPlayIndex()
	{
		return playIndex;
	}
	/// <summary>
	/// 再生中か判定
	/// </summary>
	public bool isPlaying()
	{
		return (playIndex >= 0);
	}

	/// <summary>
	/// 色の設定
	/// </summary>
	public void setColor(Color col)
	{
		textColor = col;
		if (lblNum != null) {
			lblNum.color = col;
		}
	}
	/// <summary>
	/// 奥行きの設定
	/// </summary>
	public void setDepth(int depth)
	{
		textDepth = depth;
		if (lblNum != null) {
			lblNum.depth = selfDepth+textDepth;
		}
	}
}

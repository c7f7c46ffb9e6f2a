/*
 * Shows a player's event rank and event points on two labels. Callers store new values with
 * pInfo.set, which raises a flag, and the next Update copies the values into the labels once and
 * then clears the flag.
 */
using UnityEngine;

// ランキングプット可能情報単位
public class EventRankingPlayerInfo : MonoBehaviour {
	// 現在の情報
	public PlayerRankInfo pInfo = new PlayerRankInfo();
	[SerializeField] private UILabel lblRankValue;
	[SerializeField] private UILabel lblEventPointValue;

	// 初期化
	void Awake () { pInfo.initialize(); }
	// 更新確認
	void Update () {
		if (pInfo.fUpdate) {
			if (lblRankValue != null) {
				// Rank 0 is the value initialize leaves, so it shows as "--" instead of a number.
				if (pInfo.nowRank == 0){
					lblRankValue.text = "--";
				} else {
					lblRankValue.text = pInfo.nowRank.ToString();
				}
			}
			if (lblEventPointValue != null) { lblEventPointValue.text = pInfo.nowEventPoint.ToString(); }
			pInfo.fUpdate = false;
		}
	}
	// ランキング値
	public struct PlayerRankInfo {
		// ランキング値
		public uint nowRank;
		public uint nowEventPoint;
		// 更新チェック
		public bool fUpdate;
		// 初期化
		public void initialize () {
			nowRank = 0;
			nowEventPoint = 0;
			fUpdate = false;
		}
		// 値の変更
		public void set (uint rank, uint point) {
			nowRank = rank;
			nowEventPoint = point;
			fUpdate = true;
		}
	}
}

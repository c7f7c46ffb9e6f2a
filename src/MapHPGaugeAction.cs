/*
 * Mirrors a player's HP on a gauge. The status object is polled every frame, and while no
 * animation runs a changed maximum is applied at once, while a changed current value is handed to
 * the base as an animated difference. Each value write also refreshes the HP text and the bar.
 */
using UnityEngine;

public class MapHPGaugeAction : MapUIGaugeAction {

	// プレイヤーのステータスデータ
	MapPlayerStatusData	playerStatusData = null;

	/// <summary>
	/// 表示LABEL
	/// </summary>
	[SerializeField]
	UILabel viewHPLabel	= null;

	/// <summary>
	/// 表示BAR
	/// </summary>
	[SerializeField]
	BtlBar viewBar = null;

	public void setPlayerStatusData(MapPlayerStatusData statusData) {
		playerStatusData = statusData;

		if(playerStatusData == null) {
			return ;
		}

		// ゲージ設定
		setGaugeMaxValue((float)playerStatusData.getMaxHp());
		setGaugeValue((float)playerStatusData.getHp());
	}

	public override void setGaugeValue(float value)
	{
		base.setGaugeValue(value);

		if (viewHPLabel != null)
		{
			// Values are truncated to int and grouped with the culture's separator, so 12345.6 of
			// 20000 shows as HP:12,345/20,000.
			viewHPLabel.text = "HP:" + ((int)nowValue).ToString("#,0") + "/" + ((int)maxValue).ToString("#,0");
		}

		if (viewBar != null)
			viewBar.Setting((int)nowValue, (int)maxValue);
	}

	public override void setGaugeMaxValue(float value)
	{
		base.setGaugeMaxValue(value);

		setGaugeValue(nowValue);
	}

	void Update() {
		if(playerStatusData == null) {
			return ;
		}

		// アニメーション中でなければ値を更新
		if(!isAnimation()) {
			// 最大値
			int maxHp = playerStatusData.getMaxHp();

			// 現在値
			int nowHp = playerStatusData.getHp();

			if(maxHp != maxValue) {
				setGaugeMaxValue(maxHp);
			}
			if(nowHp != nowValue) {
				addValue((float)(nowHp - nowValue));
			}
		}

		// 反映
		base.Update();
	}
}

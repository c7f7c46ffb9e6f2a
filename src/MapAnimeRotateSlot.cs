/// <summary>
/// Splits one rotation into three legs chosen by loopCount: forward by the first addAngle over 4/7
/// of the first totalPlayTime, back by 1.5 times it over 2/7, then home over 1/7. A first time of
/// 700 gives legs of 400, 200 and 100.
/// </summary>
public class MapAnimeRotateSlot : MapAnimeRotate
{
	private uint baseTime;
	private UnityEngine.Vector3 baseAngle;
	private UnityEngine.Vector3 baseAddAngle;

	public override void onStartPlaying(bool fFirst)
	{
		// 開始時のみ.
		if (fFirst == true)
		{
			this.baseAngle = this.gObjTrans.localEulerAngles;
			// 戻す回数.
			this.loopCount = 3;
			// 初期処理時間.
			this.baseTime = this.totalPlayTime / 7;
			// 初期移動場所.
			this.baseAddAngle = this.addAngle;
		}

		switch (this.loopCount) {
			case 3:
				// 最初.
				this.startAngle = this.baseAngle;
				this.addAngle = this.baseAddAngle;
				this.totalPlayTime = (this.baseTime << 2);
				break;

			case 2:
				// 1回戻す.
				this.startAngle += this.addAngle;
				this.addAngle = -(this.baseAddAngle * 1.5f);
				this.totalPlayTime = (this.baseTime << 1);
				break;

			case 1:
				// 2回戻す.
				this.startAngle += this.addAngle;
				// Start here is the base angle plus addAngle minus 1.5 addAngle, so this leg adds
				// back half of addAngle.
				this.addAngle = this.baseAngle - this.startAngle;
				this.totalPlayTime = this.baseTime;
				break;
		}

		// 開始角度を合わしておく.
		this.gObjTrans.localEulerAngles = this.startAngle;
	}
}

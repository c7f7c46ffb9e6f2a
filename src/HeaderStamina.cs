/*
 * Draws the stamina bar. While stamina is below max, it counts down to the next recovery each
 * frame and adds recovered stamina to the bar and to the cached user status.
 */
using UnityEngine;

public class HeaderStamina : ResultCharaOne{
	/// <summary>
	/// スタミナのテキスト
	/// </summary>
	private UILabel Num;

	/// <summary>
	/// (スタミナ回復)の親オブジェクト
	/// </summary>
	private GameObject goStaminaRecoverTime;
	/// <summary>
	/// (スタミナ回復)の残り時間のテキスト
	/// </summary>
	private UILabel StaminaRecoverTime;

    private int NowStaminaVal = 0;

	public override void BarLengthSet()
	{
		if( Sprt == null ){return;}

		if( Now == 0 && Max == 0  ){
			return;
		}

		// Dividing by the larger value caps the fill at 1, so stamina above Max still shows a full
		// bar.
		int divisor = Now>Max?Now : Max;
		Sprt.fillAmount = (float)Now / (float)divisor;

		Num.text = Now.ToString()+"/"+Max.ToString();
		if (goStaminaRecoverTime != null) {
			// The recovery timer shows only while Now is below Max.
			goStaminaRecoverTime.SetActive (Now < Max);
		}
	}

	protected override void Start(){
		Barobj = (this.gameObject.transform.FindChild("Center").gameObject);
        Sprt = Barobj.GetComponent<UISprite>();

		Num = this.gameObject.transform.FindChild("Val").GetComponent<UILabel>();
		// The RecoverText child is optional; without it the timer fields stay null and are
		// skipped.
		Transform transf = this.gameObject.transform.FindChild ("RecoverText");
		if (transf != null) {
			goStaminaRecoverTime = transf.gameObject;
			StaminaRecoverTime = goStaminaRecoverTime.transform.FindChild ("RecoverTime").gameObject.GetComponent<UILabel> ();
			goStaminaRecoverTime.SetActive (false);
		}
	}

	protected override void Update(){
		if (Now < Max) {
			int addStamina;
			// DateManager returns the time until the next recovery and, through addStamina, how
			// many points have recovered.
			System.TimeSpan recoverInterval = DateManager.Instance.updateTimeForStaminaRecover (out addStamina);
			
			if (StaminaRecoverTime != null) {
				// Uses the TimeSpan Minutes and Seconds parts, so 4 min 7 s shows as 04:07.
				StaminaRecoverTime.text = string.Format ("{0:D2}:{1:D2}", recoverInterval.Minutes, recoverInterval.Seconds) ;
			}
			
			if (addStamina > 0) {
                //回復後の値に更新
                SetParameter(Now + addStamina, Max);
                BarLengthSet();
                UserApiBroker apiBroker = ObjectAccess.getUserBroker();
                if (apiBroker != null && apiBroker.userStatusTableEntity != null)
                {
                    //次のゲームの開始時に使用される
                    apiBroker.userStatusTableEntity.Stamina = Now;
                }
			}
            // GetNowStamina returns this cached value, which is capped at Max.
            NowStaminaVal = Now + addStamina;
            if (NowStaminaVal >= Max) NowStaminaVal = Max;
		} else {
            NowStaminaVal = Max;
        }
	}

    public int GetNowStamina()
    {
        return NowStaminaVal;
    }
}

/*
 * Animates a front and a back wing pivot with iTween. OpenWing swings both wings to their wide
 * angles over time1, the back wing 0.05 s later. Each wing's completion callback then eases it to
 * a resting open angle over time2, and the back wing's chain ends in OnCompleteOpen, which marks
 * the wings open. CloseWing returns both wings to the closed pose. fPlay makes OpenWing and
 * CloseWing return early while a tween runs, and Init snaps both wings to the pose matching fOpne
 * and clears fPlay.
 */
using UnityEngine;

/// <summary>
/// ガチャの羽演出
/// </summary>
public class GacWing : MonoBehaviour {

	private GameObject wingFront;												// 前羽
	private GameObject wingBack;												// 後羽
	private bool fOpne;															// 開いているか
	private bool fPlay;															// 羽が動いて良いかどうか

	private float openTime;														// 開くのにかかる時間

	/// <summary>
	/// Opening overshoots to the MAX angle and settles back to MIN; for example, the front wing
	/// goes from 0 to -96 to -80 degrees about z.
	/// </summary>
	private float ANGLE_OPEN_FRONT_MAX = -96;									// 羽を開けた時の前の羽の最大角度
	private float ANGLE_OPEN_FRONT_MIN = -80;									// 羽を開けた時の前の羽の最小角度

	private float ANGLE_OPEN_BACK_MAX = -90;									// 羽を開けた時の後ろの羽の最大角度
	private float ANGLE_OPEN_BACK_MIN = -78;									// 羽を開けた時の後ろの羽の最小角度

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake () {
		// gameObjectを取得
		wingFront = this.gameObject.transform.FindChild("front_pivot").gameObject;
		wingBack = this.gameObject.transform.FindChild("back_pivot").gameObject;
		fOpne = false;
		fPlay = false;

		// fOpne is false here, so Init places the front wing at 0 degrees and the back wing at
		// -0.5 degrees.
		Init();
	}

	/// <summary>
	/// 破棄
	/// </summary>
	private void OnDestroy(){
		if (wingBack != null) {
			iTween.Stop(wingBack);
			wingBack = null;
		}
		if (wingFront != null) {
			iTween.Stop(wingFront);
			wingFront = null;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	private void Init(){
		if(wingFront == null){
			return;
		}

		if(wingBack == null){
			return;
		}

		// 前の羽
		if(fOpne){
			wingFront.transform.localRotation = Quaternion.AngleAxis(ANGLE_OPEN_FRONT_MIN, Vector3.forward);
		}else{
			wingFront.transform.localRotation = Quaternion.identity;
		}

		// 後ろの羽
		if(fOpne){
			wingBack.transform.localRotation = Quaternion.AngleAxis(ANGLE_OPEN_BACK_MIN, Vector3.forward);
		}else{
			wingBack.transform.localRotation = Quaternion.AngleAxis(-0.5f, Vector3.forward);
		}

		fPlay = false;
	}

	/// <summary>
	/// 羽を開く
	/// </summary>
	/// <param name="time1">Time1.</param>
	/// <param name="time2">Time2.</param>
	public void OpenWing(float time1, float time2){
		if(fOpne){
			return;
		}

		if(fPlay){
			return;
		}

		if(wingFront == null){
			return;
		}

		if(wingBack == null){
			return;
		}

		Init();

		// Z軸を変更
		iTween.RotateTo(
			wingFront,
			iTween.Hash(
			"z", 
			ANGLE_OPEN_FRONT_MAX,
			"time", 
			time1, 
			"islocal", 
			true,
			"easetype",
			iTween.EaseType.easeOutCirc,
			"oncomplete",
			"OnCompleteMaxFrontOpen",
			"oncompletetarget",
			gameObject
			));

		iTween.RotateTo(
			wingBack,
			iTween.Hash(
			"z", 
			ANGLE_OPEN_BACK_MAX,
			"time", 
			time1, 
			"islocal",
			true,
			"easetype",
			iTween.EaseType.easeOutCirc,
			"delay",
			0.05f,
			"oncomplete",
			"OnCompleteMaxBackOpen",
			"oncompletetarget",
			gameObject
			));

		// openTime carries time2 to the completion callbacks, which iTween invokes by name on this
		// object.
		openTime = time2;
		fPlay = true;
	}

	/// <summary>
	/// 開ききった時
	/// </summary>
	private void OnCompleteMaxFrontOpen(){
		iTween.RotateTo(
			wingFront,
			iTween.Hash(
			"z", 
			ANGLE_OPEN_FRONT_MIN,
			"time", 
			openTime, 
			"islocal", 
			true
			));
	}

	/// <summary>
	/// 開ききった時
	/// </summary>
	private void OnCompleteMaxBackOpen(){
		iTween.RotateTo(
			wingBack,
			iTween.Hash(
			"z", 
			ANGLE_OPEN_BACK_MIN,
			"time", 
			openTime, 
			"islocal",
			true,
			"oncomplete",
			"OnCompleteOpen",
			"oncompletetarget",
			gameObject
			));
	}

	/// <summary>
	/// 開ききった時
	/// </summary>
	private void OnCompleteOpen(){
		// Stops whatever is still running on either wing, then Init snaps both to their resting
		// open angles and clears fPlay so CloseWing can run.
		iTween.Stop(wingFront);
		iTween.Stop(wingBack);
		fOpne = true;

		Init();
	}

	/// <summary>
	/// 羽を閉じる
	/// </summary>
	/// <param name="time">Time.</param>
	public void CloseWing(float time){
		// 閉じている場合は何もしない
		if(fOpne == false){
			return;
		}

		if(fPlay){
			return;
		}

		if(wingFront == null){
			return;
		}

		if(wingBack == null){
			return;
		}

		Init();

		// 閉じる
		iTween.RotateTo(
			wingFront,
			iTween.Hash(
			"z", 
			0.0f,
			"time", 
			time, 
			"islocal", 
			true));

		// Only the back tween, which starts 0.05 s later, reports completion, so OnCompleteClose
		// waits for the later of the two wings.
		iTween.RotateTo(
			wingBack,
			iTween.Hash(
			"z", 
			-0.5f,
			"time", 
			time, 
			"islocal",
			true,
			"delay",
			0.05f,
			"oncomplete",
			"OnCompleteClose",
			"oncompletetarget",
			gameObject
			));

		fPlay = true;
	}

	/// <summary>
	/// 閉じ切った時
	/// </summary>
	private void OnCompleteClose(){
		// Stop and Init snap both wings to the closed pose and clear fPlay, which lets OpenWing
		// run again.
		iTween.Stop(wingFront);
		iTween.Stop(wingBack);
		fOpne = false;

		Init();
	}
}

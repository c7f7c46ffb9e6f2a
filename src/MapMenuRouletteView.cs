/*
 * Animates a roulette menu button. slideIn and slideOut start a scale animation and set funcPop to
 * execPopup, which Update calls each frame until the animation stops; it then frees the animation
 * and calls OnMovedEnd. While no popup step is pending, Update idles the roulette child for
 * ROT_WAIT seconds, then spins it one full turn enlarged over ROT_TIME, and repeats.
 */
using System;
using UnityEngine;

[Serializable]
public class MapMenuRouletteView : MapMenuButton {
	const float ROT_WAIT = 1.0f;	// ルーレットが回る時間
	const float ROT_TIME = 1.0f;	// ルーレット位置が動く時間
	const float ROT_COUNT = 1;	// ルーレット位置が動く回数

	Vector3 bigScale = new Vector3(1.2f, 1.2f, 1.2f);

	MapAnimeScale scaleAnime = null;

	[SerializeField]
	Transform cRouTrans = null;
	float rotTime;

    MapMenuRouletteView.FunctionPopup funcPop = null;

	void Start() {
		// ビュー初期化
		UIWidget uiWidget = gameObject.transform.GetComponentInChildren<UIWidget>();
		if(uiWidget != null) {
			gObjTrans.localScale = new Vector3(0.0f,0.0f,0.0f);
			
			nowStatus = MapMenuObject.Status.UnActive;
			setVisible(false);
		}
        funcPop = null;
	}

	protected override void OnDestroy() {
		MapAnimeManager.deleteMapAnimeObject(scaleAnime);
		scaleAnime = null;

		base.OnDestroy();
	}

	private void Update() {
        if (funcPop != null)
        {
            // Each call returns the next step to run. Returning itself keeps the step alive, and
            // returning null ends it.
            funcPop = funcPop();
        }
		if(funcPop == null && cRouTrans != null) {
			rotTime += Time.deltaTime;

			if(rotTime >= ROT_WAIT) {
				Vector3 v = cRouTrans.localEulerAngles;
				// With both constants at 1 second, rotTime 1.5 gives t 0.5 and z -180. At rotTime
				// 2 the angle and scale reset and the cycle restarts.
				float t = rotTime - ROT_WAIT;
				if(t >= ROT_TIME) {
					v.z = 0;
					cRouTrans.localScale = new Vector3(1,1,1);
					rotTime = 0;
				} else {
					v.z = -(360.0f * t / ROT_TIME);
					cRouTrans.localScale = bigScale;
				}
				cRouTrans.localEulerAngles = v;
			}
		}
	}

	MapMenuRouletteView.FunctionPopup execPopup() {
		if(scaleAnime == null) {
			return null;
		}

		if(scaleAnime.isPlay()) {
			return execPopup;
		}

		// アニメーション終了時
		MapAnimeManager.deleteMapAnimeObject(scaleAnime);
		scaleAnime = null;
		OnMovedEnd();

		return null;
	}

	//移動の開始
	public override void slideIn()
	{
		if(nowStatus != Status.UnActive) {
			return;
		}

		// メニューを表示する
		setVisible(true);

		// ルーレット回転を止める
		if(cRouTrans != null) {
			cRouTrans.localEulerAngles = new Vector3(0,0,0);
			rotTime = 0;
		}

		// A scale animation already held is not replaced, so only the visibility and status
		// change.
		if(scaleAnime == null) {
			// サイズ変更
			scaleAnime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(gameObject);
            scaleAnime.setAnimeInfo(new Vector3(1, 1, 1), 200);	// コンティニューモードは、遷移するようになるまで時間があるので早めにしとく
			scaleAnime.play(1, 0);
		}

		//ステータスを移動
		changeStatus(Status.Action, Status.Active);

		funcPop = execPopup;
	}

	//移動終了
	public override void slideOut()
	{
		if(nowStatus != Status.Active) {
			return;
		}

		setVisible(true);

		// ルーレットを表示状態にする
		if(cRouTrans != null) {
			cRouTrans.localScale = new Vector3(1,1,1);
		}

		if(scaleAnime == null) {
			// サイズ変更
			scaleAnime = MapAnimeManager.createMapAnimeObject<MapAnimeScale>(gameObject);
            scaleAnime.setAnimeInfo(new Vector3(-1, -1, -1), 200);

			scaleAnime.play(1, 0);
		}

		//ステータスを移動から停止へ
		changeStatus(Status.Action, Status.UnActive);

		funcPop = execPopup;
	}

	delegate MapMenuRouletteView.FunctionPopup FunctionPopup();
}

/*
 * Routes single-touch input to child RouletteTouchEvent components. Awake finds the RouletteAction
 * and RouletteDraw among the children; Start sizes the draw, hands the action to every touch
 * target and applies the sorting layer. Input is read only between startTouch, which takes
 * UICamera.mainCamera, and endTouch, which clears it. Each Update reads the first touch into
 * tpInfo, raycasts from the camera, matches the hit collider against the targets' colliders and
 * sends press, hover, move and release messages, tracking the touched target in tEvent and the
 * hovered one in hEvent; clearTouch resets both and cancels every target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ルーレットのタップ処理管理用クラス
/// </summary>
public class RouletteTouchEventManager : MonoBehaviour
{
	// member -----------------------------
	protected Transform gObjTrans = null;

	protected RouletteAction action = null;
	protected RouletteDraw draw = null;
	protected UIWidget widget = null;
	protected float size = 0.0f;

	/// <summary>
	/// Filled in Start from this object and its children; the first target whose collider matches a
	/// hit wins.
	/// </summary>
	protected List<RouletteTouchEvent> evTargets = null;

	protected Camera tCamera = null;
	/// <summary>
	/// Reused every frame; its camera is set by startTouch and cleared by endTouch.
	/// </summary>
	protected TouchPointInfo tpInfo = null;
	protected RouletteTouchEvent tEvent = null;
	/// <summary>
	/// tEvent is the target last pressed or moved on.
	/// </summary>
	protected RouletteTouchEvent hEvent = null;			// ホバー管理用

	[SerializeField] protected string sortingLayerName = "Default";
	/// <summary>
	/// Starts empty so that the first changeSortingLayer call applies any non-empty layer.
	/// </summary>
	protected string nowSortingLayerName = "";



	// 処理 -------------------------------
	/// <summary>
	/// 初期化処理
	/// </summary>
	public virtual void Awake()
	{
		gObjTrans = this.gameObject.transform;

		// GetComponentInChildren also checks this object itself and returns the first match.
		action = gObjTrans.GetComponentInChildren<RouletteAction>();
		draw = gObjTrans.GetComponentInChildren<RouletteDraw>();

		widget = this.gameObject.GetComponent<UIWidget>();

		evTargets = new List<RouletteTouchEvent>();
		tCamera = null;
		// Created in Awake so startTouch can assign its camera before Start runs.
		tpInfo = new TouchPointInfo();
		tEvent = null;
		hEvent = null;

		if(action != null)
		{
			// ActheonControllerに登録しておく
			action.initWaitingAction(gObjTrans);
		}

		nowSortingLayerName = string.Empty;
	}


	/// <summary>
	/// 開始処理
	/// </summary>
	public virtual void Start () 
	{
		// drawにAction渡す
		if(draw != null)
		{
			// 描画サイズセット
			draw.setRadius((getViewRouletteSize() * 0.5f) * 100.0f);

			// The radius is half the view size times 100, e.g. a view size of 2 gives 100.
			if(action != null)
			{
				action.setRouletteDraw(draw);
			}
		}

		// タップ処理設定しておく
		evTargets.AddRange(this.gameObject.GetComponentsInChildren<RouletteTouchEvent>());
		foreach(RouletteTouchEvent ev in evTargets)
		{
			// DontRequireReceiver skips targets with no setAction method instead of logging an
			// error.
			ev.SendMessage("setAction", action, SendMessageOptions.DontRequireReceiver);
		}

		// SortingLayerを設定しておく
		changeSortingLayer(null);
	}


	/// <summary>
	/// 破棄前処理
	/// </summary>
	public virtual void OnDestroy()
	{
		// The list is dropped before clearTouch, so clearTouch has no targets left to cancel.
		if(evTargets != null)
		{
			evTargets.Clear();
			evTargets = null;
		}
		clearTouch();
		tpInfo = null;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public virtual void Update()
	{
		// Without startTouch the manager does nothing at all.
		if(tCamera == null)	return;		// カメラが設定されていなかったら無効化
		if(evTargets.Count <= 0)	return;	// ホバー機能がないし、やる価値ない


		// Targets switched off since the last frame are cancelled first so their swipe state is
		// reset.
		if(tEvent != null && tEvent.isActive() == false)
		{
			tEvent.SendMessage("OnEvCancel", SendMessageOptions.DontRequireReceiver);
			tEvent = null;
		}
		if(hEvent != null && hEvent.isActive() == false)
		{
			hEvent.SendMessage("OnEvCancel", SendMessageOptions.DontRequireReceiver);
			hEvent = null;
		}


		// タップ入力取得
		if(Input.touchCount <= 0)
		{
			// No touch and a failed update are both handled the same way, as no input.
			tpInfo.cleanUp();
		}
		else if(tpInfo.update(Input.GetTouch(0)) == false)
		{
			tpInfo.cleanUp();
		}

		TouchPointInfo.InputStatus stat = tpInfo.status;
		if(stat == TouchPointInfo.InputStatus.NONE)
		{
			// Every frame without input cancels all targets, which ends any swipe.
			clearTouch();
			return;
		}
		
		// 入力位置からタップ判定用Ray取得


		// タップ判定開始
		Ray ray = tCamera.ScreenPointToRay((Vector3)tpInfo.inputPoint);

		// 当たり判定
		RaycastHit hit = new RaycastHit();
		// Only the nearest collider is returned, so a non-target collider in front hides a target
		// behind it.
		bool fHit = Physics.Raycast(ray, out hit, float.PositiveInfinity);

		RouletteTouchEvent rEvent = null;
		if(fHit == true)
		{
			// fHit is reused: it stays true only if the hit collider belongs to one of the
			// targets.
			fHit = false;
			foreach(RouletteTouchEvent ev in evTargets)
			{
				if(hit.collider.Equals(ev.getCollider()) == true)
				{
					rEvent = ev;
					fHit = true;
					break;
				}
			}
		}
		// An inactive target counts as a miss.
		if(rEvent != null && rEvent.isActive() == false)
		{
			rEvent = null;
			fHit = false;
		}

		// Off every target only hover is ended; tEvent is kept and no release is sent, so
		// RouletteSwipe starts its spin from OnEvHover(false) instead.
		if(fHit == false)
		{
			if(hEvent != null)
			{
				// hoverさせない
				hEvent.SendMessage("OnEvHover", false, SendMessageOptions.DontRequireReceiver);
				hEvent = null;
			}

			return;
		}


		// 当たっていたらイベント発行
		if(stat == TouchPointInfo.InputStatus.PUSH)
		{
			// 押された時
			rEvent.SendMessage("OnEvPress", tpInfo, SendMessageOptions.DontRequireReceiver);
			// The press goes to the target under the finger, which becomes tEvent.
			tEvent = rEvent;
		}

		if(hEvent != null)
		{
			// When hover moves to another target, the old one is told first.
			if(rEvent.Equals(hEvent) == false)
			{
				hEvent.SendMessage("OnEvHover", false, SendMessageOptions.DontRequireReceiver);
			}
		}
		rEvent.SendMessage("OnEvHover", true, SendMessageOptions.DontRequireReceiver);
		hEvent = rEvent;

		if(stat == TouchPointInfo.InputStatus.MOVE)
		{
			// 動いていた時
			rEvent.SendMessage("OnEvMove", tpInfo, SendMessageOptions.DontRequireReceiver);
			// Moves go to whichever target is under the finger now, not only the one pressed.
			tEvent = rEvent;
		}

		if(stat == TouchPointInfo.InputStatus.RELEASE ||
		   stat == TouchPointInfo.InputStatus.CANCEL)
		{
			// 離した時
			rEvent.SendMessage("OnEvRelease", tpInfo, SendMessageOptions.DontRequireReceiver);
			// Release and cancel both deliver OnEvRelease and then reset all targets.
			clearTouch();
		}
	}



	/// <summary>
	/// 入力開始
	/// </summary>
	public virtual void startTouch()
	{
		// Clears any touch state left over from before input was enabled.
		tCamera = UICamera.mainCamera;
		if(tpInfo != null)
		{
			tpInfo.camera = tCamera;
		}
		clearTouch();
	}
	
	/// <summary>
	/// 入力完了
	/// </summary>
	public virtual void endTouch()
	{
		tCamera = null;
		if(tpInfo != null)
		{
			tpInfo.camera = null;
		}
		clearTouch();
	}


	/// <summary>
	/// 全部のタッチ処理をキャンセルする
	/// </summary>
	protected void clearTouch()
	{
		if(tpInfo != null) tpInfo.cleanUp();

		tEvent = null;
		hEvent = null;

		if(evTargets != null)
		{
			foreach(RouletteTouchEvent ev in evTargets)
			{
				// Called directly rather than through SendMessage.
				ev.OnEvCancel();
			}
		}
	}



	/// <summary>
	/// ルーレットの描画サイズ取得
	/// </summary>
	/// <returns>The view roulette size.</returns>
	public virtual float getViewRouletteSize()
	{
		if(gObjTrans == null || widget == null)	return 0;

		float scale = gObjTrans.localScale.x;
		// E.g. widget width 200 at scale 0.01 gives 2.
		return widget.width * scale;
	}

	/// <summary>
	/// ルーレットの描画サイズ変更
	/// </summary>
	/// <param name="size">Size.</param>
	public virtual void setRouletteSize(float size)
	{
		if(widget == null) return;

		// Inverse of getViewRouletteSize: size 2 with width 200 gives scale 0.01.
		float scale = size / widget.width;
		gObjTrans.localScale = new Vector3(scale, scale, scale);
	}

	/// <summary>
	/// メッシュ表示とタッチの無効化
	/// </summary>
	/// <param name="fEnable">If set to <c>true</c> f enable.</param>
	public void setEnableCollider(bool fEnable, bool fCollider = true)
	{
		// With no action neither the action nor the colliders change.
		if(action != null)
		{
			action.setEnable(fEnable);
			if(fCollider == true && evTargets != null)
			{
				foreach(RouletteTouchEvent ev in evTargets)
				{
					// Each target's setActive stores the flag and enables or disables its collider
					// to match.
					ev.SendMessage("setActive", fEnable, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	/// <summary>
	/// RouletteTouchEvent用Mesh用SortingLayerを変えます
	/// </summary>
	public virtual string changeSortingLayer(string name = null)
	{
		if(name == null)	name = sortingLayerName;		// デフォルト設定はここに入る
		// Returning null tells overrides that nothing changed.
		if(name.Equals(nowSortingLayerName) == true)	return null;

		nowSortingLayerName = name;
		if(draw != null)	draw.setSortingLayer(name);
		if(action != null)	action.setSortingLayer(name);

		foreach(RouletteTouchEvent ev in evTargets)
		{
			ev.SendMessage("setSortingLayer", name, SendMessageOptions.DontRequireReceiver);
		}

		return name;
	}



	/// <summary>
	/// ルーレットの回転向き設定
	/// </summary>
	/// <param name="rotX">Rot x.</param>
	/// <param name="rotY">Rot y.</param>
	/// <param name="rotZ">Rot z.</param>
	public virtual void setRotateAngle(float rotX, float rotY, float rotZ)
	{
		// Sets all three angles of the root, replacing any earlier rotation.
		gObjTrans.localEulerAngles = new Vector3(rotX, rotY, rotZ);
	}

	/// <summary>
	/// 自動回転時跳ね演出のON/OFF設定
	/// </summary>
	/// <param name="flag">If set to <c>true</c> flag.</param>
	/// <param name="delayTime">Delay time.</param>
	public virtual void setEnableWaitingAction(bool flag, float delayTime = 0.0f)
	{
		if(action == null)	return;

		// delayTime defaults to 0.
		action.setEnableWaitingAction(flag, delayTime);
	}
}

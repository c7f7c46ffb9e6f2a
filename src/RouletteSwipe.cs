using System;
using UnityEngine;

// −−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−
/// <summary>
/// ルーレットのタップ処理管理用クラス
/// </summary>
// −−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−
[System.Serializable]
public class RouletteSwipe : RouletteTouchEvent
{
	// member -----------------------------
	protected Transform gObjTrans = null;

	/// <summary>
	/// Bound later through setAction, which the manager sends in its Start; until then every touch
	/// handler and isActive return early.
	/// </summary>
	protected RouletteAction action = null;
	protected UIWidget widget = null;

	/// <summary>
	/// True from an accepted press until release, leaving hover or cancel; only while set do Update
	/// time the swipe and OnEvMove turn the wheel.
	/// </summary>
	protected bool fHit = false;
	protected Vector2 touchStartPoint = Vector2.zero;
	protected Vector2 touchOldPoint = Vector2.zero;
	protected float touchMovedTime = 0.0f;
	protected float touchMovedDistance = 0.0f;
	protected float swipeVec = 0.0f;



	// 処理 -------------------------------
	/// <summary>
	/// 初期化処理
	/// </summary>
	public override void Awake()
	{
		// The quad mesh is given a fixed 512x512 UV rectangle before base.Awake runs initialize on
		// it.
		if(quadMesh != null)
		{
			quadMesh.uv_start0 = new TextureRectUV(0, 0, 512, 512);		// 透明UV
		}
		base.Awake();

		gObjTrans = this.gameObject.transform;
		action = null;

		widget = this.gameObject.GetComponent<UIWidget>();
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		base.Update();

		if(action == null)	return;


		if(fHit == true)
		{
			// スクロール時間測定用
			touchMovedTime += Time.deltaTime;
		}
	}

	/// <summary>
	/// 矩形メッシュ更新
	/// </summary>
	/// <param name="w">W.</param>
	/// <param name="h">The height.</param>
	protected override void updateMeshQuad(int w, int h)
	{
		// Skipped only when both sides are zero or negative; a single non-positive side still
		// reaches the mesh and the widget.
		if(w <= 0 && h <= 0)	return;

		base.updateMeshQuad(w, h);
		
		if(widget != null)
		{
			widget.width = w;
			widget.height = h;
		}
	}


	/// <summary>
	/// アクション変更処理
	/// </summary>
	/// <param name="_action">This action.</param>
	public void setAction(RouletteAction _action)
	{
		action = _action;
		if(action != null)
		{
			// A newly bound action always starts out of swipe mode, so a half-finished drag does
			// not carry over.
			action.setSwipe(false);
		}
	}


	/// <summary>
	/// ルーレットの移動方向を判定
	/// </summary>
	/// <returns><c>true</c>, if move direct clock wise was ised, <c>false</c> otherwise.</returns>
	/// <param name="tpInfo">Tp info.</param>
	protected bool isMoveDirectClockWise(TouchPointInfo tpInfo)
	{
		Vector3 cent = tpInfo.camera.WorldToScreenPoint(gObjTrans.position);
		Vector3 fPos = (Vector3)tpInfo.inputPoint;
		Vector2 _vec = tpInfo.moveDirect;

		// The larger component of the move decides the test: mostly horizontal moves compare
		// against the wheel centre's height, mostly vertical ones against its left/right side.
		if(Mathf.Abs(_vec.x) >= Mathf.Abs(_vec.y))
		{
			// 足が左右に近い
			if(fPos.y >= cent.y)
			{
				// 主点が上
				// 移動量が最終的にX
				if(_vec.x > 0)
					return true;
				else
					return false;
			}
			else
			{
				// 主点が下
				if(_vec.x > 0)
					return false;
				else
					return true;
			}
		}
		else
		{
			// 足が上下に近い
			if(fPos.x <= cent.x)
			{
				// 主点が左
				// 移動量が最終的にY
				if(_vec.y < 0)
					return false;
				else
					return true;
			}
			else
			{
				// 主点が右
				if(_vec.y < 0)
					return true;
				else
					return false;
			}
		}
	}



	// Touch処理 --------------------
	/// <summary>
	/// 押された時の処理
	/// </summary>
	/// <param name="tpInfo">Tp info.</param>
	public override void OnEvPress(TouchPointInfo tpInfo)
	{
		if(fHit == true)	return;
		if(action == null)	return;
		if(action.isEnable() == false)	return;


		// A press while the wheel spins only speeds up the spin and does not start a swipe.
		if(action.isRotation() == true)
		{
			// 回転中なら回転スピードUP
			action.rotationSkip();
			return;
		}

		fHit = true;
		action.setSwipe(true);

		touchStartPoint	= tpInfo.inputPoint;
		touchOldPoint	= touchStartPoint;
		touchMovedTime = 0.0f;
		touchMovedDistance = 0.0f;
		swipeVec = 0.0f;
	}

	/// <summary>
	/// タップ離した時の処理
	/// </summary>
	/// <param name="tpInfo">Tp info.</param>
	public override void OnEvRelease(TouchPointInfo tpInfo)
	{
		if(fHit == false)	return;
		if(action == null)	return;


		// Distance over elapsed time. If release comes in the same frame as the press, no time has
		// passed and the speed is taken as 0, so startRotate is not called.
		float nSpeed = (touchMovedTime > 0.0f) ? touchMovedDistance / touchMovedTime : 0.0f;
		if(nSpeed != 0.0f)	// 動いていたら
		{
			action.startRotate(nSpeed * swipeVec);
		}

		// Clears fHit and swipe mode so the next press is accepted.
		OnEvCancel();
	}

	/// <summary>
	/// 指を動かした時の処理
	/// </summary>
	/// <param name="tpInfo">Tp info.</param>
	public override void OnEvMove(TouchPointInfo tpInfo)
	{
		if(fHit == false)	return;
		if(action == null)	return;


		// 加算座標取得 速度計測用
		float newDis = Vector2.Distance(tpInfo.inputPoint, touchOldPoint);
		touchOldPoint = tpInfo.inputPoint;

		float pixelSize = UIRoot.GetPixelSizeAdjustment(this.gameObject);
		// Scaled by the NGUI pixel adjustment and divided by 100, so a 10 px step at adjustment 1
		// counts as 0.1.
		newDis = newDis * pixelSize / 100.0f;
		// Steps under 0.05 (5 px at adjustment 1) are dropped from both the distance total and the
		// rotation, so jitter does not turn the wheel.
		if(newDis >= 0.05f)	// DrawView.MAP_LINE_WIDTHと合わせる
		{
			touchMovedDistance += newDis;

			// 色々足して速度計算する
			// 移動方向計算
			swipeVec = 1.0f;
			// A clockwise drag gives a negative angle. The last accepted step's direction sets the
			// sign of the release speed.
			if(isMoveDirectClockWise(tpInfo) == true)	swipeVec = -1.0f;
			// Multiplying by 100 brings the step back to adjusted pixels, so 0.1 gives a 10-degree
			// turn.
			float addAngle = swipeVec * newDis * 100.0f;
			action.addRouletteAngle(addAngle);
		}
	}


	/// <summary>
	/// hoverイベント
	/// </summary>
	/// <param name="fHover">If set to <c>true</c> f hover.</param>
	public override void OnEvHover(bool fHover)
	{
		if(action == null)	return;

		// A finger sliding off the wheel ends the swipe like a release: the spin starts with the
		// speed so far.
		if(fHover == false &&	// 離脱
		   fHit == true)		// 見つけた
		{
			float nSpeed = (touchMovedTime > 0.0f) ? touchMovedDistance / touchMovedTime : 0.0f;
			if(nSpeed != 0.0f)	// 動いていたら
			{
				action.startRotate(nSpeed * swipeVec);
			}

			OnEvCancel();
		}
	}

	/// <summary>
	/// RouletteTouchEventのホバー毎に呼ぶ
	/// </summary>
	public override void OnEvCancel()
	{
		fHit = false;
		if(action != null) action.setSwipe(false);
	}

	/// <summary>
	/// タッチ有効接触確認
	/// </summary>
	/// <returns><c>true</c>, if active was ised, <c>false</c> otherwise.</returns>
	public override bool isActive()
	{
		// With no action bound, touch stays inactive even while the collider is enabled.
		if(action == null)	return false;

		return base.isActive() && action.isEnable();
	}
}

// −−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−
/// <summary>
/// ルーレットのタップ処理管理用クラス
/// </summary>
// −−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−−
[System.Serializable]
public class RouletteSwipe3D : RouletteSwipe
{
	// member -----------------------------
	private Collider swipeCollider = null;



	// 処理 -------------------------------
	/// <summary>
	/// 初期化処理
	/// </summary>
	public override void Awake()
	{
		// Cleared before base.Awake so the base uses the BoxCollider path and no mesh is
		// initialized.
		quadMesh = null;

		base.Awake();
		// Cleared after base.Awake, so updateMeshQuad never resizes a widget in the 3D variant.
		widget = null;

		// The collider has to be cached here because the base collider lookup is overridden to
		// return this field.
		swipeCollider = this.gameObject.GetComponent<BoxCollider>();
	}

	/// <summary>
	/// タップ判定用Collider取得
	/// </summary>
	/// <returns>The collider.</returns>
	public override Collider getCollider()
	{
		return swipeCollider;
	}
}

/*
 * Extends the touch manager for a 3D roulette whose tilt lives on the child "RotateParent" and
 * whose size lives on its child "RouletteBase", and adds a "reverse" flip animation. Update runs a
 * self-returning delegate while one is set: each call returns the step for the next frame, or null
 * to hand control back to the base touch handling, so touches are not read during the flip.
 * reverseRoulette blocks taps, then execReverseRoulette turns RotateParent about X, calls
 * OnReverseRoulette at the halfway point so a subclass can swap the face, and restores input after
 * a full turn.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ３Ｄルーレット処理用タップ処理管理用クラス
/// </summary>
public class RouletteTouchEvent3DManager : RouletteTouchEventManager
{
	// 固定変数宣言 --------------------------------
	/// <summary> リバースルーレット遷移時間 </summary>
	private const float REVERSE_TIME = 0.2f;



	// member -----------------------------
	// roulette回転法則制御
	private Transform rouBaseTrans = null;

	// 3D制御用
	private Transform rotateTrans = null;


	// Update内での分岐処理用
	private FunctionRouletteBase funcExec = null;


	// リバースルーレット用変数
	private int reverseStep = 0;
	/// <summary>
	/// Degrees turned so far, seeded from the current X tilt so that a roulette already tilted
	/// reaches the halfway point sooner.
	/// </summary>
	private float reverseAngle = 0.0f;



	// 処理 -------------------------------
	/// <summary>
	/// 初期化処理
	/// </summary>
	public override void Awake()
	{
		base.Awake();

		// FindChild looks only at direct children; if either child is missing, the size and
		// rotation overrides fall back to the base behaviour or do nothing.
		rotateTrans = gObjTrans.FindChild("RotateParent");
		if(rotateTrans != null)
		{
			rouBaseTrans = rotateTrans.FindChild("RouletteBase");
		}
		// base.Awake registered the action with the root transform; this registers it again with
		// the rotating child, which can be null if the child is missing.
		if(action != null)
		{
			// ActheonControllerに登録しておく
			action.initWaitingAction(rotateTrans);
		}

		// 分岐処理用
		funcExec = null;
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	public override void Update()
	{
		if(funcExec != null)
		{
			// The step's return value is the next step, so assigning it here advances or ends the
			// sequence.
			funcExec = funcExec();
		}
		else
		{
			base.Update();
		}
	}

	/// <summary>
	/// ルーレットの描画サイズ取得
	/// </summary>
	/// <returns>The view roulette size.</returns>
	public override float getViewRouletteSize()
	{
		if(gObjTrans == null || rouBaseTrans == null)	return base.getViewRouletteSize();
		
		// Reports RouletteBase's own X scale, not the widget width that the base class uses.
		return rouBaseTrans.localScale.x;
	}
	
	/// <summary>
	/// ルーレットの描画サイズ変更
	/// </summary>
	/// <param name="size">Size.</param>
	public override void setRouletteSize(float size)
	{
		if(rouBaseTrans == null)
		{
			base.setRouletteSize(size);
			return;
		}

		// Scales the root so that the base reaches the requested size, e.g. a RouletteBase scale
		// of 2 and a size of 3 give a root scale of 1.5.
		float scale = size / rouBaseTrans.localScale.x;
		gObjTrans.localScale = new Vector3(scale, scale, scale);
	}
	
	/// <summary>
	/// ルーレットの回転向き設定
	/// </summary>
	/// <param name="rotX">Rot x.</param>
	/// <param name="rotY">Rot y.</param>
	/// <param name="rotZ">Rot z.</param>
	public override void setRotateAngle(float rotX, float rotY, float rotZ)
	{
		if(rotateTrans == null)	return;

		rotateTrans.localEulerAngles = new Vector3(rotX, rotY, rotZ);
	}



	/// <summary>
	/// リバースルーレット開始
	/// </summary>
	public void reverseRoulette()
	{
		// Ignored while a flip is running, so the angle is not reseeded mid-flip.
		if(isReverseRoulette() == true)	return;


		reverseStep = 0;
		reverseAngle = 0.0f;
		if(rotateTrans != null)
		{
			// E.g. a current tilt of 30 means the face switch comes after 150 more degrees.
			reverseAngle = Mathf.Abs(rotateTrans.localEulerAngles.x);
		}

		setEnableCollider(false, true);				// 回転中はタップさせない
		setEnableWaitingAction(false);				// 回転に戸惑い表現をいれない

		funcExec = execReverseRoulette;
	}

	/// <summary>
	/// リバースルーレット中の判定
	/// </summary>
	/// <returns><c>true</c>, if reverse roulette was ised, <c>false</c> otherwise.</returns>
	public bool isReverseRoulette()
	{
		// Delegate equality compares target and method, so this is true only while this instance's
		// execReverseRoulette is the pending step.
		return (funcExec == execReverseRoulette);
	}
	/// <summary>
	/// リバースルーレット実行
	/// </summary>
	protected FunctionRouletteBase execReverseRoulette()
	{
		// 180 degrees per REVERSE_TIME: at 60 fps about 15 degrees a frame, 180 in 0.2 s, a full
		// turn in 0.4 s.
		float addAngle = 180.0f * Time.deltaTime / REVERSE_TIME;
		reverseAngle += addAngle;

		switch(reverseStep)
		{
			// On crossing 180 the frame's turn is cut to the overshoot, e.g. going from 170 to 185
			// rotates 5 degrees, not 15.
			case 0:
				// 180度余計に進んでいる時
				if(reverseAngle >= 180.0f)
				{
					// 余計な時間
					addAngle = reverseAngle - 180.0f;

					// 次フェーズへ
					++reverseStep;

					// 描写変更
					OnReverseRoulette();
				}
				break;

			// At 360 the tilt is reset to zero instead of applying the last step, taps are
			// re-enabled, and null returns control to base.Update from the next frame.
			case 1:
				// 描写変更後なお360度になってない時
				if(reverseAngle >= 360.0f)
				{
					// 360度現モーションまで進んだら終了
					setRotateAngle(0.0f, 0.0f, 0.0f);
					setEnableCollider(true, true);
					return null;
				}
				break;
		}

		if(rotateTrans != null)
		{
			// 回転計算
			rotateTrans.Rotate(addAngle, 0.0f, 0.0f);
		}


		// リバースルーレット継続
		return execReverseRoulette;
	}

	/// <summary>
	/// リバースルーレット中の見かけの切り替わった際のイベント
	/// </summary>
	protected virtual void OnReverseRoulette()
	{
	}

	/// <summary>
	/// The base returns null when the layer is unchanged, so renderers here are only touched on a
	/// real change.
	/// </summary>
	public override string changeSortingLayer(string name = null)
	{
		name = base.changeSortingLayer(name);

		if(name != null)
		{
			List<Renderer> l = new List<Renderer>();
			l.AddRange(this.gameObject.GetComponents<Renderer>());
			l.AddRange(this.gameObject.GetComponentsInChildren<Renderer>());

			foreach(Renderer r in l)
			{
				if(r == null)	continue;
				r.sortingLayerName = name;
			}

			l.Clear();
			l = null;
		}

		return name;
	}


	/// <summary>
	/// A delegate returning its own type lets each step name the step after it.
	/// </summary>
	protected delegate FunctionRouletteBase FunctionRouletteBase();
}

/*
 * Base map character that runs a small state machine and tracks which way it faces. Update calls
 * whichever handler funcExecuteMain holds each frame. The neutral handler switches to walking when
 * isAuto() is true, and walking switches back when auto movement stops or is paused. Movement
 * callbacks derive the facing direction from the move delta and set fFlipUpdate only when it
 * changed, and lookAt consumes that flag to rotate the character once per change.
 * MapCharactorStatusData holds the fixed-size parameter list that stats are read from.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マップ上のキャラクター基底クラス
/// </summary>
public class MapChara : MapAutoMove {
	/// <summary>
	/// キャラステータスデータ
	/// </summary>
	public MapCharactorStatusData statusData { get; protected set; }

	/// <summary>
	/// キャラクタータイプ
	/// </summary>
	public MapDefine.CharactorType charaType { get; protected set; }

	protected FunctionExecuteMain funcExecuteMain;
	/// <summary>
	/// 移動方向
	/// </summary>
	protected MapDefine.MoveDirect direct;
	/// <summary>
	/// 向きを更新するか
	/// </summary>
	protected bool fFlipUpdate;
	/// <summary>
	/// 歩く速度
	/// </summary>
	private float walkSpeed=2.4f;
	
	/// <summary>
	/// 歩く速度割合
	/// </summary>
	private float walkSpeedRate=1.0f;

	public delegate void FunctionExecuteMain();
	
	public virtual void Start() {
		//FPSによるスピード調整値から歩く速度を調整
		walkSpeedRate *= (60.0f / FPSManager.getFPS());
		direct = MapDefine.MoveDirect.None;
		fFlipUpdate = true;

		funcExecuteMain = null;
		changeStatus(new FunctionExecuteMain(executeNeutral));
	}

	public void setStatus(MapCharactorStatusData _statusData) {
		statusData = _statusData;
	}

	/// <summary>
	/// Delegates compare equal when they wrap the same method on the same object, so a fresh
	/// delegate for the current handler leaves funcExecuteMain as it is.
	/// </summary>
	public virtual void changeStatus(FunctionExecuteMain _status) {
		if (funcExecuteMain != _status) {
			funcExecuteMain = _status;
		}
	}
	
	/// <summary>
	/// Facing comes from x first and then z, so a move of (1, 0, -1) faces Right. A zero move keeps
	/// the direction and sets fFlipUpdate to false, which also drops a flip that lookAt has not yet
	/// consumed.
	/// </summary>
	public override void movePosition(float x, float y, float z) {
		base.movePosition(x,y,z);
		
		MapDefine.MoveDirect lastdirect = direct;
		if (x != 0) {
			if (x > 0) {
				direct = MapDefine.MoveDirect.Right;
			} else {
				direct = MapDefine.MoveDirect.Left;
			}
		} else if (z != 0) {
			if (z > 0) {
				direct = MapDefine.MoveDirect.Up;
			} else {
				direct = MapDefine.MoveDirect.Down;
			}
		}
		
		fFlipUpdate = (direct != lastdirect);
	}
	
	/// <summary>
	/// Uses the same rule as movePosition, but on the x and y gap to the destination, so vertical
	/// here means y rather than z.
	/// </summary>
	public override void onUpdateMove(Vector3 destination) {
		base.onUpdateMove(destination);

		MapDefine.MoveDirect lastdirect = direct;
		Vector3 nowpos = getPosition();
		float gapX = destination.x - nowpos.x;
		float gapY = destination.y - nowpos.y;
		
		if (gapX != 0) {
			if (gapX > 0) {
				direct = MapDefine.MoveDirect.Right;
			} else {
				direct = MapDefine.MoveDirect.Left;
			}
		} else if (gapY != 0) {
			if (gapY > 0) {
				direct = MapDefine.MoveDirect.Up;
			} else {
				direct = MapDefine.MoveDirect.Down;
			}
		}
		
		fFlipUpdate = (direct != lastdirect);
	}

	/// <summary>
	/// 移動速度
	/// </summary>
	/// <returns></returns>
	public float getWalkSpeed() {
		return walkSpeed * walkSpeedRate;
	}
	
	/// <summary>
	/// Non-positive speeds are clamped to 0.01, so getWalkSpeed stays positive.
	/// </summary>
	public void setWalkSpeed(float speed) {
		if (speed <= 0) {
			speed = 0.01f;
		}
		
		walkSpeed = speed;
	}
	
	/// <summary>
	/// Replaces the rate outright, including any FPS scaling that Start applied. Non-positive
	/// values become 0.01.
	/// </summary>
	public void setWalkSpeedRate(float rate) {
		if (rate <= 0) {
			rate = 0.01f;
		}
		
		walkSpeedRate = rate;
	}

	/// <summary>
	/// Offsets by 5000, so priority 3 gives sortingOrder 5003.
	/// </summary>
	public void changePriority(int priority) {
		gameObject.renderer.sortingOrder = 5000 + priority;
	}

	/// <summary>
	/// Runs only when the direction changed since the last call, and clears the flag. With an
	/// orthographic camera, Left or None gives a y rotation of 0 and anything else gives 180. With
	/// a perspective camera, Right or Down faces along the camera's forward and anything else faces
	/// backward, keeping the camera's up.
	/// </summary>
	public void lookAt(MapCamera camera) {
		if (fFlipUpdate == false) {
			return;
		}
		fFlipUpdate = false;

		if (camera.comCamera.isOrthoGraphic) {
			Vector3 lte = gameObject.transform.localEulerAngles;
			if (direct == MapDefine.MoveDirect.Left || direct == MapDefine.MoveDirect.None) {
				lte.y = 0;
			}
			else {
				lte.y = 180;
			}
			gameObject.transform.localEulerAngles = lte;
		}
		else {
			// カメラが進行方向を見ているので、カメラが向いている方向が逆なら逆を向かせる
			Quaternion qt = camera.transform.rotation;
			Vector3 nowpos = getPosition();
			if (direct == MapDefine.MoveDirect.Right || direct == MapDefine.MoveDirect.Down) {
				gameObject.transform.LookAt(nowpos + qt * Vector3.forward, qt * Vector3.up);
			} else {
				gameObject.transform.LookAt(nowpos + qt * Vector3.back, qt * Vector3.up);
			}
		}
	}
	
	public override void Update () {
		if (funcExecuteMain != null) {
			funcExecuteMain();
		}
	}
	
	protected virtual void executeNeutral() {
		if (isAuto()) {
			changeStatus(new FunctionExecuteMain(executeWalk));
		}
	}
	
	protected virtual void executeWalk() {
		if (isAuto() == false || isPause()) {
			changeStatus(new FunctionExecuteMain(executeNeutral));
		}
	}
}

/// <summary>
/// Mapのキャラステータスデータ
/// </summary>
public class MapCharactorStatusData {

	/// <summary>
	/// These values index into statusParam. Max is the number of entries initialize copies, not a
	/// stat.
	/// </summary>
	public enum CharaStatusIndex {
		Id = 0,
		Hp=1,
		Atk=2,
		Def=3,
		Exp=4,
		Money=5,
		Max=6,
	}

	/// <summary>
	/// ステータスパラメータ
	/// </summary>
	public List<int> statusParam = new List<int>();

	/// <summary>
	/// HPプロパティ
	/// </summary>
	public int nowHp { get; protected set; }

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="param"></param>
	/// <returns>成否</returns>
	public virtual bool initialize(int[] param) {
		// The list is cleared before validation, so a failed call leaves it empty and every getter
		// falls back to its default, while nowHp keeps its old value.
		statusParam.Clear();
		if (param == null) {
			return false;
		}

		int paramSize = (int)CharaStatusIndex.Max;
		// Extra elements are ignored: an array of 8 copies only the first 6.
		if (param.Length < paramSize) {
			Log.i("Error!! MapCharactorStatusData:initialize() param size error");
			return false;
		}

		for (int i = 0; i < paramSize; ++i) {
			statusParam.Add(param[i]);
		}

		nowHp = getParam((int)CharaStatusIndex.Hp);
		return true;
	}


	/// <summary>
	/// 指定パラメータの取得
	/// </summary>
	/// <param name="index"></param>
	/// <param name="errorValue"></param>
	/// <returns></returns>
	public int getParam(int index, int errorValue = -1) {
		if (statusParam == null) {
			return errorValue;
		}
		// Out-of-range indexes give errorValue, so index 6 returns -1 by default.
		if (index < 0 || index >= statusParam.Count) {
			return errorValue;
		}
		return statusParam[index];
	}

	/// <summary>
	/// 指定パラメータを設定
	/// </summary>
	/// <param name="index"></param>
	/// <param name="value"></param>
	public void setParam(int index, int value) {
		if (statusParam == null) {
			return;
		}
		// Invalid indexes are ignored. Setting Hp here changes the value getMaxHp returns, not
		// nowHp.
		if (index < 0 || index >= statusParam.Count) {
			return;
		}
		statusParam[index] = value;
	}
	
	/// <summary>
	/// キャラクターIDの取得
	/// </summary>
	/// <returns></returns>
	public virtual int getId() {
		return getParam((int)CharaStatusIndex.Id, -1);
	}
	
	/// <summary>
	/// HPの取得
	/// </summary>
	/// <returns></returns>
	public virtual int getHp() {
		return nowHp;
	}
	
	/// <summary>
	/// HPの最大値の取得
	/// </summary>
	/// <returns></returns>
	public virtual int getMaxHp() {
		// Falls back to 1, not -1, when the list is empty.
		return getParam((int)CharaStatusIndex.Hp, 1);
	}
	
	/// <summary>
	/// 攻撃力の取得
	/// </summary>
	/// <returns></returns>
	public virtual int getAtk() {
		return getParam((int)CharaStatusIndex.Atk, 0);
	}
	
	/// <summary>
	/// 防御力の取得
	/// </summary>
	/// <returns></returns>
	public virtual int getDef() {
		return getParam((int)CharaStatusIndex.Def, 0);
	}
	
	/// <summary>
	/// 経験値の取得
	/// </summary>
	/// <returns></returns>
	public virtual int getExp() {
		return getParam((int)CharaStatusIndex.Exp, 0);
	}
	
	/// <summary>
	/// メダル枚数の取得
	/// </summary>
	/// <returns></returns>
	public virtual int getMedal() {
		return getParam((int)CharaStatusIndex.Money, 0);
	}
}

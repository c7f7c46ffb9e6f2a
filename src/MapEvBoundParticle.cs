/*
 * Moves each child sprite from its local origin along its own four-point curve, with all of them
 * sharing one clock. play builds one curve per sprite and resets the clock. Update advances the
 * clock by frame time times the speed until it reaches 1 and places each sprite on its curve. On
 * the frame after that, Update drops the curves so play can run again. Depth is pushed onto the
 * children in Awake and again in setDepth.
 */
using UnityEngine;

/// <summary>
/// イベント演出：跳ねる粒子
/// </summary>
public class MapEvBoundParticle : MonoBehaviour
{
	/// <summary>
	/// Clock units per second, so a run lasts 1/timeRate seconds; for example, a speed of 2.5 gives
	/// 0.4 s.
	/// </summary>
	float timeRate = 1.0f;
	MyUI2DSprite[] particles;
	Bezier[] moveVezier = null;
	float time = 0.0f;
	int viewDepth;

	/********************************************************************/
	// 作成
	/********************************************************************/
	// インスタンスの生成
	public static MapEvBoundParticle createInstance(Transform parent)
	{
		MapEvBoundParticle ret = null;

		GameObject obj = MyUtils.loadResourcePrefab("MapEvBoundParticle", "Prefab/Map/EventEffect/NormalEvent");
		if (obj != null) {
			ret = obj.GetComponent<MapEvBoundParticle>();
			if (ret != null) {
				MyUtils.setRelationShip(parent, obj.transform, true);
			}
		}
		return ret;
	}

	/********************************************************************/
	// 通常処理
	/********************************************************************/
	private void Awake()
	{
		particles = gameObject.GetComponentsInChildren<MyUI2DSprite>();
		if (particles != null) {
			foreach (MyUI2DSprite particle in particles) {
				if (particle == null) continue;

				particle.addDepth(viewDepth);
			}
		}
	}
	private void Update()
	{
		if (moveVezier == null) {
			return;
		}

		// The run ended on the previous frame; clearing the curves marks the effect idle and lets
		// play start again.
		if (time >= 1.0f) {
			moveVezier = null;
			return;
		}

		time += Time.deltaTime * timeRate;
		if (time >= 1.0f) {
			time = 1.0f;
		}
		// moveVezier has one slot per entry of particles, so the same index addresses both arrays.
		for (int i = moveVezier.Length-1; i >= 0; i--) {
			if (moveVezier[i] == null || particles[i] == null) continue;

			Vector3 pos = moveVezier[i].GetPointAtTime(time);
			particles[i].setLocalPosition(pos);
		}
	}

	/// <summary>
	/// 演出の開始
	/// </summary>
	public void play(float speed)
	{
		if (particles == null) return;
		if (moveVezier != null) {       // 動作中は処理しない
			return;
		}
		// 各座標を定義(サイズを調整してますが、パーティクルの大きさ(とくに右端や左端の方)が違うとその分ずれて見えます(1点目のy座標で調整))
		time = 0.0f;
		timeRate = speed;
		// Three points per sprite (second, third and end point; the first is always the origin),
		// which is enough for three sprites.
		Vector3[] moveOfs = {
			new Vector3( 20, 128, 0), Vector3.zero, new Vector3( 58,  64, 0),
			new Vector3( 50, 128, 0), Vector3.zero, new Vector3(148,  86, 0),
			new Vector3( 50, 128, 0), Vector3.zero, new Vector3(124,   0, 0),
		};
		int countAll = moveOfs.Length;
		int count = particles.Length;

		// 時間と座標のグラフを作成
		moveVezier = new Bezier[count];
		float dirRate = 1.0f;
		int index = 0;
		for (int i = 0; i < count; i++) {
			if (particles[i] == null) continue;

			// 始まりは無条件で０
			Vector3 pos1 = Vector3.zero;
			particles[i].setLocalPosition(pos1);

			Vector3 pos2 = moveOfs[index++];
			pos2.x *= dirRate;
			Vector3 pos3 = moveOfs[index++];
			pos3.x *= dirRate;
			Vector3 pos4 = moveOfs[index++];
			pos4.x *= dirRate;
			moveVezier[i] = new Bezier(pos1, pos2, pos3, pos4);

			// After three sprites the table wraps and x is mirrored, so sprites 3 to 5 repeat 0 to
			// 2 on the other side: sprite 0 ends at (58, 64) and sprite 3 at (-58, 64). A null
			// sprite uses up no entries and keeps a null curve.
			if (index >= countAll) {
				index = 0;
				dirRate = -dirRate;
			}
		}
	}

	/// <summary>
	/// 奥行きの設定
	/// </summary>
	public void setDepth(int d)
	{
		viewDepth = d;
		if (particles != null) {
			foreach (MyUI2DSprite particle in particles) {
				if (particle == null) continue;

				particle.addDepth(d);
			}
		}
	}
}

using UnityEngine;

/// <summary>
/// 3 次ベジェ曲線。制御点は始点・終点からの距離で指定する
/// (制御点 A = 始点 + v1、制御点 B = 終点 + v2)。
/// </summary>
public class Bezier
{
	public Vector3 p0;
	public Vector3 p1;
	public Vector3 p2;
	public Vector3 p3;

	public Bezier(Vector3 v0, Vector3 v1, Vector3 v2, Vector3 v3)
	{
		p0 = v0;
		p1 = v1;
		p2 = v2;
		p3 = v3;
	}

	/// <summary>t (0 = 始点, 1 = 終点) の位置</summary>
	public Vector3 GetPointAtTime(float t)
	{
		Vector3 a = p0 + p1;
		Vector3 b = p3 + p2;
		float u = 1.0f - t;
		return p0 * (u * u * u) + a * (3.0f * u * u * t) + b * (3.0f * u * t * t) + p3 * (t * t * t);
	}
}

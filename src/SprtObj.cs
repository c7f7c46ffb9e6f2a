/*
 * Caches the object's UIWidget and sets its alpha to 0.
 */
using UnityEngine;

/// <summary>
/// 透明から表示していくスプライト。
/// </summary>
public class SprtObj
{
	public UIWidget sprt;

	public SprtObj(GameObject obj)
	{
		sprt = obj.GetComponent<UIWidget>();
		sprt.alpha = 0f;
	}
}

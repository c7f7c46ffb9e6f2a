/*
 * Contract for small per-frame effects: Run advances one frame and returns true once the effect
 * has finished.
 */
using UnityEngine;

public abstract class BtlSklEffectBase : MonoBehaviour
{
	// 更新 終了したらtrue
	public abstract bool Run();
}

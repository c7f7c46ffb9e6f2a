/*
 * Marks a spawned map effect as alive until an optional timer runs out, and sets the sorting layer
 * or order on its own particle renderers and on those of its direct children. The manager checks
 * isAlive every frame and destroys the object once it turns false, so this component never
 * destroys anything itself. setId tags the effect so that the manager can find it by number.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// マップPresentManager用のエフェクト制御
/// </summary>
public class MapEffectParticle : MonoBehaviour
{
	/// <summary>
	/// Starts true in Awake, and only the timer coroutine sets it to false. Nothing sets it back to
	/// true.
	/// </summary>
	public bool isAlive { get; private set; }					//生存してるか？
	public int pId { get; private set; }						//ID
	private GameObject gObj;									//キャッシュ
	/// <summary>
	/// While this is set, setExistTime calls have no effect, so only one timer runs at a time.
	/// OnDestroy also uses it to stop a timer that is still running.
	/// </summary>
	private bool isCoroutine;									//coroutine

	private void Awake()
	{
		gObj = gameObject;
		isAlive = true;
		isCoroutine = false;
		// -1 means no ID; the manager's ID lookup ignores negative values.
		pId = -1;
	}

	private void Update()
	{
	}

	private void LateUpdate()
	{
	}

	private void OnDestroy()
	{
		if(isCoroutine == true)
		{
			StopCoroutine("startExistTimer");
			isCoroutine = false;
		}
	}

	// 削除時間を登録
	public void setExistTime(float time)
	{
		if(isAlive == true && !isCoroutine)
		{
			// Started by name so that OnDestroy can stop it with StopCoroutine using the same
			// string.
			StartCoroutine("startExistTimer", time);
		}
	}

	// タイマー起動
	private IEnumerator startExistTimer(float time)
	{
		isCoroutine = true;
		// Even a time of 0 suspends until a later frame before isAlive turns false.
		yield return new WaitForSeconds(time);
		isCoroutine = false;
		isAlive = false;
	}

	// IDを変更
	public void setId(int _id)
	{
		pId = _id;
	}

	/// <summary>
	/// パーティクルのソーティングレイヤーを変更
	/// </summary>
	/// <param name="layerName">変更先のレイヤー名</param>
	public void changeSortingLayer(string layerName)
	{
		if (gObj == null) { return; }

		// 親のレイヤー変更
		changeSortingLayerName(gObj, layerName);

		// 子のレイヤー変更
		Transform selfTransform = gObj.transform;		//自分のTransform

		// Only direct children are visited, so grandchildren keep their current sorting layer and
		// order.
		int max = selfTransform.childCount;
		for (int i = 0; i < max; i++) {
			GameObject childObj = selfTransform.GetChild(i).gameObject;

			changeSortingLayerName(childObj, layerName);
		}
	}
	/// <summary>
	/// パーティクルのソーティングレイヤーを変更
	/// </summary>
	/// <param name="obj">変更先のオブジェクト</param>
	/// <param name="layerName">変更先のレイヤー名</param>
	public static void changeSortingLayerName(GameObject obj, string layerName)
	{
		if(obj == null || layerName == null) { return; }

		// An object may carry either particle component or both. Each renderer found gets the same
		// value, and an object with neither is left unchanged.
		if(obj.particleSystem != null && obj.particleSystem.renderer != null) {
			obj.particleSystem.renderer.sortingLayerName = layerName;
		}
		if(obj.particleEmitter != null && obj.particleEmitter.renderer != null) {
			obj.particleEmitter.renderer.sortingLayerName = layerName;
		}
	}

	/// <summary>
	/// パーティクルのソーティングオーダーを変更
	/// </summary>
	/// <param name="depth">ソーティングオーダーの値</param>
	public void changeSortingOrder(int depth)
	{
		if (gObj == null) { return; }

		// 親のレイヤー変更
		changeSortingOrder(gObj, depth);

		// 子のレイヤー変更
		Transform selfTransform = gObj.transform;		//自分のTransform

		int max = selfTransform.childCount;
		for (int i = 0; i < max; i++) {
			GameObject childObj = selfTransform.GetChild(i).gameObject;

			changeSortingOrder(childObj, depth);
		}
	}
	/// <summary>
	/// パーティクルのソーティングオーダーを変更
	/// </summary>
	/// <param name="obj">変更先のオブジェクト</param>
	/// <param name="depth">ソーティングオーダーの値</param>
	public static void changeSortingOrder(GameObject obj, int depth)
	{
		if(obj == null) { return; }

		if(obj.particleSystem != null && obj.particleSystem.renderer != null) {
			obj.particleSystem.renderer.sortingOrder = depth;
		}
		if(obj.particleEmitter != null && obj.particleEmitter.renderer != null) {
			obj.particleEmitter.renderer.sortingOrder = depth;
		}
	}
}

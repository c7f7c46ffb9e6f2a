/*
 * Runs a periodic memory cleanup for as long as the single live instance exists. Start launches a
 * coroutine that waits gcTimer seconds, unloads unused Unity assets, forces a managed garbage
 * collection, and repeats while isCoroutine is set. OnDestroy clears that flag and stops the
 * coroutine.
 */
using UnityEngine;
using System.Collections;

public class MapGarbageCollectManager : SingletonMonoBehaviour<MapGarbageCollectManager> {
	public static float oldUsedMemory = -1.0f;
	private bool isCoroutine;
	private float gcTimer = 10.0f;

	void Awake()
	{
		// A duplicate component differs from the shared Instance and removes only itself, so one
		// timer loop runs.
		if( this != SingletonMonoBehaviour<MapGarbageCollectManager>.Instance ){
			Destroy(this);
			return;
		}
		outputDiffFrontMemory("MapGarbageCollectManager:Awake()");
	}
	void Start()
	{
		isCoroutine = false;
		StartCoroutine("waitGC");
	}

	protected override void OnDestroy()
	{
		isCoroutine = false;
		StopCoroutine("waitGC");
		
		base.OnDestroy();
	}

	private IEnumerator waitGC()
	{
		isCoroutine = true;
		
		while( isCoroutine ){
			yield return new WaitForSeconds(gcTimer);
			
			gc();
		}
	}
	
	/// <summary>
	/// Static, so other code can trigger the same cleanup without holding the instance.
	/// </summary>
	public static void gc()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	public static float getUsedMemory()
	{
		return 0f;
	}

	public static void outputUsedMemory(string tag)
	{
	}

	public static void outputDiffFrontMemory(string tag)
	{
	}
}

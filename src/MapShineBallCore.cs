/*
 * Grows a particle effect's size over a fixed time and sets how it is drawn. Awake sets the
 * animator's growth to the minimum and applies sorting order and layer; each LateUpdate adds the
 * animation manager's frame milliseconds and interpolates growth linearly from min_grown_size to
 * max_grown_size, stopping once GROWN_TIME_MS has passed.
 */
using UnityEngine;

/// <summary>
/// 用途で再利用中につき、リソース追加してモデル、仕様を変更するまで
/// KillingMachine以外で使用しません。
/// </summary>
public class MapShineBallCore : MonoBehaviour {
	public uint GROWN_TIME_MS = 500;
	public float min_grown_size = 0.8f;
	public float max_grown_size = 10;
	
	private uint playTime;	//累積時エフェクト時間累積
	private float grown_size;
	private ParticleAnimator pAnimator;
	
	void Awake () {
		pAnimator = gameObject.GetComponent<ParticleAnimator>();
		// The span is fixed here, so changing the public sizes after Awake does not alter it.
		grown_size = max_grown_size - min_grown_size;
		playTime = 0;

		if( pAnimator != null )
		{
			pAnimator.sizeGrow = min_grown_size;
		}
		settingLayer();
	}
	
	void LateUpdate () {
		if( playTime >= GROWN_TIME_MS )
		{
			return;
		}
		
		playTime += SingletonMonoBehaviour<MapAnimeManager>.Instance.lapsedTime;

		if( pAnimator != null )
		{
			// Example: 250 of 500 ms gives 0.5, so growth is 0.8 + 9.2*0.5 = 5.4; overshoot past
			// 500 is clamped to 1.
			float	scale = (float)playTime/(float)GROWN_TIME_MS;
			if( scale > 1.0f )
			{
				scale = 1.0f;
			}
			pAnimator.sizeGrow = min_grown_size + (grown_size*scale);
		}
	}

	//Layerと描画Order
	private void settingLayer()
	{
		GameObject targetObject = gameObject;
		int layer = LayerMask.NameToLayer("Default");
		int drawOrder = 6004;

		if( targetObject.particleSystem != null && targetObject.particleSystem.renderer != null )
		{
			targetObject.particleSystem.renderer.sortingOrder = drawOrder;
		}
		
		if( targetObject.particleEmitter != null && targetObject.particleEmitter.renderer != null )
		{
			targetObject.particleEmitter.renderer.sortingOrder = drawOrder;
		}
		
		Transform objTrans = targetObject.transform;
		int childs = objTrans.childCount;
		for( int i = 0; i < childs; i++ )
		{	
			GameObject childObject = objTrans.GetChild( i ).gameObject;
			if ( childObject.particleSystem != null && childObject.particleSystem.renderer != null )
			{
				childObject.particleSystem.renderer.sortingOrder = drawOrder;
			}
			if ( childObject.particleEmitter != null && childObject.particleEmitter.renderer != null )
			{
				childObject.particleEmitter.renderer.sortingOrder = drawOrder;
			}
			// Only children get the Default layer; the root keeps its own.
			childObject.layer = layer; //レイヤー変更
		}
	}
}//fin class

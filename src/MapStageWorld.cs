/*
 * Holds the persistent world object that parents the roulette and masses, keeping one instance
 * across scene loads and deriving its scale as nowScale times defaultScale. setScale sets that
 * scale directly, while onUpdateScaleByTween reads it back after a tween has changed the
 * transform.
 */
using UnityEngine;

public class MapStageWorld : SingletonMonoBehaviour<MapStageWorld> {

	//ルーレットとマスを表示するworldオブジェクトの親。
	//MapMapとは別で動かしたい・・・ずらす、角度、スケール

	public float defaultScale = 1.2f;
	float nowScale = 1f;
	float perthAngle = 64f;

	void Awake () {
		if (this != SingletonMonoBehaviour<MapStageWorld>.Instance) {
			Destroy (this.gameObject);
			return;
		}
		gameObject.transform.localScale = new Vector3 (defaultScale,defaultScale,defaultScale);
		DontDestroyOnLoad (this.gameObject);
	}

	public void addChildObject(GameObject cObj)
	{
		if (cObj == null) {
			return;
		}
		Transform tr = cObj.transform;
		Vector3 lptVec = tr.localPosition;
		Vector3 leuVec = tr.localEulerAngles;
		Vector3 lscVec = tr.localScale;
		// Assigning transform.parent keeps the world pose, so the saved local position, rotation
		// and scale are written back to make them relative to this object.
		cObj.transform.parent = gameObject.transform;
		tr.localPosition = lptVec;
		tr.localEulerAngles = leuVec;
		tr.localScale = lscVec;
	}

	//Tweener用直後、tweenの影響がなくなった後にupdateUnitScale()する
	public void setScale( float scale ){
		if(scale == nowScale)
			return;
		gameObject.transform.localScale = new Vector3 ( scale*defaultScale, scale*defaultScale, scale*defaultScale);
		nowScale = scale;
	}

	//倍率
	public void addScale( float scale ){
		this.setScale(nowScale + scale);
	}

	//倍率、スケール、単位スケール
	public float getScale(){ return nowScale; }
	//直径・・・オブジェクトスケールの調整に利用
	public float getTransformScale(){ return nowScale*defaultScale; }

	public float getPerthAngle(){ return perthAngle; }
	public GameObject getObject() { return this.gameObject; }

	public void onUpdateScaleByTween() {
		// Example: a tweened x scale of 1.8 with defaultScale 1.2 gives nowScale 1.5.
		nowScale = gameObject.transform.localScale.x / defaultScale;
	}
}

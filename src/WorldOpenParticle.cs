/*
 * Moves the particle renderer to the "UIFadeBack" sorting layer and destroys its object DeleteTime
 * seconds after Start.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
public class WorldOpenParticle : MonoBehaviour {

	/// <summary>
	/// Delay in seconds before the object is destroyed.
	/// </summary>
	public float DeleteTime = 1.0f;
	// Use this for initialization
	void Start () {
		this.particleSystem.renderer.sortingLayerName = "UIFadeBack";
		StartCoroutine(Run());	
	}

	IEnumerator Run() {
		yield return new WaitForSeconds (DeleteTime);
		Destroy( this.gameObject );
	}
}

/*
 * Puts this object's particle renderer on the "Perticle" sorting layer.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class ResultStageClearObject : MonoBehaviour {

	void Start () {
        particleSystem.renderer.sortingLayerName = "Perticle";
	}

	void Update () {
       
	}
}

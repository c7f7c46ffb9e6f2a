/*
 * Puts the attached particle renderer on the "Perticle" sorting layer at start, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BtlEnemyBreakManager : MonoBehaviour {

	void Start () 
	{
		particleSystem.renderer.sortingLayerName = "Perticle";
	}
	
	void Update () 
	{

	}
}

using UnityEngine;

[ExecuteInEditMode]
//スキルのパーティクルを前面に出すスクリプト
public class SkillParticle : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// The sorting layer name must match a project sorting layer exactly, spelling included, or
		// the particles won't draw in front.
		particleSystem.renderer.sortingLayerName = "Perticle";
	}
}

using UnityEngine;
using System.Collections;

/// <summary>
/// パーティクルが使用された物の自殺処理
/// </summary>
public class ParticleSelfDestroy : MonoBehaviour {


	/// <summary>
	/// Jibaku this instance.
	/// </summary>
	private IEnumerator SelfDestroy () {

		// The initial wait lets the particle system begin playing, so isPlaying is not false
		// before the first frame.
		yield return new WaitForSeconds(0.5f);

		// パーティクルの再生が終了するまで待機
		while(particleSystem.isPlaying){
			yield return null;
		}

		Object.Destroy(this.gameObject);
	}

	// Use this for initialization
	void Start () {
		StartCoroutine(SelfDestroy());
	}
}

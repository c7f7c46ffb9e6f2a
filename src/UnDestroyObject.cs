/*
 * Keeps the singleton Instance alive across scene loads; any other copy destroys its GameObject at
 * Start.
 */
using UnityEngine;

/// <summary>
/// シーンが切り替わっても消えないオブジェクトに付属させるコンポーネント
/// </summary>
public class UnDestroyObject : SingletonMonoBehaviour<UnDestroyObject> {
	private void Start() {
		if (this != Instance) {
			Destroy(this.gameObject);
			return;
		}
		DontDestroyOnLoad (this.gameObject);
	}
}

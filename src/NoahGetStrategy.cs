using UnityEngine;
using Sugoroku.Api;
using Sugoroku.Api.Noah;

/// <summary>
/// Callback target for a Noah get request; success and every failure are ignored.
/// </summary>
public class NoahGetStrategy : MonoBehaviour, INoahGetStrategy {

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}

	// --------------------
	// INT情報取得のエラー取得
	//

	public void Execute (string result) {
		return;
	}
	public void Fail (ApiException apiException) {

		// Error code 20106 gets its own early return, but the method ends the same way for every
		// code.
		if (apiException.GetErrorCode() == 20106) {
			return;
		}
	}
}

/*
 * Make does nothing, and Run reports completion at once by always returning true.
 */
using UnityEngine;

public class BtlResultManager : MonoBehaviour {

	
	//戦闘リザルトメニュー
	GameObject obj;
	BtlResultMenu menu = null;

	//作成
	public void Make() {
	}

	//実行
	public bool Run() {
		return true;
	}

	void Start () {
	}


	void Update() {
	
	}

}

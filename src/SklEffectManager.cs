using UnityEngine;

public class SklEffectManager : MonoBehaviour {
	private int Step;
	private GameObject obj;
	private BtlSklEffect eff;

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="PrefabName">Prefabファイル名</param>

	public void Init(string PrefabName){
		Step = 0;
		// PrefabName is appended directly after "Effect", so it must bring its own leading "/".
		obj = (GameObject)Instantiate(Resources.Load("Prefab/Btl/Effect" + PrefabName));
		eff = null;

	}

	// Use this for initialization
	void Start () {
		Step = 0;
	}
	
	public void Run () {

	}
}

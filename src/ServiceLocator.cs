using UnityEngine;

/// <summary>
/// ゲーム起動時と、game 終了時以外は、このクラスを破棄しない。
/// Web API などの Service を紐づけて、好きな場所からアクセスできるようにする。
/// </summary>
public class ServiceLocator : MonoBehaviour {

	static ServiceLocator serviceLocator;

	// シングルトンインスタンス
	private ServiceLocator(){
	}

	/// <summary>
	/// クラスの静的コンストラクタです。
	/// シングルトンの生成は getInstance で行う ☆（＾～＾）
	/// </summary>
	static ServiceLocator()
	{
		// The instance is created on first access in getInstance, attached to its own
		// GameObject.
		serviceLocator = null;
	}

	public static ServiceLocator getInstance(){
		if (serviceLocator == null) {
			GameObject go = new GameObject("ServiceLocator");
			DontDestroyOnLoad(go);
			serviceLocator = go.AddComponent<ServiceLocator>();
		}
		return serviceLocator;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

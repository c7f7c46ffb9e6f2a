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
	/// シングルトンの生成とかはここに書いてある ☆（＾～＾）
	/// </summary>
	static ServiceLocator()
	{
		// Created with new rather than AddComponent, so this instance is not attached to any
		// GameObject.
		serviceLocator = new ServiceLocator();
	}

	public static ServiceLocator getInstance(){
		return serviceLocator;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

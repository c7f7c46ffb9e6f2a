using UnityEngine;

/// <summary>
/// ガチャちゃんのバナー
/// </summary>
public class GacBanner : MonoBehaviour {

	// 親
	private GameObject goParent;

	// 有効かどうか
	private bool isActive = true;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// ドラッグ
	/// </summary>
	private void OnDrag(Vector2 delta)
	{
	}

	/// <summary>
	/// 親をセットさせる
	/// </summary>
	/// <param name="parent">Parent.</param>
	public void SetParent(GameObject parent){
	}
}

using UnityEngine;

/// <summary>
/// ガチャメニューの各個人
/// </summary>
public class GacMenuItem : MonoBehaviour {

	// 親
	private GameObject goParent;

	// ボタン
	public string nameButton = string.Empty;

	// 有効かどうか
	private bool isActive = true;

	// ボタンの種類
	private UIButton cButton;

	public GacMenuWindow gacMenuWindow;

	// Use this for initialization
	void Start () {
		cButton = gameObject.GetComponent<UIButton>();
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
	public void SetParent(GameObject parent)
	{
		goParent = parent;
	}

	/// <summary>
	/// 有効かどうか
	/// </summary>
	/// <returns><c>true</c>, if active was ised, <c>false</c> otherwise.</returns>
	public bool IsActive(){
		return isActive;
	}

	/// <summary>
	/// 状態更新
	/// </summary>
	public void UpdateStatus()
	{
	}
	
	/// <summary>
	/// ボタンの名前を取得
	/// </summary>
	/// <value>The name button.</value>
	public string NameButton
	{
		get{ return nameButton; }
		set{ nameButton = value; }
	}

	/// <summary>
	/// タブをクリックしたとき
	/// </summary>
	public void onClickTab()
	{
		// Uses UIButton.current, so this works only when NGUI calls it from a button click.
		// gacMenuWindow must be assigned in the inspector.
		gacMenuWindow.OnButtonTab(UIButton.current.gameObject );
	}
}

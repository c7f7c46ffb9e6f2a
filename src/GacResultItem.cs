/*
 * One icon in the gacha result grid. createInstance loads the prefab under a parent, and the owner
 * then sets its index and result data, which draws the card icon. A click is forwarded to the
 * parent's OnCharaSelect with this object as the argument.
 */
using UnityEngine;

public class GacResultItem : MonoBehaviour {

	private GameObject goParent;
	private GameObject goSelect;

	private ItemIcon cIcon;

	// ガチャ結果データ
	private GacExecEntity gacData;
	// アイコン順繰り - GacResultで使用
	private int index;

	/// <summary>
	/// Starts unselected; SetSelect only toggles the visibility of the Select child.
	/// </summary>
	void Awake() {
		goSelect = gameObject.transform.Find( "Select" ).gameObject;
		cIcon = gameObject.transform.Find( "ItemIcon" ).GetComponent<ItemIcon>();
		SetSelect( false );
	}

	void Start () {
	
	}
	
	void Update () {
	
	}

	/// <summary>
	/// The parent defaults to the UI Root object. Returns null when the prefab does not load.
	/// </summary>
	public static GacResultItem createInstance( GameObject parent = null ) {

		if( parent == null ) { parent = GameObject.Find( "UI Root" ); }
		GameObject obj = MyUtils.loadResourcePrefab( "Gac/GacResult/GacResultItem", "Prefab" );
		Debug.Log (obj);
		if( obj == null ) { return null; }

		obj.transform.parent = parent.transform;
		obj.transform.localScale = new Vector3(1f, 1f, 1f);

		return obj.GetComponent< GacResultItem >();
	}

	public void SetParent( GameObject parent ) {
		goParent = parent;
	}

	// 選択フラグのON/OFF
	public void SetSelect( bool select ) {
		goSelect.SetActive( select );
	}

	// アイコンの順繰りを設定
	public void SetIndex( int value ) {
		index = value;
	}

	public int GetIndex() {
		return index;
	}

	// ガチャ結果データを設定
	public void SetGachaData( GacExecEntity data ) {
		gacData = data;

		// データを元にキャラクター画像を表示
		cIcon.changeIcon(ItemIcon.Category.Card, gacData.CardId);
	}

	// ガチャ結果データを取得
	public GacExecEntity GetGachaData() {
		return gacData;
	}

	// 常にクリック可能にし、親にメッセージ送信
	private void OnClick() {
		// Clicks that arrive before SetParent are ignored.
		if( goParent == null ) { return; }
		goParent.SendMessage( "OnCharaSelect", this.gameObject );
	}
}

/*
 * Builds the gacha result screen from the GachaData singleton's ResultRet list. One GacResultItem
 * icon is made per result and placed in a grid, and the card with the highest rarity is shown
 * large with its emblem and background. Icon taps come back through OnCharaSelect. A single result
 * opens the card detail at once and routes its OK button to OnOKButtonClicked. When cards went to
 * the present box, an OK popup is added, and its callbacks destroy it.
 */
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Card;
using System.Collections.Generic;
using System;

public class GacResult : MonoBehaviour {

	private const float ICON_TOP = -205.0f;
	private const float ICON_LEFT = -244.0f;
	private const float ICON_SIZE = 122.0f;

	private UI2DSprite charaTexture;
	private UILabel charaName;
	private UI2DSprite charaBg;
	private UISprite rarity;

	// 結果の格納場所
	private List<GacExecEntity> gacResult;
	// 結果に生成したオブジェクトの格納場所
	private List<GacResultItem> gacItem;
	// 結果の中で現在選択中の場所
	private int selectIdx;

	/// <summary>
	/// Caches the widgets that UpdateCharaInfo and its coroutines redraw, before Start first calls
	/// it.
	/// </summary>
	void Awake() {
		charaTexture = gameObject.transform.Find("CharaInfo/Texture").GetComponent<UI2DSprite>();
		charaBg = gameObject.transform.Find("Background").GetComponent<UI2DSprite>();
		rarity = gameObject.transform.Find("CharaInfo/Rarity").GetComponent<UISprite>();
	}

	void Start() {

		CardApplicationContext context = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();

		int idx = 0;
		int maxRarity = 0;

		// 初期化
		gacResult = new List<GacExecEntity>();
		gacItem = new List<GacResultItem>();
		// The new list is replaced by the singleton's list, so gacResult refers to that shared
		// list.
		gacResult = SingletonMonoBehaviour<GachaData>.Instance.ResultRet;
		foreach(GacExecEntity gacEntity in gacResult) {

			// 生成
			GacResultItem item = GacResultItem.createInstance( this.gameObject );
			item.SetParent( this.gameObject );

			// ガチャ結果に表示用のIndex
			item.SetIndex( idx );

			item.SetGachaData( gacEntity );

			// レアリティ計算のための情報を取得
			MasterCardTableEntity card = null;
			if (context != null) { card = context.GetMasterCard(gacEntity.CardId); }

			if(card != null) {
				// The strict comparison keeps the earliest of equally rare cards. If no master
				// card is found, selectIdx stays at its default of 0.
				if(maxRarity < card.Rare) {
					selectIdx = idx;
					maxRarity = card.Rare;
				}
			}
			// 配置設定
			if( idx == 10 ) {
				float posY = -83.0f;
				item.transform.localPosition = new Vector3( 0.0f, posY, 0.0f );
			} else {
				float posX = ICON_LEFT + ( ICON_SIZE * ( idx % 5 ) );
				float posY = ICON_TOP - ( ICON_SIZE * ( idx / 5 ) );
				item.transform.localPosition = new Vector3( posX, posY, 0.0f );
			}

			gacItem.Add( item );

			idx++;
		}

		// 最上位レアリティを表示
		UpdateCharaInfo( gacResult[ selectIdx ] );
		gacItem[ selectIdx ].SetSelect( true );

		// ガチャ回数が1の場合はキャラクター詳細を即表示
		if (gacResult.Count == 1) {

			// アイテムのアイコンを非表示
			gacItem[ selectIdx ].gameObject.SetActive( false );

			// キャラクター詳細を表示
			context = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
			SingletonMonoBehaviour<Sugoroku.Card.CardApplicationController>.Instance.LoadCardDetail(context.GetMasterCardWithSkillIdList(gacResult[0].CardId));
			GameObject detailWindow = GameObject.Find("Card Detail Panel");
			if (detailWindow != null) {
				// Points the detail panel's OK button at OnOKButtonClicked, replacing any handlers
				// already on it.
				detailWindow.transform.Find("Button Panel/Positive Button").GetComponent<UIButton>().onClick = SetDelegate(this, "OnOKButtonClicked");
			}
		}

		int presentCount = SingletonMonoBehaviour<GachaData>.Instance.PresentCount;
		if(presentCount >= 1) {
			PopupOkMenu popupOkMenu = PopupOkMenu.createInstance();
			popupOkMenu.name = "PopupOkMenu";
			popupOkMenu.transform.parent = GameObject.Find("UI Root").transform;
			popupOkMenu.transform.localScale = new Vector3(1f, 1f, 1f);
			popupOkMenu.setFrameSize(PopupMenuFrame.SizeType.Small);
			popupOkMenu.SetPriority(40000);
			popupOkMenu.setBodyText("キャラクターの所持数が上限を超えました。\n上限を超えた分のキャラクターは\nプレゼントボックスに入っています。\nプレゼントボックスの中は30日間で\n消滅しますのでご注意ください");
			// Both the OK callback and the close callback call OnClosePopupClicked, which finds
			// the popup by the name set above.
			popupOkMenu.setCallBack("OnClosePopupClicked", gameObject);
			popupOkMenu.callBackClose.set(gameObject, "OnClosePopupClicked");
		}
	}

	void Update() {

	}
	// ICON選択
	public void OnCharaSelect(GameObject item) {
		GacResultItem result = item.GetComponent<GacResultItem>();
		GacExecEntity gacExec = result.GetGachaData();
		foreach(GacResultItem it2 in gacItem) {
			it2.SetSelect(false);
		}
		result.SetSelect(true);

		// ICONの同一を確認
		if (selectIdx != result.GetIndex()) {

			UpdateCharaInfo( gacExec );

			selectIdx = result.GetIndex();

		} else {

			// 同一のアイコンの場合はキャラクター詳細を表示
			CardApplicationContext context = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
			SingletonMonoBehaviour<Sugoroku.Card.CardApplicationController>.Instance.LoadCardDetail(context.GetMasterCardWithSkillIdList(gacExec.CardId));
		}
	}

		

	/// <summary>
	/// In the tutorial this goes to the main scene; otherwise it goes back to the gacha scene, with
	/// the current gacha type passed as the scene parameter.
	/// </summary>
	public void OnOKButtonClicked() {

		// チュートリアルの場合はメインへ
		if(GlobalTutorial.IsTutorial) {
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("main", ConstManager.FADE_INOUT_SPD);
		} else {
			SceneTransit.SetSceneParam(SingletonMonoBehaviour<GachaData>.Instance.TypeGacha.ToString());
			SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("gacha", ConstManager.FADE_INOUT_SPD);
		}

	}

	/// <summary>
	/// The emblem and background need the master card, so they are skipped when it is missing. The
	/// character image still loads from the card id.
	/// </summary>
	private void UpdateCharaInfo( GacExecEntity cardData ) {
		// マスタデータのロード
		CardApplicationContext context = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
		MasterCardTableEntity card = context.GetMasterCard(cardData.CardId);

		// 背景画像とレアリティの変更(マスターゲット失敗しても表示)
		if(card != null) {
			SetRarityImage(card.Rare, card.Attribute);
			StartCoroutine(UpdateCharaBackground(card.Rare));
		}

		// キャラクター画像をダウンロード
		StartCoroutine(UpdateCharaImage( cardData.CardId ));
	}

	// 最上位レアリティの変更
	private void SetRarityImage(int rare, int element) {
		rarity.spriteName = CardUtility.GetEmblemImageName(rare, (sbyte)element);
	}

	// キャラクター画像の変更
	private System.Collections.IEnumerator UpdateCharaImage( int cardId) {

		// 画像のロード
		Texture2D cardTexture2D = CardUtility.LoadCharacterImage( cardId );
		Sprite cardSprite = Sprite.Create( cardTexture2D, new Rect(0, 0, cardTexture2D.width, cardTexture2D.height), new Vector2(0,0));

		// 画像の差し替え
		charaTexture.sprite2D = cardSprite;
		charaTexture.width = cardTexture2D.width;
		charaTexture.height = cardTexture2D.height;

		// メモリ開放
		cardTexture2D = null;
		yield return null;
	}

	// キャラクター背景画像の変更
	private System.Collections.IEnumerator UpdateCharaBackground(int rare) {

		// レアリティに対応した背景画像を取得
		Texture2D cardTexture2D = CardUtility.LoadBackgroundImage( rare );
		Sprite cardSprite = Sprite.Create( cardTexture2D, new Rect(0, 0, cardTexture2D.width, cardTexture2D.height), new Vector2(0,0));

		// 画像の差し替え
		charaBg.sprite2D = cardSprite;

		// メモリ開放
		cardTexture2D = null;
		yield return null;
	}

	// ボタンにメソッドを設定
	List<EventDelegate> SetDelegate(MonoBehaviour Mono, string Name){

		List<EventDelegate> set = new List<EventDelegate>();
		EventDelegate ed = new EventDelegate();
		ed.target = Mono;
		ed.methodName = Name;
		set.Add(ed);

		return set;
	}

	/// <summary>
	/// キャラクター所持数超過のポップアップを閉じる
	/// </summary>
	public void OnClosePopupClicked() {
		var destoryMessageObject = GameObject.Find("PopupOkMenu");
		if (destoryMessageObject != null) {
			Destroy(destoryMessageObject);
		}
	}
}

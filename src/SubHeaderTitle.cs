/*
 * Sets the sub header label from a title table indexed by the enum value, or from a custom string.
 * For enum titles it also asks SubFooter to show the marquee for the matching scene. Both
 * changeTitle overloads store the choice and refresh at once, and Start applies the serialized
 * choice. A label that has no effect gets a fixed outline colour.
 */
using UnityEngine;


[System.Serializable]
public class	SubHeaderTitle : MonoBehaviour {

	/// <summary>
	/// Each value is an index into subHeaderTitle, so it must match its string's position rather
	/// than its declaration order; CardSale is 4 although it is declared after CardDetail.
	/// </summary>
	public enum SubHeaderType
	{
		Customize	=	-1,
		None		=	0,
		PresentBox	=	1,	//プレゼントＢＯＸ
		Formation	=	2,	//フォーメーション
		FormationSelect=3,	//キャラ選択
		CardGrow	=	5,	//カードポップアップ(カード強化)
		CardEvelution=	6,	//カードポップアップ(カード進化)
		CardDetail	=	7,	//カードポップアップ(カード詳細)
		CardSale	=	4,	//カード売却

		Gacha		=	8,	//ガチャ(通常)
		GachaFriend	=	9,	//ガチャ(フレンドガチャ)
		GachaRare	=	10,	//ガチャ(レアガチャ)
		GachaEvent	=	11,	//ガチャ(イベントガチャ)
		Shop		=	12,	//ショップ
		ShopStone	=	13,	//ショップ(異空石ショップ)
		ShopItem	=	14,	//ショップ(アイテムショップ)

		Result		=	15,	//リザルト
		MemberSelect=	16,	//助っ人選択
		ScenarioReview=	17,	//シナリオ再閲覧

		Mail 		= 18,	//メール
		MailSend 	= 19,	//メール送信
		MailReceive	=	20,	//受信メール一覧

		EtcMenu		=	21,	//その他メニュー

		CardBook	=	22,	//キャラ/素材図鑑
		SerialCode  =   23, //データ引き継ぎ用シリアルコード

		Agreement         = 24,	//利用規約
		Option			= 25, //オプション

		Help			= 26, //ヘルプ
		Information		= 27, //お知らせ
		DeviceChange	= 28, //機種変更、データ引き継ぎ
		Contact			= 29, //お問い合わせ
		Friend			= 30, //フレンド
		Event			=  31,//イベント
		Mission			= 32 //ミッション

	};

	[SerializeField]
	private	SubHeaderType	subHeaderType;
	private	UILabel			subHeaderLabel;

	/// <summary>
	/// Entry i is the title for enum value i; entry 0 is also used for values outside the table.
	/// </summary>
	string[]	subHeaderTitle = {
		string.Empty,		//0
		"プレゼントＢＯＸ",
		"パーティー編成",
		"パーティー選択",
		"カード売却",
		"強化合成",
		"進化合成",
		"詳細",
		"ガチャ",
		"フレンドガチャ",
		"レアガチャ",	//10
		"イベントガチャ",
		"ショップ",
		"異空石ショップ",
		"アイテムショップ",
		"リザルト",
		"助っ人選択",
		"シナリオ再閲覧",
		"メール",
		"メール送信",
		"受信メール一覧",	//20
		"その他",
		"キャラ/素材図鑑",
		"シリアルコード入力",
		"利用規約",
		"オプション",
		"ヘルプ",
		"お知らせ",
		"機種変更・データ引継",
		"お問い合わせ",
		"フレンド",	//30
		"イベント",
		"ミッション",	//32

	};

	[SerializeField]
	private	string		customizeTitle = string.Empty;

	//========================================
	public	static	DataMarqueeStrategy.SceneId	getMarqueeSceneId(SubHeaderTitle.SubHeaderType hType)
	{
		// Only these types have a marquee scene. All others yield None, which makes
		// SubFooter.createInstance return null when no footer exists, or pass None to an existing
		// footer.
		switch(hType)
		{
		case SubHeaderType.PresentBox:	{return DataMarqueeStrategy.SceneId.PresentBox;}
		case SubHeaderType.CardGrow:	{return DataMarqueeStrategy.SceneId.CardGrowBase;}
		case SubHeaderType.CardEvelution:	{return DataMarqueeStrategy.SceneId.CardEvelution;}
		case SubHeaderType.Formation:	{return DataMarqueeStrategy.SceneId.FormationChange;}
		case SubHeaderType.MemberSelect:	{return DataMarqueeStrategy.SceneId.MemberSelect;}
		case SubHeaderType.EtcMenu:	{return DataMarqueeStrategy.SceneId.EtcMenu;}
		case SubHeaderType.Friend :{return DataMarqueeStrategy.SceneId.Friend;}
		case SubHeaderType.MailReceive	:	{return DataMarqueeStrategy.SceneId.MailReceive;}
		case SubHeaderType.ScenarioReview	:	{return DataMarqueeStrategy.SceneId.ScenarioReview;	}
		case SubHeaderType.CardBook	:	{return DataMarqueeStrategy.SceneId.CardBook;	}
		case SubHeaderType.DeviceChange	:	{return DataMarqueeStrategy.SceneId.DeviceChange	;}
		case SubHeaderType.Gacha	:	{return DataMarqueeStrategy.SceneId.Gacha	;}
		case SubHeaderType.Shop	:	{return DataMarqueeStrategy.SceneId.Shop	;}
		}
		return DataMarqueeStrategy.SceneId.None;
	}

	// Use this for initialization
	void Start () {
		refreshTitle ();
	}

	void	refreshTitle()
	{
		if( subHeaderLabel == null) {
			subHeaderLabel = gameObject.GetComponent<UILabel>();
		}
		if( subHeaderLabel != null) {
			if( subHeaderType == SubHeaderType.Customize) {
				subHeaderLabel.text = customizeTitle;
			} else {
				int	index = (int)subHeaderType;
				// Customize (-1) is handled above, so any other value outside the table's 33
				// entries falls back to the empty entry.
				if( index < 0 || index >= subHeaderTitle.Length) {
					subHeaderLabel.text = subHeaderTitle[0];
				} else {
					subHeaderLabel.text = subHeaderTitle[(int)subHeaderType];
				}

				// Custom titles leave the footer alone, while each enum title creates or updates
				// it with the default order id -1.
				SubFooter.createInstance (getMarqueeSceneId(subHeaderType));
			}

			// Only labels with no effect get the outline, so an effect already set on the label is
			// kept.
			if (subHeaderLabel.effectStyle == UILabel.Effect.None) {
				subHeaderLabel.effectStyle = UILabel.Effect.Outline;
				subHeaderLabel.effectColor = new Color (103f / 255f, 69f / 255f, 69f / 255f);
			}
		}
	}

	public	void changeTitle(SubHeaderType hType)
	{
		subHeaderType = hType;
		refreshTitle ();
	}
	public	void changeTitle(string titleText)
	{
		subHeaderType = SubHeaderType.Customize;
		customizeTitle = titleText;
		refreshTitle ();
	}
}

/*
 * Displays an item or character card icon on a UI2DSprite and supplies display names for items.
 * Item icons come from one sprite sheet that is loaded on first use, shared by all instances and
 * released when the last ItemIcon is destroyed. Card thumbnails are turned into sprites and cached
 * per card id, together with a count of the icons showing each one. A card shown in several icons
 * is therefore loaded once, and freed when the last of those icons switches away or is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using Sugoroku.Card;

public class ItemIcon : MonoBehaviour
{
    /// <summary>
    /// The category decides how an id is read: Ticket and TicketFrame take ids 1 to 4, and
    /// StonePlate takes 0 to 3.
    /// </summary>
    public enum Category
    {
        None = -1,		// その他

        Stone = 0,		// 異空石
        Soul,			// ソウル
        Medal,			// コイン
        FrientPt,		// 友情ＰＴ
        EventPt,		// イベントＰＴ

        TresureBox,		// 宝箱（ステージクリア時／孤独石）
        Ticket,			// チケット
        TicketFrame,	// チケットフレーム
        StonePlate,		// 石版

        Card,			// キャラカード
        AncientDoc,     // 古文書
    }

    // アイコンＩＤ
    public enum Ids
    {
        Stone = 0,			// 異空石
        Soul,				// ソウル
        Medal,				// コイン
        FriendPt,			// 友情ＰＴ
        EventPt,            // イベントＰＴ

        TresureBox,			// 宝箱（ステージクリア時／孤独石）

        /// <summary>
        /// Ticket icons are computed as Red7 plus the ticket number minus 1, and frame icons as
        /// TicketRed7 plus the same offset, so each group of four values must stay consecutive.
        /// </summary>
        Red7 = 10,			// チケット７カード
        Blue7,				// チケットソウル７
        Orb,				// チケットオーヴ
        ChgRate,			// 交換チケット

        TicketRed7 = 14,	// チケットフレームチケット７カード
        TicketBlue7,		// チケットフレームチケットソウル７
        TicketOrb,			// チケットフレームチケットオーヴ
        TicketChgRate,		// チケットフレーム交換チケット

        /// <summary>
        /// Stone plate icons are StonePlateRed plus a plate index from 0 to 3.
        /// </summary>
        StonePlateRed = 100,	// 石版
        StonePlateBlue = 101,	// 石版
        StonPlateGreen = 102,	// 石版
        StonePlateYellow = 103,	// 石版
        StonePlatePurple = 104,	// 石版

        Card = 9999,
    }


    /// <summary>
    /// The shared sprite sheet, loaded by getCashSprite and dropped when refObjCount returns to
    /// zero.
    /// </summary>
    private static Sprite[] cashSprites = null;
	// 参照カウンタ
	private static int refObjCount = 0;

    // ローカル変数
    private UI2DSprite image;
    private Transform gObjTrans;
    private Category viewCategory;
    private int viewId = -1;

	/// <summary>
	/// キャラカードデータ管理クラス
	/// </summary>
	public class CashCardData {
        /// <summary>
        /// 取得したスプライトを保持するフィールド
        /// </summary>
        private Sprite cardSprite = null;

        /// <summary>
        /// キャッシュの参照回数カウンタ
        /// </summary>
		public int refCount{ get ; private set; }

        /// <summary>
        /// キャッシュ参照のカウントアップ
        /// </summary>
		public void countUp(){
			refCount++;
		}

        /// <summary>
        /// キャッシュ参照のカウントダウン
        /// </summary>
        /// <returns>false:まだスプライトを参照しているクラスがいる, true:もうスプライトを参照しているクラスはない</returns>
		public bool countDown(){
			// Returns true once no icon references the sprite. The count is then reset to 0 so it
			// does not stay negative.
			refCount--;
			if (refCount > 0)
				return false;
			refCount = 0;
			return true;
		}

        /// <summary>
        /// スプライトを格納するセッター
        /// </summary>
        /// <param name="spr">スプライトを格納するセッター</param>
		public	void	setSprite(Sprite spr)
		{
			cardSprite	= spr;
		}

        /// <summary>
        /// スプライトを返す
        /// </summary>
        /// <returns>スプライト</returns>
		public	Sprite	getSprite()
		{
			return cardSprite;
		}

        /// <summary>
        /// スプライトをクリア
        /// </summary>
		public	void	clear()
		{
			cardSprite	= null;
		}
	};
	
	//=============================================================================
	// キャラカードのキャッシュ辞書
	private	static Dictionary<int, CashCardData> stackDict = new Dictionary<int, CashCardData>();


    //=============================================================================
    // Use this for initialization
    void Awake()
    {
        gObjTrans = gameObject.transform;
        image = gameObject.GetComponent<UI2DSprite>();
        // Starts as Category.None with id 0, so calling changeIcon(Category.None, 0) right after
        // Awake returns at once.
        viewCategory = Category.None;
        viewId = 0;
        // Each instance counts toward refObjCount here and gives that count back in OnDestroy.
        refCashObj();
    }

    //=============================================================================
    // Use this for initialization
    void Start()
    {
    }

    /// <summary>
    /// キャッシュスプライトのオブジェクトの解放処理
    /// </summary>
    void OnDestroy()
    {
        releaseCashObj();

		// キャラカードの解放処理
        releaseCashCard(this);
    }

    /// <summary>
    /// アイコンの変更
    /// </summary>
    /// <param name="category">カテゴリ</param>
    /// <param name="_id">ID</param>
    public void changeIcon(Category category, int _id)
    {
        // Repeating the current category and id does nothing, so one icon never bumps a card's
        // reference count twice.
        if (viewCategory == category && viewId == _id) return;

		// キャラカードの解放処理
        releaseCashCard(this);
		// 既存ののキャラカードから新しいキャラカードに変更
        viewCategory = category;
        // The old card is released before viewCategory and viewId are overwritten, because
        // releaseCashCard reads them to find the cache entry.
        viewId = _id;
        if (image == null)
        {
            image = gameObject.GetComponent<UI2DSprite>();
            if (image == null) return;
        }
        // Takes the caching path, so a card shown here stays counted in stackDict until it is
        // released.
        image.nextSprite = getIconSprite(viewCategory, viewId, true);
    }

    public Sprite getIcon()
    {
        if (image == null) return null;
        return image.nextSprite;
    }

    public void setIcon(Sprite spr)
    {
		// キャラカードの解放処理
        releaseCashCard(this);
        if (image == null)
        {
            image = gameObject.GetComponent<UI2DSprite>();
            if (image == null) return;
        }
        // Category.None keeps later release calls from touching the card cache for a sprite that
        // was set directly.
        viewCategory = Category.None;
        viewId = 0;      // Resources内のスプライトを参照するため、Idは使われない
        image.nextSprite = spr;
    }

    public string getViewName()
    {
        return getIconViewName(viewCategory, viewId);
    }

	/// <summary>
	/// テクスチャ深度変更
	/// </summary>
	/// <param name="depth">深度</param>
    public	void	changeLayer(int depth)
	{
        if (image == null) return;
		image.depth	= depth;
	}

    public static Sprite getIconSprite(Category category, int _id = 0)
    {
		// This public path skips the card cache, so no reference count changes and the sprite is
		// not tracked.
		return getIconSprite (category, _id, false);
	}

    private static Sprite getIconSprite(Category category, int _id, bool fCash)
    {
        switch (category)
        {
            case Category.Card:
				Sprite retSp = null;

				// With caching on, a cached sprite for this id is reused before any thumbnail is
				// loaded.
				if(fCash)
				{
					//　カードの位置（インデックス）番号による
					retSp = getCashCard(_id);
				}

				if (retSp == null) {
					Texture2D img = CardUtility.LoadThumbnailImage (_id);
					if (img != null) {
						// The sprite covers the whole texture, with its pivot at the bottom-left
						// corner and 100 pixels per unit.
						retSp = Sprite.Create (img, new Rect (0f, 0f, img.width, img.height), new Vector2 (0f, 0f), 100f, 1u, SpriteMeshType.FullRect);
						img = null;
					}
				}

				if (fCash) {
					// Counted on a hit as well as a miss, so every caching icon showing this card
					// holds one reference. Only the first sprite stored for an id is kept.
					cashCard (_id, retSp);
				}
				return retSp;
            case Category.Ticket:
                // Ids outside 1 to 4 fall back to 1. For example, ticket 3 gives Red7 + 2 = 12,
                // the sprite named icon0012.
                if (_id < 1 || _id > 4) _id = 1;
                return getCashSprite(getIconName(Ids.Red7 + (_id - 1)));
            case Category.TicketFrame:
                if (_id < 1 || _id > 4) _id = 1;
                return getCashSprite(getIconName(Ids.TicketRed7 + (_id - 1)));
            case Category.StonePlate:
                // Plate indexes 0 to 3 map to ids 100 to 103; any other index has no icon.
                if (_id < 0 || _id >= 4) return null;
                return getCashSprite(getIconName(Ids.StonePlateRed + _id));
            case Category.Stone:
                return getCashSprite(getIconName(Ids.Stone));
            case Category.Soul:
                return getCashSprite(getIconName(Ids.Soul));
            case Category.Medal:
                return getCashSprite(getIconName(Ids.Medal));
            case Category.FrientPt:
                return getCashSprite(getIconName(Ids.FriendPt));
            case Category.EventPt:
                return getCashSprite(getIconName(Ids.EventPt));
            case Category.TresureBox:
                return getCashSprite(getIconName(Ids.TresureBox));
            default:
                return null;
        }
    }

    //=============================================================================
    private static string getIconName(Ids _id)
    {
        // Zero-pads the numeric id to four digits. For example, Soul (1) gives icon0001 and
        // StonePlateRed (100) gives icon0100.
        return string.Format("icon{0:D4}", (int)_id);
    }

    public static string getIconViewName(Category category, int _id = 0)
    {
        switch (category)
        {
            case Category.Card:
                {
                    // A card's name comes from master data when the card context exists and knows
                    // the id; otherwise a generic card label is returned.
                    CardApplicationContext cardAppCntx = ObjectAccess.getCardContext();
                    if (cardAppCntx != null)
                    {
                        Sugoroku.Api.Db.Master.MasterCardTableEntity param = cardAppCntx.GetMasterCard(_id);
                        if (param != null)
                        {
                            return param.Name;
                        }
                    }
                    return "キャラクターカード";
                }
            case Category.Ticket:
            case Category.TicketFrame:
                // Ticket and frame names both come from the item table, using the same id clamped
                // to 1 to 4.
                if (_id < 1 || _id > 4) _id = 1;
                return Sugoroku.Api.Db.Master.ItemTableEntity.getItemName(_id);
            case Category.StonePlate:
                if (_id < 0 || _id >= 4) return null;
                return "石版";
            case Category.Stone:
                return "異空石";
            case Category.Soul:
                return "ソウル";
            case Category.Medal:
                return "コイン";
            case Category.FrientPt:
                return "友情ポイント";
            case Category.EventPt:
                return "イベントポイント";
            case Category.TresureBox:
                return "宝箱";
            case Category.AncientDoc:
                // Id 1 gets one ancient document name; every other id gets the other.
                if (_id == 1) return "命の古文書";
                return "力の古文書";
            default:
                // Category.None and any category not listed give null.
                return null;
        }
    }

    //=============================================================================
    private static Sprite getCashSprite(string spritename)
    {
        if (cashSprites == null)
        {
            // Loaded again on the first call after the sheet was last released; sprites are then
            // looked up by name.
            cashSprites = MyUtils.getSprites("Image/AppCommon/ItemIcon");
        }
        return MyUtils.searchSprite(cashSprites, spritename);
    }

    //=============================================================================
    /// <summary>
    /// キャッシュスプライトのオブジェクトの参照
    /// </summary>
    private static void refCashObj()
    {
        refObjCount++;
    }

    /// <summary>
    /// キャッシュスプライトのオブジェクトの解放
    /// </summary>
    private static void releaseCashObj()
    {
        // Releases beyond the number of references are ignored, keeping the count at zero or
        // above.
        if (refObjCount <= 0) return;
        refObjCount--;
        if (refObjCount > 0) return;
        cashSprites = null;
    }
	/// <summary>
	/// キャラカードのキャッシュ
	/// </summary>
	/// <param name="cid">キャラカード位置情報</param>
	/// <param name="cSprite">スプライト</param>
	private	static void cashCard(int cid, Sprite cSprite)
	{
        // A new entry keeps the sprite passed in. For an existing id the stored sprite stays, and
        // only the count rises.
        if (!stackDict.ContainsKey(cid))
        {
            stackDict.Add(cid, new CashCardData());
            stackDict[cid].setSprite(cSprite);
        }
		stackDict[cid].countUp();
	}

    /// <summary>
    /// キャラカードのキャッシュを取得
    /// </summary>
    /// <param name="cid">キャラカード位置情報</param>
    /// <returns>スプライト</returns>
	private	static Sprite getCashCard(int cid)
	{
		if (stackDict.ContainsKey(cid))
			return stackDict[cid].getSprite();
		else
			return null;
	}

	/// <summary>
	/// キャラカードのキャッシュの解放処理
	/// </summary>
	/// <param name="icon">アイコンオブジェクト</param>
    private static void releaseCashCard(ItemIcon icon)
    {
		// オブジェクトnullチェック
        if (icon == null) return;
		// キャラカードチェック
        if (icon.viewCategory != ItemIcon.Category.Card) return;
        // Only card icons with a cache entry hold a reference. Other categories, including sprites
        // set through setIcon, return here.
        if (!stackDict.ContainsKey(icon.viewId)) return;

        // When the last reference goes, the sprite is cleared and the entry removed, so the next
        // request for this id loads the thumbnail again.
        if (stackDict[icon.viewId].countDown())
        {
			// もうスプライト参照しているクラスがいないので、削除
            stackDict[icon.viewId].clear();
            stackDict.Remove(icon.viewId);
        }
    }
}

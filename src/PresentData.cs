/*
 * Turns one present table row into display values for the present box. These are the category and
 * sub value, the count, the full and shortened titles, a detail text built from the optional
 * message and an item line, and an elapsed-time label with a sortable number. Every property is
 * assigned in the constructor. The static nowDate must be set beforehand, because the elapsed time
 * is measured against it. getItemMessage reads the struct while it is still being built, so
 * category, category_sub, and num are assigned before it is called.
 */
using Sugoroku.Api;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using System.Text;


public struct PresentData
{
    /// <summary>
    /// A title longer than nine characters keeps only its first nine in shortTitle; a title of nine
    /// or fewer is used as it is.
    /// </summary>
    public const ushort SHORT_DETAIL_LENGTH = 9;
    // メッセージの経過時間に使用
    static private string[] lapsedUnit = new string[] { "分前", "時間前", "日前" };
    /// <summary>
    /// One value is shared by every PresentData, so all elapsed labels built after it is set use
    /// the same reference time.
    /// </summary>
    static public System.DateTime nowDate;


    /// <summary>
    /// Chaining to this() zero-fills the struct so the auto-property setters can be called before
    /// every field is assigned.
    /// </summary>
    public PresentData( PresentTableEntity pData ) : this()
    {
        // A null row gives a placeholder with category -1, count 1, and null strings; itemMessage
        // and lapsedData stay at their defaults.
        if( pData == null )
        {
            presentId = 0;
            category = -1;
            category_sub = -1;
            num = 1;
            fromTitle = null;
            mainTitle = null;
            shortTitle = null;
            detail = null;
            date = null;
        }
        else
        {
            presentId = pData.PresentId;
            category = (int)convertCategoly( pData );
            // For category values 9 and 6, Value1 is the sub value and Value2 the count; for every
            // other category the two are swapped.
            if (category == 9 || category == 6)
            {
                category_sub = pData.Value1;
                num = pData.Value2;
            }
            else
            {
                category_sub = pData.Value2;
                num = pData.Value1;
            }
            fromTitle = "運営からのお知らせ";
            mainTitle = pData.Title;
            if( mainTitle.Length > SHORT_DETAIL_LENGTH )
            {
                shortTitle = mainTitle.Substring( 0, SHORT_DETAIL_LENGTH );
            }
            else
            {
                shortTitle = mainTitle;
            }
            
            string pMessage = getMessage( pData );
            // Passes the struct itself, which already holds category, category_sub, and num from
            // the lines above.
            itemMessage = getItemMessage( this );
            StringBuilder pBuilder = new StringBuilder();
            // For example, the message "Thanks" gives "Thanks", a blank line, then the item text
            // followed by "を" and "プレゼントします" on the next line; with an empty message only the item
            // part is written.
            if( pMessage.Length > 0 )
            {
                pBuilder.AppendLine( pMessage );
                pBuilder.AppendLine();
            }
            pBuilder.Append( itemMessage );
            pBuilder.AppendLine( "を" );
            pBuilder.Append( "プレゼントします" );
            detail = pBuilder.ToString();
            pBuilder = null;

            uint lapsed = 0;
            // Also returns the sortable day-hour-minute number through the out parameter.
            date = getLapsedDateMessage( pData, out lapsed );
            lapsedData = lapsed;
        }
    }

    /// <summary>
    /// プレゼントID
    /// </summary>
    public uint presentId { get; private set; }
    /// <summary>
    /// カテゴリー
    /// </summary>
    public int category { get; private set; }
    /// <summary>
    /// カテゴリー内数値
    /// </summary>
    public int category_sub { get; private set; }
    /// <summary>
    /// 数値
    /// </summary>
    public int num { get; private set; }
    /// <summary>
    /// 差出人
    /// </summary>
    public string fromTitle { get; private set; }
    /// <summary>
    /// タイトル
    /// </summary>
    public string mainTitle { get; private set; }
    /// <summary>
    /// タイトルの省略文字列
    /// </summary>
    public string shortTitle { get; private set; }
    /// <summary>
    /// 詳細説明
    /// </summary>
    public string detail { get; private set; }
    /// <summary>
    /// 個数を含めたアイテムメッセージ
    /// </summary>
    public string itemMessage { get; private set; }
    /// <summary>
    /// 付与日時
    /// </summary>
    public string date { get; private set; }
    /// <summary>
    /// 付与日時分秒（ソート用）
    /// </summary>
    public uint lapsedData { get; private set; }



    /// <summary>
    /// 受け取り時メッセージ取得
    /// </summary>
    /// <returns></returns>
    public string getReceiveMessage()
    {
        // Replaces the closing phrase of the detail and puts mainTitle on its own line above it.
        string modifyDetail = this.detail.Replace( "プレゼントします", "受け取りました" );
        return this.mainTitle + "\n" + modifyDetail;
    }

    /// <summary>
    /// 補足メッセージ取得
    /// </summary>
    /// <param name="pData"></param>
    /// <returns></returns>
    static private string getMessage( PresentTableEntity pData )
    {
        string message = null;
        if( pData != null )
        {
            message = pData.Message;
        }
        // The result is never null, so callers can test Length directly.
        if( message == null ) message = string.Empty;

        return message;
    }

    /// <summary>
    /// プレゼントのカテゴリ変換
    /// </summary>
    /// <param name="pData"></param>
    /// <returns></returns>
    static private ItemIcon.Category convertCategoly( PresentTableEntity pData )
    {
        if( pData == null )
        {
            return ItemIcon.Category.None;
        }
        // A row with a non-null reference is converted from its PType.
        return convertCategoly( pData.PType );
    }

    /// <summary>
    /// プレゼントのカテゴリ変換
    /// </summary>
    /// <param name="pType"></param>
    /// <returns></returns>
    static public ItemIcon.Category convertCategoly( PresentTableEntity.PresentType pType )
    {
        // Any PresentType not listed maps to Category.None.
        switch( pType )
        {
        case PresentTableEntity.PresentType.Medal:
            return ItemIcon.Category.Medal;

        case PresentTableEntity.PresentType.Soul:
            return ItemIcon.Category.Soul;

        case PresentTableEntity.PresentType.Stone:
            return ItemIcon.Category.Stone;

        case PresentTableEntity.PresentType.Ticket:
            return ItemIcon.Category.Ticket;

        case PresentTableEntity.PresentType.Card:
            return ItemIcon.Category.Card;

        case PresentTableEntity.PresentType.FriendPoint:
            return ItemIcon.Category.FrientPt;

        case PresentTableEntity.PresentType.EventPoint:
            return ItemIcon.Category.EventPt;
        
        default:
            {
                return ItemIcon.Category.None;
            }
        }
    }

    /// <summary>
    /// アイテム名称と数量の取得
    /// </summary>
    /// <param name="pData"></param>
    /// <returns></returns>
    static private string getItemMessage( PresentData pData )
    {
        string itemName = null;
        string unit = null;
        // category holds an ItemIcon.Category value produced by convertCategoly, so it is cast
        // back here.
        ItemIcon.Category pCategory = (ItemIcon.Category)pData.category;
        itemName = ItemIcon.getIconViewName( pCategory, pData.category_sub );

        switch( pCategory )
        {
        case ItemIcon.Category.Stone:
        case ItemIcon.Category.Soul:
            unit = "個";
            break;

        case ItemIcon.Category.Medal:
        case ItemIcon.Category.Ticket:
        case ItemIcon.Category.TicketFrame:
        case ItemIcon.Category.Card:
            unit = "枚";
            break;

        case ItemIcon.Category.FrientPt:
        case ItemIcon.Category.EventPt:
            unit = "Pt";
            break;

        default:
            {
                unit = string.Empty;
            }
            break;
        }

        // When no view name is found the result stays null, and StringBuilder.Append then adds
        // nothing for the item part of the detail.
        if( itemName != null )
        {
            // For example, Medal with num 300 gives the name followed by "300枚".
            itemName = itemName + pData.num + unit;
        }
        return itemName;
    }

    /// <summary>
    /// 付与日付（経過日時）取得
    /// </summary>
    /// <param name="pData"></param>
    /// <returns></returns>
    private string getLapsedDateMessage( PresentTableEntity pData, out uint _lapsed )
    {
        _lapsed = 0;

        if( pData == null )
        {
            // A null row is labelled "0分前".
            return 0 + lapsedUnit[0];
        }

        System.TimeSpan elapsed = nowDate - pData.DateInsert;

        // Packs days, hours, and minutes as DDHHMM-style digits; 2 days 3 hours 5 minutes gives
        // 20305. Because hours stay below 100 and minutes below 100, larger values mean older
        // presents.
        _lapsed = (uint)(elapsed.Days * 10000 + elapsed.Hours * 100 + elapsed.Minutes);
        // Only the largest non-zero unit is shown: 2 days 3 hours gives "2日前", and less than a
        // minute gives "0分前".
        if( elapsed.Days > 0 )
        {
            return elapsed.Days.ToString() + lapsedUnit[2];
        }

        if( elapsed.Hours > 0 )
        {
            return elapsed.Hours.ToString() + lapsedUnit[1];
        }

        if( elapsed.Minutes > 0 )
        {
            return elapsed.Minutes.ToString() + lapsedUnit[0];
        }

        return 0 + lapsedUnit[0];
    }
}

/*
 * Writes the growing card's current HP into the label at "Hp Panel/Current Label", once in Start,
 * using a card application service on the master card dictionary. The label is found by its scene
 * path, not taken from this object.
 */
using UnityEngine;
using Sugoroku.Api.Db.User;
using Sugoroku.Card.Growing;

namespace Sugoroku.Card.Improvement.Widget
{
/// <summary>
/// 現在の体力値表示ラベルクラス
/// </summary>
public class CurrentHpLabel : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
	/// <summary>
    /// 開始メソッド
    /// 体力値表示ラベルの値を変更する。
    /// </summary>
    private void Start ()
    {
        CardApplicationController controller =
            GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
        
        CardApplicationContext context =
            GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
        
        CardGrowingContext growingContext =
            context.GetComponent<CardGrowingContext>();
        
        UserCardTableEntity userCardTableEntity = growingContext.GrowingCard;
        
        // 現在の体力値表示ラベルを取得する。
        UILabel currentHpLabel = GameObject.Find("Hp Panel/Current Label").GetComponent<UILabel>();
        
        CardApplicationService cardApplicationService =
            new CardApplicationService(context.MasterCardDictionary);
        // The "#,0" format groups digits; for example, 1500 shows as "1,500".
        currentHpLabel.text = cardApplicationService.GetCurrentHp(userCardTableEntity).ToString("#,0");
    }
    
    /// <summary>
    /// 更新メソッド
    /// </summary>
    private void Update ()
    {
    }
    #endregion
    
    
}
}

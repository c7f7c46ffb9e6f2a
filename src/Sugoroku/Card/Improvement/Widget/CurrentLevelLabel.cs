/*
 * Writes the growing card's Level into the label at "Level Panel/Current Label", once in Start;
 * the label is found by its scene path rather than on this object. Unlike the attack and HP
 * labels, it uses the raw field, with no service and no digit grouping.
 */
using UnityEngine;
using Sugoroku.Api.Db.User;
using Sugoroku.Card.Growing;

namespace Sugoroku.Card.Improvement.Widget
{
/// <summary>
/// 現在のLevel表示ラベルクラス
/// </summary>
public class CurrentLevelLabel : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
	/// <summary>
    /// 開始メソッド
    /// Level表示ラベルの値を変更する。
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
        
        // 現在のLevel表示ラベルを取得する。
        UILabel currentLevelLabel = GameObject.Find("Level Panel/Current Label").GetComponent<UILabel>();
        // Plain ToString is used, so a level of 1000 would show without a separator.
        currentLevelLabel.text = userCardTableEntity.Level.ToString();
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

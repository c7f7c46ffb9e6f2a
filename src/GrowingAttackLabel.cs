/*
 * Shows how much attack the pending growth adds. Both the base card and the growing card are run
 * through a growing service built on the master card dictionary, and the difference goes to a
 * label that is found by its scene path. This runs once, in Start; Update is empty.
 */
using UnityEngine;
using Sugoroku.Card;
using Sugoroku.Card.Growing;

/// <summary>
/// 成長後攻撃値表示ラベルクラス
/// </summary>
public class GrowingAttackLabel : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// 攻撃値表示ラベルの値を変更する。
    /// </summary>
    private void Start ()
    {
        Sugoroku.Card.CardApplicationController controller =
            GameObject.Find("Card Application Controller").GetComponent<Sugoroku.Card.CardApplicationController>();
        
        Sugoroku.Card.CardApplicationContext context =
            GameObject.Find("Card Application Context").GetComponent<Sugoroku.Card.CardApplicationContext>();
        
        CardGrowingContext growingContext =
            context.GetComponent<CardGrowingContext>();
        
        Sugoroku.Card.Growing.CardGrowingService cardGrowingService =
            new Sugoroku.Card.Growing.CardGrowingService(context.MasterCardDictionary);
        long baseAttack = cardGrowingService.GetCurrentAttack(growingContext.BaseCard);
        long growingAttack = cardGrowingService.GetCurrentAttack(growingContext.GrowingCard);
        
        UILabel movingAttackLabel = GameObject.Find("Attack Panel/Growing Panel/Growing Label").GetComponent<UILabel>();
        // Example: a base of 1200 and a growing value of 2450 give "+1,250". The "#,0" format
        // inserts thousands separators and drops any decimals.
        movingAttackLabel.text = "+" + (growingAttack - baseAttack).ToString("#,0");
    }
    
    /// <summary>
    /// 更新メソッド
    /// </summary>
    private void Update ()
    {
    }
    #endregion
    
    
}

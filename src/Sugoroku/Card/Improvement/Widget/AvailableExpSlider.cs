/*
 * In Start, sets this object's slider once to show how far the growing card is through its current
 * level. A growing card at max level fills the slider. Otherwise the value is the card's relative
 * current experience divided by its relative necessary experience, both taken from a growing
 * service on the master card dictionary.
 */
using UnityEngine;
using Sugoroku.Api.Data;
using Sugoroku.Api.Db;
using Sugoroku.Card.Growing;

namespace Sugoroku.Card.Improvement.Widget
{
/// <summary>
/// 強化可能経験値スライダー表示クラス
/// </summary>
public class AvailableExpSlider : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// 強化可能経験値スライダー値変更する。
    /// </summary>
    private void Start ()
    {
        CardApplicationContext context =
            GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
        CardGrowingContext growingContext = context.GetComponent<CardGrowingContext>();
        CardGrowingService cardGrowingService =
            new CardGrowingService(context.MasterCardDictionary);
        
        // 強化可能経験値スライダー
        UISlider availableExpSlider = gameObject.GetComponent<UISlider>();
        
        // マテリアルカードの獲得数を取得する。
        int materialCardCount = growingContext.GetMaterialCardCount();
        
        // 成長後のカードが最大Lvの場合はスライダーを満タンにし、
        // それ以外の場合は下記の法則で求まった値でスライダー値を変更する。
        // 【強化可能経験値】
        // 全体を1として、全体の必要経験値に対して自身がどれだけあるかを100分率にして表す。
        
        if(cardGrowingService.IsMaxLevel(growingContext.GrowingCard))
        {
            // A value of 1 is a full bar in the slider's 0 to 1 range.
            availableExpSlider.value = 1;
        }
        else
        {
            // 全体経験値を取得する。
            float necessaryExp = cardGrowingService.CalculateRelativeNecessaryExp(growingContext.GrowingCard);
            Debug.Log("Calculate necessary exp --> " + necessaryExp);
            
            // 現在の所持経験値を取得する。
            float currentExp = cardGrowingService.CalculateRelativeCurrentExp(growingContext.GrowingCard);
            // Example: 300 of 1,200 gives 0.25, a quarter-full bar. Both values are floats, so the
            // division below keeps the fraction.
            Debug.Log("Calculate current exp --> " + currentExp);
            
            // 現在の所持経験値が全体経験値に対して何%の分率になっているか取得する。
            availableExpSlider.value = currentExp / necessaryExp;
        }
    }
    #endregion
    
    
}
}

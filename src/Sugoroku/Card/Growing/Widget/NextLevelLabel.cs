/*
 * Writes the next level into this object's label, once in Start, using a growing service on the
 * master card dictionary. Without material cards, it shows the base level plus one, or the maximum
 * if the card is already there. With materials, it takes the level the materials reach and shows
 * one above that, or the maximum when that level equals it.
 */
using UnityEngine;
using Sugoroku.Api.Data;
using Sugoroku.Api.Db;

namespace Sugoroku.Card.Growing.Widget
{
/// <summary>
/// カード強化画面での次Lvラベルクラス
/// </summary>
public class NextLevelLabel : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// 次Lvラベルの値を変更する。
    /// </summary>
    private void Start ()
    {
        // 進行中のカード強化ロジッククラスを作成する。
        CardApplicationContext context =
            GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
        CardGrowingContext growingContext = context.GetComponent<CardGrowingContext>();
        CardGrowingService cardGrowingService =
            new CardGrowingService(context.MasterCardDictionary);
        
        // 次Lvラベルを取得する。
        UILabel nextLevelLabel = gameObject.GetComponent<UILabel>();
        
        // マテリアルカードの獲得数を取得する。
        int materialCardCount = growingContext.GetMaterialCardCount();
        
        // マテリアルカードの獲得数が0個以下の場合、
        // 基礎カードのレベルが最大値か否かを判定して
        // 次Lvラベルの値を変更する。
        if(materialCardCount <= 0)
        {
            if(cardGrowingService.IsMaxLevel(growingContext.BaseCard))
            {
                // At max level, the label repeats the maximum rather than a higher number.
                nextLevelLabel.text = cardGrowingService.GetMaxLevel(growingContext.BaseCard).ToString();
            }
            else
            {
                // Example: a level 7 card below its maximum shows 8.
                nextLevelLabel.text = (growingContext.BaseCard.Level + 1).ToString();
            }
        }
        // マテリアルカードの獲得数が1個以上の場合、
        // マテリアルカードから次Lvが取得できるか否かを判定して
        // 次Lvラベルの値を変更する。
        // ただし、最大Lvを超えないようにする
        else
        {
            uint nextLevel = cardGrowingService.CalculateLevelFromCards(growingContext.BaseCard, growingContext.MaterialCardList);
            uint maxLevel = cardGrowingService.GetMaxLevel(growingContext.BaseCard);
            // Example: materials that reach level 18 of a 30 maximum show 19, while reaching 30
            // shows 30.
            if(nextLevel == maxLevel)
            {
                nextLevelLabel.text = maxLevel.ToString();
            }
            else
            {
                nextLevelLabel.text = (nextLevel + 1).ToString();
            }
        }
        
        Debug.Log("NextLevelLabel.text --> " + nextLevelLabel.text);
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

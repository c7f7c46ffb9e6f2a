/*
 * Fills this object's label, once in Start, with the experience still needed, using a growing
 * service on the master card dictionary. With no material cards, it shows the base card's gap to
 * the absolute threshold, or 0 if the card is at max level. With materials, it also subtracts
 * their experience and clamps the result at 0. It shows 0 instead when the next level would pass
 * the maximum.
 */
using UnityEngine;
using Sugoroku.Api.Data;
using Sugoroku.Api.Db;

namespace Sugoroku.Card.Growing.Widget
{
/// <summary>
/// 必要経験値ラベルの表示クラス
/// </summary>
public class NecessaryExpLabel : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// 必要経験値ラベルの値を変更する。
    /// </summary>
    private void Start ()
    {
        // 進行中のカード強化ロジッククラスを作成する。
        CardApplicationContext context =
            GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
        CardGrowingContext growingContext = context.GetComponent<CardGrowingContext>();
        CardGrowingService cardGrowingService =
            new CardGrowingService(context.MasterCardDictionary);
        
        // 必要経験値ラベルを取得する。
        UILabel necessaryExpLabel = gameObject.GetComponent<UILabel>();
        
        // マテリアルカードの獲得数を取得する。
        int materialCardCount = growingContext.GetMaterialCardCount();
        
        // マテリアルカードの獲得数が0個以下の場合、
        // 基礎カードのレベルが最大値かどうかを判定する。
        if(materialCardCount <= 0)
        {
            // 基礎カードのレベルが最大値の場合、
            // 必要経験値を0で表示させる。
            if(cardGrowingService.IsMaxLevel(growingContext.BaseCard))
            {
                // 0.ToString("#,0") yields "0", in the same format as the other branches.
                necessaryExpLabel.text = 0.ToString("#,0");
            }
            // 基礎カードのレベルが最大値でない場合、
            // 必要経験値を、(最大経験値 - 自カードの獲得経験値) を表わして表示させる。
            else
            {
                
                // Example: an absolute threshold of 5,000 and a card Exp of 3,200 show "1,800".
                long necessaryExp =
                    cardGrowingService.CalculateAbsoluteNecessaryExp(growingContext.BaseCard)
                        - growingContext.BaseCard.Exp;
                
                necessaryExpLabel.text = necessaryExp.ToString("#,0");
            }
        }
        // マテリアルカードの獲得数が1個以上の場合、
        // 基礎カードの次のレベルが最大値を超えるかどうかを判定する。
        else
        {
            // 基礎カードの次のレベルが最大値を超える場合、
            // 必要経験値を0で表示させる。
            uint endLevel = growingContext.BaseCard.Level + 1;
            uint maxLevel = cardGrowingService.GetMaxLevel(growingContext.BaseCard);
            // Example: level 29 with a max of 30 gives an endLevel of 30, which is not above the
            // max, so the experience branch runs. At level 30 the label shows 0.
            if(endLevel > maxLevel)
            {
                necessaryExpLabel.text = 0.ToString("#,0");
            }
            // 基礎カードの次のレベルが最大値を超えない場合、
            // 必要経験値を、(最大経験値 - (自カードの獲得経験値 + 素材カードの経験値)) を表わして表示させる。
            else
            {
                long baseExp = growingContext.BaseCard.Exp;
                long materialExp =
                    cardGrowingService.CalculateExpFromCards(growingContext.BaseCard, growingContext.MaterialCardList);
                
                long necessaryExp =
                    cardGrowingService.CalculateAbsoluteNecessaryExp(growingContext.BaseCard)
                        - (baseExp + materialExp);
                // Materials worth more than the gap make the value negative. For example, a
                // threshold of 5,000, an Exp of 3,200 and materials worth 2,500 give -700, which
                // is shown as 0.
                if(necessaryExp < 0)
                {
                    necessaryExp = 0;
                }
                
                necessaryExpLabel.text = necessaryExp.ToString("#,0");
                
            }
        }
        
        Debug.Log("NecessaryExpLabel.text --> " + necessaryExpLabel.text);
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

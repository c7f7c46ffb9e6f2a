/*
 * Writes the level gain of the pending growth into this object's label, but only when at least one
 * material card is chosen. The gain is the growing card's level minus the base card's level. When
 * there is no material or no gain, the label keeps the text it was given in the scene.
 */
using UnityEngine;
using Sugoroku.Api.Data;
using Sugoroku.Api.Db;

namespace Sugoroku.Card.Growing.Widget
{
/// <summary>
/// 強化プレビューモード表示時のレベルの伸び画像
/// </summary>
public class GrowingLevelLabel : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// 強化プレビューモード表示時のレベルの伸びを表示する。
    /// </summary>
    private void Start ()
    {
        CardApplicationContext context =
            GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
        CardGrowingContext growingContext = context.GetComponent<CardGrowingContext>();
        
        // マテリアルカードの獲得数を取得する。
        int materialCardCount = growingContext.GetMaterialCardCount();

        // マテリアルカードの獲得数が1個以上だったら、強化プレビューモード表示時のレベルの伸びを表示する。
        if(materialCardCount >= 1)
        {
            CardGrowingService growingService = new CardGrowingService(context.MasterCardDictionary);
            
            // 元のカードのレベルを取得する。
            long baseLevel = growingContext.BaseCard.Level;

            // 最終カードのレベルを取得する。
            long endLevel = growingContext.GrowingCard.Level;
            
            // レベルの伸びを計算する。
            long levelDiff = endLevel - baseLevel;
            // Only positive gains are written. For example, base 10 and growing 14 give "+4",
            // while equal levels leave the label unchanged.
            if(levelDiff > 0)
            {
                // レベルのテキストを取得する。
                UILabel levelLabel = gameObject.GetComponent<UILabel>();
                levelLabel.text = "+" + levelDiff.ToString();
            }
        }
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

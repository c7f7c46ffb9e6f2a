/*
 * Writes the base card's maximum level into this object's label, once, in Start. The value comes
 * from a card application service built on the master card dictionary. The application context and
 * the growing context are both taken from the same "Card Application Context" object.
 */
using UnityEngine;
using Sugoroku.Api.Data;
using Sugoroku.Api.Db;

namespace Sugoroku.Card.Growing.Widget
{
/// <summary>
/// 最大Lv表示ラベルの表示クラス
/// </summary>
public class MaxLevelLabel : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// 最大Lv表示ラベルの値を変更する。
    /// </summary>
    private void Start ()
    {
        CardApplicationContext context =
            GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
        
        // カードのロジッククラスを作成する。
        CardApplicationService cardApplicationService = new CardApplicationService(context.MasterCardDictionary);
        
        // 基礎カードの最大Lv表示ラベルの値を取得する。
        CardGrowingContext growingContext =
            GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
        // The limit is asked for BaseCard, not GrowingCard.
        uint maxLevel = cardApplicationService.GetMaxLevel(growingContext.BaseCard);
        
        // 最大Lv表示ラベル
        UILabel maxLevelLabel = gameObject.GetComponent<UILabel>();
        maxLevelLabel.text = maxLevel.ToString();
        
        Debug.Log("Max level --> " + maxLevelLabel.text);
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

/*
 * Shows this object only when the growing card's BoostSameSync is higher than the base card's.
 * Both values come from the growing context on the shared context object, and the check runs once,
 * in Start.
 */
using UnityEngine;
using Sugoroku.Api.Data;
using Sugoroku.Api.Db;

namespace Sugoroku.Card.Growing.Widget
{
/// <summary>
/// プレビューモードで限界突破度が伸びる場合のみ、
/// 2DSpriteを表示する。
/// </summary>
public class BeyondMaxLevel2DSprite : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// </summary>
    private void Start ()
    {
        CardGrowingContext growingContext =
            GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
        
        long baseBoostSameSync = growingContext.BaseCard.BoostSameSync;
        long growingBoostSameSync = growingContext.GrowingCard.BoostSameSync;
        
        long diff = growingBoostSameSync - baseBoostSameSync;
        
        // A zero or negative difference hides the sprite; for example, 3 to 3 gives 0.
        if(diff <= 0)
        {
            gameObject.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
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

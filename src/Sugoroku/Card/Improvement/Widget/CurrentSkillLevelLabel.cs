/*
 * Writes the growing card's BoostSkillLv into the label at "Skill Level Panel/Current Label", once
 * in Start. The card is taken from the growing context on the "Card Application Context" object.
 */
using UnityEngine;
using Sugoroku.Card.Growing;

namespace Sugoroku.Card.Improvement.Widget
{
/// <summary>
/// 現在のスキルLevel表示ラベルクラス
/// </summary>
public class CurrentSkillLevelLabel : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
	/// <summary>
    /// 開始メソッド
    /// スキルLevel表示ラベルの値を変更する。
    /// </summary>
    private void Start ()
    {
        CardGrowingContext growingContext =
            GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
        
        // 成長後のカードのユーザカードテーブルEntityを取得する。
        Sugoroku.Api.Db.User.UserCardTableEntity userCardTableEntity = growingContext.GrowingCard;
        
        // 現在のスキルLevel表示ラベルを取得する。
        UILabel currentSkillLevelLabel = GameObject.Find("Skill Level Panel/Current Label").GetComponent<UILabel>();
        // The skill level is shown raw, with no formatting. Update does nothing, so later changes
        // are not reflected.
        currentSkillLevelLabel.text = userCardTableEntity.BoostSkillLv.ToString();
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

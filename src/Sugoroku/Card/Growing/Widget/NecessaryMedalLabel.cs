/*
 * Shows the medals the growth costs, and makes the label pulse when the user holds fewer medals
 * than that. Start computes the cost from the base and material cards, writes it, widens the label
 * by its digit count and shifts the sibling caption left. Update then reads the user's medal count
 * on each frame and fades the label's green and blue between 1.0 and 0.3. The waitTime and redText
 * fields carry the fade phase from frame to frame.
 */
using UnityEngine;
using Sugoroku.Api.Data;
using Sugoroku.Api.Db;

namespace Sugoroku.Card.Growing.Widget
{
/// <summary>
/// 必要メダルラベルの表示クラス
/// </summary>
public class NecessaryMedalLabel : MonoBehaviour
{
    #region インスタンス変数
    /// <summary>
    /// 待ち時間
    /// </summary>
    private float waitTime;
    
    /// <summary>
    /// 強化に必要な必要メダル
    /// </summary>
    private long necessaryMedal;
    
    /// <summary>
    /// 赤文字か否か
    /// </summary>
    private bool redText = true;
    #endregion

    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// 必要メダルラベルの値を変更する。
    /// </summary>
    private void Start ()
    {
        CardApplicationContext context =
            GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
        CardGrowingService cardGrowingService = new CardGrowingService(context.MasterCardDictionary);
        
        // 必要メダルラベル
        CardGrowingContext growingContext =
            GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
        // The cost is kept in a field because Update compares it with the held medals on each
        // frame.
        this.necessaryMedal =
            cardGrowingService.CalculateMedalFromCards(growingContext.BaseCard, growingContext.MaterialCardList);
        UILabel necessaryMedalLabel = gameObject.GetComponent<UILabel>();
        necessaryMedalLabel.text = necessaryMedal.ToString("#,0");
        
        Debug.Log("Necessary Medal --> " + necessaryMedalLabel.text);
        
        // 必要メダルラベルの横幅を変更する。
        int necessaryMedalLength = necessaryMedal.ToString().Length;
        // Example: a cost of 12500 has 5 digits, so the width becomes 100. The digit count is
        // taken without separators.
        necessaryMedalLabel.width = necessaryMedalLength * 20;
        
        // 必要メダルキャプションラベルの位置を変更する。
        Transform necessaryMedalCaptionLabelTransform = gameObject.transform.parent.FindChild("Caption Label");
        // The caption moves 0.04 units left for each digit, for example 0.2 for five digits.
        necessaryMedalCaptionLabelTransform.position =
            new Vector2(necessaryMedalCaptionLabelTransform.position.x - (necessaryMedalLength * 0.04f),
                necessaryMedalCaptionLabelTransform.position.y);
    }
    
    /// <summary>
    /// 更新メソッド
    /// 必要メダルが所持メダルを超える場合にハイライト表示させる。
    /// </summary>
    private void Update ()
    {
        UserApiBroker userApiBroker =
            GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();
        long havingMedal = userApiBroker.userStatusTableEntity.Medal;
        
        UILabel necessaryMedalLabel = gameObject.GetComponent<UILabel>();
        
        // 必要メダルが足りない場合は
        if(havingMedal < necessaryMedal)
        {
            // 必要メダルラベルを赤文字でハイライト表示させる。
            waitTime += Time.deltaTime;
            float color = 1.0f;
            if(redText)
            {
                // Over time, green and blue fall from 1.0 toward 0.3, which makes the text redder.
                // For example, a waitTime of 0.75 gives 0.5.
                color = 1.0f - (waitTime / 1.5f);
            }
            else
            {
                color = 0.3f + (waitTime / 1.5f);
            }
            
            // At the end of each half, the phase flips and waitTime restarts, so the color swings
            // between 0.3 and 1.0.
            if(color < 0.3f && redText)
            {
                redText = false;
                color = 0.3f;
                waitTime = 0.0f;
            }
            else if(1.0f < color && !redText)
            {
                redText = true;
                color = 1.0f;
                waitTime = 0.0f;
            }
            // Red and alpha stay at 1.0. When the user has enough medals this block is skipped, so
            // the last color that was set remains.
            necessaryMedalLabel.color = new Color(1.0f, color, color, 1.0f);
        }
    }
    #endregion
    
    
}
}

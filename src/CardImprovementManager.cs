/*
 * On start, turns footer touch on, then at tutorial progress 42 turns off the "OK Button" and
 * footer touch again.
 */
using UnityEngine;
using Sugoroku.Card.Growing;

/// <summary>
/// カード強化マネージャクラス
/// </summary>
public class CardImprovementManager : MonoBehaviour
{

    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// </summary>

    private void Start ()
    {
        // Touch is enabled first so the tutorial branch below can override it.
        FooterConfig.IsEnableTouch = true;
        if(GlobalTutorial.IsTutorial && GlobalTutorial.Progress == 42)
        {
            CardMenuManager.ButtonOff("OK Button");
            FooterConfig.IsEnableTouch = false;
        }
    }
    
    #endregion
    
    
}

/*
 * Handles the back button of the growing screen. A click clears the confirmation helper's
 * goGrowingFlag and then asks the controller to go back a scene, unless IsPressedPositive or
 * IsLocked is set. PositiveButton sets IsPressedPositive while it is held and sets IsLocked once
 * growth starts.
 */
using UnityEngine;
using Sugoroku.Card.Widget;

namespace Sugoroku.Card.Growing.Widget
{
/// <summary>
/// 戻るボタンの表示クラス
/// </summary>
public class NegativeButton : MonoBehaviour
{
    #region プロパティ
    /// <summary>
    /// 肯定ボタンを押下したか否か
    /// </summary>
    /// <value><c>true</c> if is pressed positive; otherwise, <c>false</c>.</value>
    public bool IsPressedPositive{ get; set; }
    
    /// <summary>
    /// ボタンをロックするか否か
    /// </summary>
    public bool IsLocked { get; set; }
    #endregion

    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// </summary>
    private void Start ()
    {
        // Each instance starts unlocked; the growth step of the positive button sets the lock to
        // true.
        IsLocked = false;
    }
    
    /// <summary>
    /// 更新メソッド
    /// </summary>
    private void Update ()
    {
    }
    #endregion
    
    #region
    /// <summary>
    /// クリックイベントハンドラ
    /// </summary>
    private void OnClick()
    {
        CardConfirmationViewHelper confirmationViewHelper = GameObject.Find("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper>();
        // The flag is cleared on every click, before the checks, so even a click that is then
        // ignored resets it.
        confirmationViewHelper.goGrowingFlag = false;
        
        Debug.Log("Clicked --> " + gameObject.name);
        
        // 肯定ボタンを押下中の場合は、戻るボタンを押下できない。
        if(IsPressedPositive)
        {
            return;
        }
        // ロックされている場合は、戻るボタンを押下できない。
        if(IsLocked)
        {
            return;
        }
        
        CardApplicationController controller =
            GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
    
        controller.BackScene();
    }
    #endregion
    
    
}
}

/*
 * In Start, sets this object's label to a fixed caption for the confirm action, replacing the text
 * given in the scene.
 */
using UnityEngine;

namespace Sugoroku.Card.Growing.Widget
{
/// <summary>
/// 決定ラベルの表示クラス
/// </summary>
public class PositiveLabel : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// </summary>
    private void Start ()
    {
        UILabel positiveLabel = gameObject.GetComponent<UILabel>();
        positiveLabel.text = "合成する";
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

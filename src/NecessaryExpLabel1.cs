using UnityEngine;
using Sugoroku.Api.Data;
using Sugoroku.Api.Db;

using Sugoroku.Card.Improvement;

/// <summary>
/// カード強化画面での必要経験値ラベルクラス
/// </summary>
public class NecessaryExpLabel1 : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// </summary>
    private void Start ()
    {
    }
    
    /// <summary>
    /// 更新メソッド
    /// </summary>
    private void Update ()
    {
    }
    #endregion
    
    
}

/*
 * In Start, shows this panel only when the growing context holds at least one material card, and
 * hides it otherwise. The stat-up preview therefore appears only when there is something to grow
 * with.
 */
using UnityEngine;
using Sugoroku.Api.Data;
using Sugoroku.Api.Db;

namespace Sugoroku.Card.Growing.Widget
{
/// <summary>
/// 能力値アップ強化プレビュー画像の表示・非表示クラス
/// </summary>
public class GrowingPanel : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// 能力値アップ強化プレビュー画像の表示・非表示を行う。
    /// </summary>
    private void Start ()
    {
        CardGrowingContext context =
            GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
        
        // マテリアルカードの獲得数を取得する。
        int materialCardCount = context.GetMaterialCardCount();

        // マテリアルカードの獲得数が0個以下だったら、強化プレビュー画像がInvisibleになる。
        if(materialCardCount <= 0)
        {
            // A count of zero hides the panel, and so does any negative count.
            gameObject.SetActive(false);
        }
        // マテリアルカードの獲得数が1個以上だったら、強化プレビュー画像がVisibleになる。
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

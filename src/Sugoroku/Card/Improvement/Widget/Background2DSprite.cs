/*
 * A click anywhere on this background logs the object name and asks the card application
 * controller to go back a scene.
 */
using UnityEngine;

namespace Sugoroku.Card.Improvement.Widget
{
/// <summary>
/// 画面をタッチした際に詳細ビューを消すようにする
/// </summary>
public class Background2DSprite : MonoBehaviour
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

    #region UI関連のイベントディスパッチメソッド
    /// <summary>
    /// クリックイベントハンドラ
    /// </summary>
    private void OnClick()
    {
        Debug.Log("Clicked --> " + gameObject.name);

        CardApplicationController controller =
            GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
        // Unlike the other back paths in these widgets, no colliders are disabled first.
        controller.BackScene();
    }
    #endregion
}
}

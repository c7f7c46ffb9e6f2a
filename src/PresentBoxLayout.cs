/*
 * Runs once, after the first frame's updates. It places the present-box header just below the sub
 * header, hands the list manager the height left between the header and the footer, and then
 * removes itself.
 */
using UnityEngine;

/// <summary>
/// プレゼントボックス画面のレイアウト調整
/// </summary>
public class PresentBoxLayout : MonoBehaviour
{
    /// <summary>
    /// Optional; when it is null, the list starts directly below the sub header.
    /// </summary>
    public PresentBoxHeader pbHeader;

    void LateUpdate()
    {
        // 画面サイズとヘッダーの高さ
        Vector2 screenSize = MapUIViewPoint.getUIScreenSize();
        float topHeight = SubHeader.Instance.getViewHeight();
        if( pbHeader != null )
        {
            pbHeader.setTopY( screenSize.y * 0.5f - (topHeight + 8f) );
            // The header height plus a 16-unit gap is added to the space taken at the top.
            topHeight += pbHeader.getViewHeight() + 16f;
        }

        // フッターを除いた表示領域
        float bottomHeight = SubFooter.Instance.getViewHeight();
        // For example, screen 1136, sub header 100, header 60, footer 100: the top is 176, the
        // view is 860, and the center passed is 568 - 176 - 430 = -38.
        float viewHeight = screenSize.y - (topHeight + bottomHeight);
        SingletonMonoBehaviour<PresentBoxListManager>.Instance.setViewArea( screenSize.y * 0.5f - topHeight - viewHeight * 0.5f, viewHeight );

        // 一度だけ調整する
        Destroy( this );
    }
}

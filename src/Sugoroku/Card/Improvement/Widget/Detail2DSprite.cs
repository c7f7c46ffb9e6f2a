/*
 * Shows the growing card's character image on this object and returns to the previous scene on
 * click. Start first anchors the sprite to the main header's Base object, then loads the image for
 * the card id, wraps it in a sprite and assigns it. OnClick calls SetAllCollider with false on UI
 * Root, when that object is found, before going back.
 */
using UnityEngine;
using Sugoroku.Card.Growing;

namespace Sugoroku.Card.Improvement.Widget
{
/// <summary>
/// カード詳細画面でのカード画像クラス
/// </summary>
public class Detail2DSprite : MonoBehaviour
{
    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// カード画像を表示する。
    /// </summary>
    private void Start ()
    {
        GameObject baseTransform = GameObject.Find("UnDestroyObjects/MainHeader/Base");
        
        // カード画像の位置を変更する。
        UIAnchor cardImageAnchor = gameObject.GetComponent<UIAnchor>();
        // The container is found by a path under "UnDestroyObjects"; if that path is not found,
        // the container is set to null.
        cardImageAnchor.container = baseTransform;
        
        CardApplicationController controller =
            GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
        
        CardGrowingContext growingContext =
            GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
        
        // キャラクターの画像を取得する。
        Texture2D cardTexture = CardUtility.LoadCharacterImage(growingContext.GrowingCard.CardId);
        // The sprite spans the whole texture, with its pivot at the bottom-left, at 100 pixels per
        // unit, like the material slot thumbnails.
        Sprite cardAsset =
            Sprite.Create(
                cardTexture,
                new Rect(0f, 0f, cardTexture.width, cardTexture.height),
                new Vector2(0f, 0f),
                100.0f
            );
        
        // カード画像の表示
        UI2DSprite cardSprite = gameObject.GetComponent<UI2DSprite>();
        cardSprite.sprite2D = cardAsset;
        cardSprite.depth = 0xFF;
        
        // カード画像のメモリ解放
        cardTexture = null;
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
        
        GameObject uiRoot = GameObject.Find("UI Root");
        if(uiRoot != null)
        {
            SceneTransit.SetAllCollider(uiRoot, false);
        }
        
        CardApplicationController controller =
            GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();

        controller.BackScene();
    }
    #endregion
}
}

/*
 * Drives one material card slot. In Start it reads a slot index from the end of the object name;
 * if the growing context has enough material cards, it fills the slot's sprite with that card's
 * thumbnail. A press starts a coroutine that measures how long the press lasts. A press of at
 * least 0.2 seconds counts as a long press and opens the card detail for that slot. A shorter
 * press hands the current material list to the card list singleton and fades to the card list
 * scene. OnPress and the coroutine share the isPressed field.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;
using Sugoroku.Card.List;

namespace Sugoroku.Card.Growing.Widget
{
/// <summary>
/// マテリアルカードクラス
/// </summary>
public class MaterialCard2DSprite : MonoBehaviour
{
    #region インスタンス変数
    /// <summary>
    /// プレス中か否か
    /// </summary>
    private bool isPressed;
    #endregion

    #region コンポーネントのライフサイクルイベント
    /// <summary>
    /// 開始メソッド
    /// マテリアルカードの画像を明示する。
    /// </summary>
    private void Start ()
    {
        // The slot index comes from the object name. For example, "Material Card 2D Sprite3"
        // leaves "3" once the prefix is removed, so the index is 3. If anything other than a
        // number is left over, int.Parse throws.
        CardGrowingContext context =
            GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
        
        // 文字列先頭の「Material Card 2D Sprite」を消去したら、indexが取得することができる。
        int cardIndex = int.Parse(
            System.Text.RegularExpressions.Regex.Replace(gameObject.name, @"^Material Card 2D Sprite", string.Empty));
        
        // マテリアルカードの取得数が指定のindex個以上だったら、マテリアルカードの画像を表示する。
        if(context.GetMaterialCardCount() >= cardIndex)
        {
            // マテリアルカードのユーザカードテーブルEntityを取得する。
            UserCardTableEntity userCardTableEntity =  context.ElementAt(cardIndex);
            
            // マテリアルカードのサムネイル画像を作成する。
            Texture2D thumbnailTexture = CardUtility.LoadThumbnailImage(userCardTableEntity.CardId);
            // The sprite covers the whole texture, with its pivot at the bottom-left corner and
            // 100 pixels per unit.
            Sprite thumbnailAsset =
                Sprite.Create(
                    thumbnailTexture,
                    new Rect(0f, 0f, thumbnailTexture.width, thumbnailTexture.height),
                    new Vector2(0f, 0f),
                    100.0f
                );
            
            // マテリアルカード画像の表示
            UI2DSprite thumbnailSprite = gameObject.GetComponent<UI2DSprite>();
            thumbnailSprite.sprite2D = thumbnailAsset;
            // In NGUI, a higher depth draws on top, so 0xFF puts the thumbnail above lower-depth
            // widgets.
            thumbnailSprite.depth = 0xFF;
            
            // マテリアルカードのサムネイル画像のメモリ解放
            thumbnailTexture = null;
        }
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
    /// プレスイベントハンドラ
    /// ロングプレスとクリックを判別する。
    /// </summary>
    /// <param name="isPressed">Is pressed.</param>
    private void OnPress(bool isPressed)
    {
        Debug.Log("Pressed --> " + gameObject.name);
        Debug.Log("isPressed --> " + isPressed);
        
        // The value is stored so the running coroutine sees a release on the next frame and can
        // stop early.
        this.isPressed = isPressed;
        
        if(isPressed)
        {
            // Each press-down starts a new coroutine; a release only updates the field.
            StartCoroutine(CheckPressTime());
        }
    }
    #endregion
    
    #region メソッド
    /// <summary>
    /// プレスを検知する時間を取得する。
    /// 
    /// ロングプレスか否か
    /// </summary>
    /// <returns>The press time.</returns>
    public IEnumerator CheckPressTime()
    {
        float startTime = Time.time;
        // The loop yields one frame at a time while the press is held and under 0.2 seconds. It
        // decides on the first frame where either condition no longer holds.
        while(true)
        {
            // 押してから 0.2秒経ってない場合
            if(isPressed && Time.time - startTime < 0.2f)
            {
                yield return null;
            }
            // 押してから 0.2秒経過した場合
            else
            {
                // ロングプレス
                if(Time.time - startTime >= 0.2f)
                {
                    // A long press fires as soon as 0.2 seconds pass, even while the finger is
                    // still down. A release at 0.1 seconds goes to the click branch instead.
                    Debug.Log("LongPress !");
                    ExecuteLongPressEvent();
                }
                // プレスの場合
                else
                {
                    Debug.Log("Click !");
                    ExecuteClickEvent();
                }
                
                // The shared field is reset so the next OnPress starts from a clear state.
                isPressed = false;
                break;
            }
        }
    }
    
    /// <summary>
    /// ロングプレスする
    /// </summary>
    private void ExecuteLongPressEvent()
    {
        // This repeats the name-to-index parse from Start, so renaming the slot object affects
        // both.
        CardGrowingContext context =
            GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
        
        // 文字列先頭の「Material Card 2D Sprite」を消去したら、indexが取得することができる。
        int cardIndex = int.Parse(
            System.Text.RegularExpressions.Regex.Replace(gameObject.name, @"^Material Card 2D Sprite", string.Empty));
        
        // マテリアルカードの取得数が指定のindex個以上だったら、カード詳細を表示する。
        if(context.GetMaterialCardCount() >= cardIndex)
        {
            // マテリアルカードのユーザカードテーブルEntityを取得する。
            UserCardTableEntity userCardTableEntity =  context.ElementAt(cardIndex);
            
            CardApplicationController controller =
                GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
            controller.LoadCardDetail(userCardTableEntity);
        }
    }
    
    /// <summary>
    /// クリックイベントをまとめる
    /// </summary>
    private void ExecuteClickEvent()
    {
        // SetAllCollider is called with false on UI Root, when that object is found, before the
        // scene change begins.
        GameObject uiRoot = GameObject.Find("UI Root");
        if(uiRoot != null)
        {
            SceneTransit.SetAllCollider(uiRoot, false);
        }

        CardGrowingContext context =
            GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();

        CardListController cardList =
            SingletonMonoBehaviour<CardListController>.Instance;

        // The new list holds the same entities as MaterialCardList, in the same order, and is what
        // the card list receives.
        IList<UserCardTableEntity> userCardTableEntityList = new List<UserCardTableEntity>();
        foreach (UserCardTableEntity item in context.MaterialCardList)
        {
            userCardTableEntityList.Add(item);
        }

        cardList.SetSelectionCardList(userCardTableEntityList);

        // カードの一覧選択モードの設定をする為ここで設定し、カードリストシーン終了時にfalseにする
        cardList.IsClickedExecute = false;

        CardApplicationController controller =
            GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
        // The scene name is pushed on the controller before the fade to "card_list" starts.
        controller.PushCardScene("card_growing");
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("card_list", ConstManager.FADE_INOUT_SPD);
    }
    #endregion
}
}

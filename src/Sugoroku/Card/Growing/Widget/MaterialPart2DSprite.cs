/*
 * Handles a tap on the material parts area by switching to the card list to choose materials. The
 * steps are the same as a short press on a material card slot. It calls SetAllCollider with false
 * on UI Root when that object is found. It copies the growing context's material cards into a new
 * list for the card list singleton and clears the singleton's IsClickedExecute. Finally it pushes
 * "card_growing" on the controller and fades to "card_list".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;
using Sugoroku.Card.List;

namespace Sugoroku.Card.Growing.Widget
{
/// <summary>
/// マテリアルパーツクラス
/// </summary>
public class MaterialPart2DSprite : MonoBehaviour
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
        
        GameObject uiRoot = GameObject.Find("UI Root");
        if(uiRoot != null)
        {
            SceneTransit.SetAllCollider(uiRoot, false);
        }
        
        CardGrowingContext context =
            GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
        
        CardListController cardList =
            SingletonMonoBehaviour<CardListController>.Instance;
        
        // The new list holds the same entities, in the same order, as MaterialCardList.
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
        controller.PushCardScene("card_growing");
        SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("card_list", ConstManager.FADE_INOUT_SPD);
    }
    #endregion
}
}

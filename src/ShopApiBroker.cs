/*
 * Sends shop requests through the base GetJSON coroutine. The stamina recover and card slot
 * requests share RespondGet. On success it updates user status and stone count on other brokers
 * found by GameObject name, refreshes the header and replaces the Menu window with an OK popup. On
 * failure it picks a dialog by error code. The item list, soul trade list and buy requests keep
 * the caller's strategy in a field and hand it either apiException via Fail or the parsed result
 * via Execute. The dialog callbacks restore Menu colliders and footer touch and destroy their
 * dialog by its GameObject name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Sugoroku.AppCommon;
using Sugoroku.Api.Db.User;

using Sugoroku.AppCommon.Footer;
using Sugoroku.Api.Shop;

public class ShopApiBroker : Sugoroku.Api.ApiBroker
{
    private const string PATH_SHOP_RECOVER = "shop/recover";
    private const string PATH_SHOP_CARDSLOT = "shop/cardslot";
    private const string PATH_SHOP_ITEMLIST = "shop/itemlist";
    private const string PATH_SHOP_SOULLIST = "shop/soultradelist";
    private const string PATH_SHOP_BUY = "shop/buy";

    public UserStatusTableEntity userStatusTableEntity { get; set; }

    private IShopItemListStrategy shopItemListStorategy;
    private IShopSoulListStrategy shopSoulListStorategy;
    private IShopBuyStrategy shopBuyStorategy;

    private PopupOkMenu okmenu;

    /// <summary>
    /// Close callback of the success popup. It relies on okmenu having been set by the success path
    /// of RespondGet. The Menu object may be absent, but UI Root is looked up without a null check.
    /// </summary>
    private void SelfDestroy() {
        Destroy(okmenu.gameObject);
        if ( GameObject.Find( "Menu" ) )
        {
            GameObject.Find( "Menu" ).GetComponent<ShopMainMenu>().SetCollider( true );
        }
        GameObject.Find( "UI Root" ).GetComponent<UIRootUndestroy>().SetCollider( true );
    }

    /// <summary>
    /// Close-button callback of the same popup; it only hands control to the popup's WaitFinish.
    /// </summary>
    private void ButtonOver() {
        okmenu.WaitFinish();
    }

    private void RespondGet(string json)
    {
        // A null deserialization result is the only signal of failure here; the success and
        // failure branches both test it.
        IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize(json);

        //Success処理
        if (jsonDictionary != null)
        {
            foreach(string key in jsonDictionary.Keys){
                // Only the user_status and stone keys are acted on; any other key in the response
                // is ignored.
                if (key == "user_status")
                {
                    GameObject.Find("User Api Broker").GetComponent<UserApiBroker>().SetUserStatus((IDictionary)jsonDictionary[key]);
                }
                else if (key == "stone")
                {

                    IDictionary dic = (IDictionary)jsonDictionary[key];
                    // Convert.ToInt32 accepts whichever numeric type the deserializer produced for
                    // stone_num.
                    GameObject.Find("User Api Stone").GetComponent<UserStoneApiBroker>().userStoneTableEntity.StoneNum = System.Convert.ToInt32(dic["stone_num"]);
                }
            }
        }

        //Failure処理(回復の場合)
        if (jsonDictionary == null)
        {
            // Error code 40801 shows a notice that stamina is already full. Code 40802 shows a
            // holding-limit notice. Any other code falls through to the Yes/No prompt to buy
            // stones.
            if (apiException.GetErrorCode() == 40801)
            {
                if (GameObject.Find("Menu"))
                {
                    GameObject.Find("Menu").GetComponent<ShopMainMenu>().WindowDestroy();
                }

                PopupOkMenu popupOk = PopupOkMenu.createInstance();
                // This name lets OnNoticeDialogOKClicked find and destroy the dialog. Both the OK
                // button and the close action route there.
                popupOk.name = "NoticeDialog";
                popupOk.gameObject.transform.parent = GameObject.Find("UI Root").transform;
                popupOk.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                popupOk.setBodyText("スタミナはMAXです。\n回復の必要はありません。");
                popupOk.setButtonText("OK", 0);
                popupOk.setCallBack("OnNoticeDialogOKClicked", this.gameObject);
                popupOk.callBackClose.set(this.gameObject, "OnNoticeDialogOKClicked");
                popupOk.SetPriority(30);
            }
            //回復所持上限
            else if (apiException.GetErrorCode() == 40802)
            {
                if (GameObject.Find("Menu"))
                {
                    GameObject.Find("Menu").GetComponent<ShopMainMenu>().WindowDestroy();
                }

                PopupOkMenu popupOk = PopupOkMenu.createInstance();
                popupOk.name = "NoticeDialog";
                popupOk.gameObject.transform.parent = GameObject.Find("UI Root").transform;
                popupOk.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                popupOk.setBodyText("所持上限に達しました。\nこれ以上の上限拡張はできません。");
                popupOk.setButtonText("OK", 0);
                popupOk.setCallBack("OnNoticeDialogOKClicked", this.gameObject);
                popupOk.callBackClose.set(this.gameObject, "OnNoticeDialogOKClicked");
                popupOk.SetPriority(30);
            }
            //回復および枠拡張のストーン不足
            else
            {
                if (GameObject.Find("Menu"))
                {
                    GameObject.Find("Menu").GetComponent<ShopMainMenu>().WindowDestroy();
                }

                PopupYNMenu popupYN = PopupYNMenu.createInstance();
                popupYN.SetPriority(10);
                popupYN.setBodyText("購入に必要な異空石が足りません。\n異空石を購入しますか？");
                popupYN.setCallBack("OnBuyStoneYesSelected", "OnBuyStoneNoSelected", this.gameObject);
                popupYN.callBackClose.set(this.gameObject, "OnBuyStoneNoSelected");
                popupYN.transform.parent = GameObject.Find("UI Root").transform;
                popupYN.transform.localScale = new Vector3(1f, 1f, 1f);
                // OnBuyStoneNoSelected destroys the prompt by this name.
                popupYN.transform.name = "BuyStoneConfirm";
                popupYN.open();
            }
            // Returning here skips the header refresh and the success popup.
            return;
        }

        //ヘッダー更新
        GameObject.Find("MainHeader").GetComponent<HeaderConfig>().SetParameter();
        //一度Menuを破壊
        if (GameObject.Find("Menu"))
        {
            GameObject.Find("Menu").GetComponent<ShopMainMenu>().WindowDestroy();
        }
        //Success時処理(回復処理および引数拡張処理)
        okmenu = PopupOkMenu.createInstance();
        okmenu.SetPriority(10);
        okmenu.transform.parent = GameObject.Find("UI Root").transform;
        okmenu.transform.localScale = new Vector3(1f, 1f, 1f);
        okmenu.callBackClose.set(this.gameObject, "SelfDestroy");
        okmenu.callBackCloseButton.set(this.gameObject, "ButtonOver");
        // A ShopType of "CountUp" gets the slot-extension message and refreshes the card count
        // label and card grid when those objects exist in the scene. Every other type gets the
        // stamina message.
        if (ShopMainMenu.ShopType == "CountUp")
        {
            okmenu.setBodyText("枠を拡張しました");
            //カードの個数変更への対応
            GameObject countLabel = GameObject.Find("Having Panel/Max Label");
            if (countLabel != null)
            {
                Sugoroku.Card.List.Widget.MaxHavingLabel count = countLabel.GetComponent<Sugoroku.Card.List.Widget.MaxHavingLabel>();
                count.SetMaxHavingCards();
            }
            //カードの最大個数変更への対応
            GameObject grid = GameObject.Find("Card Scroll View/Card Grid");
            if (grid != null)
            {
                Sugoroku.Card.List.Widget.CardGrid cardGrid = grid.GetComponent<Sugoroku.Card.List.Widget.CardGrid>();
                // The grid reset runs as a coroutine hosted on this broker, not on the grid.
                StartCoroutine(cardGrid.ResetUserCards());
            }
        }
        else
        {
            okmenu.setBodyText("スタミナを回復しました");
        }
    }

    public void RequestRecoverGet()
    {
        // The null cast picks the GetJSON overload that takes a query dictionary.
        StartCoroutine(GetJSON(
            PATH_SHOP_RECOVER,
            RespondGet,
            (IDictionary<string, string>)null
            ));
    }

    public void RequestCardSlotGet()
    {
        StartCoroutine(GetJSON(
            PATH_SHOP_CARDSLOT,
            RespondGet,
            (IDictionary<string, string>)null
            ));
    }

    public void RequestShopItemList(IShopItemListStrategy shopItemListStorategy)
    {
        // The strategy lives in one field, so a second call before the first reply replaces it and
        // both replies reach the newer strategy.
        this.shopItemListStorategy = shopItemListStorategy;
        StartCoroutine(GetJSON(
            PATH_SHOP_ITEMLIST,
            RespondShopItemList
        ));
    }

    public void RespondShopItemList(string json)
    {
        // On error only Fail is called; Execute is skipped.
        if (apiException != null)
        {
            shopItemListStorategy.Fail(apiException);
            return;
        }

        Debug.Log("RespondShopItemList JSON = " + json);
        IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize(json);

        // Execute receives null if the body does not deserialize to a dictionary.
        shopItemListStorategy.Execute(jsonDictionary);
    }

    public void RequestShopSoulList(IShopSoulListStrategy shopSoulListStorategy)
    {
        this.shopSoulListStorategy = shopSoulListStorategy;
        StartCoroutine(GetJSON(
            PATH_SHOP_SOULLIST,
            RespondShopSoulList
        ));
    }

    public void RespondShopSoulList(string json)
    {
        if (apiException != null)
        {
            shopSoulListStorategy.Fail(apiException);
            return;
        }
        Debug.Log("RespondShopSoulList JSON = " + json);
        IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize(json);

        shopSoulListStorategy.Execute(jsonDictionary);
    }

    public void RequestShopBuy(int shopId, IShopBuyStrategy shopBuyStorategy)
    {
        this.shopBuyStorategy = shopBuyStorategy;
        IDictionary<string, string> query = new Dictionary<string, string>();
        // The shop id is sent as a decimal string.
        query.Add("shop_id", shopId.ToString());
        StartCoroutine(GetJSON(
            PATH_SHOP_BUY,
            RespondShopBuy,
            query
        ));
    }

    public void RespondShopBuy(string json)
    {

        if (apiException != null)
        {
            shopBuyStorategy.Fail(apiException);
            return;
        }

        Debug.Log("RespondShopBuy JSON = " + json);
        // A null body reaches Execute as -1.
        int response = -1;

        if (json != null)
        {
            //trueの場合は0、falseの場合はfalseanimetype
            bool isTrue;
            // Example: "true" gives 0 and "3" gives 3 through int.Parse. Text that is neither true
            // nor an integer makes int.Parse throw a FormatException.
            if (bool.TryParse(json, out isTrue) && isTrue)
            {
                response = 0;
            }
            else
            {
                response = int.Parse(json);
            }
        }

        shopBuyStorategy.Execute(response);
    }

    public void OnNoticeDialogOKClicked()
    {
        // The Menu colliders and footer touch are re-enabled before the notice is removed.
        if (GameObject.Find("Menu"))
        {
            GameObject.Find("Menu").GetComponent<ShopMainMenu>().SetCollider(true);
        }
        FooterConfig.IsEnableTouch = true;
        Destroy(GameObject.Find("NoticeDialog"));
    }

    public void OnBuyStoneYesSelected()
    {
        if (GameObject.Find("Menu"))
        {
            GameObject.Find("Menu").GetComponent<ShopMainMenu>().SetCollider(true);
        }
        // Touch is re-enabled and the stone shop scene is loaded with a fade; this callback does
        // not destroy the prompt.
        FooterConfig.IsEnableTouch = true;

        FadeManager fade = SingletonMonoBehaviour<FadeManager>.Instance;
        fade.LoadLevel("shop_stone",ConstManager.FADE_INOUT_SPD);
    }

    public void OnBuyStoneNoSelected()
    {
        if (GameObject.Find("Menu"))
        {
            GameObject.Find("Menu").GetComponent<ShopMainMenu>().SetCollider(true);
        }
        FooterConfig.IsEnableTouch = true;
        // Removes the prompt that RespondGet named BuyStoneConfirm.
        Destroy(GameObject.Find("BuyStoneConfirm"));
    }
}

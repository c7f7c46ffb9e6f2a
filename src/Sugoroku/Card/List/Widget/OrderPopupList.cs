/*
 * Drives the sort-key popup of the card list. Start copies the controller's saved sort order into
 * the popup, adds the items for the current service and subscribes OnChange. OnChange writes the
 * chosen key back to the controller, rebuilds the sorted card list from the application context,
 * and restarts the card grid's reset coroutine. OnPress removes any open drop-down list object,
 * whether the press is going down or up.
 */
using UnityEngine;

using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Order Popup List
    //*
    public class OrderPopupList
        : MonoBehaviour
    {
        //*
        //* Member variables
        //*
        private UIPopupList orderPopupList = null;

        //*
        //* Constructor
        //*
        public
        OrderPopupList()
        {
            //*
            //* Nothing to do
            //*
        }

        //*
        //* Private member methods
        //*	Events
        //*
        void
        Start()
        {
            //*
            //* Set sort order value
            //*
            orderPopupList =
                gameObject.GetComponent<UIPopupList>();
            CardListController cardListController =
                SingletonMonoBehaviour<CardListController>.Instance;
            // The saved value is applied before any items are added. It is checked against the
            // item list only in material mode.
            orderPopupList.value =
                cardListController.SortOrder;

            //*
            //* カード一覧画面からの呼び出し時（カードサービス素材の場合はソート項目を変更する！）
            //*
            CardApplicationController cardApplicationController
                = GameObject.Find("Card Application Controller")
                    .GetComponent<CardApplicationController>();
            if (cardApplicationController.CurrentCardService == CardServices.MATERIAL) {
                // Material mode offers only three sort keys.
                orderPopupList.items.Add("レアリティ");
                orderPopupList.items.Add("属性");
                orderPopupList.items.Add("入手");

                //*
                //* ソート項目が持っていない項目になっている！
                //*
                if (!orderPopupList.items.Contains(orderPopupList.value)) {
                    // A saved key missing from the material list, such as レベル, is replaced by the
                    // first item and applied at once through a direct OnChange call. This happens
                    // before OnChange is added to the popup's delegates below.
                    orderPopupList.value = orderPopupList.items[0];
                    OnChange();
                }
            } else {
                // Every other service gets the full list of nine keys.
                orderPopupList.items.Add("レベル");
                orderPopupList.items.Add("HP");
                orderPopupList.items.Add("攻撃力");
                orderPopupList.items.Add("レアリティ");
                orderPopupList.items.Add("属性");
                orderPopupList.items.Add("入手");
                orderPopupList.items.Add("コスト");
                orderPopupList.items.Add("スキルLv");
                orderPopupList.items.Add("限界突破");
            }

            EventDelegate.Add(orderPopupList.onChange, OnChange);
        }

        //*
        //* Update is called once per frame
        //*
        void
        Update()
        {
            //*
            //* Nothing to do
            //*
        }

        //*
        //* Public methods
        //*
        public void
        OnChange()
        {
            //*
            //* プレハブに登録されているイベントに関して、想定外のタイミングで呼び出されていそう
            //*
            if (orderPopupList == null) {
                // orderPopupList is assigned only in Start, so a call that arrives earlier returns
                // without touching the controller.
                return;
            }

            Debug.Log("Sort order is " + orderPopupList.value);
            CardListController cardListController =
                GameObject.Find("Card List Controller")
                    .GetComponent<CardListController>();

            // The controller's sort order is stored first, then the sorted list is rebuilt and the
            // grid is reset. The sequence popup follows the same order.
            cardListController.SortOrder = orderPopupList.value;

            //*
            //* Set sort user cards by popup list
            //*
            CardApplicationContext cardApplicationContext =
                GameObject.Find("Card Application Context")
                    .GetComponent<CardApplicationContext>();
            cardListController.SortCardList =
                cardApplicationContext.CreateSortCardList();

            //*
            //* Re-allocate card grid
            //*
            CardGrid cardGrid =
                GameObject.Find("Card Grid")
                    .GetComponent<CardGrid>();
            // The coroutine runs on this component, so it stops if this object is disabled or
            // destroyed.
            StartCoroutine(cardGrid.ResetUserCards());
        }

        //*
        //* ポップスサイズポジションリストを修正！
        //*
        void OnPress(bool isPressed)
        {
            Debug.Log("Pressed --> " + gameObject.name);
            Debug.Log("isPressed --> " + isPressed);

            //*
            //* Destroy drop-down list
            //*
            GameObject ddlObject =
                GameObject.Find("Drop-down List");
            //*
            //* Firebase Crashlytics に報告があった NullReferenceException の対応！
            //*
            if (ddlObject != null) {
                // isPressed is only logged, so the drop-down is destroyed on both press and
                // release.
                Destroy(ddlObject);
            }
        }
    }
}

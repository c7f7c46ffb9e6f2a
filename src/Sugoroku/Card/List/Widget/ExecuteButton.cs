/*
 * Runs the confirm step of the card list. On click it passes a chain of guards, marks the list
 * controller as executed, and then either returns the selection to the growing scene or opens the
 * sale confirmation panel. In growing mode the selected cards are stored as material cards on the
 * growing context, the back button and all UI Root colliders are locked, and the previous card
 * scene is popped and loaded with a fade. For chara and material sales, ShowConfirmationPanel
 * fills in the shared confirmation panel, picks a rarity warning or a plain sale notice, and sets
 * the sale controller's status to match. Every object involved is found by scene name or path at
 * click time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Sugoroku.Card;
using Sugoroku.Card.Growing;
using Sugoroku.Card.Widget;
using Sugoroku.Card.Sale;
using Sugoroku.Card.Sale.Widget.Confirmation;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.List.Widget
{
    //*
    //* Execute button
    //*
    public class ExecuteButton
        : MonoBehaviour
    {
        //*
        //* Constructor
        //*
        public
        ExecuteButton()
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
            //* Nothing to do
            //*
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
        //* Event - OnClick
        //*
        void
        OnClick()
        {
            Debug.Log("Clicked --> " + gameObject.name);

            //*
            //* 加入確定（動作ロック後）状態の場合はクリック出来ないように！
            //*
            BackButton backButton =
                GameObject.Find("Back Button")
                    .GetComponent<BackButton>();
            // Once tutorial progress reaches 50, a locked back button blocks the click. Below 50
            // the lock is not checked, so the button still responds during the earlier tutorial
            // steps.
            if ((GlobalTutorial.Progress >= 50) &&
                (backButton.IsLocked == true)) {
                return;
            }

            //*
            //* Process of selecting cards or detail card is showing
            //*
            GameObject detailPanelObject =
                GameObject.Find("Card Detail Panel");
            // GameObject.Find only returns active objects. An open card detail panel therefore
            // blocks execution, but a hidden one does not.
            if (detailPanelObject != null) {
                return;
            }

            //*
            //* Validate selected card(s) or stop processing
            //*
            CardListController cardListController =
                GameObject.Find("Card List Controller")
                    .GetComponent<CardListController>();
            // With nothing selected the click does nothing and IsClickedExecute stays false, so
            // the exclude-all button keeps working.
            if (cardListController.GetSelectionCardCount() <= 0) {
                return;
            }

            //*
            //* Set click execute button flag
            //*
            cardListController.IsClickedExecute = true;

            //*
            //* Get current card service from card application controller
            //*
            CardApplicationController cardApplicationController =
                GameObject.Find("Card Application Controller")
                    .GetComponent<CardApplicationController>();

            // Evolution, formation and any unlisted service reach the default branch. For them the
            // click only sets IsClickedExecute.
            switch (cardApplicationController.CurrentCardService) {
                case CardServices.GROWING:
                    //*
                    //* 強化の場合は動作をロックする！
                    //*
                    backButton.IsLocked = true;
                    // Colliders under UI Root are switched off, so no further taps reach the UI
                    // while the previous scene fades in.
                    GameObject uiRootObject =
                        GameObject.Find("UI Root");
                    if (uiRootObject != null) {
                        SceneTransit.SetAllCollider(uiRootObject, false);
                    }

                    //*
                    //* Go back to previous scene on growing
                    //*
                    CardGrowingContext cardGrowingContext =
                        GameObject.Find("Card Application Context")
                            .GetComponent<CardGrowingContext>();
                    // The selection is stored on the growing context before the scene load starts.
                    cardGrowingContext.MaterialCardList =
                        cardListController.GetSelectionCardList();

                    //*
                    //* Load previous scene
                    //*
                    string backLevel =
                        cardApplicationController.PopCardScene();
                    // PopCardScene supplies the scene name to return to. The fade manager loads it
                    // at the shared fade speed.
                    SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel(
                        backLevel,
                        ConstManager.FADE_INOUT_SPD
                    );

                    break;
                case CardServices.CHARA:
                    //*
                    //* 凡人の魂売却の場合はここで確認画面を表示する！
                    //*
                    ShowConfirmationPanel();
                    break;
                // Material sales take the same confirmation path as chara sales.
                case CardServices.MATERIAL:
                    //*
                    //* 素材売却の場合はここで確認画面を表示する！
                    //*
                    ShowConfirmationPanel();
                    break;
                default:
                    break;
            }
        }

        //*
        //* Show confirmation panel
        //*
        void
        ShowConfirmationPanel()
        {
            //*
            //* Get card confirmation view helper
            //*
            CardConfirmationViewHelper cardConfirmationViewHelper =
                GameObject.Find("Card Confirmation View Helper")
                    .GetComponent<CardConfirmationViewHelper>();

            //*
            //* Display card confirmation panel for sale
            //*
            cardConfirmationViewHelper.AppearConfirmationPanel();

            //*
            //* Set attributes of confirmation panel
            //*
            UILabel captionLabel =
                GameObject.Find("Confirmation Panel/Caption Label")
                    .GetComponent<UILabel>();
            captionLabel.text = "売却確認";
            // Depths rise from 256 on the caption to 262 on the notice label. Each element set
            // later in this method draws above the ones set before it.
            captionLabel.depth = 256;

            UISprite positiveButtonSprite =
                GameObject.Find("Confirmation Panel/Positive Button/Background Sprite")
                    .GetComponent<UISprite>();
            positiveButtonSprite.depth = 257;

            UILabel positiveButtonLabel =
                GameObject.Find("Positive Button/Caption Label")
                    .GetComponent<UILabel>();
            positiveButtonLabel.text = "はい";
            positiveButtonLabel.depth = 258;

            //*
            //* Display negative button
            //*
            cardConfirmationViewHelper.AppearNegativeButton();

            //*
            //* Set attributes of cancel button
            //*
            UISprite negativeButtonSprite =
                GameObject.Find("Confirmation Panel/Negative Button/Background Sprite")
                    .GetComponent<UISprite>();
            negativeButtonSprite.depth = 259;

            UILabel negativeButtonLabel =
                GameObject.Find("Negative Button/Caption Label")
                    .GetComponent<UILabel>();
            negativeButtonLabel.text = "戻る";
            negativeButtonLabel.depth = 260;

            //*
            //* Set attributes of notice panel
            //*
            UIPanel noticePanel =
                GameObject.Find("Notice Panel")
                    .GetComponent<UIPanel>();
            noticePanel.depth = 261;

            //*
            //* Set attributes of notice label
            //*
            UILabel noticeLabel =
                GameObject.Find("Notice Label")
                    .GetComponent<UILabel>();
            noticeLabel.depth = 262;

            //*
            //* Generate card application service
            //*
            CardApplicationContext cardApplicationContext
                = GameObject.Find("Card Application Context")
                    .GetComponent<CardApplicationContext>();
            // A new service is built from the master card dictionary only to test whether the
            // selection contains a rare card.
            CardApplicationService cardApplicationService
                = new CardApplicationService(
                    cardApplicationContext.MasterCardDictionary);

            CardListController cardListController =
                SingletonMonoBehaviour<CardListController>.Instance;
            IList<UserCardTableEntity> sellingCardList =
                cardListController.GetSelectionCardList();
            CardSaleController CardSaleController =
                GameObject.Find("Card Application Controller")
                    .GetComponent<CardSaleController>();
            // The rarity test decides the status. Any rare card puts the sale controller into
            // CONFIRMATION_RARITY and shows the rarity notice. Otherwise it uses CONFIRMATION_SALE
            // and shows the plain sale notice.
            if (cardApplicationService.IsContainedRareCard(sellingCardList) == true) {
                //*
                //* Contained rare card, need to confirm it again
                //*
                Debug.Log("Rare card is contained !");

                //*
                //* Set current confirmation status
                //*
                CardSaleController.CurrentCardSaleStatuses =
                    CardSaleStatuses.CONFIRMATION_RARITY;

                //*
                //* Set sale confirmation notice
                //*
                NoticeLabel noticeLabel2
                    = GameObject.Find("Notice Label")
                        .GetComponent<NoticeLabel>();
                //*
                //* 唯一凡人消滅一部バグ対応
                //*
                if (noticeLabel2 == null) {
                    // If the Notice Label object has no NoticeLabel component, one is added first,
                    // so the notice text is set in either branch.
                    noticeLabel2 = GameObject.Find("Notice Label")
                        .AddComponent<NoticeLabel>();
                }
                noticeLabel2.SetRarityConfirmationNotice();
            } else {
                //*
                //* No contain rare card, just need confirmation
                //*
                Debug.Log("Rare card is not contained !");

                //*
                //* Set current confirmation status
                //*
                CardSaleController.CurrentCardSaleStatuses =
                    CardSaleStatuses.CONFIRMATION_SALE;

                //*
                //* Set sale confirmation notice
                //*
                NoticeLabel noticeLabel2
                    = GameObject.Find("Notice Label")
                        .GetComponent<NoticeLabel>();
                //*
                //* 唯一凡人消滅一部バグ対応
                //*
                if (noticeLabel2 == null) {
                    noticeLabel2 = GameObject.Find("Notice Label")
                        .AddComponent<NoticeLabel>();
                }
                noticeLabel2.SetSaleConfirmationNotice();
            }

            //*
            //* 唯一凡人消滅一部バグ対応
            //*
            PositiveButton positiveButton = GameObject.Find("Positive Button")
                .GetComponent<PositiveButton>();
            // The same add-if-missing step ensures the Positive Button object carries a
            // PositiveButton component. The reference is not used any further here.
            if (positiveButton == null) {
                positiveButton = GameObject.Find("Positive Button")
                    .AddComponent<PositiveButton>();
            }
        }

        //*
        //* Public member methods
        //*
        public void
        SwitchActive(bool isActive)
        {
            // Changes only whether the button accepts clicks. The object stays active.
            UIButton uiButton
                = gameObject.GetComponent<UIButton>();
            uiButton.isEnabled = isActive;
            return;
        }
    }
}

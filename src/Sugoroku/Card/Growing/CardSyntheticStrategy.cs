/*
 * Handles the server's answer to a synthesis request. Execute, on success, saves the result and
 * stat increments into CardGrowingContext. It then swaps in the upgraded card, drops the consumed
 * materials, rebuilds the card list and clears the selection, refreshes the user status and
 * header, and moves to the result scene and then the absorption scene. Fail restores input and
 * reuses the confirmation panel, now showing only a back button and a message chosen by error
 * code.
 */
using UnityEngine;
using Sugoroku.Api;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.User;
using Sugoroku.Card.List;
using Sugoroku.Card.Growing.Widget;
using Sugoroku.Card.Widget;

namespace Sugoroku.Card.Growing
{
    public class CardSyntheticStrategy : ICardSyntheticStrategy
    {
        // Use this for initialization
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {
        }

        public void Execute(CardSyntheticJSONEntity cardSyntheticResult) {
            CardApplicationContext cardAppContext = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
            CardGrowingContext cardGrowingContext = cardAppContext.GetComponent<CardGrowingContext>();

            // Save result.
            cardGrowingContext.GrowingCard = cardSyntheticResult.UserCard;
            cardGrowingContext.ExpAdd = cardSyntheticResult.ExpAdd;
            cardGrowingContext.BoostHpAdd = cardSyntheticResult.BoostHpAdd;
            cardGrowingContext.BoostAtkAdd = cardSyntheticResult.BoostAtkAdd;
            cardGrowingContext.BoostSameSyncAdd = cardSyntheticResult.BoostSameSyncAdd;
            cardGrowingContext.BoostSkillLvAdd = cardSyntheticResult.BoostSkillLvAdd;

            // The upgraded card has to be stored first, because ReplaceUserCard takes it from the
            // context.
            cardAppContext.ReplaceUserCard(cardGrowingContext.GrowingCard);
            // The cards removed are the ones in MaterialCardList, the same list GrowCard sent. It
            // must not be cleared before this point.
            cardAppContext.RemoveUserCard(cardGrowingContext.MaterialCardList);

            // SELECTION CARD LIST(Selection card array deletion)
            CardListController cardListController = SingletonMonoBehaviour<CardListController>.Instance;
            cardListController.SortCardList = cardAppContext.CreateSortCardList(); //カードリストを再生成する（選択カードが削除された一覧の状態で表示したかったので）
            // The selected cards no longer exist, so the selection is emptied to match the rebuilt
            // list.
            cardListController.InitializeSelectionCardList();

            // USER API(Parameter reflection)
            UserApiBroker userApiBroker = GameObject.Find("User Api Broker").GetComponent<UserApiBroker>();
            userApiBroker.SetUserStatus(cardSyntheticResult.UserStatus);
            HeaderConfig header = GameObject.Find("MainHeader").GetComponent<HeaderConfig>();
            // The header is refreshed after the new user status is set, so it shows the new
            // values.
            header.SetParameter();

            // Transition(Execution result - Card explain).
            CardApplicationController cardApp = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
            // The result scene is pushed first. After that the fade loads the absorption scene.
            cardApp.PushCardScene("card_growing");

            // Pop motion.
            SingletonMonoBehaviour<FadeManager>.Instance.LoadLevel("card_absorption", ConstManager.FADE_INOUT_SPD);
        }

        public void Fail(ApiException apiException)
        {
            // BUTTON LOCK
            NegativeButton cancelButton = GameObject.Find("Button Panel/Negative Button").GetComponent<NegativeButton>();
            // Fail undoes the input locks: the cancel button, the colliders under UI Root, footer
            // touch and the back button.
            cancelButton.IsLocked = false;

            // ROOT COLLIDER
            GameObject uiRoot = GameObject.Find("UI Root");
            if (uiRoot != null)
            {
                SceneTransit.SetAllCollider(uiRoot, true);
            }
            FooterConfig.IsEnableTouch = true;
            BackButton backButton = GameObject.Find("Back Button").GetComponent<BackButton>();
            backButton.IsLocked = false;

            // DESIGN
            CardConfirmationViewHelper cardConfirmationViewHelper = GameObject.Find("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper>();
            cardConfirmationViewHelper.AppearConfirmationPanel();
            UILabel titleLabel = GameObject.Find("Confirmation Panel/Caption Label").GetComponent<UILabel>();
            titleLabel.text = "強化合成確認";
            // The depths stack the panel's parts: title 256, notice panel 258, notice text 259,
            // back caption 260.
            titleLabel.depth = 256;


            //ポジティブボタンを消して
            GameObject obj1 = GameObject.Find("Confirmation Panel/Positive Button");
            GameObject obj2 = GameObject.Find("Confirmation Panel/Negative Button");
            // The confirm button is hidden, so the only choice left is to go back.
            cardConfirmationViewHelper.DisappearPositiveButton(obj1, obj2);
            //ネガティブボタンを呼び出す
            cardConfirmationViewHelper.AppearNegativeButton();
            UILabel negativeLabel = GameObject.Find("Confirmation Panel/Negative Button/Caption Label").GetComponent<UILabel>();
            negativeLabel.text = "戻る";
            negativeLabel.depth = 260;

            UIPanel noticePanel = GameObject.Find("Notice Panel").GetComponent<UIPanel>();
            noticePanel.depth = 258;
            UILabel noticeLabel = GameObject.Find("Notice Label").GetComponent<UILabel>();
            long errorCode = apiException.GetErrorCode();
            // Four known error codes have fixed messages. Any other code gets a general failure
            // message with the numeric code added.
            switch (errorCode)
            {
                case ApiException.ERROR_CODE_ALREADY_MAX_LEVEL:
                    noticeLabel.text = "レベルの上限に達しています。";
                    break;
                case ApiException.ERROR_CODE_CARD_BOOST_OVER_HP:
                    noticeLabel.text = "HPの上限突破限界以上の素材が\n選択されているため\n強化出来ませんでした。";
                    break;
                case ApiException.ERROR_CODE_CARD_BOOST_OVER_ATK:
                    noticeLabel.text = "攻撃力の上限突破限界以上の素材が\n選択されているため\n強化出来ませんでした。";
                    break;
                case ApiException.ERROR_CODE_Card_BOOST_MAX:
                    noticeLabel.text = "この合成を行うと＋値の上限値を\n超えてしまうため合成できませんでした。";
                    break;
                default:
                    noticeLabel.text = "強化に失敗しました。\nエラーコード：" + apiException.GetErrorCode();
                    break;
            }

            noticeLabel.depth = 259;
        }
    }
}

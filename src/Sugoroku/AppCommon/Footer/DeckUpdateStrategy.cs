/*
 * Handles the result of a deck update request. Execute copies the returned decks and main deck id
 * into CardApplicationContext, clears the card application through its controller, and starts the
 * footer's transition to the scene the footer selects. Fail restores touch and colliders, resets
 * the combo and parallel buttons to CardFormationContext's main deck, and reuses the confirmation
 * panel as a one-button error notice.
 */
using Sugoroku.Api;
using Sugoroku.Api.Deck;
using Sugoroku.Card;
using Sugoroku.Card.Formation;
using Sugoroku.Card.Formation.Widget;
using Sugoroku.Card.Formation.Widget.Confirmation;
using Sugoroku.Card.List.Widget;
using UnityEngine;

namespace Sugoroku.AppCommon.Footer
{
    public class DeckUpdateStrategy : MonoBehaviour, IDeckUpdateStrategy
    {
        public void Execute(DeckListJSONEntity deckList)
        {
            // キャッシュを更新.
            CardApplicationContext context = GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
            // The cache is updated before the card application is cleaned and the scene changes,
            // so later screens read the new decks.
            context.DeckDictionary = deckList.deckDictionary;
            context.MainDeckId = deckList.deckStatus.DeckId;

            CardApplicationController appCont = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
            appCont.CleanCardApplication();

            FooterConfig footer = GameObject.Find("MainFooter").GetComponent<FooterConfig>();
            string scene = footer.GetTransitSceneName();
            // The transition coroutine is hosted on this component rather than on the footer.
            StartCoroutine(footer.Transit(scene));
        }

        public void Fail(ApiException apiException)
        {
            FooterConfig.IsEnableTouch = true;
            GameObject uiRoot = GameObject.Find("UI Root");
            if (uiRoot != null)
            {
                // Colliders under UI Root are re-enabled only when that object exists; the later
                // lookups assume their objects are present.
                SceneTransit.SetAllCollider(uiRoot, true);
            }

            //コンバインボタン・パラレルボタンを元に戻す
            CardFormationContext context = SingletonMonoBehaviour<CardFormationContext>.Instance;

            //コンバインボタン更新
            ComboButton combinationButton = GameObject.Find("Combo Button").GetComponent<ComboButton>();
            // Both buttons are recomputed from the main deck id held in CardFormationContext.
            combinationButton.SetFormationSkill(context.MainDeckId);
            //パラレルボタン更新
            ParallelButton parallelButton = GameObject.Find("Parallel Button").GetComponent<ParallelButton>();
            parallelButton.SetFormationSkill(context.MainDeckId);

            //confirmationViewHandlerを元に戻してやる
            CardConfirmationViewHelper card = GameObject.Find("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper>();
            card.AppearConfirmationPanel();
            UILabel caption = GameObject.Find("Confirmation Panel/Caption Label").GetComponent<UILabel>();
            caption.text = "パーティ編成";
            UIPanel panel = GameObject.Find("Notice Panel").GetComponent<UIPanel>();
            // Raising the panel depth to 256 places the notice above the confirmation panel it
            // reuses.
            panel.depth = 256;
            UILabel notice = GameObject.Find("Notice Label").GetComponent<UILabel>();
            //コスト超過の場合はAPI経由でのエラー処理がうまくいかないのでここで処理
            if (apiException.GetErrorCode() == ApiException.ERROR_CODE_COST_OVER)
            {
                notice.text = "コストがオーバーしています。";
            }
            else
            {
                notice.text = apiException.GetErrorMessage();
            }

            notice.depth = 256;
            UILabel positive = GameObject.Find("Positive Button/Caption Label").GetComponent<UILabel>();
            positive.text = "OK";

            //CardConfirmationViewHandlerも、PositiveButtonをOKボタンとして振舞わせるので、その名前と一致するように各ボタンのスクリプトを変更する
            PositiveButton positiveButton = GameObject.Find("Positive Button").GetComponent<PositiveButton>();
            // If Positive Button lacks a PositiveButton script, one is added so the button acts as
            // the OK button.
            if (positiveButton == null)
            {
                positiveButton = GameObject.Find("Positive Button").AddComponent<PositiveButton>();
            }

            //カードコンフと逆のボタンを隠してやる
            card.DisappearNegativeButton(GameObject.Find("Confirmation Panel/Negative Button"), GameObject.Find("Confirmation Panel/Positive Button"));
		}
    }
}

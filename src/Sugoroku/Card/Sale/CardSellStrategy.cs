/*
 * Handles the result passed to Execute after a card sell request and turns the confirmation dialog
 * into a completion message. It moves the sale status to COMMITMENT, relabels and enables the
 * positive button, hides the negative one and unlocks the back button. It then removes the sold
 * cards from CardApplicationContext, rebuilds the sort list, applies the user status from the
 * response, redraws the header and counters, clears the selection and restarts the card grid. The
 * selection list is read before it is cleared, so the removal step must stay ahead of
 * InitializeSelectionCardList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Sugoroku.Api.Card;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Login;
using Sugoroku.Api.Skill;
using Sugoroku.Card.List;
using Sugoroku.Card.Rarity;
using Sugoroku.Card.List.Widget;
using Sugoroku.Card.Widget;

namespace Sugoroku.Card.Sale
{
    public class CardSellStrategy : MonoBehaviour, ICardSellStrategy
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void Execute( CardSellJsonEntity cardSellResult )
        {
            GameObject _gameObject = GameObject.Find("Card Application Controller");
            // The sale controller is taken from the Card Application Controller object, the same
            // place PositiveButton reads it.
            CardSaleController _saleController = _gameObject.GetComponent<CardSaleController>();

            // 【コミット段階を次の状態へ遷移】
            _saleController.CurrentCardSaleStatuses = CardSaleStatuses.COMMITMENT;

            // 確認パネル【表示文言変更】
            UILabel _captionLabel = GameObject.Find( "Confirmation Panel/Caption Label" ).GetComponent<UILabel>();
            _captionLabel.text = "売却完了";

            // P【ボタンキャプション】
            UILabel _positiveCaptionLabel = GameObject.Find( "Positive Button/Caption Label" ).GetComponent<UILabel>();
            _positiveCaptionLabel.text = "OK";
            UIButton _positiveButton = _positiveCaptionLabel.gameObject.transform.parent.GetComponent<UIButton>();
            if ( _positiveButton != null ) {
                // Enabled again because PositiveButton disabled it when the sale request was sent.
                _positiveButton.isEnabled = true;
            }
            

            // 通知ラベル【文言変更】
            UILabel _noticeLabel = GameObject.Find( "Notice Label" ).GetComponent<UILabel>();
            _noticeLabel.text = "カードの売却が完了しました。";
            
            // 消えてほしいコンポーネントだけ消す
            CardConfirmationViewHelper _helper
                = GameObject.Find( "Card Confirmation View Helper" ).GetComponent<CardConfirmationViewHelper>();
            _helper.DisappearNegativeButton(
                GameObject.Find( "Confirmation Panel/Negative Button" ).gameObject,
                GameObject.Find( "Confirmation Panel/Positive Button" ).gameObject );
            
            // ユーザカードリストを再取得
            BackButton _backButton = GameObject.Find( "Back Button" ).GetComponent<BackButton>();
            // Removes the lock that PositiveButton applied while the request was pending.
            _backButton.IsLocked = false;
            CardListController _userController = SingletonMonoBehaviour<CardListController>.Instance;
            // This singleton CardListController is the same source PositiveButton used for the IDs
            // it sent, so this list holds the sold cards.
            IList<UserCardTableEntity> _selectionCardList = _userController.GetSelectionCardList();

            CardApplicationContext context = GameObject.Find( "Card Application Context" ).GetComponent<CardApplicationContext>();
            context.RemoveUserCard( _selectionCardList );

            // Rebuilt after the removal, so the sorted list no longer holds the sold cards.
            _userController.SortCardList = context.CreateSortCardList();

            // 売却操作をしたことで、ユーザのステータスは変わっているはず。なので、サーバから返してもらったステータスを使い、
            // 各UI部品 を更新する
            // ユーザーステータスの描写
            UserApiBroker userATapi = GameObject.Find( "User Api Broker" ).GetComponent<UserApiBroker>();
            userATapi.SetUserStatus( cardSellResult.UserStatus );

            HeaderConfig _headerConfig = GameObject.Find( "MainHeader" ).GetComponent<HeaderConfig>();
            _headerConfig.SetParameter();

            // 現在のカード所持数を更新描画
            CurrentHavingLabel havingLabel = GameObject.Find( "Having Panel/Current Label" ).GetComponent<CurrentHavingLabel>();
            havingLabel.SetCurrentHavingCards();
            
            // 情報の初期化
            _userController.InitializeSelectionCardList();  // カードの選択状態の初期化
            _userController.IsClickedExecute = false;       // 実行ボタン押下判定【OFFに戻す】
            
            // 現在の選択状態を更新描画
            CurrentSelectionLabel _selectionLabel = GameObject.Find( "Selection Panel/Current Label" ).GetComponent<CurrentSelectionLabel>();
            _selectionLabel.SetCurrentSelectionCards();
            // 売却金額の更新描画
            Sum1ValueLabel _sum1ValueLabel = GameObject.Find( "Sum1 Panel/Value Label" ).GetComponent<Sum1ValueLabel>();
            _sum1ValueLabel.InitializeSum1ValueLabel();
            // 売却枚数の更新描画
            Sum2ValueLabel _sum2ValueLabel = GameObject.Find( "Sum2 Panel/Value Label" ).GetComponent<Sum2ValueLabel>();
            _sum2ValueLabel.InitializeSum2ValueLabel();

            // 実行ボタンを非活性化
            ExecuteButton _executeButton = GameObject.Find( "Execute Button" ).GetComponent<ExecuteButton>();
            // Switched off after the selection reset, so nothing can be executed until it is
            // switched on again.
            _executeButton.SwitchActive( false );

            // カードの描写更新
            CardGrid _cardGrid = GameObject.Find( "Card Grid" ).GetComponent<CardGrid>();
            // The coroutine runs on this component, so it stops if this GameObject is destroyed or
            // deactivated before it finishes.
            StartCoroutine( _cardGrid.ResetUserCards() );
        }
    }
}

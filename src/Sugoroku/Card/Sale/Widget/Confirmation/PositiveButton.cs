/*
 * Advances the sale confirmation dialog on each click according to
 * CardSaleController.CurrentCardSaleStatuses. CONFIRMATION_RARITY moves to CONFIRMATION_SALE and
 * swaps in the priced notice. CONFIRMATION_SALE locks the back button, disables this button and
 * sends the selected cards' unique IDs to the sell API with a CardSellStrategy. COMMITMENT, which
 * that strategy sets, closes the panel, and any other status does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Card;
using Sugoroku.Card.List;
using Sugoroku.Card.Widget;

namespace Sugoroku.Card.Sale.Widget.Confirmation
{

    public class PositiveButton : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        void OnClick()
        {
            CardSaleController _saleController = GameObject.Find( "Card Application Controller" ).GetComponent<CardSaleController>();
            if ( _saleController.CurrentCardSaleStatuses == CardSaleStatuses.COMMITMENT )
            {
                // 確認メッセージを消す
                GameObject _gameObject = GameObject.Find( "Confirmation Panel" );
                CardConfirmationViewHelper _helper
                    = GameObject.Find( "Card Confirmation View Helper" ).GetComponent<CardConfirmationViewHelper>();
                _helper.DisappearConfirmationPanel( _gameObject );
            }
            else if ( _saleController.CurrentCardSaleStatuses == CardSaleStatuses.CONFIRMATION_RARITY )
            {
                // The status changes before the notice is rewritten, so the next click on this
                // button sends the sale.
                _saleController.CurrentCardSaleStatuses = CardSaleStatuses.CONFIRMATION_SALE;

                // 通知ラベルの文言を変更して、二回目の確認メッセージを発出
                NoticeLabel _label = GameObject.Find( "Notice Label" ).GetComponent<NoticeLabel>();
                _label.SetSaleConfirmationNotice();

            }
            else if ( _saleController.CurrentCardSaleStatuses == CardSaleStatuses.CONFIRMATION_SALE )
            {
                // 戻るボタンを封印
                BackButton _backButton = GameObject.Find( "Back Button" ).GetComponent<BackButton>();
                _backButton.IsLocked = true;

                // 決定ボタンを押せなくする ☆（＾～＾）
                UIButton _button = gameObject.GetComponent<UIButton>();
                if ( _button != null ) {
                    // Disabled so repeated clicks cannot send the sale twice while the request is
                    // pending, and CardSellStrategy enables it again.
                    _button.isEnabled = false;
                }

                // 売却処理を実行
                CardListController _userController = SingletonMonoBehaviour<CardListController>.Instance;
                IList<UserCardTableEntity> _selectionCardList = _userController.GetSelectionCardList();
                List<uint> _saleCardIdList = new List<uint>();
                foreach ( UserCardTableEntity _userCard in _selectionCardList )
                {
                    _saleCardIdList.Add( _userCard.UniqueCardId );
                }

                CardApiBroker _broker = GameObject.Find( "Card Api Broker" ).GetComponent<CardApiBroker>();
				ICardSellStrategy _strategy = _broker.gameObject.GetComponent<CardSellStrategy>();
				if( _strategy==null ){	//売却ごとに、ストラテジーは、追加されたり、追加される前にGetされたりしないので、この実装が必要 ☆（＾～＾）
					// Reusing the component found above keeps one CardSellStrategy on the broker
					// object across repeated sales.
					_strategy = _broker.gameObject.AddComponent<CardSellStrategy>();
				}

                // The result arrives later through CardSellStrategy.Execute, and nothing after
                // this call waits for it.
                _broker.RequestCardSell( _strategy, _saleCardIdList );

                // Coroutine は戻り値が void のコールバックしか設定できないので、レスポンスを受け取った後、
                // 実行したいコードは、レスポンスを受け取った Web API の実装の後ろに記述した
            }
        }





    }
}

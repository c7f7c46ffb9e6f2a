/*
 * Sets the text of the sale confirmation notice: either a fixed warning for the SR-or-higher step,
 * or a priced question built from the current selection.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Db.Master;
using Sugoroku.Card.List;
using Sugoroku.Api.Card;
using Sugoroku.Card.Rarity;

namespace Sugoroku.Card.Sale.Widget.Confirmation
{
    public class NoticeLabel : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        public void SetRarityConfirmationNotice()
        {
            UILabel _label = gameObject.GetComponent<UILabel>();
            _label.text = "SR以上のカードが\n選択されています。\n\n売却を続けますか？";
        }

        public void SetSaleConfirmationNotice()
        {
			CardApplicationContext context = GameObject.Find( "Card Application Context" ).GetComponent<CardApplicationContext>();
			// Priced the same way as CardSaleSumStrategy, so the dialog matches the totals shown
			// on the list screen.
			CardSaleService cardSaleService = new CardSaleService( context.MasterCardDictionary );

            // 確認画面の文章を売却する前の状態に戻す
            CardListController cardListController = SingletonMonoBehaviour<CardListController>.Instance;
            IList<UserCardTableEntity> _saleCardList = cardListController.GetSelectionCardList();

			int sumRing = cardSaleService.CalculateRingFromCards( _saleCardList );

			long sumMedal = cardSaleService.CalculateMedalFromCards( _saleCardList );

            //確認メッセージを更新
            UILabel _label = gameObject.GetComponent<UILabel>();

            // Coins are the medal total and souls the ring total; for example, 1500 medals and 20
            // rings read 獲得コイン 1,500 枚 and 獲得ソウル 20 個.
            _label.text = "獲得コイン " + sumMedal.ToString("#,0") + " 枚\n獲得ソウル " + sumRing.ToString("#,0") + " 個\nを獲得できます。\n\n売却してよろしいですか？";

        }
    }
}

/*
 * Recomputes the sale totals for the current selection and writes them to the screen, with rings
 * going to the Sum1 Panel label and medals to the Sum2 Panel label. Each total is priced by a new
 * CardSaleService built from the context's master cards.
 */
using UnityEngine;
using System.Collections.Generic;
using Sugoroku.Api.Card;
using Sugoroku.Card.List;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Sale
{
    public class CardSaleSumStrategy : ICardSumStrategy
    {
        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

		public void CalculateSumFromCards(){

            // メダルとリングを計算してから、画面に描画する
			CardApplicationContext context = GameObject.Find( "Card Application Context" ).GetComponent<CardApplicationContext>();
			CardListController cardListController = GameObject.Find( "Card List Controller" ).GetComponent<CardListController>();
            
            // 売却価格計算
			CardSaleService cardSaleService = new CardSaleService( context.MasterCardDictionary );

			int sumRing = cardSaleService.CalculateRingFromCards( cardListController.GetSelectionCardList() );

            //リング合計の更新
            UILabel _sum1ValueLabel = GameObject.Find("Sum1 Panel/Value Label").GetComponent<UILabel>();
            // "#,0" groups thousands and drops decimals, so 12345 shows as 12,345 under a culture
            // that uses commas.
            _sum1ValueLabel.text = sumRing.ToString("#,0");

            Debug.Log("Sum ring --> " + _sum1ValueLabel.text);

			// The selection is fetched again here, so each total reads the controller's list at
			// the moment it is computed.
			long sumMedal = cardSaleService.CalculateMedalFromCards( cardListController.GetSelectionCardList() );

			//メダル合計の更新
			UILabel _sum2ValueLabel = GameObject.Find("Sum2 Panel/Value Label").GetComponent<UILabel>();
			_sum2ValueLabel.text = sumMedal.ToString("#,0");

			Debug.Log("Sum medal --> " + _sum2ValueLabel.text);
		}

    }
}

/*
 * Computes what the selected cards sell for, using the master card dictionary passed to the base
 * class and the CardRarity table. Each total is a plain sum over the list, so an empty list gives
 * 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.User;
using Sugoroku.Card.Rarity;

namespace Sugoroku.Card.Sale {
    public class CardSaleService : CardApplicationService
    {
		/// <summary>
		/// カード売却数の制限値
		/// </summary>
		public const int MAX_SALE_SELECTION = 10;

		public CardSaleService( IDictionary<int, CardMasterListJSONEntity> masterCardDictionary )
			:base ( masterCardDictionary )
		{	
		}

		/// <summary>
		/// カード売却：売却時の合計価値を計算してメダル兼コインを計算する
		/// </summary>
		/// <returns>加算されるメダル数</returns>
		/// <param name="saleCardList">Sale card list.</param>
		public long CalculateMedalFromCards( IList<UserCardTableEntity> saleCardList ){

			long _sumMedal = 0;

			foreach( UserCardTableEntity _userCard in saleCardList ){

				var _masterCard = masterCardDictionary[_userCard.CardId];
				// Looked up for every card, even when the master price is used, so each card's
				// rarity must exist in CardRarity.
				var _cardRarity = CardRarity.getInstance( (byte)_masterCard.Rare );

				if(_masterCard.SellMedal > 0){

					//売却コインがマスターで指定されている
					_sumMedal += _masterCard.SellMedal;

				}else{

					//売却コインがマスターで指定されていない場合はレアリティーの設定とレベルから計算
					_sumMedal += (_cardRarity.SellMedal * _userCard.Level);

				}
			}

			return _sumMedal;

		}

		/// <summary>
		/// カード売却：売却時の合計価値を計算して、リングを算出する
		/// </summary>
		/// <returns>加算されるリング</returns>
		/// <param name="saleCardList">Sale card list.</param>
		public int CalculateRingFromCards( IList<UserCardTableEntity> saleCardList ){

			int _sumRing = 0;

			foreach( UserCardTableEntity _userCard in saleCardList ){

				var _masterCard = masterCardDictionary[_userCard.CardId];
				var _cardRarity = CardRarity.getInstance( (byte)_masterCard.Rare );
				
				if(_masterCard.SellRing > 0){
					
					//売却リングがマスターで指定されている
					_sumRing += _masterCard.SellRing;
					
				}else{
					
					//売却リングがマスターで指定されていない場合はレアリティーの設定から計算
					_sumRing += (int)_cardRarity.SellRing;
					
				}
			}
			return _sumRing;
		}


    }
}

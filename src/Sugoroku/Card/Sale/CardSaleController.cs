/*
 * Keeps one persistent CardSaleController: Start destroys any duplicate's GameObject and marks the
 * survivor DontDestroyOnLoad. CurrentCardSaleStatuses is the sale confirmation stage that
 * PositiveButton reads and advances and that CardSellStrategy sets to COMMITMENT.
 */
using UnityEngine;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Login;
using Sugoroku.Api.Skill;
using Sugoroku.Card.List;
using Sugoroku.Card.Rarity;
using Sugoroku.Card.Sale.Widget;

namespace Sugoroku.Card.Sale {
	public class CardSaleController : SingletonMonoBehaviour<CardSaleController> {
		public CardSaleStatuses CurrentCardSaleStatuses { get; set; }
		// Use this for initialization
		void Start () {
	
			//重複削除
			if(this != SingletonMonoBehaviour<CardSaleController>.Instance)
			{
				Destroy(this.gameObject);
				return;
			}

			DontDestroyOnLoad( gameObject );

		}
		
		// Update is called once per frame
		void Update () {
			
		}
	}
}

using UnityEngine;
using System.Collections.Generic;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Data;

namespace Sugoroku.Card.Growing.Widget{
	/// <summary>
	/// Beyond max level panel.
	/// </summary>
	public class BeyondMaxLevelPanel : MonoBehaviour {

		// Use this for initialization
		void Start () {
				// Get card growing context
				CardGrowingContext cardGrowingContext		= GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
				// Get base card
				UserCardTableEntity baseCard				= cardGrowingContext.BaseCard;

				// Highlight beyond max level slider for base card
				for(int id = 1; id <= baseCard.BoostSameSync; id++){
						// Get red sprite
						UISprite beyondMaxLevelSprite		= GameObject.Find("Beyond Max Level Slider" + id + "/Foreground Sprite").GetComponent<UISprite>();
						// Slot objects are named "Beyond Max Level Slider1" up to N. A count
						// higher than the slots in the scene makes Find return null and
						// GetComponent throw.
						beyondMaxLevelSprite.alpha			= 1f;
						}

				// Get config
				string boostSameSyncMax = DataApiBroker.GetDataConfig("boost_same_sync_max").ConfigValue;
				ushort boostSameSyncMaxNumber = ushort.Parse(boostSameSyncMax);

				// Get material card length
				if( cardGrowingContext.MaterialCardList.Count > 0 ){
						// A card already at the cap gets no blinking slots.
						if(baseCard.BoostSameSync < boostSameSyncMaxNumber){
								// Get same material card
								List<UserCardTableEntity>	materialCardList		= new List<UserCardTableEntity>( cardGrowingContext.MaterialCardList);
								// Only materials with the same CardId as the base card count
								// toward limit break.
								List<UserCardTableEntity>	sameMaterialCardList	= materialCardList.FindAll(delegate(UserCardTableEntity materialCard) { return materialCard.CardId == baseCard.CardId; });
								Debug.Log("Same Card List --> " + sameMaterialCardList.Count);

								// Highlight beyond max level slider for same material cards
								int sameBoostSync		= baseCard.BoostSameSync + sameMaterialCardList.Count;
								// This caps the blinking slots at the maximum, e.g. base 3 with 4
								// same materials and a maximum of 5 blinks only slots 4 and 5.
								if(sameBoostSync > boostSameSyncMaxNumber){
										sameBoostSync		= boostSameSyncMaxNumber;
								}
								for(int id = baseCard.BoostSameSync + 1; id <= sameBoostSync; id++){
										// Get red sprite
										BeyondMaxLevelSprite beyondMaxLevelSprite		= GameObject.Find("Beyond Max Level Slider" + id + "/Foreground Sprite").GetComponent<BeyondMaxLevelSprite>();
										beyondMaxLevelSprite.IsSelected					= true;
										}
								}
						}

				}

		// Update is called once per frame
		void Update () {

				}
		}
}

using UnityEngine;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Data;

namespace Sugoroku.Card.Growing.Widget{
	/// <summary>
	/// Beyond max level label.
	/// </summary>
	public class BeyondMaxLevelLabel : MonoBehaviour {

		// Use this for initialization
		void Start () {
				// Get card growing context
				CardGrowingContext cardGrowingContext		= GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
				// Get base card
				UserCardTableEntity baseCard				= cardGrowingContext.BaseCard;
				// Get config
				string boostSameSyncMax = DataApiBroker.GetDataConfig("boost_same_sync_max").ConfigValue;
				// ushort.Parse throws if the config value is not an integer from 0 to 65535.
				ushort boostSameSyncMaxNumber = ushort.Parse(boostSameSyncMax);

				// Get beyond max level label
				UILabel beyondMaxLevelLabel					= GameObject.Find("Beyond Max Level Panel/Value Label").GetComponent<UILabel>();
				// Shows the remaining limit-break slots, e.g. a maximum of 5 with 2 used shows 3.
				beyondMaxLevelLabel.text 					= ( boostSameSyncMaxNumber - baseCard.BoostSameSync ).ToString();
				}

		// Update is called once per frame
		void Update () {

				}
		}
}

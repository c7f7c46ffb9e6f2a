using UnityEngine;
using Sugoroku.Api.Db.User;
using Sugoroku.Api.Data;

/// <summary>
/// Current skill level.
/// </summary>
namespace Sugoroku.Card.Growing.Widget{
	public class CurrentSkillLevel : MonoBehaviour {

		// Use this for initialization
		void Start () {
				// Get card application context
				CardApplicationContext cardApplicationContext	= GameObject.Find("Card Application Context").GetComponent<CardApplicationContext>();
				// Initialize card growing service
				CardGrowingService cardGrowingService			= new CardGrowingService(cardApplicationContext.MasterCardDictionary);
				// Get card growing context
				CardGrowingContext cardGrowingContext			= GameObject.Find("Card Application Context").GetComponent<CardGrowingContext>();
				// Get base card
				UserCardTableEntity baseCard					= cardGrowingContext.BaseCard;
				// Get base card skill lv.
				UILabel currentSkillLevelLabel					= base.gameObject.GetComponent<UILabel>();
				// Shows "current/max" skill level, e.g. "3/10". A missing label leaves the text
				// unset. ushort.Parse throws if the config value is not an integer from 0 to
				// 65535.
				if(currentSkillLevelLabel != null){
						// Get config
						string boostSkillLvMax = DataApiBroker.GetDataConfig("boost_skill_lv_max").ConfigValue;
						ushort boostSkillLvMaxNumber = ushort.Parse(boostSkillLvMax);
						currentSkillLevelLabel.text = cardGrowingService.GetBoostSkillLevel(baseCard).ToString("#,0")+"/"+boostSkillLvMaxNumber.ToString("#,0");
						}
				// The label is filled once in Start, so the component is disabled afterwards.
				base.enabled = false;
				}
		}
}

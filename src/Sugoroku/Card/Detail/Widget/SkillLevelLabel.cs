/*
 * Writes a card's boost skill level into the sibling UILabel. For a user card, the level is
 * compared with the boost_skill_lv_max config value parsed as a ushort. With a maximum of 10,
 * level 10 shows MAX and level 9 shows 9. A master card always shows 1.
 */
using UnityEngine;
using Sugoroku.Api.Card;
using Sugoroku.Api.Data;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Detail.Widget
{
	public class SkillLevelLabel : MonoBehaviour
	{
		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		}
		
		public void SetSkillLevel (UserCardTableEntity userCard)
		{
			uint level = userCard.BoostSkillLv;
			
			var label = this.gameObject.GetComponent <UILabel> ();
			ushort maxLevel = ushort.Parse( DataApiBroker.GetDataConfig( "boost_skill_lv_max" ).ConfigValue );
			if (level == maxLevel) {
				label.text = "MAX";
			} else {
				label.text = level.ToString ();
			}
			
			Debug.Log ("Skill level --> " + label.text);
		}
		
		public void SetSkillLevel (MasterCardTableEntity masterCard)
		{
			uint level = 1;
			
			var label = this.gameObject.GetComponent <UILabel> ();
			label.text = level.ToString ();
			
			Debug.Log ("Skill level --> " + label.text);
		}
	}
}

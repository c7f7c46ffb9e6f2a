/*
 * Shows a user card's BoostSameSync count in this object's UILabel, or 0 for a master card.
 */
using UnityEngine;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Detail.Widget
{
	public class BeyondMaxLevelLabel : MonoBehaviour
	{
		public BeyondMaxLevelLabel ()
		{
		}

		void Start()
		{
		}
	
		void Update()
		{
		}

        public void SetBeyondMaxLevel(UserCardTableEntity userCard)
		{
			// Unsigned, so the label never shows a minus sign.
			uint beyondMaxLevel = userCard.BoostSameSync;
			UILabel uiLabel = gameObject.GetComponent<UILabel>();
			uiLabel.text = beyondMaxLevel.ToString();
			
			Debug.Log("Beyond max level --> " + uiLabel.text);
		}
		
        public void SetBeyondMaxLevel(MasterCardTableEntity masterCard)
        {
            // The master overload ignores its argument and always shows 0.
            uint beyondMaxLevel = 0;
			UILabel uiLabel = gameObject.GetComponent<UILabel>();
			uiLabel.text = beyondMaxLevel.ToString();
			
			Debug.Log("Beyond max level --> " + uiLabel.text);
		}
	}
}

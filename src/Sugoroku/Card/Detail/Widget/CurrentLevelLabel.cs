/*
 * Shows a card's level on the attached UILabel. An owned card shows its stored Level; a master
 * card always shows 1, because no user data is read.
 */
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using UnityEngine;
namespace Sugoroku.Card.Detail.Widget
{
	public class CurrentLevelLabel : MonoBehaviour
	{
		// Use this for initialization
		void Start () {}
		// Update is called once per frame
		void Update () {}
		public void SetCurrentLevel(UserCardTableEntity userCard)
		{
			var num = userCard.Level;
			var label = this.gameObject.GetComponent<UILabel>();

			label.text = num.ToString();
			Debug.Log("Current level --> " + label.text);
		}
		public void SetCurrentLevel(MasterCardTableEntity masterCard)
		{
			// Fixed value: a master card always displays level 1.
			var num = 1u;
			var label = this.gameObject.GetComponent<UILabel>();

			label.text = num.ToString();
			Debug.Log("Current level --> " + label.text);
		}
	}
}

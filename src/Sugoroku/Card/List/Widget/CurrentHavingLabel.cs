using UnityEngine;

namespace Sugoroku.Card.List.Widget
{
	/// <summary>
	/// The number of cards the user holds ("Having Panel/Current Label"), from the card context.
	/// </summary>
	public class CurrentHavingLabel : MonoBehaviour
	{
		void Start ()
		{
			SetCurrentHavingCards ();
		}

		public void SetCurrentHavingCards ()
		{
			CardApplicationContext context = GameObject.Find ("Card Application Context").GetComponent<CardApplicationContext> ();
			this.gameObject.GetComponent<UILabel> ().text = context.UserCardDictionary.Count.ToString ();
		}
	}
}

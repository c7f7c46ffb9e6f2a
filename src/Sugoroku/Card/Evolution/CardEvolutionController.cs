using UnityEngine;

namespace Sugoroku.Card.Evolution
{
	/// <summary>
	/// Holds only the evolution status, which PositiveButton and PositiveLabel read to decide
	/// between closing and continuing.
	/// </summary>
	public class CardEvolutionController : MonoBehaviour
	{
		//---------------------------------------
		// 現在の状態
		//---------------------------------------
		public CardEvolutionStatuses CurrentCardEvolutionStatuses
		{
			get;
			set;
		}
	
		// Use this for initialization
		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
		}
	}
}

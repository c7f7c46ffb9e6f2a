/*
 * Handles the confirm button on the card detail panel. A click either destroys the panel or, in
 * the evolution commitment state, empties the evolution context and goes back to selection.
 * ButtonEnabled gates clicks through fActive and copies the state onto the UIButton, which is
 * fetched once and cached. Every path through ExecutePositive ends by clearing the controller's
 * view button lock.
 */
using UnityEngine;

namespace Sugoroku.Card.Detail.Widget
{
	public class PositiveButton : MonoBehaviour
	{
		private UIButton	button = null;
		/// <summary>
		/// Kept apart from the UIButton, so clicks are still refused when the object has no
		/// UIButton.
		/// </summary>
		private bool		fActive = true;
		
		private UIButton UiButton {
			get {
				if( button == null ) {
					button = this.gameObject.GetComponent<UIButton>();
				}
				return button;
			}
		}
		
		//-----------------------------------
		public bool ButtonEnabled {
			set {
				fActive = value;
				if( UiButton != null ) UiButton.isEnabled = value;
			}
		}

		// Use this for initialization
		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
		}
	
		private void OnClick ()
		{
			if( ! fActive ) return;

			Debug.Log ("Clicked --> " + this.gameObject.name);

			ExecutePositive();
		}
		
		//-------------------------------------
		public void ExecutePositive() {
			CardApplicationController controller =
				GameObject.Find ("Card Application Controller").GetComponent<CardApplicationController> ();
				
			// GROWING, CHARA and any service other than EVOLUTION destroy the panel; only
			// EVOLUTION with status COMMITMENT continues the evolution.
			if( controller.CurrentCardService == CardServices.GROWING || controller.CurrentCardService == CardServices.CHARA ) {
				DestroyCardDetailPanel( );
			}
			else if( controller.CurrentCardService == CardServices.EVOLUTION ) {
				Sugoroku.Card.Evolution.CardEvolutionController	cardEvoController =
						controller.GetComponent<Sugoroku.Card.Evolution.CardEvolutionController>();
				if( cardEvoController.CurrentCardEvolutionStatuses != Sugoroku.Card.Evolution.CardEvolutionStatuses.COMMITMENT) {
					DestroyCardDetailPanel( );
				}
				else {
					ContinueEvolution( );
				}
			}
			else {
				DestroyCardDetailPanel( );
			}
			
			controller.isViewButtonLock = false;
		}
		
		//-------------------------------------
		private void DestroyCardDetailPanel() {
		    GameObject targetObject = GameObject.Find("Card Detail Panel");
			Destroy(targetObject);
		}
		
		//-------------------------------------
		private void ContinueEvolution() {
			// Turns off the colliders under the button panel, so its buttons stop taking touches.
			GameObject targetObject = GameObject.Find ("Card Detail Panel/Button Panel");
			if ( targetObject != null ) {
				SceneTransit.SetAllCollider( targetObject, false );
			}
			
			GameObject contextObject = GameObject.Find ("Card Application Context");
			Sugoroku.Card.Evolution.CardEvolutionContext evolutionContext = contextObject.GetComponent<Sugoroku.Card.Evolution.CardEvolutionContext>();
			evolutionContext.SetEvolutionStart();
						
			CardApplicationController controller =
						GameObject.Find ("Card Application Controller").GetComponent<CardApplicationController> ();
			Sugoroku.Card.Evolution.CardEvolutionController cardEvoController =
						controller.GetComponent<Sugoroku.Card.Evolution.CardEvolutionController>();
			// Status moves to SELECTION after SetEvolutionStart has emptied the context, and
			// before BackScene runs.
			cardEvoController.CurrentCardEvolutionStatuses = Sugoroku.Card.Evolution.CardEvolutionStatuses.SELECTION;
			controller.BackScene ();
		}
	}
}

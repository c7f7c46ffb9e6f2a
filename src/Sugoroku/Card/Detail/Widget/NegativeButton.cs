/*
 * A card detail panel button that stays active only in the evolution service while the evolution
 * controller's status is COMMITMENT; Start deactivates it otherwise. Clicking it turns off the
 * button panel's colliders and clears the evolution context's cards and both material
 * dictionaries. It then reinitialises card growing and selects EvolutionCard as the growing base
 * card. Finally it fades into the "card_growing" scene. EvolutionCard must be set before a click,
 * since it is passed as the base card.
 */
using UnityEngine;

using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;
using Sugoroku.Card.Detail;
using Sugoroku.Card.Growing;
using Sugoroku.Card.Evolution;

namespace Sugoroku.Card.Detail.Widget {
/**
 * カード詳細画面で表示する
 * 進化対象のカードを選択したカードとして設定し、カード育成画面に遷移する
 */
	public class NegativeButton : MonoBehaviour {

		/// <summary>
		/// The card handed to the growing controller as the base card on click.
		/// </summary>
		public UserCardTableEntity EvolutionCard { get; set; }

	    // Use this for initialization
    	void Start() {
            var controller  = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
            // The OUT service always hides the button; other services go on to the evolution
            // checks.
            if      (controller.CurrentCardService == CardServices.OUT) {
                this.gameObject.SetActive(false);
            }
        	else {
                var currentService = controller.CurrentCardService;
	            var evolutionController  = controller.GetComponent<CardEvolutionController>();
			
                // Any service other than EVOLUTION hides it. EVOLUTION hides it too unless the
                // status is COMMITMENT.
                if (currentService != CardServices.EVOLUTION) {
                    this.gameObject.SetActive(false);
                }
            	else if (evolutionController.CurrentCardEvolutionStatuses != CardEvolutionStatuses.COMMITMENT) {
                	this.gameObject.SetActive(false);
            	}
        	}
    	}

    	// Update is called once per frame
    	void Update() {
    	}

    	void OnClick() {
            Debug.Log("Clicked --> " + gameObject.name);

            var buttonPanel  = GameObject.Find("Card Detail Panel/Button Panel");
            if  (buttonPanel != null) {
                // Turns off every collider under the button panel, so no more button presses
                // register during the fade.
                SceneTransit.SetAllCollider(buttonPanel, false);
            }

		    var context = GameObject.Find("Card Application Context").GetComponent<CardEvolutionContext>();
		    // Resets the evolution selection and both material dictionaries.
		    context.BaseCard                   = null;
		    context.MasterEvolutionCard        = null;
		    context.UserEvolutionCard          = null;
		    context.InitializeHavingMaterialCardDictionary();
		    context.InitializeNecessaryMaterialCardDictionary();

			var manager = GameObject.Find("Card Application Controller").GetComponent<CardApplicationController>();
            // Growing is initialised first; then the base card is chosen on the
            // CardGrowingController on the same object.
            manager.InitializeCardGrowing();

			var growing = manager.gameObject.GetComponent<CardGrowingController>();
			growing.SelectBaseCard(EvolutionCard);
            FadeManager.Instance.LoadLevel("card_growing", ConstManager.FADE_INOUT_SPD);
		}
	}
}

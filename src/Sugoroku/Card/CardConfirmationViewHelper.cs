/*
 * Shows and hides a confirmation panel and its two buttons, keeping the visible buttons laid out
 * symmetrically. The Disappear methods both hide an object and remember it, while the Appear
 * methods act only on remembered objects, so a Disappear call must come first for an Appear call
 * to do anything. Hiding one button moves the other to x = 0, and showing a button puts the other
 * at ±150 on the x axis. ShowWarning uses these to show a coin-shortage notice with only the back
 * button.
 */
using UnityEngine;

namespace Sugoroku.Card
{
	public class CardConfirmationViewHelper : MonoBehaviour
	{
		private GameObject confirmationPanel;
		private GameObject negativeButton;
		private GameObject positiveButton;

		/// <summary>
		/// Reset to false on Start and whenever the panel is hidden through
		/// DisappearConfirmationPanel.
		/// </summary>
		public bool goGrowingFlag;

		// Use this for initialization
		void Start ()
		{
			this.goGrowingFlag = false;
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		public void AppearConfirmationPanel ()
		{
			if (this.confirmationPanel != null) {
				this.confirmationPanel.SetActive (true);
			}
		}

		public void DisappearConfirmationPanel (GameObject confirmationPanel)
		{
			if (confirmationPanel != null) {
				this.confirmationPanel = confirmationPanel;
				confirmationPanel.SetActive (false);
				this.goGrowingFlag = false;
			}
		}

		public void AppearNegativeButton ()
		{
			if (this.negativeButton != null) {
				this.negativeButton.SetActive (true);
			}
			if (this.positiveButton != null) {
				this.positiveButton.transform.localPosition = new Vector2 (150f, this.positiveButton.transform.localPosition.y);
			}
		}

		public void DisappearNegativeButton (GameObject negativeButton, GameObject positiveButton)
		{
			if (negativeButton != null) {
				this.negativeButton = negativeButton;
				negativeButton.SetActive (false);
			}
			if (positiveButton != null) {
				this.positiveButton = positiveButton;
				positiveButton.transform.localPosition = new Vector2 (0f, positiveButton.transform.localPosition.y);
			}
		}

		public void AppearPositiveButton ()
		{
			if (this.positiveButton != null) {
				this.positiveButton.SetActive (true);
			}
			if (this.negativeButton != null) {
				this.negativeButton.transform.localPosition = new Vector2 (-150f, this.negativeButton.transform.localPosition.y);
			}
		}

		public void DisappearPositiveButton (GameObject positiveButton, GameObject negativeButton)
		{
			if (positiveButton != null) {
				this.positiveButton = positiveButton;
				positiveButton.SetActive (false);
			}
			if (negativeButton != null) {
				this.negativeButton = negativeButton;
				negativeButton.transform.localPosition = new Vector2 (0f, negativeButton.transform.localPosition.y);
			}
		}

		/// <summary>
		/// Shows the warning.
		/// </summary>
		public void ShowWarning ()
		{
			// The helper is fetched by object name rather than using this instance, so the stored
			// buttons used are those of the object named Card Confirmation View Helper.
			var cardConfirmationViewHelper = GameObject.Find ("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper> ();

			//確定メッセージ
			cardConfirmationViewHelper.AppearConfirmationPanel ();
			var caption = GameObject.Find ("Confirmation Panel/Caption Label").GetComponent<UILabel> ();
			var cardApplication = GameObject.Find ("Card Application Controller").GetComponent<CardApplicationController> ();
			// Other card services leave the caption text unchanged.
			switch (cardApplication.CurrentCardService) {
			case CardServices.GROWING:
				caption.text = "強化合成確認";
				break;
			case CardServices.EVOLUTION:
				caption.text = "進化合成確認";
				break;
			}
			caption.depth = 256;

			// Shows the back button through references stored by an earlier Disappear call; the
			// DisappearPositiveButton call below then hides the confirm button and centres the
			// back button at x = 0.
			cardConfirmationViewHelper.AppearNegativeButton ();		
			var buttonLabel = GameObject.Find ("Confirmation Panel/Negative Button/Caption Label").GetComponent<UILabel> ();
			buttonLabel.text = "戻る";
			buttonLabel.depth = 256;

			var posButton = GameObject.Find ("Confirmation Panel/Positive Button");
			var negButton = GameObject.Find ("Confirmation Panel/Negative Button");
			cardConfirmationViewHelper.DisappearPositiveButton (posButton, negButton);

			//メッセージ表示
			UIPanel noticePanel = GameObject.Find ("Notice Panel").GetComponent<UIPanel> ();
			// The notice panel and its label get depths above the 256 given to the caption and the
			// button label.
			noticePanel.depth = 258;
			UILabel message = GameObject.Find ("Notice Label").GetComponent<UILabel> ();
			message.text = "必要なコインが不足しています。";
			message.depth = 259;

		}
	}
}

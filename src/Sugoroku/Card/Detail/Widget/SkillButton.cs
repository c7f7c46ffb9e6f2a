/*
 * On click, switches the card detail view to its skill page: SwitchPanel highlights the skill tab
 * and InformationPanel swaps its content. Both are looked up by full scene path on every click.
 */
using UnityEngine;

namespace Sugoroku.Card.Detail.Widget
{
	public class SkillButton : MonoBehaviour
	{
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
			Debug.Log ("Clicked --> " + this.gameObject.name);

			SwitchPanel switchPanel =
					GameObject.Find ("Card Detail Panel/Detail Panel/Switch Panel").GetComponent <SwitchPanel> ();
			switchPanel.EnableSkillButton ();

			InformationPanel informationPanel =
					GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel").GetComponent <InformationPanel> ();
			informationPanel.SwitchSkill ();
		}
	}
}

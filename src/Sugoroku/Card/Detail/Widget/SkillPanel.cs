/*
 * Raises or lowers the skill section of the card detail panel by rewriting the UIPanel depths of
 * its panels, each found by full scene path. BringToFront stacks each nested panel one step above
 * its parent. PushToBack flattens them all to one depth just below the front base.
 */
using UnityEngine;
using Sugoroku.Api.Card;
using Sugoroku.Api.Db.Master;
using Sugoroku.Api.Db.User;

namespace Sugoroku.Card.Detail.Widget
{
	public class SkillPanel : MonoBehaviour
	{

		// Use this for initialization
		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
		}
		
		public void BringToFront()
		{
			// Front depths start at 32768 for the skill panel. Battle, Sugoroku and Leader get
			// 32769, their Condition panels 32770 and the skill level panel 32771, so each child
			// ranks above its parent.
			UIPanel panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel").GetComponent <UIPanel> ();
			panel.depth = 32768;
			
			panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel/Battle Panel").GetComponent <UIPanel> ();
			panel.depth = 32769;
			panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel/Battle Panel/Condition Panel").GetComponent <UIPanel> ();
			panel.depth = 32770;
			panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel/Battle Panel/Condition Panel/Skill Level Panel").GetComponent <UIPanel> ();
			panel.depth = 32771;
			
			// The Sugoroku and Leader branches reuse the Battle depths, so the three sibling
			// branches share the same layers.
			panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel/Sugoroku Panel").GetComponent <UIPanel> ();
			panel.depth = 32769;
			panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel/Sugoroku Panel/Condition Panel").GetComponent <UIPanel> ();
			panel.depth = 32770;
			
			panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel/Leader Panel").GetComponent <UIPanel> ();
			panel.depth = 32769;
			panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel/Leader Panel/Condition Panel").GetComponent <UIPanel> ();
			panel.depth = 32770;
		}
		
		public void PushToBack()
		{
			// Every panel goes to 32767, one below the 32768 that BringToFront gives the skill
			// panel, so a front stack always outranks a pushed-back one.
			UIPanel panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel").GetComponent <UIPanel> ();
			panel.depth = 32767;
			
			panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel/Battle Panel").GetComponent <UIPanel> ();
			panel.depth = 32767;
			panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel/Battle Panel/Condition Panel").GetComponent <UIPanel> ();
			panel.depth = 32767;
			panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel/Battle Panel/Condition Panel/Skill Level Panel").GetComponent <UIPanel> ();
			panel.depth = 32767;
			
			panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel/Sugoroku Panel").GetComponent <UIPanel> ();
			panel.depth = 32767;
			panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel/Sugoroku Panel/Condition Panel").GetComponent <UIPanel> ();
			panel.depth = 32767;
			
			panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel/Leader Panel").GetComponent <UIPanel> ();
			panel.depth = 32767;
			panel = GameObject.Find ("Card Detail Panel/Detail Panel/Information Panel/Skill Panel/Leader Panel/Condition Panel").GetComponent <UIPanel> ();
			panel.depth = 32767;
		}
	}
}

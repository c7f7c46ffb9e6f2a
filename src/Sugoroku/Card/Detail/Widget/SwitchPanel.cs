/*
 * Highlights one of three tab buttons on the card detail panel. The chosen button gets a white
 * default colour and the other two get half grey. SetButton must run before any Enable method,
 * since the three fields start null.
 */
using UnityEngine;

namespace Sugoroku.Card.Detail.Widget
{
	public class SwitchPanel : MonoBehaviour
	{
		private UIButton	attributeButton = null;
		private UIButton	skillButton = null;
		private UIButton	descriptionButton = null;
	
		// Use this for initialization
		void Start ()
		{
		}
		
		// Update is called once per frame
		void Update ()
		{
		}
		
		/// <summary>
		/// Stores references only and changes no colour, so one Enable method must follow to set
		/// the first highlight.
		/// </summary>
		public void SetButton (UIButton attributeButton, UIButton skillButton, UIButton descriptionButton)
		{
			this.attributeButton = attributeButton;
			this.skillButton = skillButton;
			this.descriptionButton = descriptionButton;
		}
		
		/// <summary>
		/// Grey here is 0.5 on each RGB channel at full alpha, and the selected tab gets 1,1,1,1.
		/// In each Enable method the selected button is handled last, after the other two are
		/// greyed.
		/// </summary>
		public void EnableAttributeButton ()
		{
			{
				// 回転描写のバグ対応
				descriptionButton.defaultColor = new Color (0.5f,0.5f,0.5f,1f);
				descriptionButton.enabled = false;
				descriptionButton.enabled = true;
			}

			{
				// 回転描写のバグ対応
				skillButton.defaultColor = new Color (0.5f,0.5f,0.5f,1f);
				skillButton.enabled = false;
				skillButton.enabled = true;
			}

			{
				// 回転描写のバグ対応
				attributeButton.defaultColor = new Color (1f,1f,1f,1f);
				attributeButton.enabled = false;
				attributeButton.enabled = true;
			}
		}
		
		public void EnableSkillButton ()
		{
			{
				// 回転描写のバグ対応
				attributeButton.defaultColor = new Color (0.5f,0.5f,0.5f,1f);
				attributeButton.enabled = false;
				attributeButton.enabled = true;
			}

			{
				// 回転描写のバグ対応
				descriptionButton.defaultColor = new Color (0.5f,0.5f,0.5f,1f);
				descriptionButton.enabled = false;
				descriptionButton.enabled = true;
			}

			{
				// 回転描写のバグ対応
				skillButton.defaultColor = new Color (1f,1f,1f,1f);
				skillButton.enabled = false;
				skillButton.enabled = true;
			}
		}
		
		public void EnableDescriptionButton ()
		{
			{
				// 回転描写のバグ対応
				attributeButton.defaultColor = new Color (0.5f,0.5f,0.5f,1f);
				attributeButton.enabled = false;
				attributeButton.enabled = true;
			}

			{
				// 回転描写のバグ対応
				skillButton.defaultColor = new Color (0.5f,0.5f,0.5f,1f);
				skillButton.enabled = false;
				skillButton.enabled = true;
			}

			{
				// 回転描写のバグ対応
				descriptionButton.defaultColor = new Color (1f,1f,1f,1f);
				descriptionButton.enabled = false;
				descriptionButton.enabled = true;
			}
		}
	}
}

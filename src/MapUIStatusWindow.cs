/*
 * Finds the window's child labels by GameObject name on Awake and lets callers set their text by
 * TextLabel id.
 */
using UnityEngine;
using System;

public class MapUIStatusWindow : MonoBehaviour
{
	public enum TextLabel
	{
		Hp,
		Exp,
		Money,
		Orb,
		Roulette,
		FixCount,
		FixValue,
		ToBoss,
		
		Max
	}
	
	private Transform windowParent;
	
	/// <summary>
	/// Names follow TextLabel order, index for index, so both must change together.
	/// </summary>
	private string[] uiLabelName = {
		"TextHp",
		"TextExp",
		"TextMoney",
		"TextOrb",
		"TextRoulette",
		"TextFixCount",
		"TextFixValue",
		"TextToBoss",
	};
	private UILabel[] uiLabel = new UILabel[(int)TextLabel.Max];
	

	void Awake()
	{
		windowParent = this.gameObject.transform;
		if (windowParent != null)
		{
			UILabel[] array = windowParent.GetComponentsInChildren<UILabel>();
			if (array != null)
			{
				int loopMax = (int)TextLabel.Max;
				int arrayMax = array.Length;
				for (int i=0; i<loopMax; i++)
				{
					string uiName = uiLabelName[i];
					for (int j=0; j<arrayMax; j++)
					{
						// The first child with a matching name wins; ids with no match stay null
						// and updateLabelText ignores them.
						if (uiName.Equals(array[j].name))
						{
							uiLabel[i] = array[j];
							break;
						}
					}
				}
			}
		}
	}
	

	public void updateLabelText(TextLabel labelId, string text)
	{
		if (uiLabel[(int)labelId] == null)
		{
			return;
		}
		uiLabel[(int)labelId].text = text;
	}
}

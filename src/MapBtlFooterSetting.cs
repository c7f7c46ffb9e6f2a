/*
 * Maps element numbers to colours. getElementColor shifts the element to 0-based and clamps it: 1
 * gives red, values above 5 give the last entry, and 0 or less gives index 0. The skill and attack
 * lookups return white and black regardless of element.
 */
using UnityEngine;

public class MapBtlFooterSetting
{

	// 属性色
	protected static readonly Color[] elementColor = {
		new Color(1f, 0f, 0f),			// 赤(option)
		new Color(28f / 255f, 160f / 255f, 1f), // 青(Lobby.html)
		new Color(0f, 1f, 0f),		// 緑
		new Color(1f, 140f / 255f, 0f),	// オレンジ赤(Lobby.html)
		new Color(1f, 0f, 1f),
	};

	private static Color getElementColor(sbyte element)
	{
		element--;
		if (element >= elementColor.Length) {
			element = (sbyte)(elementColor.Length - 1);
		}
		if (element < 0) {
			element = 0;	// 不明やエリアルなど
		}

		return elementColor[element];
	}

	public static Color getAttackElementColor(sbyte element)
	{
		return Color.black;
	}

	public static Color getSkillElementColor(sbyte element)
	{
		return Color.white;
	}

}

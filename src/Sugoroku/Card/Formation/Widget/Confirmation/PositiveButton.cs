/*
 * Closes the formation screen's notice panel.
 */
using UnityEngine;

namespace Sugoroku.Card.Formation.Widget.Confirmation
{
	/// <summary>
	/// 編成画面のお知らせ(スキル説明・更新エラー)を閉じる「OK」ボタン。
	/// </summary>
	public class PositiveButton : MonoBehaviour
	{
		void OnClick()
		{
			CardConfirmationViewHelper helper = GameObject.Find("Card Confirmation View Helper").GetComponent<CardConfirmationViewHelper>();
			helper.DisappearConfirmationPanel(GameObject.Find("Confirmation Panel"));
		}
	}
}

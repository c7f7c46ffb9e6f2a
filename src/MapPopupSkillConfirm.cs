/*
 * A yes/no popup that shows a skill's name and description, kept as one shared instance.
 * createInstance loads and places the prefab on first use, and on every call it rewrites the
 * heading and body from the given skill.
 */
using UnityEngine;
using System;

/// <summary>
/// マップ画面上のスキル確認ポップアップ
/// </summary>
public class MapPopupSkillConfirm : PopupYNMenu {
	[SerializeField] protected UILabel		lblHead	=	null;

	private static	MapPopupSkillConfirm instance = null;
	public static MapPopupSkillConfirm Instance {
		get {
			return instance;
		}
	}

	// ポップアップ生成
	public static MapPopupSkillConfirm createInstance(Sugoroku.Api.Db.Master.SkillTableEntity skill) {
		// A null skill returns null without creating or touching the popup.
		if(skill == null) {
			return null;
		}

		if(instance == null) {
			// 生成
			GameObject obj = MapResPath.instance.loadPrefab("MapPopupSklConf", MapResPath.PrefabKind.UI);
			if(obj == null) {
				return null;
			}

			obj.transform.localPosition = new Vector3(0, 0, -20.0f);
			instance = obj.GetComponent<MapPopupSkillConfirm>();
		}

		// 見出しは指定があれば変更
		instance.setHeadText(skill.Name);
		instance.setBodyText(skill.Description);

		return instance;
	}

	/************************************************************************/
	/// <summary>
	/// 見出しの表記のセット
	/// </summary>
	public void setHeadText(String text)
	{
		if(lblHead == null) {
			return;
		}

		// An empty or null name leaves the previous heading in place.
		if(string.IsNullOrEmpty(text)) {
			return;
		}

		this.lblHead.text = text;
	}
}

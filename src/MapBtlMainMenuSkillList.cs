/*
 * Holds one row of the map-skill list. set writes the character icon and the skill type, name and
 * effect labels; fade applies one alpha to all four widgets; getSize reports the row's box
 * collider size, which is used for stacking.
 */
using UnityEngine;

/// <summary>
/// MapBtlメインメニュー > スキルリストのサブリストクラス
/// </summary>
public class MapBtlMainMenuSkillList : MonoBehaviour
{
	public	UI2DSprite		charaIcon;
	public	UILabel			labelSkillName;
	public	UILabel			labelSkillEffect;
	public	UILabel			labelSkillType;
	private int				charaIndex;
	private int				skillIndex;


	/** セットする */
	public void set(int cIndex, int sIndex, Sprite charaSpr, string skillType, string skillName, string skillEffect, int skillRefCnt = -1)
	{
		// パラメータを格納する
		charaIndex = cIndex;
		skillIndex = sIndex;

		if(charaIcon != null && charaSpr != null) {
			charaIcon.nextSprite = charaSpr;
		}
		if(labelSkillName != null) {
			// A non-negative count is appended to the name, so 3 gives name（残り3）; the default of
			// -1 shows the bare name.
			if(skillRefCnt >= 0) {
				skillName = skillName + "（残り" + skillRefCnt + "）";
			}
			labelSkillName.text = skillName;
		}
		if(labelSkillEffect != null) {
			labelSkillEffect.text = skillEffect;
		}
		if(labelSkillType != null) {
			labelSkillType.text = skillType;
		}
	}


	public void fade(float alpha)
	{
		if(charaIcon != null) {
			charaIcon.alpha = alpha;
		}
		if(labelSkillName != null) {
			labelSkillName.alpha = alpha;
		}
		if(labelSkillEffect != null) {
			labelSkillEffect.alpha = alpha;
		}
		if(labelSkillType != null) {
			labelSkillType.alpha = alpha;
		}
	}

	public Vector3 getSize() {
		return ((BoxCollider)gameObject.collider).size;
	}
}

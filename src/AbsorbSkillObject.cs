/*
 * Absorb particle whose heal adds the stored DamegeSkill.AbsorbDamage to TotalHp, capped at
 * TotalMaxHp, and then fires finishevent instead of showing a number.
 */
using UnityEngine;

public class AbsorbSkillObject : AbsorbSkillParticle {

	public delegate void FinishEvent();
	/// <summary>
	/// Starts as an empty lambda, so finishevent() can be called even when nothing has subscribed.
	/// </summary>
	public FinishEvent finishevent = ()=>{};

	protected override void HealEffect()
	{
		SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalHp += DamegeSkill.AbsorbDamage;
		if(SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalHp >= SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalMaxHp)
		{
			SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalHp = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalMaxHp;
		}
		finishevent();
	}

};

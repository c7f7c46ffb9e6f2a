/*
 * Ice damage effect: Create spawns Damage/SkillWater at (0,0,-100) and keeps its particleSystem.
 */
using UnityEngine;

public class DamageIce : DamegeSkill
{

#region Overrided Methods

	// 初期生成
	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("Damage/SkillWater",new Vector3(0,0,-100));
		particle = obj.particleSystem;
		return obj;
	}

	private void Update()
	{
		base.Update();
	}
#endregion
}

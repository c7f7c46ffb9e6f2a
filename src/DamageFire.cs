/*
 * Fire damage effect: Create spawns Damage/SkillFire at (0,160,-100) and keeps its particleSystem.
 */
using UnityEngine;

public class DamageFire : DamegeSkill
{

#region Overrided Methods

	// 初期生成
	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("Damage/SkillFire",new Vector3(0,160,-100));
		particle = obj.particleSystem;
		return obj;
	}

	private void Update()
	{
		base.Update();
	}
#endregion
}

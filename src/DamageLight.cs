/*
 * Light damage effect: Create spawns Damage/SkillLight at (0,160,-100) and keeps its
 * particleSystem.
 */
using UnityEngine;

public class DamageLight : DamegeSkill
{

#region Overrided Methods

	// 初期生成
	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("Damage/SkillLight",new Vector3(0,160,-100));
		particle = obj.particleSystem;
		return obj;
	}

	private void Update()
	{
		base.Update();
	}
#endregion
}

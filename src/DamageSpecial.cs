/*
 * Special damage effect: Create spawns Damage/SkillAllAttack at the local origin and keeps its
 * particleSystem.
 */
using UnityEngine;

public class DamageSpecial : DamegeSkill
{

#region Overrided Methods

	// 初期生成
	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("Damage/SkillAllAttack",new Vector3(0,0,0));
		particle = obj.particleSystem;
		return obj;
	}

	private void Update()
	{
		base.Update();
	}
#endregion
}

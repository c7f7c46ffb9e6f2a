/*
 * Leaf damage effect: Create spawns Damage/SkillLeaf at (0,160,-100) and keeps its particleSystem.
 */
using UnityEngine;

public class DamageLeaf : DamegeSkill
{

#region Overrided Methods

	// 初期生成
	protected override GameObject Create()
	{
		GameObject obj = CreateParticle("Damage/SkillLeaf",new Vector3(0,160,-100));
		particle = obj.particleSystem;
		return obj;
	}

	private void Update()
	{
		base.Update();
	}
#endregion
}

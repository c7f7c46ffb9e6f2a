/*
 * Applies start-of-turn status effects, poison then heal, for the player (PlayerRun) and the
 * current enemy (EnemyRun). Each method is a step machine called once per frame until it returns
 * true. When a status is found, the method spawns its effect prefab and stores the computed amount
 * on a battler's GetAttackValueRet. A later call applies the amount to HP, and the last step
 * resets the counter for the next turn.
 */
using UnityEngine;

public class BtlTurnSkl : MonoBehaviour {

	//-----------------------
	//  内部変数
	//-----------------------
	// プレイヤー処理用
	private int playerstep; //!< 次のステップ
	private GameObject particle;
	/// <summary>
	/// Shared by PlayerRun and EnemyRun, so one must finish its effect before the other spawns a
	/// new one.
	/// </summary>
	private BtlSklEffect effect;
	// 敵処理用
	private int enemystep;

	protected GameObject CreateParticle(string Name){
		return (GameObject)Instantiate(Resources.Load("Prefab/Btl/Effect/" + Name));
	}
	protected void EffectEnter(string sklname)
	{
		particle = CreateParticle(sklname);
		effect =particle.GetComponent<BtlSklEffect>();
	}

	public bool PlayerRun()
	{
		UnitConditionManager cond = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.cond;
		SaveManager.BtlData.EnemyUnitParameter param = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex];

		// 毒は後
		switch(playerstep)
		{
		case 0: // 状態異常チェック:
			if(cond.IsCond((short)BtlDefine.STATUS.POISON))
			{	// 毒なら毒ダメージエフェクトを表示
				EffectEnter("Enemy/Skill/Damage/DamageSkillTurn");
				// The player's poison amount goes on the Enemy object's GetAttackValueRet and is
				// computed from TotalMaxHp.
				GameObject.Find ("Enemy").GetComponent<BtlEnemy>().GetAttackValueRet = BtlCalc.ConditionPoisonCalc(cond,SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalMaxHp);
				++playerstep;
			}
			else
			{
				playerstep = 2;
			}
			break;
		case 1:
			// HP changes only once effect.IsFinish reads false. ConditionPoisonRun gets TotalHp by
			// ref together with the max.
			if(!effect.IsFinish)
			{	// ダメージ反映
				BtlCalc.ConditionPoisonRun(cond,ref SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalHp,SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalMaxHp);
				++playerstep;
			}
			break;
		case 2: // 状態異常チェック:
			if(cond.IsCond((short)BtlDefine.STATUS.HEAL))
			{	// 回復なら回復エフェクトを表示
				EffectEnter("Heal/HealSkill_s");
				// A heal amount is stored on the Player object itself, unlike poison.
				GameObject.Find ("Player").GetComponent<BtlPlayer>().GetAttackValueRet = BtlCalc.ConditionHealCalc(cond,SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalMaxHp);
				++playerstep;
			}
			else
			{
				playerstep = 4;
			}
			break;
		case 3:
			if(!effect.IsFinish)
			{	// 回復反映
				BtlCalc.ConditionHealRun(cond,ref SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalHp,SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.TotalMaxHp);
				++playerstep;
			}
			break;
		default:
			// Resets so the next turn starts again at the poison check.
			playerstep = 0;
			return true;
		}
		return false;
	}

	public bool EnemyRun()
	{
		UnitConditionManager cond = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex].cond;
		SaveManager.BtlData.EnemyUnitParameter param = SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyParam[(int)SingletonMonoBehaviour<SaveManager>.Instance.btldata.data.EnemyIndex];
		switch(enemystep)
		{
		case 0: // 状態異常チェック:
			if(cond.IsCond((short)BtlDefine.STATUS.POISON))
			{	// 毒なら毒ダメージエフェクトを表示
				EffectEnter("DamageSkillTurn");
				// Mirrors the player side: enemy poison is stored on the Player object and based
				// on the enemy's MaxHitPoint.
				GameObject.Find ("Player").GetComponent<BtlPlayer>().GetAttackValueRet = BtlCalc.ConditionPoisonCalc(cond,param.MaxHitPoint);
				++enemystep;
			}
			else
			{
				enemystep = 2;
			}
			break;
		case 1:
			if(!effect.IsFinish)
			{	// ダメージ反映
				BtlCalc.ConditionPoisonRun(cond,ref param.HitPoint,
												   param.MaxHitPoint);
				++enemystep;
			}
			break;
		case 2: // 状態異常チェック:
			if(cond.IsCond((short)BtlDefine.STATUS.HEAL))
			{	// 回復なら回復エフェクトを表示
				EffectEnter("Enemy/Skill/Heal/HealSkill_s");
				GameObject.Find ("Enemy").GetComponent<BtlEnemy>().GetAttackValueRet = BtlCalc.ConditionHealCalc(cond,param.MaxHitPoint);
				++enemystep;
			}
			else
			{
				enemystep = 4;
			}
			break;
		case 3:
			if(!effect.IsFinish)
			{	// 回復反映
				BtlCalc.ConditionHealRun(cond,ref param.HitPoint,
												param.MaxHitPoint);
				++enemystep;
			}
			break;
		default:
			enemystep = 0;
			return true;
		}
		return false;
	}
}

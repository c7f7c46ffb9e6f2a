/*
 * Holds static battle math: scales a player's hit by how the struck position relates to the
 * attacker's, and works out poison and heal as percentages of max HP from a UnitConditionManager.
 * The Run overloads change HP in place through ref and clamp it, while the Calc methods only
 * return the amount.
 */
using UnityEngine;

public class BtlCalc
{
	private static float[] PositionBonus = { 5.0f,0.2f, 0.2f, 0.2f };
	private static int[] EnemyAttackTypePercent = { 60,30,10 };
	private static int[] EnemyAttackDamageValue = { 100,150,0 };

	//[ 0:正面, 1:上or下, 2:対角, 3:正反対 ]
	private static int[,] Positioning = new int[,] { 
		{ 0,1,2,3,2,1 }, 
		{ 1,0,1,2,3,2 }, 
		{ 2,1,0,1,2,3 }, 
		{ 3,2,1,0,1,2 },
		{ 2,3,2,1,0,1 }, 
		{ 1,2,3,2,1,0 }, 
	};
	public static float GetPositionBonus(int Idx) {
		// Relation 0 gives 5x and relations 1 to 3 give 0.2x; indices at or past the end give 0.
		if( Idx >= PositionBonus.Length) return 0.0f;
		return PositionBonus[Idx];
	}

	public static int GetPositioning(int HitIdx, int MyIdx)
	{
		// Out-of-range indices give relation 0, which is the 5x case.
		if( HitIdx >= Positioning.GetLength(0) || MyIdx >= Positioning.GetLength(1) ) return 0;	
		return Positioning[ HitIdx,MyIdx ];
	}

	//プレイヤーから敵へのダメージ
	public static int PlayerDamage2Enemy(int Damage,int HitIdx,int MyIdx)
	{
		// Example: Damage 100 with HitIdx 0 and MyIdx 3 reads relation 3 and returns 20; HitIdx
		// equal to MyIdx reads relation 0 and returns 500.
		float Bonus = GetPositionBonus( GetPositioning(HitIdx,MyIdx) );
		if( Bonus <= 0.0f) return 0; //Miss

		return (int)(Damage*Bonus);
	}

	//敵からプレイヤーへのダメージ
	public static int EnemyDamage2Enemy( int type ,int damage )
	{
		// The type argument is ignored and the damage passes through unchanged.
		return damage;
	}

	public static void ConditionPoisonRun(UnitConditionManager um,ref int Hp,int Maxhp)
	{
		if( um.IsCond( (short)BtlDefine.STATUS.POISON ) ) {
			// Example: Maxhp 250 with a poison value of 10 removes 25, truncated; HP never goes
			// below 0.
			Hp -= (int)(Maxhp*(um.GetValue( (short)BtlDefine.STATUS.POISON )/100.0f)); //percent
			if( Hp <= 0 ) Hp = 0;
		}
	}
	public static void ConditionPoisonRun(UnitConditionManager um,ref short Hp,short Maxhp)
	{
		if( um.IsCond( (short)BtlDefine.STATUS.POISON ) ) {
			Hp -= (short)(Maxhp*(um.GetValue( (short)BtlDefine.STATUS.POISON )/100.0f)); //percent
			if( Hp <= 0 ) Hp = 0;
		}
	}

	public static int ConditionPoisonCalc(UnitConditionManager um,int Maxhp)
	{
		if( um.IsCond( (short)BtlDefine.STATUS.POISON ) ) {
			return (int)(Maxhp*(um.GetValue( (short)BtlDefine.STATUS.POISON )/100.0f)); //percent
		}
		return 0;
	}

	public static void ConditionHealRun(UnitConditionManager um,ref int Hp,int Maxhp)
	{
		if( um.IsCond( (short)BtlDefine.STATUS.HEAL ) ) {
			Hp += (int)(Maxhp*(um.GetValue( (short)BtlDefine.STATUS.HEAL )/100.0f)); //percent
			// Healing is capped at Maxhp.
			if( Hp > Maxhp ) Hp = Maxhp;
		}
	}

	public static void ConditionHealRun(UnitConditionManager um,ref short Hp,short Maxhp)
	{
		if( um.IsCond( (short)BtlDefine.STATUS.HEAL ) ) {
			Hp += (short)(Maxhp*(um.GetValue( (short)BtlDefine.STATUS.HEAL )/100.0f)); //percent
			if( Hp > Maxhp ) Hp = Maxhp;
		}
	}

	public static int ConditionHealCalc(UnitConditionManager um,int Maxhp)
	{
		if( um.IsCond( (short)BtlDefine.STATUS.HEAL ) ) {
			return (int)(Maxhp*(um.GetValue( (short)BtlDefine.STATUS.HEAL )/100.0f)); //percent
		}
		return 0;
	}

}

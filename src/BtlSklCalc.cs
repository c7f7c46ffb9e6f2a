/*
 * Static battle math that changes HP and stat values in place through ref parameters, with
 * clamping.
 */
using UnityEngine;

public class BtlSklCalc
{

	//ダメージ計算
	public static void Damage(ref int NowHp, int Damage)
	{
		NowHp -= Damage;
		// Example: NowHp 50 with Damage 80 gives -30. It is clamped to 0, or to 1 when the
		// tutorial tips value is nonzero, which keeps the unit alive.
		if(NowHp <= 0)
		{	
			int		minhp	= ((int)GameObject.Find("BtlManager").GetComponent<BtlManager>().GetTutorialTipsActive() == 0) ? 0 : 1;

			NowHp = minhp;
		}

	}
	
	//回復計算
	public static void Heal(ref int NowHp,int MaxHp, int Heal)
	{
		NowHp += Heal;
		// Example: 90 healed by 30 with MaxHp 100 becomes 100.
		if(NowHp >= MaxHp)
		{
			NowHp = MaxHp;
		}

	}
	
	//ステータスアップ
	public static void ParamUp(ref float Param,float Val)
	{
		Param += Val;
		
		// A negative change can lower a stat to 0 but never below it.
		if(Param <= 0)
		{
			Param = 0;
		}
	}
	
}

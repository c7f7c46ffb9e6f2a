/// <summary>
/// 攻撃で付く状態の種類。値は UnitConditionManager に積む状態のタイプ (BtlDefine.STATUS) と同じ。
/// </summary>
public class AttackCondBase
{
	// IsCond (short) と GetValue (int) の両方に渡すので定数で持つ
	public static class COND_KIND
	{
		public const short PARTY_CHARA_PERCENTUP = (short)BtlDefine.STATUS.ATK_UP;		// 攻撃力アップ (%)
		public const short PARTY_CHARA_PERCENTDOWN = (short)BtlDefine.STATUS.ATK_DOWN;	// 攻撃力ダウン (%)
		public const short POISON_DAMAGE = (short)BtlDefine.STATUS.POISON;				// 毒 (最大 HP の %)
	}
}

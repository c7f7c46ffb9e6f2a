using Xunit;

namespace Sugoroku.Tests
{
	/// <summary>The battle's damage and condition rules (job 8) that BtlManager and the map battles rest on.</summary>
	public class BattleRulesTests
	{
		[Fact]
		public void PlayerDamageDependsOnTheSlotsRelation()
		{
			// facing slot: x5; any other relation: x0.2, truncated toward zero
			Assert.Equal(500, BtlCalc.PlayerDamage2Enemy(100, 2, 2));
			Assert.Equal(20, BtlCalc.PlayerDamage2Enemy(100, 0, 3));
			Assert.Equal(1, BtlCalc.PlayerDamage2Enemy(7, 0, 1));
			// slots past the table count as facing
			Assert.Equal(500, BtlCalc.PlayerDamage2Enemy(100, 6, 0));
			Assert.Equal(0, BtlCalc.GetPositionBonus(4));
		}

		[Fact]
		public void PoisonAndHealTakeAPercentOfMaxHpAndClamp()
		{
			var poisoned = new UnitConditionManager();
			poisoned.Add((int)BtlDefine.STATUS.POISON, 2, 0, 10f);
			int hp = 100;
			BtlCalc.ConditionPoisonRun(poisoned, ref hp, 250);
			Assert.Equal(75, hp);
			hp = 20;
			BtlCalc.ConditionPoisonRun(poisoned, ref hp, 250);
			Assert.Equal(0, hp);

			var healing = new UnitConditionManager();
			healing.Add((int)BtlDefine.STATUS.HEAL, 1, 0, 30f);
			hp = 90;
			BtlCalc.ConditionHealRun(healing, ref hp, 100);
			Assert.Equal(100, hp);
			Assert.Equal(0, BtlCalc.ConditionPoisonCalc(healing, 100));

			// a condition ends when its turns run out
			healing.Next();
			Assert.False(healing.IsCond((int)BtlDefine.STATUS.HEAL));
			Assert.Equal(0, BtlCalc.ConditionHealCalc(healing, 100));
		}
	}
}

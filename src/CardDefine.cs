/// <summary>
/// カード関係の定義
/// </summary>
public static class CardDefine
{
	/// <summary>
	/// スキルのカテゴリー (SkillTableEntity.CATEGORY に無いもの)
	/// </summary>
	public enum SKILL_CATEGORY
	{
		/// <summary>同じスキルを持つ後ろのカードへ連鎖するスキル (SkillTableEntity.CATEGORY の 0 - 6 の次)</summary>
		COMBO_CHAIN = 7,
	}
}

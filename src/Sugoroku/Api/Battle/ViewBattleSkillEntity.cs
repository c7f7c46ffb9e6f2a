namespace Sugoroku.Api.Battle
{
	/// <summary>
	/// バトルスキル一覧 (IGetStrategy.Execute が受け取る) の一件。
	/// </summary>
	public class ViewBattleSkillEntity
	{
	}
}

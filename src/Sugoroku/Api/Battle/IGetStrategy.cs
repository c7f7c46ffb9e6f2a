/*
 * Single callback: Execute receives a list of ViewBattleSkillEntity objects, with no Fail.
 */
using System.Collections.Generic;

namespace Sugoroku.Api.Battle
{
	public interface IGetStrategy
	{
		void Execute(List<ViewBattleSkillEntity> viewBattleSkillEntityList);
	}
}

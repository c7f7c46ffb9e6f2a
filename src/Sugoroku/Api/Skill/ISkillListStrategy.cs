/*
 * Single callback: Execute receives SkillTableEntity values keyed by uint, no Fail.
 */
using System.Collections.Generic;

using Sugoroku.Api.Db.Master;

namespace Sugoroku.Api.Skill
{
	public interface ISkillListStrategy
	{
		void Execute(IDictionary<uint, SkillTableEntity> skillDictionary);
	}
}

/*
 * Single callback: Execute receives a VersionEntity; this contract has no Fail method.
 */
namespace Sugoroku.Api.Auth
{
	public interface IAuthVersionStrategy
	{
		void Execute(VersionEntity versionEntity);
	}
}

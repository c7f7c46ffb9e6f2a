/*
 * Single callback: Execute receives a user id as a string, no Fail.
 */
namespace Sugoroku.Api.Registration
{
	public interface IRegistrationChangeAcceptStrategy
	{
		void Execute(string userId);
	}
}

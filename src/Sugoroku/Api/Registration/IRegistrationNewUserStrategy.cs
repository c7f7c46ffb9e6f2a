/*
 * Single callback: Execute receives an int user id, with no Fail method.
 */
namespace Sugoroku.Api.Registration
{
	public interface IRegistrationNewUserStrategy
	{
		void Execute(int userId);
	}
}

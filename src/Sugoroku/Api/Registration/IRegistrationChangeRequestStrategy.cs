/*
 * Single callback: Execute receives an int user id and a code string.
 */
namespace Sugoroku.Api.Registration
{
	public interface IRegistrationChangeRequestStrategy
	{
		void Execute(int userId, string code);
	}
}

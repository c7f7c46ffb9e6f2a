/*
 * Single parameterless Execute callback; it carries no data and has no Fail.
 */
namespace Sugoroku.Api.Registration
{
	public interface IRegistrationRefleshStrategy
	{
		void Execute();
	}
}

/*
 * Implementers get an integer result via Execute, or an ApiException via Fail.
 */
namespace Sugoroku.Api.Friend
{
	public interface IInviteAcceptStrategy
	{
		void Execute(int result);
		void Fail(ApiException apiException);
	}
}

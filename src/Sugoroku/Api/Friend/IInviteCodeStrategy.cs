/*
 * Implementers get two strings, code and url, via Execute, or ApiException via Fail.
 */
namespace Sugoroku.Api.Friend
{
	public interface IInviteCodeStrategy
	{
		void Execute(string code, string url);
		void Fail(ApiException apiException);
	}
}

/*
 * Implementers get an integer uid via Execute, or an ApiException via Fail.
 */
namespace Sugoroku.Api.Auth
{
	public interface IAuthGetUidStrategy
	{
		void Execute(int uid);
		void Fail(ApiException apiException);
	}
}

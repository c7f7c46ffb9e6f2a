/*
 * Implementers get a bool result via Execute, or an ApiException via Fail.
 */
namespace Sugoroku.Api.Mail
{
	public interface IMailDeleteStrategy
	{
		void Execute(bool result);
		void Fail(ApiException apiException);
	}
}

/*
 * Implementers get a bool result via Execute, or an ApiException via Fail.
 */
namespace Sugoroku.Api.Noah
{
	public interface INoahSetStrategy
	{
		void Execute(bool result);
		void Fail(ApiException apiException);
	}
}

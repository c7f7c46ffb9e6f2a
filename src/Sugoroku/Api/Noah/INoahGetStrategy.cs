/*
 * Implementers get a string result via Execute, or an ApiException via Fail.
 */
namespace Sugoroku.Api.Noah
{
	public interface INoahGetStrategy
	{
		void Execute(string result);
		void Fail(ApiException apiException);
	}
}

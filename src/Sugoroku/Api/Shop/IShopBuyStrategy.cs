/*
 * Implementers get an integer result via Execute, or an ApiException via Fail.
 */
namespace Sugoroku.Api.Shop
{
	public interface IShopBuyStrategy
	{
		void Execute(int result);
		void Fail(ApiException apiException);
	}
}

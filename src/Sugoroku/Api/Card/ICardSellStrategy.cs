/*
 * Single callback: Execute receives a CardSellJsonEntity, with no Fail method.
 */
namespace Sugoroku.Api.Card
{
	public interface ICardSellStrategy
	{
		void Execute(CardSellJsonEntity cardSellResult);
	}
}

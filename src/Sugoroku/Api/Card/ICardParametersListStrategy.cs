/*
 * Single callback: Execute receives a CardParametersListJSONEntity, with no Fail method.
 */
namespace Sugoroku.Api.Card
{
	public interface ICardParametersListStrategy
	{
		void Execute(CardParametersListJSONEntity cardParameters);
	}
}

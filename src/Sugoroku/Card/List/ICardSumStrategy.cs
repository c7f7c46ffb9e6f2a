/*
 * One parameterless method, CalculateSumFromCards, with no arguments or return value.
 */
namespace Sugoroku.Card.List
{
	public interface ICardSumStrategy
	{
		void CalculateSumFromCards();
	};
}

/*
 * Int enum with two members: FORMATION is 0 and DETAIL is 1.
 */
namespace Sugoroku.Card.Formation
{
	public enum CardFormationMode : int
	{
		FORMATION,			//	編成
		DETAIL				//	詳細
	};
}

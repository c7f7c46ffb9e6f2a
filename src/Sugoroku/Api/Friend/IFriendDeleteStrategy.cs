/*
 * Single callback: Execute receives an integer result, with no Fail method.
 */
namespace Sugoroku.Api.Friend
{
	public interface IFriendDeleteStrategy
	{
		void Execute(int result);
	}
}

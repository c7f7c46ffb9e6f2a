/*
 * Single callback: Execute receives an untyped IDictionary, with no Fail method.
 */
using System.Collections;

namespace Sugoroku.Api.Purchase
{
	public interface IPurchaseAppleStrategy
	{
		void Execute(IDictionary result);
	}
}

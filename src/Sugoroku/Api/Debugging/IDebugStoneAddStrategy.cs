/*
 * Single callback: Execute receives an untyped IDictionary, with no Fail method.
 */
using System.Collections;

namespace Sugoroku.Api.Debugging
{
	public interface IDebugStoneAddStrategy
	{
		void Execute(IDictionary result);
	}
}

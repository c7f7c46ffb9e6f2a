/*
 * Single callback: Execute receives an untyped IList, with no Fail method.
 */
using System.Collections;

namespace Sugoroku.Api.Card
{
	public interface IAlbumGetStrategy
	{
		void Execute(IList param);
	}
}

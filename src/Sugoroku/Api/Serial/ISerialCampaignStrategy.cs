/*
 * Single callback: Execute receives an untyped IDictionary, with no Fail method.
 */
using System.Collections;

namespace Sugoroku.Api.Serial
{
	public interface ISerialCampaignStrategy
	{
		void Execute(IDictionary param);
	}
}

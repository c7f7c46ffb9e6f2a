/*
 * Execute takes an IDictionary and Fail takes an ApiException; CountMail is a settable int.
 */
using System.Collections;

namespace Sugoroku.Api.Mail
{
	public interface IMailListStrategy
	{
		int CountMail { get; set; }
		void Execute(IDictionary param);
		void Fail(ApiException apiException);
	}
}

/*
 * Single callback: Execute receives PurchaseProductTableEntity values keyed by int, with no Fail.
 */
using System.Collections.Generic;

using Sugoroku.Api.Db.Master;

namespace Sugoroku.Api.Purchase
{
	public interface IPurchaseListStrategy
	{
		void Execute(IDictionary<int, PurchaseProductTableEntity> purchaseProductDictionary);
	}
}

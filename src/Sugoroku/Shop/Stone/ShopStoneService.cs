/*
 * Age band codes and the monthly-total caps for the two younger bands, matching the literals
 * StartPurchase checks.
 */
using UnityEngine;

namespace Sugoroku.Shop.Stone
{
	public class ShopStoneService
	{
		public const int AGE_VERIFICATION_UNDER_16 = 1;

		public const int AGE_VERIFICATION_UNDER_20 = 2;

		public const int AGE_VERIFICATION_OVER_20 = 3;

		public const int OVER_LIMIT_VERIFICATION_UNDER_16 = 5000;

		public const int OVER_LIMIT_VERIFICATION_UNDER_20 = 20000;
	}
}

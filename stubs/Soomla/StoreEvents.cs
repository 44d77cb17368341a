// Stand-in for the billing service's events: the store's answers to purchases.
using System;

namespace Soomla.Store
{
	/// <summary>Handlers the store calls when it answers.</summary>
	public static class StoreEvents
	{
		public static Action<string> OnMarketPurchase;
		public static Action<string> OnMarketPurchaseCancelled;
	}
}

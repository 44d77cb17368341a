// Stand-in for the billing service's product: its store id and price.
using System.Globalization;

namespace Soomla.Store
{
	/// <summary>A product the store sells, with its price text such as "$0.99".</summary>
	public class MarketItem
	{
		public string productId;
		public string marketPriceAndCurrency;

		public MarketItem(string productId, double price)
		{
			this.productId = productId;
				marketPriceAndCurrency = "$" + price.ToString("0.00", CultureInfo.InvariantCulture);
		}
	}
}

// Stand-in for the billing service's way of paying for an item (Soomla.Store.PurchaseType): a market price in dollars.
using System.Globalization;

namespace Soomla.Store
{
	public class PurchaseType
	{
		private readonly double price;

		public PurchaseType(double price)
		{
			this.price = price;
		}

		public string GetPrice()
		{
			return price.ToString(CultureInfo.InvariantCulture);
		}
	}
}

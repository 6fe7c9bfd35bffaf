// Stand-in for the billing service's currency pack (Soomla.Store.VirtualCurrencyPack): an amount of one game currency sold for a price.
namespace Soomla.Store
{
	public class VirtualCurrencyPack : VirtualItem
	{
		public int CurrencyAmount;
		public string CurrencyItemId;
		public PurchaseType PurchaseType;

		public VirtualCurrencyPack(string itemId, int currencyAmount, string currencyItemId, PurchaseType purchaseType) : base(itemId)
		{
			CurrencyAmount = currencyAmount;
			CurrencyItemId = currencyItemId;
			PurchaseType = purchaseType;
		}
	}
}

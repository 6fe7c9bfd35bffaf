// Stand-in for the billing service's store (Soomla.Store): holds the currency pack catalogue and answers every purchase as cancelled (unpaid),
// by the message OnPurchaseCancelled to the receiver object.
using UnityEngine;

namespace Soomla.Store
{
	public class Store
	{
		public static readonly Store instance = new Store();

		private GameObject receiver;

		public void Init()
		{
			StoreInfo.SetItems(new VirtualItem[] {
				new VirtualCurrencyPack("gold_pack_small", 500, "GOLD", new PurchaseType(0.99)),
				new VirtualCurrencyPack("gold_pack_large", 3000, "GOLD", new PurchaseType(4.99)),
				new VirtualCurrencyPack("scrap_pack_small", 100, "SCRAP", new PurchaseType(0.99)),
				new VirtualCurrencyPack("scrap_pack_large", 600, "SCRAP", new PurchaseType(4.99))
			});
		}

		public void OnSetReceiver(GameObject receiver)
		{
			this.receiver = receiver;
		}

		// no market is reachable, so no localized market price is known: callers show the catalogue price
		public string GetPackPriceAndCurrency(string itemId)
		{
			return string.Empty;
		}

		public void PurchasePack(string itemId)
		{
			VirtualCurrencyPack pack = (VirtualCurrencyPack)StoreInfo.GetItemByItemId(itemId);
			Debug.Log("Billing: purchase of " + pack.ItemId + " (" + pack.CurrencyAmount + " " + pack.CurrencyItemId + ", " + pack.PurchaseType.GetPrice() + "$) cancelled, unpaid");
			receiver.SendMessage("OnPurchaseCancelled");
		}
	}
}

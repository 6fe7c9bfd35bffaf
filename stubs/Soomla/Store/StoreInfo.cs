// Stand-in for the billing service's catalogue (Soomla.Store.StoreInfo): the items the store was initialised with, by id.
using System.Collections.Generic;

namespace Soomla.Store
{
	public static class StoreInfo
	{
		private static readonly Dictionary<string, VirtualItem> items = new Dictionary<string, VirtualItem>();

		public static void SetItems(IEnumerable<VirtualItem> catalogue)
		{
			items.Clear();
			foreach (VirtualItem item in catalogue)
				items[item.ItemId] = item;
		}

		public static VirtualItem GetItemByItemId(string itemId)
		{
			return items[itemId];
		}
	}
}

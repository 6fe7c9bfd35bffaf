// Stand-in for the billing service's catalogue entry (Soomla.Store.VirtualItem): an item with its id.
namespace Soomla.Store
{
	public class VirtualItem
	{
		public string ItemId;

		public VirtualItem(string itemId)
		{
			ItemId = itemId;
		}
	}
}

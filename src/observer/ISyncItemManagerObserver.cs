/*
 * Receives a full item-list sync, or one operation on an item id.
 */
namespace observer
{
	/// <summary>所持アイテムの同期 (SV_SYNC_ITEMDATA_*) を受け取る側.</summary>
	public interface ISyncItemManagerObserver
	{
		void onSyncItemList();
		void onSyncItemOperation(int operation, long itemId);
	}
}

namespace observer
{
	// ゲームメインモードからの知らせを受ける側.
	public interface IModeGameMainObserver
	{
		// ステータスが上がった (SV_STATUSUP_PL_NOTIFY)
		void onStatusUp();
	}
}

namespace observer
{
	// 読み込みの進み具合を受け取る側 (IEKO3DStageMap.initialize が型として受ける)
	public interface IProgressObserver
	{
	}
}

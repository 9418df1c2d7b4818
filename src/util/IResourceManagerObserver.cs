namespace util
{
	/// <summary>
	/// ResourceManager に頼んだ取得の結果を受ける.
	/// </summary>
	public interface IResourceManagerObserver
	{
		// datas[i] が null なら idList[i] は取れなかった
		void resourcesReady(int id, ResourceIdDataSet[] idList, miveVan.IDownloadResource[] datas);
		// 頼んだ取得が取り消された
		void requestDeleted(int id, ResourceIdDataSet[] idList);
	}
}

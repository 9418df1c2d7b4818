namespace miveVan
{
	/// <summary>
	/// 端末のキャッシュ (CacheLib) から読んだリソース. キャッシュへ書き戻さなくてよい印.
	/// </summary>
	public class CacheResourceInfo : DownloadResourceInfo
	{
		public CacheResourceInfo(wrap.String id, byte[] data) : base(id, data)
		{
		}
	}
}

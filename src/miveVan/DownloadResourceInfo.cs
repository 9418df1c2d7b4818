namespace miveVan
{
	public class DownloadResourceInfo
	{
	}
}

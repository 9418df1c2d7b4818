/*
 * Adds a shared ThumbnailImage to GameDataSet, created together with the instance.
 */
namespace misaRex
{
	public partial class GameDataSet
	{
		public ThumbnailImage m_thumbnailImage = new ThumbnailImage();
	}
}

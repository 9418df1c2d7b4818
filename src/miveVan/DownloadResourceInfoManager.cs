/*
 * Process-wide registry from a resource id's string form to its DownloadResourceInfo, holding one
 * reference under a fixed name for each stored entry.
 */
namespace miveVan
{
	using System.Collections.Generic;

	/// <summary>
	/// 取ったリソースの記録 (リソース ID ごとに一つ). 記録している間は参照を一つ持つ.
	/// </summary>
	public class DownloadResourceInfoManager
	{
		private const string REF_NAME = "DownloadResourceInfoManager";
		private static DownloadResourceInfoManager ms_instance = new DownloadResourceInfoManager();
		private Dictionary<string, DownloadResourceInfo> m_infos = new Dictionary<string, DownloadResourceInfo>();

		public static DownloadResourceInfoManager getInstance()
		{
			return ms_instance;
		}

		// 同じ ID の前の記録は捨てる
		public void addDownloadResourceInfo(DownloadResourceInfo info)
		{
			// Releasing first drops the reference held on any older entry for this id; re-adding
			// the same object can take its count through zero, freeing its built objects until
			// they are next accessed.
			fastReleaseDownloadResourceInfo(info.downloadID);
			m_infos[info.downloadID.ToString()] = info;
			info.incRefCounter(REF_NAME);
		}

		// 無ければ null
		public DownloadResourceInfo getDownloadResourceInfo(wrap.String resourceId)
		{
			DownloadResourceInfo info;
			return m_infos.TryGetValue(resourceId.ToString(), out info) ? info : null;
		}

		// 記録をすぐに捨てる. 他に参照が無ければ中身も片付く
		public void fastReleaseDownloadResourceInfo(wrap.String resourceId)
		{
			DownloadResourceInfo info;
			if (m_infos.Remove(resourceId.ToString(), out info))
			{
				info.decRefCounter(REF_NAME);
			}
		}
	}
}

using System.Collections.Generic;

namespace zalbeRo
{
	/// <summary>
	/// エンジン側のオブジェクト (キー) と Unity 側のリンク (LinkModel など) の対応表.
	/// </summary>
	public class UnityLink
	{
		private static UnityLink ms_common = new UnityLink();
		private Dictionary<int, object> m_links = new Dictionary<int, object>();

		public static UnityLink getCommon()
		{
			return ms_common;
		}

		// 無いキーは null
		public object find(int key)
		{
			object link;
			return m_links.TryGetValue(key, out link) ? link : null;
		}

		public void add(int key, object link)
		{
			m_links[key] = link;
		}

		public void remove(int key)
		{
			m_links.Remove(key);
		}
	}
}

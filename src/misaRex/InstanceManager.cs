/*
 * Keeps one process-wide registry with one object slot per INSTANCEID, read and written by index.
 * clear swaps in a fresh empty array. An id that was never set returns null, and callers cast the
 * result themselves.
 */
namespace misaRex
{
	/// <summary>
	/// シングルトンの登録先. GameMain.Awake で登録し、各クラスは INSTANCEID で取り出す.
	/// </summary>
	public class InstanceManager
	{
		private static InstanceManager ms_instance = new InstanceManager();
		private object[] m_instances = new object[(int)INSTANCEID.MAX];

		public static InstanceManager getInstance()
		{
			return ms_instance;
		}

		public object getInstance(INSTANCEID id)
		{
			return m_instances[(int)id];
		}

		public void setInstance(INSTANCEID id, object instance)
		{
			m_instances[(int)id] = instance;
		}

		public void clear()
		{
			m_instances = new object[(int)INSTANCEID.MAX];
		}
	}
}

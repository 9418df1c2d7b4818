/*
 * Wraps a Dictionary but returns null where Java would: get returns null on a missing key.
 */
using System.Collections.Generic;

namespace wrap
{
	// java.util.Hashtable 相当 (キーは Equals/GetHashCode で比較)
	public class Hashtable
	{
		private Dictionary<object, object> m_table = new Dictionary<object, object>();

		// 前の値を返す (無ければ null)
		public object put(object key, object value) {
			object old = get(key);
			// The indexer overwrites an existing key, where Add would throw.
			m_table[key] = value;
			return old;
		}

		public object get(object key) {
			object value;
			return m_table.TryGetValue(key, out value) ? value : null;
		}

		public void clear() {
			m_table.Clear();
		}

		public int size() {
			return m_table.Count;
		}
	}
}

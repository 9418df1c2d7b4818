/*
 * Wraps a List<object> in Java-style names; addElement and Add both append, and elementAt throws
 * on a bad index. The list is protected so Stack can share it.
 */
using System.Collections.Generic;

namespace wrap
{
	// java.util.Vector 相当
	public class Vector
	{
		protected List<object> m_list = new List<object>();

		public void addElement(object obj) {
			m_list.Add(obj);
		}

		public void Add(object obj) {
			m_list.Add(obj);
		}

		public int size() {
			return m_list.Count;
		}

		public object elementAt(int index) {
			return m_list[index];
		}

		public void removeAllElements() {
			m_list.Clear();
		}
	}
}

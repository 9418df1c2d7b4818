/*
 * Adds stack operations on the Vector's list, with the end as the top; pop on an empty stack
 * throws, and push returns its argument.
 */
using System;

namespace wrap
{
	// java.util.Stack 相当 (Vector の末尾を積み上げ側とする)
	public class Stack : Vector
	{
		public object push(object obj) {
			m_list.Add(obj);
			return obj;
		}

		public object pop() {
			if (m_list.Count == 0) throw new InvalidOperationException("empty stack");
			object obj = m_list[m_list.Count - 1];
			m_list.RemoveAt(m_list.Count - 1);
			return obj;
		}

		public bool empty() {
			return m_list.Count == 0;
		}
	}
}

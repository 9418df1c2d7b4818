// Stand-in for the Unity engine, written for this project: a running coroutine, stepped by the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_owner;
		internal readonly IEnumerator m_routine;
		internal readonly string m_method;
		readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
		float m_resumeAt;
		internal bool m_endOfFrame;
		Coroutine m_waitFor;
		int m_frame;
		internal bool m_done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			m_owner = owner;
			m_routine = routine;
			m_method = method;
			m_stack.Push(routine);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (m_done || m_owner.m_destroyed)
				return false;
			if (endOfFrame || m_endOfFrame)
				return endOfFrame && m_endOfFrame;
			if (m_frame == Time.frameCount || (m_waitFor != null && !m_waitFor.m_done))
				return false;
			return Time.time >= m_resumeAt;
		}

		internal void Advance()
		{
			m_endOfFrame = false;
			m_waitFor = null;
			m_resumeAt = 0f;
			m_frame = Time.frameCount;
			while (m_stack.Count > 0 && !m_done)
			{
				IEnumerator top = m_stack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					break;
				}
				if (!more)
				{
					m_stack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					m_stack.Push(nested);
					continue;
				}
				if (y is Coroutine c)
				{
					if (c.m_done)
						continue;
					m_waitFor = c;
					return;
				}
				if (y is WaitForSeconds w)
					m_resumeAt = Time.time + w.m_seconds;
				else if (y is WaitForEndOfFrame)
					m_endOfFrame = true;
				// Any other yielded value, null included, resumes on the next frame; Unity instead
				// holds a coroutine that yields WaitForFixedUpdate until the physics step.
				return;
			}
			Stop();
		}

		internal void Stop()
		{
			m_done = true;
			EngineHost.s_coroutines.Remove(this);
		}
	}
}

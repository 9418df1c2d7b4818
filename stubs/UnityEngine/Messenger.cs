// Stand-in for the Unity engine, written for this project: methods called by name (messages and lifecycle), found by reflection and cached per type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messenger
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();

		internal static MethodInfo[] Methods(Type type, string name)
		{
			if (!s_methods.TryGetValue((type, name), out MethodInfo[] found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && !m.IsGenericMethodDefinition)
							list.Add(m);
				s_methods[(type, name)] = found = list.ToArray();
			}
			return found;
		}

		internal static MethodInfo Find(Type type, string name, object value, out object[] args)
		{
			MethodInfo pick = null;
			args = null;
			foreach (MethodInfo m in Methods(type, name))
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 1 && value != null && ps[0].ParameterType.IsInstanceOfType(value))
				{
					args = new[] { value };
					return m;
				}
				if (ps.Length == 0 && pick == null)
					pick = m;
				else if (ps.Length == 1 && value == null && pick == null && !ps[0].ParameterType.IsValueType)
				{
					pick = m;
					args = new object[1];
				}
			}
			if (pick != null && pick.GetParameters().Length == 0)
				args = null;
			return pick;
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool found = false;
			foreach (Component c in go.m_components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || c.m_destroyed)
					continue;
				MethodInfo m = Find(c.GetType(), name, value, out object[] args);
				if (m == null)
					continue;
				found = true;
				Call(mb, m, args);
			}
			return found;
		}

		internal static void CallLifecycle(MonoBehaviour mb, string name)
		{
			foreach (MethodInfo m in Methods(mb.GetType(), name))
				if (m.GetParameters().Length == 0)
				{
					Call(mb, m, null);
					return;
				}
		}

		// Calls a method of a behaviour as the engine does: an IEnumerator result runs as a coroutine, an exception is logged.
		internal static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(mb, args);
				if (r is IEnumerator e && !mb.m_destroyed)
					mb.StartCoroutine(e);
				return r;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}
	}
}

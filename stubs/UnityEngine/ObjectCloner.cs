// Stand-in for the Unity engine, written for this project: the copy that Instantiate makes of a GameObject hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class ObjectCloner
	{
		static readonly MethodInfo s_memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		public static GameObject Clone(GameObject src, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<Component> copies = new List<Component>();
			GameObject root = CopyTree(src, null, map, copies);
			root.name = src.name + "(Clone)";
			// A source held in Resources.s_cache always gives an active clone here, even if the
			// source is inactive; Unity's clone keeps the source's active state.
			root.m_activeSelf |= Resources.s_cache.ContainsValue(src);
			foreach (Component c in copies)
				RemapFields(c, map, 0);
			foreach (Component c in copies)
				if (c is MonoBehaviour mb && !mb.m_destroyed)
					mb.Refresh();
			return root;
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> copies)
		{
			GameObject go = new GameObject(src.name);
			go.m_activeSelf = src.m_activeSelf;
			go.layer = src.layer;
			go.tag = src.tag;
			map[src] = go;
			Transform st = src.transform, gt = go.transform;
			map[st] = gt;
			gt.m_localPosition = st.m_localPosition;
			gt.m_localRotation = st.m_localRotation;
			gt.m_localScale = st.m_localScale;
			if (parent != null)
			{
				gt.m_parent = parent;
				parent.m_children.Add(gt);
			}
			foreach (Component c in src.m_components)
			{
				if (c is Transform)
					continue;
				Component copy = c.CloneComponent(go);
				map[c] = copy;
				go.m_components.Add(copy);
				copies.Add(copy);
				if (copy is MonoBehaviour mb)
					EngineHost.s_behaviours.Add(mb);
			}
			foreach (Transform child in st.m_children.ToArray())
				CopyTree(child.gameObject, gt, map, copies);
			return go;
		}

		/// <summary>
		/// This visits every instance field, private and non-serialized ones included; Unity's
		/// Instantiate carries over only serialized fields.
		/// </summary>
		static void RemapFields(object obj, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = obj.GetType(); t != null && t != typeof(object); t = t.BaseType)
			{
				if (t.Assembly == typeof(Object).Assembly)
					break;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object v = f.GetValue(obj);
					object n = CopyValue(v, map, depth);
					if (!ReferenceEquals(v, n))
						f.SetValue(obj, n);
				}
			}
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType)
				return v;
			if (v is Object o)
				return map.TryGetValue(o, out Object r) ? r : o;
			if (v is Delegate)
				return null;
			Type type = v.GetType();
			if (v is Array a)
			{
				Array copy = (Array)a.Clone();
				if (!type.GetElementType().IsValueType)
					for (int i = 0; i < copy.Length; i++)
						copy.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return copy;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)v)
					list.Add(CopyValue(item, map, depth));
				return list;
			}
			if (depth < 8 && type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
			{
				object copy = s_memberwise.Invoke(v, null);
				RemapFields(copy, map, depth + 1);
				return copy;
			}
			return v;
		}
	}
}

// Stand-in for the Unity engine, written for this project: builds a prefab asset from its text file (*.prefab under Resources).
// One line each, tabs giving the depth: an object (its name; the first is the root), "+Type" a component of the object above,
// "field = value" a field of the component above, or "active"/"position" of the object above. A reference is the path of an
// object from the root ("Root/Child"), "Path:Type" for one of its components; a list is comma-separated; a call (an event
// delegate) is "Path:Type.method" or "Path:Type.method(Path)". Fields are set once the whole tree is built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
	internal static class PrefabReader
	{
		const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		// The root comes back inactive, so nothing in it wakes until Instantiate makes an active copy.
		public static GameObject Read(string name, string text)
		{
			List<GameObject> path = new List<GameObject>();
			List<(Component c, string field, string value, int line)> fields = new List<(Component, string, string, int)>();
			Component comp = null;
			int compDepth = -1;
			string[] lines = text.Replace("\r", "").Split('\n');
			for (int i = 0; i < lines.Length; i++)
			{
				string s = lines[i].Trim();
				int depth = lines[i].Length - lines[i].TrimStart('\t').Length;
				if (s.Length == 0 || s.StartsWith("#"))
					continue;
				int eq = s.IndexOf(" = ");
				string key = eq < 0 ? null : s.Substring(0, eq).Trim(), value = eq < 0 ? null : s.Substring(eq + 3).Trim();
				if (key != null && comp != null && depth == compDepth + 1)
				{
					fields.Add((comp, key, value, i));
					continue;
				}
				if (depth > path.Count || depth == 0 && path.Count > 0)
					throw Error(name, i, "misplaced line");
				if (key != null && depth > 0)
				{
					GameObject go = path[depth - 1];
					comp = null;
					if (key == "active")
						go.m_activeSelf = bool.Parse(value);
					else if (key == "position")
						go.transform.m_localPosition = (Vector3)Parse(typeof(Vector3), value, null);
					else
						throw Error(name, i, "unknown setting " + key);
				}
				else if (s.StartsWith("+") && depth > 0)
				{
					comp = path[depth - 1].AddComponent(FindType(s.Substring(1)) ?? throw Error(name, i, "no type " + s));
					compDepth = depth;
					MakeSerialized(comp);
				}
				else
				{
					GameObject go = new GameObject(s);
					if (depth == 0)
						go.m_activeSelf = false;
					else
						go.transform.SetParent(path[depth - 1].transform, false);
					path.RemoveRange(depth, path.Count - depth);
					path.Add(go);
					comp = null;
				}
			}
			if (path.Count == 0)
				throw Error(name, 0, "empty");
			foreach ((Component c, string field, string value, int line) in fields)
			{
				FieldInfo f = FindField(c.GetType(), field) ?? throw Error(name, line, c.GetType().Name + " has no field " + field);
				try
				{
					f.SetValue(c, Parse(f.FieldType, value, path[0]));
				}
				catch (Exception e)
				{
					throw Error(name, line, e.Message);
				}
			}
			return path[0];
		}

		static FormatException Error(string name, int line, string message) { return new FormatException(name + ".prefab:" + (line + 1) + ": " + message); }

		// A component type by its full name (the engine's without "UnityEngine."), in the engine or in an assembly that uses it.
		static Type FindType(string name)
		{
			if (!s_types.TryGetValue(name, out Type found))
			{
				found = typeof(Component).Assembly.GetType("UnityEngine." + name);
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					if (Array.Exists(a.GetReferencedAssemblies(), r => r.Name == "UnityEngine"))
						found = found ?? a.GetType(name);
				s_types[name] = found != null && typeof(Component).IsAssignableFrom(found) ? found : null;
			}
			return s_types[name];
		}

		static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, FIELDS);
				if (f != null)
					return f;
			}
			return null;
		}

		// As Unity deserializes them, the serialized fields of a [Serializable] class of the game are never null.
		static void MakeSerialized(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(FIELDS))
				{
					Type ft = f.FieldType;
					bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), false);
					if (serialized && ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && ft.Assembly == t.Assembly && f.GetValue(c) == null)
						f.SetValue(c, Activator.CreateInstance(ft));
				}
		}

		static object Parse(Type t, string v, GameObject root)
		{
			if (t == typeof(string))
				return v;
			if (t.IsEnum)
				return Enum.Parse(t, v);
			if (t.IsPrimitive)
				return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
			if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
				string[] parts = v.Split(',');
				IList list = t.IsArray ? Array.CreateInstance(et, parts.Length) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < parts.Length; i++)
				{
					object e = Parse(et, parts[i].Trim(), root);
					if (t.IsArray)
						list[i] = e;
					else
						list.Add(e);
				}
				return list;
			}
			if (typeof(Object).IsAssignableFrom(t))
				return Find(root, v, t);
			if (!t.IsValueType)
				return Call(t, v, root);
			float[] n = Array.ConvertAll(v.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries), s => float.Parse(s, CultureInfo.InvariantCulture));
			if (t == typeof(Vector2))
				return new Vector2(n[0], n[1]);
			if (t == typeof(Vector3))
				return new Vector3(n[0], n[1], n.Length > 2 ? n[2] : 0f);
			if (t == typeof(Vector4))
				return new Vector4(n[0], n[1], n[2], n[3]);
			if (t == typeof(Color))
				return new Color(n[0], n[1], n[2], n.Length > 3 ? n[3] : 1f);
			throw new FormatException("cannot read a " + t.Name);
		}

		// "Path" an object of the prefab; "Path:Type" its component of that type; a component field takes the component of its type.
		static Object Find(GameObject root, string v, Type t)
		{
			int colon = v.LastIndexOf(':');
			string p = colon < 0 ? v : v.Substring(0, colon);
			int slash = p.IndexOf('/');
			Transform tr = p == root.name ? root.transform : slash > 0 && p.Substring(0, slash) == root.name ? root.transform.Find(p.Substring(slash + 1)) : null;
			if (tr == null)
				throw new FormatException("no object " + p);
			Object o = colon >= 0 ? tr.gameObject.GetComponent(v.Substring(colon + 1)) : t == typeof(GameObject) || t == typeof(Object) ? tr.gameObject : tr.gameObject.GetComponent(t);
			if (o == null || !t.IsInstanceOfType(o))
				throw new FormatException("no " + t.Name + " at " + v);
			return o;
		}

		// A call: made with its (target, method name) constructor; the argument, if any, is the object of its first parameter.
		static object Call(Type t, string v, GameObject root)
		{
			int open = v.IndexOf('('), dot = v.LastIndexOf('.', open < 0 ? v.Length - 1 : open);
			if (dot < 0)
				throw new FormatException("not a call: " + v);
			object target = Find(root, v.Substring(0, dot), typeof(MonoBehaviour));
			object call = Activator.CreateInstance(t, target, open < 0 ? v.Substring(dot + 1) : v.Substring(dot + 1, open - dot - 1));
			if (open >= 0)
			{
				object p = ((Array)t.GetProperty("parameters").GetValue(call)).GetValue(0);
				p.GetType().GetField("obj").SetValue(p, Find(root, v.Substring(open + 1, v.Length - open - 2), typeof(Object)));
			}
			return call;
		}
	}
}

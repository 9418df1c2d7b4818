// Small replacement for the NGUI library, written for this project: a call to a method of a behaviour (found by name, with parameters) or to a delegate.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class EventDelegate
{
	[Serializable]
	public class Parameter
	{
		public Object obj;
		public string field;
		[NonSerialized] public Type expectedType = typeof(void);
		object mValue;
		bool mHasValue;

		public Parameter() { }

		public Parameter(Object obj, string field)
		{
			this.obj = obj;
			this.field = field;
		}

		public Parameter(object val) { value = val; }

		// A value set directly, else the named field or property of obj, else obj itself.
		public object value
		{
			get
			{
				if (mHasValue)
					return mValue;
				if (obj == null)
					return null;
				if (string.IsNullOrEmpty(this.field))
					return obj;
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
				FieldInfo fi = obj.GetType().GetField(this.field, flags);
				if (fi != null)
					return fi.GetValue(obj);
				PropertyInfo pi = obj.GetType().GetProperty(this.field, flags);
				return pi != null ? pi.GetValue(obj) : null;
			}
			set
			{
				mValue = value;
				mHasValue = true;
			}
		}
	}

	public delegate void Callback();

	[SerializeField] MonoBehaviour mTarget;
	[SerializeField] string mMethodName;
	[SerializeField] Parameter[] mParameters;
	public bool oneShot;
	[NonSerialized] Callback mCallback;
	[NonSerialized] MethodInfo mMethod;

	public EventDelegate() { }
	public EventDelegate(Callback call) { Set(call); }
	public EventDelegate(MonoBehaviour target, string methodName) { Set(target, methodName); }

	public MonoBehaviour target { get { return mTarget; } set { Set(value, mMethodName); } }
	public string methodName { get { return mMethodName; } set { Set(mTarget, value); } }
	public bool isValid { get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); } }
	public bool isEnabled { get { return mCallback != null && mTarget == null || mTarget != null && mTarget.enabled; } }

	public Parameter[] parameters
	{
		get
		{
			Cache();
			return mParameters;
		}
	}

	public void Set(MonoBehaviour target, string methodName)
	{
		mTarget = target;
		mMethodName = methodName;
		mCallback = null;
		mMethod = null;
		mParameters = null;
	}

	public void Set(Callback call)
	{
		Set(call != null ? call.Target as MonoBehaviour : null, call != null ? call.Method.Name : null);
		mCallback = call;
	}

	void Cache()
	{
		if (mMethod != null || mTarget == null || string.IsNullOrEmpty(mMethodName))
			return;
		for (Type t = mTarget.GetType(); t != null && mMethod == null; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (m.Name == mMethodName && !m.IsGenericMethodDefinition)
				{
					mMethod = m;
					break;
				}
		if (mMethod == null)
		{
			Debug.LogError("EventDelegate: " + mTarget.GetType() + " has no method " + mMethodName);
			return;
		}
		ParameterInfo[] ps = mMethod.GetParameters();
		if (mParameters == null || mParameters.Length != ps.Length)
		{
			Parameter[] old = mParameters;
			mParameters = new Parameter[ps.Length];
			for (int i = 0; i < ps.Length; i++)
				mParameters[i] = old != null && i < old.Length && old[i] != null ? old[i] : new Parameter();
		}
		for (int i = 0; i < ps.Length; i++)
			mParameters[i].expectedType = ps[i].ParameterType;
	}

	static object Convert(object v, Type type)
	{
		if (v is Component c && type == typeof(GameObject))
			return c.gameObject;
		if (v is GameObject go && typeof(Component).IsAssignableFrom(type))
			return go.GetComponent(type);
		if (v == null || v is Object o && !o)
			return type.IsValueType ? Activator.CreateInstance(type) : null;
		return v;
	}

	public bool Execute()
	{
		if (mCallback != null)
		{
			if (!ReferenceEquals(mTarget, null) && mTarget == null)
				return false;
			mCallback();
			return true;
		}
		Cache();
		if (mMethod == null || mTarget == null)
			return false;
		object[] args = null;
		if (mParameters.Length > 0)
		{
			args = new object[mParameters.Length];
			for (int i = 0; i < args.Length; i++)
				args[i] = Convert(mParameters[i].value, mParameters[i].expectedType);
		}
		try
		{
			mMethod.Invoke(mTarget, args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
		}
		return true;
	}

	bool Same(Callback call) { return mCallback != null ? mCallback == call : call != null && mTarget == (call.Target as MonoBehaviour) && mMethodName == call.Method.Name; }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		// Null entries are removed from the list here, where NGUI steps past them and leaves them
		// in place.
		for (int i = 0; i < list.Count;)
		{
			EventDelegate del = list[i];
			if (del == null)
			{
				list.RemoveAt(i);
				continue;
			}
			del.Execute();
			if (i >= list.Count || list[i] != del)
				continue;
			if (del.oneShot)
				list.RemoveAt(i);
			else
				i++;
		}
	}

	public static bool IsValid(List<EventDelegate> list) { return list != null && list.Exists(d => d != null && d.isValid); }

	/// <summary>
	/// A null list throws here and in the Add overloads, where NGUI returns null (and its Add also
	/// logs a warning).
	/// </summary>
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		list.Clear();
		return Add(list, callback);
	}

	public static void Set(List<EventDelegate> list, EventDelegate del)
	{
		list.Clear();
		list.Add(del);
	}

	public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
	{
		EventDelegate found = list.Find(d => d != null && d.Same(callback));
		if (found != null)
			return found;
		EventDelegate del = new EventDelegate(callback) { oneShot = oneShot };
		list.Add(del);
		return del;
	}

	public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

	public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
	{
		if (list.Exists(d => d == ev || d != null && d.mTarget == ev.mTarget && d.mMethodName == ev.mMethodName && d.mCallback == ev.mCallback))
			return;
		// This stub adds ev itself and overwrites its oneShot, where NGUI adds a new copy that
		// carries the given oneShot and leaves ev unchanged.
		ev.oneShot = oneShot;
		list.Add(ev);
	}

	/// <summary>
	/// Every matching entry is removed, where NGUI removes only the first match.
	/// </summary>
	public static bool Remove(List<EventDelegate> list, Callback callback) { return list != null && list.RemoveAll(d => d != null && d.Same(callback)) > 0; }
	public static bool Remove(List<EventDelegate> list, EventDelegate ev) { return list != null && list.Remove(ev); }

	public override string ToString()
	{
		return mTarget != null ? mTarget.GetType().Name + "/" + mMethodName : mCallback != null ? "[delegate]" : "[empty]";
	}
}

// Stand-in for the Unity engine, written for this project: the base of the game's scripts, with the lifecycle, Invoke and coroutines.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_awoken, m_live, m_started;

		// Brings the lifecycle in line with the object's state: Awake once when first active, OnEnable/OnDisable on changes.
		internal void Refresh()
		{
			if (m_destroyed || m_gameObject == null)
				return;
			if (!m_awoken && m_gameObject.activeInHierarchy)
			{
				m_awoken = true;
				Messenger.CallLifecycle(this, "Awake");
				if (m_destroyed)
					return;
			}
			bool active = m_gameObject.activeInHierarchy;
			bool live = m_awoken && enabled && active;
			if (live && !m_live)
			{
				m_live = true;
				Messenger.CallLifecycle(this, "OnEnable");
			}
			else if (!live && m_live)
			{
				m_live = false;
				Messenger.CallLifecycle(this, "OnDisable");
			}
			if (!active)
				EngineHost.StopCoroutines(this, null);
		}

		internal void Teardown()
		{
			if (m_destroyed)
				return;
			if (m_live)
			{
				m_live = false;
				Messenger.CallLifecycle(this, "OnDisable");
			}
			EngineHost.StopCoroutines(this, null);
			EngineHost.s_invokes.RemoveAll(i => i.owner == (object)this);
			if (m_awoken)
				Messenger.CallLifecycle(this, "OnDestroy");
			m_destroyed = true;
			EngineHost.s_behaviours.Remove(this);
		}

		internal override Component CloneComponent(GameObject owner)
		{
			MonoBehaviour c = (MonoBehaviour)base.CloneComponent(owner);
			c.m_awoken = c.m_live = c.m_started = false;
			return c;
		}

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		/// <summary>
		/// Unity throws for a repeat rate of 0.00001 or less; this stub queues any rate as given.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineHost.s_invokes.Add(new EngineHost.InvokeEntry { owner = this, method = methodName, due = Time.time + time, interval = repeatRate });
		}

		public void CancelInvoke() { EngineHost.s_invokes.RemoveAll(i => i.owner == (object)this); }

		public void CancelInvoke(string methodName) { EngineHost.s_invokes.RemoveAll(i => i.owner == (object)this && i.method == methodName); }

		public bool IsInvoking() { return EngineHost.s_invokes.Exists(i => i.owner == (object)this); }

		public bool IsInvoking(string methodName) { return EngineHost.s_invokes.Exists(i => i.owner == (object)this && i.method == methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Messenger.Find(GetType(), methodName, value, out object[] args);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Start(m.Invoke(this, args) as IEnumerator, methodName);
		}

		Coroutine Start(IEnumerator routine, string methodName)
		{
			if (routine == null)
				return null;
			if (!m_gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			EngineHost.s_coroutines.Add(c);
			c.Advance();
			return c;
		}

		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, c => c.m_routine == routine); }

		public void StopCoroutine(Coroutine routine) { EngineHost.StopCoroutines(this, c => c == (object)routine); }

		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, c => c.m_method == methodName); }

		public void StopAllCoroutines() { EngineHost.StopCoroutines(this, null); }
	}
}

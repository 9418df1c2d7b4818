// Stand-in for the Unity engine, written for this project: the host's side of the engine. A console player or a test drives frames,
// input and the soft keyboard through it and reads back what was drawn.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal sealed class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float due, interval;
		}

		internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static string s_guiText;
		internal static bool s_guiSubmit, s_guiSubmitArmed;

		// What the game drew in the current frame, in draw order; cleared when a Step starts.
		public static readonly List<DrawCommand> DrawList = new List<DrawCommand>();
		// URLs passed to Application.OpenURL.
		public static readonly List<string> OpenedUrls = new List<string>();
		// Set by Application.Quit.
		public static bool QuitRequested { get; set; }
		// The open on-screen keyboard, or null.
		public static TouchScreenKeyboard Keyboard { get { return TouchScreenKeyboard.s_current; } }

		public static void Record(DrawCommand command) { DrawList.Add(command); }

		// Mouse in screen pixels, y up from the bottom; also seen as touch 0. Changes of the button state between two Steps reach the game one per frame.
		public static void SetMouse(float x, float y, bool down) { Input.QueueMouse(x, y, down); }

		public static void SetKey(KeyCode key, bool down) { Input.QueueKey(key, down); }

		// Answers the open TouchScreenKeyboard; with none open, the next GUI.TextField/TextArea returns the text and, when done, the GUI.Button after it reports a click.
		public static void SetKeyboardText(string text, bool done, bool cancel)
		{
			TouchScreenKeyboard k = TouchScreenKeyboard.s_current;
			if (k != null)
			{
				k.Answer(text, done, cancel);
				return;
			}
			s_guiText = cancel ? "" : text ?? "";
			s_guiSubmit = done || cancel;
		}

		public static void Step(float deltaTime)
		{
			DrawList.Clear();
			s_guiSubmitArmed = false;
			Time.Advance(deltaTime);
			Input.BeginFrame();
			MonoBehaviour[] behaviours = s_behaviours.ToArray();
			foreach (MonoBehaviour b in behaviours)
				if (b.m_live && !b.m_started && !b.m_destroyed)
				{
					b.m_started = true;
					Messenger.CallLifecycle(b, "Start");
				}
			Each(behaviours, "Update");
			foreach (Coroutine c in s_coroutines.ToArray())
				if (c.Ready(false))
					c.Advance();
			RunInvokes();
			Each(behaviours, "LateUpdate");
			Each(behaviours, "OnGUI");
			foreach (Coroutine c in s_coroutines.ToArray())
				if (c.Ready(true))
					c.Advance();
			for (int i = 0; i < s_destroyQueue.Count; i++)
				if (s_destroyQueue[i].Value <= Time.time)
				{
					Object o = s_destroyQueue[i].Key;
					s_destroyQueue.RemoveAt(i--);
					o.DestroyNow();
				}
		}

		static void Each(MonoBehaviour[] behaviours, string method)
		{
			foreach (MonoBehaviour b in behaviours)
				if (b.m_live && b.m_started && !b.m_destroyed)
					Messenger.CallLifecycle(b, method);
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				if (!s_invokes.Contains(e) || Time.time < e.due)
					continue;
				if (e.interval > 0f)
					e.due += e.interval;
				else
					s_invokes.Remove(e);
				MethodInfo m = Messenger.Find(e.owner.GetType(), e.method, null, out object[] args);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
				else
					Messenger.Call(e.owner, m, args);
			}
		}

		internal static void QueueDestroy(Object obj, float delay) { s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay)); }

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_coroutines.ToArray())
				if (c.m_owner == (object)owner && (match == null || match(c)))
					c.Stop();
		}

		// Destroys every object and starts time, input, screen, keyboard and the PlayerPrefs cache afresh (the PlayerPrefs file stays).
		public static void Reset()
		{
			foreach (GameObject go in s_gameObjects.ToArray())
				if (go.transform.m_parent == null)
					go.DestroyNow();
			foreach (GameObject go in s_gameObjects.ToArray())
				go.DestroyNow();
			foreach (KeyValuePair<Object, float> e in s_destroyQueue)
				e.Key.m_destroyed = true;
			s_gameObjects.Clear();
			s_behaviours.Clear();
			s_coroutines.Clear();
			s_invokes.Clear();
			s_destroyQueue.Clear();
			Resources.ClearCache();
			DrawList.Clear();
			OpenedUrls.Clear();
			QuitRequested = false;
			s_guiText = null;
			s_guiSubmit = s_guiSubmitArmed = false;
			TouchScreenKeyboard.s_current = null;
			RenderTexture.active = null;
			GUI.color = Color.white;
			GUI.depth = 0;
			GUI.enabled = true;
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			PlayerPrefs.ClearCache();
		}
	}
}

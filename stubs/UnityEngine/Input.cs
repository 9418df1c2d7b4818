// Stand-in for the Unity engine, written for this project: mouse, touch and keys as the host set them; edges are computed per frame.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public static class Input
	{
		struct MouseState
		{
			public Vector3 pos;
			public bool down;
		}

		static readonly List<MouseState> s_mouseQueue = new List<MouseState>();
		static readonly List<KeyValuePair<KeyCode, bool>> s_keyQueue = new List<KeyValuePair<KeyCode, bool>>();
		static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>(), s_prevKeys = new HashSet<KeyCode>();
		static Vector3 s_mouse, s_prevMouse;
		static bool s_down, s_prevDown;
		static Touch[] s_touches = new Touch[0];
		static string s_inputString = "";

		public static Vector3 mousePosition { get { return s_mouse; } }
		/// <summary>
		/// Only button 0 is tracked, so buttons 1 and 2 always give false here; Unity reports the
		/// right and middle buttons too.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_down && !s_prevDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !s_down && s_prevDown; }
		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }
		/// <summary>
		/// This is fixed at true in this stub; in Unity it depends on the device.
		/// </summary>
		public static bool touchSupported { get { return true; } }
		public static bool multiTouchEnabled { get; set; } = true;
		public static DeviceOrientation deviceOrientation { get; internal set; } = DeviceOrientation.Unknown;
		public static string inputString { get { return s_inputString; } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_touches.Length)
				throw new ArgumentException("Index out of bounds.");
			return s_touches[index];
		}

		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key) && !s_prevKeys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !s_keys.Contains(key) && s_prevKeys.Contains(key); }
		public static bool anyKey { get { return s_keys.Count > 0 || s_down; } }

		public static bool anyKeyDown
		{
			get
			{
				foreach (KeyCode k in s_keys)
					if (!s_prevKeys.Contains(k))
						return true;
				return s_down && !s_prevDown;
			}
		}

		internal static void QueueMouse(float x, float y, bool down)
		{
			MouseState m = new MouseState { pos = new Vector3(x, y, 0f), down = down };
			int last = s_mouseQueue.Count - 1;
			if (last >= 0 && s_mouseQueue[last].down == down)
				s_mouseQueue[last] = m;
			else
				s_mouseQueue.Add(m);
		}

		internal static void QueueKey(KeyCode key, bool down)
		{
			int last = s_keyQueue.FindLastIndex(e => e.Key == key);
			if (last < 0 ? s_keys.Contains(key) != down : s_keyQueue[last].Value != down)
				s_keyQueue.Add(new KeyValuePair<KeyCode, bool>(key, down));
		}

		// Takes at most one queued change of each button and key into the new frame.
		internal static void BeginFrame()
		{
			s_prevDown = s_down;
			s_prevMouse = s_mouse;
			if (s_mouseQueue.Count > 0)
			{
				s_mouse = s_mouseQueue[0].pos;
				s_down = s_mouseQueue[0].down;
				s_mouseQueue.RemoveAt(0);
			}
			s_prevKeys.Clear();
			s_prevKeys.UnionWith(s_keys);
			HashSet<KeyCode> taken = new HashSet<KeyCode>();
			for (int i = 0; i < s_keyQueue.Count; i++)
			{
				KeyValuePair<KeyCode, bool> e = s_keyQueue[i];
				if (!taken.Add(e.Key))
					continue;
				if (e.Value)
					s_keys.Add(e.Key);
				else
					s_keys.Remove(e.Key);
				s_keyQueue.RemoveAt(i--);
			}
			StringBuilder sb = new StringBuilder();
			foreach (KeyCode k in s_keys)
				if (!s_prevKeys.Contains(k))
				{
					// Only letters, digits, Space, Return and Backspace give characters, and Shift
					// is not applied; Unity's inputString holds all the text typed in the frame.
					if (k >= KeyCode.A && k <= KeyCode.Z || k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9 || k == KeyCode.Space)
						sb.Append((char)k);
					else if (k == KeyCode.Return)
						sb.Append('\n');
					else if (k == KeyCode.Backspace)
						sb.Append('\b');
				}
			s_inputString = sb.ToString();
			if (!s_down && !s_prevDown)
			{
				s_touches = new Touch[0];
				return;
			}
			TouchPhase phase = !s_prevDown ? TouchPhase.Began : !s_down ? TouchPhase.Ended : s_mouse != s_prevMouse ? TouchPhase.Moved : TouchPhase.Stationary;
			s_touches = new[] { new Touch { fingerId = 0, position = s_mouse, deltaPosition = phase == TouchPhase.Began ? Vector2.zero : (Vector2)(s_mouse - s_prevMouse), deltaTime = Time.deltaTime, tapCount = 1, phase = phase } };
		}

		internal static void Reset()
		{
			s_mouseQueue.Clear();
			s_keyQueue.Clear();
			s_keys.Clear();
			s_prevKeys.Clear();
			s_mouse = s_prevMouse = Vector3.zero;
			s_down = s_prevDown = false;
			s_touches = new Touch[0];
			s_inputString = "";
			deviceOrientation = DeviceOrientation.Unknown;
		}
	}
}

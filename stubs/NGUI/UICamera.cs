// Small replacement for the NGUI library, written for this project: turns the engine's touch into NGUI events (OnPress, OnDrag, OnClick, OnDoubleClick)
// sent to the topmost widget under it that has a receiver; Notify delivers an event to a given object.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Follows only the first touch, and only in the first enabled UICamera. A widget becomes a target
/// when an enabled component on it declares one of the four event methods, and no collider is
/// needed. NGUI, by contrast, raycasts against colliders, tracks the mouse and several touches, and
/// also sends events such as OnHover and OnSelect.
/// </summary>
public class UICamera : MonoBehaviour
{
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject pressed;
		public GameObject current;
		public float clickTime;
	}

	static readonly Dictionary<Type, bool> s_receivers = new Dictionary<Type, bool>();
	static readonly string[] s_events = { "OnClick", "OnPress", "OnDrag", "OnDoubleClick" };
	static readonly MouseOrTouch s_touch = new MouseOrTouch();
	static GameObject s_lastClicked;
	static UICamera s_main;

	public static int currentTouchID = -1;
	public static MouseOrTouch currentTouch;
	public static int touchCount;
	public static Vector2 lastTouchPosition;
	public float dragThreshold = 10f;
	public float doubleClickTime = 0.25f;

	public static bool IsPressed(GameObject go) { return go != null && s_touch.pressed == go; }

	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	static bool HasReceiver(GameObject go)
	{
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			Type type = mb.GetType();
			if (!s_receivers.TryGetValue(type, out bool has))
			{
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && !has; t = t.BaseType)
					foreach (string e in s_events)
						has |= t.GetMethod(e, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) != null;
				s_receivers[type] = has;
			}
			if (has && mb.enabled)
				return true;
		}
		return false;
	}

	// The object of the topmost (by panel depth, then widget depth) widget under a screen point (y up) that receives events.
	public static GameObject Raycast(Vector2 screenPos)
	{
		Vector2 gui = new Vector2(screenPos.x, Screen.height - screenPos.y);
		UIWidget best = null;
		foreach (UIWidget w in FindObjectsOfType<UIWidget>())
		{
			if (!w.enabled || !HasReceiver(w.gameObject))
				continue;
			Rect r = w.screenRect;
			if (!r.Contains(gui) || !w.InsideClip(r))
				continue;
			if (best == null || w.panelDepth > best.panelDepth || w.panelDepth == best.panelDepth && w.depth >= best.depth)
				best = w;
		}
		return best != null ? best.gameObject : null;
	}

	void OnEnable()
	{
		if (s_main == null)
			s_main = this;
	}

	void OnDisable()
	{
		if (s_main == this)
			s_main = null;
	}

	void Update()
	{
		if (s_main != this)
			return;
		if (Input.touchCount == 0)
		{
			touchCount = 0;
			return;
		}
		Touch t = Input.GetTouch(0);
		currentTouchID = t.fingerId;
		currentTouch = s_touch;
		s_touch.delta = t.phase == TouchPhase.Began ? Vector2.zero : t.position - s_touch.pos;
		s_touch.pos = t.position;
		lastTouchPosition = t.position;
		touchCount = 1;
		if (t.phase == TouchPhase.Began)
		{
			s_touch.totalDelta = Vector2.zero;
			s_touch.pressed = s_touch.current = Raycast(t.position);
			Notify(s_touch.pressed, "OnPress", true);
		}
		else if (t.phase == TouchPhase.Moved && s_touch.pressed != null)
		{
			s_touch.totalDelta += s_touch.delta;
			Notify(s_touch.pressed, "OnDrag", s_touch.delta);
		}
		else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)
		{
			GameObject go = s_touch.pressed;
			s_touch.pressed = null;
			touchCount = 0;
			Notify(go, "OnPress", false);
			if (go != null && t.phase == TouchPhase.Ended && Raycast(t.position) == go && s_touch.totalDelta.magnitude < dragThreshold)
			{
				bool twice = s_lastClicked == go && RealTime.time - s_touch.clickTime < doubleClickTime;
				s_touch.clickTime = RealTime.time;
				s_lastClicked = go;
				Notify(go, "OnClick", null);
				if (twice)
					Notify(go, "OnDoubleClick", null);
			}
		}
	}
}

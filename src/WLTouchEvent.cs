/*
 * Turns NGUI press, drag, click and scroll events on this object into gesture messages sent to
 * receiveObject. OnPress and OnDrag maintain m_touchDataList, one entry per touch ID. Each Update,
 * EventHandler reads the list first, sending OnPinch for two touches or OnSlide and OnSwipe for
 * one. ReleaseTouchData then copies position into prevPosition and drops released entries, so a
 * released touch is reported once more before it is removed. Click, double click and scroll send
 * OnTap, OnDoubleTap and OnPinch, and click and double click also clear the list.
 */
using UnityEngine;
using System;

[AddComponentMenu("WLUI/Interaction/Touch Event")]
public class WLTouchEvent : MonoBehaviour {
	[Serializable]
	public class TouchData {
		public int touchId;
		public Vector2 position;
		/// <summary>
		/// Position as of the last Update or drag event, used for per-frame deltas.
		/// </summary>
		public Vector2 prevPosition;
		public Vector2 startPosition;
		public bool pressed;
		/// <summary>
		/// Set on release. The entry stays for one more Update so EventHandler sees its final
		/// position.
		/// </summary>
		public bool unpressed = false;
	}

	/// <summary>
	/// Null when no touch is tracked. The array is replaced with a new one whenever an entry is
	/// added or removed.
	/// </summary>
	public TouchData[] m_touchDataList;

	public GameObject receiveObject = null;

	// Use this for initialization
	void Start () {
	
	}


	void Update()
	{
		// Order matters: EventHandler must read prevPosition before ReleaseTouchData overwrites it
		// with position.
		EventHandler();
		ReleaseTouchData();
	}

	void OnPress(bool pressed)
	{
		int touchId = UICamera.currentTouchID;

		if(pressed)
		{
			if(m_touchDataList == null)
			{
				m_touchDataList = new TouchData[1];
				
				TouchData td = new TouchData();
				
				td.touchId = touchId;
				td.position = UICamera.currentTouch.pos;
				td.startPosition = td.position;
				td.prevPosition = td.position;
				td.pressed = true;
				
				m_touchDataList[0] = td;
			}
			else
			{
				bool newtd = false;
				for(int i=0; i<m_touchDataList.Length; i++)
				{
					// A new press on a known ID reuses its entry and cancels a pending release;
					// prevPosition and startPosition are kept.
					if(m_touchDataList[i].touchId == touchId)
					{
						m_touchDataList[i].position = UICamera.currentTouch.pos;
						m_touchDataList[i].pressed = true;
						m_touchDataList[i].unpressed = false;
						newtd = true;
						break;
					}
				}
				
				if(newtd == false)
				{
					// Grows the array by one. For example, 1 entry becomes 2, with the new touch
					// at index 1.
					TouchData[] tdl = new TouchData[m_touchDataList.Length+1];
					
					for(int i=0; i<m_touchDataList.Length; i++)
					{
						tdl[i] = m_touchDataList[i];
					}
					
					TouchData td = new TouchData();
					
					td.touchId = touchId;
					td.position = UICamera.currentTouch.pos;
					td.startPosition = td.position;
					td.prevPosition = td.position;
					td.pressed = true;
					
					tdl[m_touchDataList.Length] = td;
					
					m_touchDataList = tdl;
				}
			}
		}
		else
		{
			if(m_touchDataList != null)
			{
				for(int i=0; i<m_touchDataList.Length; i++)
				{
					if(m_touchDataList[i].touchId == touchId)
					{
						m_touchDataList[i].position = UICamera.currentTouch.pos;
						m_touchDataList[i].unpressed = true;
						break;
					}
				}
			}
		}
	}

	void OnDrag()
	{
		if(m_touchDataList != null)
		{
			int touchId = UICamera.currentTouchID;

			for(int i=0; i<m_touchDataList.Length; i++)
			{
				if(m_touchDataList[i].touchId == touchId)
				{
					// With several drag events in one frame, the delta covers only the last one.
					m_touchDataList[i].prevPosition = m_touchDataList[i].position;
					m_touchDataList[i].position = UICamera.currentTouch.pos;
				}
			}
		}
	}
	
	void ReleaseTouchData()
	{
		if(m_touchDataList == null)
			return;

		// Counts the entries that stay. For example, 3 entries with one released gives 2, and a
		// new array of 2 keeps the old order.
		int touchCnt = m_touchDataList.Length;
		
		for(int i=0; i<m_touchDataList.Length; i++)
		{
			if(m_touchDataList[i].unpressed == true)
			{
				touchCnt--;
			}
			
			m_touchDataList[i].prevPosition = m_touchDataList[i].position;
		}
		
		if(touchCnt != m_touchDataList.Length)
		{
			if(touchCnt == 0) 
			{
				// A null list is what every method treats as no touches.
				m_touchDataList = null;
			}
			else
			{
				TouchData[] tdList = new TouchData[touchCnt];
				int j=0;
				
				for(int i=0; i<m_touchDataList.Length; i++)
				{
					if(m_touchDataList[i].unpressed == false)
					{
						tdList[j++] = m_touchDataList[i];
					}
				}

				m_touchDataList = tdList;
			}

		}

		// When NGUI reports no touches at all, every remaining entry is marked released and is
		// removed after the next EventHandler pass.
		if(UICamera.touchCount == 0)
		{
			if(m_touchDataList == null) return;
			for(int i=0; i<m_touchDataList.Length; i++)
			{
				if(m_touchDataList[i].unpressed == false) 
				{
					m_touchDataList[i].unpressed = true;
				}
			}
		}
	}

	void OnClick()
	{
		if(receiveObject != null)
			receiveObject.SendMessage("OnTap", SendMessageOptions.DontRequireReceiver);

		// Clearing the list stops further pinch or slide messages from the touch that produced the
		// click.
		m_touchDataList = null;
	}
	
	void OnDoubleClick()
	{
		Debug.Log("OnDoubleClick");
		if(receiveObject != null)
			receiveObject.SendMessage("OnDoubleTap", SendMessageOptions.DontRequireReceiver);

		m_touchDataList = null;
	}
	
	void OnScroll(float delta)
	{
		if(receiveObject != null)
			receiveObject.SendMessage("OnPinch", delta*300.0f, SendMessageOptions.DontRequireReceiver);
	}

	private void EventHandler()
	{
		if(m_touchDataList == null)
			return;
		
		if (m_touchDataList.Length == 2)
		{
			// 指が二本の時
			float prevDistance = (m_touchDataList[0].prevPosition - m_touchDataList[1].prevPosition).magnitude;
			float distance = (m_touchDataList[0].position - m_touchDataList[1].position).magnitude;
			float deltaDistance = distance - prevDistance;

			if(receiveObject != null)
				receiveObject.SendMessage("OnPinch", deltaDistance);
		} else if (m_touchDataList.Length == 1) {
			// 指が一本の時
			Vector2 delta = m_touchDataList[0].position - m_touchDataList[0].prevPosition;
			
			if(receiveObject != null)
				receiveObject.SendMessage("OnSlide", delta, SendMessageOptions.DontRequireReceiver);

			if(m_touchDataList[0].unpressed == true) {
				// Uses the same per-frame delta as the slide and is sent only in the released
				// touch's final Update.
				Vector2 speed = m_touchDataList[0].position - m_touchDataList[0].prevPosition;
				
				if(receiveObject != null)
					receiveObject.SendMessage("OnSwipe", speed, SendMessageOptions.DontRequireReceiver);

			}
		}
	}
}

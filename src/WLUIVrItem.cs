using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One view of a WLUIVrWrapContent list. It knows the index of the item it shows, tells its owner
/// through onUpdateItem when that changes and through onClickItem when clicked, and passes presses
/// and drags on to the list's scroll view.
/// </summary>
[AddComponentMenu("WLUI/Interaction/VR Item")]
public class WLUIVrItem : MonoBehaviour
{
	[SerializeField] private int m_itemIndex = 0;
	public List<EventDelegate> onUpdateItem = new List<EventDelegate>();
	public List<EventDelegate> onClickItem = new List<EventDelegate>();

	public int ItemIndex
	{
		get { return m_itemIndex; }
		set { m_itemIndex = value; }
	}

	public void OnUpdateItem(Transform item, int index)
	{
		m_itemIndex = index;
		EventDelegate.Execute(onUpdateItem);
	}

	void OnClick() { EventDelegate.Execute(onClickItem); }

	void OnPress(bool pressed)
	{
		WLUIVrScrollView sv = NGUITools.FindInParents<WLUIVrScrollView>(gameObject);
		if (sv != null) sv.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		WLUIVrScrollView sv = NGUITools.FindInParents<WLUIVrScrollView>(gameObject);
		if (sv != null) sv.Drag(delta);
	}
}

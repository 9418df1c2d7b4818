// Small replacement for the NGUI library, written for this project: lays its children out in cells, in rows or columns of maxPerLine, and again
// when their number has changed (children destroyed at the end of a frame leave their cells then).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the children, sorted when sorting asks for it, in cells from the grid's origin, rightward
/// and downward, in rows or columns of maxPerLine, or on one line when maxPerLine is 0. Laying out
/// again when the child count changes goes beyond NGUI, which repositions only at Start or when
/// repositionNow is set.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Arrangement
	{
		Horizontal,
		Vertical
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool repositionNow;
	public OnReposition onReposition;
	int mCount = -1;

	public static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }
	public static int SortHorizontal(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); }
	public static int SortVertical(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); }

	void Start() { Reposition(); }

	void Update()
	{
		if (repositionNow || transform.childCount != mCount)
		{
			repositionNow = false;
			Reposition();
		}
	}

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
				list.Add(t);
		}
		return list;
	}

	protected virtual void Sort(List<Transform> list) { list.Sort(SortByName); }

	public void AddChild(Transform t)
	{
		t.parent = transform;
		Reposition();
	}

	public void Reposition()
	{
		mCount = transform.childCount;
		List<Transform> list = GetChildList();
		Comparison<Transform> cmp = sorting == Sorting.Alphabetic ? SortByName : sorting == Sorting.Horizontal ? SortHorizontal : sorting == Sorting.Vertical ? (Comparison<Transform>)SortVertical : null;
		if (cmp != null)
			StableSort(list, cmp);
		else if (sorting == Sorting.Custom)
			Sort(list);
		for (int i = 0; i < list.Count; i++)
		{
			int line = maxPerLine > 0 ? i / maxPerLine : 0, pos = maxPerLine > 0 ? i % maxPerLine : i;
			float z = list[i].localPosition.z;
			list[i].localPosition = arrangement == Arrangement.Horizontal ? new Vector3(cellWidth * pos, -cellHeight * line, z) : new Vector3(cellWidth * line, -cellHeight * pos, z);
		}
		if (onReposition != null)
			onReposition();
	}

	static void StableSort(List<Transform> list, Comparison<Transform> cmp)
	{
		List<Transform> copy = new List<Transform>(list);
		list.Sort((a, b) =>
		{
			int r = cmp(a, b);
			return r != 0 ? r : copy.IndexOf(a).CompareTo(copy.IndexOf(b));
		});
	}
}

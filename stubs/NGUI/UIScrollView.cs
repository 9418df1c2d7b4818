// Small replacement for the NGUI library, written for this project: scrolls the content of a clipping panel by moving the panel and shifting its clip region back.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom
	}

	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring
	}

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	UIPanel mPanel;
	bool mIgnore;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null)
				mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	void Start()
	{
		foreach (UIProgressBar bar in new[] { horizontalScrollBar, verticalScrollBar })
			if (bar != null)
				EventDelegate.Add(bar.onChange, OnScrollBar);
	}

	void OnScrollBar()
	{
		if (!mIgnore)
			UpdatePosition();
	}

	// The content's extent in the panel's space: the corners of every active widget below the panel.
	bool ContentBounds(out Vector2 min, out Vector2 max)
	{
		min = new Vector2(float.MaxValue, float.MaxValue);
		max = new Vector2(float.MinValue, float.MinValue);
		bool any = false;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			if (w.gameObject == gameObject)
				continue;
			foreach (Vector3 c in w.worldCorners)
			{
				Vector3 p = transform.InverseTransformPoint(c);
				min = Vector2.Min(min, p);
				max = Vector2.Max(max, p);
				any = true;
			}
		}
		return any;
	}

	// x: 0 shows the content's left edge, 1 its right edge; y: 0 its top, 1 its bottom.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (panel == null || !ContentBounds(out Vector2 min, out Vector2 max))
			return;
		Rect clip = panel.localClip;
		float tx = Mathf.LerpUnclamped(min.x + clip.width / 2f, max.x - clip.width / 2f, x);
		float ty = Mathf.LerpUnclamped(max.y - clip.height / 2f, min.y + clip.height / 2f, y);
		Vector2 c = clip.center;
		Vector3 d = new Vector3(movement == Movement.Vertical ? 0f : tx - c.x, movement == Movement.Horizontal ? 0f : ty - c.y, 0f);
		if (d != Vector3.zero)
			MoveRelative(-d);
		if (updateScrollbars)
			UpdateScrollbars();
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p == null)
			return;
		p.clipOffset -= (Vector2)relative;
		if (p.onClipMove != null)
			p.onClipMove(p);
	}

	public void ResetPosition()
	{
		Vector2 po = UIWidget.PivotOffset(contentPivot);
		SetDragAmount(po.x, 1f - po.y, false);
		UpdateScrollbars();
	}

	// Moves the content to where the scroll bars point (or to the content pivot without them).
	public void UpdatePosition()
	{
		Vector2 po = UIWidget.PivotOffset(contentPivot);
		float x = horizontalScrollBar != null ? horizontalScrollBar.value : po.x;
		float y = verticalScrollBar != null ? verticalScrollBar.value : 1f - po.y;
		SetDragAmount(x, y, false);
		UpdateScrollbars();
	}

	// Sets the scroll bars from the content's current position.
	public void UpdateScrollbars()
	{
		if (panel == null || !ContentBounds(out Vector2 min, out Vector2 max))
			return;
		Rect clip = panel.localClip;
		mIgnore = true;
		float rangeX = max.x - min.x - clip.width, rangeY = max.y - min.y - clip.height;
		if (horizontalScrollBar != null)
			horizontalScrollBar.value = rangeX > 0f ? (clip.center.x - (min.x + clip.width / 2f)) / rangeX : 0f;
		if (verticalScrollBar != null)
			verticalScrollBar.value = rangeY > 0f ? ((max.y - clip.height / 2f) - clip.center.y) / rangeY : 0f;
		mIgnore = false;
	}
}

// Small replacement for the NGUI library, written for this project: a rectangle of UI with depth, size, colour and pivot; visible widgets record themselves in the host's draw list.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}

	[SerializeField] int mDepth;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] Color mColor = Color.white;
	[SerializeField] Pivot mPivot = Pivot.Center;

	public int depth { get { return mDepth; } set { mDepth = value; } }
	public int width { get { return mWidth; } set { mWidth = Mathf.Max(0, value); } }
	public int height { get { return mHeight; } set { mHeight = Mathf.Max(0, value); } }
	public Color color { get { return mColor; } set { mColor = value; } }
	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	// Where the pivot sits in the rectangle: x 0 left .. 1 right, y 0 bottom .. 1 top.
	public static Vector2 PivotOffset(Pivot p)
	{
		int i = (int)p;
		return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
	}

	public Vector3[] worldCorners
	{
		get
		{
			Vector2 po = PivotOffset(mPivot);
			float x0 = -po.x * mWidth, y0 = -po.y * mHeight;
			return Corners(transform, x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	internal Rect screenRect { get { return ToScreen(transform, worldCorners); } }

	// Inside the clip region of its panel, if that panel clips.
	internal bool InsideClip(Rect r)
	{
		UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
		return panel == null || !panel.hasClipping || panel.screenRect.Overlaps(r);
	}

	internal int panelDepth
	{
		get
		{
			UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
			return panel != null ? panel.depth : 0;
		}
	}

	// What a visible widget shows (an image or a text); a plain widget shows nothing.
	internal virtual DrawCommand Describe() { return null; }

	void OnGUI()
	{
		DrawCommand cmd = Describe();
		float a = finalAlpha;
		if (cmd == null || a <= 0.001f)
			return;
		Rect r = screenRect;
		if (!InsideClip(r))
			return;
		cmd.x = r.x;
		cmd.y = r.y;
		cmd.w = r.width;
		cmd.h = r.height;
		cmd.color = new Color(mColor.r, mColor.g, mColor.b, a);
		EngineHost.Record(cmd);
	}
}

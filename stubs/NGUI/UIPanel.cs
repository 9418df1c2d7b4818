// Small replacement for the NGUI library, written for this project: a panel groups widgets, with a depth, an alpha and an optional clip region.
using UnityEngine;

public class UIPanel : UIRect
{
	public delegate void OnClippingMoved(UIPanel panel);

	public OnClippingMoved onClipMove;

	[SerializeField] int mDepth;
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector4 mClipRange = Vector4.zero;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	// Centre (x, y) and size (z, w) of the clip region; a zero size means no clipping.
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
	public bool hasClipping { get { return mClipRange.z > 0f && mClipRange.w > 0f; } }

	// The visible area in the panel's own space: the clip region, or the whole screen.
	internal Rect localClip
	{
		get
		{
			float w = hasClipping ? mClipRange.z : Screen.width, h = hasClipping ? mClipRange.w : Screen.height;
			float cx = (hasClipping ? mClipRange.x : 0f) + mClipOffset.x, cy = (hasClipping ? mClipRange.y : 0f) + mClipOffset.y;
			return new Rect(cx - w / 2f, cy - h / 2f, w, h);
		}
	}

	public Vector3[] worldCorners
	{
		get
		{
			Rect r = localClip;
			return Corners(transform, r.xMin, r.yMin, r.xMax, r.yMax);
		}
	}

	internal Rect screenRect { get { return ToScreen(transform, worldCorners); } }
}

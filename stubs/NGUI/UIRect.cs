// Small replacement for the NGUI library, written for this project: what widgets and panels share (alpha through the hierarchy, screen placement).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	// Own alpha times the alpha of the nearest widget or panel above.
	public float finalAlpha
	{
		get
		{
			for (Transform p = transform.parent; p != null; p = p.parent)
			{
				UIRect r = p.GetComponent<UIRect>();
				if (r != null)
					return alpha * r.finalAlpha;
			}
			return alpha;
		}
	}

	// World corners (bottom left, top left, top right, bottom right) to a GUI rectangle: the hierarchy's root sits at the screen centre, y up.
	internal static Rect ToScreen(Transform t, Vector3[] corners)
	{
		Transform root = t.root;
		Vector3 a = root.InverseTransformPoint(corners[1]), b = root.InverseTransformPoint(corners[3]);
		float x0 = Screen.width / 2f + Mathf.Min(a.x, b.x), y0 = Screen.height / 2f - Mathf.Max(a.y, b.y);
		return new Rect(x0, y0, Mathf.Abs(b.x - a.x), Mathf.Abs(a.y - b.y));
	}

	internal static Vector3[] Corners(Transform t, float x0, float y0, float x1, float y1)
	{
		return new[] { t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)), t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
	}
}

using UnityEngine;

/// <summary>
/// On the content of a WLUIVrWrapContent list: Recenter scrolls the active view nearest the
/// panel centre onto that centre, along the scroll view's axis.
/// </summary>
[AddComponentMenu("WLUI/Interaction/VR Center On Child")]
public class WLUIVrCenterOnChild : MonoBehaviour
{
	public void Recenter()
	{
		WLUIVrScrollView sv = NGUITools.FindInParents<WLUIVrScrollView>(gameObject);
		if (sv == null) return;
		Vector3[] corners = sv.panel.worldCorners;
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
		Transform closest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			float d = (t.position - center).sqrMagnitude;
			if (t.gameObject.activeSelf && d < best)
			{
				best = d;
				closest = t;
			}
		}
		if (closest == null) return;
		Transform pt = sv.transform;
		Vector3 offset = pt.InverseTransformPoint(closest.position) - pt.InverseTransformPoint(center);
		if (sv.movement == WLUIVrScrollView.Movement.Horizontal) offset.y = 0f;
		else if (sv.movement == WLUIVrScrollView.Movement.Vertical) offset.x = 0f;
		offset.z = 0f;
		sv.MoveRelative(-offset);
	}
}

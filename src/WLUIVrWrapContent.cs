/*
 * Reuses a small pool of child items to show a list of m_itemNum entries in a scrolling panel,
 * wrapping items that leave one end of the view around to the other. ResetContents builds the pool
 * from a prefab and wires each item's update and click events. SortBasedOnScrollMovement then
 * orders the children along the scroll axis and lays them out in a row. Start hooks the panel's
 * onClipMove to WrapContent, so each scroll step moves far-off items across, gives each one its
 * index modulo m_itemNum through UpdateItem, and culls items outside the view. CacheScrollView has
 * to succeed first, because it fills the panel, scroll view, transform and axis fields that the
 * other methods read.
 */
using UnityEngine;

[AddComponentMenu ("WLUI/Interaction/VR Wrap Content")]
public class WLUIVrWrapContent : MonoBehaviour {

    /// <summary>
    /// Logical index of the entry at the view centre, recomputed on each WrapContent call.
    /// </summary>
    [SerializeField] private int m_itemTopIndex = 0;
    [SerializeField] private GameObject m_itemElement = null;

	private Transform mTrans;
	private UIPanel mPanel;
	private WLUIVrScrollView mScroll;
	private bool mHorizontal = false;
    /// <summary>
    /// Spacing in local units between neighbouring items along the scroll axis; zero or less makes
    /// ResetContents and WrapContent do nothing.
    /// </summary>
    public int itemSize = 100;
    [SerializeField] private int m_itemNum = 10;
	public bool cullContent = true;
    [SerializeField] private bool m_alignCenter = true;
    [SerializeField] private bool m_autoCreateElement = true;
    /// <summary>
    /// Pool children in layout order; an item's place in this list sets its position in
    /// ResetChildPositions.
    /// </summary>
    BetterList<Transform> mChildren = new BetterList<Transform>();

    public int ItemNum
    {
        get { return m_itemNum; }
        // Changing the count takes effect only on the next ResetContents or WrapContent call; the
        // existing pool is not rebuilt.
        set { m_itemNum = value; }
    }
    public int ItemTopIndex
    {
        get { return m_itemTopIndex; }
        set { m_itemTopIndex = value; }
    }
    public bool AlignCenter
    {
        get { return m_alignCenter; }
        set { m_alignCenter = value; }
    }
    public bool AutoCreateElement
    {
        get { return m_autoCreateElement; }
        set { m_autoCreateElement = value; }
    }
    
	protected virtual void Start ()
    {
        if (m_autoCreateElement)
        {
            // With auto-creation on, the pool is built without an event owner, so
            // attachVRItemEvent wires no events.
            ResetContents(null, null, null);
        }

        SortBasedOnScrollMovement();
		WrapContent();

		if (mScroll != null) 
		{
			// From here on, every clip movement of the panel runs WrapContent.
			mScroll.GetComponent<UIPanel>().onClipMove = OnMove;
			// The pool has no fixed ends, so restricting to panel bounds or springing back would
			// pull the wrapped content back into place.
			mScroll.restrictWithinPanel = false;

			if (mScroll.dragEffect == WLUIVrScrollView.DragEffect.MomentumAndSpring) 
			{
				mScroll.dragEffect = WLUIVrScrollView.DragEffect.Momentum;
			}
		}
	}
	protected virtual void OnMove (UIPanel panel) { WrapContent(); }

	[ContextMenu("Sort Based on Scroll Movement")]
	public void SortBasedOnScrollMovement ()
    {
		if (!CacheScrollView()) { return; }

		mChildren.Clear();
		// The sort works on the live transform children, so the list is rebuilt before each sort.
		for (int i = 0; i < mTrans.childCount; ++i) { mChildren.Add(mTrans.GetChild(i)); }
		if (mHorizontal) { mChildren.Sort(UIGrid.SortHorizontal); }
		else mChildren.Sort(UIGrid.SortVertical);
        
		ResetChildPositions();
	}

	[ContextMenu("Sort Alphabetically")]
	public void SortAlphabetically ()
    {
		if (!CacheScrollView()) { return; }

		mChildren.Clear();
		for (int i = 0; i < mTrans.childCount; ++i) { mChildren.Add(mTrans.GetChild(i)); }
		mChildren.Sort(UIGrid.SortByName);
		ResetChildPositions();
	}

	protected bool CacheScrollView ()
    {
		mTrans = transform;
		// Assumes a UIPanel exists among the parents; the scroll view is expected on that same
		// panel object.
		mPanel = NGUITools.FindInParents<UIPanel>(gameObject);
        mScroll = mPanel.GetComponent<WLUIVrScrollView>();

		if (mScroll == null) { return false; }
		
		if (mScroll.movement == WLUIVrScrollView.Movement.Horizontal)
        {
			mHorizontal = true;
		}
        else if (mScroll.movement == WLUIVrScrollView.Movement.Vertical)
        {
			mHorizontal = false;
		}
        else
        {
			// Movement types other than Horizontal or Vertical are not supported, so callers stop
			// here.
			return false;
		}
		return true;
	}
    public void DestroyAllChild()
    {
        for (int i = 0; i < mChildren.size; ++i)
        {
            Transform t = mChildren[i];

            // Destroy only takes effect at the end of the frame, so each item is detached first so
            // that later GetChild loops and the sort in ResetContents no longer see it.
            t.parent = null;
            mChildren[i] = null;
            GameObject go = t.gameObject;
            t = null;
            Destroy(go);
        }
        mChildren.Clear();

        // Also removes children that were never added to mChildren; it walks backwards because
        // detaching a child shifts the indices of those after it.
        for (int i = gameObject.transform.GetChildCount() - 1; i >= 0; i--)
        {
            Transform t = gameObject.transform.GetChild(i);
            t.parent = null;
            Destroy(t.gameObject);
        }
    }
	void ResetChildPositions()
    {
        ResetChildPositions(new Vector3(0, 0, 0));
	}

    void ResetChildPositions(Vector3 org)
    {
        // z and w of the base clip region are the panel's width and height.
        float width = mScroll.panel.baseClipRegion.z;
        float height = mScroll.panel.baseClipRegion.w;
        Vector2 Offset;
        if (m_alignCenter)
        {
            Offset = new Vector3(0, 0, 0);

        }
        else
        {

            // When not centred, the first item's centre sits half an item inside the left and top
            // edges; for example width 400 and itemSize 100 give an x offset of -150.
            Offset = new Vector3(-width * 0.5f + itemSize * 0.5f, height * 0.5f - itemSize * 0.5f, 0);
        }

        // Horizontal items go rightwards from org and vertical items go downwards, so child i ends
        // up i itemSize steps away.
        for (int i = 0; i < mChildren.size; ++i)
        {
            Transform t = mChildren[i];
            Vector3 v;
            if (mHorizontal)
            {
                v = new Vector3(org.x + i * itemSize, org.y, org.z);
                v.x += Offset.x;
            }
            else
            {
                v = new Vector3(org.x, org.y - i * itemSize, org.z);
                v.y += Offset.y;
            }

            t.localPosition = v;
        }

    }
    void attachVRItemEvent(MonoBehaviour eventOwner, GameObject obj, int itemIndex, string onUpdateItemMethod, string onClickItemMethod)
    {
        if(eventOwner == null)
        {
            return;
        }
        // Objects without a WLUIVrItem, or a call with no owner, get no events and no index.
        WLUIVrItem item = obj.GetComponent<WLUIVrItem>();
        if(item == null)
        {
            return;
        }
        if(onUpdateItemMethod == null || onUpdateItemMethod.Length == 0)
        {
            // A null or empty name falls back to the default handler names.
            onUpdateItemMethod = "OnUpdateItem";
        }
        if (onClickItemMethod == null || onClickItemMethod.Length == 0)
        {
            onClickItemMethod = "OnClickItem";
        }
        item.ItemIndex = itemIndex;
        EventDelegate onUpdateItemDg = new EventDelegate(eventOwner, onUpdateItemMethod);
        // The first parameter of each named handler is bound to the item's GameObject, so the
        // handler is told which item fired.
        EventDelegate.Parameter param = onUpdateItemDg.parameters[0];
        param.obj = obj;
        item.onUpdateItem.Add(onUpdateItemDg);
        EventDelegate onClickItemDg = new EventDelegate(eventOwner, onClickItemMethod);
        EventDelegate.Parameter param2 = onClickItemDg.parameters[0];
        param2.obj = obj;
        item.onClickItem.Add(onClickItemDg);

    }
    public void ResetContents(MonoBehaviour eventOwner, string onUpdateItemMethod, string onClickItemMethod)
    {
        if (!CacheScrollView())
        {
            return;
        }

        // Existing items are cleared even when the prefab or item size check below returns early.
        DestroyAllChild();

        if (m_itemElement == null || !m_itemElement)
        {
            return;
        }
        if (itemSize <= 0)
        {
            return;
        }
        
        int fillAmount = 0;
        bool bExist = false;
        if (mHorizontal)
        {
            float size = mScroll.panel.baseClipRegion.z;
            // Only whole views count here. A size of 450 with itemSize 100 gives 4.
            fillAmount = (int)(size / itemSize);
            if(fillAmount >= m_itemNum)
            {
                // When every item fits, exactly m_itemNum are made and bExist stays false.
                fillAmount = m_itemNum;
            }
            else
            {
                // Reached only when fewer whole views fit than there are items; bExist then marks
                // the list as longer than the view, and three extra items are made so there are
                // spares to wrap. With a 450 panel, itemSize 100 and 10 items, 7 are made.
                bExist = (m_itemNum * itemSize > size);
                if(bExist)
                {
                    fillAmount = (int)(size / itemSize) + 3;
                }
            }
            int offset = 0;
            // Every item is drawn 10 depth levels above this object.
            int depth = WLUITools.GetDepth(gameObject) + 10;
            for (int k = 0; k < fillAmount; ++k)
            {
                GameObject obj = WLUITools.OpenPrefab(gameObject, m_itemElement, false, true, 1);
                obj.transform.localPosition = new Vector3(offset, 0, 0);
                WLUITools.SetDepth(obj, depth);
                obj.name = "item " + k;
                attachVRItemEvent(eventOwner, obj, k, onUpdateItemMethod, onClickItemMethod);

                offset += itemSize;
            }
        }
        else
        {
            // The vertical branch mirrors the horizontal one, using the panel height and stacking
            // items downwards.
            float size = mScroll.panel.baseClipRegion.w;
            fillAmount = (int)(size / itemSize);
            if (fillAmount >= m_itemNum)
            {
                fillAmount = m_itemNum;
            }
            else
            {
                bExist = (m_itemNum * itemSize > size);
                if (bExist)
                {
                    fillAmount = (int)(size / itemSize) + 3;
                }
            }
            int offset = 0;
            int depth = WLUITools.GetDepth(gameObject) + 10;
            for (int k = 0; k < fillAmount; ++k)
            {
                GameObject obj = WLUITools.OpenPrefab(gameObject, m_itemElement, false, true, 1);
                obj.transform.localPosition = new Vector3(0, offset, 0);
                WLUITools.SetDepth(obj, depth);
                obj.name = "item " + k;
                attachVRItemEvent(eventOwner, obj, k, onUpdateItemMethod, onClickItemMethod);

                offset -= itemSize;
            }
        }
  
        // The sort re-lays the items with ResetChildPositions, replacing the provisional offsets
        // set in the loops.
        SortBasedOnScrollMovement();
        mScroll.panel.clipOffset = new Vector2(0.0f, 0.0f);
        // Dragging is turned off and the scrollbars reset to match when all items fit in the view.
        mScroll.disableDragMove = !bExist;
        mScroll.ResetPosition();
        mScroll.ResetScrollbars(bExist);

        WLUIVrCenterOnChild center = gameObject.GetComponent<WLUIVrCenterOnChild>();
        if (center != null)
        {
            // Runs last so centring works on the final positions and clip offset.
            center.Recenter();
        }

    }
    /// <summary>
    /// Wraps any index into 0..m_itemNum-1; with 10 items, -3 becomes 7 and 23 becomes 3. A count
    /// of zero or less returns the index unchanged.
    /// </summary>
    int NormalizeIndex(int idx)
    {
        if (m_itemNum > 0)
        {
            while (idx < 0)
            {
                idx += m_itemNum;
            }
            while (idx >= m_itemNum)
            {
                idx -= m_itemNum;
            }
        }
        return idx;
    }
   
	/// <summary>
	/// Relies on mPanel, mTrans and mScroll having been set by CacheScrollView.
	/// </summary>
	public void WrapContent ()
    {
        if (itemSize <= 0)
        {
            return;
        }

        // Half the total length of the pool; for example 7 items of 100 give 350, and an item
        // further than that from the centre is moved by 700.
        float extents = itemSize * mChildren.size * 0.5f;
		
        Vector3[] corners = mPanel.worldCorners;

		for (int i = 0; i < 4; ++i)
        {
			Vector3 v = corners[i];
			// The panel corners are turned into this object's local space so they can be compared
			// with the children's localPosition.
			v = mTrans.InverseTransformPoint(v);
			corners[i] = v;
		}

		// Corners 0 and 2 are opposite, so their midpoint is the centre of the visible area.
		Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);

        float width = mScroll.panel.baseClipRegion.z;
        float height = mScroll.panel.baseClipRegion.w;

        Vector2 startpointCalibration;
        if (m_alignCenter)
        {
            startpointCalibration = new Vector2(0, 0);
        }
        else
        {
            startpointCalibration = new Vector2(-width * 0.5f + itemSize * 0.5f, height * 0.5f - itemSize * 0.5f);
        }

        if (mHorizontal)
        {
            // The visible range is widened by one item on each side so partly shown items stay
            // active.
            float min = corners[0].x - itemSize;
            float max = corners[2].x + itemSize;
            m_itemTopIndex = NormalizeIndex((int)((center.x - startpointCalibration.x) / itemSize));

            // This is the number of items needed to cover the width, rounded up; width 450 and
            // itemSize 100 give 5, capped at the item count.
            int fillAmount = (int)((width + itemSize - 1) / itemSize);
            if (fillAmount > m_itemNum)
            {
                fillAmount = m_itemNum;
            }

            int displayAmount = 0;

            for (int i = 0; i < mChildren.size; ++i)
            {
                Transform t = mChildren[i];
                float distance = t.localPosition.x - center.x;

                if (distance < -extents)
                {
                    t.localPosition += new Vector3(extents * 2f, 0f, 0f);
                    distance = t.localPosition.x - center.x;
                    // The logical index comes from the new position; with calibration 0 and
                    // itemSize 100, x = 350 gives 3, which wraps to 0 when there are 3 items.
                    int realIndex = NormalizeIndex((int)((t.localPosition.x - startpointCalibration.x) / itemSize));
                    UpdateItem(t, realIndex);
                    
                }
                else if (distance > extents)
                {
                    t.localPosition -= new Vector3(extents * 2f, 0f, 0f);
                    distance = t.localPosition.x - center.x;
                    int realIndex = NormalizeIndex((int)((t.localPosition.x - startpointCalibration.x) / itemSize));
                    UpdateItem(t, realIndex);
                }

                if (cullContent)
                {
                    // Adds the clip offset less this object's own offset, for the same reason as
                    // the comment on the non-culling branch.
                    distance += mPanel.clipOffset.x - mTrans.localPosition.x;

                    // A pressed item is never toggled, so a touch in progress is not cut off by
                    // culling.
                    if (!UICamera.IsPressed(t.gameObject))
                    {
                        bool active = t.gameObject.activeSelf;
                        bool visible = (distance > min && distance < max);

                        if (active != visible)
                        {
                            NGUITools.SetActive(t.gameObject, visible, false);
                        }
                    }
                    if (t.gameObject.activeSelf)
                    {
                        displayAmount++;

                    }
                }
                else
                {
                    // Offset this value to compensate for the clipping movement
                    distance += mPanel.clipOffset.x - mTrans.localPosition.x;

                    if (distance > min && distance < max)
                    {
                        displayAmount++;
                    }
                }
            }

            // Too few items in view, for example after a jump larger than the pool, so the whole
            // pool is laid out again starting at the centre and every item gets a fresh index.
            if (displayAmount < fillAmount)
            {
                ResetChildPositions(center);
                for (int i = 0; i < mChildren.size; ++i)
                {
                    Transform t = mChildren[i];
                    float distance = t.localPosition.x - center.x;
                    int realIndex = NormalizeIndex((int)((t.localPosition.x - startpointCalibration.x) / itemSize));
                    UpdateItem(t, realIndex);
                    if (cullContent)
                    {
                        distance += mPanel.clipOffset.x - mTrans.localPosition.x;

                        if (!UICamera.IsPressed(t.gameObject))
                        {
                            bool active = t.gameObject.activeSelf;
                            bool visible = (distance > min && distance < max);

                            if (active != visible)
                            {
                                NGUITools.SetActive(t.gameObject, visible, false);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            float min = corners[0].y - itemSize;
            float max = corners[2].y + itemSize;

            // Items are stacked downwards, so y is negated to get an index that grows down the
            // list.
            m_itemTopIndex = NormalizeIndex((int)((-center.y + startpointCalibration.y) / itemSize));

            // This is the number of items needed to cover the height, rounded up and capped at the
            // item count.
            int fillAmount = (int)((height + itemSize - 1) / itemSize);
            if (fillAmount > m_itemNum)
            {
                fillAmount = m_itemNum;
            }

            int displayAmount = 0;

            for (int i = 0; i < mChildren.size; ++i)
            {
                Transform t = mChildren[i];
                float distance = t.localPosition.y - center.y;

                if (distance < -extents)
                {
                    // Moving up by the full pool length puts an item that fell below the lower
                    // edge of the pool back at the top.
                    t.localPosition += new Vector3(0f, extents * 2f, 0f);
                    distance = t.localPosition.y - center.y;

                    int realIndex = NormalizeIndex((int)((-t.localPosition.y + startpointCalibration.y) / itemSize));
                    UpdateItem(t, realIndex);
                    
                }
                else if (distance > extents)
                {
                    t.localPosition -= new Vector3(0f, extents * 2f, 0f);
                    distance = t.localPosition.y - center.y;

                    int realIndex = NormalizeIndex((int)((-t.localPosition.y + startpointCalibration.y) / itemSize));
                    UpdateItem(t, realIndex);
                }
                if (cullContent)
                {
                    distance += mPanel.clipOffset.y - mTrans.localPosition.y;

                    if (!UICamera.IsPressed(t.gameObject))
                    {
                        bool active = t.gameObject.activeSelf;
                        bool visible = (distance > min && distance < max);
                        if (active != visible)
                        {
                            NGUITools.SetActive(t.gameObject, visible, false);
                        }
                    }
                    if (t.gameObject.activeSelf)
                    {
                        displayAmount++;
                       
                    }
                }
                else
                {
                    // Offset this value to compensate for the clipping movement
                    distance += mPanel.clipOffset.y - mTrans.localPosition.y;

                    if (distance > min && distance < max)
                    {
                        displayAmount++;
                    }
                }
            }

            // Same rebuild as the horizontal branch, laying items downwards from the centre.
            if (displayAmount < fillAmount)
            {
                ResetChildPositions(center);
                for (int i = 0; i < mChildren.size; ++i)
                {
                    Transform t = mChildren[i];
                    float distance = t.localPosition.y - center.y;

                    int realIndex = NormalizeIndex((int)((-t.localPosition.y + startpointCalibration.y) / itemSize));
                    UpdateItem(t, realIndex);
                    if (cullContent)
                    {
                        
                        distance += mPanel.clipOffset.y - mTrans.localPosition.y;
                        if (!UICamera.IsPressed(t.gameObject))
                        {
                            bool active = t.gameObject.activeSelf;
                            bool visible = (distance > min && distance < max);
                            if (active != visible)
                            {
                                NGUITools.SetActive(t.gameObject, visible, false);
                            }
                        }
                    }
                }
            }
        }
	}

    /// <summary>
    /// Hands the index to the item's WLUIVrItem when it has one; subclasses can override this to
    /// fill items another way.
    /// </summary>
    protected virtual void UpdateItem(Transform item, int index)
    {
        WLUIVrItem labelw = item.gameObject.GetComponent<WLUIVrItem>();
        if (labelw != null)
        {
            labelw.OnUpdateItem(item, index);
        }
    }
}

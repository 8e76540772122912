// Stand-in for NGUI: UIScrollView moves its panel's content against the panel's clip rectangle;
// UIDragScrollView passes presses and drags of a child to it; SpringPanel eases a panel to a
// position over frames; UICenterOnChild centres a chosen child in the view.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public enum Movement
    {
        Horizontal,
        Vertical,
        Unrestricted,
    }

    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public bool disableDragIfFits = false;
    public bool restrictWithinPanel = true;
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

    /// <summary>Drag amount ResetPosition returns to: 0,0 is the top-left end of the content.</summary>
    public Vector2 relativePositionOnReset = Vector2.zero;

    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;

    UIPanel mPanel;
    bool mPressed = false;
    bool mDragStarted = false;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    public bool isDragging { get { return mPressed && mDragStarted; } }

    /// <summary>Bounds of the widgets below the view, in the panel's space.</summary>
    public virtual Bounds bounds
    {
        get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
    }

    public bool canMoveHorizontally
    {
        get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
    }

    public bool canMoveVertically
    {
        get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
    }

    public virtual bool shouldMoveHorizontally
    {
        get
        {
            float size = bounds.size.x;
            if (panel != null && panel.clipping == UIDrawCall.Clipping.SoftClip) size += panel.clipSoftness.x * 2f;
            return panel != null && Mathf.RoundToInt(size - panel.width) > 0;
        }
    }

    public virtual bool shouldMoveVertically
    {
        get
        {
            float size = bounds.size.y;
            if (panel != null && panel.clipping == UIDrawCall.Clipping.SoftClip) size += panel.clipSoftness.y * 2f;
            return panel != null && Mathf.RoundToInt(size - panel.height) > 0;
        }
    }

    /// <summary>Moves the content by relative, keeping the clip rectangle over it in step.</summary>
    public virtual void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        if (p != null)
        {
            Vector2 co = p.clipOffset;
            co.x -= relative.x;
            co.y -= relative.y;
            p.clipOffset = co;
        }
    }

    public void MoveAbsolute(Vector3 absolute)
    {
        Vector3 a = transform.InverseTransformPoint(absolute);
        Vector3 b = transform.InverseTransformPoint(Vector3.zero);
        MoveRelative(a - b);
    }

    /// <summary>Moves the content back inside the view; true when it had to move.</summary>
    public bool RestrictWithinBounds(bool instant)
    {
        return RestrictWithinBounds(instant, true, true);
    }

    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical)
    {
        UIPanel p = panel;
        if (p == null) return false;
        Bounds b = bounds;
        if (b.size == Vector3.zero) return false;
        Vector4 cr = p.finalClipRegion;
        Vector2 offset = ConstrainRect(new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.max.y),
            new Vector2(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f), new Vector2(cr.x + cr.z * 0.5f, cr.y + cr.w * 0.5f));
        if (!horizontal || !canMoveHorizontally) offset.x = 0f;
        if (!vertical || !canMoveVertically) offset.y = 0f;
        // NGUI springs the content back through SpringPanel when instant is false and the drag
        // effect allows it. This stub ignores instant and always jumps straight to the corrected
        // position.
        if (offset.sqrMagnitude > 0.1f)
        {
            MoveRelative(new Vector3(offset.x, offset.y, 0f));
            return true;
        }
        return false;
    }

    /// <summary>
    /// Offset of the content that brings the view inside it; content smaller than the view is
    /// aligned to the view by contentPivot.
    /// </summary>
    Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        Vector2 offset = Vector2.zero;
        Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
        float contentX = maxRect.x - minRect.x, viewX = maxArea.x - minArea.x;
        float contentY = maxRect.y - minRect.y, viewY = maxArea.y - minArea.y;

        if (contentX <= viewX) offset.x = Mathf.Lerp(minArea.x - minRect.x, maxArea.x - maxRect.x, pv.x);
        else if (minRect.x > minArea.x) offset.x = minArea.x - minRect.x;
        else if (maxRect.x < maxArea.x) offset.x = maxArea.x - maxRect.x;

        if (contentY <= viewY) offset.y = Mathf.Lerp(minArea.y - minRect.y, maxArea.y - maxRect.y, pv.y);
        else if (minRect.y > minArea.y) offset.y = minArea.y - minRect.y;
        else if (maxRect.y < maxArea.y) offset.y = maxArea.y - maxRect.y;
        return offset;
    }

    /// <summary>
    /// Places the view at a share of the content: x from left (0) to right (1), y from top (0) to
    /// bottom (1).
    /// </summary>
    public virtual void SetDragAmount(float x, float y, bool updateScrollbars)
    {
        UIPanel p = panel;
        if (p == null) return;
        Bounds b = bounds;
        if (b.min.x == b.max.x || b.min.y == b.max.y) return;
        Vector4 clip = p.finalClipRegion;
        float hx = clip.z * 0.5f;
        float hy = clip.w * 0.5f;
        float left = b.min.x + hx;
        float right = b.max.x - hx;
        float bottom = b.min.y + hy;
        float top = b.max.y - hy;
        if (p.clipping == UIDrawCall.Clipping.SoftClip)
        {
            left -= p.clipSoftness.x;
            right += p.clipSoftness.x;
            bottom -= p.clipSoftness.y;
            top += p.clipSoftness.y;
        }
        float ox = Mathf.Lerp(left, right, x);
        float oy = Mathf.Lerp(top, bottom, y);
        Vector3 rel = Vector3.zero;
        if (canMoveHorizontally) rel.x = clip.x - ox;
        if (canMoveVertically) rel.y = clip.y - oy;
        // NGUI updates any attached scroll bars when updateScrollbars is true. This stub has no
        // scroll bars and ignores the argument, so ResetPosition's two calls move the content the
        // same way.
        MoveRelative(rel);
    }

    /// <summary>Puts the view back at relativePositionOnReset.</summary>
    public void ResetPosition()
    {
        SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, false);
        SetDragAmount(relativePositionOnReset.x, relativePositionOnReset.y, true);
    }

    /// <summary>Start or end of a press on the view's content.</summary>
    public void Press(bool pressed)
    {
        if (pressed)
        {
            mPressed = true;
            mDragStarted = false;
            SpringPanel sp = GetComponent<SpringPanel>();
            if (sp != null) sp.enabled = false;
            return;
        }
        bool dragged = mPressed && mDragStarted;
        mPressed = false;
        mDragStarted = false;
        // NGUI keeps the content moving with momentum after release, depending on its drag effect.
        // Here release only snaps the content back inside the view, at once, because
        // RestrictWithinBounds ignores instant.
        if (restrictWithinPanel && panel != null && panel.clipping != UIDrawCall.Clipping.None) RestrictWithinBounds(false);
        if (dragged && onDragFinished != null) onDragFinished();
    }

    /// <summary>Moves the content with a drag of delta screen pixels.</summary>
    public void Drag(Vector2 delta)
    {
        if (!mPressed || !enabled) return;
        if (disableDragIfFits && !(canMoveHorizontally && shouldMoveHorizontally) && !(canMoveVertically && shouldMoveVertically)) return;
        if (!mDragStarted)
        {
            mDragStarted = true;
            if (onDragStarted != null) onDragStarted();
        }
        // NGUI projects the touch position onto the view's plane to find how far to move. This
        // stub scales the screen delta by UI units per pixel instead. For example, at a 720-unit
        // root height on a 1080-pixel screen, a 30-pixel drag moves the content 20 units.
        float adj = UIRoot.GetPixelSizeAdjustment(gameObject);
        Vector3 offset = new Vector3(delta.x * adj, delta.y * adj, 0f);
        if (!canMoveHorizontally) offset.x = 0f;
        if (!canMoveVertically) offset.y = 0f;
        MoveRelative(offset);
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    UIScrollView Find()
    {
        if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        return scrollView;
    }

    void OnPress(bool pressed)
    {
        UIScrollView sv = Find();
        if (sv != null && enabled && gameObject.activeInHierarchy) sv.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        UIScrollView sv = Find();
        if (sv != null && enabled && gameObject.activeInHierarchy) sv.Drag(delta);
    }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public static SpringPanel current;

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    UIPanel mPanel;
    UIScrollView mDrag;

    void Start()
    {
        mPanel = GetComponent<UIPanel>();
        mDrag = GetComponent<UIScrollView>();
    }

    void Update()
    {
        if (mPanel == null) Start();
        float delta = Time.unscaledDeltaTime;
        Vector3 before = transform.localPosition;
        // NGUI eases with its own per-millisecond spring. This stub moves the fraction strength ×
        // frame time of the remaining distance, capped at 1, each frame. For example, strength 10
        // over 0.016 s covers 16% of the gap.
        Vector3 after = Vector3.Lerp(before, target, Mathf.Clamp01(strength * delta));
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done) after = target;
        AdvanceTo(before, after);
        if (done)
        {
            enabled = false;
            if (onFinished != null)
            {
                current = this;
                onFinished();
                current = null;
            }
        }
    }

    void AdvanceTo(Vector3 before, Vector3 after)
    {
        Vector3 offset = after - before;
        if (mDrag != null) mDrag.MoveRelative(offset);
        else
        {
            transform.localPosition = after;
            if (mPanel != null)
            {
                Vector2 co = mPanel.clipOffset;
                co.x -= offset.x;
                co.y -= offset.y;
                mPanel.clipOffset = co;
            }
        }
    }

    /// <summary>Starts (or retargets) the spring of the panel on go toward pos.</summary>
    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);

    public float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;
    public OnCenterCallback onCenter;

    UIScrollView mScrollView;
    GameObject mCenteredObject;

    public GameObject centeredObject { get { return mCenteredObject; } }

    void OnEnable() { Recenter(); }

    /// <summary>Centres the child nearest to the middle of the view.</summary>
    public void Recenter()
    {
        if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (mScrollView == null || mScrollView.panel == null) return;
        Transform trans = transform;
        if (trans.childCount == 0) return;
        Vector3 center = PanelCenterWorld();
        float min = float.MaxValue;
        Transform closest = null;
        for (int i = 0, imax = trans.childCount; i < imax; ++i)
        {
            Transform t = trans.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            float sqr = (t.position - center).sqrMagnitude;
            if (sqr < min)
            {
                min = sqr;
                closest = t;
            }
        }
        CenterOn(closest, center);
    }

    Vector3 PanelCenterWorld()
    {
        UIPanel panel = mScrollView.panel;
        Vector4 cr = panel.finalClipRegion;
        return panel.cachedTransform.TransformPoint(new Vector3(cr.x, cr.y, 0f));
    }

    void CenterOn(Transform target, Vector3 panelCenter)
    {
        if (target == null || mScrollView == null || mScrollView.panel == null) return;
        Transform panelTrans = mScrollView.panel.cachedTransform;
        mCenteredObject = target.gameObject;
        Vector3 cp = panelTrans.InverseTransformPoint(target.position);
        Vector3 cc = panelTrans.InverseTransformPoint(panelCenter);
        Vector3 localOffset = cp - cc;
        if (!mScrollView.canMoveHorizontally) localOffset.x = 0f;
        if (!mScrollView.canMoveVertically) localOffset.y = 0f;
        localOffset.z = 0f;
        SpringPanel.Begin(mScrollView.panel.cachedGameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
        if (onCenter != null) onCenter(mCenteredObject);
    }

    /// <summary>Centres the given child in the view.</summary>
    public void CenterOn(Transform target)
    {
        if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
        if (mScrollView == null || mScrollView.panel == null) return;
        CenterOn(target, PanelCenterWorld());
    }
}

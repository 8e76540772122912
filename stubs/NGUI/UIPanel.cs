// Stand-in for NGUI: UIPanel, the container of widgets; keeps depth, alpha and the clipping
// rectangle that scroll views move, and answers which widgets lie inside it.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
    public static List<UIPanel> list = new List<UIPanel>();

    [HideInInspector][SerializeField] float mAlpha = 1f;
    [HideInInspector][SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [HideInInspector][SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    [HideInInspector][SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
    [HideInInspector][SerializeField] int mDepth = 0;
    [HideInInspector][SerializeField] Vector2 mClipOffset = Vector2.zero;

    public int sortingOrder = 0;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Mathf.Clamp01(value); }
    }

    public int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth != value)
            {
                mDepth = value;
                Sort();
            }
        }
    }

    /// <summary>Sets the depth; true when it changed. sort also reorders the panel list.</summary>
    public bool SetDepth(int depth, bool sort)
    {
        if (mDepth == depth) return false;
        mDepth = depth;
        if (sort) Sort();
        return true;
    }

    public UIDrawCall.Clipping clipping
    {
        get { return mClipping; }
        set { mClipping = value; }
    }

    public bool hasClipping { get { return mClipping != UIDrawCall.Clipping.None; } }

    public Vector2 clipSoftness
    {
        get { return mClipSoftness; }
        set { mClipSoftness = value; }
    }

    /// <summary>Clip rectangle before the offset: centre x, centre y, width, height.</summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    public Vector2 clipOffset
    {
        get { return mClipOffset; }
        set { mClipOffset = value; }
    }

    public float width { get { return GetViewSize().x; } }
    public float height { get { return GetViewSize().y; } }

    /// <summary>Visible rectangle in the panel's space: centre x, centre y, width, height.</summary>
    public Vector4 finalClipRegion
    {
        get
        {
            if (mClipping != UIDrawCall.Clipping.None)
                return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
            Vector2 size = GetViewSize();
            return new Vector4(0f, 0f, size.x, size.y);
        }
    }

    /// <summary>Size of the visible area: the clip size, or the screen in UI units.</summary>
    public Vector2 GetViewSize()
    {
        if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
        float adj = UIRoot.GetPixelSizeAdjustment(cachedGameObject);
        return new Vector2(Screen.width * adj, Screen.height * adj);
    }

    /// <summary>Corners of the visible area in world space: bottom-left, top-left, top-right, bottom-right.</summary>
    public Vector3[] worldCorners
    {
        get
        {
            Vector4 cr = finalClipRegion;
            float x0 = cr.x - 0.5f * cr.z;
            float y0 = cr.y - 0.5f * cr.w;
            float x1 = x0 + cr.z;
            float y1 = y0 + cr.w;
            Transform t = cachedTransform;
            return new Vector3[]
            {
                t.TransformPoint(x0, y0, 0f),
                t.TransformPoint(x0, y1, 0f),
                t.TransformPoint(x1, y1, 0f),
                t.TransformPoint(x1, y0, 0f),
            };
        }
    }

    /// <summary>Centres of the left, top, right and bottom sides, in relativeTo's space.</summary>
    public Vector3[] GetSides(Transform relativeTo)
    {
        Vector4 cr = finalClipRegion;
        float x0 = cr.x - 0.5f * cr.z;
        float y0 = cr.y - 0.5f * cr.w;
        float x1 = x0 + cr.z;
        float y1 = y0 + cr.w;
        float cx = (x0 + x1) * 0.5f;
        float cy = (y0 + y1) * 0.5f;
        Vector3[] sides = new Vector3[]
        {
            new Vector3(x0, cy),
            new Vector3(cx, y1),
            new Vector3(x1, cy),
            new Vector3(cx, y0),
        };
        if (relativeTo != null)
        {
            Transform t = cachedTransform;
            for (int i = 0; i < 4; ++i) sides[i] = relativeTo.InverseTransformPoint(t.TransformPoint(sides[i]));
        }
        return sides;
    }

    /// <summary>Whether a world-space point lies inside the visible area.</summary>
    public bool IsVisible(Vector3 worldPos)
    {
        if (mClipping == UIDrawCall.Clipping.None) return true;
        Vector4 cr = finalClipRegion;
        Vector3 p = cachedTransform.InverseTransformPoint(worldPos);
        return Mathf.Abs(p.x - cr.x) <= cr.z * 0.5f && Mathf.Abs(p.y - cr.y) <= cr.w * 0.5f;
    }

    /// <summary>Whether any part of the widget lies inside the visible area.</summary>
    public bool IsVisible(UIWidget w)
    {
        if (w == null || !w.enabled || !w.gameObject.activeInHierarchy || w.alpha < 0.001f) return false;
        if (mClipping == UIDrawCall.Clipping.None) return true;
        Vector4 cr = finalClipRegion;
        float left = cr.x - cr.z * 0.5f, right = cr.x + cr.z * 0.5f;
        float bottom = cr.y - cr.w * 0.5f, top = cr.y + cr.w * 0.5f;
        Vector3[] corners = w.worldCorners;
        Transform t = cachedTransform;
        float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
        for (int i = 0; i < 4; ++i)
        {
            Vector3 p = t.InverseTransformPoint(corners[i]);
            minX = Mathf.Min(minX, p.x);
            maxX = Mathf.Max(maxX, p.x);
            minY = Mathf.Min(minY, p.y);
            maxY = Mathf.Max(maxY, p.y);
        }
        return maxX >= left && minX <= right && maxY >= bottom && minY <= top;
    }

    public override void Invalidate(bool includeChildren) { }

    public void SetDirty() { }

    public void Refresh() { }

    /// <summary>Orders the panel list by depth.</summary>
    public static void Sort()
    {
        list.Sort((a, b) => a.mDepth.CompareTo(b.mDepth));
    }

    protected override void OnEnable()
    {
        if (!list.Contains(this))
        {
            list.Add(this);
            Sort();
        }
    }

    protected override void OnDisable()
    {
        list.Remove(this);
    }
}

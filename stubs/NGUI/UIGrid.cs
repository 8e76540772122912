// Stand-in for NGUI: UIGrid, which orders its children and places them in cells of a fixed size,
// row by row (or column by column) with maxPerLine cells per line; UIAnchor, which keeps an
// object at a side of its container or of the screen.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();

    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public enum Sorting
    {
        None,
        Alphabetic,
        Horizontal,
        Vertical,
        Custom,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool keepWithinPanel = false;
    public OnReposition onReposition;
    public System.Comparison<Transform> onCustomSort;

    /// <summary>Set to place the children again on the next frame.</summary>
    public bool repositionNow = false;

    /// <summary>Old switch for alphabetic order.</summary>
    public bool sorted
    {
        get { return sorting == Sorting.Alphabetic; }
        set { if (value) sorting = Sorting.Alphabetic; else if (sorting == Sorting.Alphabetic) sorting = Sorting.None; }
    }

    /// <summary>Children taking part in the layout, in layout order.</summary>
    public List<Transform> GetChildList()
    {
        Transform myTrans = transform;
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < myTrans.childCount; ++i)
        {
            Transform t = myTrans.GetChild(i);
            // Children are kept by activeSelf here, while NGUI checks activeInHierarchy, so under
            // an inactive grid this still lists children NGUI would leave out.
            if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
        }
        if (sorting != Sorting.None)
        {
            // The insertion sort keeps equal keys in child order and names compare ordinally; NGUI
            // uses List.Sort, which is unstable, and a culture-aware string.Compare.
            if (sorting == Sorting.Alphabetic) StableSort(list, (a, b) => string.CompareOrdinal(a.name, b.name));
            else if (sorting == Sorting.Horizontal) StableSort(list, (a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
            else if (sorting == Sorting.Vertical) StableSort(list, (a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
            else if (onCustomSort != null) StableSort(list, onCustomSort);
        }
        return list;
    }

    public Transform GetChild(int index)
    {
        List<Transform> list = GetChildList();
        return (index >= 0 && index < list.Count) ? list[index] : null;
    }

    static void StableSort(List<Transform> list, System.Comparison<Transform> cmp)
    {
        for (int i = 1; i < list.Count; ++i)
        {
            Transform t = list[i];
            int j = i - 1;
            while (j >= 0 && cmp(list[j], t) > 0)
            {
                list[j + 1] = list[j];
                --j;
            }
            list[j + 1] = t;
        }
    }

    /// <summary>Orders the children and places each in its cell.</summary>
    public virtual void Reposition()
    {
        repositionNow = false;
        List<Transform> list = GetChildList();
        int x = 0;
        int y = 0;
        int maxX = 0;
        int maxY = 0;
        for (int i = 0, imax = list.Count; i < imax; ++i)
        {
            Transform t = list[i];
            Vector3 pos = t.localPosition;
            float depth = pos.z;
            pos = (arrangement == Arrangement.Horizontal)
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            t.localPosition = pos;

            maxX = Mathf.Max(maxX, x);
            maxY = Mathf.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }

        // Grids not anchored top-left are shifted so the pivot sits at the grid's origin.
        if (pivot != UIWidget.Pivot.TopLeft)
        {
            Vector2 po = NGUIMath.GetPivotOffset(pivot);
            float fx, fy;
            if (arrangement == Arrangement.Horizontal)
            {
                fx = Mathf.Lerp(0f, maxX * cellWidth, po.x);
                fy = Mathf.Lerp(-maxY * cellHeight, 0f, po.y);
            }
            else
            {
                fx = Mathf.Lerp(0f, maxY * cellWidth, po.x);
                fy = Mathf.Lerp(-maxX * cellHeight, 0f, po.y);
            }
            for (int i = 0; i < list.Count; ++i)
            {
                Transform t = list[i];
                Vector3 pos = t.localPosition;
                pos.x -= fx;
                pos.y -= fy;
                t.localPosition = pos;
            }
        }

        if (keepWithinPanel)
        {
            UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
            if (sv != null) sv.RestrictWithinBounds(true);
        }
        if (onReposition != null) onReposition();
    }

    protected virtual void Start()
    {
        Reposition();
    }

    protected virtual void Update()
    {
        if (repositionNow) Reposition();
    }
}

public class UIAnchor : MonoBehaviour
{
    public enum Side
    {
        BottomLeft,
        Left,
        TopLeft,
        Top,
        TopRight,
        Right,
        BottomRight,
        Bottom,
        Center,
    }

    public Camera uiCamera = null;
    public GameObject container = null;
    public Side side = Side.Center;
    public bool runOnlyOnce = true;
    public Vector2 relativeOffset = Vector2.zero;
    public Vector2 pixelOffset = Vector2.zero;

    bool mStarted = false;

    protected virtual void Start()
    {
        mStarted = true;
        // Takes the first active UI camera; NGUI's UIAnchor looks for the camera that draws the
        // object's layer.
        if (uiCamera == null) uiCamera = UICamera.mainCamera;
        Update();
    }

    protected virtual void Update()
    {
        if (!mStarted) return;
        Vector2 rel = SideToRelative(side) + relativeOffset;
        UIWidget w = container != null ? container.GetComponent<UIWidget>() : null;
        Vector3 pos;
        if (w != null)
        {
            // Inside a widget: the side of its rectangle, plus the pixel offset in its space.
            Vector4 dr = w.drawingDimensions;
            Vector3 local = new Vector3(Mathf.Lerp(dr.x, dr.z, rel.x) + pixelOffset.x, Mathf.Lerp(dr.y, dr.w, rel.y) + pixelOffset.y, 0f);
            pos = container.transform.TransformPoint(local);
        }
        else if (uiCamera != null)
        {
            // Offsets are measured against the whole screen; NGUI uses the camera's pixel
            // rectangle.
            Vector3 v = new Vector3(rel.x * Screen.width + pixelOffset.x, rel.y * Screen.height + pixelOffset.y, 0f);
            v.z = (uiCamera.WorldToScreenPoint(transform.position)).z;
            pos = uiCamera.ScreenToWorldPoint(v);
        }
        else return;

        Vector3 p = transform.position;
        pos.z = p.z;
        if (p != pos) transform.position = pos;
        if (runOnlyOnce && Application.isPlaying) enabled = false;
    }

    static Vector2 SideToRelative(Side side)
    {
        switch (side)
        {
            case Side.BottomLeft: return new Vector2(0f, 0f);
            case Side.Left: return new Vector2(0f, 0.5f);
            case Side.TopLeft: return new Vector2(0f, 1f);
            case Side.Top: return new Vector2(0.5f, 1f);
            case Side.TopRight: return new Vector2(1f, 1f);
            case Side.Right: return new Vector2(1f, 0.5f);
            case Side.BottomRight: return new Vector2(1f, 0f);
            case Side.Bottom: return new Vector2(0.5f, 0f);
            default: return new Vector2(0.5f, 0.5f);
        }
    }
}

// Stand-in for NGUI: UIWidget, the base of every visible element; keeps colour, alpha, depth,
// size and pivot. No geometry is drawn.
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
        BottomRight,
    }

    public enum AspectRatioSource
    {
        Free,
        BasedOnWidth,
        BasedOnHeight,
    }

    public delegate void OnPostFillCallback(UIWidget widget, int bufferOffset, BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols);

    [HideInInspector][SerializeField] protected Color mColor = Color.white;
    [HideInInspector][SerializeField] protected Pivot mPivot = Pivot.Center;
    [HideInInspector][SerializeField] protected int mWidth = 100;
    [HideInInspector][SerializeField] protected int mHeight = 100;
    [HideInInspector][SerializeField] protected int mDepth = 0;

    /// <summary>Part of the rectangle that is drawn: left, bottom, right, top in 0..1.</summary>
    protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);

    public OnPostFillCallback onPostFill;
    public bool autoResizeBoxCollider = false;
    public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
    public float aspectRatio = 1f;

    [System.NonSerialized] public UIPanel panel;
    [System.NonSerialized] public UIDrawCall drawCall;

    protected bool mChanged = true;

    public Color color
    {
        get { return mColor; }
        set
        {
            if (mColor != value)
            {
                mColor = value;
                MarkAsChanged();
            }
        }
    }

    public override float alpha
    {
        get { return mColor.a; }
        set
        {
            if (mColor.a != value)
            {
                mColor.a = value;
                MarkAsChanged();
            }
        }
    }

    public Pivot pivot
    {
        get { return mPivot; }
        set
        {
            if (mPivot != value)
            {
                mPivot = value;
                MarkAsChanged();
            }
        }
    }

    public Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

    public int depth
    {
        get { return mDepth; }
        set
        {
            if (mDepth != value)
            {
                mDepth = value;
                MarkAsChanged();
            }
        }
    }

    public int width
    {
        get { return mWidth; }
        set
        {
            int w = Mathf.Max(value, minWidth);
            if (mWidth != w)
            {
                mWidth = w;
                if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
                MarkAsChanged();
            }
        }
    }

    public int height
    {
        get { return mHeight; }
        set
        {
            int h = Mathf.Max(value, minHeight);
            if (mHeight != h)
            {
                mHeight = h;
                if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
                MarkAsChanged();
            }
        }
    }

    public virtual int minWidth { get { return 2; } }
    public virtual int minHeight { get { return 2; } }

    public Vector2 localSize
    {
        get { return new Vector2(mWidth, mHeight); }
    }

    /// <summary>Corners in local space: bottom-left, top-left, top-right, bottom-right.</summary>
    public virtual Vector3[] localCorners
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }

    /// <summary>Corners in world space, in the order of localCorners.</summary>
    public virtual Vector3[] worldCorners
    {
        get
        {
            Vector3[] corners = localCorners;
            Transform t = cachedTransform;
            for (int i = 0; i < 4; ++i) corners[i] = t.TransformPoint(corners[i]);
            return corners;
        }
    }

    /// <summary>Drawn rectangle in local space: left, bottom, right, top.</summary>
    public virtual Vector4 drawingDimensions
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth;
            float y0 = -offset.y * mHeight;
            float x1 = x0 + mWidth;
            float y1 = y0 + mHeight;
            return new Vector4(
                mDrawRegion.x == 0f ? x0 : Mathf.Lerp(x0, x1, mDrawRegion.x),
                mDrawRegion.y == 0f ? y0 : Mathf.Lerp(y0, y1, mDrawRegion.y),
                mDrawRegion.z == 1f ? x1 : Mathf.Lerp(x0, x1, mDrawRegion.z),
                mDrawRegion.w == 1f ? y1 : Mathf.Lerp(y0, y1, mDrawRegion.w));
        }
    }

    public virtual Material material { get { return null; } set { } }

    public virtual Texture mainTexture
    {
        get { Material mat = material; return mat != null ? mat.mainTexture : null; }
        set { }
    }

    /// <summary>
    /// Checks only the widget's own alpha and whether it is enabled and active. NGUI's isVisible is
    /// not virtual and also needs the panel to see the widget and the widget to be in front. Its
    /// alpha test uses the final alpha, which includes the parents' alpha.
    /// </summary>
    public virtual bool isVisible { get { return mColor.a > 0.001f && enabled && gameObject.activeInHierarchy; } }

    public bool hasChanged { get { return mChanged; } }

    public virtual void MarkAsChanged()
    {
        mChanged = true;
        if (autoResizeBoxCollider) ResizeCollider();
    }

    public void SetDimensions(int w, int h)
    {
        if (mWidth != w || mHeight != h)
        {
            mWidth = w;
            mHeight = h;
            MarkAsChanged();
        }
    }

    /// <summary>Fits the object's box collider to the widget's rectangle.</summary>
    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (box == null) return;
        Vector4 dr = drawingDimensions;
        box.center = new Vector3((dr.x + dr.z) * 0.5f, (dr.y + dr.w) * 0.5f, box.center.z);
        box.size = new Vector3(dr.z - dr.x, dr.w - dr.y, box.size.z);
    }

    /// <summary>
    /// Rounds the local position only. NGUI's version also resets the local scale to the sign of
    /// its x and y, with z at 1.
    /// </summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = cachedTransform.localPosition;
        pos.x = Mathf.Round(pos.x);
        pos.y = Mathf.Round(pos.y);
        pos.z = Mathf.Round(pos.z);
        cachedTransform.localPosition = pos;
    }

    /// <summary>Finds the panel above this widget, or makes one on the top object.</summary>
    public UIPanel CreatePanel()
    {
        if (panel == null)
        {
            panel = NGUITools.FindInParents<UIPanel>(cachedGameObject);
            if (panel == null)
            {
                Transform t = cachedTransform;
                while (t.parent != null) t = t.parent;
                panel = t.gameObject.AddComponent<UIPanel>();
            }
        }
        return panel;
    }

    /// <summary>
    /// Clears the two references only. NGUI's version also takes the widget out of its panel's
    /// widget list before letting go of the panel.
    /// </summary>
    public void RemoveFromPanel()
    {
        panel = null;
        drawCall = null;
    }

    public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

    protected override void OnStart()
    {
        CreatePanel();
    }

    protected override void OnEnable()
    {
        mChanged = true;
    }

    protected override void OnDisable()
    {
        RemoveFromPanel();
    }
}

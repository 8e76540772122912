// Stand-in for NGUI: UIRect, the base of widgets and panels, with anchors and a lifecycle routed
// to overridable OnAwake/OnStart/OnUpdate/OnFinish hooks.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    /// <summary>One side of a rectangle tied to a target, at a relative place plus a pixel offset.</summary>
    public class AnchorPoint
    {
        public Transform target;
        public float relative = 0f;
        public int absolute = 0;

        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }

        public void Set(float relative, float absolute)
        {
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            Set(relative, absolute);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    protected bool mStarted = false;
    Transform mTrans;
    GameObject mGo;

    public GameObject cachedGameObject { get { if ((object)mGo == null) mGo = gameObject; return mGo; } }

    public Transform cachedTransform { get { if ((object)mTrans == null) mTrans = transform; return mTrans; } }

    public abstract float alpha { get; set; }

    /// <summary>Alpha multiplied by the alpha of the rectangles above it.</summary>
    public virtual float finalAlpha
    {
        get
        {
            UIRect p = parent;
            return p != null ? alpha * p.finalAlpha : alpha;
        }
    }

    /// <summary>The nearest rectangle above this one.</summary>
    public UIRect parent
    {
        get
        {
            Transform p = cachedTransform.parent;
            return p != null ? NGUITools.FindInParents<UIRect>(p.gameObject) : null;
        }
    }

    public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(cachedGameObject); } }

    public bool isAnchored
    {
        get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
    }

    public virtual void Invalidate(bool includeChildren) { }

    public void Awake()
    {
        mStarted = false;
        OnAwake();
    }

    public void Start()
    {
        mStarted = true;
        OnStart();
    }

    public void Update()
    {
        if (!mStarted) Start();
        OnUpdate();
    }

    public void OnDestroy()
    {
        OnFinish();
    }

    protected virtual void OnAwake() { }
    protected virtual void OnStart() { }
    protected virtual void OnUpdate() { }
    protected virtual void OnFinish() { }
    protected virtual void OnEnable() { }
    protected virtual void OnDisable() { }
}

/*
 * Speeds up component lookups for UI objects by keeping a static per-GameObject list of
 * components, and lends pooled lists for walks over the child hierarchy. NGUIMonoBehaviour
 * subclasses add themselves to their GameObject's entry in Awake and remove themselves in
 * OnDestroy. Lookups fill the entry lazily from Unity's GetComponent, but only in the cases where
 * the entry may not yet be complete. GC is meant to be called repeatedly: it only works on some
 * calls, drops dead entries a few at a time, and sweeps the list pools once their summed size
 * grows too large.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;

public class NGUIMonoBehaviour : MonoBehaviour
{
    /// <summary>
    /// Holds the components known for one GameObject, plus the state that decides whether the
    /// cached list can be relied on and when the entry may be dropped.
    /// </summary>
    public class ComponentCache
    {
        /// <summary>
        /// Compared with differences of Utils.GetSystemTicksMS values in Sweepable.
        /// </summary>
        private const int SweepInterval = 10000;
        /// <summary>
        /// Set to Time.frameCount in Awake; during that frame, lookups still fall back to Unity's
        /// GetComponent because other components may not have registered yet.
        /// </summary>
        internal int awakingFrame = -1;
        /// <summary>
        /// Counts Awake calls in progress on this GameObject; while it is non-zero, lookups also
        /// fall back to Unity's GetComponent.
        /// </summary>
        internal int awakingRef = 0;
        internal int lastTouch = 0;

        internal List<object> components = null;

        internal ComponentCache()
        {
            Touch();
        }

        internal void Add(object c)
        {
            // Equals(null) is used because a destroyed Unity object compares equal to null while
            // the reference itself is not null.
            if (!c.Equals(null))
            {
                if (null == components)
                {
                    components = new List<object>();
                }

                // Keeps the list free of duplicates, since both Awake and the lookup fallback can
                // add the same component.
                if (!components.Contains(c))
                {
                    components.Add(c);
                }
            }
        }

        internal void Touch()
        {
            lastTouch = Utils.GetSystemTicksMS();
        }

        /// <summary>
        /// An entry can be dropped only when it holds no components and has not been touched for
        /// more than SweepInterval; for example, lastTouch 5000 and now 15001 gives dt 10001, so it
        /// is sweepable.
        /// </summary>
        internal bool Sweepable(int now)
        {
            if (null == components || 0 == components.Count)
            {
                var dt = now - lastTouch;
                return dt > SweepInterval;
            }

            return false;
        }
    }

    /// <summary>
    /// Number of GC calls skipped after each call that does work.
    /// </summary>
    private const int DefaultGCInterval = 300;
    private static int _gcInternal = 0;

    /// <summary>
    /// Keyed by the GameObject itself.
    /// </summary>
    private static Common.Collections.Generic.Dictionary<object, ComponentCache> _componentsCache = new Common.Collections.Generic.Dictionary<object, ComponentCache>();

    /// <summary>
    /// Scratch stack shared by both child walks, so one walk must finish before the next begins.
    /// </summary>
    private static List<Transform> _transformStack = new List<Transform>();
    /// <summary>
    /// Collects keys during a GC pass so that the dictionary is not changed while it is being
    /// walked.
    /// </summary>
    private static List<object> _removeList = new List<object>();

    /// <summary>
    /// Selects which of the four pools GC measures on the current call.
    /// </summary>
    private static int _poolCheckSpinIndex = 0;
    private static int _poolTotalSize = 0;
    private static bool _poolCheckCompleted = false;

    /// <summary>
    /// The hooks clear each list both on allocation and when it is freed, so a lent list starts
    /// empty and a returned one holds no references. Size is estimated as capacity times pointer
    /// size, e.g. a capacity of 16 on a 64-bit runtime counts as 128.
    /// </summary>
    static NGUIMonoBehaviour()
    {
        SimplePool<List<UIWidget>>.CtorFunc = (m) => { m.Clear(); };
        SimplePool<List<UIWidget>>.DtorFunc = (m) => { m.Clear(); };
        SimplePool<List<UIWidget>>.CreateInstance = () => new List<UIWidget>();
        SimplePool<List<UIWidget>>.ElementSizeFunc = (m) => (m.Capacity * System.IntPtr.Size);

        SimplePool<List<UIPanel>>.CtorFunc = (m) => { m.Clear(); };
        SimplePool<List<UIPanel>>.DtorFunc = (m) => { m.Clear(); };
        SimplePool<List<UIPanel>>.CreateInstance = () => new List<UIPanel>();
        SimplePool<List<UIPanel>>.ElementSizeFunc = (m) => (m.Capacity * System.IntPtr.Size);

        SimplePool<List<UIRect>>.CtorFunc = (m) => { m.Clear(); };
        SimplePool<List<UIRect>>.DtorFunc = (m) => { m.Clear(); };
        SimplePool<List<UIRect>>.CreateInstance = () => new List<UIRect>();
        SimplePool<List<UIRect>>.ElementSizeFunc = (m) => (m.Capacity * System.IntPtr.Size);

        SimplePool<List<Transform>>.CtorFunc = (m) => { m.Clear(); };
        SimplePool<List<Transform>>.DtorFunc = (m) => { m.Clear(); };
        SimplePool<List<Transform>>.CreateInstance = () => new List<Transform>();
        SimplePool<List<Transform>>.ElementSizeFunc = (m) => (m.Capacity * System.IntPtr.Size);
    }

    /// <summary>
    /// Registers this component in its GameObject's entry, creating the entry if needed, then runs
    /// OnAwake with awakingRef raised, so that lookups made inside OnAwake use Unity's GetComponent
    /// and fill the cache.
    /// </summary>
    public void Awake()
    {
        ComponentCache cache = null;

        try
        {
            var go = this.gameObject;
            if (!_componentsCache.TryGetValue(go, out cache))
            {
                cache = new ComponentCache();
                _componentsCache.Add(go, cache);
            }

            cache.Add(this);
            
            cache.awakingFrame = Time.frameCount;
            cache.awakingRef++;
        }
        finally
        {
            OnAwake();
            if (null != cache)
            {
                cache.awakingRef--;
            }
        }
    }

    /// <summary>
    /// Runs OnFinish first, then removes this component from the cache. The GameObject's entry
    /// stays until GC finds it empty and untouched.
    /// </summary>
    public void OnDestroy()
    {
        try
        {
            OnFinish();
        }
        finally
        {
            ComponentCache cache = null;
            var go = this.gameObject;

            if (_componentsCache.TryGetValue(go, out cache) &&
                null != cache.components)
            {
                cache.components.Remove(this);
            }
        }
    }

    /// <summary>
    /// Hook for subclasses in place of Awake, which this class uses for registration.
    /// </summary>
    protected virtual void OnAwake()
    {
    }

    /// <summary>
    /// Hook for subclasses in place of OnDestroy.
    /// </summary>
    protected virtual void OnFinish()
    {
    }

    /// <summary>
    /// Decides whether a type goes through the cache: the listed NGUI types do, the listed Unity
    /// types do not, and any other type does only if it derives from NGUIMonoBehaviour.
    /// </summary>
    private static bool IsSubclassOfNGUI(System.Type type)
    {
        if (type == typeof(UIWidget) ||
            type == typeof(UIPanel) ||
            type == typeof(UIButton) ||
            type == typeof(UICamera) ||
            type == typeof(UILabel) ||
            type == typeof(UIRect) ||
            false)
        {
            return true;
        }

        if (type == typeof(Transform) ||
            type == typeof(Collider2D) ||
            type == typeof(BoxCollider) ||
            type == typeof(BoxCollider2D) ||
            false)
        {
            return false;
        }
        return type.IsSubclassOf(typeof(NGUIMonoBehaviour));
    }

    /// <summary>
    /// A cache hit is swapped to index 0, so that repeated lookups of the same type find it first.
    /// Unity's GetComponent is used only when there is no entry, during the awake frame, while an
    /// Awake is in progress, or when the object is inactive in the hierarchy. In any other case a
    /// miss returns null without asking Unity.
    /// </summary>
    private static T _GetComponent<T>(GameObject gameObject, bool isCacheType)
        where T : Component
    {
        var type = typeof(T);
        if (isCacheType)
        {
            var go = gameObject;

            ComponentCache cache = null;
            T result = null;
            if (_componentsCache.TryGetValue(go, out cache))
            {
                cache.Touch();
                var components = cache.components;
                if (null != components)
                {
                    for (int i = 0; i < components.Count; ++i)
                    {
                        var comp = components[i];
                        // IsInstanceOfType also matches subclasses, so asking for UIRect can
                        // return a UIWidget that is stored in the list.
                        if (!comp.Equals(null) &&
                            type.IsInstanceOfType(comp))
                        {
                            result = components[i] as T;

                            var tmp = components[0];
                            components[0] = result;
                            components[i] = tmp;
                            break;
                        }
                    }
                }
            }

            if (null == cache ||
                Time.frameCount == cache.awakingFrame ||
                0 != cache.awakingRef ||
                false == gameObject.activeInHierarchy)
            {
                if (null == cache)
                {
                    cache = new ComponentCache();
                    _componentsCache.Add(go, cache);
                }

                if (result == null)
                {
                    // The component found here is added to the entry so that later lookups hit the
                    // cache.
                    result = gameObject.GetComponent<T>();
                    if (result != null)
                    {
                        cache.Add(result);
                        cache.Touch();
                    }
                }
            }

            return result;
        }
        // Types that are not cached always go straight to Unity.
        return gameObject.GetComponent<T>();
    }

    /// <summary>
    /// Searches this object first, then each ancestor upward, returning the nearest match; objects
    /// that are inactive in the hierarchy are skipped rather than ending the search.
    /// </summary>
    private static T _GetComponentInParent<T>(GameObject gameObject, bool isCacheType)
        where T : Component
    {
        T result = null;
        if (gameObject.activeInHierarchy)
        {
            result = _GetComponent<T>(gameObject, isCacheType);
        }

        if (result == null)
        {
            for (var p = gameObject.transform.parent; p != null; p = p.parent)
            {
                var parent = p.gameObject;
                if (parent.activeInHierarchy)
                {
                    result = _GetComponent<T>(parent, isCacheType);
                    if (result != null)
                    {
                        break;
                    }
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Because these use new, they replace Unity's methods only when called through a reference
    /// typed as NGUIMonoBehaviour or a subclass of it.
    /// </summary>
    public new T GetComponent<T>()
        where T : Component
    {
        return _GetComponent<T>(this.gameObject, IsSubclassOfNGUI(typeof(T)));
    }

    public new T GetComponentInParent<T>()
        where T : Component
    {
        return _GetComponentInParent<T>(this.gameObject, IsSubclassOfNGUI(typeof(T)));
    }

    public new T GetComponentInChildren<T>()
        where T : Component
    {
        return GetComponentInChildren<T>(this.gameObject);
    }


    public static T GetComponent<T>(GameObject gameObject)
        where T : Component
    {
        return _GetComponent<T>(gameObject, IsSubclassOfNGUI(typeof(T)));
    }

    public static T GetComponent<T>(Component component)
        where T : Component
    {
        return _GetComponent<T>(component.gameObject, IsSubclassOfNGUI(typeof(T)));
    }

    public static T GetComponentInParent<T>(GameObject gameObject)
        where T : Component
    {
        return _GetComponentInParent<T>(gameObject, IsSubclassOfNGUI(typeof(T)));
    }

    public static T GetComponentInParent<T>(Component component)
        where T : Component
    {
        return _GetComponentInParent<T>(component.gameObject, IsSubclassOfNGUI(typeof(T)));
    }

    /// <summary>
    /// Depth-first walk that adds one component per object, the first match from _GetComponent,
    /// into result. Children are pushed in order, so the last child is visited first. If the root
    /// is inactive in the hierarchy, nothing is added, even when includeInactive is true.
    /// </summary>
    private static void GetComponentsInChildren<T>(ref List<T> result, GameObject gameObject, bool includeInactive = false) 
        where T : Component
    {
        if (gameObject.activeInHierarchy)
        {
            _transformStack.Clear();
            _transformStack.Add(gameObject.transform);

            bool isCacheType = IsSubclassOfNGUI(typeof(T));
            while (_transformStack.Count > 0)
            {
                int index = _transformStack.Count - 1;
                var last = _transformStack[index];
                _transformStack.RemoveAt(index);

                var go = last.gameObject;
                if (go.activeInHierarchy || includeInactive)
                {
                    var comp = _GetComponent<T>(go, isCacheType);
                    if (comp != null)
                    {
                        result.Add(comp);
                    }

                    for (int i = 0; i < last.childCount; ++i)
                    {
                        _transformStack.Add(last.GetChild(i));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Depth-first preorder search that includes the root. Children are pushed in reverse so that
    /// the first child is popped first, and the first match found is returned. Inactive objects and
    /// their subtrees are skipped, and the method returns null if nothing matches.
    /// </summary>
    public static T GetComponentInChildren<T>(GameObject gameObject) 
        where T : Component
    {
        if (gameObject.activeInHierarchy)
        {
            _transformStack.Clear();
            _transformStack.Add(gameObject.transform);

            bool isCacheType = IsSubclassOfNGUI(typeof(T));
            while (_transformStack.Count > 0)
            {
                int index = _transformStack.Count - 1;
                var last = _transformStack[index];
                _transformStack.RemoveAt(index);

                var go = last.gameObject;
                if (go.activeInHierarchy)
                {
                    var comp = _GetComponent<T>(go, isCacheType);
                    if (comp != null)
                    {
                        return comp;
                    }

                    for (int i = last.childCount - 1; i >= 0; --i)
                    {
                        _transformStack.Add(last.GetChild(i));
                    }
                }
            }
        }
        return null;
    }

    public static T GetComponentInChildren<T>(Component component)
        where T : Component
    {
        return GetComponentInChildren<T>(component.gameObject);
    }    

    /// <summary>
    /// The returned list comes from the shared pool, and the caller hands it back through
    /// FreeUIWidgetsList.
    /// </summary>
    public static List<UIWidget> GetUIWidgetsInChildren(GameObject gameObject, bool includeInactive = false)
    {
        var result = SimplePool<List<UIWidget>>.sharedInstance.Allocate();
        GetComponentsInChildren<UIWidget>(ref result, gameObject, includeInactive);
        return result;
    }

    public static void FreeUIWidgetsList(ref List<UIWidget> list)
    {
        SimplePool<List<UIWidget>>.sharedInstance.Free(ref list);
    }

    public static List<UIPanel> GetUIPanelsInChildren(GameObject gameObject, bool includeInactive = false)
    {
        var result = SimplePool<List<UIPanel>>.sharedInstance.Allocate();
        GetComponentsInChildren<UIPanel>(ref result, gameObject, includeInactive);
        return result;
    }

    public static void FreeUIPanelsList(ref List<UIPanel> list)
    {
        SimplePool<List<UIPanel>>.sharedInstance.Free(ref list);
    }

    public static List<UIRect> GetUIRectsInChildren(GameObject gameObject, bool includeInactive = false)
    {
        var result = SimplePool<List<UIRect>>.sharedInstance.Allocate();
        GetComponentsInChildren<UIRect>(ref result, gameObject, includeInactive);
        return result;
    }

    public static void FreeUIRectsList(ref List<UIRect> list)
    {
        SimplePool<List<UIRect>>.sharedInstance.Free(ref list);
    }

    public static List<Transform> GetTransformsInChildren(GameObject gameObject, bool includeInactive = false)
    {
        var result = SimplePool<List<Transform>>.sharedInstance.Allocate();
        GetComponentsInChildren<Transform>(ref result, gameObject, includeInactive);
        return result;
    }

    public static void FreeTransformsList(ref List<Transform> list)
    {
        SimplePool<List<Transform>>.sharedInstance.Free(ref list);
    }

    /// <summary>
    /// Forgets every cached entry and sweeps all four list pools; live components are added again
    /// lazily by later lookups.
    /// </summary>
    public static void ClearCache()
    {
        _componentsCache.Clear();
        _ClearPools();
    }

    private static void _ClearPools()
    {
        SimplePool<List<Transform>>.sharedInstance.Sweep();
        SimplePool<List<UIRect>>.sharedInstance.Sweep();
        SimplePool<List<UIWidget>>.sharedInstance.Sweep();
        SimplePool<List<UIPanel>>.sharedInstance.Sweep();
    }

    /// <summary>
    /// Does work only on the first call and then on every 301st call: _gcInternal is reset to 300
    /// and counted down once per skipped call.
    /// </summary>
    public static void GC()
    {
        if (_gcInternal <= 0)
        {
            _gcInternal = DefaultGCInterval;

            int removeCount = 0;
            int removeIndex = 0;
            int nowTime = Utils.GetSystemTicksMS();

            int beginLoop = 0;
            try
            {
                int cacheCount = _componentsCache.Count;
                // Entries before a random start index are skipped, so each pass checks only a
                // random tail of the dictionary; for example, with 10 entries and beginLoop 4,
                // only the last 6 are examined.
                beginLoop = UnityEngine.Random.Range(0, cacheCount);
                var iterator = _componentsCache.Begin();
                while (iterator)
                {
                    if (removeIndex >= beginLoop)
                    {
                        var go = iterator.Key;
                        var cache = iterator.Value;
                        // The GameObject is dropped once it is destroyed, or once its entry is
                        // empty and stale.
                        if (go.Equals(null) || cache.Sweepable(nowTime))
                        {
                            _removeList.Add(go);
                        }
                        else
                        {
                            var components = cache.components;
                            var c = null == components ? 0 : components.Count;
                            if (c > 0)
                            {
                                // Only one random slot per entry is checked on each pass. A dead
                                // component is removed by moving the last item into its slot, so
                                // the list order is not kept.
                                int randomIndex = UnityEngine.Random.Range(0, c);
                                if (components[randomIndex].Equals(null))
                                {
                                    ++removeCount;
                                    int t = c - 1;
                                    components[randomIndex] = components[t];
                                    components.RemoveAt(t);
                                }
                            }
                        }
                    }
                    else
                    {
                        ++removeIndex;
                    }

                    iterator.Next();
                }

                if (_removeList.Count > 0)
                {
                    for (int i = 0; i < _removeList.Count; ++i)
                    {
                        _componentsCache.Remove(_removeList[i]);
                    }
                    _removeList.Clear();
                }
            }
            catch (System.Exception)
            {
            }

            // check pools size
            switch (_poolCheckSpinIndex % 4)
            {
                // The total pool size is gathered over four calls, one pool each; it is reset at
                // step 0 and complete after step 3.
                case 0:
                    _poolCheckCompleted = false;
                    _poolTotalSize = 0;
                    _poolTotalSize += SimplePool<List<UIWidget>>.sharedInstance.GetTotalSize();
                    break;
                case 1:
                    _poolTotalSize += SimplePool<List<UIPanel>>.sharedInstance.GetTotalSize();
                    break;
                case 2:
                    _poolTotalSize += SimplePool<List<UIRect>>.sharedInstance.GetTotalSize();
                    break;
                case 3:
                    _poolTotalSize += SimplePool<List<Transform>>.sharedInstance.GetTotalSize();
                    _poolCheckCompleted = true;
                    break;
            }
            
            ++_poolCheckSpinIndex;
            _poolCheckSpinIndex %= 10;

            int used = Utils.GetSystemTicksMS() - nowTime;
            if (_poolCheckCompleted)
            {
                _poolCheckCompleted = false;

                // Once the summed estimate exceeds 102400, all four pools are swept.
                if (_poolTotalSize > 1024 * 100)
                {
                    _ClearPools();
                }
            }
        }
        else
        {
            --_gcInternal;
        }
    }
}

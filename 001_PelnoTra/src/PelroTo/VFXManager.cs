/*
 * Keeps track of visual effects spawned from one shared SpawnPool, ticks them each frame and
 * returns finished ones to the pool. Effects come in through the load and play methods: LoadPrefab
 * fetches an instance from the pool, or a placeholder if that fails; Require attaches the effect
 * component; EnCache registers it by id. While Update ticks effects, m_locked is set, so effects
 * registered from inside a tick go to a deferred list that is merged at the start of the next
 * Update. The pool is fetched only in Initialize and stays null before that. Update also raises or
 * lowers the active-effect limit from the measured frame rate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace PelroTo
{
    public class VFXManager : Singleton<VFXManager>
    {
        /// <summary>
        /// Prefix that FixPath puts in front of a prefab path when withPathRoot is true.
        /// </summary>
        public const string Root = "VFX";
        public const string SecondaryRoot = "Prefab";

        public static class Asset
        {
            // Folder under Root of the skill effects the skill table names.
            public const string VFXResourcesPath = "skill/";
        }
        /// <summary>
        /// Fallback prefabs that LoadPrefab loads when the requested prefab yields nothing, picked
        /// by the requested component type; these paths are used as they are, without Root.
        /// </summary>
        public const string Empty_VFXEffectTraction = "Default/PlaceHolder/PlaceHolder_VFXEffectTraction";
        public const string Empty_VFXffect = "Default/PlaceHolder/PlaceHolder_VFXffect";
        public const string Empty_VFXMissile = "Default/PlaceHolder/PlaceHolder_VFXMissile";
        /// <summary>
        /// Bounds of the adaptive effect limit; DefaultMaxVFXNum_Min is also the number of id
        /// attempts EnCache makes.
        /// </summary>
        public const int   DefaultMaxVFXNum_Min = 10;
        public const int   DefaultMaxVFXNum_Max = 16;
        /// <summary>
        /// Length in seconds of each frame-rate sample taken by LODUpdate.
        /// </summary>
        public const float DefaultFPSInterval = 1f;
        /// <summary>
        /// Only read back through curPoolCullAbove; nothing in this class changes it.
        /// </summary>
        public const int   DefaultVFXPoolCullAbove = 4;

        /// <summary>
        /// Id index over the same effects as m_vfxList; the list gives Update an indexed order it
        /// can compact by swapping with the last entry.
        /// </summary>
        private Dictionary<uint, VFXBase> m_vfxContainer = new Dictionary<uint, VFXBase>();
        private List<VFXBase> m_vfxList   = new List<VFXBase>();
        /// <summary>
        /// Effects registered while m_locked is true; Update merges them on its next call, and Get
        /// and Contains search here as well.
        /// </summary>
        private List<VFXBase> m_defferCache = new List<VFXBase>();
        /// <summary>
        /// Set while Update walks m_vfxList and while Find or FindAll run; while set, EnCache
        /// defers and Uninitialize does nothing.
        /// </summary>
        private bool m_locked = false;
        private int m_frameCount = 0;
        private SpawnPool m_pool = null;

        // LOD controls
        private int m_countLimitMin = DefaultMaxVFXNum_Min;
        private int m_countLimitMax = DefaultMaxVFXNum_Max;
        /// <summary>
        /// Starts at the midpoint of the bounds: (16 - 10) / 2 + 10 = 13.
        /// </summary>
        private int m_countLimit    = (DefaultMaxVFXNum_Max - DefaultMaxVFXNum_Min) / 2 + DefaultMaxVFXNum_Min;
        private int m_curPoolCullAbove = DefaultVFXPoolCullAbove;
        private float m_fpsCheckInterval = DefaultFPSInterval;
        /// <summary>
        /// Last measured frame rate; reads 30 until the first sample completes.
        /// </summary>
        private float m_fps = 30;

        /*-------------------------------------------------------------------------
         *
         *
         * public methods
         *
         *
         ------------------------------------------------------------------------*/
        public VFXManager()
        {
        }

        /// <summary>
        /// Null until Initialize has run.
        /// </summary>
        public SpawnPool pool
        { get { return m_pool; } }

        public override void Initialize()
        {
            m_pool = GameObjectPool.Instance.GetPool(PoolName.VFX);
        }

        /// <summary>
        /// Deferred effects count too, so an effect queued during a tick counts toward the limit at
        /// once.
        /// </summary>
        public int activeCount
        {
            get
            {
                return m_defferCache.Count + m_vfxList.Count;
            }
        }

        public bool limitReached
        {
            get
            {
                // Only reports the state; no load or play method in this class refuses to run when
                // it is true.
                return (activeCount >= m_countLimit);
            }
        }

        public int curPoolCullAbove
        {
            get
            {
                return m_curPoolCullAbove;
            }
        }

        public int countLimitMin
        {
            get
            {
                return m_countLimitMin;
            }
            set
            {
                // A negative value falls back to the default, then the pair is swapped if needed.
                // With max at 16, setting min to 20 leaves min 16 and max 20. m_countLimit is
                // brought back into range only at the next frame-rate sample.
                m_countLimitMin = value < 0? DefaultMaxVFXNum_Min:value;
                int min = Math.Min(m_countLimitMin, m_countLimitMax);
                int max = Math.Max(m_countLimitMin, m_countLimitMax);
                m_countLimitMin = min;
                m_countLimitMax = max;
            }
        }

        public int countLimitMax
        {
            get
            {
                return m_countLimitMax;
            }
            set
            {
                // Same normalisation as countLimitMin: setting max to 5 while min is 10 gives min
                // 5 and max 10.
                m_countLimitMax = value < 0? DefaultMaxVFXNum_Max:value;
                int min = Math.Min(m_countLimitMin, m_countLimitMax);
                int max = Math.Max(m_countLimitMin, m_countLimitMax);
                m_countLimitMin = min;
                m_countLimitMax = max;
            }
        }

        public float fps
        {
            get
            {
                return m_fps;
            }
        }

        public void TrimUnusedPrefabPools()
        {
            int n = m_pool.TrimUnusedPools(null);
        }

        public bool IsTrimingPrefabPools()
        {
            return m_pool.IsTrimingUnusedPools();
        }

        public void Sweep(bool all = false)
        {
            AssetsLoader.Sweep(m_pool, all);
        }

        /// <summary>
        /// Ignored while locked, so calling it from inside an effect's Tick has no effect. Every
        /// tracked effect, deferred ones first, is deactivated, moved under the pool group and
        /// despawned; if the pool is null, the collections are only cleared.
        /// </summary>
        public override void Uninitialize()
        {
            if (!m_locked)
            {
                if (m_pool != null)
                {
                    for (int i = 0; i < m_defferCache.Count; ++i)
                    {
                        Transform obj = m_defferCache[i].transform;
                        if (obj != null)
                        {
                            obj.gameObject.SetActive(false);
                            if (obj.parent != m_pool.group)
                            {
                                obj.parent = m_pool.group;
                            }
                            m_pool.Despawn(obj);
                        }
                    }
                    for (int i = 0; i < m_vfxList.Count; ++i)
                    {
                        Transform obj = m_vfxList[i].transform;
                        if (obj != null)
                        {
                            obj.gameObject.SetActive(false);
                            if (obj.parent != m_pool.group)
                            {
                                obj.parent = m_pool.group;
                            }
                            m_pool.Despawn(obj);
                        }
                    }
                }
                m_vfxContainer.Clear();
                m_vfxList.Clear();
                m_defferCache.Clear();
            }
        }

        /// <summary>
        /// Counts frames and counts the interval down. When the interval reaches zero or below, it
        /// derives the frame rate and moves the limit one step toward whichever way the frame rate
        /// points.
        /// </summary>
        private void LODUpdate(float deltaTime)
        {
            if (m_fpsCheckInterval > 0)
            {
                ++m_frameCount;
                m_fpsCheckInterval -= deltaTime;
                if (m_fpsCheckInterval <= 0)
                {
                    // The interval starts at 1 s, so elapsed time is 1 minus what is left. For
                    // example, 31 frames with -0.05 left gives t = 1.05 and fps ≈ 29.5, so the
                    // limit drops by one; a rate of exactly 30 also lowers it.
                    float t = 1 - m_fpsCheckInterval;
                    m_fps = m_frameCount / t;
                    m_fpsCheckInterval = DefaultFPSInterval;
                    m_frameCount = 0;
                    if (m_fps > 30)
                        ++m_countLimit;
                    else
                        --m_countLimit;
                    m_countLimit = Mathf.Clamp(m_countLimit, m_countLimitMin, m_countLimitMax);
                }
            }
        }

        public void Update(float deltaTime)
        {
            // The frame-rate sample and limit update run even before Initialize.
            LODUpdate(deltaTime);

            if (m_pool != null)
            {
                // Effects queued while locked join the main collections before the tick pass, so
                // they are first ticked this frame.
                if (m_defferCache.Count > 0)
                {
                    for (int i = 0; i < m_defferCache.Count; ++i)
                    {
                        VFXBase vfx = m_defferCache[i];
                        if (vfx != null)
                        {
                            try
                            {
                                // Dictionary.Add throws on a duplicate id; the list Add is then
                                // skipped.
                                m_vfxContainer.Add(vfx.id, vfx);
                                m_vfxList.Add(vfx);
                            }
                            catch (Exception)
                            {
                                // Despawned only if a different effect already holds the id; if
                                // the same object is already registered, it is left alone.
                                VFXBase o = null;
                                if (m_vfxContainer.TryGetValue(vfx.id, out o))
                                {
                                    if (o != vfx)
                                    {
                                        Transform obj = vfx.transform;
                                        vfx.gameObject.SetActive(false);
                                        if (obj.parent != pool.group)
                                        {
                                            obj.parent = pool.group;
                                        }
                                        m_pool.Despawn(obj);
                                    }
                                }
                            }
                        }
                    }

                    m_defferCache.Clear();
                }

                try
                {
                    // lastIdx is taken before any Tick. While locked, effects registered during
                    // ticks go to the deferred list, so m_vfxList cannot grow under this loop.
                    int lastIdx = m_vfxList.Count - 1;
                    int toRemove = 0;
                    m_locked = true;
                    for(int i = 0; i <= lastIdx;)
                    {
                        VFXBase vfx = m_vfxList[i];
                        if (vfx != null)
                        {
                            // Each live entry is ticked once; i advances only past entries that
                            // are not Finished.
                            vfx.Tick(deltaTime);
                            if (vfx.state != VFXState.Finished)
                            {
                                ++i;
                                continue;
                            }
                        }
                        // A null list entry reaches this point too and is only dropped from the list.
                        if (vfx != null)
                            m_vfxContainer.Remove(vfx.id);
                        // The removed slot takes the last unvisited entry and i stays put, so that
                        // entry is ticked in this same pass. For example, with [A,B,C] where B
                        // finishes: B's slot gets C, giving [A,C,C] with lastIdx 1; C is ticked at
                        // i = 1, then RemoveRange drops the stale tail, leaving [A,C]. List order
                        // is not kept.
                        if (lastIdx != i)
                            m_vfxList[i] = m_vfxList[lastIdx];
                        Transform obj = vfx != null ? vfx.transform : null;
                        if (obj != null)
                        {
                            // Finished effects are deactivated and moved back under the pool group
                            // before Despawn.
                            obj.gameObject.SetActive(false);
                            if (obj.parent != m_pool.group)
                            {
                                obj.parent = m_pool.group;
                            }

                            m_pool.Despawn(obj);
                        }
                        --lastIdx;
                        ++toRemove;
                    }
                    // Every removed entry was replaced from the back, so all of them sit in the
                    // last toRemove slots.
                    if (toRemove > 0)
                        m_vfxList.RemoveRange(m_vfxList.Count - toRemove, toRemove);
                }
                finally
                {
                    // The lock is cleared even if a Tick throws.
                    m_locked = false;
                }
            }
        }
        public void Dump()
        {
            if (m_vfxList.Count > 0)
            {
                for (int i = 0; i < m_vfxList.Count; ++i)
                {
                    VFXBase vfx = m_vfxList[i];
                    if (vfx.state != VFXState.Finished)
                    {
                        
                    }
                }
            }
        }

        /// <summary>
        /// Get also finds deferred effects. After Finish(true) the effect is detached from its
        /// parent; leaving the list is done by Update once the effect's state reads Finished.
        /// Returns false for an unknown id.
        /// </summary>
        public bool Remove(uint id)
        {
            VFXBase vfx = Get(id);
            if(vfx != null)
            {
                vfx.Finish(true);
                if(vfx.transform != null)
                    vfx.transform.parent = null;
                return true;
            }
            return false;
        }

        public VFXBase Find(Func<VFXBase, bool> func)
        {
            // The previous lock state is restored rather than cleared, so a call made from inside
            // Update's tick pass keeps the manager locked.
            bool wasLocked = m_locked;
            try
            {
                m_locked = true;
                for (int i = 0; i < m_vfxList.Count; ++i)
                {
                    VFXBase vfx = m_vfxList[i];
                    // Returns the first match in list order; deferred effects are not searched,
                    // and func is never called with null.
                    if (vfx != null && func(vfx))
                    {
                        return vfx;
                    }
                }
            }
            finally
            {
                m_locked = wasLocked;
            }
            return null;
        }

        public List<VFXBase> FindAll(Func<VFXBase, bool> func)
        {
            // A new list is built on each call and is empty when nothing matches; deferred effects
            // are not searched.
            List<VFXBase> result = new List<VFXBase>();
            bool wasLocked = m_locked;
            try
            {
                m_locked = true;
                for (int i = 0; i < m_vfxList.Count; ++i)
                {
                    VFXBase vfx = m_vfxList[i];
                    if (vfx != null && func(vfx))
                    {
                        result.Add(vfx);
                    }
                }
            }
            finally
            {
                m_locked = wasLocked;
            }

            return result;
        }

        public VFXBase Get(uint id)
        {
            VFXBase vfx = null;
            // Looks in the id index first, then scans the deferred list in order; returns null if
            // neither has the id.
            m_vfxContainer.TryGetValue(id, out vfx);
            if (vfx == null && m_defferCache.Count > 0)
            {
                for (int i = 0; i < m_defferCache.Count; ++i)
                {
                    if (m_defferCache[i].id == id)
                    {
                        vfx = m_defferCache[i];
                        break;
                    }
                }
            }
            return vfx;
        }

        public bool Contains(uint id)
        {
            // Same two-step search as Get: the id index, then a scan of the deferred effects.
            bool res = m_vfxContainer.ContainsKey(id);
            if (!res)
            {
                for (int i = 0; i < m_defferCache.Count; ++i)
                {
                    if (m_defferCache[i].id == id)
                    {
                        res = true;
                        break;
                    }
                }
            }
            return res;
        }

        /* @get instance of VFX component from @go
         */
        public static T Require<T>(GameObject go) where T : VFXBase
        {
            // An existing component is returned as it is, without OnSpawned or CacheComponents
            // being called again.
            T vfx = go.GetComponent<T>();
            if (vfx == null)
            {
                // For a subclass T, any other effect components are destroyed first. Unity's
                // Destroy takes effect after the current frame, so they still exist until then.
                if (typeof(T) != typeof(VFXBase))
                {
                    VFXBase[] vfxBases = go.GetComponents<VFXBase>();
                    Array.ForEach(vfxBases, (o) => { UnityEngine.Object.Destroy(o); });
                }
                // A newly added component gets OnSpawned, then CacheComponents, in that order.
                vfx = go.AddComponent<T>();
                vfx.OnSpawned();
                vfx.CacheComponents();
            }
            return vfx;
        }

        public T RequireLoad<T>(string prefabPath, bool withRootPath = true, bool async = false) where T : VFXBase
        {
            // T is passed only to choose the placeholder. The effect is returned even when EnCache
            // could not register it.
            Transform obj = LoadPrefab(prefabPath, withRootPath, async, typeof(T));
            if (obj != null)
            {
                T vfx = VFXManager.Require<T>(obj.gameObject);
                if (vfx != null)
                {
                    EnCache(vfx);
                    return vfx;
                }
            }
            return null;
        }

        public uint AsyncRequireLoad<T>(string prefabPath, Action<T> action, bool withRootPath = true, AssetLoadOption option = AssetLoadOption.InstantiatePrefab) where T : VFXBase
        {
            // On an empty path or a null action, the action runs at once with null and 0 is
            // returned instead of a load id.
            if(string.IsNullOrEmpty(prefabPath) || action == null)
            {
                Common.Root.RunAction<T>(action, null);
                return 0;
            }
            string fullpath = VFXManager.FixPath(prefabPath, withRootPath);
            uint loadId = 0;
            // There is no placeholder fallback on this path: a failed load hands null to the
            // action.
            AssetsLoader.LoadPrefabFromPoolAsync(fullpath, (Transform t) =>
            {
                if (t != null)
                {
                    T vfx = Require<T>(t.gameObject);
                    if (vfx != null)
                    {
                        EnCache(vfx);
                    }
                    Common.Root.RunAction<T>(action, vfx);
                }
                else
                {
                    Common.Root.RunAction<T>(action, null);
                }
            }, m_pool, out loadId, option);
            return loadId;
        }

        public VFXBase Load(string prefabPath, bool withRootPath = true, bool async = false)
        {
            // Same as RequireLoad with VFXffect as the component type.
            Transform obj = LoadPrefab(prefabPath, withRootPath, async, typeof(VFXffect));
            if (obj != null)
            {
                VFXffect vfx = VFXManager.Require<VFXffect>(obj.gameObject);
                if (vfx != null)
                {
                    EnCache(vfx);
                    return vfx;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the new effect's id, or 0 when not even a placeholder could be loaded.
        /// </summary>
        public uint PlayAt(string prefabPath, Vector3 position, int layer = 0, IVFXStateListener listener = null, float speedScale = 1.0f, bool async = false, bool withPathRoot = true)
        {
            uint res = 0;
            Transform obj = LoadPrefab(prefabPath, withPathRoot, async, typeof(VFXffect));
            if(obj != null)
            {
                // Only the root's layer is compared; on a mismatch, the whole hierarchy is set.
                if(obj.gameObject.layer != layer)
                {
                    UnityUtils.SetLayerRecursively(obj.transform, layer);
                }
                VFXffect vfx = VFXManager.Require<VFXffect>(obj.gameObject);
                if (vfx != null)
                {
                    res = vfx.id;
                    vfx.transform.position = position;
                    // Only a cached effect is started; if every id retry collides, the effect is
                    // returned by id but never plays. While locked, it is deferred and still
                    // started here.
                    if (EnCache(vfx) || m_locked)
                    {
                        vfx.listener = listener;
                        vfx.SetSpeedScale(speedScale);
                        vfx.Play(true, true, true);
                    }
                }
            }
            return res;
        }

        public bool ExistsInPool(string prefabPath, bool withRootPath = true)
        {
            // Applies the same FixPath rule as the loaders; ExistsInPoolWithFullPath below takes a
            // path that already includes any prefix.
            return AssetsLoader.IsInPool(FixPath(prefabPath, withRootPath), m_pool);
        }

        public bool ExistsInPoolWithFullPath(string fullPath)
        {
            return AssetsLoader.IsInPool(fullPath, m_pool);
        }

        /// <summary>
        /// Loads one instance and despawns it straight away, so it sits ready in the pool; when the
        /// load fails, the returned placeholder is despawned instead.
        /// </summary>
        public void PreloadPrefab(string prefabPath, bool withPathRoot = true, bool async = false, Action<SpawnPool, string, bool> poolSetting = null, bool cullDespawned = true)
        {
            if(!string.IsNullOrEmpty(prefabPath))
            {
                Transform t = LoadPrefab(prefabPath, withPathRoot, async, null, poolSetting, cullDespawned);
                if(t != null)
                    m_pool.Despawn(t);
            }
        }

        /// <summary>
        /// Deactivates the instance, moves it under the pool group and despawns it; the caller's
        /// reference is not set to null.
        /// </summary>
        public void UnloadPrefab(ref Transform t)
        {
            if(t != null && m_pool != null)
            {
                t.gameObject.SetActive(false);
                if(t.parent != m_pool.group)
                {
                    t.parent = m_pool.group;
                }
                m_pool.Despawn(t);
            }
        }

        public Transform LoadPrefab(string prefabPath, bool withPathRoot = true, bool async = false, Type type = null, Action<SpawnPool, string, bool> poolSetting = null, bool cullDespawned = true)
        {
            Transform ret = null;
            string path = VFXManager.FixPath(prefabPath, withPathRoot);
            bool useSyncLoad = !async;
            if (useSyncLoad)
            {
                ret = AssetsLoader.LoadPrefabFromPool(path, m_pool);
            }
            else
            {
                // From here on, async is a flag shared with the callback: false means LoadPrefab
                // is still running and the instance is kept as its result.
                async = false;
                try
                {
                    // simple async api
                    uint id;
                    // A callback that runs during this call only stores the instance in ret.
                    useSyncLoad = AssetsLoader.LoadPrefabFromPoolAsync(path, (Transform o) => 
                    {
                        ret = o;
                        if (async)
                        {
                            Common.Root.RunAction(poolSetting, m_pool, path, cullDespawned);
                            m_pool.Despawn(ret);
                            ret = null;
                        }
                    }, m_pool, out id);
                }
                finally
                {
                    // If the async call returned true and nothing arrived yet, the flag is set. A
                    // later callback then applies poolSetting and despawns its instance back into
                    // the pool, while this call returns a placeholder.
                    if (useSyncLoad && ret == null)
                    {
                        async = true;
                    }
                }
            }
            // The placeholder follows the requested type: VFXMissile and VFXEffectTraction get
            // their own, and any other type, including null, gets the VFXffect one. poolSetting is
            // not run for a placeholder.
            if (ret == null)
            {
                string e = Empty_VFXffect;
                if (type == typeof(VFXMissile))
                {
                    e = Empty_VFXMissile;
                }
                else if (type == typeof(VFXEffectTraction))
                {
                    e = Empty_VFXEffectTraction;
                }
                return AssetsLoader.LoadPrefabFromPool(e, m_pool);
            }
            
            // poolSetting runs only after a real instance has been obtained.
            Common.Root.RunAction(poolSetting, m_pool, path, cullDespawned);
            return ret;
        }

        public static string FixPath(string prefabPath, bool withPathRoot)
        {
            // For example, "skill/fire" with withPathRoot true becomes "VFX/skill/fire"; with
            // false, the path is returned unchanged.
            return withPathRoot == false ? prefabPath : string.Format("{0}/{1}", Root, prefabPath);
        }

        /*-------------------------------------------------------------------------
         *
         *
         *  protected
         *
         *
         ------------------------------------------------------------------------*/
        private bool EnCache(VFXBase vfx)
        {
            // Returns true only when the effect was added to both collections now; a deferred
            // effect returns false.
            bool res = false;
            if (!m_locked)
            {
                // Up to 10 attempts. Each failed Add decrements i and regenerates the id while i
                // stays above 0. Ten failures in a row give nine regenerations, after which the
                // effect is left unregistered and false is returned.
                for (int i = VFXManager.DefaultMaxVFXNum_Min; i > 0; )
                {
                    try
                    {
                        m_vfxContainer.Add(vfx.id, vfx);
                        m_vfxList.Add(vfx);
                        i = 0;
                        res = true;
                    }
                    catch (Exception)
                    {
                        --i;
                        if (i > 0)
                        {
                            vfx.ReGenInstId();
                            continue;
                        }
                    }
                    break;
                }
            }
            else
            {
                // The effect is queued and merged by the next Update.
                m_defferCache.Add(vfx);
            }
            return res;
        }
    }
}

/*
 * Keeps an entity's visual model as an array of equip slots indexed by type, with slot 0 being the
 * main body. Setters raise per-slot dirty counters. Update, called repeatedly, queues dirty slots
 * in syncId order and refreshes them; for the main body that starts an asynchronous model load
 * through the static loader delegate. When a load completes, DoModelSwitch puts the new transform
 * in the old one's place and rebuilds components from a mask recorded at setup. When loading
 * settles, a one-shot finish callback and the plugin are notified and the loading event id
 * advances. Initialize must come first; Destroy cancels loads and unloads the owner.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace PelroTo
{
    public class EntitySkin
    {
        /// <summary>
        /// Returns a holder right away and invokes asyncCallback once the model is ready;
        /// GenericLoadMainBody keeps the holder's asyncGUID for cancelling.
        /// </summary>
        public delegate ResHolder ModelLoader(string path, bool enablePlacehoder, ModelLODLevel userLod, Action<ResHolder> asyncCallback);
        /// <summary>
        /// The resolved path is compared with the slot's loaded res, so an unchanged model is not
        /// loaded again.
        /// </summary>
        public delegate string GetLoadModelRealPath(string path, bool enablePlacehoder, ModelLODLevel userLod);

        /// <summary>
        /// Static and shared by every skin; while it is null, GenericLoadMainBody never loads.
        /// </summary>
        public static ModelLoader LoadModeCallback;
        public static GetLoadModelRealPath GetLoadModelRealPathCallback;

        public enum Usage
        {
            Normal = 0,
            Master = 1,
            UI = 2
        }

        /// <summary>
        /// dirty is a counter, not a flag: each change adds one and each GenericLoadMainBody pass
        /// removes one. A nonzero asyncId marks a load in flight, and syncId orders refreshes.
        /// </summary>
        public class EquipInfo
        {
            public int      type = 0;
            public int      id = 0;
            public string   res = string.Empty;
            public int      dirty = 0;
            public uint     asyncId = 0;
            public uint     asyncReqGUID = 0;
            public uint     syncId = 0;
            public ModelLODLevel lod = ModelLODLevel.None;
            public object   extraData = null;
            public object   userData = null;
            public bool     hide = false;
            public bool     unitedModel = false;

            /// <summary>
            /// type, lod, userData, syncId and asyncReqGUID are kept as they are.
            /// </summary>
            public void Reset()
            {
                this.id = 0;
                this.asyncId = 0;
                this.dirty = 0;
                this.res = string.Empty;
                this.extraData = null;
                this.hide = false;
                this.unitedModel = false;
            }
            /// <summary>
            /// Copies the visible fields into a struct snapshot; dirty, asyncId and syncId are not
            /// carried over.
            /// </summary>
            public static implicit operator EquipInfoData(EquipInfo _this) 
            {
                return new EquipInfoData(_this.type,
                    _this.id,
                    _this.res,
                    _this.lod,
                    _this.extraData,
                    _this.userData,
                    _this.hide,
                    _this.unitedModel);
            }
        }

        public struct EquipInfoData
        {
            public EquipInfoData(int type, 
                int id, 
                string res, 
                ModelLODLevel lod, 
                object extraData, 
                object userData,
                bool hide,
                bool unitedModel)
            {
                this.type = type;
                this.id = id;
                this.res = res;
                this.lod = lod;
                this.extraData = extraData;
                this.userData = userData;
                this.hide = hide;
                this.unitedModel = unitedModel;
            }
            public int      type;
            public int      id;
            public string   res;
            public object   extraData;
            public object   userData;
            public ModelLODLevel lod;
            public bool     hide;
            public bool     unitedModel;
        }

        public class SkinInfo
        {
            public Usage     m_usage = Usage.Normal;
            public EquipInfo[] m_equips = null;
            public int       m_dirty = 0;
        };

        public const string Default_OwnerIdle = "idle";
        public const string Default_OwnerMove = "run";
        public const string Default_OwnerMove2 = "move";
        /// <summary>
        /// Get and TryGet accept types 0 to 10 only.
        /// </summary>
        public const int MaxEquipCount = 11;
        public const int MainEquipTypeId = 0;

        public ModelLODLevel lod
        {
            get { return m_userModelLOD; }
            // A real LOD change marks every slot dirty, so the next Update reloads them at the new
            // level; setting the same value does nothing.
            set
            {
                if (m_userModelLOD != value)
                {
                    m_userModelLOD = value;
                    DirtyAll();
                }
            }
        }

        protected bool          m_enablePlaceholder = true;
        protected ModelLODLevel m_userModelLOD      = ModelLODLevel.Normal;

        protected FS_ShadowSimple           m_shadow                = null;
        protected CharacterController       m_collider              = null;
        protected AnimEventDispatcher       m_animEventDispatcher   = null;
        protected VFXPlayer                 m_vfxPlayer             = null;
        protected SFXPlayer                 m_sfxPlayer             = null;
        protected AnimationPlayer           m_ownerAnimPlayer       = null;

        /// <summary>
        /// Bits are set in SetupComponents for each component found on the first model, and
        /// PostResetComponent uses them on every later model. Shown code only ever adds bits.
        /// </summary>
        protected ModelComponent            m_modelComponentMask;

        protected Transform                 m_owner                 = null;
        public Transform                    owner
        {
            get { return m_owner; }
        }

        protected IEntitySkinPlugin         m_plugin                = null;
        protected SkinInfo                  m_skinInfo              = new SkinInfo();

        // Keys of the user data a skin keeps for its entity.
        public enum DataType
        {
            IsSelected = 0,
        }

        protected Common.DataTable          m_userDataDict          = null;
        protected ModelInfoCache            m_ownerModelInfoCache   = null;

        /// <summary>
        /// When false, Update returns true at once and nothing is refreshed.
        /// </summary>
        private bool m_active = true;

        public bool isLoading
        {
            get { return IsLoading(); }
        }

        public uint loadingEventId
        {
            get { return m_loadingEventId; }
        }

        /// <summary>
        /// One-shot: called with m_loadingEventId when loading settles, then cleared.
        /// </summary>
        protected Action<uint>  m_onCurrentLoadingFinish = null;

        public virtual Transform root
        {
            get { return owner; }
        }

        public AnimEventDispatcher animEventDispatcher
        {
            get { return m_animEventDispatcher; }
        }

        public AnimationPlayer animPlayer
        {
            get { return m_ownerAnimPlayer; }
        }

        public CharacterController body
        {
            get { return m_collider; }
        }

        public VFXPlayer vfxPlayer
        {
            get { return m_vfxPlayer; }
        }

        public FS_ShadowSimple shadow
        {
            get { return m_shadow; }
        }

        /// <summary>
        /// Pre-increment makes the first id 1, so 0 can mean no load in flight.
        /// </summary>
        protected uint GenAsyncId() { return ++m_asyncIdGen; }
        private uint m_asyncIdGen = 0;

        /// <summary>
        /// Update resets this counter to 0 once no slot is dirty.
        /// </summary>
        protected uint GenSyncId() { return ++m_syncIdGen; }
        private uint m_syncIdGen = 0;

        private bool m_isLoading = false;

        private uint m_loadingEventId = 0;

        public EntitySkin(IEntitySkinPlugin plugin)
        {
            m_plugin = plugin;
        }

        public Common.DataTable userDataDict
        {
            // The table is created lazily on first access.
            get 
            {
                if (null == m_userDataDict)
                {
                    m_userDataDict = new Common.DataTable();
                }
                return m_userDataDict;
            }
        }

        public bool active
        {
            get { return m_active; }
            set { m_active = value; }
        }

        /// <summary>
        /// Hidden wins over everything. A united model is raised to at least Normal by comparing
        /// enum integer values; otherwise the user's LOD is used.
        /// </summary>
        public ModelLODLevel GetEquipModelLOD(EquipInfo e)
        {
            if (e.hide)
            {
                return ModelLODLevel.Hide;
            }

            if (e.unitedModel)
            {
                return (ModelLODLevel)Mathf.Max((int)m_userModelLOD, (int)ModelLODLevel.Normal);
            }
            return m_userModelLOD;
        }

        /// <summary>
        /// Only the main body is handled here. Other types return false with their dirty count
        /// untouched, so Update queues them again on every pass unless an override handles them.
        /// </summary>
        protected virtual bool Reflush(EquipInfo e)
        {
            if (e.type == MainEquipTypeId)
            {
                if (m_plugin != null)
                {
                    GenericLoadMainBody(e, m_plugin.GetEquipResourcePath(e));
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        protected virtual bool OnInitialize()
        {
            if (null != owner)
            {
                // The owner's transform is reset and its components are recorded before the head
                // position cache is cleared.
                UnityUtils.Reset(owner);
                SetupComponents();
                ResetHeadPos();
            }
            return true;
        }

        protected virtual bool OnDestroy()
        {
            if (null != m_shadow)
            {
                // The shadow is removed immediately here, while RemoveShadow uses deferred
                // Destroy.
                GameObject.DestroyImmediate(m_shadow);
                m_shadow = null;
            }

            if (null != m_vfxPlayer)
            {
                m_vfxPlayer.StopAllBinded();
                m_vfxPlayer = null;
            }

            if (null != m_sfxPlayer)
            {
                m_sfxPlayer.StopAll();
                m_sfxPlayer = null;
            }

            m_plugin = null;

            return true;
        }

        public void PinPlugin(IEntitySkinPlugin plugin)
        {
            m_plugin = plugin;
        }

        public void UnpinPlugin()
        {
            m_plugin = null;
        }

        public void RemoveShadow()
        {
            if (null != m_shadow)
            {
                GameObject.Destroy(m_shadow);
                m_shadow = null;
            }
            return;
        }

        /// <summary>
        /// Does nothing for an out-of-range type or an unchanged id, yet still returns true. A
        /// fresh syncId puts the slot after earlier changes. Zeroing asyncId makes a pending load's
        /// callback mismatch, so that result is unloaded. Id 0 also clears res.
        /// </summary>
        public bool SetEquipData(int type, int id)
        {
            var e = Get(type);
            if (null != e && e.id != id)
            {
                e.id = id;
                e.syncId = this.GenSyncId();
                e.asyncId = 0; e.asyncReqGUID = 0;
                if (id == 0)
                {
                    e.res = string.Empty;
                }
                ++e.dirty;
                if (null != m_plugin)
                {
                    m_plugin.OnEquipChanged(e);
                }
            }
            return true;
        }

        public bool HideEquip(int type, bool hide = true)
        {
            var e = Get(type);
            if (null != e)
            {
                e.hide = hide;
                ++e.dirty;
                return true;
            }
            return false;
        }

        public bool UnitedModel(int type, bool united = true)
        {
            var e = Get(type);
            if (null != e)
            {
                e.unitedModel = united;
                ++e.dirty;
                return true;
            }
            return false;
        }

        /// <summary>
        /// uint.MaxValue sorts this slot after every other queued slot. Clearing res stops the path
        /// comparison in GenericLoadMainBody from skipping the reload.
        /// </summary>
        public bool DirtyLast(int type)
        {
            var e = Get(type);
            if (null != e)
            {
                ++e.dirty;
                e.syncId = uint.MaxValue;
                e.res = string.Empty;
                return true;
            }
            return false;
        }

        /// <summary>
        /// 65535 sorts after slots with smaller generated syncIds but before any slot marked by
        /// DirtyLast.
        /// </summary>
        public bool DirtyPreLast(int type)
        {
            var e = Get(type);
            if (null != e)
            {
                ++e.dirty;
                e.syncId = 65535;
                e.res = string.Empty;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps the slot's syncId, so it refreshes in its existing order position.
        /// </summary>
        public bool Dirty(int type)
        {
            var e = Get(type);
            if (null != e)
            {
                ++e.dirty;
                e.res = string.Empty;
                return true;
            }
            return false;
        }

        public bool SetEquipUserData(int type, object userData)
        {
            var e = Get(type);
            if (null != e)
            {
                e.userData = userData;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the array is non-empty and every entry exists. Example: three
        /// entries with index 1 null dirty two slots, and 2 != 3 gives false. reload clears res so
        /// every slot really reloads.
        /// </summary>
        public bool DirtyAll(bool reload = false)
        {
            int dirtyTimes = 0;
            int totalEquipCount = 0;
            if (m_skinInfo.m_equips != null)
            {
                totalEquipCount = m_skinInfo.m_equips.Length;
                for (int i = 0;
                    i < m_skinInfo.m_equips.Length;
                    ++i)
                {
                    EquipInfo e = m_skinInfo.m_equips[i];
                    if (e != null)
                    {
                        if (reload)
                        {
                            e.res = string.Empty;
                        }
                        ++e.dirty;
                        ++dirtyTimes;
                    }
                }
            }
            return dirtyTimes == totalEquipCount && dirtyTimes > 0;
        }

        public bool IsDirty(int i)
        {
            // Uses TryGet so that a query never grows the array.
            var e = TryGet(i);
            return e != null && e.dirty > 0;
        }

        public bool IsDirty()
        {
            if (m_skinInfo.m_equips != null)
            {
                for (int i = 0;
                    i < m_skinInfo.m_equips.Length;
                    ++i)
                {
                    EquipInfo e = m_skinInfo.m_equips[i];
                    if (e != null)
                    {
                        if (e.dirty > 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// initModel must be non-null and converts to the owner Transform. The main slot is created
        /// on demand. For an asynchronously loaded model, a new asyncId and a dirty mark make
        /// Update run Reflush and count the skin as loading.
        /// </summary>
        public bool Initialize(int mainBodyId, ResHolder initModel)
        {
            m_owner = initModel;
            var e = Get(MainEquipTypeId);
            e.id = mainBodyId;
            e.lod = initModel.lod;
            e.syncId = this.GenSyncId();
            e.res = initModel.prefabPath;
            e.asyncId = initModel.async ? GenAsyncId() : 0;
            e.asyncReqGUID = initModel.asyncGUID;

            if ( e.asyncId != 0)
            {
                this.Dirty(MainEquipTypeId);
            }
            this.ResetHeadPos();
            return OnInitialize();
        }

        /// <summary>
        /// Each slot with both ids set tries to cancel its load, and the ids are zeroed regardless,
        /// so late callbacks mismatch and unload their models. The finally block clears state even
        /// if OnDestroy throws; afterwards m_skinInfo is null, so Get and TryGet return null.
        /// </summary>
        public bool Destroy()
        {
            bool ret = false;
            if (null != m_skinInfo
                && null != m_skinInfo.m_equips)
            {
                for (int i = 0; i < m_skinInfo.m_equips.Length; ++i)
                {
                    EquipInfo e = m_skinInfo.m_equips[i];
                    if (null != e)
                    {
                        try
                        {
                            if (0 != e.asyncReqGUID && 0 != e.asyncId
                                && AssetsLoader.CancelAsyncLoading(ref e.asyncReqGUID))
                            {
                            }
                        }
                        finally
                        {
                            e.asyncId = 0;
                            e.asyncReqGUID = 0;
                        }
                    }
                }
            }

            try
            {
                ret = OnDestroy();
            }
            finally
            {
                m_userDataDict = null;
                m_skinInfo = null;
                m_plugin = null;
                m_onCurrentLoadingFinish = null;
                m_loadingEventId = 0;
                if (null != m_owner)
                {
                    m_owner.parent = null;
                    GameAssetsLoader.Unload(ref m_owner);
                }
            }

            return ret;
        }

        /// <summary>
        /// Unlike Get, it never allocates; missing or out-of-range slots give null.
        /// </summary>
        public EquipInfo TryGet(int type)
        {
            if (type < 0 || type >= MaxEquipCount)
            {
                return null;
            }

            if (null == m_skinInfo)
            {
                return null;
            }

            if (null == m_skinInfo.m_equips || type >= m_skinInfo.m_equips.Length)
            {
                return null;
            }
            return m_skinInfo.m_equips[type];
        }

        public EquipInfo Get(int type)
        {
            if (type < 0 || type >= MaxEquipCount)
            {
                return null;
            }

            if (null == m_skinInfo)
            {
                return null;
            }

            // The array grows to exactly type + 1 with existing entries copied. Example: length 1
            // and Get(3) give length 4 with index 0 kept, index 3 new, and indices 1 and 2 null.
            // This is why loops skip null entries.
            if (null == m_skinInfo.m_equips || type >= m_skinInfo.m_equips.Length)
            {
                EquipInfo[] n = new EquipInfo[type + 1];
                if (null != m_skinInfo.m_equips)
                {
                    System.Array.Copy(m_skinInfo.m_equips, n, m_skinInfo.m_equips.Length);
                }
                m_skinInfo.m_equips = n;
            }
            EquipInfo e = m_skinInfo.m_equips[type];

            if (null == e)
            {
                e = new EquipInfo();
                m_skinInfo.m_equips[type] = e;
                e.type = type;
            }
            return e;
        }

        public virtual bool Play(string anim,
            WrapMode wrapMode = WrapMode.Default,
            bool isCrossFade = true,
            float crossFadeTime = 0.1f,
            float speed = 1f,
            float normalizedTime = 0f)
        {
            // Returns false when the model has no Animation and so no player.
            return null != m_ownerAnimPlayer && m_ownerAnimPlayer.Play(
                anim,
                wrapMode,
                isCrossFade,
                crossFadeTime, speed,
                normalizedTime);
        }

        public virtual void SampleAnimation()
        {
            if (null != m_ownerAnimPlayer)
            {
                m_ownerAnimPlayer.Sample();
            }
        }

        public virtual bool Freeze(bool enable)
        {
            return null != m_ownerAnimPlayer && m_ownerAnimPlayer.Freeze(enable);
        }

        /// <summary>
        /// True while any slot has a load in flight or a pending dirty count.
        /// </summary>
        public bool IsLoading()
        {
            foreach (var e in m_skinInfo.m_equips)
            {
                if (null != e)
                {
                    if (e.asyncId != 0 || e.dirty != 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when a refresh started an async load; the remaining queued slots keep
        /// their dirty counts and wait for later calls.
        /// </summary>
        public bool Update()
        {
            if (!m_active)
            {
                return true;
            }

            List<EntitySkin.EquipInfo> reflushQueue = null;
            bool old_loading = false;

            for (int i = 0; i < m_skinInfo.m_equips.Length; ++i)
            {
                var e = m_skinInfo.m_equips[i];
                if (null != e)
                {
                    if (e.asyncId != 0)
                    {
                        old_loading = true;
                    }
                    if (e.dirty != 0)
                    {
                        if (null == reflushQueue)
                        {
                            reflushQueue = new List<EntitySkin.EquipInfo>();
                        }
                        reflushQueue.Add(e);
                        old_loading = true;
                    }
                }
            }
            // Fires only on the step from loading to settled: last pass m_isLoading was true, now
            // nothing is in flight or dirty, and a plugin is pinned. The callback's exceptions are
            // swallowed and the callback is cleared. The event id still advances if the plugin
            // throws.
            if (old_loading != m_isLoading && null == reflushQueue && !old_loading && null != m_plugin)
            {
                try
                {
                    if (null != this.m_onCurrentLoadingFinish)
                    {
                        try
                        {
                            this.m_onCurrentLoadingFinish(this.m_loadingEventId);
                        }
                        catch (Exception)
                        {

                        }
                        this.m_onCurrentLoadingFinish = null;
                    }
                    m_plugin.OnEquipVisualChangeJustDone();
                }
                catch (Exception)
                {
                }
                finally
                {
                    ++this.m_loadingEventId;
                }
            }

            m_isLoading = old_loading;

            if (null != reflushQueue)
            {
                // Ascending syncId refreshes older changes first; DirtyPreLast and DirtyLast push
                // slots to the end.
                reflushQueue.Sort(delegate (EquipInfo l, EquipInfo r)
                {
                    return l.syncId.CompareTo(r.syncId);
                });
                foreach (var e in reflushQueue)
                {
                    Reflush(e);
                    // Stops at the first slot that began loading, so at most one async load starts
                    // per pass.
                    if (e.asyncId != 0)
                    {
                        m_isLoading = true;
                        return false;
                    }
                }
                reflushQueue = null;
            }
            else
            {
                // With nothing queued, the sync counter restarts so the next change gets 1.
                m_syncIdGen = 0;
            }

            return true;
        }

        /// <summary>
        /// m_owner must be non-null. Detaching before reparenting makes the copied local position,
        /// rotation and scale apply in the old parent's space. Errors from component reset or the
        /// plugin are swallowed; the finally block always installs the new model and unloads the
        /// old one.
        /// </summary>
        protected virtual bool DoModelSwitch(EquipInfoData info, Transform newModel)
        {
            var oldModel = m_owner;
            var oldModelParent = oldModel.parent;
            var oldModelLayer = oldModel.gameObject.layer;
            var oldModelActive = oldModel.gameObject.activeSelf;
            var oldModelPos = oldModel.localPosition;
            var oldModelRotation = oldModel.localRotation;
            var oldModelScale = oldModel.localScale;

            newModel.parent = null;
            UnityUtils.SetLayerRecursively(newModel, oldModelLayer);
            newModel.gameObject.SetActive(oldModelActive);
            newModel.parent = oldModelParent;
            newModel.localScale = oldModelScale;
            newModel.localPosition = oldModelPos;
            newModel.localRotation = oldModelRotation;

            try
            {
                m_owner = newModel;
                this.PreResetComponent(newModel);
                this.PostResetComponent();
                if (null != m_plugin)
                {
                    m_plugin.OnEquipVisualChanged(info);
                }
            }
            catch (System.Exception)
            {

            }
            finally
            {
                m_owner = newModel;
                GameAssetsLoader.Unload(ref oldModel);
            }
            return true;
        }

        /// <summary>
        /// Records into the mask which components the first model carries. It clears the event
        /// dispatcher's target and builds the animation player from a child Animation, even an
        /// inactive one, set to animate always.
        /// </summary>
        protected virtual void SetupComponents()
        {
            var t = owner;
            m_ownerModelInfoCache = t.GetComponent<ModelInfoCache>();
            m_shadow = t.GetComponent<FS_ShadowSimple>();
            if (null != m_shadow)
            {
                m_modelComponentMask |= ModelComponent.Shadow;
            }
            m_collider = t.GetComponent<CharacterController>();
            if (null != m_collider)
            {
                m_collider.enabled = true;
                m_modelComponentMask |= ModelComponent.Collider;
            }
            m_animEventDispatcher = t.GetComponent<AnimEventDispatcher>();
            if (null != m_animEventDispatcher)
            {
                m_animEventDispatcher.target = null;
                m_modelComponentMask |= ModelComponent.AnimEventDispatcher;
            }
            m_vfxPlayer = t.GetComponent<VFXPlayer>();
            if (null != m_vfxPlayer)
            {
                m_modelComponentMask |= ModelComponent.VFXPlayer;
            }
            m_sfxPlayer = t.GetComponent<SFXPlayer>();
            if (null != m_sfxPlayer)
            {
                m_modelComponentMask |= ModelComponent.SFXPlayer;
            }
            Animation anim = UnityUtils.GetComponentInChildren_IgnoreActiveStatus<Animation>(m_owner);
            if (null != anim)
            {
                anim.cullingType = AnimationCullingType.AlwaysAnimate;
                m_ownerAnimPlayer = new AnimationPlayer();
                m_ownerAnimPlayer.Initialize(anim);
            }
        }

        /// <summary>
        /// For each mask bit the component is required on the new model. A shadow not in the mask
        /// is destroyed, the shadow is pointed at the terrain layer mask, and the VFX player is
        /// rebound.
        /// </summary>
        protected virtual void PostResetComponent()
        {
            var t = owner;
            m_shadow = null;
            m_ownerModelInfoCache = t.GetComponent<ModelInfoCache>();
            if ((m_modelComponentMask & ModelComponent.Shadow) != 0)
            {
                m_shadow = UnityUtils.RequireComponent<FS_ShadowSimple>(t.gameObject);
            }
            else
            {
                m_shadow = t.GetComponent<FS_ShadowSimple>();
                if (null != m_shadow)
                {
                    GameObject.Destroy(m_shadow);
                    m_shadow = null;
                }
            }

            if (null != m_shadow)
            {
                m_shadow.layerMask = LayerUtils.TerrainPath_Mask;
            }

            m_collider = null;
            if ((m_modelComponentMask & ModelComponent.Collider) != 0)
            {
                m_collider = UnityUtils.RequireComponent<CharacterController>(t.gameObject);
                m_collider.enabled = true;
            }
            else
            {
                m_collider = null;
            }
            m_animEventDispatcher = null;
            if ((m_modelComponentMask & ModelComponent.AnimEventDispatcher) != 0)
            {
                m_animEventDispatcher = UnityUtils.RequireComponent<AnimEventDispatcher>(m_owner.gameObject);
                m_animEventDispatcher.target = null;
            }

            if (null != m_vfxPlayer)
            {
                m_vfxPlayer.StopAllBinded();
                m_vfxPlayer = null;
            }
            m_vfxPlayer = null;
            if ((m_modelComponentMask & ModelComponent.VFXPlayer) != 0)
            {
                m_vfxPlayer = UnityUtils.RequireComponent<VFXPlayer>(m_owner.gameObject);
                m_vfxPlayer.Rebind();
            }
            return;
        }

        protected static AnimationPlayer CreateAnimPlayer(Transform model)
        {
            AnimationPlayer animPlayer = null;
            Animation anim = UnityUtils.GetComponentInChildren_IgnoreActiveStatus<Animation>(model);
            if (null != anim)
            {
                animPlayer = new AnimationPlayer();
                animPlayer.Initialize(anim);
            }
            return animPlayer;
        }

        /// <summary>
        /// Runs after m_owner points at the new model. A new player continues from the old player's
        /// current state with idle as the name passed along; otherwise it loops idle with a 0.2 s
        /// crossfade. The player is replaced even when the new model has none. Errors are
        /// swallowed.
        /// </summary>
        protected virtual void PreResetComponent(Transform newModel)
        {
            AnimationPlayer animPlayer = CreateAnimPlayer(newModel);

            try
            {
                if (null != animPlayer)
                {
                    if (null != m_ownerAnimPlayer)
                    {
                        AnimationState state = m_ownerAnimPlayer.GetCurrentPlayingAnimationState();
                        animPlayer.PlayFrom(state, Default_OwnerIdle);
                    }
                    else
                    {
                        animPlayer.Play(Default_OwnerIdle, WrapMode.Loop, true, 0.2f, 1f, 0f);
                    }
                }
                m_ownerAnimPlayer = animPlayer;
                if (null != m_vfxPlayer)
                {
                    m_vfxPlayer.StopAllBinded();
                    m_vfxPlayer = null;
                }
            }
            catch (System.Exception)
            {

            }
        }

        /// <summary>
        /// Acts only when dirty &gt; 0, and the finally block removes exactly one count whether the
        /// load started, was skipped or its preconditions failed. Example: with dirty 2, the first
        /// pass loads with asyncId n. The next Update queues the slot again and loads with n + 1,
        /// so the callback for n mismatches and unloads.
        /// </summary>
        public bool GenericLoadMainBody(EquipInfo e, string path)
        {
            if (e.dirty > 0)
            {
                try
                {
                    if (e.id != 0 && null != m_plugin
                        && null != LoadModeCallback && !string.IsNullOrEmpty(path))
                    {
                        if (null != GetLoadModelRealPathCallback)
                        {
                            var newPath = GetLoadModelRealPathCallback(path, m_enablePlaceholder, GetEquipModelLOD(e));
                            if (newPath == e.res)
                            {
                                // Same resolved model as already loaded: no load, but the dirty
                                // count is still consumed.
                                return true;
                            }
                        }

                        uint asyncId = this.GenAsyncId();
                        e.asyncId = asyncId;
                        var holder = LoadModeCallback(path, m_enablePlaceholder, GetEquipModelLOD(e), delegate (ResHolder rh)
                        {
                            // Only the latest request for this slot switches the model. Superseded
                            // results, or results whose id was zeroed by SetEquipData or Destroy,
                            // are unloaded.
                            if (e.asyncId == asyncId)
                            {
                                e.asyncId = 0;
                                e.asyncReqGUID = 0;
                                e.res = rh.prefabPath;
                                e.lod = rh.lod;
                                Transform newModel = rh;
                                if (null != newModel)
                                {
                                    try
                                    {
                                        this.DoModelSwitch(e, newModel);
                                    }
                                    catch (System.Exception)
                                    {

                                    }
                                }
                            }
                            else
                            {
                                GameAssetsLoader.Unload(ref rh);
                            }
                            return;
                        });
                        e.asyncReqGUID = holder.asyncGUID;
                        return true;
                    }
                }
                finally
                {
                    --e.dirty;
                }
            }
            return false;
        }

        /// <summary>
        /// Resets every ModelInfoCache found under the skin's root; a null skin or root does
        /// nothing.
        /// </summary>
        public static void ResetModelVFX(EntitySkin skin)
        {
            if (null != skin)
            {
                Transform t = skin.root;
                if (null != t)
                {
                    List<ModelInfoCache> modelInfoCacheList = UnityUtils.GetComponentsInChildren<ModelInfoCache>(skin.root.gameObject);
                    if (null != modelInfoCacheList 
                        && modelInfoCacheList.Count > 0)
                    {
                        for (int i = 0; i < modelInfoCacheList.Count; ++i)
                        {
                            modelInfoCacheList[i].Reset();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Accepted only while loading, replacing any earlier callback; otherwise the callback is
        /// not stored and false is returned.
        /// </summary>
        public bool SetCurrentLoadingFinishCallback(Action<uint> action)
        {
            if (this.IsLoading())
            {
                if (null != this.m_onCurrentLoadingFinish
                    && null != action)
                {
                }
                this.m_onCurrentLoadingFinish = action;
                return true;
            }
            return false;
        }

        private float m_slotHeadHeight = 0;

        public void UpdateShadowSize()
        {
            if (null != m_shadow)
            {
                // Collider radius, or 1 without a collider, clamped to 0.5..1.2; a radius of 0.3
                // gives girth 0.5.
                float r = null != m_collider ? m_collider.radius : 1f;
                m_shadow.girth = Mathf.Clamp(r, 0.5f, 1.2f);
            }
        }

        public float GetScaledBodyRadius()
        {
            float r = null != m_collider ? m_collider.radius : 1f;
            // The radius is raised to at least 0.5 and scaled by world x scale; a radius of 0.4 at
            // scale 2 gives 1.0.
            return Mathf.Clamp(r, 0.5f, r) * this.root.lossyScale.x;
        }

        public float GetBodyRadius()
        {
            float r = null != m_collider ? m_collider.radius : 1f;
            return Mathf.Clamp(r, 0.5f, r);
        }

        public void ResetHeadPos()
        {
            m_slotHeadHeight = 0;
            m_findHeadPosTimes = 0;
        }

        const float MinBodyHeight = 0.3f;

        /// <summary>
        /// Searches for the Head slot lazily while the height is under MinBodyHeight and the shared
        /// counter is at most 8; each search adds one to the counter.
        /// </summary>
        private float slotHeadHeight
        {
            get
            {
                if (m_slotHeadHeight < MinBodyHeight
                    && m_findHeadPosTimes <= 8)
                {
                    var statPt = SlotTool.FindSlotTransform(this.owner, SlotTool.Slot.Head);
                    if (null != statPt)
                    {
                        m_slotHeadHeight = System.Math.Abs(statPt.position.y - this.root.position.y);
                    }
                    ++m_findHeadPosTimes;
                }
                return m_slotHeadHeight;
            }
        }

        private int m_findHeadPosTimes = 0;

        public bool GetHeadPosition(ref Vector3 retPos)
        {
            // After ResetHeadPos, the first six calls only count and return false; the seventh
            // proceeds. The head slot height is used if visible and above 0.3. Otherwise the
            // collider is used: center.y plus the scaled radius if the diameter exceeds the
            // height, else the scaled half-height. Example: center 1, radius 0.4, height 2, scale
            // 1 gives 2 above root.
            if (m_findHeadPosTimes > 5 && null != this.root)
            {
                if (this.lod != ModelLODLevel.Hide)
                {
                    if (slotHeadHeight > MinBodyHeight)
                    {
                        retPos = this.root.position + Vector3.up * this.slotHeadHeight;
                        return true;
                    }
                }
                if (null != body)
                {
                    retPos = this.root.position + Vector3.up *
                        (body.center.y + ((body.radius * 2f) > body.height ? body.radius : (body.height * 0.5f)) * this.root.localScale.y);
                    return true;
                }
            }
            else
            {
                ++m_findHeadPosTimes;
            }
            return false;
        }

        public static implicit operator bool(EntitySkin _this)
        {
            // True only for a non-null skin that still holds an owner transform.
            return (null != _this && null != _this.m_owner);
        }
    }
}

/*
 * Caches a model's renderers, particle systems, named slot transforms, collider and animation, and
 * adapts its particle effects to scale and to global effect quality. The static modelVfxLOD (1–3)
 * and particleDensity (0–1) settings are pushed through ReflushLOD to every model in the
 * m_modelsWithVFX registry. Each model then runs ReflushSelfLOD, which shows only the particle
 * systems allowed at the current level and caps their particle counts by density. Each model also
 * rescales particle speed, size and gravity from recorded originals when its world x scale
 * changes, checked in Update and OnEnable. OnSpawned and OnDespawned add the model to the registry
 * and remove it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using Common.Collections.Generic;

namespace PelroTo
{
    [ExecuteInEditMode]
    public class ModelInfoCache : MonoBehaviour
    {
        public Renderer[] m_mainRenderers;
        public Renderer[] m_otherRenderers;
        public ParticleSystem[] m_particleSystems;
        /// <summary>
        /// Original values for one particle system. psIndex indexes m_particleSystems, and lod is
        /// the lowest global level at which the system is shown. The remaining fields are the
        /// unscaled values that scale and density are applied to.
        /// </summary>
        [Serializable]
        public struct OriPSInfo
        {
            public int psIndex;
            public int lod;
            public float startSpeed;
            public float startSize;
            public float gravityModifier;
            public int maxParticle;
        }
        public OriPSInfo[] m_particleSystemsInfo;
        public Transform[] m_subSlots;
        public Collider m_collider;
        public Animation m_animation;
        /// <summary>
        /// Maps a slot enum value to the first sub-slot transform whose name resolves to it; null
        /// when m_subSlots is empty.
        /// </summary>
        protected SortedList<int, Transform> m_subSlotsLut;

        /// <summary>
        /// The last x scale applied to the particles. Starting at 1 means an unscaled model skips
        /// the rescale unless it is forced.
        /// </summary>
        protected float m_curScale = 1.0f;
        /// <summary>
        /// The global level last applied by ReflushSelfLOD, compared against _modelVfxLOD to skip
        /// needless refreshes.
        /// </summary>
        protected int m_curLod = 0;
        protected Transform m_transform;
        /// <summary>
        /// In seconds. Without a restart, a scale change clears only playing systems whose start
        /// lifetime exceeds this, so short effects finish at their old size.
        /// </summary>
        const float _MaxStartLifetimeToClear = 2.0f;

        static int _modelVfxLOD = 2;
        static float m_particleDensity = 1.0f;
        static int m_maxParticles = 0;
        /// <summary>
        /// Spawned models that have particle systems; ReflushLOD walks this set whenever a global
        /// setting changes.
        /// </summary>
        static Common.Collections.Generic.HashSet<ModelInfoCache> m_modelsWithVFX = new Common.Collections.Generic.HashSet<ModelInfoCache>();

        public static float particleDensity
        {
            get
            {
                return m_particleDensity;
            }
            set
            {
                float newPD = Mathf.Clamp01(value);
                // Changing density forces a refresh of every registered model even if its level is
                // unchanged, because only maxParticles needs updating.
                if (newPD != m_particleDensity)
                {
                    m_particleDensity = newPD;
                    ReflushLOD(true);
                }
            }
        }

        public static int modelVfxLOD
        {
            get
            {
                return _modelVfxLOD;
            }
            set
            {
                // Clamped to 1..3. The refresh is not forced, so models already at the new level
                // are skipped.
                int newLOD = Mathf.Clamp(value, 1, 3);
                if (newLOD != _modelVfxLOD)
                {
                    _modelVfxLOD = newLOD;
                    ReflushLOD();
                }
            }
        }

        /// <summary>
        /// Read from lossyScale.x, so only the x component of the world scale drives particle
        /// scaling.
        /// </summary>
        public float curScale
        {
            get
            {
                return m_transform.lossyScale.x;
            }
        }

        /// <summary>
        /// Shadows the component's transform with the value cached in Awake, and is null before
        /// Awake runs.
        /// </summary>
        public Transform transform
        {
            get
            {
                return m_transform;
            }
        }

        void Awake()
        {
            m_transform = base.transform;
            InitSubSlotsLut();
        }

        internal void OnSpawned()
        {
            // A model with particle systems registers for global LOD changes even when none is
            // active now, so a later LOD or density change still reaches it.
            ReflushSelfLOD(true);
            EnableLODCheck();

            OriPSInfo[] oriPsInfo = m_particleSystemsInfo;
            // A restart clears particles left over from the previous use. When the model has no
            // particle info, this call also disables the component.
            UpdateScale(false, true);
            if (oriPsInfo != null && oriPsInfo.Length > 0)
            {
                // UpdateScale changes enabled only when the scale differs, so the component is
                // switched on here to keep Update tracking scale.
                if (!enabled)
                {
                    enabled = true;
                }
            }
        }

        internal void OnDespawned()
        {
            // Turns renderers back on and leaves the registry, so a despawned model is not
            // refreshed by global LOD changes.
            EnableAllRenderers();
            EnableLODCheck(false);
        }

        void OnDestroy()
        {
            EnableLODCheck(false);
        }

        /// <summary>
        /// Each sub-slot's name is mapped through SlotTool.GetSlot. When two transforms map to the
        /// same slot, the one earlier in m_subSlots is kept.
        /// </summary>
        void InitSubSlotsLut()
        {
            if (m_subSlots != null && m_subSlots.Length > 0)
            {
                m_subSlotsLut = new SortedList<int, Transform>(m_subSlots.Length);
                for (int i = 0; i < m_subSlots.Length; i++)
                {
                    string name = m_subSlots[i].name;
                    int slot = (int)SlotTool.GetSlot(name);
                    if (!m_subSlotsLut.ContainsKey(slot))
                    {
                        m_subSlotsLut.Add(slot, m_subSlots[i]);
                    }
                }
            }
            else
            {
                m_subSlotsLut = null;
            }
        }

        public Transform GetSlot(SlotTool.Slot slot)
        {
            Transform tran = null;
            if (m_subSlotsLut != null)
            {
                int key = (int)slot;
                if (m_subSlotsLut.TryGetValue(key, out tran))
                {
                    // A cached transform that has been destroyed compares equal to null under
                    // Unity's overloaded ==. Its entry is dropped so later lookups miss, and it is
                    // still returned equal to null.
                    if (tran == null)
                    {
                        m_subSlotsLut.Remove(key);
                    }
                    return tran;
                }
            }
            return tran;
        }

        /// <summary>
        /// Tries the enum slot first, then falls back to a lower-bound binary search by name. The
        /// search finds a name only if m_subSlots is ordered by string.CompareTo.
        /// </summary>
        public Transform GetSlot(string name)
        {
            SlotTool.Slot slot = SlotTool.GetSlot(name);
            Transform tran = null;
            if (slot != SlotTool.Slot.UnDefined)
            {
                tran = GetSlot(slot);
            }
            if (tran == null)
            {
                if (m_subSlots != null && m_subSlots.Length > 0)
                {
                    int index = 0;
                    int count = m_subSlots.Length;
                    // Example with names a, b, c and name "b": mid 1 matches, so count becomes 1;
                    // then mid 0 sorts before "b", so index becomes 1 and count 0. Index 1 holds
                    // "b".
                    while (count > 0)
                    {
                        int half = count >> 1;
                        int mid = index + half;
                        if (m_subSlots[mid].name.CompareTo(name) < 0)
                        {
                            index = mid + 1;
                            count = count - half - 1;
                        }
                        else
                        {
                            count = half;
                        }
                    }
                    int i = index;
                    if (i != m_subSlots.Length && m_subSlots[i].name == name)
                    {
                        tran = m_subSlots[i];
                    }
                }
            }
            return tran;
        }

        /// <summary>
        /// Sets the layer on this object and on each cached renderer's and particle system's own
        /// object, without walking other children.
        /// </summary>
        public void SetRenderersLayer(int layer)
        {
            this.gameObject.layer = layer;
            if (m_mainRenderers != null && m_mainRenderers.Length > 0)
            {
                for (int i = 0; i < m_mainRenderers.Length; i++)
                {
                    m_mainRenderers[i].gameObject.layer = layer;
                }
            }
            if (m_otherRenderers != null && m_otherRenderers.Length > 0)
            {
                for (int i = 0; i < m_otherRenderers.Length; i++)
                {
                    m_otherRenderers[i].gameObject.layer = layer;
                }
            }
            if (m_particleSystems != null && m_particleSystems.Length > 0)
            {
                for (int i = 0; i < m_particleSystems.Length; i++)
                {
                    m_particleSystems[i].gameObject.layer = layer;
                }
            }
        }

        /// <summary>
        /// Affects main and other renderers only; particle systems keep their state.
        /// </summary>
        public void EnableAllRenderers(bool enable = true)
        {
            if (m_mainRenderers != null && m_mainRenderers.Length > 0)
            {
                for (int i = 0; i < m_mainRenderers.Length; i++)
                {
                    m_mainRenderers[i].enabled = enable;
                }
            }
            if (m_otherRenderers != null && m_otherRenderers.Length > 0)
            {
                for (int i = 0; i < m_otherRenderers.Length; i++)
                {
                    m_otherRenderers[i].enabled = enable;
                }
            }
        }

        public void SetMainLayer(int layer)
        {
            this.gameObject.layer = layer;
            if (m_collider != null)
                m_collider.gameObject.layer = layer;
            SetRenderersLayer(layer);
        }

        public int GetMainLayer()
        {
            return this.gameObject.layer;
        }

        /// <summary>
        /// Unity also calls a method named Reset when the component is reset in the editor. Here it
        /// forces a rescale that clears all particles.
        /// </summary>
        public void Reset()
        {
            UpdateScale(true, true);
        }

        /// <summary>
        /// Returns true when particle info exists, and disables the component when none exists so
        /// Update stops running. A scale change within 0.0001, for example from 1.0 to 1.00005, is
        /// ignored unless forced.
        /// </summary>
        bool UpdateScale(bool force = false, bool restart = false)
        {
            OriPSInfo[] oriPSInfo = m_particleSystemsInfo;
            if (oriPSInfo != null && oriPSInfo.Length > 0)
            {
                float newScale = curScale;
                if (force || Mathf.Abs(m_curScale - newScale) > 0.0001f)
                {
                    m_curScale = newScale;
                    SetScale(m_curScale, restart);
                }
                return true;
            }
            else
            {
                enabled = false;
            }
            return false;
        }

        /// <summary>
        /// Multiplies the recorded originals rather than the current values, so scaling never
        /// compounds: a startSize of 0.5 at scale 2 is always 1. Systems made inactive by LOD are
        /// skipped.
        /// </summary>
        bool SetScale(float scaleFactor, bool restart = false)
        {
            OriPSInfo[] oriPSInfo = m_particleSystemsInfo;
            if (oriPSInfo != null && oriPSInfo.Length > 0)
            {
                for (int i = 0; i < oriPSInfo.Length; i++)
                {
                    ParticleSystem ps = m_particleSystems[oriPSInfo[i].psIndex];
                    if (ps != null && ps.gameObject.activeSelf)
                    {
                        ps.startSpeed = oriPSInfo[i].startSpeed * scaleFactor;
                        ps.startSize = oriPSInfo[i].startSize * scaleFactor;
                        ps.gravityModifier = oriPSInfo[i].gravityModifier * scaleFactor;
                        if (restart)
                        {
                            // A restart clears every system, children included, regardless of
                            // lifetime.
                            ps.Clear(true);
                        }
                        else if (ps.startLifetime > _MaxStartLifetimeToClear
                            && ps.enableEmission && !ps.isStopped)
                        {
                            //使正在播的特效清除，应用缩放系数
                            ps.Clear(false);
                        }
                    }
                }
                if (!enabled)
                {
                    enabled = true;
                }
            }
            else
            {
                enabled = false;
            }
            return enabled;
        }

        /// <summary>
        /// Rechecks scale when the component is re-enabled, since Update did not run while it was
        /// disabled.
        /// </summary>
        void OnEnable()
        {
            UpdateScale();
        }

        void EnableLODCheck(bool enable = true)
        {
            // Models with no particle systems never join the registry. The Contains check keeps a
            // repeated spawn from adding the model twice.
            if (m_particleSystems != null && m_particleSystems.Length > 0)
            {
                if (enable)
                {
                    if (!m_modelsWithVFX.Contains(this))
                    {
                        m_modelsWithVFX.Add(this);
                    }
                }
                else
                {
                    m_modelsWithVFX.Remove(this);
                }
            }
        }

        /// <summary>
        /// Scales a particle cap by density while keeping at least one particle. Density 0.5 with a
        /// cap of 30 gives 15, and density 0 gives 1. Caps of 0 or 1 are returned unchanged.
        /// </summary>
        int FixMaxParticle(float density, int maxParticles)
        {
            if (maxParticles > 1)
            {
                int newMaxParticle = Mathf.Clamp((int)(density * maxParticles), 1, maxParticles);
                return newMaxParticle;
            }
            return maxParticles;
        }

        /// <summary>
        /// Returns the summed maxParticles of the systems left active. It does nothing unless
        /// forced or the global level has changed since the last run.
        /// </summary>
        int ReflushSelfLOD(bool force = false)
        {
            int totalMaxParticles = 0;
            if (m_particleSystems != null && m_particleSystems.Length > 0)
            {
                if (force || m_curLod != _modelVfxLOD)
                {
                    m_curLod = _modelVfxLOD;
                    OriPSInfo[] oriPSInfo = m_particleSystemsInfo;
                    if (oriPSInfo != null && oriPSInfo.Length > 0)
                    {
                        for (int i = 0; i < oriPSInfo.Length; i++)
                        {
                            ParticleSystem ps = m_particleSystems[oriPSInfo[i].psIndex];
                            if (ps == null)
                                continue;
                            // A system shows once the global level reaches its lod. At level 2,
                            // systems with lod 1 or 2 are active and those with lod 3 are hidden.
                            if (m_curLod >= oriPSInfo[i].lod)
                            {
                                ps.gameObject.SetActive(true);
                                ps.maxParticles = FixMaxParticle(m_particleDensity, oriPSInfo[i].maxParticle);
                                totalMaxParticles += ps.maxParticles;
                            }
                            else
                            {
                                ps.gameObject.SetActive(false);
                            }
                        }
                    }
                }
            }
            return totalMaxParticles;
        }

        void Update()
        {
            UpdateScale();
        }

        static void ReflushLOD(bool force = false)
        {
            int totalMaxParticles = 0;
            if (m_modelsWithVFX != null && m_modelsWithVFX.Count > 0)
            {
                // Exceptions from the iteration are caught here, so changing a global setting
                // never throws to its setter.
                try
                {
                    m_modelsWithVFX.ForEach(force, _ModelsWithVFX_It);
                }
                catch (Exception)
                {
                }
            }
            if (force)
            {
                m_maxParticles = totalMaxParticles;
            }
        }

        /// <summary>
        /// Takes force as a parameter instead of capturing it, so one static delegate serves every
        /// refresh. Null entries in the set are skipped.
        /// </summary>
        private static System.Action<bool, ModelInfoCache> _ModelsWithVFX_It = (bool force, ModelInfoCache c) =>
        {
            if (c != null)
            {
                c.ReflushSelfLOD(force);
            }
        };
    }
}

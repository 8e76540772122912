/*
 * Tracks the ids of visual effects tied to one owner Transform and acts on them through the
 * VFXManager singleton, which holds the effect objects. Play loads and places a new effect and
 * records its id, and OwnId adopts an existing one. Stop, StopAll and StopAllBinded remove effects
 * from the manager. Update prunes ids whose effect is missing or finished, and many entry points
 * call it first. Removals swap with the last element, so id order is not kept.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;

namespace PelroTo.VFX
{
    public class BindVFXContainer
    {
        /// <summary>
        /// Default parent for bound effects and the transform source for unbound ones.
        /// </summary>
        Transform m_owner = null;
        /// <summary>
        /// Ids handed out by the manager; entries can be stale until Update runs.
        /// </summary>
        List<uint> m_vfxIds = new List<uint>();

        /// <summary>
        /// Setting this swaps the owner without stopping any effect, unlike Bind.
        /// </summary>
        public Transform owner
        {
            get { return m_owner; }
            set { m_owner = value; }
        }

        /// <summary>
        /// Switching to a different owner stops and forgets every tracked effect; binding the same
        /// owner again keeps them.
        /// </summary>
        public void Bind(Transform owner)
        {
            if (m_owner != owner)
            {
                this.StopAll();
            }
            m_owner = owner;
        }

        public List<uint> GetAliveList()
        {
            List<uint> aliveList = new List<uint>();
            // Pruning first drops ids that are missing or finished before the copy.
            this.Update();

            VFXManager vfxMgr = Singleton<VFXManager>.Instance;
            for (int i = 0; i < m_vfxIds.Count; i++)
            {
                VFXBase vfx = vfxMgr.Get(m_vfxIds[i]);
                if (vfx != null)
                {
                    if (vfx.state != VFXState.Finished)
                    {
                        aliveList.Add(m_vfxIds[i]);
                    }
                }
            }

            return aliveList;
        }

        /// <summary>
        /// Only effects in the Playing state are returned.
        /// </summary>
        public List<uint> GetPlayingList()
        {
            List<uint> list = new List<uint>();
            this.Update();

            VFXManager vfxMgr = Singleton<VFXManager>.Instance;
            for (int i = 0; i < m_vfxIds.Count; i++)
            {
                VFXBase vfx = vfxMgr.Get(m_vfxIds[i]);
                if (vfx.state == VFXState.Playing)
                {
                    list.Add(m_vfxIds[i]);
                }
            }

            return list;
        }

        /// <summary>
        /// Removes dead ids in place by swapping each with the last live slot and re-checking the
        /// slot it moved into, then trims the tail with one RemoveRange. Example: [a, b, c] with a
        /// finished swaps to [c, b, a], re-checks c, and ends as [c, b]. Returns the remaining
        /// count.
        /// </summary>
        public int Update()
        {
            if (m_vfxIds.Count > 0)
            {
                VFXManager vfxMgr = Singleton<VFXManager>.Instance;
                int maxIndex = m_vfxIds.Count - 1;
                int removeCount = 0;
                for (int i = 0; i <= maxIndex; i++)
                {
                    VFXBase vfx = vfxMgr.Get(m_vfxIds[i]);
                    if (vfx == null || vfx.state == VFXState.Finished)
                    {
                        if (maxIndex != i)
                        {
                            uint vfxId = m_vfxIds[maxIndex];
                            m_vfxIds[maxIndex] = m_vfxIds[i];
                            m_vfxIds[i] = vfxId;
                        }
                        --maxIndex;
                        // Decrementing i makes the loop test the id just moved into slot i.
                        --i;
                        ++removeCount;
                    }
                }
                if (removeCount > 0)
                {
                    m_vfxIds.RemoveRange(m_vfxIds.Count - removeCount, removeCount);
                }
            }
            return m_vfxIds.Count;
        }

        /// <summary>
        /// For each id the manager knows: an effect under owner is re-attached to the node in
        /// m_owner named like its current parent and tracked, or finished if no such node exists.
        /// An effect not under owner is finished and, when oRemains is given, reported there.
        /// Effects that are not re-attached end up with no parent.
        /// </summary>
        public int SetVFXIds(Transform owner, List<uint> ids, List<uint> oRemains = null)
        {
            int totalCount = 0;

            var vfxManager = Singleton<VFXManager>.Instance;
            for (int i = 0; i < ids.Count; ++i)
            {
                var id = ids[i];
                var vfx = vfxManager.Get(id);
                if (vfx != null)
                {
                    Transform parent = null;
                    Transform vfxTransform = vfx.transform;
                    if (null != UnityUtils.FindParent(vfxTransform, owner))// 属于owner的VFX特效
                    {
                        // The node lookup uses only the parent's name, or an empty string when the
                        // effect has no parent.
                        string attachNodePath = vfxTransform.parent ? vfxTransform.parent.name : string.Empty;
                        parent = UnityUtils.SearchHierarchy(m_owner, attachNodePath, false);// 特效绑定的节点
                        if (parent != null)
                        {
                            m_vfxIds.Add(id);
                        }
                        else
                        {
                            vfx.Finish(true);
                        }
                    }
                    else
                    {
                        if (oRemains != null)
                        {
                            oRemains.Add(id);
                        }
                        vfx.Finish(true);
                    }
                    if (parent != null)
                    {
                        vfxTransform.parent = parent;
                        UnityUtils.Reset(vfxTransform);
                    }
                    else
                    {
                        vfxTransform.parent = null;
                    }
                }
            }
            return totalCount;
        }

        /// <summary>
        /// Stops tracking and returns the ids whose effect currently has a parent; parentless
        /// effects stay tracked and ids missing from the manager are dropped. The effects
        /// themselves are not changed. Returns null when nothing is tracked.
        /// </summary>
        public List<uint> SeparateAllBindedVFXIds()
        {
            List<uint> removeVFXIds = null;
            if (m_vfxIds.Count > 0)
            {
                var vfxManager = Singleton<VFXManager>.Instance;
                List<uint> bindedVFXIds = new List<uint>();
                removeVFXIds = new List<uint>();
                for (int i = 0, max = m_vfxIds.Count; i < max; ++i)
                {
                    uint vfxId = m_vfxIds[i];
                    var vfx = vfxManager.Get(vfxId);
                    if (vfx != null)
                    {
                        if (vfx.transform.parent != null)
                        {
                            removeVFXIds.Add(vfxId);
                        }
                        else
                        {
                            bindedVFXIds.Add(vfxId);
                        }
                    }
                }
                m_vfxIds = bindedVFXIds;
                Update();
            }
            return removeVFXIds;
        }

        /// <summary>
        /// Constant-time removal by swapping with the last element; the element that was last takes
        /// over index.
        /// </summary>
        static void RemoveAt(List<uint> list, int index)
        {
            var maxIndex = list.Count - 1;
            if (maxIndex != index)
            {
                var tempId = list[maxIndex];
                list[maxIndex] = list[index];
                list[index] = tempId;
            }
            list.RemoveAt(maxIndex);
        }

        // 使特定id的vfx不再跟随自身
        public bool SeparateBindedVFXId(uint id)
        {

            // An id is dropped when its effect is missing or still has a parent; an unparented
            // effect stays tracked. The result is true only when an existing effect was detached,
            // so a missing effect is dropped but reports false.
            int index = m_vfxIds.IndexOf(id);

            if (index < 0)
            {
                return false;
            }
            bool isRemoved = false;
            var vfxManager = Singleton<VFXManager>.Instance;
            var vfx = vfxManager.Get(id);
            if (vfx == null || (vfx != null && vfx.transform.parent != null))
            {
                RemoveAt(m_vfxIds, index);

                if (vfx != null)
                {
                    vfx.transform.parent = null;
                    isRemoved = true;
                }
            }
            return isRemoved;
        }

        // 关闭所有被绑定的特效
        public void StopAllBinded()
        {
            // Only effects with a parent are removed from the manager; Update then prunes ids
            // whose effect is now missing or finished, while parentless effects keep running and
            // stay tracked.
            if (m_vfxIds.Count > 0)
            {
                var vfxManager = Singleton<VFXManager>.Instance;
                if (vfxManager != null)
                {
                    for (int i = 0, max = m_vfxIds.Count; i < max; ++i)
                    {
                        uint id = m_vfxIds[i];
                        var vfx = vfxManager.Get(id);
                        if (vfx != null && vfx.transform.parent != null)
                        {
                            vfxManager.Remove(id);
                        }
                    }
                    Update();
                }
            }
        }

        /// <summary>
        /// Removes every tracked id from the manager when one exists, and clears the list even when
        /// it doesn't.
        /// </summary>
        public void StopAll()
        {
            if (m_vfxIds.Count > 0)
            {
                var vfxManager = Singleton<VFXManager>.Instance;
                if (vfxManager != null)
                {
                    for (int i = 0, max = m_vfxIds.Count; i < max; ++i)
                    {
                        vfxManager.Remove(m_vfxIds[i]);
                    }
                }
                m_vfxIds.Clear();
            }
        }

        // 播放VFX并自动绑定;
        public T Play<T>(string prefabPath, out uint vfxId,
            bool bind = false, Transform trans = null, int layer = 0,
            float speedScale = 1f, float scaleSize = 1f, bool withRootPath = true, bool async = false)
            where T : VFXBase
        {
            // Pruning first drops dead ids before a new one is added. A null result or id 0 means
            // the load failed; vfxId is then 0 and null is returned.
            Update();

            T vfx = Singleton<VFXManager>.Instance.RequireLoad<T>(prefabPath, withRootPath, async);
            if (vfx != null && vfx.id != 0)
            {
                if (vfx.gameObject.layer != layer)
                {
                    UnityUtils.SetLayerRecursively(vfx.transform, layer);
                }

                // bind has no effect while m_owner is null, even if trans is given; unbound
                // effects are detached and take their transform from trans, or from m_owner when
                // trans is null.
                if (bind && m_owner != null)
                {
                    vfx.transform.parent = trans == null ? m_owner : trans;
                    vfx.transform.localPosition = Vector3.zero;
                    vfx.transform.localScale = Vector3.one;
                    vfx.transform.localRotation = Quaternion.identity;
                }
                else
                {
                    vfx.transform.parent = null;
                    Transform parentTrans = trans == null ? m_owner : trans;
                    UnityUtils.CopyTransformSRT(parentTrans, vfx.transform);
                }
                // These overwrite the local rotation and scale set in either branch above.
                vfx.transform.localRotation = Quaternion.identity;
                vfx.transform.localScale = Vector3.one;
                vfx.SetLODAutomatically();
                vfx.SetSpeedScale(speedScale);
                vfx.SetScaleSize(scaleSize);
                vfx.Play(true, true, true);


                vfxId = vfx.id;
                m_vfxIds.Add(vfx.id);

                return vfx;
            }
            vfxId = 0;
            return null;

        }

        // 播放VFX并自动绑定;
        public uint Play(string prefabPath,
            bool bind = false, Transform trans = null, Vector3? direction = null,
            int layer = 0, float speedScale = 1f, float scaleSize = 1f, Vector3? localPosition = null, bool withRootPath = true, bool async = false)
        {
            // Returns the new id, or 0 when loading fails; the effect is tracked only on success.
            Update();

            VFXBase vfx = Singleton<VFXManager>.Instance.Load(prefabPath, withRootPath, async);
            if (vfx != null && vfx.id != 0)
            {
                if (vfx.gameObject.layer != layer)
                {
                    UnityUtils.SetLayerRecursively(vfx.transform, layer);
                }
                // Unlike the generic Play, the bound case leaves local scale as it was.
                if (bind && m_owner != null)
                {
                    vfx.transform.parent = (trans == null ? m_owner : trans);
                    vfx.transform.localPosition = Vector3.zero;
                    vfx.transform.localRotation = Quaternion.identity;
                }
                else
                {
                    vfx.transform.parent = null;
                    UnityUtils.CopyTransformSRT(trans == null ? m_owner : trans, vfx.transform);
                }

                // For effects with particle systems, scaleSize is multiplied by the local x scale
                // left after ResetLossyScale; otherwise it is used as given.
                var pNew = vfx.GetComponent<VFXffect>();
                if (null != pNew && null != pNew.m_particleSystems && pNew.m_particleSystems.Length > 0)
                {
                    UnityUtils.ResetLossyScale(vfx.transform);
                    vfx.SetScaleSize(scaleSize * vfx.transform.localScale.x);
                }
                else
                {
                    vfx.SetScaleSize(scaleSize);
                }

                vfx.SetLODAutomatically();

                // direction sets the world rotation. localPosition is applied last, so it is
                // relative to the parent, or to world space for an unbound effect.
                if (direction.HasValue)
                {
                    vfx.transform.rotation = Quaternion.LookRotation(direction.Value);
                }
                if (localPosition.HasValue)
                {
                    vfx.transform.localPosition = localPosition.Value;
                }

                vfx.SetSpeedScale(speedScale);
                vfx.Play(true, true, true);

                m_vfxIds.Add(vfx.id);

                return vfx.id;
            }
            return 0;

        }

        /// <summary>
        /// Linear search over the tracked ids.
        /// </summary>
        public bool HasId(uint id)
        {
            int index = m_vfxIds.IndexOf(id);
            if (index < 0)
            {
                return false;
            }
            return true;
        }

        // 特效统一管理;
        // 引用传入的特效(如技能特效) 
        public bool OwnId(uint id, bool bind = false, Transform trans = null)
        {
            // Returns false for id 0 or an id already tracked, and true otherwise, even when the
            // manager has no effect for the id, in which case nothing is tracked. The adopted
            // effect is parented to trans only when bind is set, m_owner is not null and trans is
            // given; in every other case it goes to m_owner.
            if (id == 0)
            {
                return false;
            }
            int index = m_vfxIds.IndexOf(id);
            if (index >= 0)
            {
                return false;
            }

            VFXManager vfxManager = Singleton<VFXManager>.Instance;
            var vfx = vfxManager.Get(id);
            if (vfx != null)
            {
                m_vfxIds.Add(id);
                if (bind && m_owner != null)
                {
                    vfx.transform.parent = (trans == null ? m_owner : trans);
                }
                else
                {
                    vfx.transform.parent = m_owner;
                }
                UnityUtils.Reset(vfx.transform);
                Update();
            }

            return true;
        }

        // 关闭特效
        public bool Stop(uint id)
        {
            // Returns false for id 0 or an untracked id and true otherwise. The id leaves the list
            // only when the manager's Remove succeeds, by the same swap-with-last removal as
            // RemoveAt.
            if (id == 0)
            {
                return false;
            }

            int index = m_vfxIds.IndexOf(id);
            if (index < 0)
            {
                return false;
            }
            if (Singleton<VFXManager>.Instance.Remove(id))
            {
                int maxIndex = m_vfxIds.Count - 1;
                if (maxIndex != index)
                {
                    uint removeId = m_vfxIds[maxIndex];
                    m_vfxIds[maxIndex] = id;
                    m_vfxIds[index] = removeId;
                }
                m_vfxIds.RemoveAt(maxIndex);
            }
            return true;
        }

    }

}

/*
 * Plays a selection-ring effect through a BindVFXContainer and stops it again. Load first unloads
 * whatever was playing and remembers the container. It then starts the ring bound to the
 * container's owner, scaled by GetAlliedRingScale. The returned effect id is what Unload later
 * stops. Two extra ring objects can be instantiated under the transform given to the constructor,
 * and Unload destroys them together with the ring.
 */
using UnityEngine;
using PelroTo.VFX;
using PelroTo;
using Common;

namespace PelnoTra.VFX
{
    public class DirectionMarkVFX
    {

        public DirectionMarkVFX(Transform tran)
        {
            m_tran = tran;
        }
        protected BindVFXContainer m_player = null;
        protected uint m_vfxId = 0;

        private GameObject m_bigRangeVfx;
        private GameObject m_smallRangeVfx;

        private Transform m_tran;

        /// <summary>
        /// A null owner gives 1.0. Otherwise the radius is clamped to 0.8–1.2 and multiplied by
        /// 1.25, so radius 0.5 gives 1.0 and radius 2 gives 1.5.
        /// </summary>
        public static float GetAlliedRingScale(Transform owner, float radius)
        {
            if (owner == null)
                return 1.0f;

            float assetRadius = Mathf.Clamp(radius, 0.8f, 1.2f) * 1.25f;
            return assetRadius;
        }

        public void Load(BindVFXContainer player, float radius = 1.0f)
        {
            Unload();

            m_player = player;

            float ringScale = GetAlliedRingScale(m_player.owner, radius);

            m_vfxId = m_player.Play("eternal/ef_select", true, m_player.owner, null, LayerUtils.SceneObject, 1.0f, ringScale);

        }

        public void Unload()
        {
            // Id 0 is treated as nothing playing, so the range objects are destroyed only while a
            // ring is active.
            if (m_vfxId != 0)
            {
                m_player.Stop(m_vfxId);
                m_vfxId = 0;
                if (m_bigRangeVfx != null)
                    GameObject.Destroy(m_bigRangeVfx);
                if (m_smallRangeVfx != null)
                    GameObject.Destroy(m_smallRangeVfx);
            }
            m_player = null;
        }

        /// <summary>
        /// Each ring is created only if its field is empty, both from the same prefab and with a
        /// flat y scale of 0; the big one is 6 across and the small one 1.5.
        /// </summary>
        private void AddRangeTran()
        {
            if (m_bigRangeVfx == null)
            {
                GameObject bigRingScale = AssetsUtils.ResourcesLoad("VFX/carrier/s_10001", null) as GameObject;
                if (bigRingScale != null)
                {
                    m_bigRangeVfx = Transform.Instantiate(bigRingScale) as GameObject;
                    m_bigRangeVfx.transform.parent = m_tran;
                    m_bigRangeVfx.transform.localScale = new Vector3(6, 0, 6);
                    m_bigRangeVfx.transform.localPosition = new Vector3(0, 0, 0);
                }
            }
            if (m_smallRangeVfx == null)
            {
                GameObject smallRingScale = AssetsUtils.ResourcesLoad("VFX/carrier/s_10001", null) as GameObject;
                if (smallRingScale != null)
                {
                    m_smallRangeVfx = Transform.Instantiate(smallRingScale) as GameObject;
                    m_smallRangeVfx.transform.parent = m_tran;
                    m_smallRangeVfx.transform.localScale = new Vector3(1.5f, 0, 1.5f);
                    m_smallRangeVfx.transform.localPosition = new Vector3(0, 0, 0);
                }
            }
        }
    }
}

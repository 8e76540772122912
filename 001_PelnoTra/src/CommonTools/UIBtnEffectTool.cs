/*
 * Supplies a skill-ring effect prefab, loaded once from UI resources and kept in a lazily created
 * cache, and instantiates it under given UI parents. Callers use AddSkillRingAsChild, which reads
 * the prefab through the cached getter and then sets the copy's depth and optional size on its
 * UITexture.
 */
using UnityEngine;
using Common;
using Common.CommonHelper;

namespace CommonTools
{
    public class UIBtnEffectTool : Singleton<UIBtnEffectTool>
    {
        


        //挂机技能预制
        private const string HangUpSlotPrefabPath = "UI/Skin/SkillRing";


        /// <summary>
        /// Null until InitCacheRes first runs; after that the same cache object is reused for every
        /// read through getCacheSkillRingVFXPrefab.
        /// </summary>
        private Common.CommonHelper.ContainerUtils.CacheDataByCommand<GameObject> m_cacheSkillRingVFXPrefab;
        public GameObject getCacheSkillRingVFXPrefab
        {
            get
            {
                InitCacheRes();
                return m_cacheSkillRingVFXPrefab != null ? m_cacheSkillRingVFXPrefab.GetCacheData() : null;
            }
        }

        

        /// <summary>
        /// Builds the cache only on the first call, since later calls see a non-null field; the
        /// first delegate does a synchronous load from HangUpSlotPrefabPath.
        /// </summary>
        private void InitCacheRes()
        {
            if (m_cacheSkillRingVFXPrefab == null)
            {
                m_cacheSkillRingVFXPrefab = new ContainerUtils.CacheDataByCommand<GameObject>(
                    () =>
                    {
                        return ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>(HangUpSlotPrefabPath);
                    },
                    () =>
                    {
                        return true;
                    });
            }
        }

        /// <summary>
        /// Returns null if the parent is null, the prefab can't be obtained, or no copy is created;
        /// a copy without a UITexture is still returned, just with no depth or size set.
        /// </summary>
        public GameObject AddSkillRingAsChild(GameObject parentObj, int effectDepth = 0, Vector2? effectSize=null)
        {
            if (parentObj != null)
            {
                GameObject skillRingCachePrefab = getCacheSkillRingVFXPrefab;
                if (skillRingCachePrefab != null)
                {
                    GameObject insSkillRing = NGUITools.AddChild(parentObj, skillRingCachePrefab);
                    if (insSkillRing != null)
                    {
                        UITexture uiTexture = insSkillRing.GetComponent<UITexture>();
                        if (uiTexture != null)
                        {
                            uiTexture.depth = effectDepth;

                            if (effectSize != null)
                            {
                                Vector2 effectSizeValue = effectSize.Value;
                                // Size values are cast to int, so (64.7, 32.2) becomes 64 by 32.
                                uiTexture.width = (int)effectSizeValue.x;
                                uiTexture.height = (int)effectSizeValue.y;
                            }
                            
                        }

                        return insSkillRing;
                    }
                }
            }

            return null;
        }
        
        
    }

}  // end of namespace CommonTools

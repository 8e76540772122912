/*
 * Resolves an entity's effect detail level and plays effects on its slots, using a placeholder
 * asset whenever that level is not Default. GetSelfLOD combines the entity's model and effect
 * levels with the manager's limit, and GetLOD combines that with the global player effect level.
 * The play paths use the result to choose between the requested path and a placeholder, attach to
 * a slot transform or the entity root, and pass the request to the entity's effect player. The
 * async helper checks the pool first and otherwise loads the asset before it runs a stored play
 * callback.
 */
namespace PelroTo.VFX
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    internal static class VFXHelper
    {
        #region Methods
        /// <summary>
        /// A hidden model always hides its effects. Otherwise the result starts at Default:
        /// ShowIfYouCan on a Default model becomes Hide once the manager reports its limit reached,
        /// an effect level of Hide hides, and every other combination stays Default.
        /// </summary>
        public static ModelLODLevel GetSelfLOD(Entity entity)
        {
            if (entity.modelLOD != ModelLODLevel.Hide)
            {
                ModelLODLevel lod = ModelLODLevel.Default;
                switch (entity.vfxLOD)
                {
                    case VFXLODLevel.ShowIfYouCan:
                        if (entity.modelLOD == ModelLODLevel.Default)
                        {
                            if (Singleton<VFXManager>.Instance.limitReached)
                            {
                                lod = ModelLODLevel.Hide;
                            }
                            else
                            {
                                lod = ModelLODLevel.Default;
                            }
                        }
                        break;
                    case VFXLODLevel.Hide:
                        lod = ModelLODLevel.Hide;
                        break;
                    default:
                        break;
                }
                return lod;
            }
            else
            {
                return ModelLODLevel.Hide;
            }
        }
        public static ModelLODLevel GetLOD(Entity entity)
        {
            var lod = GetSelfLOD(entity);
            // Keeps the larger numeric enum value of the entity's level and the global player
            // effect level, so the global setting can only raise the result.
            return (ModelLODLevel)Math.Max((int)lod, (int)PelnoTra.ModelPathMan.playerEffectLODLevel);
        }
        public static ModelLODLevel GetForceLOD(Entity entity)
        {
            var lod = GetLOD(entity);
            // Collapses the level to two outcomes: Hide stays Hide and any other level becomes
            // Default.
            return lod != ModelLODLevel.Hide ? ModelLODLevel.Default : lod;
        }

        /// <summary>
        /// Fails with Hide and an empty path on an empty path, a null entity or a missing
        /// transform. Otherwise the full path is for the placeholder whenever the level isn't
        /// Default, and the result tells only whether that path is already in the manager's pool.
        /// </summary>
        public static bool IsEntityReadyToUseVFX(Entity entity, string path, out string fullPath, out ModelLODLevel lod)
        {
            if (string.IsNullOrEmpty(path) || entity == null || entity.transform == null)
            {
                fullPath = string.Empty;
                lod = ModelLODLevel.Hide;
                return false;
            }
            lod = GetLOD(entity);
            bool useRuleGenPath;
            var tmpPath = path;
            if (lod == ModelLODLevel.Default)
            {
                useRuleGenPath = true;
            }
            else
            {
                useRuleGenPath = false;
                tmpPath = "Default/PlaceHolder/PlaceHolder_VFXffect";
            }
            fullPath = VFXManager.FixPath(tmpPath, useRuleGenPath);
            return Singleton<VFXManager>.Instance.ExistsInPoolWithFullPath(fullPath);
        }

        /// <summary>
        /// Success means a non-zero id from the entity's player. An override of None makes the
        /// level come from the entity, and any other override is used as given.
        /// </summary>
        static bool PlayVFX(Entity entity, string realPath, string slot, out uint vfxId,
            bool bind = false, Vector3? direction = null, float speedScale = 1.0f, float scaleSize = 1f,
            bool async = false, ModelLODLevel lodOverride = ModelLODLevel.None)
        {
            if (string.IsNullOrEmpty(realPath) || entity == null || entity.transform == null)
            {
                vfxId = 0U;
                return vfxId != 0;
            }

            ModelLODLevel lod;
            if (lodOverride == ModelLODLevel.None)
            {
                lod = GetLOD(entity);
            }
            else
            {
                lod = lodOverride;
            }
            bool useRuleGenPath;
            var tmpPath = realPath;
            if (lod == ModelLODLevel.Default)
            {
                useRuleGenPath = true;
            }
            else
            {
                useRuleGenPath = false;
                tmpPath = "Default/PlaceHolder/PlaceHolder_VFXffect";
            }
            Transform parentTransform = entity.transform;
            // An empty slot name and a slot that can't be found both fall back to the entity root,
            // and the effect takes that transform's layer.
            if (!string.IsNullOrEmpty(slot))
            {
                parentTransform = SlotTool.GetSlotTransform(entity.transform, slot);
            }
            if (parentTransform == null)
            {
                parentTransform = entity.transform;
            }
            vfxId = entity.vfxPlayer.Play(tmpPath, bind, parentTransform, direction, parentTransform.gameObject.layer, speedScale, scaleSize,
                null, useRuleGenPath, async);
            return vfxId != 0;
        }

        /// <summary>
        /// Same flow as PlayVFX but returns the typed effect, or null on bad input. The placeholder
        /// is picked by exact equality with T, so a subclass of VFXMissile gets the generic effect
        /// placeholder.
        /// </summary>
        static T PlayMissileVFX<T>(Entity entity, string realPath, string slot, out uint vfxId,
            bool bind = false, float speedScale = 1.0f, float scaleSize = 1f, 
            bool async = false, ModelLODLevel lodOverride = ModelLODLevel.None) where T:VFXBase
        {
            if (string.IsNullOrEmpty(realPath) || entity == null || entity.transform == null)
            {
                vfxId = 0U;
                return null;
            }

            ModelLODLevel lod;
            if (lodOverride == ModelLODLevel.None)
            {
                lod = GetLOD(entity);
            }
            else
            {
                lod = lodOverride;
            }
            bool useRuleGenPath;
            var tmpPath = realPath;
            if (lod == ModelLODLevel.Default)
            {
                useRuleGenPath = true;
            }
            else
            {
                useRuleGenPath = false;
                var type = typeof(T);
                if(type == typeof(VFXMissile))
                {
                    tmpPath = "Default/PlaceHolder/PlaceHolder_VFXMissile";
                }
                else if(type == typeof(VFXEffectTraction))
                {
                    tmpPath = "Default/PlaceHolder/PlaceHolder_VFXEffectTraction";
                }
                else
                {
                    tmpPath = "Default/PlaceHolder/PlaceHolder_VFXffect";
                }
            }
            Transform parentTransform = entity.transform;
            if (!string.IsNullOrEmpty(slot))
            {
                parentTransform = SlotTool.GetSlotTransform(entity.transform, slot);
            }
            if (parentTransform == null)
            {
                parentTransform = entity.transform;
            }
            return entity.vfxPlayer.player.Play<T>(tmpPath, out vfxId, bind, parentTransform, parentTransform.gameObject.layer, speedScale, scaleSize,
                useRuleGenPath, async);
        }

        /// <summary>
        /// Plays once per slot and appends one id per slot to vfxIds, 0 for a failure, so the new
        /// ids line up with the slots by position after any entries already in the list. Returns
        /// true only when every slot succeeded and there was at least one; null or empty slots
        /// return false and add nothing.
        /// </summary>
        public static bool PlayEntitySlotsVFX(Entity entity, string prefabPath, SlotTool.Slot[] slots, ref List<uint> vfxIds,
            bool bind = false, Vector3? direction = null, float speedScale = 1.0f, float scaleSize = 1f, bool async = false, ModelLODLevel lodOverride = ModelLODLevel.None)
        {
            int succCount = 0;
            int maxCount = 0;
            if (slots != null)
            {
                maxCount = slots.Length;
                for (int i = 0; i < slots.Length; i++)
                {
                    uint vfxId = 0U;
                    succCount += PlayEntitySlotVFX(entity, prefabPath, slots[i], out vfxId, bind, direction, speedScale, scaleSize, async, lodOverride) ? 1 : 0;
                    vfxIds.Add(vfxId);
                }
            }
            return succCount == maxCount && succCount > 0;
        }

        /// <summary>
        /// Same contract as the array overload, for a list of slot names.
        /// </summary>
        public static bool PlayEntitySlotsVFX(Entity entity, string prefabPath, List<string> slots, ref List<uint> vfxIds, 
            bool bind = false, Vector3? direction = null, float speedScale = 1.0f, float scaleSize = 1f, 
            bool async = false, ModelLODLevel lodOverride = ModelLODLevel.None)
        {
            int succCount = 0;
            int maxCount = 0;
            if (slots != null)
            {
                maxCount = slots.Count;
                for (int i = 0; i < maxCount; i++)
                {
                    uint vfxId = 0U;
                    succCount += PlayEntitySlotVFX(entity, prefabPath, slots[i], out vfxId, bind, direction, speedScale, scaleSize, async, lodOverride) ? 1 : 0;
                    vfxIds.Add(vfxId);
                }
            }
            return succCount == maxCount && succCount > 0;
        }
        
        public static bool PlayEntitySlotVFX(Entity entity, string prefabPath, string slot, out uint vfxId, bool bind = false, 
            Vector3? direction = null, float speedScale = 1.0f, float scaleSize = 1f, bool async = false, ModelLODLevel lodOverride = ModelLODLevel.None)
        {
            return PlayVFX(entity, prefabPath, slot, out vfxId, bind, direction, speedScale, scaleSize, async, lodOverride);
        }

        /// <summary>
        /// The slot enum is turned into its name and then resolved like a string slot.
        /// </summary>
        public static bool PlayEntitySlotVFX(Entity entity, string prefabPath, SlotTool.Slot slot, out uint vfxId, bool bind = false, 
            Vector3? direction = null, float speedScale = 1.0f, float scaleSize = 1f, bool async = false, ModelLODLevel lodOverride = ModelLODLevel.None)
        {
            return PlayVFX(entity, prefabPath, SlotTool.GetSlotName(slot), out vfxId, bind, direction, speedScale, scaleSize, async, lodOverride);
        }

        /// <summary>
        /// Tracks one pending async load and the action to run once it completes; a non-zero
        /// vfxAsyncGUID means a load is in flight.
        /// </summary>
        public class AsyncPlayInfo
        {
            public uint vfxAsyncGUID;
             public System.Action doPlay;
            /// <summary>
            /// Cancelling and zeroing the GUID makes an old load's callback fail its id check, so
            /// it can't run the new action. Passing null, as Cancel does, clears both the load and
            /// the action.
            /// </summary>
            public void Reset (System.Action action)
            {
                if (vfxAsyncGUID != 0)
                {
                    AssetsLoader.CancelAsyncLoading (ref vfxAsyncGUID);
                    vfxAsyncGUID = 0U;
                }
                this.doPlay = action;
            }
            public void Cancel()
            {
                Reset(null);
            }
        }

        /// <summary>
        /// When the resolved path is already pooled, doPlay runs at once. Otherwise, unless the
        /// level is Hide, the asset is loaded asynchronously and doPlay runs in the callback; with
        /// Hide and nothing pooled, nothing runs and doPlay stays stored.
        /// </summary>
        public static void AsyncPlayEntitySlotVFX(Entity entity, string prefabPath, AsyncPlayInfo playInfo)
        {
            ModelLODLevel lod;
            string fullPath;
            var exists = IsEntityReadyToUseVFX(entity, prefabPath, out fullPath, out lod);
            if (!exists)
            {
                if (lod != ModelLODLevel.Hide)
                {
                    uint localAsyncGUID = 0U;
                    // The lambda captures the localAsyncGUID variable, which holds the returned id
                    // once it is assigned below. Comparing it with playInfo's current id lets a
                    // later Reset, Cancel or newer request turn this callback into a no-op.
                    localAsyncGUID = Singleton<VFXManager>.Instance.AsyncRequireLoad<VFXffect>(fullPath, (VFXffect vfx) =>
                    {
                        // The instance handed to the callback is finished straight away; the
                        // actual play is left to doPlay.
                        if (vfx != null) vfx.Finish(false);
                        if (playInfo.vfxAsyncGUID == localAsyncGUID)
                        {
                            if (playInfo.doPlay != null)
                            {
                                playInfo.doPlay();
                                // Clearing doPlay after it runs makes each stored action fire at
                                // most once.
                                playInfo.doPlay = null;
                            }
                        }
                    }, false, AssetLoadOption.LoadPrefabOnly);
                    playInfo.vfxAsyncGUID = localAsyncGUID;
                }
            }
            else
            {
                // Zero marks that no load is pending for this info.
                playInfo.vfxAsyncGUID = 0U;
                if (playInfo.doPlay != null)
                {
                    playInfo.doPlay ();
                    playInfo.doPlay = null;
                }
            }
        }

        /// <summary>
        /// Typed counterpart of the slot effect call; PlayMissileVFX picks the placeholder by T.
        /// </summary>
        public static T PlayEntitySlotMissile<T>(Entity entity, string prefabPath, string slot, out uint vfxId,
            bool bind = false,  float speedScale = 1, float scaleSize = 1f, bool async = false, ModelLODLevel lodOverride = ModelLODLevel.None) where T:VFXBase
        {
            return PlayMissileVFX<T>(entity, prefabPath, slot, out vfxId, bind, speedScale, scaleSize, async, lodOverride);
        }

        public static T PlayEntitySlotMissile<T>(Entity entity, string prefabPath, SlotTool.Slot slot, out uint vfxId,
            bool bind = false,  float speedScale = 1, float scaleSize = 1f, bool async = false, ModelLODLevel lodOverride = ModelLODLevel.None) where T:VFXBase
        {
            return PlayMissileVFX<T>(entity, prefabPath, SlotTool.GetSlotName(slot), out vfxId, bind, speedScale, scaleSize, async, lodOverride);
        }
        #endregion
    }
}

/*
 * Shows a role's model inside the UI: it loads the body plus optional weapon and offhand,
 * reapplies the UI suit setup when equipment visuals change, and places the model under a UI
 * anchor facing the 3D UI camera. As its own skin plugin it forwards equipment callbacks to
 * optional listeners. PostUIInfo stores the anchor, size and animation so
 * OnEquipVisualChangeJustDone can place the model again once async loading ends. Wings come from a
 * model ID, a wing level or a packed server value, and WeaponAniTool plays a fixed clip whenever
 * its object is enabled.
 */
using UnityEngine;
using Common;
using Common.CommonHelper;
using Database;
using HUD;
using Locale;
using PelroTo;
using PelroTo.VFX;

namespace PelnoTra
{
    public class RoleSkinUI : RoleSkin, IEntitySkinPlugin
    {
        private const string wingRunAni = "run";
        public System.Action<EquipInfoData> onEquipVisualChanged;
        public System.Action onEquipVisualChangeJustDone;

        /// <summary>
        /// True while parts are still loading asynchronously; ResetModelInUI then skips anchor
        /// placement and keeps the model inactive, and OnEquipVisualChangeJustDone clears it.
        /// </summary>
        public bool isAsyncLoading = false;

        /// <summary>
        /// Anchor, size and animation saved by PostUIInfo and reused for the placement after
        /// loading finishes.
        /// </summary>
        private Transform m_uiAnchor;
        private float m_uiSizeHeight = 100f;
        private string m_playAnimetionName = "idle";
        private WrapMode m_playMode = WrapMode.Loop;

        public RoleSkinUI(Career career)
            : base(career, null)
        {
            // m_plugin is set to this instance, making the skin its own IEntitySkinPlugin.
            m_plugin = this;
        }

        public RoleSkinUI(Career career, int weaponId, int offhandId, int mainBodyId)
            : base(career, null)
        {
            m_plugin = this;
            Initialize(mainBodyId);
            // A weapon or offhand ID of 0 leaves that slot empty.
            if (weaponId != 0)
                Equip(weaponId);
            if (offhandId != 0)
                Equip(offhandId);
        }

        static void PostLoadModelInit(Transform model)
        {
            if(model != null)
            {
                UnityUtils.Reset(model);
                PelnoTra.EquipTool.MakeSuit(model, PelnoTra.EquipTool.Usage.UI);
            }
        }

        public void OnEquipVisualChanged(EquipInfoData e)
        {
            if(root != null)
            {
                // The UI suit setup is reapplied to the whole model before listeners hear of the
                // change.
                PelnoTra.EquipTool.MakeSuit(root, PelnoTra.EquipTool.Usage.UI);
            }

            if (onEquipVisualChanged != null)
            {
                onEquipVisualChanged(e);
            }
        }

        public void OnEquipChanged(EquipInfoData e)
        { }

        public void OnEquipVisualChangeJustDone()
        {
            isAsyncLoading = false;

            if (onEquipVisualChangeJustDone != null)
            {
                onEquipVisualChangeJustDone();
            }

            ResetModelInUI(root, m_uiAnchor, m_playAnimetionName, m_playMode);
        }

        public string GetEquipResourcePath(EquipInfoData e)
        {
            // This skin does not resolve resource paths; any call throws.
            throw new System.NotImplementedException("you should not call this interface for this class: " + this.GetType().Name);
        }

        bool Initialize(int mainBodyId)
        {
            var mainBody = new ResHolder(ModelLODLevel.Hide, null);
            // isAsyncLoading takes the async flag of this hidden placeholder holder, before
            // mainBody may be replaced.
            isAsyncLoading = mainBody.@async;
            if (mainBodyId != 0)
                mainBody = PelnoTra.EquipTool.LoadPlayerEquipModel(PelnoTra.EquipTool.GetEquipModel(mainBodyId), false, ModelLODLevel.Default);
            // A skipped or failed load, where the holder converts to false, falls back to the
            // career's default model.
            if (!mainBody)
                mainBody = PelnoTra.EquipTool.EquipDefaultModel(m_career);
            PostLoadModelInit(mainBody);

            var ret = Initialize(mainBodyId, mainBody);

            //dirty body if model is async
            var holder = Get(EquipType.Body);
            // If the body slot is not already dirty and the model is still at the Hide level, the
            // body and its enhance VFX are marked so the Update below rebuilds them.
            if(holder.dirty == 0 && mainBody.lod == ModelLODLevel.Hide)
            {
                Dirty(EquipType.Body);
                DirtyLast(EquipType.Body_EnhanceVFX);
            }

            Update();

            return ret;
        }

        public void SetWingModelId(int wingModelId)
        {
            if (wingModelId != 0)
                EquipWithType(EquipType.Wing, wingModelId);
        }

        public void SetWingLevel(int wingLevel)
        {
            var info = Wing.Get(wingLevel);
            if (info != null)
            {
                EquipWithType(EquipType.Wing, info.model);
            }
        }

        public void SetServerWingData(int serverData)
        {
            int tempValue = serverData;
            // Bit 31 is an inactive flag and the low 31 bits are the wing level: 5 equips the
            // level-5 wing, while 0x80000005 equips nothing.
            int wingLevel = tempValue & 0x7fffffff;
            int inactiveBit = tempValue & unchecked((int)0x80000000);
            bool isActivate = inactiveBit == 0 ? true : false;
            
            if (isActivate)
            {
                var info = Wing.Get(wingLevel);
                if (info != null)
                {
                    EquipWithType(EquipType.Wing, info.model);
                }
            }
        }

        public void UpdateAnimation()
        {
            if (wing != null)
            {
                var ani = wing.GetComponent<Animation>();
                // The looping run clip starts only if the wing has it and is not already playing
                // it, so repeated calls do not restart it.
                if (ani != null && !ani.IsPlaying(wingRunAni) && ani.GetClip(wingRunAni) != null)
                {
                    ani.Play(wingRunAni);
                    ani.animation[wingRunAni].wrapMode = WrapMode.Loop;
                }
            }
        }

        public void PostUIInfo(Transform uiAnchor, float uiSizeHeight, string playAnimetionName,
            WrapMode playMode = WrapMode.Loop, bool resetModelAttr = true)
        {
            if(uiAnchor != null)
            {
                m_uiAnchor = uiAnchor;
                m_uiSizeHeight=uiSizeHeight;
                if (!string.IsNullOrEmpty(playAnimetionName))
                {
                    // An empty name keeps the stored animation, which the refit below uses.
                    m_playAnimetionName=playAnimetionName;
                }
                m_playMode = playMode;

                // The stored animation name is passed, so an empty argument replays the previous
                // animation.
                ResetModelInUI(root, uiAnchor, m_playAnimetionName, playMode, resetModelAttr);
            }
        }
        
        void ResetModelInUI(Transform modelTrans, Transform anchor, string playAnimetionName, 
            WrapMode playMode = WrapMode.Loop, bool resetModelAttr = true)
        {
            // Without a model, an anchor or an animation name, nothing is moved.
            if (modelTrans == null || anchor == null || string.IsNullOrEmpty(playAnimetionName))
            {
                return;
            }
            
            //sync uimodel will be hide first time then enable it after stuff loaded
            //but hide and then enable will cause sfxs to loading again and the loaded
            //call back is not supported for UIMODEL.
            var orgPos = HUDHelper.HUD_Impossible_WorldPosition;
            // Height is the larger of body diameter and body height, or 1 without a body; it feeds
            // the anchor-to-world placement.
            var height = 1f;
            EntitySkin entity = this;
            var asyncAllPartLoaded = !isAsyncLoading;
            if (entity != null && entity.body != null)
            {
                height = Mathf.Max(entity.body.radius * 2f, entity.body.height);
            }
            // While parts are still loading, orgPos stays at HUD_Impossible_WorldPosition and,
            // when attributes are reset, the model is kept inactive below.
            if(asyncAllPartLoaded)
            {
                UIHelps.GetTargetObjectWorldPosAdjustedByUISize(anchor.gameObject, height, m_uiSizeHeight,
                    UIManager.Instance.camera, UIManager.Instance.Camera3D, ref orgPos);
            }

            modelTrans.transform.parent = anchor;
            modelTrans.position = orgPos;
            modelTrans.transform.localScale = UIHelps.GetUIRootBaseScaleToOne();
            // With resetModelAttr false, only parent, position and scale change; facing, layer,
            // visibility and animation stay as they were.
            if (resetModelAttr)
            {
                UIHelps.SetLookAtCamera(modelTrans, UIHelps.UICameraType.Camera3D);
                NGUITools.SetLayer(modelTrans.gameObject, LayerUtils.UIRole);//3D camera is used for UIModel
                modelTrans.gameObject.SetActive(asyncAllPartLoaded);//avoid invisiable part model to be displayed
                Play(playAnimetionName, playMode);
            }
        }
    }
}

/// <summary>
/// Finds the Animation component on first use and plays the weapon_anim clip each time the object
/// is enabled.
/// </summary>
public class WeaponAniTool : MonoBehaviour
{
    private Animation mAnimation;

    public Animation cachedAnimation
    {
        get
        {
            // The lookup repeats on each access while no Animation component is found.
            if (mAnimation == null)
            {
                mAnimation = this.GetComponent<Animation>();
            }
            return mAnimation;
        }
    }

    void OnEnable()
    {
        if (cachedAnimation != null)
        {
            cachedAnimation.Play("weapon_anim");
        }
    }
}

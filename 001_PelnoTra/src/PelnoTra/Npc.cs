/*
 * The scene NPC entity. InitializeCustom records the id and runs the base setup, then SyncInfo
 * shows the skin, drops the NPC onto the terrain at the server's x and z, and stores the facing
 * from the init info. LookAt can turn the NPC away from that facing, and SetToOriginalDir turns it
 * back. LoadSkin starts an async model load, with PostLoadModelInit resetting the model and
 * setting its layer, and builds an EntitySkin only when the returned handle tests true. At most
 * one mission symbol effect is tracked, and showing a new one stops the old one first.
 */
using UnityEngine;
using PelroTo;
using PelroTo.VFX;
using Common;

namespace PelnoTra
{
    /// <summary>
    /// A non-player character standing in the scene: loaded from the server's NPC list, talked to
    /// by the player, and marked over its head with a mission symbol ("?" a mission to hand in,
    /// "!" a mission to take). It keeps the facing it was placed with and can turn back to it.
    /// </summary>
    public class Npc : Character
    {
        private const string QuestionSymbolVFX = "eternal/npc_question";
        private const string ExcalmatorySymbolVFX = "eternal/npc_excalmatory";

        private int m_id;
        private Vector3 m_originalDir = Vector3.forward;
        /// <summary>
        /// Zero means no symbol is showing. CloseMissionSymbol always puts it back to zero, even
        /// when vfxPlayer is null.
        /// </summary>
        private uint m_missionSymbolVfxId = 0;

        public int id
        {
            get { return m_id; }
        }

        public float logicBodyRadius
        {
            get
            {
                // Without a skin or a body, callers get a fixed radius of 1.
                if (m_skin != null && m_skin.body)
                {
                    return m_skin.body.radius;
                }
                return 1.0f;
            }
        }

        public static void PostLoadModelInit(Transform model)
        {
            if (model != null)
            {
                UnityUtils.Reset(model);
                GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.Role, ModelComponent.Default_ModelComponent);
            }
        }

        public override string GetEquipResourcePath(EntitySkin.EquipInfoData e)
        {
            return RoleLoader.NpcInitInfo.GetResourcePath(e.id);
        }

        protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            EntitySkin skin = null;
            // Any other init info type casts to null, and LoadSkin then returns a null skin.
            RoleLoader.NpcInitInfo m = baseInfo as RoleLoader.NpcInitInfo;
            if (m != null)
            {
                ResHolder res = Scene.LoadModelAsyncEx(m, null, PostLoadModelInit, ModelLODLevel.Default, AssetLoadOption.AsyncLoadPrefabOnly);
                if (res)
                {
                    skin = new EntitySkin(this);
                    skin.Initialize((int)baseInfo.m_id, res);
                    EquipTool.MakeSuit(skin.root, EquipTool.Usage.Player);
                }
            }
            return skin;
        }

        protected override bool InitializeCustom(EntityInitInfo baseInfo)
        {
            m_vfxLODLevel = VFXLODLevel.Default;
            RoleLoader.NpcInitInfo n = baseInfo as RoleLoader.NpcInitInfo;
            m_id = (int)baseInfo.m_id;
            base.InitializeCustom(baseInfo);
            SyncInfo(n);
            return true;
        }

        /// <summary>
        /// Places the NPC where the server says, facing the way it was placed.
        /// </summary>
        public void SyncInfo(RoleLoader.NpcInitInfo initInfo)
        {
            ActiveSkin(true);
            transform.position = BaseScene.GetTerrainPosition(initInfo.m_x, initInfo.m_z);
            // SetToOriginalDir reads this stored value later, so a LookAt toward the player can be
            // undone.
            m_originalDir = initInfo.GetDirection();
            SetDirection(m_originalDir, false, false);
        }

        protected override bool SetupFSM()
        {
            m_physicsState.AddState(new PhxState_OnGround(this));
            m_physicsState.SetDefaultStateId(PhysicsState.OnGround);
            m_physicsState.Init(null);
            ResetDirection(0);

            m_fsm = new EntityFSM(this);
            m_fsm.AddState(new Idle());
            m_fsm.AddState(new Wait());
            m_fsm.AddState(new Move());
            m_fsm.AddState(new AnimPlay());
            m_fsm.SetDefaultStateId(EntityState._Begin);
            m_fsm.Init(this);
            return true;
        }

        // Turns to face a point, e.g. the player who talks to it.
        public void LookAt(Vector3 position)
        {
            // Before the skin exists, both turning methods do nothing, and the facing stays
            // unchanged.
            if (m_skin != null)
            {
                ResetDirection(position);
            }
        }

        // Turns back to the facing it was placed with.
        public void SetToOriginalDir()
        {
            if (m_skin != null)
            {
                SetDirection(m_originalDir, false, false);
            }
        }

        public void AddQuestionSymbol()
        {
            ShowMissionSymbol(QuestionSymbolVFX);
        }

        public void AddExcalmatorySymbol()
        {
            ShowMissionSymbol(ExcalmatorySymbolVFX);
        }

        public void CloseMissionSymbol()
        {
            if (m_missionSymbolVfxId != 0 && vfxPlayer != null)
            {
                vfxPlayer.Stop(m_missionSymbolVfxId);
            }
            m_missionSymbolVfxId = 0;
        }

        private void ShowMissionSymbol(string vfxPath)
        {
            // The old effect is stopped first, so switching from "!" to "?" never leaves both
            // symbols over the head. The out parameter then holds the new effect's id, which a
            // later CloseMissionSymbol stops.
            CloseMissionSymbol();
            VFXHelper.PlayEntitySlotVFX(this, vfxPath, SlotTool.Slot.Head, out m_missionSymbolVfxId, true);
        }

        /// <summary>
        /// These overrides are empty and do not call the base, so selecting or deselecting an NPC
        /// runs no code here.
        /// </summary>
        protected override void OnSelect()
        {
        }

        protected override void OnDeselect()
        {
        }
    }
}

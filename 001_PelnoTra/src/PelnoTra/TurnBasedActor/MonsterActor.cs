/*
 * Sets up a monster character for the turn-based battle view. It loads the monster model
 * asynchronously into a MonsterSkin, rebuilds the main renderers' materials, and drives the
 * monster through a small state machine and a QActionCmdController. Setup data comes from a
 * RoleLoader.MonsterInitInfo: its id looks up scale and logic radius in the Database.Monster
 * table, and its x and z place the monster on the terrain. SyncMoveSpeedStatus maps a move flag to
 * a physics state and stores the speed as a battle property.
 */
using System.Collections.Generic;
using UnityEngine;
using PelroTo;
using Common;
using Database;
using PelnoTra;

namespace PelnoTra.TurnBasedActor
{
    public class MonsterActor : Character
    {
        public override string GetEquipResourcePath(PelroTo.EntitySkin.EquipInfoData e)
        {
            return RoleLoader.MonsterInitInfo.GetResourcePath(e.id);
        }

        /// <summary>
        /// Returns null when the init info is not monster info or the ResHolder check fails, so
        /// callers must cope with a missing skin.
        /// </summary>
        protected override PelroTo.EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            PelroTo.EntitySkin skin = null;
            RoleLoader.MonsterInitInfo minfo = baseInfo as RoleLoader.MonsterInitInfo;
            if (minfo != null)
            {
                PelroTo.ResHolder rh = Scene.LoadModelAsyncEx(minfo, null, Monster.PostLoadModelInit, ModelLODLevel.Default, AssetLoadOption.AsyncLoadPrefabOnly);
                if (rh)
                {
                    skin = new MonsterSkin(this);
                    skin.Initialize((int)baseInfo.m_id, rh);
                    EquipTool.MakeSuit(skin.root, EquipTool.Usage.Player);
                }
            }
            return skin;
        }

        public override void OnEquipVisualChangeJustDone()
        {
            ResetMaterials();
        }

        public override void OnEquipVisualChanged(PelroTo.EntitySkin.EquipInfoData e)
        {
        }

        /// <summary>重设角色材质</summary>
        private void ResetMaterials()
        {
            // Renderers without a material or main texture are left alone. Each other renderer
            // gets a normal material built from its current main texture and a suffix taken from
            // its old material.
            List<Renderer> main_renderers = RoleLoader.GetMainRenderers(m_skin.root);
            if (main_renderers != null)
            {
                for (int itr = 0; itr < main_renderers.Count; itr++)
                {
                    Renderer rend = main_renderers[itr];
                    if (rend == null)
                    {
                        continue;
                    }

                    Material mat = rend.material;
                    if (mat == null)
                    {
                        continue;
                    }

                    Texture texture = mat.mainTexture;
                    if (texture == null)
                    {
                        continue;
                    }

                    rend.material = RoleLoader.LoadMaterial_Normal(texture, RoleLoader.GetSuffixByOriginMaterial(mat));
                }
            }
        }

        protected override bool InitializeCustom(EntityInitInfo baseInfo)
        {
            RoleLoader.MonsterInitInfo minfo = baseInfo as RoleLoader.MonsterInitInfo;

            base.InitializeCustom(baseInfo);

            // A new QActionCmdController is created after the base setup, and the character itself
            // is registered as the translator for its commands.
            m_controller = new QActionCmdController(this);
            m_controller.SetActionCmdTranslator(this);
            m_vfxLODLevel = VFXLODLevel.Default;

            SyncInfo(minfo);

            ResetMaterials();
            return true;
        }

        public void SyncMoveSpeedStatus(byte flag, float speed)
        {
            // Flag 0 selects flying movement and flag 1 land movement. Any other flag keeps the
            // current physics state but still stores the speed as the Movespeed battle property.
            if (flag == 0)
            {
                m_physicsState.TransTo(PhysicsState.PetMovingFly, speed);
            }
            else if (flag == 1)
            {
                m_physicsState.TransTo(PhysicsState.PetMovingLand, speed);
            }
            props.SetBattleProp(AllBattleProp.Movespeed, speed);
        }

        public void SyncInfo(RoleLoader.MonsterInitInfo initInfo)
        {
            ActiveSkin(true);

            uint mid = initInfo.m_id;
            Database.Monster monsterProto = Database.Monster.Get((int)mid);
            // Without a table row, the body scale and logic radius keep their previous values.
            if (monsterProto != null)
            {
                bodyScale = (float)monsterProto.ModelScal;
                m_logicBodyRadius = monsterProto.Radius;
            }

            transform.position = BaseScene.GetTerrainPosition(initInfo.m_x, initInfo.m_z);
            SyncMoveSpeedStatus(initInfo.m_moveStatus, initInfo.m_speed);
        }

        protected override bool SetupFSM()
        {
            // The controller is dropped here; InitializeCustom is where a QActionCmdController is
            // created.
            m_controller = null;

            m_physicsState.AddState(new PhxState_OnGround(this));
            m_physicsState.SetDefaultStateId(PhysicsState.OnGround);
            m_physicsState.Init(null);
            ResetDirection(0f);

            m_fsm = new PelroTo.EntityFSM(this);
            m_fsm.AddState(new Idle());
            m_fsm.AddState(new SimpleDead());
            m_fsm.AddState(new Wait());
            m_fsm.AddState(new SimpleMove());
            m_fsm.AddState(new AnimPlayWithEffect());
            m_fsm.AddState(new SimpleBeAttacked());

            // The state machine starts in _Begin, not in one of the six states added above.
            m_fsm.SetDefaultStateId(PelroTo.EntityState._Begin);
            m_fsm.Init(this);

            return true;
        }

        protected override void OnSelect(){}

        protected override void OnDeselect(){}
    }
}

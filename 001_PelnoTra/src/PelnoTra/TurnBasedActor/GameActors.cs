/*
 * Actor classes that give characters a loaded model, a command controller and, for pets and NPCs,
 * a state machine, all built from a typed init info; plus model-only skins for cutscenes. The
 * battle PetActor and the cutscene PlayerActor, NpcActor, MonsterActor and PetActor cast the init
 * info to their own type in LoadSkin, load the model, wrap it in a skin and apply the player suit.
 * InitializeCustom sets the VFX level, creates a QActionCmdController, and copies position and,
 * where present, properties through SyncInfo. The ActorModel classes in the PelnoTra namespace
 * load a model in their constructor and act as their own skin plugin. When visuals change, they
 * rename the root after an external cutscene actor and reapply the cutscene suit.
 */
using PelnoTra;
using Common;
using UnityEngine;
using System.Collections.Generic;
using PelroTo;

namespace PelnoTra.TurnBasedActor
{
    //战斗中的宠物actor
    public class PetActor : Character
    {
        /// <summary>
        /// Pet id, copied from the init info's m_id in InitializeCustom.
        /// </summary>
        public int id;

        public override string GetEquipResourcePath(PelroTo.EntitySkin.EquipInfoData e)
        {
            // Resolves the equip resource path through the pet init info, using the item's id.
            return RoleLoader.PetInitInfo.GetResourcePath(e.id);
        }

        //-----------------------------------------------------------------------------
        private static void PostLoadModelInit(Transform model)
        {
            if (model != null)
            {
                UnityUtils.Reset(model);
                GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.Role,
                    ModelComponent.Light | ModelComponent.Collider | ModelComponent.Animator);
            }
        }
        //-----------------------------------------------------------------------------
        protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            EntitySkin skin = null;
            // Any other init info type yields a null skin.
            RoleLoader.PetInitInfo p = baseInfo as RoleLoader.PetInitInfo;
            if (p != null)
            {
                // Asks the scene for the pet model, loading only the prefab asynchronously, and
                // hands over PostLoadModelInit to set it up. If the returned holder tests false,
                // no skin is built and null is returned.
                ResHolder res = Scene.LoadModelAsyncEx(
                    p,
                    null,
                    PostLoadModelInit, ModelLODLevel.Default, AssetLoadOption.AsyncLoadPrefabOnly);

                if (res)
                {

                    skin = new PetSkin(this);
                    skin.Initialize((int)baseInfo.m_id, res);

                    EquipTool.MakeSuit(skin.root, EquipTool.Usage.Player);
                }

            }
            return skin;
        }


        //-----------------------------------------------------------------------------
        protected void InitCommon()
        {
            // Shared setup: the default VFX level, and a command controller that uses this actor
            // as its action command translator.
            m_vfxLODLevel = VFXLODLevel.Default;
            m_controller = new QActionCmdController(this);
            m_controller.SetActionCmdTranslator(this);
        }

        protected override bool InitializeCustom(EntityInitInfo baseInfo)
        {
            id = (int)baseInfo.m_id;
            // The controller and VFX level are set before the base initialization runs.
            InitCommon();
            base.InitializeCustom(baseInfo);

            if (baseInfo != null)
            {
                // The cast yields null for a non-pet init info, and SyncInfo reads its fields
                // directly, so a pet init info is required here.
                RoleLoader.PetInitInfo p = baseInfo as RoleLoader.PetInitInfo;
                SyncInfo(p);
            }

            return true;
        }

        //------------------------------------------------------------------
        public void SyncInfo(RoleLoader.PetInitInfo initInfo)
        {
            // Activates the skin and places the pet at height 0 on the given x and z; the height
            // is not sampled from the terrain as it is for the cutscene player, NPC and monster.
            // It sets move speed and name only if props exist, and takes the body radius from a
            // CharacterController when the object has one.
            ActiveSkin(true);

            //position
            transform.position = new Vector3(initInfo.m_x, 0, initInfo.m_z);

            //props
            if (props != null)
            {
                props.SetBattleProp(AllBattleProp.Movespeed, initInfo.m_speed);
                props.SetBaseProp(RolebaseAttribute.Name, initInfo.m_name);
            }

            //body collider
            CharacterController c = transform.GetComponent<CharacterController>();
            if (c != null)
            {
                m_logicBodyRadius = c.radius;
            }

        }

        //-----------------------------------------------------------------------------
        public override void OnEquipVisualChangeJustDone()
        {
        }

        //-----------------------------------------------------------------------------
        public override void OnEquipVisualChanged(PelroTo.EntitySkin.EquipInfoData e)
        {

        }

        //-----------------------------------------------------------------------------
        protected override bool SetupFSM()
        {
            // Clears the controller reference, then registers the OnGround physics state as the
            // only and default physics state. The entity FSM below gets EntityState._Begin as its
            // default id.
            m_controller = null;
            m_physicsState.AddState(new PhxState_OnGround(this));

            //设置初始状态
            m_physicsState.SetDefaultStateId(PhysicsState.OnGround);
            m_physicsState.Init(null);
            ResetDirection(0);

            //初始化Fsm
            m_fsm = new EntityFSM(this);
            // Pet battle states: idle, dead, wait, move, animation with effects, and being
            // attacked. The cutscene PetActor further down uses BeAttacked in place of
            // SimpleBeAttacked.
            m_fsm.AddState(new Idle());
            m_fsm.AddState(new SimpleDead());
            m_fsm.AddState(new Wait());
            m_fsm.AddState(new SimpleMove());
            m_fsm.AddState(new AnimPlayWithEffect());
            m_fsm.AddState(new SimpleBeAttacked());
            m_fsm.SetDefaultStateId(EntityState._Begin);
            m_fsm.Init(this);
            return true;
        }

        //-----------------------------------------------------------------------------
        protected override void OnSelect()
        {
        }
        protected override void OnDeselect()
        {
        }
    }

}

namespace PelnoTra.Cutscene
{
    public class PlayerActor : Player
    {

        //延迟设置模型
        private static void PostLoadModelInit(Transform model)
        {
            // Player model setup adds a shadow to the light, collider and animator components that
            // pets get.
            if (model != null)
            {
                UnityUtils.Reset(model);
                GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.Role,
                    ModelComponent.Shadow | ModelComponent.Light | ModelComponent.Collider | ModelComponent.Animator);
            }
        }

        //-----------------------------------------------------------------------------
        protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            EntitySkin skin = null;
            RoleLoader.PlayerInitInfo p = baseInfo as RoleLoader.PlayerInitInfo;
            if (p != null)
            {
                //load body
                Career career = (Career)p.m_career;

                // Unlike the other actors, the body comes from the career's default model. It is
                // set up right here by PostLoadModelInit rather than passed as a load callback.
                ResHolder res = EquipTool.EquipDefaultModel(career, true, ModelLODLevel.Default);

                if (res)
                {
                    //init body
                    PostLoadModelInit(res);

                    skin = new RoleSkin(career, this);
                    // The skin id is 0 for players, where the other actors pass the init info's
                    // m_id.
                    skin.Initialize(0, res);

                    //material
                    RoleLoader.LoadNormalMaterial(skin.root);

                    //suit
                    EquipTool.MakeSuit(skin.root, EquipTool.Usage.Player);
                }

            }

            return skin;
        }

        //-----------------------------------------------------------------------------
        protected void InitCommon()
        {
            m_vfxLODLevel = VFXLODLevel.Default;
            m_controller = new QActionCmdController(this);
            m_controller.SetActionCmdTranslator(this);
        }

        //-----------------------------------------------------------------------------
        protected override bool InitializeCustom(EntityInitInfo baseInfo)
        {
            // Order: controller first, then base init, then properties and equips from the player
            // info, and last the normal material over the whole transform.
            InitCommon();
            base.InitializeCustom(baseInfo);

            if (baseInfo != null)
            {
                // A player init info is required, because SyncInfo reads its fields without a null
                // check.
                RoleLoader.PlayerInitInfo p = baseInfo as RoleLoader.PlayerInitInfo;
                SyncInfo(p);

                //load body
                SyncVisualEquips(p);
            }

            // Applied even when baseInfo is null.
            RoleLoader.LoadNormalMaterial(transform);
            return true;
        }

        //-----------------------------------------------------------------------------
        public void SyncInfo(RoleLoader.PlayerInitInfo initInfo)
        {
            // Places the player on the terrain at x and z. It copies role id, speed, name, career
            // and mount model id into props and refreshes visual equips. It mounts by m_mountID
            // whether or not props exist.
            ActiveSkin(true);

            //position
            transform.position = BaseScene.GetTerrainPosition(initInfo.m_x, initInfo.m_z);

            //props
            if (props != null)
            {
                props.id = initInfo.m_roleID;

                props.SetBattleProp(AllBattleProp.Movespeed, initInfo.m_speed);
                props.SetBaseProp(RolebaseAttribute.Name, initInfo.m_name);
                props.SetBaseProp(RolebaseAttribute.Career, (int)initInfo.m_career);
                props.SetBaseProp(RolebaseAttribute.MountModelID, initInfo.m_mountID);

                SyncVisualEquips(initInfo);
            }


            //mounts
            MountUp(initInfo.m_mountID);
        }

        public override void OnEquipVisualChangeJustDone()
        {
            // Restores the normal material on the whole hierarchy after each equip visual change.
            RoleLoader.LoadNormalMaterial(transform);
        }

        public override void OnEquipVisualChanged(PelroTo.EntitySkin.EquipInfoData e)
        {

        }

        //-----------------------------------------------------------------------------
        protected override void OnSelect()
        {

        }

        //-----------------------------------------------------------------------------
        protected override void OnDeselect()
        {

        }
    }
}

namespace PelnoTra.Cutscene
{
    public class NpcActor : Character
    {

        public override string GetEquipResourcePath(PelroTo.EntitySkin.EquipInfoData e)
        {
            // Equip resource paths resolve through the NPC init info.
            return RoleLoader.NpcInitInfo.GetResourcePath(e.id);
        }

        protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            EntitySkin skin = null;
            RoleLoader.NpcInitInfo m = baseInfo as RoleLoader.NpcInitInfo;
            if (m != null)
            {
                // Npc.PostLoadModelInit sets up the loaded model here, in place of a local
                // callback.
                ResHolder res = Scene.LoadModelAsyncEx(
                    m,
                    null,
                    Npc.PostLoadModelInit, ModelLODLevel.Default, AssetLoadOption.AsyncLoadPrefabOnly);

                if (res)
                {

                    // A plain EntitySkin wraps NPC models, while players, monsters and pets use
                    // their own skin types.
                    skin = new EntitySkin(this);
                    skin.Initialize((int)baseInfo.m_id, res);

                    EquipTool.MakeSuit(skin.root, EquipTool.Usage.Player);
                }

            }

            return skin;
        }

        protected override bool InitializeCustom(EntityInitInfo baseInfo)
        {
            // Unlike the player and pet actors, the controller is created after
            // base.InitializeCustom. SyncInfo gets the cast result unchecked, so an NPC init info
            // is required.
            m_vfxLODLevel = VFXLODLevel.Default;
            RoleLoader.NpcInitInfo n = baseInfo as RoleLoader.NpcInitInfo;
            base.InitializeCustom(baseInfo);
            m_controller = new QActionCmdController(this);
            m_controller.SetActionCmdTranslator(this);
            SyncInfo(n);

            return true;
        }

        //------------------------------------------------------------------
        public void SyncInfo(RoleLoader.NpcInitInfo initInfo)
        {
            // For NPCs, only activation and terrain position are synced.
            ActiveSkin(true);
            transform.position = BaseScene.GetTerrainPosition(initInfo.m_x, initInfo.m_z);
        }

        protected override bool SetupFSM()
        {
            // NPCs get the OnGround physics state and four FSM states (idle, wait, move and
            // animation play), with no death or hit states.
            m_controller = null;
            m_physicsState.AddState(new PhxState_OnGround(this));

            //设置初始状态
            m_physicsState.SetDefaultStateId(PhysicsState.OnGround);
            m_physicsState.Init(null);
            ResetDirection(0);

            //初始化Fsm
            m_fsm = new EntityFSM(this);
            m_fsm.AddState(new Idle());
            m_fsm.AddState(new Wait());
            m_fsm.AddState(new Move());
            m_fsm.AddState(new AnimPlay());
            m_fsm.SetDefaultStateId(EntityState._Begin);
            m_fsm.Init(this);
            return true;
        }

        protected override void OnSelect()
        {

        }
        protected override void OnDeselect()
        {

        }
    }

    /// <summary>
    /// 剧情怪物
    /// </summary>
    public class MonsterActor : Character
    {
        public override string GetEquipResourcePath(PelroTo.EntitySkin.EquipInfoData e)
        {
            return RoleLoader.MonsterInitInfo.GetResourcePath(e.id);
        }

        protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            EntitySkin skin = null;
            RoleLoader.MonsterInitInfo m = baseInfo as RoleLoader.MonsterInitInfo;
            if (m != null)
            {
                // Monster.PostLoadModelInit prepares the model; if the holder tests false, the
                // skin stays null.
                ResHolder res = Scene.LoadModelAsyncEx(
                    m,
                    null,
                    Monster.PostLoadModelInit, ModelLODLevel.Default, AssetLoadOption.AsyncLoadPrefabOnly);

                if (res)
                {

                    skin = new MonsterSkin(this);
                    skin.Initialize((int)baseInfo.m_id, res);

                    EquipTool.MakeSuit(skin.root, EquipTool.Usage.Player);
                }

            }
            return skin;
        }

        public override void OnEquipVisualChangeJustDone()
        {
            // Reapplies the normal materials after any equip visual change.
            ResetMaterials();
        }

        //-----------------------------------------------------------------------
        public override void OnEquipVisualChanged(PelroTo.EntitySkin.EquipInfoData e)
        {
           
        }

        //----------------------------------------------------------
        private void ResetMaterials()
        {
            // Walks the main renderers of the skin root. For each renderer whose material has a
            // main texture, it swaps in the normal material built from that texture and a suffix
            // taken from the old material. Null lists, renderers, materials or textures are
            // skipped.
            List<Renderer> list = RoleLoader.GetMainRenderers(m_skin.root);
            if (list != null)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    Renderer r = list[i];
                    if (r != null)
                    {
                        Material m = r.material;
                        if (m != null)
                        {
                            Texture t = m.mainTexture;
                            if (t != null)
                            {
                                string suffix = RoleLoader.GetSuffixByOriginMaterial(m);
                                r.material = RoleLoader.LoadMaterial_Normal(t, suffix);
                            }
                        }
                    }
                }
            }
        }

        protected override bool InitializeCustom(EntityInitInfo baseInfo)
        {

            // Base init runs before the controller is created. SyncInfo then sets scale, radius,
            // position and speed, and ResetMaterials runs last so the loaded renderers get the
            // normal material.
            RoleLoader.MonsterInitInfo m = baseInfo as RoleLoader.MonsterInitInfo;
            base.InitializeCustom(baseInfo);
            m_controller = new QActionCmdController(this);
            m_controller.SetActionCmdTranslator(this);
            m_vfxLODLevel = VFXLODLevel.Default;
            SyncInfo(m);
            ResetMaterials();
            return true;
        }

        //------------------------------------------------------------------
        public void SyncMoveSpeedStatus(byte flag, float speed)
        {
            // Flag 0 moves the physics state to Land and flag 1 to Fly, both with the given speed;
            // any other flag leaves the physics state alone. The speed is stored as move speed in
            // every case, so flag 2 with speed 3.5 only sets the property.
            if (flag == 0)
            {
                m_physicsState.TransTo(PhysicsState.Land, speed);
            }
            else if (flag == 1)
            {
                m_physicsState.TransTo(PhysicsState.Fly, speed);
            }
            props.SetBattleProp(AllBattleProp.Movespeed, speed);
        }

        //------------------------------------------------------------------
        public void SyncInfo(RoleLoader.MonsterInitInfo initInfo)
        {
            ActiveSkin(true);

            uint monsterId = initInfo.m_id;
            // Scale and radius come from the monster database row for m_id; if there is no row,
            // the previous values stay.
            Database.Monster m = Database.Monster.Get((int)monsterId);
            if (m != null)
            {
                bodyScale = (float)m.ModelScal;
                m_logicBodyRadius = m.Radius;
            }

            //position
            transform.position = BaseScene.GetTerrainPosition(initInfo.m_x, initInfo.m_z);

            //move speed
            SyncMoveSpeedStatus(initInfo.m_moveStatus, initInfo.m_speed);
        }

        protected override void OnSelect()
        {

        }

        protected override void OnDeselect()
        {

        }

    }

    public class PetActor : Character
    {
        public int id;

        //-----------------------------------------------------------------------------
        private static void PostLoadModelInit(Transform model)
        {
            // Same component setup as the battle pet: light, collider and animator, with no
            // shadow.
            if (model != null)
            {
                UnityUtils.Reset(model);
                GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.Role,
                    ModelComponent.Light | ModelComponent.Collider | ModelComponent.Animator);
            }
        }

        //-----------------------------------------------------------------------------
        protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            EntitySkin skin = null;
            RoleLoader.PetInitInfo p = baseInfo as RoleLoader.PetInitInfo;
            if (p != null)
            {
                ResHolder res = Scene.LoadModelAsyncEx(
                    p,
                    null,
                    PostLoadModelInit, ModelLODLevel.Default, AssetLoadOption.AsyncLoadPrefabOnly);

                if (res)
                {
                    skin = new PetSkin(this);
                    skin.Initialize((int)baseInfo.m_id, res);

                    EquipTool.MakeSuit(skin.root, EquipTool.Usage.Player);
                }
            }
            return skin;
        }

        //-----------------------------------------------------------------------------
        protected void InitCommon()
        {
            m_vfxLODLevel = VFXLODLevel.Default;
            m_controller = new QActionCmdController(this);
            m_controller.SetActionCmdTranslator(this);
        }

        protected override bool InitializeCustom(EntityInitInfo baseInfo)
        {
            // Same order as the battle PetActor: id, controller, base init, then SyncInfo.
            id = (int)baseInfo.m_id;
            InitCommon();
            base.InitializeCustom(baseInfo);

            if (baseInfo != null)
            {
                RoleLoader.PetInitInfo p = baseInfo as RoleLoader.PetInitInfo;
                SyncInfo(p);
            }

            return true;
        }

        //------------------------------------------------------------------
        public void SyncInfo(RoleLoader.PetInitInfo initInfo)
        {
            // As for the battle pet, the y coordinate is fixed at 0, but no body radius is read
            // here.
            ActiveSkin(true);

            //position
            transform.position = new Vector3(initInfo.m_x, 0, initInfo.m_z);

            //props
            if (props != null)
            {
                props.SetBattleProp(AllBattleProp.Movespeed, initInfo.m_speed);
                props.SetBaseProp(RolebaseAttribute.Name, initInfo.m_name);
            }
        }

        //-----------------------------------------------------------------------------
        public override void OnEquipVisualChangeJustDone()
        {
        }

        //-----------------------------------------------------------------------------
        public override void OnEquipVisualChanged(PelroTo.EntitySkin.EquipInfoData e)
        {
        }

        //-----------------------------------------------------------------------------
        protected override bool SetupFSM()
        {
            // Same physics and FSM setup as the battle pet, except that BeAttacked replaces
            // SimpleBeAttacked.
            m_controller = null;
            m_physicsState.AddState(new PhxState_OnGround(this));

            //设置初始状态
            m_physicsState.SetDefaultStateId(PhysicsState.OnGround);
            m_physicsState.Init(null);
            ResetDirection(0);

            //初始化Fsm
            m_fsm = new EntityFSM(this);
            m_fsm.AddState(new Idle());
            m_fsm.AddState(new SimpleDead());
            m_fsm.AddState(new Wait());
            m_fsm.AddState(new SimpleMove());
            m_fsm.AddState(new AnimPlayWithEffect());
            m_fsm.AddState(new BeAttacked());
            m_fsm.SetDefaultStateId(EntityState._Begin);
            m_fsm.Init(this);
            return true;
        }

        //-----------------------------------------------------------------------------
        protected override void OnSelect()
        {
        }
        protected override void OnDeselect()
        {
        }
    }
}

namespace PelnoTra
{
    public class PlayerActorModel : RoleSkin, IEntitySkinPlugin
    {
        /// <summary>
        /// Built with no body equip id, so Initialize starts from the hidden placeholder holder.
        /// </summary>
        public PlayerActorModel(global::Career career)
            : base(career, null)
        {
            // The object sets itself as the plugin before Initialize, so any plugin call the base
            // skin makes from then on lands on this object.
            m_plugin = this;
            Initialize(0);
        }

        /// <summary>
        /// Weapon and offhand are equipped after the body, and only for non-zero ids. For example,
        /// (career, 0, 12, 0) equips only offhand 12.
        /// </summary>
        public PlayerActorModel(global::Career career, int weaponId, int offhandId, int mainBodyId)
            : base(career, null)
        {
            m_plugin = this;
            Initialize(mainBodyId);
            if(weaponId != 0)
            {
                Equip(weaponId, null);
            }

            if(offhandId != 0)
            {
                Equip(offhandId, null);
            }
        }

        /// <summary>
        /// Cutscene player setup: shadow, collider and animator components, then the cutscene suit.
        /// </summary>
        private static void PostLoadModelInit(Transform model)
        {
            if (model != null)
            {
                UnityUtils.Reset(model);
                GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.Role,
                    ModelComponent.Shadow | ModelComponent.Collider | ModelComponent.Animator);
                EquipTool.MakeSuit(model, EquipTool.Usage.Cutscene);
            }
        }

        //--------------------------------------------
        public void OnEquipVisualChanged(PelroTo.EntitySkin.EquipInfoData e)
        {
            // When e.type is 0 and userData is an ExternalActor, the root takes that actor's name.
            // The cutscene suit is reapplied in either case, as long as a root exists.
            if (root != null)
            {
                if (e.type == 0 && e.userData != null)
                {
                    USSeqActorRoot.ExternalActor ea = e.userData as USSeqActorRoot.ExternalActor;
                    if (ea != null)
                    {
                        root.name = ea.name;
                    }
                }
                EquipTool.MakeSuit(root, EquipTool.Usage.Cutscene);
            }

        }

        public void OnEquipChanged(PelroTo.EntitySkin.EquipInfoData e)
        {

        }

        public void OnEquipVisualChangeJustDone()
        {
        }

        public string GetEquipResourcePath(PelroTo.EntitySkin.EquipInfoData e)
        {
            // This model never resolves equip paths: any call throws NotImplementedException with
            // the class name.
            throw new System.NotImplementedException("you should not call this interface for this class: " + this.GetType().Name);
        }

        private bool Initialize(int mainBodyId)
        {
            // Starts from a hidden-LOD holder. A non-zero body id tries that equip's model at
            // hidden LOD, and if the holder then tests false, the career's default model is loaded
            // at default LOD.
            ResHolder res = new ResHolder(ModelLODLevel.Hide, null, null, false, 0);

            if (mainBodyId != 0)
            {
                res = EquipTool.LoadPlayerEquipModel(EquipTool.GetEquipModel(mainBodyId), true, ModelLODLevel.Hide);
            }

            if(!res)
            {
                res = EquipTool.EquipDefaultModel(m_career, false, ModelLODLevel.Default);
            }
            
            // Setup, including the cutscene suit, runs on whichever holder was kept.
            PostLoadModelInit(res);

            bool ret = Initialize(mainBodyId, res);
            EquipInfo startEquip = Get(EquipType.Body);
            // When the body came in at hidden LOD and is not already dirty, Body and
            // Body_EnhanceVFX are marked dirty before Update runs.
            if (startEquip.dirty == 0 && res.lod == ModelLODLevel.Hide)
            {
                Dirty(EquipType.Body);
                DirtyLast(EquipType.Body_EnhanceVFX);
            }

            Update();
            return ret;
        }
    }

    public class NpcActorModel : EntitySkin, IEntitySkinPlugin
    {
        public NpcActorModel(int id)
            : base(null)
        {
            m_plugin = this;
            // A fresh NPC init info that carries only the id drives the async prefab load.
            RoleLoader.NpcInitInfo n = new RoleLoader.NpcInitInfo();
            n.m_id = (uint)id;
            ResHolder res = Scene.LoadModelAsyncEx(
                n,
                null,
                PostLoadModelInit, ModelLODLevel.Default, AssetLoadOption.AsyncLoadPrefabOnly);
            Initialize(id, res);
            // Suit and monster materials are applied only if Initialize produced a root.
            if (root != null)
            {
                EquipTool.MakeSuit(root, EquipTool.Usage.Cutscene);
                RoleLoader.ResetMonsterMaterials(root);
            }
        }

        private static void PostLoadModelInit(Transform model)
        {
            if (model != null)
            {
                UnityUtils.Reset(model);
                GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.Role,
                    ModelComponent.Shadow | ModelComponent.Collider | ModelComponent.Animator);
            }
        }

        //--------------------------------------------
        public void OnEquipVisualChanged(PelroTo.EntitySkin.EquipInfoData e)
        {
            // Same rename rule as the other cutscene models: with type 0 and an ExternalActor in
            // userData, the root is named after that actor; the suit is then reapplied.
            if (e.type == 0 && e.userData != null)
            {
                USSeqActorRoot.ExternalActor ea = e.userData as USSeqActorRoot.ExternalActor;
                if (ea != null)
                {
                    root.name = ea.name;
                }
            }
            EquipTool.MakeSuit(root, EquipTool.Usage.Cutscene);
        }

        public void OnEquipChanged(PelroTo.EntitySkin.EquipInfoData e)
        {

        }

        public void OnEquipVisualChangeJustDone()
        {
            // NPC models reuse the monster material reset after their visuals change.
            RoleLoader.ResetMonsterMaterials(root);
        }

        public string GetEquipResourcePath(PelroTo.EntitySkin.EquipInfoData e)
        {
            return RoleLoader.NpcInitInfo.GetResourcePath(e.id);
        }
    }

    public class MonsterActorModel : MonsterSkin, IEntitySkinPlugin
    {
        public MonsterActorModel(int id)
            :base(null)
        {
            m_plugin = this;
            RoleLoader.MonsterInitInfo nm = new RoleLoader.MonsterInitInfo();
            nm.m_id = (uint)id;
            // Loads by a monster init info that holds only the id, then applies the cutscene suit
            // and monster materials to the root.
            ResHolder res = Scene.LoadModelAsyncEx(
                nm,
                null,
                PostLoadModelInit, ModelLODLevel.Default, AssetLoadOption.AsyncLoadPrefabOnly);
            Initialize(id, res);
            EquipTool.MakeSuit(root, EquipTool.Usage.Cutscene);
            RoleLoader.ResetMonsterMaterials(root);
        }

        private static void PostLoadModelInit(Transform model)
        {
            if (model != null)
            {
                UnityUtils.Reset(model);
                GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.Role,
                    ModelComponent.Shadow | ModelComponent.Collider | ModelComponent.Animator);
               
            }
        }

        //--------------------------------------------
        public void OnEquipVisualChanged(PelroTo.EntitySkin.EquipInfoData e)
        {
            if (e.type == 0 && e.userData != null)
            {
                USSeqActorRoot.ExternalActor ea = e.userData as USSeqActorRoot.ExternalActor;
                if (ea != null)
                {
                    root.name = ea.name;
                }
            }
            EquipTool.MakeSuit(root, EquipTool.Usage.Cutscene);
        }

        public void OnEquipChanged(PelroTo.EntitySkin.EquipInfoData e)
        {

        }

        public void OnEquipVisualChangeJustDone()
        {
            RoleLoader.ResetMonsterMaterials(root);
        }

        public string GetEquipResourcePath(PelroTo.EntitySkin.EquipInfoData e)
        {
            return RoleLoader.MonsterInitInfo.GetResourcePath(e.id);
        }
    }

    public class PetActorModel : PetSkin, IEntitySkinPlugin
    {
        public PetActorModel(int id)
            :base(null)
        {
            m_plugin = this;
            RoleLoader.PetInitInfo np = new RoleLoader.PetInitInfo();
            np.m_id = (uint)id;
            ResHolder res = Scene.LoadModelAsyncEx(
                np,
                null,
                PostLoadModelInit, ModelLODLevel.Default, AssetLoadOption.AsyncLoadPrefabOnly);
            // Pets get the cutscene suit at construction, but the monster material reset only
            // after equip visuals change.
            Initialize(id, res);
            EquipTool.MakeSuit(root, EquipTool.Usage.Cutscene);
        }

        private static void PostLoadModelInit(Transform model)
        {
            if (model != null)
            {
                UnityUtils.Reset(model);
                GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.Role,
                    ModelComponent.Shadow | ModelComponent.Collider | ModelComponent.Animator);
            }
        }

        //--------------------------------------------
        public void OnEquipVisualChanged(PelroTo.EntitySkin.EquipInfoData e)
        {
            if (e.type == 0 && e.userData != null)
            {
                USSeqActorRoot.ExternalActor ea = e.userData as USSeqActorRoot.ExternalActor;
                if (ea != null)
                {
                    root.name = ea.name;
                }
            }
            EquipTool.MakeSuit(root, EquipTool.Usage.Cutscene);
        }

        public void OnEquipChanged(PelroTo.EntitySkin.EquipInfoData e)
        {

        }

        public void OnEquipVisualChangeJustDone()
        {
            RoleLoader.ResetMonsterMaterials(root);
        }

        public string GetEquipResourcePath(PelroTo.EntitySkin.EquipInfoData e)
        {
            // Equip paths resolve through the pet init info.
            return RoleLoader.PetInitInfo.GetResourcePath(e.id);
        }
    }

}

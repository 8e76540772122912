/*
 * Drives a pet entity that follows a host character: it loads the pet's model, sets up its skills,
 * behavior tree and state machine, and keeps its sleep, mount and death status in step with the
 * scene's cached death messages. InitializeCustom runs setup in a fixed order: host, base init,
 * type, controller, behavior tree, synced info, skills, then follow slot. Update ticks skills,
 * runs the behavior tree for local pets and counts down the mount-ready flag. When a local, living
 * pet with a host is torn down, Uninitialize packs its caches, skill component and transform into
 * a PetData, which ReLoadCachedObject restores. GetMovePos turns the pet's slot index into a point
 * beside or behind the host.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Common;
using Network.Messages;
using Game;
using PelroTo;
using PelroTo.VFX;
using PelnoTra.PetFSM;

namespace PelnoTra
{
    /// <summary>
    /// A Character tied to a host through m_hostCode. Most local-only work is gated on m_local,
    /// which is copied from the host's IsLocal when the host is resolved: skill setup, appear
    /// effects, slot assignment and behavior tree ticking.
    /// </summary>
    public class Pet : Character
    {
        /// <summary>
        /// InitPetType casts the Pet table's PetType column straight to this enum, so table values
        /// must match these numbers; UnDefine remains when no table row is found.
        /// </summary>
        public enum PetType
        {
                                   UnDefine    =-1,
            [Common.Label("0")]    SystemPet   = 0,
            [Common.Label("1")]    SkillPet    = 1,
                                   /// <summary>
                                   /// System pets are the lasting ones (skill pets are summoned for a while).
                                   /// </summary>
                                   Durable = SystemPet,
        }



        /// <summary>
        /// Seconds the mount-ready flag stays raised; UpdateReadMount compares the time summed in
        /// m_readyForMountTimeMark against it.
        /// </summary>
        private const float m_readForMountWait = 1;
        public const int    PosYMark = 5;
        /// <summary>
        /// Lateral spacing unit between follow slots in GetMovePos; it also scales the body radius
        /// for the selection ring shown on pets not owned by the local player.
        /// </summary>
        public const float  PosXInterval = 1.5f;
        public const float  PosYInterval = 1.0f;

        /// <summary>
        /// Pet table id, taken from the init info in SyncInfo or from props.id on reload; used for
        /// table lookups and to filter MountAndPet signals meant for other pets.
        /// </summary>
        public int      id;
        public PetType  petType = PetType.UnDefine;

        /// <summary>
        /// Raised by callers through isReadyForMountOn and dropped automatically one second later,
        /// or at once when the pet mounts.
        /// </summary>
        bool                    m_isReadyForMountOn;
        float                   m_readyForMountTimeMark;
        uint                    m_vfxAsyncGUID;
        /// <summary>
        /// Filled by PlayEntitySlotsVFX with the ids of the appear effects so HandleForMountUp can
        /// stop them.
        /// </summary>
        List<uint>              m_appearVfxIds = new List<uint>();
        public uint             m_vfxId;

        PelnoTra.PetBT.Blackboard    m_blackboard;               
        PelnoTra.PetBT.PetBT         m_behaviorTree;             
        Character       m_hostEntity;               
        ulong           m_hostCode;                 
        /// <summary>
        /// Follow-slot index used by GetMovePos; -1 means no slot is held and the pet stands on the
        /// host's position.
        /// </summary>
        int             m_posIndexId = -1;          
        protected PetSkillComponent  m_skills;      
        /// <summary>
        /// Copied from the host's IsLocal in InitializeHostEntity and cleared by CancelLocal.
        /// </summary>
        bool            m_local;                    
        /// <summary>
        /// Set by ReInitializeCustom; nothing in this class clears it.
        /// </summary>
        bool            m_reInit;                   
        public bool isReadyForMountOn
        {
            get { return m_isReadyForMountOn; }
            // Resetting the timer on every set means each raise starts a fresh one-second window.
            set { m_isReadyForMountOn = value; m_readyForMountTimeMark = .0f; }
        }

        /// <summary>
        /// True when the FSM entity is in the Sleep state, or when the scene's dead cache holds a
        /// sleep-marked message for this code with the current life index. A cached message from an
        /// earlier life never counts, which is how RemoveDontHandleSleepState cancels it.
        /// </summary>
        public bool isSleep                            
        {
            get
            {
                if (IsXState(PelroTo.EntityState.Sleep)) return true;
                if (scene != null)
                {
                    var caches = scene.deadCaches;
                    if (caches != null)
                    {
                        // Walks the whole list, because several cached messages may exist for the
                        // same code across lives.
                        for(LinkedListNode<Scene.CacheDeadMsg> msg = caches.First;  msg != null ; msg = msg.Next)
                        {
                            if (msg.Value.m_msg.m_deadActorCode == code)
                            {
                                    if (msg.Value.m_isSleep && msg.Value.m_lifeIndex == m_lifeIndex)  return true;
                            }

                        }

                    }

                }

                return false;
            }

        }

        public bool mounted                            
        {
            get { return  IsXState(PelroTo.EntityState.Mount); }
        }



        /// <summary>
        /// Equip resources for pets are resolved through PetInitInfo by the equip id alone.
        /// </summary>
        public override string GetEquipResourcePath(EntitySkin.EquipInfoData e)
        {
            return RoleLoader.PetInitInfo.GetResourcePath(e.id);
        }

        /// <summary>
        /// Passed as the post-load callback to LoadModelAsyncEx; it resets the loaded model's
        /// transform and then initializes it on the Role layer.
        /// </summary>
        public static void PostLoadModelInit(UnityEngine.Transform model)
        {
            if (model != null)
            {
                UnityUtils.Reset(model);
                
                // The mask removes the Skeleton flag from the default component set, so every
                // default component except the skeleton is initialized.
                GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.Role, ModelComponent.Default_ModelComponent & ~ModelComponent.Skeleton);
            }
        }

        /// <summary>
        /// Rebuilds each main renderer's material from its current main texture, with a suffix
        /// derived from the old material. Renderers without a material or texture keep theirs. Runs
        /// at init and again after each equip visual change, because a new model brings new
        /// materials.
        /// </summary>
        void ResetMaterials()
        {
            List<UnityEngine.Renderer> renderers = RoleLoader.GetMainRenderers(m_skin.root);

            if (renderers != null)
            {
                for (int i = 0; i < renderers.Count; i++)
                {
                    UnityEngine.Renderer renderer = renderers[i];

                    if (renderer != null)
                    {
                        // In Unity, reading renderer.material gives this renderer its own material
                        // instance, so the replacement below affects only this pet.
                        UnityEngine.Material mat = renderer.material;

                        if (mat != null)
                        {
                            UnityEngine.Texture texture = mat.mainTexture;

                            if (texture != null)
                            {
                                var suffix = RoleLoader.GetSuffixByOriginMaterial(mat);
                                
                                renderer.material = RoleLoader.LoadMaterial_Normal(texture, suffix);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when baseInfo is not a PetInitInfo or no model resource is obtained. The
        /// LOD level is chosen by the scene from the pet's code, its host and its ground position,
        /// and the same level is stored on the skin.
        /// </summary>
        protected override EntitySkin LoadSkin( PelroTo.EntityInitInfo baseInfo )
        {
            EntitySkin skin = null;

            RoleLoader.PetInitInfo info = baseInfo as RoleLoader.PetInitInfo;

            if (info != null)
            {
                // Uses x and z, the ground-plane coordinates; height is not part of the LOD
                // choice.
                UnityEngine.Vector2 pos =  new UnityEngine.Vector2( info.m_x , info.m_z );

                PelroTo.ModelLODLevel lv = this.scene.GetPetInitLOD(info.m_code , info.m_host , pos);

                PelroTo.ResHolder  modelRes = Scene.LoadModelAsyncEx(info, null,new GameAssetsLoader.PostLoadModelInit( PostLoadModelInit), lv, AssetLoadOption.AsyncLoadPrefabOnly);

                if (modelRes)
                {
                    skin = new PetSkin(this);
                    skin.lod = lv;
                    skin.Initialize( (int)baseInfo.m_id, modelRes );

                    EquipTool.MakeSuit(skin.root,EquipTool.Usage.Role);
                }
            }

            return skin;
        }


        /// <summary>
        /// baseInfo is used as a PetInitInfo without a null check, so callers must pass that type.
        /// The order matters. InitHost sets m_local, which the IsLocal checks in later steps read.
        /// InitComon creates m_controller, which InitializeBT gives to the blackboard. InitPetType
        /// must run before InitSkillComponent, which branches on petType.
        /// </summary>
        protected override bool InitializeCustom(PelroTo.EntityInitInfo baseInfo)
        {
            RoleLoader.PetInitInfo info = baseInfo as RoleLoader.PetInitInfo;
            InitHost(info.m_host);
            base.InitializeCustom(baseInfo);
            
            
            InitPetType((int)baseInfo.m_id);
            InitComon();
            InitializeBT();
            // Sets id from the init info; InitSystemPetSkills and PlayAppearVFX read id
            // afterwards. It also re-runs InitHost, which restores the VFX LOD level that
            // InitComon just reset to Default.
            SyncInfo(info);
            InitSkillComponent(info);
            InitPosIndex();
            RegisteredRoleDeadEvent();
            RegisteredExitGameEvent();
            ResetMaterials();
            InitScale(baseInfo.m_id);
            PlayAppearVFX();

            // MountUpForInit runs before SetMountState, so the host's mount call comes before the
            // pet's FSM enters Mount.
            if (info.m_isMountInit) MountUpForInit();//隱藏服务器正在上馬
            SetMountState(info.m_isMountInit);
            SetSleepState(info.m_isSleep);

            DisplayRebornRing();
            BroadCastCreateSelf();

            // Registers the pet's code with the scene's pet check caches only after all setup has
            // succeeded.
            if (scene != null) scene.InsertPetCheckCaches(info.m_code);    
            return true;
        }

        /// <summary>
        /// 廣播自己创建狀態
        /// </summary>
        private void BroadCastCreateSelf ()
        {
            Sig.pet.emit_InitSystemPet.Invoke(this);
        }
        /// <summary>
        /// 獲得PetType
        /// </summary>
        void InitPetType(int petId)
        {
            // A missing table row leaves petType unchanged, UnDefine on a fresh pet, so neither
            // skill branch in InitSkillComponent runs.
            Database.Pet petData = Database.Pet.Get(petId);
            if (petData != null) 
            {
                petType = (Pet.PetType)petData.PetType;
            }
        }
        // 初始化
        void InitScale(uint petId)
        {
            // Speed and size come from the table. The logic body radius is reset to zero. The
            // shadow is resized afterwards, even when no row is found, so it follows the current
            // bodyScale.
            Database.Pet data = Database.Pet.Get( (int)petId );

            if (data != null )
            {
                moveSpeedScale = data.AnimSpeedScale;
                bodyScale = data.PetModelScale;
                m_logicBodyRadius = .0f;
            }

            if (m_skin != null)
            {
                m_skin.UpdateShadowSize();
            }
        }
        void InitComon()
        {
            // The pet acts as its own action command translator, so commands pass through
            // ActionCmd_Translate below.
            m_controller                  = (ActionCmdController)new QActionCmdController( this );
            m_controller.SetActionCmdTranslator( this );
            m_controller.Initialize();
            // InitComon always resets the level to Default; InitializeHostEntity later sets it by
            // locality.
            m_vfxLODLevel                 = VFXLODLevel.Default;
        }
        // Pet和主人的初始化
        void InitHost(ulong hostCode)
        {
            // The code is stored even when the host is not found yet; the hostEntity getter
            // retries the lookup later.
            m_hostCode = hostCode;

            Character host = scene.FindEntity(hostCode) as Character;

            if (host != null)
            {
                m_hostEntity =host;

                InitializeHostEntity(m_hostEntity);
            }
        }
        /// <summary>
        /// Registers this pet with the host and inherits the host's locality. Pets of the local
        /// player get the Default VFX LOD level; all others get Normal.
        /// </summary>
        void InitializeHostEntity( Character host)
        {
            if (host != null)
            {
                host.InsertOwnPet(this);
                
                m_local = host.IsLocal() ;
                m_vfxLODLevel = m_local ? VFXLODLevel.Default : VFXLODLevel.Normal;
            }
        }
        /// <summary>
        /// Only local pets build a skill list; remote pets keep whatever skill component
        /// InitializeComponent attached, without the setup below.
        /// </summary>
        void InitSkillComponent(RoleLoader.PetInitInfo initInfo)
        {
            if (IsLocal())
            {
                if (petType == PetType.SkillPet)
                {
                    InitSkillPetSkills(initInfo);
                }
                else if (petType == PetType.SystemPet)
                {
                    InitSystemPetSkills(initInfo);
                }
                
                m_skills.SetSkillInit(initInfo.m_skills);
                if (m_skills != null)
                {
                    m_skills.SetOwner(this);
                    m_skills.Initialize();
                }
            }
        }
        // 當宠物已经死了而進入休眠時調用這個方法
        public void OnHandleSleepMessage(GS2U_PetSleep msg)
        {
            if (IsDeadOrSleep()) return;
            
            if (m_blackboard != null)
            {
                m_blackboard.EraseAll();
            }

            Character.DeadInfo info = new DeadInfo();
            
            info.m_deadActorCode = code;
            info.m_killerCode = code;
            info.m_isSleep = true;
            info.m_lifeIndex = lifeIndex;
            deadDetail = info;

            GS2U_Dead dead = new GS2U_Dead();
                
            dead.m_deadActorCode = code;
            dead.m_killerCode = code;
            Scene.CacheDeadMsg cacheDead = new Scene.CacheDeadMsg();
            cacheDead.m_msg = dead;
            cacheDead.m_timestamp = UnityEngine.Time.time;
            cacheDead.m_lifeIndex = lifeIndex;
            cacheDead.m_isSleep = true;
                
            scene.deadCaches.AddLast(cacheDead);
            // OnDeadResponse runs only when the scene reports a cached deadly message for this
            // code and life; since this entry is sleep-flagged, IsDead stays false there and the
            // host keeps the pet.
            bool targeted = scene.IsCachedDeadlyMsg(code, lifeIndex);
            if (targeted) OnDeadResponse(); 
        }
        
        /// <summary>
        /// Moves the FSM into Sleep and tells the main panel's pet head that this pet is dormant,
        /// when the main panel exists.
        /// </summary>
        void HandleSleepState()
        {
            TransToSleep();
            MainPanel mainPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<MainPanel>();
            if (mainPanel != null)
            {
                RolePetHead rolePetHead = mainPanel.m_rolePet;
                rolePetHead.OnPetDormancy(this);
            }
        }
        void InitSkillPetSkills(RoleLoader.PetInitInfo initInfo)
        {
            //宠物自动附加技能
            InitSkillPetBaseSkill(initInfo);
            
            //额外技能
            InitSkillPetExtraSkill(initInfo);
        }
        /// <summary>
        /// Reads the BaseSkill array of the pet's table row; the row must exist, because Get's
        /// result is used directly. Each readable entry becomes a level-1 skill with no cooldown.
        /// The first entry fills generalSkill1 and each later one overwrites generalSkill2, so
        /// entries A, B, C leave A and C in the slots.
        /// </summary>
        void InitSkillPetBaseSkill(RoleLoader.PetInitInfo initInfo)
        {
            DataTable petBaseSkillTable = Database.Pet.Get((int)initInfo.m_id).BaseSkill;
            if (petBaseSkillTable != null)
            {
                for (int index = 0; index < petBaseSkillTable.GetArrayCount(); index++)
                {
                    int tmpId = 0;
                    // Entries that TryGet cannot read are skipped without stopping the loop.
                    if (petBaseSkillTable.TryGet(index, out tmpId))
                    {
                        Network.Messages.SkillInfo skillInfo = new Network.Messages.SkillInfo();
                        skillInfo.m_id = (uint)tmpId;
                        skillInfo.m_level = 1;
                        skillInfo.m_remainCD = 0;
                        initInfo.m_skills.Add(skillInfo);
                        if (!initInfo.m_skills.Contains(skillInfo))
                        {
                            initInfo.m_skills.Add(skillInfo);
                        }
                        
                        if (m_skills.generalSkill1 == null)
                        {
                            m_skills.generalSkill1 = skillInfo;
                        }
                        else
                        {
                            m_skills.generalSkill2 = skillInfo;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds the AddSkill entries as level-1 skills with no cooldown, only when Contains does
        /// not already find them. Unlike base skills, these never fill the general skill slots.
        /// </summary>
        void InitSkillPetExtraSkill(RoleLoader.PetInitInfo initInfo)
        {
            DataTable addSkillTable = Database.Pet.Get((int)initInfo.m_id).AddSkill;
            if (addSkillTable != null)
            {
                for (int index = 0; index < addSkillTable.GetArrayCount(); index++)
                {
                    int skillId = 0;
                    if (addSkillTable.TryGet(index, out skillId))
                    {
                        Network.Messages.SkillInfo skillInfo = new Network.Messages.SkillInfo();
                        skillInfo.m_id = (uint)skillId;
                        skillInfo.m_level = 1;
                        skillInfo.m_remainCD = 0;
                        if (!initInfo.m_skills.Contains(skillInfo))
                        {
                            initInfo.m_skills.Add(skillInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds skills from the MAndPManager node for this pet's id, so id must already be set.
        /// Only unlocked skills are added. A skill with a recorded start time gets the rest of its
        /// cooldown: with m_cd 10000 and 3000 elapsed since start, the remaining cooldown is 7000;
        /// with 12000 elapsed, the -2000 is clamped to 0.
        /// </summary>
        void InitSystemPetSkills(RoleLoader.PetInitInfo initInfo)
        {
            MountAndPet.MAPNode nodeInfo = Singleton<MountAndPet.MAndPManager>.Instance.GetInfoByID((UInt16)this.id);
            double nowTime = GameTime.GetNowTimeMillisecond();
            if (nodeInfo != null && nodeInfo.SkillList != null)
            {
                for (int index = 0; index < nodeInfo.SkillList.Count; index++)
                {
                    PetSkillBaseInfo skill = nodeInfo.SkillList[index];
					if (skill.m_petSkillIsUnlock == 1)
					{
                        Network.Messages.SkillInfo skillInfo = new Network.Messages.SkillInfo();
                        skillInfo.m_id = skill.m_petSkillId;
                        skillInfo.m_level = 1;
                        double startTime = 0.0f;
                        if (nodeInfo.skillCD != null && nodeInfo.skillCD.TryGetValue(skill.m_petSkillId, out startTime))
                        {
                            SkillProtoClient protoClient = Singleton<SkillManager>.Instance.GetSkillProto(skillInfo.m_id);
                            if (protoClient != null)
                            {
                                // The difference is truncated to int before clamping, so any
                                // fractional part is dropped.
                                int leftTime = (int)(protoClient.m_cd - (nowTime - startTime));
                                leftTime = leftTime < 0 ? 0 : leftTime;
                                skillInfo.m_remainCD = (uint)leftTime;
                            }
                        }
                        if (!initInfo.m_skills.Contains(skillInfo))
                        {
                            initInfo.m_skills.Add(skillInfo);
                        }
                        
					    // Only skills whose type is 2 fill the general slots: the first into
					    // generalSkill1, each later one into generalSkill2.
					    if (skill.m_petSkillType == 2)
					    {
						    if (m_skills.generalSkill1 == null)
						    {
							    m_skills.generalSkill1 = skillInfo;
						    }
						    else
						    {
							    m_skills.generalSkill2 = skillInfo;
						    }
					    }
				    }
                }
            }
        }

        /// <summary>
        /// Signal handler registered for every pet. It ignores signals for other pet ids and does
        /// nothing on remote pets or when no skill component exists.
        /// </summary>
        void OnUpdateSkill(UInt16 petId,UInt16 skillId,bool isAdd)
        {
            if (petId == id && IsLocal() && skills != null)
            {
                if (isAdd)
                {
                    m_skills.SetSkillInfo(skillId);
                }
                else
                {
                    m_skills.PetRemoveActiveSkill(skillId);
                }
            }
        }

        /// <summary>
        /// Refreshes max HP from the MountAndPet manager when the signal names this pet. Current HP
        /// is recomputed from the stored percentage only when the old max was zero, that is, the
        /// first time a max becomes known; later max changes leave Hp as it was.
        /// </summary>
        void OnUpdatePet(MountAndPet.MAPNode petNode)
        {
            if (petNode != null && petNode.ID == id)
            {
                float maxHp = Singleton<MountAndPet.MAndPManager>.Instance.GetMaxHpByID((UInt16)this.id);
                float oldMaxHp = props.GetBattleProp(AllBattleProp.Maxhp);
                props.SetBattleProp(AllBattleProp.Maxhp, maxHp);

                if (oldMaxHp == .0f)
                {
                    SyncHp();
                }
            }
        }
        // playappear effect display
        public void PlayAppearVFX()
        {
            if (!IsLocal()) return ;

            string vfxPath = null;
            List<string> sfxs = new List<string>();

            float distanceBoundary = 1f;
            float passBoundary = 1f;
            Database.Pet data = Database.Pet.Get(id);

            if (data != null)
            {
                vfxPath = data.PetApperEffect;
                sfxs.Add(data.ApperSfxSlots);
            }

            VFXHelper.PlayEntitySlotsVFX(this, vfxPath, sfxs, ref m_appearVfxIds, true, null, distanceBoundary, passBoundary);
        }
        /// <summary>
        /// Claims the first spare slot from persistent data for a local pet that holds none. If no
        /// slot is spare (-1) or the claim fails, the pet stays at -1.
        /// </summary>
        void InitPosIndex()
        {
            if ( IsLocal() && m_posIndexId == -1 )
            {
                int spareSlot = LPersistentData.SparePosIndex();
                if (spareSlot != -1 && LPersistentData.SetPosIndex(code, spareSlot)) 
                {
                    m_posIndexId = spareSlot;
                }
            }
        }

        /// <summary>
        /// Builds the blackboard and tree once; when they already exist, re-init keeps them. The
        /// blackboard receives m_controller, so the controller must be created first.
        /// </summary>
        void InitializeBT()
        {
            if (m_behaviorTree == null)
            {
                m_blackboard = new PelnoTra.PetBT.Blackboard();
                m_blackboard.Initialize(this, (PelroTo.ActionCmdController)m_controller);

                m_behaviorTree = new PelnoTra.PetBT.PetBT();
                m_behaviorTree.Initialize(this,m_blackboard);
            }
        }

        /// <summary>
        /// Applies server-sent init data. Property updates, and setting id, happen only when props
        /// exists; the start pose and the sleep and mount states are applied either way.
        /// </summary>
        public void SyncInfo( RoleLoader.PetInitInfo initInfo )
        {
            ActiveSkin(true);
            InitHost(initInfo.m_host);
            
            if ( props != null )
            {
                props.SetBaseProp(RolebaseAttribute.Name, initInfo.m_name);
                props.SetBattleProp(AllBattleProp.Movespeed, initInfo.m_speed);
                props.SetBaseProp(RolebaseAttribute.RoleID, (ulong)initInfo.m_id);
                props.SetBaseProp(RolebaseAttribute.Career, (int)Morpho.Pet);
                props.SetBaseProp(RolebaseAttribute.Camp, initInfo.m_camp);
                props.SetBaseProp(RolebaseAttribute.PKMode, initInfo.m_pkMode);
                // Stored as an int percentage; SyncHp turns it into absolute HP once max HP is
                // known.
                props.SetBaseProp(RolebaseAttribute.HpPerecnt,(int)initInfo.m_hpPer);
                props.EmitHpPerMesg(200);
                SyncHp();

                props.id = initInfo.m_id;
                id = (int)initInfo.m_id;
                buffCache.InitCharacteBuffs(initInfo.m_buffs);
                SyncAttackAuto();
                InitScale(initInfo.m_id);
            }

            // Places the pet at the given x,z and points its initial movement toward the target
            // x,z.
            NetCmd.InitStartPose(this, initInfo.m_x, initInfo.m_z, initInfo.m_targetx, initInfo.m_targetz);


            SetSleepState(initInfo.m_isSleep);
            SetMountState(initInfo.m_isMountInit);
        }


        /// <summary>
        /// Hp = percent × max / 100, truncated: 75 percent of a 400 max gives 300. A zero max skips
        /// the update so HP is not forced to zero before the max arrives.
        /// </summary>
        void SyncHp()
        {
            float hpMax = props.GetBattleProp(AllBattleProp.Maxhp);
            if (hpMax != .0f)
            {
                props.SetBaseProp(RolebaseAttribute.Hp, (int)((props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt) * hpMax) / 100.0f));
                props.EmitHpMesg(int.MaxValue);
            }
        }

        public void ReName(string name)
        {
            if (props != null)
            {
                props.SetBaseProp(RolebaseAttribute.Name, name);
            }
        }

        /// <summary>
        /// Writes 1 into the Passive pet state.
        /// </summary>
        void SyncAttackAuto()
        {
            if (props != null )
            {
                props.SetPetStateProp(PetState.Passive, 1);
            }
        }


        /// <summary>
        /// Pins the skin plugin before the base re-init, then recreates the controller and, when
        /// missing, the behavior tree, and re-registers the signal handlers that Uninitialize
        /// removed. This avoids subscribing them twice over an uninit/reinit cycle.
        /// </summary>
        protected override bool ReInitializeCustom()
        {
            m_skin.PinPlugin(this);
            base.ReInitializeCustom();

            InitComon();
            InitializeBT();
            RegisteredRoleDeadEvent();
            m_reInit = true;
            return true;
        }




        // 设置是否乘坐态
        void SetMountState(bool value)
        {
            if (fsm != null)
            {
                if (value) TransToMount();

                if (!value) TransOutMount();
            }

            if (value) isReadyForMountOn = false;
        }

        void SetSleepState(bool value)
        {
            if (fsm != null)
            {
                if (value)
                {
                    TransToSleep();
                }

                if (!value)
                {
                    TransOutSleep();
                }
            }
        }

        /// <summary>
        /// Restores a pet that Uninitialize cached. The data.data indexes follow Uninitialize's add
        /// order: skill cache, buff cache, skill component. The `as` casts give null for any entry
        /// of another type, and each null component is skipped below.
        /// </summary>
        public void ReLoadCachedObject(PetData data)
        {
            // Copies the mount model id held in this pet's props into the persistent equip data.
            LPersistentData.equips.mountId = props.GetBaseProp<int>(RolebaseAttribute.MountModelID);
            InitHost((ulong)data.host);

            m_skillCache = data.data[0] as SkillCache ;
            m_buffCache = data.data[1] as BuffCache ;
            m_skills = data.data[2] as PetSkillComponent;
            SetMountState(data.isMount);
            SetSleepState(data.isSleep);
            
            if (m_skillCache != null)
            {
                m_skillCache.SetOwner(this);
            }

            if (m_skills != null)
            {
                m_skills.SetOwner(this);
                m_skills.Initialize();
            }

            // Buffs are shown again only on local pets, matching the hiding done when they were
            // cached.
            if (m_buffCache != null && IsLocal())
            {
                m_buffCache.Owner = this;
                m_buffCache.HandleDisplay(true);
            }

            // A cached pet keeps the slot recorded for its code in persistent data.
            if (m_posIndexId == -1) m_posIndexId = LPersistentData.TryGetPosIndex(code);

            if (props != null)
            {
                id = (int)props.id;
                props.EmitHpMesg(int.MaxValue);
                props.EmitHpPerMesg(200);
                SyncAttackAuto();
            }
            InitScale((uint)props.id);
            InitPetType((int)props.id);
            DisplayRebornRing();
        }

        
        /// <summary>
        /// Subscribes the death, skill and battle-prop handlers, then announces that the entity is
        /// inited. UnRegisteredRoleDeadEvent in Uninitialize undoes the subscriptions.
        /// </summary>
        void RegisteredRoleDeadEvent()
        {
            Sig.scene.slot_RoleDead += OnRoleDead;
            Sig.MountAndPet.slot_OnUpdateSkill += OnUpdateSkill;
            Sig.MountAndPet.slot_UpdateBattlePetProp += OnUpdatePet;
            Game.Sig.pet.emit_PetEntityInited.Invoke(this);
        }

        void UnRegisteredRoleDeadEvent()
        {
            Sig.scene.slot_RoleDead -= OnRoleDead;
            Sig.MountAndPet.slot_OnUpdateSkill -= OnUpdateSkill;
            Sig.MountAndPet.slot_UpdateBattlePetProp -= OnUpdatePet;
        }

        /// <summary>
        /// ExitSceneFunc removes this subscription itself after it runs.
        /// </summary>
        void RegisteredExitGameEvent()
        {
            Sig.scene.slot_ExitGame += ExitSceneFunc;
        }

        void UnRegisteredExitGameEvent()
        {
            Sig.scene.slot_ExitGame -= ExitSceneFunc;
        }

        /// <summary>
        /// Locality comes from the host, not from the pet's own creation path.
        /// </summary>
        public override bool IsLocal()
        {
            return m_local;
        }

        public override SkillComponent GetSkillCompent()
        {
            return m_skills;
        }

        public void CancelLocal()
        {
            m_local = false;
        }
        /// <summary>
        /// When a local pet dies, each other local, living pet that holds no slot and has a
        /// LocalPlayer host claims a spare slot.
        /// </summary>
        void OnRoleDead(Character character, Character.DeadInfo deadInfo)
        {
            if (character.IsLocal() && character is Pet && IsLocal() && m_posIndexId == -1)
            {
                if (!IsDead() && hostEntity != null)
                {
                    LocalPlayer player = hostEntity as LocalPlayer;
                    if (player != null)
                    {
                        int spareSlot = LPersistentData.SparePosIndex();
                        if (spareSlot != -1 && LPersistentData.SetPosIndex(player.code,spareSlot))
                        {
                            m_posIndexId = spareSlot;
                        }
                    }
                }
            }
        }

        // 卸除
        public override void Uninitialize()
        {
            PetData data = null;
            bool isCache = IsLocal() && !IsDead() && hostEntity != null;
            if (isCache)
            {
                data = new PetData();
            }

            if ( m_skillCache != null )
            {
                m_skillCache.Clear();
                if (isCache) data.data.Add(m_skillCache);
                m_skillCache = null;
            }

            if( m_buffCache != null )
            {
                if (isCache)
                {
                    m_buffCache.HandleDisplay(false);
                    data.data.Add(m_buffCache);
                }
                else m_buffCache.Clear();
                m_buffCache = null;
            }

            if (m_skills != null)
            {
                m_skills.Uninitialize();
                if (isCache)
                {
                    data.data.Add(m_skills);
                }
                else
                {
                    m_skills.Destroy();
                }
                m_skills = null;
            }
            if (isCache)
            {
                data.code = code;
                data.host = hostEntity.code;
                data.skin = m_skin;
                data.isMount = mounted;
                data.isSleep = isSleep;
                // The transform is detached first because Unity's DontDestroyOnLoad applies to
                // root objects; the kept object then survives a scene load.
                gameObject.transform.parent = null;
                data.trans = gameObject.transform;
                UnityEngine.Object.DontDestroyOnLoad(data.trans);
                // The skin now belongs to the cached data; clearing the field stops this pet from
                // referring to it.
                m_skin = null;
            }

            if (m_controller != null)
            {
                m_controller.Uninitialize();
                m_controller = null;
            }

            // data is non-null only on the caching path, so only cached pets enter petsData.
            if (IsLocal() && !IsDead() && data != null)
            {
                LPersistentData.petsData.Add(data);
            }

            DestoryBlackboard();
            DestoryBehaviorTree();
            UnRegisteredRoleDeadEvent();

            // Host fields are cleared only after caching, because data.host is read through
            // hostEntity.
            m_hostCode = 0;
            m_hostEntity = null;

            if (roleSkin != null)
            {
                roleSkin.SetEquipData( (int)EquipTool.Type.RebornRing , 0 );
            }
            base.Uninitialize();
            
        }

        /// <summary>
        /// On game exit, hides the pet, detaches its first child and unloads it through the asset
        /// loader, destroys the game object, then unsubscribes itself so it runs once.
        /// </summary>
        void ExitSceneFunc()
        {
            if (gameObject != null)
            {
                gameObject.SetActive(false);

                if (gameObject.transform.childCount != 0)
                {
                    UnityEngine.Transform self = gameObject.transform.GetChild(0);
                    
                    self.parent = null;

                    GameAssetsLoader.Unload(ref self);

                }
                UnityEngine.Object.Destroy(gameObject);

                m_gameObject = null;
            }
            UnRegisteredExitGameEvent(); 
        }
        /// <summary>
        /// A mounted system pet makes a Player host dismount, and the pet is hidden. The host drops
        /// the pet only when IsDead is true. A sleep-only response, from OnHandleSleepMessage,
        /// leaves the pet registered with its host.
        /// </summary>
        public override bool OnDeadResponse()
        {
            if ((int)petType == (int)PetType.SystemPet)
            {
                if (hostEntity != null)
                {
                    Player player = hostEntity as Player;
                    if (player != null)
                    {
                        if (mounted)
                        {
                            player.MountDownSelf();
                            transform.gameObject.SetActive(false);
                        }
                    }
                }
            }
            if (hostEntity != null && IsDead()) hostEntity.RemoveOwnPet(this);
            if (m_blackboard != null) m_blackboard.EraseAll();
            return base.OnDeadResponse();
        }

        /// <summary>
        /// Same dismount as in OnDeadResponse, but without hiding the pet; TransToSleep uses it so
        /// a pet going to sleep does not stay ridden.
        /// </summary>
        void MountDownSelf()
        {
            if ((int)petType == (int)PetType.SystemPet)
            {
                if (hostEntity != null)
                {
                    Player player = hostEntity as Player;
                    if (player != null)
                    {
                        if (mounted)
                        {
                            player.MountDownSelf();
                        }
                    }
                }
            }
        }
        // 销毁黑板
        void DestoryBlackboard()
        {
            if (m_blackboard != null)
            {
                m_blackboard.Destory();
                m_blackboard = null;
            }
        }
        // 销毁BT
        void DestoryBehaviorTree()
        {
            if (m_behaviorTree != null)
            {
                m_behaviorTree.Uninitialize();
                m_behaviorTree = null;
            }
        }
        /// <summary>
        /// Local pets manage LOD elsewhere; only remote pets update their own LOD.
        /// </summary>
        public override bool SelfLODUpdateEnabled()
        {
            return !IsLocal() ;
        }
        /// <summary>
        /// Local pets apply cooldown, combo and save-state updates to the skill component for the
        /// skill that was used.
        /// </summary>
        public override void UpdateSkillStatus(uint skillId)
        {
            if (IsLocal() && m_skills != null)
            {
                m_skills.SetSkillCD((int)skillId);
                m_skills.SetComboSkill(skillId);
                m_skills.SetSkillSave(skillId);
            }
        }

        public void ChangeMoveSpeed( float speed )
        {
            if ( props != null )
            {
                props.SetBattleProp(AllBattleProp.Movespeed,speed);
            }
        }
        /// <summary>
        /// Stops any current movement, drops the pet onto the ground at x,z and turns it to face
        /// the same way as its host.
        /// </summary>
        public void SetShiftPos(float x, float z)
        {
            ClearControl();
            RayCastToGroundXOZ(new UnityEngine.Vector2(x,z));
            if (hostEntity != null) facing = hostEntity.facing;
        }

        /// <summary>
        /// Acts only while the FSM is in Move. It clears queued commands and stops the executing
        /// action, so the pet does not walk away from a forced position.
        /// </summary>
        void ClearControl()
        {
            if (fsm != null)
            {
                 Move move = fsm.GetCurrentState() as Move;
                if (move != null && m_blackboard != null)
                {
                    PelroTo.ActionCmdController controller = m_blackboard.controller;
                    if (controller != null)
                    {
                        controller.Clear();
                        if (controller.IsActionExecuting()) controller.StopAction();
                    }  
                }
            }
        }

        /// <summary>
        /// hostEntity must be non-null. Without a slot, or when the host is not a LocalPlayer, the
        /// host's position is returned. Otherwise slots 0–3 sit at the host, slots 4 and up around
        /// a point 1.3 units behind it, and odd slots go to the host's left, even ones to the
        /// right. With yaw 0, slot 3 lands at host x − 3 and slot 2 at host x + 3.
        /// </summary>
        public UnityEngine.Vector3 GetMovePos()
        {
            UnityEngine.Vector3 curPos = hostEntity.position;
            LocalPlayer localPlayer = hostEntity as LocalPlayer;
            if (posIndexId != -1 && localPlayer != null &&  localPlayer.transform != null)
            {

                UnityEngine.Vector3 hostPos = hostEntity.transform.position;
                if (posIndexId > 3)
                {
                    float backDistance                      = 1.3f;
                    UnityEngine.Vector3 backAngles          = hostEntity.transform.localEulerAngles;
                    // Unity yaw turns clockwise from +z, so (sin, cos) of yaw + 180 degrees points
                    // behind the host.
                    float backAngle                         = (float)((backAngles.y + 180) * Math.PI / 180f);
                    hostPos                                 = new UnityEngine.Vector3(hostPos.x + backDistance * (float)Math.Sin(backAngle), hostPos.y, hostPos.z + backDistance * (float)Math.Cos(backAngle));
                }
                UnityEngine.Vector3 matrix                           = hostEntity.transform.localEulerAngles;
                // Yaw minus 90 degrees gives the host's left side on the XZ plane; tmp below is
                // the unit vector that way.
                float posX                                  = (float)((matrix.y - 90) * Math.PI / 180f);
                float val                                   = 0.5f;
                UnityEngine.Vector3 result                           = new UnityEngine.Vector3(hostPos.x + val * (float)Math.Sin(posX), hostPos.y, hostPos.z + val * (float)Math.Cos(posX));
                result                                      = new UnityEngine.Vector3(hostPos.x + val * (float)Math.Sin(posX), hostPos.y, hostPos.z + val * (float)Math.Cos(posX));
                UnityEngine.Vector2 pos1                             = new UnityEngine.Vector2(result.x - hostPos.x, result.z - hostPos.z);
                UnityEngine.Vector2 tmp                              = pos1;
                tmp.Normalize();

                UnityEngine.Vector2 col1                             = MathLib.ToVector2_XOZ(ref hostPos);

                int tmpIndex = posIndexId;                            //往左边偏移点
                // Slots 4–7 reuse the spacing of slots 0–3. Slot 8 becomes 4 after the subtraction
                // and is then mapped to -2.
                if (tmpIndex > 3)
                {
                    tmpIndex = tmpIndex - 4;
                    if(tmpIndex == 4)
                    {
                        tmpIndex = -2;
                    }
                }
                // Integer division pairs the slots: 0 and 1 get 1.5, 2 and 3 get 3.0, and -2 gets
                // (−1 + 1) × 1.5 = 0, so slot 8 sits on the back point itself.
                UnityEngine.Vector2 offset = tmp * (((tmpIndex / 2) + 1) * PosXInterval);
                // The parity of the original index picks the side: odd adds the offset to go left,
                // even subtracts it to go right.
                UnityEngine.Vector2 slotPos = col1 + ((posIndexId) % 2 == 1 ? offset : -offset);

                curPos.y = hostEntity.position.y;
                curPos.x = slotPos.x;
                curPos.z = slotPos.y;
            }
            return curPos;
        }

        // MountUp用於初始化時使用
        void MountUpForInit()
        {
            if (hostEntity != null)
            {
                Player player = hostEntity as Player;
                if (player != null)
                {
                    player.MountPetUp(0);
                }
            }
        }

        /// <summary>
        /// Enters the mount state and stops any appear effects still playing, since the pet is no
        /// longer shown on its own.
        /// </summary>
        public void HandleForMountUp()
        {
            SetMountState(true);
            for (int index = 0; index < m_appearVfxIds.Count; index++)
            {
                if (vfxPlayer != null)
                {
                    vfxPlayer.Stop(m_appearVfxIds[index]);
                }
            }
            m_appearVfxIds.Clear();
        }
        // FSM 状态Trans
        void TransToSleep()
        {
            if (fsm != null && !IsDead())
            {
                var curState = fsm.GetCurrentState();
                if (curState != null && curState.GetId() == (uint)PetSkin.PetSkinState.Sleep)
                {
                    curState.OnRefresh(null);

                    return;
                }

                fsm.TransTo((uint)PetSkin.PetSkinState.Sleep);
                fsm.Update(0);
                HUDManager.RemoveHUD(code, AddState.DeleteAll);
                if (m_blackboard != null) m_blackboard.EraseAll();
                MountDownSelf();
            }    
        }

        public void ClearHost()
        {
            m_hostEntity = null;
        }

        /// <summary>
        /// Only flags the Sleep state to exit and updates the FSM; the next state is chosen by the
        /// FSM.
        /// </summary>
        void TransOutSleep()
        {
            if (fsm != null)
            {
                var curState = fsm.GetCurrentState();
                if (curState != null && curState is PelnoTra.PetFSM.Sleep)
                {
                    ((PelnoTra.PetFSM.Sleep)curState).SetOutCondition();
                    fsm.Update(0);
                }
            }
        }


        /// <summary>
        /// Mirrors isSleep: the pet is dead when the entity is in the Dead state or when the dead
        /// cache holds a non-sleep message for this code and the current life index. Unlike
        /// isSleep, scene is not checked for null, so it must be set.
        /// </summary>
        public override bool IsDead()
        {
            if (IsXState(PelroTo.EntityState.Dead)) return true;
            LinkedList<Scene.CacheDeadMsg> caches = scene.deadCaches;
            if (caches != null)
            {
                for (LinkedListNode<Scene.CacheDeadMsg> msg = caches.First; msg != null; msg = msg.Next)
                {
                    if (msg.Value.m_msg.m_deadActorCode == code)
                    {
                        if (!msg.Value.m_isSleep && msg.Value.m_lifeIndex == m_lifeIndex) return true;
                    }

                }

            }
            return false;
        }

        /// <summary>
        /// Sleep is checked first, so a sleeping pet is never examined for death.
        /// </summary>
        public override bool IsDeadOrSleep()
        {
            if (isSleep) return true;
            return IsDead();
        }

        /// <summary>
        /// A dead pet is not mounted. A pet already in Mount is refreshed rather than re-entered. A
        /// real transition is updated at once, and the blackboard is cleared so the behavior tree
        /// starts fresh.
        /// </summary>
        public void TransToMount()
        {
            if (fsm != null && !IsDead())
            {
                RemoveDontHandleSleepState();
                var curState = fsm.GetCurrentState();
                if (curState != null && curState.GetId() == (uint)PetSkin.PetSkinState.Mount)
                {
                    curState.OnRefresh(null);
                    
                    return;
                }
                fsm.TransTo((uint)PetSkin.PetSkinState.Mount);
                fsm.Update(0);
                if (m_blackboard != null) m_blackboard.EraseAll();
            }
        }

        /// <summary>
        /// When the pet counts as asleep only through a cached message, not through the Sleep
        /// state, raising the life index makes that message stale: isSleep matches only the current
        /// life index.
        /// </summary>
        void RemoveDontHandleSleepState()
        {
            if ( !IsXState(PelroTo.EntityState.Sleep) && isSleep) IncreaseLifeIndex();
        }

        /// <summary>
        /// Only flags the Mount state to exit; the FSM picks what follows.
        /// </summary>
        void TransOutMount()
        {
            if (fsm != null)
            {
                var curState = fsm.GetCurrentState();
                if (curState != null && curState is PelnoTra.PetFSM.Mount)
                {
                    ((PelnoTra.PetFSM.Mount)curState).SetOutCondition();
                    fsm.Update(0);
                }
            }
        }


        /// <summary>
        /// Leaves the mount state, drops the pet onto the ground at pos when it has a transform,
        /// and shows the reborn ring again, which DisplayRebornRing skips while mounted.
        /// </summary>
        public void HandleForMountDown(UnityEngine.Vector2 pos)
        {
            SetMountState(false);
            if (transform != null)
            {
                RayCastToGroundXOZ(pos);
            }
            DisplayRebornRing();
        }
        /// <summary>
        /// Only an unmounted system pet whose host has props gets a ring. The ring id is the host's
        /// PetReborn property; other pets keep whatever ring equip they have.
        /// </summary>
        public void DisplayRebornRing()
        {
            if (mounted) return;
            int ringId = 0;
            if (m_hostEntity != null && m_hostEntity.props != null
                && (int)petType == (int)PetType.SystemPet)
            {
                ringId = m_hostEntity.props.GetBaseProp<int>(RolebaseAttribute.PetReborn);
                roleSkin.SetEquipData((int)EquipTool.Type.RebornRing, ringId);
            }
        }


        /// <summary>
        /// Ensures a PetSkillComponent exists on the game object and binds it to this pet before
        /// any other setup uses m_skills.
        /// </summary>
        protected override bool InitializeComponent()
        {
            base.InitializeComponent();
            m_skills = UnityUtils.RequireComponent<PetSkillComponent>(m_gameObject);
            m_skills.SetOwner(this);
            m_skills.Initialize();
            return true;
        }

        /// <summary>
        /// Clears the controller here; InitComon creates the one the pet uses. The physics state
        /// has only the on-ground state. The FSM starts from the _Begin id and holds the states
        /// that sleep and mount transitions switch between.
        /// </summary>
        protected override bool SetupFSM()
        {
            m_controller = null;

            // Pet无 actionController

            // setup physics state
            m_physicsState.AddState( new PelroTo.PhxState_OnGround(this) );
            m_physicsState.SetDefaultStateId( PelroTo.PhysicsState.OnGround );
            m_physicsState.Init( null );

            ResetDirection( 0 );

            // setup FSM
            m_fsm = new EntityFSM(this);
            m_fsm.AddState(new Idle());
            m_fsm.AddState(new Wait());
            m_fsm.AddState(new PelnoTra.PetFSM.Move());
            m_fsm.AddState(new BeAttacked());
            m_fsm.AddState(new Casting());
            m_fsm.AddState(new UseSkill());
            m_fsm.AddState(new Dead());
            m_fsm.AddState(new OutControl());
            m_fsm.AddState(new Prepare());
            m_fsm.AddState(new Sleep());
            m_fsm.AddState(new PelnoTra.PetFSM.Mount());
            
            m_fsm.SetDefaultStateId((uint)EntityState._Begin);
            m_fsm.Init(this);

            return true;
        }

        /// <summary>
        /// A pet owned by the local player gets the allied ring, sized from its owner and logic
        /// radius. Any other pet gets the second ring, sized as body radius × 1.5. The ring id is
        /// stored on PlayerController so OnDeselect can stop it. Then the target head, select HUD
        /// and target-changed signal follow.
        /// </summary>
        protected override void OnSelect()
        {
            if( hostCode == scene.GetLocalPlayer().code )
            {
                m_skin.userDataDict.Set( (int)PetSkin.UserDataKey.BodyColor, (int)PetSkin.BodyColor.LocalPlayerHasSelected );


                PlayerController.selectedVfxId = vfxPlayer.Play("eternal/ef_select", true, null, null, LayerUtils.SceneObject, 1.0f, PelnoTra.VFX.DirectionMarkVFX.GetAlliedRingScale(m_skin.owner, logicBodyRadius));
            }
            else
            {
                m_skin.userDataDict.Set( (int)PetSkin.UserDataKey.BodyColor, (int)PetSkin.BodyColor.SelectedHasHost );

                PlayerController.selectedVfxId = vfxPlayer.Play("eternal/ef_selcet2", true, null, null, LayerUtils.SceneObject, 1.0f, m_skin.GetBodyRadius() * PosXInterval);

                


            }

           MainPanel.SetTargetHead(this);

            // Draw Hud
            HUDManager.AddHUD(this, AddState.Select);

            Sig.player.emit_PlayerTargetChanged.Invoke(code);
        }

        /// <summary>
        /// The ring is always stopped and the body color restored. Target head, select HUD and the
        /// zero-code signal are cleared only when the local controller is still showing this pet as
        /// selected, so a newer selection is not wiped.
        /// </summary>
        protected override void OnDeselect()
        {
           
            vfxPlayer.Stop(PlayerController.selectedVfxId);
            m_skin.userDataDict.Set( (int)PetSkin.UserDataKey.BodyColor, (int)PetSkin.BodyColor.Original );

            PlayerController playerController = scene.GetLocalPlayerController() as PlayerController;
            if (playerController !=null && playerController.blackboard.displaySelectCode ==code)
                {
                    MainPanel.SetTargetHead(null);
                    HUDManager.RemoveHUD(code, AddState.Select);
                    Sig.player.emit_PlayerTargetChanged.Invoke(0);
                }
        }

        /// <summary>
        /// A model swap loses the selection ring, so it is replayed according to the stored body
        /// color. Materials, head position and shadow are then refreshed, and buffs are re-applied
        /// to the new visuals.
        /// </summary>
        public override void OnEquipVisualChangeJustDone()
        {
            
            int bodyColorState = m_skin.userDataDict.Get<int>((int)PetSkin.UserDataKey.BodyColor);

            if (bodyColorState == (int)PetSkin.BodyColor.LocalPlayerHasSelected)
            {
                PlayerController.selectedVfxId = vfxPlayer.Play("eternal/ef_select", true, null, null, LayerUtils.SceneObject, 1.0f, PelnoTra.VFX.DirectionMarkVFX.GetAlliedRingScale(m_skin.owner, logicBodyRadius));
            }
            else if (bodyColorState == (int)PetSkin.BodyColor.SelectedHasHost)
            {
                PlayerController.selectedVfxId = vfxPlayer.Play("eternal/ef_selcet2", true, null, null, LayerUtils.SceneObject, 1.0f, m_skin.GetBodyRadius() * PosXInterval);
            }

            ResetMaterials();
            m_skin.ResetHeadPos();
            
            if (m_skin != null)
            {
                m_skin.UpdateShadowSize();
            }
            if ( m_buffCache != null )
            {
                m_buffCache.ReflushBuffs(this);
            }
        }
        public override void OnEquipVisualChanged(EntitySkin.EquipInfoData e)
        {
           
        }
        #region private function

        /// <summary>
        /// Skills tick every frame; the behavior tree runs only on local pets; the mount-ready
        /// countdown runs on all pets.
        /// </summary>
        public override void Update(float elapsedTime)
        {
            base.Update(elapsedTime);
           
            if (skills != null) skills.Tick(elapsedTime);

            if (IsLocal() && m_behaviorTree != null)
            {
                m_behaviorTree.Run();
            }
            
            UpdateReadMount( elapsedTime);


        }

        /// <summary>
        /// Ticks of 0.4, 0.4 and 0.3 seconds sum to 1.1, which reaches the one-second wait, so the
        /// flag drops; the setter also zeroes the timer.
        /// </summary>
        void UpdateReadMount(float elapsedTime)
        {
            if (m_isReadyForMountOn)
            {
                m_readyForMountTimeMark += elapsedTime;

                if (m_readyForMountTimeMark >= m_readForMountWait)
                {
                    isReadyForMountOn = false;
                }
            }
        }
        /// <summary>
        /// A nonzero Active or Passive value writes auto-attack to the blackboard. A zero value, or
        /// any other state type, erases it.
        /// </summary>
        protected override void OnPetStateChanged(PetState type,byte value)
        {
            bool should = false;
            if (type == PetState.Active ||type == PetState.Passive)
            {
                should = (value != 0);
            }
            if (blackboard != null)
            {
                if (should)
                {
                    blackboard.Write_AutoAttack();
                }
                else
                {
                    blackboard.Erase_AutoAttack();
                }
            }
        }
        #endregion
        #region Action translate func
        /// <summary>
        /// Collect commands copy only the target code from the action into the command. Any other
        /// command goes to the base translation when a transform exists; without one it yields
        /// false.
        /// </summary>
        public override bool ActionCmd_Translate(ActionCmd action, CtrCmd cmd)
        {
            bool result = false;
            ActionCmdId type = (ActionCmdId)action.m_id;

            switch(type)
            {
                case ActionCmdId.Collect:
                    {
                     cmd.id = action.m_id;
                     
                        using (DataReader reader = action.CreateReader())
                        using (DataWriter writer = cmd.CreateWriter())
                        {
                            ulong target = reader.Read<ulong>();
                            writer.Write<ulong>(target);
                        }
                    }
                    // result is still false here, so a Collect reports false even though cmd was
                    // filled.
                    return result;
                default:
                    if (transform != null) {
                        result = base.ActionCmd_Translate(action, cmd);
                    }
                    break;
            }
        
            return result;
        }
        #endregion
        #region property and method
        /// <summary>
        /// Only a LocalPlayer host can change slots. A pet with no slot (-1) keeps -1; a pet
        /// holding a slot releases it before the new value is claimed.
        /// </summary>
        public int posIndexId
        {
            set 
            {
                if (hostEntity.IsLocal())
                {
                    LocalPlayer player = hostEntity as LocalPlayer;
                    if (player != null)
                    {
                        if (m_posIndexId != -1 ) LPersistentData.RemovePosIndex(m_posIndexId);
                        if ( m_posIndexId != -1 && LPersistentData.SetPosIndex(code,value))
                        {
                            m_posIndexId = value;
                        }
                    }
                }
            }
            get { return m_posIndexId; }
        }
        public PelnoTra.PetBT.Blackboard blackboard
        {
            get { return m_blackboard; }
        }
        public ulong hostCode
        {
            get { return m_hostCode; }
        }
        /// <summary>
        /// Looks the host up again when a living pet has a host code but no cached host, or when
        /// the cached host's code differs from m_hostCode. InitializeHostEntity is re-run then,
        /// registering the pet with the new host and refreshing m_local and the VFX LOD.
        /// </summary>
        public Character hostEntity
        {
            get
            {
                if ((scene != null && !IsDead() && m_hostEntity == null && m_hostCode != 0)
                    || (m_hostEntity != null && m_hostCode != 0 && m_hostEntity.code != m_hostCode)
                    )
                {

                    m_hostEntity = scene.Find<Character>( m_hostCode );
                    InitializeHostEntity(m_hostEntity);
                }
                return m_hostEntity;
            }
        }
        public SkillComponent skills
        {
            get { return m_skills; }
        }
        #endregion

    }

}

/*
 * RemotePlayer renders other players from network init data. LoadSkin builds the role skin on the
 * remote-player layer, using a LOD level chosen by the scene. InitializeCustom then attaches an
 * action-command controller that uses Player's translator, and applies the received state through
 * SyncInfo: properties, refine levels, buffs, death state, start pose, mount and pets. Selection
 * toggles a flag in the skin's user data, the selection effect and the target HUD.
 */
namespace PelnoTra
{
	using System;
	using Common;
	using Game;
	using Database;
	using Network.Messages;
	using PelroTo;

    public class RemotePlayer : Player
    {
        public RemotePlayer()
        {
            
        }

		/// <summary>
		/// Resets the model's transform and sets up every model component except the shadow caster.
		/// </summary>
		static void PostLoadModelInit(UnityEngine.Transform model)
		{
            if (model != null)
            {
                UnityUtils.Reset(model);
                PelroTo.GameAssetsLoader.InitCommonWithLayer(model, PelroTo.LayerUtils.RemotePlayer, PelroTo.ModelComponent.All & ~PelroTo.ModelComponent.ShadowCaster);
            }
		}
        
        #region Entity Events
        /// <summary>
        /// Returns null when the info is not a PlayerInitInfo or the model fails to load. The model
        /// is loaded hidden. If the scene picks a visible LOD and the body slot is not already
        /// dirty, the main equip slot is marked dirty so it gets refreshed.
        /// </summary>
        protected override PelroTo.EntitySkin LoadSkin(PelroTo.EntityInitInfo baseInfo)
        {
            RoleSkin roleskin = null;

            RoleLoader.PlayerInitInfo initInfo = baseInfo as RoleLoader.PlayerInitInfo;

            if (initInfo != null)
            {
                var career = (Career)initInfo.m_career;
                var pos = new UnityEngine.Vector2(initInfo.m_x, initInfo.m_z);
				var lodLevel = scene.GetRPRoleInitLOD(initInfo.m_code, pos);
				string modelName = ModelPathMan.GetPlayerDefaultModelName(career);

                PelroTo.ResHolder model = EquipTool.LoadPlayerEquipModel(modelName, true, PelroTo.ModelLODLevel.Hide);
                if (model)
                {
					PostLoadModelInit((UnityEngine.Transform)model);
                    roleskin = new RoleSkin(career, this);
					roleskin.lod = lodLevel;
                    roleskin.Initialize(0, model);
					if( lodLevel != PelroTo.ModelLODLevel.Hide && !roleskin.IsDirty(RoleSkin.EquipType.Body) )
					{
						((PelroTo.EntitySkin)roleskin).Dirty(PelroTo.EntitySkin.MainEquipTypeId);
					}
                    RoleLoader.LoadNormalMaterial(roleskin.root);
                    EquipTool.MakeSuit(roleskin.root, EquipTool.Usage.Player);
                }

            }
            
            return roleskin;
        }

		/// <summary>
		/// Registers this entity as its controller's translator, so queued commands pass through
		/// Player.ActionCmd_Translate.
		/// </summary>
		protected void InitCommon()
		{
			m_vfxLODLevel = PelroTo.VFXLODLevel.ShowIfYouCan;

			this.m_controller = new QActionCmdController( this );
			this.m_controller.SetActionCmdTranslator( this );
		}
		
	    /// <summary>
	    /// The controller and VFX LOD are set before the base initialization. PlayerEntityInited is
	    /// emitted even when baseInfo is null.
	    /// </summary>
	    protected override bool InitializeCustom(PelroTo.EntityInitInfo baseInfo)
		{			
			InitCommon();
			
	        base.InitializeCustom(baseInfo);

            if (baseInfo != null)
            {
                var initInfo = baseInfo as RoleLoader.PlayerInitInfo;
                this.SyncInfo(initInfo);
                SyncVisualEquips(initInfo);
            }

            Game.Sig.player.emit_PlayerEntityInited((Player)this);

			return true;
		}
		#endregion//

		#region NETSync

		/// <summary>
		/// The skin is activated before any slot is written. Refine levels map back to attributes
		/// at __EquipRefiningBegin plus m_type. A zero or negative HP percent sends the state
		/// machine toward Dead, using a pooled command that carries true. The start pose and path
		/// are then applied from m_x and m_z.
		/// </summary>
		public void SyncInfo( RoleLoader.PlayerInitInfo initInfo )
		{
			ActiveSkin( true );
				
			if( this.props != null )
			{
				this.props.id = initInfo.m_roleID;
				this.props.SetBattleProp( AllBattleProp.Movespeed, initInfo.m_speed );
				this.props.SetBaseProp( RolebaseAttribute.Name, initInfo.m_name );
				this.props.SetBaseProp( RolebaseAttribute.Career, (int)initInfo.m_career );
				this.props.SetBaseProp( RolebaseAttribute.RoleID, initInfo.m_roleID );
				this.props.SetBaseProp( RolebaseAttribute.Level, (int)initInfo.m_level );
				this.props.SetBaseProp( RolebaseAttribute.HpPerecnt, (int)initInfo.m_hpPer );
				this.props.SetBaseProp( RolebaseAttribute.MountModelID, initInfo.m_mountID );
				this.props.SetBaseProp( RolebaseAttribute.PKMode, (int)initInfo.m_pkMode );
				this.props.SetBaseProp( RolebaseAttribute.Camp, initInfo.m_camp );
				this.props.SetBaseProp( RolebaseAttribute.ServerName, ServerStrings.ParseNotice(initInfo.m_serverName) );

				this.props.EmitHpPerMesg(200);

				if( initInfo.m_refine_levels != null )
				{
                    for (int index = 0; index < initInfo.m_refine_levels.Count; index++)
                    {
                        RolebaseAttribute prop = RolebaseAttribute.__EquipRefiningBegin + (int)initInfo.m_refine_levels[index].m_type;
                        this.props.SetBaseProp(prop, (int)initInfo.m_refine_levels[index].m_level);
                    }
				}
				SyncVisualEquips( initInfo );
			}
            this.buffCache.InitCharacteBuffs(initInfo.m_buffs);
			
			//Assure State
			if( initInfo.m_hpPer <= 0 )
			{
				CtrCmd cmd = SimplePool<CtrCmd>.sharedInstance.Allocate();
				
				using( PelroTo.DataWriter writer = cmd.CreateWriter() )
				{
					writer.Write<bool>( true );
				}

				this.m_fsm.TryTransTo( PelroTo.EntityState.Dead, cmd );
			}

            NetCmd.InitStartPose((PelroTo.Entity)this, initInfo.m_x, initInfo.m_z, ref initInfo.m_pathList);    

            roleSkin.UnitedModel(9, scene.UnitedWing);
			roleSkin.EquipWithType(RoleSkin.EquipType.Mount, initInfo.m_mountID);			
			
			InitPetList( initInfo );
		}
		#endregion

		/// <summary>
		/// Replays the selection effect when the skin is flagged as selected, then refreshes buffs
		/// and the head position. This override does not reload materials or rebuild the suit.
		/// </summary>
		public override void OnEquipVisualChangeJustDone()
		{
            int isSelected = m_skin.userDataDict.Get<int>((int)EntitySkin.DataType.IsSelected);
            if (isSelected == 1)
            {
                PlayerController.selectedVfxId
                    = vfxPlayer.Play("eternal/ef_selcet2", true, null, null, LayerUtils.SceneObject,
                                     scaleSize: m_skin.GetBodyRadius() * 1.5f);
            }

            if (m_buffCache != null)
                m_buffCache.ReflushBuffs(this);
            m_skin.ResetHeadPos();
		}
		
		public override void OnEquipVisualChanged(EntitySkin.EquipInfoData e)
		{	
            base.OnEquipVisualChanged(e);
		}

		#region Effect Handler

		/// <summary>
		/// The effect ID is stored in a static field on PlayerController, so only the most recent
		/// selection's effect is tracked.
		/// </summary>
		protected override void OnSelect()
        {
            var eType = EntitySkin.DataType.IsSelected;
            var value = 1;

            m_skin.userDataDict.Set((int)eType, value);

            if (value == 1)
            {
                PlayerController.selectedVfxId
                    = vfxPlayer.Play("eternal/ef_selcet2", true, null, null, LayerUtils.SceneObject,
                                     scaleSize: m_skin.GetBodyRadius() * 1.5f);
            }    
			MainPanel.SetTargetHead(this);
			HUDManager.AddHUD(this, AddState.Select);
			Sig.player.emit_PlayerTargetChanged(this.code);

		}

        /// <summary>
        /// The target head, HUD and target signal are cleared only when the local controller is
        /// still displaying this player's code.
        /// </summary>
        protected override void OnDeselect()
        {
            var eType = EntitySkin.DataType.IsSelected;
            var value = 0;

            m_skin.userDataDict.Set((int)eType, value);

            vfxPlayer.Stop(PlayerController.selectedVfxId);
			var playerController = scene.GetLocalPlayerController() as PlayerController;
			if( playerController != null && playerController.blackboard.displaySelectCode == this.code )
			{
				MainPanel.SetTargetHead(null);
				HUDManager.RemoveHUD(this.code, AddState.Select);
			
				Sig.player.emit_PlayerTargetChanged(0);
			}
		}
		#endregion

		public void SetShadowVisible(bool isVisible)
		{
			if( m_skin != null && m_skin.shadow != null )
			{
				m_skin.shadow.enabled = (isVisible ? true : false);
			}
		}

		public override bool SelfLODUpdateEnabled ()
		{
			return true;	//不用Scene调度LOD	
		}
    }
}

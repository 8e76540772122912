/*
 * Player models a player character's client-side state. Its base properties supply level, name,
 * career and force. Its role skin holds the visible equipment and the mount. Initialization builds
 * the physics and logic state machines and collects the player's pets from the scene. Mounting and
 * dismounting first let the system pet react and then change the skin's mount slot. Network
 * helpers convert between refine or equipment messages and the property and skin slots.
 */
namespace PelnoTra
{
	using System;
	using System.Collections.Generic;
	using Common;
	using Game;
	using Database;
	using Network.Messages;
	using PelroTo;

	public class Player : Character
	{
		public Player()
		{
		}
		

		#region Initialize

	    /// <summary>
	    /// Expects a RoleLoader.PlayerInitInfo, since the pet list is read from it. The logic body
	    /// radius is zeroed before the base initialization runs, and pets are attached after it.
	    /// </summary>
	    protected override bool InitializeCustom(PelroTo.EntityInitInfo baseInfo)
		{
			RoleLoader.PlayerInitInfo initInfo = baseInfo as RoleLoader.PlayerInitInfo;

            m_logicBodyRadius = 0;

	        base.InitializeCustom(baseInfo);

            InitPetList(initInfo);

			return true;
		}

		/// <summary>
		/// Only pets that the scene can already resolve by their listed code are attached.
		/// Unresolved entries, or a missing scene, are skipped silently.
		/// </summary>
		protected void InitPetList(RoleLoader.PlayerInitInfo initInfo)
		{
			if( initInfo.m_pet_list != null )
			{
				for( int i=0; i < initInfo.m_pet_list.Count; i++ )
				{
					if( this.scene != null )
					{
						Pet pet = scene.Find<Pet>( initInfo.m_pet_list[i] );
						if( pet != null )
						{
							this.InsertOwnPet( pet );
						}
					}
                }
            }
        }
	    #endregion//
		public override void Uninitialize()
		{
			base.Uninitialize();
		}
		#region PropValue

		/// <summary>
		/// Like the other GetProp_ accessors, this falls back to a neutral value (0, an empty
		/// string, "0" or Career.Undefine) when no property set exists.
		/// </summary>
		public int GetProp_Level()
		{
			if( this.props != null )
			{
				return this.props.GetBaseProp<int>( RolebaseAttribute.Level );
			}
			return 0;
		}

		public int GetProp_HpPercent()
		{
			if( this.props != null )
			{
				return this.props.GetBaseProp<int>( RolebaseAttribute.PerformanceHpPer );
			}
			return 0;
		}

		/// <summary>
		/// Returns the player's own force. With isAll set, the pet force is added to it as a ulong
		/// sum.
		/// </summary>
		public virtual ulong GetForce(bool isAll = false)
        {
            ulong force = props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce);

            if(isAll)
            {
                force += props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PetForce);
            }

            return force;
        }

		public string GetProp_Name()
		{
			if ( this.props != null )
			{
				return this.props.GetBaseProp<string>( RolebaseAttribute.Name );
			}
			return string.Empty;

		}

		public string GetProp_RoleID()
		{
            if (this.props != null)
            {
				return this.props.GetBaseProp< ulong >( RolebaseAttribute.RoleID ).ToString();
            }
			return "0";
		}

		public Career GetProp_Career()
		{
			if ( this.props != null )
			{
				return (Career)this.props.GetBaseProp<int>( RolebaseAttribute.Career );
			}
			return Career.Undefine;
		}
		#endregion

		#region PhysicsStateMachine

        /// <summary>
        /// No controller is attached here. The physics machine has only the on-ground state, which
        /// is also its default. The logic machine starts at EntityState._Begin and is initialized
        /// only after every state is added.
        /// </summary>
        protected override bool SetupFSM()
		{
			this.m_controller = null;
			
			//Physics State
			this.m_physicsState.AddState( new PhxState_OnGround( this ) );
			this.m_physicsState.SetDefaultStateId( PhysicsState.OnGround );
			this.m_physicsState.Init( null );
			
			//Logic State
			this.ResetDirection( 0 );
			
			this.m_fsm = new EntityFSM( this );
            this.m_fsm.AddState(new Idle());
            this.m_fsm.AddState(new Wait());
			this.m_fsm.AddState(new PlayerFSM.Move());
			this.m_fsm.AddState(new PlayerFSM.MoveStop ());
			this.m_fsm.AddState(new BeAttacked());
			this.m_fsm.AddState(new Casting());
			this.m_fsm.AddState(new UseSkill());
			this.m_fsm.AddState(new Dead());
			this.m_fsm.AddState(new OutControl());
			this.m_fsm.AddState(new Collect());
			this.m_fsm.AddState(new UseableObj());
            this.m_fsm.AddState(new Prepare());
            this.m_fsm.AddState(new AnimPlay());
            this.m_fsm.AddState(new Dash());
			this.m_fsm.AddState(new DigTreasure());

			this.m_fsm.SetDefaultStateId( PelroTo.EntityState._Begin );
			this.m_fsm.Init(this);
			return true;
		}
		#endregion//
		
        #region NetFormater

		/// <summary>
		/// Emits one entry per attribute in the equip-refining range. The type is the offset from
		/// __EquipRefiningBegin, so the third attribute in the range gives m_type 2. Both type and
		/// level are narrowed to a byte. RemotePlayer.SyncInfo reverses this mapping.
		/// </summary>
		public List<refineLevel> GetNetFormatRefineLevels ()
        {  
			List<refineLevel> list = new List<refineLevel>();
            
			for( RolebaseAttribute i = RolebaseAttribute.__EquipRefiningBegin; i < RolebaseAttribute.__EquipRefiningEnd; ++ i )
			{
                int level = this.props.GetBaseProp<int>( i );

                int refineType = (int)i - (int)RolebaseAttribute.__EquipRefiningBegin;
                refineLevel rl = new refineLevel();
                rl.m_type = (byte)refineType;
                rl.m_level = (byte)level;
                list.Add( rl );
			}
			return list;
		}
		
		/// <summary>
		/// Returns null when career, weapon, offhand and breastplate are all unset. A set career
		/// with no equipment yields an empty list instead. The list is ordered weapon, offhand,
		/// breastplate, and the career itself is not included.
		/// </summary>
		public List<visibleEquip> GetNetFormatVisualEquips()
		{	
			VisualEquip ve = (VisualEquip)this.roleSkin;
			
			if( ve.breastplate == 0 && ve.career == Career.Undefine && ve.offhand == 0 && ve.weapon == 0 )
			{
				return null;
			}
			
			List<visibleEquip> list = new List<visibleEquip>();
			
			if( ve.weapon != 0 )
			{
				visibleEquip ve1 = new visibleEquip();

                ve1.m_equipID = (uint)ve.weapon;

				list.Add( ve1 );
			}
			if( ve.offhand != 0 )
			{
				visibleEquip ve1 = new visibleEquip();
				ve1.m_equipID = (uint)ve.offhand;

				list.Add( ve1 );
			}
			if( ve.breastplate != 0 )
			{
				visibleEquip ve1 = new visibleEquip();
				ve1.m_equipID = (uint)ve.breastplate;
				list.Add( ve1 );
			}
			return list;
		}
		
		/// <summary>
		/// Each visible equip is classified by its Equipment table type. A later entry of the same
		/// type replaces an earlier one, and IDs missing from the table are ignored. All four skin
		/// slots are always written, so an absent slot receives the ID of a freshly constructed
		/// visibleEquip. The mount slot is taken directly from m_mountID.
		/// </summary>
		protected void SyncVisualEquips(RoleLoader.PlayerInitInfo initInfo)
		{
			roleSkin.career = (Career)initInfo.m_career;

			visibleEquip breast = new visibleEquip();
			visibleEquip weapon = new visibleEquip();
			visibleEquip offhand = new visibleEquip();

			if( initInfo.m_visible_equips != null )
			{
				List<Network.Messages.visibleEquip> equips = initInfo.m_visible_equips;
				if( equips != null )
				{
					for( int i=0; i < equips.Count; ++ i )
					{
						Equipment et = Equipment.Get( (int)equips[i].m_equipID );
						if( et != null )
						{
							EquipmentDefine.EquipmentType type = (EquipmentDefine.EquipmentType)et.Type;
							if( type == EquipmentDefine.EquipmentType.Breastplate )
							{
								breast = equips[i];
							}
							else if( type == EquipmentDefine.EquipmentType.Weapon )
							{
								weapon = equips[i];
							}
							else if( type == EquipmentDefine.EquipmentType.Offhand )
							{
								offhand = equips[i];
							}

                        }
                    }
                }
            }
			
			roleSkin.EquipWithType(RoleSkin.EquipType.Body, (int)breast.m_equipID);
            roleSkin.EquipWithType(RoleSkin.EquipType.Weapon, (int)weapon.m_equipID);
            roleSkin.EquipWithType(RoleSkin.EquipType.Offhand, (int)offhand.m_equipID);
			roleSkin.EquipWithType(RoleSkin.EquipType.Mount, initInfo.m_mountID);
		}
		#endregion

		#region Events

		public override bool OnDeadResponse()
		{
			Sig.Player.emit_DeadResponse(this);
			
			ULogFile.sharedInstance.LogEx( "Awaken", this.GetType() + ":" + props.GetBaseProp<string>(RolebaseAttribute.Name) + "OnDeadResponse " );	

			// The DieNoEffect and Revival states are removed from the physics state machine before
			// the base death handling runs.
			pfsm.DeleteState( (uint)EntityState.DieNoEffect );
            this.pfsm.DeleteState((uint)EntityState.Revival);

            return base.OnDeadResponse();
		}

		/// <summary>
		/// For Collect and UseableObj, a ulong code and then an int are copied into the command;
		/// Dash copies a single Vector2. The reads must follow the action's write order. These
		/// three cases return false, and only the default case returns the base result.
		/// </summary>
		public override bool ActionCmd_Translate(PelroTo.ActionCmd action, PelroTo.CtrCmd cmd)
		{
			bool visited = false;
			
			ActionCmdId id = (ActionCmdId)action.m_id;

			switch (id) 
			{
			case ActionCmdId.Collect:
			{
					using( PelroTo.DataReader r1 = action.CreateReader() )
					{
						using( PelroTo.DataWriter w1 = cmd.CreateWriter()  )
						{
							ActionCmdEx.SetId( cmd, PelroTo.ActionCmdId.Collect );
					
							ulong code = r1.Read<ulong>();
	 						int type = r1.Read<int>();
							w1.Write<ulong>( code );
							w1.Write<int>( type );
						}
					}
				}
				break;

			case ActionCmdId.UseableObj:
				{
					using( PelroTo.DataReader r1 = action.CreateReader() )
					{
						using( PelroTo.DataWriter w1 = cmd.CreateWriter()  )
						{
							ActionCmdEx.SetId( cmd, PelroTo.ActionCmdId.UseableObj );
					
							ulong code = r1.Read<ulong>();
							int id1 = r1.Read<int>();
							w1.Write<ulong>( code );
							w1.Write<int>( id1 );
						}
					}
				}
				break;
			case ActionCmdId.Dash:
				{
					using( PelroTo.DataReader r1 = action.CreateReader() )
					using( PelroTo.DataWriter w1 = cmd.CreateWriter()  )
					{
						ActionCmdEx.SetId( cmd, PelroTo.ActionCmdId.Dash );
						UnityEngine.Vector2 position = r1.Read<UnityEngine.Vector2>();
						w1.Write( position );
					}
				}
				break;
			default :
				visited = base.ActionCmd_Translate(action, cmd);
				break;
			}
			return visited;
		}

		#endregion

		public override void Update(float elapsedTime)
		{
			base.Update(elapsedTime);
		}

		#region Mount

        /// <summary>
        /// Uses the mount skin's camera_up when a mount with a positive ID is equipped and found,
        /// and 0 otherwise.
        /// </summary>
        public override float cameraOffY
        {
            get
            {
                int mountId = m_skin.Get((int)RoleSkin.EquipType.Mount).id;
                MountSkin skin = mountId > 0 ? MountSkin.Get(mountId) : null;
                return skin != null ? skin.camera_up : 0f;
            }
        }


        //! virtual event handler
        public override void OnEquipVisualChangeJustDone()
        {
            // Materials are reset first so that the suit pass and the head position work on the
            // final model.
            RoleLoader.LoadNormalMaterial(m_skin.root);

            EquipTool.MakeSuit(m_skin.root, EquipTool.Usage.Player);
            m_skin.ResetHeadPos();
        }

		public override void OnEquipVisualChanged(PelroTo.EntitySkin.EquipInfoData e)
		{
		}

		protected virtual void OnMountDown()
		{

		}

		protected virtual void OnMountUp()
		{

		}

		/// <summary>
		/// Returns 0 when there is no system pet or no Database.Pet record. The MountModelID is
		/// narrowed to a ushort.
		/// </summary>
		private int FindeModelId()
		{
			int mountModelId = 0;

			Pet pet = this.FindSystemPet();

			if (pet != null)
			{
				Database.Pet dbPet = Database.Pet.Get( pet.id );

				if( dbPet != null )
				{
					mountModelId = (ushort)dbPet.MountModelID;
				}
			}
			return mountModelId;
		}
		/// <summary>
		/// A zero model ID does nothing. If the player is already riding the same model, only the
		/// OnMountUp hook runs. Otherwise the system pet reacts first and then the skin mounts the
		/// new model.
		/// </summary>
		public void MountUp(int modelID)
		{
			if( modelID == 0 )
			{
				return;
			}

			if( this.mounted )
			{
                int mount_model_id = this.roleSkin.Get(RoleSkin.EquipType.Mount).id;
                if (mount_model_id == modelID)
                {
                    OnMountUp();
                    return;
                }
			}

			this.PetChangeForMountUp();
			
			this.roleSkin.Mount( modelID );
		}

		/// <summary>
		/// A non-zero petId whose record is missing falls back to the system pet's model. The
		/// MountModelID property is stored even when the result is 0, in which case MountUp does
		/// nothing.
		/// </summary>
		public void MountPetUp(int petId = 0)
		{
			int mountModelId = 0;

			if( petId != 0 )
			{
				//! 指定有效ID, 拿此宠做坐骑
				Database.Pet dbPet = Database.Pet.Get( petId );

				if( dbPet != null )
				{
					mountModelId = (ushort)dbPet.MountModelID;
				}
				else
				{
					mountModelId = FindeModelId();
				}
				
			}
			else
			{

				mountModelId = FindeModelId();
			}
			this.props.SetBaseProp( RolebaseAttribute.MountModelID, mountModelId );
			
			this.MountUp( mountModelId );
		}
		
		/// <summary>
		/// Dismounts at the current 2D position, but only when a transform exists.
		/// </summary>
		public void MountDownSelf()
		{
			if( this.transform != null )
			{
				float x,y;
				x = this.position2d.x;
                y = this.position2d.y;
				
				this.MountDown(x, y);
			}
		}

		/// <summary>
		/// Unlike MountUp, this always dismounts without checking whether the player is mounted.
		/// The Vector3 built from (x, y) is converted back to a Vector2 for the pet handler.
		/// </summary>
		public void MountDown(float x, float y)
		{
			this.roleSkin.DisMount();

			
			UnityEngine.Vector3 p1 = new UnityEngine.Vector2( x, y );
			this.PetChangeForMountDown( p1 );
		}

		private void PetChangeForMountUp()
		{
			this.PetChangeForMount(true, UnityEngine.Vector2.zero);
		}

		private void PetChangeForMountDown(UnityEngine.Vector2 pos)
		{
			this.PetChangeForMount(false, pos);
		}

		/// <summary>
		/// Does nothing when the player has no system pet.
		/// </summary>
		private void PetChangeForMount(bool isUp, UnityEngine.Vector2 pos)
		{
			Pet sysPet = this.FindSystemPet();
			
			if( sysPet != null )
			{
				if (isUp)
				{
					sysPet.HandleForMountUp();
				}
				else
				{
					sysPet.HandleForMountDown(pos);
				}
			}
		}

        public AnimationPlayer mountAnim
        {
            get
            {
                return this.mounted ? roleSkin.mountAnim : null;
            }
        }

		/// <summary>
		/// Returns 0 when there is no role skin.
		/// </summary>
		public int mountModelID
		{
			get
			{
				return roleSkin == null ? 0 : roleSkin.Get(RoleSkin.EquipType.Mount).id;
			}
		}

		

		#endregion

        /// <summary>
        /// Rotation speed follows move speed. A non-positive speed is treated as 5, then scaled by
        /// the global turn_speed parameter when it exists. For example, a speed of 10 with
        /// turn_speed 1 gives 10 / 5 × BaseRotationSpeed, which is twice the base rate.
        /// </summary>
        protected override void OnBattlePropertyChanged(AllBattleProp type, float value)
        {
            switch ((AllBattleProp)type)
            {
                case AllBattleProp.Movespeed:
                    {
                        if (value <= 0.0f)
                        {
                            value = 5.0f;
                        }

                        var globalSetup = Database.GlobalSetup.Get("turn_speed");
                        if (globalSetup != null)
                        {
                            float turn_speed = globalSetup.setpara.Get<float>(0);
                            value *= turn_speed;
                        }
                        SetRotationSpeed(value / 5.0f * BaseRotationSpeed);
                    }
                    break;
                default:
                    base.OnBattlePropertyChanged(type, value);
                    break;
            }
        }

        public bool mounted
        {
            get { return m_skin != null && roleSkin.mounted; }
        }

        public uint awakenId
        {
            get { return (uint)roleSkin.Get(RoleSkin.EquipType.Awaken).id; }
            // Setting the current value does nothing. 0 disables awakening and any other value
            // enables that awaken ID. Either change then broadcasts the player-only force, without
            // pet force.
            set
            {
                if (awakenId == value)
                    return;
                if (value == 0u)
                {
                    roleSkin.AwakenDisable();
                }
                else
                {
                    roleSkin.AwakenEnable((int)value);
                }
                Game.Sig.property.emit_AttributeChange_UInt64(this, RolebaseAttribute.PriProp_PlayerForce, this.GetForce(false));
            }
        }
	}
}

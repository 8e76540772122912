/*
 * Drives the player character controlled on this client: it loads its model, fills its properties
 * from server init data, hooks property and death signals, and runs mounting, freezing, dead-zone
 * escape and force calculation. Initialization takes one of two paths. InitializeCustom builds
 * state from a LocalPlayerInitInfo. ReInitializeCustom restores equips, buffs, skill cache and
 * mount from LPersistentData, which Uninitialize writes back before teardown. Mount requests move
 * mountState through Upping or Downing, and Update falls back to a stable state if no confirmation
 * arrives in time.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using Database;
using Game;
using PelnoTra.PFSM;
using PelnoTra.VFX;
using Locale;
using Network;
using Network.Messages;
using PelroTo;
using UnityEngine;

namespace PelnoTra
{
	public class LocalPlayer : Player
	{
		/// <summary>
		/// Mount transition timeout in seconds; Update compares against the literal 2f with the
		/// same value.
		/// </summary>
		public const float KMountingStateKeepTime = 2f;

		/// <summary>
		/// Static, so the 15-second leave-planes cooldown is shared by every LocalPlayer instance
		/// and survives re-creation; it starts at 0.
		/// </summary>
		private static float _LastLeavePlanesQueryTime;

		private DirectionMarkVFX m_mark;

		private LPSkillComponent m_skills;

		/// <summary>
		/// Only becomes Mounted or None through OnMountUp/OnMountDown or the timeout in Update;
		/// Upping and Downing are set by the request methods.
		/// </summary>
		private TMountState m_mountState = TMountState.None;

		/// <summary>
		/// Seconds spent in Upping or Downing; the mountState setter resets it, while the timeout
		/// branch in Update writes the field directly.
		/// </summary>
		private float m_mountingTimer;

		/// <summary>
		/// Multiplier applied to player force while awakened; overwritten by the first parameter of
		/// the "trans_add" global setup when that entry exists.
		/// </summary>
		private float m_awakenFactor = 1.15f;

		/// <summary>
		/// Set at the end of ReInitializeCustom so that skill cooldowns are re-synced on the first
		/// Update after a re-init rather than during it.
		/// </summary>
		private bool m_reInit;

		public SkillComponent skills
		{
			get
			{
				return this.m_skills;
			}
		}

		public TMountState mountState
		{
			get
			{
				return this.m_mountState;
			}
			// Any assignment restarts the mount timeout, even when the value does not change.
			set
			{
				this.m_mountState = value;
				this.m_mountingTimer = 0f;
			}
		}

		private static void PostLoadModelInit(Transform model)
		{
			if (model != null)
			{
				UnityUtils.Reset(model);
				GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.LocalPlayer, ModelComponent.LocalPlayerOnCreate);
			}
		}

		/// <summary>
		/// Returns null when the init info is not a PlayerInitInfo or the career's default model
		/// fails to load, so callers must handle a missing skin.
		/// </summary>
		protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
		{
			RoleSkin result = null;
			RoleLoader.PlayerInitInfo playerInitInfo = baseInfo as RoleLoader.PlayerInitInfo;
			if (playerInitInfo != null)
			{
				Career career = (Career)playerInitInfo.m_career;
				string playerDefaultModelName = ModelPathMan.GetPlayerDefaultModelName(career);
				ResHolder resHolder = EquipTool.LoadPlayerEquipModel(playerDefaultModelName, true, ModelLODLevel.Hide);
				if (resHolder)
				{
					LocalPlayer.PostLoadModelInit(resHolder);
					result = new RoleSkin(career, this);
					result.Initialize(0, resHolder);
					// Ensures the main equip slot is reloaded when the body slot was not already
					// marked for reload.
					if (!result.IsDirty(RoleSkin.EquipType.Body))
					{
						result.Dirty(EntitySkin.MainEquipTypeId);
					}
					RoleLoader.LoadXRayMaterial(result.root);
					EquipTool.MakeSuit(result.root, EquipTool.Usage.LocalPlayer);
				}
			}
			return result;
		}

		protected override bool InitializeComponent()
		{
			base.InitializeComponent();
			this.m_skills = UnityUtils.RequireComponent<LPSkillComponent>(this.m_gameObject);
			this.m_skills.SetOwner(this);
			LPersistentData.skillStatus = this.m_skills;
			GlobalSetup globalSetup = GlobalSetup.Get("trans_add");
			if (globalSetup != null)
			{
				this.m_awakenFactor = globalSetup.setpara.Get<float>(0);
			}
			return true;
		}

		/// <summary>
		/// Re-init path: the skin is pinned before InitCommon, and cached data is restored from
		/// LPersistentData after the signals and gadgets are set up again.
		/// </summary>
		protected override bool ReInitializeCustom()
		{
			this.m_skin.PinPlugin(this);
			this.InitCommon();
			base.ReInitializeCustom();
			this.InitPose();
			this.InitSigs();
			this.InitGadgets();
			this.ReLoadCachedObject();
			this.m_reInit = true;
			return true;
		}

		private void ReLoadCachedObject()
		{
			// The mount id comes from the current props, not from the persisted value, before the
			// persisted equips are applied to the skin.
			LPersistentData.equips.mountId = this.props.GetBaseProp<int>(RolebaseAttribute.MountModelID);
			this.roleSkin.ApplyFrom(LPersistentData.equips);
			this.m_buffCache = LPersistentData.buffCache;
			if (this.m_buffCache != null)
			{
				this.m_buffCache.Owner = this;
				this.m_buffCache.HandleDisplay(true);
			}
			this.m_skillCache = LPersistentData.skillCache;
			if (this.m_skillCache != null)
			{
				this.m_skillCache.SetOwner(this);
			}
			if (this.m_skills != null)
			{
				// Runs again on re-init; cooldowns are re-synced later in Update via m_reInit.
				this.m_skills.Initialize();
			}
			int mountId = LPersistentData.equips.mountId;
			// A nonzero persisted mount id puts the player straight back on the mount without
			// going through the request path.
			if (mountId != 0)
			{
				this.MountUp(mountId);
			}
			int awaken = LPersistentData.equips.awaken;
			if (awaken != 0)
			{
				this.awakenId = (uint)awaken;
			}
			if (this.props != null)
			{
				this.props.EmitHpMesg(2147483647);
				this.props.EmitHpPerMesg(200);
			}
		}

		protected override bool InitializeCustom(EntityInitInfo baseInfo)
		{
			// InitCommon runs before the base call, so the controller already exists while the
			// base initialization runs.
			this.InitCommon();
			base.InitializeCustom(baseInfo);
			// With no init info, props and the skill component are left untouched, but pose,
			// signals and gadgets are still set up.
			if (baseInfo != null)
			{
				LPersistentData.playerCode = baseInfo.m_code;
				RoleLoader.LocalPlayerInitInfo initInfo = baseInfo as RoleLoader.LocalPlayerInitInfo;
				this.InitProps(initInfo);
				this.InitSkillComponent();
			}
			this.InitPose();
			this.InitSigs();
			this.InitGadgets();
			LPersistentData.InitPetPosList();
			return true;
		}

		private void InitSkillComponent()
		{
			this.m_skills.Initialize();
		}

		private void InitCommon()
		{
			this.lodImmutable = true;
			this.m_vfxLODLevel = VFXLODLevel.Default;
			this.m_controller = new PlayerController(this);
			this.m_controller.Initialize();
		}

		public void SyncInfo(RoleLoader.LocalPlayerInitInfo initInfo)
		{
			// Reapplies server data to an existing player; a reported hp percent of 0 or less
			// forces the Dead state.
			this.ActiveSkin(true);
			this.InitProps(initInfo);
			this.buffCache.InitCharacteBuffs(initInfo.m_buffs);
			if (initInfo.m_hpPer <= 0)
			{
				CtrCmd ctrCmd = SimplePool<CtrCmd>.sharedInstance.Allocate();
				using (DataWriter dataWriter = ctrCmd.CreateWriter())
				{
					// The Dead transition command carries a single boolean true as its payload.
					dataWriter.Write<bool>(true);
				}
				this.m_fsm.TryTransTo(EntityState.Dead, ctrCmd);
			}
		}

		private void InitProps(RoleLoader.LocalPlayerInitInfo initInfo)
		{
			if (this.props != null)
			{
				this.props.id = initInfo.m_roleID;
				this.props.SetBaseProp(RolebaseAttribute.Mp, (int)initInfo.m_mp);
				this.props.SetBaseProp(RolebaseAttribute.Hp, (int)initInfo.m_hp);
				this.props.SetBaseProp(RolebaseAttribute.Sp, (int)initInfo.m_sp);
				this.props.SetBaseProp(RolebaseAttribute.MaxSp, (int)initInfo.m_max_sp);
				this.props.SetBaseProp(RolebaseAttribute.Code, initInfo.m_code);
				this.props.SetBaseProp(RolebaseAttribute.RoleID, initInfo.m_roleID);
				this.props.SetBaseProp(RolebaseAttribute.Name, initInfo.m_name);
				this.props.SetBaseProp(RolebaseAttribute.M_x, initInfo.m_x);
				// The 2D position attribute M_y is filled from the z coordinate, because the
				// ground plane is x/z.
				this.props.SetBaseProp(RolebaseAttribute.M_y, initInfo.m_z);
				this.props.SetBaseProp(RolebaseAttribute.Level, (int)initInfo.m_level);
				this.props.SetBaseProp(RolebaseAttribute.Camp, initInfo.m_camp);
				this.props.SetBaseProp(RolebaseAttribute.Career, (int)initInfo.m_career);
				this.props.SetBaseProp(RolebaseAttribute.Vip, (int)initInfo.m_vip);
				this.props.SetBaseProp(RolebaseAttribute.Exp, (int)initInfo.m_exp);
				this.props.SetBaseProp(RolebaseAttribute.MaxExp, (int)initInfo.m_maxExp);
				this.props.SetBaseProp(RolebaseAttribute.UnionContrib, (int)initInfo.m_unionContrib);
				this.props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)initInfo.m_hpPer);
				this.props.SetBaseProp(RolebaseAttribute.MountModelID, initInfo.m_mountID);
				this.props.SetBaseProp(RolebaseAttribute.PKMode, (int)initInfo.m_pkMode);
				this.props.SetBaseProp(RolebaseAttribute.MaxCourage, (int)initInfo.m_max_courage);
				this.props.SetBattleProp(AllBattleProp.Maxhp, (float)initInfo.m_hp);
				this.props.SetBattleProp(AllBattleProp.Mana, (float)initInfo.m_mp);
				this.props.SetBattleProp(AllBattleProp.Movespeed, initInfo.m_speed);
				this.props.EmitHpPerMesg(200);
				this.props.EmitHpMesg(2147483647);
				if (initInfo.m_refine_levels != null)
				{
					for (int i = 0; i < initInfo.m_refine_levels.Count; i++)
					{
						// Each refine type is an offset from __EquipRefiningBegin, so the attribute
						// enum must keep those entries in type order.
						RolebaseAttribute type = RolebaseAttribute.__EquipRefiningBegin + (int)initInfo.m_refine_levels[i].m_type;
						this.props.SetBaseProp(type, (int)initInfo.m_refine_levels[i].m_level);
					}
				}
				// Each non-null money entry maps its wealth type to its own base attribute; null
				// entries are skipped.
				if (initInfo.m_moneys != null)
				{
					for (int j = 0; j < initInfo.m_moneys.Count; j++)
					{
						MoneyInit moneyInit = initInfo.m_moneys[j];
						if (moneyInit != null)
						{
							this.props.SetBaseProp(RoleDefine.GetRoleBaseAtrByWealthy((WealthType)moneyInit.m_moneyType), (int)moneyInit.m_value);
						}
					}
				}
				this.SyncVisualEquips(initInfo);
			}
			// Stored even when props is null, so LPersistentData.props can end up null.
			LPersistentData.props = this.props;
		}

		private void InitPose()
		{
			// Faces along the nearest waypoint's forward direction; with no waypoint it faces the
			// map centre, which is half the navigator's 2D size placed on the x/z plane.
			this.RebindCamera();
			Navigator navigator = this.m_scene.navigator;
			if (navigator != null)
			{
				Vector2 size = navigator.Get2DSize();
				Vector2 center = size * 0.5f;
				Vector3 position = this.position;
				MapElement.WayPointNode nearestWayPoint = this.scene.GetNearestWayPoint(ref position);
				if (nearestWayPoint != null)
				{
					Vector3 target = this.position + nearestWayPoint.forward;
					this.LookAtPosition(target, false);
				}
				else
				{
					this.LookAtPosition(MathLib.ToVector3_XOZ(ref center), false);
				}
			}
		}

		private void InitSigs()
		{
			// Must be balanced by UninitSigs; ReInitializeCustom subscribes again, so Uninitialize
			// has to run between two initializations to avoid double handlers.
			Sig.property.slot_AttributeChange_int += new SigDef.AttributeChange_int(this.OnBasePropertyChanged);
			Sig.scene.slot_RoleDead += new SigDef.RoleDead(this.OnRoleDead);
		}

		private void UninitSigs()
		{
			Sig.property.slot_AttributeChange_int -= new SigDef.AttributeChange_int(this.OnBasePropertyChanged);
			Sig.scene.slot_RoleDead -= new SigDef.RoleDead(this.OnRoleDead);
		}

		private void InitGadgets()
		{
			this.m_mark = new DirectionMarkVFX(base.transform);
			this.m_mark.Load(this.vfxPlayer, this.m_skin.GetScaledBodyRadius());
		}

		public override SkillComponent GetSkillCompent()
		{
			return this.m_skills;
		}

		/// <summary>
		/// Succeeds only when mounted, fully in the Mounted state and the PlayerController input is
		/// not frozen; it then sets Downing and sends the dismount request, while the actual
		/// dismount waits for the equip change.
		/// </summary>
		public bool RequestMountDown()
		{
			if (this.mounted && this.mountState == TMountState.Mounted)
			{
				PlayerController playerController = this.actionCmdController as PlayerController;
				if (playerController != null && !playerController.isFreezed)
				{
					this.mountState = TMountState.Downing;
					U2GS_OffMountPet message = new U2GS_OffMountPet();
					Networker.Instance.SendMessage(message);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sends the dismount request and then dismounts locally at once instead of waiting for the
		/// server's equip change.
		/// </summary>
		public void RequestMountDownImediately()
		{
			if (this.mounted && this.RequestMountDown())
			{
				this.MountDownSelf();
			}
		}

		protected void RebindCamera()
		{
			if (this.m_scene != null)
			{
				this.m_scene.SetCameraTarget(this);
			}
		}

		protected override void OnMountDown()
		{
			this.mountState = TMountState.None;
			base.OnMountDown();
		}

		protected override void OnMountUp()
		{
			this.mountState = TMountState.Mounted;
			base.OnMountUp();
		}

		/// <summary>
		/// Handles only local pets. When one dies, its slot is released and the pet in the highest
		/// later slot that is still in the scene takes over the freed slot index. For example, with
		/// four slots and slot 1 freed, slot 3 is checked first, and if that pet exists it gets
		/// index 1 and the scan stops.
		/// </summary>
		private void OnRoleDead(Character character, Character.DeadInfo deadInfo)
		{
			if (character.IsLocal())
			{
				Pet pet = character as Pet;
				if (pet != null)
				{
					int posIndexId = pet.posIndexId;
					LPersistentData.RemovePosIndex(posIndexId);
					for (int i = LPersistentData.petPosIndexList.Count - 1; i >= 0; i--)
					{
						if (posIndexId < i && LPersistentData.petPosIndexList[i] != 0UL)
						{
							Pet livePet = this.scene.Find<Pet>(LPersistentData.petPosIndexList[i]);
							if (livePet != null)
							{
								livePet.posIndexId = posIndexId;
								break;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Waits frame by frame for the mount progress (opened with 1.5) to end. When IsEnd reports
		/// terminal, the attempt is treated as interrupted: the state goes back to None and a
		/// prompt is shown.
		/// </summary>
		private IEnumerator MountUp()
		{
			MountUpProcess.Open(1.5f);
			bool isTerminal = false;
			while (!MountUpProcess.IsEnd(out isTerminal))
			{
				yield return new WaitForEndOfFrame();
			}
			if (!isTerminal)
			{
				Pet pet = this.FindSystemPet();
				// If there is no system pet or it is asleep, no message is sent and the state
				// stays Upping until the 2-second timeout in Update resets it to None.
				if (pet != null && !pet.isSleep)
				{
					// The pet's queued actions, blackboard and state machine are cleared and
					// forced to the initial state before it is flagged ready to be mounted.
					QActionCmdController qActionCmdController = pet.actionCmdController as QActionCmdController;
					if (qActionCmdController != null)
					{
						qActionCmdController.StopAction();
						qActionCmdController.Clear();
					}
					if (pet.blackboard != null)
					{
						pet.blackboard.EraseAll();
					}
					if (pet.fsm != null)
					{
						pet.fsm.TryTransTo(EntityState._Begin, null);
						pet.fsm.Update(0f);
					}
					pet.isReadyForMountOn = true;
					U2GS_OnMountPet msg = new U2GS_OnMountPet();
					Networker.Instance.SendMessage(msg);
				}
			}
			else
			{
				this.mountState = TMountState.None;
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.TEXT_ON_MOUNT_INTERUPT), null, null, 0, MsgPriority.Low, true);
			}
		}

		public void RequsetMountUpEquiped()
		{
			// Mounting starts only with a system pet, while not already mounted, out of combat,
			// alive, not awakened and with no mount transition in progress.
			if (this.FindSystemPet() != null && !this.mounted && !this.props.IsInCombatState() && !this.IsDead() && this.awakenId == 0U && this.mountState == TMountState.None)
			{
				this.mountState = TMountState.Upping;
				Root.coro.StartCoroutine(this.MountUp());
			}
		}

		public override void Uninitialize()
		{
			// Signals are removed first, so no handler runs against a half-torn-down player.
			this.UninitSigs();
			if (this.m_skillCache != null)
			{
				this.m_skillCache.Clear();
			}
			if (this.m_controller != null)
			{
				this.m_controller.Uninitialize();
				this.m_controller = null;
			}
			if (this.m_mark != null)
			{
				this.m_mark.Unload();
				this.m_mark = null;
			}
			if (this.m_skills != null)
			{
				this.m_skills.Uninitialize();
				this.m_skills = null;
			}
			if (this.m_pfsm != null)
			{
				this.m_pfsm.Destroy();
				this.m_pfsm = null;
			}
			if (this.m_skin != null && this.m_skin.userDataDict != null)
			{
				this.m_skin.userDataDict.Clear();
				this.m_skin.UnpinPlugin();
			}
			// Skin, equips, mount id and buff cache are handed to LPersistentData here so that
			// ReLoadCachedObject can restore them on the next re-init.
			if (this.roleSkin != null)
			{
				LPersistentData.equips = this.roleSkin;
				LPersistentData.playerModel = this.roleSkin;
			}
			LPersistentData.equips.mountId = this.props.GetBaseProp<int>(RolebaseAttribute.MountModelID);
			LPersistentData.ClearPetPosList();
			LPersistentData.buffCache = this.m_buffCache;
			if (this.m_buffCache != null)
			{
				this.m_buffCache.HandleDisplay(false);
			}
			this.ResetPFSM();
			this.m_skin = null;
			base.Uninitialize();
		}

		/// <summary>
		/// Calls Exit on every current state that is a StateTransformTo or StateTransformBack, so a
		/// transform in progress is ended before teardown.
		/// </summary>
		private void ResetPFSM()
		{
			if (this.pfsm != null)
			{
				List<StateBase> currentStates = this.pfsm.CurrentStates;
				for (int i = 0; i < currentStates.Count; i++)
				{
					StateBase stateBase = currentStates[i];
					if (stateBase is StateTransformTo)
					{
						stateBase.Exit();
					}
					if (stateBase is StateTransformBack)
					{
						stateBase.Exit();
					}
				}
			}
		}

		/// <summary>
		/// Base force is scaled by m_awakenFactor while awakened, and pet force is added when isAll
		/// is set. The cast truncates: with the default factor, a force of 1000 becomes 1149,
		/// because 1.15f is stored slightly below 1.15.
		/// </summary>
		public override ulong GetForce(bool isAll = false)
		{
			ulong force = this.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce);
			if (this.awakenId > 0U)
			{
				double awakenedForce = (double)force * (double)this.m_awakenFactor;
				force = (ulong)awakenedForce;
			}
			if (isAll)
			{
				force += this.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PetForce);
			}
			return force;
		}

		public override bool IsLocal()
		{
			return true;
		}

		public override bool IsLocalPlayer()
		{
			return true;
		}

		public void OnBasePropertyChanged(Character character, RolebaseAttribute type, int value, bool isrelative)
		{
			// Reacts only to Hp changes for this player's own code while alive. With Maxhp 1000,
			// any hp of 200 or less turns the blood screen effect on; this handler never turns it
			// off.
			if (!this.IsDead() && character != null && base.code == character.code && type == RolebaseAttribute.Hp)
			{
				int hp = this.props.GetBaseProp<int>(RolebaseAttribute.Hp);
				if ((double)hp <= 0.2 * (int)this.props.GetBattleProp(AllBattleProp.Maxhp) && this.scene != null && this.scene.gfxController != null)
				{
					this.scene.gfxController.EnableBloodEffect(true);
				}
			}
		}

		public override void Update(float elapsedTime)
		{
			base.Update(elapsedTime);
			// Deferred from ReInitializeCustom so the cooldown re-sync happens once, on the first
			// tick after re-init.
			if (this.m_reInit && this.skills != null)
			{
				this.skills.ReInitSkillCD();
				this.m_reInit = false;
			}
			if (this.skills != null)
			{
				this.skills.Tick(elapsedTime);
			}
			if (this.props != null)
			{
				this.props.Tick(elapsedTime);
			}
			// If no mount confirmation arrives within 2 seconds, Downing falls back to Mounted and
			// Upping falls back to None.
			if (this.m_mountState == TMountState.Downing || this.m_mountState == TMountState.Upping)
			{
				this.m_mountingTimer += elapsedTime;
				if (this.m_mountingTimer > 2f)
				{
					this.m_mountState = ((this.m_mountState != TMountState.Downing) ? TMountState.None : TMountState.Mounted);
				}
			}
		}

		/// <summary>
		/// The direction mark is unloaded and rebuilt so it matches the new model and its scaled
		/// body radius.
		/// </summary>
		public override void OnEquipVisualChangeJustDone()
		{
			RoleLoader.LoadXRayMaterial(base.transform);
			if (this.m_mark != null)
			{
				this.m_mark.Unload();
			}
			this.m_mark = new DirectionMarkVFX(base.transform);
			this.m_mark.Load(this.vfxPlayer, this.m_skin.GetScaledBodyRadius());
			EquipTool.MakeSuit(base.transform, EquipTool.Usage.LocalPlayer);
			if (this.m_buffCache != null)
			{
				this.m_buffCache.ReflushBuffs(this);
			}
			// ResetHeadPos runs before the null check that guards UpdateShadowSize, so m_skin has
			// to be set here.
			this.m_skin.ResetHeadPos();
			if (this.m_skin != null)
			{
				this.m_skin.UpdateShadowSize();
			}
		}

		public override void OnEquipVisualChanged(EntitySkin.EquipInfoData e)
		{
			RoleSkin.EquipType type = (RoleSkin.EquipType)e.type;
			switch (type)
			{
			// Mount id 0 means dismounted. A nonzero id marks the player mounted, but if the skin
			// has no mount object a dismount is requested right away.
			case RoleSkin.EquipType.Mount:
				if (e.id == 0)
				{
					this.OnMountDown();
				}
				else
				{
					this.OnMountUp();
					if (this.roleSkin != null && this.roleSkin.mount == null)
					{
						this.RequestMountDown();
					}
				}
				break;
			}
			// Runs for every equip type, so the camera follows the updated model.
			this.RebindCamera();
		}

		public override void OnEquipChanged(EntitySkin.EquipInfoData e)
		{
			RoleSkin.EquipType type = (RoleSkin.EquipType)e.type;
			if (type == RoleSkin.EquipType.Awaken)
			{
				// The awaken slot switches the skill set; the flag tells whether an awaken id is
				// now equipped.
				Sig.skill.emit_ExchangeSkill(e.id != 0);
			}
		}

		protected override void OnSelect()
		{
		}

		protected override void OnDeselect()
		{
		}

		protected override void OnSelectTarget(Entity target)
		{
		}

		protected override void OnDeselectTarget(Entity target)
		{
		}

		public override void UpdateSkillStatus(uint skillId)
		{
			if (this.m_skills != null)
			{
				this.m_skills.SetSkillCD((int)skillId);
				this.m_skills.SetComboSkill(skillId);
				this.m_skills.SetSkillSave(skillId);
			}
		}

		public virtual bool RequestPKModeChange(PKFlag newAggroFlag)
		{
			return true;
		}

		/// <summary>
		/// Disabling freezes input for float.MaxValue seconds, and enabling clears the freeze.
		/// </summary>
		public void EnableUserInput(bool enable = true)
		{
			PlayerController playerController = this.actionCmdController as PlayerController;
			playerController.FreezeInput((!enable) ? float.MaxValue : 0f);
		}

		public bool IsAutoFightOn()
		{
			PlayerController playerController = this.actionCmdController as PlayerController;
			return playerController.blackboard.autoAttack;
		}

		/// <summary>
		/// Clears pending movement and joystick commands and cached net messages, forces the state
		/// machine to state id 1, and freezes input for the given period. The zero-time Update
		/// applies all of this immediately.
		/// </summary>
		public void Freeze(float period = 3f)
		{
			PlayerController playerController = this.actionCmdController as PlayerController;
			playerController.blackboard.Erase_MoveTo();
			playerController.blackboard.Erase_JoystickCmd();
			playerController.blackboard.Erase_JoystickCmdEnd();
			playerController.host.netMsgCache.ClearAll();
			playerController.host.fsm.TransTo(1U, null);
			playerController.Clear();
			playerController.GetCmd().Reset();
			playerController.FreezeInput(period);
			playerController.host.Update(0f);
		}

		public void UnFreeze()
		{
			// Does nothing unless the current state id is 13; otherwise it clears pending
			// commands, lifts the input freeze and moves to state id 1.
			if (this.fsm.GetCurrentState().GetId() != 13U)
			{
				return;
			}
			PlayerController playerController = this.actionCmdController as PlayerController;
			playerController.blackboard.Erase_MoveTo();
			playerController.blackboard.Erase_JoystickCmd();
			playerController.blackboard.Erase_JoystickCmdEnd();
			playerController.Clear();
			playerController.GetCmd().Reset();
			playerController.FreezeInput(0f);
			this.fsm.TransTo(1U, null);
			playerController.host.Update(0f);
		}

		public bool IsInDeadZone()
		{
			Navigator navigator = this.scene.navigator;
			return navigator.IsInDeadZone(this.position2d, 16, true);
		}

		/// <summary>
		/// On a union-planes map it polls once per second, at most ten times, until the scene's map
		/// type changes, then waits one frame. It then clears the selection, freezes for 2 seconds
		/// and asks the server to move the player to a revive point.
		/// </summary>
		private IEnumerator _EscapeFromDeadZone(Mapsetting mapInfo)
		{
			if (mapInfo.GetMapType() == TMapType.UnionPlanes)
			{
				for (int i = 0; i < 10; i++)
				{
					Mapsetting currInfo = ((!(this.scene != null)) ? null : Mapsetting.Get(this.scene.mapId));
					if (currInfo != null && currInfo.GetMapType() != TMapType.UnionPlanes)
					{
						break;
					}
					yield return new WaitForSeconds(1f);
				}
				yield return new WaitForEndOfFrame();
			}
			this.ClearCurrentSelection();
			this.Freeze(2f);
			Networker.Instance.SendMessage(new U2GS_ResetPosToRevivePt());
			yield return new WaitForSeconds(1f);
			yield break;
		}

		/// <summary>
		/// Returns false when not in a dead zone, when the map has no setting, or when a
		/// union-planes leave request was sent less than 15 real seconds ago; otherwise it starts
		/// the escape coroutine and returns true.
		/// </summary>
		public bool QueryEscapeFromDeadZone()
		{
			if (!this.IsInDeadZone())
			{
				return false;
			}
			Vector2 pos = this.position2d;
			ULogFile.sharedInstance.Log("QueryEscapeFromDeadZone, at x = {0}, z = {1}, mapId = {2}", pos.x, pos.y, this.scene.mapId);
			Mapsetting mapsetting = Mapsetting.Get(this.scene.mapId);
			if (mapsetting != null)
			{
				if (mapsetting.GetMapType() == TMapType.UnionPlanes)
				{
					// The leave-copy-map request is sent first so the coroutine can wait for the
					// map to change before resetting the position.
					if (Time.realtimeSinceStartup - LocalPlayer._LastLeavePlanesQueryTime > 15f)
					{
						LocalPlayer._LastLeavePlanesQueryTime = Time.realtimeSinceStartup;
						U2GS_LeaveCopyMap message = new U2GS_LeaveCopyMap();
						Networker.Instance.SendMessage(message);
					}
					else
					{
						ULogFile.sharedInstance.LogError("QueryEscapeFromDeadZone is cold down, try later.");
						return false;
					}
				}
				Root.coro.StartCoroutine(this._EscapeFromDeadZone(mapsetting));
				return true;
			}
			return false;
		}

		public override void OnHandleDeadMessage(GS2U_Dead msg)
		{
			ULogFile.sharedInstance.LogEx("RunningLog", "Local player dead: {0}, time:{1}", msg.m_deadActorCode, Time.time);
			base.OnHandleDeadMessage(msg);
		}

		public AllBattleProp GetEnergyType()
		{
			// Career values 1 to 5 each select their own max energy property; any other career
			// returns UNDEFINE.
			switch (this.props.GetBaseProp<int>(RolebaseAttribute.Career))
			{
			case 1:
				return AllBattleProp.Maxholypower;
			case 2:
				return AllBattleProp.Maxmagicpower;
			case 3:
				return AllBattleProp.Maxshadowpower;
			case 4:
				return AllBattleProp.Maxragepower;
			case 5:
				return AllBattleProp.MaxMechanicPower;
			default:
				return AllBattleProp.UNDEFINE;
			}
		}
	}
}

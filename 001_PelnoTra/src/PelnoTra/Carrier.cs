/*
 * A Character created from a CarrierInitInfo and linked to a host character through the user code.
 * InitializeCustom builds the controller, syncs stats from the Monster table, registers with the
 * host, restarts its Xffect and particle effects, and raises a static live count. GetCarrierVFXLOD
 * compares that count with maxCount to hide extra carriers of other users. Uninitialize reverses
 * the registration and the count. On death the CarrierFSM.Dead state fades the effects through
 * SetAlpha before the scene deletes the object.
 */
using System.Collections.Generic;
using UnityEngine;
using PelroTo;
using PelroTo.VFX;
using Xft;
using Network.Messages;

namespace PelnoTra
{
	public class Carrier : Character
	{
		public const float BaseMoveSpeed = 2f;
		/// <summary>
		/// Used by SyncInfo when the Monster row has no positive AttackDelay.
		/// </summary>
		public const float DefaultAttackDelay = 1.5f;
		public const int DefaultMaxCount = 15;
		const string ShaderPropName_Alpha = "_Alpha";
		public const float MaxRenderingRangeSq = 324f;	//	18米开始不再显示
		
		private Character m_hostEntity;
		private bool m_local;
		/// <summary>
		/// Seconds between attacks when a skill has no global cooldown; SyncInfo fills it from
		/// milliseconds.
		/// </summary>
		private float m_attackDelay = DefaultAttackDelay;
		
		/// <summary>
		/// Shared by all carriers: InitializeCustom raises it and Uninitialize lowers it, and
		/// limitReached compares it with m_maxCount.
		/// </summary>
		protected static int m_activeCount = 0;
		protected static int m_maxCount = DefaultMaxCount;
		/// <summary>
		/// Searched once by ResetResource and then kept; rendererLists collects their MeshList
		/// entries.
		/// </summary>
		protected XffectComponent[] m_xffects;
		protected List<List<MeshRenderer>> m_rendererLists = null;
		protected ParticleSystem[] m_effectSystems;
		protected int m_id;
		
		
		/// <summary>
		/// Reads 0 when no host was found at init, or after Uninitialize has cleared it.
		/// </summary>
		public ulong hostCode
		{
			get
			{
				if (null != m_hostEntity)
				{
					return m_hostEntity.code;
				}
				return 0;
			}
		}

		/// <summary>
		/// Built lazily from m_xffects on the first read and then cached. It stays null, and is
		/// retried on each read, while m_xffects is null or empty. Xffects without a MeshList are
		/// skipped, so the list can be shorter than m_xffects.
		/// </summary>
		public List<List<MeshRenderer>> rendererLists
		{
			get
			{
				if (null == m_rendererLists && m_xffects != null && m_xffects.Length > 0)
				{
					m_rendererLists = new List<List<MeshRenderer>>();
					for (int i = 0; i < m_xffects.Length; ++i)
					{
						XffectComponent xef = m_xffects[i];
						List<MeshRenderer> meshList = xef.MeshList;
						if (null != meshList)
						{
							m_rendererLists.Add(meshList);
						}
					}
				}
				return m_rendererLists;
			}
		}
		
		public static int activeCount
		{
			get
			{
				return m_activeCount;
			}
		}
		
		public static int maxCount
		{
			get
			{
				return m_maxCount;
			}
			// Zero or negative values fall back to DefaultMaxCount, so setting 0 yields 15.
			set
			{
				m_maxCount = value;
				if (m_maxCount <= 0)
				{
					m_maxCount = DefaultMaxCount;
				}
			}
		}
		
		/// <summary>
		/// With the default cap, once 15 carriers are live this is true, and GetCarrierVFXLOD gives
		/// Hide to carriers whose user is not the local player.
		/// </summary>
		public static bool limitReached
		{
			get
			{
				return m_activeCount >= m_maxCount;
			}
		}

		public override string GetEquipResourcePath(EntitySkin.EquipInfoData e)
		{
			return RoleLoader.CarrierInitInfo.GetResourcePath(e.id);
		}

		/// <summary>
		/// Load callback: resets the model transform and sets it up on the UnselectableObj layer
		/// with the common controller.
		/// </summary>
		private static void PostLoadModelInit(Transform model)
		{
			if (null != model)
			{
				Common.UnityUtils.Reset(model);
				GameAssetsLoader.InitCommonWithLayer(model,LayerUtils.UnselectableObj, ModelComponent.CommonController);
			}
		}

		/// <summary>
		/// Checks run in this order. No scene or no Monster row gives Hide. A nonzero forceshow
		/// gives Default even when the user is missing. A missing user, or one not related to the
		/// player, gives Hide. Otherwise the user's own LOD is used, turned into Hide for other
		/// users' carriers when the cap is reached or pos is outside MaxRenderingRangeSq of the
		/// local player.
		/// </summary>
		public static ModelLODLevel GetCarrierVFXLOD(int id, Scene scene, ulong userCode, Vector2 pos)
		{
			ModelLODLevel level = ModelLODLevel.Hide;
			if (null == scene)
			{
				return level;
			}

			Entity user = scene.entities.Find(userCode);
			Database.Monster info = Database.Monster.Get(id);
			if (null == info)
			{
				return level;
			}
			
			if (info.forceshow != 0)
			{
				return ModelLODLevel.Default;
			}
			
			if (null == user 
				|| false == scene.IsRelateToPlayer(user.code))
			{
				return level;
			}

			level = VFXHelper.GetSelfLOD(user);
			if (scene.entities.playerCode != user.code)
			{
				if (limitReached
				    || OutOfViewRange(scene, ref pos))
				{
					level = ModelLODLevel.Hide;
				}
			}
			return level;
		}
		
		/// <summary>
		/// Returns null when baseInfo is not a CarrierInitInfo or the async load returns nothing.
		/// The LOD chosen from the spawn position goes both to the loader and onto the skin.
		/// </summary>
		protected override EntitySkin LoadSkin(EntityInitInfo baseInfo)
		{
			EntitySkin skin = null;
			
			RoleLoader.CarrierInitInfo initInfo = baseInfo as RoleLoader.CarrierInitInfo;
			if (null != initInfo)
			{
				int id = (int)baseInfo.m_id;
				
				ModelLODLevel lod = GetCarrierVFXLOD(id, scene, initInfo.m_usercode, new Vector2(initInfo.m_x, initInfo.m_z));
				
				var skinRes = Scene.LoadModelAsyncEx(initInfo, null, PostLoadModelInit, lod, AssetLoadOption.AsyncLoadPrefabOnly);
				if (skinRes)
				{
					skin = new EntitySkin(this);
					skin.lod = lod;
					skin.Initialize(id, skinRes);
				}
			}
			return skin;
		}
		
		protected override bool InitializeCustom(EntityInitInfo baseInfo)
		{
			RoleLoader.CarrierInitInfo initInfo = baseInfo as RoleLoader.CarrierInitInfo;
			
			base.InitializeCustom(baseInfo);

			m_controller = new QActionCmdController(this);
			m_controller.SetActionCmdTranslator(this);
			
			m_vfxLODLevel = VFXLODLevel.Default;
			
			SyncInfo(initInfo);
			
			// Turns the root to the map's cam_yaw around Y, or to 0 when the map has no Mapsetting
			// row; this line needs m_skin to be set already.
			Database.Mapsetting settingInfo = Database.Mapsetting.Get(m_scene.mapId);
			m_skin.root.eulerAngles = new Vector3(0f, settingInfo != null ? settingInfo.cam_yaw : 0, 0f);
			
			//	查宿主对象，比如神武
			var hostEntity = scene.FindEntity(initInfo.m_usercode) as Character;
			// InsertOwnCarrier here is reversed by RemoveOwnCarrier in Uninitialize; when no host
			// is found, hostCode reads 0.
			if (null != hostEntity)
			{
				m_hostEntity = hostEntity;
				m_hostEntity.InsertOwnCarrier(this);
			}
			
			Common.UnityUtils.SetLayerRecursively(transform, LayerUtils.UnselectableObj);
			
			ResetResource();
			
			// Paired with the decrement in Uninitialize; if either is skipped, limitReached is off
			// by one for every later carrier.
			++m_activeCount;
			
			return true;
		}

		/// <summary>
		/// Gets or adds the RolePropertyComponent, fixes LogicScale at 1 and binds the skill cache
		/// to this carrier.
		/// </summary>
		protected override bool InitializeComponent()
		{
			m_props = Common.UnityUtils.RequireComponent<RolePropertyComponent>(this.gameObject);
			m_props.SetOwner(this);
			props.SetBaseProp(RolebaseAttribute.LogicScale, 1f);
			
			m_skillCache.SetOwner(this);
			
			return true;
		}
		
		public override bool IsLocal()
		{
			return m_local;
		}
		
		public override void Uninitialize()
		{
			// Uninitialize decrements the shared count that limitReached checks; InitializeCustom increments it.
			--m_activeCount;
			m_local = false;

			// Dropping the host link and the cached renderer lists means hostCode reads 0 and the
			// next rendererLists read rebuilds from m_xffects.
			if (null != m_hostEntity)
			{
				m_hostEntity.RemoveOwnCarrier(this);
			}
			m_hostEntity = null;
			
			m_rendererLists = null;
			
			base.Uninitialize();
		}

		/// <summary>
		/// Value 1 is the fully visible alpha that Dead.OnUpdate fades down from.
		/// </summary>
		public void ResetMaterials()
		{ 
			SetXffectAlpha(1f); 
			SetParticleAlpha(1f); 
		}
		
		public void SetAlpha(float alpha)
		{
			SetXffectAlpha(alpha);
			SetParticleAlpha(alpha);
		}
		
		/// <summary>
		/// The component arrays are searched only while null, so children added later are not
		/// picked up. Each Xffect is re-enabled and reset, each particle system is restarted, and
		/// alpha is set back to 1.
		/// </summary>
		public void ResetResource()
		{
			m_rendererLists = null;
			if (null == m_xffects)
			{
				m_xffects = gameObject.GetComponentsInChildren<XffectComponent>();
			}
			if (null == m_effectSystems)
			{
				m_effectSystems = gameObject.GetComponentsInChildren<ParticleSystem>();
			}

			if (null != m_xffects)
			{
				for(int i = 0; i < m_xffects.Length; ++i)
				{
					XffectComponent xft = m_xffects[i];
					if (null != xft)
					{
						xft.enabled = true;
						xft.Reset();
					}
				}
			}
			if (null != m_effectSystems)
			{
				for(int i = 0; i < m_effectSystems.Length; ++i)
				{
					m_effectSystems[i].Play();
				}
			}
			
			ResetMaterials();
		}
		
		/// <summary>
		/// The target is the first code in m_targetCodeList, or null when the list is empty or that
		/// code is not a Character in the scene; the whole list still goes to the cache. The skill
		/// is bound, created and sent only when SkillFactory returns one and EnCache returns
		/// nonzero.
		/// </summary>
		public void UseSkillToObject(Network.Messages.GS2U_CarrierUseSkillToObject msg)
		{
			if (null == msg)
			{
				return;
			}

			Character target = null;
			if (null != msg.m_targetCodeList && msg.m_targetCodeList.Count > 0)
			{
				target = scene.Find<Character>(msg.m_targetCodeList[0]);
			}
			var skill = SkillFactory.Create(msg.m_skillId, msg.m_serial);
			if (skill != null && 0 != skillCache.EnCache(skill, msg.m_targetCodeList, msg.m_time))
			{
				skill.BindObject(this, target, true);
				skill.OnCreate();
				skill.SendRequest();
			}
		}
		
		/// <summary>
		/// The speed becomes the Movespeed battle prop, which CarrierFSM.Move reads as its run
		/// speed.
		/// </summary>
		public void SyncMoveSpeedStatus(byte flag, float speed)
		{
			props.SetBattleProp(AllBattleProp.Movespeed, speed);
		}
		
		/// <summary>
		/// Needs a non-null initInfo. When there is no Monster row for the id, scale, radius,
		/// attack delay and LOD keep their earlier values.
		/// </summary>
		public void SyncInfo(RoleLoader.CarrierInitInfo initInfo)
		{
			if (m_id != 0 && m_id != (int)initInfo.m_id)
			{
			}
			ActiveSkin(true);
			
			m_id = (int)initInfo.m_id;
			
			Database.Monster npc = Database.Monster.Get(m_id);
			if (null != npc)
			{
				bodyScale = (float)npc.ModelScal;
				
				if (bodyScale != 1f)
				{
					bodyScale = 1f;
				}
				
				m_logicBodyRadius = npc.Radius;
				
				//	0、NULL、小于0，默认1.5f
				m_attackDelay = npc.AttackDelay / 1000f;
				if (m_attackDelay <= 0f)
				{
					m_attackDelay = DefaultAttackDelay;
				}
				
				//	如果是BOSS，默认强制带上资源
				if (npc.IsBoss() || npc.forceshow != 0)
				{
					m_vfxLODLevel = VFXLODLevel.Default;
					m_skin.lod = ModelLODLevel.Default;
					lodImmutable = true;
				}
			}

			SyncMoveSpeedStatus(initInfo.m_moveStatus, initInfo.m_speed);
			
			//	Server tell us where we should stand in the first time
			NetCmd.InitStartPose(this, initInfo.m_x, initInfo.m_z, initInfo.m_targetx, initInfo.m_targetz);
		}

		/// <summary>
		/// Death messages for other actors are ignored.
		/// </summary>
		public override void OnHandleDeadMessage(GS2U_Dead msg)
		{
			if (msg.m_deadActorCode == code)
			{
				OnDeadResponse();
			}
		}

		/// <summary>
		/// Returns false when already Dead or when both Dead transitions fail. Otherwise it stops a
		/// PlayerController if that is the controller, clears cached network messages, moves to
		/// Idle and stops the particles. It then tries TryTransTo and falls back to TransTo for
		/// Dead.
		/// </summary>
		public override bool OnDeadResponse()
		{
			if (fsm.GetCurrentState().GetId() == (uint)EntityState.Dead)
			{
				return false;
			}
			PlayerController pctrl = actionCmdController as PlayerController;
			if (null != pctrl)
			{
				pctrl.StopAction();
				pctrl.Clear();
			}
			this.netMsgCache.ClearAll();
			fsm.TransTo(EntityState.Idle);

			if (null != m_effectSystems)
			{
				for(int i = 0; i < m_effectSystems.Length; ++i)
				{
					m_effectSystems[i].Stop();
				}
			}

			if (false == fsm.TryTransTo(EntityState.Dead))
			{
				if (false == fsm.TransTo(EntityState.Dead))
				{
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// Sets m_controller to null, uses only the OnGround physics state, and registers five
		/// states. The default id _Begin is the id CarrierFSM.Idle registers under, so the carrier
		/// starts in that state.
		/// </summary>
		protected override bool SetupFSM()
		{
			m_controller = null;
			
			m_physicsState.AddState(new PhxState_OnGround(this));
			m_physicsState.SetDefaultStateId(PhysicsState.OnGround);
			m_physicsState.Init(null);

			ResetDirection();
			m_fsm = new EntityFSM(this);
			m_fsm.AddState(new CarrierFSM.Idle());
			m_fsm.AddState(new CarrierFSM.Move());
			m_fsm.AddState(new UseSkill());
			m_fsm.AddState(new CarrierFSM.Dead());
			m_fsm.AddState(new Prepare());
			m_fsm.SetDefaultStateId(EntityState._Begin);
			m_fsm.Init(this);
			return true;
		}
		
		/// <summary>
		/// Example: global CD 0, m_attackDelay 1.5 and attack speed 0.5 give 1.5 / 1.5 = 1.0 s,
		/// while speed -0.5 gives 3.0 s. Speeds below -1 count as 0, a positive CD replaces
		/// m_attackDelay, and a negative CD gives 0.
		/// </summary>
		public override float GetMinAttackIntervalTime(float skillGlobalCD)
		{
			float speed = props.GetBattleProp(AllBattleProp.Attackspeed);
			if (speed < -1f)
			{
				speed = 0;
			}

			float skillInterval;
			if (skillGlobalCD == 0f)
			{
				skillInterval = m_attackDelay;
			}
			else if (skillGlobalCD > 0f)
			{
				skillInterval = skillGlobalCD;
			}
			else
			{
				skillInterval = 0f;
			}
			
			return skillInterval / (1f + speed);
		}
		
		public int id
		{
			get
			{
				return m_id;
			}
		}
		
		/// <summary>
		/// Compares squared distances to avoid a square root: with the local player at (0,0) and
		/// pos at (15,10), 225 + 100 = 325 &gt; 324, so pos is out of range. Returns false when
		/// there is no local player or it has no transform.
		/// </summary>
		public static bool OutOfViewRange(Scene scene, ref Vector2 pos)
		{
			if (null != scene.entities.localPlayer && null != scene.entities.localPlayer.transform)
			{
				//	主角不在1200X1200大屏视野内
				Vector2 ro = scene.entities.localPlayer.position2d;
				if (MathLib.GetDistanceSq(ref ro, ref pos) > MaxRenderingRangeSq)
				{
					return true;
				}
			}
			return false;
		}
		
		/// <summary>
		/// Goes through the rendererLists property, which builds the cache on first use; only
		/// materials whose shader has _Alpha are changed.
		/// </summary>
		private void SetXffectAlpha(float alphaVal)
		{
			if (null != rendererLists)
			{
				rendererLists.ForEach(delegate(List<MeshRenderer> rendererList)
				{
					if (null != rendererList)
					{
						rendererList.ForEach( delegate( MeshRenderer _meshRender )
						{
							if (null != _meshRender)
							{
								Material mat = _meshRender.material;
								if (null != mat && null != mat.shader && mat.HasProperty(ShaderPropName_Alpha))
								{
									mat.SetFloat(ShaderPropName_Alpha, alphaVal);
								}
							}
						});
					}
				});
			}
		}
		
		/// <summary>
		/// Applies the same _Alpha rule to each particle system's renderer material, skipping null
		/// systems or renderers.
		/// </summary>
		private void SetParticleAlpha(float alphaVal)
		{
			if (null != m_effectSystems)
			{
				for (int i = 0; i < m_effectSystems.Length; ++i)
				{
					ParticleSystem system = m_effectSystems[i];
					if (null != system && null != system.renderer)
					{
						Material mat = system.renderer.material;
						if (null != mat && null != mat.shader && mat.HasProperty(ShaderPropName_Alpha))
						{
							mat.SetFloat(ShaderPropName_Alpha, alphaVal);
						}
					}
				}
			}
		}
	}
}

/*
 * Scene objects that mission logic marks as collectable or usable. LoadSkin starts an async model
 * load and stores the object id and an animation index packed into one int as the main equip id;
 * later visual changes unpack that int to find the resource path. InitializeCustom stores the id
 * and calls SyncInfo, which decides from mission, copy-panel and database checks whether the
 * object is usable. The usable and selected flags live in the skin's user data so
 * OnEquipVisualChangeJustDone can reapply them after the model reloads. Subclasses differ only in
 * the target type they set.
 */
using Common;
using Database;
using NewMission;
using System;
using PelroTo;
using UnityEngine;

namespace PelnoTra
{
	public class Collection:MissionObject
	{
		public Collection():base()
		{
			m_targetType = (int)EnumOfMissTargetType.Collect;
		}
    }
    
	public class MissionObject : PelroTo.Object
	{
		class State:ObjectState
		{
			public State(StateId id):base((uint)id)
			{}
		}
		enum StateId:int
		{
			Normal = 1,
			Growing,
			Vanishing,
			Delete
		}

		const string MissObjEffectPath = "mission/caijiwutexiao";
		
		protected int m_id;//存储的该物体的chartemplete 的Id */
		protected int m_targetType;
		protected uint m_effectId = 0;
        
		/// <summary>
		/// The id goes in the high 16 bits and the animation in the low 16. For example, id 5 and
		/// anim 2 give 5&lt;&lt;16 | 2 = 327682. The animation must fit in 16 bits to unpack
		/// intact.
		/// </summary>
		static int PackIdAnim(int id, int anim)
		{
			return id<<16 | anim;
		}
		
		/// <summary>
		/// This reverses PackIdAnim: 327682 &amp; 0xFFFF gives anim 2, and 327682&gt;&gt;16 gives
		/// id 5.
		/// </summary>
		static int UnpackId(int mask, out int anim)
		{
			anim = mask & 0x0000FFFF;
			return mask>>16;
		}
		
		/// <summary>
		/// Only the animation part is replaced. The id unpacked from the current main equip is
		/// kept. Without a skin this returns false.
		/// </summary>
		public bool SetAnimStatus(int animId)
		{
			if(m_skin != null)
			{
				EntitySkin.EquipInfo info = m_skin.Get(EntitySkin.MainEquipTypeId);
				int anim = 0;
				int id = UnpackId(info.id, out anim);
				return m_skin.SetEquipData(EntitySkin.MainEquipTypeId, PackIdAnim(id, animId));
			}
			return false;
		}

		public override string GetEquipResourcePath(EntitySkin.EquipInfoData e)
		{
			int anim;
			int id = UnpackId(e.id, out anim);
			return RoleLoader.MissObjInfo.GetResourcePath(id, anim);
		}
		
		static void PostLoadModelInit(Transform model)
		{
			//第一级挂点pivot
			if(model != null)
			{
				UnityUtils.Reset(model);
				GameAssetsLoader.InitCommonWithLayer(model, LayerUtils.UnselectableObj, ModelComponent.All);
			}
		}

		/// <summary>
		/// This returns null when the init info is not a MissObjInfo or no asset is returned. A new
		/// skin always starts with animation 0.
		/// </summary>
		protected override PelroTo.EntitySkin LoadSkin(EntityInitInfo baseInfo)
		{
			EntitySkin skin = null;
			RoleLoader.MissObjInfo info = baseInfo as RoleLoader.MissObjInfo;
			if(info != null)
			{
				var asset = Scene.LoadModelAsyncEx(info, null, PostLoadModelInit, ModelLODLevel.Default, 
				                     AssetLoadOption.AsyncLoadPrefabOnly);
				if(asset)
				{
					skin = new EntitySkin(this);
					skin.Initialize(PackIdAnim((int)info.m_id, 0), asset);
          EquipTool.MakeSuit (skin.root, EquipTool.Usage.Default);
				}
			}
			return skin;
		}
		
		/// <summary>
		/// m_id is assigned before SyncInfo because the use-state checks in SyncInfo look the
		/// object up by m_id.
		/// </summary>
		protected override bool InitializeCustom(EntityInitInfo baseInfo)
		{
			m_vfxLODLevel = VFXLODLevel.Default;
			RoleLoader.MissObjInfo info = baseInfo as RoleLoader.MissObjInfo;
			m_id = (int)info.m_id;
			base.InitializeCustom(baseInfo);
      SyncInfo(info);
			return true;
		}
		
		public void SyncInfo(RoleLoader.MissObjInfo initInfo)
		{
			ActiveSkin(true);
			SetDirection(initInfo.GetDirection(), false, false);
      // The object is usable if any one of the three checks passes. They are evaluated left to
      // right and stop at the first true.
      SetUseState(IsMissObj() || IsCopyUseObject() || IfCanGetItem());
		}

    /// <summary>
    /// The database record for m_id decides the result: a missing record or an unlisted type gives
    /// false. Every listed type is usable, except that CrossServe1Type is further filtered by the
    /// player's camp.
    /// </summary>
    public bool IfCanGetItem()
    {
      var data = Database.Object.Get(m_id);
      if(data == null)
      {
        return false;
      }
      switch(data.type)
      {
      case (int)CollectType.DropItemType:
        return true;
      case (int)CollectType.GuildCannonType:
        return true;
      case (int)CollectType.CrossServe2Type:
        return true;
      case (int)CollectType.CrossServe3Type:
        return true;
      case (int)CollectType.GuildResident:
        return true;
      case (int)CollectType.GuildResidentCollect:
        return true;
      case (int)CollectType.CrossServe1Type:
        var playerProps = LPersistentData.props;
        if (playerProps != null)
				{
					var camp = playerProps.GetBaseProp<int>(RolebaseAttribute.Camp);
	        var setup = GlobalSetup.Get("battle_war_Object");
	        if (setup != null && setup.setpara != null)
	        {
	          // Camp 2 reads setpara index 0 and any other camp reads index 1. If the configured
	          // id there differs from data.id, the object is not usable. Missing props or setup,
	          // or an index beyond the array, still yield true.
	          int pos = camp == 2 ? 0 : 1;
	          if (pos < setup.setpara.GetArrayCount())
	          {
	            if(data.id != setup.setpara.Get<Int32>(pos))
	            {
	              return false;
	            }
	          }
	        }
				}
        return true;
      }      
      return false;
    }

		public bool IsMissionObject()
		{
			Mission tmpMission = null;
			return MissionManager.Instance.IsMissionObject(m_id, m_targetType, out tmpMission);
		}
		
		public bool IsCopyUseObject()
    {
      var copyPanel = Singleton<UIManager>.Instance.FindUISceneByType<CopyProcessPanel>();
      return copyPanel != null && copyPanel.IsCopyUseObject(m_id);
    }

		public void SetUseState(bool canUse)
		{
			if (canUse)
			{
				SetCanUse();
			}
			else
			{
				SetCanNotUse();
			}
		}
		
		/// <summary>
		/// Any previous looping effect is stopped first, so m_effectId tracks only the one now
		/// playing.
		/// </summary>
		public void SetCanUse()
		{
			if(0 != m_effectId)
			{
				vfxPlayer.Stop(m_effectId);
			}
			m_effectId = vfxPlayer.Play(MissObjEffectPath, true);

			transform.gameObject.layer = LayerUtils.MissionObjection;

      // Slot 1 of the skin user data records the usable state as an int (1 usable, 0 not) so it
      // can be reapplied after the model reloads.
      m_skin.userDataDict.Set(1, 1);
		}
		
		/// <summary>
		/// Moving to the IgnoreRaycast layer stops raycasts from hitting the object while it is
		/// unusable.
		/// </summary>
		public void SetCanNotUse()
		{
			vfxPlayer.Stop(m_effectId);
			m_effectId = 0;

			transform.gameObject.layer = LayerUtils.IgnoreRaycast;

      m_skin.userDataDict.Set(1, 0);
		}
		
		public bool IsMissObj()
		{
			return MissionManager.Instance.MissUtils.IfShowMissObjEffectOfEntity(this.m_targetType, this);
		}

		/// <summary>
		/// This falls back to 1 when there is no skin or no body.
		/// </summary>
		public float logicBodyRadius
		{
			get
			{
				if (m_skin != null)
        {
          return m_skin.body ? m_skin.body.radius : 1;
        }
				return 1.0f;
			}
		}

		protected override void OnDeselect()
		{
      // Slot 0 is written as a bool for selection; OnEquipVisualChangeJustDone reads it as bool
      // and the usable state from slot 1 as int.
      m_skin.userDataDict.Set(0, false);
			vfxPlayer.Stop(PlayerController.selectedVfxId);
		}

		protected override void OnSelect()
		{
      m_skin.userDataDict.Set(0, true);
			// The ring's effect id is kept in the static PlayerController.selectedVfxId, which
			// OnDeselect uses to stop it.
			PlayerController.selectedVfxId = vfxPlayer.Play("eternal/ef_select", true, null, null, LayerUtils.SceneObject, 1f, VFX.DirectionMarkVFX.GetAlliedRingScale(m_skin.owner, this.logicBodyRadius));
		}

		/// <summary>
		/// After a model reload, the ring is replayed if slot 0 says selected, and slot 1 picks
		/// between SetCanNotUse (0) and SetCanUse (any other value).
		/// </summary>
		public override void OnEquipVisualChangeJustDone()
		{
			if(this.m_skin.userDataDict.Get<bool>(0))
			{
				PlayerController.selectedVfxId = vfxPlayer.Play("eternal/ef_select", true, null, null, LayerUtils.SceneObject, 1f, VFX.DirectionMarkVFX.GetAlliedRingScale(m_skin.owner, this.logicBodyRadius));
			}
			int state = this.m_skin.userDataDict.Get<int>(1);
			if(state == 0)
			{
				SetCanNotUse();
			}
			else
			{
				SetCanUse();
			}
		}

		public override void OnEquipVisualChanged(EntitySkin.EquipInfoData e)
		{
			int anim = 0;
			int id = UnpackId(e.id, out anim);
			//0:关上，1:开门，2:领取
			bool isOpen = anim <= 1 ? true : false;
			if(isOpen)
			{
				MissObjModelChangeBackConter monitor = UnityUtils.RequireComponent<MissObjModelChangeBackConter>(gameObject);
				if(monitor != null)
				{
					monitor.m_id = this.id;
					monitor.m_target = this;
				}
			}
		}
		
		protected override bool SetupFSM()
		{
			return true;
		}

		public override bool HandleGameMessage(Message msg)
		{
			switch(msg.msgId)
			{
				// These two messages are consumed here and reported as handled without reaching
				// the base class.
				case MessageId.EnterScene:
				case MessageId.RefleshObject:
					break;
				default:
					return base.HandleGameMessage(msg);
			}
			return true;
		}
		
		public int id
		{
			get
			{
				return m_id;
			}
		}
	}

	public class UseableObject:MissionObject
	{
		public UseableObject():base()
		{
			m_targetType = (int)EnumOfMissTargetType.UseableObj;
		}
	}


	/// <summary>
	/// This pairs a model path with a count. Both are set by the constructor.
	/// </summary>
	public class ModelPathInfo
	{
		public string path;
		public Int32 num = 0;

		public ModelPathInfo (string path,Int32 num)
		{
			this.path = path;
			this.num = num;
		}
	}


}

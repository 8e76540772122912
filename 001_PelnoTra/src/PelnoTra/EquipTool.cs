/*
 * Builds resource paths for player equipment models and effects, and attaches, detaches and swaps
 * those models on a character's body transform. Equipment ids are looked up in Database.Equipment,
 * and model names become paths through MakeResourcePath, which takes the career digit from the
 * name. The resulting models are loaded through GameAssetsLoader and parented under slots found by
 * SlotTool. For a breastplate, Equip and UnEquip swap the whole body: weapons are cached off the
 * old body, the old body is unloaded and the weapons are re-added onto the new one, so callers
 * must keep using the returned transform. SoulReaper off-hand weapons hang from a nested bone of
 * an extra animated prefab under the Hit slot instead of the LeftWeapon slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Common;
using Network.Messages;
using PelroTo;



namespace PelnoTra {
	/// <summary>
	/// Stateless helper: every member is static, and methods share nothing but the constants below,
	/// so calls can be made in any order on any body transform.
	/// </summary>
	public static class EquipTool {
		public class EquipToolInfo {
			public int equipId;
			public byte enhLv;
		}
				
		/// <summary>
		/// These values are compared against Database.Fashion.SubType in
		/// LoadModelAccordingEquipList, so they must match that table's numbering; any other
		/// subtype is ignored there.
		/// </summary>
		public enum FashionType {
			Weapon = 6,
			LeftWeapon = 7,
			Dress = 8,
		}
		
		// Equipment slots of a skin besides its body (slot 0).
		public enum Type {
			RebornRing = 1,
		}

		/// <summary>
		/// Selects what MakeSuit does to a finished model: a render layer for most values, plus
		/// shadow removal and a material reload for UI. Default matches no case, so MakeSuit leaves
		/// the model untouched.
		/// </summary>
		public enum Usage {
			Default = 0,
			Player = 1,
			LocalPlayer = 2,
			Role = 3,
			UI = 4,
			Cutscene = 5,
		}
		
		/// <summary>
		/// Holds a model name instead of an equipment id, so it can carry either an equipment model
		/// or a per-career fashion model. LoadModelAccordingEquipList fills enhLv from refine
		/// levels and resets it to 0 when a fashion item replaces the model.
		/// </summary>
		public class MixEquipInfo {
			public string model;
			public byte enhLv;
		}
		
		/// <summary>
		/// {0} is the career digit from GetCareerNumber and {1} the model name. For example,
		/// "b_1_100" gives career 1 and the path "Prefab/role/player_1/b_1_100".
		/// </summary>
		private const string BasePathPattern = "Prefab/role/player_{0}/{1}";
		private const string FileNamePattern = "[^\\d.\\d]";
		private const string EquipVFXPattern = "^Prefab/equipvfx/w\\d+_\\d_\\d";
		
		/// <summary>
		/// AddEquipModelVFX writes this tag, and ClearEquipModelSlot and RemoveEquipModelVFX match
		/// it, so only attached effect models are unloaded and not the weapons sharing the slot.
		/// Unity throws when code assigns a tag that is not defined in the project's tag list.
		/// </summary>
		private const string ModelVFXTag = "ModelVFX";
		
		// 武器拖在屁股上的资源路径
		private const string SoulReaperLeftWeaponAnimationPath = "Prefab/role/player_2/w_2_2000";
		/// <summary>
		/// Prefix matched by _find_Wing against the names of the slot's direct children.
		/// </summary>
		private const string WingPath = "Prefab/role/wing/";


		/// <summary>
		/// A hierarchy path for Transform.Find, in which the slash separates levels. The off-hand
		/// weapon is parented to this nested bone inside the animation prefab, not to the prefab
		/// root.
		/// </summary>
		private const string SoulReaperLeftWeaponSlotName = "fushouwuqi01/fushouwuqi02";

		//----------------------
		// Equip vfx
		//----------------------
		private const string EquipVFXBasePath = "Prefab/equipvfx/";
		/// <summary>
		/// Joined by plain concatenation like the equipment-effect base above; neither adds a
		/// separator.
		/// </summary>
		private const string RingVFXBasePath = "Prefab/ring/";

		//----------------
		// 登录过程中使用的特效、装备模型
		//----------------
		private const string LoginVFXRestName  = "{0}/loginSync_{1}";
		/// <summary>
		/// Formats used by ResetLoginSyncPath: the first keeps a folder prefix before the tagged
		/// name, and the second tags the whole value.
		/// </summary>
		private const string LoginRestName     = "loginSync_{0}";

		/// <summary>
		/// Each base path takes the already-tagged name as {0}. The Make* helpers below apply them.
		/// </summary>
		private const string LoginEquipVFXBasePath = "Default/VFX/{0}";
		private const string LoginEquipModelBasePath = "Prefab/Model/{0}";
		private const string LoginEquipPanelBasePath = "Default/UI/LoginProccessPanel/{0}";

		#region Public
        //---------------------
        // 资源文件路径生成
        //---------------------
		public static string MakeResourcePath( string modelName )
		{
			// Returning early keeps an empty name from producing a path with the fallback career
			// number and no file name.
			if( string.IsNullOrEmpty( modelName ) )
				return string.Empty;
			int career = GetCareerNumber( modelName );
			return string.Format( BasePathPattern, career, modelName );
		}
		
		//格式："Prefab/equipvfx/" + FileFoldPath。FileFoldPath取自"装备模型编号+"_"+强化等级称号+"_"+页签方式"。（装备id的串）
		public static string MakeEquipVFXPath(string modelName) {
			// There is no null check. C# concatenation treats null as empty, so a null name yields
			// the bare base folder.
			return EquipVFXBasePath + modelName;
		}

		public static string MakeRingVFXPath(string modelName) {
			return RingVFXBasePath + modelName;
		}

		//-----------------------
		// 加载登录时候用的特效路径
		// 例如：Default/VFX/Ring/loginSync_Ring_Level2
		// 在构建特效的资源名字(资源路径)时前缀添加  "登录过程中用到的特效标志loginSync_"  
		//----------------
		public static string ResetLoginSyncPath(string value, bool isVFX) {
			// The result stays empty for null or empty input. For other input it is always built
			// from one of the two formats.
			string loginSyncPath = string.Empty;
			if( !string.IsNullOrEmpty( value ) ) {
				if (isVFX) {
					// The split happens only at the first slash. "a/b/c" becomes
					// "a/loginSync_b/c", so deeper folders stay inside the tagged name.
					int index = value.IndexOf("/");
					if (index != -1) {
						string prefixValue = value.Substring(0, index);
						string endValue = value.Substring(index+1);
						loginSyncPath = string.Format(LoginVFXRestName, prefixValue, endValue);
					} else {
						loginSyncPath = string.Format(LoginRestName, value);
					}
				}
				else {
					loginSyncPath = string.Format(LoginRestName, value);
				}
			}
			return loginSyncPath;
		}

		public static string MakeLoginSyncVFXPath(string value) {
			// Null or empty input is passed back as it came, so null stays null instead of
			// becoming an empty string. The two helpers below behave the same way.
			if (!string.IsNullOrEmpty(value)) {
				return string.Format(LoginEquipVFXBasePath, value);
			}
			return value;
		}

		public static string MakeLoginSyncModelPath(string value) {
			if (!string.IsNullOrEmpty(value)) {
				return string.Format(LoginEquipModelBasePath, value);
			}
			return value;
		}

		public static string MakeLoginPanelPath(string value) {
			if (!string.IsNullOrEmpty(value)) {
				return string.Format(LoginEquipPanelBasePath, value);
			}
			return value;
		}

		/// <summary>
		/// This chains tagging and the VFX base path. "Fire/Burst" becomes "Fire/loginSync_Burst"
		/// and then "Default/VFX/Fire/loginSync_Burst".
		/// </summary>
		public static string ResetLoginVFXPath(string value) {
			if (!string.IsNullOrEmpty(value)) {
				return MakeLoginSyncVFXPath(ResetLoginSyncPath(value, true));
			}
			return value;
		}

		/// <summary>
		/// The model variant always tags the whole value, so any slash ends up after the tag.
		/// "Sword/A" becomes "Prefab/Model/loginSync_Sword/A".
		/// </summary>
		public static string ResetLoginModelPath(string value) {
			if (!string.IsNullOrEmpty(value)) {
				return MakeLoginSyncModelPath(ResetLoginSyncPath(value, false));
			}
			return value;
		}

		//---------------
		// 武器切换相关
		//---------------
		private static int GetCareerNumber(string modelName)
		{
			if (modelName != null && modelName != string.Empty) {
				int index = modelName.IndexOf( '_' );
	            if( index != -1 && index < modelName.Length - 2 )
	            {
	                char number = modelName[ index + 1 ];
	                if( char.IsDigit( number ) )
	                {
	                    return number - '0';
	                }
	            }
			}
			return 63;
		}
		
		private static Transform _find_SoulReaperLeftWeaponAnimation( Transform trans )
		{
			// Only direct children are scanned, and the first name with the prefix wins.
			for( int i = 0; i < trans.childCount; ++i )
			{
				Transform child = trans.GetChild( i );
				if( child.name.StartsWith( SoulReaperLeftWeaponAnimationPath ) )
					return child;
			}
			return null;
		}

		private static Transform _find_Wing(Transform trans) {
			// This is a shallow scan like the one above; a wing nested deeper in the slot is not
			// found.
			for (int i = 0; i < trans.childCount; ++i) {
				Transform child = trans.GetChild(i);
				if (child.name.StartsWith(WingPath))
					return child;
			}
			return null;
		}

		/// <summary>
		/// Always returns exactly two entries: [0] is the right weapon and [1] the left. Each is
		/// the first child of its slot, or null when the slot is missing or empty or the body is
		/// null. Equip and UnEquip index both entries without checking the count, so the two-entry
		/// shape must be kept.
		/// </summary>
		public static List<Transform> CacheWeaponModels( Transform bodyModel, Career career )
		{
			Transform weaponSlot = null;
			List<Transform> ret = new List<Transform>(2);
			if( bodyModel != null )
			{
				ModelInfoCache mi = bodyModel.GetComponent<ModelInfoCache>();
				
				weaponSlot = SlotTool.FindSlotTransform( bodyModel, SlotTool.Slot.RightWeapon, mi );
				if( weaponSlot != null && weaponSlot.childCount > 0 )
				{
					ret.Add( weaponSlot.GetChild( 0 ) );
				}
				else
				{
					ret.Add( null );
				}
				
				// A SoulReaper off-hand weapon sits on a bone inside the animation prefab, not on
				// the LeftWeapon slot, so it is looked up the same way AddWeapon attached it.
				if( career == Career.SoulReaper )
				{
					weaponSlot = FindSoulReaperLeftWeaponSlot( bodyModel, mi );
				}
				else
				{
					weaponSlot = SlotTool.FindSlotTransform( bodyModel, SlotTool.Slot.LeftWeapon, mi );
				}
				if( weaponSlot != null && weaponSlot.childCount > 0 )
				{
					ret.Add( weaponSlot.GetChild( 0 ) );
				}
				else
				{
					ret.Add( null );
				}
			}
			else
			{
				ret.Add( null );
				ret.Add( null );
			}
			return ret;
		}
		
		/// <summary>
		/// Follows the path from the Hit slot to the animation prefab child and then to the nested
		/// bone. It returns null if any link is missing. Unlike AddWeapon, it never loads the
		/// animation prefab.
		/// </summary>
		private static Transform FindSoulReaperLeftWeaponSlot( Transform bodyModel, ModelInfoCache mi )
		{
			Transform weaponSlot = null;
			if( bodyModel != null )
			{
				Transform slot = SlotTool.FindSlotTransform( bodyModel, SlotTool.Slot.Hit, mi );
				if( slot != null )
				{
					Transform ani = _find_SoulReaperLeftWeaponAnimation( slot );
					if( ani != null )
					{
						weaponSlot = ani.Find( SoulReaperLeftWeaponSlotName );
					}
				}
			}
			return weaponSlot;
		}

		// 清理身上挂着的Model类型的VFX什么的
		public static bool ClearEquipModelSlot( Transform bodyModel, SlotTool.Slot slotName, ModelInfoCache mi )
		{
			// Returns true whenever the slot has any children, even if none were tagged effects,
			// so true does not mean anything was removed. It returns false for a null body or a
			// missing or empty slot.
			if( bodyModel != null )
			{
				Transform slot = SlotTool.FindSlotTransform( bodyModel, slotName, mi );
				if( slot != null )
				{
					int count = slot.childCount;
					if( count > 0)
					{
						List<Transform> del = null;
						for( int i = 0; i < count; ++i )
						{
							Transform child = slot.GetChild( i );
							
							// Weapons and other children lack the tag and are left in place. A
							// tagged child without a ModelInfoCache is also skipped.
							if( child.gameObject.tag == ModelVFXTag )
							{
								ModelInfoCache childMI = child.GetComponent<ModelInfoCache>();
								if( childMI != null )
								{
									if( del == null )
										del = new List<Transform>();
									
									del.Add( childMI.transform );
								}
							}
						}

						// Unloading runs only after the index loop has finished, so the loop walks
						// the original children no matter what Unload does to the hierarchy.
						if( del != null )
						{
							del.ForEach(delegate(Transform t) {
								GameAssetsLoader.Unload(ref t);
							});
						}
						
						return true;
					}
				}
			}
			return false;
		}
		
		/// <summary>
		/// The Hit, Origin and both weapon slots are cleared one by one. Their results are ignored,
		/// so a missing slot does not stop the rest.
		/// </summary>
		public static void ClearBodyModelVFX( Transform bodyModel, ModelInfoCache mi )
		{
			// 清理掉以前的
			ClearEquipModelSlot( bodyModel, SlotTool.Slot.Hit, mi);
			ClearEquipModelSlot( bodyModel, SlotTool.Slot.Origin, mi);
			ClearEquipModelSlot( bodyModel, SlotTool.Slot.LeftWeapon, mi);
			ClearEquipModelSlot( bodyModel, SlotTool.Slot.RightWeapon, mi);
		}

        /// <summary>
        /// Parents a loaded effect under a body slot and tags it so that the clear and remove
        /// methods can find it later. The effect must carry a ModelInfoCache; otherwise the method
        /// returns false and the effect is not moved. The slot lookup passes no cached model info.
        /// </summary>
        public static bool AddEquipModelVFX(Transform bodyModel, Transform vfx, SlotTool.Slot slotId, float scale = 1f)
        {
            if (vfx == null)
            {
                return false;
            }

            ModelInfoCache vfxMI = vfx.GetComponent<ModelInfoCache>();
            if (vfxMI != null)
            {
                Transform slot = SlotTool.FindSlotTransform(bodyModel, slotId, null);
                if (slot != null)
                {
                    // Parenting comes first because the local rotation, position and scale set
                    // below are relative to the new parent.
                    vfx.parent = slot;
                    vfx.gameObject.tag = ModelVFXTag;
                    // The slot's layer is copied so that the effect renders with the same camera
                    // mask as the body it hangs on.
                    Common.UnityUtils.SetLayerRecursively(vfx, slot.gameObject.layer);
                    
                    vfx.localRotation = Quaternion.identity;
                    vfx.localPosition = Vector3.zero;
                    vfx.localScale = new Vector3(scale, scale, scale);

                    vfxMI.Reset();
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// Does the same tag-and-ModelInfoCache filtering as ClearEquipModelSlot, but it has no
		/// null check on the body of its own and reports no result.
		/// </summary>
		public static bool RemoveEquipModelVFX(Transform bodyModel, SlotTool.Slot slotId)
        {
			Transform slot = SlotTool.FindSlotTransform(bodyModel, slotId, null);
			if (slot != null) {
				int count = slot.childCount;
				if (count > 0) {
					List<Transform> del = null;
					for (int i = 0; i < count; ++i) {
						Transform child = slot.GetChild(i);
						if (child.gameObject.tag == ModelVFXTag) {
							ModelInfoCache childMI = child.GetComponent<ModelInfoCache>();
							if (childMI != null) {
								if (del == null)
									del = new List<Transform>();
								del.Add(childMI.transform);
							}
						}
					}
					if (del != null) {
						del.ForEach(delegate(Transform t) {
							GameAssetsLoader.Unload(ref t);
						});
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Returns false, leaving the weapon where it was, when the weapon is null or no parent
		/// transform is found. For a SoulReaper off-hand, the method first makes sure the animation
		/// prefab exists under the Hit slot. It loads that prefab only if none is present, so
		/// repeated calls reuse one instance.
		/// </summary>
		public static bool AddWeapon( Transform bodyModel, Transform weaponModel, SlotTool.Slot slotId, Career career )
		{
			if( weaponModel != null )
			{
				Transform parentTrans = null;
				
				if( career == Career.SoulReaper && slotId == SlotTool.Slot.LeftWeapon )
				{
					// 镰刀挂拽地武器的挂点
					slotId = SlotTool.Slot.Hit;
					Transform slot = SlotTool.FindSlotTransform( bodyModel, slotId );
					if( slot != null )
					{
						Transform ani = _find_SoulReaperLeftWeaponAnimation( slot );
						if( ani == null )
						{
							Transform weaponAnimationModel = (Transform)GameAssetsLoader.LoadModelFromFile( SoulReaperLeftWeaponAnimationPath );
							if( weaponAnimationModel != null )
							{
								Common.UnityUtils.SetLayerRecursively( weaponAnimationModel, slot.gameObject.layer );
								weaponAnimationModel.parent = slot;
								Common.UnityUtils.Reset( weaponAnimationModel );
								ani = weaponAnimationModel;
								// 播放挂载的武器动画
								Animation animation = ani.GetComponent<Animation>();
								if( animation != null )
								{
									// Loop mode keeps the attached dragging animation running
									// instead of stopping after one pass.
									animation.wrapMode = WrapMode.Loop;
									animation.Play();
								}
							}
						}
						if( ani != null )
						{
							// If the prefab lacks the nested bone, parentTrans stays null and the
							// weapon is not attached.
							parentTrans = ani.Find( SoulReaperLeftWeaponSlotName );
						}
					}
				}
				else
				{
					parentTrans = SlotTool.FindSlotTransform( bodyModel, slotId );
				}
				
				if( parentTrans != null )
				{
					// The weapon takes the layer of the bone or slot it hangs on, for the same
					// reason as the effects.
					Common.UnityUtils.SetLayerRecursively( weaponModel, parentTrans.gameObject.layer );
					weaponModel.parent = parentTrans;
					Common.UnityUtils.Reset( weaponModel );
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Detaches every child that has a VFXBase and removes it from VFXManager by its id.
		/// Children without VFXBase are left in place.
		/// </summary>
		private static void _UnloadWeaponSlotVFX( Transform weaponSlot )
		{
			if( weaponSlot != null )
			{
				// The loop runs backwards because setting a child's parent to null removes it from
				// the child list, which shifts later indices. Going from the end keeps the
				// remaining indices valid.
				for( int i = weaponSlot.childCount - 1; i >= 0; --i )
				{
					VFXBase vfxBase = ( weaponSlot.GetChild( i ) ).GetComponent<VFXBase>();
					if( vfxBase != null )
					{
						if( vfxBase.transform != null )
						{
							vfxBase.transform.parent = null;
						}
						Singleton<VFXManager>.Instance.Remove(vfxBase.id);
					}
				}
			}
		}

		/// <summary>
		/// Unloads the first slot child whose name starts with the wing prefix. It returns true for
		/// any non-null body, whether or not a wing was there.
		/// </summary>
		public static bool UnloadWing(Transform bodyModel, SlotTool.Slot slotId, Career career) {
			Transform parentTrans = null;
			Transform wingTrans = null;
			
			if (bodyModel == null) {
				return false;
			}
			
			ModelInfoCache modelInfo = bodyModel.GetComponent<ModelInfoCache>();
			parentTrans = SlotTool.FindSlotTransform(bodyModel, slotId, modelInfo);
			
			Transform slot = SlotTool.FindSlotTransform(bodyModel, slotId, modelInfo);
			wingTrans = _find_Wing(slot);

			GameAssetsLoader.Unload(ref wingTrans);
			return true;
		}

		/// <summary>
		/// Unloads every ModelInfoCache child of the slot or bone and first clears each weapon's
		/// effects on Slot_1 and Slot_2. For a SoulReaper off-hand it then unloads the animation
		/// prefab as well. Returns true only when the parent had children, even if none had a
		/// ModelInfoCache.
		/// </summary>
		public static bool UnloadWeapon( Transform bodyModel, SlotTool.Slot slotId, Career career )
		{
			Transform parentTrans = null;
			Transform weaponAnimationTrans = null;
			
			if( bodyModel == null )
			{
				return false;
			}
			
			ModelInfoCache modelInfo = bodyModel.GetComponent<ModelInfoCache>();
			
			if( slotId == SlotTool.Slot.LeftWeapon && career == Career.SoulReaper )
			{
				// 镰刀挂拽地武器的挂点
				slotId = SlotTool.Slot.Hit;
				Transform slot = SlotTool.FindSlotTransform( bodyModel, slotId, modelInfo );
				if( slot != null )
				{
					weaponAnimationTrans = _find_SoulReaperLeftWeaponAnimation( slot );
					if( weaponAnimationTrans != null )
					{
						parentTrans = weaponAnimationTrans.FindChild( SoulReaperLeftWeaponSlotName );
					}
				}
			}
			else
			{
				parentTrans = SlotTool.FindSlotTransform( bodyModel, slotId, modelInfo );
			}
			
			if( parentTrans != null && parentTrans.childCount > 0 ) // 存在模型
			{
				// 收集需要卸载的模型，防止多次处理childCount一直变化
				int collectCount = 0;
				// The array is sized once from the starting child count. collectCount tracks how
				// many entries are filled, because children without a ModelInfoCache leave gaps at
				// the end.
				ModelInfoCache[] unloader = new ModelInfoCache[ parentTrans.childCount ];
				for( int i = 0; i < parentTrans.childCount; ++i )
				{
					Transform weaponModel = parentTrans.GetChild( i );
					if( weaponModel != null )
					{
						ModelInfoCache weaponMI = weaponModel.GetComponent<ModelInfoCache>();
						if( weaponMI != null )
						{
							unloader[ collectCount ] = weaponMI;
							++collectCount;
						}
					}
				}

				// 卸载武器特效
				for( int i = 0; i < collectCount; ++i )
				{
					ModelInfoCache mi = unloader[ i ];
					if( mi != null )
					{
						Transform t = mi.transform;

						//-----新增特效处理------
						Transform slot1 = SlotTool.FindSlotTransform(t, SlotTool.Slot.Slot_1, mi);
						Transform slot2 = SlotTool.FindSlotTransform(t, SlotTool.Slot.Slot_2, mi);
						// Effects are cleared before the weapon itself is unloaded, so that each
						// effect is detached and removed from VFXManager by id.
						_UnloadWeaponSlotVFX(slot1); 
						_UnloadWeaponSlotVFX(slot2);
						//-----end-------------

						GameAssetsLoader.Unload(ref t);
					}
				}
				// The animation prefab is unloaded only inside this branch, so it stays in place
				// when its bone has no children.
				if( weaponAnimationTrans != null )
				{
					GameAssetsLoader.Unload(ref weaponAnimationTrans);
				}
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Maps an equipment type to a slot: Weapon to RightWeapon, Offhand to LeftWeapon, and Wing
		/// to the Hit slot through UnloadWing. Other types return false. Any exception is logged
		/// and turned into false, so this overload never throws to the caller.
		/// </summary>
		public static bool UnloadWeapon( Transform bodyModel, EquipmentDefine.EquipmentType equipType, Career career )
		{
			if (bodyModel == null)
			{
				Debug.LogWarning ("bodyModel is null");
				return false;
			}
			
			try {
				switch(equipType)
				{
				case EquipmentDefine.EquipmentType.Weapon:
					return UnloadWeapon( bodyModel, SlotTool.Slot.RightWeapon, career );
				case EquipmentDefine.EquipmentType.Offhand:
					return UnloadWeapon( bodyModel, SlotTool.Slot.LeftWeapon, career );
				case EquipmentDefine.EquipmentType.Wing:
					return UnloadWing( bodyModel, SlotTool.Slot.Hit, career );
				default:
					return false;
				}
			} catch (Exception e) {
				Debug.LogError(e.ToString());
			}
			return false;
		}

		/// <summary>
		/// A null body or the Default usage leaves the model unchanged. Each other case sets the
		/// layer on the whole hierarchy, so every child added before this call gets it as well.
		/// </summary>
		public static void MakeSuit( Transform body, Usage usage ) {
			if( body != null )
			{
				switch( usage )
				{
				case PelnoTra.EquipTool.Usage.Player:
					Common.UnityUtils.SetLayerRecursively( body, LayerUtils.RemotePlayer );
					break;
				case PelnoTra.EquipTool.Usage.LocalPlayer:
					Common.UnityUtils.SetLayerRecursively( body, LayerUtils.LocalPlayer );
					break;
				case PelnoTra.EquipTool.Usage.Cutscene:
					Common.UnityUtils.SetLayerRecursively( body, LayerUtils.CutsceneActor );
					break;
				case PelnoTra.EquipTool.Usage.Role:
					Common.UnityUtils.SetLayerRecursively( body, LayerUtils.Role );
					break;
				case PelnoTra.EquipTool.Usage.UI:
					{
						// The UI case also removes the shadow component and reloads the normal
						// material before setting the UI layer.
						FS_ShadowSimple comp = body.GetComponent< FS_ShadowSimple >();
						GameObject.Destroy( comp );
						RoleLoader.LoadNormalMaterial( body );
						Common.UnityUtils.SetLayerRecursively( body, LayerUtils.UIRole );
					}
					break;
					
				}
			}
		}
		
		/// <summary>
		/// An unknown id gives an empty string. A known id with an empty model also gives an empty
		/// string, through MakeResourcePath.
		/// </summary>
		public static string GetEquipModelPath(int equipmentId) {
			Database.Equipment equipment = Database.Equipment.Get (equipmentId);
			if( equipment != null ) {
				return MakeResourcePath (equipment.Model); 
			}
			return string.Empty;
		}
		
		public static string GetEquipModel(int equipmentId) {
			Database.Equipment equipment = Database.Equipment.Get (equipmentId);
			if( equipment != null ) {
				return equipment.Model;
			}
			return string.Empty;
		}
		
		/// <summary>
		/// Set withPath when modelName is already a full resource path; otherwise it is treated as
		/// a model name and expanded with the career folder.
		/// </summary>
		public static ResHolder LoadModelForEquipment( string modelName, bool withPath = false )
		{
			if (withPath)
			{
				return GameAssetsLoader.LoadModelFromFile( modelName );
			}
			return GameAssetsLoader.LoadModelFromFile( MakeResourcePath( modelName ) );
		}
		
		/// <summary>
		/// Only info.model is used to build the path. The info object itself must not be null.
		/// </summary>
		public static ResHolder LoadModelForEquipment( MixEquipInfo info )
		{
			ResHolder model = GameAssetsLoader.LoadModelFromFile( MakeResourcePath( info.model ) );
			return model;
		}
		
		/// <summary>
		/// The equipment must not be null; the callers in this class check it before calling.
		/// </summary>
		public static ResHolder LoadModelForEquipment( Database.Equipment equipment )
		{
			return LoadModelForEquipment( equipment.Model );
		}
		
		public static ResHolder LoadModelForEquipment( int equipmentId )
		{
			Database.Equipment equipment = Database.Equipment.Get( equipmentId );
			// An unknown id or an empty model returns an empty holder without touching the loader.
			if( equipment == null || string.IsNullOrEmpty( equipment.Model ) )
				return new ResHolder();
			
			return LoadModelForEquipment( equipment );
		}
		
		/// <summary>
		/// With placeholders enabled, ModelPathMan supplies a substitute path for the requested
		/// LOD. It is used only when it is non-empty and differs from the real path, and only then
		/// is ret.lod set. The returned wrapper copies the loader's async handle fields so that the
		/// caller can track the request, and asyncCallback receives the loader's own holder.
		/// </summary>
		public static ResHolder LoadPlayerEquipModelAsync( string modelName, bool enablePlacehoder, ModelLODLevel userLod, Action< ResHolder > asyncCallback )
		{
			ResHolder ret = new ResHolder();
			string origModelPath = MakeResourcePath( modelName );
			string modelPath = origModelPath;
			
			// 加载占位模型
			if( enablePlacehoder )
			{
				ModelLODLevel realLod;
				string placehoderPath = ModelPathMan.GetPlaceholderPath( origModelPath, out realLod, userLod );
				bool isValidPlaceholder = !string.IsNullOrEmpty( placehoderPath ) && placehoderPath != modelPath;
				if( isValidPlaceholder )
				{
					ret.lod = realLod;
					modelPath = placehoderPath;
				}
			}
			
			ResHolder res = GameAssetsLoader.LoadModelFromFileAsync( modelPath, asyncCallback, AssetLoadOption.InstantiatePrefab );
			ret.go = res;
			ret.async = res.async;
			ret.asyncGUID = res.asyncGUID;
			ret.userLod = userLod;
			ret.prefabPath = res.prefabPath;
			return ret;
		}
		
		/// <summary>
		/// This is the synchronous twin of the method above. It uses the same placeholder choice
		/// but marks the result as not async, with a GUID of 0.
		/// </summary>
		public static ResHolder LoadPlayerEquipModel( string modelName, bool enablePlacehoder, ModelLODLevel userLod )
		{
			ResHolder ret = new ResHolder();
			string origModelPath = MakeResourcePath( modelName );
			string modelPath = origModelPath;
			
			// 加载占位模型
			if( enablePlacehoder )
			{
				ModelLODLevel realLod;
				string placehoderPath = ModelPathMan.GetPlaceholderPath( origModelPath, out realLod, userLod );
				bool isValidPlaceholder = !string.IsNullOrEmpty( placehoderPath ) && placehoderPath != modelPath;
				if( isValidPlaceholder )
				{
					ret.lod = realLod;
					modelPath = placehoderPath;
				}
			}
			
			ResHolder res = GameAssetsLoader.LoadModelFromFile( modelPath );
			ret.go = res;
			ret.async = false;
			ret.asyncGUID = 0;
			ret.userLod = userLod;
			ret.prefabPath = res.prefabPath;
			return ret;
		}
		
		/// <summary>
		/// Loads the first breastplate with a model from the career's default equipment table. It
		/// returns an empty holder when the career has no description, no table or no such entry.
		/// </summary>
		public static ResHolder EquipDefaultModel( Career career, bool enablePlacehoder = false, ModelLODLevel userLod = ModelLODLevel.Default )
		{
			ResHolder ret = new ResHolder();
			Database.PlayerDesc desc = Database.PlayerDesc.Get( (int)career );
			Common.DataTable equipsTbl = ( desc != null ? desc.Equip : null );
			if( equipsTbl != null )
			{
				for( int i = 0; i < equipsTbl.GetArrayCount(); ++i )
				{
					int equipId = 0;
					if( equipsTbl.TryGet( i, out equipId ) )
					{
						Database.Equipment equipInfo = Database.Equipment.Get( equipId );
						if( equipInfo != null && equipInfo.Type == (int)EquipmentDefine.EquipmentType.Breastplate
						&& !string.IsNullOrEmpty( equipInfo.Model ) )
						{
							ret = LoadPlayerEquipModel( equipInfo.Model, enablePlacehoder, userLod );
							break;
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Looks first for a breastplate among the visible equipment, then falls back to the
		/// career's default table. Exceptions are logged and an empty holder is returned, so
		/// callers must check the result before casting.
		/// </summary>
		public static ResHolder EquipMainModel(RoleLoader.PlayerInitInfo info, bool enablePlacehoder = false, ModelLODLevel userLod = ModelLODLevel.Default) {
			ResHolder ret = new ResHolder();
			try {
				string model = null;
				if (info != null && info.m_visible_equips != null)
				{
					for (int index = 0; index < info.m_visible_equips.Count; index++)
					{
						visibleEquip equipinfo = info.m_visible_equips[index];
						if (null == equipinfo)
							continue;

						Database.Equipment equipment = Database.Equipment.Get((int)equipinfo.m_equipID);
						if (null != equipment
						&& !string.IsNullOrEmpty(equipment.Model)
						&& equipment.Type == (int)EquipmentDefine.EquipmentType.Breastplate)
						{
							model = equipment.Model;
							break;
						}
					}
				}

				// This fallback is taken both when there are no visible equips and when none of
				// them is a breastplate with a model.
				if (string.IsNullOrEmpty(model)) {
					Common.DataTable equipsTbl = Database.PlayerDesc.Get((int)info.m_career).Equip;
					if (equipsTbl != null) {
						for (int i = 0; i < equipsTbl.GetArrayCount(); ++i) {
							int equipId = 0;
							if (equipsTbl.TryGet(i, out equipId)) {
								Database.Equipment equipInfo = Database.Equipment.Get(equipId);
								if (equipInfo != null && equipInfo.Type == (int)EquipmentDefine.EquipmentType.Breastplate && !string.IsNullOrEmpty(equipInfo.Model)) {
									model = equipInfo.Model;
									break;
								}
							}
						}
					}
				}

				if (!string.IsNullOrEmpty(model)) {
					ret = LoadPlayerEquipModel(model, enablePlacehoder, userLod);
				}
			} catch (Exception e) {
				Debug.LogError(e.ToString());
			}
			return ret;
		}
		
		/// <summary>
		/// Loads the equipment's model and fits it to the body. Weapons replace the current model
		/// in their slot, while a breastplate replaces the body itself. The returned transform is
		/// the body to use from now on: for weapons it is the input body, and for a breastplate it
		/// is the new body, because the old one has been unloaded. Errors are logged, and the body
		/// in use at that moment is returned.
		/// </summary>
		public static Transform Equip( Transform bodyModel, int equipId, Usage usage, Career career, byte enhLv, bool enablePlaceholder = false, Action< EquipmentDefine.EquipmentType, ResHolder > finished = null, ModelLODLevel userLod = ModelLODLevel.Default )
		{
			Transform ret = bodyModel;
			if( bodyModel != null )
			{
				try {
					Database.Equipment equipInfo = Database.Equipment.Get( equipId );
					ResHolder equip = new ResHolder();
					Transform equipTrans = null;
					bool needReload = false;
					if( equipInfo != null && !string.IsNullOrEmpty( equipInfo.Model ) )
					{
						EquipmentDefine.EquipmentType equipType = (EquipmentDefine.EquipmentType)equipInfo.Type;
						if( enablePlaceholder )
						{
							if( equipType != EquipmentDefine.EquipmentType.Breastplate )
							{
								needReload = true;
							}
							// With placeholders enabled, the model is loaded through
							// LoadPlayerEquipModel, which may substitute a lower-detail path.
							equip = LoadPlayerEquipModel( equipInfo.Model, true, userLod );
						}
						else
						{
							equip = GameAssetsLoader.LoadModelFromFile( MakeResourcePath( equipInfo.Model ) );
						}
						
						equipTrans = (Transform)equip;
						if( bodyModel != null && equipTrans != null )
						{
							// 重新加载武器
							switch( equipType )
							{
							case EquipmentDefine.EquipmentType.Weapon:
								{
									UnloadWeapon( bodyModel, SlotTool.Slot.RightWeapon, career );
									AddWeapon( bodyModel, equipTrans, SlotTool.Slot.RightWeapon, career );
								}
								break;
							case EquipmentDefine.EquipmentType.Offhand:
								{
									UnloadWeapon( bodyModel, SlotTool.Slot.LeftWeapon, career );
									AddWeapon( bodyModel, equipTrans, SlotTool.Slot.LeftWeapon, career );
								}
								break;
							case EquipmentDefine.EquipmentType.Breastplate:
								{
									// 重新加载身体
									List<Transform> weaponModels = CacheWeaponModels( bodyModel, career );
									Common.UnityUtils.CopyTransform( bodyModel, equipTrans );
									// The old body is detached from its parent before it is
									// unloaded.
									bodyModel.parent = null;
									GameAssetsLoader.Unload( ref bodyModel );
									if( weaponModels[ 0 ] != null )
									{
										AddWeapon( equipTrans, weaponModels[ 0 ], SlotTool.Slot.RightWeapon, career );
									}
									if( weaponModels[ 1 ] != null )
									{
										AddWeapon( equipTrans, weaponModels[ 1 ], SlotTool.Slot.LeftWeapon, career );
									}
									ret = equipTrans;
								}
								break;
							}
						}
						// MakeSuit runs on the returned body, so a new body and its reattached
						// weapons get the layer for this usage.
						MakeSuit( ret, usage );
						
						if( finished != null )
						{
							// The callback receives the loaded holder and the equipment type for
							// every equipment with a model, not only the three types handled
							// above.
							finished( equipType, equip );
						}
					}
				} catch (Exception e) {
					Debug.LogError(e.ToString());
				}
			}
			return ret;
		}
		
		/// <summary>
		/// For weapons, the slot is emptied. For a breastplate, the body is swapped for the
		/// career's default body, with the same cache-and-reattach order as Equip. If the default
		/// body fails to load, the old body stays and is returned. The callback runs for every
		/// type, with an empty holder for anything other than a breastplate.
		/// </summary>
		public static Transform UnEquip( Transform bodyModel, EquipmentDefine.EquipmentType equipType, Career career, Usage usage, bool enablePlaceholder = false, Action< EquipmentDefine.EquipmentType, ResHolder > finished = null, ModelLODLevel userLod = ModelLODLevel.Default )
		{
			Transform ret = bodyModel;
			try {
				ResHolder equip = new ResHolder();
				switch( equipType )
				{
				case EquipmentDefine.EquipmentType.Weapon:
					{
						UnloadWeapon( bodyModel, SlotTool.Slot.RightWeapon, career );
						MakeSuit( ret, usage );
					}
					break;
				case EquipmentDefine.EquipmentType.Offhand:
					{
						UnloadWeapon( bodyModel, SlotTool.Slot.LeftWeapon, career );
						MakeSuit( ret, usage );
					}
					break;
				case EquipmentDefine.EquipmentType.Breastplate:
					{
						// 换默认身体
						equip = EquipDefaultModel(career, enablePlaceholder, userLod);
						Transform body = (Transform)equip;
						if( body != null )
						{
							// 重新加载武器
							List<Transform> weaponModels =
								CacheWeaponModels( bodyModel, career );
							
							Common.UnityUtils.CopyTransform( bodyModel, body );
							bodyModel.parent = null;
							GameAssetsLoader.Unload( ref bodyModel );
							bodyModel = null;
							if( weaponModels[ 0 ] != null )
							{
								AddWeapon( body, weaponModels[ 0 ], SlotTool.Slot.RightWeapon, career );
							}
							if( weaponModels[ 1 ] != null )
							{
								AddWeapon( body, weaponModels[ 1 ], SlotTool.Slot.LeftWeapon, career );
							}
							ret = body;
							MakeSuit( ret, usage );
						}
					}
					break;
				}

				if( finished != null )
				{
					finished( equipType, equip );
				}
			} catch (Exception e) {
				Debug.LogError(e.ToString());
			}
			return ret;
		}
		
		/// <summary>
		/// Both weapon slots are unloaded before the body itself.
		/// </summary>
		public static void UnloadPlayerModel( ref Transform trans, Career career )
		{
			if( trans != null )
			{
				// 卸载武器
				UnloadWeapon( trans, SlotTool.Slot.RightWeapon, career );
				UnloadWeapon( trans, SlotTool.Slot.LeftWeapon, career );
				
				// 卸载角色本身
				GameAssetsLoader.Unload( ref trans );
			}
		}
		
		/// <summary>
		/// Works in three passes, and their order matters. Visible equips set the model per slot,
		/// with a later item of the same type replacing an earlier one. Refine levels then fill
		/// enhLv only for slots that already exist. Fashion items override the model last and reset
		/// enhLv to 0, creating the slot info when it is missing.
		/// </summary>
		public static Transform LoadModelAccordingEquipList( sbyte career, List< visibleEquip > visibleEquips, List< ushort > fashionList, List< refineLevel > enhanceLvList)
		{
			MixEquipInfo bodyInfo = null, rightWeaponInfo = null, leftWeaponInfo = null;
			if( visibleEquips != null )
			{
				for( int i = 0; i < visibleEquips.Count; ++i )
				{
					Database.Equipment info = Database.Equipment.Get( (int)visibleEquips[i].m_equipID );
					if( info != null )
					{
						EquipmentDefine.EquipmentType equipType = (EquipmentDefine.EquipmentType)info.Type;
						switch( equipType )
						{
						case EquipmentDefine.EquipmentType.Weapon:
							rightWeaponInfo = new MixEquipInfo();
							rightWeaponInfo.model = info.Model;
							break;
						case EquipmentDefine.EquipmentType.Offhand:
							leftWeaponInfo = new MixEquipInfo();
							leftWeaponInfo.model = info.Model;
							break;
						case EquipmentDefine.EquipmentType.Breastplate:
							bodyInfo = new MixEquipInfo();
							bodyInfo.model = info.Model;
							break;
						}
					}
				}
			}
			
			if( enhanceLvList != null )
			{
				for( int i = 0; i < enhanceLvList.Count; ++i )
				{
					EquipmentDefine.EquipmentType equipType = (EquipmentDefine.EquipmentType)enhanceLvList[i].m_type;
					switch( equipType )
					{
					case EquipmentDefine.EquipmentType.Weapon:
						if( rightWeaponInfo != null )
						{
							rightWeaponInfo.enhLv = enhanceLvList[i].m_level;
						}
						break;
					case EquipmentDefine.EquipmentType.Offhand:
						if( leftWeaponInfo != null )
						{
							leftWeaponInfo.enhLv = enhanceLvList[i].m_level;
						}
						break;
					case EquipmentDefine.EquipmentType.Breastplate:
						if( bodyInfo != null )
						{
							bodyInfo.enhLv = enhanceLvList[i].m_level;
						}
						break;
					}
				}
			}
			
			if( fashionList != null )
			{
				for( int i = 0; i < fashionList.Count; ++i )
				{
					Database.Fashion fashion = Database.Fashion.Get( fashionList[i] );
					if( fashion != null )
					{
						FashionType fashionType = (FashionType)fashion.SubType;
						switch( fashionType )
						{
						case FashionType.Weapon:
							if( rightWeaponInfo == null )
							{
								rightWeaponInfo = new MixEquipInfo();
							}
							rightWeaponInfo.enhLv = 0;
							// The fashion model wins over any equipped model for this slot.
							rightWeaponInfo.model = EquipPathFashion( fashion, career );
							break;
						case FashionType.LeftWeapon:
							if( leftWeaponInfo == null )
							{
								leftWeaponInfo = new MixEquipInfo();
							}
							leftWeaponInfo.enhLv = 0;
							leftWeaponInfo.model = EquipPathFashion( fashion, career );
							break;
						case FashionType.Dress:
							if( bodyInfo == null )
							{
								bodyInfo = new MixEquipInfo();
							}
							bodyInfo.enhLv = 0;
							bodyInfo.model = EquipPathFashion( fashion, career );
							break;
						}
					}
				}
			}
			
			// The arguments are MixEquipInfo objects, so this call resolves to the name-based
			// overload, not the id-based one.
			return CreatUIPlayerModel( (Career)career, rightWeaponInfo, leftWeaponInfo, bodyInfo );
		}
		
		/// <summary>
		/// Picks one of the fashion's four model columns by career. Mechanic and any other career
		/// give an empty string; for a weapon slot, CreatUIPlayerModel then skips loading that
		/// weapon.
		/// </summary>
		private static string EquipPathFashion(Database.Fashion fashion, sbyte careerIndex)
		{
			string ret = string.Empty;
			Career career = (Career)careerIndex;
			if (null != fashion)
			{
				switch (career)
				{
				case Career.Knight:
					ret = fashion.Model1;
					break;
				case Career.Magician:
					ret = fashion.Model2;
					break;
				case Career.Bravo:
					ret = fashion.Model3;
					break;
				case Career.SoulReaper:
					ret = fashion.Model4;
					break;
				case Career.Mechanic:
					break;
				}
			}
			return ret;
		}
		
		/// <summary>
		/// The body comes from bodyInfo.equipId when the id exists. Otherwise the career's default
		/// body is loaded with placeholders enabled; an Unknown career gets no body. Weapons are
		/// loaded by id and attached to that body.
		/// </summary>
		public static Transform CreatUIPlayerModel( Career career, EquipToolInfo rightWeaponInfo = null, EquipToolInfo leftWeaponInfo = null, EquipToolInfo bodyInfo = null )
		{
			Transform baseModel = null;
			Transform rightWeapon = null;
			Transform leftWeapon = null;
			Transform bodyModel = null;
			
			if( bodyInfo != null && Database.Equipment.Get( bodyInfo.equipId ) != null )
			{
				bodyModel = (Transform)LoadModelForEquipment( bodyInfo.equipId );
			}
			else if( career != Career.Unknown )
			{
				bodyModel = (Transform)EquipDefaultModel( career, true );
			}
			
			
			if( bodyModel != null )
			{
				baseModel = bodyModel;
			}
			
			if( rightWeaponInfo != null )
			{
				Database.Equipment rightWeaponEquipment = Database.Equipment.Get( rightWeaponInfo.equipId );
				if( rightWeaponEquipment != null && !string.IsNullOrEmpty( rightWeaponEquipment.Model ) )
				{
					ResHolder newWeapon = LoadModelForEquipment( rightWeaponEquipment );
					if( newWeapon )
					{
						rightWeapon = (Transform)newWeapon;
						AddWeapon( baseModel, rightWeapon, SlotTool.Slot.RightWeapon, career );
					}
				}
			}

			if( leftWeaponInfo != null )
			{
				Database.Equipment leftWeaponEquipment = Database.Equipment.Get( leftWeaponInfo.equipId );
				if( leftWeaponEquipment != null && !string.IsNullOrEmpty( leftWeaponEquipment.Model ) )
				{
					ResHolder newWeapon = LoadModelForEquipment( leftWeaponEquipment );
					if( newWeapon )
					{
						leftWeapon = (Transform)newWeapon;
						AddWeapon( baseModel, leftWeapon, SlotTool.Slot.LeftWeapon, career );
					}
				}
			}

			// With no body, the weapons have nowhere to hang, so any that were loaded are unloaded
			// instead of being left as stray objects.
			if( baseModel == null )
			{
				GameAssetsLoader.Unload( ref rightWeapon );
				GameAssetsLoader.Unload( ref leftWeapon );
			}
			
			MakeSuit( bodyModel, Usage.UI );
			return baseModel;
		}


		/// <summary>
		/// A non-null bodyInfo is always loaded by its model name, with no check for an empty name.
		/// An Unknown career without bodyInfo gets no body. MakeSuit runs only when a body exists.
		/// </summary>
		public static Transform CreatUIPlayerModel( Career career, MixEquipInfo rightWeaponInfo = null, MixEquipInfo leftWeaponInfo = null, MixEquipInfo bodyInfo = null )
		{
			Transform baseModel = null;
			Transform rightWeapon = null;
			Transform leftWeapon = null;
			Transform bodyModel = null;
			
			if( bodyInfo != null )
			{
				bodyModel = (Transform)LoadModelForEquipment( bodyInfo );
			}
			else if( career != Career.Unknown )
			{
				bodyModel = (Transform)EquipDefaultModel( career, true );
			}
			
			if( bodyModel != null )
			{
				baseModel = bodyModel;
			}
			
			if( rightWeaponInfo != null && !string.IsNullOrEmpty( rightWeaponInfo.model ) )
			{
				ResHolder newWeapon = LoadModelForEquipment( rightWeaponInfo );
				if( newWeapon )
				{
					rightWeapon = (Transform)newWeapon;
					AddWeapon( baseModel, rightWeapon, SlotTool.Slot.RightWeapon, career );
				}
			}

			if( leftWeaponInfo != null && !string.IsNullOrEmpty( leftWeaponInfo.model ) )
			{
				ResHolder newWeapon = LoadModelForEquipment( leftWeaponInfo );
				if( newWeapon )
				{
					leftWeapon = (Transform)newWeapon;
					AddWeapon( baseModel, leftWeapon, SlotTool.Slot.LeftWeapon, career );
				}
			}
			
			if( baseModel == null )
			{
				GameAssetsLoader.Unload( ref rightWeapon );
				GameAssetsLoader.Unload( ref leftWeapon );
			}
			
			if( bodyModel != null )
			{
				MakeSuit( bodyModel, Usage.UI );
			}

			return baseModel;
		}
		
		/// <summary>
		/// withPath applies to all three strings alike: either every one is a full path or every
		/// one is a model name. An empty body string falls back to the career's default body.
		/// </summary>
		public static Transform CreatUIPlayerModelByName( Career career, string rightWeaponStr = null, string leftWeaponStr = null, string bodyStr = null, bool withPath = false )
		{
			Transform baseModel = null;
			Transform rightWeapon = null;
			Transform leftWeapon = null;
			Transform bodyModel = null;
			
			if( !string.IsNullOrEmpty( bodyStr ) )
			{
				bodyModel = (Transform)LoadModelForEquipment( bodyStr, withPath );
			}
			else if( career != Career.Unknown )
			{
				bodyModel = (Transform)EquipDefaultModel( career, true );
			}
			
			if( bodyModel != null )
			{
				baseModel = bodyModel;
			}
			
			if( !string.IsNullOrEmpty( rightWeaponStr ) )
			{
				ResHolder newWeapon = LoadModelForEquipment( rightWeaponStr, withPath );
				if( newWeapon )
				{
					rightWeapon = (Transform)newWeapon;
					AddWeapon( baseModel, rightWeapon, SlotTool.Slot.RightWeapon, career );
				}
			}

			if( !string.IsNullOrEmpty( leftWeaponStr ) )
			{
				ResHolder newWeapon = LoadModelForEquipment( leftWeaponStr, withPath );
				if( newWeapon )
				{
					leftWeapon = (Transform)newWeapon;
					AddWeapon( baseModel, leftWeapon, SlotTool.Slot.LeftWeapon, career );
				}
			}
			
			if( baseModel == null )
			{
				GameAssetsLoader.Unload( ref rightWeapon );
				GameAssetsLoader.Unload( ref leftWeapon );
			}
			
			MakeSuit( bodyModel, Usage.UI );
			return baseModel;
		}
		
		/// <summary>
		/// Uses the type-based UnloadWeapon, so a null model only logs a warning and exceptions are
		/// caught. The body is unloaded after both weapons, as in UnloadPlayerModel.
		/// </summary>
		public static void DestoryPlayerModel( ref Transform model, Career career )
		{
			UnloadWeapon( model, EquipmentDefine.EquipmentType.Weapon, career );
			UnloadWeapon( model, EquipmentDefine.EquipmentType.Offhand, career );
			GameAssetsLoader.Unload( ref model );
		}

		#endregion
	}
}

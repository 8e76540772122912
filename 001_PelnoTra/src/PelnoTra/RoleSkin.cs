/*
 * Builds and maintains a player character's visual model from a set of equipment slots: body,
 * weapons, their enhancement effects, mount, awaken and polymorph forms, and wing. Callers change
 * slot data through Equip, Mount, SetFashionId and similar methods, which record the new id and
 * mark related slots dirty. The base skin later calls Reflush for each slot, which dispatches to a
 * _Load method that starts an asynchronous model load. Each load stores a fresh asyncId on the
 * slot, and its callback acts only if that id still matches; otherwise it unloads the result, so a
 * later request supersedes an earlier one. Loaded models are attached to the owner or replace the
 * owner's body. A mount instead becomes the new root, with the owner parented to a seat slot,
 * after which components and animation players are rebound.
 */
using System;
using System.Collections.Generic;
using Common;
using UnityEngine;
using PelroTo;
using Database;

namespace PelnoTra
{
    public class RoleSkin : EntitySkin
    {
        /// <summary>
        /// Holds the seat and owner animation names used while riding. GetMountSlotName fills it
        /// from mount table data, and _LoadMount stores it as the mount slot's extra data.
        /// </summary>
        public class MountSlotInfo
        {
            public string slotName;
            public string idleAnim;
            public string moveAnim;

            /// <summary>
            /// The defaults are seat "slot_p", idle "mountidle1" and move "mountmove1". These
            /// values are kept when no mount table row is given.
            /// </summary>
            public MountSlotInfo()
            {
                slotName = Default_MountSlotName;
                idleAnim = Default_MountedOwnerIdleAnim;
                moveAnim = Default_MountedOwnerMoveAnim;
            }

            public MountSlotInfo(string slot, string idle, string move)
            {
                slotName = slot;
                idleAnim = idle;
                moveAnim = move;
            }
        }

        /// <summary>
        /// Extra data for the Body, Weapon and Offhand slots. It holds only fashionId, where 0
        /// means no fashion; in that case _GetModelName falls back to the equipment's own model.
        /// </summary>
        public class EquipExtraData : ICloneable
        {
            public int fashionId;

            public EquipExtraData()
            {
                fashionId = 0;
            }

            public EquipExtraData(int fashionId)
            {
                this.fashionId = fashionId;
            }

            /// <summary>
            /// Copies fashionId only when other is an EquipExtraData; null or any other type leaves
            /// fashionId at 0. SetFashionId uses this to build a copy without touching the stored
            /// instance.
            /// </summary>
            public EquipExtraData(object other)
            {
                var o = other as EquipExtraData;
                if (o != null)
                {
                    fashionId = o.fashionId;
                }
            }

            public object Clone()
            {
                return new EquipExtraData(fashionId);
            }

            public void CopyValueFrom(EquipExtraData other)
            {
                if (other != null)
                {
                    fashionId = other.fashionId;
                }
            }

            /// <summary>
            /// Equality here is by fashionId alone, the only value that changes what is drawn.
            /// SetEquipDataWithExtra uses it to decide whether a reload is needed.
            /// </summary>
            public bool VisualEqual(EquipExtraData other)
            {
                return other != null && fashionId == other.fashionId;
            }

            public bool VisualEqual(object other)
            {
                var o = other as EquipExtraData;
                return o != null && fashionId == o.fashionId;
            }

            public override bool Equals(object other)
            {
                var o = other as EquipExtraData;
                return o != null && fashionId == o.fashionId;
            }

            /// <summary>
            /// The hash uses the same single field as Equals, so equal instances hash alike.
            /// </summary>
            public override int GetHashCode()
            {
                return fashionId.GetHashCode();
            }

            public bool Equals(EquipExtraData _other)
            {
                return _other != null && fashionId == _other.fashionId;
            }
        }

        /// <summary>
        /// Each _EnhanceVFX member sits directly after its base equipment type: Body 0 and 1,
        /// Weapon 2 and 3, Offhand 4 and 5. _CheckVFXBindable subtracts one from an effect type to
        /// reach its base slot, so this order must be kept. Values are cast to int and used as slot
        /// indices in the base skin.
        /// </summary>
        public enum EquipType
        {
            Unknown = -1,
            Body = 0,
            Body_EnhanceVFX,

            Weapon,
            Weapon_EnhanceVFX,

            Offhand,
            Offhand_EnhanceVFX,

            Mount,
            Awaken,
            Polymorph,

            Wing,

            _Count = 11
        }

        public const int UserDataIndex_Selected = 0;
        public const int UserDataIndex_SelectType = 0;

        public const string PolymorphModelName = "m_229";
        /// <summary>
        /// The format arguments are career number, body part and effect level, filled in by
        /// _GetVFXName.
        /// </summary>
        public const string EnhanceVFX_ResFormat = "w{0}_{1}_{2}";

        private static readonly string Default_PolymorphModelPath = "Prefab/role/monster/m_229";

        /// <summary>
        /// Seat slot name on the mount. GetMountSlotName appends "_N" when the mount table gives a
        /// seat number above 1.
        /// </summary>
        private const string Default_MountSlotName = "slot_p";
        private const string Default_MountedOwnerIdleAnim = "mountidle1";
        /// <summary>
        /// IsAnimMoving recognizes both move prefixes, so either naming of a mounted move clip
        /// counts as moving.
        /// </summary>
        private const string Default_MountedOwnerMoveAnimPrefix = "mountmove";
        private const string Default_MountedOwnerMoveAnimPrefix2 = "mount_move";
        private const string Default_MountedOwnerMoveAnim = Default_MountedOwnerMoveAnimPrefix + "1";
        /// <summary>
        /// Names the mount's own clips. The owner plays the matching mounted clip from
        /// MountSlotInfo at the same time.
        /// </summary>
        private const string Default_MountIdleAnim = "idle";
        private const string Default_MountMoveAnim = "run";
        private const string Default_WingMoveAnim = "run";

        /// <summary>
        /// Career selects the per-career slots, animation names, model paths and effect names used
        /// throughout.
        /// </summary>
        public Career m_career;

        /// <summary>
        /// Players for the mount and wing models. Each is null when no such model is loaded or the
        /// model has no Animation component.
        /// </summary>
        private AnimationPlayer m_mountAnimPlayer = null;
        private AnimationPlayer m_wingAnimPlayer = null;

        /// <summary>
        /// Loaded mount and wing instances. A non-null m_mount means the owner is currently seated
        /// on it, with the mount as the topmost transform.
        /// </summary>
        private Transform m_mount = null;
        private Transform m_wing = null;

        /// <summary>
        /// PostResetComponent refreshes these caches after each model swap.
        /// </summary>
        private ModelInfoCache m_mountModelInfoCache = null;
        private ModelInfoCache m_wingModelInfoCache = null;

        public Career career
        {
            get { return m_career; }
            set { m_career = value; }
        }

        public Transform mount
        {
            get { return m_mount; }
        }

        public Transform wing
        {
            get { return m_wing; }
        }

        public override Transform root
        {
            // While riding, the owner is parented to a seat on the mount, so the mount transform
            // is the one to move or position.
            get { return m_mount ?? m_owner; }
        }

        /// <summary>
        /// The enhance level is one value shared by all three enhance-effect slots, so the same
        /// enhanceLevelId is written to each.
        /// </summary>
        public void ApplyFrom(VisualEquip equips)
        {
            SetEquipData(EquipType.Mount, equips.mountId);

            SetEquipData(EquipType.Body, equips.breastplate);
            SetEquipData(EquipType.Awaken, equips.awaken);
            SetEquipData(EquipType.Polymorph, equips.polymorphId);

            SetEquipData(EquipType.Weapon, equips.weapon);
            SetEquipData(EquipType.Offhand, equips.offhand);

            SetEquipData(EquipType.Body_EnhanceVFX, equips.enhanceLevelId);
            SetEquipData(EquipType.Weapon_EnhanceVFX, equips.enhanceLevelId);
            SetEquipData(EquipType.Offhand_EnhanceVFX, equips.enhanceLevelId);
        }

        public bool mounted
        {
            get
            {
                // Reads the recorded mount id, so this is true as soon as Mount is called, even
                // before the mount model finishes loading. m_mount reflects the loaded model
                // instead.
                EquipInfo info = Get(EquipType.Mount);
                return info != null && info.id > 0;
            }
        }

        public bool wingted
        {
            // Unlike mounted, this depends on the loaded wing instance rather than the slot id.
            get { return m_wing != null; }
        }

        public AnimationPlayer mountAnim
        {
            get { return m_mountAnimPlayer; }
        }

        public AnimationPlayer wingAnim
        {
            get { return m_wingAnimPlayer; }
        }

        /// <summary>
        /// The result of Get is used without a null check, so the base skin must already hold
        /// entries for these slots. SetEquipDataWithExtra later casts these extraData values to
        /// EquipExtraData.
        /// </summary>
        public RoleSkin(Career career, IEntitySkinPlugin plugin)
            : base(plugin)
        {
            m_career = career;
            m_mount = null;
            m_wing = null;

            //init extra data
            Get(EquipType.Body).extraData = new EquipExtraData();
            Get(EquipType.Weapon).extraData = new EquipExtraData();
            Get(EquipType.Offhand).extraData = new EquipExtraData();
        }



        //----------------------------------------------------------------------------------
        public static int GetDefaultBodyEquip(Career career)
        {
            //system using fixed data, no need load from file in runtime
            Common.DataTable player_equips = Database.PlayerDesc.Get((int)career).Equip;
            // Scans the career's default equipment list in order and returns the first id whose
            // database entry is a breastplate. Returns 0 when the list is missing, no entry reads
            // as an int, or none is a breastplate.
            if (player_equips != null)
            {
                for (int i = 0; i < player_equips.GetArrayCount();i++)
                {
                    int equip_id = 0;
                    if(player_equips.TryGet<int>(i,out equip_id))
                    {
                        Database.Equipment equip = Database.Equipment.Get(equip_id);
                        if (equip != null && equip.Type == (byte)EquipmentDefine.EquipmentType.Breastplate)
                            return equip.id;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Maps an equipment id to a slot through its database type. Ids not found in the database,
        /// and types other than breastplate, weapon and offhand, give Unknown and are logged.
        /// </summary>
        public static EquipType GetEquipType(int equipId)
        {
            EquipType type = EquipType.Unknown;
            Database.Equipment equip = Database.Equipment.Get(equipId);

            if (equip != null)
            {
                EquipmentDefine.EquipmentType _type = (EquipmentDefine.EquipmentType)equip.Type;
                switch (_type)
                {
                    case EquipmentDefine.EquipmentType.Breastplate: type = EquipType.Body; break;
                    case EquipmentDefine.EquipmentType.Weapon: type = EquipType.Weapon; break;
                    case EquipmentDefine.EquipmentType.Offhand: type = EquipType.Offhand; break;
                }
            }
            if (type == EquipType.Unknown)
                ULogFile.sharedInstance.Log("unknown equipment id: {0}", equipId);

            return type;
        }

        protected override bool OnInitialize()
        {
            // Resets the owner's transform before binding components and the head position.
            // Returns true even when there is no owner.
            if (m_owner != null)
            {
                UnityUtils.Reset(m_owner);

                SetupComponents();
                ResetHeadPos();
            }

            return true;
        }

        protected override bool OnDestroy()
        {
            // Weapons are unequipped while the owner still holds them. m_vfxPlayer may live on the
            // mount transform, so it is stopped and dropped before the mount is unloaded.
            m_mountAnimPlayer = null;
            m_wingAnimPlayer = null;

            UnEquipAllWeapons();

            //part of mount
            if (m_vfxPlayer != null && m_vfxPlayer.transform == m_mount)
            {
                m_vfxPlayer.StopAllBinded();
                m_vfxPlayer = null;
            }

            GameAssetsLoader.Unload(ref m_mount);
            GameAssetsLoader.Unload(ref m_wing);

            //part of model
            EquipTool.ClearBodyModelVFX(m_owner, m_ownerModelInfoCache);

            return base.OnDestroy();
        }

        /// <summary>
        /// True only when the entry carries EquipExtraData with a non-zero fashionId. A null entry
        /// or other extra data gives false.
        /// </summary>
        private static bool HasFashion(EquipInfo e)
        {
            if (e != null)
            {
                EquipExtraData _extra = e.extraData as EquipExtraData;
                if (_extra != null)
                    return _extra.fashionId != 0;
            }
            return false;
        }

        /// <summary>
        /// A slot counts as worn if it has an id or only a fashion. HasFashion is false for a null
        /// entry, so Reset is only reached with a non-null entry. Each worn slot is reset and its
        /// model removed from the owner.
        /// </summary>
        public void UnEquipAllWeapons()
        {
            EquipInfo weapon = Get(EquipType.Weapon);
            if ((weapon != null && weapon.id != 0) || HasFashion(weapon))
            {
                weapon.Reset();
                EquipTool.UnloadWeapon(m_owner, EquipmentDefine.EquipmentType.Weapon, m_career);
            }

            EquipInfo offhand = Get(EquipType.Offhand);
            if ((offhand != null && offhand.id != 0) || HasFashion(offhand))
            {
                offhand.Reset();
                EquipTool.UnloadWeapon(m_owner, EquipmentDefine.EquipmentType.Offhand, m_career);
            }
        }

        /// <summary>
        /// Same mapping as GetEquipType, but from the enum directly. Any other type, Wing included,
        /// gives Unknown.
        /// </summary>
        public static EquipType Convert(EquipmentDefine.EquipmentType type)
        {
            switch(type)
            {
                case EquipmentDefine.EquipmentType.Breastplate:
                    return EquipType.Body;
                case EquipmentDefine.EquipmentType.Weapon:
                    return EquipType.Weapon;
                case EquipmentDefine.EquipmentType.Offhand:
                    return EquipType.Offhand;
            }
            return EquipType.Unknown;
        }

        /// <summary>
        /// SoulReaper uses different attach points for the offhand (Hit) and for sitting on a mount
        /// (MountSit2). Types without a case give UnDefined.
        /// </summary>
        public static SlotTool.Slot GetSlot(EquipType type, Career career)
        {
            SlotTool.Slot slot = SlotTool.Slot.UnDefined;
            switch (type)
            {
                case EquipType.Offhand:
                    if (career == Career.SoulReaper)
                        slot = SlotTool.Slot.Hit;
                    else
                        slot = SlotTool.Slot.LeftWeapon;
                    break;
                case EquipType.Weapon:
                    slot = SlotTool.Slot.RightWeapon;
                    break;
                case EquipType.Mount:
                    if (career == Career.SoulReaper)
                        slot = SlotTool.Slot.MountSit2;
                    else
                        slot = SlotTool.Slot.MountSit;
                    break;
            }
            return slot;
        }

        /// <summary>
        /// Each career reads its own numbered column of the mount table: Knight 1, Magician 2,
        /// Bravo 3, SoulReaper 4, Mechanic 5. For example, a Knight with MountSlot_1 = 2 and
        /// Class_1 = 3 gets seat "slot_p_2", idle "mountidle3" and move "mountmove3"; with
        /// MountSlot_1 of 1 or less the seat stays "slot_p". A null mountInfo returns all defaults,
        /// and any other career uses the MountSit slot name with default clips.
        /// </summary>
        public static MountSlotInfo GetMountSlotName(MountSkin mountInfo, Career career)
        {
            MountSlotInfo slotInfo = new MountSlotInfo();
            if (mountInfo != null)
            {
                switch (career)
                {
                    case Career.Knight:
                        if (mountInfo.MountSlot_1 > 1)
                            slotInfo.slotName = string.Format("{0}_{1}", Default_MountSlotName, mountInfo.MountSlot_1);

                        slotInfo.idleAnim = "mountidle" + mountInfo.Class_1;
                        slotInfo.moveAnim = Default_MountedOwnerMoveAnimPrefix + mountInfo.Class_1;
                        break;
                    case Career.SoulReaper:
                        if (mountInfo.MountSlot_4 > 1)
                            slotInfo.slotName = string.Format("{0}_{1}", Default_MountSlotName, mountInfo.MountSlot_4);

                        slotInfo.idleAnim = "mountidle" + mountInfo.Class_4;
                        slotInfo.moveAnim = Default_MountedOwnerMoveAnimPrefix + mountInfo.Class_4;
                        break;
                    case Career.Magician:
                        if (mountInfo.MountSlot_2 > 1)
                            slotInfo.slotName = string.Format("{0}_{1}", Default_MountSlotName, mountInfo.MountSlot_2);

                        slotInfo.idleAnim = "mountidle" + mountInfo.Class_2;
                        slotInfo.moveAnim = Default_MountedOwnerMoveAnimPrefix + mountInfo.Class_2;
                        break;
                    case Career.Bravo:
                        if (mountInfo.MountSlot_3 > 1)
                            slotInfo.slotName = string.Format("{0}_{1}", Default_MountSlotName, mountInfo.MountSlot_3);

                        slotInfo.idleAnim = "mountidle" + mountInfo.Class_3;
                        slotInfo.moveAnim = Default_MountedOwnerMoveAnimPrefix + mountInfo.Class_3;
                        break;
                    case Career.Mechanic:
                         if (mountInfo.MountSlot_5 > 1)
                            slotInfo.slotName = string.Format("{0}_{1}", Default_MountSlotName, mountInfo.MountSlot_5);

                        slotInfo.idleAnim = "mountidle" + mountInfo.Class_5;
                        slotInfo.moveAnim = Default_MountedOwnerMoveAnimPrefix + mountInfo.Class_5;
                        break;
                    default:
                        slotInfo.slotName = SlotTool.Slot.MountSit.ToString();
                        slotInfo.idleAnim = Default_MountedOwnerIdleAnim;
                        slotInfo.moveAnim = Default_MountedOwnerMoveAnim;
                        break;
                }
            }
            return slotInfo;
        }

        /// <summary>
        /// Career numbers here differ from the column order in GetMountSlotName: Knight 1,
        /// SoulReaper 2, Bravo 3, Magician 4, Mechanic 5, and 0 for other careers. For example,
        /// Magician with id 7 gives "Prefab/role/player_4/player_4_7".
        /// </summary>
        public static string GetAwakeModelPath(Career career, int id)
        {
            int career_type = 0;
            switch(career)
            {
                case Career.Knight:
                    career_type = 1;
                    break;
                case Career.Magician:
                    career_type = 4;
                    break;
                case Career.Bravo:
                    career_type = 3;
                    break;
                case Career.SoulReaper:
                    career_type = 2;
                    break;
                case Career.Mechanic:
                    career_type = 5;
                    break;
            }
            return string.Format("Prefab/role/player_{0}/player_{1}_{2}", career_type, career_type, id);
        }

        /// <summary>
        /// Every id yields the same polymorph prefab path.
        /// </summary>
        public static string GetPolymorphModelPath(int id)
        {
            return Default_PolymorphModelPath;
        }

        protected override bool Reflush(EquipInfo e)
        {
            // The base skin calls this for each slot, and the slot index is cast back to
            // EquipType. Unlisted types go to the base implementation, and every listed type
            // returns true. Offhand always attaches at LeftWeapon here and the wing at Hit,
            // regardless of GetSlot.
            EquipType t = (EquipType)e.type;
            switch (t)
            {
                case EquipType.Body:
                    _LoadBody(e);
                    break;
                case EquipType.Offhand:
                    _LoadWeapon(e, EquipmentDefine.EquipmentType.Offhand, SlotTool.Slot.LeftWeapon);
                    break;
                case EquipType.Weapon:
                    _LoadWeapon(e, EquipmentDefine.EquipmentType.Weapon, SlotTool.Slot.RightWeapon);
                    break;
                case EquipType.Mount:
                    _LoadMount(e);
                    break;
                case EquipType.Polymorph:
                    _LoadPolymorph(e);
                    break;
                case EquipType.Awaken:
                    _LoadAwaken(e);
                    break;
                case EquipType.Body_EnhanceVFX:
                case EquipType.Weapon_EnhanceVFX:
                case EquipType.Offhand_EnhanceVFX:
                    _LoadEnhanceVFX(e);
                    break;
                case EquipType.Wing:
                    _LoadWing(e, EquipmentDefine.EquipmentType.Wing, SlotTool.Slot.Hit);
                    break;
                default:
                    return base.Reflush(e);
            }
            return true;
        }

        public bool UnEquip(EquipmentDefine.EquipmentType type)
        {
            // Unknown types return false with no change. The && chain stops at the first false, so
            // the dirty helpers run only after the slot was cleared.
            EquipType e_type = Convert(type);
            return e_type != EquipType.Unknown && UnEquip(e_type) && _DirtyEnhanceVFX(e_type) && _DirtyWing(e_type);
        }

        /// <summary>
        /// Clears the slot id, then re-dirties the enhance effects tied to it, plus the wing for
        /// Body. _DirtyEnhanceVFX and _DirtyWing always return true, so the result is that of
        /// SetEquipData.
        /// </summary>
        public bool UnEquip(EquipType type)
        {
            //NOTICE 武器卸装备时,不影响风格信息
            return SetEquipData((int)type, 0) && _DirtyEnhanceVFX(type) && _DirtyWing(type);
        }

        /// <summary>
        /// The slot comes from the database type of equipId. The related enhance effects and wing
        /// are re-dirtied after the slot is set.
        /// </summary>
        public bool Equip(int equipId, EquipExtraData extra = null)
        {
            EquipType type = GetEquipType(equipId);
            return SetEquipData((int)type, equipId) && _DirtyEnhanceVFX(type) && _DirtyWing(type);
        }

        /// <summary>
        /// Same as Equip, except the caller chooses the slot and the database type is not
        /// consulted.
        /// </summary>
        public bool EquipWithType(EquipType type, int equipId)
        {
            return SetEquipData((int)type, equipId) && _DirtyEnhanceVFX(type) && _DirtyWing(type);
        }

        public bool SetEquipUserData(EquipType type, object userData)
        {
            return SetEquipUserData((int)type, userData);
        }

        public bool HideEquip(EquipType type, bool hide = true)
        {
            // Hiding or showing changes whether enhance effects should appear, so they are
            // re-dirtied after a successful base call.
            return base.HideEquip((int)type, hide) && _DirtyEnhanceVFX(type);
        }

        public bool Mount(int mountId)
        {
            // Only records the id. _LoadMount loads the model later, when Reflush reaches the
            // mount slot; an id of 0 dismounts there.
            return SetEquipData(EquipType.Mount, mountId);
        }

        public bool DisMount()
        {
            return SetEquipData(EquipType.Mount, 0);
        }

        public bool AwakenEnable(int awakenId)
        {
            return SetEquipData(EquipType.Awaken, awakenId);
        }

        /// <summary>
        /// Clears the awaken slot's id, load token and resource path directly rather than through
        /// SetEquipData. It then marks the body, polymorph, weapons, wing and effects for
        /// rebuilding. Returns false and changes nothing when awakening is not active.
        /// </summary>
        public bool AwakenDisable()
        {
            EquipInfo awaken = Get(EquipType.Awaken);
            if (awaken.id != 0)
            {
                awaken.id = 0;
                awaken.asyncId = 0;
                awaken.asyncReqGUID = 0;
                awaken.res = string.Empty;

                // Three groups are marked: body-level slots with Dirty, weapons and wing with
                // DirtyPreLast, and enhance effects with DirtyLast.
                Dirty(EquipType.Body);
                Dirty(EquipType.Polymorph);

                DirtyPreLast(EquipType.Offhand);
                DirtyPreLast(EquipType.Weapon);
                DirtyPreLast(EquipType.Wing);

                DirtyLast(EquipType.Body_EnhanceVFX);
                DirtyLast(EquipType.Weapon_EnhanceVFX);
                DirtyLast(EquipType.Offhand_EnhanceVFX);

                return true;
            }

            return false;
        }

        public bool Polymorph(int morphId)
        {
            return SetEquipData(EquipType.Polymorph, morphId);
        }

        public bool DisPolymorph()
        {
            // Mirrors AwakenDisable for the polymorph slot, re-dirtying the awaken slot in place
            // of the polymorph slot.
            EquipInfo morph = Get(EquipType.Polymorph);
            if (morph.id != 0)
            {
                morph.id = 0;
                morph.asyncId = 0;
                morph.asyncReqGUID = 0;
                morph.res = string.Empty;

                Dirty(EquipType.Body);
                Dirty(EquipType.Awaken);

                DirtyPreLast(EquipType.Offhand);
                DirtyPreLast(EquipType.Weapon);
                DirtyPreLast(EquipType.Wing);

                DirtyLast(EquipType.Body_EnhanceVFX);
                DirtyLast(EquipType.Weapon_EnhanceVFX);
                DirtyLast(EquipType.Offhand_EnhanceVFX);

                return true;
            }

            return false;
        }

        public EquipInfo Get(EquipType type)
        {
            // Typed wrappers over the base skin's int-indexed slot methods.
            return Get((int)type);
        }

        public EquipInfo TryGet(EquipType type)
        {
            return TryGet((int)type);
        }

        public bool IsDirty(EquipType type)
        {
            return IsDirty((int)type);
        }

        protected bool DirtyLast(EquipType type)
        {
            return DirtyLast((int)type);
        }

        protected bool DirtyPreLast(EquipType type)
        {
            return DirtyPreLast((int)type);
        }

        protected bool Dirty(EquipType type)
        {
            return Dirty((int)type);
        }

        protected bool SetEquipData(EquipType type, int id)
        {
            return SetEquipData((int)type, id);
        }

        public bool SetFashionId(EquipType type, int id)
        {
            EquipInfo cur = Get(type);
            // Builds a new EquipExtraData from a copy of the current one. Changing the stored
            // instance in place would make the comparison in SetEquipDataWithExtra see no
            // difference and skip the reload. The slot's id is passed back unchanged, so only the
            // fashion changes.
            EquipExtraData extra = new EquipExtraData(cur.extraData);
            extra.fashionId = id;
            
            return SetEquipDataWithExtra(type, cur.id, extra) && _DirtyEnhanceVFX(type) && _DirtyWing(type);
        }

        public bool SetEnhanceLevel(int level)
        {
            // All three calls run whatever the earlier results were; the method returns true only
            // when every one succeeded.
            int count = 0;
            count += SetEquipData(EquipType.Body_EnhanceVFX, level) ? 1 : 0;
            count += SetEquipData(EquipType.Weapon_EnhanceVFX, level) ? 1 : 0;
            count += SetEquipData(EquipType.Offhand_EnhanceVFX, level) ? 1 : 0;
            return count == 3;
        }

        public int GetEquipEnhanceLevel()
        {
            // The level is read back from the Body_EnhanceVFX slot id, which SetEnhanceLevel and
            // ApplyFrom keep equal across the three effect slots. Returns 0 when no
            // EquipRefiningManager instance exists.
            EquipRefiningManager mgr = Singleton<EquipRefiningManager>.Instance;
            if (mgr != null)
            {
                EquipInfo info = Get(EquipType.Body_EnhanceVFX);
                return info.id;
            }
            return 0;
        }

        protected bool SetEquipDataWithExtra(EquipType type, int id, EquipExtraData extra = null, uint syncId=0)
        {
            // Returns false only when the slot has no entry. The slot must already hold
            // EquipExtraData, as the constructor sets up for Body, Weapon and Offhand.
            EquipInfo info = Get(type);
            if (info != null)
            {
                EquipExtraData info_extra = (EquipExtraData)info.extraData;
                // On a changed id or changed visual data, the method: takes the new id and a sync
                // id; zeroes asyncId so a pending callback no longer matches; clears res when
                // unequipping; counts one more dirty pass; copies the extra value; and notifies
                // the plugin.
                if (info.id != id || !info_extra.VisualEqual(extra))
                {
                    info.id = id;
                    // A syncId of 0 means none was given, so passing 0 always generates a new one.
                    info.syncId = syncId != 0 ? syncId : GenSyncId();
                    info.asyncId = 0;
                    info.asyncReqGUID = 0;

                    if (id == 0)
                        info.res = string.Empty;
                    // dirty is a counter. Each _Load method consumes one count per pass in its
                    // finally block.
                    info.dirty++;

                    //copy _extra value
                    info_extra.CopyValueFrom(extra);

                    if (m_plugin != null)
                        m_plugin.OnEquipChanged(info);
                }
                else if (extra != null)
                {
                    // Reached when id and visual data match. When Equals reports a difference,
                    // extra is copied and the plugin notified, without dirtying the slot.
                    EquipExtraData new_extra = extra as EquipExtraData;
                    if (!info_extra.Equals(new_extra))
                    {
                        //copy value
                        info_extra.CopyValueFrom(new_extra);

                        if (m_plugin != null)
                            m_plugin.OnEquipChanged(info);
                    }
                }
                return true;
            }
            return false;
        }

        protected bool _DisMount(EquipInfoData info)
        {
            // Dismounts by riding with no new mount. Any exception is swallowed and reported as
            // false.
            try
            {
                return RideMount(info, null);
            }
            catch (Exception)
            {

            }
            return false;
        }

        protected override void SetupComponents()
        {
            // Shadow and collider are read from the current root: the mount when riding, otherwise
            // the owner. Events, VFX and SFX are read from the owner. Each component found sets a
            // bit in m_modelComponentMask, which PostResetComponent uses to decide what to
            // recreate after a model swap.
            Transform root = m_mount ?? m_owner;

            m_mountModelInfoCache = root.GetComponent<ModelInfoCache>();

            m_shadow = root.GetComponent<FS_ShadowSimple>();
            if (m_shadow != null)
            {
                m_shadow.layerMask = LayerUtils.TerrainPath_Mask;
                m_modelComponentMask |= ModelComponent.Shadow;
            }

            m_collider = root.GetComponent<CharacterController>();
            if (m_collider != null)
            {
                m_collider.enabled = true;
                m_modelComponentMask |= ModelComponent.Collider;
            }

            m_animEventDispatcher = m_owner.GetComponent<AnimEventDispatcher>();
            if (m_animEventDispatcher != null)
            {
                m_animEventDispatcher.target = null;
                m_modelComponentMask |= ModelComponent.AnimEventDispatcher;
            }

            m_vfxPlayer = m_owner.GetComponent<VFXPlayer>();
            if (m_vfxPlayer != null)
            {
                m_modelComponentMask |= ModelComponent.VFXPlayer;
            }

            m_sfxPlayer = m_owner.GetComponent<SFXPlayer>();
            if (m_sfxPlayer != null)
            {
                m_modelComponentMask |= ModelComponent.SFXPlayer;
            }

            //body merged anim
            Animation ownerAnim = UnityUtils.GetComponentInChildren_IgnoreActiveStatus<Animation>(m_owner);
            if (ownerAnim != null)
            {
                // AlwaysAnimate keeps the body animating while off screen. The mount and wing
                // players created in RideMount and WearWing use BasedOnRenderers instead.
                ownerAnim.cullingType = AnimationCullingType.AlwaysAnimate;
                m_ownerAnimPlayer = new AnimationPlayer();
                m_ownerAnimPlayer.Initialize(ownerAnim);
            }

            m_mountAnimPlayer = null;
            if (m_mount)
            {
                Animation mountAnim = UnityUtils.GetComponentInChildren_IgnoreActiveStatus<Animation>(m_mount);
                if (mountAnim != null)
                {
                    m_mountAnimPlayer = new AnimationPlayer();
                    m_mountAnimPlayer.Initialize(mountAnim);
                }
            }

            m_wingAnimPlayer = null;
            if (m_wing)
            {
                Animation wingAnim = UnityUtils.GetComponentInChildren_IgnoreActiveStatus<Animation>(m_wing);
                if (wingAnim != null)
                {
                    m_wingAnimPlayer = new AnimationPlayer();
                    m_wingAnimPlayer.Initialize(wingAnim);
                }
            }
        }

        protected override void PostResetComponent()
        {
            // Rebinds components after the owner, mount or wing model changed. Components flagged
            // in m_modelComponentMask are required on the new root, and unflagged shadows are
            // destroyed. While riding, the owner's own shadow is destroyed and its collider
            // disabled.
            Transform root = m_mount ?? m_owner;

            m_mountModelInfoCache = null;
            if (m_mount != null)
            {
                m_mountModelInfoCache = m_mount.GetComponent<ModelInfoCache>();
            }

            m_wingModelInfoCache = null;
            if (m_wing != null)
            {
                m_wingModelInfoCache = m_wing.GetComponent<ModelInfoCache>();
            }

            m_ownerModelInfoCache = null;
            if (m_owner != null)
            {
                m_ownerModelInfoCache = m_owner.GetComponent<ModelInfoCache>();
            }

            //shadow
            if ((m_modelComponentMask & ModelComponent.Shadow) != 0)
            {
                m_shadow = UnityUtils.RequireComponent<FS_ShadowSimple>(root.gameObject);
            }
            else
            {
                m_shadow = root.GetComponent<FS_ShadowSimple>();
                if (m_shadow != null)
                {
                    //CAUTION DestroyImmediate is NECESSARY
                    GameObject.DestroyImmediate(m_shadow);
                    m_shadow = null;
                }
            }

            if (m_mount != null)
            {
                FS_ShadowSimple shadow = m_owner.GetComponent<FS_ShadowSimple>();
                if (shadow != null)
                {
                    //CAUTION DestroyImmediate is NECESSARY
                    GameObject.DestroyImmediate(shadow);
                    shadow = null;
                }
            }

            if (m_shadow != null)
            {
                m_shadow.layerMask = LayerUtils.TerrainPath_Mask;
            }

            //collider
            m_collider = null;
            if ((m_modelComponentMask & ModelComponent.Collider) != 0)
            {
                m_collider = UnityUtils.RequireComponent<CharacterController>(root.gameObject);
                m_collider.enabled = true;
            }
            else
            {
                m_collider = null;
            }

            if (m_mount != null)
            {
                CharacterController c = m_owner.GetComponent<CharacterController>();
                if (c != null)
                    c.enabled = false;
            }

            //animevent
            m_animEventDispatcher = null;
            // Unlike shadow, collider and VFX, which are placed on root, the event dispatcher is
            // always placed on the owner.
            if ((m_modelComponentMask & ModelComponent.AnimEventDispatcher) != 0)
            {
                m_animEventDispatcher = UnityUtils.RequireComponent<AnimEventDispatcher>(m_owner.gameObject);
                m_animEventDispatcher.target = null;
            }

            //vfx
            if (m_vfxPlayer != null)
            {
                m_vfxPlayer.StopAllBinded();
                m_vfxPlayer = null;
            }
            // The VFX player moves to root, which is the mount while riding. OnDestroy and
            // RideMount stop it when it sits on a mount being removed.
            if ((m_modelComponentMask & ModelComponent.VFXPlayer) != 0)
            {
                m_vfxPlayer = UnityUtils.RequireComponent<VFXPlayer>(root.gameObject);
                m_vfxPlayer.Rebind();
            }
        }

        protected override void PreResetComponent(Transform newModel)
        {
            // Runs before a new body model replaces the owner's. It creates the new model's player
            // and starts it with PlayFrom, passing the current state together with the owner idle
            // name, or the seated idle name from MountSlotInfo when the mount slot holds one.
            AnimationPlayer animPlayer = EntitySkin.CreateAnimPlayer(newModel);

            try
            {
                // If there is no owner player yet, the resulting exception is caught before the
                // new player is stored.
                AnimationState curAnim = m_ownerAnimPlayer.GetCurrentPlayingAnimationState();
                EquipInfo mountInfo = Get(EquipType.Mount);

                if (animPlayer != null)
                {
                    MountSlotInfo slotInfo = (mountInfo != null) ? mountInfo.extraData as MountSlotInfo : null;
                    if (slotInfo == null)
                        animPlayer.PlayFrom(curAnim, Default_OwnerIdle);
                    else
                        animPlayer.PlayFrom(curAnim, slotInfo.idleAnim);
                }

                m_ownerAnimPlayer = animPlayer;

                //NOTICE: here just CLONE reference pointer, part of body model, we don't handle mem release here
                if (m_vfxPlayer != null)
                {
                    m_vfxPlayer.StopAllBinded();
                    m_vfxPlayer = null;
                }
            }
            catch (System.Exception)
            {

            }
        }

        protected bool IsAnimMoving()
        {
            // Moving means the owner's current clip is the plain move clip or starts with
            // "mount_move" or "mountmove". For example, "mountmove3" counts as moving and
            // "mountidle3" does not. No current state or clip gives false.
            AnimationState curAnim = m_ownerAnimPlayer.GetCurrentPlayingAnimationState();
            if (curAnim != null && curAnim.clip != null)
            {
                string anim = curAnim.clip.name;
                return anim == Default_OwnerMove || anim.StartsWith(Default_MountedOwnerMoveAnimPrefix2) || anim.StartsWith(Default_MountedOwnerMoveAnimPrefix);
            }
            return false;
        }

        protected bool WearWing(EquipInfoData info, Transform newWing)
        {
            // Sets or clears the wing instance, creating a wing player only when the model has an
            // Animation. The finally block stores the player even if setting it up throws. Always
            // returns true.
            m_wing = null;
            if (newWing != null)
            {
                m_wing = newWing;
                
                AnimationPlayer animPlayer = EntitySkin.CreateAnimPlayer(newWing);

                if(animPlayer != null)
                {
                    try
                    {
                        animPlayer.cullingType = AnimationCullingType.BasedOnRenderers;
                        animPlayer.Play(Default_WingMoveAnim, WrapMode.Loop, false);
                    }
                    finally
                    {
                        m_wingAnimPlayer = animPlayer;
                    }
                }
            }
            else
            {
                m_wingAnimPlayer = null;
            }
            return true;
        }

        protected bool RideMount(EquipInfoData info, Transform newMount)
        {
            // Detaches and unloads the old mount and seats the owner on the new one, picking
            // matching animations. It then restores the original parent on whichever transform is
            // now root, rebinds components and notifies the plugin. A null newMount means
            // dismount. Always returns true.
            Transform replacedMount = null;
            MountSlotInfo mountSlotInfo = info.extraData as MountSlotInfo;
            Transform root = m_mount ?? m_owner;
            // Parent of the current root, restored at the end so the whole rig stays under the
            // same parent.
            Transform ownerParent = root.parent;
            bool nowDrop = (newMount == null);
            bool hasMount = false;
            bool oldMountActived = true;

            if (m_mount != null)
            {
                //record status
                hasMount = true;
                // The new mount inherits the old mount's active state; with no old mount it starts
                // active.
                oldMountActived = m_mount.gameObject.activeSelf;

                //restore core position
                owner.parent = null;
                // The owner is detached and placed where the mount was, so the character keeps its
                // world position after the mount is gone.
                UnityUtils.CopyTransformSRT(m_mount, owner);

                //vfx still has transform at mount maybe
                if (m_vfxPlayer != null && m_vfxPlayer.transform == m_mount)
                {
                    m_vfxPlayer.StopAllBinded();
                }

                //save to replace
                replacedMount = m_mount;

                //out current using
                m_mount = null;
            }

            if (newMount != null)
            {
                hasMount = true;
                // The mount takes the owner's layer, applied to all its children.
                int layer = m_owner.gameObject.layer;

                //keep active status
                UnityUtils.SetLayerRecursively(newMount, layer);
                newMount.gameObject.SetActive(oldMountActived);

                //Reset
                UnityUtils.Reset(newMount);

                if (mountSlotInfo != null)
                {
                    //find location
                    Transform slotTrans = SlotTool.GetSlotTransform(newMount, mountSlotInfo.slotName, null);
                    // m_mount is always null here, so the copy below takes the owner's transform.
                    // If the seat slot is missing, m_mount stays null and the owner is not seated.
                    if (slotTrans != null)
                    {
                        //copy last mount core position(may not detach)
                        UnityUtils.CopyTransformSRT((m_mount ?? owner), newMount);

                        //repair ownership
                        owner.parent = slotTrans;

                        //out current using
                        m_mount = newMount;

                        //Reset
                        UnityUtils.Reset(owner);

                        // The new mount's player copies speed settings from the previous mount's
                        // player.
                        AnimationPlayer animPlayer = EntitySkin.CreateAnimPlayer(newMount);

                        if (animPlayer != null)
                        {
                            try
                            {
                                animPlayer.cullingType = AnimationCullingType.BasedOnRenderers;

                                if (m_mountAnimPlayer != null)
                                {
                                    animPlayer.CopyAnimationSpeedInfo(m_mountAnimPlayer);
                                }

                                // IsAnimMoving reads the owner's clip before it is replaced. A
                                // Knight with Class_1 3 who was moving gets "run" on the mount and
                                // "mountmove3" on the owner; otherwise both start idle clips.
                                if (IsAnimMoving())
                                {
                                    animPlayer.Play(Default_MountMoveAnim, WrapMode.Loop, false);
                                    m_ownerAnimPlayer.Play(mountSlotInfo.moveAnim, WrapMode.Loop, false);
                                }
                                else
                                {
                                    animPlayer.Play(Default_MountIdleAnim, WrapMode.Loop, false);
                                    m_ownerAnimPlayer.Play(mountSlotInfo.idleAnim, WrapMode.Loop, false);
                                }
                            }
                            finally
                            {
                                m_mountAnimPlayer = animPlayer;
                            }
                        }
                    }
                }
            }
            else
            {
                // On the dismount path, hasMount is still true if an old mount existed.
                m_mountAnimPlayer = null;
            }

            // Runs when a mount was removed, added, or both.
            if (hasMount)
            {
                if (replacedMount != null)
                {
                    try
                    {
                        // On dismount, the owner returns to plain move or idle, chosen from its
                        // mounted clip; "mountmove1" gives the move clip. The finally block
                        // unloads the old mount even if playing fails.
                        if (nowDrop)
                        {
                            if (IsAnimMoving())
                            {
                                m_ownerAnimPlayer.Play(Default_OwnerMove, WrapMode.Loop, false);
                            }
                            else
                            {
                                m_ownerAnimPlayer.Play(Default_OwnerIdle, WrapMode.Loop, false);
                            }
                        }
                    }
                    finally
                    {
                        GameAssetsLoader.Unload(ref replacedMount);
                    }
                }
                // The new root is the mount when seated, otherwise the owner, and it goes back
                // under the parent recorded at the start.
                Transform _root = m_mount ?? owner;
                _root.parent = ownerParent;

                PostResetComponent();
            }

            if (m_plugin != null)
                m_plugin.OnEquipVisualChanged(info);

            return true;
        }

        public string FixAnimationName(string name, out string mountAnim)
        {
            // Maps an owner animation name to the pair used while riding. Move names give mount
            // "run" and the seat's move clip; the idle name gives mount "idle" and the seat's idle
            // clip, or "mountidle1" when there is no seat info. Any other name returns an empty
            // owner clip with mount "idle". When not riding, the name comes back unchanged with an
            // empty mount clip.
            if (m_mount != null)
            {
                mountAnim = Default_MountIdleAnim;

                string anim = Default_MountedOwnerIdleAnim;
                MountSlotInfo info = Get(EquipType.Mount).extraData as MountSlotInfo;

                // Both owner move names map to the same seat move clip.
                if (name == Default_OwnerMove || name == Default_OwnerMove2)
                {
                    mountAnim = Default_MountMoveAnim;
                    if (info != null)
                        anim = info.moveAnim;
                }
                else if (name == Default_OwnerIdle)
                {
                    mountAnim = Default_MountIdleAnim;
                    if (info != null)
                        anim = info.idleAnim;
                }
                else
                {
                    return string.Empty;
                }
                return anim;
            }
            mountAnim = string.Empty;
            return name;
        }

        public override void SampleAnimation()
        {
            if (m_ownerAnimPlayer != null)
                m_ownerAnimPlayer.Sample();

            if (m_mountAnimPlayer != null)
                m_mountAnimPlayer.Sample();

            if (m_wingAnimPlayer != null)
                m_wingAnimPlayer.Sample();
        }

        public bool PlayAnimation(string name, bool loop)
        {
            // While riding, owner and mount play the mapped pair with the same wrap mode.
            WrapMode toin = loop ? WrapMode.Loop : WrapMode.Once;
            if (m_mount != null)
            {
                string mountAnim;
                string anim = FixAnimationName(name, out mountAnim);
                // A mount with no Animation leaves m_mountAnimPlayer null, and then only the owner
                // plays.
                return m_ownerAnimPlayer.Play(anim, toin) && (m_mountAnimPlayer == null || m_mountAnimPlayer.Play(mountAnim, toin));
            }
            return m_ownerAnimPlayer.Play(name, toin);
        }

        public override bool Play(string anim, WrapMode wrapMode = WrapMode.Default, bool isCrossFade = true, float crossFadeTime = 0.1f, float speed = 1f, float normalizedTime = 0f)
        {
            bool ret = true;
            string mountAnim;
            // Without a mount, FixAnimationName returns anim unchanged and an empty mount clip.
            string ownerAnim = FixAnimationName(anim, out mountAnim);

            if (m_mountAnimPlayer != null)
            {
                // ret starts as true and is combined with &=, so it is true only when every
                // available player succeeded.
                ret &= m_mountAnimPlayer.Play(mountAnim, wrapMode, isCrossFade, crossFadeTime, speed, normalizedTime);
            }

            if (m_ownerAnimPlayer != null)
            {
                ret &= m_ownerAnimPlayer.Play(ownerAnim, wrapMode, isCrossFade, crossFadeTime, speed, normalizedTime);
            }

            return ret;
        }

        protected override bool DoModelSwitch(EquipInfoData info, Transform newModel)
        {
            //clear BODY VFX First, BEFORE body detach, OR owner own vfx will be clear
            EquipTool.ClearBodyModelVFX(m_owner, m_ownerModelInfoCache);

            return base.DoModelSwitch(info, newModel);
        }

        public override bool Freeze(bool enable)
        {
            // Mount and wing freeze along with the owner, but only the owner's result is returned.
            // Returns false when there is no owner player.
            if (m_mountAnimPlayer != null)
            {
                m_mountAnimPlayer.Freeze(enable);
            }

            if (m_wingAnimPlayer != null)
            {
                m_wingAnimPlayer.Freeze(enable);
            }

            return m_ownerAnimPlayer != null && m_ownerAnimPlayer.Freeze(enable);
        }

        protected void _LoadMorphBody(EquipInfo e, string path)
        {
            // Shared loader for the awaken and polymorph forms, which replace the whole body
            // model. Nothing loads when id is 0, the path is empty, or the resolved path equals
            // the loaded one; dirty is consumed in every case.
            if (e.dirty > 0)
            {
                try
                {
                    if (e.id != 0 && string.IsNullOrEmpty(path) == false)
                    {
                        string real_path = GetModelRealPathToLoad(path, m_enablePlaceholder, GetEquipModelLOD(e));
                        if (real_path == e.res)
                            return;

                        // Storing a new token makes any earlier pending callback for this slot see
                        // a mismatch and unload its result.
                        uint asyncId = GenAsyncId();
                        e.asyncId = asyncId;

                        ResHolder model = LoadModelAsync(path, m_enablePlaceholder, GetEquipModelLOD(e), rh =>
                        {
                            if (e.asyncId == asyncId)
                            {
                                e.asyncId = 0; e.asyncReqGUID = 0;
                                // Weapons, their effects and the wing are detached from the body
                                // being replaced. Zeroing their asyncId makes their pending loads
                                // drop results. Clearing res makes _LoadWeapon and _LoadWing
                                // reload later instead of treating the old path as current.
                                EquipInfo weapon = Get(EquipType.Weapon);
                                EquipInfo offhand = Get(EquipType.Offhand);

                                EquipInfo weapon_vfx = Get(EquipType.Weapon_EnhanceVFX);
                                EquipInfo offhand_vfx = Get(EquipType.Offhand_EnhanceVFX);

                                //REPLACE, force unload async request
                                weapon.asyncId = 0; weapon.res = string.Empty;
                                offhand.asyncId = 0; offhand.res = string.Empty;
                                weapon_vfx.asyncId = 0; weapon_vfx.res = string.Empty;
                                offhand_vfx.asyncId = 0; offhand_vfx.res = string.Empty;
                                EquipInfo wing = Get(EquipType.Wing);
                                wing.asyncId = 0; wing.res = string.Empty;
                                EquipTool.UnloadWeapon(m_owner, EquipmentDefine.EquipmentType.Weapon, this.m_career);
                                EquipTool.UnloadWeapon(m_owner, EquipmentDefine.EquipmentType.Offhand, this.m_career);
                                EquipTool.UnloadWeapon(m_owner, EquipmentDefine.EquipmentType.Wing, this.m_career);

                                Transform model_obj = rh;
                                if (model_obj != null)
                                {
                                    e.res = rh.prefabPath;
                                    e.lod = rh.lod;
                                    try
                                    {
                                        DoModelSwitch(e, model_obj);
                                    }
                                    catch (System.Exception)
                                    {

                                    }
                                }
                            }
                            else
                            {
                                // Stale result from a superseded request.
                                GameAssetsLoader.Unload(ref rh);
                            }
                        });

                        e.asyncReqGUID = model.asyncGUID;
                    }
                }
                finally
                {
                    // Decremented once per pass, even on early returns, so a skipped request is
                    // not retried until the slot is dirtied again.
                    e.dirty -= 1;
                }
            }
        }


        protected void _LoadPolymorph(EquipInfo e)
        {
            _LoadMorphBody(e, GetPolymorphModelPath(e.id));
        }

        protected void _LoadAwaken(EquipInfo e)
        {
            _LoadMorphBody(e, GetAwakeModelPath(m_career, e.id));
        }

        protected string _GetModelName(EquipInfo e)
        {
            // The fashion model for this career wins when fashionId is non-zero and the fashion
            // manager returns a name. Otherwise the equipment's own model is used.
            string model = string.Empty;
            var extra = e.extraData as EquipExtraData;
            if (extra != null && extra.fashionId != 0)
            {
                model = Singleton<Fashion.FashionManager>.Instance.GetFashionModelName(extra.fashionId, m_career);
            }
            if (string.IsNullOrEmpty(model))
            {
                model = EquipTool.GetEquipModel(e.id);
            }
            return model;
        }

        protected bool _CheckVFXBindable(EquipType type)
        {
            // Relies on the EquipType order. For example, Offhand_EnhanceVFX is 5, so type - 1 is
            // Offhand (4), and the effect binds only when an offhand is equipped.
            return Get(type - 1).id != 0;
        }

        protected void _LoadBody(EquipInfo e)
        {
            // Falls back to the career's default body when neither fashion nor equipment gives a
            // model. The resolved path is compared with res so an unchanged body is not reloaded.
            if (e.dirty > 0)
            {
                try
                {
                    string model = _GetModelName(e);
                    if (string.IsNullOrEmpty(model))
                        model = ModelPathMan.GetPlayerDefaultBodyModelName(m_career);
                    string path = EquipTool.MakeResourcePath(model);
                    string real_path = GetModelRealPathToLoad(path, m_enablePlaceholder, GetEquipModelLOD(e));
                    if (real_path == e.res)
                        return;

                    if (!string.IsNullOrEmpty(model))
                    {
                        uint asyncId = GenAsyncId();
                        e.asyncId = asyncId;

                        ResHolder body = LoadModelAsync(path, m_enablePlaceholder, GetEquipModelLOD(e), rh =>
                        {
                            if (e.asyncId == asyncId)
                            {
                                e.asyncId = 0; e.asyncReqGUID = 0;
                                e.res = rh.prefabPath;
                                e.lod = rh.lod;

                                // Weapons on the old body are collected and re-attached to the new
                                // one before the switch, so equipped weapons survive a body
                                // change. Index 0 is the right-hand weapon and 1 the left.
                                Transform model_obj = rh;
                                if (model_obj != null)
                                {
                                    //ReloadWeapon
                                    List<Transform> weapon_cache = EquipTool.CacheWeaponModels(m_owner, m_career);

                                    if (weapon_cache[0] != null)
                                        EquipTool.AddWeapon(model_obj, weapon_cache[0], SlotTool.Slot.RightWeapon, this.m_career);

                                    if (weapon_cache[1] != null)
                                        EquipTool.AddWeapon(model_obj, weapon_cache[1], SlotTool.Slot.LeftWeapon, this.m_career);
                                
                                    //SWITCH
                                    try 
                                    {
                                        DoModelSwitch(e, model_obj);
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                }
                            }
                            else
                            {
                                GameAssetsLoader.Unload(ref rh);
                            }
                        });

                        e.asyncReqGUID = body.asyncGUID;
                    }
                }
                finally
                {
                    e.dirty -= 1;
                }
            }
        }

        protected void _LoadWeapon(EquipInfo e, EquipmentDefine.EquipmentType type, SlotTool.Slot slot)
        {
            // Pending weapon loads are dropped before the awaken and polymorph check, so a weapon
            // requested earlier does not appear on the transformed body. An empty model name means
            // unequip: the current model is removed and nothing loads.
            if (e.dirty > 0)
            {
                try
                {
                    e.asyncId = 0; e.asyncReqGUID = 0;

                    //泡钗泡盘有武器时不允许穿戴新装备
                    if (Get(EquipType.Awaken).id!=0 || Get(EquipType.Polymorph).id!=0)
                        return;

                    string model = _GetModelName(e);
                    string path = null;
                    string real_path = null;

                    if (!string.IsNullOrEmpty(model))
                    {
                        path = EquipTool.MakeResourcePath(model);
                        // A resolved path equal to the loaded one means nothing to do, and the
                        // current weapon stays attached.
                        real_path = GetModelRealPathToLoad(path, m_enablePlaceholder, GetEquipModelLOD(e));
                        if (real_path == e.res)
                            return;
                    }
                    e.asyncId = 0; e.asyncReqGUID = 0;
                    e.res = string.Empty;

                    //UnloadCurrentWeapon
                    EquipTool.UnloadWeapon(m_owner, type, m_career);

                    if (string.IsNullOrEmpty(path) == false)
                    {
                        uint asyncId = GenAsyncId();
                        e.asyncId = asyncId;

                        ResHolder weapon = LoadModelAsync(path, m_enablePlaceholder, GetEquipModelLOD(e), rh =>
                        {
                            if (e.asyncId == asyncId)
                            {
                                e.asyncId = 0; e.asyncReqGUID = 0;
                                e.res = rh.prefabPath;
                                e.lod = rh.lod;

                                //Equip Weapon(Do Swicth)
                                EquipTool.AddWeapon(m_owner, rh, slot, this.m_career);

                                //notify
                                if (m_plugin != null)
                                    m_plugin.OnEquipVisualChanged(e);
                            }
                            else
                            {
                                GameAssetsLoader.Unload(ref rh);
                            }
                        });

                        e.asyncReqGUID = weapon.asyncGUID;
                    }
                }
                finally
                {
                    e.dirty -= 1;
                }
            }
        }

        protected void _LoadWing(EquipInfo e, EquipmentDefine.EquipmentType type, SlotTool.Slot slot)
        {
            // Returns without consuming dirty while a body load is pending, so the wing is handled
            // on a later pass.
            if (Get(EquipType.Body).asyncId != 0)
                return;

            if (e.dirty > 0)
            {
                try
                {
                    e.asyncId = 0; e.asyncReqGUID = 0;

                    //泡钗泡盘有武器时不允许穿戴新装备
                    if (Get(EquipType.Awaken).id!=0 || Get(EquipType.Polymorph).id!=0)
                        return;

                    // The wing resource path comes from the wing id. An empty path removes the
                    // current wing and loads nothing.
                    string path = RoleLoader.EntityInfo.GetWingResourcePath(e.id);
                    string real_path = null;

                    if (!string.IsNullOrEmpty(path))
                    {
                        real_path = GetModelRealPathToLoad(path, m_enablePlaceholder, GetEquipModelLOD(e));
                        if (real_path == e.res)
                            return;
                    }
                    e.asyncId = 0; e.asyncReqGUID = 0;
                    e.res = string.Empty;

                    //UnloadCurrentWeapon
                    EquipTool.UnloadWeapon(m_owner, type, m_career);

                    if (string.IsNullOrEmpty(path) == false)
                    {
                        uint asyncId = GenAsyncId();
                        e.asyncId = asyncId;

                        ResHolder weapon = LoadModelAsync(path, m_enablePlaceholder, GetEquipModelLOD(e), rh =>
                        {
                            if (e.asyncId == asyncId)
                            {
                                e.asyncId = 0; e.asyncReqGUID = 0;
                                e.res = rh.prefabPath;
                                e.lod = rh.lod;

                                //Equip Weapon(Do Swicth)
                                EquipTool.AddWeapon(m_owner, rh, slot, m_career);

                                // Besides attaching at the slot, the wing is recorded in m_wing
                                // with a looping "run" player.
                                Transform ml = (Transform)rh;
                                WearWing(e, ml);

                                //notify
                                if (m_plugin != null)
                                    m_plugin.OnEquipVisualChanged(e);
                            }
                            else
                            {
                                GameAssetsLoader.Unload(ref rh);
                            }
                        });

                        e.asyncReqGUID = weapon.asyncGUID;
                    }
                }
                finally
                {
                    e.dirty -= 1;
                }
            }
        }


        protected void _LoadMount(EquipInfo e)
        {
            // Id 0 clears the slot and its seat info and dismounts at once. Otherwise, seat info
            // is computed before loading and stored only when the load completes.
            // PreResetComponent and FixAnimationName therefore never see the new seat data before
            // the new mount is seated.
            if (e.dirty > 0)
            {
                try
                {
                    if (e.id == 0)
                    {
                        e.extraData = null;
                        e.res = string.Empty;
                        e.asyncId = e.asyncReqGUID = 0;
                        _DisMount(e);
                    }
                    else
                    {
                        string path = RoleLoader.EntityInfo.GetMountResourcePath(e.id);
                        // The same mount already loaded is left in place.
                        string real_path = GetModelRealPathToLoad(path, m_enablePlaceholder, GetEquipModelLOD(e));
                        if (real_path == e.res)
                            return;

                        MountSkin mountInfo = MountSkin.Get(e.id);
                        // Computed outside the callback, from the mount table row for this id and
                        // the current career.
                        MountSlotInfo skinSlot = GetMountSlotName(mountInfo, m_career);

                        if (string.IsNullOrEmpty(path) == false)
                        {
                            uint asyncId = GenAsyncId();
                            e.asyncId = asyncId;

                            ResHolder mount = LoadModelAsync(path, m_enablePlaceholder, GetEquipModelLOD(e), rh =>
                            {
                                if (e.asyncId == asyncId)
                                {
                                    e.asyncId = 0; e.asyncReqGUID = 0;
                                    // Seat info is stored just before RideMount, which reads it
                                    // from extraData.
                                    e.extraData = skinSlot;
                                    e.res = rh.prefabPath;
                                    e.lod = rh.lod;

                                    Transform model_obj = rh;
                                    RideMount(e, model_obj);
                                }
                                else
                                {
                                    GameAssetsLoader.Unload(ref rh);
                                }
                            });

                            e.asyncReqGUID = mount.asyncGUID;
                        }
                    }
                }
                finally
                {
                    e.dirty -= 1;
                }
            }
        }

        protected static string _GetVFXName(int level, EquipType type, Career career)
        {
            // Returns the effect resource name for an enhance level. It is empty when the level
            // has no table entry, vfxLv is negative, or the career has no effect for that part.
            // With (int)career 3, Weapon_EnhanceVFX and vfxLv 2, the name is "w3_1_2". SoulReaper
            // and Mechanic have no offhand effect, and Bravo uses part 1 for the offhand.
            int part = -1;
            int vfx_lv = 0;
            EquipIntensify level_meta = EquipIntensify.Get(level);
            if (level_meta != null && level_meta.vfxLv >= 0)
            {
                vfx_lv = level_meta.vfxLv;
                switch (type)
                {
                    case EquipType.Body_EnhanceVFX: part = 3; break;
                    case EquipType.Weapon_EnhanceVFX: part = 1; break;
                    case EquipType.Offhand_EnhanceVFX:
                        if (career == Career.SoulReaper || career == Career.Mechanic)
                            part = -1;
                        else if (career == Career.Bravo)
                            part = 1;
                        else
                            part = 2;
                        break;
                }
            }
            if (part >= 0 && vfx_lv >= 0)
                return string.Format(EnhanceVFX_ResFormat, (int)career, part, vfx_lv);

            return string.Empty;
        }


        protected static SlotTool.Slot _GetVFXSlot(EquipType type)
        {
            // Effect attach points: body at Hit, weapon at RightWeapon, offhand at LeftWeapon.
            SlotTool.Slot slot = SlotTool.Slot.UnDefined;
            switch (type)
            {
                case EquipType.Body_EnhanceVFX: slot = SlotTool.Slot.Hit; break;
                case EquipType.Weapon_EnhanceVFX: slot = SlotTool.Slot.RightWeapon; break;
                case EquipType.Offhand_EnhanceVFX: slot = SlotTool.Slot.LeftWeapon; break;
            }
            return slot;
        }

        protected bool _DirtyEnhanceVFX(EquipType type)
        {
            // A body change affects all three effects; a weapon or offhand change affects only its
            // own. Always returns true so it can sit in && chains.
            if (type == EquipType.Body)
            {
                DirtyLast(EquipType.Body_EnhanceVFX);
                DirtyLast(EquipType.Weapon_EnhanceVFX);
                DirtyLast(EquipType.Offhand_EnhanceVFX);
            }
            else if (type == EquipType.Weapon)
            {
                DirtyLast(EquipType.Weapon_EnhanceVFX);
            }
            else if (type == EquipType.Offhand)
            {
                DirtyLast(EquipType.Offhand_EnhanceVFX);
            }
            return true;
        }

        protected bool _DirtyWing(EquipType type)
        {
            // Only a body change re-dirties the wing. Always returns true.
            if (type == EquipType.Body)
            {
                DirtyLast(EquipType.Wing);
            }
            return true;
        }

        protected void _LoadEnhanceVFX(EquipInfo e)
        {
            // Waits without consuming dirty while a body load is pending, and shows no effect
            // during awaken or polymorph. The old effect at the slot is removed first. A new one
            // loads only when the level is positive, the base slot is equipped, a name exists and
            // the LOD is not Hide.
            if (Get(EquipType.Body).asyncId != 0)
                return;

            if (e.dirty > 0)
            {
                try
                {
                    e.asyncId = 0; e.asyncReqGUID = 0;

                    //泡盘时、泡钗时、不显示护具强化特效
                    if (Get(EquipType.Awaken).id != 0 || Get(EquipType.Polymorph).id != 0)
                        return;

                    e.asyncId = 0; e.asyncReqGUID = 0;
                    e.res = string.Empty;
                    EquipType type = (EquipType)e.type;

                    SlotTool.Slot slot = _GetVFXSlot(type);
                    EquipTool.RemoveEquipModelVFX(m_owner, slot);

                    // Uses the shared level from the body effect slot, not this slot's own id.
                    int level = GetEquipEnhanceLevel();
                    if (level > 0 && _CheckVFXBindable(type))
                    {
                        string name = _GetVFXName(level, type, m_career);
                        if (string.IsNullOrEmpty(name) == false)
                        {
                            ModelLODLevel lod = GetEquipModelLOD(e);

                            // The Hide level loads nothing, leaving the slot empty after the
                            // removal above.
                            if (lod == ModelLODLevel.Hide)
                                return;

                            string path = EquipTool.MakeEquipVFXPath(name);
                            if (path == e.res)
                                return;

                            uint asyncId = GenAsyncId();
                            e.asyncId = asyncId;

                            ResHolder vfx = LoadModelAsync(path, false, lod, rh =>
                            {
                                if (e.asyncId == asyncId)
                                {
                                    e.asyncId = 0; e.asyncReqGUID = 0;
                                    e.res = rh.prefabPath;
                                    e.lod = rh.lod;

                                    // If the effect cannot be attached, or the result is stale,
                                    // the asset is unloaded below.
                                    if (EquipTool.AddEquipModelVFX(m_owner, rh, slot))
                                    {
                                        //notify
                                        if (m_plugin != null)
                                            m_plugin.OnEquipVisualChanged(e);

                                        return;
                                    }
                                }

                                //drop assets
                                GameAssetsLoader.Unload(ref rh);
                            });

                            e.asyncReqGUID = vfx.asyncGUID;
                        }
                    }
                }
                finally
                {
                    e.dirty -= 1;
                }
            }
        }

        //------------------------------------------------------------------
        public static string GetModelRealPathToLoad(string path, bool enablePlacehoder, ModelLODLevel userLod)
        {
            //CAUTION, DON'T get any asset in sync mode here

            string real_path = path;
            // Mirrors the path choice in LoadModelAsync, then swaps in a fallback path when the
            // chosen prefab is missing and a fallback resolver is set. Callers compare the result
            // with the stored res, which comes from the loader's prefabPath.
            string render_path = path;

            if (enablePlacehoder)
            {
                ModelLODLevel level = ModelLODLevel.Full;
                string placehoder_path = ModelPathMan.GetPlaceholderPath(real_path, out level, userLod);
                bool use_placeholder = !string.IsNullOrEmpty(placehoder_path) && placehoder_path != render_path;
                if (use_placeholder)
                {
                    render_path = placehoder_path;
                }
            }

            // Paths under "Default/" skip the existence check. Without a resolver, or when it
            // returns empty, the chosen path is returned unchanged.
            if (render_path.StartsWith("Default/") == false)
            {
                if (!ResourcesUtils.ExistAsset(ResourcesUtils.GetAssetFullPath(render_path, ".prefab")))
                {
                    if (AssetsLoader.GetFallbackResourcePath != null)
                    {
                        string fallback_path = AssetsLoader.GetFallbackResourcePath(render_path);
                        if (!string.IsNullOrEmpty(fallback_path))
                        {
                            render_path = fallback_path;
                        }
                    }
                }
            }
            return render_path;
        }

        public static ResHolder LoadModelAsync(string path, bool enablePlacehoder, ModelLODLevel userLod, Action<ResHolder> asyncCallback)
        {
            // Returns a holder carrying the loader's request GUID and prefab path. lod is set only
            // when a placeholder replaced the path, and userLod records the requested level. The
            // callback goes to the loader unchanged, so it receives the loader's result rather
            // than this holder.
            ResHolder rh = new ResHolder();
            //CAUTION, DON'T get any asset in sync mode here

            string real_path = path;
            string render_path = path;

            if (enablePlacehoder)
            {
                ModelLODLevel level;
                string placehoder_path = ModelPathMan.GetPlaceholderPath(real_path, out level, userLod);
                bool use_placeholder = !string.IsNullOrEmpty(placehoder_path) && placehoder_path != render_path;
                if (use_placeholder)
                {
                    rh.lod = level;
                    render_path = placehoder_path;
                }
            }

            //Default parent is root of game world, please link if need
            ResHolder render = GameAssetsLoader.LoadModelFromFileAsync(render_path, asyncCallback, AssetLoadOption.InstantiatePrefab);

            rh.go = render;
            rh.async = render.async;
            rh.asyncGUID = render.asyncGUID;
            rh.userLod = userLod;
            rh.prefabPath = render.prefabPath;

            return rh;
        }


        public static implicit operator VisualEquip(RoleSkin _this)
        {
            // Reverses ApplyFrom. The enhance level is taken from the Body_EnhanceVFX slot alone,
            // since all three effect slots share it, and the wing id is included as well.
            return new VisualEquip(_this.m_career,
                _this.Get(EquipType.Weapon).id,
                _this.Get(EquipType.Offhand).id,
                _this.Get(EquipType.Body).id,
                _this.Get(EquipType.Mount).id,
                _this.Get(EquipType.Awaken).id,
                _this.Get(EquipType.Polymorph).id,
                _this.Get(EquipType.Body_EnhanceVFX).id,
                _this.Get(EquipType.Wing).id
                );
        }
    }
}

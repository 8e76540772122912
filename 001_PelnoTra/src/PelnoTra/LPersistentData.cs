/*
 * Static store for the local player's session state: skill and buff caches, equipment, pets, stats
 * and the behaviour-tree blackboard. It also holds the nine-seat pet table and derives damage and
 * survival scores from battle properties. Clear resets these fields and destroys the player and
 * pet objects, then raises the cleared event. The seat table starts empty, so InitPetPosList must
 * run before the seat methods can find or fill any seat.
 */
using System.Collections.Generic;


using PelnoTra;
using PelnoTra.PlayerBT;
using Network.Messages;
using UnityEngine;
using static Game.Sig;

namespace PelnoTra
{
    public static class LPersistentData
    {
        /// <summary>
        /// 宠物座位表
        /// </summary>
      
        public const int PetMaxCount = 9;
        public const int PetNextLineIndex = 3;
        /// <summary>
        /// Divisor in GetAvgResist: a defence equal to this value doubles the share of damage the
        /// resist already blocks.
        /// </summary>
        private const float physicalDefArg = 1280;
        private const float HolyDefArg = 1280;

        private const float shadowDefArg = 1280;

        private const float elementDefArg = 1280;
        public static VisualEquip equips;


        public static BuffCache buffCache = null;
        public static SkillCache skillCache = null;
        /// <summary>
        /// Seat table indexed by seat number, holding a pet code per seat, where 0 marks a free
        /// seat. The capacity only reserves space; the list has no entries until InitPetPosList
        /// fills it.
        /// </summary>
        public static List<ulong> petPosIndexList = new List<ulong>(PetMaxCount); 
        public static PetsData petsData = new PetsData();

        public static PelnoTra.RoleSkin playerModel = null;
        public static ulong playerCode = 0;
        public static SkillComponent skillStatus = null;
        public static RolePropertyComponent props = null;
        public static GS2U_TalentInitAck m_talentValue = null;

        public static int awakenProgress = 0;
        public static int preMapId = 0;
        public static int worldLevel = 0;
        public static ulong lpRoleId = 0;
        private static PlayerBT.Blackboard _backboard = new PlayerBT.Blackboard();
        /// <summary>
        /// Clear sets the field to null, so the getter builds a fresh blackboard on first access
        /// afterwards.
        /// </summary>
        public static PlayerBT.Blackboard backboard { get { if (_backboard == null) { _backboard = new PlayerBT.Blackboard(); } return _backboard; } }


        /// <summary>
        /// 清除数据
        /// </summary>
        public static void ClearData()
        {
            // Only calls LocalPlayerRoot.Destroy; it does not reset the fields here, which Clear
            // does.
            LocalPlayerRoot.Destroy();
        }

        /// <summary>
        /// 清除数据
        /// </summary>
        public static void Clear()
        {
            if (buffCache != null)
            {
                buffCache.Clear();
                buffCache = null;
            }

            // A new empty VisualEquip rather than null, so readers of equips after a clear still
            // get an object.
            equips = new VisualEquip();
            skillCache = null;
            awakenProgress = 0;
            playerCode = 0;
            skillStatus = null;
            props = null;
            _backboard = null;

            // Clear empties the list instead of zero-filling it, so SparePosIndex returns -1 and
            // SetPosIndex fails until InitPetPosList runs again.
            if (petPosIndexList != null)
            {
                petPosIndexList.Clear();
            }
            if (petsData != null)
            {
                // Each pet's skin and its trans object are destroyed before the collection is
                // emptied.
                for(int i=0; i<petsData.Count; i++)
                {
                    petsData[i].skin.Destroy();
                    Object.Destroy(petsData[i].trans);
                }
                petsData.Clear();
            }

            if (playerModel != null)
            {
                playerModel.Destroy();
                playerModel = null;
            }

            // Raised last, so listeners see the fully reset state.
            GameData.emit_LPersistentData_Cleared.Invoke();
        }

        /// <summary>
        /// 清除上一个地图id
        /// </summary>
        public static void ClearPreMap()
        {
            preMapId = 0;
        }

        /// <summary>
        /// 宠物位置列表相关
        /// </summary>
        public static void ClearPetPosList() 
        {
            ResetPetPosList();
        }

        /// <summary>
        /// Appends rather than resets: calling it twice without a Clear in between leaves 18 seats.
        /// </summary>
        public static void InitPetPosList()
        {
            for (int i = 0; i < PetMaxCount; i++)
            {
                petPosIndexList.Add(0);
            }
        }

        static void ResetPetPosList()
        {
        }

        //找空的位置
        public static int SparePosIndex()
        {
             // Returns the lowest free seat, or -1 when every seat is taken or the list is empty.
             for(int  index = 0; index < petPosIndexList.Count; index++)
             {
                 if (petPosIndexList[index] == 0)
                 {
                     return index;
                 }
             }
             return -1;
        }

        /// <summary>
        //设置位置
        //! 直接传入座位ID
        /// </summary>
        /// <returns></returns>
        public static bool SetPosIndex(ulong petCode, int index)
        {
            // Fills a seat only if it is in range and free. It does not check whether petCode
            // already sits elsewhere, so one pet can hold two seats.
            if(index>=0&&index < petPosIndexList.Count&&petPosIndexList[index]==0)
            {
                petPosIndexList[index] = petCode;
                return true;
            }

            return false;
        }

        /// <summary>
        /// //查找对应的座位ID
        //！不存在返回-1
        /// </summary>
        /// <returns></returns>
        public static int TryGetPosIndex(ulong petCode)
        {
            // Returns the first matching seat. Passing 0 returns the first free seat.
            for(int index=0; index<petPosIndexList.Count; index++)
            {
                if(petPosIndexList[index] == petCode)
                {
                    return index;
                }
            }
            return -1;
        }

        public static void RemovePosIndex(int index)
        {
            // Indexes outside the table are ignored without error.
            if(index<petPosIndexList.Count&&index>=0)
                petPosIndexList[index] = 0;
        }

        public static void GetDamageSurvival(out float damage, out float survival)
        {
            damage = GetDamage();
            survival = GetSurvival();
        }


        /// <summary>
        /// 生存计算
        /// </summary>
        /// <returns>生存</returns>
        public static float GetSurvival()
        {
            // Returns 0 when no property component is set.
            if (props == null) return 0;
            float dodge = props.GetBattleProp(AllBattleProp.Dodge);

            float parry = props.GetBattleProp(AllBattleProp.Parry);


            float block = props.GetBattleProp(AllBattleProp.Block);
            float blockfactor = props.GetBattleProp(AllBattleProp.Blockfactor);
            float maxhp = props.GetBattleProp(AllBattleProp.Maxhp);

            float avgResist = GetAvgResist();

            // Example: maxhp 1000, avgResist 0.5, dodge 0.2, no parry or block gives 1000 / 0.5 /
            // 0.9 ≈ 2222.
            return maxhp / (1 - avgResist) / (1 - dodge * 0.5f) / (1 - parry * 0.5f) / (1 - block * blockfactor * 0.5f);
        }

        /// <summary>
        /// 伤害计算
        /// </summary>
        /// <returns>伤害</returns>
        public static float GetDamage()
        {
            if (props == null) return 0;
            float holydamage = props.GetBattleProp(AllBattleProp.Holydamage);


            float physicaldamage = props.GetBattleProp(AllBattleProp.Physicaldamage);
            float sheaddamage = props.GetBattleProp(AllBattleProp.Shadowdamage);
            float elementdamage = props.GetBattleProp(AllBattleProp.Elementdamage);

            // The four damage types are summed, not averaged.
            float avgDamage = holydamage + physicaldamage + sheaddamage + elementdamage;
            float attackspeed = props.GetBattleProp(AllBattleProp.Attackspeed);

            float critical = props.GetBattleProp(AllBattleProp.Critical);


            float criticalfactor = props.GetBattleProp(AllBattleProp.Criticalfactor);


            float HurtMaster = props.GetBattleProp(AllBattleProp.HurtMaster);


            float coolspeed = props.GetBattleProp(AllBattleProp.Coolspeed);
            float energySave = props.GetBattleProp(AllBattleProp.EnergySave);

            // Each rate scales the sum. Example: sum 100, attackspeed 0.2, critical 0.5 with
            // factor 1, others 0 gives 100 × 1.2 × 1.5 = 180.
            return avgDamage * (1f + attackspeed) * (1f + (critical * criticalfactor)) * (1f + coolspeed) * (1f + energySave) * (1f + HurtMaster);
        }

        /// <summary>
        /// 获得抵抗平均值
        /// </summary>
        private static float GetAvgResist()
        {
            // Reads props without a null check, so it relies on its callers having checked props
            // first.
            float physicalresist = props.GetBattleProp(AllBattleProp.Physicalresist);


            float holyresist = props.GetBattleProp(AllBattleProp.Holyresist);


            float shadowresist = props.GetBattleProp(AllBattleProp.Shadowresist);
            float elementresist = props.GetBattleProp(AllBattleProp.Elementresist);

            float physicaldefence = props.GetBattleProp(AllBattleProp.Physicaldefence);
            // Holy, shadow and element resist all take the same Magicdefence value.
            float holydefence = props.GetBattleProp(AllBattleProp.Magicdefence);
            float shadowdefence = props.GetBattleProp(AllBattleProp.Magicdefence);
            float elementdefence = props.GetBattleProp(AllBattleProp.Magicdefence);

            // Defence cuts the damage that gets through after resist. Example: resist 0.2 and
            // defence 1280 give 1 − 0.8 / 2 = 0.6.
            physicalresist = 1 - (1 - physicalresist) / (1 + physicaldefence / physicalDefArg);

            holyresist = 1 - (1 - holyresist) / (1 + holydefence / HolyDefArg);
            shadowresist = 1 - (1 - shadowresist) / (1 + shadowdefence / shadowDefArg);
            elementresist = 1 - (1 - elementresist) / (1 + elementdefence / elementDefArg);
            // Plain mean of the four adjusted resists.
            return (physicalresist + holyresist + shadowresist + elementresist) / 4;
        }
    }
}

/*
 * Keeps one character's skill state on the client: learned skills, the active, passive and
 * transform slot tables, cooldowns, combo chains, usage charges, and the automatic skill picker
 * that works over hang-up slots. Each cooldown is kept twice. A countdown in m_skillCDInfo is
 * advanced by Tick, and a start timestamp in m_secondSkillCD is compared against GameTime on
 * demand; GetSkillCD reports the larger of the two. Server data enters through SetSkillInit,
 * SetInitiativeInfos, SetPassiveInfos, SetTransformSkillInfo and SetSkillSlot. Casting goes
 * through UseSkill for input or GetUsableSkillFromAutoList for automatic play, and SetSkillCD
 * starts cooldowns and records the skill the picker continues from. Initialize needs an owner with
 * a role ID, and Tick is meant to run every frame.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using PelroTo;
using Network;
using Common;
using Network.Messages;

namespace PelnoTra
{
    /// <summary>
    /// A component attached to an entity, whose owner property resolves to a Character. The tables
    /// are keyed by int: m_baseInfos, the cooldown tables and the charge tables by skill ID, the
    /// combo tables by combo group ID, and the three slot tables by slot index.
    /// </summary>
    public class SkillComponent : PelroTo.EntityComponent
    {
        /// <summary>
        /// GlobalSetup key whose first parameter is divided by 1000 to give m_comboSkillInvalidTime
        /// in seconds.
        /// </summary>
        private const string comboConfStr = "combol_last";

        /// <summary>
        /// Inclusive range of slot indices that ActiveSlotSpare and TranformSlotSpare search for a
        /// free slot.
        /// </summary>
        private const int m_lpSkillSlotMax = 4;
        private const int m_lpSkillSlotMin = 1;

        /// <summary>
        /// Highest slot index accepted by AddActiveOpenSlot, AddPassiveOpenSlot and
        /// AddTransformOpenSlot in turn. These checks do not reject index 0.
        /// </summary>
        private const int m_activeMax = 4;
        private const int m_passiveMax = 3;
        private const int m_transMax = 1;

        /// <summary>
        /// Countdown cooldowns per skill ID, in milliseconds, because Tick feeds it deltaTime *
        /// 1000.
        /// </summary>
        private SkillCDInfo m_skillCDInfo;
        /// <summary>
        /// For each skill ID, the GameTime millisecond timestamp at which its cooldown started.
        /// GetSecondSkillCD derives the remaining time as m_cd minus the time elapsed since then.
        /// </summary>
        private Common.DataTable m_secondSkillCD;
        /// <summary>
        /// Short lock after a cast request, keyed by the first skill of a combo. An item cd of -1
        /// marks the lock as inactive, and active locks are ticked in seconds.
        /// </summary>
        private SkillCDInfo m_skillWaitCD;
        /// <summary>
        /// Lock length in seconds, because TickSkillWaitCDTime subtracts Unity deltaTime from it.
        /// </summary>
        private double m_skillWaitCDTime;
        /// <summary>
        /// Global cooldown in seconds. SetGlobalCD sets it and TickGlobalCD counts it down to zero.
        /// </summary>
        private float m_globalCD;
        /// <summary>
        /// For each combo group ID, the seconds since a skill of that group was last used. This
        /// value counts up, not down.
        /// </summary>
        private SkillCDInfo m_comboskillTime;
        /// <summary>
        /// For each combo group ID, the 1-based position in the group's skill list of the last
        /// combo step used.
        /// </summary>
        private DataTable m_comboskillNumber;
        /// <summary>
        /// Seconds after which a combo chain restarts from its first skill. It defaults to 5 and is
        /// read from configuration in Initialize.
        /// </summary>
        private float m_comboSkillInvalidTime;
        /// <summary>
        /// Cursors for ActiveSlotSpare and TranformSlotSpare. Only slot indices above them are
        /// handed out, so repeated calls return different slots until ClearSlotCacheData resets
        /// both to 0.
        /// </summary>
        private int slotSpareCount;
        private int transformSlotSpareCount;
        
        /// <summary>
        /// The two basic-attack skills that randomGeneralSkill chooses between. Reading
        /// generalSkill2 falls back to generalSkill1 while it is unset.
        /// </summary>
        private SkillInfo m_general1;
        private SkillInfo m_general2;

        /// <summary>
        /// Learned skills as SkillInfo, keyed by skill ID.
        /// </summary>
        private DataTable m_baseInfos;
        /// <summary>
        /// Equipped slot tables holding SkillSlotInfo keyed by slot index (m_index), for passive,
        /// active (initiative) and transform skills.
        /// </summary>
        private DataTable m_passiveInfo;
        private DataTable m_initiativeInfo;
        private DataTable m_transformInfo;
        
        /// <summary>
        /// Slot indices enabled for automatic casting, saved to PlayerPrefs under m_hangUpSlotkey.
        /// </summary>
        private List<byte> m_hangUpSkillSlot;
        /// <summary>
        /// Slot indices opened for each slot kind. ActiveSlotSpare and TranformSlotSpare only place
        /// skills into opened slots.
        /// </summary>
        private List<byte> m_activeOpenSlot;
        private List<byte> m_passiveOpenSlot;
        private List<byte> m_transformOpenSlot;
        
        private SkillPreLoadUtil skillPreLoad;

        /// <summary>
        /// Cached owner; the owner property decides when it is read again.
        /// </summary>
        private Character m_owner;
        /// <summary>
        /// Threshold for choosing generalSkill1 over generalSkill2. It is 0.5 unless PlayerDesc
        /// supplies a value for careers 1 to 5.
        /// </summary>
        private float m_baseAttackRate;
        /// <summary>
        /// The last skill recorded by SetSkillCD, stored as the first skill of its combo, together
        /// with the slot that holds it. NextUsableSkillID continues the slot order from that slot.
        /// </summary>
        private uint m_usedSkillID;
        private int m_usedSkillSlot;
        /// <summary>
        /// PlayerPrefs key that SetKey builds as the role ID followed by "slot".
        /// </summary>
        private string m_hangUpSlotkey;
        /// <summary>
        /// Role ID whose initial active slots should all be marked for automatic use.
        /// CheckFirstInToHangUp consumes it once and resets it to 0. Because it is static, every
        /// instance shares it.
        /// </summary>
        public static ulong autoDefaultSkillRoleId;

         /// <summary>
         /// Charge counters per skill ID for skills with a usage limit, paired with per-skill
         /// GameTime stamps of the last charge gained.
         /// </summary>
         private DataTable m_skillSaveNumber;
        private SkillCDInfo m_skillSaveTime;

        /// <summary>
        /// Creates every table and list up front, so first use needs no allocation. The combo
        /// window and the wait-lock length get their defaults here, and only the combo window is
        /// reconfigured later.
        /// </summary>
        public SkillComponent()
        {
            m_comboskillTime = new SkillCDInfo();
            m_comboskillNumber = new DataTable();
            m_comboSkillInvalidTime = 5f;

            m_baseInfos = new DataTable();
            m_passiveInfo = new DataTable();
            m_initiativeInfo = new DataTable();
            m_transformInfo = new DataTable();

            m_hangUpSkillSlot = new List<byte>();
            m_activeOpenSlot = new List<byte>();
            m_passiveOpenSlot = new List<byte>();
            m_transformOpenSlot = new List<byte>();
            skillPreLoad = new SkillPreLoadUtil();

            m_baseAttackRate = 0.5f;
            m_hangUpSlotkey = string.Empty;
            m_skillSaveNumber = new DataTable();
            m_skillSaveTime = new SkillCDInfo();

            m_skillCDInfo = new SkillCDInfo();
            m_secondSkillCD = new DataTable();

            m_skillWaitCD = new SkillCDInfo();
            m_skillWaitCDTime = 0.5;
        }
        /// <summary>
        /// Shared result list for GetCurrentActiveSkillVFXPath; each call clears and refills this
        /// same instance.
        /// </summary>
        private static List<string> strList = new List<string>();
        public SkillCDInfo skillCD { get { return m_skillCDInfo; } }

        #region CD相关
        /// <summary>
        /// Restores a cooldown reported by the server when a skill is learned. The remaining time
        /// is capped at the prototype's m_cd and then recorded both as a countdown and as a
        /// back-dated start timestamp. The UI is signalled only when some time remains.
        /// </summary>
        private void InitSkillCD(uint skillID, uint skillRemainCD)
        {
            int id = (int)skillID;
            SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillID);
            if (skillRemainCD < 0)
            {
                skillRemainCD = 0;
            }
            else if (skillRemainCD > skillProto.m_cd)
            {
                skillRemainCD = (uint)skillProto.m_cd;
            }
            // Receives the capped value, which InitSecondSkillCD subtracts from m_cd as unsigned
            // numbers.
            InitSecondSkillCD(skillID, skillRemainCD);
            m_skillCDInfo.Set(id, skillRemainCD);
            if (skillRemainCD > 0)
            {
                Game.Sig.skill.emit_SetCD(this.owner.code, id);
            }
        }

        /// <summary>
        /// Returns the larger of the countdown and the timestamp-based remaining time, each floored
        /// at 0. For example, a countdown of 1200 and a timestamp result of 1500 give 1500.
        /// </summary>
        public double GetSkillCD(int id)
        {
            double result = 0;
            double firstCD = m_skillCDInfo.GetCD(id);
            if (firstCD < 0)
            {
                firstCD = 0;
            }
            double secondCD = GetSecondSkillCD(id);
            result = firstCD > secondCD ? firstCD : secondCD;

            return result;
        }

        /// <summary>
        /// Overwrites every countdown that has a start timestamp with the time recomputed from
        /// GameTime, so the countdown matches real elapsed time again. Each skill still cooling
        /// down is signalled again.
        /// </summary>
        public void ReInitSkillCD()
        {
            if (m_skillCDInfo != null && m_secondSkillCD != null)
            {
                for (int i = 0, count = m_skillCDInfo.items.Count; i < count; ++i)
                {
                    SkillCDItem item = m_skillCDInfo.items[i];
                    if (m_secondSkillCD.Contains(item.id, DataTable.DataType.Double))
                    {
                        double time = GetSecondSkillCD(item.id);
                        m_skillCDInfo.Set(item.id, time);
                        if (time > 0)
                        {
                            Game.Sig.skill.emit_SetCD(this.owner.code, item.id);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts the countdown after a cast. A skill in a CD group starts its whole group at the
        /// group's configured time; any other skill starts at its own m_cd, as CalSkillCDValue
        /// computed it.
        /// </summary>
        private void SetFirstSkillCD(SkillProtoClient skillProto)
        {
            if (skillProto != null)
            {
                if (skillProto.m_cdGrounp != 0)
                {
                    SetFirstGroupCD(skillProto.m_cdGrounp);
                }
                else
                {
                    m_skillCDInfo.Set(skillProto.m_skillID, skillProto.m_cd);
                    Game.Sig.skill.emit_SetCD(this.owner.code, (int)skillProto.m_skillID);
                }
            }
        }

        /// <summary>
        /// Forces a skill that is currently cooling down to have nowCd remaining. A skill that is
        /// not in cooldown is left alone.
        /// </summary>
        public void SetSkillNowCD(uint skillId, double nowCd)
        {
            int id = (int)skillId;
            SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
            if (skillProto != null)
            {
                double cd = GetSkillCD((int)skillId);
                if (cd > 0)
                {
                    if (m_secondSkillCD.Contains((int)skillId, DataTable.DataType.Double))
                    {
                        // Back-dates the start stamp by the difference, so the recomputed time
                        // equals nowCd. A remaining 8000 with nowCd 3000 gives 5000, which moves
                        // the start 5000 earlier and leaves 3000.
                        double time = GetSecondSkillCD((int)skillId) - nowCd;
                        SetReduceSecondSkillCD((int)skillId, time);
                    }
                    if (skillProto != null)
                    {
                        if (skillProto.m_cdGrounp != 0)
                        {
                            // Every group member gets nowCd. A nowCd of 0 or less makes
                            // SetFirstGroupCD use the group's configured time instead.
                            SetFirstGroupCD(skillProto.m_cdGrounp, nowCd);
                        }
                        else
                        {
                            m_skillCDInfo.Set(id, nowCd);
                            Game.Sig.skill.emit_SetCD(this.owner.code, id);
                        }
                    }
                }

            }
        }

        /// <summary>
        /// Sets the countdown of every skill prototype in cdGroup to skillCd, or to the group's
        /// configured time when skillCd is 0 or negative, which is the default. It scans all
        /// prototypes that SkillManager holds and signals each member.
        /// </summary>
        private void SetFirstGroupCD(int cdGroup, double skillCd = -1)
        {
            Dictionary<uint, SkillProtoClient> skillProtos = Singleton<SkillManager>.Instance.skillProtos;
            Database.SkillCDGroup cdGroupData = Database.SkillCDGroup.Get(cdGroup);
            if (skillProtos != null && cdGroupData != null)
            {
                double cd = skillCd <= 0 ? cdGroupData.time : skillCd;
                foreach (SkillProtoClient d in skillProtos.Values)
                {
                    if (d.m_cdGrounp != 0 && d.m_cdGrounp == cdGroup)
                    {
                        int id = (int)d.m_skillID;
                        m_skillCDInfo.Set(id, cd);
                        Game.Sig.skill.emit_SetCD(this.owner.code, id);
                    }
                }
            }
        }
        /// <summary>
        /// Recomputes skillProto.m_cd from m_baseCd. The speed-up is applied first and the special
        /// factor second, so the factor multiplies the already reduced value.
        /// </summary>
        private void CalSkillCDValue(SkillProtoClient skillProto)
        {
            SetSkillCdSpeedUp(skillProto);
            SetSpecialCd(skillProto);
        }
        /// <summary>
        /// Active skills of the owner's own class are shortened by the Coolspeed stat. All other
        /// skills are reset to m_baseCd, which also removes any earlier reduction.
        /// </summary>
        private void SetSkillCdSpeedUp(SkillProtoClient skillProto)
        {
            int curCareer = this.owner.props.GetBaseProp<int>(RolebaseAttribute.Career);
            // Career 5 is compared as class 16, the same mapping used in IsSkillClassValid and
            // SetSkillInit.
            if (curCareer == 5)
            {
                curCareer = 16;
            }
            if (skillProto != null && Singleton<SkillManager>.Instance.IsActiveSkill(skillProto.m_skillType) && (int)skillProto.m_skillClass == curCareer)
            {
                float cdSpeed = this.owner.props.GetBattleProp(AllBattleProp.Coolspeed);
                Database.GlobalSetup cdConf = Database.GlobalSetup.Get("coolspeedfactor");
                float cdSpeedFactor = cdConf.setpara.Get<float>(0);
                // For example, m_baseCd 10000 with factor 0.01 and Coolspeed 50 gives 10000 / 1.5,
                // about 6667.
                float resultSkillCd = skillProto.m_baseCd / (1.0f + cdSpeedFactor * cdSpeed);
                skillProto.m_cd = resultSkillCd > 0 ? resultSkillCd : 0;
            }
            else
            {
                skillProto.m_cd = skillProto.m_baseCd;
            }
        }
        /// <summary>
        /// m_cdFactor names a battle property whose value is the fraction cut from the cooldown. A
        /// value of 0.2 turns 6667 into about 5333, and values of 1 or more clamp the cooldown to
        /// 0.
        /// </summary>
        private void SetSpecialCd(SkillProtoClient skillProto)
        {
            if (skillProto != null && skillProto.m_cdFactor != 0)
            {
                float cd = skillProto.m_cd * (1.0f - this.owner.props.GetBattleProp((AllBattleProp)skillProto.m_cdFactor));
                skillProto.m_cd = cd > 0 ? cd : 0;
            }
        }
       
        /// <summary>
        /// Restarts the start timestamp of every skill in cdGroup at the current time.
        /// </summary>
        private void SetSecondGroupCD(int cdGroup)
        {
            SetSecondGroupCD(cdGroup, false, 0);
        }

        /// <summary>
        /// Moves every group member's start timestamp reduceCdTime earlier, which shortens each
        /// remaining time by that amount.
        /// </summary>
        private void SetReduceSecondGroupCD(int cdGroup, double reduceCdTime)
        {
            SetSecondGroupCD(cdGroup, true, reduceCdTime);
        }
        /// <summary>
        /// Shared body for both group operations. In reset mode every member gets the same current
        /// timestamp; in reduce mode each member's own stored timestamp is shifted.
        /// </summary>
        private void SetSecondGroupCD(int cdGroup, bool isReduce, double reduceCdTime)
        {
            double nowTime = 0d;
            if (!isReduce)
            {
                nowTime = GameTime.GetNowTimeMillisecond();
            }

            Dictionary<uint, SkillProtoClient> skillProtos = Singleton<SkillManager>.Instance.skillProtos;
            Database.SkillCDGroup cdGroupData = Database.SkillCDGroup.Get(cdGroup);
            if (skillProtos != null && cdGroupData != null)
            {
                foreach (SkillProtoClient d in skillProtos.Values)
                {
                    if (d.m_cdGrounp != 0 && d.m_cdGrounp == cdGroup)
                    {
                        if (isReduce)
                        {
                            nowTime = this.m_secondSkillCD.Get<double>((int)d.m_skillID) - reduceCdTime;
                        }
                        if (m_secondSkillCD != null)
                        {
                            this.m_secondSkillCD.Set<double>((int)d.m_skillID, nowTime);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Back-dates the start so that later recomputation yields skillRemainCD. With m_cd 10000
        /// and 4000 remaining it stores now - 6000, so GetSecondSkillCD later sees 6000 elapsed and
        /// returns 4000. It expects skillRemainCD to be no greater than m_cd, which InitSkillCD
        /// ensures.
        /// </summary>
        private void InitSecondSkillCD(uint skillID, uint skillRemainCD)
        {
            SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillID);
            double nowTime = GameTime.GetNowTimeMillisecond();
            uint secondCD = (uint)skillProto.m_cd - skillRemainCD;
            m_secondSkillCD.Add<double>((int)skillID, nowTime - secondCD);
        }

        /// <summary>
        /// Returns m_cd minus the time elapsed since the start stamp. The result is 0 once the
        /// elapsed time reaches m_cd, and 0 when the skill has no stamp.
        /// </summary>
        private double GetSecondSkillCD(int id)
        {
            double result = 0;
            if (m_secondSkillCD != null && m_secondSkillCD.Contains(id, DataTable.DataType.Double))
            {
                result = GameTime.GetNowTimeMillisecond() - m_secondSkillCD.Get<double>(id);

                SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto((uint)id);
                // A stamp in the future gives a negative elapsed time. The entry is then reset and
                // the skill is reported as ready.
                if (result < 0)
                {
                    this.ResetSecondSkillCD(id);
                    result = 0;
                }
                else if (skillProto != null)
                {
                    // When the prototype is missing, the elapsed time itself is passed through
                    // unchanged.
                    result = result >= skillProto.m_cd ? 0 : skillProto.m_cd - result;
                }
            }
            return result >= 0 ? result : 0;
        }
        /// <summary>
        /// Stores 0 for the skill, written as an int.
        /// </summary>
        private void ResetSecondSkillCD(int id )
        {
            m_secondSkillCD.Set<int>(id, 0);
        }
        /// <summary>
        /// Starts the timestamp cooldown for a cast and ignores ID 0. A skill in a group restarts
        /// its whole group.
        /// </summary>
        private void SetSecondSkillCD(int id)
        {
            if (id == 0)
            {
                return;
            }
            SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto((uint)id);
            if (skillProto != null)
            {
                if (skillProto.m_cdGrounp != 0)
                {
                    SetSecondGroupCD(skillProto.m_cdGrounp);
                }
                else
                {
                    m_secondSkillCD.Set<double>(id, GameTime.GetNowTimeMillisecond());
                }
            }
        }
        /// <summary>
        /// Shifts the start stamp of a skill, or of its whole group, reduceCdTime earlier.
        /// </summary>
        private void SetReduceSecondSkillCD(int skillId, double reduceCdTime)
        {
            SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto((uint)skillId);
            if (skillProto != null)
            {
                if (skillProto.m_cdGrounp != 0)
                {
                    SetReduceSecondGroupCD(skillProto.m_cdGrounp, reduceCdTime);
                }
                else
                {
                    m_secondSkillCD.Set<double>(skillId, m_secondSkillCD.Get<double>(skillId) - reduceCdTime);
                }
            }
        }
        #endregion

        /// <summary>
        /// Counts active wait locks down in seconds. A lock that reaches 0 is cancelled, which sets
        /// it to -1 and signals the UI, so it is not ticked again.
        /// </summary>
        private void TickSkillWaitCDTime(float elapsedTime)
        {
            if (m_skillWaitCD != null)
            {
                List<SkillCDItem> list = m_skillWaitCD.items;
                for (int i = 0, count = list.Count; i < count; i++)
                {
                    SkillCDItem item = list[i];
                    if (item.cd != -1)
                    {
                        double newCD = item.cd - elapsedTime;
                        if (newCD <= 0)
                        {
                            this.CancelSkillWaitCD((uint)item.id);
                        }
                        else
                        {
                            item.cd = newCD;       
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Locks a skill for m_skillWaitCDTime seconds after a cast request. The lock is stored
        /// under the first skill of its combo, so every step of a chain shares one lock.
        /// </summary>
        public void SetSkillWaitCD(uint skillId)
        {
            if (m_skillWaitCD != null)
            {
                skillId = TryFindComboFirstSKill(skillId);
                m_skillWaitCD.Set((int)skillId, m_skillWaitCDTime);
                Game.Sig.skill.emit_SetSkillWaitCD(skillId, owner);
            }
        }

        /// <summary>
        /// Ends a lock early. Only an active lock is cleared and signalled, so repeated calls emit
        /// the signal once.
        /// </summary>
        public void CancelSkillWaitCD(uint skillId)
        {
            if (m_skillWaitCD != null)
            {
                skillId = TryFindComboFirstSKill(skillId);
                SkillCDItem item = m_skillWaitCD.Get((int)skillId);
                if (item != null && item.cd != -1)
                {
                    item.cd = -1;
                    Game.Sig.skill.emit_CancelSkillWaitCD(skillId, owner);
                }
            }
        }

        /// <summary>
        /// True while the combo's first skill holds an active wait lock. CheckSkillCondition and
        /// UseSkill use it to refuse repeated requests.
        /// </summary>
        private bool IsSkillInWaitCD(uint skillId)
        {
            if (m_skillWaitCD != null)
            {
                skillId = TryFindComboFirstSKill(skillId);
                SkillCDItem item = m_skillWaitCD.Get((int)skillId);
                if (item != null && item.cd != -1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Either the countdown or the timestamp cooldown alone is enough to keep the skill
        /// blocked.
        /// </summary>
        public bool IsSkillInCD(int skillID)
        {
            double cd = m_skillCDInfo.GetCD(skillID);
            return cd > 0 || this.IsSkillInSecondCD(skillID);
        }

        private bool IsSkillInSecondCD(int skillID)
        {
            if (m_secondSkillCD != null && m_secondSkillCD.Contains(skillID, DataTable.DataType.Double))
            {
                double cd = GetSecondSkillCD(skillID);
                if (cd > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        public void SetGlobalCD(float f)
        {
            m_globalCD = f;
        }

        /// <summary>
        /// A value of zero or below means free. TickGlobalCD clamps at 0, so ticking never drives
        /// it negative.
        /// </summary>
        public bool IsNotInGlobalCD()
        {
            return m_globalCD <= 0;
        }

        /// <summary>
        /// Decrements in seconds and clamps at 0. A value already at 0 or below is left unchanged.
        /// </summary>
        protected void TickGlobalCD(float elapsedTime)
        {
            if (m_globalCD > 0)
            {
                m_globalCD -= elapsedTime;
                if (m_globalCD < 0)
                {
                    m_globalCD = 0;
                }
            }
        }

        /// <summary>
        /// Restarts the combo window by setting the group's elapsed time back to 0.
        /// </summary>
        private void SetComboSkillTime(uint comboSkillGroupId)
        {
            m_comboskillTime.Set(comboSkillGroupId, 0);
        }

        /// <summary>
        /// Returns the skill that should follow skillId in its combo group. It defaults to the
        /// group's first skill; within m_comboSkillInvalidTime of the last step it returns the step
        /// after the recorded one, wrapping to the first skill after the final step. Non-combo
        /// skills and groups without skills give 0.
        /// </summary>
        public uint NextComboSkillId(uint skillId)
        {
            uint resultSkillId = 0;

            SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
            uint comboSkillGroupId = skillProto.m_comboGroupId;

            if (m_comboskillTime == null || m_comboskillNumber == null ||
                Database.ComboSkill.Get((int)comboSkillGroupId) == null ||
                !Singleton<SkillManager>.Instance.IsComboSkill(skillId))
            {
                return resultSkillId;
            }

            List<uint> resultSkillIdList = Database.ComboSkill.GetSkillsBySkillComboGroupId(comboSkillGroupId);
            if (resultSkillIdList == null || resultSkillIdList.Count == 0)
            {
                return resultSkillId;
            }
            resultSkillId = resultSkillIdList[0];
            double elapsedTime = m_comboskillTime.GetCD(comboSkillGroupId);
            if (elapsedTime < m_comboSkillInvalidTime)
            {                
                if (m_comboskillNumber.Contains((int)comboSkillGroupId, DataTable.DataType.Integer))
                {
                    int lastComboNumber = m_comboskillNumber.Get<int>((int)comboSkillGroupId);
                    // With group [A, B, C] and a recorded number of 2, the result is C. With 3 the
                    // length check fails and A stays, and with 0 the index would be -1, so the
                    // second check rejects it.
                    int nextComboNumber = lastComboNumber + 1;
                    if (resultSkillIdList.Count > nextComboNumber - 1 && nextComboNumber > 0)
                    {
                        resultSkillId = resultSkillIdList[nextComboNumber - 1];
                    }
                }   
            } 
            return resultSkillId;
        }

        /// <summary>
        /// Advances each combo window in seconds, but only while no global CD is running, so time
        /// spent in a step's global CD does not count toward the window. Items stop growing once
        /// they pass m_comboSkillInvalidTime.
        /// </summary>
        protected void TickSkillComboTime(float elapsedTime)
        {
            if (m_globalCD <= 0 && m_comboskillTime != null)
            {
                List<SkillCDItem> list = m_comboskillTime.items;
                for (int i = 0, count = list.Count; i < count; i++)
                {
                    SkillCDItem item = list[i];
                    if (item.cd <= m_comboSkillInvalidTime)
                    {
                        item.cd += elapsedTime;
                    }
                }
            }
        }

        /// <summary>
        /// Records which step was just used. The first record for a group is always 1, whatever the
        /// skill. Later records store the skill's 1-based position, or 0 if the skill is not in the
        /// group.
        /// </summary>
        private void SetComboSkillNumber(uint skillId, uint comboSkillGroupId)
        {
            if (m_comboskillNumber != null)
            {
                if (m_comboskillNumber.Contains((int)comboSkillGroupId, DataTable.DataType.Integer))
                {
                    m_comboskillNumber.Set<int>((int)comboSkillGroupId, SkillIndexInComboGroup(skillId, comboSkillGroupId));
                }
                else
                {
                    m_comboskillNumber.Add<int>((int)comboSkillGroupId, 1);
                }
            }
        }

        /// <summary>
        /// Divides the configured value by 1000, so 1500 becomes 1.5 seconds. Without the entry the
        /// default of 5 remains.
        /// </summary>
        private void SetComboSkillInvalidTime()
        {
            Database.GlobalSetup cdConf = Database.GlobalSetup.Get(comboConfStr);
            if (cdConf != null)
            {
                m_comboSkillInvalidTime = (cdConf.setpara.Get<float>(0)) / 1000f;
            }
        }
        /// <summary>
        /// Returns the cached Character. The cache is read again from the base component whenever
        /// it is null, dead, has code 0 or has no transform.
        /// </summary>
        public Character owner
        {
            get
            {
                if (m_owner == null || m_owner.IsDead() || m_owner.code == 0 || m_owner.transform == null)
                {
                    m_owner = base.owner as Character;
                }
                return m_owner;
            }
        }

        public DataTable baseInfo
        {
            get { return m_baseInfos; }
        }

        public DataTable passive
        {
            get { return m_passiveInfo; }
        }

        public DataTable tranformSkill
        {
            get { return m_transformInfo; }
        }

        public DataTable initiative
        {
            get { return m_initiativeInfo; }
        }

        /// <summary>
        /// Null assignments are ignored, so a general skill can be replaced through the setter but
        /// never cleared.
        /// </summary>
        public SkillInfo generalSkill1
        {
            get { return m_general1; }
            set
            {
                if (value != null)
                { 
                    m_general1 = value;
                }
            }
        }
        
        /// <summary>
        /// Reading this while unset copies generalSkill1 into m_general2. It then stays equal to
        /// generalSkill1 until a non-null skill is assigned.
        /// </summary>
        public SkillInfo generalSkill2
        {
            get
            {
                if (m_general2 == null)
                {
                    m_general2 = m_general1;
                }

                return m_general2;
            }
            set
            {
                if (value != null)
                {
                    m_general2 = value;
                }
            }
        }

        public List<byte>  hangUpSkillSlot
        {
            get { return m_hangUpSkillSlot;}
        }

        /// <summary>
        /// Chooses generalSkill1 when GeneralSkillChooser.value is at or below m_baseAttackRate,
        /// and generalSkill2 otherwise.
        /// </summary>
        protected SkillInfo randomGeneralSkill
        {
            get { return GeneralSkillChooser.value <= m_baseAttackRate ? generalSkill1 : generalSkill2; }
        }

        /// <summary>
        /// Returns the ID of that choice, or 0 when no general skill is known.
        /// </summary>
        public virtual uint randomGeneralSkillId
        {
            get
            {
                SkillInfo info = randomGeneralSkill;
                if (info != null)
                {
                    return info.m_id;
                }
                return 0;
            }
        }

        /// <summary>
        /// Counts opened active slots, not equipped skills.
        /// </summary>
        public int skillOpenSlot
        {
            get { return m_activeOpenSlot.Count; }
        }

        /// <summary>
        /// Order matters here: SetKey builds the PlayerPrefs key from the role ID, and
        /// ReadHangUpSkillSlot needs that key.
        /// </summary>
        public void Initialize()
        {
            SetKey();
            ReadHangUpSkillSlot();
            RegisteredRoleDeadEvent();
            skillPreLoad.AddGameMsg();
            SetComboSkillInvalidTime();
        }

        /// <summary>
        /// Subscribes to attribute changes only for the local player, so the spare-slot cursors
        /// reset on a level change.
        /// </summary>
        private void RegisteredRoleDeadEvent()
        {
            Character ch = this.owner;
            if (ch != null && ch.IsLocalPlayer())
            {
                Game.Sig.property.slot_AttributeChange_int += OnLevelChange;
                Game.Sig.InputPriority.slot_InputPriorityChange -= InputPriorityChange;
            }
		}
        /// <summary>
        /// Removes the handlers added by RegisteredRoleDeadEvent, under the same local-player
        /// condition.
        /// </summary>
        private void UnRegisteredRoleDeadEvent()
        {
            Character ch = this.owner;
            if (ch != null && ch.IsLocalPlayer())
            {
                Game.Sig.property.slot_AttributeChange_int -= OnLevelChange;
                Game.Sig.InputPriority.slot_InputPriorityChange -= InputPriorityChange;
            }
        }

        /// <summary>
        /// On a level change of the local player, resets the spare-slot cursors so ActiveSlotSpare
        /// can offer slots from the lowest index again.
        /// </summary>
        private void OnLevelChange(Character owner, RolebaseAttribute type, int value, bool relativeValue)
        {
            if (type == RolebaseAttribute.Level)
            {
                Character ch = this.owner;
                if (ch != null && ch.IsLocalPlayer())
                {
                    ClearSlotCacheData();
                }
            }
        }

        private void InputPriorityChange(int preType, int nowType)
        {
        }

        /// <summary>
        /// Input may start a cast only when the blackboard's input priority is Normal, Empty or
        /// UseSkill.
        /// </summary>
        private bool IsUseSKillCanInput(PlayerBT.Blackboard.InputPriorityType nowType)
        {
            if (nowType == PlayerBT.Blackboard.InputPriorityType.Normal ||
                nowType == PlayerBT.Blackboard.InputPriorityType.Empty ||
                nowType == PlayerBT.Blackboard.InputPriorityType.UseSkill)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Role ID 12345 gives the key "12345slot", so each role keeps its own hang-up slots in
        /// PlayerPrefs.
        /// </summary>
        private void SetKey()
        {
            StringBuilder burrgingKey = Common.StringUtils.newStringBuilder;
            burrgingKey.Append(owner.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID).ToString());
            burrgingKey.Append("slot");
            m_hangUpSlotkey = burrgingKey.ToString();
        }
        
        /// <summary>
        /// Releases the owner cache and the subscriptions made in Initialize. Table contents remain
        /// until Destroy.
        /// </summary>
        public void Uninitialize()
        {
            m_owner = null;
            UnRegisteredRoleDeadEvent();
            skillPreLoad.DelGameMsg();
        }
        /// <summary>
        /// Parses the '$'-terminated list that BuildSlotString writes, so "1$3$4$" yields slots 1,
        /// 3 and 4. Text after the last '$' is ignored, a token that fails to parse adds slot 0,
        /// and duplicates are skipped. The UI is signalled whenever a saved string exists.
        /// </summary>
        private void ReadHangUpSkillSlot()
        {
            string slotStr = PlayerPrefs.GetString(m_hangUpSlotkey);
            if (string.IsNullOrEmpty(slotStr) == false && m_hangUpSkillSlot != null)
            {
                int tmpIndex = slotStr.IndexOf("$");
                while (tmpIndex != -1)
                {
                    string tmpStr = slotStr.Substring(0, tmpIndex);
                    int tmpInt = 0;
                    int.TryParse(tmpStr, out tmpInt);
                    // Values above 255 wrap when cast to byte.
                    byte index = (byte)tmpInt;
                    if (m_hangUpSkillSlot.Contains(index) == false)
                    {
                        m_hangUpSkillSlot.Add(index);
                    }
                    if (tmpIndex + 1 > slotStr.Length)
                    {
                        break;
                    }
                    slotStr = slotStr.Substring(tmpIndex + 1);
                    tmpIndex = slotStr.IndexOf("$");
                }
                Game.Sig.skill.emit_InitiativeHangUpSkillSlot(owner);
            }
        }
        /// <summary>
        /// PlayerPrefs.Save is called at once, so the change is written out without waiting for the
        /// application to quit.
        /// </summary>
        private void WriteHangUpSkillSlot()
        {
            string buildSlot = BuildSlotString();
            PlayerPrefs.SetString(m_hangUpSlotkey, buildSlot);
            PlayerPrefs.Save();
        }
        /// <summary>
        /// The inverse of ReadHangUpSkillSlot: slots [1, 3] give "1$3$", and an empty list gives an
        /// empty string.
        /// </summary>
        private string BuildSlotString()
        {
            StringBuilder slot = Common.StringUtils.newStringBuilder;
            if (m_hangUpSkillSlot != null && m_hangUpSkillSlot.Count > 0)
            {
                for (int i = 0; i < m_hangUpSkillSlot.Count; i++)
                {
                    slot.Append(m_hangUpSkillSlot[i].ToString());
                    slot.Append("$");
                }
            }
            return slot.ToString();
        }
        /// <summary>
        /// Marks a slot for automatic use, saves the list and signals the UI. Returns false for a
        /// slot that is already marked.
        /// </summary>
        public bool AddHangUpSkillSlot(byte skillSlotIndex)
        {
            if (m_hangUpSkillSlot != null && m_hangUpSkillSlot.Contains(skillSlotIndex) == false)
            {
                m_hangUpSkillSlot.Add(skillSlotIndex);
                WriteHangUpSkillSlot();

                Game.Sig.skill.emit_AddHangUpSkillSlot(skillSlotIndex, owner);

                return true;
            }
            return false;
        }
        /// <summary>
        /// Unmarks a slot and saves the list. Returns false when the slot was not marked.
        /// </summary>
        public bool DelHangUpSkillSlot(byte skillSlotIndex)
        {
            if (m_hangUpSkillSlot != null && m_hangUpSkillSlot.Contains(skillSlotIndex))
            {
                m_hangUpSkillSlot.Remove(skillSlotIndex);
                WriteHangUpSkillSlot();
                Game.Sig.skill.emit_DelHangUpSkillSlot(skillSlotIndex, owner);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only the local player learns transform skills here. The skill goes through SetSkillInfo
        /// as new, so the acquisition tip is shown.
        /// </summary>
        public void AddTransformSkill(uint skillId)
        {
            if (this.owner.IsLocalPlayer() == false)
            {
                return;
            }
            SetSkillInfo(skillId,true);
        }

        public void TargetDisapper( ulong code  )
        {
        }

        /// <summary>
        /// Opens an active slot index up to m_activeMax and signals the UI once per index.
        /// </summary>
        public void AddActiveOpenSlot(byte slotIndex)
        {
            if (slotIndex > m_activeMax)
            {
                return;
            }
           
            if (m_activeOpenSlot.Contains(slotIndex) == false)
            {
                m_activeOpenSlot.Add(slotIndex);
                Game.Sig.skill.emit_OpenSkillSlot(SkillTypeMark.Active, slotIndex, owner);
            }
        }

        /// <summary>
        /// Runs once. When the static autoDefaultSkillRoleId matches this owner's role, every slot
        /// in the list is marked for automatic use. The static is then cleared in every case, so
        /// later calls, and calls for other roles, do nothing.
        /// </summary>
        private void CheckFirstInToHangUp(List<SkillSlotInfo> skillSlotList)
        {
            if (skillSlotList != null && owner != null && owner.props != null && autoDefaultSkillRoleId == owner.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
            {
                for (int i = 0; i < skillSlotList.Count; i++)
                {
                    AddHangUpSkillSlot((byte)skillSlotList[i].m_index);
                }
            }
            autoDefaultSkillRoleId = 0;
        }

        /// <summary>
        /// Opens a passive slot index up to m_passiveMax and signals once per index.
        /// </summary>
        public void AddPassiveOpenSlot(byte slotIndex)
        {
            if (slotIndex > m_passiveMax)
            {
                return;
            }
            
            if (m_passiveOpenSlot.Contains(slotIndex) == false)
            {
                m_passiveOpenSlot.Add(slotIndex);
                Game.Sig.skill.emit_OpenSkillSlot(SkillTypeMark.Passive, slotIndex, owner);
            }
        }

        /// <summary>
        /// Opens a transform slot index up to m_transMax and signals once per index.
        /// </summary>
        public void AddTransformOpenSlot(byte slotIndex)
        {
            if (slotIndex > m_transMax)
            {
                return;
            }
            
            if (m_transformOpenSlot.Contains(slotIndex) == false)
            {
                m_transformOpenSlot.Add(slotIndex);
                Game.Sig.skill.emit_OpenSkillSlot(SkillTypeMark.TransformSkill, slotIndex, owner);
            }
        }

        /// <summary>
        /// Returns the 1-based position of skillId in the group's list, or 0 when it is absent.
        /// With [A, B, C], B gives 2.
        /// </summary>
        private int SkillIndexInComboGroup(uint skillId, uint comboSkillGroupId)
        {
            int result = 0;
            if (Database.ComboSkill.Get((int)comboSkillGroupId) != null)
            {
                List<uint> skillList = Database.ComboSkill.GetSkillsBySkillComboGroupId(comboSkillGroupId);
                if (skillList != null)
                {
                    for (int i = 0; i < skillList.Count; i++)
                    {
                        if (skillList[i] == skillId)
                        {
                            result = i + 1;
                            break;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Maps a combo skill to its group's first skill, so wait locks and used-skill tracking
        /// treat a chain as one skill. Other IDs are returned unchanged.
        /// </summary>
        private uint TryFindComboFirstSKill(uint skillId)
        {
            uint result = skillId;
            if (Singleton<SkillManager>.Instance.IsComboSkill(skillId))
            {
                SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
                uint comboSkillGroupId = skillProto.m_comboGroupId;
                if (Database.ComboSkill.Get((int)comboSkillGroupId) != null)
                {
                    List<uint> firstSkillList = Database.ComboSkill.GetSkillsBySkillComboGroupId(comboSkillGroupId);
                    if (firstSkillList != null && firstSkillList.Count > 0)
                    {
                        result = firstSkillList[0];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Records a combo step after use. It restarts the group's window and stores the step
        /// number that NextComboSkillId reads.
        /// </summary>
        public void SetComboSkill(uint skillId)
        {
            if (Singleton<SkillManager>.Instance.IsComboSkill(skillId))
            {
                SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
                uint comboSkillGroupId = skillProto.m_comboGroupId;
                if (Database.ComboSkill.Get((int)comboSkillGroupId) != null)
                {
                    SetComboSkillTime(comboSkillGroupId);
                    SetComboSkillNumber(skillId, comboSkillGroupId);
                }
            }
        }
      
        /// <summary>
        /// Non-combo skills pass through without any check. For a combo skill the result is 0,
        /// unless the given skill passes del and the next step from NextComboSkillId also passes;
        /// that next step is then returned.
        /// </summary>
        private uint CheckComboSkill(ComboSkillDelegate del, uint skillId, Character skillTarget = null)
        {
            uint result = skillId;
            if (Singleton<SkillManager>.Instance.IsComboSkill(skillId))
            {
                result = 0;
                uint nextSkillId = 0;
                if (del(skillId, skillTarget))
                {
                    nextSkillId = this.NextComboSkillId(skillId);
                    if (del(nextSkillId, skillTarget))
                    {
                        result = nextSkillId;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// isAuto selects the stricter check, which also applies the prototype's auto-cast rule.
        /// </summary>
        public uint CheckComboSkill(uint skillId, bool isAuto = false, Character skillTarget = null)
        {
            if (isAuto)
            {
                return CheckComboSkill(CheckAutoSkillCondition, skillId, skillTarget);
            }
            else
            {
                return CheckComboSkill(CheckSkillCondition, skillId, skillTarget);
            }
        }

        private delegate bool ComboSkillDelegate(uint skillId, Character skillTarget = null);
        /// <summary>
        /// Merges passive slots from the server. Slots already present are kept, not overwritten,
        /// so later changes go through SetSkillSlot. The UI is signalled even when the list is
        /// null.
        /// </summary>
        public void SetPassiveInfos(List<SkillSlotInfo> skillSlotInfos )
        {
            const DataTable.DataType type = DataTable.DataType.UserData;
            if (skillSlotInfos != null && m_passiveInfo != null)
            {
                for (int i = 0; i < skillSlotInfos.Count; i++)
                {
                    int index = (int)skillSlotInfos[i].m_index;
                    if (m_passiveInfo.Contains(index, type) == false)
                    {
                        m_passiveInfo.Add(index, skillSlotInfos[i]);
                    }
                }
            }
            Game.Sig.skill.emit_InitPassiveSkillSlotInfo(owner.code);
        }

        /// <summary>
        /// Merges active slots in the same way and starts charge timers for time-save skills. It
        /// then applies the one-shot hang-up default and signals the UI twice.
        /// </summary>
        public void SetInitiativeInfos(List<SkillSlotInfo> skillSlotInfos)
        {
            const DataTable.DataType type = DataTable.DataType.UserData;
            if (skillSlotInfos != null && m_initiativeInfo != null)
            {
                for (int i = 0; i < skillSlotInfos.Count; i++)
                {
                    int index = (int)skillSlotInfos[i].m_index;
                    if (m_initiativeInfo.Contains(index, type) == false)
                    {                       
                        m_initiativeInfo.Add(index, skillSlotInfos[i]);
                        AddSkillSaveTimeItem(skillSlotInfos[i].m_skillID);
                    }
                }
            }
            CheckFirstInToHangUp(skillSlotInfos);
            Game.Sig.skill.emit_InitInitiativeSkillSlotInfo( owner.code);
            Game.Sig.skill.emit_SkillInfoList( owner);
        }

        /// <summary>
        /// Returns the skill ID in a transform slot, or 0 when the slot is empty.
        /// </summary>
        public uint GetTransformSkillBySlot(int slotId)
        {
            uint skillId = 0;
            if (m_transformInfo.Contains(slotId, DataTable.DataType.UserData))
            {
                SkillSlotInfo skillInfo = m_transformInfo.Get<SkillSlotInfo>(slotId);
                if (skillInfo != null)
                {
                    skillId = skillInfo.m_skillID;
                }
            } 
            return skillId;
        }

        /// <summary>
        /// Returns the lowest active slot in 1..4 that is open, empty and above the cursor, and
        /// moves the cursor to it; returns -1 when there is none. With slots 1 and 2 filled, 3 open
        /// and the cursor at 0, it returns 3. A second call returns 4 or -1 even if slot 3 is still
        /// empty in the table.
        /// </summary>
        private int ActiveSlotSpare()
        {
            int slotIndex = -1;
            for (int i = m_lpSkillSlotMin; i <= m_lpSkillSlotMax; i++)
            {
                if (!m_initiativeInfo.Contains(i, DataTable.DataType.UserData)&& i > slotSpareCount && IsActiveSlotOpen((byte)i))
                {
                    slotIndex = i;
                    slotSpareCount = slotIndex;
                    break;
                }
            }
            return slotIndex;
        }
        /// <summary>
        /// The same search over transform slots, using its own cursor.
        /// </summary>
        private int TranformSlotSpare()
        {
            int slotIndex = -1;
            for (int i = m_lpSkillSlotMin; i <= m_lpSkillSlotMax; i++)
            {
                if (!m_transformInfo.Contains(i, DataTable.DataType.UserData) && i > transformSlotSpareCount && IsTransformSlotOpen((byte)i))
                {
                    slotIndex = i;
                    transformSlotSpareCount = slotIndex;
                    break;
                }
            }
            return slotIndex;
        }
        /// <summary>
        /// Resets both spare-slot cursors, so searches start again from slot 1.
        /// </summary>
        public void ClearSlotCacheData()
        {
            slotSpareCount = 0;
            transformSlotSpareCount = 0;
        }
        /// <summary>
        /// Merges transform slots the way SetPassiveInfos does and signals the UI.
        /// </summary>
        public void SetTransformSkillInfo(List<SkillSlotInfo> skillSlotInfos)
        {
            const DataTable.DataType type = DataTable.DataType.UserData;
            if (skillSlotInfos != null && m_transformInfo != null)
            {
                for (int i = 0; i < skillSlotInfos.Count; i++)
                {
                    int index = (int)skillSlotInfos[i].m_index;
                    if (m_transformInfo.Contains(index, type) == false)
                    {
                        m_transformInfo.Add(index, skillSlotInfos[i]);
                    }
                }
            }
            Game.Sig.skill.emit_InitTransformSkillSlotInfo( owner.code);           
        }

        /// <summary>
        /// Applies a slot change from the server to a table chosen by the skill: the transform
        /// table for transform skills, otherwise passive unless skillType is active, otherwise
        /// active. Mark 0 places skillSlotInfo after clearing oldIndex together with the old
        /// skill's charge data. Mark 1 removes the entry at skillSlotInfo.m_index. Every mark is
        /// then signalled with the old and new skill IDs.
        /// </summary>
        public virtual void SetSkillSlot(uint mark, SkillSlotInfo skillSlotInfo, uint oldIndex, int skillType)
        {
            if (skillSlotInfo == null ||
                m_passiveInfo == null ||
                m_initiativeInfo == null ||
                m_transformInfo == null)
            {
                return;
            }

            uint oldSkillId = 0;
            DataTable table = null;
            bool isTransform = Singleton<SkillManager>.Instance.IsTransformSkill((int)skillSlotInfo.m_skillID);
            if (isTransform)
            {
                table = m_transformInfo;
            }
            else
            {
                if (!Singleton<SkillManager>.Instance.IsActiveSkill((SkillType)skillType))
                {
                    table = m_passiveInfo;
                }
                else
                {
                    table = m_initiativeInfo;
                }
            }

            // Read before the removal, so the signal can report which skill left oldIndex.
            SkillSlotInfo oldSkillIdInfo = table.Get<SkillSlotInfo>((int)oldIndex);
            if (oldSkillIdInfo != null)
            {
                oldSkillId = oldSkillIdInfo.m_skillID;
            }
            if (mark == 0)
            {
                if (Contains(table, oldIndex))
                {
                    // The removed skill's charge timer is dropped and its charge count is reset to
                    // 0.
                    ReomveSkillSaveTimeItem(oldSkillId);
                    ClearSkillSaveNumber(oldSkillId);
                    table.Remove((int)oldIndex);
                }
                // Placement inserts or replaces, so placing into oldIndex itself works after the
                // removal above.
                AddSkillSaveTimeItem(skillSlotInfo.m_skillID);
                AddSkillSlot(table, skillSlotInfo);
            }
            else if (mark == 1)
            {
                ReomveSkillSaveTimeItem(skillSlotInfo.m_skillID);
                ClearSkillSaveNumber(skillSlotInfo.m_skillID);
                table.Remove((int)skillSlotInfo.m_index);
            }
            if (isTransform)
            {
                Game.Sig.skill.emit_ChangeTransformSkillSlotInfo( owner.code, skillSlotInfo.m_index, mark, oldIndex, oldSkillId, skillSlotInfo.m_skillID);
            }
            else
            {
                if (!Singleton<SkillManager>.Instance.IsActiveSkill((SkillType)skillType))
                {
                    Game.Sig.skill.emit_ChangeSPakillSlotInfo( owner.code, skillSlotInfo.m_index, mark, oldIndex, oldSkillId, skillSlotInfo.m_skillID);
                }
                else
                {
                    Game.Sig.skill.emit_ChangeSInkillSlotInfo( owner.code, skillSlotInfo.m_index, mark, oldIndex, oldSkillId, skillSlotInfo.m_skillID);
                }
            }
            table = null;
        }

        /// <summary>
        /// Checks for a SkillSlotInfo at the index; a null table counts as not containing it.
        /// </summary>
        private bool Contains(DataTable table, uint index)
        {
            bool result = false;
            if (table != null)
            {
                result = table.Contains((int)index, DataTable.DataType.UserData);
            }
            return result;
        }

        /// <summary>
        /// Looks up m_baseInfos, which is keyed by skill ID, so the argument is compared as a skill
        /// ID.
        /// </summary>
        public bool Contains(uint index)
        {
            return Contains(m_baseInfos, index);
        }

        /// <summary>
        /// Inserts or replaces the entry at inf.m_index.
        /// </summary>
        protected virtual void  AddSkillSlot(DataTable table, SkillSlotInfo inf)
        {
            if (table != null && inf != null)
            {
                if (table.Contains((int)inf.m_index, DataTable.DataType.UserData))
                {
                    table.Set((int)inf.m_index, inf);
                }
                else
                {
                    table.Add((int)inf.m_index, inf);
                }
            }            
        }
    
        /// <summary>
        /// Loads the full skill list from the server. Careers 1 to 5 take their basic-attack ratio
        /// from PlayerDesc. Each entry is registered through InitNewSkill, which drops skills of
        /// other classes, and the UI is signalled once at the end.
        /// </summary>
        public virtual void SetSkillInit(List<SkillInfo> tempList)
        {
            int career = this.owner.props.GetBaseProp<int>(RolebaseAttribute.Career);
            if (career >= 1 && career <= 5) // 角色职业
            {
                Database.PlayerDesc skillNor = Database.PlayerDesc.Get(career);
                if (skillNor != null)
                {
                    this.m_baseAttackRate = skillNor.baseattack_rate;
                }
            } 
            
            if (this.owner != null && tempList != null)
            {
                // Career 5 maps to class 16 for the class comparison below.
                if (career == 5)
                {
                    career = 16;
                }
                for (int i = 0; i < tempList.Count; i++)
                {
                    SkillInfo info = tempList[i];
                    SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(info.m_id);
                    if (info != null && this.InitNewSkill(info))
                    {
                        continue;
                    }
                    if (skillProto == null)
                    {
                        continue;
                    }
                    if (career != (int)skillProto.m_skillClass)
                    {
                        continue;
                    }
                }
                Game.Sig.skill.emit_SkillInfoList(this.owner);
            }
        }
        
        /// <summary>
        /// A skill becomes a general skill when it is the first step of the career's normal combo
        /// group. The first one found fills generalSkill1. A later one becomes generalSkill2 only
        /// if generalSkill1's combo group differs from its own.
        /// </summary>
        protected void SetGeneralSkill(SkillInfo skillInfo, int  career, SkillProtoClient skillProto)
        {
            if(skillInfo != null && skillProto != null)
            {
                Database.PlayerDesc skillNor= Database.PlayerDesc.Get(career);
                if (skillProto != null && skillNor != null && skillProto.m_comboGroupId != 0 &&
                    skillProto.m_comboGroupId == skillNor.normalSkill &&
                    skillProto.m_skillID == this.TryFindComboFirstSKill(skillProto.m_skillID))
                {
                    if (this.generalSkill1 == null)
                    {
                        this.generalSkill1 = skillInfo;
                    }
                    else
                    {
                        SkillProtoClient firstSkillProto = Singleton<SkillManager>.Instance.GetSkillProto(this.generalSkill1.m_id);
                        if (firstSkillProto != null && firstSkillProto.m_comboGroupId != skillProto.m_comboGroupId)
                        {
                            this.generalSkill2 = skillInfo;
                        }  
                    }
                }
            }
        } 

        /// <summary>
        /// Forgets a skill and both of its cooldowns. The charge counter entry stays, reset to 0.
        /// </summary>
        protected void RemoveSkill(uint skillId)
        {
            m_baseInfos.Remove((int)skillId);
            m_skillCDInfo.Remove((int)skillId);
            m_secondSkillCD.Remove((int)skillId);
            ReomveSkillSaveTimeItem(skillId);
            ClearSkillSaveNumber(skillId);
        }

        /// <summary>
        /// Registers a learned skill when its class is allowed for the owner, and returns false
        /// when it is skipped. It copies the level onto the prototype, stores the info, restores
        /// the server's remaining cooldown, recomputes m_cd, creates a charge counter for limited
        /// skills and may set it as a general skill. The remaining cooldown is clamped against m_cd
        /// as it stands before CalSkillCDValue recomputes it.
        /// </summary>
        private bool InitNewSkill(SkillInfo skillInfo)
        {
            bool result = false;
            if (skillInfo != null)
            {
                SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillInfo.m_id);
                int career = owner.props.GetBaseProp<int>(RolebaseAttribute.Career);
                if (skillProto != null && IsSkillClassValid(skillProto.m_skillClass))
                {
                    uint skillRemainCD = skillInfo.m_remainCD;
                    skillProto.m_level = skillInfo.m_level;
                    m_baseInfos.Add((int)skillInfo.m_id, skillInfo);
                    InitSkillCD(skillInfo.m_id, skillInfo.m_remainCD);
                    CalSkillCDValue(skillProto);
                    AddSkillSaveNumberItem(skillInfo.m_id);

                    if (career >= 1 && career <= 5) // 角色职业
                    {
                        SetGeneralSkill(skillInfo, career, skillProto);
                    }
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// Allowed classes are the owner's career (5 compared as 16) plus System, Transform,
        /// AfterTransform and GodWeapon.
        /// </summary>
        private bool IsSkillClassValid(SkillClass skillClass)
        {
            int career = owner.props.GetBaseProp<int>(RolebaseAttribute.Career);
            if (career == 5)
            {
                career = 16;
            }
            return career == (int)skillClass || skillClass == SkillClass.System ||
                skillClass == SkillClass.Transform || skillClass == SkillClass.AfterTransform ||
                skillClass == SkillClass.GodWeapon;
        }
        /// <summary>
        /// Picks the next skill for automatic play, or returns 0. It first updates the slot to
        /// continue from, using the last recorded skill unless that is a general skill. In
        /// double-skill mode a running combo is continued; otherwise the next eligible hang-up slot
        /// after that slot is taken. The result is then resolved to its current combo step. It
        /// expects both general skills to be set, which GetUsableSkillFromAutoList checks.
        /// </summary>
        public int NextUsableSkillID(Character skillTarget = null)
        {
            int skillId = 0;
            if (this.IsMayExistUsableSkill())
            {
                if (m_usedSkillID != 0 && m_usedSkillID != this.generalSkill1.m_id && m_usedSkillID != this.generalSkill2.m_id)
                {
                    m_usedSkillSlot = this.FindSkillSlotByID(m_usedSkillID);
                }

                // For a LocalPlayer, double-skill mode comes from the blackboard flag. For other
                // local characters that are not a LocalPlayer, it is always on.
                LocalPlayer localPlayer = this.owner as LocalPlayer;
                bool isDoubleSkill = false;
                if (localPlayer != null)
                {
                    if (localPlayer.actionCmdController != null)
                    {
                        PlayerController playerController = localPlayer.actionCmdController as PlayerController;
                        if (playerController != null && playerController.blackboard != null && playerController.blackboard.doubleSkillFlag)
                        {
                            isDoubleSkill = true;
                        }
                    }
                }
                else if (this.owner.IsLocal())
                {
                    isDoubleSkill = true;
                }

                if (isDoubleSkill && Singleton<SkillManager>.Instance.IsComboSkill(m_usedSkillID))
                {
                    // The chain continues only when this yields a different, non-zero step.
                    uint nextComboSkillId = this.CheckComboSkill(m_usedSkillID, true, null);
                    if (m_usedSkillID != nextComboSkillId && nextComboSkillId != 0)
                    {
                        skillId = (int)nextComboSkillId;
                    }
                }

                if (skillId == 0)
                {
                    skillId = this.MinNextHangSlotSkillID(m_usedSkillSlot, skillTarget);
                }

                if (skillId != 0)
                {
                    // A slot skill that starts a combo is replaced by the step due now, or by 0 if
                    // that step fails its checks.
                    skillId = (int)this.CheckComboSkill((uint)skillId, true, skillTarget);
                }
            }
            return skillId;
        }
        /// <summary>
        /// Automatic selection needs at least one hang-up slot and one equipped active skill.
        /// </summary>
        private bool IsMayExistUsableSkill()
        {
            return m_hangUpSkillSlot != null && m_hangUpSkillSlot.Count > 0 && m_initiativeInfo != null && m_initiativeInfo.GetArrayCount() != 0;
        }
        /// <summary>
        /// Scans keys 0 up to GetArrayCount() - 1 and returns the m_index of the slot holding
        /// skillID, or 0 when the skill is not equipped.
        /// </summary>
        private int FindSkillSlotByID(uint skillID)
        {
            int slot = 0;
            if (this.m_initiativeInfo != null && m_initiativeInfo.GetArrayCount() != 0)
            {
                for (int i = 0; i < m_initiativeInfo.GetArrayCount(); i++)
                {
                    if (m_initiativeInfo.Contains(i, DataTable.DataType.UserData) && m_initiativeInfo.Get<SkillSlotInfo>(i).m_skillID == skillID)
                    {
                        slot = (int)(m_initiativeInfo.Get<SkillSlotInfo>(i).m_index);
                        break;
                    }
                }
            }
            return slot;
        }

        /// <summary>
        /// The same scan, but it returns the table key, and -1 when the skill is not found.
        /// </summary>
        protected int FindSlotIndexByID(uint skillID)
        {
            int slot = -1;
            if (this.m_initiativeInfo != null && m_initiativeInfo.GetArrayCount() != 0)
            {
                for (int i = 0; i < m_initiativeInfo.GetArrayCount(); i++)
                {
                    if (m_initiativeInfo.Contains(i, DataTable.DataType.UserData) && m_initiativeInfo.Get<SkillSlotInfo>(i).m_skillID == skillID)
                    {
                        slot = i;
                        break;
                    }
                }
            }
            return slot;
        }

        /// <summary>
        /// Runs two passes. The first considers skills not flagged lowest priority; the second
        /// considers lowest-priority skills only if the first found nothing. Each pass prefers the
        /// nearest slot after preSkillSlot, then wraps around to slots at or before it.
        /// </summary>
        private int MinNextHangSlotSkillID(int preSkillSlot, Character skillTarget = null)
        {
            int skillID = 0;
            if (this.m_initiativeInfo != null && m_initiativeInfo.GetArrayCount() != 0)
            {
                skillID = AfterSlotSkillID(preSkillSlot, false, skillTarget);
                if (skillID == 0)
                {
                    skillID = BeforeSlotSkillID(preSkillSlot, false, skillTarget);
                }
            }
            //全部无法释放技能的情况下，查找优先级最低的技能
            if (skillID == 0)
            {
                skillID = AfterSlotSkillID(preSkillSlot, true, skillTarget);
                if (skillID == 0)
                {
                    skillID = BeforeSlotSkillID(preSkillSlot, true, skillTarget);
                }
            }
            return skillID;
        }

        /// <summary>
        /// Returns the nearest eligible slot strictly after preSkillSlot. With previous slot 2 and
        /// eligible slots 1, 3 and 4, it returns the skill in slot 3.
        /// </summary>
        private int AfterSlotSkillID(int preSkillSlot, bool LowestPriority, Character skillTarget = null)
        {
            int skillid = 0;
            int preSubSlot = int.MaxValue;
            for (int i = 0; i < this.m_initiativeInfo.GetArrayCount(); i++)
            {
                if (this.m_initiativeInfo.Contains(i, DataTable.DataType.UserData))
                {
                    // The subtraction goes through long, so the unsigned slot index can fall below
                    // preSkillSlot without wrapping.
                    int subSlot = (int)((long)this.m_initiativeInfo.Get<SkillSlotInfo>(i).m_index - preSkillSlot);
                    if (IsFitNextSlotCondition(this.m_initiativeInfo.Get<SkillSlotInfo>(i), LowestPriority, skillTarget) && subSlot > 0 && subSlot < preSubSlot)
                    {
                        preSubSlot = subSlot;
                        skillid = (int)this.m_initiativeInfo.Get<SkillSlotInfo>(i).m_skillID;
                    }
                }
            }
            return skillid;
        }

        /// <summary>
        /// A slot is eligible when it is a hang-up slot, its skill passes the auto-cast checks, its
        /// combo can proceed, and its lowest-priority flag matches the current pass.
        /// </summary>
        private bool IsFitNextSlotCondition(SkillSlotInfo skillInfo, bool LowestPriority, Character skillTarget = null)
        {
            // 检测技能快捷栏是否开启, cd中,优先级
            SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto( skillInfo.m_skillID );
            return IsHangUpSkillSlot((byte)skillInfo.m_index) && CheckAutoSkillCondition(skillInfo.m_skillID, skillTarget) &&
                this.ComboSkillValid(skillInfo.m_skillID, skillTarget) &&
                this.CheckPriority(LowestPriority, skillProto);
        }

        //连击技能释放检测,技能起手为检测组合连击技能第一个技能
        private bool ComboSkillValid(uint skillId, Character skillTarget = null)
        {
            // Zero means the combo step due now failed its checks.
            return CheckComboSkill(skillId, true, skillTarget) != 0;
        }

        /// <summary>
        /// True only when the prototype exists and its m_isLowestPriority equals the flag of the
        /// current pass.
        /// </summary>
        private bool CheckPriority(bool LowestPriority, SkillProtoClient skillProto)
        {
            return skillProto != null && LowestPriority == skillProto.m_isLowestPriority;
        }

        /// <summary>
        /// Combines the base cast checks with the prototype's own auto-cast rule.
        /// </summary>
        public bool CheckAutoSkillCondition(uint skillId, Character skillTarget = null)
        {
            return CheckSkillCondition(skillId, skillTarget) && CheckAutoSkillConf(skillId, skillTarget);
        }

        /// <summary>
        /// Requires the skill to be valid per CombatUtil and free of a wait lock. When a target is
        /// given, the skill must also suit that target.
        /// </summary>
        private bool CheckSkillCondition(uint skillId, Character skillTarget = null)
        {
            return CombatUtil.CheckSkillValid(owner, skillId) &&
                !IsSkillInWaitCD(skillId) &&
                (skillTarget == null || CombatUtil.IsSkillFitTarget(skillId, skillTarget, owner));
        }

        /// <summary>
        /// The rule stores a type at position 0 and a value at position 1. A skill without a rule,
        /// or whose rule cannot be read, passes. An unknown skill fails.
        /// </summary>
        private bool CheckAutoSkillConf(uint skillId, Character skillTarget = null)
        {
            bool result = true;
            SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
            if (skillProto != null)
            {
                if (skillProto.m_autoSkillCondition != null)
                {
                    int type = 0;
                    float value = 0;
                    if (skillProto.m_autoSkillCondition.TryGet<int>(0, out type) &&
                        skillProto.m_autoSkillCondition.TryGet<float>(1, out value))
                    {
                        result = CheckAutoSkillTypeCondition(type, value);           
                    }
                }
            }
            else
            {
                result = false;
            }
            return result;
        }
        /// <summary>
        /// Type 1 passes when an attack target exists within range value. Type 2 passes when the
        /// owner lacks buff value, and type 3 when the owner has no pet value. Type 4 passes when
        /// the HP ratio is at or below value; for example, 300 of 1000 HP passes for 0.5. Any other
        /// type fails.
        /// </summary>
        private bool CheckAutoSkillTypeCondition(int type, float value)
        {
            bool result = false;
            if (type == 1)
            {
                result = CombatUtil.GetNearestAttackTarget(owner, null, 0, false, value, true) != null;
            }
            else if (type == 2)
            {
                if (owner.buffCache != null)
                {
                    result = owner.buffCache.FindBuffByID((int)value) == null;
                }
            }
            else if (type == 3)
            {
                result = !owner.CheckPetExsitByID((int)value);
            }
            else if (type == 4)
            {
                if (owner.props.GetBaseProp<int>(RolebaseAttribute.Hp) / owner.props.GetBattleProp(AllBattleProp.Maxhp) <= value)
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Wraps around by taking the eligible slot at or before preSkillSlot that lies farthest
        /// back, with ties going to the later key, so the order restarts from the lowest slot. With
        /// previous slot 3 and slots 1, 2 and 3 eligible, it returns slot 1. Slot 3 itself wins
        /// only when nothing else fits.
        /// </summary>
        private int BeforeSlotSkillID(int preSkillSlot, bool LowestPriority, Character skillTarget = null)
        {
            int preSubSlot = 0;
            int skillid = 0;
            for (int i = 0; i < this.m_initiativeInfo.GetArrayCount(); i++)
            {
                if (this.m_initiativeInfo.Contains(i, DataTable.DataType.UserData))
                {
                    int subSlot = (int)((long)this.m_initiativeInfo.Get<SkillSlotInfo>(i).m_index - preSkillSlot);
                    if (subSlot <= 0 && Math.Abs(subSlot) >= preSubSlot && this.IsFitNextSlotCondition(this.m_initiativeInfo.Get<SkillSlotInfo>(i), LowestPriority, skillTarget))
                    {
                        preSubSlot = Math.Abs(subSlot);
                        skillid = (int)this.m_initiativeInfo.Get<SkillSlotInfo>(i).m_skillID;
                    }
                }
            }
            return skillid;
        }

        /// <summary>
        /// Learns a single skill at level 1 with no cooldown, ignoring ID 0 and skills already
        /// known. For the local player a new skill shows a tip. If it is a visible active skill
        /// that is not GodWeapon or transform, not yet equipped and not in conflict with an
        /// equipped skill, it is requested for the next spare active slot, and that slot is marked
        /// for automatic use. The skill signal is sent whenever the prototype exists, even if
        /// InitNewSkill rejected the skill.
        /// </summary>
        public virtual void SetSkillInfo(uint skillId, bool isNew = true)
        {
            if (skillId == 0 || m_baseInfos.Contains( (int)skillId , DataTable.DataType.UserData))
            {
                return;
            }
            SkillInfo skillInfo = new SkillInfo();
            skillInfo.m_id = skillId;
            skillInfo.m_level = 1;
            skillInfo.m_remainCD = 0;

            if (owner.IsLocalPlayer())
			{
                if (isNew)
                {
                        Singleton<PanelLogicManager>.Instance.skillPanelLogic.ShowGetSkillTip(skillId);
               }
           }

           InitNewSkill(skillInfo);
           SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);

           if (skillProto != null)
           {
             //传入变身后势必是通过UpdateSkillSlot走到SetSkillSlot接口,铺位置为主动技能，
             //但存入技能时类型为系统技能铺不进界面
                    if (skillProto.m_skillClass == SkillClass.AfterTransform)
                    {
                        Singleton<PanelLogicManager>.Instance.skillPanelLogic.AddTransformSkill(skillId);
                    }

                    if (owner.IsLocalPlayer() == true)
                    {
                        if (Singleton<SkillManager>.Instance.IsActiveSkill(skillProto.m_skillType)
                            && skillProto.m_skillClass != SkillClass.GodWeapon
                            && Singleton<SkillManager>.Instance.IsTransformSkill((int)skillProto.m_skillID) == false
                            && IsActiveSlotContain(skillId) == false
                            && IsAlreadyExistGroup(m_initiativeInfo, skillProto) == null && skillProto.m_hidden != 1)
                        {
                            // A result of -1 means no spare slot, and then no request is sent.
                            int slot = ActiveSlotSpare();
                            if (slot > 0)
                            {
                                U2GS_ChangeSkillSlotRequest request = new U2GS_ChangeSkillSlotRequest();
                                SkillSlotInfo ss = new SkillSlotInfo();
                                ss.m_index = (uint)slot;
                                ss.m_skillID = skillInfo.m_id;

                                if (skillProto != null)
                                {
                                    request.m_skillType = (sbyte)skillProto.m_skillType;
                                    request.m_changeType = (uint)UpdateSkillSlotType.TT_UpdateSlotSkill;
                                    request.m_changeSkillInfo = ss;
                                    Networker.Instance.SendMessage(request);
                                    // The slot is marked locally right after the request is sent.
                                    AddHangUpSkillSlot((byte)slot);
                                }
                            }
                        }
                    }
                    Game.Sig.skill.emit_SkillInfo(owner.code, skillInfo.m_id);
           }
        }
      
        /// <summary>
        /// Returns the first equipped skill that shares skillProto's non-zero conflict group and is
        /// a different prototype object. Returns null when there is none, or when skillProto has no
        /// group.
        /// </summary>
        public SkillProtoClient IsAlreadyExistGroup(DataTable slotSkill, SkillProtoClient skillProto)
        {
            SkillProtoClient returnskillProto = null;
            if (slotSkill != null)
            {
                for (int i = 0; i < slotSkill.GetArrayCount(); i++)
                {
                    if (slotSkill.Contains(i, DataTable.DataType.UserData))
                    {
                        SkillProtoClient skillIn = Singleton<SkillManager>.Instance.GetSkillProto(slotSkill.Get<SkillSlotInfo>(i).m_skillID);
                        if (skillProto.m_confictGroup != 0 && skillIn.m_confictGroup == skillProto.m_confictGroup && skillIn != skillProto)
                        {
                            returnskillProto = skillIn;
                            break;
                        }
                    }

                }
            }
            return returnskillProto;
        }

        /// <summary>
        /// Returns the level of a learned skill by ID.
        /// </summary>
        public uint GetSkillInfo(int id)
        {
            uint level = 0;
            if (m_baseInfos != null)
            {
                level = m_baseInfos.Get<SkillInfo>(id).m_level;
            }
            return level;
        }
       
        /// <summary>
        /// Handles a skill that has been cast. It ignores ID 0 and does nothing until both general
        /// skills exist. For general skills and visible active skills it records the combo's first
        /// skill as the last one used. Then, for the actual step, it recomputes m_cd, ends the wait
        /// lock and starts both the timestamp and the countdown cooldowns.
        /// </summary>
        public void SetSkillCD(int id)
        {
            if (id == 0)
            {
                return;
            }

            if (this.generalSkill1 == null || this.generalSkill2 == null)
                return;
            
            uint skillId = TryFindComboFirstSKill((uint)id);
            SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto( skillId );
            if (skillProto != null)
            {
                if (skillId == this.generalSkill1.m_id || skillId == this.generalSkill2.m_id ||
                    (Singleton<SkillManager>.Instance.IsActiveSkill(skillProto.m_skillType) && skillProto.m_hidden == 0))
                {
                    m_usedSkillID = skillId;
                }
            }

            SkillProtoClient useSkillProto = Singleton<SkillManager>.Instance.GetSkillProto((uint)id);
            if (useSkillProto != null)
            {
                // m_cd is recomputed first, so both cooldowns start from the current Coolspeed
                // value.
                CalSkillCDValue(useSkillProto); 
                CancelSkillWaitCD((uint)id);
                SetSecondSkillCD(id);
                SetFirstSkillCD(useSkillProto);
            }
        }

        /// <summary>
        /// Empties and nulls the skill, slot, cooldown, combo and charge tables. m_secondSkillCD
        /// and the open-slot lists are not touched.
        /// </summary>
        public void Destroy()
        {
            if (m_owner != null)
                m_owner = null;
            m_baseInfos.Clear();
            m_passiveInfo.Clear();
            m_transformInfo.Clear();
            m_initiativeInfo.Clear();
            m_skillCDInfo.Clear();
            m_skillWaitCD.Clear();
            m_hangUpSkillSlot.Clear();
            m_comboskillTime.Clear();
            m_comboskillNumber.Clear();
            m_skillSaveNumber.Clear();
            m_skillSaveTime.Clear();

            m_baseInfos = null;
            m_passiveInfo = null;
            m_transformInfo = null;
            m_initiativeInfo = null;
            m_skillCDInfo = null;
            m_skillWaitCD = null;
            m_hangUpSkillSlot = null;
            m_comboskillTime = null;
            m_comboskillNumber = null;
            m_skillSaveNumber = null;
            m_skillSaveTime = null;
        }

        /// <summary>
        /// Handles a cast request from input for the local player, and refuses it while the skill's
        /// wait lock runs. The ID is first turned into the combo step due now. If the input
        /// priority allows casting, the blackboard receives the skill, its locked target and its
        /// target list for the player's PlayerBT logic.
        /// </summary>
        public void UseSkill(uint id, bool isPlayerPress = false)
        {
            LocalPlayer localPlayer = this.owner as LocalPlayer;
            if (localPlayer == null || localPlayer.actionCmdController == null || localPlayer.skills == null || localPlayer.skills.IsSkillInWaitCD(id))
            {
                return;
            }
            PlayerController localPlayeController = localPlayer.actionCmdController as PlayerController;
            if( localPlayeController != null )
            {
                PlayerBT.Blackboard blackboard = localPlayeController.blackboard;
                // A combo step that fails CheckSkillCondition becomes 0, which then fails
                // validation below.
                id = localPlayer.skills.CheckComboSkill(id, false);
                SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(id);

                if (blackboard != null && IsUseSKillCanInput(blackboard.inputTypePriority))
                {
                    CombatUtil.ClearCombatMsg();
                    if (skillProto == null || !CombatUtil.CheckSkillValid(localPlayer, id))
                    {
                        if(Singleton<SkillManager>.Instance.IsTriggerSkill(skillProto) == false)
                        {
                            CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, owner);
                        }
                        // Only a button press falls back to a random general skill; other callers
                        // keep the failed ID.
                        if (isPlayerPress)
                        {                            
                            id = randomGeneralSkillId;
                            skillProto = Singleton<SkillManager>.Instance.GetSkillProto(id);
                        }
                    }

                    blackboard.Write_BreakSkillFlag(false);
                    blackboard.Erase_SkillTargets();
                    blackboard.Write_CacheSkillID(id);

                    //预处理目标设置
                    Character mainlyTarget = blackboard.curSelected as Character;
                    Character localTarget = blackboard.attackTarget;
                    Character masterNPC = blackboard.displaySelected as Character;
                    Character exchangeTarget = null;
                    Character lockSelectTarget = null;
                    // Targets are preferred in this order: the current selection, then the
                    // displayed selection, then the last attack target.
                    if (mainlyTarget != null)
                    {
                        exchangeTarget = mainlyTarget;
                    }
                    else if (masterNPC != null)
                    {
                        exchangeTarget = masterNPC;
                    }
                    else if (localTarget != null)
                    {
                        exchangeTarget = localTarget;
                    }

                    //优先攻击玩家，如果上次施法攻击目标不是人且是敌对人，则刷新玩家攻击
                    if ((!(exchangeTarget is Player) || exchangeTarget.IsLocal()) && blackboard.attackPlayerPriority)
                    {
                        // The search uses unlimited range.
                        exchangeTarget = CombatUtil.GetNearestAttackTarget(localPlayer, skillProto, 0, false, float.MaxValue, true);
                    }
                    lockSelectTarget = exchangeTarget;

                    owner.ClearCurrentSelection();                                     

                    // An offensive skill that needs a main target replaces a missing, dead,
                    // sleeping or NPC target with one from CombatUtil. Other skills get their
                    // target from ResetAssistantSkillTarget and lock nothing when there was no
                    // attack target.
                    if (Singleton<SkillManager>.Instance.IsSkillNeedMainlyTarget(skillProto) && !Singleton<SkillManager>.Instance.IsAssistantSkill(skillProto))
                    {
                        if (exchangeTarget == null || exchangeTarget.IsDeadOrSleep() || exchangeTarget is Npc)
                        {
                            exchangeTarget = CombatUtil.GetAttackableTarget(localPlayer, skillProto);
                            lockSelectTarget = exchangeTarget;
                        }
                    }
                    else
                    {
                        exchangeTarget = CombatUtil.ResetAssistantSkillTarget(skillProto, owner);                        
                        if(localTarget == null)
                        {
                            lockSelectTarget = null;
                        }
                    }

                    // If the target or state check fails, the combat state is cleared and the cast
                    // is aborted. A message is shown unless the skill is a trigger skill.
                    if (!CombatUtil.CheckTargetValidWithSkill(owner, exchangeTarget, skillProto) || !CombatUtil.CheckStateValid(owner, skillProto))
                    {
                        if (Singleton<SkillManager>.Instance.IsTriggerSkill(skillProto) == false)
                        {
                            CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, owner);
                        }
                        blackboard.EraseCurrCombat();
                        return;
                    }

                    skillProto.m_isHandClick = isPlayerPress;
                    // A manual press interrupts the running action, unless the skill is a trigger
                    // skill.
                    if (isPlayerPress && Singleton<SkillManager>.Instance.IsTriggerSkill(skillProto) == false)
                    {
                        StopAction(blackboard);
                    }

                    //清除本地有关选择状态
                    blackboard.Erase_SelectObjectHandleFlag();
                    blackboard.Erase_ObjectSelected();
                    blackboard.Write_UseSkillProto(skillProto);
                    blackboard.Erase_LockedTarget();
                    blackboard.Write_LockedTarget(lockSelectTarget);

                    //技能目标
                    List<Character> s = CombatUtil.MatchSkillTarget(localPlayer, exchangeTarget, skillProto);

                    blackboard.Erase_AttackTarget();
                    blackboard.Write_SkillTargets(s, true);
                    blackboard.Write_AttackTarget(lockSelectTarget, true);
                    blackboard.Write_RadiusCombatDistance(0.8f);
                }
            }
        }

        /// <summary>
        /// Calls Clear on the controller and stops any action that is still executing.
        /// </summary>
        private void StopAction(PlayerBT.Blackboard bd)
        {
            if (bd != null )
            {
                PlayerController pc = bd.controller;
             if (pc != null)
            {
                pc.Clear();
              if (pc.IsActionExecuting())
                {
                    pc.StopAction();
                }
            }
         }
      }
        
        //获取自动释放的技能
        public uint GetUsableSkillFromAutoList(Character skillTarget = null)
        {
            // Returns 0 until both general skills exist, because NextUsableSkillID reads both.
            if (this.generalSkill1 == null || this.generalSkill2 == null)
                return 0;
            
            uint skillID = (uint)this.NextUsableSkillID(skillTarget);
            // When no slot skill is eligible, a random general skill is used if CombatUtil accepts
            // it.
            if (skillID == 0)
            {
                skillID = this.randomGeneralSkillId;
                SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillID);
                // 这里代替EnterUseSkillState接口内的检测
                if (!CombatUtil.CheckSkillValid(owner, skillProto))
                {
                    skillID = 0;
                }
            }

            // Clears the manual-press flag on the chosen skill; UseSkill sets this flag for
            // presses.
            if (skillID != 0)
            {
                SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillID);
                if (skillProto != null)
                    skillProto.m_isHandClick = false;
            }
            

            return skillID;
        }
        /// <summary>
        /// True when the slot index is in the hang-up list.
        /// </summary>
        public bool IsHangUpSkillSlot(byte skillSlotIndex)
        {
            if (m_hangUpSkillSlot != null && m_hangUpSkillSlot.Count > 0)
            {
                for (int i = 0; i < m_hangUpSkillSlot.Count; i++)
                {
                    if (m_hangUpSkillSlot[i] == skillSlotIndex)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True when skillId is equipped in an active slot that is marked for automatic use.
        /// </summary>
        public bool IsHangUpSkill(uint skillId)
        {
            if (m_hangUpSkillSlot != null && m_initiativeInfo != null)
            {
                for (int i = 0; i < m_initiativeInfo.GetArrayCount(); i++)
                {
                    if (m_initiativeInfo.Contains(i, DataTable.DataType.UserData))
                    {
                        SkillSlotInfo skillInfo = m_initiativeInfo.Get<SkillSlotInfo>(i);
                        if (skillInfo != null)
                        {
                            for (int j = 0; j < m_hangUpSkillSlot.Count; j++)
                            {
                                if (m_hangUpSkillSlot[j] == skillInfo.m_index && skillId == skillInfo.m_skillID)
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Linear scans of the opened-slot lists; ActiveSlotSpare and TranformSlotSpare rely on the
        /// active and transform scans.
        /// </summary>
        public bool IsActiveSlotOpen(byte slotIndex)
        {
            for (int i = 0; i < m_activeOpenSlot.Count; i++)
            {
                if (m_activeOpenSlot[i] == slotIndex)
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsPassvieSlotOpen(byte slotIndex)
        {
            for (int i = 0; i < m_passiveOpenSlot.Count; i++)
            {
                if (m_passiveOpenSlot[i] == slotIndex)
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsTransformSlotOpen(byte slotIndex)
        {
            for (int i = 0; i < m_transformOpenSlot.Count; i++)
            {
                if (m_transformOpenSlot[i] == slotIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether skillId is in any active slot. SetSkillInfo uses it to avoid equipping a
        /// skill twice.
        /// </summary>
        public bool IsActiveSlotContain(uint skillId)
        {
            bool result = false;
            for (int i = 0; i < m_initiativeInfo.GetArrayCount(); i++)
            {
                if (m_initiativeInfo.Contains(i, DataTable.DataType.UserData))
                {
                    SkillSlotInfo skillInfo = m_initiativeInfo.Get<SkillSlotInfo>(i);
                    if (skillInfo != null && skillInfo.m_skillID == skillId)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        public bool IsTransformSlotContain(uint skillId)
        {
            bool result = false;
            for (int i = 0; i < m_transformInfo.GetArrayCount(); i++)
            {
                if (m_transformInfo.Contains(i, DataTable.DataType.UserData))
                {
                    SkillSlotInfo skillInfo = m_transformInfo.Get<SkillSlotInfo>(i);
                    if (skillInfo != null && skillInfo.m_skillID == skillId)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }
        public bool IsPassiveSlotContain(uint skillId)
        {
            bool result = false;
            for (int i = 0; i < m_passiveInfo.GetArrayCount(); i++)
            {
                if (m_passiveInfo.Contains(i, DataTable.DataType.UserData))
                {
                    SkillSlotInfo skillInfo = m_passiveInfo.Get<SkillSlotInfo>(i);
                    if (skillInfo != null && skillInfo.m_skillID == skillId)
                    {
                        result = true;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The argument is replaced by Unity's deltaTime in seconds. Countdown cooldowns receive
        /// milliseconds; the global CD, combo windows and wait locks use seconds; charge timers
        /// read GameTime directly.
        /// </summary>
        public void Tick(float elapsedTime)
        {
            elapsedTime = UnityEngine.Time.deltaTime;
            float elapsedMillisecond = elapsedTime * 1000;
            m_skillCDInfo.Update(elapsedMillisecond);

            TickGlobalCD(elapsedTime);
            TickSkillComboTime(elapsedTime);
            TickSkillWaitCDTime(elapsedTime);
            TickSkillTimeSave(elapsedTime);
        }

        #region 技能次数储存
        /// <summary>
        /// Restarts a tracked charge timer at the current time and ignores skills that are not
        /// tracked.
        /// </summary>
        private void SetSkillSaveTimeItem(uint skillId)
        {
            if (m_skillSaveTime != null && m_skillSaveTime.Contains(skillId))
            {
                m_skillSaveTime.Set(skillId, GameTime.GetNowTimeMillisecond());
            }
        }

        /// <summary>
        /// Creates a charge counter starting at 0 for a skill with a usage limit, once per skill.
        /// </summary>
        private void AddSkillSaveNumberItem(uint skillId)
        {
            if (Singleton<SkillManager>.Instance.IsSkillNumberLimit(skillId) && m_skillSaveNumber != null && m_skillSaveNumber.Contains((int)skillId, DataTable.DataType.Integer) == false)
            {
                m_skillSaveNumber.Add<int>((int)skillId, 0);
            }
        }

        private void ClearSkillSaveNumber(uint skillId)
        {
            if (m_skillSaveNumber != null && m_skillSaveNumber.Contains((int)skillId, DataTable.DataType.Integer) )
            {
                m_skillSaveNumber.Set<int>((int)skillId, 0);
            }
        }
        private void ReomveSkillSaveNumberItem(uint skillId)
        {
            if (m_skillSaveNumber != null && m_skillSaveNumber.Contains((int)skillId, DataTable.DataType.Integer))
            {
                m_skillSaveNumber.Remove((int)skillId);
            }
        }

        /// <summary>
        /// Spends one charge and signals; a count already at 0 stays at 0.
        /// </summary>
        private void ReduceSkillSaveNumber(uint skillId)
        {
            if (m_skillSaveNumber != null && m_skillSaveNumber.Contains((int)skillId, DataTable.DataType.Integer))
            {
                int saveNumber = m_skillSaveNumber.Get<int>((int)skillId);
                if (saveNumber > 0)
                { 
                    m_skillSaveNumber.Set<int>((int)skillId, saveNumber - 1);
                    Game.Sig.skill.emit_SkillSaveNumberChange(skillId, owner);
                }
            }
        }

        /// <summary>
        /// Returns 0 for skills without a counter.
        /// </summary>
        public int GetSkillSaveNumber(uint skillId)
        {
            int number = 0;
            if (m_skillSaveNumber != null && m_skillSaveNumber.Contains((int)skillId, DataTable.DataType.Integer))
            {
                number = m_skillSaveNumber.Get<int>((int)skillId);
            }
            return number;
        }

        /// <summary>
        /// Adds one charge and signals, unless the count is already at m_maxCount.
        /// </summary>
        private void IncreaseSkillSaveNumber(uint skillId)
        {
            if (m_skillSaveNumber != null && m_skillSaveNumber.Contains((int)skillId, DataTable.DataType.Integer) && IsSkillSaveNumberMax(skillId) == false)
            { 
                m_skillSaveNumber.Set<int>((int)skillId, m_skillSaveNumber.Get<int>((int)skillId) + 1);
                Game.Sig.skill.emit_SkillSaveNumberChange(skillId, owner);
            } 
        }

        /// <summary>
        /// Starts a charge timer for an active time-save skill that is not yet tracked.
        /// </summary>
        private void AddSkillSaveTimeItem(uint skillId)
        {
            SkillProtoClient skillProto=Singleton<SkillManager>.Instance.GetSkillProto(skillId);
            if (Singleton<SkillManager>.Instance.IsSkillNeedTimeSave(skillId) && Singleton<SkillManager>.Instance.IsActiveSkill(skillProto.m_skillType) && m_skillSaveTime != null && m_skillSaveTime.Contains(skillId) == false)
            {
                m_skillSaveTime.Set(skillId, GameTime.GetNowTimeMillisecond());
            }
        }
        private void ReomveSkillSaveTimeItem(uint skillId)
        {
            if (m_skillSaveTime != null )
            {
                m_skillSaveTime.Remove((int)skillId);
            }
        }

        /// <summary>
        /// Grants charges over time. For each tracked skill below its maximum, once more than
        /// m_coutTime has passed since the stored stamp, one charge is added and the stamp restarts
        /// at now. At the maximum the stamp keeps following now, so the next charge is timed from
        /// when one is spent. With m_coutTime 8000 and m_maxCount 2, charges arrive after 8 s and
        /// after 16 s. After a long pause only one charge is added, because the stamp restarts at
        /// now rather than advancing by m_coutTime.
        /// </summary>
        private void TickSkillTimeSave(float elapsedTime)
        {
            List<SkillCDItem> list = m_skillSaveTime.items;
            for (int i = 0, count = list.Count; i < count; i++)
            {
                SkillCDItem item = list[i];
                double tmpTime = GameTime.GetNowTimeMillisecond();
                uint skillId = (uint)item.id;
                if (!IsSkillSaveNumberMax(skillId))
                {
                    SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
                    if (skillProto != null && tmpTime - item.cd > skillProto.m_coutTime)
                    {
                        IncreaseSkillSaveNumber(skillId);
                        SetSkillSaveTimeItem(skillId);
                    }
                }
                else
                {
                    item.cd = tmpTime;
                }
            }
        }

        /// <summary>
        /// Spends one charge of skillId after a cast.
        /// </summary>
        public void SetSkillSave(uint skillId)
        {
            ReduceSkillSaveNumber(skillId);            
        }

        /// <summary>
        /// Unlimited skills are always usable; limited skills need at least one charge.
        /// </summary>
        public bool IsSkillHaveUsabelNumber(uint skillId)
        {
            bool result = false;
            if (Singleton<SkillManager>.Instance.IsSkillNumberLimit(skillId))
            {
                if (IsSkillHaveSaveNumber(skillId))
                {
                    result = true;
                }
                else
                {
                    result = false;
                }
            }
            else
            {
                result = true;
            }
            return result;
        }

        private bool IsSkillHaveSaveNumber(uint skillId)
        {
            bool result = false;
            if (m_skillSaveNumber != null && m_skillSaveNumber.Contains((int)skillId, DataTable.DataType.Integer))
            {
                int nowNumber = m_skillSaveNumber.Get<int>((int)skillId);
                if (nowNumber > 0)
                {
                    result = true;
                }
            } 
            return result;
        }

        /// <summary>
        /// Returns false when the skill has no counter or no prototype, so such a timer keeps
        /// running.
        /// </summary>
        private bool IsSkillSaveNumberMax(uint skillId)
        {
            bool result = false;
            if (m_skillSaveNumber != null && m_skillSaveNumber.Contains((int)skillId, DataTable.DataType.Integer))
            {
                int nowNumber = m_skillSaveNumber.Get<int>((int)skillId);
                SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(skillId);
                if (skillProto != null)
                {
                    if (nowNumber < skillProto.m_maxCount)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
            }
            return result;
        }
#endregion
        //只是提供给PreloadBundle用
        public List<string> GetCurrentActiveSkillVFXPath()
        {          
            // Returns the same static list on each call, so a caller must copy it before calling
            // again. It collects the VFX paths of the career's three normal-attack combo skills
            // and of every equipped active skill.
            strList.Clear();
            int career = this.owner.props.GetBaseProp<int>(RolebaseAttribute.Career);
            Database.PlayerDesc skillNor = Database.PlayerDesc.Get(career);
            if (skillNor!=null)
            {
                int comboId = skillNor.normalSkill;
                Database.ComboSkill comboProto = Database.ComboSkill.Get(comboId);
                if(comboProto!=null)
                {
                    Singleton<SkillManager>.Instance.GetSkillVFXPath((uint)comboProto.Skill1, strList, true);
                    Singleton<SkillManager>.Instance.GetSkillVFXPath((uint)comboProto.Skill2, strList, true);
                    Singleton<SkillManager>.Instance.GetSkillVFXPath((uint)comboProto.Skill3, strList, true);
                }
            }
            
            for (int j = 0; j < this.m_initiativeInfo.GetArrayCount(); j++)
            {
                SkillSlotInfo skillInfo;
                if (this.m_initiativeInfo.TryGet<SkillSlotInfo>(j, out skillInfo))
                {
                    //有装备技能
                    Singleton<SkillManager>.Instance.GetSkillVFXPath(skillInfo.m_skillID, strList, true);
                }
            }
            return strList;
        }
    }
}

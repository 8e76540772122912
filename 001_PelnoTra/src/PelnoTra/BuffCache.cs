/*
 * Keeps one character's live buffs, keyed by the server's buff uid, and routes server messages to
 * them. EnCache creates a buff through BuffFactory and starts it either at once or later through
 * TriggerBuff, when its skill hits. The other message handlers look a buff up by uid and act on
 * the first match. Every buff reaches its character through this cache's Owner, so changing Owner
 * retargets all of them at once.
 */
using System.Collections.Generic;
using System.Text;
using Common;
using UnityEngine;
using Network.Messages;

namespace PelnoTra
{
    public class BuffCache
    {
        Character m_owner;
        public Character Owner
        {
            get { return m_owner; }
            set { m_owner = value; }  
        }

        public List<Buff> BuffAry
        {
            get { return m_buffCache; }
        }
        List<Buff> m_buffCache = new List<Buff>();  

        public void EnCache(BuffInfo aBuff)
        {
            // A duplicate uid or a dead owner is only logged; the buff is still created and added.
            for (int i = 0; i < m_buffCache.Count; ++i)
            {
                if (m_buffCache[i].m_uid == aBuff.m_uid)
                {
                    ULogFile.sharedInstance.LogWarningEx("BuffBug", "添加buff重复 code = {0} buffUID = {1} buffID = {2}", Owner.code, aBuff.m_uid, aBuff.m_id);
                }
            }

            if (Owner.IsDead())
            {
                ULogFile.sharedInstance.LogWarningEx("BuffBug", "添加buff角色已死 code = {0} buffUID = {1} buffID = {2}", Owner.code, aBuff.m_uid, aBuff.m_id);
            }

            Database.Buff data = Database.Buff.Get(aBuff.m_id);
            // Effect types of 26 and above are rejected before they reach the factory.
            if (null == data || data.BuffEffect >= 26)
            {
                ULogFile.sharedInstance.LogWarningEx("BuffBug", "Buff配置表数据错误!");
                return;
            }

            Buff buff = BuffFactory.Create((BuffEffectType)data.BuffEffect, aBuff);
            // The factory returns null for unregistered types such as 10 and 12, and in that case
            // nothing is added.
            if (null != buff)
            {
                // OwnerCache must be set before OnBegin, because the buff reaches Owner through
                // it.
                buff.OwnerCache = this;
                m_buffCache.Add(buff);

                if (buff.m_showTime == BuffShowTime.OnCreate)
                {
                    buff.OnBegin();
                }
                else
                {
                    //可能还没受到技能回包，技能回包统一调用
                    if (Owner.skillCache != null)
                    {
                        // A buff waiting on a skill that has not hit yet stays unbegun and is
                        // started later by TriggerBuff. With no skill cache, no matching skill, or
                        // a skill that has already hit, the buff begins now.
                        var skill = Owner.skillCache.FindSkillBySerial(aBuff.m_serial);
                        if (skill != null && !skill.isAlreadyOnHit)
                            return;
                    }
                    buff.OnBegin();
                }
            }
        }

        public void DeCache(GS2U_BuffInfo info)
        {
            for (int i = 0; i < m_buffCache.Count; ++i )
            {
                Buff buff = m_buffCache[i];
                if(buff.m_uid == info.m_buffUID)
                {
                    if (Owner.IsDead())
                    {
                        ULogFile.sharedInstance.LogWarningEx("BuffBug", "删除buff角色已死 code = {0} buffUID = {1} buffID = {2}", Owner.code, info.m_buffUID, info.m_buffID);
                    }

                    // OnEnd(true) marks a normal end, unlike Clear, which passes false; the method
                    // returns after the first match.
                    buff.OnEnd(true);
                    m_buffCache.Remove(buff);
                    return;
                }
            }

            ULogFile.sharedInstance.LogWarningEx("BuffBug", "删除buff 对应buff不存在 code = {0} buffUID = {1} buffID = {2}", Owner.code, info.m_buffUID, info.m_buffID);
        }

        public void UpdateBuff(GS2U_BuffInfo info)
        {
            // Only the first buff with this uid is refreshed; an unknown uid is logged.
            for (int i = 0; i < m_buffCache.Count; ++i)
            {
                Buff buff = m_buffCache[i];
                if(buff.m_uid == info.m_buffUID)
                {
                    buff.UpdateBuff();
                    return;
                }
            }

            ULogFile.sharedInstance.LogWarningEx("BuffBug", "更新buff 对应buff不存在 code = {0} buffUID = {1} buffID = {2}", Owner.code, info.m_buffUID, info.m_buffID);
        }

        public void EnCycleCache(BuffHurtData aInfo)
        {
            for (int i = 0; i < m_buffCache.Count; i++)
            {
                Buff buff = m_buffCache[i];
                if (buff.m_uid == aInfo.m_buffUID)
                {
                    buff.HandelCycleData(aInfo);
                    return;
                }
            }

            ULogFile.sharedInstance.LogWarningEx("BuffBug", "周期性buff 对应buff不存在 code = {0} buffUID = {1} buffID = {2}", Owner.code, aInfo.m_buffUID, aInfo.m_buffID);
        }

        public void TriggerBuff(BuffShowTime aTime, uint aSkillID)
        {
            for (int i = 0; i < m_buffCache.Count; ++i)
            {
                Buff buff = m_buffCache[i];
                // Starts every buff that matches the skill id and show time and has not begun, so
                // this path does not run OnBegin twice for one buff.
                if (aSkillID == buff.m_skillID && buff.m_isBegined == false && buff.m_showTime == aTime)
                {
                    buff.OnBegin();
                }
            }
        }

        /// <summary>
        /// Matches the config id, not the uid, so when several buffs share one id the earliest
        /// added wins; returns null when none match.
        /// </summary>
        public Buff FindBuffByID(int id)
        {
            for (int i = 0; i < m_buffCache.Count; ++i)
            {
                var b = m_buffCache[i];
                if (b.m_id == id)
                    return b;
            }
            return null;
        }

        public Buff FindBuffByType(BuffEffectType t)
        {
            for (int i = 0; i < m_buffCache.Count; ++i)
            {
                var b = m_buffCache[i];
                if (b.m_type == t)
                    return b;
            }
            return null;
        }

        /// <summary>
        /// Only sends a delete request for the first buff cast by the skill; the local list is not
        /// changed here.
        /// </summary>
        public void DeleteBuff(uint aSkillID)
        {
            for (int i = 0; i < m_buffCache.Count; ++i)
            {
                Buff buff = m_buffCache[i];
                if (aSkillID == buff.m_skillID)
                {
                    U2GS_DelBuff data = new U2GS_DelBuff();
                    data.m_buffID = (uint)(buff.m_id);
                    data.m_code = buff.Owner.code;
                    Network.Networker.Instance.SendMessage(data);
                    break;
                }
            }
        }

        public void Clear()
        {
            if (null == m_buffCache)
                return;
            // Each buff is ended with false, marking an abnormal end, from the back of the list,
            // before the list is emptied.
            for(int i = m_buffCache.Count - 1; i >= 0; --i)
            {
                Buff buff = m_buffCache[i];
                buff.OnEnd(false);
            }
            m_buffCache.Clear();
        }

        public void ClearDeadEffect()
        {
            // Only stops the effects of buffs flagged for removal on death; the buffs themselves
            // stay in the list.
            for(int i = m_buffCache.Count - 1; i >= 0; --i)
            {
                Buff buff = m_buffCache[i];
                if (buff.m_isRemoveDeadth == true)
                {
                    buff.HandlePlayEffect(false);
                }
            }
        }

        public void HandleDisplay(bool isOpen)
        {
            for (int i = 0; i < m_buffCache.Count; i++)
            {
                Buff buff = m_buffCache[i];
                buff.HandlePlayEffect(isOpen);
            }
        }

        /// <summary>
        /// Effects are stopped while Owner is still the old character, whose vfxPlayer holds them,
        /// and are then replayed on the new one.
        /// </summary>
        public void ReflushBuffs(Character ower)
        {
            for (int i = 0; i < m_buffCache.Count; i++)
            {
                Buff buff = m_buffCache[i];
                buff.HandlePlayEffect(false);
            }
            Owner = ower;
            for (int i = 0; i < m_buffCache.Count; i++)
            {
                Buff buff = m_buffCache[i];
                buff.HandlePlayEffect(true);
            }
        }

        public void InitCharacteBuffs(BuffBaseInfo_List ary)
        {
            // A null list leaves the cache as it is. Otherwise the existing buffs are ended and
            // rebuilt with skill id 0, level 1 and the server's remaining time.
            if (null != ary)
            {
                Clear();
                for (int i = 0; i < ary.Count; ++i)
                {
                    BuffInfo info = new BuffInfo();
                    info.m_uid = ary[i].m_buffUID;
                    info.m_id = (int)ary[i].m_buffID;
                    info.m_skillID = 0;
                    info.m_level = 1;
                    info.m_remainTime = ary[i].m_time;

                    EnCache(info);
                }
            }
        }

        public void Tick(float deltaTime)
        {
            // The null check on the list sits in the loop condition, so a null list ticks nothing.
            for (int i = 0; m_buffCache != null && i < m_buffCache.Count;++i)
            {
                Buff buff = m_buffCache[i];
                if(buff != null)
                {
                    m_buffCache[i].OnTick(deltaTime);
                }
            }
        }

        public string Dump()
        {
            // Writes one line per buff with its index, its config name or "<Unknown>", and its
            // effect type.
            StringBuilder sb = Common.StringUtils.newStringBuilder;
            sb.AppendLine("BufferCache.Dump");
            if (m_buffCache.Count > 0)
            {
                for(int i = 0; i < m_buffCache.Count; ++i)
                {
                    var buf = m_buffCache[i];
                    var buffRow = Database.Buff.Get(buf.m_id);
                    string bufName = (null == buffRow) ? "<Unknown>" : buffRow.BuffName;
                    sb.AppendFormat("{0}: bufName = {1}, effect = {2}\n", i, bufName, buf.m_type);
                }
            }
            else
            {
                sb.AppendLine("\tno any buffers.");
            }
            return sb.ToString();
        }
    }
}

/*
 * Tracks one character's live skill instances, keyed by instance id, which is the serial that
 * server messages carry. It also holds a second per-serial cache of attack results and offset
 * effects that arrive for a serial with no matching skill in the instance cache. The
 * CacheNetMessage overloads route each incoming message either to the matching Skill (targets,
 * results, effects, breaks) or into that result cache. Tick ticks every cached skill from an array
 * snapshot. It collects unlinked skills whose liveFrame is negative or past 1800 into
 * m_deleteList, then destroys them and drops them from both caches. Clear empties both caches and
 * replays any hits that were never shown through the owner.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Common.Collections.Generic;
using Network.Messages;
using PelroTo;

namespace PelnoTra
{
    /// <summary>
    /// 技能实例缓存
    /// 注意:绝对不可以直接remove Skill， 请用skill.MarkDelete新add一个thread在逻辑线程中remove
    /// </summary>
    public class SkillCache
    {
        /// <summary>
        /// Frame limit for skills not linked to an action: once liveFrame exceeds 1800, Tick
        /// removes the skill, stopping its state first if its FSM time has not ended.
        /// </summary>
        const int MaxOverdueFrame = 1800;

        Character m_owner;
        public Character owner { get { return m_owner; } }

        // <对象id, 技能>
        int m_currentFrame = 0;
        /// <summary>
        /// Skills keyed by skill.instId; the message handlers look entries up by m_serial, so the
        /// instance id and the server serial are the same key.
        /// </summary>
        Common.Collections.Generic.Dictionary<uint, Skill> m_useSkillResultCache = new Common.Collections.Generic.Dictionary<uint, Skill>();
        /// <summary>
        /// Instance ids collected during one Tick pass; removal waits until the pass is over, and
        /// the list is cleared afterwards.
        /// </summary>
        List<uint> m_deleteList = new List<uint>();

        // <技能id， 发出的技能响应数据列表>
        //-->存储技能结果数据
        /// <summary>
        /// 目标在释放技能之前使用技能，ID对应的结果集缓存
        /// </summary>
        Common.Collections.Generic.Dictionary<uint, SkillCacheData> m_msgSkillResultCache = new Common.Collections.Generic.Dictionary<uint, SkillCacheData>();

        // store temp skills, for safe iteration
        private Skill[] m_iterationSkills;
        /// <summary>
        /// Number of array slots filled by the previous Tick, used to null out stale references
        /// when fewer skills are cached now.
        /// </summary>
        private int m_lastSkillsCount = 0;
        /// <summary>
        /// Marks each skill for immediate deletion without destroying its state or effects.
        /// </summary>
        private static readonly Action<uint, Skill> _MarkToDeleteImmediately_It = (instId, skill) => skill.MarkToDeleteImmediately();
        /// <summary>
        /// Marks the skill for deletion and tears down its state and vfx, but leaves the entry in
        /// the dictionary.
        /// </summary>
        private Action<uint, Skill> _MarkToClearIt = (uint instId, Skill skill) =>
        {
            skill.MarkToDelete();
            skill.DestroySkillStateAndVfx();
        };

        /// <summary>
        /// Collects values into a list so Clear can empty the dictionary before destroying
        /// anything.
        /// </summary>
        private static readonly Action<List<Skill>, uint, Skill> _CopySkillResultCacheToList = (list, instId, skill) => list.Add(skill);
        private static readonly Action<List<SkillCacheData>, uint, SkillCacheData> _CopySkillResultMsgCacheToList = (list, instId, skill) => list.Add(skill);
        /// <summary>
        /// A skill that is linked to an action and has the requested skill id yields (Continue,
        /// true). Any other skill yields (Next, false). IsSkillPlay starts the iteration with
        /// false, so an empty cache answers false.
        /// </summary>
        private static readonly Func<uint, uint, Skill, KeyValuePair<CollectionsIterationOp, bool>> _CheckIsSkillPlay = (skillId, instId, skill) =>
            skill.linkToAction && skill.skillId == skillId ? new KeyValuePair<CollectionsIterationOp, bool>(CollectionsIterationOp.Continue, true) : new KeyValuePair<CollectionsIterationOp, bool>(CollectionsIterationOp.Next, false);

        /// <summary>
        /// Replacing the owner marks every skill already cached for immediate deletion; the entries
        /// stay in the dictionary.
        /// </summary>
        public void SetOwner(Character owner)
        {
            m_owner = owner;
            if (m_useSkillResultCache != null && m_useSkillResultCache.Count > 0)
            {
                m_useSkillResultCache.ForEach(_MarkToDeleteImmediately_It);
            }
        }

        /// <summary>
        /// Counts only non-null skills not yet marked deleted, so it can be below the dictionary
        /// size: three cached skills with one marked deleted give 2.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;
                if (m_useSkillResultCache.Count > 0)
                {
                    Common.Collections.Generic.Dictionary<uint, Skill>.Iterator it = m_useSkillResultCache.Begin();
                    while (it)
                    {
                        if (it.Value != null && !it.Value.isDeleted)
                        {
                            count += 1;
                        }

                        it.Next();
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// 技能结果censhicache
        /// </summary>
        public int SkillResultCacheCount
        {
            // Raw entry count of the result cache, including serials whose skill has already left
            // the instance cache.
            get { return m_msgSkillResultCache.Count; }
        }

        /// <summary>
        /// 客户端技能
        /// </summary>
        public Skill FindSkillBySerial(uint serial)
        {
            // Stays null when the serial is not cached, so both return paths give null on a miss.
            Skill skill = null;
            if (m_useSkillResultCache.TryGetValue(serial, out skill))
            {
                return skill;
            }
            return skill;
        }

        public bool Contains(uint instId)
        {
            return m_useSkillResultCache.ContainsKey(instId);
        }

        /// <summary>
        /// Returns 0 without caching when the skill is null or its instId is already present;
        /// otherwise it returns the instId. For example, a skill with instId 7 and two target codes
        /// gets a synthetic target response with serial 7, and the call returns 7.
        /// </summary>
        public uint EnCache(Skill skill, List<ulong> targetList = null, uint spelltime = 0)
        {
            if (skill == null || m_useSkillResultCache.ContainsKey(skill.instId))
            {
                return 0;
            }

            // Targets are filled locally only when the caller passes some and the skill has none
            // yet, so a later server reply through CacheNetMessage can still supply them.
            if (targetList != null && targetList.Count > 0 && skill.targetResult.targetCodeList==null)
            {
                GS2U_UseSkillToObject response = new GS2U_UseSkillToObject();
                response.m_skillId = skill.skillId;
                response.m_serial = skill.instId;
                response.m_targetCodeList = targetList;
                response.m_time = spelltime;
                skill.SetTargets(response,true);
            }

            // Added only after the targets are set, so the skill is never in the cache with
            // caller-supplied targets missing.
            m_useSkillResultCache.Add(skill.instId, skill);

            return skill.instId;
        }

        /// <summary>
        /// Soft clear: every skill is marked and its state and vfx destroyed, but entries stay
        /// until Tick or Clear removes them.
        /// </summary>
        public void MarkToClear()
        {
            if (m_useSkillResultCache.Count > 0)
            {
                m_useSkillResultCache.ForEach(_MarkToClearIt);
            }
        }

        /// <summary>
        /// Hard clear: values are copied out and the dictionary is emptied before Destroy runs on
        /// each skill, so destruction works on a list the dictionary cannot change. The result
        /// cache is then flushed through ClearResult.
        /// </summary>
        public void Clear()
        {
            if (m_useSkillResultCache.Count > 0)
            {
                List<Skill> cache = new List<Skill>(m_useSkillResultCache.Count);
                m_useSkillResultCache.ForEach(cache, _CopySkillResultCacheToList);
                m_useSkillResultCache.Clear();
                for (int i = 0; i < cache.Count; ++i)
                {
                    cache[i].DestroySkillStateAndVfx();
                    cache[i].Destroy();
                }
            }
            ClearResult();
        }

        /// <summary>
        /// Empties the result cache and, for every hit index k whose m_resultPlay flag is false,
        /// hands that hit to owner.OnHandleAttackResult so the damage still lands. For example, 3
        /// entries in m_damageHp with m_resultPlay [true, false] handle only k = 1. k = 2 is
        /// skipped because m_resultPlay has no entry for it. The owner must be set when results
        /// remain.
        /// </summary>
        private void ClearResult()
        {
            if (m_msgSkillResultCache.Count == 0)
            {
                return;
            }
            // Copy first, then clear, so OnHandleAttackResult sees an empty result cache while the
            // copied entries are replayed.
            List<SkillCacheData> cache = new List<SkillCacheData>(m_msgSkillResultCache.Count);
            m_msgSkillResultCache.ForEach(cache, _CopySkillResultMsgCacheToList);
            m_msgSkillResultCache.Clear();
            for (int i = 0; i < cache.Count; ++i)
            {
                List<GS2U_AttackResultEx> resultExes = cache[i].m_atkResultCache;
                if (resultExes != null)
                {
                    for (int j = 0; j < resultExes.Count; ++j)
                    {
                        GS2U_AttackResultEx resultEx = resultExes[j];
                        if (resultEx != null && resultEx.result != null && resultEx.result.m_damageHp != null)
                        {
                            for (int k = 0; k < resultEx.result.m_damageHp.Count; ++k)
                            {
                                if (resultEx.result.m_resultPlay.Count > k && resultEx.result.m_resultPlay[k] == false)
                                {
                                    //因为RoleObj不在表现，但是按照正常的流程，这个收包就丢了，需要在这里处理下
                                    owner.OnHandleAttackResult(resultEx, k);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when the skill is cached and not already deleted. It marks the skill for
        /// immediate deletion; the entry itself leaves the cache later.
        /// </summary>
        public bool FinishSkill(uint instId)
        {
            Skill skill = null;
            if (m_useSkillResultCache.TryGetValue(instId, out skill))
            {
                if (!skill.isDeleted)
                {
                       skill.MarkToDeleteImmediately();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Null when the serial has no cached skill.
        /// </summary>
        public Skill.TargetResult FetchTResult(uint instId)
        {
            Skill skill = null;
            if (m_useSkillResultCache.TryGetValue(instId, out skill))
            {
                return skill.targetResult;
            }
            return null;
        }

        /// <summary>
        /// Delegates to the skill's own GetNResult for the index; null when the serial is not
        /// cached.
        /// </summary>
        public GS2U_AttackResultEx FetchNResult(uint instId, int index = 0)
        {
            Skill skill = null;
            if (m_useSkillResultCache.TryGetValue(instId, out skill))
            {
                return skill.GetNResult(index);
            }
            return null;
        }

        /// <summary>
        /// 缓存网络包
        /// </summary>
        public bool CacheNetMessage(GS2U_UseSkillToObject msg)
        {
            // Targets apply only when the cached skill has the message's skill id. If the serial
            // matches but the skill id differs, that cached skill is marked for immediate deletion
            // and false is returned. A serial that is not cached also returns false, and nothing
            // is stored.
            Skill skill = null;
            if (m_useSkillResultCache.TryGetValue(msg.m_serial, out skill))
            {
                if (skill.skillId == msg.m_skillId && skill.instId == msg.m_serial)
                {
                    skill.SetTargets(msg);
                    return true;
                }
                else
                {
                    skill.MarkToDeleteImmediately();
                }
            }

            return false;
        }

        /// <summary>
        /// 缓存网络包
        /// </summary>
        public bool CacheNetMessage(GS2U_UseSkillToPos msg)
        {
            // Same matching rule as the object-target overload, for position-targeted skills.
            Skill skill = null;
            if (m_useSkillResultCache.TryGetValue(msg.m_serial, out skill))
            {
                if (skill.skillId == msg.m_skillId && skill.instId == msg.m_serial)
                {
                    skill.SetTargets(msg);
                    return true;
                }
                else
                {
                    skill.MarkToDeleteImmediately();
                }
            }

            return false;
        }


        /// <summary>
        /// Splits the total percentage bhp_disPer across the hits in m_damageHp, and the last hit
        /// takes the remainder. With 100 over 3 hits the list becomes 33, 33, 34. With no skill
        /// proto or zero hits, the list holds one entry carrying the full value. The split happens
        /// only when the target is found in the owner's scene.
        /// </summary>
        private void SetHpPercent(GS2U_AttackResultHandled msg, GS2U_AttackResultEx attackResultEx, Skill si)
        {
            int hitCount = msg.m_damageHp.Count;
            SkillProtoClient skillDate = Singleton<SkillManager>.Instance.GetSkillProto(msg.m_skillId);
            Character cha = owner.scene.Find<Character>(msg.m_targetCode);
            if (cha != null)
            {
                int allPercent = 0;
                int bhp_disPer = msg.m_bhp_disPer;
                attackResultEx.hp_percent.Clear();
                if (skillDate != null && hitCount > 0)
                {

                    // Integer division truncates, which is why the last entry is computed
                    // separately.
                    int percentPer = bhp_disPer / hitCount;

                    for (int i =0;i<hitCount-1;++i)
                    {
                        attackResultEx.hp_percent.Add(percentPer);
                        allPercent += percentPer;
                    }  
                }
                // Remainder entry, so the list always sums to bhp_disPer exactly.
                attackResultEx.hp_percent.Add(bhp_disPer - allPercent);
            }
           
            // The attacker percentage is copied whether or not the target was found.
            attackResultEx.attack_hpPercent = msg.m_ahp_disPer;
        }

        /// <summary>
        /// 缓存网络包
        /// </summary>
        public bool CacheNetMessage(GS2U_AttackResultHandled msg)
        {
            // A null message or a missing owner leaves both caches untouched.
            if (msg == null || owner == null)
            {
                return false;
            }
            // canRender drops to false only for a nonzero serial with no cached skill; such a
            // result is cached for later without any skill receiving it.
            bool canRender = true;
            bool hasThisSkill = false;
            Skill skill = null;

            // 如果是自己没有死亡，且是前代的消息就弃掉
            if (msg.m_userLifeIndex != owner.lifeIndex)
            {
                return false;
            }
            // The life-index check applies only when the target is in the scene; a target that
            // cannot be found does not reject the message.
            Character other = owner.scene.Find<Character>(msg.m_targetCode);
            if (other != null && other.lifeIndex != msg.m_targetLifeIndex)
            {
                return false;
            }
            // A hit on the serial with a different skill id marks that skill for immediate
            // deletion. hasThisSkill stays false and canRender stays true, so nothing is cached
            // and false is returned.
            if (m_useSkillResultCache.TryGetValue(msg.m_serial, out skill))
            {
                if (skill.skillId == msg.m_skillId && skill.instId == msg.m_serial)
                {
                    hasThisSkill = true;
                }
                else
                {
                    skill.MarkToDeleteImmediately();
                }
            }
            else if (msg.m_serial != 0)
            {
                canRender = false;
            }

            // Matched skill: a result entry is appended to the cache, filled with the message and
            // per-hit percentages, and pushed to the skill.
            if (skill != null && hasThisSkill != false)
            {
                GS2U_AttackResultEx ex = GetAttackResultExCache(msg.m_serial, msg.m_targetCode);
                if (ex != null)
                {
                    ex.result = msg;
                    SetHpPercent(msg, ex, skill);
                    skill.PushReceivedResult(ex);
                }
            }
            else if (canRender == false)
            {
                GS2U_AttackResultEx ex = GetAttackResultExCache(msg.m_serial, msg.m_targetCode);
                if (ex != null)
                {
                    ex.result = msg;
                    SetHpPercent(msg, ex, skill);
                }
            }
            // True only when the result was delivered to a matching cached skill.
            return hasThisSkill;
        }

        /// <summary>
        /// 缓存网络包
        /// </summary>
        public bool CacheNetMessage(GS2U_AttackOffsetEffect msg)
        {
            // Scans the skill's configured effects for Sprint, Catch and Repel. Only one path
            // runs, with Repel ahead of Catch and Catch ahead of Sprint. The method returns true
            // for any non-null message, even when the skill config is missing and no path runs.
            if (msg == null)
            {
                return false;
            }
            bool hasRepelOrCatch = false;
            bool hasCatch = false;
            bool hasSprint = false;

            Database.Skill skillCfg = Database.Skill.Get((int)msg.m_skillId);
            if (skillCfg != null && skillCfg.Effects != null)
            {
                for (int j = 0; j < skillCfg.Effects.GetArrayCount(); ++j)
                {
                    int id = skillCfg.Effects.Get<int>(j);
                    Database.SkillEffect offsetEffect = Database.SkillEffect.Get(id);
                    if (offsetEffect != null)
                    {
                        switch (offsetEffect.EffectType)
                        {
                            case SkillEffectType.Sprint:
                                hasSprint = true;
                                break;
                            case SkillEffectType.Catch:
                                hasCatch = true;
                                break;
                            case SkillEffectType.Repel:
                                hasRepelOrCatch = true;
                                break;
                        }
                    }
                }
            }

            // Only a Repel effect sets hasRepelOrCatch, so a skill configured with both Repel and
            // Catch takes this branch. Without a SkillAction the owner is moved into the Repel
            // state immediately; otherwise the effect goes to the skill or the result cache.
            if (hasRepelOrCatch)
            {
                // skillCfg is non-null here because the flags are set only inside the skillCfg
                // null check.
                if (string.IsNullOrEmpty(skillCfg.SkillAction))
                {
                    YieldExcuteRepel(msg);
                }
                else
                {
                    ExcuteOffset(msg);
                }
                
            }
            else if (hasCatch)
            {
                if (string.IsNullOrEmpty(skillCfg.SkillAction))
                {
                    YieldExcuteCatch(msg);
                }
                else
                {
                    ExcuteOffset(msg);
                }
            }
            else if (hasSprint)
            {
                // Sprint effects always go through ExcuteSprint, whatever SkillAction holds.
                ExcuteSprint(msg);
            }
            return true;
        }
        /// <summary>
        /// Breaks the skill only when it is cached and has a current state. An unknown serial still
        /// returns true.
        /// </summary>
        public bool CacheNetMessage(GS2U_BreakSkill msg)
        {
            if (msg == null)
            {
                return false;
            }
            Skill skill = null;
            if (m_useSkillResultCache.TryGetValue(msg.m_serial, out skill))
            {
                if (skill.currState != null)
                {
                    skill.BreakSkill();
                }
            }
            return true;
        }

        /// <summary>
        /// True when any cached skill with this id is linked to an action.
        /// </summary>
        public bool IsSkillPlay(uint skillId)
        {
            return m_useSkillResultCache.DoIteration(skillId, _CheckIsSkillPlay, false);
        }

        /// <summary>
        /// 清理instance
        /// </summary>
        public void Tick(float deltaTime)
        {
            // Once the result cache holds more than 100 serials it is emptied outright, without
            // the replay that ClearResult performs.
            if (m_msgSkillResultCache.Count > 100)
            {
                m_msgSkillResultCache.Clear();
            }
            if (m_useSkillResultCache.Count > 0)
            {
                // Without an owner transform no skill is ticked or expired this frame, though the
                // frame counter still advances.
                if (owner != null && owner.transform != null)
                {
                    int skillCount = m_useSkillResultCache.Count;
                    try
                    {
                        bool skillsInited = true;
                        int skillsSafeCount = m_iterationSkills == null ? 0 : m_iterationSkills.Length;
                        // The snapshot array is rebuilt at the next power of two when it is too
                        // small, or when it is above 32 slots and more than twice the skill count.
                        // With 20 skills and 64 slots, 64 exceeds both 32 and 40, so a new 32-slot
                        // array is made.
                        if (skillsSafeCount < skillCount || (skillsSafeCount > 32 && skillsSafeCount > skillCount * 2))
                        {
                            skillsSafeCount = Mathf.NextPowerOfTwo(skillCount);
                            m_iterationSkills = new Skill[skillsSafeCount];
                            m_lastSkillsCount = 0;
                            skillsInited = false;
                        }
                        // When the array is reused and fewer skills exist than last time, the
                        // extra slots are nulled so destroyed skills are not held. Going from 6
                        // skills to 4 clears slots 4 and 5.
                        if (skillsInited && m_lastSkillsCount > skillCount)
                        {
                            for (int i = skillCount; i < m_lastSkillsCount && i < m_iterationSkills.Length; ++i)
                            {
                                m_iterationSkills[i] = null;
                            }
                        }

                        // The loop below walks this snapshot, not the dictionary, so changes to
                        // the dictionary during skill.Tick do not affect the pass.
                        m_useSkillResultCache.CopyValuesTo(m_iterationSkills, 0);
                        m_lastSkillsCount = skillCount;
                    }
                    catch (System.Exception)
                    {
                        // Any failure while building the snapshot skips ticking and expiry for
                        // this frame, and the next frame rebuilds from scratch.
                        m_lastSkillsCount = 0;
                        skillCount = 0;
                    }
                    for (int i = 0; i < skillCount; ++i)
                    {
                        Skill skill = m_iterationSkills[i];
                        // Deleted skills are not ticked, but they still go through the expiry
                        // check below.
                        if (!skill.isDeleted)
                        {
                            skill.Tick(deltaTime);
                        }
                        // Only skills not linked to an action can expire. A negative liveFrame, or
                        // one above 1800, queues the skill for removal.
                        if (!skill.linkToAction)
                        {
                            if (skill.liveFrame < 0 || skill.liveFrame > MaxOverdueFrame)
                            {
                                // The state is stopped for a negative liveFrame, or for an overdue
                                // skill whose FSM time has not ended. An overdue skill whose FSM
                                // has finished is removed without stopping.
                                if (skill.liveFrame < 0 || (skill.liveFrame > MaxOverdueFrame && !skill.FsmTimeEnd()))
                                {
                                    skill.StopUseSkillState();
                                }
                                m_deleteList.Add(skill.instId);
                            }
                        }
                    }

                    // Removal happens after the loop. Each queued id is destroyed and removed from
                    // the instance cache, and its result cache entry is dropped as well.
                    if (m_deleteList.Count > 0)
                    {
                        for (int i = 0; i < m_deleteList.Count; ++i)
                        {
                            UInt32 instId = m_deleteList[i];
                            Skill skill = null;
                            if (m_useSkillResultCache.TryGetValue(instId, out skill))
                            {
                                skill.Destroy();
                                m_useSkillResultCache.Remove(instId);
                            }
                            SkillCacheData skillCacheData = null;
                            if (m_msgSkillResultCache.TryGetValue(instId, out skillCacheData))
                            { 
                                m_msgSkillResultCache.Remove(instId);
                                skillCacheData.m_atkResultCache = null;
                                skillCacheData = null;
                            }
                        }
                        m_deleteList.Clear();
                    }
                }
            }
            // Counts every Tick call, including calls with nothing cached.
            m_currentFrame++;
        }

        /// <summary>
        /// 从缓存中生成技能结果
        /// </summary>
        public GS2U_AttackResultEx GetAttackResultExCache(uint serial, ulong target)
        {
            // 获取当前结果缓存
            SkillCacheData resultCache = null;
            // Creates the serial's entry on first use, stamped with Time.time. The method then
            // always appends a fresh empty result and returns it, never null, so two results for
            // the same serial give two entries.
            if (!m_msgSkillResultCache.TryGetValue(serial, out resultCache))
            {
                resultCache = new SkillCacheData();
                resultCache.m_start = Time.time;
                m_msgSkillResultCache.Add(serial, resultCache);
            }

            // 获取缓存中结果列表
            if (resultCache.m_atkResultCache == null)
            {
                resultCache.m_atkResultCache = new List<GS2U_AttackResultEx>();
            }

            // 向缓存中添加结果包
            GS2U_AttackResultEx ex = new GS2U_AttackResultEx();
            resultCache.m_atkResultCache.Add(ex);
            return ex;
        }

        /// <summary>
        /// 先删除已经为了存储最终结果而创建的临时对象
        /// </summary>
        public void RemoveGuidSkillResult(uint serial, ulong targetCode)
        {
            // Removes the entries for this target along with any entry whose result was never
            // filled. Walking backwards keeps the remaining indexes valid while RemoveAt shifts
            // the list.
            SkillCacheData resultCache = null;
            m_msgSkillResultCache.TryGetValue(serial, out resultCache);
            if (resultCache != null && resultCache.m_atkResultCache != null && resultCache.m_atkResultCache.Count > 0)
            {
                for (int i = resultCache.m_atkResultCache.Count - 1; i >= 0; i--)
                {
                    GS2U_AttackResultEx ele = resultCache.m_atkResultCache[i];
                    if (ele.result == null || ele.result.m_targetCode == targetCode)
                    {
                        resultCache.m_atkResultCache.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// 根据包号索引获取目标的生命索引
        /// </summary>
        public int GetAttackResultTargetLifeIndex(uint serial, int index)
        {
            // Returns 0 when the serial has no entry, the index is past the end of the list, or
            // that entry's result is not yet set.
            SkillCacheData cache = null;
            m_msgSkillResultCache.TryGetValue(serial, out cache);
            if (cache != null && cache.m_atkResultCache != null && index < cache.m_atkResultCache.Count)
            {
                GS2U_AttackResultHandled resultEx = cache.m_atkResultCache[index].result;
                if (resultEx != null)
                {
                    return resultEx.m_targetLifeIndex;
                }
            }

            return 0;
        }

        /// <summary>
        /// 获取经过技能之后的结果缓存
        /// </summary>
        public List<GS2U_AttackResultEx> GetAttackResultExCache(uint serial)
        {
            // Returns a new list, possibly empty and never null, so callers can change it without
            // altering the cache.
            SkillCacheData resultCache = null;
            m_msgSkillResultCache.TryGetValue(serial, out resultCache);
            List<GS2U_AttackResultEx> result = new List<GS2U_AttackResultEx>();
            if (resultCache != null && resultCache.m_atkResultCache != null && resultCache.m_atkResultCache.Count > 0)
            {
                for (int i = 0; i < resultCache.m_atkResultCache.Count; ++i)
                {
                    GS2U_AttackResultEx ex = resultCache.m_atkResultCache[i];
                    result.Add(ex);
                }
            }

            return result;
        }

        /// <summary>
        /// The Repel transition is attempted on pfsm before the Dead and Sleep checks. Those checks
        /// only decide whether fsm then drops to Idle.
        /// </summary>
        private void YieldExcuteRepel(GS2U_AttackOffsetEffect msg)
        {
            GS2U_AttackResultEx res = new GS2U_AttackResultEx();
            res.offsetEffect = msg;
            if (owner != null && owner.pfsm != null && owner.fsm != null && owner.pfsm.TryTransTo((uint)RoleState.Repel, res) &&
                !m_owner.IsXState(EntityState.Dead) && !m_owner.IsXState(EntityState.Sleep))
            {
                owner.fsm.TransTo((uint)EntityState.Idle, null);
            }
        }

        /// <summary>
        /// Same sequence as YieldExcuteRepel, using the Catch state.
        /// </summary>
        private void YieldExcuteCatch(GS2U_AttackOffsetEffect msg)
        {
            GS2U_AttackResultEx res = new GS2U_AttackResultEx();
            res.offsetEffect = msg;
            if (owner != null && owner.pfsm != null && owner.fsm != null && owner.pfsm.TryTransTo((uint)RoleState.Catch, res) &&
                !m_owner.IsXState(EntityState.Dead) && !m_owner.IsXState(EntityState.Sleep))
            {
                owner.fsm.TransTo((uint)EntityState.Idle, null);
            }
        }

        /// <summary>
        /// 缓存起来
        /// </summary>
        private void ExcuteOffset(GS2U_AttackOffsetEffect msg)
        {
            // A cached skill with a matching id receives the effect directly. A cached skill with
            // a different id drops the message without being marked. An uncached serial stores the
            // effect in a new result-cache entry.
            Skill skill = null;
            if (m_useSkillResultCache.TryGetValue(msg.m_serial, out skill))
            {
                if (skill.skillId == msg.m_skillId && skill.instId == msg.m_serial)
                {
                    skill.PushReceivedEffect(msg);
                }
            }
            else
            {
                //当技能已经立即消失，但是效果还没到达时，需要广播
                GS2U_AttackResultEx ex = GetAttackResultExCache(msg.m_serial, msg.m_code);
                if (ex != null)
                {
                    ex.offsetEffect = msg;
                }
            }
        }

        /// <summary>
        /// 缓存起来
        /// </summary>
        private void ExcuteSprint(GS2U_AttackOffsetEffect msg)
        {
            // Same routing as ExcuteOffset, used for Sprint effects.
            Skill skill = null;
            if (m_useSkillResultCache.TryGetValue(msg.m_serial, out skill))
            {
                if (skill.skillId == msg.m_skillId && skill.instId == msg.m_serial)
                {
                    skill.PushReceivedEffect(msg);
                }
            }
            else
            {
                //当技能已经立即消失，但是效果还没到达时，需要广播
                GS2U_AttackResultEx ex = GetAttackResultExCache(msg.m_serial, msg.m_code);
                if (ex != null)
                {
                    ex.offsetEffect = msg;
                }
            }
        }

        /// <summary>
        /// 显示击退特效
        /// </summary>
        public void DisplayOffsetEffect(GS2U_AttackOffsetEffect msg)
        {
            // Unlike the CacheNetMessage overload, this applies every Catch and Repel effect in
            // config order, with no priority and no SkillAction check. A skill configured with
            // both effects runs both transitions.
            if (msg == null)
            {
                return;
            }

            Database.Skill skillCfg = Database.Skill.Get((int)msg.m_skillId);
            if (skillCfg != null && skillCfg.Effects != null)
            {
                for (int j = 0; j < skillCfg.Effects.GetArrayCount(); ++j)
                {
                    int id = skillCfg.Effects.Get<int>(j);
                    Database.SkillEffect offsetEffect = Database.SkillEffect.Get(id);
                    if (offsetEffect != null)
                    {
                        switch (offsetEffect.EffectType)
                        {
                            case SkillEffectType.Catch:
                                ExcuteCatch(msg);
                                break;
                            case SkillEffectType.Repel:
                                ExcuteRepel(msg);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as YieldExcuteRepel, reached from DisplayOffsetEffect.
        /// </summary>
        private void ExcuteRepel(GS2U_AttackOffsetEffect msg)
        {
            GS2U_AttackResultEx res = new GS2U_AttackResultEx();
            res.offsetEffect = msg;
            if (owner != null && owner.pfsm != null && owner.fsm != null && owner.pfsm.TryTransTo((uint)RoleState.Repel, res) &&
                !m_owner.IsXState(EntityState.Dead) && !m_owner.IsXState(EntityState.Sleep))
            {
                owner.fsm.TransTo((uint)EntityState.Idle, null);
            }
        }

        /// <summary>
        /// Same steps as YieldExcuteCatch, reached from DisplayOffsetEffect.
        /// </summary>
        private void ExcuteCatch(GS2U_AttackOffsetEffect msg)
        {
            GS2U_AttackResultEx res = new GS2U_AttackResultEx();
            res.offsetEffect = msg;
            if (owner != null && owner.pfsm != null && owner.fsm != null && owner.pfsm.TryTransTo((uint)RoleState.Catch, res) &&
                !m_owner.IsXState(EntityState.Dead) && !m_owner.IsXState(EntityState.Sleep))
            {
                owner.fsm.TransTo((uint)EntityState.Idle, null);
            }
        }
    }
}

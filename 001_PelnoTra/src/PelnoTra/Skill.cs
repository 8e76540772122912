/*
 * Client-side model of one skill cast: its network results, its ordered chain of states, its
 * timing and its sound and camera feedback. A pooled Skill is prepared by Initialize and
 * BindObject, and SendRequest sends the cast to the server. SetTargets and PushReceivedResult
 * store the server's target and damage messages and pass them on to the current and previous
 * SkillState. Tick advances the states in list order and ends the owner's UseSkill state when the
 * summed state periods or the animation length run out. Uninitialize or Destroy then return the
 * object to a spare state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelroTo;
using PelroTo.VFX;
using Database;
using Network;
using Network.Messages;
using PelnoTra;

namespace PelnoTra
{

    //
    // number values to be handled after recv
    //
    public class GS2U_AttackResultHandled: GS2U_AttackResult
    {
        /// <summary>
        /// Index fields default to -1, and the extra damage fields to 0, because the constructor
        /// sets only the two indexes and copies the message fields; the remaining values are filled
        /// in later.
        /// </summary>
        public int m_userLifeIndex = -1;
        public int m_targetLifeIndex = -1;
        public int m_bhp_disPer = 0;
        public int m_ahp_disPer = 0;
        public int m_attackHpChange = 0;
        /// <summary>
        /// Holds one flag per damage entry, all starting false, so each entry can be marked once
        /// its result has played.
        /// </summary>
        public List<bool> m_resultPlay = new List<bool>();
        public List<int> m_realDamageHp = new List<int>();

        /// <summary>
        /// Copies every field of the received message onto this object, so code that takes a
        /// GS2U_AttackResult can use it unchanged while also carrying the two life indexes.
        /// </summary>
        public GS2U_AttackResultHandled(int userLifeIndex, int targetLifeIndex, GS2U_AttackResult msg) : base()
        {
            m_userLifeIndex = userLifeIndex;
            m_targetLifeIndex = targetLifeIndex;
            m_ahp_per = msg.m_ahp_per;
            m_arList = msg.m_arList;
            m_bhp_per = msg.m_bhp_per;
            m_damageHp = msg.m_damageHp;
            m_result = msg.m_result;
            m_serial = msg.m_serial;
            m_skillId = msg.m_skillId;
            m_targetCode = msg.m_targetCode;
            m_userCode = msg.m_userCode;
            m_diffHp = msg.m_diffHp;

            // A null or empty damage list leaves m_resultPlay empty. Three damage entries give
            // [false, false, false], matching index for index.
            if (msg.m_damageHp != null && msg.m_damageHp.Count > 0)
            {
                for (int i = 0; i < msg.m_damageHp.Count; ++i)
                {
                    m_resultPlay.Add(false);
                }
                // The list is built once to its final size, so spare capacity is released.
                m_resultPlay.TrimExcess();
            }
        }
    }

    //
    // result and state execution 
    //
    public class GS2U_AttackResultEx
    {
        /// <summary>
        /// Pairs a handled result with an optional offset effect and its execution counters.
        /// </summary>
        public GS2U_AttackResultHandled result;
        public GS2U_AttackOffsetEffect offsetEffect;
        /// <summary>
        /// Execution counter and flag that start at zero and false for each wrapper.
        /// </summary>
        public int excuted = 0;
        public bool offsetExcuted = false;

        public int attack_hpPercent = 0;
        public List<int> hp_percent = new List<int>();
    }

    //
    // cast skills
    //
    public class SkillCacheData
    {
        /// <summary>
        /// Serial and skill id of a cached cast, with its start time and a lifetime that defaults
        /// to 30.
        /// </summary>
        public uint m_serial;
        public uint m_skillId;
        public float m_start;
        public float m_period = 30f;
        public List<GS2U_AttackResultEx> m_atkResultCache;
    }
}
                                             

/////////////////////////
// class Skill 
/////////////////////////

namespace PelnoTra
{
    public partial class Skill
    {
        public class TargetResult
        {
            /// <summary>
            /// -1 means no target message has been stored yet. hasTResult tests for a value above
            /// zero.
            /// </summary>
            internal int _recvFrame = -1;
            internal ulong _userCode;
            internal uint _skillId;
            internal uint _instanceId;
            internal Vector2 _pos = Vector2.zero;   // auto servered position when target's position is invalid 
            /// <summary>
            /// Holds the list object taken from the last message, not a copy, so changes made
            /// through SendRequest show up here too.
            /// </summary>
            internal List<ulong> _targetCodeList;
            //
            // info of server delay. eg, charging 5s for prepare, 
            // server must take this time as delay. So, the client can make
            // a correct prepare. 
            //
            internal float _time;

            /// <summary>
            /// Fields are internal so that Skill's SetTargets methods can write them while other
            /// code reads them through the getters.
            /// </summary>
            public TargetResult()
            {
            }

            public int recvFrame
            {
                get
                {
                    return this._recvFrame;
                }
            }

            public ulong userCode
            {
                get
                {
                    return this._userCode;
                }
            }

            public uint skillId
            {
                get
                {
                    return this._skillId;
                }
            }

            public uint instanceId
            {
                get
                {
                    return this._instanceId;
                }
            }

            public Vector2 pos
            {
                get
                {
                    return this._pos;
                }
            }

            public List<ulong> targetCodeList
            {
                get
                {
                    return this._targetCodeList;
                }
            }

            public float time
            {
                get
                {
                    return this._time;
                }
            }

            /// <summary>
            /// Returns every field to the empty state, including recvFrame -1, so a pooled Skill
            /// reports no target result after Uninitialize.
            /// </summary>
            public void Clear()
            {
                this._recvFrame = -1;
                this._userCode = 0;
                this._skillId = 0;
                this._instanceId = 0;
                this._pos = Vector2.zero;
                this._targetCodeList = null;
                this._time = 0;
            }
        };

        /// <summary>
        /// One received damage message stamped with the frame it arrived on.
        /// </summary>
        public class NumericalResult
        {
            public int recvFrame;
            public GS2U_AttackResultEx data;
        };
        
        /// <summary>
        /// 0 marks an unused instance id. Uninitialize writes it back when the Skill returns to the
        /// pool.
        /// </summary>
        public const uint InvalidInstanceId = 0;
        public const uint InvalidSpellTime = 0;



        /// <summary>
        /// Destination for shift skills. SendRequest sends a shift request only when this has a
        /// value.
        /// </summary>
        public Vector2? m_toPosition = null;

        /// <summary>
        /// Records whether the last SendRequest actually sent a message.
        /// </summary>
        public bool m_isSkillUseSucc = false;
        /// <summary>
        /// Pool flag: true while this object is free for reuse, false from Initialize until
        /// Uninitialize.
        /// </summary>
        bool m_spare = true;
        SkillProtoClient m_skillDef = null;
        TargetResult m_targetResult = new TargetResult();
        List<NumericalResult> m_numericalResults = new List<NumericalResult>();
        /// <summary>
        /// Server serial of this cast. The owner's UseSkill and Prepare states are matched against
        /// it.
        /// </summary>
        uint m_instId = InvalidInstanceId;
        int m_createFrame = 0;
        /// <summary>
        /// Counts ticks from 0. A negative value means deletion right away, and MarkToDelete
        /// restarts it at 1600.
        /// </summary>
        int m_liveFrame = 0;
        bool m_linkToAction = false;
        Character m_owner = null;
        Character m_target = null;
        Transform m_targetRef = null;
        /// <summary>
        /// Position in m_statesList of the state now running. Tick advances it when a state
        /// finishes.
        /// </summary>
        int m_stateIndex = 0;
        SkillState m_stateCurr = null;
        SkillState m_statePrev = null;
        int m_hitCount = 0;

        float m_currFsmTime = 0f;
        /// <summary>
        /// Time limit before Tick ends the UseSkill state. It stays 10 until AddupFsmPeriod
        /// replaces it with the sum of the state periods.
        /// </summary>
        float m_fsmPeriod = 10f;

        /// <summary>
        /// Queue of callbacks that QueueAction adds to; cleared on Uninitialize and Destroy.
        /// </summary>
        Queue<Func<bool>> m_actionList = new Queue<Func<bool>>();
        List<SkillState> m_statesList = new List<SkillState>();


        /// <summary>
        /// Elapsed time and limit for the animation-stop check in Tick. A limit of 0 turns the
        /// check off.
        /// </summary>
        float m_animCurrTime = 0f;
        float m_animLength = 0f;
        /// <summary>
        /// Set by BreakSkill when a break matches this cast.
        /// </summary>
        bool m_isBreakFromSever = false;

        bool m_isAlreadyOnHit = false;

        public List<uint> m_vfxIds = new List<uint>();

        /// <summary>
        /// Constructing a Skill sets the same fields that reusing a pooled one through Initialize
        /// does.
        /// </summary>
        public Skill(uint instId, SkillProtoClient skillDef)
        {
            Initialize(instId, skillDef);
        }

        public bool isSpare
        {
            get
            {
                return m_spare;
            }

            set
            {
                m_spare = value;
            }
        }

        public bool isAlreadyOnHit
        {
            get
            {
                return this.m_isAlreadyOnHit;
            }
        }

        public bool isBreakFromSever
        {
            get
            {
                return this.m_isBreakFromSever;
            }
        }

        public Character owner
        {
            get
            {
                return this.m_owner;
            }

            // The owner can be set only once: later assignments are ignored until Uninitialize
            // sets it back to null.
            set
            {
                if (this.m_owner == null)
                {
                    this.m_owner = value;
                }
            }
        }

        public SkillProtoClient skillDef
        {
            get
            {
                return this.m_skillDef;
            }
        }

        public bool hasTResult
        {
            // True once either SetTargets overload has stamped a frame number above zero.
            get
            {
                return this.m_targetResult.recvFrame > 0;
            }
        }

        public TargetResult targetResult
        {
            get
            {
                return this.m_targetResult;
            }
        }

        public GS2U_AttackResultEx numericalResult
        {
            get
            {
                // First received damage result, or null before any arrives.
                return this.m_numericalResults.Count <= 0 ? null : this.m_numericalResults[0].data;
            }
        }

        public List<NumericalResult> numericalResults
        {
            get
            {
                return this.m_numericalResults;
            }
        }
        
        public int numericalResultCount
        {
            get
            {
                return this.m_numericalResults.Count;
            }
        }

        public Character target
        {
            // Resolves the character lazily from the stored transform through its EntityComponent.
            // Unity's null check also treats a destroyed transform as null, and that case clears
            // the cached character.
            get
            {
                if (m_targetRef != null)
                {
                    if (m_target == null)
                    {
                        EntityComponent ec = m_targetRef.GetComponent<EntityComponent>();
                        m_target = ec.owner as Character;
                    }
                }
                else
                {
                    m_target = null;
                }

                return m_target;
            }

            set
            {
                // Keeps both the character and its transform so the getter can notice when the
                // target's object is gone.
                if (value != null)
                {
                    m_targetRef = value.transform;
                    m_target = value;
                }
                else
                {
                    m_target = null;
                    m_targetRef = null;
                }
            }
        }

        public uint instId
        {
            get
            {
                return this.m_instId;
            }
        }

        public int liveFrame
        {
            get
            {
                return this.m_liveFrame;
            }
        }

        public uint skillId
        {
            // Reads through skillDef, so it needs a bound definition and is not usable after
            // Uninitialize.
            get
            {
                return this.skillDef.m_skillID;
            }
        }

        public bool isDeleted
        {
            // Only MarkToDeleteImmediately makes this true, by setting liveFrame to -1.
            get
            {
                return this.m_liveFrame < 0;
            }
        }

        public bool linkToAction
        {
            get
            {
                return this.m_linkToAction;
            }
        }

        public int hitCount
        {
            get
            {
                return this.m_hitCount;
            }
            set
            {
                this.m_hitCount = value;
            }
        }

        public SkillState currState
        {
            get
            {
                return this.m_stateCurr;
            }
        }

        public SkillState prevState
        {
            get
            {
                return this.m_statePrev;
            }
        }

        public List<SkillState> statesList
        {
            get
            {
                return this.m_statesList;
            }
        }

        /// <summary>
        /// Prepares the object for a new cast: ticks restart from 0, the creation frame is recorded
        /// and the pool flag is cleared.
        /// </summary>
        public void Initialize(uint instId, SkillProtoClient skillDef)
        {
            this.m_liveFrame = 0;
            this.m_createFrame = UnityEngine.Time.frameCount;
            this.m_instId = instId;
            this.m_skillDef = skillDef;
            this.m_spare = false;
        }

        /// <summary>
        /// Resets every field to its pooled value: no definition, owner or target, no results, no
        /// states, and default timing values, so the object can be given out again.
        /// </summary>
        public void Uninitialize()
        {
            this.m_toPosition = null;
            this.m_isSkillUseSucc = false;

            this.m_spare = true;
            this.m_skillDef = null;
            this.m_instId = Skill.InvalidInstanceId;
            this.m_createFrame = 0;
            this.m_liveFrame = 0;
            this.m_linkToAction = false;
            this.m_owner = null;
            this.m_target = null;
            this.m_targetRef = null;

            this.m_targetResult.Clear();
            this.m_numericalResults.Clear();
            this.m_actionList.Clear();
            this.m_statesList.Clear();

            this.m_stateIndex = 0;
            this.m_stateCurr = null;
            this.m_statePrev = null;
            this.m_hitCount = 0;

            this.m_currFsmTime = 0f;
            this.m_fsmPeriod = 10f;
            this.m_animCurrTime = 0f;
            this.m_animLength = 0f;

            this.m_vfxIds.Clear();
            this.m_isBreakFromSever = false;
            this.m_isAlreadyOnHit = false;
        }

        /// <summary>
        /// A length of 0 or less is taken as "compute it": the length then comes from
        /// GetAnimationTime for the given state, as Tick's animation-stop check uses it.
        /// </summary>
        public void ResetAnimationLength(SkillState skillState, float animLen = 0f)
        {
            if (animLen <= 0f)
            {
                this.m_animLength = GetAnimationTime(skillState);
            }
            else
            {
                // animation time should set to skills.xml:global_cd
                this.m_animLength = animLen;
            }
        }

        /// <summary>
        /// Checks the type of the state that is running now. IsSpell instead checks the skill
        /// definition.
        /// </summary>
        public bool IsSpellState()
        {
            return this.currState is Spell;
        }

        //
        // facility method 
        //
        public void BindObject(Character owner, Character target, bool bindAction = true)
        {
            this.owner = owner;       
            this.target = target;
            this.m_linkToAction = bindAction;
            this.statesList.ForEach(delegate(SkillState state) {
                state.Initial();
            });
        }

        public void InsertState(SkillState state)
        {
            this.m_statesList.Add(state);
        }

        /// <summary>
        /// Returns 0 when there is no target list or the index is past its end. With [A, B], index
        /// 1 gives B and index 2 gives 0.
        /// </summary>
        public ulong GetTargetCodeFromServer(int index = 0)
        {            
            var res = this.targetResult;
            if (res != null && res.targetCodeList != null && index < res.targetCodeList.Count)
            {
                return res.targetCodeList[index];
            }

            return 0;
        }

        /// <summary>
        /// Result of the effect received, by index 
        /// </summary>
        /// <param name="index">The index to search in the Numerical results</param>
        public GS2U_AttackResultEx GetNResult(int index)
        {
            // Out-of-range indexes, negative ones included, return null instead of throwing.
            return index >= this.m_numericalResults.Count || index < 0 ? null : this.m_numericalResults[index].data;
        }

        /// <summary>
        /// Search for nResult by the target code property in the numerical results 
        /// </summary>
        /// <param name="targetCode">The target code from the server response</param>
        /// <returns>Numerical result object or null</returns>
        public GS2U_AttackResultEx GetNResultByCode(ulong targetCode)
        {
            // Returns the first result whose target code matches, so with duplicate codes the
            // earlier arrival wins.
            var index = this.m_numericalResults.FindIndex(r => r.data.result.m_targetCode == targetCode);
            if(index != -1)
            {
                return this.m_numericalResults[index].data;
            }
            return null;
        }

        public void SendSkillSecond()
        {
            // Only a local owner with a live target sends a follow-up hit.
            if (this.owner.IsLocal() && this.target != null)
            {
                // 用于第二，第三下技能的单独协议
                GS2U_UseSkillToObject msg = new GS2U_UseSkillToObject();
                msg.m_targetCodeList = new List<ulong>();
                msg.m_skillId = this.skillId;
                msg.m_serial = this.instId;
                msg.m_time = 0;

                // When the combat helper finds no target list, only the current target is sent.
                // Otherwise every matched character's code goes into the list.
                List<Character> targets = CombatUtil.MatchSkillTarget(this.owner, this.target, this.skillDef);
                if (targets != null)
                {
                    for (int i = 0; i < targets.Count; ++i)
                    {
                        msg.m_targetCodeList.Add(targets[i].code);
                    }
                }
                else
                {
                    msg.m_targetCodeList.Add(this.target.code);
                }

                // isFirstSendSkill is false here, so the targets are stored without starting the
                // global cooldown or notifying states, and the request is then sent.
                this.SetTargets(msg, false);
                this.SendRequest();
            }
        }
        
       /// <summary>
       /// Send a request, this method should only be used directly only when SkillManager.UseSkillToObject 
       /// somehow not have been called first. If you want to change the target but the skill id must stay
       /// still, then you should also called the next method, SetTarget.
       /// </summary>
       /// <returns>If the request has been sent </returns>
        public bool SendRequest()
        {
            // Remote characters never send. The method returns false and m_isSkillUseSucc is not
            // changed.
            if (!this.owner.IsLocal())
            {
                return false;
            }
			
            bool usingSkill = false;
            // Skills without a Sprint state send a normal use message. Skills with one need
            // m_toPosition and send a shift message.
            if (!this.ContainState<Sprint>())
            {
                if (!Singleton<SkillManager>.Instance.IsSkillNeedMainlyTarget(this.skillDef.m_skillID))
                {
                    if (this.m_targetResult.targetCodeList != null && this.m_targetResult.targetCodeList.Count > 0)
                    {
                        // This changes the stored list in place, and that is the same list object
                        // kept in targetResult. With [A, B, C], the server gets [B, C] and
                        // targetResult shows [B, C] afterwards.
                        this.m_targetResult.targetCodeList.RemoveAt(0);    // remove main target
                    }
                }


                C2S_PlayerUseSkill msg = new C2S_PlayerUseSkill();
                msg.m_code = this.owner.code;
                msg.m_skillId = this.skillId;
                msg.m_serial = this.instId;
                msg.m_targetCodeList = this.m_targetResult.targetCodeList;
                Networker.Instance.SendMessage(msg);
                usingSkill = true;
            }
            else
            {
                // A Sprint skill with no destination sends nothing, and usingSkill stays false.
                if (m_toPosition != null)
                {
                    C2S_PlayerUseShiftSkill msg = new C2S_PlayerUseShiftSkill();
                    msg.m_code = this.owner.code;
                    msg.m_skillId = this.skillId;
                    msg.m_serial = this.instId;
                    msg.m_targetCodeList = this.m_targetResult.targetCodeList;
                    msg.m_x = m_toPosition.Value.x;
                    msg.m_y = m_toPosition.Value.y;
                    Networker.Instance.SendMessage(msg);
                    usingSkill = true;
                }
            }

            // The skill component starts waiting for the cooldown only after a message has
            // actually gone out.
            if (usingSkill)
            {
                SkillComponent skillComponent = this.owner.GetSkillCompent();
                if (skillComponent != null)
                {
                    skillComponent.SetSkillWaitCD(this.skillId);
                }
            }

            m_isSkillUseSucc = usingSkill;
            return usingSkill;
        }
        
        /// <summary>
        /// Skill for user to target, with target codes 
        /// </summary>
        /// <param name="msg">The response message from server</param>
        /// <param name="isFirstSendSkill">The first skill shift</param>
        /// <returns>Bool Value</returns>
        public bool SetTargets(GS2U_UseSkillToObject msg, bool isFirstSendSkill = true)
        {

            // Stamps the current frame so hasTResult becomes true, and restarts the state-chain
            // timer.
            this.m_targetResult._recvFrame = UnityEngine.Time.frameCount;
            this.m_targetResult._instanceId = msg.m_serial;
            this.m_targetResult._skillId = msg.m_skillId;
            this.m_targetResult._userCode = msg.m_userCode;
            this.m_targetResult._targetCodeList = msg.m_targetCodeList;
            this.m_targetResult._time = msg.m_time;
            this.m_currFsmTime = 0;

            // Only the first send starts the global cooldown, notifies the current and previous
            // states and runs DoActions. Follow-up hits from SendSkillSecond just record targets.
            if (isFirstSendSkill)
            {
                SetGlobalCD();
                OnTargetResultRecv();
                DoActions();
            }

            return true;
        }

        /// <summary>
        /// An other skill send method for attacking an area
        /// </summary>
        /// <param name="msg">skill response message from server </param>
        /// <returns>bool value</returns>
        public bool SetTargets(GS2U_UseSkillToPos msg)
        {
            // Area version: stores the server position in _pos and always takes the first-send
            // path, with global cooldown, state notifications and DoActions.
            this.m_targetResult._recvFrame = UnityEngine.Time.frameCount;
            this.m_targetResult._instanceId = msg.m_serial;
            this.m_targetResult._skillId = msg.m_skillId;
            this.m_targetResult._userCode = msg.m_userCode;
            this.m_targetResult._targetCodeList = msg.m_targetCodeList;
            this.m_targetResult._pos.x = msg.m_x;
            this.m_targetResult._pos.y = msg.m_y;
            this.m_currFsmTime = 0;
            SetGlobalCD();
            OnTargetResultRecv();
            DoActions();
            return true;
        }

        public void SetIsAlreadyOnHitTrue()
        {
            this.m_isAlreadyOnHit = true;
        }

        /// <summary>
        /// A null result is dropped. The index passed to the states is the count before adding, so
        /// it is the new entry's position: the third result gets index 2.
        /// </summary>
        public void PushReceivedResult(GS2U_AttackResultEx result)
        {
            if (m_numericalResults != null && result != null)
            {
                NumericalResult data = new NumericalResult();
                data.recvFrame = UnityEngine.Time.frameCount;
                data.data = result;
                var index = this.m_numericalResults.Count;
                this.m_numericalResults.Add(data);
                OnNumericalResultRecv(index);
                DoActions();
            }
        }

        /// <summary>
        /// Forwarded only to the state now running. It is lost if no state has been enabled.
        /// </summary>
        public void PushReceivedEffect(GS2U_AttackOffsetEffect effect)
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnReceivedEffect(effect);
            }
        }

        /// <summary>
        /// Runtime type test against each queued state. Used by SendRequest to choose between the
        /// normal and shift request.
        /// </summary>
        public bool ContainState<T>()
        {
            for (int i = 0; i < m_statesList.Count; ++i)
            {
                if (m_statesList[i] is T)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sets liveFrame to -1, so isDeleted becomes true and Tick stops counting frames. The link
        /// to the action is cut as well.
        /// </summary>
        public void MarkToDeleteImmediately()
        {
            this.m_liveFrame = -1;
            this.m_linkToAction = false;
        }

        public void MarkToDelete()
        {
            // Unlike the immediate version, isDeleted stays false: frames keep counting up from
            // 1600, and only the action link is dropped.
            this.m_liveFrame = 1600;
            this.m_linkToAction = false;
        }

        public void Tick(float deltaTime)
        {
            
            // Frame counting stops at -1, so a skill marked for deletion right away stays deleted.
            if (this.m_liveFrame >= 0)
            {
                ++this.m_liveFrame;
            }

            if (this.linkToAction)
            {
                // The first enable on a fresh chain also replaces the default 10 second limit with
                // the sum of all state periods.
                if (m_stateCurr == null)
                {
                    this.m_stateCurr = this.GetCurrState();
                    if (this.m_stateCurr != null)
                    {
                        this.m_stateCurr.OnEnable();
                        this.AddupFsmPeriod();
                    }
                }
                if (this.m_stateCurr != null)
                {
                    // At most one finished state is left per tick. The next state in the list is
                    // enabled and gets this tick's OnTick.
                    if (this.m_stateCurr.IsFinish())
                    {
                        this.m_stateCurr.OnDisable();
                        this.m_statePrev = this.m_stateCurr;
                        ++this.m_stateIndex;
                        this.m_stateCurr = this.GetCurrState();
                        if (this.m_stateCurr != null)
                        {
                            this.m_stateCurr.OnEnable();
                        }
                        else
                        {
                            // After the last state finishes, Tick returns at once. That tick adds
                            // nothing to the timer and skips the animation-stop check; later ticks
                            // run them again with no current state.
                            this.m_stateCurr = null;
                            return;
                        }
                    }                    

                    this.m_stateCurr.OnTick(deltaTime);                    
                }
            }
            else
            {
                // When the skill is cut from the action, the running state is disabled once and
                // not restarted.
                if (this.m_stateCurr != null)
                {
                    this.m_stateCurr.OnDisable();
                    this.m_stateCurr = null;
                }
            }

            this.m_currFsmTime += deltaTime;
            if (this.owner != null && this.owner.fsm != null)
            {
                // Timeout: after the summed period, for example 0.5 + 1.2 + 0.3 = 2.0 seconds, the
                // owner's UseSkill state for this instance is ended. Its states are disabled, the
                // skill is marked for delayed deletion and its bound VFX are detached.
                if (this.m_currFsmTime > this.m_fsmPeriod)
                {
                    UseSkill state = this.owner.fsm.GetCurrentState() as UseSkill;
                    if (state != null && state.skillInstanceId == this.instId)
                    {
                        if (m_stateCurr != null)
                            this.m_stateCurr.OnDisable();

                        this.MarkToDelete();
                        state.FinishTransition();

                        for (int i = 0; i < this.m_vfxIds.Count; ++i)
                        {
                            this.owner.vfxPlayer.SeparateBindedVFXId(this.m_vfxIds[i]);
                        }

                        this.m_vfxIds.Clear();
                    }
                }
            }

            #region  UseSkillState stop

            // Once the animation limit passes and the owner is still in this instance's UseSkill,
            // the owner goes back to a looping battleready clip, or idle if that clip is missing.
            // The limit is set to 0 so this runs once.
            if (this.m_animLength != 0f)
            {
                if (this.m_animCurrTime > this.m_animLength && this.owner.fsm != null)
                {
                    UseSkill state = this.owner.fsm.GetCurrentState() as UseSkill;
                    if (state != null && state.skillInstanceId == this.instId)
                    {
                        string actionName = null;
                        if (this.owner.animation.HasClip("battleready"))
                            actionName = "battleready";
                        else
                            actionName = "idle";
                        string busyActionName = this.owner.animation.GetCurrentPlayingAnimation();
                        // Skips replaying the idle pose when it is already playing, so the loop is
                        // not restarted.
                        if (busyActionName != actionName)
                            this.owner.Play(actionName, UnityEngine.WrapMode.Loop);

                        this.m_animLength = 0f;
                    }
                }

                // ResetAnimationLength does not reset this timer, so it keeps running across
                // length changes.
                this.m_animCurrTime += deltaTime;
            }
            #endregion
        }

        private SkillState GetCurrState()
        {
            // Returns null once the index is past the last state, which ends the chain.
            SkillState state = null;
            if (this.m_stateIndex < this.m_statesList.Count)
            {
                state = this.m_statesList[this.m_stateIndex];
            }
            return state;
        }

        // return true when the skill is ready to delete.
        public bool FsmTimeEnd()
        {
            // Strictly greater than: with BreakSkill's period of 0, any positive elapsed time
            // counts as ended.
            return this.m_currFsmTime > this.m_fsmPeriod;
        }

        /// <summary>
        /// Ends the owner's UseSkill state for this instance, like the timeout in Tick, but does
        /// not mark the skill for deletion or detach its VFX.
        /// </summary>
        public void StopUseSkillState()
        {
            if (this.owner != null && this.owner.fsm != null)
            {
                UseSkill state = this.owner.fsm.GetCurrentState() as UseSkill;
                if (state != null && state.skillInstanceId == this.instId)
                {
                    if (m_stateCurr != null)
                        this.m_stateCurr.OnDisable();
                    state.FinishTransition();
                }
            }
        }

        public virtual void OnCreate()
        {
        }

        public virtual void OnUpdate(float deltaTime)
        {
        }

        /// <summary>
        /// OnBegin, OnMissile, OnHit and OnEnd forward animation events to the running state only.
        /// They do nothing while no state is active.
        /// </summary>
        public virtual void OnBegin()
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnBegin();
            }
        }

        public virtual void OnMissile(int index)
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnMissile(index);
            }
        }

        public virtual void OnHit(int index)
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnHit(index);
            }
        }
        
        public virtual void OnEnd()
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnEnd();
            }
        }

        /// <summary>
        /// Both the running state and the one before it hear about targets, so a state that has
        /// just finished can still react.
        /// </summary>
        protected virtual void OnTargetResultRecv()
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnTargetResultRecv();
            }
            if (m_statePrev != null)
            {
                m_statePrev.OnTargetResultRecv();
            }
        }

        protected virtual void OnNumericalResultRecv(int index)
        {
            // A result can arrive before Tick has enabled any state. In that case the current and
            // previous states are looked up here so neither misses it. The current state is not
            // enabled here.
            if (m_stateCurr == null)
            {
                m_stateCurr = GetCurrState();
            }

            if (m_statePrev==null && m_stateCurr != null)
            {
                m_statePrev = GetPrevState(m_stateCurr);
            }
            
            if (m_stateCurr != null)
            {
                m_stateCurr.OnNumericalResultRecv(index);
            }
            if (m_statePrev != null)
            {
                m_statePrev.OnNumericalResultRecv(index);
            }
        }

        protected virtual void OnDestroy()
        {

        }


        /// <summary>
        /// VFX bindings are detached while the owner is still known, then SkillFactory receives
        /// this Skill, and the lists and target are cleared.
        /// </summary>
        public void Destroy()
        {
            OnDestroy();

            // remain in vfx components and vfxplayer  
            if (this.m_vfxIds != null && this.owner != null
                && this.owner.vfxPlayer != null)
            {
                VFXPlayer vfx = this.owner.vfxPlayer;
                if (vfx != null)
                {
                    for (int i = 0; i < this.m_vfxIds.Count; ++i)
                    {
                        vfx.SeparateBindedVFXId(this.m_vfxIds[i]);
                    }
                }
            }
            
            SkillFactory.DestorySkill(this);
            this.m_vfxIds.Clear();
            this.m_numericalResults.Clear();
            this.m_actionList.Clear();
            this.m_statesList.Clear();
            this.target = null;
        }

        /// <summary>
        /// Stops the VFX but keeps their ids, unlike Destroy and the timeout, which detach them and
        /// clear the list.
        /// </summary>
        public void DestroySkillStateAndVfx()
        {
            if (m_stateCurr != null)
            {
                m_stateCurr.OnDisable();
            }
            //stop VFX
            VFXPlayer vfx = this.owner.vfxPlayer;
            if (vfx != null)
            {
                for (int i = 0; i < this.m_vfxIds.Count; ++i)
                {
                    vfx.Stop(this.m_vfxIds[i]);
                }
            }
        }

        public void ResetCurrFsmTime()
        {
            m_currFsmTime = 0;
        }

        /// <summary>
        /// Setting 0 makes FsmTimeEnd and the timeout in Tick fire on the next tick with positive
        /// elapsed time.
        /// </summary>
        public void ResetCurrFsmPeriod( float period )
        {
            m_fsmPeriod = period;
        }

        /// <summary>
        /// Sums every queued state's period, not only the remaining ones. For example 0.5, 1.2 and
        /// 0.3 give 2.0 seconds.
        /// </summary>
        void AddupFsmPeriod()
        {
            m_fsmPeriod = 0;
            for (int i = 0; i < m_statesList.Count; ++i)
            {
                m_fsmPeriod += m_statesList[i].period;
            }
        }

        /// <summary>
        /// Returns the state just before the given one in list order, or null if it is first or not
        /// in the list.
        /// </summary>
        public SkillState GetPrevState(SkillState state)
        {
            SkillState ret = null;
            SkillState last = null;
            for (var i = 0; i < m_statesList.Count; ++i)
            {
                var s = m_statesList[i];
                if (state == s)
                {
                    ret = last;
                    break;
                }

                last = s;
            }

            return ret;
        }

        /// <summary>
        /// Plays only while linked to the action. Speed comes from GetAnimationSpeed and is
        /// returned, or 1 when nothing played.
        /// </summary>
        public float PlayAnimation(SkillState skillState, string name, UnityEngine.WrapMode mode = WrapMode.Once)
        {
            float speedScale = 1f;
            if (this.linkToAction)
            {
                speedScale = GetAnimationSpeed(name, skillState);
                this.m_owner.animation.Play(name, mode, true, 0.1f, speedScale);
            }

            return speedScale;
        }

        /// <summary>
        /// A positive actionTime stretches the clip to that duration: a 1.2 second clip with
        /// actionTime 0.6 gets speed 2.0. Otherwise the speed comes from GetAnimationSpeed.
        /// </summary>
        public float PlayAnimationWithCustomSpeedScale(SkillState skillState, 
            string name, 
            WrapMode mode = WrapMode.Once, 
            float actionTime = 0f)
        {
            float speedScale = 1f;
            if (this.linkToAction && owner != null && owner.animation != null && skillDef != null)
            {
                if (actionTime > 0f)
                {
                    speedScale = this.owner.animation.GetClipLength(name) / actionTime;
                }
                else
                {
                    speedScale = GetAnimationSpeed(name, skillState);
                }

                this.owner.animation.Play(name, mode, true, 0.1f, speedScale);
            }

            return speedScale;
        }

        /// <summary>
        /// global cd
        /// </summary>
        public void SetGlobalCD()
        {
            // Only the local player starts the global cooldown, and never for immediate or trigger
            // skills. global_cd is in milliseconds, so 1500 becomes 1.5 seconds before the owner's
            // minimum interval rule is applied.
            if (this.owner != null && this.owner.IsLocalPlayer() && !SkillManager.Instance.IsImmediateSkill(this.m_skillDef) &&!SkillManager.Instance.IsTriggerSkill(this.m_skillDef))
            {
                LocalPlayer localPlayer = this.owner as LocalPlayer;
                if (localPlayer.skills != null)
                {
                    localPlayer.skills.SetGlobalCD(this.owner.GetMinAttackIntervalTime(this.m_skillDef.m_globalCD / 1000f));//外功技能的本地预测
                }
            }
        }

        /// <summary>
        /// Each queued action runs through DoActions right away, as well as on later result
        /// arrivals.
        /// </summary>
        public void QueueAction(Func<bool> action)
        {
            this.m_actionList.Enqueue(action);
            this.DoActions();
        }

        public void BreakSkill()
        {
            // Does nothing for a missing, modelless or dead owner.
            if (this.owner == null || this.owner.model == null || this.owner.IsDead())
            {
                return;
            }

            EntityFState state = this.owner.fsm.GetCurrentState();
            UseSkill usingSkillState = state as UseSkill;
            Prepare preparingSkillState = state as Prepare;

            // Takes the instance id from whichever of Prepare or UseSkill is the owner's current
            // state. It stays 0 when the owner is in neither.
            uint usingSkillInstanceId = 0;
            if (preparingSkillState != null)
            {
                usingSkillInstanceId = preparingSkillState.skillInstanceId;
            }

            if (usingSkillState != null)
            {
                usingSkillInstanceId = usingSkillState.skillInstanceId;
            }

            if (this.instId == usingSkillInstanceId)
            {
                // On a match, the running state is finished and the period is set to 0, so the
                // next Tick takes the timeout path and ends the UseSkill state.
                this.m_isBreakFromSever = true;

                if (this.currState != null)
                {
                    this.currState.FinishState();
                }

                this.ResetCurrFsmPeriod(0);
            }
        }

        public bool IsSpell()
        {
            return this.skillDef.m_skillType == SkillType.Spell;
        }

        // 技能攻击音效
        public void PlayerAttackSound()
        {
            if (this.owner != null && this.owner.IsLocalPlayer() && this.owner.props != null && skillDef != null && skillDef.m_isNeedAtSound == 0)
            {
                // Plays only when no UNORMAL-tagged sound is playing. Besides that it needs a
                // local player and an m_isNeedAtSound of 0.
                uint n = UniSoundSystem.sharedInstance.GetTaggedItemCount((uint)ESfxPlayTag.UNORMAL);
                if (n == 0)
                {
                    // 根据职业随机播放职业的攻击音效
                    int nCareer = this.owner.props.GetBaseProp<int>(RolebaseAttribute.Career);

                    // 随机出来的数值跟配置的进行比较，小于配置值才可以播放音效
                    Database.GlobalSetup globalRrlSe = Database.GlobalSetup.Get("player_atksound");
                    if (globalRrlSe != null)
                    {
                        float roll1 = globalRrlSe.setpara.Get<float>(0);
                        // Unity's integer Random.Range excludes its maximum, so this gives 0.1 to
                        // 0.9 in steps of 0.1. With a setting of 0.3, three of the nine values
                        // play the sound.
                        float roll2 = UnityEngine.Random.Range(1, 10) / 10.0f;
                        if (roll2 <= roll1)
                        {
                            Vector3 v3Pos = this.owner.transform.position;
                            string strSE = EventSound.GetAttackSoundPath(nCareer);
                            UniSoundSystem.sharedInstance.PostSFX3d(strSE, ref v3Pos, 0.0f);
                        }
                    }
                }
            }
        }

        // 蓄力音效
        public bool PlayChargeSound(float speedScale = 1)
        {
            // The charge cue plays when the tagged count is below the tag's value or the owner is
            // local, and only at default model detail. The delay is SecTick times the configured
            // ChargeDelay.
            if (this.owner.transform != null && !string.IsNullOrEmpty(this.skillDef.m_sfxCfg.ChargeSound))
            {
                uint n = UniSoundSystem.sharedInstance.GetTaggedItemCount((uint)ESfxPlayTag.Charge);
                if (n < (uint)ESfxPlayTag.Charge || this.owner.IsLocal())
                {
                    Vector3 v3Pos = this.owner.transform.position;
                    if(this.owner.modelLOD == ModelLODLevel.Default)
                        return UniSoundSystem.sharedInstance.PostSFX3d(this.skillDef.m_sfxCfg.ChargeSound, ref v3Pos, SkillSfxCfg.SecTick * this.skillDef.m_sfxCfg.ChargeDelay, speedScale, (uint)ESfxPlayTag.Charge);
                }
            }

            return false;
        }

        // 出手音效
        public bool PlayActionSound(float speedScale = 1)
        {
            // The attack sound gets its own chance on every action sound, before the skill's own
            // action cue.
            PlayerAttackSound();

            if (this.owner.transform != null && !string.IsNullOrEmpty(this.skillDef.m_sfxCfg.ActionSound))
            {
                uint n = UniSoundSystem.sharedInstance.GetTaggedItemCount((uint)ESfxPlayTag.Action);
                // Like the other sounds, the tag value is used as the concurrency cap.
                if (n < (uint)ESfxPlayTag.Action || this.owner.IsLocal())
                {
                    Vector3 v3Pos = this.owner.transform.position;
                    if (this.owner.modelLOD == ModelLODLevel.Default)
                        return UniSoundSystem.sharedInstance.PostSFX3d(this.skillDef.m_sfxCfg.ActionSound, ref v3Pos, SkillSfxCfg.SecTick * this.skillDef.m_sfxCfg.ActionDelay, speedScale, (uint)ESfxPlayTag.Action);
                }
            }

            return false;
        }
        
        // 准备音效
        public bool PlayPrepareSound(float speedScale = 1)
        {
            // Same gate as the other cues, using the Prepare tag and PrepareDelay. Returns false
            // when the cue is empty or blocked.
            if (this.owner.transform != null && !string.IsNullOrEmpty(this.skillDef.m_sfxCfg.PrepareSound))
            {
                uint n = UniSoundSystem.sharedInstance.GetTaggedItemCount((uint)ESfxPlayTag.Prepare);
                if (n < (uint)ESfxPlayTag.Prepare || this.owner.IsLocal())
                {
                    Vector3 v3Pos = this.owner.transform.position;
                    if (this.owner.modelLOD == ModelLODLevel.Default)
                        return UniSoundSystem.sharedInstance.PostSFX3d(this.skillDef.m_sfxCfg.PrepareSound, 
                            ref v3Pos, 
                            SkillSfxCfg.SecTick * this.skillDef.m_sfxCfg.PrepareDelay, 
                            speedScale, 
                            (uint)ESfxPlayTag.Prepare);
                }
            }
            return false;
        }

        // 打出音效
        public bool PlayMissileSound(float speedScale = 1)
        {
            // Trigger skills never play the missile cue. Otherwise the gate matches the other
            // sound methods.
            if (this.owner.transform != null && !SkillManager.Instance.IsTriggerSkill(this.m_skillDef) && !string.IsNullOrEmpty(this.skillDef.m_sfxCfg.MissileSound))
            {
                uint n = UniSoundSystem.sharedInstance.GetTaggedItemCount((uint)ESfxPlayTag.Missile);
                if (n < (uint)ESfxPlayTag.Missile || this.owner.IsLocal())
                {
                    Vector3 v3Pos = this.owner.transform.position;
                    if (this.owner.modelLOD == ModelLODLevel.Default)
                        return UniSoundSystem.sharedInstance.PostSFX3d(this.skillDef.m_sfxCfg.MissileSound, ref v3Pos, SkillSfxCfg.SecTick * this.skillDef.m_sfxCfg.MissileDelay, speedScale, (uint)ESfxPlayTag.Missile);
                }
            }
            return false;
        }

        // 被击音效
        public bool PlayBeAtkSound(float speedScale = 1)
        {
            // Hit cue at the owner's position, limited by the BeAtk tag count unless the owner is
            // local.
            if (this.owner.transform != null && !string.IsNullOrEmpty(this.skillDef.m_sfxCfg.BeAtkSound))
            {
                uint n = UniSoundSystem.sharedInstance.GetTaggedItemCount((uint)ESfxPlayTag.BeAtk);
                if (n < (uint)ESfxPlayTag.BeAtk || this.owner.IsLocal())
                {
                    Vector3 v3Pos = this.owner.transform.position;
                    if (this.owner.modelLOD == ModelLODLevel.Default)
                        return UniSoundSystem.sharedInstance.PostSFX3d(this.skillDef.m_sfxCfg.BeAtkSound, ref v3Pos, SkillSfxCfg.SecTick * this.skillDef.m_sfxCfg.BeAtkDelay, speedScale, (uint)ESfxPlayTag.BeAtk);
                }
            }

            return false;
        }

        // 吸收音效
        public bool PlayAbsorbSound(float speedScale = 1)
        {
            // Absorb cue, using the same count-or-local gate and default-detail rule as the other
            // cues.
            if (this.owner.transform != null && !string.IsNullOrEmpty(this.skillDef.m_sfxCfg.AbsorbSound))
            {
                uint n = UniSoundSystem.sharedInstance.GetTaggedItemCount((uint)ESfxPlayTag.Absorb);
                if (n < (uint)ESfxPlayTag.Absorb || this.owner.IsLocal())
                {
                    Vector3 v3Pos = this.owner.transform.position;
                    if (this.owner.modelLOD == ModelLODLevel.Default)
                        return UniSoundSystem.sharedInstance.PostSFX3d(this.skillDef.m_sfxCfg.AbsorbSound, ref v3Pos, SkillSfxCfg.SecTick * this.skillDef.m_sfxCfg.AbsorbDelay, speedScale, (uint)ESfxPlayTag.Absorb);
                }
            }

            return false;
        }
        
        /// <summary>
        /// Shakes only when the owner or the given target is local. A shake id of 0 in the
        /// definition means no shake, and the result is 0.
        /// </summary>
        public int PlayCast_CameraShake(Character target)
        {
            if (VFXCameraShaker.Enabled)
            {
                if (this.owner.IsLocal() || (target != null && target.IsLocal()))
                {
                    if(skillDef.m_cast_shake != 0)
                    {
                        CameraShake shake = CameraShake.Get(skillDef.m_cast_shake);
                        if(shake != null)
                        {
                            return DoShake(shake);
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Hit version of the cast shake, reading m_hit_shake instead of m_cast_shake. It also
        /// checks the owner for null first.
        /// </summary>
        int PlayHit_CameraShake(Character target, int index = 0)
        {
            if (VFXCameraShaker.Enabled)
            {
                if ((this.owner != null && this.owner.IsLocal()) || (target != null && target.IsLocal()))
                {
                    if (skillDef.m_hit_shake != 0)
                    {
                        CameraShake shake = CameraShake.Get(skillDef.m_hit_shake);
                        if (shake != null)
                        {
                            return DoShake(shake);
                        }
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the scene's result, or 0 when the owner or its scene is missing.
        /// </summary>
        int DoShake(CameraShake shakeParam)
        {
            if (this.owner != null && this.owner.scene != null)
            {
                return this.owner.scene.DoCameraShake(shakeParam);
            }
            return 0;
        }


        /// <summary>
        /// Hit and cast VFX currently consist of the camera shake only.
        /// </summary>
        public void PlayHitVFX(Character target, int index = 0)
        {
            PlayHit_CameraShake(target);
        }

        public int PlayCastVFX(Character target)
        {
            return PlayCast_CameraShake(target);
        }


        public virtual float GetDurationTime(SkillState skillState)
        {
            return GetAnimationTime(skillState);
        }

        /// <summary>
        /// Base time is global_cd converted to seconds and passed through the owner's minimum
        /// interval rule, with 1 second used when that gives zero or less. After a Spell state,
        /// afterCast in milliseconds is used instead: 800 gives 0.8 seconds.
        /// </summary>
        public virtual float GetAnimationTime(SkillState skillState)
        {
            // 通用动作时间的计算，依赖于技能的global_cd配置
            float animationTime = 0;

            if (this.skillDef.m_globalCD >= 0)
            {
                animationTime = this.m_owner.GetMinAttackIntervalTime(this.m_skillDef.m_globalCD / 1000f);
                if (animationTime <= 0f)
                {
                    animationTime = 1f;
                }
            }

            if (skillState != null)
            {
                SkillState lastState = GetPrevState(skillState);
                if (lastState is Spell)
                {
                    animationTime = this.skillDef.m_afterCast / 1000f;
                }
            }

            return animationTime;
        }

        /// <summary>
        /// Returns 0 when the owner lacks the clip. Otherwise it is clip length over
        /// GetAnimationTime: a 2.0 second clip fitted to 1.5 seconds plays at about 1.33.
        /// </summary>
        public virtual float GetAnimationSpeed(string actionName, SkillState skillState)
        {
            float animSpeed = 0;
            if (!this.owner.animation.CheckAnimation(actionName))
            {
                return animSpeed;
            }
            float animationLength = this.m_owner.animation.GetClipLength(actionName);
            float time = GetAnimationTime(skillState);
            animSpeed = animationLength / time;
            return animSpeed;
        }

        /// <summary>
        /// trigger buff show time
        /// </summary>
        public virtual void OnTriggerBuffEffect()
        {
            // Triggers OnSkillHit buffs on the owner, then on each target code found in the scene.
            // Codes with no character or buff cache are skipped.
            if (owner == null || owner.buffCache == null || owner.scene == null)
            {
                return;
            }

            //self
            owner.buffCache.TriggerBuff(BuffShowTime.OnSkillHit, skillId);
            //target
            if (m_targetResult != null)
            {
                List<ulong> codeList = m_targetResult.targetCodeList;
                if(codeList != null)
                {
                    for (int i = 0; i < codeList.Count; ++i)
                    {
                        Character character = owner.scene.FindEntity(codeList[i]) as Character;
                        if (character == null || character.buffCache == null)
                        {
                            continue;
                        }
                        character.buffCache.TriggerBuff(BuffShowTime.OnSkillHit, skillId);
                    }
                }
            }
        }
    }
}

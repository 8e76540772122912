/*
 * Hierarchical finite state machine keyed by a struct ID. FSMState is a single state with
 * overridable enter, exit, update, init, destroy and transition-check hooks. FSM is itself a state
 * that owns child states, kept sorted by ID so that lookups use binary search. Each FSM.Update
 * either applies a pending goal state (Exit the old one, Enter the new one) or starts the default
 * state, then runs the current state's update and asks it through CheckTrans for the next ID,
 * which it queues as the new goal. Because FSM derives from FSMState, a machine can be nested as a
 * child state. Init must run, or a default must be set, before the first Update.
 */
using System;
using System.Collections.Generic;
namespace Common
{
    public class FSMState<ID> : IDisposable where ID : struct
    {
        #region vars
        /// <summary>
        /// Owning machine; it stays null until BindParent is called by AddState or by the parent's
        /// OnInit.
        /// </summary>
        protected FSM<ID> m_parent;
        protected ID m_id = new ID();
        #endregion

        public FSMState(ID _id)
        {
            m_id = _id;
        }

        #region Props
        ID Id
        {
            get { return m_id; }
        }

        Object parent
        {
            get { return m_parent; }
        }
        #endregion

        #region IDisposable 成员
        /// <summary>
        /// 析构本状态
        /// </summary>
        public virtual void Dispose()
        {
        }
        #endregion

        #region interface
        /// <summary>
        /// 进入指定状态
        /// </summary>
        /// <returns>成功与否</returns>
        public bool Enter()
        {
            return OnEnter();
        }
        /// <summary>
        /// 离开本状态
        /// </summary>
        public void Exit()
        {
            OnExit();
        }
        /// <summary>
        /// 状态机帧更新
        /// </summary>
        /// <param name="_dt">上次更新以来的时间</param>
        public void Update(float _dt)
        {
            // FSM hides Update with new rather than overriding it, so this cast is what makes a
            // nested machine run its full transition logic instead of only OnUpdate.
            FSM<ID> fsm = this as FSM<ID>;
            if (fsm != null)
                fsm.Update(_dt);
            else
                OnUpdate(_dt);
        }
        /// <summary>
        /// 初始化
        /// </summary>
        public bool Init(object param)
        {
            return OnInit(param);
        }
        /// <summary>
        /// 析构
        /// </summary>
        public void Destroy()
        {
            OnDestroy();
        }
        /// <summary>
        /// 检查状态切换
        /// </summary>
        /// <returns>状态切换的目标状态</returns>
        public ID CheckTrans(float _dt)
        {
            return CheckTransImp(_dt);
        }
        /// <summary>
        /// 获取本状态ID
        /// </summary>
        public ID GetId()
        {
            return m_id;
        }
        /// <summary>
        /// 获取父状态机
        /// </summary>
        public FSM<ID> GetParent()
        {
            return m_parent;
        }
        /// <summary>
        /// 给父状态机赋值
        /// </summary>
        /// <param name="parent">父状态机</param>
        public void BindParent(FSM<ID> parent)
        {
            m_parent = parent;
        }
        #endregion

        #region inherit interface
        /// <summary>
        /// The default hooks succeed and do nothing. A false OnEnter makes FSM.Update skip that
        /// state's update on the frame it was entered.
        /// </summary>
        protected virtual bool OnEnter() { return true; }
        protected virtual void OnExit() { }
        /// <summary>
        /// For a plain state the returned value is ignored by Update. For an FSM subclass, false
        /// stops the machine's Update before any transition work.
        /// </summary>
        protected virtual bool OnUpdate(float _dt) { return true; }
        protected virtual bool OnInit(object param) { return true; }
        protected virtual void OnDestroy() { }
        /// <summary>
        /// Returning the state's own ID means stay. FSM.Update only calls TransTo when the returned
        /// ID compares unequal to the current one.
        /// </summary>
        protected virtual ID CheckTransImp(float _dt) { return m_id; }
        #endregion

    }

    public class FSM<ID> : FSMState<ID> where ID : struct
    {
        #region const var
        /// <summary>
        /// Ordering used for sorting, binary search and ID equality. It is a replaceable static
        /// shared by every FSM with the same ID type, and it must stay consistent with IDHashCode
        /// because IDComparerObj relies on both.
        /// </summary>
        public static IDComparerImp IDComparer = delegate(ID l, ID r)
        {
            return Comparer<ID>.Default.Compare(l, r);
        };
        public static IDGetHashCode IDHashCode = delegate(ID id)
        {
            return id.GetHashCode();
        };

        public delegate int IDComparerImp(ID left, ID right);
        public delegate int IDGetHashCode(ID id);
        #endregion

        #region vars
        /// <summary>
        /// Child states in ascending ID order. LowerBound depends on this order, so add states
        /// through AddState, or let Init re-sort the list.
        /// </summary>
        protected List<FSMState<ID>> m_states = new List<FSMState<ID>>();
        /// <summary>
        /// The state that was current before the latest goal switch; it is set to null if nothing
        /// was current then.
        /// </summary>
        protected FSMState<ID> m_lastState;
        protected FSMState<ID> m_currentState;
        protected FSMState<ID> m_defaultState;
        /// <summary>
        /// Pending target set by TransTo and applied at the start of the next Update.
        /// </summary>
        protected FSMState<ID> m_goalState;
        /// <summary>
        /// True only while Update runs. It is reset in a finally block, so an early return or an
        /// exception cannot leave it set.
        /// </summary>
        protected bool m_updating = false;  // 状态机保护所需
        /// <summary>
        /// Readable through GetEnterParam while the goal state's Enter runs, then cleared.
        /// </summary>
        protected object m_goalStateParam = null;  // 目标状态进入所需参数
        protected object m_userData = null;
        #endregion

        #region ctor
        public FSM(ID _id) : base(_id) { }
        #endregion

        #region static 
        public static int CompareID(ID left, ID right)
        {
            return IDComparer(left, right);
        }
        #endregion

        #region IDisposable 成员
        public override void Dispose()
        {
            _Destroy();
        }
        #endregion

        #region interface
        void SetDefaultState(FSMState<ID> _state)
        {
            m_defaultState = _state;
        }

        public FSMState<ID> GetDefaultState()
        {
            return m_defaultState;
        }

        public FSMState<ID> GetCurrentState()
        {
            return m_currentState;
        }

        public FSMState<ID> GetGoalState()
        {
            return m_goalState;
        }

        public FSMState<ID> GetLastState()
        {
            return m_lastState;
        }

        public object GetUserData()
        {
            return m_userData;
        }

        public void SetUserData(object obj)
        {
            m_userData = obj;
        }

        public bool IsUpdating()
        {
            return m_updating;
        }
        
        /// <summary>
        /// Equality comparer for hash-based collections of IDs. Two IDs are equal when IDComparer
        /// returns 0, and hashes come from IDHashCode.
        /// </summary>
        public class IDComparerObj : IEqualityComparer<ID>
        {
            static IDComparerObj _instance;
            public IDComparerObj() { }
            public static IDComparerObj sharedInstance
            {
                get { if (IDComparerObj._instance == null) IDComparerObj._instance = new IDComparerObj(); return _instance; }
            }

            public bool Equals(ID x, ID y)
            {
                return IDComparer(x, y) == 0;
            }

            public int GetHashCode(ID obj)
            {
                return IDHashCode(obj);
            }
        }

        #endregion

        #region internal method
        /// <summary>
        /// Re-establishes the ascending order that LowerBound needs before the states are
        /// initialised.
        /// </summary>
        void EnsureSorted()
        {
            m_states.Sort(delegate(FSMState<ID> l, FSMState<ID> r)
            {
                return IDComparer(l.GetId(), r.GetId());
            });
        }

        /// <summary>
        /// Binary search returning the first index whose ID is not less than key, or Count if there
        /// is none. For example, IDs [1,3,5] give 1 for key 3, 2 for key 4 and 3 for key 6. Callers
        /// then compare the ID at that index to see whether the key exists.
        /// </summary>
        int LowerBound(ID key)
        {
            var first = 0;
            var half = 0;
            var middle = 0;
            var count = m_states.Count;

            while (count > 0)
            {
                half = count >> 1;
                middle = first + half;

                // A smaller middle ID discards the middle and everything before it. Otherwise the
                // search keeps the lower half, middle included.
                if (IDComparer(m_states[middle].GetId(), key) < 0)
                {
                    first = middle + 1;
                    count = count - half - 1;
                }
                else
                {
                    count = half;
                }
            }
            return first;
        }

        #endregion

        #region inherit interface
        /// <summary>
        /// Builds the state with its parameterless constructor and inserts it at its sorted
        /// position. If a state with the same ID already exists, it returns false and the new
        /// instance is dropped unbound.
        /// </summary>
        public bool AddState<StateType>() where StateType : FSMState<ID>, new()
        {
            StateType t = new StateType();
            FSMState<ID> s = null;

            int pos = LowerBound(t.GetId());
            if (pos != m_states.Count && IDComparer(m_states[pos].GetId(), t.GetId()) == 0)
            {
                // 已存在
                s = m_states[pos];
                return false;
            }
            else
            {
                m_states.Insert(pos, t);
                t.BindParent(this);
                return true;
            }
        }

        /// <summary>
        /// Same as the generic overload but for an existing instance. The state is bound to this
        /// machine only when it is inserted.
        /// </summary>
        public bool AddState(FSMState<ID> state)
        {
            FSMState<ID> s = null;

            int pos = LowerBound(state.GetId());
            if (pos != m_states.Count && IDComparer(m_states[pos].GetId(), state.GetId()) == 0)
            {
                // 已存在
                s = m_states[pos];
                return false;
            }
            else
            {
                m_states.Insert(pos, state);
                state.BindParent(this);
                return true;
            }
        }

        /// <summary>
        /// Selects an added state as the default. If no state has that ID, it returns false and
        /// keeps the old default. A default chosen here survives Init, which only picks the lowest
        /// ID when none is set.
        /// </summary>
        public bool SetDefaultStateId(ID _id)
        {
            int pos = LowerBound(_id);
            if (pos != m_states.Count && IDComparer(m_states[pos].GetId(), _id) == 0)
            {
                m_defaultState = m_states[pos];
                return true;
            }

            return false;
        }

        public object GetEnterParam()
        {
            return m_goalStateParam;
        }
        /// <summary>
        /// 重置状态
        /// </summary>
        public void Reset()
        {
            // Exit is not called on the current state, and the last and default states are kept,
            // so the next Update enters the default state afresh.
            m_currentState = null;
            m_goalState = null;
            m_goalStateParam = null;
        }
        /// <summary>
        /// 状态机帧更新
        /// </summary>
        /// <param name="_dt">上次更新以来的时间</param>
        public new bool Update(float _dt)
        {
            try
            {
                // Everything below runs inside try so the finally block clears the flag on every
                // return path.
                m_updating = true;

                if (!OnUpdate(_dt))
                    return false;

                if (m_states.Count == 0)
                {
                    return false;
                }

                // Goal switch order: Exit the old state, remember it as last, Enter the goal,
                // clear the parameter, then update the goal only if Enter succeeded.
                if (m_goalState != null)
                {
                    // 尚有目标状态
                    if (m_currentState != null)
                    {
                        m_currentState.Exit();
                    }

                    // 切换到目标状态
                    m_lastState = m_currentState;
                    m_currentState = m_goalState;
                    m_goalState = null;

                    bool entered = m_currentState.Enter();
                    m_goalStateParam = null;
                    if (entered)
                    {
                        m_currentState.Update(_dt);
                    }
                }
                else if (m_currentState != null)
                {
                    // 当前状态的Update
                    m_currentState.Update(_dt);
                }
                else
                {
                    // 初始化当前状态为默认状态
                    m_currentState = m_defaultState;

                    // Relies on a default state set by Init or SetDefaultStateId. Nothing is
                    // exited before this first Enter.
                    bool entered = m_currentState.Enter();
                    m_goalStateParam = null;
                    if (entered)
                    {
                        m_currentState.Update(_dt);
                    }
                }

                // 检查状态改变
                ID goal = m_currentState.CheckTrans(_dt);
                // The check runs even when Enter failed. A different ID is only queued as the
                // goal, so the switch itself happens on the next Update.
                if (CompareID(goal, m_currentState.GetId()) != 0)
                {
                    TransTo(goal, m_goalStateParam);
                }

                return true;
            }
            finally
            {
                m_updating = false;
            }
        }

        /// <summary>
        /// 状态转移至指定状态
        /// </summary>
        /// <param name="goalId">状态ID</param>
        /// <param name="arg">参数</param>
        /// <returns>成功与否</returns>
        public bool TransTo(ID goalId, object arg = null)
        {
            // A goal that is already pending is applied first with a zero-time Update, so it gets
            // entered rather than overwritten.
            if (m_goalState != null)
            {
                Update(0);
            }

            // An unknown ID leaves any goal unchanged and returns false.
            int pos = LowerBound(goalId);
            if (pos != m_states.Count && IDComparer(m_states[pos].GetId(), goalId) == 0)
            {
                m_goalState = m_states[pos];
                m_goalStateParam = arg;
                return true;
            }
            return false;
        }
        /// <summary>
        /// 在执行转移之后，如果m_goalState被修改，那么将再发生转移
        /// </summary>
        public void FinishTransition()
        {
            // Repeats zero-time updates until no goal remains, which covers goals queued during
            // Enter, Update or CheckTrans. It stops early if Update returns false.
            while (m_goalState != null)
            {
                if (!Update(0))
                    break;
            }
        }
        #endregion

        #region inherit interface
        /// <summary>
        /// Sorts, rebinds and initialises every child with the same parameter, stopping at the
        /// first one that fails. In that case the later states stay uninitialised and no default is
        /// picked.
        /// </summary>
        protected override bool OnInit(object param)
        {
            EnsureSorted();
            for (int i = 0; i < m_states.Count; i++)
            {
                FSMState<ID> p = m_states[i];
                p.BindParent(this);
                if (!p.Init(param))
                {
                    return false;
                }
            }

            // Without an explicit default, the state with the lowest ID becomes the default.
            if (m_defaultState == null && m_states.Count > 0)
            {
                m_defaultState = m_states[0];
            }

            return true;
        }

        /// <summary>
        /// Reached through Destroy. It destroys each child but keeps the list and the current, goal
        /// and default references, unlike _Destroy.
        /// </summary>
        protected override void OnDestroy()
        {
            for (int i = 0; i < m_states.Count; i++)
            {
                FSMState<ID> p = m_states[i];
                p.Destroy();
            }
        }

        /// <summary>
        /// Reached through Dispose. It calls Destroy, not Dispose, on each child, then empties the
        /// list and clears every state reference and the goal parameter, so the machine must be
        /// refilled before reuse.
        /// </summary>
        protected void _Destroy()
        {
            if (m_states.Count > 0)
            {
                for (int i = 0; i < m_states.Count; i++)
                {
                    FSMState<ID> p = m_states[i];
                    p.Destroy();
                }
                m_states.Clear();
            }

            m_lastState = null;
            m_currentState = null;
            m_defaultState = null;
            m_goalState = null;
            m_goalStateParam = null;
        }
        #endregion
    }

}

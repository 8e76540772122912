/*
 * Runs several character states at once rather than a single one. A PFSM owned by a Character
 * keeps a list of active StateBase objects, and TryTransToEx adds a new state only after the host
 * confirms that every active state allows it. The host both creates states by id and decides which
 * pairs may coexist, so PFSM only orders the calls. A new state is linked to this machine,
 * initialised with its argument and entered before it joins the list. Removal always exits a state
 * before destroying it, and Update ticks every active state.
 */
using System.Collections.Generic;
using GameLogic;
using PelroTo;
using Common;
using Database;
using UnityEngine;

namespace PelnoTra.PFSM
{
	/// <summary>
	/// Base for states run by PFSM; the default hooks accept every call, so subclasses override
	/// only what they need.
	/// </summary>
	public class StateBase : FSMState<uint>
	{
		/// <summary>
		/// Machine this state was added to; PFSM sets it before Init and Enter, so hooks can read
		/// it from then on.
		/// </summary>
		private PFSM m_fsm;

		/// <summary>
		/// Argument given to Init, kept so OnEnter and later hooks can read it through Param.
		/// </summary>
		private object m_param;
		public StateBase(uint id)
			: base(id)
		{ }

		protected override bool OnEnter() { return true; }

		protected override void OnExit() { }

		protected override bool OnInit(object param)
		{
			m_param = param;
			return true;
		}

		protected override void OnDestroy() { }

		protected override bool OnUpdate(float _dt) { return true; }

		/// <summary>
		/// Veto hook that PFSM checks after creating a goal state; returning false makes the
		/// transition fail with -5, and the state is never initialised or entered.
		/// </summary>
		protected virtual bool OnTransAble() { return true; }

		public bool TransAble() { return OnTransAble(); }

		public PFSM HostPFSM
		{
			get { return m_fsm; }
			set { m_fsm = value; }
		}

		public object Param
		{
			get { return m_param; }
		}
	};

	/// <summary>
	/// Itself a state with id 0, but it drives its own list of states that are active at the same
	/// time.
	/// </summary>
	public class PFSM : StateBase
	{
		protected Character m_host;

		/// <summary>
		/// Active states in the order they were added; this order decides which veto or mutex is
		/// found first during a transition.
		/// </summary>
		private List<StateBase> m_states = new List<StateBase>();

		public PFSM()
			: base(0)
		{
           
		}

		/// <summary>
		/// 尝试跳转到目标状态
		/// </summary>
		/// <param name="goalId">the id of goal fsm state </param>
		/// <param name="arg">param passing to fsm state </param>
		/// <returns>true success ,false faild</returns>
		public bool TryTransTo(uint goalId, object arg = null)
		{
            int ret = TryTransToEx(goalId, arg);
			return ret == 0;
		}

		/// <summary>
		/// 当返回值小于0时,执行状态跳转失败
        /// <returns>0:success,-1:host is null;-3:the character is already in goal state;-4:transform is forbid;-5:goal state is null or can not trans</returns>
		/// </summary>
		public int TryTransToEx(uint goalId, object arg = null)
		{
			// Without a host, neither state creation nor the transition rules can be consulted.
			if (m_host == null)
			{
				return -1;
			}

			// The duplicate and veto checks run together for each state, so the first failing
			// state decides the code. With active ids 2 then 5 and goal 5, a host that forbids 2
			// to 5 yields -4 before 5 is seen as a duplicate. One forbidding state is enough to
			// block the transition.
			for (int i = 0; i < m_states.Count; i++)
			{
                uint stateId = m_states[i].GetId();
				if (stateId == goalId)
				{
                    return -3;
				}

				if(!m_host.IsPTransAble(stateId, goalId))
				{
                    return -4;
				}
			}
			
			// A fresh state object is created for every attempt; if it is rejected here, it is
			// dropped without Init, Enter or Destroy.
			StateBase goalState = m_host.CreateSateByID(goalId);
			if (goalState == null || !goalState.TransAble() )
			{
				return -5;
			}

			StateBase curState = null;
			for (int i = 0; i < m_states.Count; i++)
			{
				curState = m_states[i] as StateBase;
				// Only the first active state that the host marks as mutually exclusive with the
				// goal is exited and destroyed; any later exclusive states stay.
				if (m_host.IsPMutex(curState.GetId(), goalState.GetId()))
				{
					//send manual exit msg
					m_states.Remove(curState);
					curState.Exit();
					curState.Destroy();

					// Leaving the loop right after Remove keeps the index from running over the
					// shortened list.
					break;
				}
			}

			// Linking must come before Init and Enter, because states such as StateTransformTo
			// read HostPFSM.Host in their enter hook.
			goalState.HostPFSM = this;
			goalState.Init(arg);
			goalState.Enter();

			// The state is added only after Enter, so it is neither ticked nor found by
			// IsExistState during its own entry.
			m_states.Add(goalState);
            return 0;
		}

		/// <summary>
		/// Unknown ids are ignored. The state leaves the list before its exit hook runs, so
		/// IsExistState already reports it gone inside that hook.
		/// </summary>
		public void DeleteState(uint id)
		{
			StateBase stateBuf = FindById(id);
			if (stateBuf != null)
			{
				m_states.Remove(stateBuf);
				stateBuf.Exit();
				stateBuf.Destroy();
			}
		}

		/// <summary>
		/// True when any of the three fixed state ids is active; Action_MoveTo uses this to refuse
		/// moving a pet.
		/// </summary>
		public bool IsExistCanNotMoveState()
		{
			return IsExistState(17,3,4);
		}

		private StateBase FindById(uint id)
		{
			for (int i = 0; i < m_states.Count; i++)
			{
				if (m_states[i].GetId() == id)
				{
					return m_states[i];
				}
			}
			return null;
		}

        /// <summary>
        /// The overloads below scan the active list linearly; each returns true at the first match
        /// with any given id, and false on an empty list.
        /// </summary>
        public bool IsExistState(uint id)
		{
			for (int i = 0; i < m_states.Count; i++)
			{
                if (id == m_states[i].GetId())
				{
					return true;
				}
			}
			return false;
		}

        public bool IsExistState(uint id1, uint id2)
		{
			for (int i = 0; i < m_states.Count; i++)
			{
				uint curId = m_states[i].GetId();
				if (id1 == curId ||
                    id2 == curId)
				{
					return true;
				}
			}
			return false;
		}

        public bool IsExistState(uint id1, uint id2, uint id3)
		{
			for (int i = 0; i < m_states.Count; i++)
			{
                uint curId = m_states[i].GetId();
				if (id1 == curId ||
                    id2 == curId ||
                    id3 == curId
					)
				{
					return true;
				}
			}
			return false;

		}

        public bool IsExistState(uint id1, uint id2, uint id3, uint id4)
		{
			for (int i = 0; i < m_states.Count; i++)
			{
                uint curId = m_states[i].GetId();
				if (id1 == curId ||
                    id2 == curId ||
                    id3 == curId ||
                    id4 == curId
					)
				{
					return true;
				}
			}
			return false;
		}

		#region Component

		/// <summary>
		/// The host comes from the init argument; anything that is not a Character leaves it null,
		/// and every later transition then returns -1.
		/// </summary>
		protected override bool OnInit(object param)
		{
			m_host = param as Character;
			return true;
		}

		/// <summary>
		/// Tears down every remaining state in list order, exiting each before destroying it, then
		/// empties the list.
		/// </summary>
		protected override void OnDestroy()
		{
			for (int i = 0; i < m_states.Count; i++)
			{
				StateBase state = m_states[i];
				state.Exit();
				state.Destroy();
			}
			m_states.Clear();
		}

		/// <summary>
		/// Ticks every active state; their return values are ignored and the result is always true.
		/// </summary>
		public bool Update(float _dt)
		{
			for (int i = 0; i < m_states.Count; i++)
			{
				m_states[i].Update(_dt);
			}
			return true;
		}
		#endregion

		#region AccessMethods
		public Character Host { get { return m_host; } }
		/// <summary>
		/// Returns the live list, so callers that add or remove entries change the machine
		/// directly.
		/// </summary>
		public List<StateBase> CurrentStates { get { return m_states; } }
		#endregion
	}// PFSM
}

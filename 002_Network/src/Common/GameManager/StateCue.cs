/*
 * Wraps one IGameState on a scene's stack with its enter argument, neighbour links and two stacks
 * that let cues pushed above it change it for a while. The state stack and the reserved-action
 * stack each start with one entry; the scene pushes and pops them in pairs, so the top of each is
 * the current value and a pop restores the one below. An action word keeps the action in its low
 * 16 bits and flags such as RecursiveFlag in the high 16 bits.
 */
using System.Collections.Generic;

namespace Common.GameManager
{
    public class StateCue
    {
		/// <summary>
		/// status cue, which recorded a state seq
		/// </summary>
        private LinkedList<StateType>			m_stateStack = new LinkedList<StateType>();
        /// <summary>
        /// The state this cue drives, exposed through the state property.
        /// </summary>
        private IGameState                      m_state;
		/// <summary>
		/// 此状态是否是动态添加的
		/// </summary>
		private bool                            m_isDynamicState;


        /// <summary>
        /// 用户数据缓冲区
        /// </summary>
        public const uint                       UserDataSize = 256;
        /// <summary>
        /// 操作标志位
        /// </summary>
        public const uint                       FlagMask   = 0xFFFF0000;
        /// <summary>
        /// Top bit of an action word; when set, a push or pop reaches past the first cue below.
        /// </summary>
        public const uint                       RecursiveFlag = 0x80000000;
		public const uint 						StopRecursiveFlag = 0x40000000;
        /// <summary>
        /// Taken from the constructor's action, so later pushed action words do not change it.
        /// </summary>
        private bool                            m_stopRecursive;
        /// <summary>
        /// 执行状态Tick之后的行为
        /// </summary>
		private LinkedList<uint>				m_reservedActionStack = new LinkedList<uint>();
		/// <summary>
		/// 此Cue进入状态为多少，所以不用参数传入IGameState，因为该参数就存储在Cue中
		/// </summary>
        private object                          m_stateEnterArg;
		/// <summary>
		/// Neighbour links that the scene's push and pop methods write.
		/// </summary>
		private IGameState                      m_prevGameState;
		private IGameState                      m_nextGameState;

        #region Constructor_Destructor
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="state">原始状态</param>
		/// <param name="arg">此状态参数</param>
		/// <param name="inReserved">状态模式</param>
		/// <param name="isDynamicState"> 此状态是否是动态添加的</param>
		public StateCue(IGameState state, object arg, ReservedAction inReserved, bool isDynamicState)
        {
			// Base entries keep Last non-null, so GetState and the action accessors work on a
			// fresh cue.
			m_stateStack.AddLast(StateType.New);
			m_reservedActionStack.AddLast((uint)ReservedAction.Suspend);
			m_state = state;
			m_stateEnterArg = arg;
			SetState(StateType.New);
			m_isDynamicState = isDynamicState;
            // The stop flag moves into m_stopRecursive and is cleared from the stored action word.
            m_stopRecursive = ((inReserved & ReservedAction.StopRecursiveFlag) == (ReservedAction.StopRecursiveFlag));
            inReserved &= (~ReservedAction.StopRecursiveFlag);
            SetReservedAction(inReserved);
        }

        #endregion

        #region FSM_API
		public IGameState state
		{
			get { return m_state; }
		}


		/// <summary>
		/// Determines whether this instance is dynamic state.
		/// </summary>
		/// <returns></returns>
		public bool isDynamicState
		{
			get { return m_isDynamicState; }
		}

		/// <summary>
		/// Return stateEnterArg
		/// </summary>
		public object stateEnterArg
		{
			get { return m_stateEnterArg; }
		}

		/// <summary>
		/// 状态变化中的前一个GameState
		/// </summary>
		public IGameState prevState
		{
			get { return m_prevGameState; }
		}

		/// <summary>
		/// 状态变化中的后一个GameState
		/// </summary>
		public IGameState nextState
		{
			get { return m_nextGameState; }
		}

		public void SetPrevState(IGameState state)
		{
			m_prevGameState = state;
		}

		public void SetNextState(IGameState state)
		{
			m_nextGameState = state;
		}
        /// <summary>
        ///  Get Current state
        /// </summary>
        /// <returns></returns>
        public StateType GetState()
        {
            return m_stateStack.Last.Value;
        }

        /// <summary>
        /// Overwrites the top action entry; refused once the cue is at Exited or any later state.
        /// </summary>
        public bool SetReservedAction(ReservedAction state)
        {
            if (GetState() >= StateType.Exited)
                return false;
			m_reservedActionStack.Last.Value = (uint)state;

            return true;
        }

        public bool PushReservedAction(ReservedAction state)
        {
            if (GetState() >= StateType.Exited)
				return false;
			m_reservedActionStack.AddLast((uint)state);

			return true;
        }

		/// <summary>
		/// Overwrites the current state; once at Exited or later only Exited can be written, so an
		/// exited cue cannot come back.
		/// </summary>
		public bool SetState(StateType state)
		{
			if (GetState() >= StateType.Exited && state != StateType.Exited)
				return false;
			//Set front
			m_stateStack.Last.Value = state;
			return false;
		}

		public bool PushState(StateType state)
		{
			if (GetState() >= StateType.Exited && state != StateType.Exited)
				return false;
			//Add back
			m_stateStack.AddLast(state);	
			return true;
		}

		/// <summary>
		/// Returns the current state and drops it only when more than one entry remains and it
		/// comes before Exited, so the base entry and an Exited state stay. Example: [Running,
		/// Suspend] returns Suspend and leaves Running current.
		/// </summary>
		public StateType PopState()
		{
			StateType state = m_stateStack.Last.Value;
			if (m_stateStack.Count > 1 && state < StateType.Exited)
			{
				m_stateStack.RemoveLast();
			}

			return state;
		}
        
        public bool IsActionRecursive()
        {
			return (m_reservedActionStack.Last.Value & RecursiveFlag) != 0;
        }

        public bool IsStopActionRecursive()
        {
            return m_stopRecursive;
        }
        /// <summary>
        /// Reserved what state when state over
        /// </summary>
        /// <returns></returns>
        public ReservedAction GetReservedAction()
        {
			// Masks off the flag half, so a word of RecursiveFlag plus Suspend reads as Suspend.
			return (ReservedAction)(m_reservedActionStack.Last.Value & 0x0000FFFF);
        }

		/// <summary>
		/// Full word with flags, as the scene copies it onto covered cues.
		/// </summary>
		public ReservedAction _GetReservedAction_Internal()
		{
			return (ReservedAction) m_reservedActionStack.Last.Value;
		}

		/// <summary>
		/// As with PopState, the last entry is never removed.
		/// </summary>
		public ReservedAction PopReservedAction()
		{
			ReservedAction action = (ReservedAction)(m_reservedActionStack.Last.Value & 0x0000FFFF);
			if (m_reservedActionStack.Count > 1)
			{
				m_reservedActionStack.RemoveLast();
			}
			return action;
		}

        #endregion
    }
}

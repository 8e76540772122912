/*
 * Runs a stack of game states for one scene. Pushes are only queued as StateCue entries in a
 * pending list, and _Update_Internal merges them into the active stack, so the calls go
 * _Enter_Internal, then _Update_Internal per step, then _Exit_Internal. Each update drops Exited
 * cues below the top, finishes pops whose exit transition is done, merges pending cues, moves the
 * top cue through New, TransIn and TransOut, and ticks Running cues whose action allows it.
 * Pushing a cue pushes a state and an action onto the cues it covers, and popping it restores
 * them, calling Suspend or Resume when Running and Suspend swap. The StackLock counters refuse new
 * pushes while the merge runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Common.GameManager
{
    /// <summary>
    /// Base scene; subclasses override the On* hooks and the uint PushState that maps ids to
    /// states.
    /// </summary>
    public class IGameScene
    {
        /// <summary>
        /// Set by _Exit_Internal and cleared by _Enter_Internal; WantExit reports it.
        /// </summary>
        private bool m_isExited = false;

        /// <summary>
        /// Active cues, bottom first; Last is the top, the only cue that is entered and stepped
        /// through its transitions.
        /// </summary>
        private LinkedList<StateCue> m_stateStack = new LinkedList<StateCue>();

		/// <summary>
		/// Cues pushed since the last update; the merge step appends them to m_stateStack in push
		/// order, and _Exit_Internal releases them as well.
		/// </summary>
		private LinkedList<StateCue> m_newSceneStack = new LinkedList<StateCue>();

		/// <summary>
		/// Shared nesting counters; while lockNewStack is above zero PushState(IGameState) refuses
		/// new cues.
		/// </summary>
		private StackLock m_lock = new StackLock();

		/// <summary>
		/// States pushed with isDynamicState, held until DeleteState removes them as their cue
		/// leaves.
		/// </summary>
		private LinkedList<IGameState> m_dynamicStateContainer = new LinkedList<IGameState>();
		private int m_Id = -1;

        #region Constructor_Destructor
        public IGameScene(int id = -1)
        {
            m_Id = id;
        }
        #endregion

        #region GameScene_API

        public virtual bool OnProcessTransition()
        {
            return true;
        }

        public virtual void OnEnterScene()
        {
        }

        public virtual void OnExitScene()
        {
        }

        public virtual void OnBeginRender()
        {
        }

        public virtual void OnEndRender()
        {
        }

        public virtual void OnUpdate(float deltaTime)
        {
        }

		/// <summary>
		/// Searches from the top of the active stack downward and returns the first state
		/// assignable to T, so with [A, B] both of type T, B is returned; pending cues are not
		/// searched, and null means no match.
		/// </summary>
		public T GetState<T>() where T : class
		{
			T rtn = null;
			for (LinkedListNode<StateCue> it = m_stateStack.Last; it != null; it = it.Previous)
			{
				rtn = it.Value.state as T;
				if (rtn != null)
				{
					break;
                }
			}
			return rtn;
		}
		public bool GetState<T>(out T scene) where T : class
		{
			scene = GetState<T>();
			return scene != null;
		}

		/// <summary>
		/// Starts the exit of the topmost entered cue by marking it TransOut; New cues, never
		/// entered, are skipped, and cues already in TransOut are passed over, so a second call in
		/// the same frame marks the next cue down. Leave and removal happen later in
		/// _Update_Internal once OnProcessTransitionOut returns true.
		/// </summary>
		public bool PopState(IGameState caller = null)
		{
			if (m_stateStack.Count == 0)
				return false;

			// A non-null caller must be the top cue's state object, otherwise nothing is marked.
			if (caller != null && m_stateStack.Last.Value.state != caller)
				return false;

			LinkedListNode<StateCue> it = m_stateStack.Last;
			while (it != null)
			{
				StateCue state = it.Value;
				if (state.GetState() == StateType.New)
				{
					it = it.Previous;
					continue;
				}
				if (state.GetState() != StateType.TransOut)
				{
					state.SetState(StateType.TransOut);

					if(it.Previous != null)
					{
						// Records the cue below as the one that becomes current after this exit.
						state.SetNextState(it.Previous.Value.state);
					}
					return true;
				}
				it = it.Previous;
			}
			return false;
		}

		/// <summary>
		/// Marks every active cue for exit, walking bottom to top: cues still New go straight to
		/// Exited without Leave, the rest to TransOut, and each cue's next state is set to the cue
		/// above it. Pending cues are untouched; returns false only for an empty active stack.
		/// </summary>
		public bool PopAll()
		{
			if (m_stateStack.Count == 0)
				return false;

			LinkedListNode<StateCue> it = m_stateStack.First;
			while (it != null)
			{
				StateCue state = it.Value;
				// Advance first so the node above can be linked as next state.
				it = it.Next;
				if (it != null)
				{
					state.SetNextState(it.Value.state);
				}
				if (state.GetState() == StateType.New)
				{
					state.SetState(StateType.Exited);
				}
				else if (state.GetState() != StateType.TransOut)
				{
					state.SetState(StateType.TransOut);
				}
			}
			return true;
		}

        /// <summary>The current state should not controller the state stack.</summary>
		/// <returns></returns>
		public IGameState GetCurrentState()
		{
			if (m_stateStack.Count > 0)
			{
				return m_stateStack.Last.Value.state;
			}
			return null;
		}

		public StateCue GetCurrentStateCue()
		{
			if (m_stateStack.Count > 0)
			{
				return m_stateStack.Last.Value;
			}
			return null;
		}

		/// <summary>
		/// Clears the exit flag before OnEnterScene so WantExit reads false inside the hook.
		/// </summary>
		public void _Enter_Internal()
		{
			m_isExited = false;

			OnEnterScene();
		}

		/// <summary>
		/// Tears down every active and pending cue without transitions: Leave for cues that left
		/// New, ReleaseState for all, and DeleteState for dynamic ones, then both lists are
		/// emptied. The early return below means OnExitScene runs only when at least one list held
		/// cues.
		/// </summary>
		public void _Exit_Internal()
		{
			m_isExited = true;

			bool stackEmpty = (m_stateStack.Count == 0 && m_newSceneStack.Count == 0);
			if (stackEmpty)
				return;

			//Force stack clear
			for (int i = 0; i < m_stateStack.Count; i++)
			{
                StateCue state = m_stateStack.ElementAt(i);
				if (state.GetState() != StateType.New)
				{
					state.state.Leave(state);
				}
				state.state.ReleaseState();
				if (state.isDynamicState)
				{
					DeleteState(state.state);
				}
			}
			for (int i = 0; i < m_newSceneStack.Count; i++)
			{
                StateCue state = m_newSceneStack.ElementAt(i);
				if (state.GetState() != StateType.New)
				{
					state.state.Leave(state);
				}
				state.state.ReleaseState();
				if (state.isDynamicState)
				{
					DeleteState(state.state);
				}
			}
			m_stateStack.Clear();
			m_newSceneStack.Clear();

			m_dynamicStateContainer.Clear();

			OnExitScene();
		}
		/// <summary>
		/// Advances the scene one frame in fixed steps, each working on what the step before left:
		/// drop Exited cues, finish pops, merge pending pushes, step the top cue, then tick running
		/// cues.
		/// </summary>
		public void _Update_Internal(float deltaTime)
		{
			OnUpdate(deltaTime);

			//Delete Exited State
			StateCue prev = null;
			// Removes Exited cues from every position except the top, since the loop stops at
			// Last; PopAll is one way cues reach Exited without being removed.
			using (var l = new SLockStack(m_lock))
			{
				var it = m_stateStack.First;
				while (it != m_stateStack.Last)
				{
					prev = it.Value;
					if (prev.GetState() == StateType.Exited)
					{
						if (prev.isDynamicState)
						{
							DeleteState(prev.state);
						}
						// Take the next node before Remove detaches the current one.
						var itCopy = it.Next;
						m_stateStack.Remove(it);
						it = itCopy;
					}
					else
					{
						it = it.Next;
					}
				}
			}

			//Pop State
			while (m_stateStack.Count > 0)
			{
				// While the top is in TransOut and its exit transition reports done, it is left,
				// marked Exited and removed, and the loop checks the new top, so several cues can
				// finish in one frame. An unfinished exit returns from the whole update, so
				// pending pushes wait and nothing ticks that frame.
				using (var l = new SLockStack(m_lock))
				{
					prev = m_stateStack.Last.Value;
					if (prev.GetState() == StateType.TransOut)
					{
						if (prev.state.OnProcessTransitionOut(deltaTime))
						{
							// Read before Leave: the leaving cue's recursive flag decides how many
							// cues below get restored.
							bool bRecursive = prev.IsActionRecursive();

							prev.state.Leave(prev);
							prev.SetState(StateType.Exited);
							if (prev.isDynamicState)
							{
								DeleteState(prev.state);
							}
							
							m_stateStack.RemoveLast();
							// Undoes what the merge pushed onto the cues below: PopState returns
							// the pushed state and exposes the one beneath. Example: A Running, B
							// pushed with Suspend leaves A at [Running, Suspend]; when B goes,
							// tmpPre is Suspend and tmp is Running, so A.Resume runs. Only the
							// first cue is restored unless the popped cue was recursive, and a
							// stop-recursive cue ends the walk after itself.
							for (var it = m_stateStack.Last; it != null; it = it.Previous)
							{
								//if front state handle
								StateCue state = it.Value;
								StateType tmpPre = state.PopState();
								StateType tmp = state.GetState();
								state.PopReservedAction();
								if (tmpPre != tmp)
								{
									if (tmp == StateType.Suspend && tmpPre == StateType.Running)
									{
										state.state.Suspend(state);
									}
									else if (tmp == StateType.Running && tmpPre == StateType.Suspend)
									{
										state.state.Resume(state);
									}
								}
								if (!bRecursive)
									break;

								//不再向前递归执行
								if (state.IsStopActionRecursive())
									break;
							}
							// Check the new top in the same frame.
							continue;
						}
						else
						{
							return;
						}
					}

					// The top is not leaving, so go on to the merge.
					break;
				}
			}

			//New Scene
			if (m_newSceneStack.Count > 0)
			{
				// Both counters are raised, so a PushState made from Suspend, Resume or Leave
				// called during the merge returns false.
				using (var l = new SLockStack(m_lock))
				using (var nl = new NSLockStack(m_lock))
				{
					// Pending cues are walked oldest first and each is appended, so the cue pushed
					// latest in the frame ends on top.
					for (var it = m_newSceneStack.First; it != null; it = it.Next)
					{
						StateCue state = it.Value;
						if (m_stateStack.Count > 0)
						{
							// Terminate replaces rather than covers: cues are removed from the top
							// with no transition, Leave only for entered ones and no ReleaseState;
							// one cue goes unless the new cue is recursive, and a stop-recursive
							// cue ends the walk after its removal.
							if (state.GetReservedAction() == ReservedAction.Terminate)
							{
								while (m_stateStack.Count > 0)
								{
									StateCue prevState = m_stateStack.Last.Value;
									if (prevState.GetState() != StateType.New)
									{
										prevState.state.Leave(prevState);
									}
									if (prevState.isDynamicState)
									{
										DeleteState(prevState.state);
									}
									m_stateStack.RemoveLast();
									if (!state.IsActionRecursive())
										break;
									//不再向前递归执行
									if (prevState.IsStopActionRecursive())
										break;
								}
							}
							else
							{
								// Other actions cover the cues below: each entered cue gets the
								// new cue's full action word pushed and a matching state pushed,
								// so a later pop of the new cue can restore both.
								for (var it_pre = m_stateStack.Last; it_pre != null; it_pre = it_pre.Previous)
								{
									//if front state handle
									prev = it_pre.Value;
									StateType BeforeState = prev.GetState();
									// New cues, such as ones merged earlier in this loop, are
									// skipped without counting. Example: X Running, A then B
									// pushed with Suspend in one frame; A's pass suspends X, B's
									// pass skips A and pushes a second Suspend entry onto X.
									if (BeforeState == StateType.New)
										continue;
									prev.PushReservedAction(state._GetReservedAction_Internal());
									var  expectState   = _ActionToState(state.GetReservedAction());
									if (BeforeState != expectState)
									{
										if (BeforeState == StateType.Running && expectState == StateType.Suspend)
										{
											prev.state.Suspend(prev);
											prev.PushState(expectState);
										}
										else if (BeforeState == StateType.Suspend && expectState == StateType.Running)
										{
											prev.state.Resume(prev);
											prev.PushState(expectState);
										}
										else
										{
											//Should not go here
											prev.PushState(BeforeState);
										}
									}
									else
									{
										// The state is pushed even when unchanged, so each pushed
										// action has a state entry and pops stay paired.
										prev.PushState(BeforeState);
									}
									if (!state.IsActionRecursive())
										break;
									//不再向前递归执行
									if (prev.IsStopActionRecursive())
										break;
								}
							}
						}
						// Appended as New; only the cue on top is entered below, so of several
						// cues merged in one frame only the last is entered now.
						m_stateStack.AddLast(state);
					}
					m_newSceneStack.Clear();
				}
			}
			if (m_stateStack.Count == 0)
				return;

			using (var l =new SLockStack(m_lock))
			{
				StateCue state = m_stateStack.Last.Value;
				// Keeps the top cue's flag half and sets its action to TickAndRender, so a word of
				// RecursiveFlag plus Suspend keeps RecursiveFlag and becomes TickAndRender.
				uint rest = (uint)state._GetReservedAction_Internal();
				rest &= StateCue.FlagMask;
				state.SetReservedAction((ReservedAction)((uint)ReservedAction.TickAndRender | rest));
				switch (state.GetState())
				{
					// A cue entered here is not transitioned or ticked until the next update,
					// because this case returns.
					case StateType.New:
						state.state.Enter(state);
						state.SetState(StateType.TransIn);
						return;
					case StateType.TransIn:
						if (state.state.OnProcessTransitionIn(deltaTime))
						{
							state.SetState(StateType.Running);
						}
						break;
					// Finishes a leaving top cue as the pop loop above does, but without looping
					// on to the next cue.
					case StateType.TransOut:
						if (state.state.OnProcessTransitionOut(deltaTime))
						{
							bool bRecursive = state.IsActionRecursive();
							state.state.Leave(state);
							state.SetState(StateType.Exited);
							if (state.isDynamicState)
							{
								DeleteState(state.state);
							}
							m_stateStack.RemoveLast();
							for (var p = m_stateStack.Last; p != null; p = p.Previous)
							{
								//if front state handle
								StateCue prevCue = p.Value;
								StateType tmpPre = prevCue.PopState();
								StateType tmp = prevCue.GetState();
								prevCue.PopReservedAction();
									
								if (tmpPre != tmp)
								{
									if (tmp == StateType.Suspend && tmpPre == StateType.Running)
									{
										prevCue.state.Suspend(prevCue);
									}
									else if (tmp == StateType.Running && tmpPre == StateType.Suspend)
									{
										prevCue.state.Resume(prevCue);
									}
								}
								if (!bRecursive)
									break;
								//不再向前递归执行
								if (prevCue.IsStopActionRecursive())
									break;
							}
							break;
						}
						break;
					default:
						break;
				}

				//message handle
				for (var it = m_stateStack.First; it != null; it = it.Next)
				{
					// Ticks bottom to top each Running cue whose action is OnlyTick or
					// TickAndRender; cues in Suspend, or reserved Suspend or OnlyRender, are
					// skipped. Returning false from OnUpdate marks the state TransOut, and the
					// next update finishes its exit.
					switch (it.Value.GetReservedAction())
					{
						case ReservedAction.OnlyTick:
						case ReservedAction.TickAndRender:
							{
								if (it.Value.GetState() == StateType.Running)
								{
									if (!it.Value.state.OnUpdate(deltaTime))
									{
										it.Value.SetState(StateType.TransOut);
									}
								}
								break;
							}
						default:
							{
								break;
							}
					}
				}
			}
		}

		public void _Render_Internal()
		{
		}
		/// <summary>
		/// Maps an action to the state a covered cue should hold, ignoring the flag half: Suspend
		/// and OnlyRender give Suspend; OnlyTick, TickAndRender, Terminate and any other value give
		/// Running.
		/// </summary>
		private static StateType _ActionToState(ReservedAction action)
		{
			action &= (ReservedAction)0xFFFF;
			var ret = StateType.Running;
			switch (action)
			{
				case ReservedAction.Suspend:
				case ReservedAction.OnlyRender:
					{
						ret = StateType.Suspend;
						break;
					}
				case ReservedAction.OnlyTick:
				case ReservedAction.TickAndRender:
					{
						ret = StateType.Running;
						break;
					}
				case ReservedAction.Terminate:
					break;
			}
			return ret;
		}

		/// <summary>
		/// Converts an enum-like id with Convert.ToUInt32 and defers to the uint overload that
		/// subclasses supply.
		/// </summary>
		public bool PushState<T>(T SceneTypeID, object arg = null,
									ReservedAction InReserved = ReservedAction.Suspend) where T : IConvertible
		{
			return this.PushState(Convert.ToUInt32(SceneTypeID), arg, InReserved);
		}

		/// <summary>
		/// Same as PushState&lt;T&gt; but defaults to Terminate, so when merged the new state
		/// replaces the top cue instead of suspending it.
		/// </summary>
		public bool ChangeToState<T>(T SceneTypeID, object arg = null,
									ReservedAction InReserved = ReservedAction.Terminate) where T : IConvertible
		{
			return this.PushState(Convert.ToUInt32(SceneTypeID), arg, InReserved);
		}

		/// <summary>
		/// Returns false here; subclasses map ids to states.
		/// </summary>
		protected virtual bool PushState(uint SceneTypeID, object arg = null,
									ReservedAction InReserved = ReservedAction.Suspend)
		{
			return false;
		}

		/// <summary>
		/// Removes the first entry referring to this object; a state not in the list is ignored.
		/// </summary>
		public virtual void DeleteState(IGameState state)
		{
			for (var it = m_dynamicStateContainer.First; it != null; it = it.Next)
			{
				if (it.Value == state)
				{
					m_dynamicStateContainer.Remove(it);
					break;
				}
			}
		}
        /// <summary>
        /// Args: state:In, need to process
        /// </summary>
        /// <param name="state"></param>
		/// <param name="arg"> GameState param</param>
        /// <param name="inReserved"></param>
		/// <param name="isDynamicState">The state is a dynamic state</param>
        /// <returns></returns>
		public bool PushState(IGameState state, object arg = null,
									ReservedAction inReserved = ReservedAction.Suspend, bool isDynamicState = false)
		{
			// Refused while the merge step holds the new-stack counter.
			if (m_lock.newLocked())
				return false;
			if (state == null)
				return false;

			// The cue is only queued; a later _Update_Internal merges it and enters it once it is
			// on top.
			var cue = new StateCue(state, arg, inReserved, isDynamicState);
			// Links the new cue to what will sit beneath it: the latest pending cue if any, else
			// the current top.
			if (m_newSceneStack.Count > 0)
			{
				var sc = m_newSceneStack.Last.Value;
				if (sc != null)
				{
					sc.SetNextState(state);
					cue.SetPrevState(sc.state);
				}
			}
			else
			{
				var sc = GetCurrentStateCue();
				if (sc != null)
				{
					sc.SetNextState(state);
					cue.SetPrevState(sc.state);
				}
			}
			m_newSceneStack.AddLast(cue);
			if (isDynamicState)
			{
				m_dynamicStateContainer.AddLast(state);
			}

			return true;
		}

		public bool WantExit()
		{
			return this.m_isExited;
		}

        public int GetId()
        {
            return m_Id;
        }
        #endregion

		#region StackLock
		/// <summary>
		/// Scope guard raising lockStack for a using block; Dispose lowers it again, also when an
		/// exception leaves the block, and because it holds the StackLock reference the count is
		/// shared even though the guard is a struct.
		/// </summary>
		private struct SLockStack : IDisposable
		{
			private StackLock m_lock;

			public SLockStack(StackLock locker)
			{
				m_lock = locker;
				m_lock.lockStack++;
			}

			public void Dispose()
			{
				m_lock.lockStack--;
			}
		}

		/// <summary>
		/// Same guard for lockNewStack, the counter PushState checks.
		/// </summary>
		private struct NSLockStack : IDisposable
		{
			private StackLock m_lock;

			public NSLockStack(StackLock locker)
			{
				m_lock = locker;
				m_lock.lockNewStack++;
			}

			public void Dispose()
			{
				m_lock.lockNewStack--;
			}
		}

		/// <summary>
		/// Counters rather than flags, so nested guards each add one and the lock stays on until
		/// the outermost guard is disposed.
		/// </summary>
		private class StackLock
		{
			public int lockStack;
			public int lockNewStack;

			public StackLock()
			{
			}

			public bool locked()
			{
				return (0 != lockStack);
			}

			public bool newLocked()
			{
				return (0 != lockNewStack);
			}
			
			private void Lock()
			{
				lockStack++;
				lockNewStack++;
			}

			private void Unlock()
			{
				lockStack--;
				lockNewStack--;
			}
		}
		#endregion
    }
}

/*
 * Implements entity states for an FSM keyed by uint; each state is bound to an Entity by OnInit.
 * On entering, a state takes the parent FSM's enter parameter as its CtrCmd. If that command's
 * action maps to this state, it fires the command's one-shot start callback, then defers to
 * OnEnable. On exit, OnDisable runs before a pooled command goes back to the shared pool.
 * TransitionState counts down a time and then reports its destination from CheckTransImp, and
 * FinishTransition can drive the FSM synchronously to the goal.
 */
using System;
using Common;

namespace PelroTo
{
    public class EntityFState : FSMState<System.UInt32>, IAnimEventInterface
    {
        public EntityFState(System.UInt32 id) : base(id) { }
        public EntityFState(EntityState id) : base((System.UInt32)id) { }

        /// <summary>
        /// The command is stored and checked before OnEnable runs, so overrides can already read
        /// m_cmd; OnEnable's result decides whether entering succeeds.
        /// </summary>
        protected override bool OnEnter()
        {
            m_cmd = base.GetParent().GetEnterParam() as CtrCmd;
            CheckCmdAction(m_cmd);
            return OnEnable();
        }

        protected override void OnExit()
        {
            // OnDisable runs first so overrides still see the command. Only pooled commands are
            // returned to the pool; the field is cleared either way.
            OnDisable();
            if (null != m_cmd && m_cmd.isPooled)
            {
                Common.SimplePool<CtrCmd>.sharedInstance.Free(ref m_cmd);
            }
            m_cmd = null;
        }

        protected virtual bool OnEnable()
        {
            return true;
        }

        protected virtual void OnDisable()
        {
        }

        protected virtual void OnRefresh() { }

        /// <summary>
        /// Swaps in a new command without an exit/enter cycle. The previous m_cmd is not freed
        /// here, and the start callback fires only if the new action maps to this state.
        /// </summary>
        protected internal virtual void OnRefresh(CtrCmd param)
        {
            m_cmd = param;
            this.CheckCmdAction(m_cmd);
            this.OnRefresh();
        }

        protected Entity m_entity = null;
        protected Entity bww { get { return m_entity; } }

        /// <summary>
        /// Initialisation fails when the parameter is null or not an Entity.
        /// </summary>
        protected override bool OnInit(object param)
        {
            m_entity = param as Entity;
            if (null == m_entity)
            {
                return false;
            }
            return true;
        }

        protected CtrCmd m_cmd = null;

        /// <summary>
        /// 判断是否可以转入下一个状态
        /// </summary>
        /// <param name="dest">下一个状态 id</param>
        /// <returns></returns>
        public virtual bool IsTransAble(uint dest) { return true; }

        #region Anim_Event_Handler
        public virtual void OnAnimEvent_ActionBegin() { }

        public virtual void OnAnimEvent_ActionEnd() { }

        public virtual void OnAnimEvent_Hit(Int32 index) { }

        public virtual void OnAnimEvent_Missile(Int32 index) { }

        public virtual void OnAnimEvent_BladeBegin() { }

        public virtual void OnAnimEvent_BladeEnd() { }

        public virtual void OnAnimEvent_PlaySFX(System.String name) { }

        public virtual void OnAnimEvent_FootStep() { }

        public virtual void OnAnimEvent_Command(System.String cmd) { }

        public virtual void HandleAnimEvent() { }
        #endregion

        /// <summary>
        /// Maps the action's command id to a target EntityState. Only when that equals this state's
        /// id is onStart invoked, and it is then nulled so a later enter or refresh with the same
        /// action does not fire it twice. Returns true on a matching state even without a callback.
        /// The local m_cmd hides the field of the same name.
        /// </summary>
        private bool CheckCmdAction(CtrCmd cmd)
        {
            if (null != cmd
                && null != cmd.action)
            {
                ActionCmd m_cmd = cmd.action.m_cmd;
                EntityState targetState = ActionCmdIdToState.GetTargetState((ActionCmdId)m_cmd.m_id);
                if ((uint)targetState == base.GetId())
                {
                    if (null != m_cmd.onStart)
                    {
                        m_cmd.onStart(cmd.action);
                        m_cmd.onStart = null;
                    }
                    return true;
                }
            }
            return false;
        }
    }

    public class TransitionState : EntityFState
    {
        /// <summary>
        /// While this is EntityState.Undefined, CheckTransImp never leaves the state and the timer
        /// keeps counting down.
        /// </summary>
        EntityState m_destState;

        public TransitionState(EntityState id, EntityState dest) : base(id)
        {
            m_destState = dest;
        }

        public void SetDestState(EntityState destId)
        {
            m_destState = destId;
        }

        protected virtual float GetTransitionTime() { return 0; }

        protected override bool OnEnter()
        {
            bool ret = base.OnEnter();
            if (ret)
            {
                // The timer is only armed when the base enter succeeded.
                m_transTime = this.GetTransitionTime();
            }
            return ret;
        }

        protected override void OnExit()
        {
            if (null != m_cmd && null != m_cmd.action)
            {
                // The action is finished and the command cleared before base.OnExit, which then
                // releases the command to the pool if it is pooled.
                m_cmd.action.Finish();
                m_cmd.Clear();
            }
            base.OnExit();
        }

        public virtual void FinishTransition()
        {
            // Zeroing the timer makes the next CheckTransImp return the destination. Outside an
            // FSM update it calls Update(0) until no goal state remains; during an update only the
            // zeroed timer takes effect.
            m_transTime = 0;
            Common.FSM<uint> ST = base.GetParent();
            if (!ST.IsUpdating())
            {
                do  //完成转换状态中的动作，直至到达目标状态
                {
                    ST.Update(0);
                }
                while (null != ST.GetGoalState());
            }
        }

        protected float m_transTime = 0;

        protected override System.UInt32 CheckTransImp(System.Single _dt)
        {
            // Example: transition time 0.5 with dt 0.2 gives 0.3, 0.1 and -0.1 on three calls that
            // stay here, then the fourth call returns the destination.
            if (m_transTime <= 0f && (EntityState.Undefined != m_destState))
            {
                return (uint)m_destState;
            }
            else
            {
                m_transTime -= _dt;
                return m_id;
            }
        }
    }
}

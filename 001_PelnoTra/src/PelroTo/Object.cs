/*
 * Ties a state machine to its host. ObjectState forwards enter, refresh and exit to the host
 * Object's virtual hooks, passing the state id and argument. ObjectFSM decides whether a
 * transition happens and whether it is a fresh entry or a refresh of the current state.
 */
using System;
using SimpleAI;

namespace PelroTo
{
    public class Object : Entity
    {
        public Object()
            : base()
        {
        }

        virtual public void OnEnterState(uint id, object arg)
        {
        }

        virtual public void OnRefreshState(uint id, object arg)
        {
        }

        virtual public void OnExitState(uint id, object arg)
        {
        }
    }

    public class ObjectState : EntityFState
    {
        /// <summary>
        /// Set by OnInit; every hook call goes through it.
        /// </summary>
        private Object m_host;
        private object m_arg;

        public ObjectState(uint id) : base(id)
        {
        }

        /// <summary>
        /// Fails unless the init parameter is an Object.
        /// </summary>
        protected override bool OnInit(object param)
        {
            base.OnInit(param);
            m_host = param as Object;
            if (m_host == null)
            {
                return false;
            }
            return true;
        }

        protected internal virtual void OnRefresh(object arg)
        {
            // The new argument replaces the one stored at entry before the host's refresh hook
            // sees it.
            m_arg = arg;
            OnRefresh();
        }

        protected override bool OnEnter()
        {
            // The argument comes from the parent machine's pending enter parameter and is cleared
            // again on exit.
            m_arg = GetParent().GetEnterParam();
            return OnEnable();
        }

        protected override void OnExit()
        {
            OnDisable();
            m_arg = null;
        }

        protected override bool OnEnable()
        {
            m_host.OnEnterState(m_id, m_arg);
            return true;
        }

        protected override void OnDisable()
        {
            m_host.OnExitState(m_id, m_arg);
        }

        protected override void OnRefresh()
        {
            m_host.OnRefreshState(m_id, m_arg);
        }
    }

    public class ObjectFSM : EntityFSM
    {
        public ObjectFSM(Object host)
            : base(host)
        {
        }

        public ObjectState GetCurrentState()
        {
            return m_currentState as ObjectState;
        }

        /// <summary>
        /// Both the current state and the host must allow the move. Asking for the current id
        /// refreshes that state with arg instead of exiting and re-entering it, and returns true.
        /// </summary>
        public override bool TryTransTo(uint id, object arg = null)
        {
            ObjectState state = GetCurrentState();
            if (!state.IsTransAble(id))
            {
                return false;
            }
            if (!m_host.IsTransAble(state.GetId(), id))
            {
                return false;
            }
            if (id == state.GetId())
            {
                state.OnRefresh(arg);
                return true;
            }
            else
            {
                return base.TransTo(id, arg);
            }
        }
    }

}

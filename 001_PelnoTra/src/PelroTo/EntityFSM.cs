/*
 * An entity state machine keyed by uint ids, with typed EntityState overloads on top of the
 * generic Common.FSM base, plus a physics state for standing on ground. TryTransTo first runs
 * zero-time updates until no goal state is pending. It then checks the current state's own
 * transition rule and the host entity's rule; a request for the state already active refreshes it
 * instead of switching. PhxState_OnGround snaps its host to terrain height on entry. On each
 * update it maps the host's current control command to a target entity state and asks the entity's
 * machine to move there.
 */
using UnityEngine;
using System;
using Input = UnityEngine.Input;
using Random = UnityEngine.Random;

namespace PelroTo
{
    public class EntityFSM : Common.FSM<uint>
    {
        protected Entity m_host;

        public EntityFSM(Entity host)
            : base(0)
        {
            m_host = host;
        }

		static EntityFSM() {
			// Ids are ordered by their unsigned value; the hash is a plain cast, so ids above
			// int.MaxValue wrap to negative hashes, which is still a valid hash.
			IDComparer = new IDComparerImp((l, r) => l.CompareTo(r));
			IDHashCode = new IDGetHashCode((uint id) => ((int)id));
		}

		protected override bool OnInit(object param) {
			var ret = base.OnInit(param);
			// Runs one zero-length update right after base initialization, before OnInit returns.
			Update(0);
			return ret;
		}

        public EntityFState GetCurrentState()
        {
            return m_currentState as EntityFState;
        }

        public bool SetDefaultStateId(EntityState state)
        { 
            return SetDefaultStateId((uint)state);
        }

        public virtual bool TryTransTo(uint id, object arg = null)
        {
            // An arg that is not a CtrCmd becomes null through "as" rather than throwing.
            return TryTransTo((EntityState)id, arg as CtrCmd);
        }

        public bool TransTo(EntityState id, object arg = null)
        {
            return TransTo((uint)id, arg);
        }

        public bool TryTransTo(EntityState id, CtrCmd arg = null)
        {
            // Finishes any transition still in progress, so the checks below see a settled current
            // state.
            while (GetGoalState() != null)
            {
                Update(0f);
            }

            EntityFState cur = GetCurrentState();
            // Both the current state and the host must allow the move; either refusal returns
            // false with no change.
            if (!cur.IsTransAble((uint)id))
            {
                return false;
            }
            if (m_host.IsTransAble(cur.GetId(), (uint)id))
            {
                // Asking for the active state calls OnRefresh with the new command instead of
                // leaving and re-entering it.
                if ((uint)id == cur.GetId())
                {
                    cur.OnRefresh(arg);
                    return true;
                }
                return TransTo((uint)id, arg);
            }
            return false;
        }
    }
    
    public class PhxState_OnGround : Common.FSMState<PhysicsState>
    {
        private Entity m_host;

        public PhxState_OnGround(Entity host)
            : base(PhysicsState.OnGround)
        {
            m_host = host;
        }

        protected override bool OnEnter()
        {
            if (m_host != null && m_host.body != null)
            {
                Vector3 pos = m_host.transform.position;
                float hy = pos.y;
                // hy is preset to the current height, and the position is only rewritten when a
                // terrain height is found.
                if(BaseScene.GetHeightOnTerrain(pos.x, pos.z, out hy))
                {
                    m_host.transform.position = new Vector3(pos.x, hy, pos.z);
                }
            }
            
            return true;
        }

        protected override void OnExit()
        {
        }

        protected override bool OnUpdate(float dt)
        {
            if (m_host != null && m_host.actionCmdController != null)
            {
                CtrCmd cmd = m_host.actionCmdController.GetCmd();
                ActionCmdId id = (ActionCmdId)cmd.id;
                // A nonzero command id, or the NoAction id, is forwarded as a transition request.
                if (cmd.id != 0 || id == ActionCmdId.NoAction)
                {
                    ActionCmdId actionId = (ActionCmdId)cmd.id;
                    EntityState tarState = ActionCmdIdToState.GetTargetState(actionId);
                    // The result is ignored; a refused transition simply leaves the entity in its
                    // current state.
                    m_host.fsm.TryTransTo(tarState, cmd);
                }
            }
            return true;
        }

        protected override bool OnInit(object param)
        {
            return true;
        }

        protected override PhysicsState CheckTransImp(float dt)
        {
            // Always reports OnGround, so this state never asks to leave through its own check.
            return PhysicsState.OnGround;
        }
    }
}

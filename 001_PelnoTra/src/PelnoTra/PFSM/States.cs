using UnityEngine;
using PelroTo;

namespace PelnoTra.PFSM
{
    // The priority states that only mark a condition: the buff that starts one also ends it, and
    // the combat and movement checks ask whether it is present.

    public class StateInvincible : StateBase { public StateInvincible(uint id) : base(id) { } }
    public class StatePKProtect : StateBase { public StatePKProtect(uint id) : base(id) { } }
    public class StateDizzy : StateBase { public StateDizzy(uint id) : base(id) { } }
    public class StateFreeze : StateBase { public StateFreeze(uint id) : base(id) { } }
    public class StateDeform : StateBase { public StateDeform(uint id) : base(id) { } }
    public class StateSilence : StateBase { public StateSilence(uint id) : base(id) { } }
    public class StateDisarm : StateBase { public StateDisarm(uint id) : base(id) { } }
    public class StateBlur : StateBase { public StateBlur(uint id) : base(id) { } }
    public class StateImmunity : StateBase { public StateImmunity(uint id) : base(id) { } }
    public class StateMonsterWalk : StateBase { public StateMonsterWalk(uint id) : base(id) { } }
    public class StateMonsterRun : StateBase { public StateMonsterRun(uint id) : base(id) { } }
    public class StateRedName : StateBase { public StateRedName(uint id) : base(id) { } }
    public class StateNoMove : StateBase { public StateNoMove(uint id) : base(id) { } }

    /// <summary>
    /// The way back from a transformation: the player takes their own model again.
    /// </summary>
    public class StateTransformBack : StateBase
    {
        public StateTransformBack(uint id) : base(id) { }

        protected override bool OnEnter()
        {
            Player player = HostPFSM != null ? HostPFSM.Host as Player : null;
            if (player != null)
            {
                player.awakenId = 0;
            }
            return true;
        }
    }

    /// <summary>
    /// A hit that moves the target (knock-back or pull): the target slides on the ground to the
    /// point the server gives in the offset effect, then the state ends itself.
    /// </summary>
    public class StateDisplace : StateBase
    {
        private const float MoveTime = 0.2f;

        private Vector3 m_from;
        private Vector3 m_to;
        private float m_time;
        private bool m_moving;

        public StateDisplace(uint id) : base(id) { }

        protected override bool OnEnter()
        {
            m_moving = false;
            GS2U_AttackResultEx res = Param as GS2U_AttackResultEx;
            Character host = HostPFSM != null ? HostPFSM.Host : null;
            if (res != null && res.offsetEffect != null && host != null && host.transform != null)
            {
                m_from = host.transform.position;
                m_to = BaseScene.GetTerrainPosition(res.offsetEffect.m_x, res.offsetEffect.m_y);
                m_time = 0;
                m_moving = true;
                res.offsetExcuted = true;
            }
            return true;
        }

        protected override bool OnUpdate(float dt)
        {
            Character host = HostPFSM != null ? HostPFSM.Host : null;
            if (!m_moving || host == null || host.transform == null)
            {
                End();
                return true;
            }
            m_time += dt;
            float t = Mathf.Clamp01(m_time / MoveTime);
            host.transform.position = Vector3.Lerp(m_from, m_to, t);
            if (t >= 1f)
            {
                End();
            }
            return true;
        }

        private void End()
        {
            m_moving = false;
            if (HostPFSM != null)
            {
                HostPFSM.DeleteState(GetId());
            }
        }
    }

    public class StateRepel : StateDisplace { public StateRepel(uint id) : base(id) { } }
    public class StateCatch : StateDisplace { public StateCatch(uint id) : base(id) { } }
}

/*
 * A casting state that loops the "idle" clip with a 0.2 s fade when enabled and does nothing else.
 * Its transition check always returns its own id, so it never asks to change state by itself.
 * CastHandler only declares three private fields.
 */
using UnityEngine;
using PelroTo;
using Common;

namespace PelnoTra
{
    public class CastHandler
    {
        float m_period = 0.0f;
        string m_castVfx = string.Empty;
        string m_castVfxSlot = string.Empty;
    }

    public class Casting : TransitionState
    {
        public Casting()
            : base(EntityState.Casting, EntityState.Undefined)
        {


        }

        protected override bool OnEnable()
        {
            bww.Play( "idle", WrapMode.Loop, true, 0.2f );

            return true;
        }

        protected override void OnDisable()
        {
        }

        protected override bool OnInit(object param)
        {
            return base.OnInit(param);
        }

        protected override void OnDestroy()
        {
        
        }

        // 检测状态转换
        protected override uint CheckTransImp(float _dt)
        {
            // Returning m_id keeps the machine in Casting.
            return m_id;
        }
        
        public override void OnAnimEvent_ActionBegin()
        {
        }
    }
}

/*
 * Transforms a living owner. OnBegin moves the pfsm into RoleState.TransformTo with the first buff
 * parameter. OnEnd plays the return sound and effect and moves it into TransformBack. Both paths
 * do nothing when the owner is null or IsDeadOrSleep is true, and both set the fsm to Wait first.
 */
using UnityEngine;
using Common;
using PelroTo;
using PelroTo.VFX;


namespace PelnoTra
{
	public class BuffTransform : Buff
	{
		private const string ToSubtitudeEffect = "eternal/ns_4";
		private const string ToBodyEffect = "eternal/s_10151_01";
		
		
		public	BuffTransform(BuffInfo aBuff) :
			base(aBuff)
		{
		}
		
		public override void OnBegin()
		{
			base.OnBegin();

			if (null != this.Owner && false == this.Owner.IsDeadOrSleep())
			{
				// The sound and start VFX play only when m_runTime is 0, so a buff that begins
				// with time already run skips them; the spawned VFX id is written into m_vfxId.
				if (0 == m_runTime)
				{
					EventSound.play(EventSound.TEvent.Transform);
					VFXHelper.PlayEntitySlotVFX(this.Owner, ToSubtitudeEffect, SlotTool.Slot.Origin,
						out m_vfxId, true, null, 1f, m_scale, true, VFXHelper.GetForceLOD(this.Owner));
				}

				if (null != this.Owner.fsm)
				{
					this.Owner.fsm.TransTo(EntityState.Wait);
				}

				if (null != this.Owner.pfsm)
				{
					// Both transform states are cleared first, so the pfsm holds neither one when
					// the new transition is tried.
					this.Owner.pfsm.DeleteState((uint)RoleState.TransformTo);
					this.Owner.pfsm.DeleteState((uint)RoleState.TransformBack);
					
					this.Owner.pfsm.TryTransTo((uint)RoleState.TransformTo, m_param[0]);
				}
			}
		}
		public override void OnEnd(bool isNormalOver)
		{
			base.OnEnd(isNormalOver);

			if (null != this.Owner && false == this.Owner.IsDeadOrSleep())
			{
				EventSound.play(EventSound.TEvent.TransformBack);
				// The return effect plays at the Hit slot rather than Origin and overwrites
				// m_vfxId. The transition afterwards uses TryTransToEx with no parameter.
				VFXHelper.PlayEntitySlotVFX(this.Owner, ToBodyEffect, SlotTool.Slot.Hit,
					out m_vfxId, true, null, 1f, m_scale, true, VFXHelper.GetForceLOD(this.Owner));
				
				if (null != this.Owner.fsm)
				{
					this.Owner.fsm.TransTo(EntityState.Wait, 0);
				}
				
				if (null != this.Owner.pfsm)
				{
					this.Owner.pfsm.DeleteState((uint)RoleState.TransformTo);
					this.Owner.pfsm.DeleteState((uint)RoleState.TransformBack);
					
					this.Owner.pfsm.TryTransToEx((uint)RoleState.TransformBack);
				}
			}
		}
	}
}

/*
 * Plays a two-step transformation for a player as a PFSM state. OnEnter takes the target model id
 * from the state argument and plays the "change" animation, and m_timer counts down its length. On
 * each expiry OnUpdate advances one step. The first step shakes the camera, applies the model id
 * and plays "changebody". The second step returns the main FSM to Idle and removes this state from
 * the PFSM. OnExit completes the transformation at once if the sequence was cut short, forces
 * Idle, and signals a skill exchange for the local player.
 */
using System.Collections.Generic;
using Common;
using GameLogic;
using PelroTo;

using Database;

namespace PelnoTra.PFSM
{
	public class StateTransformTo : StateBase
	{
		/// <summary>
		/// Progress of the sequence; it is None before entry, and no shown step ever assigns End.
		/// </summary>
		enum TransformStateTo
		{
			None = -1,
			ToSubtitude_Prepare,		//变身动作部分
			ToSubtitude_Transform,
			ToSubtitude_Over,
			End,
		}

		private Player m_player = null;
		private float m_timer;
		private TransformStateTo m_state = TransformStateTo.None;

	    private List<UnityEngine.Transform> m_cachedEquip;

		/// <summary>
		/// Model id written to the player's awakenId when the transformation takes effect.
		/// </summary>
		private uint m_subtitudeModelID;

		public StateTransformTo(uint id):base(id){}

		private void ToSubtitude()
		{
			if ( HostPFSM != null&&
				 HostPFSM.Host != null)
			{
				m_player = (HostPFSM.Host as Player);
				if (m_player != null)
				{
					m_player.awakenId = m_subtitudeModelID;
				}

				var state = m_player.animation.GetAnimationState("changebody");
				if (state != null)
				{
					m_player.Play("changebody", UnityEngine.WrapMode.Default, true, 0.5f, 1f, 0f);
					// If "changebody" is missing, the timer stays below zero, so the next update
					// moves straight on to the final step.
					m_timer = state.length;
				}
			}
		}

		/// <summary>
		/// Deleting this state from the PFSM triggers OnExit; m_state is already Over by then, so
		/// OnExit does not apply the model again.
		/// </summary>
		private void FSMToIdle()
		{
			if (HostPFSM != null &&
				HostPFSM.Host != null)
			{
				m_player = (HostPFSM.Host as Player);
				if (m_player != null)
				{
					if (m_player.fsm != null)
					{
						m_player.fsm.TransTo((uint)EntityState.Idle, null);
					}

					if (m_player.pfsm != null)
					{
						m_player.pfsm.DeleteState((uint)RoleState.TransformTo);
					}
				}
			}
		}

		private void ShakeAtSubtitude()
		{
			if ( HostPFSM != null &&
				HostPFSM.Host != null &&
				HostPFSM.Host.IsLocalPlayer() &&
				HostPFSM.Host.scene != null )
			{
				var global_shake = Database.GlobalSetup.Get("trans_shake_id");
				if( global_shake != null )
				{
					// The shake id is stored as the first float parameter of a global setting and
					// is truncated to an int before the camera-shake lookup.
					int cameraShakeID = (int)global_shake.setpara.Get<float>( 0 );
					var cameraShake = Database.CameraShake.Get( cameraShakeID );
					if( cameraShake != null )
					{
						HostPFSM.Host.scene.DoCameraShake( cameraShake );
					}
				}
			}
		}
		
		protected override bool OnUpdate(float dt)
		{
			m_timer -= dt;
			if(m_timer<0)
			{
				switch (m_state)
				{
					case TransformStateTo.ToSubtitude_Prepare:
						{
							// The step advances before it acts, so each expiry runs exactly one
							// transition.
							m_state = TransformStateTo.ToSubtitude_Transform;
							ShakeAtSubtitude();
							ToSubtitude();
						}
						break;
					case TransformStateTo.ToSubtitude_Transform:
						{
							m_state = TransformStateTo.ToSubtitude_Over;
							FSMToIdle();
						}
						break;
					default:
						break;
				}
			}
			return true;
		}

		protected override bool OnEnter()
		{
			if (HostPFSM != null && HostPFSM.Host != null)
			{
				m_player = (HostPFSM.Host as Player);

				if (Param != null)
				{
					// The argument must be a boxed float; it is unboxed and then truncated, so
					// 12.7f gives model 12, while a boxed value of any other type throws on
					// unboxing.
					m_subtitudeModelID = (uint)(float)Param;
				}
				else
				{
					m_subtitudeModelID = 0;
				}

				if (HostPFSM.Host.IsLocalPlayer())
				{
					CameraMotion.DoMotionMove();
				}
				// If "change" is missing, the timer stays at zero, and the first update with a
				// positive dt starts the transformation.
				m_timer = 0;
				m_state = TransformStateTo.ToSubtitude_Prepare;

			    var state = m_player.animation.GetAnimationState("change");
				if( state != null)
				{
					m_player.Play("change", UnityEngine.WrapMode.Default, true, 0.2f, 1f, 0f);
					m_timer = state.length;
				}
				
			}			
			return true;
		}

		protected override void OnExit()
		{
			if (HostPFSM != null && HostPFSM.Host != null)
			{
				m_player = (HostPFSM.Host as Player);
				if (m_player == null)
				{
					m_subtitudeModelID = 0;
				}
				else
				{
					// After the Prepare step, the player's current awakenId is taken as the model,
					// so a value already set by ToSubtitude is kept.
					if (m_state != TransformStateTo.ToSubtitude_Prepare)
					{
						m_subtitudeModelID = m_player.awakenId;
					}
				}

				// If the sequence was interrupted before the end, the transformation is applied
				// unless the player is dead, and the main FSM is sent to Idle as the normal path
				// would do.
				if (m_state != TransformStateTo.ToSubtitude_Over)
				{
					if (!m_player.IsDead())
						ToSubtitude();

					if (m_player != null && m_player.fsm != null)
					{
						m_player.fsm.TransTo((uint)EntityState.Idle, null);
					}
				}

				if (m_player.IsLocalPlayer())
					Game.Sig.skill.emit_ExchangeSkill(true);
			}
		}
	}
}

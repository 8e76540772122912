/*
 * States used by the Carrier FSM. Dead schedules deletion of the object after FadeOutTime, turns
 * off its body, and fades a Carrier's Xffect and particle alpha from 1 to 0 over that same time.
 * Idle is registered under _Begin, the Carrier's default state id. Move takes its run speed from
 * the Movespeed battle prop.
 */
using PelroTo;
using Common;
using UnityEngine;
using Network.Messages;


namespace PelnoTra
{
	namespace CarrierFSM
	{
		public class Dead : EntityFState
		{
			const float FadeOutTime = 2.0f;
			private float m_time;

			private Carrier m_hostEx;
			private GS2U_Dead m_killer;
			
			public	Dead() :
				base(EntityState.Dead)
			{
			}
			
			/// <summary>
			/// The killer is looked up only when bww.scene is a Scene. The DeleteObject message is
			/// delayed by FadeOutTime and carries bww.code.
			/// </summary>
			protected override bool OnEnable()
			{
				var scene = bww.scene as Scene;
				if (null != scene)
				{
					m_killer = scene.GetKillerAndMarkDeadCacheInvalid(bww.code);
				}
				
				Message msg = bww.scene.msger.PostMessage(MessageId.DeleteObject, FadeOutTime);
				if (null != msg)
				{
					msg.Write(bww.code);
				}
				
				//	尸体不阻挡
				if (null != bww.body)
				{
					bww.body.enabled = false;
				}
				
				// m_hostEx is null for owners that are not a Carrier; they skip the fade but are
				// still deleted.
				this.m_hostEx = bww as Carrier;
				if (null != this.m_hostEx)
				{
					this.m_time = 0f;
					this.m_hostEx.SetAlpha(1f);
				}
				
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
			
			protected override bool OnUpdate(float dt)
			{
				if (this.m_time < FadeOutTime)
				{
					this.m_time += dt;
					if (this.m_time > FadeOutTime)
					{
						this.m_time = FadeOutTime;
					}
				}
				
				if (null != this.m_hostEx)
				{
					// m_time is capped at FadeOutTime, so alpha goes from 1 to 0 and stays there:
					// after 0.5 s it is 1 - 0.5 / 2 = 0.75.
					float alpha = 1f - (this.m_time / FadeOutTime);
					
					this.m_hostEx.SetAlpha(alpha);
				}
				
				return base.OnUpdate(dt);
			}

			/// <summary>
			/// Returns m_id unchanged; nothing here selects another state.
			/// </summary>
			protected override uint CheckTransImp(float _dt)
			{
				return m_id;
			}
		}
		
		public class Idle : EntityFState
		{
			public	Idle() :
				base(EntityState._Begin)
			{
			}
			
			protected override bool OnEnable()
			{
				return true;
			}
		}
		
		public class Move : PelnoTra.Move
		{
			public	Move()
			{
			}
			
			protected override void OnSyncMoveSpeedAnim()
			{
				if (null != character)
				{
					m_runSpeed = character.props.GetBattleProp(AllBattleProp.Movespeed);
				}
			}
		}
	}
}

/*
 * Implements the timed phases of a skill, each a state with its own lifecycle. A state gets its
 * skill from Initialize, takes its period from Initial, and records its start in OnEnable. OnTick
 * adds to runtime until IsFinish sees runtime reach the period, and OnDisable then plays offset
 * effects and damage that were not yet shown. Uninitialize resets a state and marks it spare so it
 * can be bound again. Spell covers a cast timed by the server, Sprint moves the owner along a
 * navigation path, and SputterMissile fires a missile at the main target and chains further
 * missiles from it. Live missiles are counted from PlayMissile down to OnFinish, and hit results
 * are read from each character's skillCache under the skill's instId.
 */
using System;
using System.Collections.Generic;
using Network.Messages;
using PelroTo;

namespace PelnoTra
{
	public class SkillState
	{
		private float m_startTime;
		/// <summary>
		/// Seconds accumulated by OnTick; Uninitialize sets it back to 0, and Sprint sets it to 0
		/// when a dash path is ready.
		/// </summary>
		private float m_runtime;
		/// <summary>
		/// Defaults to one second. IsFinish tests runtime &gt;= period, so FinishState setting it
		/// to 0 ends the state at the next check while runtime is not negative.
		/// </summary>
		private float m_period = 1f;

		private Skill   m_skill;
		private Character m_owner;
		private SkillProtoClient m_skillDef;

		private bool m_actionEnd;
		/// <summary>
		/// Raised by PlayMissile for each missile it returns and lowered by OnFinish;
		/// missleFinished reads it.
		/// </summary>
		private int m_missleCount;

		/// <summary>
		/// Set by Uninitialize and cleared by Initialize, so isSpare tells a reset instance from a
		/// bound one.
		/// </summary>
		private bool m_spare;

		/// <summary>
		/// Initialize is virtual and runs here, before the subclass constructor body. Subclass
		/// field initializers have already run by then, so an override such as Sprint's can read
		/// its fields.
		/// </summary>
		protected SkillState( Skill si )
		{
			Initialize( si );
		}

		public float startTime
		{
			get { return m_startTime; }
		}

		public float period
		{
			get { return m_period; }
		}

		public Skill skill
		{
			get { return m_skill; }
		}

		protected float runtime
		{
			get { return m_runtime; }
			set { m_runtime = value; }
		}

		public Character owner
		{
			get 
			{
				// Read once from the skill and then cached; Uninitialize and OnDestory clear the
				// cache.
				if ( m_owner == null && this.skill != null )
				{
					m_owner = skill.owner;
				}
				
				return m_owner; 
			}
		}

		public SkillProtoClient skillDef
		{
			get
			{
				if ( m_skillDef == null && this.skill != null )
				{
					m_skillDef = skill.skillDef;
				}
				
				return m_skillDef; 
			}
		}

		public bool isSpare
		{
			get { return m_spare; }
		}

		public bool missleFinished
		{
			get
			{
				// Also true before any missile has been launched.
				return m_missleCount == 0;
			}
		}

		public bool actionEnd
		{
			get { return m_actionEnd; }
		}

		public virtual void Initialize( Skill si )
		{
			m_spare = false;
			m_skill = si;
		}

		/// <summary>
		/// Restores every base field to its constructor default and sets the spare flag. Subclasses
		/// call this first and pass its result on.
		/// </summary>
		public virtual bool Uninitialize()
		{
			m_startTime = 0f;
			m_period = 1f;
			m_runtime = 0f;
			m_skill = null;
			m_owner = null;
			m_skillDef = null;
			m_missleCount = 0;
			m_actionEnd = false;
			m_spare = true;
			return true;
		}

		/// <summary>
		/// Enables the camera's DyingEffect component only when the definition's m_bossAlert equals
		/// 1 and the target is the local player.
		/// </summary>
		protected void PlayDyingEffect(Character target)
		{
			if( this.skillDef.m_bossAlert == 1 && target != null && target.IsLocalPlayer() )
			{
				UnityEngine.Camera camera = owner.scene.camera;
				if( camera != null )
				{
					DyingEffect effect = camera.gameObject.GetComponent<DyingEffect>();
					if( effect != null)
					{
						effect.enabled = true;
					}
				}
			}
		}

		/// <summary>
		/// Runs for each living target that has a skillCache and is listed in the skill's target
		/// result. From that target's cached results for this skill instance, it shows the first
		/// offset effect not yet shown and marks it done. Repeated calls from hit callbacks and
		/// OnDisable therefore show one more effect per target each time.
		/// </summary>
		protected void DisplayOffsetEffect()
		{
			if ( this.skill.targetResult != null && this.skill.targetResult.targetCodeList != null && owner != null && owner.scene != null)
			{
				for(int j = 0; j < this.skill.targetResult.targetCodeList.Count; j++)
				{
					Character target = owner.scene.Find<Character>(this.skill.targetResult.targetCodeList[j]);
					
					if (target == null || target.IsDead())
					{
						continue;
					}
					if (target.skillCache == null)
					{
						continue;
					}
					
					List<GS2U_AttackResultEx> cache = target.skillCache.GetAttackResultExCache(this.skill.instId);
					if (cache == null)
					{
						continue;
					}
					for (int i = 0; i < cache.Count; i++)
					{
						GS2U_AttackResultEx ar = cache[i];
						if (ar == null || ar.offsetEffect == null)
						{
							continue;
						}
						
						if (!ar.offsetExcuted)
						{
							ar.offsetExcuted = true;
							target.skillCache.DisplayOffsetEffect(ar.offsetEffect);
							// At most one offset effect per target per call.
							break;
						}
					}
				}
			}
		}

		public virtual void Initial()
		{
		}

		public virtual void SetPeriod(float f)
		{
			m_period = f;
		}

		public virtual void OnEnable()
		{
			m_startTime = UnityEngine.Time.time;
		}

		public virtual void OnTick( float dt )
		{
			m_runtime += dt;
		}

		/// <summary>
		/// Plays effects and damage that arrived but were never played by hit events, so they still
		/// appear when the state is left.
		/// </summary>
		public virtual void OnDisable()
		{
			this.DisplayOffsetEffect();
			this.PlayRemainDamage();
		}

		/// <summary>
		/// Runs only when the skill has no missile effect or every launched missile has landed, so
		/// damage is not shown before a missile arrives.
		/// </summary>
		protected void PlayRemainDamage()
		{
			if (owner == null || owner.skillCache == null)
			{
				return;
			}
			if (string.IsNullOrEmpty(skillDef.m_missileSfx) || missleFinished )
			{
				List<GS2U_AttackResultEx> cache = owner.skillCache.GetAttackResultExCache(this.skill.instId);
				if (cache != null && cache.Count > 0)
				{
					for (int i = 0; i < cache.Count; i++)
					{
						GS2U_AttackResultEx ar = cache[i];
						if (ar == null || ar.result == null || ar.result.m_damageHp == null)
						{
							continue;
						}
						
						for (int j = 0; j < ar.result.m_damageHp.Count; j++)
						{
							// Each damage index whose m_resultPlay flag is false is handed to the
							// owner. With three m_damageHp entries and m_resultPlay [true, false],
							// only index 1 is handled; index 2 is skipped because m_resultPlay has
							// no entry for it.
							if (ar.result.m_resultPlay.Count > j && ar.result.m_resultPlay[j] == false)
							{
								owner.OnHandleAttackResult(ar, j);
							}
						}
					}
				}
			}
			
		}

		/// <summary>
		/// Callers assign the returned missile's onFinish and call OnFinish there to balance the
		/// count. The count also rises when setup failed, because CreateMissile returns that
		/// missile after calling FinishMissile on it.
		/// </summary>
		public VFXMissile PlayMissile(SkillProtoClient skillDef, Character fromTagert, Character toTagert)
		{
			VFXMissile missile = CreateMissile(skillDef, fromTagert, toTagert);
			if (missile != null)
			{
				++m_missleCount;
			}
			
			return missile;
		}

		private VFXMissile CreateMissile(SkillProtoClient skillDef, Character fromTagert, Character toTagert)
		{
			// vfx
			VFXMissile missile = null;
			// Returns null unless the definition has a missile effect and both endpoints have
			// transforms.
			if (skillDef != null && !string.IsNullOrEmpty(skillDef.m_missileSfx) &&
				fromTagert != null && toTagert != null
				&& fromTagert.transform != null && toTagert.transform != null)
			{
				uint vfxId = 0;

				missile = PelroTo.VFX.VFXHelper.PlayEntitySlotMissile<VFXMissile>((PelroTo.Entity)fromTagert,
				                                    skillDef.m_missileSfx, skillDef.m_missileSfxSlot, out vfxId,
				                                    false, 1f, skillDef.m_missileSfxScal);

				if (missile != null)
				{
					bool succeed = missile.SetVFXMissileInfo(m_skillDef, fromTagert.transform, toTagert.transform);
					if (succeed)
					{
						// The VFX id goes into the skill's m_vfxIds only when missile setup
						// succeeds.
						skill.m_vfxIds.Add(vfxId);
					}
					else if (missile != null)
					{
						missile.FinishMissile();
					}
				}
			}
			
			return missile;
		}

		/// <summary>
		/// Unlike Uninitialize, this drops only the references and leaves timing, counters and the
		/// spare flag unchanged.
		/// </summary>
		public virtual void OnDestory()
		{
			m_skill = null;
			m_owner = null;
			m_skillDef = null;
		}

		public virtual bool IsFinish()
		{
			return m_runtime >= period;
		}

		/// <summary>
		/// Returns one second when there is no skill, otherwise the skill's animation time for the
		/// given state.
		/// </summary>
		public virtual float GetDurationTime(SkillState skillState)
		{
			float time = 1.0f;
			if ( skill != null )
			{
				time = skill.GetAnimationTime(skillState);
			}
			
			return time;
		}

		//-----------------------------------------------------//
		//         FSM events
		//-----------------------------------------------------//
		public virtual void OnBegin() { }
		public virtual void OnMissile(int index) { }
		public virtual void OnHit(int index)
		{
			if ( skill != null )
			{
				skill.SetIsAlreadyOnHitTrue();
			}
		}

		/// <summary>
		/// The count-down that pairs with PlayMissile, called from the missile arrival callbacks.
		/// </summary>
		public void OnFinish()
		{
			--m_missleCount;
		}

		public virtual void OnEnd()
		{
			m_actionEnd = true;
		}

		public virtual void OnEndEx() { }

		public virtual void FinishState()
		{
			m_period = 0;
		}

		public virtual void OnTargetResultRecv() { }
		public virtual void OnReceivedEffect(GS2U_AttackOffsetEffect effect) {}
		public virtual void OnNumericalResultRecv(int index) { }
		public virtual void OnNumericalEffectRecv(int index) { }
	}

	/// <summary>
	/// Cast phase whose length comes from the server's target result. It shows a progress bar only
	/// when the local player owns the cast, and the local player can break it through the behaviour
	/// blackboard.
	/// </summary>
	public class Spell : SkillState
	{
		private uint m_spellVfxId;
		private float m_durationTime = 1.0f;
		/// <summary>
		/// Starts at 0.1 s and grows each tick until the target result arrives; it is then added to
		/// the cast time to cover the wait.
		/// </summary>
		private float m_waitTime = 0.1f;
		private bool m_waitEnd;
		private bool m_isShowProgressBar;
		private bool m_isFirstTick = true;

		public  Spell(Skill si) : base(si)
		{
		}

		public override void Initialize(Skill si)
		{
			base.Initialize( si );
		}

		public override bool Uninitialize()
		{
			bool flage = base.Uninitialize();

			m_spellVfxId = 0;

			m_durationTime = 1.0f;

			m_waitTime = 0.1f;
			m_waitEnd = false;

			m_isShowProgressBar = false;
			m_isFirstTick = true;

			return flage;
		}

		/// <summary>
		/// Uses m_durationTime, which is one second unless a target result has already set it, and
		/// restarts the wait measurement.
		/// </summary>
		public override void Initial()
		{
			SetPeriod( this.GetDurationTime( this ) );

			m_waitTime = 0.1f;
			m_waitEnd = false;
		}

		public override float GetDurationTime(SkillState skillstate)
		{
			return m_durationTime;
		}

		public override void OnEnable()
		{
			// record server confirmed target
			if ( owner != null && !owner.IsLocal() )
			{
				// Runs before m_isShowProgressBar is computed, so the bar is not updated here; the
				// bar opened below already uses the new duration.
				OnTargetResultRecv();
			}

			base.OnEnable();

			m_isShowProgressBar = IsShowProgressBar();
			if ( m_isShowProgressBar ) 
			{
				Singleton<SinglePanelMgr>.Instance.ProgressBarPanel.SetInfo(
						skill.skillDef.m_skillName,
						this.GetDurationTime(this),
						true, null);
			}

			// Loops the prepare animation and passes the returned time to the prepare sound.
			float animaTime = skill.PlayAnimationWithCustomSpeedScale(this, skill.skillDef.m_prepareAction, UnityEngine.WrapMode.Loop, 0f);
			skill.PlayCast_CameraShake( skill.target );
			skill.PlayPrepareSound(animaTime);
			if ( !string.IsNullOrEmpty( skill.skillDef.m_prepareSfx ) )
			{
				PelroTo.VFX.VFXHelper.PlayEntitySlotVFX((PelroTo.Entity)owner, skillDef.m_prepareSfx,skillDef.m_prepareSfxSlot, out m_spellVfxId,
					true, null, 1f, skillDef.m_prepareSfxScal);

				// Registered on the skill so the effect can be stopped along with the skill's
				// other effects.
				this.skill.m_vfxIds.Add( this.m_spellVfxId );
			}

			// Removed again in OnDisable.
			WarningField.BossWarningField.AddWarningField(owner, skill.skillDef);
		}

		/// <summary>
		/// True only when the skill's owner has the same code as the scene's local player.
		/// </summary>
		private bool IsShowProgressBar()
		{
			if ( owner != null && owner.scene != null )
			{
				LocalPlayer localPlayer = owner.scene.GetLocalPlayer();
				if ( localPlayer != null )
				{
					return ( skill.owner.code == localPlayer.code );
				}
			}
			
			return false;
		}

		public override void OnTick(float dt)
		{
			base.OnTick( dt );

			// Stops growing once OnTargetResultRecv has set m_waitEnd.
			if ( !m_waitEnd )
			{
				m_waitTime += dt;
			}
			
			if ( owner != null && owner.IsLocalPlayer() && owner.actionCmdController != null )
			{
				PlayerController ctrl = owner.actionCmdController as PlayerController;
				if ( ctrl != null && ctrl.blackboard != null )
				{
					PelnoTra.PlayerBT.Blackboard blackboard = ctrl.blackboard;
					// Clears a break flag left from earlier, so it cannot cancel this new cast.
					if ( m_isFirstTick )
					{
						blackboard.Write_BreakSkillFlag( false );
						m_isFirstTick = false;
					}
					
					// A break request deletes the skill, ends this state at once and consumes the
					// flag.
					if ( blackboard.breakSkillFlag == true )
					{
						skill.MarkToDelete();
						FinishState();
						blackboard.Write_BreakSkillFlag( false );
					}
				}
			}
		}

		/// <summary>
		/// Undoes what OnEnable started. It does not call base.OnDisable, so offset effects and
		/// remaining damage are not played here.
		/// </summary>
		public override void OnDisable()
		{
			WarningField.BossWarningField.DeleteWarningField(owner);
			
			if ( m_isShowProgressBar ) 
			{
				Singleton<SinglePanelMgr>.Instance.ProgressBarPanel.Close();
				m_isShowProgressBar = false;
			}
			
			if ( m_spellVfxId != 0 && skill.owner != null && skill.owner.vfxPlayer != null )
			{
				skill.owner.vfxPlayer.Stop( m_spellVfxId );
				m_spellVfxId = 0;
			}
			
			if ( owner != null && owner.fsm != null )
			{
				Prepare prepare = owner.fsm.GetCurrentState() as Prepare;
				// Finishes the owner's Prepare transition only if that state is the use-skill
				// prepare for this skill instance.
				if ( prepare != null && prepare.type == FSMPrepareType.USESKILL
					 && prepare.skillInstanceId == skill.instId)
				{
					prepare.FinishTransition();
				}
			}
		}

		public override bool IsFinish()
		{
			return base.IsFinish();
		}

		public override void OnTargetResultRecv()
		{
			// Example: a server time of 1500 ms gives 1.5 s.
			m_durationTime = skill.targetResult.time / 1000f;//proto[servertime] is ms
			if ( m_durationTime > 0 && m_isShowProgressBar ) 
			{
				Singleton<SinglePanelMgr>.Instance.ProgressBarPanel.ChangeTime(m_durationTime, true);
			}

			if ( skill.hasTResult )
			{
				m_waitEnd = true;
				// Example: 1.5 s of cast plus a 0.3 s wait gives a period of 1.8 s. The FSM period
				// also adds the skill animation time returned by the base GetDurationTime, not
				// this override.
				this.SetPeriod( m_durationTime + m_waitTime );
				skill.ResetCurrFsmPeriod(m_durationTime + m_waitTime + base.GetDurationTime(this));
			}
		}
	}

	/// <summary>
	/// Dash toward the skill target along a navigator path. Each point gets an arrival time, and
	/// each tick places the owner between the two points whose times bracket the runtime.
	/// </summary>
	public class Sprint : SkillState
	{
		private uint m_sprintVfxId;

		/// <summary>
		/// Path points; m_plistTime holds matching arrival times, and interpolation runs only while
		/// both lists have the same count.
		/// </summary>
		private List<UnityEngine.Vector2> m_plistPos = new List<UnityEngine.Vector2>();
		private List<float> m_plistTime = new List<float>();
		private float targetLength = 0;		// 跟目标实际距离
		private float targetDistance = 0;	// 跟目标保持距离
		private UnityEngine.Vector2? skillToPosition = new UnityEngine.Vector2?(UnityEngine.Vector2.zero);
		/// <summary>
		/// Taken from effect Param2. A value of 0 switches to a fixed dash time from Param3, kept
		/// in SprintTime, which stays -1 otherwise.
		/// </summary>
		private float SprintSpeed = 15;
		private float SprintTime = -1;
		private bool m_excuted;
		/// <summary>
		/// Multiplied by the target's logic body radius to give part of the stopping distance.
		/// </summary>
		private float m_bodyFactor = 0.8f;
		private float m_playSprintSoundDistance = 0.5f;

		private float m_durationTime = 1.0f;

		public Sprint( Skill si ) : base( si )
		{
			SetConfigData(si);
		}

		public override void Initialize( Skill si )
		{
			base.Initialize( si );
			SetConfigData(si);
		}

		public override bool Uninitialize()
		{
			bool flage = base.Uninitialize();

			m_sprintVfxId = 0;
			
			m_durationTime = 1.0f;
			targetLength = 0f;
			m_plistPos.Clear();
			m_plistTime.Clear();
			skillToPosition = new UnityEngine.Vector2?(UnityEngine.Vector2.zero);
			SprintSpeed = 15;
			SprintTime = -1;
			targetDistance = 0;
			m_excuted = false;
			m_bodyFactor = 0.8f;
			m_playSprintSoundDistance = 0.5f;

			return flage;
		}

		/// <summary>
		/// Reads the skill's first effect through the skill property, which Initialize has just
		/// set. Param1 becomes the distance to keep and Param2 the speed; when the speed is 0,
		/// Param3 in milliseconds becomes the time, so 800 gives 0.8 s. A "dash_soundlimit" global
		/// setup entry replaces the sound distance.
		/// </summary>
		private void SetConfigData(Skill si)
		{
			Database.Skill skilldata = Database.Skill.Get((int)skill.skillId);
			if(skilldata != null && skilldata.Effects != null)
			{
				int effectId = skilldata.Effects.Get<int>(0);
				Database.SkillEffect effect = Database.SkillEffect.Get(effectId);
				if(effect != null)
				{
					SprintSpeed = effect.Param2;
					targetDistance = effect.Param1;
					if(SprintSpeed == 0)
					{
						SprintTime = effect.Param3 / 1000.0f;
					}
				}
			}
		
			Database.GlobalSetup globalSet = Database.GlobalSetup.Get("dash_soundlimit");
			if(globalSet != null && globalSet.setpara != null)
			{
				m_playSprintSoundDistance = globalSet.setpara.Get<float>(0);
			}
		}

		public override void Initial()
		{
			// m_durationTime is one second until PlaySprintEffect computes the dash time, which
			// then sets the period itself.
			SetPeriod(this.GetDurationTime(this));
		}
		public override float GetDurationTime(SkillState skillState)
		{
			return m_durationTime;
		}

		public override void OnEnable()
		{
			base.OnEnable();
			
			DisplaySprintEffect();

		}

		public override void OnTick (float deltaTime)
		{
			if (m_plistPos.Count != 0 && owner != null)
			{
				// Ends the dash once the owner is within 0.1 of the target result position.
				if (owner.transform != null && owner.GetDistance2d(this.skill.targetResult.pos) <= 0.1f)
				{
					this.FinishState();
				}
				else if (m_plistPos.Count == m_plistTime.Count)
				{
					// Finds the first arrival time at or after the runtime. Example: times [0,
					// 0.5, 1.0] at runtime 0.75 select i = 2, rate (0.75 - 0.5) / 0.5 = 0.5, which
					// is halfway between the second and third points.
					for(int i = 1; i < m_plistTime.Count; i++)
					{
						// True only at the last index once its time has passed, and only when
						// there is no fixed SprintTime; in fixed-time mode the period ends the
						// state.
						if(m_plistTime[i] <= this.runtime && m_plistTime.Count <= i+1 && SprintTime <= 0)
						{
							this.FinishState();
							break;
						}
					
						if(m_plistTime[i] >= this.runtime)
						{
							UnityEngine.Vector2 startPos = m_plistPos[i-1];
							UnityEngine.Vector2 endPos = m_plistPos[i];
							float startTime = m_plistTime[i-1];
							float endTime = m_plistTime[i];
							float lerpRate = (this.runtime - startTime) / (endTime -startTime);
							lerpRate = UnityEngine.Mathf.Clamp01(lerpRate);
							UnityEngine.Vector2 movePos = UnityEngine.Vector2.Lerp(startPos, endPos, lerpRate);
							owner.RayCastToGroundXOZ(movePos);
							break;
						}
					}
				}
			}
			
			// Runtime advances after the move, so this tick places the owner using the runtime
			// from before dt is added.
			base.OnTick (deltaTime);
		}

		public override void OnDisable()
		{
			if ( m_sprintVfxId != 0 && owner != null &&  owner.vfxPlayer != null)
			{
				owner.vfxPlayer.Stop( m_sprintVfxId );
				m_sprintVfxId = 0;
			}
		}

		public override bool IsFinish()
		{
			return base.IsFinish();
		}

		/// <summary>
		/// Runs once per activation because of m_excuted. The dash time is targetLength /
		/// SprintSpeed, so 6 / 15 = 0.4 s; otherwise the fixed SprintTime is used. The state ends
		/// at once if this time is at most 0.001 s or no path is found.
		/// </summary>
		public void PlaySprintEffect(float m_x, float m_y)
		{
			if (this.m_excuted || owner == null || owner.transform == null)
			{
				return;
			}
			
			this.m_excuted = true;
			UnityEngine.Vector2 endPos = new UnityEngine.Vector2(m_x, m_y);
			List<UnityEngine.Vector2> path = owner.scene.navigator.GetPath(owner.position2d, endPos);
			//路径点计算位置点
			if ( path != null )
			{
				m_plistPos = path;
				float distance = this.targetLength;
				if(SprintSpeed != 0)
				{
					this.m_durationTime = (distance)/SprintSpeed;
				}
				else
				{
					this.m_durationTime = SprintTime;
				}
				if(this.m_durationTime <= 0.001f)
				{
					this.FinishState();
					return;
				}
				CalcTimeInterval(distance, this.m_durationTime);
				// The owner turns only when both coordinates of the end point differ from its
				// current position.
				if (endPos.x != owner.position2d.x && endPos.y != owner.position2d.y)
				{
					owner.SetDirection2d(endPos - owner.position2d, false, false);
				}
				// Restarts the runtime so interpolation begins at the first path point and lasts
				// exactly the dash time.
				this.runtime = 0f;
				this.SetPeriod(this.m_durationTime);
			}
			else
			{
				this.FinishState();
			}
		}

		/// <summary>
		/// Computes the stop point, plays the sprint animation, sound and effect, stores the point
		/// on the skill, and sends the request if the skill has not yet been used successfully. It
		/// then starts the dash. When there is no stop point, the state ends.
		/// </summary>
		private void DisplaySprintEffect()
		{
			float animaTime;
			bool playSound = true;
			this.skillToPosition = SprintToPosition(out playSound);
		
		
			if (this.skillToPosition != null)
			{
				if(SprintSpeed == 0 && SprintTime >0)
				{
					// In fixed-time mode the loop animation is scaled to SprintTime.
					animaTime = skill.PlayAnimationWithCustomSpeedScale( this, skillDef.m_sprintAction, UnityEngine.WrapMode.Loop, SprintTime);
				}
				else
				{
					animaTime = skill.PlayAnimation( this, skillDef.m_sprintAction, UnityEngine.WrapMode.Loop );
				}
		
				skill.PlayerAttackSound();
				if (playSound)
				{
					skill.PlayChargeSound(animaTime);	
				}
				if ( !string.IsNullOrEmpty( skillDef.m_sprintSfx ) )
				{
					PelroTo.VFX.VFXHelper.PlayEntitySlotVFX((PelroTo.Entity)owner, skillDef.m_sprintSfx,skillDef.m_sprintSfxSlot, out m_sprintVfxId,
						true, null, 1f, skillDef.m_sprintSfxScal);
		
					this.skill.m_vfxIds.Add( this.m_sprintVfxId );
				}
	
				skill.m_toPosition = this.skillToPosition;
				if(!skill.m_isSkillUseSucc)
				{
   					skill.SendRequest();
				}
		
				this.PlaySprintEffect(this.skillToPosition.Value.x, this.skillToPosition.Value.y);
			}
			else
			{
				this.FinishState();
			}
		}

		/// <summary>
		/// Gives a stop point only when the navigator reports a direct way to the target. The point
		/// lies on the line back from the target at targetDistance plus 0.8 times the body radius.
		/// Example: owner (0,0), target (10,0), distance 1, radius 1.25 give targetLength 8 and a
		/// point of (8,0). A result of exactly (0,0) is returned as null.
		/// </summary>
		private UnityEngine.Vector2? SprintToPosition(out bool playSound)
		{
			UnityEngine.Vector2 value = UnityEngine.Vector2.zero;
			playSound = true;
			if (this.skill.target != null && this.skill.target.transform != null && owner.scene != null  && this.skill.owner.transform != null)
			{
				UnityEngine.Vector2 targetPos = this.skill.target.position2d;
				UnityEngine.Vector2 currentPos = this.skill.owner.position2d;
				if (owner.scene.navigator != null && owner.scene.navigator.CanGoDirect(currentPos, targetPos))
				{
					UnityEngine.Vector2 offsetVec = new UnityEngine.Vector2(targetPos.x - currentPos.x, targetPos.y - currentPos.y);
					float rdistance = UnityEngine.Mathf.Sqrt(offsetVec.sqrMagnitude);
					if (rdistance != 0f)
					{
						float targetRadius = this.skill.target.logicBodyRadius * m_bodyFactor;
						targetLength = (rdistance - targetDistance - targetRadius);
						if (targetLength > 0)
						{
							UnityEngine.Vector2 normVec = offsetVec;
							normVec.Normalize();
							value = targetPos + normVec * (-targetDistance - targetRadius);
						}
						else
						{
							// Too close already, so the owner stays where it is.
							value = currentPos;
						}

						if (targetLength < m_playSprintSoundDistance)
						{
							playSound = true;
						}
					}
					else
					{
						value = targetPos;
					}
				}
			}
	
			if (value == UnityEngine.Vector2.zero)
			{
				return null;
			}
			return value;
		}

		/// <summary>
		/// Sums the lengths between consecutive distinct path points; a path with fewer than two
		/// points gives 0.
		/// </summary>
		private float CalcDistance()
		{
			float totalDistance = 0f;
			if (m_plistPos == null || m_plistPos.Count < 2)
			{
				return totalDistance;
			}
			UnityEngine.Vector2 lastPoint = m_plistPos[0];
			for (int i = 1; i < m_plistPos.Count; i++)
			{
				UnityEngine.Vector2 curPoint = m_plistPos[i];
				if (curPoint != lastPoint)
				{
					totalDistance += MathLib.GetDistance(lastPoint, curPoint);
				}
				lastPoint = curPoint;
			}
			return totalDistance;
		}

		/// <summary>
		/// Appends to m_plistTime without clearing it, starting with 0 and then the scaled
		/// cumulative length for each distinct point. Example: points (0,0), (3,0), (3,4) with
		/// distance 7 and time 0.7 give 0, 0.3, 0.7. Repeated points add no time, which leaves the
		/// lists with different counts.
		/// </summary>
		private bool CalcTimeInterval(float distance, float lastTime)
		{
			if (distance <= 0f || m_plistPos == null || m_plistTime == null || m_plistPos.Count == 0)
			{
				return false;
			}
			m_plistTime.Add(0f);
			UnityEngine.Vector2 lastPoint = m_plistPos[0];
			UnityEngine.Vector2 curPoint = UnityEngine.Vector2.zero;
			float totalTime = 0f;
			for (int i = 1; i < m_plistPos.Count; i++)
			{
				curPoint = m_plistPos[i];
				if (curPoint != lastPoint)
				{
					totalTime += MathLib.GetDistance(lastPoint, curPoint);
					float time = totalTime / distance * lastTime;
					m_plistTime.Add(time);
				
				}
				lastPoint = curPoint;
			}
			return true;
		}
	}

	/// <summary>
	/// Fires a missile at the main target and, when it lands, chains missiles from that target to
	/// every other listed target. Each landing plays hit effects, queues damage and lowers the
	/// missile count, then calls Uninitialize if markUninitialize is set.
	/// </summary>
	public class SputterMissile : MissleState
	{
		private float m_duration;
		private bool m_isSpell = false;

		public SputterMissile( Skill si ) : base( si )
		{
		}

		public override void Initialize( Skill si )
		{
			base.Initialize( si );
		}

		public override bool Uninitialize()
		{
			return base.Uninitialize();
		}

		/// <summary>
		/// Clears this class's fields after the base reset.
		/// </summary>
		protected override bool UninitializeReal()
		{
			bool flage = base.UninitializeReal();
			m_duration = 0f;
			m_isSpell = false;
			return flage;
		}

		public override void Initial()
		{
			m_duration = this.GetDurationTime( this );
			this.SetPeriod(  m_duration );
		}

		/// <summary>
		/// Besides returning the base duration, it sets m_isSpell when the previous state is a
		/// Spell; Initial relies on this side effect.
		/// </summary>
		public override float GetDurationTime(SkillState skillState)
		{
			float time = base.GetDurationTime(skillState);

			List<SkillState> sl = skill.statesList;
			SkillState ss = skill.GetPrevState(this);
			if( ss is Spell )
			{
				m_isSpell = true;
			}
			
			return time;
		}

		public override void OnEnable()
		{
			base.OnEnable();
			// The action animation is fitted to 0.1 s less than the period, so a 1.0 s period
			// gives 0.9 s.
			float animationTime = skill.PlayAnimationWithCustomSpeedScale( this, skillDef.m_action, UnityEngine.WrapMode.ClampForever, m_duration - 0.1f);
			skill.ResetAnimationLength(this, m_duration -0.1f);
			skill.PlayActionSound(animationTime);
			
			// After a cast, the FSM is given this state's period, its time is restarted and the
			// second skill message is sent.
			if ( skill.prevState is Spell )
			{
				skill.ResetCurrFsmPeriod( this.period );
				skill.ResetCurrFsmTime();
				skill.SendSkillSecond();
			}
		}

		public override void OnTick( float dt )
		{
			base.OnTick( dt );
		}


		public override void OnDisable()
		{
			// The skill is marked for deletion before the base flush plays any leftover effects
			// and damage.
			skill.MarkToDelete();
			base.OnDisable();
		}

		public override bool IsFinish()
		{
			return base.IsFinish();
		}

		/// <summary>
		/// Plays the attack effect toward the selected target's hit slot, at the speed of the
		/// action animation.
		/// </summary>
		public override void OnBegin()
		{
			if ( string.IsNullOrEmpty( skillDef.m_attackSfx ) )
			{
				return;
			}

			if ( owner != null )
			{
				UnityEngine.Vector3 direction = owner.GetCurSelectedTargetDirectionXOZ( PelroTo.SlotTool.Slot.Hit );
				PelroTo.VFX.VFXHelper.PlayEntitySlotsVFX((PelroTo.Entity)owner, skillDef.m_attackSfx, skillDef.m_attackSfxSlots,
				                                      ref skill.m_vfxIds, true, direction, skill.GetAnimationSpeed( skillDef.m_action, this ),skillDef.m_attackSfxScal);
			}
		}

		/// <summary>
		/// Increases hitCount on every call, even when no missile is fired; a missile is fired only
		/// when there are target codes.
		/// </summary>
		public override void OnMissile(int index)
		{
			this.skill.hitCount++;

			if ( this.skill.targetResult != null  && this.skill.targetResult._targetCodeList != null 
			    && this.skill.targetResult._targetCodeList.Count > 0)
			{
				VFXMissile missile = PlayMissile(skillDef, owner, this.skill.target);
				if ( missile != null )
				{
					missile.onFinish = delegate(VFXBase sfx) {

						base.OnHit(index);
						// After a cast, hit effects are played per result in PlayOnHitWithResult
						// instead.
						if ( !m_isSpell )
						{
							PlayOnHitEffect(this.skill.target);
						}

						this.skill.OnTriggerBuffEffect();
						this.skill.PlayHitVFX(this.skill.target, index);
						this.OnHitDamage( this.skill.target );
						this.OnSuptterMissile();
						OnFinish();
						if (markUninitialize) Uninitialize();
					};
				}
			}
		}

		private void OnHitEffect( Character target )
		{
			if ( target != null )
			{
				uint vfxId = 0;
				PelroTo.VFX.VFXHelper.PlayEntitySlotVFX((PelroTo.Entity)target, skillDef.m_beAttackSfx, skillDef.m_SkillBeAtkSlots, out vfxId,
					true, null, 1f, skillDef.m_beAttackSfxScal);
				this.skill.m_vfxIds.Add( vfxId );
				this.skill.PlayBeAtkSound(1);
			}
		}

		/// <summary>
		/// Sends one chained missile from the main target to each listed code that differs from it;
		/// a code that appears twice gets two missiles.
		/// </summary>
		private void OnSuptterMissile()
		{

			Skill.TargetResult targetResult = this.skill.targetResult;
			if( targetResult != null && targetResult._targetCodeList != null && targetResult._targetCodeList.Count > 0 )
			{
				List<UInt64> targetCodeList = targetResult._targetCodeList;
				//服务器trt不确定目标传回顺序，依赖avatar，怪物的覆盖顺序。
				if ( this.skill.target != null )
				{
					for(int i = 0; i < targetCodeList.Count; ++i)
					{
						if ( targetCodeList[i] != this.skill.target.code )
						{
							OnSuptterEffect(this.skill.target.code, targetCodeList[i]);
						}
					}
				}
			}
		}


		private void OnSuptterEffect(UInt64 fromTargetCode, UInt64 toTargetCode)
		{
			if ( owner != null && owner.scene != null)
			{
				Character fromTarget = owner.scene.Find<Character>(fromTargetCode);
				Character toTarget = owner.scene.Find<Character>(toTargetCode);
				// Find may return null for either code, and then no missile is created and nothing
				// is counted.
				VFXMissile missile = PlayMissile(skillDef, fromTarget, toTarget);
				if ( missile != null )
				{
					missile.onFinish = delegate(VFXBase sfx) {
						
						base.OnHit(0);
						if( !m_isSpell )
						{
							PlayOnHitEffect(toTarget);
						}

						OnHitDamage( toTarget );

						this.skill.PlayHitVFX(toTarget, 0);
						
						if ( toTarget != null && toTarget.buffCache != null )
						{
							// Chained targets trigger their on-skill-hit buffs here; the main
							// target's buffs go through OnTriggerBuffEffect.
							toTarget.buffCache.TriggerBuff(BuffShowTime.OnSkillHit, this.skill.skillId );
						}

						OnFinish();
						
						if (markUninitialize) Uninitialize();
					};
				}
			}
		}

		private void PlayOnHitEffect(Character target)
		{
			OnHitEffect( target );
			PlayDyingEffect( target );
			this.DisplayOffsetEffect();
		}

		/// <summary>
		/// Queues a pass over the owner's cached results for this instance, limited to the given
		/// target or covering all targets when target is null.
		/// </summary>
		private void OnHitDamage(Character target = null)
		{
			this.skill.QueueAction(() => 
			{
			if ( owner == null || owner.skillCache == null )
			{
				return true;
			}

			List<GS2U_AttackResultEx> cache = owner.skillCache.GetAttackResultExCache(this.skill.instId);
			if ( cache != null )
			{
				for(int i = 0; i < cache.Count; i++ )
				{
					GS2U_AttackResultEx ar = cache[i];
					if ( ar != null && ar.result != null && owner != null && owner.scene != null )
					{
						if ( target == null || target.code == ar.result.m_targetCode )
						{
							//如果同个animation和多个特效，对应多个trt的情况（目前只在一个effect和trt情况下），一旦多个trt则要记录伤害事件
							if (!this.skill.linkToAction && ar.result.m_damageHp != null)
							{
								// When not linked to the action, only the last index is handled,
								// and excuted ends one past it so it plays once. Example: three
								// damage entries give lastIndex 2; excuted 0 handles index 2 and
								// becomes 3, and later calls skip it.
								int lastIndex = ar.result.m_damageHp.Count <= 1 ? 0 : ar.result.m_damageHp.Count - 1;
								if (ar.excuted <= lastIndex)
								{
									ar.excuted = lastIndex;
									PlayOnHitWithResult(ar.result);
									owner.OnHandleAttackResult(ar, ar.excuted);
									ar.excuted++;
								}
							}
							else if (ar.excuted < this.skill.hitCount)
							{
								PlayOnHitWithResult(ar.result);
								owner.OnHandleAttackResult(ar, ar.excuted);
								ar.excuted++;
							}
						}
					}
				}
			}
				return true; 
			} 
			);
		}

		/// <summary>
		/// Only after a cast: plays hit effects on the character found by the result's target code.
		/// </summary>
		private void PlayOnHitWithResult(GS2U_AttackResultHandled ar)
		{
			if ( ar != null && m_isSpell && owner != null && owner.scene != null )
			{
				Character target = owner.scene.Find<Character>( ar.m_targetCode );
				PlayOnHitEffect(target);
			}
		}

		/// <summary>
		/// When damage is not linked to the action, a numeric result applies the damage for every
		/// target at once.
		/// </summary>
		public override void OnNumericalResultRecv(int index)
		{
			if(!this.skill.linkToAction)
			{
				OnHitDamage();
			}
		}
	}
}

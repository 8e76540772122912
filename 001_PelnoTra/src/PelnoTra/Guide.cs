/*
 * Runs a channelled skill on the client. While it waits for the server's target result, it plays a
 * looping prepare animation, effects and, for the local player's own skill, a progress bar. That
 * result sets the per-channel interval and the total duration. After that, OnTick sends a
 * follow-up skill message at each interval boundary until the channel count is used up. Between
 * messages it applies cached damage entries on a tick timer at a fifth of the interval. A break,
 * local or from the server, applies every remaining damage entry at once before the state ends.
 */
using UnityEngine;
using PelroTo;
using PelroTo.VFX;
namespace PelnoTra
{
	public class Guide : SkillState
	{
        /// <summary>
        /// Id of the prepare effect started in OnEnable; OnDisable stops it when non-zero.
        /// </summary>
        uint m_guideVfxId;
		// 引导次数
		int m_guideCount = 1;
		// 引导间隔
		protected float m_guideInterval = 3.0f;
		// 持续时间
		protected float m_durationTime = 5.0f;
		/// <summary>
		/// Number of channels, read from the skill definition; IsFinish reports done once
		/// m_guideCount passes it.
		/// </summary>
		int m_guideTimes;
		/// <summary>
		/// Millisecond timestamp of the last channel boundary; OnTick compares the current time
		/// against it plus the interval.
		/// </summary>
		protected double m_guideLenth;
        bool m_isShowProgressBar;
        /// <summary>
        /// Seconds between damage ticks; zero means no tick timer is running, and
        /// AttackResultHandle sets it to a fifth of the interval.
        /// </summary>
        protected float m_hitTime = 0;
        /// <summary>
        /// Seconds accumulated toward the next damage tick.
        /// </summary>
        protected float m_tickTime = 0;
        /// <summary>
        /// Seconds spent before the channel began; OnTargetResultRecv adds them to the period so
        /// waiting does not shorten channel time.
        /// </summary>
        protected float m_waitTime = 0;
        /// <summary>
        /// Lets the first local tick clear a break flag left on the blackboard.
        /// </summary>
        bool m_isFirstTick = true;
        /// <summary>
        /// Set once the server target result has been applied; channel boundaries are only counted
        /// after this.
        /// </summary>
        protected bool m_isBegin = false;
        /// <summary>
        /// When set, OnHitDamage and OnNumericalResultRecv apply all remaining damage entries at
        /// once instead of one per tick.
        /// </summary>
        protected bool m_isBreakFlag = false;
		public Guide(Skill si) : base (si)
        {
            SetGuideTimes(si); 
		}

		public override void Initial()
		{
            m_hitTime = 0;
            // Until the server result arrives, the period is the default 5 seconds.
            SetPeriod(GetDurationTime(this));
		}

		public override void Initialize (Skill si)
		{
			base.Initialize (si);
            SetGuideTimes(si);
		}

		public override bool Uninitialize()
		{
			var ret = base.Uninitialize();
			// Every field goes back to its declared default, so a later Initialize starts the same
			// way a new instance would.
			m_guideVfxId = 0;
			m_guideTimes = 0;
			m_guideCount = 1;
			m_guideInterval = 3.0f;
			m_guideLenth = 0;
			m_durationTime = 5.0f;
            m_isShowProgressBar = false;
            m_isFirstTick = true;
            m_isFirstHurt = true;
            m_hitTime = 0;
            m_tickTime = 0;
            m_waitTime = 0;
            m_isBegin = false;
            m_isBreakFlag = false;
            m_cameraShakeId = 0;
			return ret;
		}
		void SetGuideTimes(Skill si)
		{
			if (si != null && si.skillDef != null)
            {
				m_guideTimes = si.skillDef.m_durationTimes;
            }
		}
		public override float GetDurationTime (SkillState skillState)
		{
			return  m_durationTime;
		}
        /// <summary>
        /// Makes the first tick after a new attack result apply damage at once instead of waiting a
        /// full tick.
        /// </summary>
        protected bool m_isFirstHurt = true;
        /// <summary>
        /// Camera shake id from OnEnable, finished in OnDisable.
        /// </summary>
        protected int m_cameraShakeId;
		public override void OnEnable ()
		{
            // 远程释放的判定为立即触发的角色收到服务器推送的时候开始判定
            if (owner != null && !owner.IsLocal()) {
                // This call only has an effect when the skill already holds a target result, and
                // it runs before base.OnEnable.
                OnTargetResultRecv(); 
            }
            base.OnEnable();
            // The flag is kept so that OnDisable closes only a bar this state opened.
            m_isShowProgressBar = IsShowProgressBar();
            if (m_isShowProgressBar)
            {
                // The bar starts with the default duration; OnTargetResultRecv changes its time
                // once the real duration is known.
                SinglePanelMgr.Instance.ProgressBarPanel.SetInfo(skill.skillDef.m_skillName,m_durationTime, false);
            }
            float seSpeedScale = skill.PlayAnimationWithCustomSpeedScale(this, skill.skillDef.m_prepareAction,WrapMode.Loop,0);
            skill.PlayPrepareSound(seSpeedScale);
            m_cameraShakeId = skill.PlayCast_CameraShake(skill.target);
            if(!string.IsNullOrEmpty(skill.skillDef.m_prepareSfx))
            {//引导技能准备特效
                VFXHelper.PlayEntitySlotVFX(owner, skillDef.m_prepareSfx, skillDef.m_prepareSfxSlot, out m_guideVfxId, true, null, 1.0f, skillDef.m_prepareSfxScal);
                skill.m_vfxIds.Add(m_guideVfxId);
            }
			WarningField.BossWarningField.AddWarningField(owner,skill.skillDef);
            // Starts the channel clock; OnTargetResultRecv restarts it when the server result
            // arrives.
            m_guideLenth = GameTime.GetNowTimeMillisecond();
		}
        bool IsShowProgressBar()
        {
            if(owner != null && owner.scene != null)
            {
                var player = owner.scene.GetLocalPlayer();
                if(player != null)
                {
                    return skill.owner.code == player.code;
                }
            }
            return false;
        }
		public override void OnTick ( float dt)
		{
            base.OnTick(dt);
			// This applies on a linked skill with a remote caster and no tick timer running. A
			// cached attack result for this skill instance starts the damage ticks. If the target
			// result has not yet been applied, the channel timing is also set up now.
			if (skill.owner != null && !skill.owner.IsLocal() && m_hitTime == 0f && skill.linkToAction && owner != null && owner.skillCache != null) {
				var nresultlist = owner.skillCache.GetAttackResultExCache(skill.instId);

                if (nresultlist != null && nresultlist.Count > 0 && skill.linkToAction)
                {
                    AttackResultHandle(nresultlist[0]);
                    // 远程释放的判定为立即触发的角色收到服务器推送的时候开始判定
                    if (!m_isBegin) { OnTargetResultRecv(); }
                }
			}

            // Damage ticks: the first entry applies at once, then one more each time m_hitTime
            // seconds accumulate. With a 1.5 s interval m_hitTime is 0.3 s, so about five ticks
            // fall in each interval.
            if (m_hitTime != 0f)
            {
                if (m_isFirstHurt)
                {
                    m_isFirstHurt = false;
                    skill.hitCount++;
                    OnHitDamage();
                }
                m_tickTime += dt;
                if (m_tickTime >= m_hitTime)
                {
                    m_tickTime = 0;
                    skill.hitCount++;
                    OnHitDamage();
                }
            }
            if (m_isBegin)
            {
                var nowTime = GameTime.GetNowTimeMillisecond();
                // A boundary is reached every m_guideInterval seconds, measured in milliseconds.
                // For each of the first m_guideTimes boundaries, a follow-up message is sent and
                // the tick timer stops until the next attack result restarts it. m_guideCount
                // advances at every boundary.
                if (nowTime >= m_guideLenth + m_guideInterval * 1000)
                {
                    m_guideLenth = nowTime;
                    if (m_guideCount <= m_guideTimes)
                    {
                        skill.SendSkillSecond();
                        m_hitTime = 0f;
                    }
                    m_guideCount++;
                }
            }
            else
            {
                // Time before the channel begins is collected so the period can be extended by it.
                m_waitTime += dt;
            }

			//是本地人物则做一个打断处理
			if(owner != null && owner.IsLocalPlayer() && owner.actionCmdController != null) {
                var playerController = owner.actionCmdController as PlayerController;
                if (playerController != null && playerController.blackboard != null)
                {
                    PlayerBT.Blackboard bb = playerController.blackboard;
                    // Clearing the flag on the first tick keeps a break request made before this
                    // skill from cancelling it.
                    if (m_isFirstTick)
                    {
                        bb.Write_BreakSkillFlag(false);
                        m_isFirstTick = false;
                    }
                    // m_isBreakFlag is set before OnHitDamage so that every remaining entry is
                    // applied before the state finishes; the blackboard flag is then cleared.
                    if (bb.breakSkillFlag)
                    {
                        m_isBreakFlag = true;
                        skill.MarkToDelete();
                        OnHitDamage();
                        FinishState();
                        bb.Write_BreakSkillFlag(false);
                    }
                } 
			}
		}
		//技能结束后删除自己
		public override void OnDisable()
		{
            if(m_cameraShakeId != 0)
            {
                if (owner != null && owner.scene != null)
                {
                    owner.scene.FinishShake(m_cameraShakeId);
                }
                m_cameraShakeId = 0;
            }
			WarningField.BossWarningField.DeleteWarningField (owner);
            if (m_isShowProgressBar)
            {
                SinglePanelMgr.Instance.ProgressBarPanel.Close();
                m_isShowProgressBar = false;
            }

            //如果还没有结束的时候停掉引导的特效开关
            if (m_guideVfxId != 0 && skill.owner != null && skill.owner.vfxPlayer != null)
            {
                skill.owner.vfxPlayer.Stop(m_guideVfxId);
                m_guideVfxId = 0;
            }

			// A server-side break also applies all remaining damage, as a local break does in
			// OnTick.
			if(skill.isBreakFromSever)
			{
                m_isBreakFlag = true;
				OnHitDamage();
            }
            skill.MarkToDelete();

            if (owner != null)
            {//UseSkill状态的检查
                var useSkill = owner.fsm.GetCurrentState() as UseSkill;
                if (useSkill != null)
                {
                    // Only the owner's UseSkill state for this same skill instance is finished, so
                    // a different skill already in progress keeps running.
                    if (useSkill.skillInstanceId == skill.instId)
                    {
                        useSkill.FinishTransition();
                    }
                }
            }
            base.OnDisable();
		}

		public override bool IsFinish()
		{
			var ret = base.IsFinish();
			if (!ret) {
				// Example: with m_guideTimes 3, messages go out at counts 1, 2 and 3; the count
				// reaches 4 at the third boundary, which ends the state.
				if (m_guideCount > m_guideTimes) ret = true;
			}
			return ret;
		}
		//引导技能比较特殊，需要在收到服务器返回的包才判定计算时间
		public override void OnTargetResultRecv ()
		{
			// Without a target result the default interval and duration stay. Example: a result
			// time of 1500 ms with 4 channels gives a 1.5 s interval and a 6 s duration; after 0.3
			// s of waiting the period becomes 6.5 s.
			if (skill.hasTResult) {
				m_guideInterval = (float)(skill.targetResult.time) / 1000;
				m_durationTime = m_guideInterval * m_guideTimes;
                SetPeriod(m_durationTime + m_waitTime + 0.2f);
				skill.ResetCurrFsmPeriod ( m_durationTime );
				skill.ResetCurrFsmTime ();
                m_isBegin = true;
                m_guideLenth = GameTime.GetNowTimeMillisecond();
                if (period > 0 && m_isShowProgressBar) SinglePanelMgr.Instance.ProgressBarPanel.ChangeTime(m_durationTime);
			}
		}

        void PlayOnHitEffect(Character target)
        {
            PlayDyingEffect(target);
            DisplayOffsetEffect();
            PlayHitVfx(target);
        }
        void PlayHitVfx(Character target)
        {
            if (target != null)
            {
                uint onHitId = 0;
                VFXHelper.PlayEntitySlotVFX(target, skillDef.m_beAttackSfx, skillDef.m_SkillBeAtkSlots, out onHitId, false, null, 1.0f, skillDef.m_beAttackSfxScal);
                if (onHitId != 0)
                {
                    skill.m_vfxIds.Add(onHitId);
                }
                skill.PlayHitVFX(target, 0);
                skill.PlayBeAtkSound(1.0f);
            }
        }

		public override void OnHit (int index)
		{
			base.OnHit (index);
		}

		/// <summary>
		/// Applies cached damage for this skill instance. On unlinked skills or after a break, each
		/// result applies all entries from its excuted index to the end. Otherwise a result applies
		/// one entry only while excuted is below skill.hitCount, with hit effects on the target
		/// found by its code. Fully applied results are removed from the cache.
		/// </summary>
		protected void OnHitDamage()
        {
			if(owner == null)
			{
				return;
			}
			var skillCache = owner.skillCache;
			if(skillCache == null || skill == null)
			{
				return;
			}
			var nresultlist = skillCache.GetAttackResultExCache(skill.instId);
			if(nresultlist == null || nresultlist.Count == 0)
            {
				return;
            }
			for(var i = 0; i < nresultlist.Count; ++i)
			{
				var nresult = nresultlist[i];
				if(nresult == null || nresult.result == null || owner == null)
				{
					continue;
				}
				// If m_damageHp is null, this branch falls through to the one-entry path below.
				if(skill.linkToAction == false || m_isBreakFlag)
				{
					if (nresult.result.m_damageHp != null)
					{
						// omindex and excuted advance together, so the loop runs once per
						// remaining entry; for example, excuted 2 of 5 applies entries 2, 3 and 4.
						for (int omindex = nresult.excuted; omindex < nresult.result.m_damageHp.Count; omindex++)
						{
							owner.OnHandleAttackResult (nresult, nresult.excuted);
							nresult.excuted++;
						}
						if (nresult != null && nresult.result.m_damageHp != null &&  nresult.excuted == nresult.result.m_damageHp.Count) 
						{ 
							skillCache.RemoveGuidSkillResult (skill.instId, nresult.result.m_targetCode);
						}
						continue;
					}
				}
				if (nresult.excuted < skill.hitCount && nresult.result != null) {
					var target = owner.scene.Find<Character>(nresult.result.m_targetCode);
                    PlayOnHitEffect(target);
					owner.OnHandleAttackResult (nresult, nresult.excuted);
					nresult.excuted++;
				}
				if (nresult != null && nresult.result.m_damageHp != null &&  nresult.excuted == nresult.result.m_damageHp.Count) 
				{ 
					skillCache.RemoveGuidSkillResult (skill.instId, nresult.result.m_targetCode); 
				} 
			}
		}

		public override void OnNumericalResultRecv (int index)
		{
			if (owner != null) {
				var result = skill.GetNResult (index);
                // Only a local caster starts the tick timer here; remote casters start it from the
                // cache in OnTick.
                if (skill.owner.IsLocal())
                {
                    AttackResultHandle(result);
                }
				//这里主要是引导技能，判定伤害是一次性到达
				if (result != null && result.result != null && result.result.m_damageHp != null) {
					// Unlinked or broken skills apply every entry of this result and drop it from
					// the cache; linked skills leave it to the tick loop.
					if(skill.linkToAction == false || m_isBreakFlag)
					{
						for (int i = 0; i < result.result.m_damageHp.Count; i++) {
							owner.OnHandleAttackResult (result, i);
						}
					}
					else
					{
						return;
					}
					if (owner.skillCache != null) {
						owner.skillCache.RemoveGuidSkillResult(skill.instId, result.result.m_targetCode);
					}
				}
		    }
		}

        protected void AttackResultHandle(GS2U_AttackResultEx nresult)
        {
            // While a tick timer is running this does nothing, so repeated results do not restart
            // the ticks.
            if (nresult != null && m_hitTime == 0f)
            {
                m_tickTime = 0f;
                skill.hitCount = 0;
                m_hitTime = m_guideInterval / 5f;
                m_isFirstHurt = true;
            }
        }

	}
}

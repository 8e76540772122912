/*
 * Monster death state. On enable it removes the boss warning field and clears the attack lock
 * flag, plays the "dead" clip clamped on its last frame, disables the collider, deselects, and
 * removes the shadow. For monsters at ModelLODLevel.None it also starts the dissolve material, may
 * play a death sound and starts the dying action; it then emits the role-dead signal once.
 * OnUpdate drives the dissolve and dying action and, after DeleteObjectDelay seconds, posts a
 * DeleteObject message. OnDisable posts it as well, and m_emitDelete lets the message go out at
 * most once per entry; CheckTransImp returns the state's own id, so the state never picks a
 * transition itself.
 */
using System;
using Common;
using Database;
using Game;
using PelroTo;
using UnityEngine;
using static UniSoundSystem;
using WarningField;

namespace PelnoTra.MonsterFSM
{
    public class Dead : EntityFState
    {
        /// <summary>
        /// Seconds after entering the state before deletion is requested.
        /// </summary>
        private const float DeleteObjectDelay = 4f;
        private const string AnimationName = "dead";

        private float m_lastAnimTime;
        private float m_time;
        private bool m_emitDelete;
        private Monster m_hostMonster;

        public Dead() : base(EntityState.Dead)
        {
        }

        protected override bool OnEnable()
        {
            // 怪物死亡隐藏警示条
            BossWarningField field = bww != null ? bww.model.GetComponent<BossWarningField>() : null;
            if (field != null)
            {
                field.DestoryField();
            }

            m_emitDelete = false;
            m_time = 0;

            if (bww != null)
            {
                CombatUtil.ClearLPLockAttackFlag(bww as Character);
            }

            // Returns false when a required part is missing; the warning field removal and the
            // lock flag reset above have already run by then.
            if (bww == null || bww.animation == null || bww.scene == null || bww.scene.msger == null)
            {
                return false;
            }
            // A clip length of zero or less means no "dead" clip is played.
            m_lastAnimTime = bww.animation.GetClipLength(AnimationName);

            bww.FreezeAnimation(false);
            if (m_lastAnimTime > 0)
            {
                bww.Play(AnimationName, WrapMode.ClampForever);
            }


            (bww.body as Collider).enabled = false;

            bww.Deselect();
            bww.DeleteShadow();

            m_hostMonster = bww as Monster;

            if (m_hostMonster != null)
            {
                m_hostMonster.DisableFading();

                // Dissolve, the death sound and the dying action are set up only at this LOD,
                // while OnUpdate still calls SetDissolvingTime and ActDyingAction for any monster
                // host.
                if (m_hostMonster.modelLOD == ModelLODLevel.None)
                {
                    // 怪物死亡时开启溶解效果
                    m_hostMonster.ActiveMaterials(Monster.MaterialType.Dissolving, false);
                    Database.Monster monster = Database.Monster.Get(m_hostMonster.id);
                    // The rate works as a percentage: the integer roll is 0..99, so a rate of 30
                    // plays the sound on 31 of 100 rolls, and a rate of 100 or more always plays
                    // it.
                    if (monster != null && monster.DieSoundRate >= UnityEngine.Random.Range(0, 100))
                    {
                        string dieSound = monster.MonsterDieSound.Trim();
                        if (!string.IsNullOrEmpty(dieSound))
                        {
                            Vector3 pos = m_hostMonster.transform.position;
                            // Skips the sound if the same clip is already playing, so mass deaths
                            // don't stack copies.
                            if (!UniSoundSystem.sharedInstance.IsSFXPlaying(dieSound))
                                UniSoundSystem.sharedInstance.PostSFX3d(dieSound, ref pos, 0f, 1f, 0);
                        }
                    }

                    m_hostMonster.InitDyingAction();
                }
            }

            Character ch = bww as Character;
            // deadDetail is cleared after emitting, so the signal is sent once per death.
            if (ch != null && ch.deadDetail != null)
            {
                Sig.scene.emit_RoleDead(ch, ch.deadDetail);
                ch.deadDetail = null;
            }

            return true;
        }

        protected override void OnDisable()
        {
            PostDelete();
        }

        /// <summary>
        /// The flag is set before posting, so a failed post is logged and not retried.
        /// </summary>
        protected void PostDelete()
        {
            if (!m_emitDelete)
            {
                m_emitDelete = true;
                Message msg = bww.scene.msger.PostMessage(MessageId.DeleteObject, 0);
                if (msg != null)
                {
                    msg.Write<ulong>(bww.code);
                }
                else
                {
                    ULogFile.sharedInstance.LogErrorEx<ulong>("RunningLog", "Dead in Dead state, code: {0}", bww.code);
                }
            }
        }

        protected override bool OnInit(object param)
        {
            return base.OnInit(param);
        }

        protected override bool OnUpdate(float dt)
        {
            if (m_hostMonster != null)
            {
                // The dissolve time is passed before m_time advances, so the first frame uses 0.
                m_hostMonster.SetDissolvingTime(m_time);
                m_hostMonster.ActDyingAction(dt);
            }

            m_time += dt;
            if (m_time > DeleteObjectDelay)
            {
                PostDelete();
            }

            return base.OnUpdate(dt);
        }

        protected override uint CheckTransImp(float _dt)
        {
            return this.m_id;
        }
    }
}

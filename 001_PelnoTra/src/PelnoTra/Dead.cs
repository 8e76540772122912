/*
 * Runs an entity's death: on entry it reads an optional hero flag from the command, deselects the
 * entity, plays the death clip, greys the screen for the local player and emits a role-dead event
 * with the pending death details. CheckTransImp counts down a 4-second delay each tick and then
 * posts a DeleteObject message carrying the entity's code. Leaving the state also posts it if it
 * has not been sent yet. m_emitDelete limits this to one post per entry, and OnEnable resets it
 * together with the delay.
 */
using UnityEngine;

using Common;
using Network;

using Network.Messages;
using PelroTo;


namespace PelnoTra
{
    public class Dead : EntityFState
    {
        /// <summary>
        /// 角色死亡播放动画，播放完后消失的所等待时间
        /// </summary>        
        const float DeleteObjectDelay = 4.0f;

        const string AnimationName = "dead";

        float m_lastAnimTime = 0;
        /// <summary>
        /// Set by the first PostDelete, so later ticks and OnDisable cannot post a second
        /// DeleteObject; cleared again in OnEnable.
        /// </summary>
        bool m_emitDelete = false;
        /// <summary>
        /// Seconds left before deletion; CheckTransImp counts it down.
        /// </summary>
        float m_deleteDelay = DeleteObjectDelay;

        public Dead()
            : base(PelroTo.EntityState.Dead)
        {
        }

        protected override bool OnEnable()
        {
            // Defaults to false when there is no command; otherwise it is the first value of the
            // command payload.
            bool isHero = false;

            if (m_cmd != null)
            {
                using (DataReader dr = m_cmd.CreateReader())
                {
                    isHero = dr.Read<bool>();
                }
            }

            // Reset on every entry so a reused state instance starts a fresh 4-second countdown
            // and may post a delete again.
            m_deleteDelay = DeleteObjectDelay;
            m_emitDelete = false;

            if (bww != null)
            {
                bww.Deselect();
                CombatUtil.ClearLPLockAttackFlag(bww as Character);
            }

            if ((bww != null) && (bww.animation != null) && (bww.scene != null) && (bww.scene.msger != null))
            {
                m_lastAnimTime = 0;

                // A length of zero or less skips both Play calls below.
                m_lastAnimTime = bww.animation.GetClipLength(AnimationName);

                // Unfreezes first so the death clip can advance.
                bww.FreezeAnimation(false);
                if (m_lastAnimTime > 0)
                {
                    var pet = bww as Pet;

                    // Non-pet entities and local pets play the clip; a remote pet plays nothing
                    // here.
                    if (pet == null || pet.IsLocal())
                    {
                        bww.Play(AnimationName, WrapMode.Once, true, 0.2f, 1f, 0f);

                        if (isHero)
                        {
                            // A hero replays the clip with ClampForever, which holds its last
                            // frame instead of ending.
                            bww.animation.Play(AnimationName, WrapMode.ClampForever, true, 0.1f, 1f, 1f);
                         }
                    }
                }

                var character = bww as Character;
                if (character != null)
                {
                    if (bww is LocalPlayer)
                    {
                        bww.scene.gfxController.EnableGrayScreen(true);
                    }

                    // The death details are used once: the killer name is filled in, the event is
                    // emitted, then the field is cleared so a later entry cannot emit it again.
                    if (character.deadDetail != null)
                    {
                        character.deadDetail.m_killerName = DarkLandLogic.GetCampNameByCamp(character);

                        // 消息发送死亡
                        Game.Sig.scene.emit_RoleDead(character, character.deadDetail);
                        character.deadDetail = null;
                    }
                }
                return true;
            }
            // Returns false when the entity has no animation, scene or messenger. No delete is
            // posted then until OnDisable, and none at all without a scene or messenger.
            return false;
        }

        protected override void OnDisable()
        {
            PostDelete();
        }

        protected override bool OnInit(System.Object param)
        {
            return base.OnInit(param);
        }

        protected override uint CheckTransImp(float _dt)
        {
            // After the countdown reaches zero, PostDelete runs every tick, but only the first
            // call posts. With dt 0.5 the delay hits 0.0 after 8 ticks, and the 9th tick posts.
            if (m_deleteDelay <= 0.0f)
            {
                PostDelete();
            }
            else
            {
                m_deleteDelay -= _dt;
            }

            // The state never hands over to another state by itself.
            return m_id;
        }

        /// <summary>
        /// 发送delete消息
        /// </summary>
        protected void PostDelete()
        {
            if (m_emitDelete == false)
            {
                m_emitDelete = true;
                // Player entities never get a DeleteObject, yet the flag is still set.
                if (!( bww is Player) && bww.scene != null && bww.scene.msger != null)
                {
                    Message msg = bww.scene.msger.PostMessage(MessageId.DeleteObject, 0);
                    if (msg != null)
                    {
                        msg.Write<ulong>(bww.code);
                    }
                    else
                    {
                        ULogFile.sharedInstance.LogErrorEx("RunningLog", "Dead in Dead state, code: {0}", bww.code);
                    }
                }
            }
        }
    }
}

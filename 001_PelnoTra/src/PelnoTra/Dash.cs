/*
 * Moves a character in a straight line from its position to a target point from the command,
 * setting each frame's position on the terrain height. OnEnable takes the dash speed from career
 * data, derives a speed scale against the normal move speed and faces the character along the
 * dash. It also starts the run animation, charge effect and sound, ends any mount-up process and,
 * for a local entity, sends the dash target. OnUpdate interpolates until the elapsed time reaches
 * the total, then StopState finishes the transition. GetTransitionTime returns float.MaxValue, so
 * no timer ends it. OnDisable restores animation culling, removes the effect and sends a stop-move
 * for local characters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using PelroTo;
using PelroTo.VFX;

namespace PelnoTra
{
    public class Dash : TransitionState
    {
        /// <summary>
        /// Used only as the default cast and remove times passed to the career dash lookup.
        /// </summary>
        const float BaseAnimSpeed = 5.0f;

        const float MaxMoveSpeed  = 100.0f;

        const string ChargeEffectName = "qs/ns_10052";

        const string ChargeEffectSlot = "p_m_origin";

        const string ChargeSound = "ck_3_liefengzhan1";



        Character m_character = null;
        Vector2   m_moveDir;
        Vector2   m_startPos;
        Vector2   m_tagPos;

        /// <summary>
        /// Defaults. m_dashSpeed is overwritten by career data when the character has props.
        /// </summary>
        float m_dashDis = 10.0f;
        float m_dashSpeed = 50.0f;

        float m_elapsedTime = 0.0f;
        float m_speedScale = 1.0f;
        float m_totalTime = 1.0f;

        /// <summary>
        /// The id of the single charge effect. A value of 0 means none, which ClearEffect relies
        /// on.
        /// </summary>
        uint  m_vfxIds = 0;
        VFXBase m_vfxBase = null;

        public Dash()
            :base(EntityState.Dash, EntityState._Begin)
        {

        }

        /// <summary>
        /// Casts the entity to Character on first use and caches it.
        /// </summary>
        protected Character character
        {
            get
            {
                if (m_character == null)
                    m_character = bww as Character;
                return m_character;
            }
        }

        protected override float GetTransitionTime()
        {
            return float.MaxValue;
        }

        protected virtual void OnSelectAnimation()
        {
            if (character != null)
            {
                // 设置动画CullingType为AlwaysAnimate，否则当角色在屏幕外时有可能会导致动画停滞
                if (character.animation != null)
                {
                    character.animation.cullingType = AnimationCullingType.AlwaysAnimate;
                }
                character.Play("run", WrapMode.Loop, true, 0.02f);
                
                // Play charge effect
                if (VFXHelper.PlayEntitySlotVFX(character, ChargeEffectName, ChargeEffectSlot, out m_vfxIds, true, default(Vector3?), m_speedScale * 2.0f))
                {
                    m_vfxBase = PelroTo.VFXManager.Instance.Get(m_vfxIds);
                }
                
                // Play charge sound
                Vector3 soundPos = character.position;
                // The charge sound plays only at model LOD 0, at double speed.
                if ((int)character.modelLOD == 0)
                {
                    UniSoundSystem.sharedInstance.PostSFX3d(ChargeSound, ref soundPos, 0.0f, 2.0f);
                }
            }
        }

        protected virtual void OnSyncMoveSpeedAnim()
        {
            var ch = character;
            if (ch != null && ch.props != null && ch.animation != null)
            {
                // The animation speed follows the dash speed scale but is capped at 2.
                ch.animation.SetCurrentSpeed(Mathf.Min(m_speedScale, 2.0f));
            }
        }

        protected virtual void StopState(string mapName=null)
        {
            // Setting the elapsed time to float.MaxValue pushes it past any total, so later
            // updates also take the stop branch.
            m_elapsedTime = float.MaxValue;
            FinishTransition();
        }

        protected virtual void CancelMutexPerform()
        {
            MountUpProcess.terminal();
        }

        protected override bool OnInit(object param)
        {
            return base.OnInit(param);
        }

        // 更新位置
        protected override bool OnUpdate(float dt)
        {
            // Example: a distance of 10 at speed 50 gives a total of 0.2 s. After 0.1 s, the lerp
            // factor 0.5 puts the character halfway.
            if (m_elapsedTime + dt <= m_totalTime)
            {
                m_elapsedTime += dt;

                if (character == null || character.transform == null)
                    return true;

                OnSyncMoveSpeedAnim();

                Vector2 posTemp = Vector2.Lerp(m_startPos, m_tagPos, m_elapsedTime / m_totalTime);
                // The interpolated 2D point is lifted onto the terrain height.
                Vector3 posTemp3 = BaseScene.GetTerrainPosition(posTemp.x, posTemp.y);

                if (m_vfxBase != null)
                {
                    // The effect is turned toward the new point before the character moves there.
                    m_vfxBase.SetLookAt(posTemp3);
                }

                character.transform.position = posTemp3;
                
            }
            else
            {
                StopState();
            }
            
            return true;	// active
        }

        protected override void OnDestroy()
        {
            ClearEffect();
        }

        protected override bool OnEnable()
        {
            if(character != null)
            {
                m_startPos = character.position2d;

                if (m_cmd != null)
                {
                    using (var rd = m_cmd.CreateReader())
                    {
                        m_tagPos = rd.Read<Vector2>();
                    }
                }

                if (character.props != null)
                {
                    int career = character.props.GetBaseProp<int>(RolebaseAttribute.Career);
                    float moveSpeed = character.props.GetBattleProp(AllBattleProp.Movespeed);
                    float castTime = BaseAnimSpeed;
                    float duration = 15.0f;
                    float removeTime = BaseAnimSpeed;

                    PelnoTra.FSM.Dash.DashLogic.GetCareerDashDate(career, ref m_dashSpeed, ref castTime, ref duration, ref removeTime);
                    // Example: a dash speed of 50 against a move speed of 25 gives a scale of 2.
                    // The effect then plays at 4, and the animation is capped at 2.
                    m_speedScale = m_dashSpeed / (float)moveSpeed;
                }
                m_moveDir = (m_tagPos - m_startPos).normalized;
                // A target equal to the start gives zero distance and a zero total time, so the
                // first update with a positive dt stops the state.
                m_dashDis = (m_tagPos - m_startPos).magnitude;

                m_totalTime = m_dashDis / m_dashSpeed;
                m_elapsedTime = 0.0f;

                character.SetDirection2d( m_moveDir, false );
            }

            OnSyncMoveSpeedAnim();
            OnSelectAnimation();
            // Terminates MountUpProcess on every enable. Subclasses may override
            // CancelMutexPerform.
            CancelMutexPerform();
            // send msg to peer
            DoNetworkSync();

            return true;
        }

        protected override void OnDisable()
        {
            if (character != null)
            {
                // 恢复动画CullingType为Default
                if (character.animation != null)
                {
                    character.animation.cullingType = AnimationCullingType.Default;
                }

                // 移除特效
                if (!character.vfxPlayer.Stop(m_vfxIds))
                {
                    PelroTo.VFXManager.Instance.Remove(m_vfxIds);
                }

                // A local character reports where the dash ended with a stop-move message.
                if (character.IsLocal())
                {
                    var msg = NetCmd.CreateMessage_StopMove(character.code, character.position2d);
                    Network.Networker.Instance.SendMessage(msg);
                }
            }
        }

        protected void DoNetworkSync()
        {
            // Only the local entity sends the dash target.
            if (bww.IsLocal())
            {
                NetCmd.SendMessage_DashTo(m_tagPos);
            }
        }

        private void ClearEffect()
        {
            // Called on destroy. It removes the charge effect if an id is set and resets the id to
            // 0.
            if (m_vfxIds > 0)
            {
                PelroTo.VFXManager.Instance.Remove(m_vfxIds);
                m_vfxIds = 0;
            }
        }
    }
}  

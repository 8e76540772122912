/*
 * Idle state that picks a clip from the state the FSM just left, plays it looped, and keeps the
 * entity animating. A short check after entry falls back to the plain idle clip if nothing is
 * playing. A battle-ready pose reverts to plain idle after 10 seconds. Animation culling is
 * switched to renderer-based on entry and back to always-animate on exit. ChooseAnimation is
 * virtual, so a subclass can replace the mapping from previous state to clip.
 */
using System;
using UnityEngine;

using Common;
using PelroTo;

namespace PelnoTra
{
    /// <summary>
    /// 待机状态（角色默认播放待机动画）
    /// pre_state 所处的前一个状态：Run(显示“Idle”)，BeAttacked(显示“battleready”)，UseSkill(显示“battleready”)，
    ///                                   AnimPlay(播放闲聊动作-不进行动画播放)
    /// </summary>
    public class Idle : EntityFState
    {
        protected const string AnimName_BattleReady = "battleready";
        protected const string AnimName_Idle = "idle";

        //战斗待机最大时常
        private const float BattleIdleTime = 10.0f;

        //战斗待机时间倒数计时器
        private float m_battleIdleTime = 0.0f;

        //动画切换后，动画状态检查延时
        float m_animCheckTime = 0.0f;

        public Idle()
            : base(PelroTo.EntityState._Begin)
        {
        }

        /// <summary>
        /// 选择要播放的动画
        /// </summary>
        /// <returns></returns>
        protected virtual string ChooseAnimation()
        {
            //所处的前一个状态
            PelroTo.EntityState preState;
            // With no previous state, the result is Undefined and the chosen clip is null.
            var prev = m_parent.GetLastState();

            if(prev != null)
            {
                preState = (PelroTo.EntityState)prev.GetId();
            }
            else
            {
                preState = PelroTo.EntityState.Undefined;
            }


            string anim = null;
            //判断所处的前一个状态--确定具体显示的动画
            switch (preState)
            {
                case PelroTo.EntityState.Move:
                    anim = AnimName_Idle;
                    break;
                case PelroTo.EntityState.BeAttacked:
                case PelroTo.EntityState.UseSkill:
                    anim = AnimName_BattleReady;
                    break;
               case PelroTo.EntityState.AnimPlay:
                    // An empty string plays nothing and skips the fallback, leaving the chat
                    // action as it is.
                    anim = string.Empty;
                    break;
                // Null goes to the fallback below, which plays idle with the third Play argument
                // false.
                case PelroTo.EntityState.Undefined:
                    break;
                default:
                    anim = AnimName_Idle;
                    break;
            }

            return anim;
        }

        protected override bool OnEnable()
        {
            // A check 0.1 s after entry lets OnUpdate test whether anything plays; float.MaxValue
            // turns the check off.
            m_animCheckTime = 0.1f;
            m_battleIdleTime = 0.0f;

            if (bww != null && bww.animation != null)
            {
                bww.animation.cullingType = AnimationCullingType.BasedOnRenderers;
                
                string anim = ChooseAnimation();
                if (!string.IsNullOrEmpty(anim) )
                {
                    string curtAnim = bww.animation.GetCurrentPlayingAnimation();
                    if (anim == AnimName_BattleReady)
                    {
                        // The battle-ready pose starts the 10-second countdown that OnUpdate uses
                        // to revert to idle.
                        m_battleIdleTime = BattleIdleTime;
                    }

                    // If the chosen clip is already playing, it is not restarted; the 0.1 s check
                    // stays armed.
                    if (anim != curtAnim)
                    {
                        if (bww.Play(anim, WrapMode.Loop, true, 0.2f, 1f, 0f))
                        {
                            m_animCheckTime = float.MaxValue;
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }


                // The fallback runs for null anim, or when a non-idle clip failed to
                // play. Null passes false as the third Play argument.
                if (anim == null || (anim != AnimName_Idle && anim != string.Empty))
                {
                    // If the fallback also fails, m_animCheckTime stays at 0.1 and OnUpdate
                    // retries idle once nothing is playing.
                    if (bww.Play(AnimName_Idle, WrapMode.Loop, anim != null, 0.2f, 1f, 0f))
                    {
                        m_animCheckTime = float.MaxValue;
                    }
                }
            }

            return true;
        }

        protected override void OnDisable()
        {
            if (bww != null && bww.animation != null)
            {
                // Restores always-animate so other states are not affected by renderer culling.
                bww.animation.cullingType = AnimationCullingType.AlwaysAnimate;
            }
        }

        protected override bool OnInit(System.Object param)
        {
            return base.OnInit(param);
        }

        protected override void OnDestroy()
        {
        }

        protected override bool OnUpdate(float _dt)
        {
            // Example: entry sets 0.1 and dt is 0.05, so the third update tests IsPlaying. While a
            // clip still plays, the test repeats every frame until idle has been started.
            if (m_animCheckTime != float.MaxValue)
            {
                if (m_animCheckTime <= 0.0f)
                {
                    if (bww != null && bww.animation != null && !bww.animation.IsPlaying())
                    {
                        bww.Play(AnimName_Idle, WrapMode.Loop, true, 0.2f, 1f, 0f);
                        m_animCheckTime = float.MaxValue;
                    }
                }
                else if (m_animCheckTime > 0.0f)
                {
                    m_animCheckTime -= _dt;
                }
            }

            //战斗待机时间倒数，结束后自动切换到普通待机
            if (m_battleIdleTime > 0.0f)
            {
                // Reverting to idle here leaves m_animCheckTime untouched.
                m_battleIdleTime -= _dt;
                if (m_battleIdleTime <= 0.0f)
                {
                    m_battleIdleTime = 0.0f;

                    if (bww != null)
                    {
                        bww.Play(AnimName_Idle, WrapMode.Loop, true, 0.2f, 1f, 0f);
                    }
                }
            }

            return true;
        }

        protected override uint CheckTransImp(float _dt)
        {
            // Idle never leaves by itself.
            return m_id;
        }
    }
}

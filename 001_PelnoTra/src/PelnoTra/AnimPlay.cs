/*
 * Plays one animation chosen by a command as an entity state. OnEnable reads the clip name, a loop
 * flag and a speed from the command, sets a 0.1 s cross-fade and starts the clip.
 * GetTransitionTime reports how long the state lasts, and OnDisable drops the definition so the
 * next enable reads a new command.
 */
using UnityEngine;
using PelroTo;

namespace PelnoTra
{
    public class AnimPlay : TransitionState
    {
        AnimationDefine m_animDef = null;
        public AnimPlay()
            : base(EntityState.AnimPlay, EntityState._Begin)
        {
        }
        protected override bool OnEnable()
        {
            if (m_cmd != null)
            {
                m_animDef = new AnimationDefine();
                using (var rd = m_cmd.CreateReader())
                {
                    // The values must be read in the order the command was written: string name,
                    // bool loop, float speed.
                    m_animDef.name = rd.Read<string>();
                    bool isLoop = rd.Read<bool>();
                    m_animDef.wrapMode = isLoop ? WrapMode.Loop : WrapMode.Once;
                    m_animDef.speed = rd.Read<float>();
                    m_animDef.isCrossFade = true;                 
                    m_animDef.crossFadeTime = 0.1f;
                    
                }
            }
            // Without a command m_animDef stays null and nothing is played.
            if (m_animDef == null)
                return false;
            bww.animation.GetAnimationState(m_animDef.name);
            bool rest = bww.animation.Play(m_animDef.name, m_animDef.wrapMode, (m_animDef.isCrossFade || bww.animation.IsPlaying()), m_animDef.crossFadeTime, m_animDef.speed);
            return rest;
        }
        protected override float GetTransitionTime()
        { 
            if (m_animDef != null)
            {
                // The state ends as the fade would begin. For example, a 1.0 s clip with the 0.1 s
                // fade gives 0.9 s.
                float transTime = bww.animation.GetClipLength(m_animDef.name) - m_animDef.crossFadeTime;
                return transTime;
            }
            return 0;
            
        }
        protected override void OnDisable()
        {
            m_animDef = null;
        }

    }
}

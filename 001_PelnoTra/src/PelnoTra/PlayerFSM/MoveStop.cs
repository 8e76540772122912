/*
 * Transition state entered when the player stops at a destination. It plays the "stop" clip once,
 * if the animation has that clip, and lasts about as long as that clip. The length is adjusted by
 * the animation's base speed and the character's body scale.
 */
using PelroTo;
using UnityEngine;

namespace PelnoTra.PlayerFSM
{
    /// <summary>
    /// 目的地停止站立状态（过渡状态）
    /// </summary>
    public class MoveStop : TransitionState
    {
        private const string AnimationName = "stop";
        private Character m_character;

        public MoveStop()
            : base(EntityState.MoveStop, EntityState._Begin)
        {
        }

        protected override bool OnEnable()
        {
            m_character = bww as PelnoTra.Character;

            if (bww.animation.HasClip(AnimationName))
            {
                // Plays once with a 0.2-second crossfade; without the clip the state still
                // enables.
                bww.Play(AnimationName, WrapMode.Once, true, 200f / 1000.0f);
            }

            return true;
        }

        protected override float GetTransitionTime()
        {
            float baseSpeed = bww.animation.baseSpeed;
            if (m_character != null )
            {
                baseSpeed /= m_character.bodyScale;
            }

            // Example: clip length 1.1, baseSpeed 1, bodyScale 2 gives (1.1 − 0.1) × 0.5 = 0.5
            // seconds.
            return (bww.animation.GetClipLength(AnimationName) - 0.1f) * baseSpeed;
        }

        protected override bool OnInit(object param)
        {
            return base.OnInit(param);
        }
    }
}

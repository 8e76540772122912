/*
 * Short hit reaction: plays the "hit" clip once if the entity has it. The transition lasts as long
 * as GetClipLength reports for that clip.
 */
using UnityEngine;

namespace PelnoTra
{
    public class SimpleBeAttacked : PelroTo.TransitionState
    {
        string m_animName = "hit";
        
        public SimpleBeAttacked()
            : base(PelroTo.EntityState.SimpleBeAttacked, PelroTo.EntityState._Begin)
        {

        }

        protected override float GetTransitionTime()
        {
            float timeLength =  bww.animation.GetClipLength(m_animName);
            return timeLength;
        }

        protected override void OnDisable()
        {

        }

        protected override bool OnEnable()
        {
            // Entities without the clip play nothing but still enter the state.
            if (bww.animation.HasClip(m_animName))
            {
                bww.Play(m_animName, UnityEngine.WrapMode.Once, true, 0.2f, 1f, 0f);
            }
            return true;
        }
    }

}

/*
 * Monster movement on top of the generic move state. It plays a looping run clip if the entity's
 * FSM has a MonsterRun state, and a walk clip otherwise. It takes a base speed from the monster's
 * table entry and scales animation playback by the ratio of the current battle move speed to that
 * base. The table entry is loaded on the first enable and reused afterwards.
 */
using PelroTo;
using Database;
using UnityEngine;

namespace PelnoTra.MonsterFSM
{
    public class Move : PelnoTra.Move
    {
        private Database.Monster m_info = null;
        private float m_curBaseSpeed = 1f;
        private string m_curAnimation = string.Empty;

        public Move()
            : base()
        {
        }

        private void SetMoveAnimation()
        {
            string animation = string.Empty;
            // Walking uses half the table speed as its base: with MoveSpeed 4, run uses a base of
            // 4 and walk a base of 2, so a battle speed of 3 while walking gives a scale of 1.5.
            if (bww.pfsm.IsExistState((uint)RoleState.MonsterRun))
            {
                animation = Anim_Run;
                if (m_info != null)
                    m_curBaseSpeed = m_info.MoveSpeed;
            }
            else
            {
                animation = Anim_Walk;
                if (m_info != null)
                    m_curBaseSpeed = m_info.MoveSpeed / 2.0f;
            }

            // The clip is replayed only when it changes, so an ongoing loop is not restarted on
            // every speed sync.
            if (animation != m_curAnimation)
            {
                bww.Play(animation, UnityEngine.WrapMode.Loop);
                m_curAnimation = animation;
            }
        }

        protected override void OnSelectAnimation()
        {
            SetMoveAnimation();
        }

        protected override bool OnEnable()
        {
            // Cleared so that SetMoveAnimation always plays a clip on entry.
            m_curAnimation = string.Empty;

            if (m_info == null)
            {
                Monster npc = bww as PelnoTra.Monster;
                m_info = Database.Monster.Get(npc.id); 
            }
            SetMoveAnimation();
            return base.OnEnable();
        }
        
        protected override bool OnUpdate(float dt)
        {
            return base.OnUpdate(dt);
        }
        
        protected override void OnSyncMoveSpeedAnim()
        {
            SetMoveAnimation();
            Character ch = character;
           
            {
                if (ch != null)
                {
                    m_runSpeed = ch.props.GetBattleProp(AllBattleProp.Movespeed);
                    // A positive base is required to avoid dividing by zero.
                    if (m_curBaseSpeed > 0 && bww.animation != null)
                    {
                        float scale = m_runSpeed / m_curBaseSpeed;
                        bww.animation.SetCurrentSpeed(scale * character.GetCurrentMoveAnimSpeedScale());

                    }
                }
            }
        }
    }
}

/*
 * Player move state that tracks how long movement commands have kept it active, to choose between
 * Idle and MoveStop when they end. When the player is mounted, it drives both the rider and mount
 * animations from the move-speed stat. It uses the base move state's animation sync when the
 * player is unmounted.
 */
using PelroTo;
using UnityEngine;

namespace PelnoTra.PlayerFSM
{
    /// <summary>
    /// 全局FSM（为了处理骑乘动画）
    /// </summary>
    public class Move : PelnoTra.Move
    {
        /// <summary>
        /// Seconds of continuous movement after which an unmounted player goes straight to Idle,
        /// skipping the stop animation.
        /// </summary>
        private const float MaxStepTime = 2;
        private const float KMountAnimtionSpeed = 7f;

        private float m_moveTime;
        private Player m_host;

        #region State

        protected override bool OnEnable()
        {
            //缓存类型转换结果
            m_host = character as Player;

            m_moveTime = 0;
            return base.OnEnable();
        }

        protected override void OnDisable()
        {
            base.OnDisable();
        }


        #endregion

        protected override uint CheckTransImp(float dt)
        {
            ActionCmdId action = (ActionCmdId)m_cmd.id;

            // Example: a non-move command after 3 s of unmounted movement gives Idle; after 1 s,
            // or while mounted, it gives MoveStop.
            if (action != ActionCmdId.Move && action != ActionCmdId.MoveTo)
            {
                if (m_moveTime > MaxStepTime && !m_host.mounted)
                {
                    return (uint)EntityState.Idle;
                }

                return (uint)EntityState.MoveStop;
            }


            //任意的MOVE枚举
            m_moveTime += dt;
            // Returning its own id keeps the state active; m_moveTime grows only on these frames
            // and resets in OnEnable.
            return m_id;
        }

        protected override void OnSyncMoveSpeedAnim()
        {
            if (m_host == null)

            {
                return;
            }

            if (!m_host.mounted)
                {
                    base.OnSyncMoveSpeedAnim();
                    return;
                }

            m_runSpeed = m_host.props.GetBattleProp(AllBattleProp.Movespeed);
                
            float runSpeed = m_runSpeed;

            AnimationPlayer mainAnimation = m_host.animation;
            AnimationPlayer mountAnimation = m_host.mountAnim;
            if(mainAnimation!=null&& mountAnimation!=null)
            {
                //决定应用哪个设置
                float moveSpeedScale = 1;

                // A system pet's scale takes priority over the player's own move-anim scale.
                Pet pet = m_host.FindSystemPet();
                if (pet != null)
                {
                    moveSpeedScale = pet.moveSpeedScale;
                }
                else
                {
                    moveSpeedScale = m_host.GetCurrentMoveAnimSpeedScale();
                }

                // Example: move speed 7 with scale 1.2 gives 1.0 × 1.2 = 1.2, set on both rider
                // and mount so they stay in step.
                float singleAnimSpeed = runSpeed / KMountAnimtionSpeed;
                float finalSpeed = singleAnimSpeed * moveSpeedScale;

                mountAnimation.SetCurrentSpeed(finalSpeed);
                mainAnimation.SetCurrentSpeed(finalSpeed);
            }
        }
    }
}

/*
 * Moves an entity each frame from its current command, either toward a MoveTo destination or along
 * a joystick direction. The entity is placed on the terrain, and local entities stop just short of
 * navigation blocks. Local entities also report movement to the server: joystick input is sent as
 * throttled MoveTo messages aimed a short distance ahead, and leaving the state sends a stop
 * message. Speed comes from the character's movespeed battle property, which also scales the run
 * animation. When a MoveTo overshoots its target, the leftover distance is carried into the next
 * queued move command in the same frame.
 */
using System;
using UnityEngine;

using Locale;

using Common;

using PelroTo;
using Network.Messages;
using Network;


namespace PelnoTra
{
    public class Move : EntityFState
    {
        // 基础动画速度
        const float BaseAnimSpeed = 3.75f;
        /// <summary>
        /// A MoveTo read at a speed above this snaps to its destination and stops instead of
        /// stepping.
        /// </summary>
        const float MaxMoveSpeed = 100.0f;
        // 发送MoveTo包的时间阈值
        const float SentMsgTime_Threshold = 0.3f;
        // 精度补偿
        const float BlockCellEpsilon = 0.01f;

        // 动画
        protected const string Anim_Run = "run";
        protected const string Anim_Walk = "walk";

        // 上次发送包时间
        float m_lastSentTime = 0;
        // 上次发送的移动方向
        UnityEngine.Vector2 m_lastSyncDir = UnityEngine.Vector2.zero;
        // 当前移动目标点
        UnityEngine.Vector2 m_moveDestPos = UnityEngine.Vector2.zero;        

        // 最后朝向，目的是为了减少直线误差
        UnityEngine.Vector2 m_lastMoveDir = UnityEngine.Vector2.zero;
        /// <summary>
        /// Records the last command id handled in OnUpdate; cleared on disable and destroy.
        /// </summary>
        ActionCmdId m_cmdType = ActionCmdId.UnDefine;
        Character m_character = null;

        // 移动到终点直接停滞为false
        bool m_canMove = false;

        // 控制奔跑速度
        protected float m_runSpeed = 5.0f;

        // 上次误差
        float m_lastError = 0.0f;

        public Move() : base(PelroTo.EntityState.Move)
        {
        }

        /// <summary>
        /// The cast is done once and cached; the result is null for entities that are not
        /// Characters.
        /// </summary>
        protected Character character
        {
            get
            {
                if (m_character == null)
                {
                    m_character = bww as Character;
                }

                return m_character;
            }
        }
            
        /// <summary>
        /// Reading returns the leftover distance and zeroes it, so it is added to only one step.
        /// Example: leftover 0.3 with speed 5 and dt 0.02 gives a step of 0.4 once.
        /// </summary>
        float lastError
        {
            set { m_lastError = value; }

            get
            {
                float err = m_lastError;
                m_lastError = 0.0f;
                return err;
            }                
        }

        public float moveSpeed
        {
            get { return m_runSpeed; }
        }

        protected virtual void OnSelectAnimation()
        {
            bww.Play(Anim_Run, WrapMode.Loop, true, 0.2f, 1f, 0f);
        }

        protected override bool OnEnable()
        {
            OnSelectAnimation();
            
            if (bww.animation != null)
            {
                bww.animation.cullingType = AnimationCullingType.BasedOnRenderers;
            }
            
            // Clearing the sync history lets the first joystick sync go out at once: a zero time
            // makes diffTime exceed 0.3 s, and a zero direction gives an angle of π/2.
            m_lastSyncDir = UnityEngine.Vector2.zero;
            m_lastSentTime = 0;

            DoNetworkSync();

            return true;
        }
        protected override void OnRefresh()
        {
            // Each refresh syncs the current command again, under the same throttle.
            DoNetworkSync();
        }

        protected override void OnDisable()
        {
            // Only local entities send a stop, carrying their current 2D position.
            if (bww != null && bww.IsLocal())
            {
                // 停止移动
                Network.Messages.U2GS_StopMove stopmovemsg = NetCmd.CreateMessage_StopMove(bww.code, bww.position2d);
                Network.Networker.Instance.SendMessage(stopmovemsg);
            }

            m_cmd = null;
            m_cmdType = ActionCmdId.UnDefine;
            m_lastError = 0.0f;
            m_lastMoveDir = UnityEngine.Vector2.zero;
            if (bww.animation != null)
            {
                bww.animation.cullingType = AnimationCullingType.AlwaysAnimate;
            }
        }
        protected override bool OnInit(System.Object param)
        {
            return base.OnInit(param);
        }
        protected override void OnDestroy()
        {
            m_cmd = null;
            m_cmdType = ActionCmdId.UnDefine;
        }
        protected override bool OnUpdate(float dt)
        {
            // A non-local entity also needs the character to allow Move. A false result here makes
            // CheckTransImp return Idle.
            m_canMove = CanMove();
            if (!m_canMove) return false;

            // The loop repeats only after an overshoot when the next queued command is a move. The
            // repeat uses dt 0, so only the leftover distance is applied.
            while (true)
            {
                bool isMovingTo = false;

                UnityEngine.Vector2 destPos = UnityEngine.Vector2.zero;
                UnityEngine.Vector2 direction = UnityEngine.Vector2.zero;
                UnityEngine.Vector2 sourDirection = UnityEngine.Vector2.zero;
                UnityEngine.Vector2 currPos = bww.position2d;

                #region Calculate direction

                if (m_cmd != null)
                {
                    var cmd = ((ActionCmdId)m_cmd.id);
                    switch (cmd)
                    {
                        case ActionCmdId.MoveTo:    // 移动到目标点
                            {
                                m_cmdType = cmd;

                                using (DataReader dr = m_cmd.CreateReader())
                                {
                                    // A MoveTo payload holds the start point followed by the
                                    // destination.
                                    UnityEngine.Vector2 fromPos = dr.Read<UnityEngine.Vector2>();
                                    destPos = dr.Read<UnityEngine.Vector2>();
                                    m_moveDestPos = destPos;
                                    bww.SetTargetPosition(destPos);
                                    isMovingTo = true;

                                    direction = destPos - fromPos;
                                    sourDirection = direction;
                                    float magnitude = direction.sqrMagnitude;
                                    // A zero-length move or a speed over 100 snaps to the
                                    // destination. m_canMove becomes false, and CheckTransImp
                                    // returns Idle.
                                    if (magnitude < 0.00001f || m_runSpeed > MaxMoveSpeed)
                                    {
                                        bww.RayCastToGroundXOZ(destPos);
                                        m_canMove = false;

                                        return false;
                                    }

                                    // Normalizes by hand. Example: from (0,0) to (3,4), the
                                    // squared length is 25, the scale 0.2 and the direction (0.6,
                                    // 0.8).
                                    float scale = 1.0f / UnityEngine.Mathf.Sqrt(magnitude);
                                    direction.x *= scale;
                                    direction.y *= scale;
                                }
                            }
                            break;

                        case ActionCmdId.Move:  // 摇杆
                            {
                                m_cmdType = cmd;

                                using (DataReader dr = m_cmd.CreateReader())
                                {
                                    // The joystick payload is a direction, used as given.
                                    UnityEngine.Vector2 dir = dr.Read<UnityEngine.Vector2>();
                                    bww.SetDirection2d(dir, true, false);
                                    direction = dir;
                                }
                            }
                            break;
                        default:
                            return false;
                    }
                }
                else
                {
                    return false;
                }
                #endregion

                #region Set Speed & Anim
                OnSyncMoveSpeedAnim();
                #endregion

                #region Calculate destination position
                // The step is speed times dt plus any leftover. Example: speed 5 and dt 0.1 give
                // 0.5.
                float moveOffset = m_runSpeed * dt + lastError;                

                UnityEngine.Vector2 destination = currPos + direction * moveOffset;
                var navigator = bww.scene.navigator;

                UnityEngine.Vector2 val;

                //碰撞表现
                if(bww.IsLocal() &&  navigator.Raycast2d(currPos, destination, out val))
                {
                    // Stops 0.01 units back from the hit point. If that point is still in a
                    // blocked cell, it backs off a tenth of a cell instead.
                    UnityEngine.Vector2 holdStopDirection = val - direction * BlockCellEpsilon;
                    bww.RayCastToGroundXOZ(holdStopDirection);
                    if(navigator.IsBlocked(bww.position2d))
                    {
                        holdStopDirection = val - direction * navigator.cellSize * 0.1f;
                        bww.RayCastToGroundXOZ(holdStopDirection);
                    }
                }
                else
                {
                    // Tests for overshoot with the dot product of the original MoveTo vector and
                    // the remaining vector. Example: MoveTo (0,0)→(1,0) at (0.8,0) with step 0.5
                    // gives remaining (-0.3,0) and dot -0.3, so the entity lands on (1,0) with
                    // leftover 0.3.
                    UnityEngine.Vector2 rdirection = m_moveDestPos - destination;
                    float v = UnityEngine.Vector2.Dot(sourDirection, rdirection);

                    if (!isMovingTo || v >= 0.001f)
                    {
                        // Joystick moves always take this branch.
                        bww.transform.position = PelroTo.BaseScene.GetTerrainPosition(destination.x, destination.y);
                    }
                    else if (v < 0.001f)
                    {
                        m_lastError = rdirection.magnitude;

                        bww.transform.position = PelroTo.BaseScene.GetTerrainPosition(m_moveDestPos.x, m_moveDestPos.y);
                    }
                }

                if (m_lastError != 0)
                {
                    // With a leftover, a queued move command is advanced by updating the
                    // controller with zero time, so the extra distance goes into the next segment.
                    int cmdCount = bww.actionCmdController.imp.GetCmdNum();
                    if (cmdCount > 0)
                    {
                        ActionCmdInstance ac = bww.actionCmdController.imp.GetCurrent();
                        if (NetCmd.IsMovingAction(ac.m_cmd))
                        {
                            dt = 0;
                            bww.actionCmdController.Update(0f);
                            continue;
                        }
                    }
                }
                #endregion
                // Without a follow-up move, the leftover is dropped so it does not carry into
                // later frames.
                m_lastError = 0.0f;
                break;
            }

            return true;
        }

        protected override uint CheckTransImp(float dt)
        {
            ActionCmdId b = ((ActionCmdId)m_cmd.id);
            // Move holds only while movement is allowed and the command is Move or MoveTo;
            // anything else goes to Idle.
            if (!m_canMove || b != ActionCmdId.Move && b != ActionCmdId.MoveTo)
            {
                return (uint)PelroTo.EntityState.Idle;
            }
            else
            {
                return m_id;
            }
        }

        protected void DoNetworkSync()
        {
            // Only local entities with a command sync.
            if (bww.IsLocal() && m_cmd != null)
            {
                var cmd =((ActionCmdId)m_cmd.id);
                switch (cmd)
                {
                    case ActionCmdId.MoveTo:    // 移动到目标点
                        {
                            // A MoveTo resets the joystick history, so the next joystick command
                            // sends at once.
                            m_lastSyncDir = UnityEngine.Vector2.zero;
                            m_lastSentTime = 0;

                            using (DataReader dr = m_cmd.CreateReader())
                            {

                                UnityEngine.Vector2 destPos = dr.Read<UnityEngine.Vector2>();
                            }
                        }
                        break;
                    case ActionCmdId.Move:  // 摇杆
                        {
                            using (DataReader dr = m_cmd.CreateReader())
                            {
                                UnityEngine.Vector2 dir = dr.Read<UnityEngine.Vector2>();

                                float diffTime = UnityEngine.Time.time - m_lastSentTime;
                                // The angle between the last sent direction and the current one.
                                float angle = Mathf.Acos(UnityEngine.Vector2.Dot(m_lastSyncDir, dir));

                                // Sends when more than 0.3 s have passed or the direction turned
                                // by at least π/8 (22.5°).
                                if (diffTime > SentMsgTime_Threshold || (MathLib.NormalizeRadian(angle) >= Mathf.PI / 8f))
                                {
                                    UnityEngine.Vector2 from = MathLib.ToVector2_XOZ(bww.transform.position);
                                    // The target is two thresholds of travel ahead: at speed 5
                                    // that is 5 × 0.3 × 2 = 3 units.
                                    UnityEngine.Vector2 to = from + dir * m_runSpeed * SentMsgTime_Threshold * 2;
                                    UnityEngine.Vector2 val = UnityEngine.Vector2.zero;

                                    bool sendMoveToCmd = true;
                                    var navigator = bww.scene.navigator;

                                    if (bww.scene.navigator.Raycast2d(from, to, out val))
                                    {
                                        // Backs off from the hit point by the smaller of the speed
                                        // and one cell.
                                        UnityEngine.Vector2 holdStopPosition = val - dir * UnityEngine.Mathf.Min(m_runSpeed, navigator.cellSize * 1);
                                        // The shortened target is sent only if the full target is
                                        // not blocked and the backed-off point lies in a different
                                        // cell than the start. Otherwise nothing is sent and the
                                        // history is kept.
                                        if (!navigator.IsBlocked(to) && navigator.GetCellIndex(from) != navigator.GetCellIndex(holdStopPosition))
                                        {
                                            to = holdStopPosition;
                                        }
                                        else
                                        {
                                            sendMoveToCmd = false;
                                        }
                                    }

                                    if (sendMoveToCmd)
                                    {
                                        NetCmd.SendMessage_MoveTo(bww.code, from, to);

                                        // History is updated only after a send.
                                        m_lastSyncDir = dir;
                                        m_lastSentTime = UnityEngine.Time.time;
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        return;
                }
            }
        }

        virtual protected void OnSyncMoveSpeedAnim()
        {
            Character ch = this.character;
            if (ch != null)
            {
                if (bww != null && ch.props != null)
                {
                    // Speed is re-read from the battle property every frame.
                    m_runSpeed = ch.props.GetBattleProp(AllBattleProp.Movespeed);
                    if (Common.Global.OffLineMode && m_runSpeed == 0f)
                    {
                        // Offline with zero speed, the property is set to the base speed;
                        // m_runSpeed picks it up on the next frame.
                        ch.props.SetBattleProp(AllBattleProp.Movespeed, BaseAnimSpeed);
                    }
                }

                // Example: speed 7.5 gives an animation speed of 2, then multiplied by the
                // character's move animation scale.
                float animSpeed = m_runSpeed / BaseAnimSpeed;

                // 设定移动速度为基础移动速度的倍数
                if (bww.animation != null)
                {
                    bww.animation.SetCurrentSpeed(animSpeed * this.character.GetCurrentMoveAnimSpeedScale());
                }
            }
        }

        public override bool IsTransAble(uint dest)
        {
            // Move allows a transition to any state.
            return true;
        }

        private bool CanMove()
        {
            // Local entities may always move; others follow the character's Move rule.
            return (bww.IsLocal() || character.IsTransAble(PelroTo.EntityState.Move));
        }
    }
}

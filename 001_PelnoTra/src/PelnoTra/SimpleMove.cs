/*
 * Command-driven straight-line movement state. Each update reads the current command's payload
 * (segment start, destination, reset flag), aims from start to destination, refreshes speed and
 * animation scale from battle properties, and moves speed*dt along that direction on the terrain.
 * Any distance past the destination is kept in m_lastError. If the next queued command is also a
 * move, the command controller is stepped at once and the loop runs again with that leftover, so
 * chained segments keep their distance. CheckTransImp falls back to Idle when movement is blocked
 * or the command is not SimpleMove.
 */
using PelroTo;
using Common;
using Game;
using Database;

namespace PelnoTra
{    
    public class SimpleMove : EntityFState
    {
        /// <summary>
        /// Move speed at which the run clip plays at 1x; also written as the speed in offline mode
        /// when the property is zero.
        /// </summary>
        private const float BaseAnimSpeed = 3.75f;
        /// <summary>
        /// Above this speed the move is abandoned and the entity is placed at the destination
        /// instead.
        /// </summary>
        private const float MaxMoveSpeed = 100f;
        private const float SentMsgTime_Threshold = 0.3f;
        private const float BlockCellEpsilon = 0.01f;

        protected const string Anim_Run = "run";
        protected const string Anim_Walk = "walk";

        private UnityEngine.Vector2 								m_lastSyncDir = UnityEngine.Vector2.zero;
        private float												m_lastSentTime;
        private UnityEngine.Vector2 								m_moveDestPos = UnityEngine.Vector2.zero;
        private ActionCmdId											m_cmdType;
        private Character											m_character;
        private bool												m_canMove;
        private float												m_lastError;
        protected float												m_runSpeed = 5f;
        private uint												m_resetFlag;

        private UnityEngine.Vector2 								m_lastMoveDir = UnityEngine.Vector2.zero;
        
        public SimpleMove() : base(EntityState.SimpleMove)
        {
        }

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
        /// Read-once value: the getter returns the stored leftover and resets it to zero, so each
        /// leftover is added to the step only once.
        /// </summary>
        private float lastError
        {
            get
            {
                float err = m_lastError;
                m_lastError = 0f;
                return err;
            }
            set
            {
                m_lastError = value;
            }
        }


        /// <summary>
        /// 每秒移动速度
        /// </summary>
        public float moveSpeed
        {
            get
            {
                return m_runSpeed;
            }
        }
        protected virtual void OnSelectAnimation()
        {
            bww.Play(Anim_Run, UnityEngine.WrapMode.Loop);
        }
        protected override bool OnEnable()
        {

            OnSelectAnimation();
            if (bww.animation != null)
            {
                // Culling by renderers stops off-screen movers from animating; OnDisable restores
                // AlwaysAnimate.
                bww.animation.cullingType = UnityEngine.AnimationCullingType.BasedOnRenderers;
            }
            
            m_lastSyncDir = UnityEngine.Vector2.zero;
            m_lastSentTime = 0;
            return true;
        }
        protected override void OnRefresh()
        {
        }

        protected override void OnDisable()
        {
            m_cmd = null;            
            m_cmdType = ActionCmdId.UnDefine;
            m_lastError = 0f;
            m_lastMoveDir = UnityEngine.Vector2.zero;

            if (bww.animation != null)
            {
                bww.animation.cullingType = UnityEngine.AnimationCullingType.AlwaysAnimate;
            }

            Character ch = bww as Character;
            // A reset flag of 1 from the last command makes the entity face a point one unit ahead
            // along its grandparent transform's forward.
            if (m_resetFlag == 1)
            {
                if (bww.transform.parent != null &&
                    bww.transform.parent.parent != null)
                {
                    UnityEngine.Vector3 tgp = bww.transform.parent.parent.position + bww.transform.parent.parent.forward;
                    bww.LookAtPosition(tgp, true);
                }
            }            
        }
        
        protected override bool OnInit(object param)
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
            // The result is also stored for CheckTransImp, which moves to Idle when movement isn't
            // allowed.
            m_canMove = CanMove();
            if (!m_canMove)
            {
                return false;
            }

            do
			{
				bool IsMoveToPos = false;
                UnityEngine.Vector2 dir = UnityEngine.Vector2.zero;
				UnityEngine.Vector2 toPos = UnityEngine.Vector2.zero;
				UnityEngine.Vector2 segX = UnityEngine.Vector2.zero;
				UnityEngine.Vector2 posNow = bww.position2d;

                if (m_cmd == null)
                {                    
                    return false;
                }
				else
				{
					m_cmdType = (ActionCmdId)m_cmd.id;
					
					{
						// The payload is read in a fixed order: segment start Vector2, destination
						// Vector2, then a uint reset flag.
						using (DataReader data = m_cmd.CreateReader())
						{
							segX = data.Read<UnityEngine.Vector2>();
							toPos = data.Read<UnityEngine.Vector2>();
							m_resetFlag = data.Read<uint>();
							m_moveDestPos = toPos;
							bww.SetTargetPosition(toPos);
							IsMoveToPos = true;
							// 计算方向
                            dir = toPos - segX;

							float sqrMagnitude = dir.sqrMagnitude;
							// A near-zero segment or an excessive speed grounds the entity at the
							// destination and stops; m_canMove false then makes CheckTransImp
							// return Idle. This check sees the speed from the previous sync, since
							// OnSyncMoveSpeedAnim runs later.
							if (sqrMagnitude < 0.00001f || m_runSpeed > MaxMoveSpeed)
							{
								bww.RayCastToGroundXOZ(toPos);
								m_canMove = false;
								return false;
							}
							// Normalized by hand, reusing the already computed squared length.
							float scale = 1f / UnityEngine.Mathf.Sqrt(sqrMagnitude);
							dir.x *= scale;
							dir.y *= scale;
						}
					}					
				}

                // Refreshes m_runSpeed before it is used for this frame's step.
                OnSyncMoveSpeedAnim();

                // 计算位移
                float maxDis = m_runSpeed * dt + lastError;
                UnityEngine.Vector2 posNext = posNow + dir * maxDis;
                UnityEngine.Vector2 disNow = toPos - posNext;
                // A negative projection means the step passed the destination; for example, from
                // (0,0) to (1,0) at speed 5 with dt 0.3, posNext is (1.5,0), along is -0.5, so the
                // entity is placed at (1,0) and 0.5 is kept as leftover.
                float along = UnityEngine.Vector2.Dot(dir, disNow);

                if (!IsMoveToPos || along >= 0f)
                {
                    bww.transform.position = BaseScene.GetTerrainPosition(posNext.x, posNext.y);
                }
                else
                {
                    m_lastError = disNow.magnitude;
                    bww.transform.position = BaseScene.GetTerrainPosition(toPos.x, toPos.y);
                }

                if(m_lastError != 0f)
                {
                    // Only chains when leftover distance remains and the current queued command is
                    // a moving action.
                    var size = bww.actionCmdController.imp.GetCmdNum();
                    if (size > 0)
                    {
                        var cmd = bww.actionCmdController.imp.GetCurrent();
                        if (NetCmd.IsMovingAction(cmd.m_cmd))
                        {
                            // dt is zeroed so the repeated pass moves only by the carried
                            // leftover.
                            dt = 0f;
                            bww.actionCmdController.Update(0f);
                            continue;
                        }
                    }
                }
				 
				// Leftover is dropped when no moving command follows.
				m_lastError = 0f;
				break;
			}while(true);

           return true;
        }

       

        protected override uint CheckTransImp(float dt)
        {
			ActionCmdId  cmdid = (ActionCmdId)m_cmd.id;
            if (!m_canMove || cmdid != ActionCmdId.SimpleMove)
            {
                return (uint)EntityState.Idle;
            }

            return m_id;            
        }

        protected virtual void OnSyncMoveSpeedAnim()
        {
            Character ch = character;
            {
                if (ch != null)
                {
                    float curSpeed = m_runSpeed;
                    if (bww != null && ch.props != null)
                    {
                        m_runSpeed = ch.props.GetBattleProp(AllBattleProp.Movespeed);
                        // In offline mode a zero speed is replaced by BaseAnimSpeed in the
                        // properties; m_runSpeed stays 0 for this call and picks up the new value
                        // on the next sync.
                        if (Global.OffLineMode == true && m_runSpeed == 0.0f)
                        {
                            ch.props.SetBattleProp(AllBattleProp.Movespeed, BaseAnimSpeed);
                        }
                    }                  
					// Playback rate relative to BaseAnimSpeed: a speed of 7.5 plays the clip at 2x
					// before the character's own move animation scale is applied.
					float speedScale =  m_runSpeed /BaseAnimSpeed;
                    if (bww.animation != null)
                    {
                        bww.animation.SetCurrentSpeed(speedScale * character.GetCurrentMoveAnimSpeedScale());
                    }
                }
            }
        }


        /// <summary>
        /// Every destination state is accepted; the switch changes nothing.
        /// </summary>
        public override bool IsTransAble(uint dest)
        {
            bool isTransAble = true;

            EntityState ds = (EntityState)(int)dest;
            switch (ds)
            {
                case EntityState.SimpleMove:
                    break;
                default:
                    break;
            }
            return isTransAble;
        }
        
        private bool CanMove()
        {
            return character.IsTransAble(EntityState.SimpleMove);

        }
    }
}

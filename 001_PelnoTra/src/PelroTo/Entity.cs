/*
 * Represents one scene object whose visuals live in an EntitySkin parented under its own
 * GameObject, with its yaw driven by a linear rotation interpolator. Initialize and ReInitialize
 * set up, in order, the identity, the rotator, the skin, the property component, the visual FSM
 * and the PFSM. Subclasses plug in through LoadSkin, SetupFSM and the Custom hooks. Each frame,
 * Update runs the action-command controller, the physics FSM, the visual FSM and the PFSM, then
 * dispatches queued animation events to the current visual state, advances rotation, drains
 * pending state goals and finally updates the skin. The direction setters share one convention:
 * angles are radians measured from +Z toward +X, and turns take the shorter way around the circle.
 */
using System;
using System.Collections.Generic;
using PelnoTra;
using PelnoTra.PFSM;
using Common;
using UnityEngine;

namespace PelroTo
{
    /// <summary>
    /// 场景的实体
    /// </summary>
    public class Entity : IAnimEventInterface, IActionCmdTranslator, IEntitySkinPlugin, IComparable<Entity>
    {
        /// <summary>
        /// 旋转走长度小于此值时，认为已经到达目标位置
        /// </summary>
        public const float Epsilon_RotateLenSq = 0.001f; 

        /// <summary>
        /// 移动过程中如果到达目标位置的距离小于此时直接将位置设置为目标点
        /// </summary>
        public const float Epsilon_MoveToDisSq = 0.01f;

        /// <summary>
        /// 移动过程中，要向目标位置前进直到到达目标点附近，此值标记造成最终误差的距离
        /// </summary>
        public const float Epsilon_MoveToBlockErrorDis = 0.001f;

        /// <summary>
        /// 每秒转动的角度
        /// </summary>
        public const float BaseRotationSpeed = Mathf.PI * 3f;

        /// <summary>
        /// 每秒移动的距离
        /// </summary>
        public const float BaseMoveSpeed = 5.0f;

        /// <summary>
        /// 动作阻挡范围，单位是动作序列帧
        /// </summary>
        public const int Max_BlockFrame = 30;

        /// <summary>
        /// 远端玩家阻挡范围，单位是动作序列帧
        /// </summary>
        public const int Max_Remoter_BlockFrame = 60;

        /// <summary>
        /// Key of the entity: EntityContainer stores entities by it, and CompareTo and ToString use
        /// it. Uninitialize resets it to 0.
        /// </summary>
        protected ulong             m_code;
        protected int               m_entityId;
        protected BaseScene         m_scene;
        /// <summary>
        /// Update visual logical state.
        /// </summary>
        protected EntityFSM                 m_fsm;
        /// <summary>
        /// Second state machine, created only after SetupFSM has succeeded.
        /// </summary>
        protected PelnoTra.PFSM.PFSM         m_pfsm;
        protected ActionCmdController       m_controller;
        /// <summary>
        /// Holds the yaw in radians. Get is the current value shown on the skin root, and GetDest
        /// is the goal it turns toward at the set speed, which defaults to BaseRotationSpeed (3π
        /// rad/s).
        /// </summary>
        protected Interpolator_Linear       m_roter;
        /// <summary>
        /// Starts at 1, and the bodyScale setter replaces values at or below zero with 1. It is the
        /// divisor in GetCurrentMoveAnimSpeedScale.
        /// </summary>
        protected float                     m_bodyScale = 1.0f;
        protected float                     m_moveSpeedScale = 1.0f;
        protected FSM<PhysicsState>         m_physicsState = new FSM<PhysicsState>(PhysicsState.UnDefine);
        /// <summary>
        /// The last direction accepted by SetDirection or derived by the facing setter.
        /// SetDirection compares against it to skip recomputing the turn when the direction has not
        /// changed.
        /// </summary>
        protected Vector3                   m_movingDirection = Vector3.forward;
        protected uint                      m_lodWeight;
        /// <summary>
        /// While true, the lodWeight, vfxLOD and selfLOD setters ignore new values.
        /// </summary>
        protected bool                      m_lodImmutable = false;
        protected VFXLODLevel           m_vfxLODLevel = VFXLODLevel.Hide;
        protected GameObject                m_gameObject;
        protected EntityPropertySet         m_props;
        protected EntitySkin m_skin;

        /// <summary>
        /// Installs the comparison and hash used by every FSM&lt;PhysicsState&gt;. A static
        /// constructor runs before the first Entity is created, so both are in place before the
        /// m_physicsState initializer builds its FSM.
        /// </summary>
        static Entity()
        {
            FSM<PhysicsState>.IDComparer = ComparePhysicsState;
            FSM<PhysicsState>.IDHashCode = GetPhysicsStateHashCode;
        }

        private static int ComparePhysicsState(PhysicsState l, PhysicsState r)
        {
            // Orders by the enum's numeric value: -1 when l is lower, 0 when equal, 1 when higher.
            return ((l != r) ? ((l >= r) ? 1 : (-1)) : 0);
        }

        private static int GetPhysicsStateHashCode(PhysicsState id)
        {
            return (int)id;
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", this.GetType().Name, this.code);
        }

        public float GetCurrentMoveAnimSpeedScale()
        {
            // The move speed scale divided by the body scale; for example, moveSpeedScale 1.5 with
            // bodyScale 2 gives 0.75.
            return m_moveSpeedScale / m_bodyScale;
        }

        public int CompareTo(Entity other)
        {
            // Orders entities by code; a null other throws.
            return code.CompareTo(other.code);
        }

        public bool Initialize(BaseScene scene, EntityInitInfo baseInfo)
        {
            m_scene = scene;

            // The base LoadSkin returns null, so InitializeBase returns false unless a subclass
            // overrides LoadSkin to supply a skin.
            return InitializeBase(LoadSkin(baseInfo), scene, baseInfo);
        }

        public bool ReInitialize(GameObject go, EntitySkin skin, BaseScene scene, Vector2 pos, ulong code)
        {
            bool ret = false;
            // The while is a one-pass block: it runs only when skin converts to true, and every
            // exit is a break. ret becomes true only when every step below succeeds without
            // throwing.
            while (skin)
            {
                try
                {
                    m_code = code;
                    m_scene = scene;
                    // Setup stuff
                    m_roter = new Interpolator_Linear();
                    m_roter.SetSpeed(BaseRotationSpeed);

                    // Create self game object.
                    m_gameObject = go;
                    // Reuses the supplied GameObject instead of creating one, giving it the same
                    // [Type_code] name that InitializeBase uses. m_entityId is left untouched on
                    // this path.
                    m_gameObject.name = string.Format("[{0}_{1}]", this.GetType().Name, code);

                    m_skin = skin;
                    m_skin.active = true;
                    m_skin.root.parent = m_gameObject.transform;
                    // pos.x and pos.y are the ground x and z coordinates; the height comes from
                    // BaseScene.GetTerrainPosition.
                    m_skin.root.position = BaseScene.GetTerrainPosition(pos.x, pos.y);

                    if (InitializeComponent() == false)
                        break;
                    // Setup states.
                    if (SetupFSM() == false)
                        break;
                    // Setup state machines.
                    m_pfsm = new PelnoTra.PFSM.PFSM();
                    m_pfsm.Init(this);
                    // Runs ReInitializeCustom rather than InitializeCustom, because no
                    // EntityInitInfo is available on this path.
                    if (ReInitializeCustom() == false)
                        break;
                }
                catch (System.Exception ex)
                {
                    // Any exception from the steps above is caught and surfaces only as a false
                    // return.
                    break;
                }
                ret = true;
                break;
            }
            return ret;
        }

        /// <summary>
        /// Shared setup for Initialize. It copies the code and id from baseInfo, creates a fresh
        /// GameObject, and parents the skin under it at terrain height. It then runs
        /// InitializeComponent, SetupFSM, PFSM Init and InitializeCustom in that order. Any false
        /// result or exception returns false.
        /// </summary>
        protected bool InitializeBase(EntitySkin skin, BaseScene scene, EntityInitInfo baseInfo)
        {
            bool ret = false;
            while (skin)
            {
                try
                {
                    m_code = baseInfo.m_code;
                    m_entityId = (int)baseInfo.m_id;
                    m_scene = scene;
                    // Setup stuff
                    m_roter = new Interpolator_Linear();
                    m_roter.SetSpeed(BaseRotationSpeed);

                    // Create self game object.
                    m_gameObject = new GameObject(string.Format("[{0}_{1}]", this.GetType().Name, code));

                    m_skin = skin;
                    m_skin.active = true;
                    m_skin.root.parent = m_gameObject.transform;
                    Vector3 v = BaseScene.GetTerrainPosition(baseInfo.m_x, baseInfo.m_z);
                    m_skin.root.position = v;

                    if (InitializeComponent() == false)
                        break;
                    // Setup states.
                    if (SetupFSM())
                    {
                        // Setup state machines.
                        m_pfsm = new PelnoTra.PFSM.PFSM();
                        // Reached only on the branch where SetupFSM succeeded, so m_fsm has
                        // already been built when the PFSM is initialized with this entity.
                        m_pfsm.Init(this);
                    }
                    else
                        break;
                    if (InitializeCustom(baseInfo) == false)
                        break;

                }
                catch (System.Exception ex)
                {
                    break;
                }
                ret = true;
                break;
            }
            return ret;
        }

        protected virtual EntitySkin LoadSkin(EntityInitInfo baseInfo)
        {
            return null;
        }

        /// <summary>
        /// Attaches an EntityPropertySet through UnityUtils.RequireComponent and points it back at
        /// this entity. This happens only when m_props is not already set, so a repeated
        /// initialization keeps the existing component.
        /// </summary>
        protected virtual bool InitializeComponent()
        {
            if (!m_props)
            {
                m_props = Common.UnityUtils.RequireComponent<EntityPropertySet>(m_gameObject);
                m_props.SetOwner(this);
            }
            return true;
        }

        protected virtual bool ReInitializeCustom()
        {
            return true;
        }

        protected virtual bool InitializeCustom(EntityInitInfo baseInfo)
        {
            return true;
        }

        /// <summary>
        /// The base setup builds only the visual EntityFSM. An override returning false stops
        /// initialization before the PFSM is created.
        /// </summary>
        protected virtual bool SetupFSM()
        {
            m_fsm = new EntityFSM(this);
            return true;
        }

        public virtual void OnEquipVisualChanged(EntitySkin.EquipInfoData e)
        {

        }

        public virtual void OnEquipChanged(EntitySkin.EquipInfoData e)
        {
        }

        public virtual void OnEquipVisualChangeJustDone()
        {

        }

        protected virtual void OnBodyScaleChanged()
        {
            float scale = m_bodyScale;
            // this.transform is the skin root, so the scale applies to the skin rather than to
            // m_gameObject. The shadow is then resized to match.
            this.transform.localScale = new Vector3(scale, scale, scale);
            if (m_skin != null)
                m_skin.UpdateShadowSize();
        }

        public void ReflushVisual(bool reload = false)
        {
            if (m_skin != null)
                m_skin.DirtyAll(reload);
        }

        public virtual void OnPropertyChanged(int propId, int group = 0)
        {

        }

        public virtual string GetEquipResourcePath(EntitySkin.EquipInfoData e)
        {
            return string.Empty;
        }

        /// <summary>
        /// Tears down in order: the visual FSM, the PFSM, the skin, then the GameObject, and
        /// finally clears code to 0. The GameObject is detached and destroyed only when IsLocal is
        /// false; local entities keep m_gameObject.
        /// </summary>
        public virtual void Uninitialize()
        {
            var fsm1 = m_fsm;
            if (fsm1 != null)
            {
                fsm1.Destroy();
                m_fsm = null;
            }
            // Destroy state machines.
            var p = m_pfsm;
            if (p != null)
            {
                m_pfsm.Destroy();
                m_pfsm = null;
            }
            if (m_skin != null)
            {
                m_skin.Destroy();
                m_skin = null;
            }
            if (!this.IsLocal())
            {
                if (m_gameObject != null)
                {
                    // Detaching first removes it from its parent immediately, because Unity's
                    // Destroy takes effect only at the end of the frame.
                    m_gameObject.transform.parent = null;
                    GameObject.Destroy(m_gameObject);
                    m_gameObject = null;
                }
            }
            m_code = 0;
        }

        /// <summary>
        /// Order matters. Commands run first, then the physics, visual and PFSM machines, then
        /// animation events, which are routed to whatever visual state is current after those
        /// updates, and then rotation.
        /// </summary>
        public virtual void Update(float elapsedTime)
        {
            if (m_controller != null)
            {
                m_controller.Update(elapsedTime);
            }
            // Update physics fsm.
            if (m_physicsState != null)
                m_physicsState.Update(elapsedTime);
            // Update visual logical fsm.
            if (m_fsm != null)
                m_fsm.Update(elapsedTime);
            // Update state machines.
            if (m_pfsm != null)
            {
                m_pfsm.Update(elapsedTime);
            }
            this.HandleAnimEvent();
            UpdateRotation(elapsedTime);
            // Updates with zero elapsed time until no goal state is pending. This finishes a chain
            // of transitions requested during this frame before the skin updates.
            if (m_fsm != null)
            {
                //多次切换某些状态
                while (m_fsm.GetGoalState() != null)
                {
                    m_fsm.Update(0);
                }
            }
            // @{ Skin update.
            if (m_skin != null)
            {
                // The skin update runs last, so it sees this frame's state changes and rotation.
                m_skin.Update();
            }
            // @}
        }

        public virtual bool IsLocal()
        {
            return false;
        }

        public virtual bool SelfLODUpdateEnabled()
        {
            return false;
        }

        public virtual bool HandleGameMessage(Message msg)
        {
            return true;
        }

        /// <summary>
        /// default impl, you can replace it with your own management object
        /// </summary>
        /// <param name="center"></param>
        /// <param name="entities"></param>
        /// <param name="radius"></param>
        /// <returns></returns>
        public static Entity FindNearestEntity<T>(Entity center, List<T> entities, float radius = float.MaxValue) where T : Entity
        {
            Entity t = null;
            if (center == null || center.scene == null)
            {
                return null;
            }
            // Keeps the entity with the smallest XOZ distance that is also strictly below radius,
            // skipping entries without a transform. For example, with radius 5 and entities at 3,
            // 4 and 6, the one at 3 is returned. If center itself is in the list, it is at
            // distance 0 and wins. Returns null when nothing qualifies.
            float min_dis = float.MaxValue;
            for (int i = 0; i < entities.Count; ++i)
            {
                float dis;
                var e = entities[i];
                if (e.transform != null && center.transform != null && (dis = entities[i].GetDistance2d(center.position2d)) < min_dis && dis < radius)
                {
                    min_dis = dis;
                    t = entities[i];
                }
            }
            return t;
        }

        public virtual void ReflushSelfLODLevel()
        {
        }

        public void DeleteShadow()
        {
            m_skin.RemoveShadow();
        }

        public void RayCastToGround(Vector3 position)
        {
            m_skin.root.position = BaseScene.GetTerrainPosition(position.x, position.z);
        }

        public void RayCastToGroundXOZ(Vector2 position)
        {
            m_skin.root.position = BaseScene.GetTerrainPosition(position.x, position.y);
        }

        public void SetPosition(Vector3 position)
        {
            m_skin.root.position = position;
        }

        /// <summary>
        /// 注意物体的旋转与平移是不同的
        /// 角速度越大，具体的表现是，转得越快
        /// </summary>
        /// <param name="speed"></param>
        /// <returns></returns>
        public float SetRotationSpeed(float speed = 0.0f)
        {
            // Returns the previous speed so a caller can restore it later. A speed of 0 or less
            // selects BaseRotationSpeed (3π rad/s, i.e. 540°/s).
            float lastSpeed = m_roter.GetSpeed();
            if (speed <= 0.0f)
            {
                speed = BaseRotationSpeed;
            }

            m_roter.SetSpeed(speed);
            return lastSpeed;
        }


        public void SetTargetPosition(Vector2 pt)
        {
            SetTargetPosition(pt.x, pt.y);
        }

        // 传进来的2个float对应游戏中x，z坐标
        public void SetTargetPosition(float x, float z)
        {
            // The y of 0 has no effect: the Vector3 overload flattens the offset onto XOZ.
            SetTargetPosition(new Vector3(x, 0.0f, z));
        }

        /// <summary>
        /// Only turns toward the point, without moving. It sets the rotator's goal through
        /// SetDirection with smoothing on.
        /// </summary>
        public void SetTargetPosition(Vector3 position)
        {
            Vector3 vToTarget = position - m_skin.root.position;
            vToTarget.y = 0;

            // Offsets shorter than sqrt(0.001), about 0.032 units, give no usable direction and
            // leave the facing unchanged.
            float sqrLen = vToTarget.sqrMagnitude;
            //不做过短距离的
            if (sqrLen < Epsilon_RotateLenSq)
            {
                return;
            }

            // Only x and z are scaled, since y was zeroed. For example, an offset of (3,0,4) has
            // length 5 and becomes (0.6,0,0.8).
            float normallen = 1.0f / Mathf.Sqrt(sqrLen);
            vToTarget.x = vToTarget.x * normallen;
            vToTarget.z = vToTarget.z * normallen;

            // 这个方向应该始终是被规范化过的
            SetDirection(vToTarget, true, true);
        }

        /// <summary>
        /// Same as SetTargetPosition(Vector3), except the caller chooses whether to turn smoothly
        /// or snap.
        /// </summary>
        public void LookAtPosition(Vector3 position, bool smooth = true)
        {
            Vector3 vToTarget = position - m_skin.root.position;
            vToTarget.y = 0;

            float sqrLen = vToTarget.sqrMagnitude;
            
            if (sqrLen < Epsilon_RotateLenSq)
            {
                return;
            }

            float normallen = 1.0f / Mathf.Sqrt(sqrLen);
            vToTarget.x = vToTarget.x * normallen;
            vToTarget.z = vToTarget.z * normallen;

            // 这个方向应该始终是被规范化过的
            SetDirection(vToTarget, smooth, true);
        }

        /// <summary>
        /// This returns Vector2.up (+Z) when the point is too close to give a direction. The y
        /// component is XOZ z.
        /// </summary>
        public Vector2 GetTargetDirection2d(Vector2 position)
        {
            Vector2 vToTarget = position - MathLib.ToVector2_XOZ(m_skin.root.position);

            float sqrLen = vToTarget.sqrMagnitude;
            if (sqrLen < Epsilon_RotateLenSq)
            {
                return Vector2.up;
            }

            float normallen = 1.0f / Mathf.Sqrt(sqrLen);
            vToTarget.x *= normallen;
            vToTarget.y *= normallen;

            return vToTarget;
        }

        public void SetDirection2d(Vector2 direction, bool smooth = true, bool normalized = false)
        {
            if (typeof(Carrier).IsInstanceOfType(this)) return;

            // The 2D y component maps to world z.
            SetDirection(new Vector3(direction.x, 0, direction.y), smooth, normalized);
        }

        /// <summary>
        /// 跟SetTargetPosition不同的是，这个需要方向矢量
        /// 但实际功能是一样的，只是方向节点可以不随着角色移动
        /// 在后续监视角色移动方向时，期望应该得到的方向
        /// </summary>
        /// <param name="direction"></param>
        public void SetDirection(Vector3 direction, bool smooth = true, bool normalized=false)
        {
            // Carrier instances never turn through this method; SetDirection2d makes the same
            // check.
            if (typeof(Carrier).IsInstanceOfType(this))
            {
                return;
            }

            var dir = direction;
            // When the caller says the vector is already normalized, y is not zeroed either, so
            // the vector must already lie in XOZ.
            if (!normalized)
            {
                dir.y = 0;
                dir.Normalize();
            }
            // Only a changed direction recomputes the turn. Unity's Vector3 == is an approximate
            // comparison, so tiny changes count as unchanged.
            if (dir != m_movingDirection)      // 只有发生了修改，才把速度方向同时修改
            {
                m_movingDirection = dir;
                // Yaw is measured from +Z toward +X: acos gives the unsigned angle to forward, and
                // the sign of x picks the side. For example, (1,0,0) gives +π/2 and (-1,0,0) gives
                // -π/2, which Quaternion.Euler applies as 90° and -90° about Y.
                float curRadian = Mathf.Acos(Vector3.Dot(dir, Vector3.forward));
                if (dir.x < 0)
                    curRadian = -curRadian;

                //转动是在2*PI的环形上转动的
                float curDest = MathLib.NormalizeRadian(m_roter.Get());
                float rDest = MathLib.NormalizeRadian(curRadian);
                // Shifts the goal by 2π when the raw difference exceeds π, so the turn takes the
                // shorter arc. With a normalized current of 3.0 and target of -3.0, the difference
                // -6.0 is below -π. The target becomes about 3.28, and the turn is about 0.28 rad
                // instead of 6.0.
                float changeDest = rDest - curDest;
                if (changeDest < -Mathf.PI)
                    rDest += Mathf.PI * 2;
                else if (changeDest > Mathf.PI)
                    rDest -= Mathf.PI * 2;

                // Storing the normalized current value keeps the current value and the goal in the
                // same 2π window before the new goal is set.
                m_roter.SetCur(curDest);
                m_roter.SetDest(rDest);
            }

            // Without smoothing, the current value jumps to the goal and the skin root is rotated
            // immediately. Otherwise, UpdateRotation moves it at the rotator's speed each frame.
            if (!smooth)
            {
                m_roter.SetCur(m_roter.GetDest());
                m_skin.root.rotation = Quaternion.Euler(0f, m_roter.Get() * Mathf.Rad2Deg, 0.0f);
            }
        }

        public float GetDistance2d(Vector2 pos)
        {
            float sqrDis = GetSqrDistance2d(pos);
            // The square root is skipped when the squared distance is 0, or NaN (which fails the >
            // 0 test), and 0 is returned.
            if (sqrDis > 0)
            {
                return Mathf.Sqrt(sqrDis);
            }
            else
            {
                return 0;
            }
        }

        //直接表明，pos对应的坐标转化为2d之后是这样的
        public float GetDistance2d(Vector3 pos)
        {
            float sqrDis = GetSqrDistance2d(pos);
            if (sqrDis > 0)
            {
                return Mathf.Sqrt(sqrDis);
            }
            else
            {
                return 0;
            }
        }

        public float GetSqrDistance2d(Vector3 pos)
        {
            Vector2 temp = MathLib.ToVector2_XOZ(pos);
            return (this.position2d - temp).sqrMagnitude;
        }

        public float GetSqrDistance2d(Vector2 pos)
        {
            return (this.position2d - pos).sqrMagnitude;
        }

        public float GetSqrDistance2d(ref Vector2 pos)
        {
            return (this.position2d - pos).sqrMagnitude;
        }

        public Vector3 GetMovingDirection()
        {
            // Built from the rotator's goal, so this is the direction the entity is turning
            // toward; GetFacingDirection uses the current value instead. For example, a goal of
            // π/2 gives (1,0,0).
            float dest = m_roter.GetDest();
            return new Vector3(Mathf.Sin(dest), 0, Mathf.Cos(dest));
        }

        public Vector2 GetMovingDirection2d()
        {
            float rot = m_roter.GetDest();
            // The Vector3's z is 0, and the implicit conversion to Vector2 keeps (sin, cos),
            // matching the layout of GetFacingDirection2d.
            return new Vector3(Mathf.Sin(rot), Mathf.Cos(rot));
        }

        public Vector3 GetFacingDirection()
        {
            float rot = m_roter.Get();
            return new Vector3(Mathf.Sin(rot), 0, Mathf.Cos(rot));
        }

        public Vector2 GetFacingDirection2d()
        {
            float rot = m_roter.Get();
            return new Vector2(Mathf.Sin(rot), Mathf.Cos(rot));
        }

        //弧度制
        public void ResetDirection(float facing = 0)
        {
            // Sets the current value and the goal together, so the entity snaps without turning.
            // m_movingDirection is not updated here.
            facing = MathLib.NormalizeRadian(facing);
            m_roter.Set(facing);

            m_skin.root.rotation = Quaternion.Euler(0f, m_roter.Get() * Mathf.Rad2Deg, 0.0f);
        }

        //与游戏中的前方向应该是一致的(xoz平面上)
        public void ResetDirection(Vector3 target)
        {
            // Snap form of SetTargetPosition: the same flattening, minimum-length check and
            // normalization, but SetDirection is called with smooth set to false.
            Vector3 vToTarget = target - m_skin.root.position;
            vToTarget.y = 0;

            float sqrLen = vToTarget.sqrMagnitude;
            //不做过短距离的
            if (sqrLen < Epsilon_RotateLenSq)
            {
                return;
            }

            float normallen = 1.0f / Mathf.Sqrt(sqrLen);
            vToTarget.x = vToTarget.x * normallen;
            vToTarget.z = vToTarget.z * normallen;

            // 这个方向应该始终是被规范化过的
            SetDirection(vToTarget, false, true);
        }

        public virtual bool Play(string anim
                                , WrapMode wrapMode 		= WrapMode.Default
                                , bool isCrossFade 			= true
                                , float crossFadeTime 		= 0.2f
                                , float speed				= 1.0f
                                , float normalizedTime		= 0.0f
                                )
        {
            // Returns false when there is no skin; otherwise returns the skin's own result.
            if (m_skin != null)
                return m_skin.Play(anim, wrapMode, isCrossFade, crossFadeTime, speed, normalizedTime);
            else
                return false;
        }

        public bool FreezeAnimation(bool enable = true)
        {
            if (m_skin != null)
                return m_skin.Freeze(enable);
            else
                return false;
        }

        public void SetVisible(bool? visible = null)
        {
        }

        public void ActiveSkin(bool active = true)
        {
            if (m_skin != null)
            {
                m_skin.active = active;
            }
        }

        public virtual bool RunASMCmd(string source)
        {
            return false;
        }

        /// <summary>
        /// NOTE: currently, this is actually AfterActionCmd_Action() method.
        ///       The rest of ActionCmd_XXX method will be ignored.
        /// </summary>
        public virtual void ActionCmd_StateChange(ActionCmd action, ActionCmdState state)
        {

        }

        /// <summary>
        /// Only ChangeDirection reports a translation (true); its reader is created and disposed
        /// without being read. Wait sets cmd.id to 8 but still returns false. Idle and any other id
        /// also return false.
        /// </summary>
        public virtual bool ActionCmd_Translate(ActionCmd action, CtrCmd cmd)
        {
            bool ret = false;
            switch ((ActionCmdId)action.m_id)
            {
                case ActionCmdId.ChangeDirection:
                    {
                        using (var r = action.CreateReader())
                        {
                        }
                        ret = true;
                    }
                    break;
                case ActionCmdId.Wait:
                    {
                        cmd.id = 8;
                    }
                    break;
                case ActionCmdId.Idle:
                    {
                    }
                    break;
                default:
                    break;
            }
            return ret;
        }

		public bool IsActionEnable(ActionCmdId id)
		{
            // A target of Undefined means the action has no state to enter, so it is always
            // allowed. Otherwise, the current visual state must be able to move to the target. fsm
            // must be set, since its current state is read directly.
            EntityState dest = ActionCmdIdToState.GetTargetState(id);
            return (dest == EntityState.Undefined) || IsTransAble((uint)fsm.GetCurrentState().GetId(), (uint)dest);
        }

        /// <summary>
        /// Hook for subclasses to veto a transition by setting value; the base allows every
        /// transition. IsTransAble ignores the returned bool and reads only value.
        /// </summary>
        protected virtual bool QueryTransAble(uint src, uint dest, ref bool value)
        {
            value = true;
            return true;
        }

        public bool IsTransAble(uint src, uint dest)
        {
            bool value = true;
            QueryTransAble(src, dest, ref value);
            return value;
        }

        /// <summary>
        /// Two checks must pass: the current state's own IsTransAble for id, then the entity-level
        /// QueryTransAble. Without a visual FSM the answer is false.
        /// </summary>
        public bool IsTransAble(uint id)
        {
            if (fsm != null)
            {
                var s = fsm.GetCurrentState();
                if (s.IsTransAble(id))
                {
                    return IsTransAble(s.GetId(), id);
                }
            }
            return false;
        }

        #region IAnimEventInterface
        public virtual void OnAnimEvent_ActionBegin()
        {
        }

        public virtual void OnAnimEvent_ActionEnd()
        {
        }

        public virtual void OnAnimEvent_Hit(int index)
        {
        }

        public virtual void OnAnimEvent_Missile(int index)
        {
        }

        public virtual void OnAnimEvent_BladeBegin()
        {
        }

        public virtual void OnAnimEvent_BladeEnd()
        {
        }

        public virtual void OnAnimEvent_PlaySFX(string name)
        {
        }
        public virtual void OnAnimEvent_FootStep()
        {
        }
        public virtual void OnAnimEvent_Command(string cmd)
        {
        }
        #endregion
        public void HandleAnimEvent()
        {
            if (m_skin != null && m_skin.animEventDispatcher != null)
            {
                if (m_fsm != null)
                {
                    // Points the dispatcher at the current visual state before flushing, so queued
                    // events reach the state that is active after this frame's FSM updates.
                    m_skin.animEventDispatcher.target = m_fsm.GetCurrentState();
                }
                m_skin.animEventDispatcher.HandleEventQueue();
            }
        }

        public void Select()
        {
            OnSelect();
        }

        public void Deselect()
        {
            OnDeselect();
        }

        protected virtual void OnSelect()
        {
        }

        protected virtual void OnDeselect()
        {
        }

        protected void UpdateRotation(float elapsedTime)
        {
            // The skin root is rotated only when the rotator value changes, so an entity that is
            // not turning does not rewrite its rotation every frame.
            float preDir = m_roter.Get();
            m_roter.Update(elapsedTime);

            float curDir = m_roter.Get();

            if (curDir != preDir)
            {
                if (m_skin != null && m_skin.root != null)
                {
                    m_skin.root.rotation = Quaternion.Euler(0f, m_roter.Get() * Mathf.Rad2Deg, 0.0f);
                }
            }
        }

        public BaseScene scene
        {
            get { return m_scene; }
        }

        public int layer
        {
            get { return m_skin.root.gameObject.layer; }
        }

        public CharacterController body
        {
            get { return m_skin.body; }
        }

        public ActionCmdController actionCmdController
        {
            get { return m_controller; }
            set { m_controller = value; }
        }

        public AnimEventDispatcher animationEventDispatcher
        {
            get { return m_skin.animEventDispatcher; }
        }

        public AnimationPlayer animation
        {
            get { return m_skin == null ? null : m_skin.animPlayer; }
        }

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        /// <summary>
        /// Returns the skin root, not m_gameObject.transform, and is null when there is no skin. In
        /// that case position falls back to Vector3.zero.
        /// </summary>
        public Transform transform
        {
            get { return model; }
        }

        public Transform model
        {
            get { return m_skin == null ? null : m_skin.root; }
        }

        public EntityFSM fsm
        {
            get { return m_fsm; }
        }

        public PelnoTra.PFSM.PFSM pfsm
        {
            get { return m_pfsm; }
        }

        public Vector3 position
        {
            get { return m_skin != null && m_skin.root != null ? m_skin.root.position : Vector3.zero; }
        }

        public Vector2 position2d
        {
            get
            {
                return MathLib.ToVector2_XOZ(position);
            }
        }

        public ulong code
        {
            get { return m_code; }
        }

        public int entityId
        {
            get { return m_entityId; }
        }

        //设置人物的朝向时，无须知道当前人物朝向,会自动的转过去
        public float facing
        {
            //都是弧度制
            get
            {
                // Reads the current value, normalized; returns 0 before the rotator exists.
                if (m_roter != null)
                {
                    return MathLib.NormalizeRadian(m_roter.Get());
                }
                else
                {
                    return 0;
                }
            }

            set
            {
                // Compares against the raw goal before normalizing value, then applies the same
                // shorter-arc shift as SetDirection. Unlike SetDirection, it has no Carrier check,
                // and it refreshes m_movingDirection from the new goal.
                if (m_roter != null && m_roter.GetDest() != value)  // 只有发生了修改，才把速度方向同时修改
                {
                    float dest = MathLib.NormalizeRadian(value);
                    //转动是在2*PI的环形上转动的
                    float curDest = MathLib.NormalizeRadian(m_roter.Get());
                    float changeDest = dest - curDest;
                    if (changeDest < -Mathf.PI)
                        dest += Mathf.PI * 2;
                    else if (changeDest > Mathf.PI)
                        dest -= Mathf.PI * 2;

                    m_roter.SetCur(curDest);
                    m_roter.SetDest(dest);
                    m_movingDirection = GetMovingDirection();
                }
            }
        }

        //移动速度
        public float moveSpeedScale
        {
            get { return m_moveSpeedScale; }
            set
            {
                m_moveSpeedScale = value;
            }
        }

        public float bodyScale
        {
            get { return m_bodyScale; }
            set
            {
                // Zero or negative scales become 1. OnBodyScaleChanged runs only when the stored
                // value actually changes.
                if (value <= 0.0f)
                {
                    value = 1.0f;
                }

                if (value != m_bodyScale)
                {
                    m_bodyScale = value;
                    OnBodyScaleChanged();
                }
            }
        }
        public VFXPlayer vfxPlayer
        {
            get { return m_skin != null ? m_skin.vfxPlayer : null; }
        }

        public EntityPropertySet props
        {
            get { return m_props; }
        }

        public bool visible
        {
            get { return true; }
        }

        public uint lodWeight
        {
            get { return m_lodWeight; }
            set {
                if (!m_lodImmutable)
                {
                    m_lodWeight = value;
                }
            }
        }

        public VFXLODLevel vfxLOD
        {
            get
            {
                return m_vfxLODLevel;
            }
            set {
                    if (!m_lodImmutable)
                {
                    m_vfxLODLevel = value;
                }
            }
        }

        public ModelLODLevel selfLOD
        {
            // Reports Hide when there is no skin.
            get { return (m_skin != null ? m_skin.lod : ModelLODLevel.Hide); }

            set { if(m_skin != null && !m_lodImmutable) m_skin.lod = value; }
        }

        /// <summary>
        /// 如果表明是锁定模型的话，那么随着距离的变化或者是duplicate数量的变化，是不会有其他模型出现的
        /// 内存资源有优化
        /// 但当需要高级别模型展现时，并不会被替换
        /// </summary>
        public bool lodImmutable
        {
            get
            {
                return m_lodImmutable;
            }
            set
            {
                m_lodImmutable = value;
            }
        }

        public ModelLODLevel modelLOD
        {
            // Reads the lod of the skin's element 0, not the skin-level lod that selfLOD uses.
            get { return m_skin != null ? m_skin.Get(0).lod : ModelLODLevel.Hide; }
        }

        public bool skinDirty
        {
            get { return m_skin != null && m_skin.IsDirty(); }
        }

        public virtual float cameraOffY
        {
            get { return 0; }
        }

        public EntitySkin skin
        {
            get { return m_skin; }
        }
    }
}

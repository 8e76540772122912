/*
 * Turns the local player's touches, on-screen joystick and two-finger gestures into commands on
 * the player behaviour-tree blackboard, and into changes to camera distance and yaw. Initialize
 * hooks the FingerGestures callbacks and the scene, input-priority and slash signals, and
 * SetController attaches the blackboard. Uninitialize undoes both, and SetController has to run
 * before Update, which dereferences the controller. Joystick events from the main panel's control
 * pad are only queued as they arrive; the next Update drains them and then always runs the
 * behaviour tree. A single-finger press is tested against UI first, then sphere-cast into the
 * scene to pick an NPC, item, player, monster, pet or ground point in that priority, while swipes
 * emit a slash signal and pinches and rotations move the camera within limits from the current map
 * setting.
 */
using Common;
using Common.CommonHelper;
using UnityEngine;
using System.Collections.Generic;
using PelroTo;
using HUD;
using PelnoTra.PlayerBT;
using PelnoTra.VFX;
using Database;
using Game;
using Network;

namespace PelnoTra
{
    internal class PlayerInput
    {
        /// <summary>
        /// Priority slots for scene picking. RoleMove fills one slot per category and then acts on
        /// the lowest-numbered filled slot, so an NPC under the finger wins over everything and
        /// terrain is used only when nothing else was hit. MAX sizes the slot array.
        /// </summary>
        private enum CollisionOrder
        {
            CollisionOrder_NPC = 0,
            CollisionOrder_ITEM = 1,
            CollisionOrder_RP = 2,
            CollisionOrder_MONSTER = 3,
            CollisionOrder_PET = 4,
            CollisionOrder_TERRAIN = 5,
            MAX = CollisionOrder_TERRAIN + 1,
        }

        /// <summary>
        /// One queued joystick event: its phase and the pad's angle in degrees. It is held until
        /// UpdateJoystick converts the angle into a world direction.
        /// </summary>
        private struct JoystickCmd
        {
            public JoystickState state;
            public int degree;

            public JoystickCmd(JoystickState _state, int _degree)
            {
                state = _state;
                degree = _degree;
            }
        }

        /// <summary>
        /// CheckDragging turns a ground touch into a drag once it has been held this many seconds,
        /// measured with Time.time against m_touchTime.
        /// </summary>
        private const float DragTriggerTime_Threshold = 0.5f;
        /// <summary>
        /// These thresholds are compared against squared lengths. The drag point must be more than
        /// 0.1 world units from the player, and the new direction must differ from the old one by a
        /// squared distance above 0.001, before anything updates.
        /// </summary>
        private const float DragDistance_Threshold = 0.01f;
        private const float DragDirection_Threshold = 0.001f;
        /// <summary>
        /// Length in world units of the ray cast from the UI camera when testing whether a finger
        /// is over a UI collider.
        /// </summary>
        private const float RaycastDistance = 200;
        private const float SentMsgTime_Threshold = 0.5f;

        // 放技能时检测碰撞
        private const float PickRaycastDistance = 60.0f;
        /// <summary>
        /// Radius of the sphere swept by RoleMove, which makes small targets easier to hit. It is
        /// also the offset used when the terrain hit point is moved back out of the surface.
        /// </summary>
        private const float PickRayRadius = 0.4f;

        #region 设置镜头参数
        //获取镜头的角度
        private static float ms_minCameraYaw = 0.0f;
        /// <summary>
        /// The yaw range and current yaw are static, so every instance shares them. OnEnterScene
        /// and CheckCameraRot replace the range with the map's centre yaw plus or minus its allowed
        /// swing.
        /// </summary>
        private static float ms_maxCameraYaw = 360.0f;
        private static float ms_currentYaw = 0.0f;
        private float m_lastBaseLength = 0;
        private float m_currentBaseLength = 0;
        private int m_cameraDistanceTouchframeCounter = 0;
        private CameraControl m_cameraControl;
        private static Vector2 m_multiTouchStartVec2 = Vector2.zero; 
        private static Vector2 m_multiTouchEndVec2 = Vector2.zero;
        private static int m_cameraYawMultiTouchFrameCounter = 0;
        private static float m_camerYawLimit = 0.0f;
        /// <summary>
        /// Cosine thresholds for one rotation-gesture step. A dot product above cos 1 degree is
        /// ignored as jitter, and one below cos 5 degrees is clamped, so a single step never turns
        /// the camera more than 5 degrees. The larger cosine belongs to the smaller angle.
        /// </summary>
        private static float ms_minYawCos = Mathf.Cos(1.0f * Mathf.Deg2Rad);
        private static float ms_maxYawCos = Mathf.Cos(5.0f * Mathf.Deg2Rad);
        #endregion

        #region 人物划线镜头切换

        private int m_slashFrameCounter = 0;
        private Vector2 m_startSlashPos = Vector2.zero;
        private Vector2 m_endSlashPos = Vector2.zero;
        private float m_startSlashTime = 0;
        private float m_endSlashTime = 0;
        private float m_slashMinimumDis = Screen.height * 0.15f;
        private float m_slashMinimumSpeed = Screen.height;
        #endregion

        /// <summary>
        /// Layer mask used for UI hit tests, copied from LayerUtils in Initialize.
        /// </summary>
        public static int UI_Mask;

        private bool m_canInput = true;
        private bool m_draging = false;
        private bool m_dragingChanged = false;

        private bool m_touchGround = false;
        private float m_touchTime = 0;
        private bool m_joystickOn = false;
        private bool m_joystickChanged = false;
        private bool m_enableHoldDrag = false;
        bool m_enableSlash = false;

        //多点触摸支持
        private Vector2[] m_fingerTouchArray_double = new Vector2[2] { default(Vector2), default(Vector2) };
        //多点触摸支持
        private float m_touchScale = 1.0f;
        private const float m_maxMagnify = 1.1f;
        private const float m_minMagnify = 0.9f;

        private Vector2 m_screenMultiTouchPos_first = Vector2.zero;
        private Vector2 m_screenMultiTouchPos_end = Vector2.zero;

        private ControlPadInput m_controlPad = null;
        PelroTo.BaseScene m_scene = null;
        PlayerController m_controller = null;
        LocalPlayer m_owner = null;
        PelnoTra.PlayerBT.Blackboard m_blackboard = null;
        public PlayerBT.Blackboard blackboard
        {
            get
            {
                return m_blackboard;
            }
        }

        Vector3 m_curDragPoint = Vector3.zero;
        Vector2 m_curDragDir2d = Vector2.one;
        Vector2 m_curAdjustedDragDir2d = Vector2.one;
        Vector2 m_curJoystickDir2d = Vector2.one;
        Vector2 m_curAdjustedJoystickDir2d = Vector2.one;
        /// <summary>
        /// Holds the hit index plus one for each CollisionOrder slot, so 0 means the slot is empty.
        /// RoleMove resets every entry to 0 while reading it, which leaves the array ready for the
        /// next press.
        /// </summary>
        int[] m_hitsSorted = new int[(int)CollisionOrder.MAX];
        /// <summary>
        /// Every terrain-path hit of the current sweep, kept so the ground point can be chosen
        /// among all of them rather than taken from the first.
        /// </summary>
        List<RaycastHit> m_allTerrainHits = new List<RaycastHit>();

        //UI判定
        private Camera m_uiCam = null;
        private bool m_hitUI = false;

        bool m_uiHit_doubleTouch_onPinch = false;
        bool m_uiHit_doubleTouch_onRotation = false;
        //UI判定

        /// <summary>
        /// Joystick状态
        /// </summary>
        enum JoystickState
        {
            Begin,
            Dragging,
            End,
        };

        List<JoystickCmd> m_joystickCmdList = new List<JoystickCmd>();

        /// <summary>
        /// Fallback axes for AdjustDraggingAngle, indexed by quarter turn measured from forward.
        /// Entry 1, for instance, pairs right with back for a direction pointing between right and
        /// back. The X-axis candidate is tried before the Z-axis one.
        /// </summary>
        readonly static Vector3[] _dirRemapX = {
                                            Vector3.right,
                                            Vector3.right,
                                            Vector3.left,
                                            Vector3.left,
                                        };
        readonly static Vector3[] _dirRemapZ = {
                                            Vector3.forward,
                                            Vector3.back,
                                            Vector3.back,
                                            Vector3.forward,
                                        };

        /// <summary>
        /// Binds the player controller and the shared blackboard held in LPersistentData; m_owner
        /// is null when the host is not a LocalPlayer. The blackboard is initialised with this
        /// controller and registered with PlayerBT, which Update then runs every frame.
        /// </summary>
        public void SetController(PlayerController controller)
        {   
            m_controller = controller;
            m_owner = m_controller.host as LocalPlayer;

            m_blackboard = LPersistentData.backboard;
            if (m_blackboard != null)
            {
                m_blackboard.Initialize(controller);
                PlayerBT.PlayerBT.SetBlackboard(m_blackboard);
            }
        }

        /// <summary>
        /// The three Sig slots are added with +=, and Uninitialize removes exactly those, so each
        /// Initialize needs a matching Uninitialize.
        /// </summary>
        public void Initialize(BaseScene scene)
        {
            UI_Mask = LayerUtils.UI_Mask;
            m_scene = scene;
            Sig.FingerEvent.slot_OnSlashSuccExpert += FSM.Dash.DashLogic.OnSlashSucc_Dash;
            Sig.scene.slot_EnterScene += OnEnterScene;
            Sig.InputPriority.slot_InputPriorityChange += InputPriorityChange;
            Singleton<FingerGesturesInitializer>.Instance.Initialize();
            if (Singleton<FingerGesturesInitializer>.Instance.initialized)
            {
                // Assigning null first drops every handler already on the delegate, so this
                // instance's handler is the only one left for each gesture.
                FingerGestures.OnFingerDown = null;
                FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;

                FingerGestures.OnLongPressing = null;
                FingerGestures.OnLongPressing += FingerGestures_OnFingerLongPressing;

                FingerGestures.OnLongPress = null;
                FingerGestures.OnLongPress += FingerGestures_OnFingerLongPress;

                FingerGestures.OnFingerSwipe = null;
                FingerGestures.OnFingerSwipe += FingerGestures_OnFingerSwipe;

                FingerGestures.OnPinchBegin = null;
                FingerGestures.OnPinchBegin += FingerGestures_OnPinchBegin;

                FingerGestures.OnPinchMove = null;
                FingerGestures.OnPinchMove += FingerGestures_OnPinchMove;

                FingerGestures.OnPinchEnd = null;
                FingerGestures.OnPinchEnd += FingerGestures_OnPinchEnd;

                FingerGestures.OnRotationBegin = null;
                FingerGestures.OnRotationBegin += FingerGestures_OnRotationBegin;

                FingerGestures.OnRotationMove = null;
                FingerGestures.OnRotationMove += FingerGestures_OnRotationMove;

                FingerGestures.OnRotationEnd = null;
                FingerGestures.OnRotationEnd += FingerGestures_OnRotationEnd;
            }
        }

        /// <summary>
        /// Detaches the joystick callbacks, releases the blackboard and unregisters it from
        /// PlayerBT, and drops queued joystick commands. It also stops touch markers, unsubscribes
        /// the signals added in Initialize and clears cached dash data. Afterwards m_controller is
        /// null, so Update cannot run until SetController is called again.
        /// </summary>
        public void Uninitialize()
        {
            if (m_controlPad != null)
            {
                m_controlPad.onJoystickDragBegin = null;
                m_controlPad.onJoystickDrag = null;
                m_controlPad.onJoystickDragEnd = null;
                m_controlPad = null;
            }

            if (m_blackboard != null)
            {
                m_blackboard.Uninitialize();
                m_blackboard = null;
            }
            PlayerBT.PlayerBT.SetBlackboard(null);

            m_controller = null;
            m_scene = null;

            m_joystickCmdList.Clear();

            MoveTouch.StopAll();

            Sig.FingerEvent.slot_OnSlashSuccExpert -= FSM.Dash.DashLogic.OnSlashSucc_Dash;
            Sig.scene.slot_EnterScene -= OnEnterScene;
            Sig.InputPriority.slot_InputPriorityChange -= InputPriorityChange;
            Singleton<FingerGesturesInitializer>.Instance.Uninitialize();

            FSM.Dash.DashLogic.ClearDashCacheData();
        }

        /// <summary>
        /// Called by the control pad when the joystick is grabbed. While the input priority allows
        /// dragging, the current combat action is erased so movement can take over. The event
        /// itself is only queued and is handled in UpdateJoystick; without a controller nothing
        /// happens.
        /// </summary>
        public void JoystickDragBegin(int degree)
        {
            if (m_controller != null)
            {
                if (blackboard != null &&
                    IsDragCanInput((int)blackboard.inputTypePriority))
                {
                    blackboard.EraseCurrCombat();
                }
                m_joystickCmdList.Add(new JoystickCmd(JoystickState.Begin, degree));
            }
        }

        public void JoystickDrag(int degree)
        {
            if (m_controller != null)
            {
                if (blackboard != null &&
                    IsDragCanInput((int)blackboard.inputTypePriority))
                {
                    blackboard.EraseCurrCombat();
                }
                // Drag events are queued only while m_enableHoldDrag is set. The Begin case in
                // UpdateJoystick sets it, and ActionButton or the End case clears it; after that,
                // a held joystick keeps steering with its last direction.
                if (m_enableHoldDrag == true)
                    m_joystickCmdList.Add(new JoystickCmd(JoystickState.Dragging, degree));
            }
        }

        /// <summary>
        /// Unlike begin and drag, the end event erases the combat action even without a controller.
        /// The End command itself is queued only when a controller is present.
        /// </summary>
        public void JoystickDragEnd(int degree)
        {
            if (blackboard != null &&
                    IsDragCanInput((int)blackboard.inputTypePriority))
            {
                blackboard.EraseCurrCombat();
            }
            if (m_controller != null)
                m_joystickCmdList.Add(new JoystickCmd(JoystickState.End, degree));
        }

        /// <summary>
        /// Any action-button event stops further joystick drag events from being queued. The action
        /// id and press state are not used here.
        /// </summary>
        public void ActionButton( int action, bool isPress )
        {
            if( m_enableHoldDrag == true ) m_enableHoldDrag = false;
        }

        /// <summary>
        /// Clears the controller's commands for this frame before new ones are written. The finally
        /// block runs the behaviour tree whether UpdateJoystick returns early or throws, so the
        /// blackboard written this frame is acted on in the same frame.
        /// </summary>
        public void Update(float deltaTime)
        {
            m_controller.ClearCtrlCmd();

            try
            {
                if (UpdateJoystick() == true)
                {
                    return;
                }
   
            }
            finally
            {
                PelnoTra.PlayerBT.PlayerBT.Run(deltaTime);
            }
        }

        /// <summary>
        /// Both overloads ask the scene navigator for a 2D raycast on the ground plane (x and z)
        /// and report only whether it was blocked. The hit point is discarded.
        /// </summary>
        public bool IsBlocked(Vector3 start, Vector3 end)
        {
            Vector2 result;
            bool blocked = m_scene.navigator.Raycast2d(MathLib.ToVector2_XOZ(start), MathLib.ToVector2_XOZ(end), out result);
            return blocked;
        }

        public bool IsBlocked(Vector2 start, Vector2 end)
        {
            Vector2 result;
            return m_scene.navigator.Raycast2d(start, end, out result);
        }

        /// <summary>
        /// Tests a one-unit step from curPos along dir, and returns the direction unchanged if that
        /// step is clear. Otherwise it finds the direction's quarter and tries the two axis
        /// directions bordering it, X first, so the player slides along a wall instead of stopping.
        /// When both are blocked it returns false with the original dir, and callers then skip
        /// writing a move command.
        /// </summary>
        bool AdjustDraggingAngle(Vector2 curPos, Vector2 dir, out Vector2 newDir)
        {
            Vector3 cur = MathLib.ToVector3_XOZ(ref curPos);
            Vector3 dir3 = MathLib.ToVector3_XOZ(ref dir);
            Vector3 dest = cur + dir3 * 1;
            if (!IsBlocked(cur, dest))
            {
                newDir = dir;
                return true;
            }

            Vector3 normDir = dir3.normalized;
            // Angle from forward (+Z). Acos gives 0..pi, and the result is negated for directions
            // with negative x so the two sides of forward are told apart before NormalizeRadian
            // folds the angle.
            float d = Mathf.Acos(Vector3.Dot(normDir, Vector3.forward));
            if (dir.x < 0)
                d = -d;

            d = MathLib.NormalizeRadian(d);

            // Quarter-turn index into the four-entry remap tables. Example: dir (1,-1) gives
            // acos(-0.707) = 3pi/4 with positive x, so the index is 1 and the candidates are
            // right, then back.
            int dirIndex = (int)(d / (90f * Mathf.Deg2Rad));
            Vector3 newDir3Orth = _dirRemapX[dirIndex];
            Vector3 newDir3Along = _dirRemapZ[dirIndex];

            // Each candidate is tested one unit from the current position, the same as the
            // original direction.
            if (!IsBlocked(cur, cur + newDir3Orth))
            {
                newDir = MathLib.ToVector2_XOZ(newDir3Orth);
            }
            else if (!IsBlocked(cur, cur + newDir3Along))
            {
                newDir = MathLib.ToVector2_XOZ(newDir3Along);
            }
            else
            {
                newDir = dir;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns a pad angle into a unit ground direction: yaw 0 gives (0,1), which is +Z, and yaw
        /// pi/2 gives (1,0), which is +X.
        /// </summary>
        Vector2 JoystickDegreeToDirection(int degree)
        {
            var rad = JoystickDegreeToYaw(degree);
            return new Vector2(Mathf.Sin(rad), Mathf.Cos(rad));
        }

        /// <summary>
        /// Maps a pad angle in degrees to a world yaw relative to the current camera. Returns 0
        /// when the scene has no camera.
        /// </summary>
        float JoystickDegreeToYaw(int degree)
        {
            if (m_scene.camera == null)
                return 0;

            // The angle is negated and laid on the camera's x-z plane. In Unity camera space
            // forward is negative Z, so 90 degrees becomes (0,0,-1), the camera's forward, and 0
            // degrees becomes the camera's right. cameraToWorldMatrix then turns this into a world
            // direction for MathLib.CalculateYaw.
            var dir = new Vector3(Mathf.Cos((-degree) * Mathf.Deg2Rad), 0, Mathf.Sin((-degree) * Mathf.Deg2Rad));
            var dir2 = m_scene.camera.cameraToWorldMatrix.MultiplyVector(dir);

            return MathLib.CalculateYaw(dir2);
        }

        /// <summary>
        /// Drains the joystick queue in arrival order. Returns true if anything was handled this
        /// frame, either queued events or a joystick still held, and false when the joystick is
        /// idle.
        /// </summary>
        bool UpdateJoystick()
        {
            // The control pad is looked up lazily because the main panel may not exist yet. Until
            // it does, no joystick callbacks are installed and the queue stays empty.
            if (m_controlPad == null)
            {
                MainPanel mainUI = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
                if (mainUI != null)
                {
                    m_controlPad = mainUI.m_controlInput;
                    if (m_controlPad != null)
                    {
                        m_controlPad.onJoystickDragBegin = JoystickDragBegin;
                        m_controlPad.onJoystickDrag = JoystickDrag;
                        m_controlPad.onJoystickDragEnd = JoystickDragEnd;
                        m_controlPad.onActionButton = ActionButton;
                    }
                }
            }

            if (m_joystickCmdList.Count > 0)
            {
                for (int i = 0; i < m_joystickCmdList.Count; ++i)
                {
                    var cmd = m_joystickCmdList[i];
                    switch (cmd.state)
                    {
                        // Begin turns the joystick on and enables queuing of drag events before it
                        // applies the first direction.
                        case JoystickState.Begin:
                            SetJoystickOn(true);
                            m_enableHoldDrag = true;
                            m_joystickChanged = true;
                            m_curJoystickDir2d = JoystickDegreeToDirection(cmd.degree);
                            OnJoystick();
                            break;

                        case JoystickState.Dragging:
                            m_curJoystickDir2d = JoystickDegreeToDirection(cmd.degree);
                            OnJoystick();
                            break;

                        case JoystickState.End:                            
                            // The end command is written only if the joystick was on and CanDrag
                            // allows it, for example not during a hand-clicked skill. The joystick
                            // command is erased in every case.
                            if (m_joystickOn && CanDrag())
                            {
                                blackboard.Write_JoystickCmdEnd();
                            }
                            SetJoystickOn(false);
                            m_enableHoldDrag = false;
                            m_joystickChanged = false;
                            m_curJoystickDir2d = Vector2.zero;
                            //需要先Erase，再更新状态机。否则更新状态机后，可能会走到没有搓技能阻挡的行走或跑步状态。
                            blackboard.Erase_JoystickCmd();
                            break;
                    }
                }

                m_joystickCmdList.Clear();
            }
            else if (m_joystickOn && m_joystickCmdList.Count == 0)
            {
                // With no new events but the joystick still held, the last direction is applied
                // again every frame, so the blocked-path check follows the player as it moves.
                OnJoystick();
            }
            else
            {
                return false;
            }

            return true;
        }

        //判断是否可以有拖拽操作
        bool CanDrag()
        {
            // Dragging is allowed when input is enabled or CheckEsixtAnyAttackTarget reports no
            // target, and never while a hand-clicked skill is pending or running. Because of
            // short-circuiting, CheckEsixtAnyAttackTarget, which may send a combat message, is
            // called only when m_canInput is false.
            return (m_canInput || !CheckEsixtAnyAttackTarget()) && !HaveAnyHandClickedSkill();
        }

        //检测按住屏幕一定时间后触发拖拽状态
        bool CheckDragging(out bool firstDrag)
        {
            // A ground touch becomes a drag once it has been held for DragTriggerTime_Threshold.
            // firstDrag is true only on the call that makes that switch.
            firstDrag = false;
            if (m_touchGround && !m_draging)
            {
                var deltaTime = Time.time - m_touchTime;
                if (Mathf.Abs(deltaTime) >= DragTriggerTime_Threshold)
                {
                    m_draging = true;
                    firstDrag = true;
                }
            }

            // The pointer is projected onto the horizontal plane through the player, and the
            // direction from the player to that point becomes the drag direction, with
            // m_dragingChanged marking the change. The method returns whether a drag is active,
            // even if the pointer missed the plane.
            if (m_draging && m_scene.camera != null)
            {
                var orgin = m_controller.host.transform.position;
                var plane = new Plane(Vector3.up, orgin);
                var ray = m_scene.camera.ScreenPointToRay(Input.mousePosition);
                float distance = 0;
                if (plane.Raycast(ray, out distance))
                {
                    var pos = ray.GetPoint(distance);
                    if (((pos - orgin).sqrMagnitude > DragDistance_Threshold) && m_curDragPoint != pos)
                    {
                        m_curDragPoint = pos;
                        Vector3 dir = (pos - orgin);
                        dir.y = 0;
                        dir.Normalize();
                        Vector2 dir2d = MathLib.ToVector2_XOZ(dir);
                        if ((m_curDragDir2d - dir2d).sqrMagnitude > DragDirection_Threshold)
                        {
                            m_curDragDir2d = dir2d;
                            m_dragingChanged = true;
                        }
                    }
                }
            }

            return m_draging;
        }

        /// <summary>
        /// Selects the entity that owns a mission object, found through the EntityComponent on the
        /// collider's parent. Colliders on other layers, or without a parent, are ignored.
        /// </summary>
        void OnHitObject(RaycastHit hit)
        {
            var go = hit.collider.gameObject;
            var parent = go.transform.parent;
            if (go.layer == LayerUtils.MissionObjection && parent != null)
            {
                EntityComponent ec = parent.GetComponent<EntityComponent>();
                if (ec != null)
                {
                    var selected = ec.owner.model.gameObject;
                    blackboard.Write_DisplaySelected(ec.owner);
                    blackboard.Write_ObjectSelected(ec.owner);
                }
            }
        }

        void OnHitRole(RaycastHit hit)
        {
            var go = hit.collider.gameObject;
            PelroTo.Entity entity = null;
            if (go.layer == LayerUtils.Role || go.layer == LayerUtils.RemotePlayer)
            {
                EntityComponent ec = go.GetComponentInParent<EntityComponent>();
                if (ec != null)
                {
                    // Touching the local player's mounted pet selects the pet's host entity
                    // instead of the pet.
                    var pet = ec.owner as Pet;
                    if (pet != null && pet.IsLocal() && pet.mounted)
                    {
                        entity = pet.hostEntity;
                    }
                    else
                    {
                        entity = ec.owner;
                    }
                }
            }

            if (entity != null)
            {
                blackboard.Write_DisplaySelected(entity);
                blackboard.Write_ObjectSelected(entity);
            }
        }

        /// <summary>
        /// True only when the collider is on a role or remote-player layer and its EntityComponent
        /// belongs to an Npc.
        /// </summary>
        bool CheckIsHitNPC(RaycastHit hit)
        {
            var go = hit.collider.gameObject;
            if (go.layer == LayerUtils.Role || go.layer == LayerUtils.RemotePlayer)
            {
                EntityComponent ec = go.GetComponentInParent<EntityComponent>();
                if (ec != null && ec.owner is Npc)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Records the touch time that CheckDragging measures hold duration from, shows the touch
        /// marker and writes the hit point as the move target.
        /// </summary>
        void OnHitGround(RaycastHit hit)
        {
            m_touchGround = true;
            m_touchTime = Time.time;

            bool blocked = m_scene.navigator.IsBlocked(hit.point);

            MoveTouch.Play(hit.point);

            blackboard.Write_MoveTo(hit.point);
        }


        /// <summary>
        /// Applies the current joystick direction, adjusted around obstacles, as a joystick
        /// command. Nothing is written when both fallback axes are blocked or CanDrag refuses.
        /// Whenever the host is present, m_joystickChanged is cleared before returning, so it only
        /// marks a change within this call.
        /// </summary>
        void OnJoystick()
        {
            if (m_controller.host == null || m_controller.host.transform == null)
            {
                return;
            }

            if (m_controller != null && m_controller.host!=null && m_controller.host.transform != null)
            {
                Vector2 adjustedDir;
                Vector2 hostDir = m_controller.host.position2d;
                if (AdjustDraggingAngle(hostDir, m_curJoystickDir2d, out adjustedDir))
                {
                    if (adjustedDir != m_curAdjustedJoystickDir2d)
                    {
                        m_curAdjustedJoystickDir2d = adjustedDir;
                        m_joystickChanged = true;
                    }

                    if (CanDrag())
                    {
                        blackboard.Write_JoystickCmd(m_curAdjustedJoystickDir2d);
                    }
                }
                    m_joystickChanged = false;
            }
        }

        /// <summary>
        /// Reads the first and last active touches. If both have just begun, distance and yaw
        /// tracking start; if either moved, both update; if either ended, both stop. Other mixes of
        /// phases do nothing.
        /// </summary>
        private void OnMultiTouch()
        {
            TouchPhase phaseFirst = Input.GetTouch(0).phase;
            TouchPhase phaseEnd = Input.GetTouch(Input.touchCount - 1).phase;
            m_screenMultiTouchPos_first = Input.GetTouch(0).position;
            m_screenMultiTouchPos_end = Input.GetTouch(Input.touchCount - 1).position;

            if (phaseFirst == TouchPhase.Began && phaseEnd == TouchPhase.Began)
            {
                OnStartCameraDistanceAdjust(m_screenMultiTouchPos_first, m_screenMultiTouchPos_end);
                OnStartCameraYawMultiTouch(m_screenMultiTouchPos_first, m_screenMultiTouchPos_end);
            }
            else if (phaseFirst == TouchPhase.Moved || phaseEnd == TouchPhase.Moved)
            {
                OnUpdateCameraDistanceAdjust(m_screenMultiTouchPos_first, m_screenMultiTouchPos_end);
                OnUpdateCameraYawMultiTouch(m_screenMultiTouchPos_first, m_screenMultiTouchPos_end);
            }
            else if (phaseFirst == TouchPhase.Ended || phaseEnd == TouchPhase.Ended)
            {
                OnEndCameraDistanceAdjust();
                OnEndCameraYawMultiTouch();
            }
        }

        /// <summary>
        /// UI camera from UIManager, fetched on first use and cached until it becomes null.
        /// </summary>
        Camera uiCamera
        {
            get
            {
                if (m_uiCam == null)
                {
                    m_uiCam = Singleton<UIManager>.Instance.camera;
                }
                return m_uiCam;
            }
        }

        /// <summary>
        /// Casts a ray from the UI camera through the screen point against UI_Mask colliders, up to
        /// RaycastDistance. Returns false when there is no UI camera.
        /// </summary>
        bool CheckHitUI(ref Vector2 fingerPos)
        {
            Camera uiCamera_ = this.uiCamera;
            if (uiCamera_ != null)
            {
                Ray ray = uiCamera_.ScreenPointToRay(fingerPos);

                if (Physics.Raycast(ray, RaycastDistance, UI_Mask))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Single-point UI test with side effects that the gesture handlers depend on. It resets
        /// m_enableSlash to true and m_hitUI to false, then flips both when the point is over UI.
        /// So every finger-down re-enables slashing unless it lands on UI, and RoleDragMove stays
        /// off for a press that started on UI.
        /// </summary>
        bool CheckHitUI_WrapFunc(Vector2 fingerPos)
        {
            m_enableSlash = true;
            m_hitUI = false;
            if (this.CheckHitUI(ref fingerPos))
            {
                m_enableSlash = false;
                m_hitUI = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// True only with exactly one touch, so picking and swipe slashes are skipped during
        /// multi-finger gestures.
        /// </summary>
        bool CheckSingleInput()
        {
            if (Input.touchCount != 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles a single press on the scene. It sweeps a sphere from the camera through the
        /// finger, sorts the hits into CollisionOrder slots, then acts on the highest-priority slot
        /// only.
        /// </summary>
        void RoleMove(Vector2 fingerPos)
        {
            if (m_scene.camera == null)
            {
                return;
            }
            
            Ray ray = m_scene.camera.ScreenPointToRay(fingerPos);
            Vector3 start = ray.origin;
            Vector3 end = start + ray.direction * PickRaycastDistance;

            //检测所有相机方向上的碰撞盒
            RaycastHit[] hits = Physics.SphereCastAll(ray, PickRayRadius, PickRaycastDistance, LayerUtils.SceneObject_Mask);
            // Cleared for each press, because the terrain branch below must read only hits from
            // this sweep.
            m_allTerrainHits.Clear();

            //选人的优先级：NPC>ITEM>玩家>怪物>宠物
            //先按等级从高到低依次进行选取
            for (int i = 0; hits != null && i < hits.Length; ++i)
            {
                var hit = hits[i];
                // Role-layer hits go to the NPC, monster, pet or remote-player slot by the owner's
                // type; a role whose owner is none of these is not recorded. Terrain-path hits
                // keep the first index but all of them are collected, and every other layer goes
                // to the item slot. In the role and item slots a later hit overwrites an earlier
                // one.
                int layer = hit.collider.gameObject.layer;

                //选中的碰撞盒是角色
                if (layer == LayerUtils.Role || layer == LayerUtils.RemotePlayer) 
                {
                    //判断其属于哪一类Entity
                    EntityComponent ec = hit.collider.gameObject.GetComponentInParent<EntityComponent>();
                    if (ec != null)
                    {
                        if (ec.owner is Npc)
                        {
                            m_hitsSorted[(int)CollisionOrder.CollisionOrder_NPC] = i + 1;
                        }
                        else if (ec.owner is Monster)
                        {
                            m_hitsSorted[(int)CollisionOrder.CollisionOrder_MONSTER] = i + 1;
                        }
                        else if (ec.owner is Pet)
                        {
                            m_hitsSorted[(int)CollisionOrder.CollisionOrder_PET] = i + 1;
                        }
                        else if (ec.owner is RemotePlayer)
                        {
                            m_hitsSorted[(int)CollisionOrder.CollisionOrder_RP] = i + 1;
                        }
                    }
                }
                else if (PelroTo.LayerUtils.ContainLayer(layer, PelroTo.LayerUtils.TerrainPath_Mask))
                {
                    //选中的碰撞盒是地面
                    if (m_hitsSorted[(int)CollisionOrder.CollisionOrder_TERRAIN] == 0)
                    {
                        m_hitsSorted[(int)CollisionOrder.CollisionOrder_TERRAIN] = i + 1;
                    }
                    m_allTerrainHits.Add(hit);
                }
                else
                {
                    //剩余的碰撞盒都记为碰撞层
                    m_hitsSorted[(int)CollisionOrder.CollisionOrder_ITEM] = i + 1;
                }
            }

            bool bHit = false;
            Vector3 dir = ray.direction;
            for (int i = 0; i < ((int)CollisionOrder.MAX); ++i)
            {
                // Every slot is read and reset, even after a hit has been chosen, so no index
                // carries over into the next press.
                int index = m_hitsSorted[i] - 1;
                m_hitsSorted[i] = 0;
                // Only the first filled slot in priority order is acted on.
                if (!bHit && index >= 0 && index < hits.Length)
                {
                    bHit = true;
                    var hit = hits[index];
                    if (i == (int)CollisionOrder.CollisionOrder_ITEM)
                    {
                        OnHitObject(hit);
                    }
                    else if (i == (int)CollisionOrder.CollisionOrder_TERRAIN)
                    {
                        // Among all terrain hits, picks the one whose adjusted point lies nearest
                        // the ray origin, and uses that adjusted point as the move target.
                        float dist = float.MaxValue;
                        var newHit = m_allTerrainHits[0];
                        for (int j = 0; j < m_allTerrainHits.Count; j++)
                        {
                            var curHit = m_allTerrainHits[j];
                            Vector3 normal = curHit.normal;
                            // The contact point of a sphere sweep lies on the surface, not on the
                            // ray. It is pushed out by the radius along the normal, then along the
                            // ray by the radius divided by the cosine between ray and normal.
                            // Example: a straight-down ray on flat ground has cosine 1, so the
                            // point moves 0.4 up and 0.4 down and stays where it was.
                            float projHitToHitNormal = -MathLib.VectorDot(ref dir, ref normal);
                            float cosStartToHitNormal = PickRayRadius / projHitToHitNormal;
                            Vector3 hitPointWithAdvance = curHit.point + curHit.normal * PickRayRadius;
                            hitPointWithAdvance += ray.direction * cosStartToHitNormal;
                            // Squared distances are enough for the comparison.
                            float hitDist = (hitPointWithAdvance - ray.origin).sqrMagnitude;
                            if (hitDist < dist)
                            {
                                dist = hitDist;
                                newHit = curHit;
                                newHit.point = hitPointWithAdvance;
                            }
                        }
                        OnHitGround(newHit);
                    }
                    else//点击了某角色
                    {
                        OnHitRole(hit);
                    }
                }
            }
        }

        /// <summary>
        /// Steers the player toward the long-pressed point. The finger is projected onto the
        /// horizontal plane through the player, and the direction is updated past the same
        /// thresholds as in CheckDragging. The obstacle-adjusted direction is then written as a
        /// joystick command on every call.
        /// </summary>
        void RoleDragMove(Vector2 fingerPos)
        {
            //若是在UI上拖拽则不进行处理（紧紧拦截FingerLongPress）
            if (m_hitUI)
            {
                return;
            }

            if (m_scene.camera != null)
            {
                Vector3 orgin = m_controller.host.transform.position;
                Plane plane = new Plane(Vector3.up, orgin);
                Ray ray = m_scene.camera.ScreenPointToRay(fingerPos);

                float distance = 0;
                if (plane.Raycast(ray, out distance))
                {
                    var pos = ray.GetPoint(distance);
                    if (((pos - orgin).sqrMagnitude > DragDistance_Threshold) && m_curDragPoint != pos)
                    {
                        m_curDragPoint = pos;
                        Vector3 dir = (pos - orgin);
                        dir.y = 0;
                        dir.Normalize();
                        Vector2 dir2d = MathLib.ToVector2_XOZ(dir);
                        if ((m_curDragDir2d - dir2d).sqrMagnitude > DragDirection_Threshold)
                        {
                            m_curDragDir2d = dir2d;
                        }
                    }

                }

                if (m_controller.host == null || m_controller.host.transform == null)
                {
                    return;
                }

                // The command is written only when AdjustDraggingAngle finds an open direction.
                // Unlike OnJoystick, there is no CanDrag check here.
                if (m_controller != null && m_controller.host!=null && m_controller.host.transform!= null)
                {
                    Vector2 adjustedDir;
                    Vector2 hostDir = m_controller.host.position2d;
                    if (AdjustDraggingAngle(hostDir, m_curDragDir2d, out adjustedDir))
                    {
                        if (adjustedDir != m_curAdjustedDragDir2d)
                        {
                            m_curAdjustedDragDir2d = adjustedDir;
                        }
                        
                        blackboard.Write_JoystickCmd(m_curAdjustedDragDir2d);
                    }
                }
            }
        }

        /// <summary>
        /// 通过调整相机距离实现双指缩放操作
        /// </summary>
        /// <param name="screenMultiTouchPos_first"></param>
        /// <param name="screenMultiTouchPos_end"></param>
        private void OnStartCameraDistanceAdjust(Vector2 screenMultiTouchPos_first,Vector2 screenMultiTouchPos_end)
        {
            // Stores the squared finger distance as the baseline. Resetting the frame counter
            // makes the first update re-read the baseline instead of scaling.
            m_lastBaseLength = (screenMultiTouchPos_end - screenMultiTouchPos_first).sqrMagnitude;
            m_cameraDistanceTouchframeCounter = 0;
        }
        /// <summary>
        /// Per-frame pinch zoom. The ratio of squared finger distances is clamped to 0.9..1.1,
        /// inverted, and multiplied into the camera follow distance, which is kept between its
        /// minimum and the smaller of 20 and its maximum. Example: fingers moving from 100 to 110
        /// pixels apart give 12100/10000 = 1.21, clamped to 1.1, so a follow distance of 10 becomes
        /// about 9.09 and the camera moves in.
        /// </summary>
        private void OnUpdateCameraDistanceAdjust(Vector2 screenMultiTouchPos_first, Vector2 screenMultiTouchPos_end)
        {
            // Any touch count other than two ends the adjustment.
            if (Input.touchCount != 2)
            {
                OnEndCameraDistanceAdjust();
                return;
            }
            if (m_cameraDistanceTouchframeCounter == 0)
            {
                m_lastBaseLength = (screenMultiTouchPos_end - screenMultiTouchPos_first).sqrMagnitude;
            }
            else if (m_cameraDistanceTouchframeCounter > 0)
            {
                m_currentBaseLength = (screenMultiTouchPos_end - screenMultiTouchPos_first).sqrMagnitude;
                m_touchScale = m_currentBaseLength / m_lastBaseLength;
                if (m_touchScale > m_maxMagnify)
                {
                    m_touchScale = m_maxMagnify;
                }
                if (m_touchScale < m_minMagnify)
                {
                    m_touchScale = m_minMagnify;
                }

                // Inverting means spreading the fingers shrinks the follow distance.
                m_touchScale = 1.0f / m_touchScale;
                // m_cameraControl is assigned only by the yaw-gesture paths and OnEnterScene.
                // Until one of those runs, the scale is computed but not applied.
                if (m_cameraControl != null && m_touchScale != 1.0f)
                {
                    float oldCameraDistance = m_cameraControl.m_followDistance;
                    float minCameraDistance = m_cameraControl.m_followMinDistance;
                    float maxCameraDistance = System.Math.Min(20.0f, m_cameraControl.m_followMaxDistance);
                    m_cameraControl.m_skipFirstSmooth = true;
                    // When a limit is reached, the distance is pinned to it and the scale reset to
                    // 1.
                    if ((oldCameraDistance * m_touchScale) < minCameraDistance)
                    {
                        m_cameraControl.m_followDistance = minCameraDistance;
                        m_touchScale = 1.0f;
                    }
                    else if ((oldCameraDistance * m_touchScale) > maxCameraDistance)
                    {
                        m_cameraControl.m_followDistance = maxCameraDistance;
                        m_touchScale = 1.0f;
                    }
                    else
                    {
                        m_cameraControl.m_followDistance = oldCameraDistance * m_touchScale;
                    }
                }
                // The baseline is replaced after each frame, so the zoom is applied step by step
                // and a long pinch keeps changing the distance.
                m_lastBaseLength = m_currentBaseLength;
            }
            m_cameraDistanceTouchframeCounter++;
        }
        /// <summary>
        /// Clears the pinch state. It is also called when the touch count leaves two mid-gesture.
        /// </summary>
        private void OnEndCameraDistanceAdjust()
        {
            m_lastBaseLength = 0;
            m_currentBaseLength = 0;
            m_touchScale = 1;
            m_cameraDistanceTouchframeCounter = 0;
        }

        /// <summary>
        /// Starts a slash at the given screen point. The end point is set equal to the start, so
        /// the first update measures from there.
        /// </summary>
        void OnSlash_InitData(Vector2 startPos)
        {
            m_startSlashTime = Time.time;
            m_startSlashPos = startPos;
            m_endSlashPos = m_startSlashPos;

            m_slashFrameCounter++;
        }

        /// <summary>
        /// Tracks the slash end. If slashing is still enabled and the finger is more than 30 screen
        /// pixels from the start, it emits the slash signal, which Initialize routes to the dash
        /// logic, and then clears the slash data.
        /// </summary>
        void OnSlash_UpdateData(Vector2 endPos)
        {
            m_endSlashTime = Time.time;
            m_endSlashPos = endPos;

            m_slashFrameCounter++;

            if (m_enableSlash == true)
            {
                Vector2 screenSlashDir = m_endSlashPos - m_startSlashPos;
                float disSlash = screenSlashDir.magnitude;

                if (disSlash > 30f)
                {
                    Sig.FingerEvent.emit_OnSlashSuccExpert(m_startSlashPos, m_endSlashPos);
                    OnSlash_ResetData();
                }
            }
        }

        void OnSlash_ResetData()
        {
            m_slashFrameCounter = 0;
            m_startSlashPos = Vector2.zero;
            m_endSlashPos = Vector2.zero;

            m_startSlashTime = 0;
            m_endSlashTime = 0;
        }

        /// <summary>
        /// A start on UI leaves m_enableSlash false from the UI test. Otherwise slashing is enabled
        /// and the start point recorded.
        /// </summary>
        void SlashBegin(Vector2 startPos)
        {
            if (this.CheckHitUI_WrapFunc(startPos))
            {
                return;
            }

            m_enableSlash = true;
            OnSlash_InitData(startPos);
        }

        void SlashMove(Vector2 fingerPos, Vector2 delta)
        {
            OnSlash_UpdateData(fingerPos);
        }

        /// <summary>
        /// Takes a last measurement at the release point, so a slash that only becomes long enough
        /// at release still fires, then clears the data.
        /// </summary>
        void SlashEnd(Vector2 fingerPos)
        {
            OnSlash_UpdateData(fingerPos);
            OnSlash_ResetData();
        }

        /// <summary>
        /// 通过调整镜头角度实现多点触摸操作
        /// </summary>
        /// <param name="screenMultiTouchPos_first"></param>
        /// <param name="screenMultiTouchPos_end"></param>
        private void OnStartCameraYawMultiTouch(Vector2 screenMultiTouchPos_first, Vector2 screenMultiTouchPos_end)
        {
            // Looks up the camera control on first use, then stores the starting finger-span
            // vector and the current camera yaw. Without a camera control nothing starts.
            if (m_cameraControl == null)
            {
                m_cameraControl = Scene.GetCameraControl();
            }

            if (m_cameraControl != null)
            {
                m_multiTouchStartVec2 = screenMultiTouchPos_end - screenMultiTouchPos_first;
                m_multiTouchEndVec2 = m_multiTouchStartVec2;
                ms_currentYaw = m_cameraControl.m_yaw;
                m_cameraYawMultiTouchFrameCounter = 0;
            }
            
        }
        /// <summary>
        /// Rotation-gesture step: the angle between the previous and current finger-span directions
        /// turns the camera yaw, within the map's allowed range.
        /// </summary>
        private void OnUpdateCameraYawMultiTouch(Vector2 screenMultiTouchPos_first, Vector2 screenMultiTouchPos_end)
        {
            // Any touch count other than two, or a map with less than 0.1 degrees of yaw freedom,
            // ends the gesture. m_camerYawLimit stays 0 until OnEnterScene reads a map setting.
            if (Input.touchCount != 2 || m_camerYawLimit < 0.1f)
            {
                OnEndCameraYawMultiTouch();
                return;
            }
            if (m_cameraYawMultiTouchFrameCounter == 0)
            {
                m_multiTouchStartVec2 = screenMultiTouchPos_end - screenMultiTouchPos_first;
                m_multiTouchEndVec2 = m_multiTouchStartVec2;
            }
            else if (m_cameraYawMultiTouchFrameCounter > 0)
            {
                m_multiTouchEndVec2 = screenMultiTouchPos_end - screenMultiTouchPos_first;
                Vector2 a = m_multiTouchStartVec2.normalized;
                Vector3 vecStartTemp = (Vector3)m_multiTouchStartVec2.normalized;
                Vector3 vecEndTemp = (Vector3)m_multiTouchEndVec2.normalized;
                if (vecStartTemp != vecEndTemp)
                {
                    float angleDot = Vector2.Dot(vecStartTemp, vecEndTemp);
                    // A turn of 90 degrees or more in one step ends the gesture instead of
                    // rotating. The early return for turns under 1 degree skips the baseline
                    // update below, so tiny turns add up until they pass 1 degree.
                    if (angleDot <= 0)
                    {
                        OnEndCameraYawMultiTouch();
                        return;
                    }
                    else if (angleDot > ms_minYawCos)
                    {
                        //夹角在1度以内的情况下不做处理
                        return;
                    }
                    else if (angleDot < ms_maxYawCos)
                    {
                        // Steps larger than 5 degrees are clamped to 5.
                        angleDot = ms_maxYawCos;
                    }
                    //通过单位圆上两个过户的叉乘，判断夹角方向：
                    //若方向沿z轴正向则角度应增加
                    //若方向沿z轴负向则角度应减少
                    Vector3 angleMul = Vector3.Cross(vecStartTemp, vecEndTemp);
                    float vecMul = 0;
                    // The direction comes from the sign of the cross product's z. Example: a start
                    // of (1,0) and an end 3 degrees counter-clockwise give a positive z, so the
                    // yaw drops by 3 degrees; a clockwise turn raises it.
                    if (angleMul.z <= 0)
                    {
                        vecMul = Mathf.Rad2Deg * Mathf.Acos(angleDot);
                    }
                    else
                    {
                        vecMul = -(Mathf.Rad2Deg * Mathf.Acos(angleDot));
                    }
                    // The new yaw is clamped into the map range and applied with the first
                    // smoothing step skipped. If the camera control is missing, it is fetched
                    // again for the next step.
                    if (m_cameraControl != null && m_camerYawLimit > 0.1f)
                    {
                        m_cameraControl.m_skipFirstSmooth = true;
                        ms_currentYaw = Mathf.Clamp(m_cameraControl.m_yaw + vecMul, ms_minCameraYaw, ms_maxCameraYaw);
                        m_cameraControl.m_yaw = ms_currentYaw;
                    }
                    else
                    {
                        m_cameraControl = Scene.GetCameraControl();
                    }
                   
                }
                // The current span becomes the baseline, so each step measures only the turn since
                // the last applied one.
                m_multiTouchStartVec2 = m_multiTouchEndVec2;
            }
            m_cameraYawMultiTouchFrameCounter++;
        }
        /// <summary>
        /// Resets the span vectors and the step counter, then checks whether the camera has drifted
        /// outside its allowed angles.
        /// </summary>
        private void OnEndCameraYawMultiTouch()
        {
            m_multiTouchStartVec2 = Vector2.one;
            m_multiTouchEndVec2 = Vector2.one;
            m_cameraYawMultiTouchFrameCounter = 0;
            CheckCameraRot();
        }

        /// <summary>
        /// On entering a map, refreshes the camera control and current yaw, and sets the yaw range
        /// to the map's centre yaw plus or minus its swing. m_camerYawLimit records the swing,
        /// which is what enables rotation gestures. Without a map setting the previous range is
        /// kept.
        /// </summary>
        void OnEnterScene(int mapid)
        {    
            if (m_cameraControl == null)
            {
                m_cameraControl = Scene.GetCameraControl();
            }

            if (m_cameraControl != null)
            {
                ms_currentYaw = m_cameraControl.m_yaw;
            }

            Database.Mapsetting csv_map = HUDHelper.GetCurrentMapSetting();
            if (csv_map != null)
            {
                float center_yaw = csv_map.cam_yaw;
                float yawmove = csv_map.cam_yawmove;

                ms_minCameraYaw = center_yaw - yawmove;
                ms_maxCameraYaw = center_yaw + yawmove;
                m_camerYawLimit = yawmove;
            }
        }

        /// <summary>
        /// Applies only on maps that allow yaw rotation. When yaw or pitch is more than 1 degree
        /// outside its range, the range is reloaded, the camera is reset to the map's centre pitch
        /// and yaw and updated at once with LateUpdate, and the camera target is set back to the
        /// local player.
        /// </summary>
        void CheckCameraRot()
        {
            if (m_cameraControl != null && m_camerYawLimit > 0.1f)
            {
                Vector3 rota = m_cameraControl.transform.rotation.eulerAngles;
                float pitch = rota.x;
                float yaw = m_cameraControl.m_yaw;
                float roll = rota.z;
                if (yaw > ms_maxCameraYaw + 1 || yaw < ms_minCameraYaw - 1 || pitch > m_cameraControl.m_maxPitch + 1 || pitch < m_cameraControl.m_minPitch - 1)
                {
                    int testcallLine = -1;
                    Database.Mapsetting csv_map = HUDHelper.GetCurrentMapSetting();
                    if (csv_map != null && csv_map.cam_yawmove > 0.1f)
                    {
                        float center_pitch = csv_map.cam_pitch;
                        float center_yaw = csv_map.cam_yaw;
                        ms_maxCameraYaw = center_yaw + csv_map.cam_yawmove;
                        ms_minCameraYaw = center_yaw - csv_map.cam_yawmove;
                        m_cameraControl.InitialFromConfig(center_pitch, center_yaw);
                        m_cameraControl.LateUpdate();

                    //需求：在某些情况下镜头会被相撞的物体推动，停下来的时候应当把镜头挪回视角
                    if (m_owner != null && m_owner.scene != null)
                        {
                            LocalPlayer lp = m_owner.scene.GetLocalPlayer();
                            if (lp != null)
                            {
                                m_owner.scene.SetCameraTarget(lp);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Tracks, from the old and new input priority types, whether joystick dragging may steer.
        /// Leaving a drag-allowing priority disables it, and any new drag-allowing priority enables
        /// it. A change between two blocking types leaves it as it was.
        /// </summary>
        void InputPriorityChange(int preType,int nowType)
        {
            if (IsDragCanInput(preType) && IsDragCanInput(nowType) == false)
            {
                // If a target exists and the joystick is held, the queued joystick events are
                // processed now and the joystick commands erased, so movement stops under the new
                // priority. The target check itself may send a combat message when there is no
                // target.
                if (CheckEsixtAnyAttackTarget() && m_joystickOn)
                {
                    this.UpdateJoystick();
                    if (blackboard != null)
                    {
                        blackboard.Erase_JoystickCmd();
                        blackboard.Erase_JoystickCmdEnd();
                    }
                }
                m_canInput = false;
            }
            else if (IsDragCanInput(preType) == false && IsDragCanInput(nowType))
            {
                m_canInput = true;
            }
            else if (IsDragCanInput(nowType))
            {
                m_canInput = true;
            }
        }

        private void SetJoystickOn(bool value)
        {
            m_joystickOn = value;
        }

        /// <summary>
        /// Priority types under which joystick or drag input may move the player: NULL, Move and
        /// MoveAndUseSkill.
        /// </summary>
        private bool IsDragCanInput(int nowType)
        {
            return nowType == (int)PelnoTra.PlayerBT.Blackboard.InputPriorityType.NULL ||
               nowType == (int)PelnoTra.PlayerBT.Blackboard.InputPriorityType.Move ||
               nowType == (int)PelnoTra.PlayerBT.Blackboard.InputPriorityType.MoveAndUseSkill;
        }

        /// <summary>
        /// Applies only under the UseSkill priority: returns true when a nearest attack target
        /// exists for the owner; otherwise it sends the combat check message to the owner and
        /// returns false. Other priorities return false without a message. It reads the blackboard
        /// from LPersistentData, the source SetController copies from.
        /// </summary>
        private bool CheckEsixtAnyAttackTarget()
        {
            var priority_type = LPersistentData.backboard.inputTypePriority;
            if (priority_type == PelnoTra.PlayerBT.Blackboard.InputPriorityType.UseSkill)
            {
                if(CombatUtil.GetNearestAttackTarget(m_owner) == null)
                {
                    CombatUtil.SendCombatMsg(CombatUtil.sysCheckMsg, m_owner);
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the blackboard's pending skill, or the skill of the current Prepare or
        /// UseSkill state, is marked as hand-clicked. False when there is no blackboard.
        /// </summary>
        private bool HaveAnyHandClickedSkill()
        {
            Prepare prepareState = null;
            UseSkill useSkillState = null; 
            if (m_owner != null && m_owner.fsm != null)
            {
                var state = m_owner.fsm.GetCurrentState();
                if (state != null)
                {
                    prepareState = state as Prepare;
                    useSkillState = state as UseSkill;
                }
            }
            if (blackboard != null)
            {
                if ((blackboard.skillProto != null && blackboard.skillProto.m_isHandClick) ||
                    (prepareState != null && prepareState.skillProto != null && prepareState.skillProto.m_isHandClick) ||
                    (useSkillState != null && useSkillState.skillProto != null && useSkillState.skillProto.m_isHandClick))
                {
                    return true;
                }
            }
            return false;
        }
        #region FingerGestureCallback
        /// <summary>
        /// Ignored while the local player is frozen. The UI test also resets the slash and UI flags
        /// for this press, and the scene is picked only for a single touch off the UI.
        /// </summary>
        private void FingerGestures_OnFingerDown(int fingerindex, Vector2 fingerpos)
        {
            if( PlayerController.lpIsFreezed ) return;
            
            this.CheckHitUI_WrapFunc(fingerpos);

            if (m_hitUI == false && this.CheckSingleInput())
            {
                RoleMove(fingerpos);
            }
        }

        /// <summary>
        /// 抬起手指触发
        /// </summary>
        /// <param name="fingerindex"></param>
        /// <param name="fingerpos"></param>
        private void FingerGestures_OnFingerTap(int fingerindex, Vector2 fingerpos)
        {
            // Same freeze, UI and single-touch checks as finger-down, before picking at the tapped
            // point.
            if( PlayerController.lpIsFreezed ) return;

            this.CheckHitUI_WrapFunc(fingerpos);

            if (m_hitUI == false && this.CheckSingleInput())
            {
                RoleMove(fingerpos);
                RoleMove(fingerpos);
            }
        }

        /// <summary>
        /// A long press disables slashing until the next finger-down resets it, so a swipe at the
        /// end of a hold does not dash.
        /// </summary>
        private void FingerGestures_OnFingerLongPress(Vector2 fingerPos)
        {
            if( PlayerController.lpIsFreezed ) return;
            m_enableSlash = false;
        }

        /// <summary>
        /// While the finger is held, the player keeps steering toward it through RoleDragMove.
        /// </summary>
        private void FingerGestures_OnFingerLongPressing(Vector2 fingerPos)
        {
            if( PlayerController.lpIsFreezed ) return;
            RoleDragMove(fingerPos);
        }

        /// <summary>
        /// Drag begin, move and end feed the same slash tracking as swipes, with the UI test
        /// applied at the start point.
        /// </summary>
        private void FingerGestures_OnDragBegin(Vector2 fingerPos, Vector2 startPos)
        {
            if( PlayerController.lpIsFreezed ) return;
            this.SlashBegin(startPos);
        }

        private void FingerGestures_OnDragMove(Vector2 fingerPos, Vector2 delta)
        {
            if( PlayerController.lpIsFreezed ) return;
            this.SlashMove(fingerPos, delta);
        }

        private void FingerGestures_OnDragEnd(Vector2 fingerPos)
        {
            if( PlayerController.lpIsFreezed ) return;
            this.SlashEnd(fingerPos);
        }

        /// <summary>
        /// A fast single-finger swipe is handled as a whole slash at once: it starts at startPos,
        /// is measured at endPos, and fires if the two are more than 30 pixels apart.
        /// </summary>
        private void FingerGestures_OnFingerSwipe(int fingerIndex, Vector2 startPos, Vector2 endPos, FingerGestures.SwipeDirection direction, float velocity)
        {
            if (PlayerController.lpIsFreezed) return;
            if (velocity > 100 && m_enableSlash && this.CheckSingleInput())
            {
                this.SlashBegin(startPos);
                this.SlashEnd(endPos);
            }
        }

        private void FingerGestures_OnPinchBegin(Vector2 fingerPos1, Vector2 fingerPos2)
        {
            if( PlayerController.lpIsFreezed ) return;
            m_fingerTouchArray_double[0] = fingerPos1;
            m_fingerTouchArray_double[1] = fingerPos2;
            // Both fingers are tested against UI, and the result is kept for the whole pinch, so a
            // pinch that starts on UI never zooms even if the fingers move off it.
            m_uiHit_doubleTouch_onPinch = this.CheckHitUI_WrapFunc(m_fingerTouchArray_double);
            if (!m_uiHit_doubleTouch_onPinch)
            {
                this.OnStartCameraDistanceAdjust(fingerPos1, fingerPos2);
            }
        }

        private void FingerGestures_OnPinchMove(Vector2 fingerPos1, Vector2 fingerPos2, float delta)
        {
            if( PlayerController.lpIsFreezed ) return;
            if (!m_uiHit_doubleTouch_onPinch)
            {
                this.OnUpdateCameraDistanceAdjust(fingerPos1, fingerPos2);
            }
        }

        private void FingerGestures_OnPinchEnd(Vector2 fingerPos1, Vector2 fingerPos2)
        {
            if( PlayerController.lpIsFreezed ) return;
            if (!m_uiHit_doubleTouch_onPinch)
            {
                this.OnEndCameraDistanceAdjust();
            }
        }

        private void FingerGestures_OnRotationBegin(Vector2 fingerPos1, Vector2 fingerPos2)
        {
            if( PlayerController.lpIsFreezed ) return;
            m_fingerTouchArray_double[0] = fingerPos1;
            m_fingerTouchArray_double[1] = fingerPos2;
            // Same UI rule as the pinch, with its own flag, so pinch and rotation are decided
            // separately.
            m_uiHit_doubleTouch_onRotation = this.CheckHitUI_WrapFunc(m_fingerTouchArray_double);
            if (!m_uiHit_doubleTouch_onRotation)
            {
                this.OnStartCameraYawMultiTouch(fingerPos1, fingerPos2);
            }
        }

        private void FingerGestures_OnRotationMove(Vector2 fingerPos1, Vector2 fingerPos2, float rotationAngleDelta)
        {
            if( PlayerController.lpIsFreezed ) return;
            if (!m_uiHit_doubleTouch_onRotation)
            {
                this.OnUpdateCameraYawMultiTouch(fingerPos1, fingerPos2);
            }
        }

        private void FingerGestures_OnRotationEnd(Vector2 fingerPos1, Vector2 fingerPos2, float totalRotationAngle)
        {
            if( PlayerController.lpIsFreezed ) return;
            if (!m_uiHit_doubleTouch_onRotation)
            {
                this.OnEndCameraYawMultiTouch();
            }
        }
        #endregion

        #region tools
        /// <summary>
        /// Writes a warning to the log file under the RunningLog tag.
        /// </summary>
        private void LogWarningExToFile(string msg)
        {
            ULogFile.sharedInstance.LogWarningEx("RunningLog", msg);
        }
        /// <summary>
        /// Multi-point UI test that returns true as soon as any point is over UI. Unlike the
        /// single-point version, it leaves m_hitUI and m_enableSlash untouched.
        /// </summary>
        bool CheckHitUI_WrapFunc(Vector2[] touchPosArray)
        {
            if (touchPosArray != null)
            {
                for (int i = 0, count = touchPosArray.Length; i < count; ++i)
                {
                    if (this.CheckHitUI(ref touchPosArray[i]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
    }
}

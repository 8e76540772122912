/*
 * Turns a touch on an on-screen joystick into direction events. Each LateUpdate picks one finger,
 * raycasts it against the joystick layer and runs a small state machine held in m_touched and
 * m_dragEnabled. On the first frame of contact, OnFirstDrag registers a Move input on the shared
 * blackboard and may move the pad under the finger. Later frames call OnDragging, which clamps the
 * thumb and emits whole-degree angles from 0 to 359. When the finger lifts, OnFirstDrop and
 * OnReset restore every position and cancel the input. Pad sizes are measured lazily from the
 * colliders by InitBaseInfo on the first hit, guarded by a static flag.
 */
using UnityEngine;

public class ControlPadInput : UIScene
{
    public delegate void JoystickEventHandle(int degree);
    public delegate void ActionButtonHandle(int action, bool isPress);

    public JoystickEventHandle onJoystickDragBegin;
    public JoystickEventHandle onJoystickDrag;
    public JoystickEventHandle onJoystickDragEnd;
    public ActionButtonHandle onActionButton;

    /// <summary>
    /// World-space thresholds. When the background has a BoxCollider, InitBaseInfo replaces
    /// m_minDistance and m_maxTouchOffset. m_maxDistance is replaced in that case, and grows by the
    /// thumb collider's half-width when the thumb has a collider.
    /// </summary>
    public float m_deadDistance = 0.05f;
    public float m_maxDistance = 0.2f;
    public float m_minDistance = 0.1f;
    public float m_maxTouchOffset = 0.1f;

    private const int MaxTouchCount = 2;
    /// <summary>
    /// Smallest change in degrees that produces a new onJoystickDrag; smaller changes are dropped.
    /// </summary>
    private const int m_minDegreeToDrag = 5;
    /// <summary>
    /// Whether GetTouch found a touch in the previous frame; compared with the current frame to
    /// detect the first frame of contact.
    /// </summary>
    private bool m_lastHitScreen = false;

    private GameObject m_directionBG;
    private GameObject m_directionPoint;
    /// <summary>
    /// Static, so it is shared by every instance; each Awake clears it, so the next hit on the pad
    /// measures it again.
    /// </summary>
    private static bool controlPadInputInited;

    private Vector3 m_bgCenter = Vector3.zero;
    private Vector3 m_thumbCenter = Vector3.zero;
    /// <summary>
    /// Resting positions captured at init, plus the centre the thumb currently pivots around, which
    /// moves when the pad jumps under the finger.
    /// </summary>
    private Vector3 m_curThumbCenter = Vector3.zero;

    /// <summary>
    /// -1 means no angle has been emitted since the last reset; OnDragging uses it to decide when
    /// to fire onJoystickDragBegin.
    /// </summary>
    private int m_degree = -1;
    private bool m_touched = false;

    private int m_touchFingerId = -1;
    private bool m_dragEnabled = false;

    /// <summary>
    /// Square region around the resting thumb where a first touch may move the pad; rebuilt by
    /// InitBaseInfo.
    /// </summary>
    Bounds m_validArea = new Bounds(Vector3.zero, Vector3.one);

    PelnoTra.PlayerBT.Blackboard blackBoard 
    {
        get { return PelnoTra.LPersistentData.backboard; }
    }

    void Awake()
    {
        Input.simulateMouseWithTouches = true;

        m_directionBG = gameObject.transform.FindChild("DirectionBackground").gameObject;
        m_directionPoint = gameObject.transform.FindChild("DirectionPoint").gameObject;
        controlPadInputInited = false;
    }

    /// <summary>
    /// Measures the pad from its colliders. Example: if the transformed BoxCollider width is 0.4,
    /// m_maxDistance becomes 0.2, m_minDistance 0.15, m_maxTouchOffset 0.2 and the valid area a 0.4
    /// cube; a thumb collider with world half-width 0.05 then raises m_maxDistance to 0.25. Without
    /// a BoxCollider, size stays zero and the valid area has no extent.
    /// </summary>
    private void InitBaseInfo()
    {
        if (null != m_directionBG && null != m_directionPoint)
        {
            m_thumbCenter = m_directionPoint.transform.position;
            m_curThumbCenter = m_thumbCenter;
            m_bgCenter = m_directionBG.transform.position;
            
            var collider = m_directionBG.GetComponentInChildren<BoxCollider>();
            Vector3 size = Vector3.zero;

            if (collider)
            {
                size = collider.size;
                // Passes the local size through the thumb's transform and subtracts the thumb's x,
                // leaving a world-space width in x.
                size = m_directionPoint.transform.TransformPoint(size);
                size.x -= m_directionPoint.transform.position.x;
                m_maxDistance = size.x * 0.5f;
                m_minDistance = m_maxDistance * 0.75f;
                m_maxTouchOffset = m_maxDistance;
            }

            Vector3 center = new Vector3(m_thumbCenter.x, m_thumbCenter.y, 0);
            Vector3 validSize = new Vector3(size.x, size.x, size.x);
            m_validArea = new Bounds(center, validSize);

            var point_collider = m_directionPoint.GetComponent<Collider>();
            if (point_collider)
            {
                // Added after m_maxTouchOffset was copied, so only the clamping radius includes
                // the thumb's own half-width.
                m_maxDistance += m_directionPoint.transform.TransformPoint(point_collider.bounds.extents).x - m_directionPoint.transform.position.x;
            }
            controlPadInputInited = true;
        }
    }

    /// <summary>
    /// Moves the thumb toward the touch, at most m_maxDistance from the current centre, and turns
    /// the offset into an angle. Example: a touch straight below the centre gives -90 degrees,
    /// which (-90+360)%360 maps to 270.
    /// </summary>
    private void OnDragging(Vector3 hitPos)
    {
        Vector3 neo_hitPos = new Vector3(hitPos.x, hitPos.y, m_directionPoint.transform.position.z);
        float distance = Vector3.Distance(neo_hitPos, m_curThumbCenter);
        float ratio = distance / m_maxDistance;
        if (distance <= m_maxDistance)
        {
            m_directionPoint.transform.position = neo_hitPos;
        }
        else
        {
            // Outside the radius the thumb sits on the circle's edge in the same direction as the
            // touch.
            Vector3 delta = neo_hitPos - m_curThumbCenter;
            m_directionPoint.transform.position = m_curThumbCenter + delta.normalized * m_maxDistance;
        }

        // Inside the dead zone the thumb still moves, but no event is sent.
        if (distance > m_deadDistance)
        {
            // System.MaxTheta - PI,PI
            // Theat is - (90~180)~(180~270)
            float thetaRad = Mathf.Atan2(neo_hitPos.y - m_curThumbCenter.y, neo_hitPos.x - m_curThumbCenter.x);

            // 1.算出角度(-)
            int neoDegree = (int)Mathf.Round(Mathf.Rad2Deg * thetaRad);

            neoDegree = (neoDegree + 360) % 360;

            // Skips repeats and small changes: from 90 to 93 nothing is emitted, while from 90 to
            // 95 onJoystickDrag fires with 95.
            if (neoDegree == m_degree || (m_degree != -1 && System.Math.Abs(m_degree - neoDegree) < m_minDegreeToDrag))
            {
                return;
            }

            // Begin fires once per drag, before the first Drag, because m_degree stays -1 only
            // until the first accepted angle.
            if (m_degree == -1)
            {
                onJoystickDragBegin(neoDegree);
            }

            m_degree = neoDegree;
            onJoystickDrag(m_degree);
        }
    }

    /// <summary>
    /// Starts a drag; the InsertInput here is paired with CancelInput in OnReset. With moveSticker,
    /// the whole pad jumps under the finger and becomes the new pivot; otherwise the thumb is
    /// dragged from the current centre.
    /// </summary>
    private void OnFirstDrag(Vector3 hitPos, bool moveSticker)
    {
        var _blackBoard = this.blackBoard;
        if (_blackBoard != null)
        {
            _blackBoard.InsertInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.Move);
        }

        if (moveSticker)
        {
            // 刚开始拖动的话，摇杆控件依附拖动点
            m_directionBG.transform.position = hitPos;
            m_directionPoint.transform.position = hitPos;
            m_curThumbCenter = hitPos;
        }
        else
        {
            OnDragging(hitPos);
        }
    }

    /// <summary>
    /// Ends a drag; onJoystickDragEnd fires only if at least one angle was emitted.
    /// </summary>
    private void OnFirstDrop()
    {
        if (-1 != m_degree)
        {
            onJoystickDragEnd(m_degree);
        }
        OnReset();
    }

    private void OnReset()
    {
        m_degree = -1;
        m_touched = false;

        // Also clears UICamera.ignoreFingerId through SetTouchFingerId.
        SetTouchFingerId(-1);
        m_dragEnabled = false;

        // 一切回到初始化状态
        m_directionBG.transform.position = m_bgCenter;
        m_directionPoint.transform.position = m_thumbCenter;
        m_curThumbCenter = m_thumbCenter;

        var _blackBoard = this.blackBoard;
        if (_blackBoard != null)
        {
            _blackBoard.CancelInput(PelnoTra.PlayerBT.Blackboard.InputPriorityType.Move);
        }
    }

    /// <summary>
    /// Keeps the tracked finger and UICamera.ignoreFingerId equal; every change to the tracked
    /// finger goes through here.
    /// </summary>
    private void SetTouchFingerId(int fingerId)
    {
        m_touchFingerId = fingerId;
        UICamera.ignoreFingerId = fingerId;
    }

    /// <summary>
    /// With fingerId -1, picks the first non-cancelled touch whose position hits the pad; otherwise
    /// follows only the touch with that id. On success, fingerId is updated and pos holds the
    /// screen position; on failure, pos is zero and fingerId is unchanged.
    /// </summary>
    private bool GetTouch(ref int fingerId, out Vector3 pos)
    {
        bool getValue = false;
        pos = Vector3.zero;
        int touch_count = Input.touchCount;
        if (touch_count > 0)
        {
            for (int i = 0; i < touch_count; ++i)
            {
                Touch touch_info = Input.touches[i];
                if (touch_info.phase == TouchPhase.Canceled)
                    continue;


                if ((fingerId == -1 && IsRayCast(touch_info.position)) || fingerId == touch_info.fingerId)
                {
                    pos = touch_info.position;
                    getValue = true;
                    fingerId = touch_info.fingerId;
                    break;
                }
            }
        }
        return getValue;
    }

    /// <summary>
    /// True when a ray from the UI camera, up to 10 units long on the joystick layer, hits a child
    /// of the background or the thumb itself.
    /// </summary>
    private bool IsRayCast(Vector3 touchPosition)
    {
        Ray ray = UICamera.mainCamera.ScreenPointToRay(touchPosition);

        RaycastHit hit_info = new RaycastHit();
        if (Physics.Raycast(ray, out hit_info, 10, PelroTo.LayerUtils.Joystick_UI_Mask))
        {
            if (hit_info.collider.gameObject.transform.parent == m_directionBG.transform || hit_info.collider.gameObject == m_directionPoint)
            {
                return true;
            }
        }
        return false;
    }

    void LateUpdate()
    {
        // Nothing runs until all three joystick handlers are assigned; onActionButton is not
        // checked.
        if (null == onJoystickDragBegin || null == onJoystickDrag || null == onJoystickDragEnd || null == UICamera.mainCamera)
        {
            return;
        }
        bool lastHitScreen = m_lastHitScreen;
        Vector3 hit_pos = Vector3.zero;
        int move_fingerId = m_touchFingerId;
        bool isHitScreen = GetTouch(ref move_fingerId, out hit_pos); // cache
        m_lastHitScreen = isHitScreen;
        // True only on the frame a touch appears after a frame without one.
        bool firstHitScreen = isHitScreen && !lastHitScreen;


        bool touched = false;
        bool moveSticker = false;
        Vector3 neo_pos = Vector3.zero;
        Vector3 ray_pos = Vector3.zero;
        int neo_fingerId = -1;
        // Raycasts while idle or while a finger is down; touched records whether the finger is
        // over the pad this frame.
        if (m_touched == false || isHitScreen == true) //m_touched：点击操作是否有效；
        {
            if (isHitScreen)
            {
                touched = false;
                Ray ray = UICamera.mainCamera.ScreenPointToRay(hit_pos);
                // The x and y of the ray origin feed OnDragging below, which replaces the z.
                ray_pos = ray.origin;
                RaycastHit hitinfo = new RaycastHit();
                if (Physics.Raycast(ray, out hitinfo, 10, PelroTo.LayerUtils.Joystick_UI_Mask))
                {
                    if (hitinfo.collider.gameObject.transform.parent == m_directionBG.transform || hitinfo.collider.gameObject == m_directionPoint)
                    {
                        if (!controlPadInputInited)
                        {
                            InitBaseInfo();
                        }
                        neo_fingerId = move_fingerId;
                        neo_pos = hitinfo.point;
                        touched = true;
                        // Dragging is enabled only on the first frame of a contact; otherwise the
                        // check below returns until a fresh contact lands on the pad.
                        if (firstHitScreen)
                        {
                            m_dragEnabled = true;
                            if (m_validArea.Contains(hitinfo.point))
                            {
                                float xOff = hitinfo.point.x - m_curThumbCenter.x;
                                float yOff = hitinfo.point.y - m_curThumbCenter.y;
                                float offLength = Mathf.Sqrt(xOff * xOff + yOff * yOff);
                                // The pad jumps only for a first touch inside the valid area but
                                // farther than m_maxTouchOffset from the current centre.
                                if (offLength > m_maxTouchOffset)
                                {
                                    moveSticker = true;
                                }
                            }
                            else
                            {
                                moveSticker = false;
                            }
                        }
                    }
                }
            }
            else
            {
                touched = false;
            }
        }

        if (m_dragEnabled == false)
        {
            return;
        }

        // Once a drag is active, any held touch counts as still touching, even if the finger slid
        // off the pad's colliders.
        if (m_touched)
        {
            if (isHitScreen)
            {
                touched = true;
            }
        }

        // 点击操作发生的位置、状态变更；
        if (m_touched != touched)
        {
            // Start transition; OnFirstDrag runs only if the previous frame had no touch.
            if (false == m_touched)
            {
                if (!lastHitScreen)
                {
                    OnFirstDrag(neo_pos, moveSticker);
                }
                m_touched = touched;
                SetTouchFingerId(neo_fingerId);
            }
            else
            {
                // End transition; reached only when the touch is gone, because a held touch keeps
                // touched true above.
                m_touched = touched;
                SetTouchFingerId(-1);
                if (!isHitScreen)
                {
                    OnFirstDrop();
                }
                else
                {
                    m_directionPoint.transform.position = m_curThumbCenter;
                }
                return;
            }
        }

        // This also runs on the frame the drag begins, so the thumb follows at once.
        if (m_touched)
        {
            if (touched || isHitScreen)
            {
                OnDragging(ray_pos);
            }
        }
    }
}

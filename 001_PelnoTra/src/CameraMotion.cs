/*
 * Moves the main camera closer for a limited time, holds there, then eases it back out to where it
 * started, changing the motion blur amount along the way. A Clocks timer started in Start bounds
 * the Forward and Hold phases. When those finish, the return phase runs without the timer; the
 * component then fires any remaining callbacks and removes itself. Callbacks arrive through
 * SetCallBack, usually via Get: the first runs when the hold ends and the second when the return
 * ends. The motionType setter picks which of them the next phase change will call.
 */
using Common;
using Network;
using System;
using UnityEngine;


[RequireComponent(typeof(Camera))]
public class CameraMotion : MonoBehaviour
{
    #region Inner Enmu

    /// <summary>
    /// Phases run in the order Forward, Hold, Back; DEFAULT is the finished state, set just before
    /// the component destroys itself.
    /// </summary>
    enum MotionType
    {
        DEFAULT = -1,
        Forward = 0,
        Hold,
        Back,
    }

    #endregion

    #region Private Fields

    /// <summary>
    /// Length of the whole move in seconds. The forward budget is 5.5 × 0.3 = 1.65 s, the hold
    /// budget is 5.5 × 0.45 = 2.475 s, and the timer itself runs 0.2 s longer.
    /// </summary>
    const float msr_camTime = 5.5f;
    private Action<MotionBlurd> preEndFunc;
    private Action<MotionBlurd> endFunc;
    private Action<MotionBlurd> switchedFunc;
    /// <summary>
    /// Created and started by SetClock in Start. Setting it to null when Back begins hands control
    /// to the untimed return branch of OnUpdate.
    /// </summary>
    private Common.CommonHelper.Clocks m_camClock = null;
    /// <summary>
    /// Advanced only while the timer branch runs, so during the return it stays at the time spent
    /// in Forward and Hold.
    /// </summary>
    private float m_elapsedTime_cam = 0;
    /// <summary>
    /// Sum of the distance taken off the follow distance during Forward.
    /// </summary>
    private float m_movedDis_cam = 0; //摄像机移动距离

    /// <summary>
    /// Grows by deltaTime on every return frame, so the camera speeds up as it moves back out.
    /// </summary>
    private float m_backSpeed = 0;
    private float m_forwardTime = 0f;
    private float m_holdingTime = 0f;

    const float m_forwardMovePer = 0.3f;
    const float m_holdingPer = 0.45f;


    MotionType m_motionType = MotionType.DEFAULT;
    private CameraControl m_cameraControl;
    private MotionBlurd m_motionBlurd = null;
    /// <summary>
    /// Follow distance restored at the end; it stays 10 unless Start can read the rig's current
    /// value.
    /// </summary>
    private float m_startPointDis = 10;
    #endregion
    /// <summary>
    /// Setting a phase first drops the pending callback, then arms the one the next transition will
    /// call. Entering Hold arms preEndFunc, entering Back arms endFunc, and Forward or DEFAULT
    /// leave none.
    /// </summary>
    MotionType motionType
    {
        set
        {
            if (switchedFunc != null)
            {
                switchedFunc = null;
            }

            m_motionType = value;
            switch (m_motionType)
            {
                case MotionType.DEFAULT:
                    break;
                case MotionType.Forward:
                    break;
                case MotionType.Hold:
                    switchedFunc = preEndFunc;
                    break;
                case MotionType.Back:
                    switchedFunc = endFunc;
                    break;
            }
        }
    }
    #region MonoBehaviour

    private void Awake()
    {
    }
    void Start()
    {
        // The extra 0.2 s gives the phase changes slack before the timer runs out and OnUpdate
        // falls through to DestroyMe.
        SetClock(ref m_camClock, msr_camTime + 0.2f);
        m_motionBlurd = base.transform.GetComponent<MotionBlurd>();
        m_cameraControl = PelnoTra.Scene.GetCameraControl();
        if (m_cameraControl != null)
        {
            // Remembered so the Back phase can return the camera exactly to this distance.
            m_startPointDis = m_cameraControl.m_followDistance;
        }

        //预赋值
        motionType = MotionType.Forward;
        m_backSpeed = 0f;

        m_forwardTime = msr_camTime * m_forwardMovePer;
        m_holdingTime = msr_camTime * m_holdingPer;

    }

    void Update()
    {
        float runTime = Time.deltaTime;

        OnUpdate(runTime);
    }

    #endregion

    #region Public Methods

    //设置回调
    public void SetCallBack(Action<MotionBlurd> preCallBackFunc, Action<MotionBlurd> callBackFunc)
    {
        endFunc = callBackFunc;
        preEndFunc = preCallBackFunc;
    }

    void OnUpdate(float deltaTime)
    {
        // Forward and Hold run only while the timer is alive and the rig exists. Once Back clears
        // the timer, later frames take the return branch. A timer that runs out, or a missing rig,
        // ends the motion through DestroyMe instead.
        if (m_camClock != null && m_camClock.TimesUp(deltaTime) == false && m_cameraControl != null)
        {
            switch (m_motionType)
            {
                case MotionType.Forward:
                    // Moves in at 10 units per second; at 60 fps one frame takes about 0.17 off
                    // the distance.
                    float forwardDis = deltaTime * 10;
                    // Keeps moving while the next step stays above the rig's minimum and forward
                    // time remains. For example, starting at 10 with a minimum of 3, the minimum
                    // stops it after about 0.7 s, well inside the 1.65 s budget.
                    if (m_cameraControl.m_followDistance - forwardDis > m_cameraControl.m_followMinDistance && m_forwardTime - deltaTime > 0)
                    {
                        m_forwardTime -= deltaTime;
                        float tmp = Mathf.Clamp(m_cameraControl.m_followDistance - forwardDis, m_cameraControl.m_followMinDistance, m_cameraControl.m_followMaxDistance);
                        m_movedDis_cam += Mathf.Abs(tmp - m_cameraControl.m_followDistance);
                        m_cameraControl.m_followDistance = tmp;
                        m_cameraControl.m_skipFirstSmooth = true;
                    }
                    else
                    {
                        if (m_motionBlurd != null)
                        {
                            m_motionBlurd.blurAmount = 0.7f;
                        }
                        // Forward has no armed callback, so this call is normally skipped;
                        // entering Hold next arms preEndFunc.
                        if (switchedFunc != null)
                        {
                            switchedFunc(m_motionBlurd);
                        }

                        motionType = MotionType.Hold;
                    }
                    break;
                case MotionType.Hold:
                    if (m_holdingTime - deltaTime > 0)
                    {
                        m_holdingTime -= deltaTime;
                    }
                    else
                    {
                        if (m_motionBlurd != null)
                        {
                            m_motionBlurd.blurAmount = 0.6f;
                        }
                        if (switchedFunc != null)
                        {
                            switchedFunc(m_motionBlurd);
                        }
                        // Cleared after firing so DestroyMe will not call it a second time.
                        preEndFunc = null;
                        motionType = MotionType.Back;

                    }
                    break;
                case MotionType.Back:
                    // Dropping the timer sends the next frame to the return branch; this frame
                    // skips the elapsed-time update.
                    m_camClock = null;
                    return;
            }

            m_elapsedTime_cam += deltaTime;
        }
        else if (m_motionType == MotionType.Back)
        {
            // The step itself grows each frame: at 60 fps the distance increases by about 0.017,
            // then 0.033, then 0.05, and so on.
            m_backSpeed += deltaTime * 1f;
            // Stops when the next step would reach the start distance, or when the Forward and
            // Hold time exceeded 5.5 s. Either way, the else branch snaps the camera to the exact
            // start value.
            if (m_cameraControl.m_followDistance + m_backSpeed < m_startPointDis && m_elapsedTime_cam <= msr_camTime)
            {
                m_cameraControl.m_followDistance = Mathf.Clamp(m_cameraControl.m_followDistance + m_backSpeed, m_cameraControl.m_followMinDistance, m_cameraControl.m_followMaxDistance);
                m_cameraControl.m_skipFirstSmooth = true;
            }
            else
            {
                m_cameraControl.m_followDistance = m_startPointDis;
                m_cameraControl.m_skipFirstSmooth = true;
                if (switchedFunc != null)
                {
                    switchedFunc(m_motionBlurd);
                }
                // endFunc was just fired through switchedFunc, so clearing it keeps DestroyMe from
                // calling it again.
                endFunc = null;
                motionType = MotionType.DEFAULT;
                DestroyMe();
            }
        }
        else
        {
            // Reached when the timer runs out or the rig is missing before Back. DestroyMe still
            // fires whichever callbacks remain.
            DestroyMe();
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Creates the timer only when the field is null, then arms it. The ref parameter lets the
    /// caller's field receive the new instance.
    /// </summary>
    void SetClock(ref Common.CommonHelper.Clocks clocks, float time, System.Action callBack = null)
    {
        if (clocks == null)
        {
            clocks = new Common.CommonHelper.Clocks(time, true, null, callBack);
        }


        if (clocks != null) clocks.SetAlarm();
    }

    /// <summary>
    /// Teardown shared by every ending: sets blur to 0.8, fires each callback not yet consumed,
    /// then removes only this component, not the camera.
    /// </summary>
    void DestroyMe()
    {
        if (m_motionBlurd != null)
        {
            m_motionBlurd.blurAmount = 0.8f;
        }
        if (preEndFunc != null)
        {
            preEndFunc(m_motionBlurd);
            preEndFunc = null;
        }
        if (endFunc != null)
        {
            endFunc(m_motionBlurd);
            endFunc = null;
        }
        Destroy(this);
    }

    #endregion

    #region Static Function

    /// <summary>
    /// Attaches the motion to the camera under the scene's camera rig, enables its motion blur and
    /// registers the callbacks. The move starts on its own once Unity calls Start.
    /// </summary>
    public static CameraMotion Get(Action<MotionBlurd> preCallBackFunc = null, Action<MotionBlurd> callBackFunc = null)
    {
        var mainCameraControl = PelnoTra.Scene.GetCameraControl();
        if (mainCameraControl != null)
        {
            var mainCamera = mainCameraControl.GetComponentInChildren<Camera>();
            if (mainCamera != null)
            {
                CameraMotion cameraMotionScript = mainCamera.gameObject.RequireComponent<CameraMotion>();
                if (cameraMotionScript != null)
                {
                    var motionBlurd = mainCamera.gameObject.RequireComponent<MotionBlurd>();
                    if (motionBlurd != null)
                    {
                        motionBlurd.enabled = true;
                    }
                    cameraMotionScript.SetCallBack(preCallBackFunc, callBackFunc);
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Runs the standard move with a hold-end callback that disables the motion blur component.
    /// </summary>
    public static void DoMotionMove()
    {
        CameraMotion.Get((_blurCtrl1) => {
            if (_blurCtrl1 != null)
            {
                _blurCtrl1.enabled = false;
            }
        });
    }

    #endregion
}

// Stand-in for FingerGestures (touch and mouse gesture recognition): the component and the
// gesture callbacks the client subscribes to. No device input arrives here, so no gesture fires.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    /// <summary>
    /// In this stub the enum has no named values, unlike FingerGestures, where a swipe's direction
    /// is one of its named values (left, right, up, down and others).
    /// </summary>
    public enum SwipeDirection
    {
    }

    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void LongPressEventHandler(Vector2 fingerPos);
    public delegate void SwipeEventHandler(int fingerIndex, Vector2 startPos, Vector2 endPos, SwipeDirection direction, float velocity);
    public delegate void PinchEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
    public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);
    public delegate void RotationBeginEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
    public delegate void RotationMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float rotationAngleDelta);

    public static FingerDownEventHandler OnFingerDown;
    public static LongPressEventHandler OnLongPressing;
    public static LongPressEventHandler OnLongPress;
    public static SwipeEventHandler OnFingerSwipe;
    public static PinchEventHandler OnPinchBegin;
    public static PinchMoveEventHandler OnPinchMove;
    public static PinchEventHandler OnPinchEnd;
    public static RotationBeginEventHandler OnRotationBegin;
    public static RotationMoveEventHandler OnRotationMove;
    public static RotationMoveEventHandler OnRotationEnd;

    private static FingerGestures s_instance;

    /// <summary>The live gesture component, if one exists.</summary>
    public static FingerGestures Instance
    {
        get { return s_instance; }
    }

    private void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
        }
    }

    private void OnDestroy()
    {
        if (s_instance == this)
        {
            s_instance = null;
        }
    }
}

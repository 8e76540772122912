// Stand-in for NGUI: UICamera, the event source of the UI. No input is read here; it keeps the
// current touch, the hovered and selected objects, and delivers event messages (Notify).
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>One touch or mouse button and the objects it is on.</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public Camera pressedCam;
        public GameObject last;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
        public float clickTime = 0f;
    }

    public static List<UICamera> list = new List<UICamera>();

    /// <summary>The touch whose event is being delivered.</summary>
    public static MouseOrTouch currentTouch = new MouseOrTouch();
    public static int currentTouchID = -1;
    public static Camera currentCamera;
    public static GameObject hoveredObject;
    public static GameObject selectedObject;

    /// <summary>Finger the UI leaves to other input handlers; -1 for none.</summary>
    public static int ignoreFingerId = -1;

    Camera mCam;

    public Camera cachedCamera
    {
        get
        {
            if (mCam == null) mCam = GetComponent<Camera>();
            return mCam;
        }
    }

    /// <summary>Camera of the first UI camera.</summary>
    public static Camera mainCamera
    {
        get
        {
            for (int i = 0; i < list.Count; ++i)
            {
                UICamera cam = list[i];
                if (cam != null && cam.enabled && cam.gameObject.activeInHierarchy) return cam.cachedCamera;
            }
            return null;
        }
    }

    /// <summary>
    /// Sends the event message to the object, as a touch on it would: OnPress and OnHover also move
    /// the pressed and hovered objects, OnSelect the selected one.
    /// </summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go == null || !go.activeInHierarchy) return;
        if (currentTouch == null) currentTouch = new MouseOrTouch();
        if (currentTouch.pressedCam == null) currentTouch.pressedCam = currentCamera != null ? currentCamera : mainCamera;
        currentTouch.last = currentTouch.current;
        currentTouch.current = go;
        if (funcName == "OnPress" && obj is bool) currentTouch.pressed = (bool)obj ? go : null;
        else if (funcName == "OnHover" && obj is bool) hoveredObject = (bool)obj ? go : null;
        else if (funcName == "OnSelect" && obj is bool) selectedObject = (bool)obj ? go : null;
        if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
        else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }

    protected virtual void Awake()
    {
        if (!list.Contains(this)) list.Add(this);
        if (currentCamera == null) currentCamera = cachedCamera;
    }

    protected virtual void OnDestroy()
    {
        list.Remove(this);
        if (currentCamera == mCam) currentCamera = null;
    }
}

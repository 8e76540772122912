// Stand-in for NGUI: UIRoot, the top of a UI tree; keeps the virtual screen height the UI is laid
// out in and converts screen pixels to UI units.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();

    public int manualWidth = 1280;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;

    /// <summary>Height of the screen in UI units.</summary>
    public int activeHeight
    {
        get { return manualHeight; }
    }

    /// <summary>UI units per screen pixel.</summary>
    public float pixelSizeAdjustment
    {
        get
        {
            int h = Screen.height;
            return h > 0 ? (float)activeHeight / h : 1f;
        }
    }

    public static float GetPixelSizeAdjustment(GameObject go)
    {
        UIRoot root = NGUITools.FindInParents<UIRoot>(go);
        return root != null ? root.pixelSizeAdjustment : 1f;
    }

    protected virtual void Awake()
    {
        if (!list.Contains(this)) list.Add(this);
    }

    protected virtual void OnDestroy()
    {
        list.Remove(this);
    }
}

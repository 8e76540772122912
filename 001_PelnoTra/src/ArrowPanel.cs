/*
 * Shows an animated guide arrow beside a target UI element. SetPosition is the entry point. It
 * records the target as owner and adjusts this object's UIPanel. It then reparents the arrow next
 * to the target, places Offset on the target's largest sprite, moves it out to that sprite's edge,
 * and rotates the picture and label. Update slides the picture back and forth every frame.
 * OverTimeClose waits m_overTime seconds, then calls ForceToClose.
 */
using System;
using System.Collections;
using UnityEngine;

public class ArrowPanel : UIScene
{
    /// <summary>
    /// Values are z-axis angles in degrees, used directly for the picture's rotation and for the
    /// slide direction in Update.
    /// </summary>
    public enum ArrowDir
    {
        Left = 0,
        Down = 90,
        Right = 180,
        Up = 270,
        None = 271,
        NONE = None,
    }

    /// <summary>
    /// The look of the arrow's background; a guide passes it where AddArrow takes its time limit.
    /// </summary>
    public enum BgTexStyle
    {
        CircleStyle = 0,
    }

    private const float changeTime = 0.50f;
    private const float changeLength = 40.0f;
    private float m_length = 0.0f;
    private float m_rate = 0.0f;
    private bool isForward = true;

    private float m_direction;
    private Transform m_offset;
    private Transform m_arrowPic;

    public string m_showStr;
    private UILabel m_lab;

    private Transform m_owner;	// 管理者

    public float m_overTime = 5.0f;
    public bool m_isBlocked = true;

    private void Awake()
    {
        m_offset = transform.FindChild("Offset");
        m_arrowPic = m_offset.FindChild("ArrowPic");
        m_lab = m_arrowPic.FindChild("Label").GetComponent<UILabel>();
    }

    /// <summary>
    /// Shifts tran by half the sprite's height or width, e.g. Down with a sprite 80 high adds 40 to
    /// y. Without a sprite the height counts as 0 and the width as 120, so Up and Down leave y
    /// unchanged and Left adds 60 to x; None changes nothing.
    /// </summary>
    private void CalculateArrowPointOffestPos(Transform tran, UISprite desSprite, ArrowDir dir)
    {
        Vector3 vec = tran.localPosition;

        int panleHeight = 0;
        int panleWidth = 120;

        if (desSprite != null)
        {
            panleHeight = desSprite.height;
            panleWidth = desSprite.width;
        }

        switch (dir)
        {
            case ArrowDir.Down:
                tran.localPosition = new Vector3(vec.x, vec.y + (panleHeight / 2), vec.z);
                break;
            case ArrowDir.Up:
                tran.localPosition = new Vector3(vec.x, vec.y - (panleHeight / 2), vec.z);
                break;
            case ArrowDir.Left:
                tran.localPosition = new Vector3(vec.x + (panleWidth / 2), vec.y, vec.z);
                break;
            case ArrowDir.Right:
                tran.localPosition = new Vector3(vec.x - (panleWidth / 2), vec.y, vec.z);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Searches tran and its children for the sprite with the largest width times height; ties keep
    /// the earliest because the comparison is strict, and null comes back when no sprite exists.
    /// </summary>
    public static UISprite FindBiggestSprite(Transform tran)
    {
        UISprite[] list = tran.GetComponentsInChildren<UISprite>();
        if (list != null && list.Length > 0)
        {
            int ret = 0;
            for (int i = 0; i < list.Length; i++)
            {
                if (list[ret].width * list[ret].height < list[i].width * list[i].height)
                {
                    ret = i;
                }
            }

            return list[ret];
        }
        return null;
    }

    public void SetPosition(Transform trs, ArrowDir dir, int panelDepth, string str)
    {
        if (trs == null)
        {
            return;
        }
        m_owner = trs;
        SetPanel(panelDepth);
        gameObject.transform.parent = trs.parent;

        Common.UnityUtils.Reset(transform);

        UISprite bigSprite = FindBiggestSprite(trs);

        m_offset.position = bigSprite != null ? bigSprite.transform.position : trs.position;

        CalculateArrowPointOffestPos(m_offset, bigSprite, dir);

        m_arrowPic.localEulerAngles = new Vector3(0.0f, 0.0f, (int)dir + 0.0f + 180.0f);
        // The label is a child of the picture, so dir+180 plus 180-dir gives 360 and the text
        // stays upright for every direction.
        m_lab.gameObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 180.0f - ((int)dir + 0.0f));
        m_lab.text = str;

        m_direction = (int)dir;
        m_length = changeLength;
        // 40 * 2 / 0.5 gives 160 units per second, so the picture travels 40 units in and 40 out
        // within changeTime.
        m_rate = changeLength * 2 / changeTime;
    }

    /// <summary>
    /// m_length bounces between about 0 and changeLength, overshooting by up to one frame's step
    /// before it turns. The picture sits m_length units from Offset along the angle m_direction.
    /// </summary>
    private void Update()
    {
        if (isForward)
        {
            m_length -= Time.deltaTime * m_rate;
            if (m_length < 0)
            {
                isForward = false;
            }
        }
        else
        {
            m_length += Time.deltaTime * m_rate;
            if (m_length > changeLength)
            {
                isForward = true;
            }
        }
        m_arrowPic.localPosition = new Vector3((float)(m_length * System.Math.Cos(m_direction * Math.PI / 180)),
                                                (float)(m_length * System.Math.Sin(m_direction * Math.PI / 180)), 0);
    }

    /// <summary>
    /// A depth of 0 removes this object's UIPanel; any other value reuses or adds one and sets its
    /// depth.
    /// </summary>
    private void SetPanel(int panelDepth)
    {
        if (panelDepth == 0)
        {
            UIPanel panel = gameObject.GetComponent<UIPanel>();

            if (panel != null)
            {
                Destroy(panel);
            }
        }
        else
        {
            UIPanel panel = gameObject.GetComponent<UIPanel>();
            if (panel == null)
                panel = gameObject.AddComponent<UIPanel>();
            panel.depth = panelDepth;
        }
    }

    public void Close()
    {
        if (this != null && gameObject != null && gameObject.transform != null)
        {
            Destroy(gameObject);
        }
    }

    public IEnumerator OverTimeClose()
    {
        float currTime = 0.0f;
        // Unity's this != null turns false once the object is destroyed, which ends the wait
        // early.
        while (this != null && currTime < m_overTime)
        {
            currTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        ForceToClose();
    }

    /// <summary>
    /// When not blocked, the owner's object is passed to the guide manager as a click; when
    /// blocked, the arrow is only destroyed.
    /// </summary>
    public void ForceToClose()
    {
        if (this != null && m_isBlocked == false)
        {
            Singleton<Guide.GuideManager>.Instance.OnClickCallBack(m_owner.gameObject);
        }
        else if (this != null && m_isBlocked == true)
        {
            Close();
        }

    }
}

/*
 * Scrolls queued announcement strings from right to left across a clipped panel. SetInfo queues a
 * string repeated a given number of times. Each Update, Playing moves every active copy by speed
 * times deltaTime, starts the next queued item once the newest copy has travelled its own width,
 * and destroys copies that have fully crossed the panel. The panel closes its scene when the last
 * active copy is removed. Visibility is a static flag applied by scaling the offset transform.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Locale;

public class MarqueePanel : UIScene
{
    /// <summary>
    /// A queued entry that has not yet been drawn.
    /// </summary>
    class AddInfo
    {
        public float speed;
        public string str;
    }
    /// <summary>
    /// One scrolling copy. x is its start position, curLength is the distance moved so far, and
    /// strLength is the measured width.
    /// </summary>
    class PlayInfo
    {
        public Transform transPos;
        public float speed;
        public float curLength;
        public float strLength;
        public float x;
    }
    /// <summary>
    /// Static, so SetPanelActive acts on the offset of the most recently awakened instance.
    /// </summary>
    static Transform m_panelTrs;
    /// <summary>
    /// 面板的长度
    /// </summary>
    float m_panelWidth;
    /// <summary>
    /// 文本对象
    /// </summary>
    GameObject m_describe;
    GameObject m_panel;

    List<AddInfo> m_label = new List<AddInfo>();
    List<PlayInfo> m_playLabel = new List<PlayInfo>();

    float curtime;
    /// <summary>
    /// Static visibility flag. If it changes before any Awake, the next Awake applies it.
    /// </summary>
    static bool m_isShow = true;

    void Awake()
    {
        Transform offset = transform.FindChild("Anchor/Offset");
        m_panel = offset.FindChild("Panel").gameObject;
        // The z component of the clip region is its width, which is used for spawn position and
        // travel distance.
        m_panelWidth = m_panel.GetComponent<UIPanel>().baseClipRegion.z;
        m_describe = offset.FindChild("Panel/Describe").gameObject;
        m_panelTrs = offset;
        UpdatePanelActive();
        m_describe.SetActive(false);
    }

    void Update()
    {
        Playing();
    }

    public static void SetPanelActive(bool isShow)
    {
        // Only a real change re-applies the scale.
        if (m_isShow != isShow)
        {
            m_isShow = isShow;
            UpdatePanelActive();
        }
    }

    /// <summary>
    /// 向列表末尾添加数据
    /// </summary>
    public void SetInfo(string str, int times, bool addInHead, float speed)
    {
        // Concatenating onto null treats it as empty. For example, times 2 with "ab" gives "   ab
        // ab", and times 0 leaves the string null.
        string outStr = null;
        for (int i = 0; i < times; i++)
        {
            outStr += "   " + str;
        }

        AddInfo info = new AddInfo();
        info.str = outStr;
        info.speed = speed;
        // Index 0 is the next entry to play, so a head insert goes to index 1. With fewer than two
        // entries queued, the new entry is appended.
        if (addInHead && m_label.Count > 1)
        {
            m_label.Insert(1, info);
        }
        else
        {
            m_label.Add(info);
        }

        if (m_playLabel.Count < 1)
        {
            SetPlayLabel();
        }
    }

    static void UpdatePanelActive()
    {
        if (null != m_panelTrs)
        {
            // Scale zero hides the panel without deactivating it, so scrolling continues.
            m_panelTrs.localScale = m_isShow ? Vector3.one : Vector3.zero;
        }

    }

    void Playing()
    {
        for (int i = 0; i < m_playLabel.Count; i++)
        {
            PlayInfo info = m_playLabel[i];
            info.curLength += Time.deltaTime * info.speed;
            info.transPos.localPosition = new Vector3(info.x - info.curLength, 0f, 0f);

            // A copy is removed after travelling its width plus the panel width. For example, with
            // a panel 800 wide and text 300 wide, it starts at 400 and is removed after 1100
            // units, at -700.
            if (info.curLength > info.strLength + m_panelWidth)
            {
                Destroy(info.transPos.gameObject);
                // Removes the entry of the label that has just finished.
                m_playLabel.RemoveAt(i);
                i--;
                //移动公告已经播放完了，又没有新的移动公告加进来，关闭Panel
                if (m_playLabel.Count == 0)
                {
                    Singleton<UIManager>.Instance.CloseScene(this, true);
                }
            }
        }
        // The next item starts as soon as the newest copy has moved its own width, which leaves a
        // gap between consecutive items.
        if (m_playLabel.Count > 0 && m_playLabel[m_playLabel.Count - 1].curLength > m_playLabel[m_playLabel.Count - 1].strLength)
        {
            SetPlayLabel();
        }

        if (m_playLabel.Count == 0)
        {
            SetPlayLabel();
        }
    }

    /// <summary>
    /// Clones the hidden template, draws the queued HTML text into it, releases the parsed nodes,
    /// and measures the width as 20 plus the widths of all grandchild widgets. It places the copy
    /// at the panel's right edge, half the width from the centre, and then removes the entry from
    /// the queue.
    /// </summary>
    void SetPlayLabel()
    {
        if (m_label.Count > 0)
        {
            GameObject copyObj = NGUITools.AddChild(m_panel, m_describe);
            copyObj.SetActive(true);
            CNGUIHTML html = copyObj.transform.GetComponent<CNGUIHTML>();

            List<CNode> data = HTMLUtilities.ParseFaceInTextNode(HTMLUtilities.ParseContent(m_label[0].str));

            HTMLUtilities.Draw(html.transform, data, 10000, 0f);
            for (int k = 0; k < data.Count; k++)
            {
                data[k].Release();
            }
            data.Clear();
            ///字符的宽度，对20被面板覆盖有好处
            int strWidth = 20;
            for (int j = 0; j < copyObj.transform.childCount; j++)
            {
                Transform p = copyObj.transform.GetChild(j);
                p.localPosition = new Vector3(p.localPosition.x, 0f);
                for (int l = 0; l < p.childCount; l++)
                {
                    UIWidget build = NGUIMonoBehaviour.GetComponent<UIWidget>(p.GetChild(l));
                    if (build != null)
                    {
                        strWidth += build.width;
                    }
                }
            }
            Vector3 localP = new Vector3(m_panelWidth / 2, 0f, 0f);
            copyObj.transform.localPosition = localP;
            PlayInfo info = new PlayInfo();
            info.transPos = copyObj.transform;
            info.speed = m_label[0].speed;
            info.curLength = 0;
            info.strLength = strWidth;
            info.x = localP.x;
            m_playLabel.Add(info);
            m_label.RemoveAt(0);
            curtime = Time.time;
        }
    }   
}

/*
 * Shows a waiting panel that can count down and close itself. SetInfo stores an end time in
 * unscaled seconds. While autoClose is set, Update shows the whole seconds left and closes the
 * panel once that time passes. Without autoClose the label stays empty and the panel stays open
 * until Close is called.
 */
using Locale;
using UnityEngine;

public class ArenaWaitingPanel : UIScene
{
    private float m_endTime;
    private bool autoClose;
    private UILabel m_timeLab;

    static public ArenaWaitingPanel Open(float waitTime, bool autoClose)
    {
        ArenaWaitingPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ArenaWaitingPanel>();
        if (panel == null)
        {
            panel = Singleton<Common.UIManager>.Instance.OpenScene<ArenaWaitingPanel>
                ("UI/Panel/CrossServerArena/ArenaWaitingPanel", true, true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        panel.SetInfo(waitTime, autoClose);

        return panel;
    }

    static public void Close()
    {
        ArenaWaitingPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ArenaWaitingPanel>();
        if (panel != null)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(panel, true);
        }
    }

    void Awake()
    {
        m_timeLab = this.transform.FindChild("Time").GetComponent<UILabel>();
        m_timeLab.text = string.Empty;
    }

    //秒
    private void SetInfo(float waitTime, bool autoClose)
    {
        // Unscaled time keeps the countdown running even when Time.timeScale is changed or zero.
        // For example, waitTime 5 at time 100 gives an end time of 105.
        m_endTime = waitTime + Time.unscaledTime;
        this.autoClose = autoClose;
    }

    void Update()
    {
        if (autoClose)
        {
            if (m_endTime < Time.unscaledTime)
            {
                Singleton<Common.UIManager>.Instance.CloseScene(this, true);
                return;
            }
            // The value is truncated, so 4.8 seconds left shows as 4.
            m_timeLab.text = ((int)(m_endTime - Time.unscaledTime)).ToString();
        }
    }
}

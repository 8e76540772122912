/*
 * Shows a waiting panel while a team forms, then a short countdown before the team enters a copy,
 * plus a button for leaving the team. Open reuses or opens the single panel and sets its state.
 * Update calls UpdateProcess about once a second, which animates the waiting dots or counts the
 * entry seconds down and closes the panel at zero. Between Awake and OnPreDestroy the panel
 * listens for team changes, closing when the team info becomes null, and switches to the entry
 * countdown when the prepare-to-enter signal arrives.
 */
using Common;
using Game;
using Locale;
using UnityEngine;

public class SampleTeamPanel : UIScene
{
    public enum TState
    {
        None = 0,
        PrepareTeam,
        EnterCopy
    }
    
    private TState m_state = TState.None;
    
    public static SampleTeamPanel Open(TState state = TState.PrepareTeam)
    {
        SampleTeamPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<SampleTeamPanel>();
        if (panel == null)
        {
            // A new panel is opened only when none exists; an existing one is reactivated and its
            // state reset below.
            panel = Singleton<UIManager>.Instance.OpenScene<SampleTeamPanel>("UI/Panel/Copy/SampleTeamPanel", false, true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        panel.SetState(state);

        return panel;
    }

    public static void Close()
    {
        SampleTeamPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<SampleTeamPanel>();
        if (panel != null)
        {
            Singleton<UIManager>.Instance.CloseScene(panel, true);
        }
    }

    private UILabel m_timeInfo;
    private Transform m_btn;
    private int m_prepareTeamCounter = 60;
    private int m_prepareEnterCopyCounter = 5;
    private int m_time = 0;
    private int m_flagCount = 0;
    private float m_timer = 0;

    void Awake()
    {
        Singleton<TeamManager>.Instance.m_onTeamMemberChanged += OnTeamMemberChanged;
        //组队进入副本
        Sig.Team.slot_PrepareEnterCopy += OnPrepareToEnterCopy;

        Transform st = transform.FindChild("SAnchor/State");
        UIEventListener uief = UIEventListener.Get(st.gameObject);
        uief.onClick = OnClickState;
        m_btn = st;
        // The leave button starts hidden, and SetState hides it again on every state change.
        m_btn.gameObject.SetActive(false);

        st = transform.FindChild("TAnchor/Timer/Text");
        m_timeInfo = st.GetComponent<UILabel>();

        Database.GlobalSetup setData = Database.GlobalSetup.Get("countdown");
        if (setData != null)
        {
            // The waiting length comes from the first parameter of the countdown global setting,
            // falling back to 60.
            m_prepareTeamCounter = setData.setpara.Get<int>(0);
        }
        else
        {
            m_prepareTeamCounter = 60;
        }
    }

    public void Start()
    {
        base.Start();

        MainPanel mainPanel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
        MainLeft mainLeftPanel = (mainPanel != null) ? mainPanel.m_mainLeft : null;
        GameObject goTeam = (mainLeftPanel != null) ? mainLeftPanel.teamBtn : null;
        if (goTeam != null)
        {
            GameObject system = (mainLeftPanel != null) ? mainLeftPanel.systemSet : null;
            // Places the leave button on the team button, then shifts it right. With no collider
            // it moves 80 units; otherwise it moves the collider width plus 20 when the system
            // button is hidden, or twice the width plus 40 when it shows. A width of 100 gives 120
            // or 240.
            m_btn.position = goTeam.transform.position;
            BoxCollider bc = goTeam.GetComponentInChildren<BoxCollider>();
            if (bc == null)
            {
                m_btn.position = m_btn.position + new Vector3(80, 0, 0);
            }
            else
            {
                if (system == null || !system.activeSelf)
                {
                    m_btn.localPosition = m_btn.localPosition + new Vector3(bc.size.x + 20f, 0, 0);
                }
                else
                {
                    m_btn.localPosition = m_btn.localPosition + new Vector3(bc.size.x * 2f + 40f, 0, 0);
                }
            }
        }
    }

    public void OnPreDestroy()
    {
        Sig.Team.slot_PrepareEnterCopy -= OnPrepareToEnterCopy;

        Singleton<TeamManager>.Instance.m_onTeamMemberChanged -= OnTeamMemberChanged;
    }

    private void SetState(TState state)
    {
        m_state = state;
        if (m_state == TState.PrepareTeam)
        {
            m_timer = 0;
            m_time = m_prepareTeamCounter;
            // UpdateProcess runs at once, so the first shown count is already one lower; an entry
            // time of 5 shows 4 right away.
            UpdateProcess();
        }
        else
        {
            m_timer = 0;
            m_time = m_prepareEnterCopyCounter;
            UpdateProcess();
        }

        if (m_btn)
        {
            m_btn.gameObject.SetActive(false);
        }
    }

    private void UpdateProcess()
    {
        if (m_time > 0)
        {
            --m_time;
        }
        else if (m_state == TState.PrepareTeam)
        {
            // The waiting counter wraps back to its full length instead of stopping; only the
            // entry countdown ends.
            m_time = m_prepareTeamCounter;
        }

        if (m_timeInfo != null)
        {
            if (m_state == TState.PrepareTeam)
            {
                string dots = string.Empty;
                for (int i = 0; i < m_flagCount; i++)
                {
                    dots += ".";
                }
                // The dots are drawn before the increment, cycling through none, one, two and
                // three.
                m_timeInfo.text = string.Format("{0}{1}", TextManager.GetText_S(TextDef.team_sample_team_waiting), dots);
                if (++m_flagCount > 3)
                {
                    m_flagCount = 0;
                }
            }
            else
            {
                m_timeInfo.text = string.Format(TextManager.GetText_S(TextDef.team_sample_team_prepare_enter_copy), m_time);
            }
        }

        // With an entry time of 5, the panel shows 4, 3, 2, 1 and 0, closing on the tick that
        // reaches 0, a little over four seconds after SetState.
        if (m_state == TState.EnterCopy && m_time == 0)
        {
            Close();
        }
    }

    private void Update()
    {
        m_timer += Time.deltaTime;
        if (m_timer > 1)
        {
            // Resetting to 0 drops the time past one second, so each tick takes slightly more than
            // a second.
            m_timer = 0;
            UpdateProcess();
        }
    }

    private void OnPrepareToEnterCopy(int time)
    {
        // The signal's time replaces the entry countdown length before SetState reads it.
        m_prepareEnterCopyCounter = time;
        SetState(TState.EnterCopy);
    }

    private void OnYesClickLeave(GameObject go)
    {
        Singleton<TeamManager>.Instance.Send_LeaveAwayTeam();
    }

    void OnClickState(GameObject sender)
    {
        ButtonInformation left = new ButtonInformation();
        ButtonInformation right = new ButtonInformation();
        right.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        left.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        // Only the confirm button gets a handler, which asks TeamManager to leave the team; the
        // cancel button has no delegate.
        left.buttonDelegate = OnYesClickLeave;

        string strContent = Singleton<TextManager>.Instance.GetText(TextDef.team_quit_confirm);
        
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, strContent, left, right, 0, MsgPriority.Low, true);
    }

    private void OnTeamMemberChanged(TeamManager.TeamInfo data, ulong whoChanged)
    {
        // A null team info closes the panel.
        if (data == null)
        {
            Close();
        }
    }
}

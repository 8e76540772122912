/*
 * Shows the cross-server arena ranking panel, which has a current-ranking view and a history view,
 * each filled from a server rank message. OpenCrossArenaRankPanel asks the server for the current
 * ranks. That reply reaches Open with the ranks message, which creates or reactivates the panel
 * and fills the current view. Clicking the history tab asks for the history ranks, and that reply
 * reaches the other Open overload, which only fills a panel that is already open. Both requests
 * are limited to one per ten seconds by static timestamps shared across panel instances.
 */
using Database;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;

public class ArenaRankPanel : UIScene
{
    /// <summary>
    /// Game time before which another current-ranks request is refused. It is static, so the limit
    /// still holds after the panel is closed and reopened.
    /// </summary>
    private static float requireTimeOne = 0;
    /// <summary>
    /// The same ten-second limit for the history request, kept apart from the current-ranks one so
    /// each can be sent on its own schedule.
    /// </summary>
    private static float requireTimeTwo = 0;
    private Transform anchorTrs;
    private CurArenaRank m_curArenaRank;
    private HistoryArenaRank m_historyArenaRank;

    static public ArenaRankPanel Open(GS2U_CrosArenaBattleRanks info)
    {
        ArenaRankPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ArenaRankPanel>();
        if (panel == null)
        {
            panel = Singleton<Common.UIManager>.Instance.OpenScene<ArenaRankPanel>
                ("UI/Panel/CrossServerArena/ArenaRankPanel", true, true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        panel.SetInfo(info);

        return panel;
    }

    /// <summary>
    /// Unlike the other overload, this never opens the panel: history ranks that arrive after the
    /// panel has closed are dropped, and null is returned.
    /// </summary>
    static public ArenaRankPanel Open(GS2U_CrosArenaBattleHighRanks info)
    {
        ArenaRankPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ArenaRankPanel>();
        if (panel != null)
        {
            panel.SetInfo(info);
        }

        return panel;
    }

    static public void Close()
    {
        ArenaRankPanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<ArenaRankPanel>();
        if (panel != null)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(panel, true);
        }
    }

    private void Awake()
    {
        anchorTrs = transform.FindChild("Anchor");

        UIEventListener.Get(anchorTrs.FindChild("ButtonClose").gameObject).onClick += (GameObject _go) =>
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        };

        InitComponent();
    }

    private void InitComponent()
    {
        Transform tabTrs = anchorTrs.FindChild("SwitchButton");
        UIEventListener.Get(tabTrs.FindChild("HistoryArenaRank").gameObject).onClick = (GameObject go) =>
        {
            // History is requested at most once per panel instance: after the first reply builds
            // m_historyArenaRank, further clicks send nothing. Type 1 selects history ranks and
            // type 0 current ones.
            if (m_historyArenaRank == null && (Time.time > requireTimeTwo))
            {
                U2GS_RequestCrosArenaRanks req = new U2GS_RequestCrosArenaRanks();
                req.m_type = 1;
                Networker.Instance.SendMessage(req);

                requireTimeTwo = Time.time + 10.0f;
            }
        };
    }

    private void SetInfo(GS2U_CrosArenaBattleRanks info)
    {
        if (info == null)
        {
            return;
        }

        // The view component is attached on the first data and reused for later updates.
        if (m_curArenaRank == null)
        {
            m_curArenaRank = Common.UnityUtils.RequireComponent<CurArenaRank>(anchorTrs.FindChild("Content/CurArenaRank").gameObject);
        }

        if (m_curArenaRank != null)
        {
            m_curArenaRank.ComponentStart(info.m_ranks);
        }
    }

    private void SetInfo(GS2U_CrosArenaBattleHighRanks info)
    {
        if (info == null)
        {
            return;
        }

        if (m_historyArenaRank == null)
        {
            m_historyArenaRank = Common.UnityUtils.RequireComponent<HistoryArenaRank>(anchorTrs.FindChild("Content/HistoryArenaRank").gameObject);
        }

        if (m_historyArenaRank != null)
        {
            m_historyArenaRank.ComponentStart(info.m_ranks);
        }
    }

    public static void OpenCrossArenaRankPanel()
    {
        // Example: a request at time 5 sets the limit to 15, so a call at time 12 shows the
        // Notice_92 prompt instead of sending.
        if (Time.time > requireTimeOne)
        {
            U2GS_RequestCrosArenaRanks req = new U2GS_RequestCrosArenaRanks();
            req.m_type = 0;
            Networker.Instance.SendMessage(req);

            requireTimeOne = Time.time + 10.0f;
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                TextManager.GetText_S(TextDef.Notice_92),
                null, null, 0, MsgPriority.Low, true);
        }
    }
}

/*
 * Shows the login servers as pages of nine, with tabs that filter by recommended, new or all. It
 * saves the chosen server when the player logs in. Open reuses or opens the scene and calls
 * SetData, which sorts the list by a configured order, counts the pages and finds the page holding
 * the last-used server. SetupPages then builds one button per page and selects a default page.
 * That selection reaches SetupServerList, which fills the server rows and picks a default server
 * through OnClickServer. The tab and page handlers share m_curPage and m_dispServerType, and a
 * rebuild is skipped when neither changes. OnClickLogin stores the selection, starts the
 * login-server connection and closes the panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using Locale;
using Common;

public class ServerListPanel : UIScene
{
    private enum TSortType
    {
        None = -1,
        IDInc = 0,
        IDDec = 1,
        OpenTimeInc = 2,
        OpenTimeDec = 3,
        NameInc = 4,
        NameDec = 5,
        End = 6,
    }

    private enum TAreaSortType
    {
        None = -1,
        AreaDec = 0,
        AreaInc = 1,
        End = 2,
    }

    private enum TServerType
    {
        New = 0,
        Recommend = 1,
        All = 2,
    }
    /// <summary>
    /// Number of servers shown on one page; GetServers, SetData and SetupPages all divide the list
    /// by it.
    /// </summary>
    const int KMaxServerPerGroup = 9;

    private List<ServerInfo> m_servers = null;
    /// <summary>
    /// The Recommend tab is shown first; because SetData resets m_curPage to -1, the first
    /// SetupServerList call still rebuilds even though the tab type has not changed.
    /// </summary>
    private TServerType m_dispServerType = TServerType.Recommend;
    private ServerInfo m_selected = null;
    private int m_pageCount = 0;
    /// <summary>
    /// -1 means no page has been built yet, which makes the next SetupServerList run in full.
    /// </summary>
    private int m_curPage = -1;
    private UILabel m_labSelServer = null;

    private string m_stateNew = "Sever_New";
    private string m_stateHot = "Sever_Hot";
    private string m_stateClose = "Sever_Close";
    /// <summary>
    /// Page index and server id of the last-used server found by SetData; -1 means no match, and
    /// SetupPages then falls back to its own default page.
    /// </summary>
    private int m_defualtPage = -1;
    private int m_defualtServerID = -1;

    /// <summary>
    /// An open instance is reactivated rather than opened a second time; either way SetData runs,
    /// so the panel always shows the list passed in.
    /// </summary>
    public static ServerListPanel Open(List<ServerInfo> servers)
    {
        ServerListPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<ServerListPanel>();
        if (panel == null)
        {
            panel = Singleton<UIManager>.Instance.OpenScene<ServerListPanel>(
                "Default/UI/LoginProccessPanel/LoginServerListPanel",
                true, true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        panel.SetData(servers);
        return panel;
    }

    public static void Close()
    {
        ServerListPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<ServerListPanel>();
        if (panel != null)
        {
            Singleton<UIManager>.Instance.CloseScene(panel);
        }
    }

    void Awake()
    {
        // develop test ui
        Transform tTemp = transform.FindChild("Anchor/Offset/Other_Btn/Selected_Label");
        m_labSelServer = (tTemp == null) ? null : tTemp.GetComponent<UILabel>();
        if (m_labSelServer != null)
        {
            // The selected-server label only shows in developer builds, where OnClickServer fills
            // it with the chosen server's IP.
            m_labSelServer.gameObject.SetActive(LocalVersion.Instance.developer);
        }

        // login
        tTemp = transform.FindChild("Anchor/Offset/Other_Btn/Login_Btn");
        if (tTemp != null)
        {
            // Handlers are assigned with = rather than +=, so each listener holds exactly one
            // handler.
            UIEventListener.Get(tTemp.gameObject).onClick = OnClickLogin;
        }

        // back
        tTemp = transform.FindChild("Anchor/Offset/Other_Btn/Back_Btn");
        if (tTemp != null)
        {
            UIEventListener.Get(tTemp.gameObject).onClick = OnClickBack;
        }

        // tab recommond
        tTemp = transform.FindChild("Anchor/Offset/Contents/Recommend_Server/Button");
        if (tTemp != null)
        {
            UIEventListener.Get(tTemp.gameObject).onClick = OnClickTabRecommond;
        }

        // tab new
        tTemp = transform.FindChild("Anchor/Offset/Contents/New_Server/Button");
        if (tTemp != null)
        {
            UIEventListener.Get(tTemp.gameObject).onClick = OnClickTabNew;
        }

        // tab all
        tTemp = transform.FindChild("Anchor/Offset/Contents/More_Server/Button");
        if (tTemp != null)
        {
            UIEventListener.Get(tTemp.gameObject).onClick = OnClickTabAll;
        }
    }

    private void SetData(List<ServerInfo> servers)
    {
        m_servers = servers;
        m_curPage = -1;
        SortServer(m_servers);

        string portStr = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSID);
        int portInt = 0;
        // A missing or non-numeric saved value leaves portInt at 0.
        int.TryParse(portStr, out portInt);

        if (m_servers != null)
        {
            // Rounds up: 20 servers give 20 / 9 = 2 with remainder 2, so 3 pages; 18 servers give
            // exactly 2; an empty list gives 0.
            m_pageCount = m_servers.Count / KMaxServerPerGroup;
            if (m_servers.Count % KMaxServerPerGroup != 0)
            {
                ++m_pageCount;
            }

            for (int i = 0; i < m_servers.Count; ++i)
            {
                ServerInfo server = m_servers[i];
                if (server.id == portInt)
                {
                    // Integer division picks the page, for example index 13 gives page 13 / 9 = 1.
                    // The loop stops at the first match.
                    m_defualtPage = i / KMaxServerPerGroup;
                    m_defualtServerID = server.id;
                    break;
                }
            }
        }

        SetupUI();
    }

    /// <summary>
    /// Sorts the list in place. The order comes from parameter 0 of the "server_list_sort_type"
    /// setup. A missing parameter gives 0, and any index outside 0..5 keeps the default IDInc
    /// order.
    /// </summary>
    public static void SortServer(List<ServerInfo> servers)
    {
        TSortType tSortType = TSortType.IDInc;
        Database.GlobalSetup setup = Database.GlobalSetup.Get("server_list_sort_type");
        if (setup != null)
        {
            int tSortTypeIndex = (setup.setpara != null)
                ? setup.setpara.Get<int>(0) : 0;

            if (tSortTypeIndex > (int)TSortType.None && tSortTypeIndex < (int)TSortType.End)
            {
                tSortType = (TSortType)tSortTypeIndex;
            }
        }

        switch (tSortType)
        {
            case TSortType.IDInc:
                servers.Sort((ServerInfo a, ServerInfo b) => { return a.id < b.id ? -1 : (a.id > b.id ? 1 : 0); });
                break;
            case TSortType.IDDec:
                servers.Sort((ServerInfo a, ServerInfo b) => { return a.id < b.id ? 1 : (a.id > b.id ? -1 : 0); });
                break;
            case TSortType.OpenTimeInc:
                servers.Sort((ServerInfo a, ServerInfo b) => { return a.releaseData < b.releaseData ? -1 : (a.releaseData > b.releaseData ? 1 : 0); });
                break;
            case TSortType.OpenTimeDec:
                servers.Sort((ServerInfo a, ServerInfo b) => { return a.releaseData < b.releaseData ? 1 : (a.releaseData > b.releaseData ? -1 : 0); });
                break;
            case TSortType.NameInc:
                // String.Compare is culture-sensitive; NameDec simply negates it to reverse the
                // order.
                servers.Sort((ServerInfo a, ServerInfo b) => { return String.Compare(a.name, b.name); });
                break;
            case TSortType.NameDec:
                servers.Sort((ServerInfo a, ServerInfo b) => { return -String.Compare(a.name, b.name); });
                break;
        }
    }

    /// <summary>
    /// Returns one page of servers, with the last page holding only what remains. With 20 servers,
    /// page 2 starts at 18 and takes 20 - 18 = 2. A page at or beyond m_pageCount yields null.
    /// </summary>
    private List<ServerInfo> GetServers(int page)
    {
        List<ServerInfo> servers = null;
        if (page < m_pageCount)
        {
            int srcIdx = page * KMaxServerPerGroup;
            int srcCount = (srcIdx + KMaxServerPerGroup > m_servers.Count)
                ? m_servers.Count - srcIdx
                : KMaxServerPerGroup;

            servers = m_servers.GetRange(srcIdx, srcCount);
        }

        return servers;
    }

    private void SetupUI()
    {
        SetupPages();
    }

    private void SetupPages()
    {
        // Area order defaults to AreaDec. Parameter 0 of "server_list_area_sort_type" overrides it
        // only when it is 0 or 1.
        TAreaSortType tAreaSortType = TAreaSortType.AreaDec;
        Database.GlobalSetup setup = Database.GlobalSetup.Get("server_list_area_sort_type");
        if (setup != null)
        {
            int tSortTypeIndex = (setup.setpara != null)
                ? setup.setpara.Get<int>(0) : 0;

            if (tSortTypeIndex > (int)TAreaSortType.None && tSortTypeIndex < (int)TAreaSortType.End)
            {
                tAreaSortType = (TAreaSortType)tSortTypeIndex;
            }
        }

        Transform sample = transform.FindChild("Anchor/Offset/Contents/SampleGroupBtn");
        Transform ctn = transform.FindChild("Anchor/Offset/Contents/ServerGroup/Panel/Container");
        UIGrid grid = (ctn == null) ? null : ctn.GetComponent<UIGrid>();
        UIScrollView sv = (ctn == null) ? null : ctn.parent.GetComponent<UIScrollView>();

        GameObject defalutChoice = null;

        if (grid != null)
        {
            int idx = 0;

            // add to grid
            for (idx = 0; idx < m_pageCount; ++idx)
            {
                GameObject go = null;
                // Existing children are reused and the sample is cloned only for extra pages; the
                // loop below hides any children left over.
                if (idx < ctn.childCount)
                {
                    go = ctn.GetChild(idx).gameObject;
                }
                else
                {
                    go = NGUITools.AddChild(ctn.gameObject, sample.gameObject);
                }

                go.SetActive(true);

                if (tAreaSortType == TAreaSortType.AreaDec)
                {
                    // Names are zero-padded to five digits. With 3 pages, AreaDec names idx 0..2
                    // as "00003".."00001", while AreaInc names them "00000".."00002".
                    go.name = string.Format("{0:D5}", (m_pageCount - idx));
                }
                else
                {
                    go.name = string.Format("{0:D5}", (idx));
                }

                UIEventListener uiEventListener = UIEventListener.Get(go);
                uiEventListener.onClick = OnClickPage;
                // The page index is stored on the listener, and OnClickPage reads it back. The
                // label always shows idx + 1 whatever the area order.
                uiEventListener.parameter = idx;

                Transform tempT = go.transform.FindChild("Label");
                UILabel label = (tempT == null) ? null : tempT.GetComponent<UILabel>();
                if (label != null)
                {
                    label.text = string.Format(TextManager.GetText(TextForMatType.ServerListPanle, 11), (idx + 1).ToString()); 
                }

                int defaultPage;
                if (tAreaSortType == TAreaSortType.AreaDec)
                {
                    // With no saved server, AreaDec selects the last page and AreaInc the first; a
                    // saved server's page always takes precedence.
                    defaultPage = m_pageCount - 1;
                }
                else
                {
                    defaultPage = 0;
                }

                if ((m_defualtPage >=0 && idx == m_defualtPage)
                    || (m_defualtPage < 0 && idx == defaultPage))
                {
                    defalutChoice = go;
                }
            }

            // remove others
            for (; idx < ctn.childCount; ++idx)
            {
                ctn.GetChild(idx).gameObject.SetActive(false);
            }
        }

        // reset grid
        if (grid != null)
        {
            grid.repositionNow = true;
        }

        // reset scrollview
        if (sv != null)
        {
            sv.ResetPosition();
        }

        // defalut server click
        OnClickPage(defalutChoice);
    }

    private void SetupServerList(int page, TServerType dispType)
    {
        // Rebuilds only when the page or the tab changes; clicking the active tab or page again
        // does nothing here.
        if (m_curPage == page && m_dispServerType == dispType)
        {
            return;
        }

        m_curPage = page;
        m_dispServerType = dispType;

        List<ServerInfo> servers = GetServers(m_curPage);

        Transform ctn = transform.FindChild("Anchor/Offset/Contents/ServerListScrollViewNode/Panel/Container");
        // The container's first child acts as the row template and is itself reused as row 0; an
        // empty container builds no rows.
        Transform sample = (ctn == null || ctn.childCount == 0)
            ? null : ctn.GetChild(0);
        UIGrid grid = (ctn == null)
            ? null : ctn.GetComponent<UIGrid>();
        UIScrollView sv = (ctn == null)
            ? null : ctn.parent.GetComponent<UIScrollView>();

        GameObject defalutChoice = null;

        if (grid != null && sample != null)
        {
            int count = (servers == null) ? 0 : servers.Count;
            int idx = 0;

            // add to grid
            for (int i = 0; i < count; ++i)
			{
                ServerInfo info = servers[i];

                // The Recommend and New tabs keep only servers with the matching label, plus the
                // last-used server; the All tab keeps every server on the page.
                if (m_dispServerType == TServerType.Recommend && (info.id != m_defualtServerID && !info.labales.Contains(TServerLabel.recommend)))
                {
					continue;
				}

                if (m_dispServerType == TServerType.New && (info.id != m_defualtServerID && !info.labales.Contains(TServerLabel.New)))
                {
					continue;
				}

                GameObject go = null;
                if (idx < ctn.childCount)
                {
                    go = ctn.GetChild(idx).gameObject;
                }
                else
                {
                    go = NGUITools.AddChild(ctn.gameObject, sample.gameObject);
                }

                go.SetActive(true);
                SetupServerInfo(go, info, idx);

                UIEventListener uiEventListener = UIEventListener.Get(go);
                uiEventListener.onClick = OnClickServer;
                // The row's ServerInfo is stored on the listener, and OnClickServer casts it back.
                uiEventListener.parameter = info;

                if (info.id == m_defualtServerID)
                {
                    defalutChoice = go;
                }

                ++ idx;
			}

			// remove others
			for (int i = idx; i < ctn.childCount; ++i)
            {
                ctn.GetChild(i).gameObject.SetActive(false);
            }
        }

        // reset grid
        if (grid != null)
        {
            grid.repositionNow = true;
        }

        // reset scrollview
        if (sv != null)
        {
            sv.ResetPosition();
        }

        // If the last-used server is not among the shown rows, this passes null and clears
        // m_selected, so Login does nothing until a row is clicked.
        OnClickServer(defalutChoice);
    }

    private void SetupServerInfo(GameObject go, ServerInfo serverInfo, int idx)
    {
        if (go != null && serverInfo != null)
        {
            // The object name is built from the row index, server id, open time and name, e.g.
            // index 0 and id 12 give "0_00012_...".
            go.name = string.Format("{0}_{1:D5}_{2}_{3}",
                idx, serverInfo.serverid, serverInfo.openTime, serverInfo.name);

            // display name
            UILabel labName = go.transform.FindChild("serverName_Label").GetComponent<UILabel>();
            if (labName != null)
            {
                labName.text = serverInfo.displayName;
            }

            // sync toggle to false
            UIToggle toggle = Common.UnityUtils.RequireComponent<UIToggle>(go);
            if (toggle != null)
            {
                // optionCanBeNone allows every row toggle to be off. Each row starts off here, and
                // OnClickServer then switches the chosen one on.
                toggle.optionCanBeNone = true;
                toggle.value = false;
            }

            // hot flag adjust
            GameObject stateObj = go.transform.FindChild("state_mark").gameObject;
            if (stateObj != null)
            {
                string state = m_stateClose;

                // Hidden, test and debug servers get the closed mark. Otherwise a New label gets
                // the new mark, and every other server gets the hot mark.
                if (serverInfo.status == TServerState.hide || serverInfo.status == TServerState.test || serverInfo.status == TServerState.debug)
                {
					state = m_stateClose;
				}
                else if (serverInfo.labales.Contains(TServerLabel.New))
                {
					state = m_stateNew;
				}
                else
                {
					state = m_stateHot;
				}

                if (stateObj != null)
                {
                    UISprite compSprite = Common.UnityUtils.RequireComponent<UISprite>(stateObj);
                    UIResourPath.SetAllSprite(ResourceType.Login, compSprite, state);
                }
            }
        }
    }

    // clicked page
    void OnClickPage(GameObject go)
    {
        UIEventListener lstn = (go == null) ? null : go.GetComponent<UIEventListener>();
        // A null object or a missing listener selects page 0.
        int selectedPage = (lstn == null) ? 0 : (int)lstn.parameter;


        SetupServerList(selectedPage, m_dispServerType);

        // sync toggle to true
        var toggle = (go == null) ? null : go.GetComponentInChildren<UIToggle>();
        if (toggle != null)
        {
            toggle.value = true;
        }
    }

    // click server list
    void OnClickServer(GameObject go)
    {
        UIEventListener lstn = (go == null) ? null : go.GetComponent<UIEventListener>();
        // A null object clears the selection and blanks the developer label.
        ServerInfo serverInfo = (lstn == null) ? null : (ServerInfo)lstn.parameter;

        m_selected = serverInfo;

        if (m_labSelServer != null)
        {
            m_labSelServer.text = (m_selected == null)
                ? string.Empty : m_selected.ip;
        }

        // sync toggle to true
        var toggle = (go == null) ? null : go.GetComponentInChildren<UIToggle>();
        if (toggle != null)
        {
            toggle.value = true;
        }
    }

    // login button
    void OnClickLogin(GameObject go)
    {
        // Without a selected server the button has no effect.
        if (m_selected != null)
        {
            LoginLogic.LogToFile(string.Format("Login Server Selected, do Login LS [{0}]", m_selected.name));

            // Only an available server is stored as the last used (IP, port and id) and copied
            // into the login info before LoginLS reconnects. Otherwise a message with a do-nothing
            // close button is shown and the panel stays open.
            if (GameLoginModule.TargetServerAvailable(m_selected, true))
            {
                LoginLogic.Instance.loginInfo.useDefaultServer = true;
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginLSIP, m_selected.ip);
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginLSPort, m_selected.port);
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginLSID, m_selected.serverid);
                LoginLogic.Instance.loginInfo.selectedLSInfo = m_selected.lsInfo;

                // reconn ls
                LoginLogic.Instance.LoginLS();

                Singleton<UIManager>.Instance.CloseScene(this);
            }
            else
            {
                ButtonInformation close = new ButtonInformation();
                close.buttonName = TextManager.GetText(TextForMatType.ManyLanguageTitle, 230);
                close.buttonDelegate =
                    delegate(GameObject _go)
                    {
                    };

                Singleton<SinglePanelMgr>.Instance.MessagePanel(
                    MsgType.SystemMsg,
                    TextManager.GetText(TextForMatType.GameMsg, 1123),
                    close);
            }
        }
    }

    void OnClickBack(GameObject go)
    {
        // Clears the default-server flag before returning to the start-game flow.
        LoginLogic.Instance.loginInfo.useDefaultServer = false;

        LoginLogic.QuitToStartGame(null,true,true);

        Singleton<UIManager>.Instance.CloseScene(this);
    }

    void OnClickTabRecommond(GameObject go)
    {
        // Tab handlers keep the current page and change only the filter.
        SetupServerList(m_curPage, TServerType.Recommend);
    }

    void OnClickTabAll(GameObject go)
    {
        SetupServerList(m_curPage, TServerType.All);
    }

    void OnClickTabNew(GameObject go)
    {
        SetupServerList(m_curPage, TServerType.New);
    }
}

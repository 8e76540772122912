/*
 * Lets the player pick a login server from a scrollable list, then requests that server's role
 * list. Open creates or reactivates the panel and always calls SetData, which stores the caller's
 * callback, reads the last recorded login server id and rebuilds the grid rows. Clicking a row
 * stores its ServerInfo in m_selected. The login button asks LoginModel for roles, and
 * OnRecvPlayerList forwards the result to the stored callback, then either closes the panel or
 * offers a retry on the previously logged-in server.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Common;

public class ServerListLittlePanel : UIScene
{
    /// <summary>
    /// Sprite names applied to a row's mark by SetupServerInfo; the close sprite is also the
    /// starting value there.
    /// </summary>
    String m_stateNew = "Sever_New";
    String m_stateHot = "Sever_Hot";
    String m_stateClose = "Sever_Close";

    private List<ServerInfo> m_servers;
    private ServerInfo m_selected;
    /// <summary>
    /// SetData overwrites this, and int.TryParse leaves 0 when the stored setting is missing or not
    /// a number, so -1 lasts only until the first Open. The row whose id matches is preselected,
    /// and a login click on that server only shows a prompt.
    /// </summary>
    private int m_defualtServerID = -1;
    /// <summary>
    /// Server id taken from the login info in Awake, or 0 when none is selected. OnRecvPlayerList
    /// uses it to find the server to retry after a failed role request.
    /// </summary>
    private int m_lastLogined;
    private LoginModel.OnGetRoleCallback m_callback;

    // ==============================================================

    public ServerListLittlePanel()
        : base()
    {

    }

    public static ServerListLittlePanel Open(List<ServerInfo> servers, LoginModel.OnGetRoleCallback callback)
    {
        ServerListLittlePanel panel = Singleton<UIManager>.Instance.FindUISceneByType<ServerListLittlePanel>();
        if (panel == null)
        {
            panel = Singleton<UIManager>.Instance.OpenScene<ServerListLittlePanel>("Default/UI/LoginProccessPanel/ServerListLittlePanel", true, true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }

        panel.SetData(servers, callback);
        return panel;
    }

    public static void Close()
    {
        ServerListLittlePanel panel = Singleton<UIManager>.Instance.FindUISceneByType<ServerListLittlePanel>();
        if (panel != null)
        {
            Singleton<UIManager>.Instance.CloseScene(panel, true);
        }
    }

    // ==============================================================

    void Awake()
    {
        Transform loginBtn = transform.FindChild("Anchor/LoginBtn");
        if (loginBtn != null)
        {
            UIEventListener.Get(loginBtn.gameObject).onClick = OnClickLogin;
        }

        Transform backBtn = transform.FindChild("Anchor/BackBtn");
        if (backBtn != null)
        {
            UIEventListener.Get(backBtn.gameObject).onClick = OnClickBack;
        }

        var lsInfo = Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo;
        m_lastLogined = lsInfo != null ? lsInfo.iserverid : 0;
    }


    // private methods.
    private void SetData(List<ServerInfo> servers, LoginModel.OnGetRoleCallback callback)
    {
        m_callback = callback;
        m_servers = servers;

        string lastrecord = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSID);
        int.TryParse(lastrecord, out m_defualtServerID);

        SetupUI();
    }

    private void SetupUI()
    {
        SetupServerList();
    }

    private void SetupServerList()
    {
        Transform scrollPanel = transform.FindChild("Anchor/Servers/Grid");
        // The grid's first child acts as the row template. Without it or a UIGrid no rows are
        // built, but OnClickServer still runs and clears the selection.
        Transform models = scrollPanel != null && scrollPanel.childCount > 0 ? scrollPanel.GetChild(0) : null;
        UIGrid uiGrid = scrollPanel != null ? scrollPanel.GetComponent<UIGrid>() : null;
        UIScrollView scrollView = scrollPanel != null ? scrollPanel.parent.GetComponent<UIScrollView>() : null;

        GameObject selected = null;
        if (uiGrid != null && models != null)
        {
            int count = m_servers != null ? m_servers.Count : 0;
            for (int i = 0; i < count; i++)
            {
                ServerInfo current = m_servers[i];

                GameObject object_ = null;
                // Existing children are reused before the template is cloned. For example, 3
                // servers in a grid with 5 children reuse rows 0-2 and hide rows 3 and 4, while 3
                // servers with 1 child reuse it and add two clones.
                if (i < scrollPanel.childCount)
                {
                    object_ = scrollPanel.GetChild(i).gameObject;
                }
                else
                {
                    object_ = NGUITools.AddChild(scrollPanel.gameObject, models.gameObject);
                }
                object_.SetActive(true);

                // set server info here.
                SetupServerInfo(object_, current, i);

                // set callback here.
                UIEventListener eventL_ = UIEventListener.Get(object_);
                eventL_.onClick = OnClickServer;
                eventL_.parameter = current;

                if (current.id == m_defualtServerID)
                {
                    selected = object_;
                }
            }

            // clear garbage.
            for (int i = count; i < scrollPanel.childCount; i++)
            {
                scrollPanel.GetChild(i).gameObject.SetActive(false);
            }
        }

        if (uiGrid != null)
        {
            uiGrid.repositionNow = true;
        }
        if (scrollView != null)
        {
            scrollView.ResetPosition();
        }

        // Acts as a click on the preselected row, so m_selected becomes the matching server, or
        // null when nothing matched.
        OnClickServer(selected);
    }

    private void SetupServerInfo(GameObject go, ServerInfo serverInfo, int idx)
    {
        if (go != null && serverInfo != null)
        {
            // The object name starts with the list index and the server id zero-padded to five
            // digits, so an id of 37 at index 2 gives a name starting "2_00037_".
            go.name = string.Format("{0}_{1:D5}_{2}_{3}", idx, serverInfo.serverid, serverInfo.openTime, serverInfo.name);

            UILabel labelName = go.transform.FindChild("Name").GetComponent<UILabel>();
            if (labelName != null)
            {
                labelName.text = serverInfo.displayName;
            }

            UIToggle toggle = Common.UnityUtils.RequireComponent<UIToggle>(go);
            if (toggle != null)
            {
                // A reused row may still be ticked from an earlier selection, so each row is reset
                // to off, and allowing none keeps that state valid.
                toggle.optionCanBeNone = true;
                toggle.value = false;
            }

            Transform markTransform = go.transform.FindChild("Mark");
            Transform infoTransform = go.transform.FindChild("Info");
            LoginServerRecord login_record = LoginModuleEx.GetRecord(serverInfo.id);

            // set info register table.
            if (infoTransform != null && login_record != null && login_record.m_latestRoleCarrer > 0)
            {
                infoTransform.gameObject.SetActive(true);
                if (markTransform != null)
                {
                    markTransform.gameObject.SetActive(false);
                }

                UILabel uiLv = infoTransform.FindChild("Lv").GetComponent<UILabel>();
                if (uiLv != null)
                {
                    uiLv.text = "Lv."+login_record.m_latestRoleLevel.ToString();
                }

                string spName = "playerhead" + login_record.m_latestRoleCarrer.ToString();
                UISprite uiHeadSp = infoTransform.FindChild("Head").GetComponent<UISprite>();
                UIResourPath.SetAllSprite(ResourceType.Login, uiHeadSp, spName);
            }
            else
            {
                if (infoTransform != null)
                {
                    infoTransform.gameObject.SetActive(false);
                }

                GameObject markGo = markTransform != null ? markTransform.gameObject : null;
                if (markGo != null)
                {
                    markGo.gameObject.SetActive(true);

                    string tag = m_stateClose;
                    // Hidden, test and debug servers get the close mark; otherwise a New label
                    // wins over the default hot mark.
                    if (serverInfo.status == TServerState.hide || serverInfo.status == TServerState.test || serverInfo.status == TServerState.debug)
                    {
                        tag = m_stateClose;
                    }
                    else if (serverInfo.labales.Contains(TServerLabel.New))
                    {
                        tag = m_stateNew;
                    }
                    else
                    {
                        tag = m_stateHot;
                    }

                    UISprite uiSprite = Common.UnityUtils.RequireComponent<UISprite>(markGo);
                    UIResourPath.SetAllSprite(ResourceType.Login, uiSprite, tag);
                }
            }
        }
    }

    // callbacks
    private void OnClickLogin(GameObject go)
    {
        if (m_selected != null)
        {
            // Choosing the server whose id matches the recorded default only shows a prompt and
            // sends no request.
            if (m_selected.id == m_defualtServerID)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                                        Locale.TextManager.GetText_S(Locale.TextDef.login_server_connected),
                                        null, null);
            }
            else if (GameLoginModule.TargetServerAvailable(m_selected))
            {
                // The role request is asynchronous and its result arrives in OnRecvPlayerList. The
                // message shown meanwhile has a button whose delegate calls Interupt on the model.
                LoginModel.model.AsyncRequestRoles(m_selected, OnRecvPlayerList);

                ButtonInformation interBtn = new ButtonInformation();
                interBtn.buttonName = Locale.TextManager.GetText_S((Locale.TextDef)347677);
                interBtn.buttonDelegate = (GameObject _go) =>
                {
                    LoginModel.model.Interupt();
                };

                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.login_getPlayerList), 
                                                        interBtn, null);
            }
            else
            {
                ButtonInformation btnInfo = new ButtonInformation();
                btnInfo.buttonName = Locale.TextManager.GetText_S((Locale.TextDef)347677);
                btnInfo.buttonDelegate = (_go) =>
                {
                    // nothing here.
                };

                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.login_serverAccessUnavailable),
                                                        btnInfo, null);
            }
        }
    }

    private void OnClickBack(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this);
    }

    private void OnClickServer(GameObject go)
    {
        // Accepts null, as passed when no row matched; m_selected then becomes null and the login
        // button does nothing.
        UIEventListener eventL = go != null ? go.GetComponent<UIEventListener>() : null;
        ServerInfo clickedInfo = eventL != null ? eventL.parameter as ServerInfo : null;
        m_selected = clickedInfo;

        UIToggle toggle = go != null ? go.GetComponentInChildren<UIToggle>() : null;
        if (toggle != null)
        {
            toggle.value = true;
        }
    }

    private void OnRecvPlayerList(Network.Messages.GS2U_UserPlayerList playerList)
    {
        if (m_callback != null)
        {
            m_callback(playerList);
        }

        if (playerList != null)
        {
            // A non-null list ends the flow: the waiting message box is closed and the panel is
            // closed through the static Close.
            Singleton<MessageBoxManager>.Instance.CloseMessageBox();
            Close();
        }
        else
        {
            // On a null list, the retry offer appears only when the server id recorded in Awake is
            // found in LoginModuleEx.servers.
            ServerInfo info = LoginModuleEx.servers.Find(s => { return s.id == m_lastLogined; });
            if (info != null)
            {
                // After this reset, a later login click on the previously preselected server sends
                // a request instead of showing the prompt, unless that server's id is 0.
                m_defualtServerID = 0;

                ButtonInformation btnInfo = new ButtonInformation();
                btnInfo.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                btnInfo.buttonDelegate = (go) =>
                    {
                        // Confirming repeats the role request on that server with this same
                        // handler, so another failure offers the retry again.
                        LoginModel.model.AsyncRequestRoles(info, OnRecvPlayerList);
                    };
                ButtonInformation cancelInfo = new ButtonInformation();
                cancelInfo.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();

                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.server_changed_failed_connect_last_confirm),
                                                        btnInfo, cancelInfo);
            }
        }
    }
}

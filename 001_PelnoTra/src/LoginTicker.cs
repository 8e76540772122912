/*
 * Drives the client's connection to the login server and game servers as a queue of timed steps
 * for each state, ticked once per Unity frame. InitLoginTicker builds one QueueDelegateSystem per
 * LoginTickerStateControl value and reads a socket reconnect delay from config. The public entry
 * points (LoginLS, AccessGameServer, RequestChangeLineGS, RollBackLineGS, ReConnectGSState) only
 * switch the current state, and Update ticks whichever queue is current. Each connecting state
 * starts a delayed asynchronous connect and watches Networker.Instance.isConnected; on its timeout
 * clock it retries, tries another server, rolls back or reports failure, and once connected a
 * later step sends the matching login or reconnect message. Shared state lives in statics (server
 * list, retry counter, timeouts, delay) and in the LoginLogic singleton's loginInfo, whose
 * isReConnToGS flag and change-line type steer the path taken.
 */
using UnityEngine;
using System.Collections;
using Network;
using Network.Messages;
using System.Collections.Generic;
using Common;
using System;
using System.Net.Sockets;
using Locale;
using Common.CommonHelper;

/// <summary>
/// Unity calls Update and OnDestroy on this component, while outside callers use the public methods
/// to move between connection states. m_isTicking and the current queue state decide whether a
/// socket error may take over.
/// </summary>
public class LoginTicker : MonoBehaviour
{

    //为转线和改变网络环境增加状态而修改，用于取代对层级的判断
    public enum LoginTickerStateControl : int
    {
        /// <summary>
        /// LoginLS, AccessGameServer, RequestChangeLineGS, RollBackLineGS and ReConnectGSState
        /// enter the positive states, and AccessGameServer may pick RECONNECT_GS_REQUESTING instead
        /// of LOGIN_GS. SOCKET_ERROR is entered only through SocketConnError, and DEFAULT maps to a
        /// null queue.
        /// </summary>
        SOCKET_ERROR = -1,
        DEFAULT = 0,
        LOGIN_LS = 1,
        LOGIN_GS = 2,
        CHANGELINE_GS = 3,
        CHANGELINE_GS_RollBack = 4,
        RECONNECT_GS_REQUESTING = 5
    }

    /// <summary>
    /// This caps ms_connectTimes in the LOGIN_LS and RECONNECT_GS_REQUESTING timeout callbacks.
    /// Once the counter has reached this value, the next timeout stops retrying and calls
    /// ShowCanNotConnMessage.
    /// </summary>
    public const int msr_connectRetryMaxTime = 5;
    /// <summary>
    /// Maps each state to the step queue built by InitQueueSystemForLoginTicker. It stays null
    /// until InitLoginTicker runs, and every method that uses it checks for null first, directly or
    /// through SocketConnError.
    /// </summary>
    private QueueDataSystem<LoginTickerStateControl, QueueDelegateSystem> allQueueDatas;
    /// <summary>
    /// Cleared only by StopLoginTicker and set back to true by the first action of every connecting
    /// state. While it is false, CanChangeToSocketConnErrorState refuses to switch to SOCKET_ERROR.
    /// </summary>
    private bool m_isTicking = true;

    public LoginTicker()
    { }

    //Server List
    public static List<GameServerInfo> gameServerInfos = new List<GameServerInfo>();

    /// <summary>
    /// 以下为超时时长（单位：秒）
    /// </summary>
    /// 
    private static int ms_connectTimes = 0;             //重连次数

    /// <summary>
    /// These timeouts are passed to the Clocks of the step queues. The short one bounds each
    /// attempt in RECONNECT_GS_REQUESTING, and the normal one bounds the connect step of LOGIN_LS,
    /// LOGIN_GS, CHANGELINE_GS and CHANGELINE_GS_RollBack.
    /// </summary>
    public static float ms_timeIntervalShort = 5;       //短
    public static float ms_timeIntervalNormal = 8;      //不长不短
    public static float ms_timeIntervalLong = 10;       //长

    /// <summary>
    /// Backing field for curGameServerInfo; AccessGameServer sets it before each game server
    /// attempt.
    /// </summary>
    GameServerInfo m_curGameServerInfo;
    /// <summary>
    /// Assigning a non-null server also copies its IP and port into Networker.Instance. Assigning
    /// null leaves Networker's current address untouched.
    /// </summary>
    public GameServerInfo curGameServerInfo { set { m_curGameServerInfo = value;
    if (m_curGameServerInfo != null)
    {
        Networker.Instance.m_ip = m_curGameServerInfo.m_ip;
        Networker.Instance.m_port = m_curGameServerInfo.m_port;
    }
        } get { return m_curGameServerInfo; } }

    /// <summary>
    /// Seconds WaitFramesConnFunc waits between dropping the old socket and starting the new
    /// connect. InitLoginTicker overwrites it from a config value given in milliseconds.
    /// </summary>
    public static float m_fChangeSocketDelayTime = 0.5f;  

    public void InitLoginTicker()
    {
        // The map is created only on the first call; later calls reuse it and register freshly
        // built queues for every state.
        if (allQueueDatas == null)
            allQueueDatas = new QueueDataSystem<LoginTickerStateControl, QueueDelegateSystem>();
        //-1
        allQueueDatas.PushQueue(LoginTickerStateControl.SOCKET_ERROR, InitQueueSystemForLoginTicker(LoginTickerStateControl.SOCKET_ERROR));
        //0
        allQueueDatas.PushQueue(LoginTickerStateControl.DEFAULT, InitQueueSystemForLoginTicker(LoginTickerStateControl.DEFAULT));
        //1
        allQueueDatas.PushQueue(LoginTickerStateControl.LOGIN_LS, InitQueueSystemForLoginTicker(LoginTickerStateControl.LOGIN_LS));
        //2
        allQueueDatas.PushQueue(LoginTickerStateControl.LOGIN_GS, InitQueueSystemForLoginTicker(LoginTickerStateControl.LOGIN_GS));
        //3
        allQueueDatas.PushQueue(LoginTickerStateControl.CHANGELINE_GS, InitQueueSystemForLoginTicker(LoginTickerStateControl.CHANGELINE_GS));
        //4
        allQueueDatas.PushQueue(LoginTickerStateControl.CHANGELINE_GS_RollBack, InitQueueSystemForLoginTicker(LoginTickerStateControl.CHANGELINE_GS_RollBack));
        //5
        allQueueDatas.PushQueue(LoginTickerStateControl.RECONNECT_GS_REQUESTING, InitQueueSystemForLoginTicker(LoginTickerStateControl.RECONNECT_GS_REQUESTING));



        //For ChangeSocketDelayTime
        string strChangeSocketDelayTime = string.Empty;
        // Without a global config the string stays empty and the fallback below applies.
        if (ConfigManager.global != null)
        {
            ConfigManager.global.PopPath();

            // Reads ChangeSocketDelayTime under Root.LoginServer, then pops that path again.
            ConfigManager.global.PushPath("Root.LoginServer");
            strChangeSocketDelayTime = ConfigManager.global.GetString("ChangeSocketDelayTime", false);
            ConfigManager.global.PopPath();
        }

        int result = 0;
        // The setting is in whole milliseconds. An empty value, or one int.TryParse rejects such
        // as "0.5" or "abc", keeps the 0.5 second default and returns early.
        if (string.IsNullOrEmpty(strChangeSocketDelayTime) || !int.TryParse(strChangeSocketDelayTime, out result))
        {
            m_fChangeSocketDelayTime = 0.5f;
            return;
        }
        // Converts milliseconds to seconds; for example "750" gives 0.75 and "1500" gives 1.5.
        m_fChangeSocketDelayTime = result / 1000.0f;
    }

    /// <summary>
    /// Ends the current queue's ticking and clears m_isTicking. Later socket errors then skip the
    /// SOCKET_ERROR state until some connecting state runs its first action again.
    /// </summary>
    public void StopLoginTicker()
    {
        if (allQueueDatas != null)
            allQueueDatas.EndTickQueueDelegateSystem();

        m_isTicking = false;
    }

    /// <summary>
    /// Ticks whichever state queue is current, once per frame; before InitLoginTicker there is
    /// nothing to tick.
    /// </summary>
    void Update()
    {
        if (allQueueDatas != null)
            allQueueDatas.TickCurrentQueue();
    }

    /// <summary>
    /// Clears the state map when Unity destroys the component.
    /// </summary>
    private void OnDestroy()
    {
        if (allQueueDatas != null)
            allQueueDatas.Clear();
    }

    /// <summary>
    /// Shows a system message with one button whose click runs func when func is not null. With
    /// hideBtn, the button object at Anchor/Offset/Button of the open MessageBoxPanel is
    /// deactivated.
    /// </summary>
    private void SetMessageBox(string btnStr, string msgStr, Action func, bool hideBtn = false)
    {
        ButtonInformation retryInfo = new ButtonInformation();
        retryInfo.buttonName = btnStr;
        retryInfo.buttonFunc = null;
        retryInfo.buttonDelegate = (go) =>
        {
            if (func != null)
            {
                func();
            }
        };
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msgStr, retryInfo);

        if (hideBtn)
        {
            MessageBoxPanel msgboxPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<MessageBoxPanel>();
            if (msgboxPanel != null)
            {
                GameObject actBtnGameObj = msgboxPanel.transform.FindChild("Anchor/Offset/Button").gameObject;
                if (actBtnGameObj != null)
                {
                    NGUITools.SetActive(actBtnGameObj, false);
                }
            }
        }
    }

    /// <summary>
    /// Closes the MessageBoxPanel if one is open and does nothing otherwise.
    /// </summary>
    private void ClearMessageBox()
    {
        MessageBoxPanel msgboxPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<MessageBoxPanel>();
        if (msgboxPanel != null)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(msgboxPanel);
        }
    }

    //改变到态
    private void ChangeToTargetState(LoginTickerStateControl state)
    {
        // Every state switch goes through here, so it is logged first; if InitLoginTicker has not
        // run, only the log line happens.
        LoginLogic.LogToFile(String.Format("Change to Connect State : {0}", state.ToString()));

        if (allQueueDatas != null)
            allQueueDatas.ChangeTickQueue(state);
    }

    //转线
    public void RequestChangeLineGS()
    {
        ChangeToTargetState(LoginTickerStateControl.CHANGELINE_GS);
    }

    //访问游戏服务器
    public void AccessGameServer(GameServerInfo gameServerInfo)
    {
        // Setting the property points Networker at the chosen server before the old connection is
        // dropped and the state switch begins a new connect.
        curGameServerInfo = gameServerInfo;

        LoginLogic.DoNetDisconnect();
        LoginLogic.LogToFile(String.Format("Connecting GameServer Info : lineid[{0}] STATE[{1}]",
            gameServerInfo.m_lineid.ToString(), ((GameServer_State)gameServerInfo.m_state).ToString()));

        // A pending game server reconnect takes the path that sends U2GS_ReconnectLoginRequest;
        // otherwise LOGIN_GS ends in U2GS_RequestLogin.
        if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
            ChangeToTargetState(LoginTickerStateControl.RECONNECT_GS_REQUESTING);
        else
            ChangeToTargetState(LoginTickerStateControl.LOGIN_GS);
    }

    //登陆LS
    public void LoginLS()
    {
        // AdaptConnAddress runs before the switch, so it comes before the first connect attempt of
        // the LOGIN_LS queue.
        Singleton<LoginLogic>.Instance.AdaptConnAddress();
        LoginLogic.LogToFile("Login To LS +++");
        ChangeToTargetState(LoginTickerStateControl.LOGIN_LS);
    }

    //滚回上一条线
    //发生转线失败则滚回上一条线
    //转GS到上一条线（切线失败）
    public void RollBackLineGS()
    {
        // Used as the timeout action of CHANGELINE_GS. The rollback queue reconnects to
        // Networker's last IP and port and resumes with a reconnect login request.
        ChangeToTargetState(LoginTickerStateControl.CHANGELINE_GS_RollBack);
    }

    //重连GS
    public void ReConnectGSState()
    {
        ChangeToTargetState(LoginTickerStateControl.RECONNECT_GS_REQUESTING);
    }

    private void SocketConnError(bool safeMode = false)
    {
        // Ignored before InitLoginTicker. Otherwise the switch to SOCKET_ERROR happens only when
        // CanChangeToSocketConnErrorState allows it, and that check may itself show a message or
        // move to the next line.
        if (allQueueDatas != null)
        {
            //不在重连状态才修改为重连状态
            if (CanChangeToSocketConnErrorState())
            {
                if (safeMode)
                    ChangeToTargetState(LoginTickerStateControl.SOCKET_ERROR);
                else
                    ChangeToTargetState(LoginTickerStateControl.SOCKET_ERROR);
            }
        }
    }

    private bool CanChangeToSocketConnErrorState()
    {
        // Decides whether a socket failure may replace the current state, and acts on some cases
        // along the way. It returns false when ticking was stopped, when a game server reconnect
        // is pending, or when RECONNECT_GS_REQUESTING is already current.
        bool res = true;
        if (!m_isTicking)
        {
            return false;
        }

        if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
            return false;

        LoginTickerStateControl curStateLevel = allQueueDatas.GetCurrentState();

        if (curStateLevel == LoginTickerStateControl.RECONNECT_GS_REQUESTING)
        {
            res = false;
        }
        else if (curStateLevel == LoginTickerStateControl.LOGIN_GS)
        {
            // In LOGIN_GS the change-line type picks the outcome. CHANGELINENULL and CHANGEWORLD
            // show a disconnect message and allow the error state, HALFWAY moves to the next line
            // and blocks it, and any other type allows it without a message. Every other state
            // allows it.
            if (Singleton<LoginLogic>.Instance.loginInfo.m_ChangeType == ChangeLineType.CHANGELINENULL)
            {
                LoginLogic.DisConnectedMessageBox(TextManager.GetText_S(TextDef.CHANNEL_CHANGE_FAIL),
                                                    null);
                res = true;
            }
            else if (Singleton<LoginLogic>.Instance.loginInfo.m_ChangeType == ChangeLineType.HALFWAY)
            {
                Singleton<LoginLogic>.Instance.ChangeNextLine();
                res = false;
            }
            else if (Singleton<LoginLogic>.Instance.loginInfo.m_ChangeType == ChangeLineType.CHANGEWORLD)
            {
                LoginLogic.DisConnectedMessageBox(TextManager.GetText_S(TextDef.KEY_LOGIN_CHANGE_WORLD_SUCCESS),
                null);
                res = true;
            }
        }
        return res;
    }

    /// <summary>
    /// StartCoroutine runs the coroutine up to its first yield at once, so the old socket is
    /// already disconnected when ReHandleNetMsg is called, and the new connect follows frames
    /// later. The coroutine runs on Common.Root.coro, not on this component.
    /// </summary>
    private void SocketConnect_WithWaitFrames(int frames)
    {
        Common.Root.coro.StartCoroutine(WaitFramesConnFunc(frames));
        LoginLogic.ReHandleNetMsg();
    }

    /// <summary>
    /// Waits for waitFrames end-of-frame points plus one more, then m_fChangeSocketDelayTime
    /// seconds. With the 3 every caller passes and the 0.5 second default, the connect starts four
    /// frame ends and half a second after the disconnect. Zero or negative frames still wait one
    /// frame end.
    /// </summary>
    IEnumerator WaitFramesConnFunc(int waitFrames = 2)
    {
        Networker.Instance.Disconnect(false);
        if (waitFrames > 0)
        {
            for (int waitTime = 0; waitTime < waitFrames; waitTime++)
            {
                yield return new WaitForEndOfFrame();
            }
        }

        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(m_fChangeSocketDelayTime);

        // Nothing here watches the result; the queue predicates detect success through
        // Networker.Instance.isConnected.
        Networker.Instance.AsyncConnect(-1);
    }

    private void SendLoginGSMsg()
    {
        // First copies the account, key and protocol version into reConnData_GS; the request then
        // carries the same account and identity.
        RefreshLoginGSData();

        U2GS_RequestLogin peer = new U2GS_RequestLogin();
        // RefreshLoginGSData writes the same value into reConnData_GS.protocolVer, so both login
        // paths send one version.
        peer.m_protocolVer = 362;
        peer.m_accountID = Singleton<LoginLogic>.Instance.loginInfo.accountID;
        peer.m_key = Singleton<LoginLogic>.Instance.loginInfo.identity;

        Networker.Instance.SendMessage(peer);
    }

    //刷新GS登陆数据
    private void RefreshLoginGSData()
    {
        // Keeps reConnData_GS in step with the current account and identity. roleID is not touched
        // here, so SendReconnectLoginRequest sends whatever role was stored there before.
        Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.accountID = Singleton<LoginLogic>.Instance.loginInfo.accountID;

        Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.key = Singleton<LoginLogic>.Instance.loginInfo.identity;

        Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.protocolVer = 362;
    }


    /// <summary>
    /// Refreshes reConnData_GS and then builds the request entirely from it. Account, key and
    /// protocol version therefore match the current login info, while roleID comes from earlier
    /// state.
    /// </summary>
    private void SendReconnectLoginRequest()
    {
        RefreshLoginGSData();

        U2GS_ReconnectLoginRequest peer = new U2GS_ReconnectLoginRequest();
        peer.m_accountID = Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.accountID;
        peer.m_key = Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.key;
        peer.m_protocolVer = Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.protocolVer;
        peer.m_roleID = Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.roleID;
        Networker.Instance.SendMessage(peer);

        LoginLogic.LogToFile("Send ReconnectLoginRequest Msg : Player RoleID = " + peer.m_roleID);
    }

    /// <summary>
    /// Builds the step queue for one state. Each AddFuncToLoop call takes an action, an optional
    /// timeout clock with a callback and mode, and an optional predicate. The connecting states add
    /// a connect step whose predicate tests Networker.Instance.isConnected, followed by an action
    /// that uses the new connection. The closures capture retSystem so timeout and message box
    /// callbacks can end the queue that owns them, and unknown states yield null like DEFAULT.
    /// </summary>
    private QueueDelegateSystem InitQueueSystemForLoginTicker(LoginTickerStateControl state)
    {
        QueueDelegateSystem retSystem = null;
        switch (state)
        {
            //-1   对网站通讯错误的处理
            case LoginTickerStateControl.SOCKET_ERROR:
                {
                    // A single action with no clock and no predicate. It writes the failing
                    // address to the warning log and shows the cannot-connect message, adding IP
                    // and port only in developer builds.
                    retSystem = new QueueDelegateSystem();
                    //只需每帧打印错误日志即可，无计时器
                    retSystem.AddFuncToLoop(() =>
                    {
                        //在后台将错误写入文件
                        LoginLogic.LogWarningToFile("Socket Connect Error --> IP:" + Networker.Instance.m_ip + " PORT:" + Networker.Instance.m_port
                            + " Plz Check SocketErrorLog.log file");

                        if (Singleton<LocalVersion>.Instance.developer)
                        {
                            LoginLogic.DisConnectedMessageBox(
                                TextManager.GetText_S(TextDef.KEY_CANNOT_CONNECT_SERVER) +
                                " \nIP : " + Networker.Instance.m_ip +
                                " \nPort : " + Networker.Instance.m_port, null);
                        }
                        else
                        {
                            LoginLogic.DisConnectedMessageBox(
                                TextManager.GetText_S(TextDef.KEY_CANNOT_CONNECT_SERVER), null);
                        }

                        //防止部分界面进度条信息覆盖弹窗信息
                        LeveledMessageBox.CloseLeveledMessageBox((int)GameSettingData.MessageBoxLevel.MessageBox_Disconnect);
                    }, null, null);

                    return retSystem;
                }
            //0
            case LoginTickerStateControl.DEFAULT:
                {
                    return null;
                }
            //1
            case LoginTickerStateControl.LOGIN_LS:
                {
                    // Login server connect. The first action resets the retry counter and starts a
                    // connect; the predicate calls DoNetConnected once Networker is connected; the
                    // second action starts the platform login.
                    retSystem = new QueueDelegateSystem();
                    retSystem.AddFuncToLoop(
                        () =>
                        {
                            m_isTicking = true;
                            ms_connectTimes = 0;
                            TryToConnectToLS(retSystem);
                        }
                        , new QueueDelegateSystem.TimeOveredClock(new Clocks(ms_timeIntervalNormal, true, null
                                                                                                , () =>
                                                                                                {
                                                                                                    // Each run of this timeout callback counts one
                                                                                                    // retry. Starting from 0, runs one to five raise the
                                                                                                    // counter to 1 through 5 and retry with "[1]" to
                                                                                                    // "[5]" in the message. The sixth run finds 5 and
                                                                                                    // gives up through ShowCanNotConnMessage.
                                                                                                    if (ms_connectTimes >= msr_connectRetryMaxTime)
                                                                                                    {//会有类似用户域名可能被劫持的情况 不再重试 提示断开连接 用户手动重来
                                                                                                        ShowCanNotConnMessage(ref retSystem);
                                                                                                        return;
                                                                                                    }
                                                                                                    ms_connectTimes++;
                                                                                                    LoginLogic.LogToFile("Socket Connect Over Time! [Login Server]");
                                                                                                    // During a game server reconnect, the retry count is
                                                                                                    // also pushed to the reconnect tips panel.
                                                                                                    if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                                                                                                    {
                                                                                                        Singleton<LoginLogic>.Instance.ConstReconnectTipsPanelTimes(ms_connectTimes);
                                                                                                    }
                                                                                                    TryToConnectToLS(retSystem, TextManager.GetText_S(TextDef.KEY_ACCESSING_LOGIN_SERVER) + "\n" + TextManager.GetText_S(TextDef.CONNECT_RETRY) + "[" + ms_connectTimes + "]");
                                                                                                }), QueueDelegateSystem.TimeOverCallBack.DOTIMER)
                        , () =>
                        {
                            if (Networker.Instance.isConnected)
                            {
                                LoginLogic.DoNetConnected();
                                return true;
                            }
                            else
                                return false;
                        });

                    retSystem.AddFuncToLoop(() =>
                    {
                        LoginLogic.LogToFile("Socket Connect Successed! [Login Server]");

                        Singleton<LoginLogic>.Instance.loginFunc.PlatformLogin();
                        LoginLogic.StopLoginStepBox(TextManager.GetText_S(TextDef.KEY_TO_LOGIN_SERVER), null);
                    }
                    , null
                    , null);

                    return retSystem;
                }
            //2
            case LoginTickerStateControl.LOGIN_GS:
                {
                    retSystem = new QueueDelegateSystem();
                    retSystem.AddFuncToLoop(() =>
                    {
                        m_isTicking = true;
                        // AccessGameServer, the only method that selects LOGIN_GS, has already
                        // called DoNetDisconnect before this action runs.
                        TryToConnectToGS(retSystem, TextManager.GetText_S(TextDef.KEY_ACCESSING_LOGIN_SERVER));
                    }
                    , new QueueDelegateSystem.TimeOveredClock(new Clocks(ms_timeIntervalNormal, true, null
                                                , () =>
                                                {
                                                    LoginLogic.LogToFile("Socket Connect  Over Time, try next server! [Game Server]");
                                                    // On timeout the static gameServerInfos list acts as
                                                    // a fallback queue. Its first entry is removed and
                                                    // passed to AccessGameServer, which switches state
                                                    // again, and the box's cancel button ends this
                                                    // queue. With three entries, three timeouts try them
                                                    // in turn and the fourth shows the
                                                    // all-servers-failed box with a way back to server
                                                    // selection.
                                                    if (gameServerInfos != null && gameServerInfos.Count > 0)
                                                    {
                                                        LoginLogic.DisConnectedMessageBox(TextManager.GetText_S(TextDef.KEY_CONNECT_FAIL_SERVER_NEXT),
                                                           TextManager.GetText_S(TextDef.KEY_CANCLE_CHANGE_LINE), () =>
                                                               {
                                                                   retSystem.EndTickQueueDelegateSystem();
                                                               });

                                                        GameServerInfo gs = gameServerInfos[0];
                                                        gameServerInfos.RemoveAt(0);
                                                        AccessGameServer(gs);
                                                    }
                                                    else
                                                    {
                                                        LoginLogic.DisConnectedMessageBox(TextManager.GetText_S(TextDef.KEY_ALL_SERVER_CONNECT_FAIL),
                                                        TextManager.GetText_S(TextDef.KEY_BACK_SELECT_SERVER), () =>
                                                        {
                                                            retSystem.EndTickQueueDelegateSystem();
                                                            return;
                                                        });
                                                    }
                                                }), QueueDelegateSystem.TimeOverCallBack.DOAGAIN)
                    , () =>
                    {
                        if (Networker.Instance.isConnected)
                        {
                            LoginLogic.DoNetConnected();
                            return true;
                        }
                        else
                            return false;
                    });

                    retSystem.AddFuncToLoop(() =>
                    {
                        LoginLogic.LogToFile("Socket Connect Successed! [Game Server]");

                        // If isReConnToGS is set by now, the open connection is handed to
                        // RECONNECT_GS_REQUESTING; otherwise the step box closes and
                        // U2GS_RequestLogin is sent.
                        if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                        {
                            ReConnectGSState();
                        }
                        else
                        {
                            LoginLogic.LogToFile("Request Login To GameServer with U2GS_RequestLogin [Game Server]");
                            LoginLogic.StopLoginStepBox(TextManager.GetText_S(TextDef.KEY_ACCESSING_GAME_SERVER), null);
                            SendLoginGSMsg();
                        }
                    }
                    , null
                    , null);
                    return retSystem;
                }
            //3   转线 客户端登陆GameServer
            case LoginTickerStateControl.CHANGELINE_GS:
                {
                    // Change line: connects to the address already placed in Networker. If it is
                    // not connected before the normal timeout, RollBackLineGS switches to the
                    // previous line.
                    retSystem = new QueueDelegateSystem();

                    retSystem.AddFuncToLoop(() =>
                    {
                        m_isTicking = true;

                        try
                        {
                            string.Format("Change Line ==> IP:[{0}] Port:[{1}] [Game Server]", Networker.Instance.m_ip, Networker.Instance.m_port);

                            SocketConnect_WithWaitFrames(3);
                        }
                        catch (SocketException)
                        {
                            SocketConnError(false);
                            retSystem.EndTickQueueDelegateSystem();
                            LoginLogic.LogToFile(TextManager.GetText_S(TextDef.CANNT_CONNECT_TO_GS));
                        }
                    }
                    , new QueueDelegateSystem.TimeOveredClock(new Clocks(ms_timeIntervalNormal, true, null, () =>
                    {
                        RollBackLineGS();
                    }), QueueDelegateSystem.TimeOverCallBack.DEFAULT)
                    , () =>
                    {
                        return Networker.Instance.isConnected;
                    }
                    );

                    // After connecting, the new line id is saved as the last login server in both
                    // player settings before the change-line login request goes out.
                    retSystem.AddFuncToLoop(() =>
                    {
                        LoginLogic.DoNetConnected();

                        PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginGSID, Singleton<LoginLogic>.Instance.loginInfo.GSLineID.ToString());
                        PlayerSetting.SavePlayerSettings_CN(GamePlayerSettings.Player_CN_LastLoginGSName, Singleton<LoginLogic>.Instance.loginInfo.GSLineID.ToString());

                        Singleton<LoginLogic>.Instance.SendChangeLineLoginRequest();
                    }
                    , null
                    , null);

                    return retSystem;
                }
            //4
            case LoginTickerStateControl.CHANGELINE_GS_RollBack:
                {
                    // Rollback: restores Networker's last IP and port and connects again, and the
                    // step box callback ends this queue. Here the timeout calls SocketConnError,
                    // which can end in SOCKET_ERROR, instead of rolling back again.
                    retSystem = new QueueDelegateSystem();

                    retSystem.AddFuncToLoop(() =>
                    {
                        m_isTicking = true;

                        try
                        {
                            LoginLogic.StopLoginStepBox(TextManager.GetText_S(TextDef.KEY_ACCESSING_LAST_SERVER), () =>
                            {
                                retSystem.EndTickQueueDelegateSystem();
                            });

                            Networker.Instance.m_ip = Networker.Instance.m_lastIP;
                            Networker.Instance.m_port = Networker.Instance.m_lastPort;

                            SocketConnect_WithWaitFrames(3);
                        }
                        catch (SocketException)
                        {
                            SocketConnError(false);
                            retSystem.EndTickQueueDelegateSystem();
                            LoginLogic.LogToFile(TextManager.GetText_S(TextDef.CANNT_CONNECT_TO_GS));
                        }
                    }
                    , new QueueDelegateSystem.TimeOveredClock(new Clocks(ms_timeIntervalNormal, true, null, () =>
                    {
                        SocketConnError(false);
                    }), QueueDelegateSystem.TimeOverCallBack.DEFAULT)
                    , () =>
                    {
                        return Networker.Instance.isConnected;
                    });

                    // On success the line id is saved as in CHANGELINE_GS, but the server is asked
                    // to resume through U2GS_ReconnectLoginRequest.
                    retSystem.AddFuncToLoop(() =>
                    {
                        LoginLogic.DoNetConnected();

                        PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginGSID, Singleton<LoginLogic>.Instance.loginInfo.GSLineID.ToString());
                        PlayerSetting.SavePlayerSettings_CN(GamePlayerSettings.Player_CN_LastLoginGSName, Singleton<LoginLogic>.Instance.loginInfo.GSLineID.ToString());

                        SendReconnectLoginRequest();
                    }
                    , null
                    , null);
                    return retSystem;
                }

            case LoginTickerStateControl.RECONNECT_GS_REQUESTING:
                {
                    // Game server reconnect with the short timeout; the first action closes all
                    // leveled message boxes and resets the shared retry counter.
                    retSystem = new QueueDelegateSystem();

                    retSystem.AddFuncToLoop(() =>
                    {
                        m_isTicking = true;
                        ms_connectTimes = 0;

                        LeveledMessageBox.CloseAllLeveledMessageBox();
                        TryToReConnectToGS(retSystem, TextManager.GetText_S(TextDef.KEY_RECONNECT_TO_GS));
                    }
                    , new QueueDelegateSystem.TimeOveredClock(new Clocks(ms_timeIntervalShort, true, null
                                                                                                , () =>
                                                                                                {
                                                                                                    // Same cap as LOGIN_LS: five retries shown as "[1]"
                                                                                                    // to "[5]", then ShowCanNotConnMessage on the next
                                                                                                    // timeout. The counter is the static
                                                                                                    // ms_connectTimes, reset by the first action of this
                                                                                                    // state and of LOGIN_LS.
                                                                                                    if (ms_connectTimes >= msr_connectRetryMaxTime)
                                                                                                    {
                                                                                                        ShowCanNotConnMessage(ref retSystem);
                                                                                                        return;
                                                                                                    }
                                                                                                    ms_connectTimes++;

                                                                                                    if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                                                                                                    {
                                                                                                        Singleton<LoginLogic>.Instance.ConstReconnectTipsPanelTimes(ms_connectTimes);
                                                                                                    }
                                                                                                    TryToReConnectToGS(retSystem, TextManager.GetText_S(TextDef.KEY_RECONNECT_TO_GS) + "\n"
                                                                                                        + TextManager.GetText_S(TextDef.CONNECT_RETRY) + "[" + ms_connectTimes.ToString() + "]");
                                                                                                }), QueueDelegateSystem.TimeOverCallBack.DOTIMER)
                    , () =>
                    {
                        return Networker.Instance.isConnected;
                    });

                    // Closes the disconnect-level message box. Only while isReConnToGS is still
                    // set does it send U2GS_ReconnectLoginRequest; otherwise it only calls
                    // DoNetConnected.
                    retSystem.AddFuncToLoop(() =>
                    {
                        LoginLogic.DoNetConnected();
                        LeveledMessageBox.CloseLeveledMessageBox((int)GameSettingData.MessageBoxLevel.MessageBox_Disconnect);

                        if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                        {
                            LoginLogic.LogToFile("RECONNECT_GS_REQUESTING  --> Request Login To GameServer with U2GS_ReconnectLoginRequest");

                            LoginLogic.StopLoginStepBox(TextManager.GetText_S(TextDef.KEY_ACCESSING_GAME_SERVER),()=>{ retSystem.EndTickQueueDelegateSystem(); });

                            SendReconnectLoginRequest();
                        }
                    }
                    , null
                    , null);
                    return retSystem;
                }
            default:
                {
                    return null;
                }
        }
    }

    /// <summary>
    /// Drops the current connection, shows a step box whose callback clears useDefaultServer and
    /// ends this queue, then starts the delayed connect. A SocketException leads to SocketConnError
    /// and ends the queue only when no game server reconnect is pending; otherwise it is swallowed
    /// and the timeout callback keeps counting retries.
    /// </summary>
    private void TryToConnectToLS(QueueDelegateSystem retSystem, string showMsg = null)
    {
        try
        {
            LoginLogic.DoNetDisconnect();
            LoginLogic.LogToFile(String.Format("Socket Connecting IP:[{0}] Port:[{1}] [Login Server]", Networker.Instance.m_ip, Networker.Instance.m_port));

            string strShow = showMsg != null ? showMsg : TextManager.GetText_S(TextDef.KEY_ACCESSING_LOGIN_SERVER);
            LoginLogic.StopLoginStepBox(strShow
                                       , () =>
                                       {
                                           Singleton<LoginLogic>.Instance.loginInfo.useDefaultServer = false;
                                           retSystem.EndTickQueueDelegateSystem();
                                       });

            SocketConnect_WithWaitFrames(3);

        }
        catch (SocketException)
        {
            if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS == false)
            {
                SocketConnError(false);
                retSystem.EndTickQueueDelegateSystem();
            }
        }
    }

    /// <summary>
    /// Does not call DoNetDisconnect and passes showMsg to the box as given, null included. A
    /// SocketException calls SocketConnError, still subject to CanChangeToSocketConnErrorState, and
    /// then ends the queue.
    /// </summary>
    private void TryToConnectToGS(QueueDelegateSystem retSystem, string showMsg = null)
    {
        try
        {
            LoginLogic.StopLoginStepBox(showMsg, () =>
            {
                retSystem.EndTickQueueDelegateSystem();
            });

            SocketConnect_WithWaitFrames(3);
            LoginLogic.LogToFile(String.Format("Socket Connecting IP:[{0}] Port:[{1}] [Game Server]", Networker.Instance.m_ip, Networker.Instance.m_port));
        }
        catch (SocketException)
        {
            SocketConnError(false);
            retSystem.EndTickQueueDelegateSystem();
        }
    }

    /// <summary>
    /// After DoNetDisconnect, a new connect starts only when Networker reports no connection.
    /// SocketException handling matches TryToConnectToLS.
    /// </summary>
    private void TryToReConnectToGS(QueueDelegateSystem retSystem, string showMsg = null)
    {
        try
        {
            LoginLogic.DoNetDisconnect();
            LoginLogic.LogToFile(String.Format("Socket Connecting IP:[{0}] Port:[{1}] [Login Server]", Networker.Instance.m_ip, Networker.Instance.m_port));

            string strShow = showMsg != null ? showMsg : TextManager.GetText_S(TextDef.KEY_RECONNECT_TO_GS);
            LoginLogic.StopLoginStepBox(strShow, () =>
            {
                retSystem.EndTickQueueDelegateSystem();
            });

            if (Networker.Instance.isConnected == false)
            {
                SocketConnect_WithWaitFrames(3);
            }
        }
        catch (SocketException)
        {
            if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS == false)
            {
                SocketConnError(false);
                retSystem.EndTickQueueDelegateSystem();
            }
        }
    }


    /// <summary>
    /// Gives up by ending the given queue first. It then either masks the reconnect tips panel
    /// during a game server reconnect or shows a step box with a back-to-server-selection button.
    /// Callers pass only retSystem, so the default cannot-connect text is used.
    /// </summary>
    private void ShowCanNotConnMessage(ref QueueDelegateSystem retSystem, string showMsg = null)
    {
        string strShow = showMsg != null ? showMsg : TextManager.GetText_S(TextDef.KEY_CANNOT_CONNECT_SERVER);
        retSystem.EndTickQueueDelegateSystem();


        if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS == true)
        {
            Singleton<LoginLogic>.Instance.MaskConstReconnectTipsPanel(true,true,true);
        }
        else
        {
            LoginLogic.StopLoginStepBox(strShow, null, true, TextManager.GetText_S(TextDef.KEY_BACK_SELECT_SERVER));
        }
    }
}

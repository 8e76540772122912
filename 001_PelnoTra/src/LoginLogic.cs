/*
 * Runs the client side of login, from the platform login callback through the login-server result,
 * the queue, the game-line list and the role list, up to entering the world. It also handles
 * changing game lines inside the world and reconnecting after a disconnect. Message handlers are
 * registered as one group held in m_msgReg, and every Init method disposes the previous group
 * first, so only one group is active at a time. The lazily created LoginInfo, LoginTicker and
 * LoginFunc objects hold the shared session state and carry out the connection steps. Static
 * helpers show message boxes whose buttons end in QuitToStartGame, and a set of disconnect helpers
 * pause message handling and the heartbeat around each disconnect.
 */
using Common;
using CommonHelper = Common.CommonHelper;
using Common.GameManager;
using Database;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using PlatformHelper;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using PelroTo;
using UnityEngine;

/// <summary>
/// Reached through Singleton&lt;LoginLogic&gt;.Instance, including from inside its own methods, so
/// instance state such as loginInfo is shared by every caller. The static fields near the end hold
/// flags and cached delegates that outlive any single login attempt.
/// </summary>
public class LoginLogic : Singleton<LoginLogic>
{
    /// <summary>
    /// Created on first read: InitLoginTicker builds a hidden GameObject that persists across
    /// scenes and adds the LoginTicker component to it, so this getter does not return null after
    /// the first read.
    /// </summary>
    public LoginTicker loginTicker
    {
        get
        {
            if (this.m_loginTicker == null)
            {
                this.InitLoginTicker();
            }
            return this.m_loginTicker;
        }
    }

    /// <summary>
    /// m_loginInfo already has a field initializer. This getter also rebuilds it if it is ever
    /// null, so callers can chain into loginInfo without their own null checks.
    /// </summary>
    public LoginInfo loginInfo
    {
        get
        {
            if (this.m_loginInfo == null)
            {
                this.m_loginInfo = new LoginInfo();
            }
            return this.m_loginInfo;
        }
    }

    /// <summary>
    /// First read creates a LoginFuncMobile through InitPlatformLoginMethod. QuitToStartGame and
    /// ReConnectGameServer_DisconnectedInGame start their coroutines on whatever object this
    /// returns.
    /// </summary>
    public LoginFunc loginFunc
    {
        get
        {
            if (this.m_loginFunc == null)
            {
                this.InitPlatformLoginMethod();
            }
            return this.m_loginFunc;
        }
    }

    /// <summary>
    /// Forwards to LoginInfo.currentLoginServerCensor. Because the loginInfo getter creates an
    /// object on demand, the null checks here pass in practice, and the getter yields false only
    /// when no flag has been set.
    /// </summary>
    public bool isCurrentLoginServerCensor
    {
        get
        {
            return this.loginInfo != null && (this.loginInfo.currentLoginServerCensor);
        }
        set
        {
            if(this.loginInfo != null)
            {
                this.loginInfo.currentLoginServerCensor = value;
            }
        }
    }

    public void RollbackLoginSceneLightmap()
    {
        PanelTool.LoadLogin3DLightmap();
    }

    /// <summary>
    /// Disposes the active handler group and nulls the field, so a second call does nothing. Every
    /// Init method calls this before registering a new group, which keeps a handler from being
    /// registered twice for the same message.
    /// </summary>
    private void UnInitNetMsg()
    {
        if (this.m_msgReg != null)
        {
            this.m_msgReg.Dispose();
            this.m_msgReg = null;
        }
    }

    /// <summary>
    /// Drops the message handlers before clearing the session data, so no late server message lands
    /// on data that has just been cleared.
    /// </summary>
    public void ReleaseData()
    {
        this.UnInitNetMsg();
        this.loginInfo.ClearData();
    }

    /// <summary>
    /// Creates the platform login object only once. A LoginFunc that is already set stays in place,
    /// so repeated calls from the loginFunc getter are harmless.
    /// </summary>
    public void InitPlatformLoginMethod()
    {
        if(this.m_loginFunc == null)
        {
            this.m_loginFunc = new LoginFuncMobile();
        }        
    }

    public void AdaptConnAddress()
    {
        if(this.loginFunc != null)
        {
            this.loginFunc.AdaptConnAddress();
        }
    }

    public void PlatformLoginPanel()
    {
        if(this.loginFunc != null)
        {
            this.loginFunc.PlatformLoginPanel(null);
        }
    }

    /// <summary>
    /// DontDestroyOnLoad keeps the ticker object alive through scene loads, and HideInHierarchy
    /// keeps it out of the editor hierarchy. The component's own InitLoginTicker runs right after
    /// AddComponent, before the instance is returned through the getter.
    /// </summary>
    public void InitLoginTicker()
    {
        if (this.m_loginTicker == null)
        {
            GameObject tickerObject = new GameObject();
            tickerObject.name = "LoginTicker";
            UnityEngine.Object.DontDestroyOnLoad(tickerObject);
            tickerObject.hideFlags = HideFlags.HideInHierarchy;
            this.m_loginTicker = tickerObject.AddComponent<LoginTicker>();
            if(this.m_loginTicker != null)
            {
                this.m_loginTicker.InitLoginTicker();
            }
        }
    }

    /// <summary>
    /// Every entry goes to the "RunningLog" channel with a "LoginLogic." prefix, for example
    /// "LoginLogic.Received LS2U_LoginResult ...". The empty array is the format-argument list, so
    /// msg is not formatted a second time.
    /// </summary>
    public static void LogToFile(string msg)
    {
        ULogFile.sharedInstance.LogEx("RunningLog", string.Format("LoginLogic.{0}", msg), new object[0]);
    }

    /// <summary>
    /// Warnings and errors are logged like LogToFile and also passed, without the prefix, to
    /// LeveledMessageBox.LogMessageBox.
    /// </summary>
    public static void LogWarningToFile(string msg)
    {
        ULogFile.sharedInstance.LogWarningEx("RunningLog", string.Format("LoginLogic.{0}", msg), new object[0]);
        LeveledMessageBox.LogMessageBox(msg);
    }

    public static void LogErrorToFile(string msg)
    {
        ULogFile.sharedInstance.LogErrorEx("RunningLog", string.Format("LoginLogic.{0}", msg), new object[0]);
        LeveledMessageBox.LogMessageBox(msg);
    }

    /// <summary>
    /// Registers the four login-flow handlers: queue, login result, game-line list and role list.
    /// Clearing ms_gotLoginResult lets queue messages show again until the next login result
    /// arrives. The PC flag tells UnIntiLoginPanelInvolveFuncs that there is something to tear
    /// down.
    /// </summary>
    public void IntiLoginPanelInvolveFuncs()
    {
        this.UnInitNetMsg();
        this.m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
        {
            NetMessageReg.MakePair(MessageType.S2C_LoginResult, new NetMessageHandler(OnLS2U_LoginResult)),
            NetMessageReg.MakePair(MessageType.S2C_LoginQue, new NetMessageHandler(OnLS2U_LoginQue)),
            NetMessageReg.MakePair(MessageType.S2C_GameLineServerList, new NetMessageHandler(OnLS2U_GameLineServerList)), 
            NetMessageReg.MakePair(MessageType.GS2U_UserPlayerList, new NetMessageHandler(OnGS2U_UserPlayerList))
        });
        this.m_loginPanelPCInitialized = true;
        LoginLogic.ms_gotLoginResult = false;
    }

    /// <summary>
    /// Acts only after the matching Inti call. Clearing the flag first makes a repeated call a
    /// no-op.
    /// </summary>
    public void UnIntiLoginPanelInvolveFuncs()
    {
        if(this.m_loginPanelPCInitialized)
        {
            this.m_loginPanelPCInitialized = false;
            this.UnInitNetMsg();
            CommonHelper.UIHelps.CloseOpenedUIPanel<LoginPanel>();
        }
    }

    /// <summary>
    /// Registers the same four handlers as IntiLoginPanelInvolveFuncs, but also closes any open
    /// LoginPanel and sets the mobile flag, which UnIntiPlatformLoginPanelInvolveFuncs checks.
    /// </summary>
    public void IntiPlatformLoginPanelInvolveFuncs()
    {
        this.UnInitNetMsg();
        this.m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
        {
            NetMessageReg.MakePair(MessageType.S2C_LoginResult, new NetMessageHandler(OnLS2U_LoginResult)),
            NetMessageReg.MakePair(MessageType.S2C_LoginQue, new NetMessageHandler(OnLS2U_LoginQue)),
            NetMessageReg.MakePair(MessageType.S2C_GameLineServerList, new NetMessageHandler(OnLS2U_GameLineServerList)), 
            NetMessageReg.MakePair(MessageType.GS2U_UserPlayerList, new NetMessageHandler(OnGS2U_UserPlayerList))
        });
        CommonHelper.UIHelps.CloseOpenedUIPanel<LoginPanel>();
        this.m_loginPanelMobileInitialized = true;
        LoginLogic.ms_gotLoginResult = false;
    }

    public void UnIntiPlatformLoginPanelInvolveFuncs()
    {
        if (this.m_loginPanelMobileInitialized)
        {
            this.m_loginPanelMobileInitialized = false;
            this.UnInitNetMsg();
            CommonHelper.UIHelps.CloseOpenedUIPanel<LoginPanel>();
        }        
    }

    /// <summary>
    /// Platform results that arrive before GameUpdateModule.m_entered is set are dropped with no
    /// log entry. The logging sits in a try with a finally, so the result is still handled if
    /// logging throws; that exception still propagates after the finally block.
    /// </summary>
    public void OnPlatformLoginResult(string result)
    {
        if (!GameUpdateModule.m_entered)
        {
            return;
        }

        try
        {
            LogToFile(string.Format("Received PlatformLoginResult [{0}]", result));
        }
        finally
        {
            // platformUserInfo is filled from the raw result string before its m_userID is passed
            // to LoginModuleEx.OnPlatformLogin.
            this.platformUserInfo.Set(result, false);
            LoginModuleEx.OnPlatformLogin(this.platformUserInfo.m_userID);

            bool gotSome = false;
            var currentScene = GameSceneManager.sharedInstance.GetCurrentTickScene();

            if (currentScene != null)
            {
                var state = currentScene.GetCurrentState() as GameStateBase;

                // The flow continues only if the current tick scene is in LoginState. There the
                // step box shows the authenticated text without buttons and the login-server list
                // starts loading. With no scene, no state or any other state, a warning is logged
                // and the game returns to the start screen.
                if (state != null && state is LoginState)
                {
                    StopLoginStepBox(TextManager.GetText_S(TextDef.login_platformAuthenticated), null, false, null);
                    GameLoginModule.DoLoadLoginServerList();
                    gotSome = true;
                }
            }

            if (!gotSome)
            {
                LogWarningToFile("Received OnPlatformLoginResult, but Not In LoginState! State Error or send info error");
                ClearStopLoginStepBox();
                QuitToStartGame(null, true, true);
            }
        }
    }

    /// <summary>
    /// Logging is wrapped on its own so a logging failure cannot stop the cancel handling below.
    /// The failure text is the default prompt, and it changes only for a cancel message received in
    /// LoginState.
    /// </summary>
    public void OnPlatformLoginCancel(string msg)
    {
        try
        {
            LogToFile(string.Format("Received OnPlatformLoginCancel info : {0}", msg));
        }
        catch (Exception ex)
        {
            Debug.LogWarning(string.Format("OnPlatformLoginCancel LOG Exception : {0}", ex.ToString()));
        }

        bool gotSome = false;
        try
        {
            string showMsg = TextManager.GetText_S(TextDef.login_platformLogin_failed);            

            var currentScene = GameSceneManager.sharedInstance.GetCurrentTickScene();

            if (currentScene != null)
            {
                var state = currentScene.GetCurrentState() as GameStateBase;

                // gotSome is set before parsing, so the finally block below returns to the start
                // screen even if the JSON cannot be parsed. Outside LoginState the prompt is still
                // scheduled but no return to start happens.
                if (state != null && state is LoginState)
                {
                    gotSome = true;
                    var cancelObject = SimpleJSON.JSON.Parse(msg);

                    if(cancelObject != null)
                    {
                        JSONClass jObj = cancelObject as JSONClass;

                        if(jObj != null)
                        {
                            // Example: {"type":"1"} selects the customer-cancelled text.
                            // {"type":"2"}, or a JSON value that is not an object, keeps the
                            // failed text and only logs "FAILED".
                            string logintype = (string)cancelObject["type"];

                            if (logintype == "1")
                            {
                                LogToFile("PlatformLogin --> Customer Canceled");
                                showMsg = TextManager.GetText_S(TextDef.login_platformLogin_customCanceled);
                            }
                            else
                            {
                                LogToFile("PlatformLogin --> FAILED");
                            }
                        }
                    }                                        
                }
            }
            // The prompt is shown 0.5 seconds later through a coroutine. The return below still
            // runs the finally block, so in LoginState QuitToStartGame runs at once and the prompt
            // appears after that.
            Common.Root.coro.StartCoroutine(CommonHelper.UIHelps.DoFuncAfterFunc(null, 0.5f, () =>
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, showMsg, null, null, 0, MsgPriority.Low, true);
            }));
            return;
        }
        catch(Exception e)
        {
            // A parse or UI exception is logged as an error and no prompt is scheduled. The
            // finally block still returns to the start screen when the state was LoginState.
            LogErrorToFile("PlatformLogin --> LoginCancel return Message Parse Error : " + e.ToString());
        }
        finally
        {
            if (gotSome)
            {
                QuitToStartGame(null, true, true);
            }
        }
    }

    /// <summary>
    /// Queue updates are ignored once a login result has arrived, so a late queue message cannot
    /// reopen the queue box over the result.
    /// </summary>
    private void OnLS2U_LoginQue(BaseMessage msg)
    {
        if(!LoginLogic.ms_gotLoginResult)
        {
            LS2U_LoginQue ls2u_LoginQue = msg as LS2U_LoginQue;

            if(ls2u_LoginQue != null)
            {
                LoginLogic.ClearMessageBoxPanel();

                // On a reconnect, a queue position clears the reconnect marks and closes the
                // reconnect tips panel, so the queue box is shown instead.
                if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                {
                    Singleton<LoginLogic>.Instance.ClearSpecialLoginMark();
                    ReconnectTipsPanel.Close();
                }

                // Level 288 is also closed explicitly when the login result arrives. The box text
                // is formatted with the current queue position, and its single button returns to
                // the start screen.
                int boxLevel = 288;
                string showMsg = string.Format(TextManager.GetText_S(TextDef.login_queueToLoginLS), ls2u_LoginQue.m_currentNumber);
                string btnMsg = TextManager.GetText_S((TextDef)471776);

                // The cancel delegate is created once and cached in a static field, so every queue
                // update passes the same instance to LeveledMessageBox.Get.
                if(LoginLogic.ms_showLoginQueueCancelResponse == null)
				{
					LoginLogic.ms_showLoginQueueCancelResponse = (_go) =>
					{
						QuitToStartGame(null, true, true);
					};
				}

                LeveledMessageBox.Get(boxLevel, showMsg, btnMsg, LoginLogic.ms_showLoginQueueCancelResponse, null, null, false, false);
            }
        }
    }

    /// <summary>
    /// Setting ms_gotLoginResult first blocks any further queue boxes. The cast uses as, so a
    /// message of another type becomes null and is reported by the null branch of the coroutine.
    /// </summary>
    private void OnLS2U_LoginResult(BaseMessage msg)
    {
        LoginLogic.ms_gotLoginResult = true;
        LS2U_LoginResult result = (msg as LS2U_LoginResult);
        LeveledMessageBox.CloseAllLeveledMessageBox(false);
        Common.Root.coro.StartCoroutine(this.OnLS2U_LoginResult_MsgBoxConflict(result));
    }

    /// <summary>
    /// Closes the message box panel and the level-288 queue box, then waits two end-of-frame
    /// yields, with the retry counter reset between them, before any new box is opened for the
    /// result.
    /// </summary>
    private IEnumerator OnLS2U_LoginResult_MsgBoxConflict(LS2U_LoginResult value)
    {
        LoginLogic.ClearMessageBoxPanel();
        LeveledMessageBox.CloseLeveledMessageBox(288);
        yield return new WaitForEndOfFrame();
        this.m_gsTryConnCount = 0;
        yield return new WaitForEndOfFrame();
        if (value != null)
        {
            Login_LS_Result ret = (Login_LS_Result)value.m_result;
            LogToFile(string.Format("Received LS2U_LoginResult, value is : [{0}]", ret.ToString()));            
            string serverMsg = ServerStrings.Localize(value.m_msg);
            string msgStr = string.Empty;
            // A non-empty localized server message enables the box by default. Each failure case
            // below forces it on, and a success during reconnect or auto login turns it off.
            bool useMessageBox = !string.IsNullOrEmpty(serverMsg);
            this.loginInfo.accountID = value.m_accountID;
            this.loginInfo.identity = value.m_identity;
            switch (ret)
            {
                // On success the step box shows the authenticated text. A server message, if any,
                // is also shown as a low-priority system prompt, and it is appended to msgStr on a
                // new line.
                case Login_LS_Result.LoginResultSucc:
                    {
                        StopLoginStepBox(TextManager.GetText_S(TextDef.login_authenticateSucc), null, true, null);
                        if (!string.IsNullOrEmpty(serverMsg))
                        {
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, serverMsg, null, null, 0, MsgPriority.Low, true);
                        }
                        msgStr = string.Concat(TextManager.GetText_S(TextDef.login_authenticateSucc), "\r\n", serverMsg);
                        if (this.loginInfo.isReConnToGS || this.loginInfo.autoLogin)
                        {
                            useMessageBox = false;
                        }
                        break;
                    }
                // Each failure case builds the same shape: the case's own localized text, "\r\n",
                // then the server message. With an empty server message, msgStr ends with the line
                // break.
                case Login_LS_Result.LoginResultSearchFail:
                    {
                        useMessageBox = true;
                        msgStr = string.Concat(new string[]
					    {
						    TextManager.GetText_S(TextDef.login_serverReturn),
						    "\r\n",
						    serverMsg
					    });
                        break;
                    }
                case Login_LS_Result.LoginResultAccountDenied:
                    {
                        useMessageBox = true;
                        msgStr = string.Concat(new string[]
					    {
						    TextManager.GetText_S(TextDef.login_accountDenied),
						    "\r\n",
						    serverMsg
					    });
                        break;
                    }
                case Login_LS_Result.LoginResultDeviceDenied:
                    {
                        useMessageBox = true;
                        msgStr = string.Concat(new string[]
					    {
						    TextManager.GetText_S(TextDef.login_deviceDenied),
						    "\r\n",
						    serverMsg
					    });
                        break;
                    }
                case Login_LS_Result.LoginResultServerMaintain:
                    {
                        useMessageBox = true;
                        msgStr = string.Concat(new string[]
					    {
						    TextManager.GetText_S(TextDef.login_ResultServerMaintain),
						    "\r\n",
						    serverMsg
					    });
                        break;
                    }
                case Login_LS_Result.LoginResultDbErr:
                    {
                        useMessageBox = true;
                        msgStr = string.Concat(new string[]
					    {
						    TextManager.GetText_S(TextDef.login_dbError),
						    "\r\n",
						    serverMsg
					    });
                        break;
                    }
                // Any result value without its own case is shown with the server-closed kick text.
                default:
                    useMessageBox = true;
                    msgStr = string.Concat(new string[]
				    {
					    TextManager.GetText_S(TextDef.KickedByServer_ServerClosed),
					    "\r\n",
					    serverMsg
				    });
                    break;
            }
            PanelTool.UN_MaskPanel();
            // Four outcomes. A success with a box shows continue and cancel: continue sends
            // U2LS_RequestGSLine and cancel quits. A failure shows msgStr in the step box, whose
            // button quits. A success without a box requests the line list at once. Example: a
            // success with an empty server message requests the list and shows the getGSOnline
            // step text.
            if (useMessageBox && ret == Login_LS_Result.LoginResultSucc)
            {
                LoginLogic.TwoWaySelectBox(msgStr, TextManager.GetText_S(TextDef.login_goOn), delegate(GameObject _go1)
                {
                    U2LS_RequestGSLine msg3 = new U2LS_RequestGSLine();
                    Networker.Instance.SendMessage(msg3);
                }, TextManager.GetText_S((TextDef)471776), delegate(GameObject _go2)
                {
                    QuitToStartGame(null, true, true);
                });
                LoginLogic.LogToFile(string.Format("Login LS Successed but Warning with = {0}", msgStr));
            }
            else if (useMessageBox)
            {
                LoginLogic.LogToFile(string.Format("Login LS FAILED with = {0}", msgStr));
                LoginLogic.StopLoginStepBox(msgStr, null, true, null);
            }
            else if (ret == Login_LS_Result.LoginResultSucc)
            {
                LoginLogic.LogToFile("Request GameServer List with U2LS_RequestGSLine");
                U2LS_RequestGSLine request = new U2LS_RequestGSLine();
                Networker.Instance.SendMessage(request);
                LoginLogic.StopLoginStepBox(TextManager.GetText_S(TextDef.login_getGSOnline), null, true, null);
            }
            else
            {
                LoginLogic.LogErrorToFile("Login Result LoginResult is UnDefine!");
                LoginLogic.StopLoginStepBox("Fatal Error! LoginResult is UnDefine!", null, true, null);
            }
        }
        else
        {
            LoginLogic.LogErrorToFile("Login Result LS2U_LoginResult is NULL!");
            LoginLogic.StopLoginStepBox("Fatal Error! LoginResult is NULL!", null, true, null);
        }
    }

    /// <summary>
    /// Picks another game line at random after a failed line. m_LineIndex collects the indexes
    /// already tried, and a negative current index stops here. When every line has been tried, the
    /// disconnect box is shown and the ticker stops.
    /// </summary>
    public void ChangeNextLine()
    {
        if (this.loginInfo.m_CurLineIndex >= 0)
        {
            if (this.loginInfo.m_LineIndex.IndexOf(this.loginInfo.m_CurLineIndex) < 0)
            {
                this.loginInfo.m_LineIndex.Add(this.loginInfo.m_CurLineIndex);
            }
        }
        else
        {
            return;
        }
        if (this.loginInfo.m_LineIndex.Count >= this.loginInfo.gameServerList.m_gameServers.Count)
        {
            LoginLogic.DisConnectedMessageBox(TextManager.GetText_S(TextDef.wolrd_ChangeLineError), null, null);
            this.StopLoginTicker();
            return;
        }
        // Random.Range with int arguments excludes the upper bound, so this picks a valid index.
        // Example: 3 servers with 0 and 1 tried draws until it gets 2. A repeat draw recurses, and
        // the recursion re-adds the current index only if it is missing and repeats the all-tried
        // check.
        int lineIndex = UnityEngine.Random.Range(0, this.loginInfo.gameServerList.m_gameServers.Count);
        if (this.loginInfo.m_LineIndex.IndexOf(lineIndex) >= 0)
        {
            this.ChangeNextLine();
        }
        else
        {
            // Only the CHANGELOGIN change type connects to the drawn line. Any other type returns
            // without connecting.
            if (this.loginInfo.m_ChangeType == ChangeLineType.CHANGELOGIN)
            {
                this.LoginChange(lineIndex);
                return;
            }
            return;
        }
    }

    /// <summary>
    /// Records the chosen index and marks the change as CHANGELOGIN, so a later ChangeNextLine
    /// keeps retrying. Both saved settings receive the line id string, and the ticker then connects
    /// to that server.
    /// </summary>
    public void LoginChange(int lineIndex)
    {
        this.loginInfo.m_CurLineIndex = lineIndex;
        Singleton<LoginLogic>.Instance.loginInfo.m_ChangeType = ChangeLineType.CHANGELOGIN;
        PanelTool.UN_MaskPanel();
        PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginGSID, this.loginInfo.gameServerList.m_gameServers[lineIndex].m_lineid.ToString());
        PlayerSetting.SavePlayerSettings_CN(GamePlayerSettings.Player_CN_LastLoginGSName, this.loginInfo.gameServerList.m_gameServers[lineIndex].m_lineid.ToString());
        this.AccessGameServer(this.loginInfo.gameServerList.m_gameServers[lineIndex]);
        LogToFile(string.Format("Login to Line Servre : {0} STATE : {1}", this.loginInfo.gameServerList.m_gameServers[lineIndex].m_lineid.ToString(), this.loginInfo.gameServerList.m_gameServers[lineIndex].m_state.ToString()));
    }

    /// <summary>
    /// Stores the new list and resets the tried-line indexes. A null or empty list falls straight
    /// through to the no-line handling at the end.
    /// </summary>
    private void OnLS2U_GameLineServerList(BaseMessage msg)
    {
        LS2U_GameLineServerList serverList = msg as LS2U_GameLineServerList;
        bool lineChosen = false;
        LoginLogic.LogToFile("Received LS2U_GameLineServerList ");
        if (serverList != null)
        {
            this.loginInfo.gameServerList = serverList;
            this.loginInfo.m_LineIndex = new List<int>();
            List<GameServerInfo> gameServers = this.loginInfo.gameServerList.m_gameServers;
            if (gameServers != null && gameServers.Count > 0)
            {

                var canAccess = false;
                gameServers.ForEach(_data=> 
                {
                    if (LoginModule.GSAccessible(_data.m_state))
                    {
                        canAccess = true;
                    }
                });

                // When no server reports an accessible state, a fresh login shows the disconnect
                // box and stops. A reconnect goes on instead and ends in the retry handling below.
                if (!canAccess && !Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                {
                    LoginLogic.DisConnectedMessageBox(TextManager.GetText_S(TextDef.login_getGSOnlineFailed), null, null);
                    return;
                }                

                string playerSettings_str = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginGSID);
                if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                {
                    this.m_gsTryConnCount++;
                    short serverID = 0;
                    // A saved value that is empty or does not parse as a short, such as text or a
                    // number above 32767, skips the preferred-line search.
                    if (!string.IsNullOrEmpty(playerSettings_str) && short.TryParse(playerSettings_str, out serverID))
                    {
                        for (int i = 0; i < gameServers.Count; i++)
                        {
                            if (gameServers[i].m_lineid == serverID)
                            {
                                if (LoginModule.GSAccessible(gameServers[i].m_state))
                                {
                                    this.loginInfo.m_ChangeType = ChangeLineType.CHANGELINENULL;
                                    this.loginInfo.m_CurLineIndex = i;
                                    lineChosen = true;
                                    PanelTool.UN_MaskPanel();
                                    PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginGSID, gameServers[i].m_lineid.ToString());
                                    PlayerSetting.SavePlayerSettings_CN(GamePlayerSettings.Player_CN_LastLoginGSName, gameServers[i].m_lineid.ToString());
                                    this.AccessGameServer(gameServers[i]);
                                    return;
                                }
                                break;
                            }
                        }
                    }
                }
                // The first accessible server in list order is used, and its line id is saved so
                // the next reconnect prefers it.
                for (int j = 0; j < gameServers.Count; j++)
                {
                    if (LoginModule.GSAccessible(gameServers[j].m_state))
                    {
                        this.loginInfo.m_ChangeType = ChangeLineType.CHANGELOGIN;
                        this.loginInfo.m_CurLineIndex = j;
                        lineChosen = true;
                        PanelTool.UN_MaskPanel();
                        PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginGSID, gameServers[j].m_lineid.ToString());
                        PlayerSetting.SavePlayerSettings_CN(GamePlayerSettings.Player_CN_LastLoginGSName, gameServers[j].m_lineid.ToString());
                        this.AccessGameServer(gameServers[j]);
                        return;
                    }
                }
            }
        }
        // Reached only when no line was chosen. A reconnect retries until m_gsTryConnCount reaches
        // msr_connectRetryMaxTime. Example: a third empty result shows attempt 3 on the tips panel
        // and asks for the list again after 5 seconds, while the fifth resets the counter and
        // shows the tips panel with its countdown.
        if (!lineChosen)
        {
            LogErrorToFile("No Usable Server in GameLineServerList");
            if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
            {
                if (m_gsTryConnCount >= msr_connectRetryMaxTime)
                {
                    m_gsTryConnCount = 0;
                    Singleton<LoginLogic>.Instance.MaskConstReconnectTipsPanel(true, true, true);
                }
                else
                {
                    Singleton<LoginLogic>.Instance.ConstReconnectTipsPanelTimes(m_gsTryConnCount);
                    Common.Root.coro.StartCoroutine(RequestGSLineEnum());
                }
            }
            else
            {
                // On a fresh login the user chooses: the first button asks for the list again and,
                // 0.1 seconds later, shows the progress box if no message box is open, and the
                // second button returns to the start screen.
                string msg1 = TextManager.GetText_S(TextDef.login_serverListGSDownLoadFailedMsg);
                string msg2 = TextManager.GetText_S(TextDef.login_getLSOnlineFailedMsg);

                UIEventListener.VoidDelegate onBtnCallback1 = delegate(UnityEngine.GameObject _btn1)
                {
                    LoginLogic.LogToFile("Request GameLineServerList with U2LS_RequestGSLine");
                    U2LS_RequestGSLine request = new U2LS_RequestGSLine();
                    Networker.Instance.SendMessage(request);
                    Common.Root.coro.StartCoroutine(this.StopLoginStepBox_NoConflict(0.1f, TextManager.GetText_S(TextDef.login_getGSOnline)));
                };
                string msg3 = TextManager.GetText_S((TextDef)471776);

                if (LoginLogic.ms_retrieveGsLineBtnResponse == null)
				{
					LoginLogic.ms_retrieveGsLineBtnResponse = _btn2 =>
					{
						QuitToStartGame(null, true, true);
					};
				}

                LoginLogic.TwoWaySelectBox(msg1, msg2, onBtnCallback1,  msg3, LoginLogic.ms_retrieveGsLineBtnResponse);
            }
        }
        else
        {
            LoginLogic.StopLoginStepBox(TextManager.GetText_S(TextDef.login_getPlayerList), null, true, null);
        }
    }

    /// <summary>
    /// The 5-second pause spaces out the reconnect list requests made from
    /// OnLS2U_GameLineServerList.
    /// </summary>
    private IEnumerator RequestGSLineEnum()
    {
        yield return new WaitForSeconds(5);
        U2LS_RequestGSLine request = new U2LS_RequestGSLine();
        Networker.Instance.SendMessage(request);
    }

    /// <summary>
    /// The list is stored in tempUserPlayerList before anything else, so it is kept even if the
    /// steps below throw.
    /// </summary>
    private void OnGS2U_UserPlayerList(BaseMessage msg)
    {        
        GS2U_UserPlayerList gS2U = (msg as GS2U_UserPlayerList);
        if (gS2U != null)
        {
            loginInfo.tempUserPlayerList = gS2U;
            try
            {
                if (gS2U.m_info != null && gS2U.m_info.Count != 0)
                {
                    UserPlayerData userPlayerData = PanelTool.DefaultSelectRoleData(gS2U.m_info);
                    Transform model;
                    if (userPlayerData != null)
                    {
                        // The default role's model is loaded with its equipment, the weapons are
                        // taken off, and the model is released right away. No reference to the
                        // model is kept.
                        model = PelnoTra.EquipTool.LoadModelAccordingEquipList(userPlayerData.m_career, userPlayerData.m_visible_equips, userPlayerData.m_fashionList, userPlayerData.m_refine_levels);
                        PelnoTra.EquipTool.UnloadWeapon(model, EquipmentDefine.EquipmentType.Offhand, (Career)userPlayerData.m_career);
                        PelnoTra.EquipTool.UnloadWeapon(model, EquipmentDefine.EquipmentType.Weapon, (Career)userPlayerData.m_career);
                        PelroTo.GameAssetsLoader.Unload(ref model);
                    }

                    // The role ids are passed in the server's list order, together with the id of
                    // the selected login server.
                    var list = new List<ulong>();
                    for (int i = 0; i < gS2U.m_info.Count; i++)
                    {
                        list.Add(gS2U.m_info[i].m_roleID);
                    }
                    LoginModuleEx.OnLogin(loginInfo.selectedLSInfo.iserverid, list);
                }                
                // Runs for an empty role list too. An exception anywhere in this block is only
                // logged, and the step box is still cleared and the notice request still scheduled
                // after it.
                GameLoginModule.ChangeCharacterSelectList();
            }
            catch (Exception e)
            {
                LoginLogic.LogErrorToFile(string.Format("Received GS2U_UserPlayerList Exception! {0}", e.ToString()));
            }
            ClearStopLoginStepBox();
            SendNoticeRequestWithWait();
        }
        else
        {
            LoginLogic.LogErrorToFile("GS2U_UserPlayerList is NULL!");
            LoginLogic.StopLoginStepBox("Fatal Error! UserPlayerList is NULL!", null, true, null);
        }
    }

    /// <summary>
    /// Sends the enter game message.
    /// </summary>
    /// <param name="roleID">Role ID.</param>
    public void SendEnterGameMessage(ulong roleID)
    {
        try
        {
            U2GS_SelPlayerEnterGame u2GS = new U2GS_SelPlayerEnterGame();
            u2GS.m_roleID = roleID;
            Networker.Instance.SendMessage(u2GS);
            LoginModuleEx.OnSelectedRole(roleID);
        }
        finally
        {
            this.loginInfo.reConnData_GS.roleID = roleID;
            LogToFile(string.Format("-------Send U2GS_SelPlayerEnterGame------ Role ID : {0}", roleID));
			Game.Sig.scene.emit_RequestEnterWorld();
        }
    }    

    /// <summary>
    /// Inits the change GS line functions. For WorldState Scene.
    /// </summary>
    public void InitChangeGSLineFuncs()
    {
        this.UnInitNetMsg();
        this.m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
        {
            NetMessageReg.Bind<GS2U_ChangeLineResponse>(OnGS2U_ChangeLineResponse),
            NetMessageReg.Bind<Any_ChangeMap>(OnAny_ChangeMap)
        });
        this.m_changeGSLineInitialized = true;
    }

    public void UnInitChangeGSLineFuncs()
    {
        if (this.m_changeGSLineInitialized)
        {
            this.m_changeGSLineInitialized = false;
            this.UnInitNetMsg();
        }
    }

    /// <summary>
    /// Does nothing unless a reconnect or a line change is in progress. Otherwise it clears both
    /// flags, closes the step box and every leveled box, and unregisters the change-line handlers.
    /// </summary>
    public void ClearSpecialLoginMark()
    {
        if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS || Singleton<LoginLogic>.Instance.loginInfo.isChangeGSLine)
        {
            Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS = false;
            Singleton<LoginLogic>.Instance.loginInfo.isChangeGSLine = false;
            ClearStopLoginStepBox();
            LeveledMessageBox.CloseAllLeveledMessageBox(true);
            UnInitChangeGSLineFuncs();
        }
    }

    private void OnGS2U_ChangeLineResponse(GS2U_ChangeLineResponse msg)
    {
        if (msg != null)
        {
            CreatePopListByChangeLineResponse(msg);
        }
    }

    /// <summary>
    /// Acts only during a line change and for a map id that has a Mapsetting. Only when the new map
    /// equals the active scene's map is it reloaded through SceneLoading at the sent position, with
    /// m_y used as z.
    /// </summary>
    private void OnAny_ChangeMap(Any_ChangeMap msg)
    {
        Database.Mapsetting mapsetting = Database.Mapsetting.Get((int)msg.m_mapId);
        if (mapsetting != null && loginInfo.isChangeGSLine)
        {
            PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginGSID, Singleton<LoginLogic>.Instance.loginInfo.GSLineID);
            PelnoTra.Scene activeScene = WorldState.activeScene;
            if (activeScene != null)
            {
                var currId = activeScene.mapId;
                if (currId == mapsetting.id)
                {
                    Global.OffLineMode = false;                    
                    SceneLoadingState.LoadingArgs param = new SceneLoadingState.LoadingArgs();
                    param.mapSetting = mapsetting;
                    param.x = msg.m_x;
                    param.z = msg.m_y;
                    // Closes all UI before the state change, then schedules the notice request 1.5
                    // seconds later, as after the role list.
                    Game.GlobalUI.sharedInstance.CloseAll(false);
                    Singleton<Common.UIManager>.Instance.CloseAllScene(true);
                    SceneLoadingState.SetfirstTimeToMap(activeScene, mapsetting.id);
                    GameSceneManager.sharedInstance.GetCurrentTickScene().ChangeToState<GameStateId>(GameStateId.SceneLoading, param, (ReservedAction)4);
                    SendNoticeRequestWithWait();
                }
            }            
        }
    }

    /// <summary>
    /// Starts the change line.
    /// </summary>
    public void StartChangeLine()
    {
        this.InitChangeGSLineFuncs();
        PelnoTra.Scene mainWorldScene = WorldState.activeScene;

        if(mainWorldScene != null)
        {
            mainWorldScene.FreezeLocalPlayer(0.1f);
        }
        this.ChangeGSLineRequest(ChangeLineRequest.CHANGELINE);
        this.SetCancelChangeLineMessageBox(TextManager.GetText_S(TextDef.login_getGSOnline), true);
    }

    private void ChangeGSLineRequest(ChangeLineRequest request = ChangeLineRequest.CHANGELINE)
    {
        U2GS_ChangeLineRequest u2GS_ChangeLineRequest = new U2GS_ChangeLineRequest();
        if(u2GS_ChangeLineRequest != null)
        {
            // The request type goes out as a byte cast of the enum value.
            u2GS_ChangeLineRequest.m_type = (byte)request;
            Networker.Instance.SendMessage(u2GS_ChangeLineRequest);
        }        
    }

    /// <summary>
    /// The target server comes from the custom data attached to the pressed button. Clearing
    /// onClick keeps a second press from starting a second change.
    /// </summary>
    private void RequestAccessGS(GameObject sender)
    {
        GameServerInfo GSInfo = UICustomDataHolder.Get(sender).data as GameServerInfo;
        UIEventListener.Get(sender).onClick = null;

        // A button with no server data shows a rollback prompt and cancels the change.
        if (GSInfo == null)
        {
            string msg = TextManager.GetText_S(TextDef.login_GSChangeLineRollBackMsg);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, msg, null, null, 0, MsgPriority.Low, true);
            this.CancelChangeLine(null);
        }
        else
        {
            // The box has no cancel button while connecting. The first delegate marks the line
            // change and sends acknowledgement 0, and the second runs after 0.5 seconds to switch
            // the connection.
            this.SetCancelChangeLineMessageBox(TextManager.GetText_S(TextDef.login_connecting), false);
            Common.Root.coro.StartCoroutine(CommonHelper.UIHelps.DoFuncAfterFunc(delegate
            {
                this.loginInfo.isChangeGSLine = true;
                U2GS_ChangeLineRequestAck u2GS_ChangeLineRequestAck = new U2GS_ChangeLineRequestAck();
                u2GS_ChangeLineRequestAck.m_yes = 0;
                Networker.Instance.SendMessage(u2GS_ChangeLineRequestAck);
            }, 0.5f, delegate
            {
                this.loginInfo.m_ChangeType = ChangeLineType.CHANGEWORLD;
                // The stored index is looked up by line id in the login-time server list. If no
                // entry matches, m_CurLineIndex keeps its old value.
                for (int i = 0; i < this.loginInfo.gameServerList.m_gameServers.Count; i++)
                {
                    if (this.loginInfo.gameServerList.m_gameServers[i].m_lineid == GSInfo.m_lineid)
                    {
                        this.loginInfo.m_CurLineIndex = i;
                        break;
                    }
                }

                try
                {
                    // should cache last ip/port
                    Networker.Instance.m_lastIP = Networker.Instance.m_ip;
                    // The new endpoint is written to the Networker before disconnecting, and the
                    // calling thread then pauses for 100 ms. The login data is synced with the
                    // identity taken from the change-line response.
                    Networker.Instance.m_lastPort = Networker.Instance.m_port;
                    Networker.Instance.m_ip = GSInfo.m_ip;
                    Networker.Instance.m_port = GSInfo.m_port;
                    LoginLogic.DoNetDisconnect();
                    System.Threading.Thread.Sleep(100);                

                    LoginLogic.LogToFile(string.Format("ChangeGSLine -> Get New Key : {0}", LoginLogic.ms_tempIdentity));

                    this.loginInfo.SyncLoginGSData(LoginLogic.ms_tempIdentity, GSInfo.m_lineid.ToString());
                }
                finally
                {
                    // In the finally block, so the ticker is asked to connect to the new line even
                    // if one of the switching steps throws.
                    this.ChangeLine_ConnGS();
                }
            }));
        }
    }

    /// <summary>
    /// Sends the change line login message.
    /// </summary>
    public void SendChangeLineLoginRequest()
    {
        U2GS_ChangeLineLoginRequest u2GS_ChangeLineLoginRequest = new U2GS_ChangeLineLoginRequest();
        if(u2GS_ChangeLineLoginRequest != null)
        {
            u2GS_ChangeLineLoginRequest.m_accountID = Singleton<LoginLogic>.Instance.loginInfo.accountID;
            u2GS_ChangeLineLoginRequest.m_key = Singleton<LoginLogic>.Instance.loginInfo.identity;
            u2GS_ChangeLineLoginRequest.m_protocolVer = 362;

            if (LPersistentData.props != null)
            {
                u2GS_ChangeLineLoginRequest.m_roleID = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            }
            else
            {
                u2GS_ChangeLineLoginRequest.m_roleID = Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.roleID;
            }

            Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.accountID = u2GS_ChangeLineLoginRequest.m_accountID;
            Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.key = u2GS_ChangeLineLoginRequest.m_key;
            Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.protocolVer = u2GS_ChangeLineLoginRequest.m_protocolVer;
            Singleton<LoginLogic>.Instance.loginInfo.reConnData_GS.roleID = u2GS_ChangeLineLoginRequest.m_roleID;
        }
        Networker.Instance.SendMessage(u2GS_ChangeLineLoginRequest);
    }

    /// <summary>
    /// While still connected, the server is told to cancel with acknowledgement 1. Once
    /// disconnected, for example after RequestAccessGS has switched the endpoint, the client rolls
    /// back to the previous line instead.
    /// </summary>
    private void CancelChangeLine(GameObject go)
    {
        if(Networker.Instance.isConnected)
        {
            U2GS_ChangeLineRequestAck u2GS_ChangeLineRequestAck = new U2GS_ChangeLineRequestAck();
            u2GS_ChangeLineRequestAck.m_yes = 1;
            Networker.Instance.SendMessage(u2GS_ChangeLineRequestAck);
        }
        else
        {
            Singleton<LoginLogic>.Instance.ChangeLine_RollBackLineGS();
        }
    }

    private void ChangeLine_ConnGS()
    {
        this.loginTicker.RequestChangeLineGS();
    }

    /// <summary>
    /// Entities go first, then the login data is inverted, and then the ticker reconnects to the
    /// previous line.
    /// </summary>
    private void ChangeLine_RollBackLineGS()
    {
        this.ReleaseEntities();
        this.loginInfo.InverseLoginGSData();
        this.loginTicker.RollBackLineGS();
    }

    // Only For World Scene Change line Message Handle
    private void CreatePopListByChangeLineResponse(GS2U_ChangeLineResponse changeLineResponse)
    {
        this.SetCancelChangeLineMessageBox(TextManager.GetText_S(TextDef.login_GSChangeLineGetListSucc), true);
        bool panelCreated = false;
        if (changeLineResponse != null)
        {
            LoginLogic.ms_tempIdentity = changeLineResponse.m_identity;
            List<GameServerInfo> gameServers = changeLineResponse.m_gameServers;
            if (gameServers != null && gameServers.Count > 0)
            {
                List<ManualSelectionPanel.Btn> widgets = null;
                ManualSelectionPanel manualSelectionPanel = ManualSelectionPanel.CreateNewPanel(gameServers.Count, ref widgets, true);
                if (manualSelectionPanel != null)
                {
                    panelCreated = true;
                    manualSelectionPanel.SetPanelCloseCallBackFunc(delegate (GameObject _go)
					{
						this.CancelChangeLine(_go);
					});
                    manualSelectionPanel.SetTitle(TextManager.GetText_S(TextDef.login_changeGSInGame_GSList));
                }
                else
                {
                    LogWarningToFile("No UI Res of [ManualSelectionPanel]");
                }
                if (widgets != null)
                {
                    string playerSetstr = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginGSID);
                    for (int i = 0; i < widgets.Count && i < gameServers.Count; i++)
                    {
                        GameServerInfo gameServerInfo = gameServers[i];
                        ManualSelectionPanel.Btn btn = widgets[i];
                        if (gameServerInfo != null && btn != null)
                        {
                            // The line saved as the last login line gets CancelChangeLine, so
                            // choosing the current line cancels. Every other line gets
                            // RequestAccessGS with its GameServerInfo as the button data.
                            if (gameServerInfo.m_lineid.ToString() == playerSetstr)
                            {
                                btn.SetButton(gameServerInfo.m_name, this.CancelChangeLine, gameServerInfo, true, null);
                            }
                            else
                            {
                                btn.SetButton(gameServerInfo.m_name, this.RequestAccessGS, gameServerInfo, false, null);
                            }
                        }
                    }
                }
            }
        }
        // Without a panel a failure prompt is shown. In both cases the waiting box is closed
        // afterwards.
        if (!panelCreated)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.login_getGSOnlineFailed), null, null, 0, MsgPriority.Low, true);
        }
        this.CloseCancelChangeLineMessageBox();
    }

    /// <summary>
    /// Shown at the change-line message box level. The cancel text is always the button label, but
    /// it calls CancelChangeLine only when addCancelFunc is true.
    /// </summary>
    private LeveledMessageBox SetCancelChangeLineMessageBox(string msg, bool addCancelFunc = true)
    {
        UIEventListener.VoidDelegate cancelFunc = null;
        if (addCancelFunc)
        {
            cancelFunc = new UIEventListener.VoidDelegate(this.CancelChangeLine);
        }
        return LeveledMessageBox.Get((int)GameSettingData.MessageBoxLevel.MessageBox_ChangeGSLine, msg, TextManager.GetText_S((TextDef)471776), cancelFunc, null, null, false, false);
    }

    private void CloseCancelChangeLineMessageBox()
    {
        LeveledMessageBox.CloseLeveledMessageBox((int)GameSettingData.MessageBoxLevel.MessageBox_ChangeGSLine);
    }

    /// <summary>
    /// The button runs the optional callback and then returns to the start screen. After showing
    /// the box, both panel buttons are set to showBtn, so false gives a progress box with no
    /// buttons, as used for the platform-authenticated step.
    /// </summary>
    public static void StopLoginStepBox(string showMsg, Action callBack = null, bool showBtn = true, string btnName = null)
    {
        ButtonInformation button = new ButtonInformation();
        if(!string.IsNullOrEmpty(btnName))
        {
            button.buttonName = btnName;
        }
        else
        {
            button.buttonName = TextManager.GetText_S((TextDef)471776);
        }
        button.buttonFunc = null;
        button.buttonDelegate = delegate(GameObject _go)
        {
            if (callBack != null)
            {
                callBack();
            }
            LoginLogic.QuitToStartGame(null, true, true);
        };
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, showMsg, button, null, 0, MsgPriority.Low, true);
        MessageBoxPanel messageBoxPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<MessageBoxPanel>();
        if (messageBoxPanel != null)
        {
            if (messageBoxPanel.buttonOne != null)
            {
                messageBoxPanel.buttonOne.SetActive(showBtn);
            }
            if (messageBoxPanel.buttonTwo != null)
            {
                messageBoxPanel.buttonTwo.SetActive(showBtn);
            }
        }
    }

    /// <summary>
    /// Waits for the end of the frame plus sec seconds, then shows the box only if no
    /// MessageBoxPanel is open. Unlike StopLoginStepBox, it does not change button visibility.
    /// </summary>
    public IEnumerator StopLoginStepBox_NoConflict(float sec, string showMsg, Action callBack = null, bool showBtn = true, string btnName = null)
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForSeconds(sec);
        MessageBoxPanel messageBoxPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<MessageBoxPanel>();
        if (messageBoxPanel == null)
        {
            ButtonInformation yesBut = new ButtonInformation();
            if (!string.IsNullOrEmpty(btnName))
            {
                yesBut.buttonName = btnName;
            }
            else
            {
                yesBut.buttonName = TextManager.GetText_S((TextDef)471776);
            }
            yesBut.buttonFunc = null;
            yesBut.buttonDelegate = delegate(GameObject _go)
            {
                if (callBack != null)
                {
                    callBack();
                }
                LoginLogic.QuitToStartGame(null, true, true);
            };
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, showMsg, yesBut, null, 0, MsgPriority.Low, true);
        }
    }

    /// <summary>
    /// Shows the two way select box.
    /// </summary>
    /// <param name="showMsg">Show message.</param>
    /// <param name="btn1">Btn1.</param>
    /// <param name="funOne">Fun one.</param>
    /// <param name="btn2">Btn2.</param>
    /// <param name="funTwo">Fun two.</param>
    public static void TwoWaySelectBox(string showMsg, string btn1, UIEventListener.VoidDelegate funOne, string btn2, UIEventListener.VoidDelegate funTwo)
    {
        ButtonInformation buttonInformation = new ButtonInformation();
        buttonInformation.buttonName = btn1;
        buttonInformation.buttonFunc = null;
        buttonInformation.buttonDelegate = funOne;
        ButtonInformation buttonInformation2 = new ButtonInformation();
        buttonInformation2.buttonName = btn2;
        buttonInformation2.buttonFunc = null;
        buttonInformation2.buttonDelegate = funTwo;
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, showMsg, buttonInformation, buttonInformation2, 0, MsgPriority.Low, true);
    }

    /// <summary>
    /// Closes the one MessageBoxPanel found, if any.
    /// </summary>
    public static void ClearStopLoginStepBox()
    {
        MessageBoxPanel messageBoxPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<MessageBoxPanel>();
        if (messageBoxPanel != null)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(messageBoxPanel, true);
        }
    }

    /// <summary>
    /// Disconnects and pauses message handling before showing the box, so nothing is handled while
    /// the box is open. The box is shown at High priority, and its button runs the callback and
    /// then returns to the start screen.
    /// </summary>
    public static void DisConnectedMessageBox(string disConnMsg, string btn = null, Action voidFunc = null)
    {
        LoginLogic.DoNetDisconnect();
        LoginLogic.StopHandleNetMsg();
        ButtonInformation button = new ButtonInformation();
        if (!string.IsNullOrEmpty(btn))
        {
            button.buttonName = btn;
        }
        else
        {
            button.buttonName = TextManager.GetText_S((TextDef)347677);
        }
        button.buttonFunc = null;
        button.buttonDelegate = delegate(GameObject _go)
        {
            if (voidFunc != null)
            {
                voidFunc();
            }
            LoginLogic.QuitToStartGame(null, true, true);
        };
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, disConnMsg, button, null, 500, MsgPriority.High, true);
    }

    /// <summary>
    /// Leveled variant. DoNetDisconnect already pauses message handling. Its button runs the
    /// callback, returns to the start screen and then closes every leveled box.
    /// </summary>
    public static void DisConnectedMessageBox(GameSettingData.MessageBoxLevel msgLevel, string disConnMsg, string btn = null, Action voidFunc = null)
    {
        LoginLogic.DoNetDisconnect();
        string btnName = (!string.IsNullOrEmpty(btn)) ? btn : TextManager.GetText_S((TextDef)347677);
        LeveledMessageBox.Get((int)msgLevel, disConnMsg, btnName, delegate(UnityEngine.GameObject _go)
        {
            if (voidFunc != null)
            {
                voidFunc();
            }
            LoginLogic.QuitToStartGame(null, true, true);
            LeveledMessageBox.CloseAllLeveledMessageBox(false);
        }, null, null, false, false);
    }

    /// <summary>
    /// Closes the disconnect-level box, resumes message handling and resets the heartbeat count. It
    /// does not reconnect or add the state listener again.
    /// </summary>
    public static void CancelDisconnectedMsgBox()
    {
        LeveledMessageBox.CloseLeveledMessageBox((int)GameSettingData.MessageBoxLevel.MessageBox_Disconnect);
        LoginLogic.ReHandleNetMsg();
        LoginLogic.ReStartHeartBeater();
    }

    public static void StopUpdateStepBox(string showMsg)
    {
        ButtonInformation button = new ButtonInformation();
        button.buttonName = TextManager.GetText_S((TextDef)471776);
        button.buttonFunc = null;
        var buttonOne = button;

        // The button delegate is created once and cached, so every call passes the same delegate
        // instance.
        if(LoginLogic.ms_quitToStartGameV1 == null)
		{
			LoginLogic.ms_quitToStartGameV1 = delegate(GameObject _go)
            {
                LoginLogic.QuitToStartGame(null, true, true);
            };
		}
        buttonOne.buttonDelegate = LoginLogic.ms_quitToStartGameV1;

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, showMsg, button, null, 0, MsgPriority.Low, true);
    }

    public static void ClearMessageBoxPanel()
    {
        CommonHelper.UIHelps.CloseOpenedUIPanel<MessageBoxPanel>();
    }

    /// <summary>
    /// Clears the loading panel's onTransition only while the current state is SceneLoading. The
    /// tip messages are cleared in every case.
    /// </summary>
    public static void NullSceneLoadingTransition()
    {
        var currentScene = GameSceneManager.sharedInstance.GetCurrentTickScene();
        if(currentScene != null)
        {
            var state = currentScene.GetCurrentState() as GameStateBase;
            if (state != null)
            {
                GameStateId stateId = state.GetStateId();
                if (stateId == GameStateId.SceneLoading)
                {
                    LoadingPanel loadingPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<LoadingPanel>();
                    if (loadingPanel != null)
                    {
                        loadingPanel.onTransition = null;
                    }
                }
            }
        }
        
        Singleton<MessageBoxManager>.Instance.ClearTipsMsg();
    }

    /// <summary>
    /// Clears any earlier skip before adding int.MaxValue skip frames, so message handling stays
    /// paused until ReHandleNetMsg clears it.
    /// </summary>
    public static void StopHandleNetMsg()
    {
        LoginLogic.ReHandleNetMsg();
        Networker.sharedInstance.AddSkipFrame(2147483647);
    }

    public static void ReHandleNetMsg()
    {
        Networker.sharedInstance.ClearSkipFrame();
    }

    /// <summary>
    /// The stop, restart and listener helpers all reset the net delay count, and ReStartHeartBeater
    /// does this twice through SetHeartBeaterListener.
    /// </summary>
    public static  void StopHeartBeater()
    {
        Singleton<SimpleNetDelay>.Instance.ResetNetDelayCount();
    }

    public static void ReStartHeartBeater()
    {
        LoginLogic.SetHeartBeaterListener();
        Singleton<SimpleNetDelay>.Instance.ResetNetDelayCount();
    }

    public static void SetHeartBeaterListener()
    {
        Singleton<SimpleNetDelay>.Instance.ResetNetDelayCount();
    }

    /// <summary>
    /// 从后台唤回再激活逻辑接口
    /// </summary>
    public void ReStartHeartBeaterFromBackgroundRunner()
    {
        LoginLogic.ReStartHeartBeater();
        if(Networker.Instance.isConnected)
        {
            LeveledMessageBox.CloseLeveledMessageBox((int)GameSettingData.MessageBoxLevel.MessageBox_Disconnect);
        }
        else if(LoginLogic.CheckIsWorldState())
        {
            AutoReConnFunc();
        }
        LoginLogic.ReHandleNetMsg();
    }

    /// <summary>
    /// An assigned onNetStatusChanged receives every state change and replaces the default handling
    /// below. Without it, only Disconnected is acted on.
    /// </summary>
    public void OnGSNetStateChanged(SocketClient.Status state)
    {
        if (this.onNetStatusChanged != null)
        {
            this.onNetStatusChanged(state);
        }
        else if(state == SocketClient.Status.Disconnected)
        {
            // The listener is removed first so the disconnect handling runs once. The heartbeat
            // and ticker stop, and then in World the reconnect tips panel is shown, while
            // elsewhere a reconnect attempt is started if one is in progress and the disconnect
            // box is shown.
            this.DeleteNetStateListener();
            LoginLogic.StopHeartBeater();
            this.loginTicker.StopLoginTicker();
            LoginLogic.LogToFile(string.Format("Socket DisConnected, NetClient.NetworkState == {0}", state.ToString()));

            if (LoginLogic.CheckIsWorldState())
            {
                AutoReConnFunc();                
            }
            else
            {
                if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
                {
                    this.DoReConnToServer();
                }
                LoginLogic.DisConnectedMessageBox(GameSettingData.MessageBoxLevel.MessageBox_Disconnect, Singleton<TextManager>.Instance.GetText(TextDef.NetDisconnected), null, null); 
            }
        }
        // Runs on every path, so handling resumes even after DisConnectedMessageBox has paused it
        // above.
        LoginLogic.ReHandleNetMsg();
    }

    /// <summary>
    /// Clears cached game data before disconnecting. The disconnect already removes the state
    /// listener, and the call after it removes it again if one is still registered.
    /// </summary>
    public static void PreQuit()
    {
        ShowEffectUIController.Instance.QuitGame();

        //清除选中副本状态
        CopyPanel.ClearSelectCopy();

        MountDatas.release();
        RankPanel.ClearData(0);

		Database.Copy.ResetScore();
        LoginLogic.DoNetDisconnect();
		Singleton<LoginLogic>.Instance.DeleteNetStateListener();
    }

    /// <summary>
    /// Most message box buttons in this class end here. It closes all UI, resets the game logic
    /// mode, optionally clears useDefaultServer, clears recharge data, disconnects through PreQuit
    /// and shows the start background. The loading panel is shown or closed as asked, and the
    /// platform login object then runs QuitToUpdateState with arg.
    /// </summary>
    public static void QuitToStartGame(object arg = null, bool toShowLoadingPanel = true, bool resetAutoLogin = true)
    {
        Singleton<Common.UIManager>.Instance.CloseAllScene(true);
        Client.gameLogicEnum = Client.GameLogicEnum.Normal;
        if(resetAutoLogin)
        {
            Singleton<LoginLogic>.Instance.loginInfo.useDefaultServer = false;
        }
        RechargeData.Clear(TRechargeType.all);
        MacInfoPlugin.OnLogoutGame();
        
        LoginLogic.PreQuit();
        StartBgPanel.Open();
        if (toShowLoadingPanel)
        {
            LoadingPanel.ShowPanelHideBar();
        }
        else
        {
            CommonHelper.UIHelps.CloseOpenedUIPanel<LoadingPanel>();
        }

        Common.Root.coro.StartCoroutine(Singleton<LoginLogic>.Instance.loginFunc.QuitToUpdateState(arg));
    }

    /// <summary>
    /// When connected with an active scene, the logout message carries the local player code and
    /// the reason, and handling is then paused without closing the socket. Five seconds later the
    /// game returns to start without a loading panel and keeps the auto-login setting.
    /// </summary>
    public static void QuitToStartGame_NoticeServer(LogoutReason reson)
    {        
        Common.RootCoroutine rootCoro = Common.Root.coro;

        Action doFuncV1 = delegate
        {
            if (Networker.Instance.isConnected)
            {
                Any_PlayerLogout any = new Any_PlayerLogout();
                PelnoTra.Scene activeScene = WorldState.activeScene;
                if (activeScene != null)
                {
                    ulong localPlayerCode = activeScene.GetLocalPlayerCode();
                    any.m_code = localPlayerCode;
                    any.m_reason = (byte)reson;
                    Networker.Instance.SendMessage(any);
                    LoginLogic.DoPreNetDisconnect();                    
                }
            }
        };

        float sec = 5f;

        if(LoginLogic.ms_quitToStartGameV2 == null)
		{
			LoginLogic.ms_quitToStartGameV2 = delegate
            {
                LoginLogic.QuitToStartGame(null, false, false);
            };
		}

        rootCoro.StartCoroutine(CommonHelper.UIHelps.DoFuncAfterFunc(doFuncV1, sec, LoginLogic.ms_quitToStartGameV2));
    }    

    public void StopLoginTicker()
    {
        if(this.loginTicker != null)
        {
            this.loginTicker.StopLoginTicker();
        }
    }

    /// <summary>
    /// The pre-disconnect steps run first: the heartbeat is reset, handling is paused, the listener
    /// is removed and the receive queue is cleared, so already received messages are not handled
    /// after the socket closes.
    /// </summary>
    public static void DoNetDisconnect()
    {
        LoginLogic.DoPreNetDisconnect();
        Networker.Instance.Disconnect(false);
    }

    public static void DoPreNetDisconnect()
    {
        LoginLogic.StopHeartBeater();
        LoginLogic.StopHandleNetMsg();        
        Singleton<LoginLogic>.Instance.DeleteNetStateListener();

        Networker.Instance.ClearRecvQueue();
    }

    /// <summary>
    /// Undoes DoPreNetDisconnect in reverse: handling resumes, the heartbeat restarts and the state
    /// listener is added back.
    /// </summary>
    public static void DoNetConnected()
    {
        LoginLogic.ReHandleNetMsg();
        LoginLogic.ReStartHeartBeater();
        Singleton<LoginLogic>.Instance.AddNetStateListener();
    }

    public void AccessGameServer(GameServerInfo gameServerInfo)
    {
        this.loginTicker.AccessGameServer(gameServerInfo);
    }

    /// <summary>
    /// Logins the ls.
    /// </summary>
    public void LoginLS()
    {
        this.loginTicker.LoginLS();
    }

    /// <summary>
    /// Adds the net state listener.
    /// </summary>
    public void AddNetStateListener()
    {
        if (!Networker.Instance.hasStateCallBack)
        {
            Networker.Instance.onStateChanged += OnGSNetStateChanged;
        }        
    }

    public void DeleteNetStateListener()
    {
        if (Networker.Instance.hasStateCallBack)
        {
            Networker.Instance.onStateChanged -= OnGSNetStateChanged;
        }
    }

    /// <summary>
    /// Returns two names: UpdatingPanel if that scene is open, otherwise LoadingPanel, followed by
    /// "StartBgPanel".
    /// </summary>
    public static List<string> SelectMaskPanel()
    {
        List<string> list = new List<string>();

        string  maskPanelName = "LoadingPanel";
        if (Singleton<Common.UIManager>.Instance.FindScene("UpdatingPanel") != null)
        {
            maskPanelName = typeof(UpdatingPanel).Name ?? "UpdatingPanel";
        }
        else
        {
            maskPanelName = typeof(LoadingPanel).Name ?? "LoadingPanel";
        }
        list.Add(maskPanelName);
        list.Add("StartBgPanel");
        return list;
    }

    public static bool CheckIsWorldState()
    {
        return CheckInGameState(GameStateId.World);
    }

    /// <summary>
    /// Uses sharedInstanceUnsafe and returns false when the manager, the scene or the state is
    /// missing, or when the state id differs.
    /// </summary>
    public static bool CheckInGameState(GameStateId gameState)
    {
        bool r = false;
        GameSceneManager gameSceneManager = GameSceneManager.sharedInstanceUnsafe;
        if (gameSceneManager != null)
        {
            IGameScene currentTickScene = gameSceneManager.GetCurrentTickScene();
            if (currentTickScene != null)
            {
                GameStateBase state = currentTickScene.GetCurrentState() as GameStateBase;
                if (state != null)
                {
                    GameStateId stateId = state.GetStateId();
                    if (stateId == gameState)
                    {
                        r = true;
                    }
                }
            }
        }
        return r;
    }

    /// <summary>
    /// Returns true when the manager, the scene or the state is missing, or when the state id is
    /// Default. Example: a scene in the World state returns false.
    /// </summary>
    public static bool CheckIsTargetStateOrGameSceneNotInited(GameStateId gameState)
    {
        bool isNotTarget = true;
        bool notInitedOrInvalidState = false;
        GameSceneManager gameSceneManager = GameSceneManager.sharedInstanceUnsafe;

        if (gameSceneManager != null)
        {
            IGameScene currentTickScene = gameSceneManager.GetCurrentTickScene();
            if (currentTickScene != null)
            {
                GameStateBase state = currentTickScene.GetCurrentState() as GameStateBase;
                if (state != null)
                {
                    isNotTarget = false;
                    GameStateId stateId = state.GetStateId();
                    if (stateId == GameStateId.Default)
                    {                        
                        notInitedOrInvalidState = true;
                    }
                }
            }
        }

        return (isNotTarget || notInitedOrInvalidState);
    }

    /// <summary>
    /// Returns Default when there is no tick scene or state. It uses sharedInstance, unlike the
    /// checks above, which use sharedInstanceUnsafe.
    /// </summary>
    public static GameStateId getCurrentGameStateID
    {
        get
        {
            IGameScene currentTickScene = GameSceneManager.sharedInstance.GetCurrentTickScene();
            if (currentTickScene != null)
            {
                GameStateBase state = currentTickScene.GetCurrentState() as GameStateBase;
                if (state != null)
                {
                    return state.GetStateId();
                }
            }
            return GameStateId.Default;
        }
    }

    /// <summary>
    /// Removes the local player by its code, clears the local player on both the container and the
    /// scene, and then destroys LocalPlayerRoot.
    /// </summary>
    public void DeleteLocalPLayer(PelnoTra.Scene mainScene)
    {
        mainScene.entities.Remove(mainScene.GetLocalPlayerCode());
        EntityContainer entities = mainScene.entities;
        if (entities != null)
        {
            entities.SetLocalPlayer(null);
        }
        mainScene.SetLocalPlayer(null);
        LocalPlayerRoot.Destroy();
    }

    /// <summary>
    /// Used on rollback. After the local player is deleted, every remaining entity is handed to the
    /// scene's deferred removal cache rather than removed at once.
    /// </summary>
    private void ReleaseEntities()
    {
        PelnoTra.Scene mainWorldScene = WorldState.activeScene;
        if (mainWorldScene != null)
        {
            mainWorldScene.FreezeLocalPlayer(0.1f);
            this.DeleteLocalPLayer(mainWorldScene);
            List<PelroTo.Entity> list = mainWorldScene.FindAll<PelroTo.Entity>();
            if (list != null)
            {
                list.Remove(mainWorldScene.GetLocalPlayer());
                mainWorldScene.SetDefferRemoveCache(list);
            }
        }
    }

    /// <summary>
    /// Sends the notice request 1.5 seconds later, carrying the MD5 of the known notice ids. The
    /// delegate is cached statically and created on first use.
    /// </summary>
    private static void SendNoticeRequestWithWait()
    {
        float sec = 1.5f;

        if(LoginLogic.ms_sendNoticeRequestV1 == null)
		{
			LoginLogic.ms_sendNoticeRequestV1 = delegate
            {
                LoginLogic.LogToFile("Send NoticeRequest");
                U2GS_NoticeRequest u2GS_NoticeRequest = new U2GS_NoticeRequest();
                u2GS_NoticeRequest.m_md5 = Singleton<GameNoticeData>.Instance.NoticeIDListMD5_Normal();
                Networker.Instance.SendMessage(u2GS_NoticeRequest);
            };
		}

        Common.Root.coro.StartCoroutine(CommonHelper.UIHelps.DoFuncAfterFunc(null, sec, LoginLogic.ms_sendNoticeRequestV1));
    }

    /// <summary>
    /// Allowed only in the World or Login state. The loginTicker getter creates the ticker on
    /// demand, so that check passes. Any other state shows the disconnect box.
    /// </summary>
    public void ReConnectGameServer_DisconnectedInGame(bool mask = true)
    {
        LoginLogic.LogToFile("Try To ReConnect To Server");
        bool canUse = false;
        GameStateId currentState = LoginLogic.getCurrentGameStateID;
        GameStateId num = currentState;                       
        if(num == GameStateId.World)
        {
            if (loginTicker != null)
            {
                canUse = true;
            }            
        }
        else if (num == GameStateId.Login)
        {
            if (loginTicker != null)
            {
                canUse = true;
            }
        }
        else
            canUse = false;

        if (canUse)
        {
            // Setting isReConnToGS sends the next line list through the reconnect path of
            // OnLS2U_GameLineServerList. The optional loading panel is raised to depth 300 before
            // the platform object returns to the login state.
            loginInfo.isReConnToGS = true;
            StopLoginTicker();
            LeveledMessageBox.CloseAllLeveledMessageBox(false);
            LoadingPanel loadingPanel;
            if (mask)
            {
                loadingPanel = LoadingPanel.ShowPanelHideBar();
                if (loadingPanel != null)
                {
                    loadingPanel.SetPanelDepth(300);
                }
            }            
            Common.Root.coro.StartCoroutine(Singleton<LoginLogic>.Instance.loginFunc.QuitToLoginState(null));
        }
        else if(!canUse)
        {
            LoginLogic.DisConnectedMessageBox(GameSettingData.MessageBoxLevel.MessageBox_Disconnect, Singleton<TextManager>.Instance.GetText(TextDef.NetDisconnected), null, null); 
            LoginLogic.LogWarningToFile("Net State is NetDisconnected!!");
        }        
    }

    /// <summary>
    /// Closes all leveled boxes, disconnects through PreQuit and then shows the reconnect tips
    /// panel with its countdown and data reset.
    /// </summary>
    public void AutoReConnFunc()
    {
        LeveledMessageBox.CloseAllLeveledMessageBox(true);
        LoginLogic.PreQuit();
        this.MaskConstReconnectTipsPanel(true, true, true);
    }

    public void DoReConnToServer()
    {
        LoginLogic.PreQuit();
        ReConnectGameServer_DisconnectedInGame(true);
    }

    /// <summary>
    /// Enters with the role whose id matches the one saved by SendEnterGameMessage. It returns
    /// false for a null list or when no role matches.
    /// </summary>
    public bool SendEnterGameMessage_LastLoginRole(GS2U_UserPlayerList playerList)
    {
        if(playerList != null && playerList.m_info != null)
        {
           for (int i = 0; i < playerList.m_info.Count; i++)
           {
                UserPlayerData roleData = playerList.m_info[i];
                if(roleData != null && roleData.m_roleID == loginInfo.reConnData_GS.roleID)
                {
                    SendEnterGameMessage(loginInfo.reConnData_GS.roleID);
                    return true;
                }
           }
        }
        return false;
    }    

    /// <summary>
    /// Passes 10 and 1 to ReconnectTipsPanel.Get. If no panel comes back, a disconnect-level box
    /// with no button callback is shown instead.
    /// </summary>
    public ReconnectTipsPanel MaskConstReconnectTipsPanel(bool countDown = false, bool resetData = false, bool forceClose = false)
    {
        ReconnectTipsPanel reconnectTipsPanel = ReconnectTipsPanel.Get(countDown, 10f, 1f, resetData, forceClose);
        if(reconnectTipsPanel == null)
        {
            LeveledMessageBox.Get((int)GameSettingData.MessageBoxLevel.MessageBox_Disconnect, Singleton<TextManager>.Instance.GetText(TextDef.NetDisconnected), Singleton<TextManager>.Instance.GetText((TextDef)347677), null, null, null, false, false);
        }
        return reconnectTipsPanel;
    }

    /// <summary>
    /// Only during a reconnect: it appends the attempt number to the tips panel text and sets its
    /// button states.
    /// </summary>
    public void ConstReconnectTipsPanelTimes(int reconnTimes)
    {
        if(Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
        {
            ReconnectTipsPanel reconnectTipsPanel = Singleton<LoginLogic>.Instance.MaskConstReconnectTipsPanel(false, false, false);
            if (reconnectTipsPanel != null)
            {
                reconnectTipsPanel.setAppendMessage = string.Format(TextManager.GetText_S(TextDef.login_reconnent_message2), reconnTimes);
                reconnectTipsPanel.SetBtnClickAble(true, false);
            }
        }
    }

    /// <summary>
    /// Upper bound for m_gsTryConnCount before the reconnect tips panel replaces automatic retries.
    /// </summary>
    public const int msr_connectRetryMaxTime = 5;

    /// <summary>
    /// The single active handler registration, replaced by each Init method after disposing the old
    /// one.
    /// </summary>
    private NetMessageReg m_msgReg;

    /// <summary>
    /// Filled from the platform login result string. Its user id is reported to LoginModuleEx.
    /// </summary>
    public PlatformUserInfo platformUserInfo = new PlatformUserInfo();

    private LoginTicker m_loginTicker;

    /// <summary>
    /// When assigned, it receives all socket state changes in place of the default disconnect
    /// handling.
    /// </summary>
    public SocketClient.NetStatusChanged onNetStatusChanged;

    private LoginInfo m_loginInfo = new LoginInfo();

    private LoginFunc m_loginFunc;

    private bool m_loginPanelPCInitialized;

    private bool m_loginPanelMobileInitialized;

    /// <summary>
    /// Static, so it is shared by all instances. It is set by a login result and cleared by both
    /// Inti methods.
    /// </summary>
    private static bool ms_gotLoginResult = false;

    /// <summary>
    /// Reset when a login result arrives, and raised once for each line list received during a
    /// reconnect.
    /// </summary>
    private int m_gsTryConnCount;

    private bool m_changeGSLineInitialized;

    /// <summary>
    /// The identity from the last change-line response, used when switching to the chosen line.
    /// </summary>
    private static string ms_tempIdentity = string.Empty;

    /// <summary>
    /// Cached button and action delegates, each created on first use and reused afterwards.
    /// </summary>
    private static UIEventListener.VoidDelegate ms_quitToStartGameV1;

    private static UIEventListener.VoidDelegate ms_showLoginQueueCancelResponse;

    private static UIEventListener.VoidDelegate ms_retrieveGsLineBtnResponse;

    private static Action ms_quitToStartGameV2;

    private static Action ms_sendNoticeRequestV1;
}

/*
 * Runs the login flow as a set of step queues, one per LoginStates value, built once into allQueue
 * by InitLoginQueueSystem and ticked every frame by OnUpdateModule. InitModule either sends a
 * dropped connection straight back to the selected login server or opens the start screen and
 * switches to STARTGAME. The flow then moves through the platform login, the server list download
 * and parse, the server choice and the character create or select state. State changes come from
 * inside the steps through ChangeState, or from outside through the static Do* helpers, which find
 * the live GameLoginModule through the current scene's state. HTTP downloads run on worker
 * threads, and their callbacks store results that the queue's timers and done checks poll;
 * ms_connCount is the retry counter that the notice and server list steps share.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;

using UnityEngine;

using Common;
using Common.CommonHelper;
using Common.GameManager;
using Locale;
using Network;
using Network.Messages;

/// <summary>
/// 游戏登陆模块
/// </summary>
public class GameLoginModule : LoginModule
{
    /// <summary>
    /// Retry counter shared by the notice polling and the server list download. It is static, so it
    /// outlives this instance, and it is reset to 0 when the STARTGAME and LoadLoginServerList
    /// queues start.
    /// </summary>
    static int ms_connCount = 0;

    /// <summary>
    /// Set only after initThirdSdk returns without throwing. A failed init leaves it false, so the
    /// next InitModule tries again; a successful one is never repeated in the process.
    /// </summary>
    static bool ms_initThirdSdk = false;

    /// <summary>
    /// Retry cap. The notice timer increments before it checks, so at 5 it re-requests at counts 1
    /// to 4 and ends on the fifth firing. The server list increments inside the check, so it
    /// retries at counts 0 to 4 and gives up on the sixth timeout.
    /// </summary>
    const int ms_connCountMax = 5;

    /// <summary>
    /// Each value is a key into allQueue. ChangeState switches which queue OnUpdateModule ticks.
    /// </summary>
    public enum LoginStates : int
    {
        STARTGAME,
        PlatFormLogin,
        LoadLoginServerList,
        ShowServerList,
        ChangeToPlayerState
    }

    /// <summary>
    /// Created once per instance, in InitLoginQueueSystem, and holds one QueueDelegateSystem per
    /// LoginStates value. Callers check it for null because ticking and state changes can run
    /// before it exists or after it is stopped.
    /// </summary>
    public QueueDataSystem<LoginStates, QueueDelegateSystem> allQueue;

    public override void InitModule(Common.GameManager.IGameScene gamescene, object arg)
    {
        // The base init runs first. The queues are then built before anything below calls
        // ChangeState, so every state already has a queue to switch to.
        base.InitModule(gamescene, arg);

        // 初始化模块时同时初始化登录状态序列
        InitLoginQueueSystem();

        LogToFile("Enter GameLoginModule +++");

        #region 初始化 第三方SDK

        // Guarded by the static flag so that re-entering the login module does not initialise the
        // SDK twice. An exception is only logged, and login carries on without the SDK.
        if (!ms_initThirdSdk)
        {
            try
            {
                PlatformInterface.initThirdSdk();
                ms_initThirdSdk = true;
            }
            catch (Exception ee)
            {
                LogErrorToFile("PlatformInterface.initThirdSdk Exception : " + ee);
            }
        }

        #endregion

        // Both cameras are turned on only when both references exist.
        if (m_mainCamera != null && m_uiCamer != null)
        {
            m_mainCamera.SetActive(true);
            m_uiCamer.enabled = true;
        }

        // 掉线重连场景
        if (Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS && Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo != null)
        {
            // Reconnect path, taken only when the reconnect flag is set and a login server was
            // already chosen. It skips the start screen and the server list and logs straight into
            // that server.
            LogToFile("GameLoginModule Reconnect To GS State");
            Singleton<LoginLogic>.Instance.LoginLS();
            Singleton<LoginLogic>.Instance.MaskConstReconnectTipsPanel(false, false, true);
        }
        else
        {
            // Normal entry: clears the panels, opens the start background and starts the STARTGAME
            // queue.
            StartShowStartGamePanel();
        }
    }     

    public override void UnLoadModule()
    {
        LogToFile("Leave GameLoginModule ---");
        // After the base unload, the current queue is stopped and the login panels are closed. The
        // main camera is hidden and the server list is unloaded, so the next entry downloads it
        // again.
        base.UnLoadModule();
        StopQueue();
        UnLoadStatedUIPanel();
        if (m_mainCamera != null)
        {
            m_mainCamera.SetActive(false);
        }
        Singleton<GameLauncher>.Instance.serverListLauncher.UnLoadServerList();
    }

    public override void OnUpdateModule(float deltaTime)
    {
        base.OnUpdateModule(deltaTime);

        // Only the current state's queue is ticked. Its step timers and done checks advance only
        // through this call.
        if (allQueue != null) allQueue.TickCurrentQueue();
    }

    #region 登录状态机

    /// <summary>
    /// Each block builds a QueueDelegateSystem and adds steps with AddFuncToLoop(action, timeout
    /// clock, done check), then pushes the queue under its state. The allQueue null check keeps the
    /// queues from being rebuilt on a second call.
    /// </summary>
    void InitLoginQueueSystem ()
    {
        // 开启主登录序列
        if(allQueue == null)
    	{
            allQueue = new QueueDataSystem<LoginStates, QueueDelegateSystem>();  

            #region 初始化 StartGame队列

            // STARTGAME: start a fresh notice download, open the start screen, then poll until a
            // notice panel can be shown or the retries run out.
            LoginStates loginState = LoginStates.STARTGAME;
            {                
                QueueDelegateSystem queueSystemLogic = new QueueDelegateSystem ();   

                #region 读取 游戏维护与公告 NoticeData

                // Passing true empties any old notice text, so AddNoticePanel waits for this
                // reply. The done check always returns false, so the step is left only through its
                // 0-second clock, marked DONEXT. That clock opens the start panel; if the panel
                // cannot be found it falls through to platform login and releases the login data.
                queueSystemLogic.AddFuncToLoop( () => 
                {
                    // 清除记录的连接登录和游戏服务器次数
                    ms_connCount = 0;
                    // 从官网下载
                    DownLoadLoginNotice(true);
                    // 等待下载数据返回
                }, 
                // 真实下载超时转向虚拟下载超时
                new QueueDelegateSystem.TimeOveredClock (new Clocks(0f, true, null, () =>
                {
                    // 未取得下载数据生成固定默认公告NoticeData，StartGame正常进入
                    if(!ShowStartGamePanel())
                    {
                        LogWarningToFile("StartGame Panel Open FAILED, plz check StartGamePanel resources, auto switch to login");
                        DoPlatFormLogin();
                        Singleton<LoginLogic>.Instance.ReleaseData();                        
                    }
                }), QueueDelegateSystem.TimeOverCallBack.DONEXT),                 
                // 直到取得返回数据_此处不需要检测是否超时
                () => { return false; });

                #endregion

                #region 读取服务器公告文字

                // Polls for the notice text. The step ends the queue as soon as the panel is
                // shown; otherwise its clock, marked DOTIMER, re-requests the notice.
                queueSystemLogic.AddFuncToLoop( () => 
                {
                    // 生成公告界面
                    if(AddNoticePanel())
                    {
                        queueSystemLogic.EndTickQueueDelegateSystem();
                    }
                    }, 
                // C#段定时器，1秒检测一次，超时连接将触发 : 连接登录资源服务器 或者 等待登录资源服务器返回数据
                new QueueDelegateSystem.TimeOveredClock (new Clocks(1f, true, null, () =>
                {
                    // Trace: the first firing makes the count 1. If there is still no notice, 1 <
                    // 5 sends another request, and so on until the count reaches 5, when the queue
                    // ends without a notice.
                    ms_connCount += 1;
                    // 生成公告界面
                    if(AddNoticePanel())
                    {
                        queueSystemLogic.EndTickQueueDelegateSystem();
                    }
                    // 未取得下载数据，微量计数 重新发起请求
                    else if(ms_connCount < ms_connCountMax)
                    {
                        DownLoadLoginNotice(false);
                    }
                    // 未取得下载或者超时
                    else
                    {
                        queueSystemLogic.EndTickQueueDelegateSystem();
                    }
                }), QueueDelegateSystem.TimeOverCallBack.DOTIMER), 
                // 直到取得返回数据_此处不需要检测是否超时
                () => { return false; });

                #endregion
                
                // A guard against pushing into a missing allQueue. It is always set at this point
                // because it was created at the top of the block.
                if(allQueue!=null) allQueue.PushQueue(loginState, queueSystemLogic);
            }

            #endregion

            #region 初始化 PlatformLogin队列

            // PlatFormLogin: a single step that opens the platform login panel. An exception is
            // logged, not thrown, so the caller of the step is not broken by a panel error.
            loginState = LoginStates.PlatFormLogin;
            {                
                QueueDelegateSystem queueSystemLogic = new QueueDelegateSystem ();  

                queueSystemLogic.AddFuncToLoop( () => 
                {
                    try
                    {
                        Singleton<LoginLogic>.Instance.PlatformLoginPanel();
                    }
                    catch(Exception ex)
                    {
                        GameLoginModule.LogErrorToFile("GameLoginModule PlatformLogin Exception : " + ex.ToString());
                    };
                }, null, null);                                

                if(allQueue!=null) allQueue.PushQueue(loginState, queueSystemLogic);
            }

            #endregion

            #region 初始化 LoadLoginServerList队列

            // LoadLoginServerList: clean up, download with retries, parse, then switch to
            // ShowServerList.
            loginState = LoginStates.LoadLoginServerList;
            {
                QueueDelegateSystem queueSystemLogic = new QueueDelegateSystem ();                

                // The counter is reset here, so server list retries start from 0 however many
                // notice retries came before.
                queueSystemLogic.AddFuncToLoop( () => 
                {
                    // 清除记录的连接登录和游戏服务器次数
                    ms_connCount = 0;
                    // 删除启动界面和公告界面
                    DeleteStartGameAndNoticePanel();
                }, null, null);

                #region 下载服务器列表

                // Each run of this step, including a DoFuncAgain retry, unloads the old list and
                // sends a new request.
                queueSystemLogic.AddFuncToLoop( () => 
                {
                    RootCoroutine coro = Root.coro;
                    // The root coroutine runs DoFuncAfterFunc with ClearStopLoginStepBox, a
                    // timeout of 2 and a callback that shows the stop-step box offering a return
                    // to the version check. The last step of this queue clears that box again.
                    Action action1 = delegate { LoginLogic.ClearStopLoginStepBox(); };
                    int timeout = 2;
                    coro.StartCoroutine(UIHelps.DoFuncAfterFunc(action1, timeout, delegate() 
                    {
                        LoginModule.StopStepTipsMsgBox(TextManager.GetText_S(TextDef.ReturnToVersion), TextManager.GetText_S(TextDef.LoginModule_didnotwork1));
                    }));
                    Singleton<GameLauncher>.Instance.serverListLauncher.UnLoadServerList();
                    string url = string.Empty;
                    Singleton<GameLauncher>.Instance.serverListLauncher.GetServerListURLFromSDK();

                    // Developer builds also fetch the test list. The URL is copied into testUrl
                    // because url is reassigned below, and a lambda that captured url could read
                    // the new value by the time its thread runs.
                    if (Singleton<LocalVersion>.Instance.developer == true)
                    {
                        url = GameLauncher.ServerListLauncher.gameServerListGETURL_Test;
                        string testUrl = url;

                        StartThread(() =>
                        {
                            LoginModule.HttpWebResponseUtility.CreateGetHttpResponse(testUrl, 
                                null, null, null, true, null, GameLauncher.ServerListLauncher.SetserverListText_Test);
                        });
                    }

                    url = GameLauncher.ServerListLauncher.gameServerListGETURL;
                    // The URL is logged only on the first attempt, so retries do not repeat it in
                    // the log.
                    if(ms_connCount == 0)
                    {
                        string info = string.Format("Server List DownLoad Request URL is : [{0}]", url);
                        LogToFile(info);
                    }

                    // The GET runs on a worker thread, and SetserverListText stores the reply. The
                    // main thread sees the result only through downloadServerListTextSuccessed,
                    // which the done check and the 5-second clock read.
                    StartThread(() =>
                    {
                        HttpWebResponse response = LoginModule.HttpWebResponseUtility.CreateGetHttpResponse(url, 
                            null, null, null, true, null, GameLauncher.ServerListLauncher.SetserverListText);
                    }); 

                    // 等待Server列表初始化
                }, 
                // C#段5秒超时将触发 : 连接登录资源服务器 或者 等待登录资源服务器返回数据
                new QueueDelegateSystem.TimeOveredClock (new Clocks(5f, true, null, () =>
                {
                    // 已下载列表或超时
                    if (Singleton<GameLauncher>.Instance.serverListLauncher.downloadServerListTextSuccessed)
                    {
                        // If the download finished just as the clock fired, the queue moves on to
                        // parsing instead of retrying.
                        queueSystemLogic.DoNextFunc(); 
                        return;
                    }
                    string msg = "";
                    // 未下载列表，微量计数 重新发起请求
                    if (ms_connCount < ms_connCountMax)
                    {
                        // Trace: timeouts at counts 0 to 4 each increment and rerun this step,
                        // which gives the first request plus five retries. On the next timeout the
                        // count is 5, and the else branch gives up.
                        ms_connCount += 1;

                        queueSystemLogic.DoFuncAgain();
                    }
                    // 未下载列表或超时
                    else
                    {
                        // 服务器列表下载超时
                        LogWarningToFile("Server List DownLoad Over Time!");

                        // Developer builds also log the alternate test address along with the PC
                        // client id.
                        if (Singleton<LocalVersion>.Instance.developer == true)
                        {
                            msg = string.Format("Server List DownLoad Over Time, Alternate Address Info [{0}?{1}={2}]", 
                                GameLauncher.ServerListLauncher.gameServerListURL_Test, 
                                GameLauncher.ServerListLauncher.serverListPostKey, 
                                GameLauncher.getClientId_PC);
                            LogWarningToFile(msg);
                        }

                        // Worked out before the queue is ended, from its position at the moment of
                        // the timeout, so the dialog's retry button targets the step two places
                        // before the next one to run.
                        int targetIndex = queueSystemLogic.nextLoopExecutedPosition - 2;

                        // The first button reruns the target step; the second quits back to the
                        // start of the game.
                        LoginLogic.TwoWaySelectBox(TextManager.GetText_S(TextDef.LoginModule_didnotworkmaybe), TextManager.GetText_S(TextDef.Network_BackgroundListRequestTimeout),
                            delegate(GameObject _btn1) 
                            {
                                queueSystemLogic.DoTargetFunc(targetIndex);
                            }, TextManager.GetText_S(TextDef.ReturnToVersion),
                            delegate(GameObject _btn2) 
                            {
                                LoginLogic.QuitToStartGame(null, true, true);
                            });

                        // Ticking stops while the dialog is open, so no further timeouts fire
                        // until the player picks an option.
                        queueSystemLogic.EndTickQueueDelegateSystem();
                    }
                }), QueueDelegateSystem.TimeOverCallBack.DEFAULT),                 
                // 直到取得返回数据_此处不需要检测是否超时
                () => { return Singleton<GameLauncher>.Instance.serverListLauncher.downloadServerListTextSuccessed; });

                #endregion

                #region 生成服务器列表

                // The done check waits for serverListReaded. The 20-second clock covers a parse
                // that never sets it.
                queueSystemLogic.AddFuncToLoop( () => 
                {
                    try
                    {
                        // The main list is parsed first, and the test list only when its text was
                        // downloaded, which happens in developer builds.
                        Singleton<GameLauncher>.Instance.serverListLauncher.ReadDownLoadedServerListText (Singleton<GameLauncher>.Instance.serverListLauncher.serverListText);
                        if (!string.IsNullOrEmpty(Singleton<GameLauncher>.Instance.serverListLauncher.serverListText_Test))
                            Singleton<GameLauncher>.Instance.serverListLauncher.ReadDownLoadedServerListText_Test(Singleton<GameLauncher>.Instance.serverListLauncher.serverListText_Test);
                    }
                    catch(Exception ex)
                    {
                        // A parse failure shows an error box and ends the queue, so the 20-second
                        // clock never fires after it.
                        LogErrorToFile("Server List Parse Failed, Exception : " + ex);
                        StopStepTipsMsgBox(TextManager.GetText_S(TextDef.Dialog_Quit), TextManager.GetText_S(TextDef.Dialog_Error));
                        queueSystemLogic.EndTickQueueDelegateSystem();
                    }
                },
                // C#段20秒超时将触发 : 角色选择列表。(此函数应该在切换状态时重置)
                new QueueDelegateSystem.TimeOveredClock (new Clocks(20f, true, null, delegate
                {
                    // The same retry dialog as the download timeout. Here the target index is
                    // worked out when the button is clicked, three places before the next position
                    // at that time, not captured in advance.
                    LoginLogic.TwoWaySelectBox(TextManager.GetText_S(TextDef.LoginModule_didnotworkmaybe), TextManager.GetText_S(TextDef.Network_BackgroundListRequestTimeout),
                        delegate(GameObject _btn1) 
                        {
                            queueSystemLogic.DoTargetFunc(queueSystemLogic.nextLoopExecutedPosition - 3);
                        }, TextManager.GetText_S(TextDef.ReturnToVersion),
                        delegate(GameObject _btn2) 
                        {
                            LoginLogic.QuitToStartGame(null, true, true);
                        });
                }), QueueDelegateSystem.TimeOverCallBack.DEFAULT), 
                // 直到取得返回数据_此处不需要检测是否超时
                () => { return Singleton<GameLauncher>.Instance.serverListLauncher.serverListReaded; });

                #endregion

                #region 切换到服务器选择 状态

                // The last step of this queue. ChangeState swaps the ticking queue to
                // ShowServerList from inside this queue's own step.
                queueSystemLogic.AddFuncToLoop( () => 
                {
                    // 清除等待登录服务器选项的计时器，以防事件触发时此计时器未清除导致其他状态收到状态改变请求
                    LoginLogic.ClearStopLoginStepBox();
                    // 服务器选择状态
                    ChangeState(LoginStates.ShowServerList);         
                }, null, null);

                #endregion
                
                if(allQueue!=null) allQueue.PushQueue(loginState, queueSystemLogic);
            }

            #endregion

            #region 初始化 ShowServerList队列

            // ShowServerList: a first step with no action or done check, then the step that picks
            // a server or opens the list.
            loginState = LoginStates.ShowServerList;
            {                
                QueueDelegateSystem queueSystemLogic = new QueueDelegateSystem ();                

                // The first step has no action, clock or done check.
                queueSystemLogic.AddFuncToLoop( () => 
                {
                }, null, null);

                #region 服务器选择状态界面调起

                queueSystemLogic.AddFuncToLoop( () => 
                {
                    // An empty or missing list shows a timeout message after 0.1 seconds and
                    // returns to the start game once it is dismissed.
                    List<GameLauncher.ServerListLauncher.LSInfo> listInfos = Singleton<GameLauncher>.Instance.serverListLauncher.GetLSInfos();
                    if (listInfos == null || listInfos.Count == 0)
                    {
                        LogWarningToFile("Server List is NULL!!!");
                        Root.coro.StartCoroutine(UIHelps.ShowMessageAfterSeconds(0.1f, TextManager.GetText_S(TextDef.Network_BackgroundListRequestTimeout), TextManager.GetText_S(TextDef.Dialog_Error), delegate 
                        {
                            LoginLogic.QuitToStartGame(null, true, true);
                        }));
                        return;
                    }

                    // 自动进入
                    bool jump = true;
                    // 获取上次登录的服务器信息
                    string id = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSID);
                    // Auto-login needs the stored IP and server id both to match. The first entry
                    // that matches decides; if that server is unavailable the loop still breaks,
                    // and the code falls to the default-server path below.
                    if (Singleton<LoginLogic>.Instance.loginInfo.autoLogin)
                    {
                        string ip = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_LastLoginLSIP);
                        if (!string.IsNullOrEmpty(ip) && !string.IsNullOrEmpty(id))
                        {
                            foreach(GameLauncher.ServerListLauncher.LSInfo cur in listInfos)
                            {
                                if(cur != null && cur.ip == ip && cur.serverid == id)
                                {
                                    // tips is false, so an unavailable server gives no popup here.
                                    if (TargetServerAvailable(cur, false))
                                    {
                                        Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo = cur;
                                        Singleton<LoginLogic>.Instance.LoginLS();
                                        jump = false;
                                    }
                                    break;
                                }
                            }
                        }
                    }

                    // 不自动进入
                    if (jump)
                    {
                        GameLauncher.ServerListLauncher.LSInfo livelyIfo = null;
                        // The default-server choice matches by server id only and uses the first
                        // entry with that id.
                        if (Singleton<LoginLogic>.Instance.loginInfo.useDefaultServer && !string.IsNullOrEmpty(id))
                        {
                            for(int cc = 0; cc < listInfos.Count; cc++)
                            {
                                if (listInfos[cc].serverid == id)
                                {
                                    if (TargetServerAvailable(listInfos[cc], false)) livelyIfo = listInfos[cc];
                                    break;
                                }
                            }
                        }

                        // With no usable remembered server, the player picks from the server list
                        // panel.
                        if (livelyIfo != null)
                        {
                            Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo = livelyIfo;
                            Singleton<LoginLogic>.Instance.LoginLS();
                        }
                        else
                        {
                            ServerListPanel.Open(LoginModuleEx.servers);
                        }
                    }
                }, null, null);

                #endregion
                
                if(allQueue!=null) allQueue.PushQueue(loginState, queueSystemLogic);
            }

            #endregion

            #region 初始化 ChangeToPlayerState(ChangeCharacterSelectList)队列

            // ChangeToPlayerState: a first step with no action whose done check always returns
            // true, then the step that changes the game state.
            loginState = LoginStates.ChangeToPlayerState;
            {                
                QueueDelegateSystem queueSystemLogic = new QueueDelegateSystem ();                

                queueSystemLogic.AddFuncToLoop( () => 
                {
                }, null, () => { return true; });

                #region 角色选择状态界面调起

                queueSystemLogic.AddFuncToLoop( () => 
                {
                    // Walks from the current scene to its state and then to that state's scene. If
                    // any link is null, nothing changes and nothing is logged.
                    IGameScene id = GameSceneManager.sharedInstance.GetCurrentTickScene();
                    if (id != null)
                    {
                        GameStateBase s = GameSceneManager.sharedInstance.GetCurrentTickScene().GetCurrentState() as GameStateBase;
                        if (s != null)
                        {
                            IGameScene si = s.gameScene;
                            if (si != null)
                            {
                                GS2U_UserPlayerList list = Singleton<LoginLogic>.Instance.loginInfo.tempUserPlayerList;
                                // No character list, or an empty one, goes to CreatePlayer.
                                // Otherwise SelectPlayer is given the list's m_info.
                                if (list == null || list.m_info == null || list.m_info.Count == 0)
                                {
                                    si.ChangeToState(GameStateId.CreatePlayer, null, ReservedAction.RestartState);
                                    LogToFile(string.Format("Change to GameState [{0}]", GameStateId.CreatePlayer.ToString()));
                                }
                                else
                                {
                                    si.ChangeToState(GameStateId.SelectPlayer, list.m_info, ReservedAction.RestartState);
                                    LogToFile(string.Format("Change to GameState [{0}]", GameStateId.SelectPlayer.ToString()));
                                }
                            }
                        }
                    }
                }, null, null);

                #endregion
                
                if(allQueue!=null) allQueue.PushQueue(loginState, queueSystemLogic);
            }

            #endregion
        }
    }

    #region 内部调用

    /// <summary>
    /// Closes the stated panels and the masks, then starts the STARTGAME queue, marks the
    /// LoginResSyncLoadManager as ended and opens the start background. The start panel check here
    /// only logs; STARTGAME's own clock handles a missing panel by going to platform login.
    /// </summary>
    public void StartShowStartGamePanel()
    {
        UnLoadStatedUIPanel();
        CloseMaskPanel();
        ChangeState(LoginStates.STARTGAME);
        Singleton<LoginResSyncLoadManager>.Instance.end = true;
        // 打开开始动态背景
        StartBgPanel.Open();
        StartGamePanel s = SinglePanelMgr.sharedInstance.startGamePanel;
        if (s == null)
        {
            Debug.LogError("Start game panel not opened");
        }
    }

    #endregion

    #region 外部调用

    /// <summary>
    /// 转向某状态
    /// </summary>
    static void ChangeToTargetLoginState (LoginStates targetState)
    {
        // Finds the GameLoginModule of the current scene's state. If there is no scene, no
        // GameStateBase or a module of another type, no state changes and a warning is logged and
        // shown.
        bool haveDone = false;
        IGameScene id = GameSceneManager.sharedInstance.GetCurrentTickScene();
        if (id != null)
        {
            GameStateBase s = GameSceneManager.sharedInstance.GetCurrentTickScene().GetCurrentState() as GameStateBase;
            if (s != null)
            {
                LoginModule loginMode = s.m_module as LoginModule;
                if (loginMode != null && loginMode is GameLoginModule)
                {
                    GameLoginModule gameLoginMode = loginMode as GameLoginModule;
                    if (gameLoginMode != null)
                    {
                        haveDone = true;
                        gameLoginMode.ChangeState(targetState);
                    }
                }
            }
        }
        // 未改变状态报告框
        if (haveDone == false)
            LogWarningToFile(string.Format("Change To Target State [{0}] Failed!", targetState.ToString()));
    }

    /// <summary>
    /// 改变状态
    /// </summary>
    public void ChangeState(LoginStates targetState)
    {
        // Every state change passes through here and is logged before the queue switch. Nothing
        // changes while allQueue is null.
        LogToFile("GameLoginModule Change State To : " + targetState.ToString());
        if(allQueue!=null) allQueue.ChangeTickQueue (targetState);
    }

    /// <summary>
    /// Static entry points for panels and other callers that hold no module reference; each maps to
    /// one state.
    /// </summary>
    public static void DoStartGame()
    {
        ChangeToTargetLoginState(LoginStates.STARTGAME);
    }
    /// <summary>
    /// The GameObject parameter lets this be bound as a button click handler. Its value is not
    /// used.
    /// </summary>
    public static void DoPlatFormLogin(GameObject go = null)
    {
        ChangeToTargetLoginState(LoginStates.PlatFormLogin);
    }
    public static void DoLoadLoginServerList()
    {
        ChangeToTargetLoginState(LoginStates.LoadLoginServerList);
    }
    public static void DoShowServerList()
    {
        ChangeToTargetLoginState(LoginStates.ShowServerList);
    }
    public static void ChangeCharacterSelectList()
    {
        ChangeToTargetLoginState(LoginStates.ChangeToPlayerState);
    }

    /// <summary>
    /// 停止Tick的队列，用于主动退出游戏避免一些奇怪的函数被触发
    /// </summary>
    public static void StopTick()
    {
        // Uses the same scene, state and module lookup as ChangeToTargetLoginState. It does
        // nothing, with no warning, if the module is not a GameLoginModule.
        IGameScene id = GameSceneManager.sharedInstance.GetCurrentTickScene();
        if (id != null)
        {
            GameStateBase s = GameSceneManager.sharedInstance.GetCurrentTickScene().GetCurrentState() as GameStateBase;
            if (s != null)
            {
                LoginModule mode = s.m_module;
                if (mode != null)
                {
                    GameLoginModule gameMode = mode as GameLoginModule;
                    if (gameMode != null)
                    {
                        gameMode.StopQueue();
                    }
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Ends ticking of the current queue. OnUpdateModule still calls TickCurrentQueue afterwards.
    /// </summary>
    public void StopQueue ()
    {
        if (allQueue != null)
        {
            allQueue.EndTickQueueDelegateSystem();
        }
    }

    #endregion

    #region 公有函数

    /// <summary>
    /// 遮罩层关闭
    /// </summary>
    new void CloseMaskPanel()
    {
        // Declared with new, so only calls made through a GameLoginModule reference reach this
        // version. A call through a LoginModule reference runs the base version, which does not
        // close these two panels.
        base.CloseMaskPanel();
        UIHelps.CloseOpenedUIPanel<StartGamePanel>();
        UIHelps.CloseOpenedUIPanel<LoadingPanel>();
    }

    /// <summary>
    /// 卸载状态界面
    /// </summary>    
    void UnLoadStatedUIPanel ()
    {
        // Closes the mask, the start, login and server list panels, and undoes the handler setup
        // of the login and platform login panels.
        PanelTool.UN_MaskPanel();
        UIHelps.CloseOpenedUIPanel<StartGamePanel>();
        UIHelps.CloseOpenedUIPanel<LoginPanel>();
        ServerListPanel.Close();
        Singleton<LoginLogic>.Instance.UnIntiLoginPanelInvolveFuncs();
        Singleton<LoginLogic>.Instance.UnIntiPlatformLoginPanelInvolveFuncs();
    }

    /// <summary>
    /// 添加公告界面
    /// </summary>
    bool AddNoticePanel ()
    {
        // 已经开启了公告
        StartGameNoticePanel p = Singleton<Common.UIManager>.Instance.FindUISceneByType<StartGameNoticePanel>();
        // Returns true when a notice panel is already open, so repeat polls stop at once.
        if (p != null)
        {
            return true;
        }

        // Empty text means the download reply has not arrived, so the caller keeps polling or
        // retrying.
        string msg = GameNoticeData.noticeMessage;
        if(string.IsNullOrEmpty(msg))
            return false;

        // The stored text is parsed into the notice data. startGameNoticeMessage is read after
        // this call.
        Singleton<GameNoticeData>.Instance.ReadDownLoadedLoginNoticeText (msg);

        string str = GameNoticeData.startGameNoticeMessage;
        if (!string.IsNullOrEmpty(str))
        {
            p = Singleton<SinglePanelMgr>.Instance.startGameNoticePanel;
            if (p != null)
            {
                p.ShowContent(str);
            }
            else
            {
                LogWarningToFile("StartGameNoticePanel Load Failed, Plz Check resources[StartGameNoticePanel]");
            }
            // Returns true even when the panel fails to load, as long as there is start notice
            // text, so polling stops instead of retrying the download.
            return true;
        }

        return false;
    }

    void DeleteStartGameAndNoticePanel ()
    {
        // 删除开始界面
        UIHelps.CloseOpenedUIPanel<StartGamePanel>();
        // 删除公告界面
        UIHelps.CloseOpenedUIPanel<StartGameNoticePanel>();
    }

    /// <summary>
    /// 开启开始界面
    /// </summary>
    bool ShowStartGamePanel ()
    {
        // Returns true when a start panel is found, either already open or from SinglePanelMgr.
        // Only a false result makes the caller fall back to platform login.
        bool b = false;
        StartBgPanel.Open();
        PanelTool.MaskUpdatingPanel(false);
        StartGamePanel p = Common.UIManager.sharedInstance.FindUISceneByType<StartGamePanel>();
        if(p==null)
            p = SinglePanelMgr.sharedInstance.startGamePanel;
        if (p != null)
        {
            b = true;
            // 自动登录
            if (Singleton<LoginLogic>.Instance.loginInfo.autoLogin == true)
            {
                // With auto-login on, the start screen's buttons are not bound, and the flow goes
                // straight on to platform login.
                DoPlatFormLogin();
            }
            // 进入开始界面
            else
            {
                p.BindClickFunc(delegate (GameObject _go) 
                {
                    DoPlatFormLogin();
                }, delegate (GameObject _go) 
                {
                    // The second button only releases the login data and does not change the
                    // state.
                    Singleton<LoginLogic>.Instance.ReleaseData();
                });
            }            
        }

        return b;
    }

    /// <summary>
    /// 下载登录公告
    /// </summary>
    void DownLoadLoginNotice (bool clearData = false)
    {
        // Only the first request, with clearData true, empties the stored text; retries leave it
        // as it is.
        if(clearData == true) GameNoticeData.noticeMessage = string.Empty;
        ContainerUtils.DictionaryOptimised_NormalType<string, string> parameters = new ContainerUtils.DictionaryOptimised_NormalType<string, string>();
        // The POST body carries the client id and a fixed type of login.
        parameters.Add("client_id", GameLauncher.getClientId());
        parameters.Add("type", "login");
        string noticeDownLoadURL = GameNoticeData.GetNoticeDownAddress();
        // The request runs on a worker thread, and SetNoticeMessage stores the reply in
        // GameNoticeData.noticeMessage, which AddNoticePanel polls.
        StartThread (delegate
        {
            HttpWebResponse response = LoginModule.HttpWebResponseUtility.CreatePostHttpResponse(noticeDownLoadURL, 
                parameters, 
                null, 
                null, 
                Encoding.UTF8, 
                null, 
                true, 
                null, 
                GameNoticeData.SetNoticeMessage);   
        });

        if(clearData == true)
        {
            // The full request is logged only on the first download, not on the timer's retries.
            string postInfo = LoginModule.HttpWebResponseUtility.CreateInfo(parameters);
            LogToFile(string.Format("Game Notice POST Info : [{0}?{1}]", noticeDownLoadURL, postInfo));
        }
    }    

    #endregion    
    
    #region 工具
    
    static void LogToFile (string msg)
    {
        // Every log line goes to the RunningLog channel with a GameLoginModule prefix. The warning
        // and error forms also pass the text to LeveledMessageBox.LogMessageBox.
        ULogFile.sharedInstance.LogEx("RunningLog", string.Format("GameLoginModule. {0}", msg));
    }
    static void LogWarningToFile (string msg)
    {
        ULogFile.sharedInstance.LogWarningEx("RunningLog", string.Format("GameLoginModule. {0}", msg));
        LeveledMessageBox.LogMessageBox(msg);
    }
    static void LogErrorToFile (string msg)
    {
        ULogFile.sharedInstance.LogErrorEx("RunningLog", string.Format("GameLoginModule. {0}", msg));
        LeveledMessageBox.LogMessageBox(msg);
    }

    /// <summary>
    /// 目标服务器是否可用
    /// </summary>
    /// <param name="info"></param>
    /// <param name="tips"></param>
    /// <returns></returns>
    public static bool TargetServerAvailable(GameLauncher.ServerListLauncher.LSInfo info, bool tips = true)
    {
        // The raw status string is parsed, and the white key string is split on commas before the
        // shared check is applied.
        if (info == null) return false;

        TServerState ss = LoginModuleEx.ParseState(info.status_original);
        List<string> white_key = LoginModuleEx.ParseWhiteKey(info.white_key, new char[]{ ',' });
        return TargetServerAvailable(ss, white_key, tips);
    }    

    /// <summary>
    /// 目标服务器是否可用
    /// </summary>
    /// <param name="info"></param>
    /// <param name="tips"></param>
    /// <returns></returns>
    public static bool TargetServerAvailable(ServerInfo info, bool tips = true)
    {
        // A null entry is unavailable. Otherwise the entry's status and white key list go to the
        // shared check.
        if (info == null) return false;

        return TargetServerAvailable(info.status, info.white_key, tips);
    }

    /// <summary>
    /// 目标服务器是否可用
    /// </summary>
    /// <param name="status"></param>
    /// <param name="white_key"></param>
    /// <param name="tips"></param>
    /// <returns></returns>
    public static bool TargetServerAvailable(TServerState status, List<string> white_key, bool tips = true)
    {
        // Rules: close gives false; hide gives true only for a whitelisted userID, with no tip;
        // debug and test give true for a whitelisted userID and otherwise false, with an optional
        // test-error popup; open gives true; any other status gives false. For example, a test
        // server with white key list ["a","b"] gives true for userID "b" and false for "c".
        string launchdata = Singleton<LoginLogic>.Instance.loginInfo.userID;
        switch (status)
        {
        case TServerState.close:
            return false;
        case TServerState.hide:
            if(white_key.Contains(launchdata))
                return true;
            else
                return false;
        case TServerState.debug:
        case TServerState.test:
             if(white_key.Contains(launchdata))
                return true;
            else
            {
                if (tips == true)
                {
                    ButtonInformation v = new ButtonInformation();
                    v.buttonName = TextManager.GetText_S(TextDef.Dialog_Quit);
                    // The popup's one button is given an empty handler.
                    v.buttonDelegate = delegate (GameObject _go) { };

                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.LoginModule_testError), v, null, 0, MsgPriority.Low, true);
                }

                return false;
            }
        case TServerState.open:
            return true;
        default:
            break;
        }
        return false;
    }    

    #endregion
}

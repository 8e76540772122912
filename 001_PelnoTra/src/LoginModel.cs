/*
 * Keeps the list of game servers a player may pick, and drives the client's login handshake from a
 * chosen server to that account's role list. LoginModuleEx parses the server-list JSON into
 * ServerInfo entries, and it stores per-account login history (servers used, latest role) in
 * PlayerPrefs. LoginModel runs one login at a time. It connects to the login server,
 * authenticates, and asks for a game-server line. It then connects to that game server, logs in,
 * and waits for the player list. Every success or failure ends in OnProgressFinish. That method
 * records the login through LoginModuleEx.OnLogin, invokes the caller's callback and resets the
 * shared state.
 */
using Network;
using Network.Messages;
using System;
using System.Collections;
using System.Collections.Generic;
using Locale;

using Object = System.Object;
using System.Linq;
using System.Text;
using Common;
using UnityEngine;

/// <summary>
/// Static holder for the parsed server list and the per-account login records; all state lives in
/// static fields shared by every caller.
/// </summary>
internal class LoginModuleEx
{
    /// <summary>
    /// Rebuilt by each ParseServerList call; the servers property hands out this same list, so
    /// holders see it change on the next parse.
    /// </summary>
    static List<ServerInfo>                 s_servers           = new List<ServerInfo>();
    /// <summary>
    /// Null means the records are not loaded yet; LoginRecord, GetRecord and LatestServerID load
    /// them on first use.
    /// </summary>
    static Dictionary<int, LoginServerRecord>  s_record            = null;
    static int                              s_latestLoginServerID = 0;
    /// <summary>
    /// PlayerPrefs keys; OnPlatformLogin replaces both with account-suffixed versions so each
    /// account keeps its own history.
    /// </summary>
    static string                           s_keyOfLognRecord      = "login_record_v1";
    static string                           s_keyOfLatestLoginServerID = "latest_login_server_id_v1";
    /// <summary>
    /// Lookup tables for ParseState and ParseLabels, built on their first call and reused
    /// afterwards.
    /// </summary>
    static Dictionary<string, int>          atr;
    static Dictionary<string, int>          ats;

    public static List<ServerInfo> servers
    {
        get { return s_servers; }
    }

    /// <summary>
    /// Matching ignores case and surrounding spaces, so " Open " yields open; any unknown or empty
    /// word falls through to hide.
    /// </summary>
    public static TServerState ParseState(string str)
    {
        str = str.Trim().ToLower();
        var t = atr ?? (atr = new Dictionary<string, int>{
                {"open",  (int)TServerState.open},
                {"close", (int)TServerState.close},
                {"debug", (int)TServerState.debug},
                {"hide",  (int)TServerState.hide},
                {"test",  (int)TServerState.test},
            });
        int r ;
        if (t.TryGetValue(str, out r))
        {
            switch ((TServerState)r)
            {
                case TServerState.open: return TServerState.open;
                case TServerState.close: return TServerState.close;
                case TServerState.debug: return TServerState.debug;
                case TServerState.hide: return TServerState.hide;
                case TServerState.test: return TServerState.test;
            }
        }
        return TServerState.hide;
    }

    /// <summary>
    /// Strips every double quote, trims, then splits, so "\"a,b\"" with ',' gives ["a", "b"]; an
    /// empty input yields one empty entry.
    /// </summary>
    public static List<string> ParseWhiteKey(string str, char[] split)
    {
        return str.Replace("\"", string.Empty).Trim().Split(split).ToList();
    }

    /// <summary>
    /// Returns 0 when the text is not a valid integer, since TryParse leaves the out value at zero
    /// on failure.
    /// </summary>
    static int ParseInt(string str)
    {
        int id;
        int.TryParse(str, out id);
        return id;
    }

    /// <summary>
    /// Converts a parsed date to whole seconds counted from DateTime's zero point; unparseable text
    /// gives 0.
    /// </summary>
    static long GetDateInSecond(string date)
    {
        DateTime dt;
        if (DateTime.TryParse(date, out dt))
        {
            // Ticks are 100 ns units: dividing by TicksPerMillisecond (10000) and then by 1000
            // leaves seconds, e.g. 25,000,000,000 ticks become 2500 s.
            return dt.Ticks / TimeSpan.TicksPerMillisecond / 1000;
        }
        return 0;
    }

    /// <summary>
    /// Produces one label per split entry, compared in lowercase after trimming, so "Hot, NEW"
    /// gives [hot, New].
    /// </summary>
    static List<TServerLabel> ParseLabels(string str, char[] split)
    {
        List<TServerLabel> result = new List<TServerLabel>();
        foreach (var o in str.Split(split))
        {
            var t = o.Trim().ToLower();
            var tr = ats ?? (ats = new Dictionary<string, int>{
                {"censor",  (int)TServerLabel.censor},
                {"general", (int)TServerLabel.general},
                {"hot", (int)TServerLabel.hot},
                {"full", (int)TServerLabel.full},
                {"new", (int)TServerLabel.New},
                {"recommend", (int)TServerLabel.recommend},
            });

            int r;
            if (tr.TryGetValue(t, out r))
            {
                switch((TServerLabel)r) 
                {
                    case TServerLabel.censor: result.Add(TServerLabel.censor); break;
                    case TServerLabel.general: result.Add(TServerLabel.general); break;
                    case TServerLabel.hot: result.Add(TServerLabel.hot); break;
                    case TServerLabel.full: result.Add(TServerLabel.full); break;
                    case TServerLabel.New: result.Add(TServerLabel.New); break;
                    case TServerLabel.recommend: result.Add(TServerLabel.recommend); break;
                }
                continue;
            }

            result.Add(TServerLabel.censor);
        }
        return result;
    }

    /// <summary>
    /// Fills s_servers from the server-list JSON; the list is cleared first, so a rejected response
    /// leaves it empty.
    /// </summary>
    public static void ParseServerList(string json)
    {
        s_servers.Clear();
        var jsonData = SimpleJSON.JSON.Parse(json);

        var error = jsonData["error_code"];
        // A present error_code with any value other than the accepted one aborts parsing with no
        // servers.
        if (error != null && error.Value != null && error.Value != "P1111")
        {
            return;
        }

        string white_key = string.Empty;
        var wk = jsonData["white_key"];
        if (wk != null)
        {
            white_key = wk.Value;
            if (!string.IsNullOrEmpty(white_key))
            {
                // Semicolons become commas so that the shared split array { ',' } handles both
                // separators.
                white_key = white_key.Replace(";", ",");
            }
        }

        bool hasWhiteKey = !string.IsNullOrEmpty(white_key);

        var data = jsonData["data"];
        var list = data == null ? null : data["list"];

        if (list != null)
        {
            // The current user id decides whether hidden servers are shown; it must be set before
            // this call.
            string user_id = Singleton<LoginLogic>.Instance.loginInfo.userID;
            char[] split = new char[] {',' };
            for (var j = 0; j < list.Count; j++)
            {
                ServerInfo info = null;
                var elem = list[j];
                if (elem != null)
                {
                    try
                    {
                        var state = ParseState((string)elem["status"]);
                        // A non-empty top-level white_key overrides each server's own white_key
                        // for every entry.
                        var keys = hasWhiteKey ? white_key : elem["white_key"].ToString();
                        var white_keys = ParseWhiteKey(keys, split);
                        var name = elem["name"];
                        // Closed servers are always skipped; hidden ones are kept only when the
                        // current user id appears in the raw key string.
                        if (state == TServerState.close || (state == TServerState.hide && !keys.Contains(user_id)))
                        {
                            ULogFile.sharedInstance.Log("Ingore hide server {0}:state={1}, userid {2}, white keys {3}", name, state, user_id, keys);
                            continue;
                        }
                        info = new ServerInfo();
                        info.id = ParseInt((string)elem["serverid"]);
                        info.name = Database.ServerStrings.ParseNotice((string)name);
                        info.ip = (string)elem["ip"];
                        info.port = ParseInt((string)elem["port"]);
                        info.openTime = (string)elem["open_time"];
                        info.version = (string)elem["version"];
                        info.status = state;
                        info.white_key = white_keys;
                        info.releaseData = GetDateInSecond(info.openTime);
                        info.labales = ParseLabels((string)elem["label"], split);
                        s_servers.Add(info);
                    }
                    catch (Exception e)
                    {
                        // An exception on one entry is logged and reported, that entry is dropped,
                        // and the loop goes on with the next.
                        LogUploader.LogHandler("Exception", StackTraceUtility.ExtractStringFromException(e), LogType.Exception);
                        CrashReporter.Report(LogType.Exception, StackTraceUtility.ExtractStringFromException(e));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Reads the latest server id and the comma-joined records under the current account keys;
    /// duplicate server ids keep the first entry read.
    /// </summary>
    protected static void LoadLoginRecord()
    {
        s_latestLoginServerID = UnityEngine.PlayerPrefs.GetInt(s_keyOfLatestLoginServerID, 0);
        var value = UnityEngine.PlayerPrefs.GetString(s_keyOfLognRecord, string.Empty);

        // The existing dictionary is reused and cleared, so callers never see a null dictionary
        // after a load.
        if (s_record == null)
            s_record = new Dictionary<int, LoginServerRecord>();
        else
            s_record.Clear();

        if (!string.IsNullOrEmpty(value)) 
        {
            // RemoveEmptyEntries drops the trailing empty piece left by the "{0}," format in
            // SaveLoginRecord.
            foreach (var r in value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) 
            {
                var item = LoginServerRecord.FromString(r);
                if (item != null && !s_record.ContainsKey(item.m_serverid)) 
                {
                    s_record.Add(item.m_serverid, item);
                }
            }
        }
    }

    /// <summary>
    /// Writes each record followed by a comma, e.g. two records give "r1,r2,", then flushes
    /// PlayerPrefs to disk.
    /// </summary>
    protected static void SaveLoginRecord()
    {
        UnityEngine.PlayerPrefs.SetInt(s_keyOfLatestLoginServerID, s_latestLoginServerID);
        if (s_record != null)
        {
            string strRecord = string.Empty;
            foreach (var v in s_record)
            {
                strRecord += string.Format("{0},", LoginServerRecord.ToString(v.Value));
            }
            UnityEngine.PlayerPrefs.SetString(s_keyOfLognRecord, strRecord);
        }
        UnityEngine.PlayerPrefs.Save();
    }

    /// <summary>
    /// Must run when the account becomes known: it switches both PlayerPrefs keys to that account
    /// and reloads its history.
    /// </summary>
    public static void OnPlatformLogin(string account)
    {
        s_keyOfLognRecord = "login_record_v1_" + account;
        s_keyOfLatestLoginServerID = "latest_login_server_id_v1_" + account;
        LoadLoginRecord();
    }

    /// <summary>
    /// Creates or overwrites the record for the server, replaces its role id list, marks it as the
    /// latest server and saves at once.
    /// </summary>
    public static void OnLogin(int serverid, List<UInt64> rolesid)
    {
        if (s_record == null)
            LoadLoginRecord();
            
        LoginServerRecord record = null;
        if (!s_record.TryGetValue(serverid, out record)) 
        {
            record = new LoginServerRecord();
            s_record.Add(serverid, record);
        }

        record.m_serverid = serverid;
        // The list is stored by reference, not copied.
        record.m_rolesID = rolesid;
        s_latestLoginServerID = serverid;
        SaveLoginRecord();
    }

    /// <summary>
    /// Only the record of the latest login server is touched; if that server has no record nothing
    /// is saved.
    /// </summary>
    public static void OnSelectedRole(UInt64 roleid)
    {
        LoginServerRecord record = null;
        if (s_record.TryGetValue(s_latestLoginServerID, out record))
        {
            record.m_latestRoleID = roleid;
            SaveLoginRecord();
        }
    }

    /// <summary>
    /// Stores the role, level and career entered on the latest login server, so the server list can
    /// show them later.
    /// </summary>
    public static void OnEnterGameWithRole(UInt64 roleid, int level, int carrer)
    {
        LoginServerRecord record = null;
        if (s_record.TryGetValue(s_latestLoginServerID, out record))
        {
            record.m_latestRoleID = roleid;
            record.m_latestRoleLevel = level;
            record.m_latestRoleCarrer = carrer;
            SaveLoginRecord();
        }
    }

    /// <summary>
    /// Clears the remembered role only when the deleted role is the one last used on the latest
    /// server.
    /// </summary>
    public static void OnDeleteRole(UInt64 roleid)
    {
        LoginServerRecord record = null;
        if (s_record.TryGetValue(s_latestLoginServerID, out record))
        {
            if (record.m_latestRoleID == roleid)
            {
                record.m_latestRoleID = 0;
                record.m_latestRoleLevel = 0;
                record.m_latestRoleCarrer = 0;
                SaveLoginRecord();
            }
        }
    }

    /// <summary>
    /// Orders servers for display: servers with a login record first, then servers labelled New,
    /// then the rest. SortServer sorts each group on its own before the groups are joined.
    /// </summary>
    public static List<ServerInfo> LoginRecord()
    {
        if (s_record == null)
            LoadLoginRecord();

        

        List<ServerInfo> record = new List<ServerInfo>();
        List<ServerInfo> newServer = new List<ServerInfo>();
        List<ServerInfo> others = new List<ServerInfo>();
        for (int i = 0; i < s_servers.Count; i++)
        {
            var server = s_servers[i];
            if (s_record.ContainsKey(server.id))
            {
                // A server with a record goes here even when it also carries the New label.
                record.Add(server);
            }
            else if (server.labales.Contains(TServerLabel.New))
            {
                newServer.Add(server) ;
            }
            else 
            {
                others.Add(server);
            }
        }

        ServerListPanel.SortServer(record);
        ServerListPanel.SortServer(newServer);
        ServerListPanel.SortServer(others);

        record.AddRange(newServer);
        record.AddRange(others);
        return record;
    }

    /// <summary>
    /// Returns null when the server has no stored record.
    /// </summary>
    public static LoginServerRecord GetRecord(int serverid)
    {
        if (s_record == null)
            LoadLoginRecord();
        LoginServerRecord record = null;
        s_record.TryGetValue(serverid, out record);
        return record;
    }

    /// <summary>
    /// Loads the records on first access so the saved latest server id is read from PlayerPrefs.
    /// </summary>
    public static int LatestServerID { get { if (s_record == null) LoadLoginRecord(); return s_latestLoginServerID; } }
}
/// <summary>
/// Lazily created singleton that runs the login handshake; only one handshake may be active,
/// guarded by m_isInLoin.
/// </summary>
public class LoginModel
{
    public delegate void OnGetRoleCallback(GS2U_UserPlayerList playerList);
    protected delegate void OnConnected();

    private static LoginModel s_instance;
    /// <summary>
    /// Collects trace lines for one login attempt; OnProgressFinish writes them to the log file and
    /// empties the buffer.
    /// </summary>
    StringBuilder m_logs = new StringBuilder();

    OnGetRoleCallback m_call;
    /// <summary>
    /// Set by Interupt. Each send step and WaitForConnect check it and end the attempt through
    /// TerminalProcess.
    /// </summary>
    bool m_interupted;

    NetMessageReg m_reg;
    LS2U_LoginResult m_loginResult;
    GameServerInfo m_gsInfo;
    ServerInfo m_curServer;

    public static LoginModel model
    {
        get
        {
            if (s_instance == null) s_instance = new LoginModel();
            return s_instance;
        }
    }

    bool m_isInLoin = false;

    public void AsyncRequestRoles(ServerInfo info, OnGetRoleCallback call)
    {
        AsyncLogin(info, call);
    }

    /// <summary>
    /// Refuses to start while another attempt runs or without a server. Otherwise it drops any old
    /// connection, registers the five message handlers and starts the coroutine that connects to
    /// the login server.
    /// </summary>
    public void AsyncLogin(ServerInfo info, OnGetRoleCallback callback)
    {
        if (m_isInLoin)
        {
            Log("AsyncLogin failed , login in process.");
            return;
        }
        if (info == null)
        {
            Log("AsyncLogin failed , ServerInfo is null.");
            return;
        }

        m_interupted = false;
        m_isInLoin = true;
        m_curServer = info;

        m_call = callback;

        // Network status changes during this attempt open an error dialog; OnProgressFinish clears
        // the hook again.
        Singleton<LoginLogic>.Instance.onNetStatusChanged = OnNetStateChanged;

        Disconnect();

        // Handlers must be registered before connecting so that replies arriving right after
        // connect reach OnMessage.
        RegisterMsg();

        Common.Root.coro.StartCoroutine(WaitForConnect(info.ip, info.port, OnConnectedToLS));
        Log(string.Format("AsyncLogin started , ServerInfo:{0}:{1}.", info.ip, info.port));
    }

    /// <summary>
    /// Clears the callback before any step sees the flag, so the OnProgressFinish(null) run by
    /// TerminalProcess reaches no caller.
    /// </summary>
    public void Interupt()
    {
        UnRegisterMsg();
        m_call = null;
        m_curServer = null;
        m_isInLoin = false;
        m_interupted = true;
    }

    void RegisterMsg()
    {
        m_reg = new NetMessageReg(
            NetMessageReg.Bind<LS2U_LoginResult>(OnMessage),
            NetMessageReg.Bind<LS2U_LoginQue>(OnMessage),
            NetMessageReg.Bind<LS2U_GameLineServerList>(OnMessage),
            NetMessageReg.Bind<GS2U_MsgBoxTips>(OnMessage),
            NetMessageReg.Bind<GS2U_UserPlayerList>(OnMessage));
    }

    void UnRegisterMsg()
    {
        if (m_reg != null) m_reg.Dispose();
        m_reg = null;
    }

    /// <summary>
    /// Connecting and Connected are normal; any other status shows a single confirm dialog with the
    /// network error text.
    /// </summary>
    void OnNetStateChanged(SocketClient.Status state)
    {
        if (state == SocketClient.Status.Connecting || state == SocketClient.Status.Connected)
        {
        }
        else 
        {
            ButtonInformation buttonInfo = new ButtonInformation();
            buttonInfo.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                                                            Locale.TextManager.GetText_S(TextDef.Login_NetError),
                                                            buttonInfo,
                                                            null);
        }
    }

    void Disconnect()
    {
        Log("Disconnect ");
        // Queued messages are dropped first so replies from an earlier connection do not reach the
        // new handlers.
        Networker.Instance.ClearRecvQueue();
        Networker.Instance.Disconnect(false);
    }

    void TerminalProcess()
    {
        OnProgressFinish(null);
    }

    /// <summary>
    /// Single exit of every attempt: null means failure or cancel, otherwise msg is the game
    /// server's player list.
    /// </summary>
    void OnProgressFinish(GS2U_UserPlayerList msg)
    {
        Log(string.Format("OnProgressFinish {0}", msg != null?string.Empty:"NULL"));
        try
        {
            // On failure the connection is closed and the stored account id, identity and selected
            // server are reset.
            if (msg == null) 
            {
                Disconnect();
                Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor = false;
                Singleton<LoginLogic>.Instance.loginInfo.accountID = 0;
                Singleton<LoginLogic>.Instance.loginInfo.identity = string.Empty;
                Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo = null;
            }
            else 
            {
                Singleton<LoginLogic>.Instance.isCurrentLoginServerCensor = m_curServer.censorMark;
                Singleton<LoginLogic>.Instance.loginInfo.accountID = m_loginResult.m_accountID;
                Singleton<LoginLogic>.Instance.loginInfo.identity = m_loginResult.m_identity;
                Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo = m_curServer.lsInfo;

                // Remembers the game line and login server so the next session can reuse them.
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginGSID, m_gsInfo.m_lineid.ToString());
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginLSIP, m_curServer.ip);
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginLSPort, m_curServer.port);
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginLSID, m_curServer.serverid);

                List<UInt64> rolesid = new List<UInt64>();
                if (msg.m_info != null) 
                {
                    for (int i = 0; i < msg.m_info.Count; ++i) 
                    {
                        rolesid.Add(msg.m_info[i].m_roleID);
                    }
                }
                // Records the login under the selected server's iserverid with the ids of all
                // returned roles.
                LoginModuleEx.OnLogin(Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.iserverid, rolesid);
            }

            // The callback gets the same msg, so callers see null on failure.
            if (m_call != null)
            {
                m_call(msg);
            }
        }
        catch (Exception e)
        {
            ULogFile.sharedInstance.Log("OnProgressFinish with exception: {0}", e.ToString());
            CrashReporter.Report(LogType.Exception, StackTraceUtility.ExtractStringFromException(e));
        }

        // Cleanup runs after the try/catch, so even an exception in the callback still unregisters
        // handlers and frees the guard.
        UnRegisterMsg();
        m_call = null;
        m_curServer = null;
        m_isInLoin = false;
        Singleton<LoginLogic>.Instance.onNetStatusChanged = null;

        ULogFile.sharedInstance.Log(m_logs.ToString());
        m_logs.Remove(0, m_logs.Length);
    }

    /// <summary>
    /// Invoked by WaitForConnect once the connect wait ends; any status other than Connected ends
    /// the attempt.
    /// </summary>
    void OnConnectedToLS()
    {
        SocketClient.Status s = Networker.Instance.status;
        switch (s)
        {
            case SocketClient.Status.Connected:
                SendLoginLSRequest();
                break;
            default:
                OnProgressFinish(null);
                break;

        }
        Log(string.Format("OnConnectedToLS callback =>{0}", s));
    }

    void OnConnectedToGS()
    {
        SocketClient.Status s = Networker.Instance.status;
        Log(string.Format("OnConnectedToGS callback =>{0}", s));
        switch (s)
        {
            case SocketClient.Status.Connected:
                SendLoginGsRequest();
                break;
            default:
                OnProgressFinish(null);
                break;
        }
    }

    /// <summary>
    /// Points Networker at the address, starts an async connect and checks once per frame until it
    /// is connected or leaves Connecting. After that it always invokes call, which decides from the
    /// status.
    /// </summary>
    IEnumerator WaitForConnect(string ip, int port, OnConnected call)
    {
        if (m_interupted) 
        {
            TerminalProcess();
        }

        Networker.Instance.m_ip = ip;
        Networker.Instance.m_port = port;
        Networker.Instance.AsyncConnect();

        while (!Networker.Instance.isConnected && Networker.Instance.status == SocketClient.Status.Connecting)
        {
            if (m_interupted)
            {
                TerminalProcess();
                break;
            }
            yield return new WaitForEndOfFrame();
        }

        if (call != null)
        {
            call();
        }
    }

    /// <summary>
    /// Turns a version string into an int: "43" gives 43, "1.2.3" drops the dots and gives 123, and
    /// "abc" gives defaultValue.
    /// </summary>
    public int VersionStructToDigital(string versionData, int defaultValue)
    {
        int resVer;
        if (int.TryParse(versionData, out resVer))
        {
            return resVer;
        }
        else if (int.TryParse(versionData.Replace(".", string.Empty), out resVer))
        {
            return resVer;
        }
        return defaultValue;
    }

    /// <summary>
    /// First request of the handshake, sent once the login server connection is up; the reply
    /// arrives as LS2U_LoginResult.
    /// </summary>
    public void SendLoginLSRequest()
    {
        if (m_interupted)
        {
            TerminalProcess();
            return;
        }
        try
        {
            PlatformUserInfo userInfo = Singleton<LoginLogic>.Instance.platformUserInfo;
            // 缓存玩家上一次登录的平台账户信息
            Singleton<LoginLogic>.Instance.loginInfo.accountName = userInfo.m_userName;
            PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_Account, userInfo.m_userName ?? string.Empty);

            TestinCrashHelper.SetUserInfo(PlatformHelper.SoftID.id);

            U2LS_Login_Normal msg = new U2LS_Login_Normal();
            msg.m_platformAccount = userInfo.m_userName;
            msg.m_platformName = PlatformInterface.GetPlatformName() ?? string.Empty;
            msg.m_platformNickName = userInfo.m_userName;
            msg.m_deviceId = PlatformHelper.SoftID.id;
            msg.m_imei = PlatformHelper.MacInfoPlugin.GetDeviceImie() ?? string.Empty;
            msg.m_idfa = PlatformHelper.MacInfoPlugin.GetDeviceIdfa() ?? string.Empty;
            msg.m_mac = PlatformHelper.MacInfoPlugin.GetDeviceMac() ?? string.Empty;
            // Hand-built JSON with the platform token and client id; the values are inserted
            // without escaping.
            msg.m_extParam = "{\"AccessToken\":\"" + userInfo.m_token + "\",\"SelrifenCilentID\":\"" + PlatformInterface.GetClientId() + "\"}";
            msg.m_versionRes = VersionStructToDigital(Singleton<LocalVersion>.Instance.resVersion, 1);
            msg.m_versionExe = VersionStructToDigital(Singleton<LocalVersion>.Instance.appVersion, 43);// 包内容版本43
            msg.m_versionGame = VersionStructToDigital(Singleton<LocalVersion>.Instance.appVersion, 1);
            msg.m_versionPro = 362;
            msg.m_time = DateTime.Now.Ticks;
            // The signature is the lowercase MD5 of token, timestamp ticks and device id joined as
            // text in that order.
            var md5str = userInfo.m_token + msg.m_time + msg.m_deviceId;
            msg.m_sign = StringUtils.ConvertToMd5(md5str).ToLower();
            bool ret = Networker.Instance.SendMessage(msg);

            Log(string.Format("SendLoginLSRequest =>{0}, {1}, {2}", userInfo.m_userID, userInfo.m_userName, ret));
            

        }
        catch (Exception e)
        {
            Log(string.Format("Request Login LS Exception : error[{0}] --> ", e.ToString()));
        }
    }

    /// <summary>
    /// Asks the login server for game-server lines; the reply is LS2U_GameLineServerList.
    /// </summary>
    void SendRequestGSLine()
    {
        if (m_interupted)
        {
            TerminalProcess();
            return;
        }
        U2LS_RequestGSLine msg = new U2LS_RequestGSLine();
        bool ret = Networker.Instance.SendMessage(msg);
        Log(string.Format("LS2U_LSendRequestGSLineoginResult :{0}", ret));
    }

    /// <summary>
    /// Logs into the game server with the account id and identity from the stored login result; the
    /// expected reply is GS2U_UserPlayerList.
    /// </summary>
    void SendLoginGsRequest()
    {
        if (m_interupted)
        {
            TerminalProcess();
            return;
        }
        U2GS_RequestLogin msg = new U2GS_RequestLogin();
        msg.m_protocolVer = 362;
        msg.m_accountID = m_loginResult.m_accountID;
        msg.m_key = m_loginResult.m_identity;
        bool ret = Networker.Instance.SendMessage(msg);
        Log(string.Format("U2GS_RequestLogin :{0}", ret));
    }

    /// <summary>
    /// Stores the result for the later game-server login and maps the code to a localized text.
    /// </summary>
    private void OnMessage(LS2U_LoginResult msg)
    {
        string errMsg = Database.ServerStrings.Localize(msg.m_msg);
        m_loginResult = msg;
        Login_LS_Result result = (Login_LS_Result)msg.m_result;
        Log(string.Format("LS2U_LoginResult : error[{0}] --> {1}, localize{2}", result, msg.m_msg, errMsg));

        Locale.TextDef textId;
        switch (result)
        {
            case Login_LS_Result.LoginResultSucc:
                textId = Locale.TextDef.login_authenticateSucc;
                break;
            case Login_LS_Result.LoginResultSearchFail:
                textId = Locale.TextDef.login_serverReturn;
                break;
            case Login_LS_Result.LoginResultAccountDenied:
                textId = Locale.TextDef.login_accountDenied;
                break;
            case Login_LS_Result.LoginResultDeviceDenied:
                textId = Locale.TextDef.login_deviceDenied;
                break;
            case Login_LS_Result.LoginResultServerMaintain:
                textId = Locale.TextDef.login_ResultServerMaintain;
                break;
            case Login_LS_Result.LoginResultDbErr:
                textId = Locale.TextDef.login_dbError;
                break;
            default:
                textId = Locale.TextDef.KickedByServer_ServerClosed;
                break;
        }

        // Result 0 with no server message goes straight on to requesting a game line without
        // showing a dialog.
        if (string.IsNullOrEmpty(errMsg) && msg.m_result == 0)
        {
            SendRequestGSLine();
            return;
        }

        // The dialog text is the localized result text, the numeric code, a line break, then the
        // server's message.
        string fullMsg = string.Format("{0}{1}\r\n{2}", Locale.TextManager.GetText_S(textId), msg.m_result, errMsg);

        ButtonInformation buttonCancel = new ButtonInformation();
        buttonCancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        buttonCancel.buttonDelegate = new UIEventListener.VoidDelegate((GameObject go) =>
        {
            OnProgressFinish(null);
        });

        // Result 0 with a message lets the player continue or cancel; any other result offers only
        // cancel, which ends the attempt.
        if (msg.m_result == 0)
        {
            ButtonInformation buttonOk = new ButtonInformation();
            buttonOk.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.login_goOn);
            buttonOk.buttonDelegate = new UIEventListener.VoidDelegate((GameObject go) =>
            {
                SendRequestGSLine();
            });
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, fullMsg, buttonOk, buttonCancel);
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, fullMsg, buttonCancel, null);
        }
    }

    /// <summary>
    /// Shows the player's queue position; cancelling the box ends the attempt with null.
    /// </summary>
    void OnMessage(LS2U_LoginQue msg)
    {
        Log(string.Format("LS2U_LoginQue : {0}", msg.m_currentNumber));
        // 不管弹出了什么消息盒子，都先关了
        Common.CommonHelper.UIHelps.CloseOpenedUIPanel<MessageBoxPanel>();
        LeveledMessageBox.Get(288, string.Format(Locale.TextManager.GetText_S(TextDef.Login_AccountLoginWaiting), msg.m_currentNumber), Locale.TextManager.GetText_S(TextDef.MsgBox_Cancel), (GameObject _go) =>
        {
            OnProgressFinish(null);
        });
    }

    /// <summary>
    /// Picks the first game server in list order whose state is not ForbidLogin, Closed or
    /// SpecCanVisable, then connects to it.
    /// </summary>
    void OnMessage(LS2U_GameLineServerList msg)
    {
        Log("LS2U_GameLineServerList");
        if (msg == null) return;

        m_gsInfo = null;

        for (int i = 0; i < msg.m_gameServers.Count; i++)
        {
            var info = msg.m_gameServers[i];
            GameServer_State s = (GameServer_State)info.m_state;
            if (s == GameServer_State.GameServer_State_ForbidLogin ||
                s == GameServer_State.GameServer_State_Closed ||
                s == GameServer_State.GameServer_State_SpecCanVisable)
            {
                continue;
            }
            m_gsInfo = info;
            break;
        }

        // No usable game server ends the attempt as a failure.
        if (m_gsInfo == null) 
        {
            Log("LS2U_GameLineServerList: no game server valid");
            OnProgressFinish(null);
            return;
        }

        // Start connect to gs
        Common.Root.coro.StartCoroutine(WaitForConnect(m_gsInfo.m_ip, m_gsInfo.m_port, OnConnectedToGS));
    }

    void OnMessage(GS2U_UserPlayerList msg)
    {
        Log("GS2U_UserPlayerList");
        OnProgressFinish(msg);
    }

    /// <summary>
    /// Any non-zero tip code ends the attempt with null.
    /// </summary>
    void OnMessage(GS2U_MsgBoxTips msg)
    {
        if (msg.m_code != 0)
        {
            // kick off
            OnProgressFinish(null);
        }
        Log("GS2U_MsgBoxTips:" + msg.m_code);
    }

    /// <summary>
    /// Each line ends with "\n\r" in the buffer flushed by OnProgressFinish.
    /// </summary>
    void Log(string str) { m_logs.Append(str); m_logs.Append("\n\r"); }
}

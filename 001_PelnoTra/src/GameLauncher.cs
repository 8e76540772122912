/*
 * Loads, parses and filters the game's login server list. Raw text from the main and developer
 * test lists is stored under a shared lock by SetserverListText and SetserverListText_Test. It is
 * parsed into JSON by the ReadDownLoadedServerListText methods. GetLSInfos then turns every entry
 * into an LSInfo, using the current user's ID to apply status, label and white-key rules, and
 * drops hidden servers. ServerInfo is a typed server record that converts back to LSInfo.
 * LoginServerRecord packs a player's last-login data into an '&'-separated string and reads it
 * back.
 */
using System;
using System.Collections.Generic;
using Database;

using SimpleJSON;
using UnityEngine;
using Common;

/// <summary>
///  加载器 - 负责加载服务器列表
///     - 加载
///     - 解析格式
/// </summary>
public class GameLauncher : Singleton<GameLauncher>
{
    /// <summary>
    /// Creates the nested launcher at construction, so serverListLauncher is non-null on every
    /// instance the singleton hands out.
    /// </summary>
    public GameLauncher()
    {
        if(this.serverListLauncher == null)
            this.serverListLauncher = new ServerListLauncher();
    }

#region 公开数据
#region 供Launcher内部使用  //在登陆服(LoginAbout)脚本中，不允许直接实例化
    public ServerListLauncher serverListLauncher;
#endregion
#endregion//公开数据

#region Const Value
    const string _getClientId_PC = "YOUR_CLIENT_ID";
    /// <summary>
    /// Used in place of the platform client ID when the developer test list URL is built.
    /// </summary>
    public static string getClientId_PC{ get { return _getClientId_PC; } }

#region ServerList
    const string _gameServerListURL_PC = "http://serverlist.example/serverlist";
    public static string gameServerListURL_PC 
    { 
        get 
        {
            // Every read of this property writes a line to the running log.
            LogToFile(string.Format("gameServerListURL_PC is : [{0}]", _gameServerListURL_PC));
            return _gameServerListURL_PC;
        } 
    }
#endregion
#endregion

    // SDK
    #region SDK-EveData
    public SimpleJSON.JSONNode SDKEveData
    {
        // Asks the platform SDK for its environment data on every read and parses it as JSON;
        // nothing is cached. Returns null if the SDK call throws, returns an empty string, or the
        // text fails to parse. Callers must handle null.
        get
        {
            string _eveData = string.Empty;
            // The SDK call and the parse are in separate try blocks, so an SDK failure is logged
            // on its own and the parse step is then skipped because the string is still empty.
            try
            {
                _eveData = PlatformInterface.GetEveData();
                LogToFile("PlatformInterface.GetEveData : " + _eveData);
            }
            catch (Exception err)
            {
                LogErrorToFile(string.Format("Get (EveData) From SDK FAILED, Exception : [{0}]", err.ToString()));
            }

            try 
            {
                if (!string.IsNullOrEmpty(_eveData))
                {
                    SimpleJSON.JSONNode _evedataJsonNode = SimpleJSON.JSON.Parse(_eveData);
                    if (_evedataJsonNode != null)
                        return _evedataJsonNode;
                }
            }
            catch (Exception err)
            {
                LogErrorToFile(string.Format("Get (EveData) From SDK FAILED, Json data error [{0}]", err.ToString()));
            }

            return null;
        }
    }
    #endregion

    public override void Uninitialize()
    {
    }
    
	/// <summary>
	/// The three static log helpers ignore null or empty messages and prefix every line with
	/// "GameLauncher." before writing to the "RunningLog" channel.
	/// </summary>
	public static void LogToFile( string msg )
	{
		if ( !string.IsNullOrEmpty( msg ) )
			ULogFile.sharedInstance.LogEx( "RunningLog", string.Format( "GameLauncher. {0}", msg ) );
	}

	public static void LogWarningToFile( string msg )
	{
		if ( !string.IsNullOrEmpty( msg ) )
			ULogFile.sharedInstance.LogWarningEx( "RunningLog", string.Format( "GameLauncher. {0}", msg ) );
	}

	public static void LogErrorToFile( string msg )
	{
		if ( !string.IsNullOrEmpty( msg ) )
			ULogFile.sharedInstance.LogErrorEx( "RunningLog", "GameLauncher. {0}", msg );
	}

    /// <summary>
    /// The client ID comes from the platform layer and is sent as the client_id query value of the
    /// normal server list GET URL.
    /// </summary>
    public static string getClientId()
    {
        return PlatformInterface.GetClientId();
    }

    #region Launcher
    /// <summary>
    /// 加载 服务器列表
    /// </summary>
    public class ServerListLauncher
    {
		/// <summary>
		/// Base address of the developer test list. gameServerListGETURL_Test combines it with the
		/// constant PC client ID.
		/// </summary>
		public static string gameServerListURL_Test = "http://serverlist.example/serverlist";

        /// <summary>
        /// A list whose error_code node is present but differs from this value is skipped entirely
        /// by ReadServerListNode.
        /// </summary>
        public const string gameServerListErrorCode_Succ = "P1111";

		/// <summary>
		/// JSON node names the parser expects: error_code and white_key at the top level, and the
		/// server array at data → list.
		/// </summary>
		public static readonly string serverListNoodNameErrorCode = "error_code";
        public static readonly string serverListNoodNameJsonRoot = "data";
        public static readonly string serverListNoodNameJson = "list";
        public static readonly string serverListAnnouncementJson = "announcement";
        public static readonly string serverListWhiteKeyNodeJson = "white_key";

        public static readonly string serverListPostKey = "client_id";
        public static string serverListPostValue = string.Empty;
        public static string serverListPostContentStr = string.Empty;

        #region serverListText-RowData
        private string m_serverListText = string.Empty;
        /// <summary>
        /// Raw downloaded text. Reads and writes take the static locker, which all instances share,
        /// so a download thread and the main thread can use it together.
        /// </summary>
        public string serverListText { get{ lock(locker) return m_serverListText; } set{lock(locker) m_serverListText = value;} }
        #endregion

        private string m_serverListText_Test = string.Empty;
        public string serverListText_Test { get{ lock(locker) return m_serverListText_Test; } set{lock(locker) m_serverListText_Test = value;} }
        
        private bool m_downloadServerListTextSuccessed = false;
        /// <summary>
        /// In developer mode both the main and the test download must have succeeded before this
        /// reports true. The setter changes only the main flag, so the test flag has to be set
        /// through its own property.
        /// </summary>
        public bool downloadServerListTextSuccessed
        {
            get
            {
                lock (locker)
                {
                    if (Singleton<LocalVersion>.Instance.developer)
                    {
                        return (m_downloadServerListTextSuccessed && m_downloadServerListTextSuccessed_Test);
                    }
                    else
                    {
                        return m_downloadServerListTextSuccessed;
                    }
                }
            }
            set
            {
                lock (locker)
                {
                    m_downloadServerListTextSuccessed = value;
                }
            }
        }

        private bool m_downloadServerListTextSuccessed_Test = false;
        public bool downloadServerListTextSuccessed_Test
        {
            get { lock (locker) return m_downloadServerListTextSuccessed_Test; }
            set { lock (locker) m_downloadServerListTextSuccessed_Test = value; }
        }

        #region DownLoaded Data-Formed
        /// <summary>
        /// Key names in the announcement object; ReadAnnouncementNoticeInfo reads only content.
        /// </summary>
        public enum LoginAnnouncement
        {
			mode,
			login,
            gameid,
            fgi,
            version,
            type,
            content
        }
        /// <summary>
        /// Key names in the SDK environment data. The serverlist name is used both as the lookup
        /// key and as the path suffix in GetServerListURLFromSDK.
        /// </summary>
        public enum PlatFormSDKEveDataType
        {
            status,
            auth,
            callback,
            datacenter_service,
            log,
            pay,
            serverlist
        }
        #endregion

        public SimpleJSON.JSONNode serverListJSON;
        public bool readServerListSuccessed = false;
        
        public SimpleJSON.JSONNode serverListJSON_Test;
        public bool readServerListSuccessed_Test = false;
        /// <summary>
        /// Same developer-mode rule as downloadServerListTextSuccessed, but this setter writes both
        /// flags, so setting false resets the main and test read states together.
        /// </summary>
        public bool serverListReaded
        {
            get
            {
                if (Singleton<LocalVersion>.Instance.developer)
                {
                    return (readServerListSuccessed && readServerListSuccessed_Test);
                }
                else
                {
                    return readServerListSuccessed;
                }
            }
            set
            {
                readServerListSuccessed = value;
                readServerListSuccessed_Test = value;
            }
        }

        private static string m_gameServerListURL = string.Empty;
        /// <summary>
        /// Falls back lazily to the local version's serverListURL whenever the stored URL is empty.
        /// After GetServerListURLFromSDK clears it, the next read therefore returns the local
        /// value.
        /// </summary>
        static public string gameServerListURL
        {
            get 
            {
                if (string.IsNullOrEmpty(m_gameServerListURL))
                {
                    m_gameServerListURL = Singleton<LocalVersion>.Instance.serverListURL;
                }
                return m_gameServerListURL;
            }
            set
            {
                m_gameServerListURL = value;
            }
        }

        static public string gameServerListGETURL
        {
            get { return string.Format("{0}?{1}={2}", gameServerListURL, serverListPostKey, getClientId()); }  
        }

        static public string gameServerListGETURL_Test
        {
            get { return string.Format("{0}?{1}={2}", gameServerListURL_Test, serverListPostKey, getClientId_PC); }
        }

        /// <summary>
        /// Empty or null text is ignored and leaves the success flag unchanged. The lock is already
        /// held when the property setters take it again, which works because C# locks are reentrant
        /// on the same thread.
        /// </summary>
        public static void SetserverListText(string text)
        {
            lock (locker)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    Singleton<GameLauncher>.Instance.serverListLauncher.serverListText = text;
                    Singleton<GameLauncher>.Instance.serverListLauncher.downloadServerListTextSuccessed = true;
                }
            }
        }

        public static void SetserverListText_Test(string text)
        {
            lock (locker)
            {
                if (!string.IsNullOrEmpty(text))
                {
                    Singleton<GameLauncher>.Instance.serverListLauncher.serverListText_Test = text;
                    Singleton<GameLauncher>.Instance.serverListLauncher.downloadServerListTextSuccessed_Test = true;
                }
            }
        }

        /// <summary>
        /// Parses the raw text and on success stores the JSON, marks the read as done and passes
        /// the same raw text to LoginModuleEx.ParseServerList.
        /// </summary>
        public void ReadDownLoadedServerListText( string textStr )
        {
            SimpleJSON.JSONNode _serverListJSONFormNetWorks;

            try
            {
                _serverListJSONFormNetWorks = SimpleJSON.JSON.Parse(textStr);
                if (_serverListJSONFormNetWorks != null)
                {
                    this.serverListJSON = _serverListJSONFormNetWorks;
                    readServerListSuccessed = true;
					LoginModuleEx.ParseServerList( textStr );
                }
            }
            catch (Exception err)
            {
                LogErrorToFile(string.Format("Read ServerList FAILED : Error[{0}]", err.ToString()));
            }

            // This checks the field rather than the fresh parse result. If a list was stored
            // earlier and this parse fails, the earlier JSON and its success flag stay as they
            // were.
            if (this.serverListJSON == null)
            {
                this.readServerListSuccessed = false;
                LogErrorToFile(string.Format("Read Load ServerList FAILED : address[{0}]", gameServerListURL));
            }
        }

        /// <summary>
        /// Mirrors ReadDownLoadedServerListText for the developer test list, except that it logs
        /// failures as warnings and does not call LoginModuleEx.
        /// </summary>
        public void ReadDownLoadedServerListText_Test(string textStr)
        {
            SimpleJSON.JSONNode _serverListJSONFormNetWorks;

            try
            {
                _serverListJSONFormNetWorks = SimpleJSON.JSON.Parse(textStr);
                if (_serverListJSONFormNetWorks != null)
                {
                    this.serverListJSON_Test = _serverListJSONFormNetWorks;
                    readServerListSuccessed_Test = true;
                }
            }
            catch (Exception err)
            {
                LogWarningToFile(string.Format("(Local area)ServerList_Test.json Read FAILED : Error[{0}]", err.ToString()));
            }

            if (this.serverListJSON_Test == null)
            {
                this.readServerListSuccessed_Test = false;
                LogWarningToFile(string.Format("(Local area)ServerList_Test.json Read FAILED : address[{0}]", gameServerListURL_Test));
            }
        }

        public void GetServerListURLFromSDK()
        {
            var _getEveDataServerListURL = GetInfoFromJsonClassNode(Singleton<GameLauncher>.Instance.SDKEveData, PlatFormSDKEveDataType.serverlist.ToString());
            if (!string.IsNullOrEmpty(_getEveDataServerListURL))
            {
                gameServerListURL = _getEveDataServerListURL;
                gameServerListURL += PlatFormSDKEveDataType.serverlist.ToString();
            }
            else
            {
                gameServerListURL = string.Empty;
            }
            LogToFile(string.Format("ServerList DownLoad URL is : [{0}] ", _getEveDataServerListURL));
        }
        
        /// <summary>
        /// Resets both lists, all four flags and both raw texts. The test download flag needs its
        /// own assignment because the main flag's setter does not touch it.
        /// </summary>
        public void UnLoadServerList()
        {
            if (this.serverListJSON != null)
                this.serverListJSON = null;
            if (this.serverListJSON_Test != null)
                this.serverListJSON_Test = null;
            this.readServerListSuccessed = false;
            this.readServerListSuccessed_Test = false;
            this.serverListText = null;
            this.downloadServerListTextSuccessed = false;
            this.serverListText_Test = null;
            this.downloadServerListTextSuccessed_Test = false;
        }

        #region ServerList-Model(LS)
        /// <summary>
        /// Status names as they appear in the server JSON. SpellLoginServerState compares them with
        /// each entry's comma-separated status field using the enum member names.
        /// </summary>
        public enum LSInfoStateEnums
        {
            open = 0,
            close = 1,
            debug = 2,
            hide = 3
        }
        /// <summary>
        /// Label codes written into the built status string. IsNew is matched from the lowercase
        /// label "new" rather than from its own member name.
        /// </summary>
        public enum LSInfoLabelEnums
        {
			censor = -1,
            general = 0,
            hot = 1,
            full = 2,
            IsNew = 6,
            recommend = 7,
        }
        /// <summary>
        /// Flat, string-typed record for one login server, built by ReadServerElementFormData from
        /// JSON or by ServerInfo.lsInfo.
        /// </summary>
        public class LSInfo
        {
            public string serverid;
            public string version;
            public string name;
            public string status;
            /// <summary>
            /// status holds the code string built by SpellLoginServerState, while status_original
            /// keeps the trimmed raw status text from the JSON.
            /// </summary>
            public string status_original;

            public string ip;
            public string port;
            public string white_key;
            public string openTime;
            /// <summary>
            /// Seconds from GetDataStrDateTimeInfoSec: real open-time seconds when the date parses,
            /// otherwise a small descending fallback number.
            /// </summary>
            public long releaseData;
			public bool censorMark;

            private int m_servID = 0;
            /// <summary>
            /// Parses serverid on first use and caches it. A result of 0, from a failed parse or an
            /// ID of "0", is parsed again on every read.
            /// </summary>
            public int iserverid { get { if (m_servID == 0) { int.TryParse(serverid, out m_servID); } return m_servID; } }

            //获得用于显示的服务器名
            public string displayName
            {
                // Uses only the text after the first underscore, so a parsed name "S1_Dragon" is
                // shown as "Dragon". A name without an underscore is shown whole.
                get
                {
                    string srvName = Database.ServerStrings.ParseNotice(name);
                    int pos = srvName.IndexOf('_');
                    if (pos >= 0)
                    {
                        return srvName.Substring(pos + 1);
                    }
                    else
                        return srvName;
                }
            }

            /// <summary>
            /// Field-by-field equality used to detect changed entries. openTime, releaseData,
            /// censorMark and status_original are not compared, and two nulls count as unequal.
            /// </summary>
            public static bool CompareTo(LSInfo l, LSInfo r)
            {
                if (l != null && r != null
                    && l.serverid == r.serverid
                    && l.version == r.version
                    && l.name == r.name
                    && l.status == r.status
                    && l.ip == r.ip
                    && l.port == r.port
                    && l.white_key == r.white_key
                    )
                {
                    return true;
                }

                return false;
            }
        }
        #endregion
        #region ServerList-FUNCs
        /// <summary>
        /// Looks up a name in the cache filled by CheckLSIsNotBeLog, so it finds any server that
        /// has been parsed, hidden ones included. It returns an empty string for an unknown or
        /// empty ID.
        /// </summary>
        public static string GetServerNameByID(string id)
        {
            string srvName = string.Empty;

			if ( !string.IsNullOrEmpty( id ) )
			{
				LSInfo logedInfo = null;
				if ( m_logedLSInfo.TryGetValue( id, out logedInfo ) && logedInfo != null )
				{
					srvName = logedInfo.name;
				}
			}

            return srvName;
        }

		/// <summary>
		/// Last parsed entry per server ID. It is shared across all instances and is never cleared
		/// here, not even by UnLoadServerList.
		/// </summary>
		private static Dictionary<string, LSInfo> m_logedLSInfo = new Dictionary<string, LSInfo>();
        /// <summary>
        /// Returns true, and caches the entry, when the server is new or any compared field
        /// changed. This limits logging of the raw JSON to first sight or a change. A null entry
        /// returns false.
        /// </summary>
        private static bool CheckLSIsNotBeLog(LSInfo info)
        {
            if (info != null)
            {
                LSInfo logedInfo = null;
                if (m_logedLSInfo.TryGetValue(info.serverid, out logedInfo))
                {
                    if (ServerListLauncher.LSInfo.CompareTo(info, logedInfo))
                    {
                        return false;
                    }
                }
                m_logedLSInfo[info.serverid] = info;
                return true;
            }
            return false;
        }

        private static object locker = new object();
        #region ServerElements
        /// <summary>
        /// Builds one LSInfo from a list element. An element without a serverid gives null. An
        /// entry whose status rules do not force it visible is cached and logged, then dropped with
        /// null.
        /// </summary>
        public static LSInfo ReadServerElementFormData(SimpleJSON.JSONNode serverNodeJSON)
        {
            LSInfo newServerInfo = null;
            string serverName = string.Empty;
            if (serverNodeJSON != null)
            {
                serverName = (string)serverNodeJSON[ServerAttributes.serverid.ToString()];
                if (!string.IsNullOrEmpty(serverName))
                {
                    try
                    {
						bool forceToShowServer = false;
                        newServerInfo = new LSInfo();

                        newServerInfo.name = TrimStr( (string)serverNodeJSON[ServerAttributes.name.ToString()] );
                        newServerInfo.name = Database.ServerStrings.ParseNotice(newServerInfo.name);
                        string whiteKey = TrimStr( (string)serverNodeJSON[ServerAttributes.white_key.ToString()] );
                        // A non-empty global white key from the list's top level replaces the
                        // server's own key. ReadServerListNode must set _globalWhiteKey before
                        // this runs.
                        newServerInfo.white_key = TrimStr( !string.IsNullOrEmpty(_globalWhiteKey) ? _globalWhiteKey : whiteKey );
                        newServerInfo.serverid = TrimStr(serverName);
                        newServerInfo.version = TrimStr( (string)serverNodeJSON[ServerAttributes.version.ToString()] );
                        string status = TrimStr( (string)serverNodeJSON[ServerAttributes.status.ToString()] );
                        string lables = TrimStr((string)serverNodeJSON[ServerAttributes.label.ToString()]);
						// Converts raw status and labels into the code string. This also sets
						// censorMark and decides, through forceToShowServer, whether the entry is
						// kept.
						newServerInfo.status = SpellLoginServerState( status, lables, out newServerInfo.censorMark, out forceToShowServer, newServerInfo.white_key );
                        newServerInfo.status_original = status;
                        newServerInfo.ip = TrimStr( (string)serverNodeJSON[ServerAttributes.ip.ToString()] );
                        newServerInfo.port = TrimStr((string)serverNodeJSON[ServerAttributes.port.ToString()]);
                        string openTime = TrimStr( (string)serverNodeJSON[ServerAttributes.open_time.ToString()] );
                        // Parsing the open time can use up one fallback number per unparsable
                        // date, which gives such servers descending release values in list order.
                        newServerInfo.releaseData = GetDataStrDateTimeInfoSec(openTime);
                        newServerInfo.openTime = openTime;
                        if (CheckLSIsNotBeLog(newServerInfo))
                            LogToFile(serverNodeJSON.ToString());

						if ( !forceToShowServer )
						{
							LogToFile( string.Format( "---------This server was hidden by status/label Check [{0}]--------", newServerInfo.name ) );
							return null;
						}
                    }
                    catch(Exception err)
                    {
                        LogErrorToFile(string.Format("ReadServerElementFormData (json) Exception : [{0}]", err.ToString()));
                    }
                }
            }
            return newServerInfo;
        }

        /// <summary>
        /// Returns the string value of one key from a JSON object. A null node, an empty key or an
        /// exception gives an empty string.
        /// </summary>
        private string GetInfoFromJsonClassNode(SimpleJSON.JSONNode JsonClassNode, string key)
        {
            string _retInfo = string.Empty;

            try
            {
                if (!string.IsNullOrEmpty(key))
                {
                    if (null != JsonClassNode)
                    {
                        _retInfo = (string)JsonClassNode[key];
                    }
                }
            }
            catch (Exception err)
            {
                LogErrorToFile(string.Format("Get JSONNode FAILED, NodeName[{0}] Exception : {1}", key, err.ToString()));
            }
            return _retInfo;
        }
        #endregion
        #region ServerList-Enumas

        /// <summary>
        /// Builds the visible server list. It records the logged-in user's ID first, because
        /// CheckWhiteKey reads it for every hidden server. The fallback open-time counter is reset
        /// to 1000 on each call.
        /// </summary>
        public List<LSInfo> GetLSInfos()
        {
            List<LSInfo> ret = new List<LSInfo>();
            {
                tempUserID = Singleton<LoginLogic>.Instance.loginInfo.userID;
                
                try
                {
                    ms_fakeServerOpenTime = 1000;

                    //Load TEST-ServerList
                    if (Singleton<LocalVersion>.Instance.developer && serverListJSON_Test != null)
                    {
                        ReadServerListNode(serverListJSON_Test, ret);
                    }

                    //Load NORMAL-ServerList
                    if (serverListJSON != null)
                    {
                        ReadServerListNode(serverListJSON, ret);
                    }
                    else
                        LogWarningToFile("Server List Is NULL!!!");
                }
                catch (Exception err)
                {
                    // An exception stops reading, but entries already added are still returned.
                    LogErrorToFile(string.Format("Read LoginServer Info FAILED : Exception[{0}]", err.ToString()));
                }
                finally
                {
                    if (ret == null || ret.Count == 0)
                    {
                        LogErrorToFile("Server List Is NULL!!!");
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Appends the visible servers of one list to retInfo. It first checks error_code, then
        /// loads the list-wide white key, then walks data → list in array order.
        /// </summary>
        private void ReadServerListNode(SimpleJSON.JSONNode serverListJSON, List<LSInfo> retInfo)
        {
            if (serverListJSON[serverListNoodNameErrorCode] != null)
            {
                var _errCode = serverListJSON[serverListNoodNameErrorCode];
                if (_errCode.Value != gameServerListErrorCode_Succ)
                {
                    return;
                }
            }

            // Reset for every list so that the test list's global key does not carry over to the
            // normal list. Semicolons become commas because CheckWhiteKey splits on commas.
            _globalWhiteKey = string.Empty;
            var _white_key = serverListJSON[serverListWhiteKeyNodeJson];
            if (_white_key != null)
            {
                _globalWhiteKey = _white_key.Value;
                if (!string.IsNullOrEmpty(_globalWhiteKey))
                {
                    LogToFile(string.Format("Global white_key[{0}]", _globalWhiteKey));
                    _globalWhiteKey = _globalWhiteKey.Replace(";", ",");
                }
            }
           
            var jsroot = serverListJSON[serverListNoodNameJsonRoot];

            if (jsroot != null)
            {
                var _sJSONArrayNode = jsroot[serverListNoodNameJson];
                if (_sJSONArrayNode != null)
                {
                    for (int i = 0; i < _sJSONArrayNode.Count; ++i)
                    {
                        var _sJSONClassNode = _sJSONArrayNode[i];
                        LSInfo _sInfo = ReadServerElementFormData(_sJSONClassNode);
                        if (_sInfo != null)
                            retInfo.Add(_sInfo);
                    }
                }
            }
        }
        #endregion
        #region Announcement
        /// <summary>
        /// 从公共服务器列表获取当前服公告，此公告有效！！
        /// </summary>
        /// <returns></returns>
        public string ReadAnnouncementNoticeInfo()
        {
            // Reads only from the normal list's announcement.content. It returns an empty string
            // when the list, the node or its content is missing or empty.
            if(this.serverListJSON != null)
            {
                var _cpanu = serverListJSON[serverListAnnouncementJson];
                if (_cpanu != null)
                {
                    string _content = (string)_cpanu[LoginAnnouncement.content.ToString()];
                    if (!string.IsNullOrEmpty(_content))
                    {
                        return _content;
                    }
                }
            }
            return string.Empty;
        }
        #endregion

        #region WHITE_KEY
        /// <summary>
        /// Builds the status code string from comma-separated states. open gives "0," plus labels,
        /// debug gives "3," plus labels, close gives "5", and hide gives "4," plus labels for
        /// white-listed users or "5" otherwise. For example, "open" with labels "hot,new" gives
        /// "0,1,6,". Codes from several states are concatenated, and the last recognised state
        /// decides forceToShowServer.
        /// </summary>
        static string SpellLoginServerState(string states, string labels,out bool setSpecialMark,out bool forceToShowServer, string whiteKey = null)
        {
			setSpecialMark = false;
			forceToShowServer = false;
            string stateFinal = string.Empty;
            if (!string.IsNullOrEmpty(states))
            {
                string[] states_array = states.Split(',');
                if (states_array != null)
                {
					// The censor check trims and lowercases each state, while the code-building
					// loop below compares states exactly. " open" therefore matches no state
					// there.
					foreach ( string state in states_array )
					{
						if ( !string.IsNullOrEmpty( state ) )
						{
							if ( state.Trim().ToLower() == LSInfoLabelEnums.censor.ToString() )
							{
								setSpecialMark = true;
								break;
							}
						}
					}

                    for (int i=0,j= states_array.Length; i < j; ++i)
                    {
                        string state = states_array[i];
                        if (!string.IsNullOrEmpty(state))
                        {
                            if(state == LSInfoStateEnums.open.ToString())
                            {
                                stateFinal += 0;
                                stateFinal += ",";
                                stateFinal += SpellLoginServerLabel(labels);
								forceToShowServer = true;
                            }
                            else if (state == LSInfoStateEnums.close.ToString())
                            {
                                stateFinal += 5;
								forceToShowServer = false;
                            }
                            //hide
                            else if (state == LSInfoStateEnums.hide.ToString())
                            {
                                //white-key
                                if (!string.IsNullOrEmpty(whiteKey))
                                {
                                    // CheckWhiteKey also writes forceToShowServer, but both
                                    // branches here overwrite it straight after.
                                    if (CheckWhiteKey(whiteKey,out forceToShowServer))
                                    {
                                        stateFinal += 4;
                                        stateFinal += ",";
                                        stateFinal += SpellLoginServerLabel(labels);
										forceToShowServer = true;
                                    }
                                    else
                                    {
                                        stateFinal += 5;     //为状态关闭，不可登陆
										forceToShowServer = false;
                                    }
                                }
                                else
                                {
                                    stateFinal += 5;         //为状态关闭，不可登陆
									forceToShowServer = false;
                                }
                            }
                            else if (state == LSInfoStateEnums.debug.ToString())
                            {
                                stateFinal += 3;
                                stateFinal += ",";
                                stateFinal += SpellLoginServerLabel(labels);
								forceToShowServer = true;
                            }
                        }
                    }
                }
            }

            return stateFinal;
        }

        /// <summary>
        /// Turns labels into codes, each followed by a comma, in the order the labels appear. For
        /// example, "full,recommend" gives "2,7,". Unknown labels, including censor, add nothing.
        /// </summary>
        static string SpellLoginServerLabel(string labels)
        {
            string labelFinal = string.Empty;
            if (!string.IsNullOrEmpty(labels))
            {
                string[] labels_array = labels.Split(',');
                if (labels_array != null)
                {
                    for (int i = 0, j = labels_array.Length; i < j; ++i)
                    {
                        string label = labels_array[i];
                        if (!string.IsNullOrEmpty(label))
                        {
							if ( label.Trim().ToLower() == "new" )
                            {
                                labelFinal += ((int)LSInfoLabelEnums.IsNew).ToString();
                                labelFinal += ",";
                            }
							if ( label.Trim().ToLower() == LSInfoLabelEnums.full.ToString() ) 
                            {
                                labelFinal += ((int)LSInfoLabelEnums.full).ToString();
                                labelFinal += ",";
                            }
							if ( label.Trim().ToLower() == LSInfoLabelEnums.hot.ToString() )
                            {
                                labelFinal += ((int)LSInfoLabelEnums.hot).ToString();
                                labelFinal += ",";
                            }
							if ( label.Trim().ToLower() == LSInfoLabelEnums.recommend.ToString() )
                            {
                                labelFinal += ((int)LSInfoLabelEnums.recommend).ToString();
                                labelFinal += ",";
                            }
                        }
                    }
                }
            }
            return labelFinal;
        }

        /// <summary>
        /// List-wide white key set by ReadServerListNode, with semicolons already turned into
        /// commas. It is shared by every call to ReadServerElementFormData.
        /// </summary>
        static string _globalWhiteKey = string.Empty;
        /// <summary>
        /// Returns true and sets forceToShowServer when the user ID stored by GetLSInfos equals one
        /// of the comma-separated keys exactly. A non-matching list returns false, as does an empty
        /// user ID. Empty keys are skipped, and a null or empty key string returns true.
        /// </summary>
        public static bool CheckWhiteKey(string keys, out bool forceToShowServer)
        {
            bool hasPrivilege = true;
			forceToShowServer = false;
            if (!string.IsNullOrEmpty(keys))
            {
                string[] keysArray = keys.Split(',');
                if (keysArray != null && keysArray.Length > 0)
                {
                    string userID = tempUserID;
                    if (!string.IsNullOrEmpty(userID))
                    {
                        for (int i = 0, j = keysArray.Length; i < j; ++i)
                        {
                            string key = keysArray[i];
                            if (!string.IsNullOrEmpty(key))
                            {
                                if (key != userID)
                                {
                                    hasPrivilege = false;
                                }
                                else
                                {
                                    hasPrivilege = true;
									forceToShowServer = true;
                                    LogToFile("This is a White_Key PLayer, force show this server : UserID == " + userID);
                                    break;
                                }
                            }
                        }
                        //userID为空，则无权访问
                    }
                    else
                    {
                        hasPrivilege = false;
                    }
                }
            }
            return hasPrivilege;
        }

        #endregion
        /// <summary>
        /// For a parsable date, returns whole seconds since 0001-01-01: ticks / 10,000 gives
        /// milliseconds, and / 1,000 gives seconds. Otherwise it returns the counter and then
        /// lowers it, giving 1000, 999, 998 and so on after each reset in GetLSInfos.
        /// </summary>
        public static long GetDataStrDateTimeInfoSec(string data)
        {
            if (!string.IsNullOrEmpty(data))
            {
                DateTime dt = new DateTime(100);
                if (DateTime.TryParse(data, out dt))
                {
                    return dt.Ticks / 10000 / 1000;
                }
            }
            return ms_fakeServerOpenTime--;
        }

        /// <summary>
        /// Turns null into an empty string, so LSInfo string fields filled through it are never
        /// null.
        /// </summary>
        static string TrimStr(string str)
        {
            if( !string.IsNullOrEmpty( str ) )
            {
                return str.Trim();
            }

            return string.Empty;
        }

        #endregion
        /// <summary>
        /// Fallback release value handed out by GetDataStrDateTimeInfoSec and reset at the start of
        /// GetLSInfos.
        /// </summary>
        static int ms_fakeServerOpenTime = 1000;

		public static bool separedWhiteKey = false;
		
		/// <summary>
		/// User ID captured by GetLSInfos for white-key checks. Until the first call it is empty,
		/// so every hidden server is treated as closed.
		/// </summary>
		static string tempUserID = string.Empty;
        /// <summary>
        /// These helpers take precedence over the outer GameLauncher ones for calls inside
        /// ServerListLauncher. They use the "LoginModule." prefix and do not skip empty messages.
        /// </summary>
        static void LogToFile(string msg)
        {
            ULogFile.sharedInstance.LogEx("RunningLog", string.Format("LoginModule.{0}", msg));
        }
        static void LogWarningToFile(string msg)
        {
            ULogFile.sharedInstance.LogWarningEx("RunningLog", string.Format("LoginModule.{0}", msg));
        }
        static void LogErrorToFile(string msg)
        {
            ULogFile.sharedInstance.LogErrorEx("RunningLog", string.Format("LoginModule.{0}", msg));
        }
    }

    #endregion
}


/// <summary>
/// Typed server record with numeric ID and port, enum status, label list and white-key list. lsInfo
/// converts it to the string-based LSInfo.
/// </summary>
public class ServerInfo
{
    public int id;
    public string version;
    public string name;
    public TServerState status;
    public List<TServerLabel> labales;
    public string ip;
    public int port;
    public List<string> white_key;
    public string openTime;
    public long releaseData;
	public bool censorMark;
    /// <summary>
    /// The string ID comes from the numeric id, so id 0 gives "0".
    /// </summary>
    public string serverid { get { return id.ToString(); } }
    //获得用于显示的服务器名
    public string displayName
    {
        // Same display rule as LSInfo.displayName: the text after the first underscore of the
        // parsed name.
        get {
            string srvName = Database.ServerStrings.ParseNotice(name);
            int pos = srvName.IndexOf('_');
            if (pos >= 0) {
                return srvName.Substring(pos + 1);
            }
            else
                return srvName;
        }
    }

    /// <summary>
    /// Builds a new LSInfo on each read, so changing the result does not affect this record. status
    /// is stored as the enum name rather than as a code string from SpellLoginServerState.
    /// </summary>
    public GameLauncher.ServerListLauncher.LSInfo lsInfo
    {
        get {
            GameLauncher.ServerListLauncher.LSInfo newInfo = new GameLauncher.ServerListLauncher.LSInfo();
            newInfo.ip = ip;
            newInfo.port = port.ToString();
            newInfo.name = name;
            newInfo.openTime = openTime;
            newInfo.serverid = serverid.ToString();
            newInfo.status = status.ToString();
            newInfo.version = version;
            // white_key is a list, so its keys are joined with ',' to match the LSInfo key format;
            // a null list gives an empty string.
            newInfo.white_key = white_key != null ? string.Join(",", white_key.ToArray()) : string.Empty;
            newInfo.releaseData = releaseData;
			newInfo.censorMark = censorMark;
            return newInfo;
        }
    }

    /// <summary>
    /// Field-by-field equality over ID, version, name, status, address and white key. Either
    /// argument being null gives false.
    /// </summary>
    public static bool CompareTo(ServerInfo l, ServerInfo r)
    {
        if (l != null && r != null
            && l.serverid == r.serverid
            && l.version == r.version
            && l.name == r.name
            && l.status == r.status
            && l.ip == r.ip
            && l.port == r.port
            && l.white_key == r.white_key
            )
        {
            return true;
        }

        return false;
    }
}

public class LoginServerRecord
{
    /// <summary>
    /// Serialises as server&amp;latestRole&amp;level&amp;career&amp;count&amp;each role ID&amp;,
    /// ending with a trailing '&amp;'. For example, server 12, role 900, level 30, career 2 and
    /// roles [900, 901] give "12&amp;900&amp;30&amp;2&amp;2&amp;900&amp;901&amp;". A null record or
    /// server ID 0 gives an empty string.
    /// </summary>
    public static string ToString(LoginServerRecord rd)
    {
        string str = string.Empty;
        if (rd != null && rd.m_serverid != 0)
        {
            str += rd.m_serverid + "&";
            str += rd.m_latestRoleID + "&";
            str += rd.m_latestRoleLevel + "&";
            str += rd.m_latestRoleCarrer + "&";
            str += rd.m_rolesID.Count.ToString() + "&";
            for (int i = 0; i < rd.m_rolesID.Count; ++i )
            {
                str += rd.m_rolesID[i] + "&";
            }
        }
        return str;
    }

    /// <summary>
    /// Reverses ToString. Empty segments are dropped, at least five fields are required, and
    /// otherwise the result is null. Unparsable leading fields stay 0.
    /// </summary>
    public static LoginServerRecord FromString(string str)
    {
        LoginServerRecord rd = null;

        if(!string.IsNullOrEmpty(str))
        {
            string[] param = str.Split(new char[] { '&' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (param.Length >= 5)
            {
                rd = new LoginServerRecord();
                int.TryParse(param[0], out rd.m_serverid);
                ulong.TryParse(param[1], out rd.m_latestRoleID);
                int.TryParse(param[2], out rd.m_latestRoleLevel);
                int.TryParse(param[3], out rd.m_latestRoleCarrer);
                int rolesCnt = 0;
                int.TryParse(param[4], out rolesCnt);
                // The count becomes an end index. From index 5 it reads at most count role IDs,
                // skipping indexes past the end and values that do not parse as ulong. For
                // example, a count of 2 reads param[5] and param[6].
                rolesCnt += 5;
                for(int i = 5;i<rolesCnt;++i)
                {
                    if (i < param.Length)
                    {
                        ulong rid = 0;
                        if (ulong.TryParse(param[i], out rid))
                        {
                            rd.m_rolesID.Add( rid );
                        }
                    }
                }
            }
        }
        return rd;
    }

    public int m_serverid = 0;
    public ulong m_latestRoleID = 0;
    public int m_latestRoleLevel = 0;
    public int m_latestRoleCarrer = 0;
    /// <summary>
    /// Created with the record, so serialisation can read its Count without a null check.
    /// </summary>
    public List<ulong> m_rolesID = new List<ulong>();
}

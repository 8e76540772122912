/*
 * Runs a step-by-step update check for local resource files and the app. It parses a local version
 * file, downloads and parses the server's resource version file, and picks a test or normal flow
 * data model. From that model it downloads map files, checks local files against them and
 * downloads the ones that differ. It also fetches and unzips chained base-resource packages,
 * follows the patch version chain and checks the app version. The steps share this instance's
 * fields: LocalXml, the server XML, the chosen flow model and several work lists, each filled by
 * one step and read by a later one. Each step reports its stage and progress to the UpdateManage
 * singleton.
 */
using System;
using System.Collections.Generic;
using UpdateModel.net;
using UpdateModel.resourceManage;
using UpdateModel.updateLog;
using UpdateModel.xml;

namespace UpdateModel.interfaces
{
    class UpdateFlow
    {
        /// <summary>
        /// Static, so it is shared by every instance; parseMapFiles sets it to the number of
        /// entries collected from all parsed map files, and leaves it unchanged when that parse
        /// fails.
        /// </summary>
        public static int TotalLocalFile { get; set; }   

        private String _TAG = "UpdateFlow.cs ";

        public const int RET_FAIL_EXCEPTION_DOWNLOAD = -15;
        /// <summary>
        /// 解析资源filelist文件失败
        /// </summary>
        public const int RET_FAIL_PARSE_RES_XML_FILE = -14;
        /// <summary>
        /// 保存本地version文件失败
        /// </summary>
        public const int RET_FAIL_SAVE_LOCAL_XML_FILE = -13;
        /// <summary>
        /// 解析本地version文件失败
        /// </summary>
        public const int RET_FAIL_PARSE_LOCAL_XML_FILE = -12;
        /// <summary>
        /// 资源解压失败
        /// </summary>
        public const int RET_FAIL_UNZIP_RES_FILE = -11;
        /// <summary>
        /// 解析map文件失败
        /// </summary>
        public const int RET_FAIL_PARSE_MAP_FILE = -10;
        /// <summary>
        /// 资源文件md5校验失败
        /// </summary>
        public const int RET_FAIL_RES_FILE_MD5_ERROR = -9;
        /// <summary>
        /// 资源文件不存在
        /// </summary>
        public const int RET_FAIL_RES_FILE_NOT_EXIST = -8;
        /// <summary>
        /// 本地version文件不存在
        /// </summary>
        public const int RET_FAIL_LOCAL_XML_NOT_EXIST = -7;
        /// <summary>
        /// 下载map文件md5校验失败
        /// </summary>
        public const int RET_FAIL_MAP_MD5_ERROR = -6;
        /// <summary>
        /// 下载map文件失败
        /// </summary>
        public const int RET_FAIL_DOWNLOAD_MAP_FILE = -5;
        /// <summary>
        /// 资源列表路径错误
        /// </summary>
        public const int RET_FAIL_RES_XML_PATH_ERROR = -4;
        /// <summary>
        /// 下载服务器资源列表失败
        /// </summary>
        public const int RET_FAIL_DOWNLOAD_RES_XML = -3;
        /// <summary>
        /// 本地version数据不可用
        /// </summary>
        public const int RET_FAIL_DOWNLOAD_LOCAL_XML = -2;

        /// <summary>
        /// Every failure code is at or below RET_FAIL, so steps test success with ret &gt;=
        /// RET_SUCCESS, ret &gt;= 0 or ret &lt;= RET_FAIL.
        /// </summary>
        public const int RET_FAIL = -1;
        public const int RET_INIT = 0;
        public const int RET_SUCCESS = 1;
        /// <summary>
        /// RET_SKIP_NORMAL is 2 and RET_SKIP_BY_DOWNLOAD_APP is 3, so both still pass any ret &gt;=
        /// RET_SUCCESS test.
        /// </summary>
        public const int RET_SKIP_NORMAL = (RET_SUCCESS + 1);
        public const int RET_SKIP_BY_DOWNLOAD_APP = (RET_SKIP_NORMAL + 1);
        /// <summary>
        /// Step results as the downloader and UpdateManage name them.
        /// </summary>
        public const int FLOW_OK = RET_SUCCESS;
        public const int FLOW_FAIL = RET_FAIL;

        /// <summary>
        /// Root folder for every downloaded file. Each file is stored here under the last segment
        /// of its URL, and map entries are resolved as paths below it.
        /// </summary>
        private string _sdcardPath;
        private LocalVersionXml _localXml;
        private ResourceVersionXml _resourceXml;
        /// <summary>
        /// Set only by checkIsTestFlow. Most later steps dereference it without a null check, so
        /// checkIsTestFlow must run before them.
        /// </summary>
        private DataModel _currentFlowDataModel;

        /// <summary>
        /// Normalized full path of the local version file, built the same way by the constructor
        /// and by reinit.
        /// </summary>
        private string _localXmlFile;
        private string _resourceXmlFile;

        private String _whiteImeiOrMac;//可以imei 也可以是mac
        /// <summary>
        /// Compared for equality against each WhiteIp entry of the server XML in checkIsTestFlow.
        /// </summary>
        private String _whiteIp;

        /// <summary>
        /// Only ever set to true in the code shown, and reinit does not reset it. Once one check
        /// matches, later checks on this instance keep using the test flow.
        /// </summary>
        private bool _useTestFlow;
        /// <summary>
        /// Set to RET_FAIL by the constructor and by reinit, and only read back through
        /// getCurrentState.
        /// </summary>
        private int _state;

        /// <summary>
        /// The resource check reports its progress as step 1 to 4 out of this maximum.
        /// </summary>
        private const int PROGRESS_CHECK_RES_MAX_STEEP = 4;
        private const int PROGRESS_CHECK_RES_STEEP_PARSE_LOCAL_XML = 1;
        private const int PROGRESS_CHECK_RES_STEEP_DOWN_RES_XML = 2;
        private const int PROGRESS_CHECK_RES_STEEP_PARSE_RES_XML = 3;
        private const int PROGRESS_CHECK_RES_STEEP_CHECK_TEST_USER = 4;

        // 需要下载的baseresource
        private List<VersionModel> _toDownloadBaseResModelList = new List<VersionModel>();
        //需要下载的map文件
        private List<VersionModel> _toDownloadMapModelList = new List<VersionModel>();
        //资源数据
        private List<MapFileData> _mapFileDataList = new List<MapFileData>();
        //要下载的资源列表
        private List<MapFileData> _downloadFileList = new List<MapFileData>();

        /// <summary>
        /// Filled in checkIsTestFlow with the WhiteIp entries that start with "http". Entry 0 is
        /// the host text that gets replaced in URLs, and _valideUrl keeps the backup that last
        /// downloaded successfully.
        /// </summary>
        private List<string> _backupCDN = new List<string>();
        private string _valideUrl = string.Empty;

        /// <summary>
        /// Null until parseLocalVersion creates it. The version getters return empty strings while
        /// it is null.
        /// </summary>
        internal LocalVersionXml LocalXml
        {
            get { return _localXml; }
            set { _localXml = value; }
        }

        /// <summary>
        /// Set by checkPatchVersion to the last ToVersion found along the patch chain, or to empty
        /// when no patch applies.
        /// </summary>
        public string ToPatchVersion
        {
            get;
            set;	
        }
		

        public UpdateFlow(string sdcardPath, string localVerXMLPath, string localXml = "localVersion.xml")
        {
            _sdcardPath = sdcardPath;
            // The path is normalized once. For example "D:\data\" plus "/" plus "localVersion.xml"
            // becomes "D:/data//localVersion.xml" after the backslash replace, then
            // "D:/data/localVersion.xml". Replace makes a single pass, so a run of three slashes
            // ends up as two.
            _localXmlFile = (localVerXMLPath + "/" + localXml).Replace("\\", "/").Replace("//", "/");
            _state = RET_FAIL;
        }


        public void reinit(string sdcardPath, string localVerXMLPath, string localXml = "localVersion.xml")
        {
            // Resets only the paths and _state. LocalXml, the work lists, _backupCDN and
            // _useTestFlow keep their values.
            _sdcardPath = sdcardPath;
            _localXmlFile = (localVerXMLPath + "/" + localXml).Replace("\\", "/").Replace("//", "/");
            _state = RET_FAIL;
        }

        #region 更新流程部分， 不调试加速方式  2015-7-19

        /**
         * 注意：目前只能设置IMEI和MAC地址
         */
        public void setTestFlowData(String imeiOrMac = "", String ip = "")
        {
            // If this is never called, both fields stay null. In checkIsTestFlow the device-code
            // loop still runs, because null differs from string.Empty, but string.Equals(null)
            // never matches.
            _whiteImeiOrMac = imeiOrMac;
            _whiteIp = ip;
        }

        public string getAppVersion()
        {
            if (LocalXml == null)
            {
                return string.Empty;
            }

            // Returns LocalAppVersion, the same value parseLocalVersion passes to UpdateManage.
            return LocalXml.LocalAppVersion;
        }

        public string getResVersion()
        {
            if (LocalXml == null)
            {
                return string.Empty;
            }

            // Returns LocalResVersion, while parseLocalVersion reports PatchResVersion to
            // UpdateManage as the local resource version.
            return LocalXml.LocalResVersion;
        }


        public void getResUpdateVersion(out string from, out string to)
        {
            if (LocalXml == null)
            {
                from = string.Empty;
                to = string.Empty;
                return;
            }
            // from is the patch version stored in the local file, and to is the target that
            // checkPatchVersion computed. to is null or empty before that step has run.
            from = LocalXml.PatchResVersion;
            to = ToPatchVersion;
        }


        // 解析本地version文件, 用之前务必保证LocalXml != null
        public int parseLocalVersion()
        {
            // Marks stage 0. It then replaces LocalXml with a fresh parse of the file, so
            // in-memory changes not yet saved are discarded.
            UpdateManage.getInstance().setCurrentState(0);

            int ret = RET_SUCCESS;
            LocalXml = new LocalVersionXml();
            // The parse result is returned as is, but UpdateManage still receives whatever
            // versions the parser filled in, even when the parse failed.
            ret = LocalXml.parseLocalVersionXml(_localXmlFile);

            UpdateManage.getInstance().setLocalAppVersion(LocalXml.LocalAppVersion);
            UpdateManage.getInstance().setLocalResVersion(LocalXml.PatchResVersion);

            // Step 1 of 4 of the resource check.
            UpdateManage.getInstance().setCurrentProgress(PROGRESS_CHECK_RES_STEEP_PARSE_LOCAL_XML, PROGRESS_CHECK_RES_MAX_STEEP);
            return ret;
        }

        public void saveLocalVersionData(string appVersion = "", string hasCopy = "")
        {
            if (LocalXml != null)
            {
                // The first two arguments are always empty. The file is re-read only when an app
                // version or copy flag was passed, so LocalXml then matches the saved file.
                LocalXml.save(string.Empty, string.Empty, hasCopy, appVersion);
                if (appVersion != string.Empty || hasCopy != string.Empty)
                {
                    LocalXml.parseLocalVersionXml(_localXmlFile);
                }
            }

            // Needs _currentFlowDataModel, which means checkIsTestFlow must have run or this line
            // throws. ClientUrl must also contain a "/" so that Substring does not receive -1.
            string clientUrl = _currentFlowDataModel.ClientUrl.Replace("\\", "/");
            if (clientUrl == string.Empty || clientUrl == null)
            {
                UnityEngine.Debug.LogError("_currentFlowDataModel.ClientUrl = " + clientUrl);
                return;
            }
            string _sdapkPath = _sdcardPath + clientUrl.Substring(clientUrl.LastIndexOf("/"));

            if (System.IO.File.Exists(_sdapkPath))
            {
                System.IO.File.Delete(_sdapkPath);
            }
        }

        /// <summary>
        /// 判断是否需要强制更新BaseResource
        /// </summary>
        public bool isForceDownloadBaseRes()
        {
            // Exact string matches only, so "0。0" does not count here, although downloadMapFile
            // turns "。" into "." before comparing.
            if (LocalXml.BaseResVersion == "0.0" ||
               LocalXml.BaseResVersion == "no" ||
               LocalXml.BaseResVersion == "0")
            {
                return true;
            }
            return false;
        }

        // 进入网络后， 下载网络配置文件
        public int downloadResourceVersion()
        {
            // Clears the background-download display before the resource check starts.
            UpdateManage.getInstance().setBackDownloadStage(0, 0, 0);

            int ret = RET_SUCCESS;
            if (LocalXml == null)
            {
                UpdateLog.ERROR_LOG(_TAG + "downloadResourceVersion(): _localXml == null");
                ret = RET_FAIL_DOWNLOAD_LOCAL_XML;
                return ret;
            }
            string versionUrl = LocalXml.ResourceVersionUrl.Replace("\\", "/");
            string resourceXmlName = versionUrl.Substring(versionUrl.LastIndexOf("/"));
            if (resourceXmlName == null || "".Equals(resourceXmlName))
            {
                UpdateLog.ERROR_LOG(_TAG + "downloadResourceVersion(): resourceXmlName == null || \"\".Equals(resourceXmlName)");
                ret = RET_FAIL_RES_XML_PATH_ERROR;
                return ret;
            }
            _resourceXmlFile = (_sdcardPath + "/" + resourceXmlName).Replace("\\", "/").Replace("//", "/");

            HttpDownload httpDownload = new HttpDownload();
            ret = httpDownload.DownloadFile(_resourceXmlFile, LocalXml.ResourceVersionUrl, false);

            // A zero-length file counts as a failure even when the download call reported success,
            // so an empty body is never handed to the parser.
            if (ret < RET_SUCCESS || !System.IO.File.Exists(_resourceXmlFile) || new System.IO.FileInfo(_resourceXmlFile).Length == 0)
            {
                UpdateLog.ERROR_LOG(_TAG + "downloadResourceVersion(): resource file is not exist or download fail!");
                ret = RET_FAIL_DOWNLOAD_RES_XML;
                return ret;
            }
            UpdateManage.getInstance().setCurrentProgress(PROGRESS_CHECK_RES_STEEP_DOWN_RES_XML, PROGRESS_CHECK_RES_MAX_STEEP);

            // 解析网络下载的资源version.xml
            _resourceXml = new ResourceVersionXml();
            // The parse result is returned directly, and step 3 of the progress is reported
            // whether or not the parse succeeded.
            ret = _resourceXml.parseResouceVersionXml(_resourceXmlFile);
            UpdateManage.getInstance().setCurrentProgress(PROGRESS_CHECK_RES_STEEP_PARSE_RES_XML, PROGRESS_CHECK_RES_MAX_STEEP);

            return ret;
        }
        /// <summary>
        /// Any of three independent matches switches to the test flow. The first is a WhiteUsers
        /// entry equal to "&lt;app version&gt;:true", so app version "1.2.0" matches "1.2.0:true".
        /// The second is a WhiteCode entry equal to the device code while the app version equals
        /// TestFollow's big or small version. The third is a WhiteIp entry equal to the client IP.
        /// A match only sets the flag and none clears it.
        /// </summary>
        public int checkIsTestFlow()
        {
            int ret = RET_SUCCESS;

            if ((LocalXml == null) || (_resourceXml == null))
            {
                ret = RET_FAIL_DOWNLOAD_LOCAL_XML;
                return ret;
            }

            string appMainVersion = LocalXml.LocalAppVersion;
            string appMainVersionAndState = appMainVersion + ":true";

            for (int i = 0; i < _resourceXml.WhiteUsers.Count; i++)
            {
                if (appMainVersionAndState.Equals(_resourceXml.WhiteUsers[i]))
                {
                    _useTestFlow = true;
                }
            }

            if (_whiteImeiOrMac != string.Empty)
            {
                for (int i = 0; i < _resourceXml.WhiteCode.Count; i++)
                {
                    Common.ULogFile.sharedInstance.Log("testFlow: " + _resourceXml.WhiteCode[i]);
                    if (_resourceXml.WhiteCode[i].Equals(_whiteImeiOrMac))
                    {
                        //这里可以判断版本
                        if (appMainVersion.Equals(_resourceXml.TestFollow.BigAppVersion) ||
                            appMainVersion.Equals(_resourceXml.TestFollow.SmallAppVersion))
                        {
                            _useTestFlow = true;
                        }
                    }
                }
            }

            for (int i = 0; i < _resourceXml.WhiteIp.Count; i++)
            {
                if (_resourceXml.WhiteIp[i].Equals(_whiteIp))
                {
                    _useTestFlow = true;
                }

                // _backupCDN is never cleared, so calling this method again appends the same http
                // entries a second time.
                if (_resourceXml.WhiteIp[i].StartsWith("http"))
                {
                    _backupCDN.Add(_resourceXml.WhiteIp[i]);
                }
            }

            if (_useTestFlow)
            {
                Common.ULogFile.sharedInstance.LogError("use test flow  imei=" + _whiteImeiOrMac);
            }
            else
            {
                Common.ULogFile.sharedInstance.LogError("use normal flow");
            }

            // Every later step reads URLs, versions and lists from the model chosen here.
            _currentFlowDataModel = _useTestFlow ? _resourceXml.TestFollow : _resourceXml.NormalFollow;

            UpdateManage.getInstance().setCurrentProgress(PROGRESS_CHECK_RES_STEEP_CHECK_TEST_USER, PROGRESS_CHECK_RES_MAX_STEEP);

            return ret;
        }

        public int downloadMapFile()
        {
            int ret = RET_SUCCESS;

            // The list is cleared first, so parseMapFiles sees only the maps selected by the
            // latest call.
            _toDownloadMapModelList.Clear();

            if ((LocalXml == null) || (_resourceXml == null) || (_currentFlowDataModel == null))
            {
                UpdateLog.ERROR_LOG(_TAG + "downloadMapFile(): localVersionXml or ResourceVersionXml is not exist!");
                ret = RET_FAIL_LOCAL_XML_NOT_EXIST;
                return ret;
            }

            // The full-width period "。" is turned into "." on both sides before the versions are
            // compared.
            string localBaseResVersion = LocalXml.BaseResVersion.Replace("。", ".");

            for (int i = 0; i < _currentFlowDataModel.VersionModelBaseList.Count; i++)
            {
                VersionModel serverVersionModel = _currentFlowDataModel.VersionModelBaseList[i];

                // With a local base version of "0" or "0.0", only server entries whose ToVersion
                // is also 0 are selected.
                if (localBaseResVersion.Equals("0.0") || localBaseResVersion.Equals("0"))
                {
                    if (serverVersionModel.ToVersion.Replace("。", ".").Equals("0.0") || serverVersionModel.ToVersion.Replace("。", ".").Equals("0"))
                    {
                        _toDownloadMapModelList.Add(serverVersionModel);
                    }
                }
                else if (localBaseResVersion.CompareTo(serverVersionModel.ToVersion.Replace("。", ".")) >= 0)
                {
                    _toDownloadMapModelList.Add(serverVersionModel);
                }
            }

            for (int i = 0; i < _toDownloadMapModelList.Count; i++)
            {
                VersionModel toDownloadMapModel = _toDownloadMapModelList[i];

                string mapPath = toDownloadMapModel.Map_url.Replace("\\", "/");
                // sdcard + "/" + "/name.map" becomes a single-slash path after the "//" collapse
                // on the next line.
                string mapFile = _sdcardPath + "/" + mapPath.Substring(mapPath.LastIndexOf("/"));
                mapFile = mapFile.Replace("\\", "/").Replace("//", "/");

                HttpDownload httpDownload = new HttpDownload();
                int downloadRet = httpDownload.DownloadFile(mapFile, toDownloadMapModel.Map_url, false);

                // For each backup, the retry replaces the text of _backupCDN[0] in the map URL
                // with that backup, starting at index 1. The first backup that succeeds is stored
                // in _valideUrl so the file downloads can reuse it.
                if (IsEnableBackCDN() && downloadRet < RET_SUCCESS)
                {
                    for (int cdnIndex = 1; cdnIndex < _backupCDN.Count; cdnIndex++)
                    {
                        string backDownloadMapUrl = toDownloadMapModel.Map_url.Replace(_backupCDN[0], _backupCDN[cdnIndex]);
                        UpdateLog.ERROR_LOG(_TAG + "Use backup mapUrl to download map file: " + backDownloadMapUrl);

                        HttpDownload backHttpDownload = new HttpDownload();
                        downloadRet = backHttpDownload.DownloadFile(mapFile, backDownloadMapUrl, false);
                        UnityEngine.Debug.LogError(downloadRet);
                        if (downloadRet >= RET_SUCCESS)
                        {
                            _valideUrl = _backupCDN[cdnIndex];
                            break;
                        }
                    }
                }

                // checkNeedDownloadMapFile returns true when the file is missing or its MD5
                // differs. A downloaded map that fails the check becomes RET_FAIL_MAP_MD5_ERROR
                // (-6).
                if ((downloadRet >= 0) && checkNeedDownloadMapFile(mapFile, toDownloadMapModel.Map_md5))
                {
                    string localdowmap = UpdateModel.resourceManage.FileUtil.MD5(mapFile);
                    UpdateLog.ERROR_LOG(_TAG + " error md5: " + mapFile + " md5=" + localdowmap + "\n online md5: " + toDownloadMapModel.Map_url + " md5=" + toDownloadMapModel.Map_md5);
                    downloadRet = RET_FAIL_MAP_MD5_ERROR;
                }

                // The first map that fails stops the loop. Maps downloaded earlier stay on disk,
                // and _valideUrl is cleared.
                if (downloadRet <= RET_FAIL)
                {
                    ClearValidUrl();
                    ret = downloadRet;
                    return ret;
                }
            }

            return ret;
        }

        /// <summary>
        /// Returns false only when the file exists and its MD5 is non-null and equal to the online
        /// value. Any other case counts as a mismatch.
        /// </summary>
        private bool checkNeedDownloadMapFile(string localMapFile, string onlineMapMd5)
        {
            if (System.IO.File.Exists(localMapFile))
            {
                string localMd5 = resourceManage.FileUtil.MD5(localMapFile);
                if (localMd5 != null && localMd5.Equals(onlineMapMd5))
                {
                    return false;
                }
            }
            return true;
        }

        public int parseMapFiles()
        {
            int ret = RET_SUCCESS;

            _mapFileDataList.Clear();

            for (int i = 0; i < _toDownloadMapModelList.Count; i++)
            {
                VersionModel toDownloadMapModel = _toDownloadMapModelList[i];

                string mapPath = toDownloadMapModel.Map_url.Replace("\\", "/");
                // Unlike downloadMapFile, the path is not normalized here. It has to resolve to
                // the file that downloadMapFile wrote.
                string mapFile = _sdcardPath + mapPath.Substring(mapPath.LastIndexOf("/"));

                MapFileManage mapFileManage = new MapFileManage();
                ret = mapFileManage.parseMapFile(mapFile, toDownloadMapModel.ResourceUrl, _sdcardPath);
                // A map that fails to parse stops the loop. Entries already added from earlier
                // maps stay in _mapFileDataList.
                if (ret <= RET_FAIL)
                {
                    return ret;
                }
                List<MapFileData> parsedList = mapFileManage.GetMapFileDataList();
                // All entries of a map are checked before any of them is added. One path that
                // leaves the base folder rejects that whole map with RET_FAIL_PARSE_MAP_FILE.
                for (int j = 0; j < parsedList.Count; j++)
                {
                    if (parsedList[j] != null && !isPathBelowBase(parsedList[j].Dir + parsedList[j].Name))
                    {
                        UpdateLog.ERROR_LOG(_TAG + "parseMapFiles(): invalid file path in map file: " + parsedList[j].Dir + parsedList[j].Name);
                        return RET_FAIL_PARSE_MAP_FILE;
                    }
                }
                _mapFileDataList.AddRange(parsedList);
            }

            // Reached only when every map parsed, so TotalLocalFile is updated only on full
            // success.
            TotalLocalFile = _mapFileDataList.Count;

            return ret;
        }

        private static bool isPathBelowBase(string relativePath)
        {
            // Backslashes are turned into slashes first, so both separator styles are split the
            // same way.
            string[] parts = relativePath.Replace("\\", "/").Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                // Rejects any segment made only of dots (and spaces) that is longer than one
                // character, such as ".." or "...". Empty segments from a leading or doubled
                // slash, and a single ".", still pass.
                if (parts[i].Trim().Trim('.').Length == 0 && parts[i].Trim().Length > 1)
                {
                    return false;
                }
                // A colon anywhere in a segment, as in a drive prefix such as "C:", rejects the
                // path.
                if (parts[i].IndexOf(':') >= 0)
                {
                    return false;
                }
            }
            return true;
        }

        public int checkLocalFileMD5()
        {
            // Stage 4. The progress runs from 0 up to the number of map entries, with one tick per
            // file checked.
            UpdateManage.getInstance().setCurrentState(4);
            UpdateManage.getInstance().setCurrentProgress(0, 0);

            // Both this check and checkLocalFileSize clear the same list first, so only the result
            // of the last check run is kept.
            _downloadFileList.Clear();

            int ret = RET_SUCCESS;
            int totalLocalErrFile = _mapFileDataList.Count;
            int localErrFile = 0;

            // This is the same list object as _downloadFileList, so the entries added here are
            // what downloadFileAfterCheckLocalFileMD5 downloads.
            List<MapFileData> toFixFiles = _downloadFileList;

            UpdateManage.getInstance().setCurrentProgress(0, totalLocalErrFile);

            for (int i = 0; i < _mapFileDataList.Count; i++)
            {
                MapFileData fileData = _mapFileDataList[i];
                string localFile = (_sdcardPath + "/" + fileData.Dir + fileData.Name).Replace("\\", "/").Replace("//", "/");

                string localMD5 = FileUtil.MD5(localFile);
                // A file whose MD5 comes back empty, or differs from the map's value, is queued
                // for download. This method always returns RET_SUCCESS.
                if (localMD5.Equals(string.Empty) || !fileData.Md5.Equals(localMD5))
                {
                    toFixFiles.Add(fileData);
                    localErrFile++;
                }

                UpdateManage.getInstance().setCurrentProgress(i + 1, totalLocalErrFile);
            }

            return ret;
        }

        public int checkLocalFileSize()
        {
            UpdateManage.getInstance().setCurrentState(4);
            UpdateManage.getInstance().setCurrentProgress(0, 0);

            int ret = RET_SUCCESS;

            _downloadFileList.Clear();

            int totalLocalErrFile = _mapFileDataList.Count;
            int localErrFile = 0;

            UpdateManage.getInstance().setCurrentProgress(0, totalLocalErrFile);

            List<MapFileData> toFixFiles = _downloadFileList;

            for (int i = 0; i < _mapFileDataList.Count; i++)
            {
                MapFileData fileData = _mapFileDataList[i];
                string file = (_sdcardPath + "/" + fileData.Dir + fileData.Name).Replace("\\", "/").Replace("//", "/");

                // This check compares lengths only: a file is queued when it is missing or its
                // length differs from the map's FileSize. It fills the same list as the MD5 check.
                if (!System.IO.File.Exists(file) || new System.IO.FileInfo(file).Length != fileData.FileSize)
                {
                    toFixFiles.Add(fileData);
                    localErrFile++;
                }

                UpdateManage.getInstance().setCurrentProgress(i + 1, totalLocalErrFile);


            }

            return ret;
        }

        public bool canUpdateToNextRes()
        {
            // Returns false when the flow model or the local file has not been loaded yet.
            if ((_currentFlowDataModel == null) || LocalXml == null)
            {
                return false;
            }

            bool hasNewBaseRes = false;
            bool localEqualFromVersion = false;

            if (_currentFlowDataModel.VersionModelBaseList != null)
            {


                for (int i = 0; i < _currentFlowDataModel.VersionModelBaseList.Count; i++)
                {
                    VersionModel model = _currentFlowDataModel.VersionModelBaseList[i];
                    if (model != null && LocalXml.BaseResVersion != null)
                    {
                        // A base package can be applied when its FromVersion equals the local base
                        // version. A null list, or no match, leaves this false.
                        if (LocalXml.BaseResVersion.Equals(model.FromVersion))
                        {
                            localEqualFromVersion = true;
                        }

                        if (LocalXml.BaseResVersion.Equals(model.ToVersion))
                        {
                            hasNewBaseRes = true;
                        }
                    }
                }
            }

            // A local base version of "99" always reports false, whatever the server list holds.
            if (LocalXml.BaseResVersion != null && LocalXml.BaseResVersion.Equals("99"))
            {
                return false;
            }

            return localEqualFromVersion;
        }

        /// <summary>
        /// baseres 给服务器端使用
        /// </summary>
        public void checkBaseResState()
        {
            // Sorts the server list in place, using VersionModel's own ordering. Upgrades are
            // chained in one pass only when each step comes after its predecessor. For example,
            // local "1" with packages 1→2 and 2→3 queues both, because the version being matched
            // moves from "1" to "2".
            _toDownloadBaseResModelList.Clear();
            _currentFlowDataModel.VersionModelBaseList.Sort();

            string localBaseResVersion = LocalXml.BaseResVersion;
            bool hasNewBaseRes = false;
            bool localEqualFromVersion = false;
            for (int i = 0; i < _currentFlowDataModel.VersionModelBaseList.Count; i++)
            {
                VersionModel model = _currentFlowDataModel.VersionModelBaseList[i];
                if (localBaseResVersion.Equals(model.FromVersion))
                {
                    _toDownloadBaseResModelList.Add(model);
                    localEqualFromVersion = true;
                    localBaseResVersion = model.ToVersion;
                    // A queued package is marked with State -1. The else-if below compares against
                    // the unchanged local version.
                    _currentFlowDataModel.VersionModelBaseList[i].State = -1;
                }
                else if (LocalXml.BaseResVersion.Equals(model.ToVersion))
                {
                    hasNewBaseRes = true;
                }
                else
                {
                    _currentFlowDataModel.VersionModelBaseList[i].State = 0;
                }
            }

            // localEqualFromVersion is true exactly when something was queued, so this returns
            // whenever the queue is empty.
            if (_toDownloadBaseResModelList.Count == 0 || !localEqualFromVersion && hasNewBaseRes != false)
            {
                return;
            }

            // Reports how many base packages are pending, with no index or size yet.
            UpdateManage.getInstance().setBackDownloadStage(_toDownloadBaseResModelList.Count, 0, 0);
        }

        public int downloadBaseResource(bool downloadAllBaseResource = false)
        {
            // Starts at RET_FAIL, but the early return below ensures the download loop runs at
            // least once before ret is returned.
            int ret = RET_FAIL;

            _toDownloadBaseResModelList.Clear();
            // The selection is the same as in checkBaseResState. This method must run before
            // unZipBaseResource, which reads the queue it builds.
            _currentFlowDataModel.VersionModelBaseList.Sort();

            UpdateManage.getInstance().setCurrentState(1);
            UpdateManage.getInstance().setCurrentProgress(0, 0);            

            VersionModel tmpModel = null;
            string localBaseResVersion = LocalXml.BaseResVersion;
            bool hasNewBaseRes = false;
            bool localEqualFromVersion = false;
            int i;
            VersionModel model;
            //底包版本判断       
            for (i = 0; i < _currentFlowDataModel.VersionModelBaseList.Count; i++)
            {
                model = _currentFlowDataModel.VersionModelBaseList[i];
                if (localBaseResVersion.Equals(model.FromVersion))
                {
                    _toDownloadBaseResModelList.Add(model);

                    localEqualFromVersion = true;
                    localBaseResVersion = model.ToVersion;

                    //更新该部分资源下载状态
                    _currentFlowDataModel.VersionModelBaseList[i].State = -1;
                }
                else if (LocalXml.BaseResVersion.Equals(model.ToVersion))
                {
                    //已经项底包版本
                    hasNewBaseRes = true;
                }
                else
                {
                    //更新该部分资源下载状态
                    _currentFlowDataModel.VersionModelBaseList[i].State = 0;
                }
            }

            //底包已经为最新版本
            if (_toDownloadBaseResModelList.Count == 0 || !localEqualFromVersion && hasNewBaseRes != false)
            {
                // Returns RET_SKIP_NORMAL (2) when no package's FromVersion matches the local base
                // version.
                UpdateLog.INFO_LOG(_TAG + "do not need download base res, the version is the latest one. : version = " + LocalXml.BaseResVersion);
                return RET_SKIP_NORMAL;
            }

            int downloadBaseResIndex = 0;
            for (int downloadIndex = 0; downloadIndex < _toDownloadBaseResModelList.Count; downloadIndex++)
            {
                downloadBaseResIndex = downloadIndex + 1;
                tmpModel = _toDownloadBaseResModelList[downloadIndex];
                // int.Parse throws if FileSize is not a plain integer. The TryParse further down
                // instead yields 0 for the same input.
                UpdateManage.getInstance().setBackDownloadStage(_toDownloadBaseResModelList.Count, downloadBaseResIndex,
                    int.Parse(tmpModel.FileSize.Trim()));
                UpdateManage.getInstance().setCurrentState(1);
                UpdateManage.getInstance().setCurrentProgress(0, 0);
                UpdateManage.getInstance().setResUpdateVersion(tmpModel.FromVersion, tmpModel.ToVersion);

                string resPath = tmpModel.ResourceUrl.Replace("\\", "/");
                // The package is stored as _sdcardPath plus the last URL segment, the same path
                // unZipBaseResource opens.
                string baseResFile = _sdcardPath + resPath.Substring(resPath.LastIndexOf("/"));

                HttpDownload httpDownload = new HttpDownload();
                ret = httpDownload.DownloadFile(baseResFile, tmpModel.ResourceUrl, true, false);

                if (IsEnableBackCDN() && ret < RET_SUCCESS)
                {
                    UnityEngine.Debug.LogError(" back!!! url");

                    string backupResUrl = tmpModel.ResourceUrl;
                }

                // State 1 marks a package whose download reported success. A failed download
                // clears the remembered backup URL.
                if (ret >= RET_SUCCESS)
                {
                    _toDownloadBaseResModelList[downloadIndex].State = 1;
                }
                else
                {
                    ClearValidUrl();
                }

                long tFileSize = 0;
                long.TryParse(tmpModel.FileSize, out tFileSize);

                // In download-all mode, a successful call that left the file shorter than the
                // declared size stops the loop, returns success and skips the MD5 check. An
                // unparsable size gives 0, so this never triggers.
                if (downloadAllBaseResource && ret >= RET_SUCCESS && new System.IO.FileInfo(baseResFile).Length < tFileSize)
                {
                    break;
                }

                // A missing or empty file overrides whatever the download call returned.
                if (!System.IO.File.Exists(baseResFile) || new System.IO.FileInfo(baseResFile).Length <= 0)
                {
                    ret = RET_FAIL_RES_FILE_NOT_EXIST;
                    UpdateLog.ERROR_LOG(_TAG + "local base resource is no exist or size is 0! : " + baseResFile);
                }
                else
                {
                    string localMd5 = resourceManage.FileUtil.MD5(baseResFile);
                    if (!localMd5.Equals(tmpModel.Md5))
                    {
                        ret = RET_FAIL_RES_FILE_MD5_ERROR;
                        UpdateLog.ERROR_LOG(_TAG + "md5 compare fail, " + baseResFile + " md5=" + localMd5 + ", " + tmpModel.ResourceUrl + " md5=" + tmpModel.Md5);
                        // A wrong MD5 deletes the file only when it has reached the declared size.
                        // A shorter file is kept on disk.
                        if (new System.IO.FileInfo(baseResFile).Length >= tFileSize)
                        {
                            System.IO.File.Delete(baseResFile);
                        }
                    }
                }

                //连续下载基础包
                if (!downloadAllBaseResource || ret <= RET_FAIL)
                {
                    // Without downloadAllBaseResource, only the first queued package is processed
                    // per call. With it, the loop goes on until a package fails or the queue ends.
                    break;
                }
            }

            // Reports the 1-based index of the last package attempted and clears the size field.
            UpdateManage.getInstance().setBackDownloadStage(_toDownloadBaseResModelList.Count, downloadBaseResIndex, 0);

            return ret;
        }

        public int unZipBaseResource()
        {
            // Stage 5. Packages are unzipped in queue order, so the base version moves up one step
            // per package.
            UpdateManage.getInstance().setCurrentState(5);
            UpdateManage.getInstance().setCurrentProgress(0, 0);
            int ret = RET_SUCCESS;

            for (int i = 0; i < _toDownloadBaseResModelList.Count; i++)
            {
                if (_toDownloadBaseResModelList[i] == null)
                {
                    ret = RET_FAIL_RES_FILE_NOT_EXIST;//-8
                    UpdateLog.ERROR_LOG(_TAG + "unZipBaseResource() fail, _toDownloadBaseResModel == null");
                    return ret;
                }

                string resPath = _toDownloadBaseResModelList[i].ResourceUrl.Replace("\\", "/");
                string baseResFile = _sdcardPath + resPath.Substring(resPath.LastIndexOf("/"));

                string localMd5 = resourceManage.FileUtil.MD5(baseResFile);
                // A package that is missing or fails the MD5 check is skipped with continue, so
                // the stored base version does not move past it.
                if (new System.IO.FileInfo(baseResFile).Exists && _toDownloadBaseResModelList[i].Md5.Equals(localMd5))
                {
                    UnzipResource unzipResource = new UnzipResource(baseResFile, _sdcardPath);
                    ret = unzipResource.unzipRes();
                    if (ret < 0)
                    {
                        UpdateLog.ERROR_LOG(_TAG + "unZipBaseResource() unzip fail: " + baseResFile);
                        // An unzip failure returns at once, without saving the version or deleting
                        // the zip.
                        return RET_FAIL;
                    }

                }
                else
                {
                    continue;
                }

                // The new base version is saved after each package, so an interrupted run keeps
                // the progress already made.
                LocalXml.BaseResVersion = _toDownloadBaseResModelList[i].ToVersion;
                ret = ret < 0 ? RET_FAIL :  LocalXml.save(LocalXml);
                //删除已经解压的zip
                if (System.IO.File.Exists(baseResFile))
                {
                    // The zip is deleted only after it has been unzipped and the version saved.
                    System.IO.File.Delete(baseResFile);
                }
            }

            return ret;
        }

        public int downloadFileAfterCheckLocalFileMD5()
        {
            int ret = RET_SUCCESS;

            // _mapFileDataList is created with the object and never set to null in the code shown,
            // so only the empty-queue check below normally ends the method early.
            if (_mapFileDataList == null)
            {
                ret = RET_FAIL;
                return ret;
            }

            // With nothing queued the method returns success without clearing _mapFileDataList.
            if (_downloadFileList != null && _downloadFileList.Count == 0)
            {
                ret = RET_SUCCESS;
                return ret;
            }

            UpdateManage.getInstance().setCurrentState(6);
            HttpDownload httpDownload = new HttpDownload();

            // When a backup CDN succeeded earlier, each queued URL has _backupCDN[0] replaced by
            // that backup before the download starts.
            if (IsEnableBackCDN() && GetValidUrl() != string.Empty)
            {
                for (int i = 0; i < _downloadFileList.Count; i++)
                {
                    _downloadFileList[i].ResUrl = _downloadFileList[i].ResUrl.Replace(_backupCDN[0], GetValidUrl());
                }
            }

            ret = httpDownload.DownloadFileByMultiThread(_downloadFileList);


            // Both lists are cleared whatever the download returned. A retry therefore needs
            // parseMapFiles and a local check to run again.
            _mapFileDataList.Clear();
            _downloadFileList.Clear();

            return ret;
        }

        public int checkPatchVersion()
        {
            // Stage 3. The patch list must not contain a cycle, or the loop below never ends.
            UpdateManage.getInstance().setCurrentState(3);
            UpdateManage.getInstance().setCurrentProgress(0, 0);

            int ret = RET_SUCCESS;
            string currentPatchResVersion = LocalXml.PatchResVersion;
            ToPatchVersion = string.Empty;

            bool findNextVersion = true;
            // The list is scanned repeatedly, each match moving the current version forward. For
            // example, local "1.0" with patches 1.0→1.1 and 1.1→1.2 ends at "1.2", and the scan
            // stops once a full pass finds no match.
            while (findNextVersion)
            {
                findNextVersion = false;

                for (int i = 0; i < _currentFlowDataModel.VersionModelPatchList.Count; i++)
                {
                    VersionModel serverVersionModel = _currentFlowDataModel.VersionModelPatchList[i];

                    if (currentPatchResVersion.Equals(serverVersionModel.FromVersion))
                    {
                        ToPatchVersion = serverVersionModel.ToVersion;
                        currentPatchResVersion = ToPatchVersion;

                        findNextVersion = true;
                    }
                }
            }

            // After the loop, currentPatchResVersion equals ToPatchVersion when a patch was found,
            // so both arguments carry the target.
            UpdateManage.getInstance().setResUpdateVersion(currentPatchResVersion, ToPatchVersion);

            if (!ToPatchVersion.Equals(string.Empty))
            {
                // Needs _mapFileDataList filled by parseMapFiles. Files are then checked by MD5,
                // and the mismatched ones are downloaded.
                ret = ret < 0 ? RET_FAIL : checkLocalFileMD5();
                ret = ret < 0 ? RET_FAIL : downloadFileAfterCheckLocalFileMD5();
                if (ret >= 0)
                {
                    // The patch version is saved only after the downloads succeed. A failure keeps
                    // the old version, so the next run repeats the patch.
                    LocalXml.PatchResVersion = ToPatchVersion;
                    ret = LocalXml.save(LocalXml);
                }
            }
            return ret;
        }

        //下载客户端
        public int downloadClient(bool useExternalFunc = true)
        {
            // Returns RET_INIT (0) when the server app version is not newer. In that case only the
            // server version and URL are reported.
            int ret = RET_INIT;
            string mainAppVersion = LocalXml.LocalAppVersion;

            UpdateManage.getInstance().setServerAppVersion(_currentFlowDataModel.AppVersion);
            UpdateManage.getInstance().setServerAppUrl(_currentFlowDataModel.ClientUrl);

            // compareVersion compares segment by segment as numbers, so server "1.10" counts as
            // newer than local "1.9".
            if ((compareVersion(_currentFlowDataModel.AppVersion, mainAppVersion) > 0))
            {

                UpdateManage.getInstance().setCurrentState(2);
                UpdateManage.getInstance().setCurrentProgress(0, 0);

                string clinetPath = _currentFlowDataModel.ClientUrl.Replace("\\", "/");
                string sdapkPath = _sdcardPath + clinetPath.Substring(clinetPath.LastIndexOf("/"));
                // The path recorded here is the same one saveLocalVersionData later deletes.
                UpdateManage.getInstance().setDownloadedAppFilePath(sdapkPath);

                if (useExternalFunc)
                {
                    // With useExternalFunc, nothing is downloaded here. Returning
                    // RET_SKIP_BY_DOWNLOAD_APP (3) leaves the download to the caller.
                    ret = RET_SUCCESS;
                }
                else
                {
                    HttpDownload httpDownload = new HttpDownload();
                    // The source is the client URL with backslashes turned into slashes.
                    ret = httpDownload.DownloadFile(sdapkPath, clinetPath, true);
                }

                // Only an exact RET_SUCCESS becomes RET_SKIP_BY_DOWNLOAD_APP. Any other download
                // result is returned unchanged.
                if (ret == RET_SUCCESS)
                {
                    ret = RET_SKIP_BY_DOWNLOAD_APP;
                }
            }

            return ret;
        }
        #endregion

        public string GetValidUrl()
        {
            string tmpCDN = string.Empty;
            // A null or empty _valideUrl both come back as an empty string.
            if (_valideUrl != string.Empty && _valideUrl != null)
            {
                return _valideUrl;
            }
            return tmpCDN;
        }

        public void ClearValidUrl()
        {
            // Called after a map or base-package download fails, so a later file download does not
            // reuse that backup.
            _valideUrl = string.Empty;
        }

        public int getCurrentState()
        {
            return _state;
        }

        public bool IsEnableBackCDN()
        {
            // Every backup-CDN branch in this class depends on this returning true.
            return false;
        }

        private static int compareVersion(string a, string b)
        {
            if (a == null || b == null)
            {
                // If either argument is null, string.Compare decides the order, and null sorts
                // before any string.
                return string.Compare(a, b);
            }
            // "。" is turned into "." before splitting, the same as in downloadMapFile.
            string[] pa = a.Replace("。", ".").Split('.');
            string[] pb = b.Replace("。", ".").Split('.');
            for (int i = 0; i < Math.Max(pa.Length, pb.Length); i++)
            {
                // A missing segment counts as "0", so "1.2" and "1.2.0" compare as equal.
                string sa = i < pa.Length ? pa[i].Trim() : "0";
                string sb = i < pb.Length ? pb[i].Trim() : "0";
                long na, nb;
                // Segments are compared as numbers when both parse as long, and as text otherwise.
                // So "10" is greater than "9", while "2a" against "2" is a text comparison.
                int c = (long.TryParse(sa, out na) && long.TryParse(sb, out nb)) ? na.CompareTo(nb) : sa.CompareTo(sb);
                if (c != 0)
                {
                    return c;
                }
            }
            return 0;
        }
    }
}

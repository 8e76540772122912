/*
 * Abstract base for an update procedure: it holds integer codes for flow steps, errors and states,
 * plus the versions, URLs and counters a run collects. A subclass reports progress through
 * callBack and failures through onError, with the codes defined here as arguments. The instance
 * fields are set and read only through the plain accessor pairs, while the stage counters are
 * static and shared by all instances.
 */
using System;

namespace UpdateModel
{
    public abstract class IUpdateMode
    {
        /// 更新流程，初始化
        public const int FLOW_INIT = 0;
        /// 更新流程，检查资源
        public const int FLOW_CHECK_RES = 1;
        /// 更新流程，更新App
        public const int FLOW_UPDATE_APP = 2;
        /// 更新流程，检查更新
        public const int FLOW_CHECK_UPDATE = 3;
        /// 更新流程，修复资源
        public const int FLOW_REPAIR_RES = 5;
        /// 更新流程，更新基础资源
        public const int FLOW_UPDATE_BASE_RES = 6;
        /// 更新流程，更新Patch资源
        public const int FLOW_UPDATE_PATCH_RES = 7;
        /// <summary>
        /// The steps as UpdateManage names them: the remote version file (resource check), the app,
        /// the patch version check, the map files alone (repair), the base resources and the
        /// patch files.
        /// </summary>
        public const int FLOW_DOWNLOAD_RESOURCE_VERSION = FLOW_CHECK_RES;
        /// <summary>
        /// These are aliases, so a flow value can be compared under either name with the same
        /// result.
        /// </summary>
        public const int FLOW_DOWNLOAD_APP = FLOW_UPDATE_APP;
        public const int FLOW_CHECK_PATCH_VERSION = FLOW_CHECK_UPDATE;
        public const int FLOW_DOWNLOAD_PATCH = FLOW_REPAIR_RES;
        public const int FLOW_DOWNLOAD_BASE_RESOURCE = FLOW_UPDATE_BASE_RES;
        public const int FLOW_DOWNLOAD_RESOURCE = FLOW_UPDATE_PATCH_RES;

        /// <summary>
        /// Error codes are negative, which keeps them apart from the flow and state codes, all of
        /// which are zero or above.
        /// </summary>
        public const int ERROR_CONNECT_FAIL = -1;
        public const int ERROR_TIMEOUT = -2;
        public const int ERROR_PATH_INVALID = -3;
        public const int ERROR_STORAGE_NOT_ENOUGH = -4;

        /// 状态，检查资源
        public const int STATE_CHECK_RES = 0;
        /// 状态，下载基础资源
        public const int STATE_DOWNLOAD_BASE_RES = 1;
        /// 状态，更新App
        public const int STATE_UPDATE_APP = 2;
        /// 状态，下载Patch资源
        public const int STATE_DOWNLOAD_PATCH_RES = 3;
        /// 状态，检验资源
        public const int STATE_VALIDATE_RES = 4;
        /// 状态，解压资源
        public const int STATE_UNZIP_RES = 5;
        /// 状态，下载修复需要的文件
        public const int STATE_REPAIR_DOWNLOAD = 6;
        /// 状态，更新完毕
        public const int STATE_UPDATE_FINISH = 7;
        
        //updata------------------------------------------------
        public static int StageNum = 0;
        /// <summary>
        /// Static, so every update mode instance reads and writes the same stage and size values.
        /// </summary>
        public static int CurrentStage = 0;
        public static int CurrentSize = 0;

        /// <summary>
        /// Every string field starts empty rather than null.
        /// </summary>
        private string _appVersion = String.Empty;
		
		private string _serverAppVersion = String.Empty;
		
		private string _serverAppUrl = String.Empty;
		
		private string _downloadedAppFile = String.Empty;
		
		private string _from = String.Empty;
		
		private string _to = String.Empty;
		
		private string _localResVersion = String.Empty;
		
		/// 是否是测试版本
		private bool _isTestFlow = false;
		
		/// 重试次数
		private int _retryTimes = 0;

        /// <summary>
        /// Protected, so only subclasses create instances.
        /// </summary>
        protected IUpdateMode()
        {
            
        }

        //-----------------------interface--------------------
        public abstract void callBack(int state, int progress, int total);
        /// <summary>
        /// state is meant to carry one of the codes above and code one of the ERROR_ values.
        /// </summary>
        public abstract void onError(int state, int code, string msg);

        //-----------------------set/get--------------------
        public void setAppVersionToLocal(String version)
        {
            this._appVersion = version;
        }
		
		public String getLocalAppVersion()
		{
            return this._appVersion;
		}
		
		public void setServerAppVersion(String version)
		{
            this._serverAppVersion = version;
		}
		
		public String getServerAppVersion()
		{
            return this._serverAppVersion;
		}
		
		public void setServerAppUrl(String url)
		{
            this._serverAppUrl = url;
		}
		
		public String getServerAppUrl()
		{
            return this._serverAppUrl;
		}
		
		public void setDownlaodedAppFilePath(String path)
		{
            this._downloadedAppFile = path;
		}
		
		public String getDownloadedAppFilePath()
		{
            return this._downloadedAppFile;
		}
		
		public void setUpdateVersionFromTo(String from, String to)
		{
            // From and to are always stored together; there is no setter for only one of them.
            this._from = from;
            this._to = to;
		}
		
		public String getFromVersion()
		{
            return this._from;
		}
		
		public String getToVersion()
		{
            return this._to;
		}
		
		public void setLocalResVersion(String version)
		{
            this._localResVersion = version;
		}
		
		public String getLocalResVersion()
		{
            return this._localResVersion;
		}
		
		public void setTestFlow(bool isOrNot)
		{
            this._isTestFlow = isOrNot;
		}
		
		public bool isTestFlow()
		{
            return this._isTestFlow;
		}
		
		public void setRetryTimes(int time)
		{
            // Only stored here; nothing in this class counts retries or compares against this
            // value.
            this._retryTimes = time;
		}
		
		public int getRetryTimes()
		{
            return this._retryTimes;
		}
    }
}

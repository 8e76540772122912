/*
 * Runs the client update as an ordered list of step codes on a background thread and relays
 * progress and errors to the host's IUpdateMode. init configures a shared UpdateFlow, which does
 * the actual version checks, downloads and file checks, and startUpdate then walks _customFlow,
 * calling doAction for each step. Every step writes its result into _errorCode, and a negative
 * value stops the remaining steps. updateResByBackground swaps the list for a single base-resource
 * step, and the public flags it sets are polled by HttpDownload so the transfer can be stopped
 * mid-stream. After each run the state and the default step list are restored.
 */
using UpdateModel.resourceManage;
using System;
using System.Collections.Generic;
using System.Threading;
using UpdateModel.updateLog;
using UpdateModel.net;
using Common;

namespace UpdateModel.interfaces {
	public class UpdateManage {
		private string _sdcardPath;
		private string _localXml;
		private UpdateFlow _updateFlow;
		private IUpdateMode _updateMode;
		private bool _isInit;
		private bool _isDownloadBaseRes;
		private bool _isHardRepair;
		private bool _useExternalFunc;
		/// <summary>
		/// HttpDownload.download reads this flag and _stopBackgroundDownload on every buffer and
		/// leaves its read loop when both are true.
		/// </summary>
		public bool _enableBackgroundDownload;
		public bool _stopBackgroundDownload;
		/// <summary>
		/// False only while the base-resource step is running; startByThread polls it before
		/// starting a run, so a new run waits for an earlier base download to finish.
		/// </summary>
		public bool _hasStopped = true;
		private bool _unzipBaseRes = true;
		private string _imeiOrMac;
		private string _ip;
		private bool _skipUpdate;
		private int _errorCode;
		private string _appVersionInApk;
		/// <summary>
		/// Step codes run in list order by startByThread; the default order is rebuilt by the
		/// constructor and by initFlow.
		/// </summary>
		private List<int> _customFlow;
		
		private static UpdateManage _gInstance;
		
		/// <summary>
		/// Created on first call with no locking; every caller, including HttpDownload, shares this
		/// one instance.
		/// </summary>
		public static UpdateManage getInstance() {
			if (_gInstance == null)
			{
				_gInstance = new UpdateManage();
			}
			return _gInstance;
		}

		private UpdateManage() {
			_skipUpdate = false;
			_isInit = false;
			_errorCode = 0;
			_customFlow = new List<int>();
			_customFlow.Add(IUpdateMode.FLOW_INIT);
			_customFlow.Add(IUpdateMode.FLOW_DOWNLOAD_RESOURCE_VERSION);
			_customFlow.Add(IUpdateMode.FLOW_DOWNLOAD_APP);
			_customFlow.Add(IUpdateMode.FLOW_DOWNLOAD_BASE_RESOURCE);
			_customFlow.Add(IUpdateMode.FLOW_CHECK_PATCH_VERSION);
			_customFlow.Add(IUpdateMode.FLOW_DOWNLOAD_RESOURCE);
		}
		
		/// <summary>
		/// Must run before startUpdate, because startByThread returns at once while _isInit is
		/// false, and the forwarding setters below need _updateMode.
		/// </summary>
		public void init(string sdcardPath, 
		                 string localVerXMLPath, 
		                 IUpdateMode updateMode,
						 string imeiOrMac = "",
						 string ip = "",
		                 bool useExternalAppDownloadFunc = true,
		                 bool updateBase = false,
						 bool hardRepair = false,
		                 string localVersionXmlName = "LocalVersion.xml") {
			_sdcardPath = sdcardPath;
			_localXml = localVersionXmlName;
			_useExternalFunc = useExternalAppDownloadFunc;
			_isDownloadBaseRes = updateBase;
			_isHardRepair = hardRepair;
			_imeiOrMac = imeiOrMac;
			_ip = ip;
			// A repeated init reuses the existing UpdateFlow through reinit, so it is never
			// replaced.
			if (_updateFlow == null) {
				_updateFlow = new UpdateFlow (sdcardPath, localVerXMLPath, _localXml);
			} else {
				_updateFlow.reinit (sdcardPath, localVerXMLPath, _localXml);
			}
			_updateFlow.setTestFlowData (_imeiOrMac, _ip);
			_updateMode = updateMode;
			// Cleared here, so setAppVersion has to be called after init for the version to reach
			// saveLocalVersionData.
			_appVersionInApk = string.Empty;
			_isInit = true;
			_stopBackgroundDownload = true;
		}

		public void setSkipUpdate(bool value) {
			_skipUpdate = value;
		}

		/// <summary>
		/// Restores the default six-step order; startByThread calls it at the end of every run, so
		/// a background-only list from updateResByBackground is used for one run only.
		/// </summary>
		private void initFlow() {
			if (_customFlow != null) {
				_customFlow.Clear();
			} else {
				_customFlow = new List<int> ();
			}
			_customFlow.Add(IUpdateMode.FLOW_INIT);
			_customFlow.Add(IUpdateMode.FLOW_DOWNLOAD_RESOURCE_VERSION);
			_customFlow.Add(IUpdateMode.FLOW_DOWNLOAD_APP);
			_customFlow.Add(IUpdateMode.FLOW_DOWNLOAD_BASE_RESOURCE);
			_customFlow.Add(IUpdateMode.FLOW_CHECK_PATCH_VERSION);
			_customFlow.Add(IUpdateMode.FLOW_DOWNLOAD_RESOURCE);
		}
		
		public void setAppVersion(string version) {
			_appVersionInApk = version;
		}
		
		public void stopBackgroundDownload() {
			_stopBackgroundDownload = true;
		}

		/// <summary>
		/// Sets up only the next run: the list becomes just FLOW_DOWNLOAD_BASE_RESOURCE, and the
		/// base download and hard repair are forced on. Unzipping is off unless unzip is true;
		/// startUpdate still has to be called.
		/// </summary>
		public void updateResByBackground(bool unzip = false) {
			_enableBackgroundDownload = true;
			_stopBackgroundDownload = false;
			_customFlow.Clear();
			_isDownloadBaseRes = true;
			_isHardRepair = true;
			_unzipBaseRes = unzip;
			_customFlow.Add(IUpdateMode.FLOW_DOWNLOAD_BASE_RESOURCE);
		}
		
		/// <summary>
		/// Returns 1 straight away, whatever happens; the real outcome arrives later through
		/// callBack or onError on _updateMode.
		/// </summary>
		public int startUpdate() {
			int ret = 1;
			Thread thread = new Thread(new ThreadStart(startByThread));
			thread.Start();
			return ret;
		}
		
		private void startByThread() {
			// Without init the thread ends silently, with no callback.
			if (!_isInit) {
				return;
			}
			// Blocks while a previous base-resource download is still marked as running, checking
			// once per second.
			while (!_hasStopped) {
				System.Threading.Thread.Sleep(1000);
			}
			_errorCode = 0;
			try {
				// _errorCode is tested before each step, so a step that sets it negative, or to
				// exactly 3, prevents every later step from running.
				for (int i = 0; i < _customFlow.Count; i++) {
					if (_errorCode < 0) {
						break;
					}
					if (_errorCode == 3)
					{
						break;
					}
					doAction(_customFlow[i]);
				}
			} catch (Exception e) {
				// An exception from any step becomes FLOW_FAIL and is logged, which sends the run
				// down the onError path below.
				_errorCode = UpdateFlow.FLOW_FAIL;
				UpdateModel.updateLog.UpdateLog.ERROR_LOG(e.Message + "\n" + e.StackTrace);
			}

			// Failure is reported through onError with the current error log. A successful
			// foreground run sends state 7 with zero progress, and a successful background run
			// sends nothing.
			if (_errorCode < 0) {
				setError(_errorCode, UpdateLog.getCurrentErrorLog());
			} else if (!_enableBackgroundDownload) {
				_state = 7;
				_updateMode.callBack(_state, 0, 0);
			}
			ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::finish {0}", Utils.GetFormatedLocalTime ());

			// Resets the background flags, the unzip default and _state, so that the next run
			// starts from scratch.
			_enableBackgroundDownload = false;
			_stopBackgroundDownload = true;
			_hasStopped = true;
			_unzipBaseRes = true;
			_state = 0;
			initFlow();
		}
		
		/// <summary>
		/// Holds the last state passed to setCurrentState; setCurrentProgress and setError report
		/// against it.
		/// </summary>
		private int _state;
		public void setCurrentState(int state) {
			_state = state;
		}
		
		public void setRetryTimes(int times) {
			_updateMode.setRetryTimes(times);
		}
		
		/// <summary>
		/// Forwards to _updateMode, like the other setters here, so it needs init to have run; only
		/// getServerAppUrl checks for null.
		/// </summary>
		public void setCurrentProgress(int value, int total) {
			_updateMode.callBack(_state, value, total);
		}
		
		public void setError(int code, string msg) {
			_updateMode.onError(_state, code, msg);
		}
		
		public int getCurrentState() {
			return _state;
		}
		
		public void setLocalAppVersion(string version) {
			_updateMode.setAppVersionToLocal(version);
		}
		
		public void setLocalResVersion(string localResVersion) {
			_updateMode.setLocalResVersion(localResVersion);
		}
		
		public void setResUpdateVersion(string from, string to) {
			_updateMode.setUpdateVersionFromTo(from, to);
		}
		
		public void setServerAppVersion(string version) {
			_updateMode.setServerAppVersion(version);
		}
		
		public void setServerAppUrl(string url) {
			_updateMode.setServerAppUrl(url);
		}
		
		public string getServerAppUrl() {
			if (_updateMode != null) {
				return _updateMode.getServerAppUrl();
			}
			return string.Empty;
		}
		
		public void setDownloadedAppFilePath(string path) {
			_updateMode.setDownlaodedAppFilePath(path);
		}
		
		public bool canUpdateToNextRes() {
			return _updateFlow != null && _updateFlow.canUpdateToNextRes ();
		}
		
		/// <summary>
		/// Writes static fields of IUpdateMode, so the values are shared by every IUpdateMode
		/// instance.
		/// </summary>
		public void setBackDownloadStage(int stageNums, int currentStage, int currentSize) {
			IUpdateMode.StageNum = stageNums;
			IUpdateMode.CurrentStage = currentStage;
			IUpdateMode.CurrentSize = currentSize;
		}

		private void doAction(int flow) {
			// When the local XML has EnableDownload equal to "false", every step except FLOW_INIT
			// is skipped, but INIT still parses the local version.
			if (flow != IUpdateMode.FLOW_INIT) {
				if (_updateFlow.LocalXml.EnableDownload == "false") {
					return;
				}
			}
			// With _skipUpdate set, any step whose code is numerically above FLOW_DOWNLOAD_APP is
			// skipped, so this depends on how the constants are ordered.
			if (flow > IUpdateMode.FLOW_DOWNLOAD_APP) {
				if (_skipUpdate) {
					ULogFile.sharedInstance.LogEx ("UpdateLaunchFlow", "Skip update resource {0}", Utils.GetFormatedLocalTime());
					return;
				}
			}
			// Each step starts after a half-second pause, with the retry counter shown to the host
			// reset to zero.
			Thread.Sleep (500);
			setRetryTimes(0);
			switch (flow) {
			case IUpdateMode.FLOW_INIT:
				ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step IUpdateMode.FLOW_INIT {0}", Utils.GetFormatedLocalTime ());
				_errorCode = _updateFlow.parseLocalVersion();
				if (_errorCode >= UpdateFlow.FLOW_OK) {
					if (_updateFlow.isForceDownloadBaseRes()) {
						_isDownloadBaseRes = true;
					}
				}
				break;
			case IUpdateMode.FLOW_DOWNLOAD_RESOURCE_VERSION:
				ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::download remoteVersion.xml {0}", Utils.GetFormatedLocalTime());
				// The conditional form chains the sub-steps: once one sub-step returns a negative
				// code, the following ones in this case are not called, and that code is kept.
				_errorCode = (_errorCode < 0) ? _errorCode : _updateFlow.downloadResourceVersion();
				ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::CheckIsTestFlow {0}", Utils.GetFormatedLocalTime());
				_errorCode = (_errorCode < 0) ? _errorCode : _updateFlow.checkIsTestFlow();
				if (_errorCode >= UpdateFlow.FLOW_OK) {
					ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::Save appVersion to LocalVersion.xml {0}", Utils.GetFormatedLocalTime());
					// Only after the remote version and the test-flow check succeed is the APK
					// version stored in LocalVersion.xml, followed by the base-resource state
					// check.
					_updateFlow.saveLocalVersionData(_appVersionInApk, string.Empty);
					ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::Check background download list {0}", Utils.GetFormatedLocalTime());
					_updateFlow.checkBaseResState();
				}
				break;
			// This step is not in the default list, so it runs only if a step list ever contains
			// it.
			case IUpdateMode.FLOW_DOWNLOAD_PATCH:
				ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::download Map file {0}", Utils.GetFormatedLocalTime());
				_errorCode = (_errorCode < 0) ? _errorCode : _updateFlow.downloadMapFile();
				ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::parse Map file {0}", Utils.GetFormatedLocalTime());
				_errorCode = (_errorCode < 0) ? _errorCode : _updateFlow.parseMapFiles();
				break;
			case IUpdateMode.FLOW_DOWNLOAD_APP:
				ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::Download client application {0}", Utils.GetFormatedLocalTime());
				_errorCode = (_errorCode < 0) ? _errorCode : _updateFlow.downloadClient(_useExternalFunc);
				break;
			case IUpdateMode.FLOW_DOWNLOAD_BASE_RESOURCE:
				// Runs only when init asked for it, when updateResByBackground set it, or when
				// FLOW_INIT found UpdateFlow forcing the base resource.
				if (!_isDownloadBaseRes) {
					break;
				}
				_hasStopped = false;
				ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::download base resource {0}", Utils.GetFormatedLocalTime ());
				_errorCode = (_errorCode < 0) ? _errorCode : _updateFlow.downloadBaseResource(_enableBackgroundDownload);
				ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::unZip base resource {0}", Utils.GetFormatedLocalTime ());
				// The unzip needs exactly FLOW_OK and not just a non-negative code, and it is
				// skipped when _unzipBaseRes is false; otherwise the download result is kept.
				_errorCode = ((_errorCode != UpdateFlow.FLOW_OK) || !_unzipBaseRes) ? _errorCode : _updateFlow.unZipBaseResource();
				_hasStopped = true;
				break;
			case IUpdateMode.FLOW_CHECK_PATCH_VERSION:
				ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::check patch version {0}", Utils.GetFormatedLocalTime());
				_errorCode = (_errorCode < 0) ? _errorCode : _updateFlow.checkPatchVersion();
				break;
			case IUpdateMode.FLOW_DOWNLOAD_RESOURCE:
				ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::download Map file {0} flow:{1}", Utils.GetFormatedLocalTime(), flow);
				_errorCode = (_errorCode < 0) ? _errorCode : _updateFlow.downloadMapFile();
				ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::parse Map file {0} flow:{1}", Utils.GetFormatedLocalTime(), flow);
				_errorCode = (_errorCode < 0) ? _errorCode : _updateFlow.parseMapFiles();
				// A full MD5 check is chosen for a hard repair or when a patch target version
				// exists; otherwise the cheaper size check is used.
				if (_isHardRepair || !string.IsNullOrEmpty(_updateFlow.ToPatchVersion)) {
					ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::check file md5 {0} flow:{1}", Utils.GetFormatedLocalTime(), flow);
					_errorCode = (_errorCode < 0) ? _errorCode : _updateFlow.checkLocalFileMD5();
				} else {
					ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::check file size {0} flow:{1}", Utils.GetFormatedLocalTime(), flow);
					_errorCode = (_errorCode < 0) ? _errorCode : _updateFlow.checkLocalFileSize();
				} 
				ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", "Step updateFlow::download file after check if neccesary {0} flow:{1}", Utils.GetFormatedLocalTime(), flow);
				_errorCode = (_errorCode < 0) ? _errorCode : _updateFlow.downloadFileAfterCheckLocalFileMD5();
				// The patch version is saved to the local XML only after the files downloaded
				// without error, so an interrupted patch is attempted again on the next run.
				if (_errorCode >= 0 && !string.IsNullOrEmpty(_updateFlow.ToPatchVersion)) {
					_updateFlow.LocalXml.PatchResVersion = _updateFlow.ToPatchVersion;
					_updateFlow.LocalXml.save(_updateFlow.LocalXml);
				}
				break;
			default:
				break;
			}
		}
	}
	
	/// <summary>
	/// Minimal IUpdateMode whose callbacks only format the values they receive into a local string.
	/// </summary>
	internal class UpdateMode : IUpdateMode {
		public UpdateMode ()
		{
		}
		
		public override void callBack (int state, int progress, int total)
		{
			// State 7, the success state sent by startByThread, is ignored.
			if (state == 7) {
				return;
			}
			string log = "\nstate: " + state + "\nprogress: " + progress + "\\" + total;
		}
		
		public override void onError (int state, int code, string msg)
		{
			string log = "\nstate: " + state + "\nerrorCode: " + code + "\nstack: " + msg;
		}
	}
}

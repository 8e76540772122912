/*
 * Runs the game's resource update at startup. Do asks the player to confirm unless the device is
 * on a local area network, and RealDo then configures the shared UpdateManage instance, starts it
 * and launches two polling coroutines. The manager reports back through the callBack and onError
 * overrides, which write static state and progress fields and per-instance error fields.
 * startUpdate reads those fields every frame to drive the UpdatingPanel. listenError waits for
 * HasError and shows a retry dialog that calls Do again. Static helpers cover scene-asset checks,
 * moving to a new resource level by quitting to the start screen, background download and message
 * boxes, and TransFileWork copies files between directories.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using AresResources;
using Common;
using Network;
using Game;
using System.Security.Cryptography;
using UpdateModel;
using PlatformHelper;
using UpdateModel.interfaces;

/// <summary>
/// One instance is passed to g_updateManager.init as the receiver of the manager's callBack and
/// onError notifications, so the manager's progress reaches the coroutines below through this
/// object's fields.
/// </summary>
public class ResourcePatch : UpdateModel.IUpdateMode
{
    public const float nTimeOutLimit = 10.0f;
    public delegate void UpdateOverHandler();

    public static string exceptionString;
    private UpdatingPanel m_updatingPanel;
    private Dictionary<PROCESSTYPE, List<FileClasses>> m_updateMap;
    private ResourcesClasses m_classesResourcesLocal;
    /// <summary>
    /// Invoked once by DoFinish. SetUpdateOverHandler replaces any existing handlers and
    /// AddUpdateOverHandler appends to them.
    /// </summary>
    private UpdateOverHandler OnUpdateOver;
    public enum PROCESSTYPE {DOWNLOADNEW=0, DELETEOLD=1};
    private List<FileClasses> outOfDateFileList;

    //流程状态
    public bool bUpdateFinish = false;
    public bool bMD5NotMatch = false;
    public bool bTransFinish = false;
    public bool bDownLoadFinish = false;
    public bool remoteLoadSuccessed = false; //在线玩家服务器版本读取是否成功
    public bool localLoadSuccessed = false; //野蛮玩家服务器版本读取是否成功
    private int redoCount = 0;
    private int levelJump = 0;

    private string remoteVersionURL = string.Empty;
    private string localResourcesURL = string.Empty;
    /// <summary>
    /// Set by the constructor to the assets path plus "LocalVersion.xml", the same file name that
    /// RealDo passes to init.
    /// </summary>
    private string localVersionURL;
    private string classesResourcesURL = string.Empty;

    private System.Version resVersion;
    private System.Version appVersion;
    private NetworkReachability _networkState = NetworkReachability.ReachableViaLocalAreaNetwork;
    /// <summary>
    /// When true, the completion path in startUpdate skips the restart prompt even after states 5
    /// or 6 have set isNeedRestartGame.
    /// </summary>
    public bool bFirstDontNeedRestart = false;     // 程序第一次修复或升级，不用重启游戏

    /// <summary>
    /// Gathers the file entries of a ResourcesClasses into m_assetFiles, with repeated asset paths
    /// dropped, and keeps an optional result callback.
    /// </summary>
    public class CheckMD5Work
    {
        public delegate void OnRet(bool bRet);
        private int finishCount;
        private int threadCount = 3;
        private bool bIsOK = true;
        public List<FileClasses> m_assetFiles;
        private OnRet m_onRet;
        
        public CheckMD5Work(ResourcesClasses assetsFile, OnRet onRet = null)
        {
            // Copies the dictionary values into a list so they can be walked by index.
            List<FileClasses> downLoadFile = new List<FileClasses>(assetsFile.m_fileList.Values);
                // In a freshly constructed instance this field is always null here, so a new list
                // is created.
                if (m_assetFiles == null)
                {
                    m_assetFiles = new List<FileClasses>();
                }

                for (int i = 0; i < downLoadFile.Count; i++)
                {
                    // When two entries share an m_assetsPath, only the first one met in the
                    // dictionary's enumeration order is kept.
                    AddToListWithOutConflict(m_assetFiles, downLoadFile[i]);
                }
                m_onRet = onRet;

        }
    }

	/// <summary>
	/// Static, so every ResourcePatch instance and every static helper here drives the same manager
	/// object.
	/// </summary>
	static public UpdateModel.interfaces.UpdateManage g_updateManager = UpdateModel.interfaces.UpdateManage.getInstance();

    /// <summary>
    /// Shared counter that TransFileWork.DoWork resets and then increments once per list entry.
    /// GetUpdatingPanelValue copies it into the panel.
    /// </summary>
    static public int nCurrentCount = 0;
    static public bool bUpdateApp = false;
    /// <summary>
    /// Set to true by DoFinish. It is set back to false when the player accepts moving to a new
    /// resource level.
    /// </summary>
    static public bool bSkip = false;
    
    static public bool bUpdateToNewLevel = false;             // 下一流程去更新一个新层级的资源
    /// <summary>
    /// Passed to g_updateManager.init on every RealDo. startUpdate clears it once the update
    /// completes without needing a restart.
    /// </summary>
    static public bool g_updateToNewResLeve = false;             // 下一次更新去新层级更新资源

    /// <summary>
    /// Set by states 5 and 6 in startUpdate. While it is true, RealDo returns at once, so a pending
    /// restart blocks any new update run. It is cleared on normal completion and after an error
    /// dialog.
    /// </summary>
    static public bool isNeedRestartGame = false;

    private int updateFileCount = 0;
    private int deleteFileCount = 0;
    private int totalFileCount = 0;

    /// <summary>
    /// Written by onError and cleared by the constructor and RealDo. A true value ends the
    /// startUpdate loop and makes listenError show its dialog.
    /// </summary>
    private bool _hasError = false;
    public bool HasError
    {
        get { return _hasError; }
        set { _hasError = value; }
    }

    /// <summary>
    /// Resets both flow flags so a new instance starts as "not finished, no error".
    /// </summary>
    public ResourcePatch()
    {
        localVersionURL = GetAssetPath("LocalVersion.xml");
        _canEnterGame = false;
        _hasError = false;
    }

    /// <summary>
    /// Always inserts "/" between the assets path and the file name, so GetAssetPath() with no
    /// argument returns ASSETSPATH followed by a trailing "/".
    /// </summary>
    public static string GetAssetPath(string file = "")
    {
        return FileUtils.ASSETSPATH + "/" + file;
    }

    /// <summary>
    /// Re-enters the normal entry point, including the network confirmation.
    /// </summary>
    public void afterTransRes()
    {
        Do();
    }

    /// <summary>
    /// A local area network connection starts the update at once. Any other reachability, mobile
    /// data or none, shows a dialog first. The button labelled TEXT_OK runs RealDo and the one
    /// labelled TEXT_CANCEL quits the application.
    /// </summary>
    public void Do()
    {
        if (Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            ButtonInformation btnCancel = new ButtonInformation();
            btnCancel.buttonName = UpdateText.TEXT_OK;
            btnCancel.buttonDelegate = (go) =>
            {
                RealDo();
            };
            ButtonInformation btnQuit = new ButtonInformation();
            btnQuit.buttonName = UpdateText.TEXT_CANCEL;
            btnQuit.buttonDelegate = (go) =>
            {
                Application.Quit();
            };
            SinglePanelMgr.sharedInstance.MessagePanel(MsgType.SystemMsgNew,
                UpdateText.login_noWifiUpdate,
                btnCancel,
                btnQuit,
                0,
                MsgPriority.Low,
                true);
            // Returns here so RealDo runs only from the dialog button and not also directly.
            return;
        }

        RealDo();
    }

    private void RealDo()
    {
		// A restart is pending after the unzip or repair states, so a repeated Do, such as a
		// retry, does nothing until the game restarts.
		if (isNeedRestartGame)
		{
			return;
		}

        ULogFile.sharedInstance.LogWarningEx("UpdateLaunchFlow", "Step ResourcePatch:Do+++++ {0}", Utils.GetFormatedLocalTime());

        OnDisable();
        OnEnable();
        AresResources.GAMELOADMODE loadMode = Global.LoadMode;

		loadMode = GAMELOADMODE.DOWNLOAD;

		// Resets the baseline that netstateListener compares against, so the first check reports
		// any connection other than LAN.
		_networkState = NetworkReachability.ReachableViaLocalAreaNetwork;

        // The writable assets directory must exist before it is handed to g_updateManager.init as
        // the working directory.
        string _Dir = FileUtils.WritableAssetsPath;
        DirectoryInfo dir = new DirectoryInfo(_Dir);
        if (!dir.Exists)
        {
            dir.Create();
        }

        string relativePath = FileUtils.ASSETSPATH;
        // 尝试获取 IMIE
        string imie = MacInfoPlugin.GetDeviceImie();
        string mac = MacInfoPlugin.GetDeviceMac();
        string idfa = MacInfoPlugin.GetDeviceIdfa();
        string uid = MacInfoPlugin.GetDeviceUID();
        // ?? takes the first non-null value: the IMEI, else the MAC, else empty. An empty string
        // from the plugin is not null and is passed on as it is.
        string imeiOrMac = imie ?? mac ?? string.Empty;

        ULogFile.sharedInstance.Log(string.Format("imei:{0}, mac:{1}, idfa:{2}, uid:{3}, and imeiOrMac:{4}", imie, mac, idfa, uid, imeiOrMac));

        // Resets the shared state to 0, progress to 0 and total to 1, so the coroutines do not see
        // the previous run's final state, such as 7, before the manager reports again.
        intUpdateState();

        bool oldVersionRelativeRes = false;
        // The value passed to init is always true.
        oldVersionRelativeRes = true;
        g_updateManager.init(_Dir, 
                                relativePath,
                                this, 
                                imeiOrMac, 
                                string.Empty, 
                                oldVersionRelativeRes, 
                                g_updateToNewResLeve, 
                                false,
                                "LocalVersion.xml");
        
        // 先停止后台更新，再开始
        g_updateManager.stopBackgroundDownload();

        // Clears both flags right before startUpdate so the two coroutines begin from a clean
        // state. Callbacks raised by startUpdate may set them again.
        HasError = false;
            CanEnterGame = false;
        // The manager compares against this fixed app version string, not a value read from the
        // build.
        g_updateManager.setAppVersion("3.2.0");
        g_updateManager.startUpdate();
        LocalVersion.g_readFromApp = false;

        UILabel speed = null;
        UpdatingPanel updatingPanel = Singleton<SinglePanelMgr>.Instance.updatingPanel;
        if (updatingPanel != null)
        {
            string info = UpdateText.STATE_CHECK_RES;
            updatingPanel.SetTitle(info);
            updatingPanel.ShowLabels();
            updatingPanel.ShowVersionInfo(true);
            updatingPanel.ShowProgressBar(true);

            // Adds a percentage label named TransRet under ProgressBarAnchor. startUpdate (on
            // state 7) and listenError (on an error) later destroy it by the path
            // "ProgressBarAnchor/TransRet".
            GameObject TransResLabel = NGUITools.AddChild(updatingPanel.GetChild("ProgressBarAnchor"));
            speed = TransResLabel.AddComponent<UILabel>();
            speed.trueTypeFont = Resources.Load("Default/UI/Font/DynamicFont") as Font;
            speed.overflowMethod = UILabel.Overflow.ResizeFreely;
            speed.applyGradient = true;
            speed.fontSize = 27;
            speed.depth = 12;
			TransResLabel.name = "TransRet";
            TransResLabel.transform.localPosition = new Vector3(0, -40, 0);
            updatingPanel.m_bInited = true;
            updatingPanel.ValueGeter = null;
        }
        else
        {
            // Without a panel, RealDo returns before either polling coroutine is started.
            DoLog("open UpdatingPanel failed");
            return;
        }
        // Both coroutines run side by side on the shared Common.Root.coro host. startUpdate loops
        // until HasError is set, and listenError loops until CanEnterGame is set.
        Common.Root.coro.StartCoroutine(startUpdate(this, updatingPanel, speed));
        Common.Root.coro.StartCoroutine(listenError(this, updatingPanel, speed));

        ULogFile.sharedInstance.LogWarningEx("UpdateLaunchFlow", "Step ResourcePatch:Do----- {0}", Utils.GetFormatedLocalTime());
    }

    /// <summary>
    /// Waits until the end of the frame, clears the four flow flags, then goes through the normal
    /// entry point with its network check.
    /// </summary>
    public IEnumerator ReDo()
    {
        yield return new WaitForEndOfFrame();
        bTransFinish = false;
        bDownLoadFinish = false;
        bUpdateFinish = false;
        bMD5NotMatch = false;
        Do();
    }

    public void SetUpdateOverHandler(UpdateOverHandler handler)
    {
        OnUpdateOver = handler;
    }
    public void AddUpdateOverHandler(UpdateOverHandler handler)
    {
        OnUpdateOver += handler;
    }

    /// <summary>
    /// Sets bSkip, runs every registered OnUpdateOver handler, then stops the named coroutines on
    /// the shared host.
    /// </summary>
    public void DoFinish()
    {
        DoLog("ResourcePatch: DoFinish");
		bSkip = true;
        if(OnUpdateOver != null)
        {
            OnUpdateOver();
        }

        Common.Root.coro.StopCoroutine("startUpdate");
        Common.Root.coro.StopCoroutine("listenError");
        Common.Root.coro.StopCoroutine("netstateListener");
        DoLog("ResourcePatch: DoFinish over");

    }

	/// <summary>
	/// Copies the shared copy counter into the panel's current size so the progress bar can follow
	/// TransFileWork.
	/// </summary>
	public void GetUpdatingPanelValue()
	{
		m_updatingPanel.m_fCurrentSize = ResourcePatch.nCurrentCount;
	}

	/// <summary>
	/// Linear scan of the list with ordinal, case-sensitive string comparison of m_assetsPath. For
	/// example, if the list already holds an entry with path "ui/a.bundle", adding another entry
	/// with that path leaves the list unchanged.
	/// </summary>
	public static void AddToListWithOutConflict(List<FileClasses> list, FileClasses file)
	{
		bool notInList = true;
		foreach( FileClasses existing in list)
		{
			if(existing.m_assetsPath == file.m_assetsPath)
			{
				notInList = false;
				break;
			}
		}
		
		if(notInList)
		{
			list.Add(file);
		}
	}

	/// <summary>
	/// In developer mode the dialog shows exceptionString instead of messageStr, but the log always
	/// records messageStr. With no act given, the button quits to the start game screen.
	/// </summary>
	public static void ShowMessageBox(string messageStr, string btnStr, Action act = null)
    {
        string showMsg = messageStr;
        if (LocalVersion.Instance.developer)
        {
            showMsg = exceptionString;
        }
        DoLog("ShowMessageBox" + messageStr);
        ButtonInformation btnSure = new ButtonInformation();
        btnSure.buttonName = btnStr;
        btnSure.buttonFunc = null;
        btnSure.buttonDelegate = delegate(GameObject _go)
        {
            DoLog("click button" + btnStr);
            if (act != null)
            {
                act();
            }
            else
            {
                LoginLogic.QuitToStartGame(true, true, true);
            }
        };

        SinglePanelMgr.sharedInstance.MessagePanel(
            MsgType.SystemMsg,
            showMsg,
            btnSure,
			null,
            200);
    }

    public static void DoLog(string text)
    {
        Common.ULogFile.sharedInstance.LogEx("PatchsLog", text);
    }

    /// <summary>
    /// Builds the path as sceneAssetsRootPath + file + m_extUnity. In RESOURCESLOAD mode the scene
    /// counts as present. The return value reflects existence only: a missing scene that the server
    /// setting allows returns false without any dialog.
    /// </summary>
    public static bool CheckSceneAssetFile(string file, Action onCancel = null)
    {
        string assetFile = AssetsUtils.sceneAssetsRootPath + file + AssetsUtils.m_extUnity;
        bool bExistScene = false;
        if (Common.Global.LoadMode == AresResources.GAMELOADMODE.RESOURCESLOAD)
        {
            bExistScene = true;
        }
        else
        {
            bExistScene = ResourcesUtils.ExistAsset(assetFile);
        }
		// 是否允许没有场景资源 进入
		bool isCanEnterWithoutScene = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)Common.EnumServerID.POSSIBLE_ENTER_GAME_WITHOUT_SCENE);

		// 如果没有资源 且不能不显示场景。则需要更新
		if (!bExistScene && !isCanEnterWithoutScene)
        {
            Common.ULogFile.sharedInstance.Log("lost scene: " + assetFile);
            ButtonInformation btnSure = new ButtonInformation();
            btnSure.buttonName = UpdateText.TEXT_OK;
            btnSure.buttonFunc = null;
            btnSure.buttonDelegate = delegate(GameObject _go)
            {
                bUpdateToNewLevel = true;
                bSkip = false;
                g_updateToNewResLeve = true;
                // ExitSceneFunc removes itself when it fires, so it runs once for this quit.
                Sig.scene.slot_ExitGame += ExitSceneFunc;
                LoginLogic.QuitToStartGame(true, true, true);
            };

            ButtonInformation btnCancel = new ButtonInformation();
            btnCancel.buttonName = UpdateText.TEXT_CANCEL;
            btnCancel.buttonFunc = null;
            btnCancel.buttonDelegate = delegate(GameObject _go)
            {
                if (onCancel != null)
                {
                    onCancel();
                }
            };
            // The "[ff0000]" prefix is an NGUI colour tag that renders the message in red.
            string msg = "[ff0000]" + UpdateText.login_updateAssets;
            if (LocalVersion.Instance.developer) { msg += "lost scene: " + assetFile; }

            SinglePanelMgr.sharedInstance.MessagePanel(
                MsgType.SystemMsg,
                msg,
                btnSure,
                btnCancel,
                0);
        }
        return bExistScene;
    }

    /// <summary>
    /// Runs on scene exit after the player accepts a level update. It hides the version info on the
    /// updating panel and unsubscribes itself.
    /// </summary>
    static void ExitSceneFunc()
    {
        UpdatingPanel up = Singleton<SinglePanelMgr>.Instance.updatingPanel;
        up.ShowVersionInfo(false);
        Sig.scene.slot_ExitGame -= ExitSceneFunc;
    }

    private bool _canEnterGame = false;
    public bool CanEnterGame
    {
        get { return _canEnterGame; }
        set { _canEnterGame = value; }
    }
	
	/// <summary>
	/// Falls back to true if the manager throws; the exception is only logged.
	/// </summary>
	public static bool canUpdateToNextRes()
	{
		bool ret = true;
		try
		{
		ret = g_updateManager.canUpdateToNextRes();
		}catch(Exception e)
		{
			ULogFile.sharedInstance.Log(e.ToString());
		}
		return ret;
	}
	
	//检查服务器更新的层级是否合适
	public static void checkWhetherCanUpdateToNextRes(GameObject go)
	{

            // Same confirmation as the missing-scene dialog in CheckSceneAssetFile, but shown
            // without any check. OK flags the new-level update and quits to the start screen, and
            // Cancel only closes the dialog.
            ButtonInformation btnSure = new ButtonInformation();
            btnSure.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.lcfile_3049);
            btnSure.buttonFunc = null;
            btnSure.buttonDelegate = delegate(GameObject _go)
            {
                bUpdateToNewLevel = true;
                bSkip = false;
                g_updateToNewResLeve = true;
                Sig.scene.slot_ExitGame += ExitSceneFunc;
                LoginLogic.QuitToStartGame(true, true, true);
            };

            ButtonInformation btnCancel = new ButtonInformation();
            btnCancel.buttonName = Locale.TextManager.GetText_S(Locale.TextDef.common_ResourcePatch_Cancel);
            btnCancel.buttonFunc = null;
            btnCancel.buttonDelegate = delegate(GameObject _go)
            {

            };
            string msg = "[ff0000]" + Locale.TextManager.GetText_S(Locale.TextDef.SDGAE_SDADASD);
            if (LocalVersion.Instance.developer) { msg += "lost scene: "; }

            SinglePanelMgr.sharedInstance.MessagePanel(
                MsgType.SystemMsg,
                msg,
                btnSure,
                btnCancel,
                0);
	}
	
	/// <summary>
	/// Total starts at 1 rather than 0, so startUpdate shows the progress bar before the manager
	/// first reports a size.
	/// </summary>
	public static void intUpdateState()
	{
		_updateState = 0;
		_progress = 0;
		_totalProgress = 1;
	}
	/// <summary>
	/// Reads the static fields that callBack writes. startUpdate polls these once per loop pass.
	/// </summary>
	public static void getUpdateState(out int state, out int progress, out int totalProgress)
	{
		state = _updateState;
		progress = _progress;
		totalProgress = _totalProgress;
	}

    /// <summary>
    /// 获取错误状态信息
    /// </summary>
    public void getErrorMsg(out int state, out int code, out string msg)
    {
        // State comes from the shared static field, while code and message are this instance's
        // fields written by onError.
        state = _updateState;
        code = _errorCode;
        msg = _errorMsg;
    }
	
	/// <summary>
	/// Forwards the background download counters kept as static members of the IUpdateMode base
	/// type.
	/// </summary>
	public static void getBackgroundDownloadState(out int stageNum, out int currentStage, out int currentSize)
	{
		stageNum = UpdateModel.IUpdateMode.StageNum;
		currentStage = UpdateModel.IUpdateMode.CurrentStage;
		currentSize = UpdateModel.IUpdateMode.CurrentSize;
	}

    /// <summary>
    /// Set by callBack on state 2 and not reset by intUpdateState. At completion it chooses between
    /// DoFinish and the app-update dialog.
    /// </summary>
    private bool _isUpdateApp = false;    //由更新模块检测得到

    /// <summary>
    /// Static, so all instances and the static getters share one update state.
    /// </summary>
    static private int _updateState = 0;
    static private int _progress = 0;
    static private int _totalProgress = 1;
    private int _errorCode = 0;
    private string _errorMsg;

    /// <summary>
    /// Called by the update manager. Because startUpdate polls these fields, it sees only the
    /// latest values at each pass. Only states 2 and 7 have side effects here.
    /// </summary>
    override public void callBack(int state, int progress, int total)
    {
        _updateState = state;
        _progress = progress;
        _totalProgress = total;
        switch (state)
        {
            case 0:
                {
                    break;
                }
            case 2:
                {
					_isUpdateApp = true;
                    break;
                }
            case 1:
                {
                    break;
                }
            case 5:
                {
                    break;
                }
            case 3:
                {
                    break;
                }
            case 4:
                {
                    break;
                }
            case 6:
                {
                    break;
                }
            case 7:
                {
                    // startUpdate also forces CanEnterGame to false at the start of every pass and
                    // sets it to true itself in its state 7 branch.
                    _canEnterGame = true;
                    break;
                }
        }

    }

    /// <summary>
    /// Once HasError is true, the startUpdate loop ends at its next check and listenError shows the
    /// error dialog.
    /// </summary>
    override public void onError(int state, int code, string msg)
    {
        _hasError = true;
        _updateState = state;

        _errorCode = code;
        _errorMsg = msg;
    }

    /// <summary>
    /// Checks reachability about every three seconds (a two-second wait before the check and one
    /// second after). Each change of connection type shows a message; a loss of connection shows
    /// one only if the update has failed.
    /// </summary>
    IEnumerator netstateListener()
    {
        string msg = string.Empty;
        while (true)
        {
            yield return new WaitForSeconds(2);
            if (_networkState != Application.internetReachability)
            {
                _networkState = Application.internetReachability;
                switch (_networkState)
                {
                    case NetworkReachability.NotReachable:
                        {
                            msg = UpdateText.NetDisconnected;
                            if (_hasError)
                            {
                                //如果无网络，且更新过程出错，则跳出退出对话框
                                showMessageBox(msg);
                            }

                            break;
                        }
                    case NetworkReachability.ReachableViaCarrierDataNetwork:
                        {
                            msg = UpdateText.TEXT_DATA_STATE;
                            showMessageBox(msg);

                            break;
                        }
                    case NetworkReachability.ReachableViaLocalAreaNetwork:
                        {
                            msg = UpdateText.TEXT_WIFI_STATE;
                            showMessageBox(msg);

                            break;
                        }
                }
            }

            // A lasting disconnection while an error is set shows the message and ends the
            // listener loop.
            if (_networkState == NetworkReachability.NotReachable)
            {
                if (_hasError)
                {
                    msg = UpdateText.NetDisconnected;
                    showMessageBox(msg);
                    break;
                }
            }


            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Shows the message in red with a single OK button whose handler does nothing, so it only
    /// dismisses the dialog.
    /// </summary>
    private void showMessageBox(string msg)
    {
        string redMsg = "[ff0000]" + msg;
        string btnStr = UpdateText.TEXT_OK;
        ButtonInformation btnSure = new ButtonInformation();
        btnSure.buttonName = btnStr;
        btnSure.buttonFunc = null;
        btnSure.buttonDelegate = delegate(GameObject _go)
        {

        };
        SinglePanelMgr.sharedInstance.MessagePanel(MsgType.SystemMsg, redMsg, btnSure, null);
    }

    /// <summary>
    /// Polls the shared update state every frame and maps it to the panel's title, prompt, version
    /// info and progress. On state 7 it either finishes, asks for a restart or offers an app
    /// update.
    /// </summary>
    private IEnumerator startUpdate(ResourcePatch resourcePatch, UpdatingPanel updatingPanel, UILabel lable)
    {
        ULogFile.sharedInstance.LogWarningEx("UpdateLaunchFlow", "Step ResourcePatch:startUpdate+++++ {0}", Utils.GetFormatedLocalTime());
        
        int state = -1;
        int progress = -1;
        int total = -1;
        int retryTimes = 0;
        bool isSetVersionInfo = false;
        string textStr = string.Empty;
        string promptStr = string.Empty;
        bool canEnterGame = false;

        // Starts each run with no pending restart. Only states 5 and 6 below set the flag again.
        isNeedRestartGame = false;

        // On an error the loop just ends and logs, leaving the dialog to listenError.
        while (!resourcePatch.HasError)
        {
            //退出游戏
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                Debug.Log(string.Format("Call OnQuitGame In ResourcePatch, GameTime:[{0}]", Time.time));
                Client.OnQuitGame();
            }
            // Retry count supplied by the update module. Any non-zero count adds a retry suffix to
            // the title.
            retryTimes = getRetryTimes();
            // Reset on every pass so CanEnterGame can only become true in the state 7 branch
            // below, which keeps listenError running until then.
            resourcePatch.CanEnterGame = false;
            getUpdateState(out state, out progress, out total);
            yield return new WaitForEndOfFrame();

            // Looks up the panel again each pass in case the UI scene was rebuilt. If it is not
            // found, the SinglePanelMgr instance is used.
            updatingPanel = Common.UIManager.sharedInstance.FindUISceneByType<UpdatingPanel>();
            if (updatingPanel == null)
            {
                updatingPanel = SinglePanelMgr.sharedInstance.updatingPanel;
            }
            updatingPanel.SetTotalUpdateSize(total);
            // A total of zero or less means no known download size, so the bar is hidden.
            if (total <= 0)
            {
                updatingPanel.ShowProgressBar(false);
            }
            else
            {
                updatingPanel.ShowProgressBar(true);
            }
            updatingPanel.HideDownloadInfo(true);
            updatingPanel.m_fCurrentSize = progress;
            promptStr = string.Empty;

            //显示当前下载百分比
            lable.text = string.Format("{0}{1}", ((float)progress / total * 100).ToString("0.0"), "%");

            // State codes: 0 checking, 1 base resource download, 2 app update, 3 patch download, 4
            // validation, 5 unzip, 6 repair download, 7 finished.
            switch (state)
            {
                case 0:
                    {
                        setRetryText(UpdateText.STATE_CHECK_RES, retryTimes, out textStr);
                        break;
                    }
                case 2: //更新new app
                    {
                        //最初获取的本地appVersion在切后台运行时会被更新过的app中的appVersion覆盖，使用Global中途缓存值
                        LocalVersion.Instance.appVersion = resourcePatch.getLocalAppVersion();
                        updatingPanel.HideDownloadInfo(false);

                        setRetryText(UpdateText.STATE_UPDATE_APP, retryTimes, out textStr);
                        updatingPanel.SetVersionInfor(resourcePatch.getLocalAppVersion(), resourcePatch.getServerAppVersion());

                        promptStr = UpdateText.login_updatePrompt;
                        break;
                    }
                case 1: //下载资源文件
                    {
                        updatingPanel.HideDownloadInfo(false);
                        setRetryText(UpdateText.STATE_DOWNLOAD_BASE_RES, retryTimes, out textStr);
                        updatingPanel.SetVersionInfor(resourcePatch.getFromVersion(), resourcePatch.getToVersion());
                        updatingPanel.showUpdateBaseResText();
                        promptStr = UpdateText.login_updatePrompt;
                        break;
                    }
                case 5:
                    {
                        updatingPanel.HideDownloadInfo(false);
                        textStr = UpdateText.STATE_UNZIP_RES;
						// Unzipped resources take effect only after a restart, which the
						// completion path checks.
						isNeedRestartGame = true;
                        break;
                    }
                case 3: //下载补丁文件
                    {
                        promptStr = UpdateText.login_updatePrompt;
                        textStr = UpdateText.STATE_DOWNLOAD_PATCH_RES;
                        updatingPanel.SetVersionInfor(resourcePatch.getFromVersion(), resourcePatch.getToVersion());
                        updatingPanel.showUpdatePatchResText();
                        break;
                    }
                case 4: ////校验资源
                    {
                        textStr = UpdateText.STATE_VALIDATE_RES;
                        // Version info is set only on the first pass through state 4, not on every
                        // frame.
                        if (!isSetVersionInfo)
                        {
                            updatingPanel.SetVersionInfor(resourcePatch.getFromVersion(), resourcePatch.getToVersion());
                            isSetVersionInfo = true;
                        }
                        break;
                    }
                case 6:
                    {
                        promptStr = UpdateText.login_updatePrompt;
                        textStr = UpdateText.STATE_REPAIR_DOWNLOAD;  
						isNeedRestartGame = true;
                        break;
                    }
                case 7:
                    {
                        //最初获取的本地resVersion在更新过后app中的resVersion还是旧数据，使用Global中途缓存值
                        LocalVersion.Instance.resVersion = resourcePatch.getFromVersion();
                        textStr = UpdateText.STATE_UPDATE_FINISH;
                        canEnterGame = true;
                        resourcePatch.CanEnterGame = true;

                        // Removes the percentage label created in RealDo.
                        UnityEngine.Object.Destroy(updatingPanel.GetChild("ProgressBarAnchor/TransRet"));
                        break;
                    }
            }

            updatingPanel.SetTitle(textStr);
            updatingPanel.SetPrompt(promptStr);
            yield return new WaitForEndOfFrame();

            // Waits one second first so the finished title stays visible.
            if (canEnterGame)
            {
                yield return new WaitForSeconds(1);
                // With a restart pending, the restart dialog is the final step: DoFinish is not
                // called, and RealDo stays blocked while the flag remains set.
                if (isNeedRestartGame && !bFirstDontNeedRestart)
                {
                    showRestartGameMsgBox();
                    yield break;
                }
				isNeedRestartGame = false;
				g_updateToNewResLeve = false;

                // Both flags are cleared before the final two-second wait.
                yield return new WaitForSeconds(2);
                if (!_isUpdateApp)
                {
                    resourcePatch.DoFinish();     //更新完成
                }
                else
                {
                    ButtonInformation accept = new ButtonInformation();
                    ButtonInformation refuse = new ButtonInformation();
                    accept.buttonName = UpdateText.app_update;
                    refuse.buttonName = UpdateText.TEXT_CANCEL;
                    accept.buttonDelegate = delegate(GameObject go)
                    {
                        // Accept opens the server app URL, and refuse kills the process, so a
                        // required app update cannot be skipped from here.
                        string appURI = getServerAppUrl();
                        DoLog("link to  " + appURI);
                        DevicesOperator.OpenUrl(appURI);
                    };
                    refuse.buttonDelegate = delegate(GameObject go)
                    {
                        DevicesOperator.ForceKill();
                    };
                    SinglePanelMgr.sharedInstance.MessagePanel(MsgType.SystemMsg,
                        UpdateText.app_update_comfirm,
                        accept,
                        refuse,
                        0,
                        MsgPriority.Low,
                        true);
                }

                ULogFile.sharedInstance.LogWarningEx("UpdateLaunchFlow", "Step ResourcePatch:startUpdate----- {0}", Utils.GetFormatedLocalTime());
                yield break;
            }

            yield return new WaitForEndOfFrame();
        }
        // Reached only when HasError ended the loop.
        ULogFile.sharedInstance.LogWarningEx("UpdateLaunchFlow", "Step ResourcePatch:startUpdate----- {0}", Utils.GetFormatedLocalTime());

    }

    /// <summary>
    /// Its only button calls the Android plugin's restartGame method. There is no cancel button.
    /// </summary>
    public void showRestartGameMsgBox()
    {
        string redMsg = string.Empty;
        ButtonInformation _info = null;

        _info = new ButtonInformation();
        _info.buttonName = UpdateText.TEXT_OK;
        _info.buttonDelegate = delegate(GameObject _go)
        {
            PlatformHelper.AndroidPlayer.CallAndroidFuncV("com.velbedor.plugin.utils", "Utils", "restartGame", null);
        };

        redMsg = "[ff0000]" + UpdateText.common_ResourcePatch_Message1;

        SinglePanelMgr.sharedInstance.MessagePanel(
        MsgType.SystemMsg,
        redMsg,
        _info,null);
    }
    /// <summary>
    /// For example, a retry count of 2 gives "&lt;text&gt; (&lt;retry text&gt;2)", while 0 leaves
    /// the text unchanged.
    /// </summary>
    private void setRetryText(string oringalText, int retryTimes, out string showText)
    {
        if (retryTimes == 0)
        {
            showText = oringalText;
        }
        else
        {
            showText = string.Format("{0} ({1}{2})", oringalText, UpdateText.login_getLSOnlineFailedMsg, retryTimes);
        }
    }

	/// <summary>
	/// Waits for an error until the game can be entered. It maps the error code to a text, shows
	/// one retry dialog, then stops.
	/// </summary>
	private IEnumerator listenError(ResourcePatch resourcePatch, UpdatingPanel updatingPanel, UILabel lable)
    {
        int state = -1;
        int code = -1;
        string msg = string.Empty;
        string showMsg = string.Empty;
        // Captured once at start. If reachability differs by the time the error is shown, the
        // message is replaced with the disconnected text.
        NetworkReachability currentNetState = Application.internetReachability; //用于记录更新过程中的变化
        while (!resourcePatch.CanEnterGame)
        {
            if (resourcePatch.HasError)
            {
                resourcePatch.getErrorMsg(out state, out code, out msg);

                // Codes -5 and -15 share one text. An unknown code leaves showMsg empty.
                switch (code)
                {
                    case -1:
                        showMsg = UpdateText.RET_FAIL; break;
                    case -2:
                        showMsg = UpdateText.RET_FAIL_DOWNLOAD_LOCAL_XML; break;
                    case -3:
                        showMsg = UpdateText.RET_FAIL_DOWNLOAD_RES_XML; break;
                    case -4:
                        showMsg = UpdateText.RET_FAIL_RES_XML_PATH_ERROR; break;
                    case -5:
                        showMsg = UpdateText.RET_FAIL_DOWNLOAD_MAP_FILE; break;
                    case -6:
                        showMsg = UpdateText.RET_FAIL_MAP_MD5_ERROR; break;
                    case -7:
                        showMsg = UpdateText.RET_FAIL_LOCAL_XML_NOT_EXIST; break;
                    case -8:
                        showMsg = UpdateText.RET_FAIL_RES_FILE_NOT_EXIST; break;
                    case -9:
                        showMsg = UpdateText.RET_FAIL_RES_FILE_MD5_ERROR; break;
                    case -10:
                        showMsg = UpdateText.RET_FAIL_PARSE_MAP_FILE; break;
                    case -11:
                        showMsg = UpdateText.RET_FAIL_UNZIP_RES_FILE; break;
                    case -12:
                        showMsg = UpdateText.RET_FAIL_PARSE_LOCAL_XML_FILE; break;
                    case -13:
                        showMsg = UpdateText.RET_FAIL_SAVE_LOCAL_XML_FILE; break;
                    case -14:
                        showMsg = UpdateText.RET_FAIL_PARSE_RES_XML_FILE; break;
                    case -15:
                        showMsg = UpdateText.RET_FAIL_DOWNLOAD_MAP_FILE; break;
                    default:
                        break;
                }
                updatingPanel = Common.UIManager.sharedInstance.FindUISceneByType<UpdatingPanel>();
                if (updatingPanel == null)
                {
                    updatingPanel = SinglePanelMgr.sharedInstance.updatingPanel;
                }
                if (null != updatingPanel)
                {
                    UnityEngine.Object.Destroy(updatingPanel.GetChild("ProgressBarAnchor/TransRet"));
                }
                // A one-second pause before the dialog, after the percentage label has been
                // removed.
                yield return new WaitForSeconds(1);

                if (currentNetState != Application.internetReachability)
                {
                    //检测到网络变化
                    showMsg = UpdateText.NetDisconnected;
                }

                ULogFile.sharedInstance.LogWarningEx("PatchsLog", string.Format("{0} Time Info : {1}/{2}", msg, Time.time, Time.frameCount));
                LeveledMessageBox.LogMessageBox(showMsg);

                ULogFile.sharedInstance.LogWarningEx("UpdateLaunchFlow", "Step ResourcePatch: update has error {0}", Utils.GetFormatedLocalTime());

                // The message adds the code and state, for example "...\n code:-9 state:4". The
                // accept button restarts the flow through reDoUpdateModel.
                ShowUpdateErrorMsgBox(showMsg + "\n code:" + code + " state:" + state, reDoUpdateModel, Client.OnQuitGame, false);

				//重启游戏标志位
				isNeedRestartGame = false;

                ULogFile.sharedInstance.LogError(string.Format("state:{0}   code: {1}   msg: {2}", state, code, showMsg));

                // Only one dialog per coroutine. A retry through Do starts fresh coroutines.
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }


    /// <summary>
    /// Retry target for the error dialog. It goes through Do, so the network confirmation can
    /// appear again.
    /// </summary>
    private void reDoUpdateModel()
    {
        Do();
    }

    /// <summary>
    /// 进入游戏加载后，点击进入游戏，如果发现设置选项中 “后台更新资源”设置为true则调用此方法提示玩家，资源版本较多需要后台下载等信息
    /// </summary>
    public static void downloadBaseResByBackground()
    {
        // The PlayerPrefs key "EnableBGDownload" defaults to 0, meaning off; in that case any
        // running background download is stopped. When it is on and a background download is
        // already enabled, nothing happens. Otherwise background mode is set and the update is
        // started.
        int enableBGDownload = PlayerPrefs.GetInt("EnableBGDownload", 0);
        if (enableBGDownload == 0)
        {
            if (g_updateManager._enableBackgroundDownload)
            {
                g_updateManager.stopBackgroundDownload();
            }

            return;
        }
        if (g_updateManager._enableBackgroundDownload)
        {
            return;
        }

        g_updateManager.updateResByBackground(false);
        g_updateManager.startUpdate();
    }

	/// <summary>
	/// A non-empty btnName overrides both button labels. By default the accept button shows the
	/// retry text and the other shows TEXT_CANCEL.
	/// </summary>
	public static void ShowUpdateErrorMsgBox(string showMsg, Action okCallBack = null, Action callBack = null, bool showBtn = true, string btnName = null)
	{
		ButtonInformation accept = new ButtonInformation();
		if (!string.IsNullOrEmpty(btnName))
		{
			accept.buttonName = btnName;
		}
		else
		{
			accept.buttonName = UpdateText.login_getLSOnlineFailedMsg;
		}
		accept.buttonFunc = null;
		accept.buttonDelegate = delegate(GameObject _go)
		                        {
			if (okCallBack != null)
			{
				okCallBack();
			}
		};

		ButtonInformation refuse = new ButtonInformation();
		if (!string.IsNullOrEmpty(btnName))
		{
			refuse.buttonName = btnName;
		}
		else
		{
			refuse.buttonName = UpdateText.TEXT_CANCEL;
		}
		refuse.buttonFunc = null;
		refuse.buttonDelegate = delegate(GameObject _go)
		                        {
			if (callBack != null)
			{
				callBack();
			}
		};
		refuse = null;

		SinglePanelMgr.sharedInstance.MessagePanel(
			MsgType.SystemMsg,
			showMsg,
			accept,
			refuse);

		var messageboxPanel = Singleton<UIManager>.Instance.FindUISceneByType<MessageBoxPanel>();
		if (messageboxPanel != null)
		{
			if (messageboxPanel.buttonOne != null)
			{
			}
			
			if (messageboxPanel.buttonTwo != null)
			{
			}
		}

	}


    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// Shows the sender in an update error box and logs the full exception details.
    /// </summary>
    static private void _OnUnresolvedExceptionHandler(object sender, System.UnhandledExceptionEventArgs e)
    {
        ShowUpdateErrorMsgBox(sender + "\nUnhandledException");
        ULogFile.sharedInstance.LogError(string.Format("Uncaught exception: {0} \n {1}", sender, e)); //上传到Ulog
    }

    /// <summary>
    /// Only Error and Exception entries are written to the PatchsLog file, with game time and frame
    /// count. If that formatting throws, the exception's message is logged instead of the stack.
    /// </summary>
    static public void _OnDebugLogCallbackHandler(string name, string stack, LogType type)
    {
        switch (type)
        {
            case LogType.Error:
            case LogType.Exception:
                {
					try
					{
				ULogFile.sharedInstance.LogWarningEx("PatchsLog", string.Format("{0} Time Info : {1}/{2}\n{3}", name, Time.time, Time.frameCount, stack));
					}
					catch(Exception e)
					{
						ULogFile.sharedInstance.LogWarningEx("PatchsLog", string.Format("{0} Time Info : {1}/{2}\n{3}", name, Time.time, Time.frameCount, e.Message));
					}
					
				break;
                }
        }

    }

    //工作线程 拷贝
    public class TransFileWork
    {
        public List<string> workList;
        /// <summary>
        /// Holds a list of full file paths, a source root and a target root. onFinish runs after
        /// all entries have been processed.
        /// </summary>
        public TransFileWork(List<string> list, string fpath, string tpath, Action act = null)
        {
            workList = list;
            fromPath = fpath;
            toPath = tpath;
            onFinish = act;
        }

        public string fromPath;
        public string toPath;
        public Action onFinish;

        /// <summary>
        /// Runs synchronously on the calling thread. The shared counter is incremented for empty
        /// entries too, so it ends equal to the list length. onFinish runs only when workList is
        /// not null.
        /// </summary>
        public void DoWork()
        {
            nCurrentCount = 0;
            if (workList != null)
            {
                workList.ForEach(delegate(string _file)
                {
                    nCurrentCount++;
                    if (!string.IsNullOrEmpty(_file))
                    {
                        CopyFileToNewPath(_file, fromPath, toPath);
                    }
                });

                if (onFinish != null)
                {
                    onFinish();
                }
            }
        }

        /// <summary>
        /// Normalizes backslashes and strips the source root plus "/" to get a relative name. For
        /// example, with fpath "/src", "/src/Config.xml" gives "Config.xml" and is skipped, as are
        /// LocalVersion.xml and Transed.bin.
        /// </summary>
        public void CopyFileToNewPath(string file, string fpath, string tpath)
        {
            string sourceFileName = file.Replace('\\', '/');

            string checkFile = sourceFileName.Replace("" + fpath + '/', string.Empty);
            if (checkFile == "LocalVersion.xml" || checkFile == "Transed.bin" || checkFile == "Config.xml")
            {
                return;
            }

            // Replaces every occurrence of the source root with the target root. For example,
            // "/src/ui/a.bundle" with tpath "/dst" becomes "/dst/ui/a.bundle", and the folder
            // "/dst/ui" is created if it is missing.
            string goalFileName = file.Replace(fpath, tpath).Replace('\\', '/');

            string goalPath = goalFileName.Substring(0, goalFileName.LastIndexOf('/'));
            if (!Directory.Exists(goalPath))
            {
                Directory.CreateDirectory(goalPath);
            }
            ResourcePatch.DoLog("CopyFile to persistent path: " + file);
            ResourcesTransition.CopyFile(sourceFileName, goalFileName);
        }
    }
}

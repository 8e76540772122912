/*
 * A Unity startup component. Awake sets up TLS checking and the writable assets folder,
 * initializes core services, and then runs a chain: PlayVideo → AfterVideo → TryChangeLanguage →
 * InitClientProxy. If no ClientProxy exists yet, PrepareImplementClientProxy opens the startup
 * panels and initializes SDKs. On a launch not yet marked complete, it first moves local resources
 * and then runs the patch step, and the patch completion handler creates the ClientProxy object.
 * PlayerPrefs flags record each stage, so later launches go straight to DoImplementClientProxy.
 * The static videoCtrl is cleared after the first pass, so the intro video plays at most once per
 * process.
 */
using System;
using System.IO;
using UnityEngine;
using Common;
using PlatformHelper;
using AresResources;

public class Start : MonoBehaviour
{
	public static bool videoCtrl = true;
    public static Vector3 ms_mainCameraViewPos = new Vector3(49.75574f, 10.36653f, 42.69759f);
    public static Vector3 ms_mainCameraViewRot = new Vector3(2.275972f, -137.782f, -0.9659424f);

    private const string KLanguageSettingFlag = "k_language_setting_flag";

    void Awake()
    {
        // The new delegate is combined with any existing callback. A multicast delegate returns
        // the value of the last one invoked, so this check, which accepts only
        // SslPolicyErrors.None, decides the result.
        System.Net.Security.RemoteCertificateValidationCallback tempValidation = System.Net.ServicePointManager.ServerCertificateValidationCallback;
        System.Net.ServicePointManager.ServerCertificateValidationCallback = tempValidation + delegate(object o, System.Security.Cryptography.X509Certificates.X509Certificate cert,
            System.Security.Cryptography.X509Certificates.X509Chain chain, System.Net.Security.SslPolicyErrors error)
        {
            return error == System.Net.Security.SslPolicyErrors.None;
        };

        // make sure the Documents dir
        string tempWritablePath = FileUtils.WritableAssetsPath;
		string m_IOS_UInity_2019_4="AppVersion3.2.0";
		
		// The writable folder is deleted recursively while this PlayerPrefs key is not 1. The key
		// is set only when the folder is created again below, so the wipe runs once.
		if(PlayerPrefs.GetInt(m_IOS_UInity_2019_4) != 1)
		{
			if (Directory.Exists(tempWritablePath))
			{
				Directory.Delete(tempWritablePath, true);
			}
		}

        Debug.Log(tempWritablePath);

        // A new folder also resets "AssetsTransed" and "IOSFirstTransedAndUpdated" to 0, so the
        // transfer and patch flow runs again over the empty folder.
        if (!Directory.Exists(tempWritablePath))
        {
            Directory.CreateDirectory(tempWritablePath);

            PlayerPrefs.SetInt(m_IOS_UInity_2019_4, 1);
            PlayerPrefs.SetInt("AssetsTransed", 0);
			PlayerPrefs.SetInt("IOSFirstTransedAndUpdated", 0);
            PlayerPrefs.Save();
        }

        FileUtils.GetAssetRoot();

        Root.Initialize();

        CrashReporter.AsyncCrash();

        SoftID.Init();

        Caching.CleanCache();

        LogUploader.Init();

        LocalVersion.Instance.LoadFileContain();

		// Video is turned off on the Liulian platform type, whatever its earlier value.
		videoCtrl = videoCtrl && !PlatformTypeCompare.PlatformTypeIsSame( PlatformType.Liulian );
		
        PlayVideo();
    }

    private void PlayVideo()
    {
        if (videoCtrl)
        {
            // AfterVideo is called right after Play returns, not from a playback-finished
            // callback.
            var vp = VideoPlayer.Play("Video/zong_1.mp4");
            AfterVideo(vp, null);
            vp = null;
        }
        else
        {
            AfterVideo(null, null);
        }
    }

    /// <summary>
    /// The player is destroyed only when a video was started. Clearing videoCtrl afterwards means
    /// any later pass through this chain skips both the video and the destroy.
    /// </summary>
    private void AfterVideo(VideoPlayer vp, string fileName)
    {
        ResourcesUtils.PrintMemoryCache("AfterVideo--Finish video.");
        if (videoCtrl)
        {
            VideoPlayer.Destory();
        }

        videoCtrl = false;

        TryChangeLanguage();
    }

    private void TryChangeLanguage()
    {
        // When a ClientProxy already exists, UIManager is not initialized again.
        if (ClientProxy.sharedInstance == null)
        {
            //ClientProxy初始需要UIManager初始化
            UIManager.Instance.Initialize();
            ResourcesUtils.PrintMemoryCache("UIManager.Instance.Initialize.");
        }
        InitClientProxy();
    }

    private void InitClientProxy()
    {
        if (ClientProxy.sharedInstance == null)
        {
            // First： Trans Local Asset and ClientInit.lua (App逻辑必要的东西)
            PrepareImplementClientProxy(); 
        }
        else
        {
            DoImplementClientProxy();
        }
    }

    private void PrepareImplementClientProxy()
    {
        ResourcesUtils.PrintMemoryCache("PrepareImplementClientProxy.");

        // open mask panel
        PanelTool.MaskUpdatingPanel(true);

        StartBgPanel.Open();

        ResourcesUtils.PrintMemoryCache("PanelTool.MaskUpdatingPanel(true).");

        LoginLogic.Instance.InitPlatformLoginMethod();

        ResourcesUtils.PrintMemoryCache("LoginLogic.Instance.InitPlatformLoginMethod.");

        // Init
        MobileInfoInterface.InitMobileInfoInterface();
        TalkingDataInterface.InitTDListener();
        DevicesInfo.Initialize();
        InitHelper.InitSDK();
		
		#region Update资源包
        // Transition : Second Trans Local Assets (App逻辑不需要的)
        int isRestart = PlayerPrefs.GetInt("IOSFirstTransedAndUpdated");
        // On the first pass, local resources are transferred, "AssetsTransed" is set, and then the
        // patch runs. Its handlers are registered in order: first create the ClientProxy, then
        // mark "IOSFirstTransedAndUpdated" as 1, which makes later launches take the else branch.
        if (isRestart != 1)
        {
            ResourcesTransition transitionTool = new ResourcesTransition();

            transitionTool.SetFinishTransDelegate(()=>
            {
                LogToFile("ResourcesTransition END");

                ResourcesUtils.PrintMemoryCache("Start 本地资源转移");

                // done command
                PlayerPrefs.SetInt("AssetsTransed", 1);

                ResourcePatch patchTool = new ResourcePatch();
                patchTool.bFirstDontNeedRestart = true;
                patchTool.AddUpdateOverHandler(DoImplementClientProxy);
                patchTool.AddUpdateOverHandler(() =>{
                    PlayerPrefs.SetInt("IOSFirstTransedAndUpdated", 1);
                });
                patchTool.Do();
            });

            transitionTool.Do();
        }
        else
        {
            DoImplementClientProxy();
        }
		
		#endregion
    }

    // Second
    private void DoImplementClientProxy()
    {
		// The version file is reloaded on every call. The null check below means that repeated
		// calls, such as from several update handlers, create only one "[ClientProxy]" object
		// under Root.root.
		LocalVersion.Instance.LoadFile();
        if (ClientProxy.sharedInstance == null)
        {
            GameObject proxy = new GameObject();
            proxy.name = "[ClientProxy]";
            proxy.transform.parent = Root.root;
            UnityUtils.RequireComponent<ClientProxy>(proxy);
        }
    }

    public static void CompileLua()
    {
    }

    /// <summary>
    /// Runs only when a GameObject named "UIRoot" with a UIRoot component exists. It maps known
    /// screen sizes to a reference size and parses it: for 1136x640 it picks "960x690", which gives
    /// width 960 and height 690. Unknown sizes use "1024x720".
    /// </summary>
    void WaitForUIRootInit()
    {
        GameObject ui_root = GameObject.Find("UIRoot");
        UIRoot root = ui_root != null ? ui_root.transform.GetComponent<UIRoot>() : null;
        if (root != null)
        {
            string screenSize = Screen.width + "x" + Screen.height;
            string referSizeOld = string.Empty;
            switch (screenSize)
            {
                case "2048x1536": 
                case "1024x768": 
                    referSizeOld = "1200x720"; break;
                case "1136x640": 
                    referSizeOld = "960x690"; break;
                case "1920x1080": 
                case "1134x750":
                    referSizeOld = "960x680"; break;
                default: 
                    referSizeOld = "1024x720"; break;
            }

            int width = 1024, height = 720;
            int indexOfX = referSizeOld.IndexOf('x');
            if (indexOfX >= 0)
            {
                int.TryParse(referSizeOld.Substring(0, indexOfX), out width);
                int.TryParse(referSizeOld.Substring(indexOfX + 1, referSizeOld.Length - (indexOfX + 1)), out height);
            }
            Common.CommonHelper.UIHelps.SetUIRootContentSize(width, height);
        }
    }

    /// <summary>
    /// Writes "Start. &lt;msg&gt; Time Info : &lt;time&gt;/&lt;frame&gt;" to the "UpdateLaunchFlow"
    /// log.
    /// </summary>
    private void LogToFile(string msg, bool logToMsgBox = true)
    {
        ULogFile.sharedInstance.LogEx("UpdateLaunchFlow", string.Format("Start. {0} "
                                + "Time Info : {1}/{2}", msg, Time.time, Time.frameCount));
    }

    /// <summary>
    /// Logs the same format as a warning and, by default, also shows the message in a
    /// LeveledMessageBox.
    /// </summary>
    private void LogWarningToFile(string msg, bool logToMsgBox = true)
    {
        ULogFile.sharedInstance.LogWarningEx("UpdateLaunchFlow", string.Format("Start. {0} "
             + "Time Info : {1}/{2}", msg, Time.time, Time.frameCount));
		
        if (logToMsgBox)
        {
            LeveledMessageBox.LogMessageBox(msg);
        }
    }

    /// <summary>
    /// Logs as an error and, by default, also shows the message in a LeveledMessageBox.
    /// </summary>
    private void LogErrorToFile(string msg, bool logToMsgBox = true)
    {
        ULogFile.sharedInstance.LogErrorEx("UpdateLaunchFlow", string.Format("Start. {0} "
             + "Time Info : {1}/{2}", msg, Time.time, Time.frameCount));
		
        if (logToMsgBox)
        {
            LeveledMessageBox.LogMessageBox(msg);
        }
    }
}

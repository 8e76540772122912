/*
 * Sends local log folders to crash reporting after a confirmed long press, and routes exceptions
 * and asserts from Unity's log callbacks and from unhandled exceptions to a crash report. Tick
 * must be called every frame so that DetectLongTouch can watch the press. A qualifying release
 * calls UploadLog, and confirming its dialog runs SubmitLogs, which feeds each file to
 * CrashReporter and to LogHandler. Init registers the handlers and the crash user id, and Destroy
 * removes the handlers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using Common;
using PlatformHelper;

public static class LogUploader
{
    /// <summary>
    /// Seconds the press must last, measured at release, to count as a long touch.
    /// </summary>
    private const float KLongTouchTime = 8.0f;
    private const string KBuglyAppID = "YOUR_BUGLY_APP_ID";
    private const string TestinAppKey = "YOUR_TESTIN_APP_KEY"; 
    private static float m_lastTouchDownTime = 0f;
    private static bool m_isLongTouch = false;
    private static Vector3 m_lastMousePos = Vector3.zero;
    private static int m_lastTouchDownFrame = 0;
    private static List<string> _dirs = null;

    /// <summary>
    /// Tracks one press of mouse button 0. The press records position, time and frame; while the
    /// button is held, moving 64 pixels or more from the press point cancels it. On release it
    /// fires only if it is still valid, at least 8 seconds have passed and more than 8 frames have
    /// elapsed.
    /// </summary>
    private static void DetectLongTouch()
    {
        if (Input.GetMouseButtonDown(0))
        {
            m_lastMousePos = Input.mousePosition;
            m_isLongTouch = true;
            m_lastTouchDownTime = Time.time;
            m_lastTouchDownFrame = Time.frameCount;
        }
        else if (Input.GetMouseButton(0))
        {
            if (m_isLongTouch)
            {
                float detlaMove = (m_lastMousePos - Input.mousePosition).magnitude;
                m_isLongTouch = detlaMove < 64.0f;
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            if (m_isLongTouch && Time.time - m_lastTouchDownTime >= KLongTouchTime && Time.frameCount - m_lastTouchDownFrame> 8)
            {
                m_isLongTouch = false;
                //弹出提示性对话框
                UploadLog();
                // 场景内资源输出到调试信息
                ResourcesUtils.PrintMemoryCache(string.Empty, string.Empty, null);
            }
        }
    }

    private static void UploadLog()
    {
        string msg = UpdateText.submit_log_comfirm;

        // The confirmation text is a format string whose {0} receives KMaxLog, followed by a line
        // with SoftID.id.
        msg = string.Format(msg, LogReportPanel.KMaxLog);
        msg += '\n';

        msg += "ID: " + SoftID.id;
        int msg_index = (int)Locale.LocaleTextDef_SureBtn.UI2019090301195012;

        string text = msg;
        string cancel = UpdateText.TEXT_CANCEL;
        string ok = UpdateText.TEXT_OK;

        // Runs only on confirm: it shows a low-priority notice, then reads and sends every file on
        // this same thread.
        UIEventListener.VoidDelegate onConfirm = delegate(GameObject _)
        {
            const MsgPriority priority = MsgPriority.Low;
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, UpdateText.system_log_submit_tips, null, null, 0, priority);
            SubmitLogs();

        };
        LeveledMessageBox.Get(msg_index, text, cancel, null, ok, onConfirm);

    }

    public static List<string> GetLogDirs()
    {
        // Lists only the immediate subfolders of KLogPath; Directory.GetDirectories throws if that
        // folder does not exist.
        string[] dirs = Directory.GetDirectories(LogReportPanel.KLogPath, "*", SearchOption.TopDirectoryOnly);
        List<string> logDirs = new List<string>(dirs);
        return logDirs;
    }

    private static void SubmitLogs()
    {
        List<string> logDirs = GetLogDirs();
        int index = 0;
        //只有要确认提交的log才会提交
        if (logDirs.Count > LogReportPanel.KMaxLog)
        {
            // Keeps the last KMaxLog folders in the returned order. For example, with 7 folders
            // and a KMaxLog of 5, index starts at 2 and folders 2 to 6 are sent.
            index = logDirs.Count - LogReportPanel.KMaxLog;
        }
        else
        {
            index = 0;
        }

        //关闭日志流
        if (null != UnityLogFile.static_logger)
        {
            UnityLogFile.static_logger.CloseStreams();
        }
        for (; index < logDirs.Count; index++)
        {
            string[] files = Directory.GetFiles(logDirs[index], "*", SearchOption.TopDirectoryOnly);
            string folderName = logDirs[index];
            folderName = folderName.Replace('\\', '/');
            // Only the last path segment is kept, so a/b/run1 gives run1 and the report is named
            // run1/ followed by the file name.
            folderName = folderName.Substring(folderName.LastIndexOf("/") + 1);
            //全部提交
            for (int i = 0; i < files.Length; i++)
            {
                string fileName = files[i];
                fileName = fileName.Replace('\\', '/');
                FileStream logFileStream = null;
                StreamReader streamReader = null;
                try
                {
                    logFileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                    if (null != logFileStream)
                    {
                        streamReader = new StreamReader(logFileStream, System.Text.Encoding.UTF8);
                        string log = streamReader.ReadToEnd();
                        // Empty files are skipped. Each non-empty file is sent whole, once to
                        // CrashReporter and once through LogHandler as an Assert.
                        if (log.Length > 0)
                        {
                            CrashReporter.Report("log", log, folderName + "/" + fileName.Substring(fileName.LastIndexOf('/') + 1));
                            LogHandler(PlatformHelper.SoftID.id + "_log", log, LogType.Assert);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A file that cannot be opened or read is logged and skipped, and the
                    // remaining files are still sent.
                    ULogFile.sharedInstance.Log(ex.ToString());
                }
                finally
                {
                    if (streamReader != null)
                    {
                        streamReader.Close();
                    }
                    if (logFileStream != null)
                    {
                        logFileStream.Close();
                    }
                }

            }
        }
    }

    public static void Tick()
    {
        //Update是主线程执行的，战斗串联的是update，isLongTouch也没有保证线程安全
        Common.GameManager.IGameScene scene = GameSceneManager.sharedInstance.GetCurrentTickScene();
        GameStateBase state = scene == null ? null : scene.GetCurrentState() as GameStateBase;
        // The long-press check is off in the World and SceneLoading states, and on when there is
        // no scene or state.
        if (state == null || (state.GetStateId() != GameStateId.World && state.GetStateId() != GameStateId.SceneLoading))
        {
            DetectLongTouch();
        }
    }

    public static void Init()
    {
        bool isThirdReportInited = false;
        isThirdReportInited |= true;
        AppDomain.CurrentDomain.UnhandledException += ExceptionEventHandler;
        // Both the main-thread and the threaded callback end in LogHandler.
        Application.RegisterLogCallback(LogHandler);
        //自从线程包，unity3d出错还是callback线程了，应该是gamelogicupdate的线程，先打开
        Application.RegisterLogCallbackThreaded(ThreadedLogHandler);

        PlatformInterface.setCrashUserId(SoftID.id);

        // The local flag is always true at this point, so after Init, LogHandler reports through
        // PlatformInterface instead of CrashReporter.
        _isThirdReportInited |= isThirdReportInited;
    }

    /// <summary>
    /// Undoes Init's registrations; _isThirdReportInited stays set.
    /// </summary>
    public static void Destroy()
    {
        AppDomain.CurrentDomain.UnhandledException -= ExceptionEventHandler;
        Application.RegisterLogCallback(null);
        Application.RegisterLogCallbackThreaded(null);
    }

    /// <summary>
    /// The shared flag is set only when every init call returns without throwing; a failure is
    /// logged and reported through CrashReporter instead.
    /// </summary>
    private static void InitTestIn()
    {
        bool isThirdReportInited = false;
        try
        {
            string channelInfo = Singleton<LocalVersion>.Instance.platformName;
            TestinCrashHelper.Init(TestinAppKey, channelInfo);
            TestinCrashHelper.SetUserInfo(SoftID.id);
            isThirdReportInited |= true;
            _isThirdReportInited |= isThirdReportInited;
        }
        catch (Exception ex)
        {
            ULogFile.sharedInstance.LogEx("PatchsLog", ex);
            CrashReporter.Report(LogType.Exception, StackTraceUtility.ExtractStringFromException(ex));
        }
    }

    /// <summary>
    /// Same pattern as InitTestIn, with error-level logs set to be reported automatically.
    /// </summary>
    private static void InitBuglySDK()
    {
        bool isThirdReportInited = false;
        try
        {
            BuglyAgent.ConfigDebugMode(false);
            BuglyAgent.InitWithAppId(KBuglyAppID);
            BuglyAgent.ConfigAutoReportLogLevel(LogSeverity.LogError);
            BuglyAgent.EnableExceptionHandler();      
            BuglyAgent.ConfigDefault(Singleton<LocalVersion>.Instance.platformName, Singleton<LocalVersion>.Instance.appVersion, SoftID.id, 0);
            isThirdReportInited |= true;
            _isThirdReportInited |= isThirdReportInited;
        }
        catch (Exception ex)
        {
            ULogFile.sharedInstance.LogEx("PatchsLog", ex);
            CrashReporter.Report(LogType.Exception, StackTraceUtility.ExtractStringFromException(ex));
        }
    }

    /// <summary>
    /// An unhandled exception is converted to a stack-trace string and handled as
    /// LogType.Exception, with the fixed condition text UnhandledException.
    /// </summary>
    private static void ExceptionEventHandler(object sender, UnhandledExceptionEventArgs e)
    {
        LogHandler("UnhandledException", StackTraceUtility.ExtractStringFromException(e.ExceptionObject), LogType.Exception);
    }

    //自从线程包，unity3d出错还是callback线程了，应该是gamelogicupdate的线程，先打开
    private static void ThreadedLogHandler(string condition, string stackTrace, LogType type)
    {
        LogHandler(condition, stackTrace, type);
    }

    /// <summary>
    /// 此回调在主线程，也有特殊线程，需要注意
    /// </summary>
    public static void LogHandler(string condition, string stackTrace, LogType type)        
    {
        // Only Exception and Assert entries are handled; every other log type is ignored.
        if (type == LogType.Exception || type == LogType.Assert)
        {
            if (!_isThirdReportInited)
            {
                CrashReporter.Report(type, stackTrace);
            }
            else
            {
                // Sends the stack trace, then a carriage return, then the condition text.
                PlatformInterface.reportCatchedException(condition, stackTrace + '\r' + condition);
            }
              

            // 考虑到脚本没有连续出错，应该不会出现"内存不足造成循环响应错误"的情况。脚本有可能不报错而出现脚本不处理的情况
            ResourcePatch._OnDebugLogCallbackHandler(condition, stackTrace, type);
        }
    }

    /// <summary>
    /// Chooses LogHandler's reporting route; it is set by Init and by a successful SDK init, and
    /// nothing here clears it.
    /// </summary>
    static bool _isThirdReportInited = false;
}

// Stand-in for the Unity engine: Application.
// All data folders live under one root folder: the PELNOTRA_DATA environment variable, or else
// "PelnoTraData" beside the program. dataPath = <root>/Data, streamingAssetsPath = <root>/StreamingAssets,
// persistentDataPath = <root>/Persistent, temporaryCachePath = <root>/Cache.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static readonly List<LogCallback> s_LegacyCallbacks = new List<LogCallback>();
        static LogCallback s_RegisteredCallback;
        static LogCallback s_RegisteredThreadedCallback;
        static string s_Root;

        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        /// <summary>The folder under which every data path lives (PELNOTRA_DATA, else "PelnoTraData" beside the program).</summary>
        public static string rootPath
        {
            get
            {
                if (s_Root == null)
                {
                    string env = Environment.GetEnvironmentVariable("PELNOTRA_DATA");
                    s_Root = Path.GetFullPath(string.IsNullOrEmpty(env) ? Path.Combine(AppContext.BaseDirectory, "PelnoTraData") : env);
                }
                return s_Root;
            }
            set { s_Root = value == null ? null : Path.GetFullPath(value); }
        }

        static string Sub(string name)
        {
            string p = Path.Combine(rootPath, name);
            Directory.CreateDirectory(p);
            return p.Replace('\\', '/');
        }

        public static string dataPath => Sub("Data");
        public static string streamingAssetsPath => Sub("StreamingAssets");
        public static string persistentDataPath => Sub("Persistent");
        public static string temporaryCachePath => Sub("Cache");

        /// <summary>
        /// Fixed values: platform is always LinuxPlayer, isPlaying is always true and
        /// internetReachability below is always a local network, whereas Unity reports the real
        /// platform, play state and connection.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isPlaying => true;
        public static string version { get; set; } = "1.0";
        public static string bundleIdentifier { get; set; } = "pelnotra";
        public static string identifier => bundleIdentifier;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; } = true;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string loadedLevelName => EngineLoop.ActiveSceneName;
        public static void LoadLevel(string name) { EngineLoop.RequestSceneLoad(name); }
        /// <summary>
        /// The index is passed on as a scene name string, unlike Unity, which loads the scene at
        /// that build index.
        /// </summary>
        public static void LoadLevel(int index) { EngineLoop.RequestSceneLoad(index.ToString()); }

        /// <summary>Set once Quit has been called; the start program stops its loop on it.</summary>
        public static bool quitRequested { get; private set; }
        public static void Quit()
        {
            quitRequested = true;
            PlayerPrefs.Save();
        }
        /// <summary>
        /// Only logs the address here; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void RegisterLogCallback(LogCallback handler) { s_RegisteredCallback = handler; }
        public static void RegisterLogCallbackThreaded(LogCallback handler) { s_RegisteredThreadedCallback = handler; }

        [ThreadStatic] static bool s_InLog;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            if (s_InLog) return;
            s_InLog = true;
            try
            {
                s_RegisteredCallback?.Invoke(condition, stackTrace, type);
                s_RegisteredThreadedCallback?.Invoke(condition, stackTrace, type);
                logMessageReceived?.Invoke(condition, stackTrace, type);
                logMessageReceivedThreaded?.Invoke(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Log callback failed: " + e);
            }
            finally
            {
                s_InLog = false;
            }
        }
    }
}

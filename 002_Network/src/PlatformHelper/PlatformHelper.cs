/*
 * Wraps Unity's Android Java bridge for a game client and exposes device features through static
 * helpers. AndroidPlayer lazily caches the UnityPlayer class, the current activity and Java class
 * handles keyed by full name. It routes generic static or instance calls through them, logs each
 * call, and turns exceptions into a logged default result. The other types use it, or create their
 * own AndroidJavaClass, to read battery, phone, CPU and identifier data, open URLs, restart the
 * game, pick photos and send mail; several members only return fixed values or do nothing. SoftID
 * and DevicesInfo hold cached values that stay empty or null until their Init or Initialize method
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Common;
using UnityEngine;

namespace PlatformHelper
{
    /// <summary>
    /// Static gateway to Java: each handle is created on first use and reused until Release
    /// disposes it.
    /// </summary>
    public class AndroidPlayer
    {
        /// <summary>
        /// Package prefix that CallAndroidFunc joins with a class name, so with "DeviceInfo" the
        /// Java class becomes "&lt;prefix&gt;.DeviceInfo".
        /// </summary>
        public const string PKG_PLUGIN_UTILS = "com.ixdanex123.plugin.utils";

        static private AndroidJavaClass m_androidUnityPlayer = null;
        /// <summary>
        /// Stays null when currentActivity was null at lookup time, so GetAndroidActivity tries
        /// again on its next call.
        /// </summary>
        static private AndroidJavaObject m_androidActivity = null;

        /// <summary>
        /// Keyed by the full "package.Class" name built in CallAndroidFunc and CallAndroidFuncV, so
        /// one handle serves every call to that class.
        /// </summary>
        static private Dictionary<string, AndroidJavaClass> m_androidJCMap = new Dictionary<string, AndroidJavaClass>();

        /// <summary>
        /// The first call constructs the class handle and later calls return that same instance.
        /// </summary>
        public static AndroidJavaClass GetAndroidUnityPlayer()
        {

            if (m_androidUnityPlayer == null)
            {
                m_androidUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            }
            return m_androidUnityPlayer;
        }

        /// <summary>
        /// Reads the UnityPlayer static field currentActivity once and caches it; later calls skip
        /// the Java lookup unless the cached value is still null.
        /// </summary>
        public static AndroidJavaObject GetAndroidActivity()
        {
            if (m_androidActivity == null)
            {
                AndroidJavaClass jc = GetAndroidUnityPlayer();
                if (jc != null)
                {
                    m_androidActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
                }
            }
            return m_androidActivity;
        }

        /// <summary>
        /// Creates and stores a handle when the name is absent or mapped to null; otherwise the
        /// cached handle is returned.
        /// </summary>
        private static AndroidJavaClass GetAndroidJO(string className)
        {
            if (!m_androidJCMap.ContainsKey(className) || m_androidJCMap[className] == null)
            {
                var jc = new AndroidJavaClass(className);
                m_androidJCMap.Add(className, jc);
            }
            return m_androidJCMap[className];
        }

        /// <summary>
        /// Dispatches one Java call and returns its result typed as T. When pkgName or className is
        /// null the target is the current activity; otherwise it is the cached class
        /// "pkgName.className". callStatic picks CallStatic or Call. For example, PKG_PLUGIN_UTILS,
        /// "DeviceInfo", "GetDeviceID" calls that static method on "&lt;prefix&gt;.DeviceInfo" and
        /// yields a string.
        /// </summary>
        public static T CallAndroidFunc<T>(string pkgName, string className, string func, object args = null, bool callStatic = true)
        {
            // Logged before the call, so every attempt appears in the log even when it then fails.
            ULogFile.sharedInstance.LogEx("AndroidPlayer", string.Format("{0}.{1}, func={2}, args={3}", pkgName, className, func, args));

            try
            {
                AndroidJavaObject jo = null;
                if (className == null || pkgName == null)
                    jo = GetAndroidActivity();
                else
                {
                    var fullName = string.Format("{0}.{1}", pkgName, className);
                    jo = GetAndroidJO(fullName);
                }

                if (jo != null)
                {
                    // A null args uses the no-argument overload. Otherwise args has static type
                    // object, so C# wraps it as one Java argument even when it holds an array.
                    if (args == null)
                        return callStatic ? jo.CallStatic<T>(func) : jo.Call<T>(func);
                    else
                        return callStatic ? jo.CallStatic<T>(func, args) : jo.Call<T>(func, args);
                }
            }
            catch (Exception e)
            {
                // The failure goes to the AndroidPlayer channel with full call details, and the
                // bare message is also sent to the error log.
                ULogFile.sharedInstance.LogEx("AndroidPlayer", string.Format("error: {0}.{1}, func={2}, args={3}\n {4}", pkgName, className, func, args, e.Message));
                ULogFile.sharedInstance.LogError(e.Message);
            }

            // Reached on an exception or a null target; callers get null, 0 or false and cannot
            // tell a failure from a real result of that value.
            return default(T);
        }

        /// <summary>
        /// Same target choice and static-or-instance dispatch as CallAndroidFunc, but for Java
        /// methods with no return value; failures are only logged.
        /// </summary>
        public static void CallAndroidFuncV(string pkgName, string className, string func, object args = null, bool callStatic = true)
        {
            ULogFile.sharedInstance.LogEx("AndroidPlayer", string.Format("{0}.{1}, func={2}, args={3}", pkgName, className, func, args));

            try
            {
                AndroidJavaObject jo = null;
                if (className == null || pkgName == null)
                    jo = GetAndroidActivity();
                else
                {
                    var fullName = string.Format("{0}.{1}", pkgName, className);
                    jo = GetAndroidJO(fullName);
                }

                if (jo != null)
                {
                    if (args == null)
                    {
                        if (callStatic) 
                            jo.CallStatic(func);
                        else
                            jo.Call(func);
                    }
                    else if (callStatic)
                        jo.CallStatic(func, args);
                    else
                        jo.Call(func, args);
                }
            }
            catch (Exception e)
            {
                ULogFile.sharedInstance.LogEx("AndroidPlayer", string.Format("error: {0}.{1}, func={2}, args={3}\n {4}", pkgName, className, func, args, e.Message));
                ULogFile.sharedInstance.LogError(e.Message);
            }
        }

        /// <summary>
        /// Disposes every cached class handle and empties the map. The activity and UnityPlayer
        /// fields keep their disposed references, so the getters would hand those back; call this
        /// only when no Java calls follow.
        /// </summary>
        public static void Release()
        {

            if (m_androidJCMap.Values.Count > 0)
            {
                foreach (var value in m_androidJCMap.Values)
                {
                    value.Dispose();
                }
                m_androidJCMap.Clear();
            }

            if (m_androidActivity != null)
                m_androidActivity.Dispose();

            if (m_androidUnityPlayer != null)
                m_androidUnityPlayer.Dispose();
        }
    }

    /// <summary>
    /// Lazily initialises a Java mobile-info class with the current activity, then reads battery
    /// level and charging state from it.
    /// </summary>
    public static class MobileInfoInterface
    {
        private const string MOBILEINFO_CLASS_ANDROID = "com.ixdanex3d.mobileinfo.MobileInfoInterface";

        /// <summary>
        /// Stays null if setup throws before assignment, so the next getter retries setup.
        /// </summary>
        static private AndroidJavaClass ms_MOBILEINFO_ANDROID = null;

        private const string ms_androidMobileInfoInterfaceLog = "AndroidMobileInfoInterfaceLog";

        /// <summary>
        /// Last battery value read from Java; it starts at 1.0, so without the Java class the
        /// getter reports full charge.
        /// </summary>
        private static float ms_batteryRemaining = 1.0f;

        public static void InitMobileInfoInterface()
        {
            CheckAndroidInstanceExist();
        }

        /// <summary>
        /// Runs the Java setup at most once after it succeeds; every public getter calls this
        /// first.
        /// </summary>
        private static void CheckAndroidInstanceExist()
        {
            if (ms_MOBILEINFO_ANDROID != null)
                return;

            try
            {
                LogToFile("InitMobileInfoInterface...");
                // Builds its own UnityPlayer handle instead of using AndroidPlayer's cache.
                var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject unityActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                // Assigned before InitMobileInfoInterface runs, so if that Java call throws the
                // field is already set and setup is not retried.
                ms_MOBILEINFO_ANDROID = new AndroidJavaClass(MOBILEINFO_CLASS_ANDROID);
                if (ms_MOBILEINFO_ANDROID != null)
                    ms_MOBILEINFO_ANDROID.CallStatic("InitMobileInfoInterface", unityActivity);
            }
            catch (Exception e)
            {
                LogErrorToFile("InitMobileInfoInterface Exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Returns a fresh Java reading when the class is available and otherwise the last cached
        /// value. The Java call is not inside a try, so its exceptions reach the caller.
        /// </summary>
        public static float GetBatteryRemain()
        {
            CheckAndroidInstanceExist();
            if (ms_MOBILEINFO_ANDROID != null)
            {
                ms_batteryRemaining = ms_MOBILEINFO_ANDROID.CallStatic<float>("GetBatteryRemain");
            }
            return ms_batteryRemaining;
        }

        /// <summary>
        /// Java returns an int where 1 maps to true and any other value to false; without the Java
        /// class this reports charging (true).
        /// </summary>
        public static bool GetBatteryCharging()
        {
            CheckAndroidInstanceExist();
            if (ms_MOBILEINFO_ANDROID != null)
            {
                int charging = ms_MOBILEINFO_ANDROID.CallStatic<int>("GetBatteryCharging");
                return charging == 1 ? true : false;
            }
            return true;
        }

        /// <summary>
        /// Log writes to the default log, while the two ...ToFile helpers write to the named
        /// mobile-info channel.
        /// </summary>
        private static void Log(string msg)
        {
            ULogFile.sharedInstance.Log(msg);
        }

        private static void LogToFile(string msg)
        {
            ULogFile.sharedInstance.LogEx(ms_androidMobileInfoInterfaceLog, msg);
        }

        private static void LogErrorToFile(string msg)
        {
            ULogFile.sharedInstance.LogErrorEx(ms_androidMobileInfoInterfaceLog, msg);
        }
    }

    // Java代码反射接口
    public static class JavaCodeAccess
    {
        /// <summary>
        /// Java class that StaticVoidCall creates afresh on each call.
        /// </summary>
        private const string SDK_JAVA_CLASS = "com.ixdanex123.ares.UnityPlayerNativeActivity";

        /// <summary>
        /// Creates the class, invokes the static void method and disposes the handle through using.
        /// Each element of objs becomes a separate Java argument, and exceptions are only logged as
        /// warnings.
        /// </summary>
        public static void StaticVoidCall(string funcName, params object[] objs)
        {
            Debug.Log("StaticVoidCall Calling ..." + funcName);
            try
            {
                using (AndroidJavaClass androidBridge = new AndroidJavaClass(SDK_JAVA_CLASS))
                {
                    if (androidBridge != null)
                    {
                        androidBridge.CallStatic(funcName, objs);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("JavaCodeAccess StaticVoidCall : " + e.ToString());
            }
        }

    }

	/// <summary>
	/// Device and SDK hooks: IMEI and MAC are fetched through AndroidPlayer, and the other members
	/// return empty values, log or do nothing.
	/// </summary>
	public class MacInfoPlugin
	{
		#region 读取基本信息
		public static void SetNetHandle(System.IntPtr handle, int msg_id ,int head_size)
		{
			
		}

        public static void SetHeartbeatTime(int time, int timer)
		{
			
		}
		
		/// <summary>
		/// Parses the fixed text "0,0", which splits into two parts, so time and timer both come
		/// out 0. success is set false and no branch sets it true, so the method returns false.
		/// </summary>
		public static bool GetHeartbeatTime(out int time, out int timer)
		{
            string strTime = "0,0";
            bool success = true;
            success = false;
            string[] parts = strTime.Split(new char[]{','});
            // int.TryParse sets its out value to 0 when parsing fails, so time and timer are
            // assigned on every branch, as the out parameters require.
            if(parts.Length == 2)
            {
                int.TryParse(parts[0], out time);
                int.TryParse(parts[1], out timer);
            }
            else if(parts.Length == 1)
            {
                int.TryParse(parts[0], out time);
                timer = 0;
            }
            else
            {
                time = 0;
                timer = 0;
                success = false;
            }
            return success;
		}
		
		#endregion
		
		public static void InitSDK(string appVer, string platformID, int fgi)
		{
			
		}
		
		/// <summary>
		/// 获取设备UID（客户端）
		/// </summary>
		/// <returns></returns>
		public static string GetDeviceUID()
		{
			return string.Empty;
		}

		/// <summary>
		/// 获取设备IMEI（客户端）
		/// </summary>
		/// <returns></returns>
		public static string GetDeviceImie()
		{
            // CallAndroidFunc returns null on any failure; null is turned into an empty string so
            // callers always get a non-null value.
            string aaa = AndroidPlayer.CallAndroidFunc<string>(AndroidPlayer.PKG_PLUGIN_UTILS, "DeviceInfo", "GetDeviceID");
            // Logged before the null check, so a failed lookup logs "IMEI:" with nothing after it.
            ULogFile.sharedInstance.LogEx("Device Info", "IMEI:" + aaa);
            if (aaa == null) { aaa = string.Empty; }
            return aaa;
		}
		
		/// <summary>
		/// 获取设备idfa（客户端）
		/// </summary>
		/// <returns></returns>
		public static string GetDeviceIdfa()
		{
			return string.Empty;
		}

		/// <summary>
		/// 获取设备Mac（客户端）
		/// </summary>
		/// <returns></returns>
		public static string GetDeviceMac()
		{
			// Same pattern as GetDeviceImie: a failed Java call yields null, which becomes an
			// empty string after logging.
			string aaa = AndroidPlayer.CallAndroidFunc<string>(AndroidPlayer.PKG_PLUGIN_UTILS, "DeviceInfo", "GetMacAddress");
            ULogFile.sharedInstance.LogEx("Device Info", "Mac:" + aaa);
            if (aaa == null) { aaa = string.Empty; }
			return aaa;
		}

		/// <summary>
		/// 获取Android aid（客户端）
		/// </summary>
		/// <returns></returns>
		public static string GetDeviceAID()
		{
			return string.Empty;
		}
		
		/// <summary>
		/// 进入游戏场景
		/// </summary>
		public static void OnEnterGame(string serverid, string serverName, string roleid, string roleName, string carrer, int level, int gold, int power)
		{
            // Only writes the eight values to the log; nothing is sent to Java.
            Common.ULogFile.sharedInstance.Log("OnEnterGame:{0},{1},{2},{3},{4},{5},{6},{7}", serverid, serverName, roleid, roleName, carrer, level, gold, power);
        }
		
		/// <summary>
		/// 退出登录
		/// </summary>
		public static void OnLogoutGame()
		{
			
		}
		
		/// <summary>
		/// 给软件评分
		/// </summary>
		public static void RatingApp(string url)
		{
			// Hands the URL to DevicesOperator.OpenUrl, which calls Application.OpenURL.
			DevicesOperator.OpenUrl(url);
		}
	}
    
    /// <summary>
    /// Per-install identifier kept in a file under the writable path; Init must run before id
    /// returns anything but an empty string.
    /// </summary>
    public class SoftID
    {
        /// <summary>
        /// File name appended directly to FileUtils.WritablePath to form the storage path.
        /// </summary>
        private const string KDeviceSoftIDFile = "soft-id-v2.data";

        static private string s_softID = string.Empty;

        public  static string id
        {
            get { return s_softID; }
        }

        /// <summary>
        /// Builds a 16-digit local timestamp (yyyyMMddHHmmssff) followed by a three-digit number
        /// from 100 to 998, giving 19 characters. The random source is seeded from the current
        /// millisecond, so two calls in the same millisecond get the same suffix.
        /// </summary>
        private static string GenerateID()
        {
            DateTime now = DateTime.Now;
            string nowStr = now.ToString("yyyyMMddHHmmssff");

            System.Random rand = new System.Random(System.DateTime.Now.Millisecond);
            // Next's upper bound is exclusive, so the suffix is never 999.
            uint randomSuffix = (uint)rand.Next(100, 999);

            return nowStr + randomSuffix.ToString();
        }

        /// <summary>
        /// Loads the stored ID, or creates and saves a new one, then caches it in s_softID.
        /// </summary>
        public static void Init()
        {
            string softID = string.Empty;
            string KDeviceSoftIDFilePath = Common.FileUtils.WritablePath + KDeviceSoftIDFile; 

            try
            {
                // A zero-length file counts as missing, so an emptied file gets a freshly
                // generated ID written to it.
                if (System.IO.File.Exists(KDeviceSoftIDFilePath) == false || new System.IO.FileInfo(KDeviceSoftIDFilePath).Length == 0)
                {
                    //note: generate new ID
                    softID = GenerateID();
                    if (!System.IO.Directory.Exists(Common.FileUtils.WritablePath))
                        System.IO.Directory.CreateDirectory(Common.FileUtils.WritablePath);

                    // FileMode.Create truncates any existing file before the ID is written.
                    System.IO.FileStream f = System.IO.File.Open(
                        KDeviceSoftIDFilePath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);

                    if (f != null)
                    {
                        System.IO.StreamWriter sw = new System.IO.StreamWriter(f);
                        // WriteLine adds a line break, and ReadLine strips it on the next start,
                        // so the stored ID reads back unchanged.
                        sw.WriteLine(softID.ToString());
                        sw.Close();
                        f.Close();
                    }
                }
                else
                {
                    System.IO.FileStream f = System.IO.File.Open(
                        KDeviceSoftIDFilePath, System.IO.FileMode.Open);

                    if (f != null)
                    {
                        //read
                        System.IO.StreamReader sr = new System.IO.StreamReader(f);
                        // Only the first line is used; a file with content always yields a
                        // non-null first line.
                        softID = sr.ReadLine();
                        sr.Close();
                        f.Close();
                    }
                }
            }
            catch (Exception e)
            {
                // After reporting the exception, a new ID is generated for this session but not
                // saved, so the next launch may produce a different one.
                CrashReporter.Report(LogType.Exception, StackTraceUtility.ExtractStringFromException(e));
                softID = GenerateID();
            }

            s_softID = softID.ToString();
        }
    }

    /// <summary>
    /// Exposes the app version from the LocalVersion singleton and opens an update URL.
    /// </summary>
    public class AppVersion
    {
        public static string version
        {
            get 
            {
                return Singleton<LocalVersion>.Instance.appVersion; 
            }
        }

        public static void ShowNewVersion(string url)
        {
            DevicesOperator.OpenUrl(url);
        }
    }

    /// <summary>
    /// identifies always returns an empty string.
    /// </summary>
    public class AdvertiseInfo
    {
        /// <summary>
        /// IDFA+UID 服务器验证用
        /// </summary>
        public static string identifies
        {
            get
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Fixed answers: brightness always reads 1.0 and the setter ignores its value; the permission
    /// check returns true whatever tips holds.
    /// </summary>
    public class DeviceSetting
    {
        public static float screenBrightness
        {
            get
            {
                return 1.0f;
            }

            set
            {

            }
        }

        public static bool hasAudioRecordPermission(string tips)
        {
            return true;
        }
    }

    /// <summary>
    /// Static cache of phone, SIM, memory and CPU details that Initialize fills from Java; before
    /// that the getters return null or 0.
    /// </summary>
    public class DevicesInfo
    {
        public DevicesInfo()
        {
           
        }

        //获得android与ios下的设备信息

        private static string m_brand;
        private static string m_model;
        private static string m_imei;
        private static string m_imsi;
        private static string m_number;
        private static string m_simOperator;
        private static double m_maxRAM;
        private static double m_avavibleRAM;

        private static string m_cpuName;
        private static string m_cpuFrequency;
        private static int m_cpuCores;


        /// <summary>
        /// Reads free memory first. It then asks the Java class for slash-separated phone and CPU
        /// strings and for frequency, total memory and core count, then logs every field. For
        /// example, "A/B/C/D/E/F" sets brand A, model B, IMEI C, IMSI D, number E and operator F.
        /// </summary>
        public static void Initialize()
        {
            // Runs outside the try, so an exception here reaches the caller and nothing else is
            // read.
            m_avavibleRAM = MemoryInfoPlugin.GetFreeMemoryMByte();
            try{
                AndroidJavaObject activity = AndroidPlayer.GetAndroidActivity();
                if(activity != null)
                {
                    AndroidJavaClass jo = new AndroidJavaClass("com.ixdanex3d.mobileinfo.MobileInfoInterface");
                    if(jo != null)
                    {
                        jo.CallStatic("InitMobileInfoInterface",activity);
                        // A null result makes Split throw, which the catch logs, skipping every
                        // later read.
                        string sPhoneInfos = jo.CallStatic<string>("getPhoneInfo");
                        Common.ULogFile.sharedInstance.LogError("sPhoneInfos:" + sPhoneInfos);
                        string[] allsPhoneInfos = sPhoneInfos.Split('/');
                        // With fewer than six parts the six phone fields keep their earlier
                        // values, which are null on a first run. A slash inside any value shifts
                        // the later fields.
                        if(allsPhoneInfos != null && allsPhoneInfos.Length >= 6)
                        {
                            m_brand = allsPhoneInfos[0];
                            m_model = allsPhoneInfos[1];
                            m_imei = allsPhoneInfos[2];
                            m_imsi = allsPhoneInfos[3];
                            m_number = allsPhoneInfos[4];
                            m_simOperator = allsPhoneInfos[5];
                        }
                        else
                        {
                            Common.ULogFile.sharedInstance.LogError("getPhoneInfo is failed! count incorrect!" + allsPhoneInfos.Length);
                        }

                        string sCpuInfo = jo.CallStatic<string>("getCpuInfo");
                        Common.ULogFile.sharedInstance.LogError("sCpuInfo:" + sCpuInfo);
                        // Only the first slash-separated part is kept as the CPU name, but at
                        // least two parts are required.
                        string[] allsCpuInfo = sCpuInfo.Split('/');
                        if(allsCpuInfo != null && allsCpuInfo.Length >= 2)
                        {
                            m_cpuName = allsCpuInfo[0];
                        }
                        else
                        {
                            Common.ULogFile.sharedInstance.LogError("getCpuInfo is failed! count incorrect!" + allsCpuInfo.Length);
                        }
                        m_cpuFrequency = jo.CallStatic<string>("GetMaxCPUFreqKHz");

                        // The long is divided twice by 1024 in integer arithmetic before becoming
                        // a double, so 3,000,000,000 bytes gives 2929687 and then 2861, not
                        // 2861.02.
                        m_maxRAM = (jo.CallStatic<long>("getTotalMemoryByte"))/ 1024 / 1024;

                        m_cpuCores = jo.CallStatic<int>("getNumCores");
                    }
                }


                // These logs run even when the activity was null, so they may record null or 0
                // values.
                Common.ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_brand is : {0}", m_brand));
                Common.ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_model is : {0}", m_model));
                Common.ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_imei is : {0}", m_imei));
                Common.ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_imsi is : {0}", m_imsi));
                Common.ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_number is : {0}", m_number));
                Common.ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_simOperator is : {0}", m_simOperator));
                Common.ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_maxRAM is : {0}", m_maxRAM));

                Common.ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_cpuName is : {0}", m_cpuName));
                Common.ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_cpuFrequency is : {0}", m_cpuFrequency));
                Common.ULogFile.sharedInstance.LogEx("RunningLog", string.Format("Read SystemInfo m_cpuCores is : {0}", m_cpuCores));
    
            }catch (Exception e)
            {
                // Fields assigned before the exception keep their new values; the rest keep their
                // old ones.
                Debug.LogError(e.ToString());
            }
        }


        public static string GetPhoneBrand()
        {
            return m_brand;
        }

        public static string GetPhoneModel()
        {
            return m_model;
        }

        public static string GetPhoneImei()
        {
            return m_imei;
        }

        public static string GetPhoneImsi()
        {
            return m_imsi;
        }

        public static string GetPhoneNumber()
        {
            return m_number;
        }

        public static string GetSimOperator()
        {
            return m_simOperator;
        }

        public static double GetPhoneMaxRAM()
        {
            return m_maxRAM;
        }

        public static double GetAvavibleRAM()
        {
            return m_avavibleRAM;
        }

        public static string GetPhoneCPUName()
        {
            return m_cpuName;
        }

        /// <summary>
        /// The Java string is parsed as-is; null or non-numeric text gives 0.
        /// </summary>
        public static double GetPhoneCPUFrequency()
        {
            double frequency = 0.0;
            double.TryParse(m_cpuFrequency, out frequency);
            return frequency;
        }

        public static int GetPhoneCores()
        {
            return m_cpuCores;
        }
    }

    /// <summary>
    /// Device actions: restart, photo picker, URL opening and an optional forced quit.
    /// </summary>
    public class DevicesOperator
    {
        /// <summary>
        /// PlayerPrefs key; ForceKill quits only when it holds a nonzero int.
        /// </summary>
        public const string KForceKillPrefsKey = "force_kill_enable";

        public DevicesOperator()
        {
            
        }

        //重启游戏
        public static void RestartGame()
        {
            // The activity only gates the call; restartGame is invoked statically without it.
            AndroidJavaObject activity = AndroidPlayer.GetAndroidActivity();
            if (activity != null)
            {
                AndroidJavaClass jo = new AndroidJavaClass("com.ixdanex123.plugin.utils.Utils");

                if (jo != null)
                {
                    jo.CallStatic("restartGame");
                }
            }
        }

        /// <summary>
        /// Rebuilt on every ShowPhotoChooseDialog call; null before the first one.
        /// </summary>
        public static string photoPath;

        static DevicesOperator()
        {
        }

        /// <summary>
        /// Appends "photo" directly to WritablePath with no separator added here.
        /// </summary>
        private static void BuildPhotosPathName()
        {
            StringBuilder BuildStr = StringUtils.newStringBuilder;
            BuildStr.Append(FileUtils.WritablePath);
            BuildStr.Append("photo");
            photoPath = BuildStr.ToString();
        }
        //打开相册选中图片
        public static void ShowPhotoChooseDialog(int cuttingWidth, int cuttiongHight)
        {
            // The path is refreshed before the dialog because it is passed to Java as the first
            // argument, followed by width, height and the type name.
            BuildPhotosPathName();
            string arts = getAresTypeName;
            AndroidJavaObject activity = AndroidPlayer.GetAndroidActivity();
            if (activity != null)
            {
                AndroidJavaClass jo = new AndroidJavaClass("com.ixdanex123.plugin.camera.ClipImg");
                if (jo != null)
                {
                    jo.CallStatic("showChoiceDialog", photoPath, cuttingWidth, cuttiongHight, arts);
                }
            }
        }

        //打开url
        public static void OpenUrl(string url)
        {
            Application.OpenURL(url);
        }

        //退出
        public static void exit()
        {
          
        }

        /// <summary>
        /// Returns the same fixed string on every read.
        /// </summary>
        public static string getAresTypeName
        {
            get
            {
                string name = string.Empty;
                name = "ARES_RUS";
                return name;
            }
        }

        public static void ForceKill()
        {
            // A missing key counts as disabled, so quitting needs the key stored with a nonzero
            // value.
            bool isForce = PlayerPrefs.HasKey(KForceKillPrefsKey) && PlayerPrefs.GetInt(KForceKillPrefsKey) != 0;
            if (isForce)
            {
                UnityEngine.Application.Quit();
            }
        }
    }

    //通知系统功能
    public class Notifications
    {
        public Notifications()
        {
            
        }

        //增加周期型定时通知
        public static void AddWeekLocalNotification(
            string _id,
            int hour, int min,
            int weekday,
            string title, string desc)
        {
        }

        //增加定时通知
        public static void AddLocalNotification(
            uint repeatType,
            string _id,
            int year, int month, int day,
            int hour, int min,
            string title, string desc)
        {
        }

        //删除定时通知
        public static void RemoveLocalNotification(string _id)
        {
        }

        /// <summary>
        /// Returns early when addresses is null or empty; otherwise passes the six strings as
        /// separate Java arguments to MailTo, where failures only produce a warning.
        /// </summary>
        public static void CallMailTo(string addresses, string CC, string BCC, string title, string message, string tips)
        {
            if (String.IsNullOrEmpty(addresses))
                return;

            JavaCodeAccess.StaticVoidCall("MailTo", addresses, CC, BCC, title, message, tips);
        }
    }
}

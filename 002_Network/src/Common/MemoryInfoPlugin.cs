/*
 * Static memory and disk queries for the running app. On Android each query gets the current
 * activity and calls static methods of a Java helper class, dividing the returned number by 1024.
 * Without an activity, the queries fall back to fixed values or to figures for the current
 * process. Create starts the Java-side memory thread and logs free memory. The string methods
 * format the numeric results to three decimals with an MB suffix.
 */
using System;
using UnityEngine;
using System.Diagnostics;

namespace Common
{
    public static class MemoryInfoPlugin
    {
        #region memory alert config
        /// <summary>
        /// Both values are passed unchanged to the Java StartMemoryThread call.
        /// </summary>
        private const int m_maxTensionValue = 3000;
        private const int m_intervalTension = 2;

        #endregion

        /// <summary>
        /// Marker searched for in the persistent data path to find the storage root.
        /// </summary>
        private const string msr_pathFilter = "Android";

        #region 本地方法
        /// <summary>
        /// 框架启动后调用
        /// </summary>
        public static void Create()
        {
            StartMemoryCheckerThread();
            ULogFile.sharedInstance.Log(String.Format("FreeMemory: {0}", GetFreeMemoryString()));
        }

        /// <summary>
        /// 框架退出前调用
        /// </summary>
        public static void Destroy()
        {
        }
        #endregion

        /// <summary>
        /// 开始内存检测
        /// </summary>
        public static void StartMemoryCheckerThread()
        {
            // Does nothing when no activity is available, and the int returned by the Java call is
            // ignored.
            AndroidJavaObject nativeActivity = PlatformHelper.AndroidPlayer.GetAndroidActivity();
            if (nativeActivity != null)
            {
                string className = "com.velbedor.plugin.utils.MemoryUtils";
                using (AndroidJavaClass jc = new AndroidJavaClass(className))
                {
                    jc.CallStatic<int>("StartMemoryThread", m_maxTensionValue, m_intervalTension);
                }
            }
        }

        /// <summary>
        /// 获取当前可用内存大小（单位：MB）
        /// </summary>
        /// <returns></returns>
        public static string GetFreeMemoryString()
        {
            AndroidJavaObject nativeActivity = PlatformHelper.AndroidPlayer.GetAndroidActivity();
            if (nativeActivity != null)
            {
                int freeMemory = PlatformHelper.AndroidPlayer.CallAndroidFunc<int>("com.velbedor.plugin.utils", "MemoryUtils", "getSystemFreeMemory", nativeActivity, true);
                // For example, 2048 from the Java side becomes "2.000MB".
                return (freeMemory / 1024.0f).ToString("0.000") + "MB";
            }

            // Without an activity the result is "0", with no MB suffix.
            return "0";
        }

        public static string GetAppUsedMemoryString()
        {
            AndroidJavaObject nativeActivity = PlatformHelper.AndroidPlayer.GetAndroidActivity();
            // The fallback branch reports the process's paged memory shifted right by 20, a
            // truncated whole number, so it formats as, for example, "1536.000MB".
            if (nativeActivity != null)
            {
                int freeMemory = PlatformHelper.AndroidPlayer.CallAndroidFunc<int>("com.velbedor.plugin.utils", "MemoryUtils", "getUsedMemoryBySelf", nativeActivity, true);
                return (freeMemory / 1024.0f).ToString("0.000") + "MB";
            }
            else
            {
                //页面大小（x64），右移20位，相当于除以1024*1024，所以能得到M
                return (System.Diagnostics.Process.GetCurrentProcess().PagedMemorySize64 >> 20).ToString("0.000") + "MB";
            }
        }

        /// <summary>
        /// 获取当前可用内存大小（单位：MB）
        /// </summary>
        /// <returns></returns>
        public static double GetFreeMemoryMByte()
        {
            AndroidJavaObject nativeActivity = PlatformHelper.AndroidPlayer.GetAndroidActivity();
            if (nativeActivity != null)
            {
                int freeMemory = PlatformHelper.AndroidPlayer.CallAndroidFunc<int>("com.velbedor.plugin.utils", "MemoryUtils", "getSystemFreeMemory", nativeActivity, true);
                return (freeMemory / 1024.0f);
            }

            // Without an activity this returns double.MaxValue rather than 0, so any comparison of
            // free memory against a minimum succeeds.
            return double.MaxValue;
        }

        /// <summary>
        /// 获取当前app已使用内存大小（单位：MB）
        /// </summary>
        /// <returns></returns>
        public static double GetAppUsedMemoryMByte()
        {
            AndroidJavaObject nativeActivity = PlatformHelper.AndroidPlayer.GetAndroidActivity();
            if (nativeActivity != null) //获取android报告的内存大小
            {
                // Uses the same division as the string version. Its fallback reports private
                // memory, not the paged memory used by GetAppUsedMemoryString.
                int freeMemory = PlatformHelper.AndroidPlayer.CallAndroidFunc<int>("com.velbedor.plugin.utils", "MemoryUtils", "getUsedMemoryBySelf", nativeActivity, true);
                return (freeMemory / 1024.0f);
            }
            else //获取系统报告的内存大小
            {
                //已分配的内存的大小（x64），右移20位，相当于除以1024*1024，所以能得到M
                return System.Diagnostics.Process.GetCurrentProcess().PrivateMemorySize64 >> 20;
            }
        }

        /// <summary>
        /// 获取磁盘可用空间大小
        /// </summary>
        /// <returns></returns>
        public static double GetFreeDiskspaceMByte()
        {
            string filepath = Application.persistentDataPath;
            // The marker must appear past index 0. For example,
            // "/storage/emulated/0/Android/data/..." has it at index 20 and is cut to
            // "/storage/emulated/0", which also drops the separator before the marker.
            int desInt = filepath.IndexOf(msr_pathFilter);
            if (desInt > 0)
            {
                filepath = filepath.Substring(0, desInt - 1);//排除自己的目录

                AndroidJavaObject nativeActivity = PlatformHelper.AndroidPlayer.GetAndroidActivity();
                if (nativeActivity != null)
                {
                    // Passes the trimmed path where the other calls pass the activity, then
                    // divides the long result by 1024.0. A missing marker or a missing activity
                    // gives 0.
                    long freeDisk = PlatformHelper.AndroidPlayer.CallAndroidFunc<long>("com.velbedor.plugin.utils", "MemoryUtils", "getAvailableMemoryByPath", filepath, true);
                    return (freeDisk / 1024.0);
                }
            }

            return 0;
        }

        /// <summary>
        /// 获取ram大小
        /// </summary>
        public static double GetRAMSizeMByte()
        {
            return 0;
        }

        /// <summary>
        /// 描述对象的内存信息
        /// </summary>
        public static string GetMemoryUsage(UnityEngine.Object obj = null)
        {
            // The Profiler totals are shifted right by 20 before conversion to float, so the Mb
            // values are truncated whole numbers. The object's size is divided by 1024 to give kb
            // with fractions.
            float total = (float)(UnityEngine.Profiler.GetTotalAllocatedMemory() >> 20);
            float reserved = (float)(UnityEngine.Profiler.GetTotalReservedMemory() >> 20);
            float free = (float)(UnityEngine.Profiler.GetTotalUnusedReservedMemory() >> 20);

            float objMemSize = 0f;
            if (obj != null)
            {
                objMemSize = (float)UnityEngine.Profiler.GetRuntimeMemorySize(obj) / 1024.0f;
            }

            return string.Format("All Alloc:{0} Mb, Reserved:{1} Mb, Unused:{2} Mb, Runtime:{3} kb \r\n", total, reserved, free, objMemSize);
        }

        #region 格式化 磁盘&内存 数据

        //获取可用磁盘空间字符串
        public static string GetFreeDiskspaceMbyte()
        {
            // Differs from GetFreeDiskspaceMByte only in letter case, and returns the formatted
            // string.
            return GetFreeDiskspaceMByte().ToString("0.000") + "MB";
        }

        //获取装机内存字符串
        public static string GetRAMSizeMByteStr()
        {
            return GetRAMSizeMByte().ToString("0.000") + "MB";
        }
        #endregion
    }
}

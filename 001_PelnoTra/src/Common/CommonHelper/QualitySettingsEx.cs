/*
 * Keeps a quality-change entry point that now only writes the requested quality name to the
 * running log.
 */
namespace Common.CommonHelper
{
    /// <summary>
    /// 画质设置辅助工具类
    /// </summary>
    public static class QualitySettingsEx
    {
        /// <summary>
        /// 游戏中更改画质（已不使用)
        /// </summary>
        public static void SetQualitySettings(string qualityname)
        {
            ULogFile.sharedInstance.LogEx("RunningLog", string.Format("OLD SetQualitySettings Set.[{0}]", qualityname));
        }
    }
}

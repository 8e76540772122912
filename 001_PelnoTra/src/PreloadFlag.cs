/*
 * Static preload state shared by the whole process.
 */
using System.Collections.Generic;

public class PreloadFlag
{
    public static bool m_loadTrimmedAnims = false;

    public static bool m_isInLuaPreLoading = false;
    public static bool m_isLoaded = false;
    public static List<string> m_preloadFileList = new List<string>();

    /// <summary>
    /// Resets all three flags to false and empties the shared list in place, so code holding the
    /// list reference sees the cleared contents.
    /// </summary>
    public static void Clear()
    {
        PreloadFlag.m_loadTrimmedAnims = false;
        PreloadFlag.m_isInLuaPreLoading = false;
        PreloadFlag.m_isLoaded = false;
        PreloadFlag.m_preloadFileList.Clear();
    }
}

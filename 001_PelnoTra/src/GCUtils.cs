/*
 * Throttles garbage collection and unused-asset unloading: Tick adds elapsed time to two counters,
 * tries an asset unload, and at low memory tries a collection. Each action resets its own counter
 * and runs only after its minimum interval, 60 by default, has passed.
 */
using Common;
using PelroTo;

public class GCUtils
{
    static float m_fUnloadMininumInterval = 60f;
    static float m_fGCMiniInterval = 60f;
    static float m_fUnloadCurrentInterval = 0f;
    static float m_fGCCurrInterval = 0f;
    static bool m_bPrintCurrMemory = false;
    public static void SetUnloadMininumInterval(float f)
    {
        m_fUnloadMininumInterval = f;
    }
    public static void SetGCMiniInterval(float f)
    {
        m_fGCMiniInterval = f;
    }

    public static void SetIsPrintMemory(bool b)
    {
        m_bPrintCurrMemory = b;
    }
    public static void RunGC()
    {
        // Strict comparison: a counter exactly equal to the interval does not collect yet.
        if (m_fGCMiniInterval < m_fGCCurrInterval)
        {
            m_fGCCurrInterval = 0;
            if (m_bPrintCurrMemory)
                ChatPanel.SystemMsg("Curr free memory:" + MemoryUtils.lastMemoryValue.ToString());
            System.GC.Collect();
        }
    }

    public static void RunUnloadAssets()
    {
        // Unloading needs the interval reached and a memory level of Low or Middle; with the
        // default 60, a counter of 60.5 unloads and resets to 0.
        if (m_fUnloadMininumInterval <= m_fUnloadCurrentInterval && MemoryUtils.memoryLevel <= MemoryUtils.MemoryLevel.Middle)
        {
            m_fUnloadCurrentInterval = 0f;
            UnityEngine.Resources.UnloadUnusedAssets();
            if (m_bPrintCurrMemory)
                ChatPanel.SystemMsg("Curr free memory:" + MemoryUtils.lastMemoryValue.ToString());
            Common.ULogFile.sharedInstance.LogErrorEx<float>("RunningLog", "GC-Curr free memory:{0}", MemoryUtils.lastMemoryValue);
        }
    }

    public static void Tick(float delta)
    {
        m_fGCCurrInterval += delta;
        m_fUnloadCurrentInterval += delta;
            
        RunUnloadAssets();

        if (MemoryUtils.memoryLevel == MemoryUtils.MemoryLevel.Low)
        {
            RunGC();
        }
    }
}

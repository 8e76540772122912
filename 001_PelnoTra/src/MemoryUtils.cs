/*
 * Samples free memory at a fixed interval, sorts it into Low, Middle or High against configurable
 * standards, and on a level change sets player model and effect LOD. Tick must be called each
 * frame to advance the sampling timer; GCUtils reads memoryLevel and lastMemoryValue from here.
 * Both levels start at High, so the first sample changes LOD only if it falls below High.
 */
using UnityEngine;
using Common;

public class MemoryUtils
{
    static float m_fGetRAMInterval = 30;
    static float m_fLastGetRAMTime = 0;
    static float m_fLowRAMStandard = 30;
    static float m_fMidRAMStandard = 80;
    static float m_fHighRAMStandard = 150;
    static float m_fLastRAMValue = 0f;
    public enum MemoryLevel
    {
        Low = 0,
        Middle = 1,
        High = 2,

    }
    static MemoryLevel m_eRAMLevel = MemoryLevel.High;
    static MemoryLevel m_ePrevRAMLevel = MemoryLevel.High;
    public static void SetRAMInterval(float v)
    {
        m_fGetRAMInterval = v;
    }
    public static void SetLowRAMStandard(float f)
    {
        m_fLowRAMStandard = f;
    }
    public static void SetMidRAMStandard(float f)
    {
        m_fMidRAMStandard = f;
    }
    public static void SetHighRAMStandard(float f)
    {
        m_fHighRAMStandard = f;
    }

    public static MemoryLevel memoryLevel
    {
        get { return m_eRAMLevel; }
    }

    public static MemoryLevel lastMemoryLevel
    {
        get { return m_ePrevRAMLevel; }
    }

    public static float lastMemoryValue
    {
        get { return m_fLastRAMValue; }
    }
    private static void RunGetMemory()
    {
        // The timer starts at zero, so with the default interval of 30 the first sample is taken
        // once accumulated delta reaches 30.
        if (m_fGetRAMInterval <= m_fLastGetRAMTime)
        {
            m_fLastRAMValue = (float)MemoryInfoPlugin.GetFreeMemoryMByte();
            m_fLastGetRAMTime = 0;
            // The previous level is saved before reclassifying so OnReflushMemory can detect a
            // change.
            m_ePrevRAMLevel = m_eRAMLevel;
            // With the defaults 30 and 80, a reading of 20 gives Low, 50 gives Middle and 100
            // gives High; every value above the middle standard yields High.
            if (m_fLastRAMValue <= m_fLowRAMStandard)
            {
                m_eRAMLevel = MemoryLevel.Low;
                Caching.CleanCache();//满足试试清除一下cache
            }
            else if(m_fLastRAMValue <= m_fMidRAMStandard)
            {
                m_eRAMLevel = MemoryLevel.Middle;
            }
            else if (m_fLastRAMValue > m_fHighRAMStandard)
            {
                m_eRAMLevel = MemoryLevel.High;
            }
            else
            {
                m_eRAMLevel = MemoryLevel.High;
            }
            OnReflushMemory();

            
        }
    }
    private static void OnReflushMemory()
    {
        // LOD levels are set only when the level changed: High, Middle and Low map to LOD values
        // 0, 1 and 2 (Default, UnitedModel, Placeholder), so less free memory means less detail.
        if(m_eRAMLevel!=m_ePrevRAMLevel)
        {
            PelnoTra.ModelPathMan.playerModelLODLevel = (PelroTo.ModelLODLevel)(MemoryLevel.High - m_eRAMLevel);
            PelnoTra.ModelPathMan.playerEffectLODLevel = (PelroTo.ModelLODLevel)(MemoryLevel.High - m_eRAMLevel);
        }
    }
    public static void Tick(float delta)
    {
        m_fLastGetRAMTime += delta;
        RunGetMemory();
    }

    public static void MemoryControlTick(float deltaTime)
    {
        // Only forwards the frame time to the texture loader's own tick.
        TextureLoader.TextureLoaderCtrlTick(deltaTime);
    }
}

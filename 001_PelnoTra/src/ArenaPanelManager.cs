/*
 * Keeps one king-worship counter for the arena and reports worship as available only while that
 * counter is zero or below. Setting the counter redraws the worship buttons on any open arena
 * panel. Initialize subscribes DoUnInit to the quit-to-login signal. When that signal fires, the
 * manager tears down and re-initializes, which puts the counter back to zero for the next login.
 */
using UnityEngine;

public class ArenaPanelManager : Singleton<ArenaPanelManager>
{
    private bool m_inited = false;
    private int m_kingWorshipCount;

    public int kingWorshipCount
    {
        get
        {
            return this.m_kingWorshipCount;
        }

        set
        {
            this.m_kingWorshipCount = value;

            var kingWorshipAble = this.kingWorshipAble;
            // The button redraw runs only when both the arena panel and its worship sub-panel
            // exist; otherwise only the stored value changes.
            if(ArenaPanel.Instance != null && ArenaPanel.Instance.m_kingWorshipSubPanel != null)
            {
                ArenaPanel.Instance.m_kingWorshipSubPanel.ResetAllKingWorshipBtns();
            }
        }
    }

    public bool kingWorshipAble
    {
        get
        {
            return this.m_kingWorshipCount <= 0;
        }
    }

    public override void Initialize()
    {
        if (!m_inited)
        {
            // The m_inited guard keeps repeated Initialize calls from adding the handler more than
            // once.
            Game.Sig.scene.slot_QuitToLogin += DoUnInit;

            m_inited = true;

            this.m_kingWorshipCount = 0;
        }
    }

    public override void Uninitialize()
    {
        if (m_inited)
        {
            Game.Sig.scene.slot_QuitToLogin -= DoUnInit;

            m_inited = false;

            this.m_kingWorshipCount = 0;
        }
    }

    /// <summary>
    /// Uninitialize runs before Initialize so the handler is removed before it is added again,
    /// leaving exactly one subscription and a zeroed counter.
    /// </summary>
    public static void DoUnInit()
    {
        ArenaPanelManager.Instance.Uninitialize();
        ArenaPanelManager.Instance.Initialize();
    }
}

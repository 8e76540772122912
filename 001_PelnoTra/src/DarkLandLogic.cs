/*
 * Holds the client's dark-land state: the player's self, camp and camp-selection messages, the
 * in-dark-land flag, and a queue of crystal pickup notices. Other code enqueues notices with
 * AddGetInfoList. Tick shows them one at a time on the side tip panel for five seconds each and
 * closes the notice when the queue runs dry. Queue-state messages switch the same panel's waiting
 * display, and GetCampNameByCamp picks the name shown for a character's killer. ClearData resets
 * the messages, the flag and the queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network.Messages;
using Common;
using Locale;
using DarkLand;
using PelnoTra;

/// <summary>
/// One pickup notice, holding the name and amount passed to the side tip panel.
/// </summary>
public class MagicCrystalGetInfo
{
    public string name;
    public int num;
}

public class DarkLandLogic
{
    /// <summary>
    /// Seconds each notice stays on screen.
    /// </summary>
    private const float m_getDescExsitTime = 5f;
    /// <summary>
    /// Value the notice timer holds while idle; Tick compares against it exactly.
    /// </summary>
    private const float m_unAlivadTime = -100f;

    public static bool IsTiming = false;

    Queue<MagicCrystalGetInfo> m_getInfoQueue;

    private GS2U_SelfDarkness m_selfDarkNess;
    public GS2U_SelfDarkness SelfDarkNess
    {
        get { return m_selfDarkNess; }
        set { m_selfDarkNess = value; }
    }

    private GS2U_DarknessCamp m_myDarkCamp;
    public GS2U_DarknessCamp MyDarkCamp { get { return m_myDarkCamp; } set { m_myDarkCamp = value; } }

    private GS2U_SelectCamp m_campInfo;
    public GS2U_SelectCamp campInfo { get { return m_campInfo; } set { m_campInfo = value; } }

    /// <summary>
    /// Notice timer: it holds the idle marker, 0 or below to show or close on the next Tick, or
    /// positive seconds left for the current notice.
    /// </summary>
    float m_getDescExsitTimeMark = m_unAlivadTime;

    public bool IsInDarkLand = false;
    
    public void EnterToLoginInitData()
    {
    }

    public void BackToLoginClearData()
    {
    }

    /// <summary>
    /// Empties the notice queue without resetting the timer; a notice still showing is closed by
    /// Tick once its time ends.
    /// </summary>
    public void ClearData()
    {
        if (m_getInfoQueue != null)
        {
            m_getInfoQueue.Clear();
        }

        IsInDarkLand = false;

        m_selfDarkNess = null;
        m_myDarkCamp = null;
        m_campInfo = null;
    }

    public bool IsTimeOff()
    {
        return false;
    }

    public void AddGetInfoList(MagicCrystalGetInfo item)
    {
        if (m_getInfoQueue == null)
        {
            m_getInfoQueue = new Queue<MagicCrystalGetInfo>();
        }

        m_getInfoQueue.Enqueue(item);
    }

    /// <summary>
    /// Returns the oldest notice and removes it, or null when the queue is missing or empty.
    /// </summary>
    MagicCrystalGetInfo PickGetInfoList()
    {
        MagicCrystalGetInfo item = null;
        if (m_getInfoQueue != null && m_getInfoQueue.Count > 0)
        {
            item = m_getInfoQueue.Peek();
            m_getInfoQueue.Dequeue();
        }
        return item;
    }

    /// <summary>
    /// Floor 0 ends the waiting display; any other floor shows waiting for that floor.
    /// </summary>
    public void DarknessQuenen(GS2U_DarknessQuenenState msg)
    {
        if (msg.m_floor == 0)
        {
            CancelWaiting();
        }
        else
        {
            SetWaiting(msg.m_floor);
        }
    }

    void SetWaiting(int floor)
    {
        DarkLandSideTipPanel panel = SinglePanelMgr.Instance.GetDarkLandSideTipPanel();
        if (panel != null)
        {
            panel.SetWaitingState(true, floor);
        }
    }

    void CancelWaiting()
    {
        DarkLandSideTipPanel panel = SinglePanelMgr.Instance.TryGetDarkLandSideTipPanel();
        if (panel)
        {
            panel.SetWaitingState(false,0);
        }
    }

    /// <summary>
    /// Example: a notice is queued while the timer is idle. This Tick sets the timer to 0, shows
    /// the notice, sets the timer to 5 and subtracts deltaTime. After about five seconds the timer
    /// is at or below 0, and the next Tick shows the next notice, or closes the display and returns
    /// to idle if the queue is empty.
    /// </summary>
    public void Tick(float deltaTime)
    {
        if (m_getInfoQueue != null && m_getInfoQueue.Count > 0 && m_getDescExsitTimeMark == m_unAlivadTime)
        {
            m_getDescExsitTimeMark = 0;
        }

        if (m_getDescExsitTimeMark <= 0 && m_getDescExsitTimeMark != m_unAlivadTime)
        {

            DarkLandSideTipPanel panel = SinglePanelMgr.Instance.TryGetDarkLandSideTipPanel();

            // Without a panel the timer stays at or below 0, so this step is retried on every Tick
            // until a panel exists.
            if (panel != null)
            {
                if (m_getInfoQueue.Count > 0)
                {
                    MagicCrystalGetInfo item = m_getInfoQueue.Dequeue();
                    if (item != null)
                    {
                        m_getDescExsitTimeMark = m_getDescExsitTime;

                        panel.SetGetNumInfo(item.name, item.num);
                    }
                }
                else
                {
                    m_getDescExsitTimeMark = m_unAlivadTime;

                    panel.CloseGetNumInfo();
                }
            }
        }

        if (m_getDescExsitTimeMark > 0)
        {
            m_getDescExsitTimeMark -= deltaTime;
        }
    }

    /// <summary>
    /// Inside the dark land, returns the killer's camp name for camp 1 or 2. Outside the dark land,
    /// when the killer is not found in the active scene, or for any other camp, it returns
    /// deadDetail.m_killerName.
    /// </summary>
    public static string GetCampNameByCamp(Character c)
    {
        if (PanelLogicManager.Instance.darkLandLogic.IsInDarkLand)
        {
            Scene scene = WorldState.activeScene;
            if (scene != null)
            {
                Character killer = scene.Find<Character>(c.deadDetail.m_killerCode);
                if (killer != null)
                {
                    int camp = killer.props.GetBaseProp<int>(RolebaseAttribute.DarknessCamp);
					// Logs the killer's code, name and camp as a warning before the name is
					// chosen.
					ULogFile.sharedInstance.LogWarningEx("BuffBug", "黑暗之地击杀报告 KillerCode = {0} Killer = {1} Camp = {2}", new object[]{killer.code,c.deadDetail.m_killerName,camp});
                    if (camp == 1)
                    {
                        return TextManager.GetText("dark_camp_1");
                    }
                    else if (camp == 2)
                    {
                        return TextManager.GetText("dark_camp_2");
                    }
                }
            }
        }

        return c.deadDetail.m_killerName;
    }
}

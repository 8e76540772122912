/*
 * Keeps the client's daily activity state from server messages: completion counts per activity,
 * and the reward thresholds already claimed. It adds these up into the total activity points and
 * compares them with the thresholds in the global setup "activereward". The result is a flag
 * pushed to the activity tab of the main panel. It also holds the list of refindable resources,
 * merging each update by id and activity, and broadcasts the list through a game signal. The
 * message handlers are registered in Initialize, and a timed callback clears the daily data at
 * 4:00:00.
 */
using System;
using JaltaVan;
using System.Collections.Generic;
using Network;
using Network.Messages;
using Database;
using Common;
using Daily;
using UnityEngine;
using PelnoTra;
using Goods;

public class DailyActiveManager : Singleton<DailyActiveManager>
{
    private NetMessageReg m_msgReg;

	/// <summary>
	/// Keyed by the activity's m_dailyID; an update replaces the stored entry for that id.
	/// </summary>
	private Dictionary<int, DailyActiveInfo> m_dailyActiveInfo = new System.Collections.Generic.Dictionary<int, DailyActiveInfo>();      
    private bool m_haveNoGetedReward = false;
    /// <summary>
    /// Reward thresholds, loaded when first needed and emptied by ClearDailyInfo, so they are read
    /// again on the next recalculation.
    /// </summary>
    private List<int> m_allActiveInfo = new List<int>();
    private List<RefindResInfo> m_refindResList = null;
    private List<ushort> m_receivedAwardList = new List<ushort>();

    /// <summary>
    /// The setter also updates the activity tab if the main panel is open. ClearDailyInfo writes
    /// the field directly, so clearing does not notify the tab.
    /// </summary>
    public bool haveNoGetedReward
    {
        get { return m_haveNoGetedReward; }
        set
        {
            m_haveNoGetedReward = value;
            MainPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
            ActivityPanel tab = (panel == null) ? null : panel.m_activity;
            if (tab != null)
            {
                tab.SetDailyActiveState(m_haveNoGetedReward);
            }
        }
    }

    public List<RefindResInfo> RefindResList
    {
        get { return m_refindResList; }
        set { m_refindResList = value; }
    }

    public override void Initialize()
    {
        m_msgReg = new NetMessageReg(
                NetMessageReg.Bind<GS2U_InitDailyActiveInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_UpdateDailyActiveInfo>(OnNetMessage),
                NetMessageReg.Bind<GS2U_ReceiveDailyActiveAwardResult>(OnNetMessage),
                NetMessageReg.Bind<RefindResList>(OnNetMessage)
            );

        GameTime.AddFunc(ActionType.DailyActive, () =>
            {
                ClearDailyInfo();
            },"4:00:00");
    }

    public override void Uninitialize()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }

        // Runs after the message registration is disposed, so no handler runs against the data
        // while it is cleared.
        UninitializeData();
    }

    public void UninitializeData()
    {
        ClearDailyInfo();
        m_refindResList = null;
    }

    private void InitAllActiveInfo()
    {
        // Each array element is a table; only tables with at least two values count, and their
        // first value is the threshold.
        Database.GlobalSetup Setting = Database.GlobalSetup.Get("activereward");
        if (Setting != null && Setting.setpara != null)
        {
            int count = Setting.setpara.GetArrayCount();
            for (int i = 0; i < count; ++i)
            {
                Common.DataTable data = Setting.setpara.GetValue(i).ToTable();
                if (data != null && data.GetArrayCount() >= 2)
                {
                    m_allActiveInfo.Add(data.Get<int>(0));
                }
            }
        }
    }

    private void OnNetMessage(GS2U_InitDailyActiveInfo msg)
    {
        if (msg != null)
        {
            if (msg.m_dailyActiveInfoList != null)
            {
				for (int i = 0; i < msg.m_dailyActiveInfoList.Count; ++i)
				{
					DailyActiveInfo dailyActiveInfo = msg.m_dailyActiveInfoList[i];
					if (dailyActiveInfo != null)
					{
						// Entries are merged into the dictionary; ids not in this message keep
						// their earlier entry.
						m_dailyActiveInfo[(int)dailyActiveInfo.m_dailyID] = dailyActiveInfo;
					}
				}
            }

            if (msg.m_receivedAwardList != null)
            {
                // Replaces the claimed list with the message's list, which is then changed by
                // later award results.
                m_receivedAwardList = msg.m_receivedAwardList;
            }

            UpdaeteNoGetedReward();
        }
    }

    private void OnNetMessage(GS2U_UpdateDailyActiveInfo msg)
    {
        if (msg != null && msg.m_dailyActiveInfo != null)
        {
			m_dailyActiveInfo[(int)msg.m_dailyActiveInfo.m_dailyID] = msg.m_dailyActiveInfo;

            UpdaeteNoGetedReward();
        }
    }

    private void OnNetMessage(GS2U_ReceiveDailyActiveAwardResult msg)
    {
        // An award value already recorded is ignored, so a repeated result gives no prompt and no
        // refresh.
        if (msg != null && !m_receivedAwardList.Contains(msg.m_dailyActivityValue))
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.TXT_143), 
			                                     null, null, 0, MsgPriority.Low);
            m_receivedAwardList.Add(msg.m_dailyActivityValue);

            UpdaeteNoGetedReward();

            DailyActivePanel panel = Game.GlobalUI.sharedInstance.TryGet<DailyActivePanel>(Game.GlobalUI.GroupId.Default, 0);
            if (panel != null)
            {
                panel.UpdateRewardItem(msg.m_dailyActivityValue);
            }
        }
    }

    /// <summary>
    /// The first list received, or the first after UninitializeData, is stored as it is, even if
    /// null. For later lists, each incoming entry with a known id updates that entry's number in
    /// place. Entries with other ids whose FindRes rows share the incoming entry's ac_id are
    /// removed, and the entry is added if its id was not found. The scan stops at the first id
    /// match, so entries after it are not checked. Example: existing [5, 7], where 5 and 9 share an
    /// ac_id, with 9 incoming, gives [7, 9].
    /// </summary>
    private void OnNetMessage(RefindResList msg)
    {
        if (m_refindResList == null)
        {
            m_refindResList = msg.m_resList;
        }
        else if (msg.m_resList != null)
        {
            for (int i = 0; i < msg.m_resList.Count; i++)
            {
                RefindResInfo incoming = msg.m_resList[i];
                bool change = false;
                for (int j = 0; j < m_refindResList.Count; j++)
                {
                    RefindResInfo existing = m_refindResList[j];

                    if (incoming.m_id == existing.m_id)
                    {
                        existing.m_number = incoming.m_number;
                        change = true;
                        break;
                    }
                    else
                    {
                        FindRes incomingRes = FindRes.Get((int)incoming.m_id);
                        FindRes existingRes = FindRes.Get((int)existing.m_id);

                        if (incomingRes != null && existingRes != null && incomingRes.ac_id == existingRes.ac_id)
                        {
                            m_refindResList.Remove(existing);
                            // Steps the index back after a removal so the entry that moved into
                            // this slot is still checked.
                            j--;
                        }
                    }
                }

                if (!change)
                {
                    m_refindResList.Add(incoming);
                }
            }
        }

        // The signal fires after every message, even when the list is null or nothing changed.
        Game.Sig.player.emit_RefindRes.Invoke(m_refindResList);
    }

	public int GetDailyActiveTimesById(int id)
	{
		int curTimes = 0;
		DailyActiveInfo info = null;
		if (m_dailyActiveInfo.TryGetValue(id, out info))
		{
			curTimes = info.m_curTimes;
		}
		return curTimes;
	}

    /// <summary>
    /// Adds up ActiveReward times the completion count over all activities, skipping ids with no
    /// DailyActive row. Example: rewards 10 and 5, done 3 and 2 times, give 40.
    /// </summary>
    public int GetDialyActiveValue()
    {
        int value = 0;
		foreach (DailyActiveInfo info in m_dailyActiveInfo.Values)
        {
            if (info != null && info.m_curTimes > 0)
            {
                DailyActive data = DailyActive.Get((int)info.m_dailyID);
                if (data != null)
                {
                    value += data.ActiveReward * info.m_curTimes;
                }
            }
        }
        return value;
    }

    public bool IsDailyActiveGetedReward(int id)
    {
        for (int i = 0; i < m_receivedAwardList.Count; i++)
        {
            if (m_receivedAwardList[i] == id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sets the flag when any threshold is at or below the current total and has not been claimed.
    /// Example: thresholds 20, 40 and 60, total 45, claimed {20}: 40 is unclaimed, so the flag
    /// becomes true.
    /// </summary>
    private void UpdaeteNoGetedReward()
    {
        if (m_allActiveInfo.Count <= 0)
        {
            InitAllActiveInfo();
        }

        int dailyActive = GetDialyActiveValue();
        for (int i = 0; i < m_allActiveInfo.Count; i++)
        {
            if (m_allActiveInfo[i] <= dailyActive && !IsDailyActiveGetedReward(m_allActiveInfo[i]))
            {
                haveNoGetedReward = true;
                return;
            }
        }

        haveNoGetedReward = false;
    }

    private void ClearDailyInfo()
    {
        m_haveNoGetedReward = false;
        m_allActiveInfo.Clear();
		m_dailyActiveInfo.Clear();
        m_receivedAwardList.Clear();
    }
}

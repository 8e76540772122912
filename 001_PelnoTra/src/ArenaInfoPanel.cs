/*
 * Shows the in-match arena overlay: a countdown and a side list of participant names coloured by
 * camp relative to the local player. Open reuses or creates the single panel and passes the
 * server's role list to SetPlayerInfo. SetPlayerInfo sets the countdown end time and opens or
 * closes the waiting panel, then fills the label slots that Awake found. Update redraws the
 * countdown each frame until the end time passes. PlayerDead greys the slot whose stored role id
 * matches.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Goods;
using Common;
using Network.Messages;

public class ArenaInfoPanel : UIScene
{
    #region Value
    /// <summary>
    /// Pairs one name label with the role id last written into it, so PlayerDead can find a slot by
    /// id. roleId stays 0 until SetPlayerInfo fills the slot.
    /// </summary>
    private class RoleShowInfo
    {
        public ulong roleId;
        public UILabel lab;

        public RoleShowInfo(UILabel lab)
        {
            this.lab = lab;
        }
    }

    bool isShowPlayerInfo = true;//默认是显示的

    List<RoleShowInfo> m_playerInfoLab = new List<RoleShowInfo>();//左边玩家显示信息
    /// <summary>
    /// Absolute point on the Time.unscaledTime clock. Once it is reached, Update stops writing, so
    /// the label keeps the last value shown.
    /// </summary>
    float m_endTime;//倒计时结束时间
    /// <summary>
    /// Seconds of actual duel time, read in Awake from the "arena_Time" goods value with 500 passed
    /// as the fallback. SetRestTime compares against it to split the waiting phase from the fight.
    /// </summary>
    float m_arenaContinueTime; //决斗持续时间

    UILabel m_timeLab;
    Transform m_showBtnTrs;
    TweenPosition m_tweenPos;
    #endregion

    #region Function

    #region Life
    /// <summary>
    /// Each call refreshes the list, whether the panel was just created or only reactivated.
    /// </summary>
    public static ArenaInfoPanel Open(GS2U_ArenaRoleList info)
    {
        ArenaInfoPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<ArenaInfoPanel>();
        if (panel == null)
        {
            panel = Singleton<UIManager>.Instance.OpenScene<ArenaInfoPanel>("UI/Panel/CrossServerArena/ArenaInfoPanel", false, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        panel.SetPlayerInfo(info);
        return panel;
    }

    public static void Close()
    {
        ArenaInfoPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<ArenaInfoPanel>();
        if (panel != null)
        {
            Singleton<UIManager>.Instance.CloseScene(panel, true);
        }
    }

    void Awake()
    {
        m_arenaContinueTime = GoodsValue.GetValue<float>("arena_Time", 500);

        m_timeLab = transform.Find("Time").GetComponent<UILabel>();

        //左边二级子菜单
        Transform playerInfo = transform.FindChild("PlayerInfo/Offset");
        m_tweenPos = playerInfo.GetComponent<TweenPosition>();
        m_showBtnTrs = playerInfo.FindChild("Button");

        Transform infoTrs = playerInfo.FindChild("AllInfo");
        // Slots are children named "0", "1", "2" and so on, and the search stops at the first
        // missing number. For example, children 0, 1, 2 and 4 give three slots, and 4 is never
        // used.
        int i = 0;
        while (true)
        {
            Transform parentTra = infoTrs.FindChild(i.ToString());
            if (parentTra == null)
            {
                break;
            }
            m_playerInfoLab.Add(new RoleShowInfo(parentTra.GetComponent<UILabel>()));
            i++;
        }

        UIEventListener.Get(m_showBtnTrs.gameObject).onClick = (GameObject _go) =>
        {
            SetPlayerInfoActive(!isShowPlayerInfo);
        };

        // Paired with ShowAll in OnPreDestroy, which undoes this when the panel goes away.
        Singleton<UIManager>.Instance.ShowAllExclude(typeof(NewMission.TraceMissionPanel).Name, typeof(NewMission.CycleTracePanel).Name);

        SetPlayerInfoActive(isShowPlayerInfo);
    }

	protected override void OnPreDestroy () 
	{
        //切换其他地图时 如果主界面没有创建 则不需要显示
        if (Singleton<UIManager>.Instance != null)
        {
            Singleton<UIManager>.Instance.ShowAll();
        }
	}

	// Update is called once per frame
	void Update () 
	{
        if (m_endTime > Time.unscaledTime)
        {
            // The remaining seconds are truncated before formatting. For example, 60.5 s left
            // becomes 60 and shows as "00:01:00".
            m_timeLab.text = TimeSpan.FromSeconds((int)(m_endTime - Time.unscaledTime)).ToString();
        }
	}
    #region UIAddEvent

    private void SetPlayerInfoActive(bool active)
    {
        isShowPlayerInfo = active;
        m_showBtnTrs.localEulerAngles = new Vector3(0, 0, isShowPlayerInfo ? 90 : -90);
        m_tweenPos.Play(isShowPlayerInfo);
    }
    #endregion

    #endregion

    #region NetMessage
    void SetRestTime(uint restTime)
    {
        // restTime covers the waiting phase plus the duel. With a duel time of 500, a restTime of
        // 530 opens the waiting panel with 30 s. A restTime of 480 means the duel has started, so
        // the waiting panel closes.
        m_endTime = restTime + Time.unscaledTime;
        if (restTime < m_arenaContinueTime)
        {
            //关闭等待场景
            ArenaWaitingPanel.Close();
        }
        else
        {
            //显示等待界面
            ArenaWaitingPanel.Open(restTime - m_arenaContinueTime, true);
        }
    }

    public void SetPlayerInfo(GS2U_ArenaRoleList info)
    {
        if (info == null)
        {
            return;
        }

        SetRestTime(info.m_time);

        List<ArenaRole> playerInfo = info.m_roleList;
        if (playerInfo != null)
        {
            //更具阵营号排序 
            playerInfo.Sort((ArenaRole a, ArenaRole b) => { return a.m_camp - b.m_camp; });
            ArenaRole self = playerInfo.Find((ArenaRole t) => { return t.m_id == PelnoTra.LPersistentData.lpRoleId; });
            // If the local role is absent from the list, camp 0 is treated as its own, so camp 0
            // entries show green.
            byte camp = self != null ? self.m_camp : (byte)0;

            RoleShowInfo roleInfo = null;
            int i = 0;
            for (; i < playerInfo.Count; i++)
            {
                // Null entries leave their slot untouched but still use up an index. Roles beyond
                // the number of labels are not shown.
                if (playerInfo[i] != null && i < m_playerInfoLab.Count)
                {
                    roleInfo = m_playerInfoLab[i];
                    if (roleInfo != null)
                    {
                        roleInfo.lab.text = playerInfo[i].m_name;
                        roleInfo.lab.color = camp == playerInfo[i].m_camp ? Color.green : Color.red;
                        roleInfo.roleId = playerInfo[i].m_id;
                    }
                }
            }
            // Continues from where the first loop stopped and blanks the unused labels. It does
            // nothing when there are at least as many roles as labels.
            for (; i < m_playerInfoLab.Count; i++)
            {
                m_playerInfoLab[i].lab.text = string.Empty;
            }
        }
    }

    public void PlayerDead(UInt64 id)
    {
        // Takes the first slot whose stored id matches. An unknown id changes nothing.
        RoleShowInfo info = m_playerInfoLab.Find((RoleShowInfo t) => { return t.roleId == id; });
        if (info != null)
        {
            info.lab.color = Color.gray;
        }
    }
    #endregion

    #endregion
}

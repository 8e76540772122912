/*
 * Sign-up and schedule window for the guild battle. Awake caches widgets, collects one label per
 * weekday from the card list, fills the static texts and wires the buttons. The sign-up and enter
 * buttons only send requests to the server. When GuildPVPLogic forwards the battle list,
 * ShowResult chooses between the today and no-event sections, fills in today's pairing and writes
 * each recorded winner onto its weekday label. Time windows are held as minutes since midnight and
 * formatted by MinsToStr.
 */
using Locale;
using Network.Messages;
using Network;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using Common;
using System;

public class GuildPVPPanel : UIScene
{
    #region UIPoint
    private Transform m_closeBtn;
    private Transform m_explainBtn;
    private Transform m_signBtn;
    private Transform m_enterBtn;
    private Transform m_eventPoint;
    private Transform m_noEventPoint;

    private Transform m_haveGuildPoint;
    private Transform m_noGuildPoint;
    private UILabel m_guild1NameToday;
    private UILabel m_guild2NameToday;
    /// <summary>
    /// Each label's name is a DayOfWeek number as a string, with Sunday as 0. FillString and
    /// ShowSuccGuildResult compare against these names.
    /// </summary>
    private List<UILabel> m_weekOfLabelList = new List<UILabel>();
    #endregion

    /// <summary>
    /// Minutes since midnight for the sign-up window; through MinsToStr, 240 shows as 04:00 and
    /// 1080 as 18:00.
    /// </summary>
    private Int32 m_signBeginTimeToMins = 240;
    private Int32 m_signEndTimeToMins = 1080;

    /// <summary>
    /// Entry window in minutes since midnight, shown as 20:00 to 20:30. EventTimeTip's ranges
    /// assume it lies after the sign-up window.
    /// </summary>
    private Int32 m_enterBeginTimeToMins = 1200;
    private Int32 m_enterEndTimeToMins = 1230;

    #region 初始化

    void Awake()
    {
        Transform titleRoot = transform.Find("Anchor/Offset");
        m_closeBtn = titleRoot.Find("BtnPoint/Close_Button");
        m_explainBtn = titleRoot.Find("BtnPoint/ExplainBtn");
        m_signBtn = titleRoot.Find("EventPoint/BtnPoint/SignUpBtn");
        m_enterBtn = titleRoot.Find("EventPoint/BtnPoint/EnterBtn");

        m_eventPoint = titleRoot.Find("EventPoint");
        m_noEventPoint = titleRoot.Find("NoEventPoint");
        m_haveGuildPoint = m_eventPoint.Find("TextPoint/HaveGuild");
        m_noGuildPoint = m_eventPoint.Find("TextPoint/NoGuild");

        m_guild1NameToday = m_haveGuildPoint.Find("Guild1").GetComponent<UILabel>();
        m_guild2NameToday = m_haveGuildPoint.Find("Guild2").GetComponent<UILabel>();

        Transform dataRoot = titleRoot.Find("CardPoint/Panel/List");
        // A child's label is found under a descendant with the same name as the child itself, and
        // only children where a UILabel is found there are kept.
        for (int i = 0; i < dataRoot.childCount; i++)
        {
            Transform tf = dataRoot.GetChild(i);
            UILabel lab = tf.Find(tf.name).GetComponent<UILabel>();
            if (lab != null)
            {
                m_weekOfLabelList.Add(lab);
            }
        }


        // Must run after the week labels are collected, because it writes to them.
        FillString();

        UIEventListener.Get(m_closeBtn.gameObject).onClick += OnClick_Close;
        UIEventListener.Get(m_explainBtn.gameObject).onClick += OnClick_Explain;
        UIEventListener.Get(m_signBtn.gameObject).onClick += OnClick_Sign;
        UIEventListener.Get(m_enterBtn.gameObject).onClick += OnClick_Enter;
    }

    void FillString()
    {
        Transform titleRoot = transform.Find("Anchor/Offset");

        titleRoot.Find("Title/Title").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.GuildPVPTitle);
        Transform dataRoot = titleRoot.Find("CardPoint/Panel/List");
        dataRoot.Find("1/Describle").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.GuildPVPSignText);
        dataRoot.Find("2/Describle").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.GuildPVPSignText1);
        dataRoot.Find("3/Describle").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.GuildPVPSignText2);
        dataRoot.Find("4/Describle").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.GuildPVPSignText3);
        dataRoot.Find("5/Describle").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.GuildPVPSignText4);

        // Every weekday label starts with the default text, and today's card also turns on its
        // highlight background. ShowSuccGuildResult later overwrites the text of days that have a
        // winner.
        for (int i = 0; i < m_weekOfLabelList.Count; i++)
        {
            UILabel lab = m_weekOfLabelList[i];
            lab.text = TextManager.GetText_S(TextDef.GuildPVPConfirm);
            if (string.Compare(lab.name, ((Int32)GameTime.GetCurDateTime.DayOfWeek).ToString()) == 0)
            {
                lab.transform.parent.Find("Bg").gameObject.SetActive(true);
            }
        }
        m_explainBtn.Find("Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.MessageBoxPanel_HelpMessages);
        m_signBtn.Find("Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.GuildPVPSign);
        m_enterBtn.Find("Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.GuildPVPEnter);
        
        m_eventPoint.Find("TextPoint/Title").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.GuildPVPTitle1);
        m_eventPoint.Find("TextPoint/NoGuild/Tip").GetComponent<UILabel>().text =
            string.Format(TextManager.GetText_S(TextDef.GuildPVPSignText5), MinsToStr(m_signEndTimeToMins));
        
        m_noEventPoint.Find("TextPoint/Title").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.GuildPVPTitle2);
        m_noEventPoint.Find("TextPoint/Time").GetComponent<UILabel>().text = 
            string.Format(TextManager.GetText_S(TextDef.GuildPVPTitle3), MinsToStr(m_enterBeginTimeToMins), MinsToStr(m_enterEndTimeToMins));
        m_noEventPoint.Find("TextPoint/Tip").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.GuildPVPTitle4);

        EventTimeTip();
    }

    /// <summary>
    /// Picks the tip by where the current game time falls: in the sign-up window, between sign-up
    /// and entry, in the entry window, or anywhere else (before sign-up or after entry closes).
    /// Example: 19:00 is 1140 minutes, which lies in [1080, 1200), so the wait-for-entry tip is
    /// shown.
    /// </summary>
    private void EventTimeTip()
    {
        UILabel lab = m_eventPoint.Find("TextPoint/Time").GetComponent<UILabel>();
        string eventTips = string.Empty;
        DateTime date = GameTime.GetCurDateTime;
        UInt32 hour = (UInt32)date.Hour;
        UInt32 mins = (UInt32)date.Minute;
        Int32 totalMins = (Int32)(hour * 60 + mins);
        if (totalMins >= m_signBeginTimeToMins && totalMins < m_signEndTimeToMins)
        {
            eventTips = string.Format(TextManager.GetText_S(TextDef.GuildPVPTitle5), MinsToStr(m_signBeginTimeToMins), MinsToStr(m_signEndTimeToMins));
        }
        else if (totalMins >= m_signEndTimeToMins && totalMins < m_enterBeginTimeToMins)
        {
            eventTips = string.Format(TextManager.GetText_S(TextDef.GuildPVPTitle6), MinsToStr(m_signEndTimeToMins), MinsToStr(m_enterBeginTimeToMins));
        }
        else if (totalMins >= m_enterBeginTimeToMins && totalMins < m_enterEndTimeToMins)
        {
            eventTips = string.Format(TextManager.GetText_S(TextDef.GuildPVPEnterText1), MinsToStr(m_enterBeginTimeToMins), MinsToStr(m_enterEndTimeToMins));
        }
        else
        {
            eventTips = string.Format(TextManager.GetText_S(TextDef.GuildPVPEntertext2), MinsToStr(m_signBeginTimeToMins), MinsToStr(m_enterEndTimeToMins));
        }
        lab.text = eventTips;
    }

    /// <summary>
    /// Formats minutes since midnight as zero-padded HH:mm. For example, 1230 gives hour 20 and 30
    /// minutes, so "20:30", and 65 gives "01:05".
    /// </summary>
    private string MinsToStr(Int32 mins)
    {
        StringBuilder sb = StringUtils.newStringBuilder;
        Int32 hour = (Int32)Math.Floor((decimal)mins / 60);
        Int32 subMins = mins % 60;
        if (hour < 10) { sb.Append("0"); }
        sb.Append(hour);
        sb.Append(":");
        if (subMins < 10) { sb.Append("0"); }
        sb.Append(subMins);
        return sb.ToString();
    }

    #endregion

    #region UIEventListener

    private void OnClick_Close(GameObject go)
    {
        CloseSelf();
    }

    private void OnClick_Sign(GameObject go)
    {
        Network.Messages.U2GS_ApplyGuildBattle signMsg = new Network.Messages.U2GS_ApplyGuildBattle();
        Networker.Instance.SendMessage(signMsg);
    }

    private void OnClick_Enter(GameObject go)
    {
        Network.Messages.U2GS_RequestEnterGuildBattle enterMsg = new Network.Messages.U2GS_RequestEnterGuildBattle();
        Networker.Instance.SendMessage(enterMsg);
    }

    /// <summary>
    /// Shows the help text as a low-priority system message, then left-aligns its text widget if a
    /// message box is found.
    /// </summary>
    private void OnClick_Explain(GameObject go)
    {
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.GuildPVPExplain), null, null, 0, MsgPriority.Low, true);
        MessageBoxPanel mbp = Singleton<Common.UIManager>.Instance.FindUISceneByType<MessageBoxPanel>();
        if (mbp != null)
        {
            mbp.transform.Find("Anchor/Offset/InformationText/Text").GetComponent<UIWidget>().pivot = UIWidget.Pivot.Left;
        }
    }
    #endregion
    
    public void CloseSelf()
    {
        Singleton<Common.UIManager>.Instance.CloseScene(this, true);
    }

    #region 收到排行榜

    public void ReceiveAllResult(GS2U_GuildBattleList msg)
    {
        if (msg != null)
        {
            ShowResult(msg.m_lists);
        }
    }
    
    /// <summary>
    /// On Saturday and Sunday only the no-event section is shown, and the list is ignored.
    /// </summary>
    private void ShowResult(List<GuildBattle> battleList)
    {
        if (GuildPVPLogic.IsTodayOpen())
        {
            IsShowTodayEvent(true);
            ShowWeekAndTodayGuildPVP(battleList);
        }
        else
        {
            IsShowTodayEvent(false);
        }
    }

    private void IsShowTodayEvent(bool isShow)
    {
        m_eventPoint.gameObject.SetActive(isShow);
        m_noEventPoint.gameObject.SetActive(!isShow);
    }

    /// <summary>
    /// Today's pairing section starts hidden and is shown only if a list entry's weekday matches
    /// today. Any entry with a non-zero winner ID marks its weekday label with a name: guild 1's
    /// name if it is the winner, otherwise guild 2's.
    /// </summary>
    private void ShowWeekAndTodayGuildPVP(List<GuildBattle> battleList)
    {
        IsShowTodayGuild(false);

        bool bIsToday = false;
        if (battleList != null)
        {
            for (Int32 i = 0; i < battleList.Count; i++)
            {
                GuildBattle report = battleList[i];
                if (report.m_weekday == (int)GameTime.GetCurDateTime.DayOfWeek)
                {
                    bIsToday = true;
                    IsShowTodayGuild(true);
                    FillTodayGuildName(report.m_guildName1, report.m_guildName2);
                }
                if (report.m_win_GuildID != 0)
                {
                    ShowSuccGuildResult(report.m_weekday, 
                        report.m_win_GuildID != report.m_guildID1 ? report.m_guildName2 : report.m_guildName1);
                }
            }
        }
        DateTime date = GameTime.GetCurDateTime;
        Int32 hour = date.Hour;
        Int32 mins = date.Minute;
        Int32 totalMins = hour * 60 + mins;
        // With no pairing today, the event section is swapped for the no-event section from just
        // after sign-up closes until entry closes. The bounds are strict, so exactly 18:00 and
        // exactly 20:30 keep the event section.
        if (!bIsToday && totalMins > m_signEndTimeToMins && totalMins < m_enterEndTimeToMins)
        {
            IsShowTodayEvent(false);
        }
    }

    private void IsShowTodayGuild(bool isShow)
    {
        m_haveGuildPoint.gameObject.SetActive(isShow);
        m_noGuildPoint.gameObject.SetActive(!isShow);
    }
    
    /// <summary>
    /// When both names are present, the longer name goes to the second label and the other to the
    /// first; on equal length the given order is kept. Otherwise both are shown in the order given.
    /// For example, "Ab" and "A" show as "A" then "Ab".
    /// </summary>
    private void FillTodayGuildName(string name1, string name2)
    {
        string red = name1;
        string blue = name2;
        if (!string.IsNullOrEmpty(name1) && !string.IsNullOrEmpty(name2))
        {
            blue = name1.Length <= name2.Length ? name2 : name1;
            if (name1.Length > name2.Length)
            {
                blue = name1;
                red = name2;
            }
            else
            {
                red = name1;
                blue = name2;
            }
        }
        m_guild1NameToday.text = red;
        m_guild2NameToday.text = blue;
    }


    /// <summary>
    /// Only the first label whose name equals the weekday number is changed: its text becomes the
    /// winner's name and it is tinted orange.
    /// </summary>
    private void ShowSuccGuildResult(Int32 weekday, string name)
    {
        if (m_weekOfLabelList != null)
        {
            for (Int32 i = 0; i < m_weekOfLabelList.Count; i++)
            {
                UILabel lab = m_weekOfLabelList[i];
                if (string.Compare(lab.name, weekday.ToString()) == 0)
                {
                    lab.text = name;
                    lab.color = new Color(1f, 0.4f, 0f);
                    break;
                }
            }
        }
    }
    #endregion
}

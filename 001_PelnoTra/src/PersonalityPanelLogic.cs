/*
 * Holds the local player's profile data: praise count, tags, impressions, four base-info texts,
 * the assembled avatar photo and the time window in which avatar and background changes are
 * blocked. Server messages fill it through PersonalityInit and InitLoadingPhoto, and result
 * handlers commit values that were staged earlier through the SetReading methods or
 * m_readingBaseInfo. Most handlers change the lists first and then pass the same index or item to
 * PersonalityPanel if it is open, so the panel and the data keep matching positions.
 * EnterToLoginInitData must run before waitingHour means anything, because only ReadConf sets the
 * blocking length.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Network.Messages;
using Database;
using Locale;


public class PersonalityPanelLogic
{
    /// <summary>
    /// Cap on own tags, checked by IsCanTagSelf and again by AddTagResult.
    /// </summary>
    private const int m_tagNumMax = 12;
    private const int m_impressionsNumMax = 50;
    

    /// <summary>
    /// Minute thresholds that FriendsImpressDetail uses to choose the elapsed-time text for an
    /// impression.
    /// </summary>
    private const uint m_oneHourMinutes = 60;     //1小时==60分钟
    private const uint m_oneDayMinutes = 1440;    //1天==1440分钟
    private const uint m_oneWeekMinutes = 10080;   // 24*60*7=10080    // 1周
    private const uint m_oneMonthMinutes = 43200;  // 24*60*30=43200   //1个月
    private const uint m_oneYearMinutes = 15678000; //1年
    private const int m_oneMinutesOfSeconds = 60;
    /// <summary>
    /// Filled only by ReadConf and reset to 0 by ClearData, so waitingHour is always 0 until
    /// configuration has been read.
    /// </summary>
    private int m_confEffectiveHour;    //头像与背景 禁止时间配置表 单位(小时)
    #region 头像

    private byte[] m_picData = null;  //为头像数据
    public int impressionsNumMax
    {
        get
        {
            return m_impressionsNumMax;
        }
    }

    public static int picMaxLength = 4000000; //头像最大字节数
    public static int picEveryMaxLength = 10000;  //头像每个部分最大字节数

    #endregion


    #region 赞

    private uint m_praiseNum = 0;
    public uint praiseNum { get { return m_praiseNum; } }

    #endregion

    #region 气泡标签

    private List<string> m_tags = null;
    public List<string> tags { get { return m_tags; } }
    public byte[] picData { get { return m_picData; } }

    #endregion

    /// <summary>
    /// Staged values. SetReadingPicData and SetReadingTagStr store them, and UpLoadingPhotoResult
    /// and AddTagResult copy them into the live data only when the server reports success.
    /// </summary>
    private byte[] m_readingPicData = null;
    private string m_readingTag = null;
    /// <summary>
    /// Treated as seconds, since waitingHour divides the difference from server time by 3600.
    /// </summary>
    private ulong m_beginWaitingTime = 0; //禁止改头像/背景的开始时间
    private int m_waitingHour = 0;
    /// <summary>
    /// Remaining blocked hours, counted down from m_confEffectiveHour. Example: with 24 configured
    /// and 5 hours (18000 s) passed, hour is 5 and 19 is returned. Once the elapsed hours reach the
    /// configured value, m_beginWaitingTime is reset to 0, so later reads return 0 without
    /// recomputing.
    /// </summary>
    public int waitingHour
    {
        get
        {
            if (m_beginWaitingTime > 0)
            {
                int hour = (int)(Math.Floor((float)(GameTime.GetCurServeTime - m_beginWaitingTime) / 3600));

                // Clamps a negative elapsed time, such as a start time ahead of server time, to
                // zero.
                if (hour < 0)
                {
                    hour = 0;
                }

                if (m_confEffectiveHour <= hour)
                {
                    m_waitingHour = 0;
                    m_beginWaitingTime = 0;
                }
                else
                {
                    m_waitingHour = m_confEffectiveHour - hour;
                }
            }
            else
            {
                m_waitingHour = 0;
            }
            return m_waitingHour;
        }
    }

    #region 基本信息


    /// <summary>
    /// Index order is shared with m_readingBaseInfo and with the 1-based type in BaseInfoChange.
    /// </summary>
    private string[] m_baseInfo = new string[4];  //[0]为生日 [1]为地点 [2]星座 [3]个性签名
    public string[] m_readingBaseInfo = new string[4];  // [0]为生日  [1]为地点  [2]为星座  [3]个性签名.
    public string[] baseInfo
    {
        get { return m_baseInfo; }
    }

    #endregion

    #region 印象

    private List<ImpressionInfo> m_impressions = new List<ImpressionInfo>();  //印象数据
    public List<ImpressionInfo> impressions { get { return m_impressions; } }

    #endregion


    #region 初始化

    /// <summary>
    /// One slot per photo section, indexed by section index. A null slot means that chunk has not
    /// arrived yet.
    /// </summary>
    private List<byte>[] m_sectionPic = null;

    /// <summary>
    ///  进入两个玩家数据 都存储在此个类中
    /// </summary>
    public void EnterToLoginInitData()
    {
        // ClearData zeroes m_confEffectiveHour, so ReadConf has to run after it.
        ClearData();

        ReadConf();
    }

    void ReadConf()
    {
        GlobalSetup forbiddenHour = GlobalSetup.Get("banned"); //背景、头像 更改禁止时间配置表
        if (forbiddenHour != null)
        {
            // The first parameter of the "banned" entry is the blocking length in hours. If the
            // entry is missing, the value stays 0.
            m_confEffectiveHour = forbiddenHour.setpara.Get<int>(0);
        }
    }

    public void BackToLoginClearData()
    {
        ClearData();
    }

    void ClearData()
    {
        m_sectionPic = null;
        m_picData = null;
        m_praiseNum = 0;
        m_tags = null;

        if (m_impressions != null)
        {
            m_impressions.Clear();
        }

        m_readingPicData = null;
        m_readingTag = null;

        for (int i = 0; i < m_baseInfo.Length; i++)
        {
            m_baseInfo[i] = null;
        }

        for (int i = 0; i < m_readingBaseInfo.Length; i++)
        {
            m_readingBaseInfo[i] = null;
        }

        m_beginWaitingTime = 0;
        m_waitingHour = 0;
        m_confEffectiveHour = 0;
    }

    #endregion


    #region 逻辑功能
    /// <summary>
    /// 检查自己是否 可以添加标签
    /// 先检查是否上限，如果已经达到标签上限，则返回false，界面提示 已经达到标签个数上限
    /// </summary>
    public bool IsCanTagSelf()
    {
        // A null tag list counts as zero tags.
        if (m_tags == null || m_tags.Count < m_tagNumMax)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Numbers each string by its position, so uids run from 0 in list order. Returns null for a
    /// null or empty list.
    /// </summary>
    public static List<ImpressionInfo> StringToImpressionInfo(List<string> str)
    {
        List<ImpressionInfo> impres = null;
        if (str != null && str.Count > 0)
        {
            impres = new List<ImpressionInfo>();
            for (int i = 0; i < str.Count; i++)
            {
                ImpressionInfo impression = new ImpressionInfo();
                impression.m_uid = (ushort)i;
                impression.m_impression = str[i];
                impres.Add(impression);
            }
        }
        if (impres != null)
        {
            impres.TrimExcess();
        }
        return impres;
    }
    /// <summary>
    /// Returns null for a null or empty string instead of an empty impression.
    /// </summary>
    public static ImpressionInfo StringToImpressionInfo(string str, int index)
    {
        ImpressionInfo impression = null;
        if (str != null && !string.IsNullOrEmpty(str))
        {
            impression = new ImpressionInfo();
            impression.m_uid = (ushort)index;
            impression.m_impression = str;
        }
        return impression;
    }
    /// <summary>
    /// 查看某个印象 详细信息
    /// </summary>
    public string FriendsImpressDetail(uint uid)
    {
        string detail = null;
        string preFix = TextManager.GetText_S(TextDef.Impression_Anonymous);
        string name = null;
        uint passMinutes = 0;

        if (m_impressions != null)
        {
            for (int i = 0; i < m_impressions.Count; i++)
            {
                if (m_impressions[i].m_uid == uid)
                {
                    name = m_impressions[i].m_impression;
                    // m_time is compared in minutes, so server seconds are divided by 60. A
                    // negative difference is clamped to 0 on the next line.
                    int value = (int)((uint)(GameTime.GetCurServeTime / 60) - m_impressions[i].m_time);
                    passMinutes = (uint)((value <= 0) ? 0 : value);

                    FriendInfo info = Singleton<FriendsManager>.Instance.GetFriendInfo(m_impressions[i].m_friendID);
                    if (info != null)
                    {
                        preFix = info.m_friendName;
                    }
                    break;
                }
            }
        }
        if (passMinutes < m_oneHourMinutes)
        {
            detail = string.Format(TextManager.GetText_S(TextDef.Impression_Detail), preFix, TextManager.GetText_S(TextDef.Time_WithinHour), name);
        }
        else if (passMinutes >= m_oneHourMinutes && passMinutes < m_oneDayMinutes)
        {
            detail = string.Format(TextManager.GetText_S(TextDef.Impression_Detail), preFix, TextManager.GetText_S(TextDef.Time_WithinDay), name);
        }
        else if (passMinutes >= m_oneDayMinutes && passMinutes < m_oneWeekMinutes)
        {
            detail = string.Format(TextManager.GetText_S(TextDef.Impression_Detail), preFix, TextManager.GetText_S(TextDef.Time_WithinWeek), name);
        }
        else if (passMinutes >= m_oneWeekMinutes && passMinutes < m_oneMonthMinutes)
        {
            detail = string.Format(TextManager.GetText_S(TextDef.Impression_Detail), preFix, TextManager.GetText_S(TextDef.Time_WithinMonth), name);
        }
        else if (passMinutes >= m_oneMonthMinutes && passMinutes < m_oneYearMinutes)
        {
            detail = string.Format(TextManager.GetText_S(TextDef.Impression_Detail), preFix, TextManager.GetText_S(TextDef.Time_WithinYear), name);
        }
        else if (passMinutes >= m_oneYearMinutes)
        {
            detail = string.Format(TextManager.GetText_S(TextDef.Impression_Detail), preFix, TextManager.GetText_S(TextDef.Time_OverYear), name);
        }

        return detail;
    }

    #endregion


    #region 收到消息处理

    public void PersonalityInit(GS2U_SendPlayerPersonalityInfo msg)
    {
        m_praiseNum = msg.m_praiseNum;
        // The list from the message is kept by reference, and its entries are trimmed and
        // word-filtered in place.
        m_tags = msg.m_tags;

        if (m_tags != null)
        {
            for (int i = 0; i < m_tags.Count; i++)
            {
                if (!string.IsNullOrEmpty(m_tags[i]))
                {
                    m_tags[i] = m_tags[i].Trim();
                }
                m_tags[i] = WordFilter.ReplaceKeyWords(m_tags[i], TFilterType.Normal);
            }
        }

        // Impressions are trimmed and filtered inside the message objects before the message list
        // itself becomes m_impressions.
        if (msg.m_impressions != null)
        {
            for (int i = 0; i < msg.m_impressions.Count; i++)
            {
                if (!string.IsNullOrEmpty(msg.m_impressions[i].m_impression))
                {
                    msg.m_impressions[i].m_impression = msg.m_impressions[i].m_impression.Trim();
                }
                msg.m_impressions[i].m_impression = WordFilter.ReplaceKeyWords(msg.m_impressions[i].m_impression, TFilterType.Normal);
            }
        }
        m_impressions = msg.m_impressions;

        //生日                //地点               //星座                   //个性
        if (!string.IsNullOrEmpty(msg.m_birthday))
        {
            msg.m_birthday = msg.m_birthday.Trim();
        }
        if (!string.IsNullOrEmpty(msg.m_location))
        {
            msg.m_location = msg.m_location.Trim();
        }
        if (!string.IsNullOrEmpty(msg.m_starSign))
        {
            msg.m_starSign = msg.m_starSign.Trim();
        }
        if (!string.IsNullOrEmpty(msg.m_sign))
        {
            msg.m_sign = msg.m_sign.Trim();
        }
        m_baseInfo[0] = WordFilter.ReplaceKeyWords(msg.m_birthday, TFilterType.Normal);
        m_baseInfo[1] = WordFilter.ReplaceKeyWords(msg.m_location, TFilterType.Normal);
        m_baseInfo[2] = WordFilter.ReplaceKeyWords(msg.m_starSign, TFilterType.Normal);
        m_baseInfo[3] = WordFilter.ReplaceKeyWords(msg.m_sign, TFilterType.Normal);

        // The forbidden time sent by the server becomes the start of the blocking window read by
        // waitingHour.
        m_beginWaitingTime = msg.m_forbiddenTime;
    }

    public void InitLoadingPhoto(UpLoadingPhoto msg)
    {
        // A non-positive section count discards any partly received photo.
        if (msg.m_sectionNum <= 0)
        {
            m_sectionPic = null;
            return;
        }

        // The section array is kept between messages only while the section count stays the same
        // and the photo is not complete, so chunks arrive one message at a time. A different count
        // starts a new empty array and drops the chunks already received.
        if (m_sectionPic == null || m_sectionPic.Length != msg.m_sectionNum)
        {
            m_sectionPic = new List<byte>[msg.m_sectionNum];
        }

        // LinkPhotoData returns null while sections are missing, so m_picData, and with it
        // hasPhoto, reads null until the last chunk arrives. The section array is released once
        // the photo is whole.
        m_picData = LinkPhotoData(m_sectionPic, msg);
        if (m_picData != null)
        {
            m_sectionPic = null;
        }
    }

    /// <summary>
    /// Stores the chunk in its slot, then joins all slots in index order once none is null.
    /// Example: three sections that arrive as 2, 0, 1 produce a result only on the third call, as
    /// bytes of 0, then 1, then 2. An out-of-range index is ignored, but completeness is still
    /// checked.
    /// </summary>
    public static byte[] LinkPhotoData(List<byte>[] sectionPic, UpLoadingPhoto msg)
    {
        byte[] picData = null;

        if (sectionPic != null && msg != null)
        {
            if (msg.m_sectionIndex >= 0 && msg.m_sectionIndex < sectionPic.Length)
            {
                sectionPic[msg.m_sectionIndex] = msg.m_data;
            }

            if (CheckPhotoComplete(sectionPic))
            {
                List<byte> data = new List<byte>();
                for (int i = 0; i < sectionPic.Length; i++)
                {
                    data.AddRange(sectionPic[i]);
                }
                picData = data.ToArray();
            }
        }

        return picData;
    }

    /// <summary>
    /// An empty array counts as complete, because the loop never finds a null slot.
    /// </summary>
    public static bool CheckPhotoComplete(List<byte>[] sectionPic)
    {
        bool isComplete = false;
        if (sectionPic != null)
        {
            isComplete = true;
            for (int i = 0; i < sectionPic.Length; i++)
            {
                if (sectionPic[i] == null)
                {
                    isComplete = false;
                    break;
                }
            }
        }

        return isComplete;
    }


    /// <summary>
    /// On failure, or with nothing staged, the current photo is left as it is. The staged data is
    /// not cleared here.
    /// </summary>
    public void UpLoadingPhotoResult(bool result)
    {
        if (result && m_readingPicData != null)
        {
            m_picData = m_readingPicData;
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Personality_PhotoUploaded), null, null, 0, MsgPriority.Low, true);
        }
    }

    /// <summary>
    /// type is 1-based: 1 birthday, 2 location, 3 star sign, 4 signature. Any other value is
    /// ignored. The new text comes from the public m_readingBaseInfo, which must be filled before
    /// this is called.
    /// </summary>
    public void BaseInfoChange(int type)
    {
        if (type - 1 < m_baseInfo.Length && type - 1 >= 0)
        {
            m_baseInfo[type - 1] = m_readingBaseInfo[type - 1];
        }
    }

    /// <summary>
    /// Increments locally and then pushes the new count to both panels that show it, when they are
    /// open.
    /// </summary>
    public void ChangePraiseNum()
    {
        ++m_praiseNum;
        PersonalityPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetPersonalityPanel();
        if (panel != null)
        {
            panel.PaiseNum(m_praiseNum);
        }

        //通知自己王声望详情界面 我被赞的个数
        KingAttributePanel kingPanel = Singleton<SinglePanelMgr>.Instance.TryGetKingAttributePanel;
        if (kingPanel != null)
        {
            kingPanel.PaiseNum(m_praiseNum);
        }
    }

    /// <summary>
    /// The panel is given the same index that was removed from m_tags, which keeps both in step.
    /// </summary>
    public void DeleteTag(int index)
    {
        if (m_tags != null && m_tags.Count > index && index >= 0)
        {
            m_tags.RemoveAt(index);
            PersonalityPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetPersonalityPanel();
            if (panel != null)
            {
                panel.DeleteTags(TagType.Tag, index);
            }
        }
    }

    public void DeleteImpression(uint uid)//server uid
    {
        // FindIndexFromUID returns -1 for an unknown uid, which fails the index >= 0 check, so
        // nothing is removed.
        int index = FindIndexFromUID(uid);
        if (m_impressions != null && m_impressions.Count > index && index >= 0)
        {
            m_impressions.RemoveAt(index);
            PersonalityPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetPersonalityPanel();
            if (panel != null)
            {
                panel.DeleteTags(TagType.Impression, index);
            }
        }
    }

    public void SetWaitingTime(ulong value)
    {
        m_beginWaitingTime = value;
    }


    /// <summary>
    /// Linear search by uid. The first match wins, and -1 is returned if there is no match or no
    /// list.
    /// </summary>
    int FindIndexFromUID(uint uid)
    {
        int index = -1;
        if (m_impressions != null)
        {
            for (int i = 0; i < m_impressions.Count; i++)
            {
                if (m_impressions[i].m_uid == uid)
                {
                    index = i;
                    break;
                }
            }
        }

        return index;
    }

    public void SetReadingPicData(byte[] data)
    {
        m_readingPicData = data;
    }
    public void SetReadingTagStr(string tag)
    {
        m_readingTag = tag;
    }

    #endregion


    #region 增加 标签  印象


    /// <summary>
    /// 添加标签返回 该类负责更新自己 关照数据管理 其他再由panel处理
    /// </summary>
    public void AddTagResult(bool result)
    {
        // Silently does nothing when the tag cap is reached, even if the server reports success.
        if (result && !string.IsNullOrEmpty(m_readingTag))
        {
            if (m_tags == null)
            {
                m_tags = new List<string>();
            }
            if (m_tags.Count < m_tagNumMax)
            {
                // New tags go to the front. The panel gets an ImpressionInfo with uid 0 that wraps
                // the tag text.
                m_tags = AddvalueAtListFirst<string>(m_tags, m_readingTag);

                PersonalityPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetPersonalityPanel(); //更新界面 如果界面打开的话
                if (panel != null)
                {
                    panel.AddTags(TagType.Tag, StringToImpressionInfo(m_readingTag, 0));
                }
            }
        }
    }

    public void AddImpressionToMe(GS2U_GainImpression msg)
    {
        if (m_impressions == null)
        {
            m_impressions = new List<ImpressionInfo>();
        }

        PersonalityPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetPersonalityPanel(); //更新界面 如果界面打开的话
        // New impressions go to the front, so the last one is the oldest. Removing it before
        // adding keeps the count at 50 or below, and the panel deletion happens before the
        // insertion so its indices match the list.
        if (m_impressions.Count >= m_impressionsNumMax) //超过印象上限则，删除最后印象
        {
            int lastIndex = m_impressions.Count - 1;
            m_impressions.RemoveAt(lastIndex);
            if (panel != null)
            {
                panel.DeleteTags(TagType.Impression, lastIndex); //另一个面板更新
            }
        }

        // Only word-filtered here. Unlike PersonalityInit, it is not trimmed.
        msg.m_impression.m_impression = WordFilter.ReplaceKeyWords(msg.m_impression.m_impression, TFilterType.Normal);
        m_impressions = AddvalueAtListFirst<ImpressionInfo>(m_impressions, msg.m_impression);
        if (panel != null)
        {
            panel.AddTags(TagType.Impression, msg.m_impression);
        }
    }

    /// <summary>
    /// Builds a new list with value first and then the old items in order. Example: [a, b] with c
    /// gives [c, a, b]. The input list is left unchanged, and a null list gives null.
    /// </summary>
    public static List<T> AddvalueAtListFirst<T>(List<T> list, T value)
    {
        List<T> resultList = null;
        if (list != null)
        {
            resultList = new List<T>();
            resultList.Add(value);
            for (int i = 0; i < list.Count; i++)
            {
                resultList.Add(list[i]);
            }
        }

        return resultList;
    }
    #endregion

    #region 每帧执行功能
    /// <summary>
    /// Has no body, so per-frame calls currently do nothing.
    /// </summary>
    public void Tick(float delatime)
    {
    }
    #endregion

    #region 照片初始化和选取

    /// <summary>
    /// Forwards the picked file to the panel only when it equals the device's photoPath exactly, as
    /// judged by string.Compare returning 0.
    /// </summary>
    static public void GetPictureDoneFromLocal(string filePath)
    {
        if (!string.IsNullOrEmpty(filePath))
        {
            if (string.Compare(PlatformHelper.DevicesOperator.photoPath, filePath) == 0)
            {
                PersonalityPanel panel = Singleton<SinglePanelMgr>.Instance.TryGetPersonalityPanel();
                if (panel != null)
                {
                    panel.GetPictureDone(filePath);
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Reads the shared instance held by PanelLogicManager. It is true only after a full photo has
    /// been assembled or a successful upload has been committed.
    /// </summary>
    static public bool hasPhoto { get { return Singleton<PanelLogicManager>.Instance.personalityPanelLogic.picData != null; } }
}

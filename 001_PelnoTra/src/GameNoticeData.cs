/*
 * Keeps the game's notice state: the login notice taken from downloaded JSON, panel notice
 * responses keyed by type, and timed marquee notices held in a "once" table and a "repeat" table.
 * Each of those two tables has a sorted ID list beside it. Incoming NoticeInfo lists go through
 * SetNoticeData, which either shows a notice at once (only in WorldState) or stores a PlayStruct
 * that starts at Time.time plus a delay. A hidden, persistent GameNoticeDataTicker built in the
 * constructor checks the tables on a Clocks timer while in WorldState. It plays and drops once
 * notices, and replays repeat notices on interval boundaries until their duration ends. The stored
 * IDs also give a joined ID string and its lowercase MD5.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Network.Messages;
using Common;
using Database;
using SimpleJSON;
using Common.CommonHelper;
using Common.GameManager;

#region 公告数据
#endregion

/// <summary>
///  公告数据类
/// </summary>
public class GameNoticeData : Singleton<GameNoticeData>
{    
    #region 类型
    /// <summary>
    /// 接收公告类型
    /// </summary>
    public enum NoticeResponseType
    {
        /// <summary>
        /// Values are cast to byte and used as keys into noticeLists_GS by NoticeIDListMD5_Panel.
        /// </summary>
        GameUpdate  = 1,
        GameEvent   = 2,
    }

    /// <summary>
    /// 游戏开始弹请求公告之json数据
    /// </summary>
    public enum LoginNoticeTypeEnum
    {
        /// <summary>
        /// The member names are used as JSON keys through ToString() in
        /// ReadDownLoadedLoginNoticeText, so renaming a member changes the key that is looked up;
        /// only error_code and data are read there.
        /// </summary>
        error_code,     //错误码
        message,        //信息说明
        data,           //数据
    }
    /// <summary>
    /// 游戏开始弹请求公告之data数据细分
    /// </summary>
    public enum LoginNoticeType
    {
        /// <summary>
        /// These names are also JSON keys via ToString(); ReadDownLoadedLoginNoticeText reads type,
        /// mode, status and content from each entry of the data array.
        /// </summary>
        type,            //类型
        version,         //版本
        mode,            //模式
        link,            //跳转地址
        content,         //公告内容
        start_time,      //公告开始时间
        end_time,        //公告结束时间
        status,          //是否展示
        game,            //游戏名
        fgi,             //游戏图标
        sort,            //顺序
    }
    #endregion

    #region 游戏开始获取之公告数据请求    
    /// <summary>
    /// 游戏开始请求公告地址
    /// </summary>
    public const string gameNoticePostAddress = "http://notice.example/";
    /// <summary>
    /// 游戏开始请求公告post数据之绑定client_id值
    /// </summary>
    public const string gameNoticeClientIDPost = "client_id";
    /// <summary>
    /// 游戏开始请求公告post数据之绑定请求类型值
    /// </summary>
    public const string gameNoticeTypePost = "type";
    /// <summary>
    /// 游戏开始请求公告post数据之请求类型值(登陆请求类型)
    /// </summary>
    public const string gameNoticeTypeLogin = "login";
    /// <summary>
    /// 公告，请求成功错误码值
    /// </summary>
    public const string gameNoticeListErrorCode = "P1111";
    /// <summary>
    /// 公告，请求JSON错误码
    /// </summary>
    public const string gameNoticeList_error_code = "error_code";
    /// <summary>
    /// 公告，请求JSON数据内容
    /// </summary>
    public const string gameNoticeList_data = "data";
    /// <summary>
    /// 公告，请求成功错误码值,登陆值
    /// </summary>
    public const string gameNoticeList_type = "login";
    /// <summary>
    /// 公告，“text”,文本模式
    /// </summary>
    public const string gameNoticeList_mode = "text";
    /// <summary>
    /// 公告，“show”,正常展示
    /// </summary>
    public const string gameNoticeList_status = "show";
    #endregion

    #region 游戏开始弹公告数据   
    /// <summary>
    /// 游戏开始公告数据,公告地址Node
    /// </summary>
    public static readonly string startGameNoticeNodeName = "notice";
    /// <summary>
    /// 公告锁
    /// </summary>
    public static object noticeLocker = new object();
    /// <summary>
    /// 游戏开始公告
    /// </summary>
    private static string m_noticeMessage = string.Empty;
    /// <summary>
    /// 游戏开始公告属性
    /// </summary>
    public static string noticeMessage
    {
        // Getter and setter lock the same noticeLocker, so a read never runs while a write is in
        // progress.
        get
        {
            lock (noticeLocker)
            {
                return m_noticeMessage;
            }
        }

        set
        {
            lock (noticeLocker)
            {
                m_noticeMessage = value;
            }
        }
    }
    /// <summary>
    /// 游戏开始公告字符串
    /// </summary>
    private static string _startGameNoticeMessage;
    /// <summary>
    /// 游戏开始公告字符串属性
    /// </summary>
    public static string startGameNoticeMessage
    {
        get
        {
            return _startGameNoticeMessage;
        }

        // The setter stores the output of ServerStrings.ParseNotice, not the raw value, so the
        // getter returns processed text and the unparsed string is not kept.
        set
        {
            _startGameNoticeMessage = ServerStrings.ParseNotice(value);
        }
    }
    #endregion
    
    #region 游戏中获取之一般公告数据    
    /// <summary>
    /// 一般公告游戏内内存数据
    /// </summary>
    public class PlayStruct
    {
        /// <summary>
        /// 公告信息包体
        /// </summary>
        public NoticeInfo       noticeInfo;

        /// <summary>
        /// 公告包体开始时间
        /// </summary>
        public float            startTmie;

        /// <summary>
        /// 循环公告下次播放时间
        /// </summary>
        public float            nextPlayTime;
    }
    /// <summary>
    /// Maps notice id to its schedule. Each dictionary has a matching ID list below, and the add
    /// and remove helpers keep each pair in step.
    /// </summary>
    public Dictionary<long, PlayStruct>  notices_once_LS = new Dictionary<long, PlayStruct>();
    public Dictionary<long, PlayStruct>  notices_repeat_LS = new Dictionary<long, PlayStruct>();

    /// <summary>
    /// Mirror the dictionary keys in ascending order; the ticker walks these lists, not the
    /// dictionaries, so they set the order in which due notices play.
    /// </summary>
    public List<long>                    noticeIDList_once_LS = new List<long>();
    public List<long>                    noticeIDList_repeat_LS = new List<long>();

    private GameNoticeDataTicker m_ticker = null;       // 计时器

    public GameNoticeData()
    {
        //初始化TICKER
        {
            // The ticker component sits on a new GameObject marked DontDestroyOnLoad, so it
            // survives scene loads and checks continue across scenes; HideInHierarchy only hides
            // it from the hierarchy view.
            if (m_ticker == null)
            {
                GameObject go = new GameObject();
                go.name = "GameNoticeTicker";
                GameObject.DontDestroyOnLoad(go);
                go.hideFlags = HideFlags.HideInHierarchy;
                m_ticker = go.AddComponent<GameNoticeDataTicker>();

                if (m_ticker != null)
                {
                    // StartTicker sets the flag that Update needs; without this call the ticker
                    // never checks any notices.
                    m_ticker.StartTicker();
                }
            }
        }
    }

    /// <summary>
    /// 获取公告里的ID列表MD5
    /// </summary>
    /// <returns></returns>
    public string NoticeIDListMD5_Normal()
    {
        string strIDs = GetIDList_Normal();

        // With no stored IDs the string is empty and is not hashed, so the caller gets
        // string.Empty rather than the MD5 of an empty string.
        if (!string.IsNullOrEmpty(strIDs))
        {
            return StringUtils.ConvertToMd5(strIDs).ToLower();
        }

        return string.Empty;
    }

    /// <summary>
    /// With the default empty separator the IDs are joined with nothing between them: ids 5 and 12
    /// give "512", and with "," they give "5,12," with a trailing separator. An id present in both
    /// tables appears twice.
    /// </summary>
    public string GetIDList_Normal(string comma = "")
    {
        string strIDs = string.Empty;
        List<long> listIDs = GetCombinedList_Normal();

        if (listIDs != null)
        {
            for (int index = 0; index < listIDs.Count; index++)
            {
                strIDs += listIDs[index].ToString() + comma;
            }
        }

        return strIDs;
    }

    #endregion

    #region 游戏中获取之一般公告数据    
   
    /// <summary>
    ///  panel服务器 公告
    /// </summary>
    public Dictionary<byte, GS2U_XmlNoticeResponse> noticeLists_GS = new Dictionary<byte, GS2U_XmlNoticeResponse>();

    /// <summary>
    /// 获取公告里的ID列表MD5
    /// </summary>
    /// <returns></returns>
    public string NoticeIDListMD5_Panel(NoticeResponseType type)
    {
        string strIDListMD5 = string.Empty;

        GS2U_XmlNoticeResponse data = null;

        // Returns the m_sign of the response stored for that type; if nothing is stored, or the
        // stored value is null, the result is an empty string.
        if (noticeLists_GS != null && noticeLists_GS.TryGetValue((byte)type, out data))
        {
            if (data != null)
            {
                strIDListMD5 = data.m_sign;
            }
        }

        return strIDListMD5;
    }

    #endregion

    #region 公告数据配置操作

    /// <summary>
    /// 制造将要存放到内存中的公告数据(配置)
    /// </summary>
    /// <param name="info"></param>
    /// <returns></returns>
    private PlayStruct MakeStruct(NoticeInfo info)
   {
       // If Time.time is 100 and m_afterSecondStart is 30, the notice starts at 130. nextPlayTime
       // starts equal to it, so a repeat notice first plays at the first tick at or after 130.
       PlayStruct returnValue   = new PlayStruct();
       returnValue.noticeInfo   = info;
       returnValue.startTmie    = Time.time + info.m_afterSecondStart;
       returnValue.nextPlayTime = returnValue.startTmie;
    
       return returnValue;
   }    

    /// <summary>
    /// 播放一个公告消息
    /// </summary>
    /// <param name="noticeInfo"></param>
    public void AnnounceNotice(NoticeInfo noticeInfo)
    {
        // The parsed text is written back into the NoticeInfo itself, so a repeat notice reuses
        // this object and ParseNotice runs again on already-parsed content at each play.
        noticeInfo.m_content = ServerStrings.ParseNotice(noticeInfo.m_content);
        #region 公告进入走马灯                
        // m_pos 0 shows the text as is; 1 and 2 both pass it through the colour wrapper first; any
        // other value shows nothing.
        if (noticeInfo.m_pos == 0)
        {
            SinglePanelMgr.Instance.MarqueeShow(noticeInfo.m_content.ToString());
        }
        if (noticeInfo.m_pos == 1)
        {
            SinglePanelMgr.Instance.MarqueeShow(StrAddColorForLabel(noticeInfo.m_content.ToString(), noticeInfo.m_color));
        }           
        if (noticeInfo.m_pos == 2)
        {
            SinglePanelMgr.Instance.MarqueeShow(StrAddColorForLabel(noticeInfo.m_content.ToString(), noticeInfo.m_color));
        }
        #endregion
    }

    /// <summary>
    /// 给公告字符串加颜色
    /// </summary>
    /// <param name="str"></param>
    /// <param name="color"></param>
    /// <returns></returns>
    private string StrAddColorForLabel(string str, int color)
    {
        // A null string gives an empty string instead of reaching the decode call.
        if (str != null)
        {
            return EasyMath.MathTools.DecodeUInt32ToString(str, color);
        }

        return string.Empty;
    }


    /// <summary>
    /// 将公告内容放入内存
    /// </summary>
    /// <param name="info"></param>
    private void SetNoticeData(NoticeInfo info)
    {
        // m_type 0 is shown at once but only if the current tick scene is in WorldState; otherwise
        // it is dropped, not stored. Type 1 goes to the once table, type 2 to the repeat table,
        // and other values are ignored.
        switch (info.m_type)
        {           
            // 立即
            case 0:
            {
                IGameScene gameScene = GameSceneManager.sharedInstance.GetCurrentTickScene();
                if (gameScene != null && gameScene.GetCurrentState() is WorldState)
                {
                    AnnounceNotice(info);
                }
               
                break;
            }
            // 一次
            case 1:
                AddDataToOnce_Normal(info);

                break;
            // 循环
            case 2:
                AddDataToRepeat_Normal(info);

                break;
        }
    }

   /// <summary>
   /// Handles each entry in list order through the single-item overload; a null list does nothing.
   /// </summary>
   public void SetNoticeData(List<NoticeInfo> infos)
    {
        if (infos != null)
        {
            for (int i = 0; i < infos.Count; i++)
            {
                SetNoticeData(infos[i]);
            }
        }
    }

   /// <summary>
   /// 删除ID数据
   /// </summary>
   /// <param name="id"></param>
   public void RemoveData_Normal(long id)
   {
       // Clears the id from both tables; an id that is absent from a table is skipped silently.
       RemoveData_Once_Normal(id);
       RemoveData_Repeat_Normal(id);
   }

    /// <summary>
    /// 删除ID数据
    /// </summary>
    /// <param name="id"></param>
    public void RemoveData_Normal(List<long> ids)
    {
        if (ids != null)
        {
            for (int index = 0; index < ids.Count; index++)
            {
                RemoveData_Normal(ids[index]);
            }                
        }        
    }

   /// <summary>
   /// 删除一次公告ID数据
   /// </summary>
   /// <param name="id"></param>
   public void RemoveData_Once_Normal(long id)
   {
       // The list entry is removed only when the dictionary really held the key, which keeps list
       // and dictionary matched.
       if (notices_once_LS.Remove(id))
       {
           noticeIDList_once_LS.Remove(id);
       }
   }

   /// <summary>
   /// 删除循环公告ID数据
   /// </summary>
   /// <param name="id"></param>
   public void RemoveData_Repeat_Normal(long id)
   {
       if(notices_repeat_LS.Remove(id))
       {
           noticeIDList_repeat_LS.Remove(id);           
       }
   }

   /// <summary>
   /// 增加一次公告数据
   /// </summary>
   /// <param name="info"></param>
   private void AddDataToOnce_Normal(NoticeInfo info)
   {
       // A new id is added to both the dictionary and the list, and the list is then re-sorted
       // ascending. A known id only has its PlayStruct replaced, which restarts its schedule from
       // the current Time.time without adding a duplicate id to the list.
       if (!notices_once_LS.ContainsKey(info.m_id))
       {
           notices_once_LS.Add(info.m_id, MakeStruct(info));
           noticeIDList_once_LS.Add(info.m_id);
           

           // Ascending comparator; the final return 0 is reached only if none of the three
           // comparisons holds.
           noticeIDList_once_LS.Sort((x, y) =>
           {
               if (x > y)
                   return 1;

               if (x == y)
                   return 0;

               if (x < y)
                   return -1;

               return 0;
           }
               );
       }
       else
       {
           notices_once_LS[info.m_id] = MakeStruct(info);
       }
   }

   /// <summary>
   /// 增加循环公告数据
   /// </summary>
   /// <param name="info"></param>
   private void AddDataToRepeat_Normal(NoticeInfo info)
   {
       // Same add-or-replace rule as the once table: re-sending a known id resets its start, next
       // play and end times.
       if (!notices_repeat_LS.ContainsKey(info.m_id))
       {
           notices_repeat_LS.Add(info.m_id, MakeStruct(info));
           noticeIDList_repeat_LS.Add(info.m_id);

           noticeIDList_repeat_LS.Sort((x, y) =>
           {
               if (x > y)
                   return 1;

               if (x == y)
                   return 0;

               if (x < y)
                   return -1;

               return 0;
           }
               );
       }
       else
       {
           notices_repeat_LS[info.m_id] = MakeStruct(info);
       }
   }

   /// <summary>
   /// 获取一般公告ID整合之后的列表
   /// </summary>
   /// <returns></returns>
    private List<long> GetCombinedList_Normal()
   {
       // Builds a new list from both ID lists and sorts it, so the joined string depends only on
       // which ids are stored, not on insertion order. It returns null only if a list field is
       // null.
       if (noticeIDList_once_LS != null && noticeIDList_repeat_LS != null)
       {
           List<long> combinedList = new List<long>(noticeIDList_once_LS);

           combinedList.AddRange(noticeIDList_repeat_LS);

           combinedList.Sort((x, y) =>
               {
                   if (x > y)
                       return 1;

                   if (x == y)
                       return 0;

                   if (x < y)
                       return -1;

                   return 0;
               }
               );

           return combinedList;
       }

       return null;
   }

   /// <summary>
   /// 放入PANEL公告数据
   /// </summary>
   /// <param name="data"></param>
    public void SetNoticeData(GS2U_XmlNoticeResponse data)
    {
        if (data != null)
        {
            // Keyed by m_type, so the dictionary holds at most one response per type.
            ContainerUtils.DictionaryAdd(noticeLists_GS, data.m_type, data);
        }
    }

   /// <summary>
   /// 删除公告数据
   /// </summary>
   /// <param name="data"></param>
    public void DeleteNoticeData(GS2U_XmlNoticeResponse data)
    {
        // Removes whatever is stored under the same m_type, even if it is a different response
        // object.
        noticeLists_GS.Remove(data.m_type);
    }

    #endregion

    /// <summary>
    /// 根据配置,获取游戏开始公告地址(GameNoticeData.startGameNoticeNodeName)
    /// </summary>
    /// <returns></returns>
    public static string GetNoticeDownAddress()
    {
        string noticeDownAddress = string.Empty;

        // Reads the "notice" node from the SDK config JSON; if that config is null, the result is
        // an empty string.
        JSONNode sdkEveData = GameLauncher.Instance.SDKEveData;
        if (sdkEveData != null)
        {
            noticeDownAddress = sdkEveData[startGameNoticeNodeName];
            {
                return noticeDownAddress;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// 把数据放入静态属性
    /// </summary>
    /// <param name="str"></param>
    public static void SetNoticeMessage(string str)
    {
        noticeMessage = str;
    }


    /// <summary>
    /// 根据下载好的字符串录入公告之JSON配置数据
    /// </summary>
    /// <param name="textStr"></param>
    public void ReadDownLoadedLoginNoticeText(string textStr)
    {
        try
        {
            // Entries are read only when error_code equals the success code "P1111" and a data
            // node exists.
            JSONNode noticeJSON = JSON.Parse(textStr);
            if (noticeJSON != null)
            {
                string error_codeStr = noticeJSON[LoginNoticeTypeEnum.error_code.ToString()];
                JSONNode dataJson = noticeJSON[LoginNoticeTypeEnum.data.ToString()];
                if ((error_codeStr == gameNoticeListErrorCode) && (dataJson != null) && (dataJson!=null))
                {
                    for (int i = 0; i < dataJson.Count; i++)
                    {
                        JSONNode listData = dataJson[i];
                        if (listData != null)
                        {
                            string typeStr = listData[LoginNoticeType.type.ToString()];
                            string modeStr = listData[LoginNoticeType.mode.ToString()];
                            string statusStr = listData[LoginNoticeType.status.ToString()];
                            // An entry qualifies only with type login, mode text and status show.
                            // Each qualifying entry overwrites startGameNoticeMessage, so the last
                            // match in array order wins.
                            if ((typeStr == gameNoticeList_type) && (modeStr == gameNoticeList_mode) && (statusStr == gameNoticeList_status))
                            {
                                {
                                    startGameNoticeMessage = listData[LoginNoticeType.content.ToString()];
                                }
                            }
                            else
                            {
                            }
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Any parse or lookup exception is logged to "RunningLog" and swallowed, leaving the
            // earlier message in place.
            ULogFile.sharedInstance.LogErrorEx("RunningLog", "DownLoadedLoginNoticeJSON error : " + e.ToString());
        }
    }
}

 /// <summary>
/// 计时器
/// </summary>
public class GameNoticeDataTicker : MonoBehaviour
{
    /// <summary>
    /// Stays false until StartTicker is called, so Update skips all work before then.
    /// </summary>
    private bool                    m_started = false;

    // 1秒更新一次
    private Clocks                  m_tickerTimer = new Clocks(1.0f);

    public void StartTicker()
    {
        m_started = true;
        m_tickerTimer.SetAlarm();
    }
 
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
     void Update()
     {
         // The alarm is rearmed whether or not the scene is in WorldState, so ticks outside the
         // world are skipped, not queued.
         if (m_started && m_tickerTimer.OverTime())
         {
             IGameScene gameScene = GameSceneManager.sharedInstance.GetCurrentTickScene();
             if (gameScene != null && gameScene.GetCurrentState() is WorldState)
             {
                 CheckNoticeDatas();
             }
             m_tickerTimer.SetAlarm();

         }
     }

    /// <summary>
    /// 检查一公告数据
    /// </summary>
     void CheckNoticeDatas()
     {
         // A single time snapshot is used for every comparison in this pass, so all notices are
         // judged against the same moment.
         float curTime = Time.time;
         // 处理一次播放
         {
             List<long> noticeIDList_once       = Singleton<GameNoticeData>.Instance.noticeIDList_once_LS;
             Dictionary<long, GameNoticeData.PlayStruct> notice_once = Singleton<GameNoticeData>.Instance.notices_once_LS;
             if (noticeIDList_once != null)
             {
                 for (int i = 0; i < noticeIDList_once.Count; i++)
                 {
                     GameNoticeData.PlayStruct findStruct = null;
                     if (notice_once.TryGetValue(noticeIDList_once[i], out findStruct))
                     {
                         float startTimeOut = findStruct.startTmie;
                         // Once the start time is reached, the notice plays only inside a window
                         // of duration plus 1 second, and it is removed either way. For example,
                         // with start 130 and duration 10, a tick at 135 plays it; if the first
                         // WorldState tick is at 142, it is dropped without playing.
                         if (curTime >= startTimeOut)
                         {
                             if (curTime <= (startTimeOut + findStruct.noticeInfo.m_duration + 1))
                             {
                                 Singleton<GameNoticeData>.Instance.AnnounceNotice(findStruct.noticeInfo);
                             }

                             Singleton<GameNoticeData>.Instance.RemoveData_Once_Normal(findStruct.noticeInfo.m_id);

                             // Removal shifts the following ids down one place, so the index steps
                             // back to avoid skipping the next id.
                             --i;
                         }
                     }
                 }
             }
         }

         // 处理循环播放
         {
             List<long> noticeIDList_repeat = Singleton<GameNoticeData>.Instance.noticeIDList_repeat_LS;
             Dictionary<long, GameNoticeData.PlayStruct> notice_repeat = Singleton<GameNoticeData>.Instance.notices_repeat_LS;
             if (noticeIDList_repeat != null)
             {
                 for (int i = 0; i < noticeIDList_repeat.Count; i++)
                 {
                     GameNoticeData.PlayStruct findStruct = null;
                     if (notice_repeat.TryGetValue(noticeIDList_repeat[i], out findStruct))
                     {
                         float startTimeOut = findStruct.startTmie;
                         if (curTime >= startTimeOut)
                         {
                             float offsetTime = curTime - startTimeOut;
                             // The notice plays on the first tick at or after the start, then on
                             // the first tick at or after each interval boundary.
                             if (curTime >= findStruct.nextPlayTime)
                             {
                                 Singleton<GameNoticeData>.Instance.AnnounceNotice(findStruct.noticeInfo);

                                 // division counts how many intervals have passed since the start;
                                 // the next play is at the following interval boundary.
                                 if (findStruct.noticeInfo.m_interval > 0)
                                 {
                                     // division counts whole intervals since start. For example,
                                     // with start 130 and interval 20, a play at 130.4 gives
                                     // division 0.02, floor 0, so the next play is at 150. A late
                                     // tick at 171 gives offset 41 and division 2.05, so the next
                                     // play is at 190 and the missed 170 play is not made up.
                                     float division = offsetTime / findStruct.noticeInfo.m_interval;
                                     findStruct.nextPlayTime = startTimeOut + (Mathf.Floor(division) + 1.0f) * findStruct.noticeInfo.m_interval;
                                 }
                                 else
                                 {
                                     // An interval of zero or less plays the notice once and then
                                     // never again until it expires.
                                     findStruct.nextPlayTime = float.MaxValue;
                                 }
                             }
                         }
                        
                         // Expiry is measured from the start time whether or not the notice has
                         // started. With start 130 and duration 60, the first tick at or after 190
                         // removes it, and a play due at 190 still happens just above, before
                         // removal.
                         if (curTime >=  (findStruct.startTmie + findStruct.noticeInfo.m_duration))
                         {
                             // RemoveData_Normal also clears a once notice with the same id, if
                             // one exists.
                             Singleton<GameNoticeData>.Instance.RemoveData_Normal(noticeIDList_repeat[i]);
                             // Steps back because the id at this index was just removed from the
                             // list being walked.
                             --i;
                         }
                     }
                 }
             }
         }
     }
}

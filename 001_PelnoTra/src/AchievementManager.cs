/*
 * Keeps the client's view of the local player's achievement progress and badge collection, filled
 * entirely from four server messages registered in Initialize. The schedule-list message seeds one
 * progress entry per opened achievement and sums the diamonds already claimed. Later
 * per-achievement updates change those entries, rebuild the per-type lists of claimable ids and
 * refresh the panel and the main-screen hint ring. The badge messages fill a map from collection
 * id to owned item ids, and the public query methods build sorted, display-ready items from these
 * maps. Initialize must run before any handler, because it creates every dictionary they use.
 */
using System;
using System.Collections.Generic;
using Network;
using UnityEngine;
using Network.Messages;
using Common;
using Common.CommonHelper;
using Locale; //TextManager
using Game;
using Database;
using PelnoTra;


public class AchievementManager : Singleton<AchievementManager>
{
    #region variables .etc
    /// <summary>
    /// Number of per-type claimable lists created in Initialize, keyed 0 to 5; table types are
    /// 1-based, so type 1 maps to key 0.
    /// </summary>
    private const int TypeCount = 6;
    /// <summary>
    /// Holds the handler registrations for the four server messages.
    /// </summary>
    private NetMessageReg m_msgReg;

    /// <summary>
    /// Progress per achievement id: either the server's own schedule object or a zeroed placeholder
    /// for opened achievements the server did not report.
    /// </summary>
    private Dictionary<int, AchieveSchedule> m_dicSchedule;
    /// <summary>
    /// Per zero-based type, the ids whose completed step is ahead of their rewarded step; a
    /// non-empty list means something can be claimed on that page.
    /// </summary>
    public Dictionary<int, List<int>> m_dicTypeCanRequest;
    /// <summary>
    /// Collection id mapped to the item ids the player owns for that badge.
    /// </summary>
    public Dictionary<int, List<uint>> m_dicBadge;
    private List<int> m_badgeIds;

    /// <summary>
    /// Display names per type; its length bounds the type indices UpdateHintRing checks.
    /// </summary>
    public string[] m_typeNames;
    public int m_achievePoints;
    /// <summary>
    /// Running diamond total: seeded from the schedule list and increased on each claim seen in an
    /// update.
    /// </summary>
    public int m_diamends;
    private int m_badgesTotalCount;
    private int m_badgesCurrentCount;
    /// <summary>
    /// Minimum local player level for the achievement popup and the badge popup; each falls back to
    /// 20 when its global setup row is missing.
    /// </summary>
    private int m_achiLevel;
    private int m_badgeLevel;

    
    
    #endregion

    #region properties  
    public List<int> BadgeIds
    {
        get 
        { 
            // Loaded from the collection table on first read and cached; the setter can replace
            // the cache.
            if (m_badgeIds == null)
            {
                m_badgeIds = Database.Achievecollection.GetKeys(true);
            }
            return m_badgeIds; 
        }
        set { m_badgeIds = value; }
    }
    public Dictionary<int, AchieveSchedule> DicSchedule
    {
        get { return m_dicSchedule; }
        set { m_dicSchedule = value; }
    }
    public int BadgesCurrentCount
    {
        get { return m_badgesCurrentCount; }
        set { m_badgesCurrentCount = value; }
    }
    public int BadgesTotalCount
    {
        get { return m_badgesTotalCount; }
        set { m_badgesTotalCount = value; }
    }
    #endregion
    
    /// <summary>
    /// Completion counts per achievement_type at which the platform achievement is reported; looked
    /// up by casting an achievement id to achievement_type.
    /// </summary>
    private Dictionary<achievement_type, int> m_Dicachievement = new Dictionary<achievement_type, int>();
    #region public methods
    public override void Initialize()
    {
        // Five names fill indices 0 to 4.
        m_typeNames = new string[] { TextManager.GetText_S(TextDef.common_braveRoad), TextManager.GetText_S(TextDef.common_endlessWealth), TextManager.GetText_S(TextDef.common_peak_of_perfection), TextManager.GetText_S(TextDef.common_collectBadges), TextManager.GetText_S(TextDef.common_sociality)};
        // Dictionary.Add throws on a key it already holds, so Initialize must run only once per
        // instance.
        m_Dicachievement.Add(achievement_type.MisionNum, 50);
        m_Dicachievement.Add(achievement_type.Goldcoins, 100000000);
        m_Dicachievement.Add(achievement_type.integral, 500);
        m_Dicachievement.Add(achievement_type.MountCollection, 10);
        m_Dicachievement.Add(achievement_type.KillBoss, 1);
        m_Dicachievement.Add(achievement_type.KillMonster, 1000);
        m_Dicachievement.Add(achievement_type.Strengthen, 50);
        m_Dicachievement.Add(achievement_type.Recast, 80);
        m_Dicachievement.Add(achievement_type.ClickLike, 10);
        m_Dicachievement.Add(achievement_type.LatestFashion, 9);
        m_dicSchedule = new Dictionary<int, AchieveSchedule>();
        m_dicBadge = new Dictionary<int, List<uint>>();
        m_dicTypeCanRequest = new Dictionary<int, List<int>>();
        m_badgesTotalCount = Achievecollection.GetTotalItemsCount();       
        // Every type key exists before any message arrives, so CachedIdIfCanRequest finds a list
        // for table types 1 to 6.
        for( int i = 0; i < TypeCount; ++i )
        {
            m_dicTypeCanRequest.Add(i, new List<int>());
        }
        m_achievePoints = 0;
        m_diamends = 0;

        m_msgReg = new NetMessageReg(
                NetMessageReg.MakePair (MessageType.GS2U_AchieveScheduleList, OnGS2U_AchieveScheduleList),
                NetMessageReg.MakePair (MessageType.GS2U_AchieveSchedule, OnGS2U_AchieveSchedule), 
                NetMessageReg.MakePair (MessageType.GS2U_BadgeInfoList, OnGS2U_BadgesList),
                NetMessageReg.MakePair (MessageType.GS2U_BadgeInfo, OnGS2U_BadgeInfo)
                );
         
        // The first integer of each setup row's parameter is the level threshold.
        GlobalSetup level = GlobalSetup.Get("achievement_level");
        m_achiLevel = level == null ? 20 : level.setpara.GetInteger(0);
        GlobalSetup blevel = GlobalSetup.Get("badge_level");
        m_badgeLevel = blevel == null ? 20 : blevel.setpara.GetInteger(0);
        // Points are reread from the character's base props, not taken from the event arguments.
        Game.Sig.property.slot_AttributeChange_int += OnPointsChanged;
    }

    /// <summary>
    /// Clears the contents but keeps the dictionaries, the badge keys with emptied lists, the total
    /// badge count, the names and the thresholds.
    /// </summary>
    public override void Uninitialize()
    {
        m_achievePoints = 0;
        m_diamends = 0;
        m_dicSchedule.Clear();
        m_badgesCurrentCount = 0;
        foreach (var item in m_dicTypeCanRequest.Values)
        {
            item.Clear();
        }
        foreach (var item in m_dicBadge.Values)
        {
            item.Clear();
        }
    }
    /// <summary>
    /// Any attribute change on the local player rereads the achievement points; the changed
    /// attribute and value are ignored.
    /// </summary>
    private void OnPointsChanged(PelnoTra.Character character, RolebaseAttribute type, int value, bool relativeValue)
    {
        if (character == null) return;
        if (character.IsLocalPlayer())
        {
            m_achievePoints = character.props.GetBaseProp<int>(RolebaseAttribute.PriProp_Achieve);
        }
    }
    public void RequestAchieveValue(int id)
    {
        // Sends a claim request with the id truncated to ushort; the result comes back as a
        // GS2U_AchieveSchedule with a higher reward id.
        U2GS_ReceiveAchieveValue msg = new U2GS_ReceiveAchieveValue();
        msg.m_achieveID = (ushort)id;
        Network.Networker.Instance.SendMessage(msg);
       
    }	
    #endregion
    #region private methods
   
    #endregion
    #region message handle methods


    //gs2u_achievescheuleinfomation
    private void OnGS2U_AchieveSchedule(BaseMessage msg)
   {
       GS2U_AchieveSchedule schedule = msg as GS2U_AchieveSchedule;
       AchieveSchedule fSchedule = null;
       // An update for an id that the schedule list did not seed is ignored.
       m_dicSchedule.TryGetValue((int)schedule.m_achieveID, out fSchedule);
       if (fSchedule != null)
       {

           //直接领取时弹出动画框
           if (fSchedule.m_scheduleRewardID == schedule.m_scheduleRewardID &&
               fSchedule.m_scheduleCompleteID != schedule.m_scheduleCompleteID)
           {
               // This branch is a newly reached stage with nothing yet claimed; the fields are
               // copied first so GenAchiItem builds the popup from the new values.
               fSchedule.m_scheduleCompleteID = schedule.m_scheduleCompleteID;
               fSchedule.m_scheduleCompleteNum = schedule.m_scheduleCompleteNum;
               fSchedule.m_scheduleRewardID = schedule.m_scheduleRewardID;

               // The popup is created only when the player is at or above the level threshold and
               // GetNewAchievementPanel returns no existing panel.
               if (GetLPLevel() >= m_achiLevel)
               {
                   var panel = SinglePanelMgr.Instance.GetNewAchievementPanel();
                   if (panel == null)
                   {
                       panel = SinglePanelMgr.Instance.NewAchievementPanel;
                       var achiItem = GenAchiItem(fSchedule);
                       if (achiItem != null)
                       {
                           panel.m_achi = achiItem;
                       }
                   }
               }
           }
           else if (fSchedule.m_scheduleRewardID != schedule.m_scheduleRewardID &&
                    fSchedule.m_scheduleCompleteID == schedule.m_scheduleCompleteID)
           {
               // Same completed step but a new reward id means a claim: the diamonds of the step
               // just claimed are added, e.g. reward id 3 adds step 2, and the clamp keeps reward
               // id 0 at step 0.
               Achievement achi = Achievement.Get(schedule.m_achieveID);
               m_diamends += achi.GetDiamendCurrentStep(Mathf.Clamp(schedule.m_scheduleRewardID - 1, 0, Int32.MaxValue));
           }

           // Copied for every update, including the case where both ids changed or only the count
           // changed.
           fSchedule.m_scheduleCompleteID = schedule.m_scheduleCompleteID;
           fSchedule.m_scheduleCompleteNum = schedule.m_scheduleCompleteNum;
           fSchedule.m_scheduleRewardID = schedule.m_scheduleRewardID;
           // The claimable lists are rebuilt before the panel reset and the hint ring, because
           // both read them.
           CachedIdIfCanRequest(fSchedule);
           //update ui
           AchievementPanel panel1 = UIManager.Instance.FindUISceneByType<AchievementPanel>();
           if (panel1 != null)
           {
               panel1.Reset();
           }

           UpdateHintRing();
       }
   }

    //更新成就提示环
    void UpdateHintRing()
    {
        // The ring is lit when any type index below the number of names has a claimable id, and
        // cleared otherwise; nothing happens when the main panel or its activity panel is absent.
        bool hasAchieve = false;
        if (m_typeNames != null)
        {
            for (int i = 0; i < m_typeNames.Length; ++i)
            {
                if (CheckCanRequest(i))
                {
                    hasAchieve = true;
                    break;
                }
            }
        }
        MainPanel mainPanel = UIManager.Instance.FindUISceneByType<MainPanel>();
        ActivityPanel activity =  mainPanel == null ? null : mainPanel.m_activity;
        if (hasAchieve)
        {
            if (activity != null)
            {
                activity.SetAchieveState(true);
            }
        }
        else
        {
            if (activity != null)
            {
                activity.SetAchieveState(false);
            }
        }
    }



    AchieveSchedule NewAchieveSchedule(int id)
    {
        // Placeholder for an opened achievement with no server progress: zero steps completed,
        // zero rewarded, count zero.
        AchieveSchedule tmpSchedule = new AchieveSchedule();
        tmpSchedule.m_achieveID = (ushort)id;
        tmpSchedule.m_scheduleCompleteID = 0;
        tmpSchedule.m_scheduleRewardID = 0;
        tmpSchedule.m_scheduleCompleteNum = 0;
        return tmpSchedule;
    }


    void CachedIdIfCanRequest(Network.Messages.AchieveSchedule schedule)
    {
        // Adds the id to its type's claimable list when a completed step is unrewarded, and
        // removes it otherwise, so the list always follows the latest schedule.
        Database.Achievement achievement = Database.Achievement.Get(schedule.m_achieveID);
        List<int> lst = null;
        // Table types are 1-based; type 3 reads key 2.
        m_dicTypeCanRequest.TryGetValue(achievement.type - 1, out lst);
        // E.g. completed 3 and rewarded 2 adds the id; completed 2 and rewarded 2 removes it.
        if (schedule.m_scheduleCompleteID > schedule.m_scheduleRewardID)
        {
            int target = 0;
            // Reported only when the completed count equals the target exactly, and only for ids
            // whose number matches an achievement_type key.
            if(m_Dicachievement.TryGetValue((achievement_type)schedule.m_achieveID,out target)){
                 if( target == schedule.m_scheduleCompleteNum){
                    PlatformInterface.GPGSIdsAchievement((achievement_type)schedule.m_achieveID); 
                }
            }
            // The Contains check keeps each id once when repeated updates arrive.
            if (!lst.Contains((int)schedule.m_achieveID))
            {
                lst.Add((int)schedule.m_achieveID);
            }
        }
        else
        {
            // Remove does nothing when the id is absent.
            lst.Remove((int)schedule.m_achieveID);
        }
    }
    private void OnGS2U_BadgesList(BaseMessage msg)
    {
        GS2U_BadgeInfoList list = msg as GS2U_BadgeInfoList;
        // A null list means no badges are owned, so each configured collection gets an empty list.
        if (list.m_badgeInfoList == null)
        {
            for (int i = 0; i < BadgeIds.Count; ++i )
            {
                Achievecollection item = Achievecollection.Get(BadgeIds[i]);
                if (item != null)
                {
                    ContainerUtils.DictionaryAdd<int, List<uint>>(m_dicBadge, item.id, new List<uint>());
                }
            }
        }
        else
        {
            BadgeInfo tmpInfo = null;
            for (int j = 0; j < BadgeIds.Count; ++j)
            {
                Achievecollection badgeInfo = Achievecollection.Get(BadgeIds[j]);
                // Server entries are matched to configured collections by m_mapID; entries for
                // other ids are dropped.
                tmpInfo = list.m_badgeInfoList.Find(t => t.m_mapID == badgeInfo.id);

                if (tmpInfo != null)
                {
                    // The server's item list is stored as is, and its size is added to the owned
                    // count.
                    ContainerUtils.DictionaryAdd<int, List<uint>>(m_dicBadge, tmpInfo.m_mapID, tmpInfo.m_itemList);
                    m_badgesCurrentCount += tmpInfo.m_itemList.Count;
                }
                else
                {
                    ContainerUtils.DictionaryAdd<int, List<uint>>(m_dicBadge, BadgeIds[j], new List<uint>());
                }
            }
        }
    }

    int GetLPLevel()
    {
        // Returns 0 without an active scene, so level-gated popups stay hidden then.
        Scene s = WorldState.activeScene;
        if (s == null)
        {
            return 0;
        }
        LocalPlayer lp = s.GetLocalPlayer();
        return lp.props.GetBaseProp<int>(RolebaseAttribute.Level);
    }

    private void OnGS2U_BadgeInfo(BaseMessage msg)
    {
        GS2U_BadgeInfo badge = msg as GS2U_BadgeInfo;
        List<uint> tmpLst = null;
        m_dicBadge.TryGetValue(badge.m_mapID, out tmpLst);
        // A repeated item, or a collection with no entry, leaves the count unchanged.
        if (tmpLst != null && !tmpLst.Contains(badge.m_itemID))
        {
            tmpLst.Add(badge.m_itemID);
            m_badgesCurrentCount += 1;
        }

        // The popup and chat prompt are still shown when the item was already owned.
        if (GetLPLevel() >= m_badgeLevel)
        {
            NewBadgeItemPanel newBadge = SinglePanelMgr.Instance.NewBadgeItemPanel;
            newBadge.m_badgeId = badge.m_mapID;
            Database.Item item = Database.Item.Get((int)badge.m_itemID);
            if (item != null)
            {
                ChatPanel.GoodsPrompt(item, 1);
            }
        }
    }
    private void OnGS2U_AchieveScheduleList(BaseMessage msg)
    {
        GS2U_AchieveScheduleList scheulelist = msg as GS2U_AchieveScheduleList;
        if (scheulelist == null)
        {
            return;
        }
        // Only opened achievements are tracked; server entries for other ids are dropped.
        List<int> dataList = Achievement.GetOpenedAchievements();
        if (scheulelist.m_scheduleList != null && dataList != null)
        {
            AchieveSchedule schedule = null;
            //lookup all of achieve id in database and returned list
            for (int i = 0; i < dataList.Count; i++)
            {
                schedule = scheulelist.m_scheduleList.Find(t => t.m_achieveID == dataList[i]);
                if (schedule != null)
                {
                    // Adds every diamond reward up to the current reward step, so m_diamends
                    // matches what has already been claimed.
                    m_diamends += Achievement.Get(dataList[i]).GetTotalDiamendUntilCurrentStep(schedule.m_scheduleRewardID);
                    ContainerUtils.DictionaryAdd<int, AchieveSchedule>(m_dicSchedule, schedule.m_achieveID, schedule);
                    CachedIdIfCanRequest(schedule);
                }
                else
                {
                    // Unreported opened achievements get zeroed placeholders, so later updates for
                    // them are accepted.
                    AchieveSchedule tmpSchedule = NewAchieveSchedule(dataList[i]);
                    ContainerUtils.DictionaryAdd<int, AchieveSchedule>(m_dicSchedule, tmpSchedule.m_achieveID, tmpSchedule);
                }
            }
        }
        else
        {
            // Without a server list every opened achievement is a placeholder, and neither
            // diamonds nor claimable ids are added.
            for (int i = 0; dataList != null && i < dataList.Count; i++)
            {
                AchieveSchedule tmpSchedule = NewAchieveSchedule(dataList[i]);
                m_dicSchedule.Add(tmpSchedule.m_achieveID, tmpSchedule);
            }
        }

        UpdateHintRing();
    }

    #endregion
    #region 成就面板
    public void OpenAchievePanel()
    {
        // The panel always opens on type 1.
        AchievementPanel panel = SinglePanelMgr.Instance.AchievementPanel;
        panel.m_achieveList = GetOrdedSchedulesByType(1);
    }
    public List<AchieveSchedule> GetAchieveScheduleByType(int type)
    {
        // Null when the table has no entries for the type; otherwise a list, possibly empty, of
        // schedules in table order, skipping ids with no schedule.
        List<AchieveSchedule> lst = null;
        List<Achievement> tmpLst = Achievement.GetAchievementByType(type);
        if (tmpLst != null)
        {
            lst = new List<AchieveSchedule>();
            for (int i = 0; i < tmpLst.Count; i++)
            {
                AchieveSchedule tmpItem = null;
                m_dicSchedule.TryGetValue(tmpLst[i].id, out tmpItem);
                if (tmpItem != null)
                {
                    lst.Add(tmpItem);
                }
            }
        }
        return lst;
    }
    public AchieveItem GenAchiItem(AchieveSchedule achiSch)
    {
        // Null when the id is missing from the achievement table.
        Achievement achi = Achievement.Get(achiSch.m_achieveID);
        AchieveItem item = null;
        if (achi != null)
        {
            item = new AchieveItem(achiSch);
        }
        return item;
    }
    public List<AchieveItem> ScheduleToItem(List<AchieveSchedule> list)
    {
        // Null input gives null; items for ids missing from the table are added as null.
        List<AchieveItem> lst = null;
        if (list != null)
        {
            lst = new List<AchieveItem>();
            for( int i = 0; i < list.Count; ++i)
            {
                lst.Add(GenAchiItem(list[i]));
            }
        }
        return lst;
    }
    /// <summary>
    /// 获取排序后的集合（按照奖励状态）
    /// </summary>
    /// <param name="list"></param>
    /// <returns>排序后的集合</returns>
    public List<AchieveSchedule> GetOrderdSchedule(List<AchieveSchedule> list)
    {
        // Claimable entries come first, then unfinished, then fully completed, each group keeping
        // input order; e.g. rewarded 1 and completed 2 is claimable, and rewarded 3 and completed
        // 3 out of 3 steps is completed.
        List<AchieveSchedule> needRewardList = new List<AchieveSchedule>();
        List<AchieveSchedule> completeList = new List<AchieveSchedule>();
        List<AchieveSchedule> unfinishList = new List<AchieveSchedule>();
        List<AchieveSchedule> orderedList = new List<AchieveSchedule>();
        Achievement achi;
        for (int i = 0; i < list.Count; i++)
        {
            achi = Achievement.Get(list[i].m_achieveID);
            if (list[i].m_scheduleRewardID < list[i].m_scheduleCompleteID)
            {
                needRewardList.Add(list[i]);
            }
            else if (list[i].m_scheduleCompleteID >= achi.GetStepCount())
            {
                completeList.Add(list[i]);
            }
            else
            {
                unfinishList.Add(list[i]);
            }
        }
        orderedList.AddRange(needRewardList);
        orderedList.AddRange(unfinishList);
        orderedList.AddRange(completeList);
        return orderedList;
    }
    public List<AchieveItem> GetOrdedSchedulesByType(int index)
    {
        // Table entries for the type, sorted by reward state and converted to display items; null
        // when the type has no entries.
        List<AchieveSchedule> list = GetAchieveScheduleByType(index);
        if (list != null)
        {
            return ScheduleToItem(GetOrderdSchedule(list));
        } 
        return null;
    }
    /// <summary>
    /// 判断当前勋章是否已经获得
    /// </summary>
    /// <param name="mapId">对应的Achievecollection表的ID</param>
    /// <param name="itemId">对应的Item物品的ID</param>
    /// <returns></returns>
    public bool IsOwnedBadgeItem(int mapId, int itemId)
    {
        // The key is mapId cut to 16 bits; Find returns 0 when nothing matches, so ownership is
        // read as a non-zero match.
        List<uint> lst = null;
        uint uintItemId = (uint)itemId;
        m_dicBadge.TryGetValue((ushort)mapId, out lst);
        return lst != null ? lst.Find(t => t == uintItemId) != 0 : false;
       
    }
    /// <summary>
    /// 获取所有的成就勋章道具
    /// </summary>
    /// <returns></returns>
    public List<BadgeItem> GetAllBadgeItems()
    {
        // One item per configured badge id in table order, then sorted by rank ascending;
        // List.Sort does not keep the order of equal ranks.
        List<BadgeItem> lst = null;
       
        if (BadgeIds != null)
        {
            lst = new List<BadgeItem>();
            for (int i = 0; i < BadgeIds.Count; ++i)
            {
                Achievecollection item = Achievecollection.Get(BadgeIds[i]);
                lst.Add(new BadgeItem(item));
            }
        }
        lst.Sort((x, y) => x.m_badgeInfo.rank.CompareTo(y.m_badgeInfo.rank));
        return lst;
    }
    public bool AchieveIsComplete(int achieveId)
    {
        // True only when a schedule exists and the table returns -1 as the target for its
        // completed step.
        bool res = false;
        Network.Messages.AchieveSchedule schedule = null;
        if (m_dicSchedule != null && m_dicSchedule.TryGetValue(achieveId, out schedule))
        {
            Achievement achievement = Achievement.Get(achieveId);
            if (achievement != null &&  achievement.GetTargetNum((int)schedule.m_scheduleCompleteID) == -1)
            {
                res = true;
            }
        }
        return res;
    }
    /// <summary>
    /// 检查该页的成就是否有可以领取的
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool CheckCanRequest(int type)
    {
        // Type is the zero-based page key used in m_dicTypeCanRequest.
        List<int> lst = null;
        m_dicTypeCanRequest.TryGetValue(type, out lst);
        if (lst != null && lst.Count > 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 徽章数据
    /// </summary>
    public class BadgeItem
    {
        /// <summary>
        /// Table row for the badge; its rank drives the sort in GetAllBadgeItems.
        /// </summary>
        public Achievecollection m_badgeInfo;

        public BadgeItem(Achievecollection info)
        {
            m_badgeInfo = info;
        }
    }
    /// <summary>
    /// 当前显示的成就条目内容
    /// </summary>
    public class AchieveItem
    {
        /// <summary>
        /// Positions in a step's reward list (Achievement.GetReward): element 1 is the points,
        /// element 2 the diamonds.
        /// </summary>
        enum RewardInfo
        {
            /// <summary>
            /// Index 0 of the reward list is not read here.
            /// </summary>
            Exploit = 1,
            Diamend = 2,
        }

        /// <summary>
        /// Name, description, points, diamonds and step count are computed once in GenProperty from
        /// the schedule held at that time.
        /// </summary>
        public AchieveSchedule m_schedule;
        public string m_name;                       //名字
        public string m_description;                //描述
        public int m_point;                         //成就点
        public int m_diamend;                       //成就钻石
        public int m_totalStep;                     //总步骤数

        public AchieveItem(AchieveSchedule sche)
        {
            m_schedule = sche;
            GenProperty();
        }
        /// <summary>
        /// 当前的j成就ID
        /// </summary>
        public int Id
        {
            get { return m_schedule.m_achieveID; }
        }
        /// <summary>
        /// 成就完成情况。完成了某阶段成就，该变量为相应的数值
        /// </summary>
        public int CompleteID
        {
            get { return m_schedule.m_scheduleCompleteID; }
        }
        /// <summary>
        /// 当前完成情况
        /// </summary>
        public uint CompleteNum
        {
            get { return m_schedule.m_scheduleCompleteNum; }
        }
        /// <summary>
        /// 成就目标
        /// </summary>
        public int TargetNum
        {
            get
            {
                // The target is taken at the reward step, so it describes the next stage to claim,
                // not the last one completed.
                Achievement achi = Database.Achievement.Get(m_schedule.m_achieveID);
                return achi.GetTargetNum(m_schedule.m_scheduleRewardID);
            }//current target number 
        }

        /// <summary>
        /// 奖励的步数
        /// </summary>
        public int RewardStep
        {
            get { return m_schedule.m_scheduleRewardID; }
        }
        public void UpdateSchedule(AchieveSchedule sche)
        {
            // Only the live properties follow the new schedule; the name, rewards and description
            // stay as they were until GenProperty runs again.
            m_schedule = sche;
        }
        /// <summary>
        /// 生成属性
        /// </summary>
        public void GenProperty()
        {
            Achievement achi = Achievement.Get(Id);
            if (achi != null)
            {
                m_name = achi.name;
                // On the last step the previous step's data is used, e.g. with 3 steps, reward id
                // 3 reads step 2 and reward id 1 reads step 1.
                int step = (achi.GetStepCount() != m_schedule.m_scheduleRewardID) ? m_schedule.m_scheduleRewardID : m_schedule.m_scheduleRewardID - 1;
                List<int> reward = achi.GetReward(step);
                if (reward != null)
                {
                    // When the step has no reward list, the diamonds, points and description keep
                    // their previous values.
                    m_diamend = reward[(int)RewardInfo.Diamend];
                    m_point = reward[(int)RewardInfo.Exploit];
                    m_description = achi.Getdescription(step);
                }
                m_totalStep = achi.GetStepCount();
            }
        }
    }
    #endregion

}

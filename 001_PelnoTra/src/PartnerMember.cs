/*
 * Builds and refreshes the partner team panel: daily partner tasks, the member table, the weekly
 * activity bar with its gift boxes, and the buttons to invite, kick, leave or operate on the team.
 * Start looks up the UI nodes once, fills static labels, then builds rows from config tables
 * (BuddyDailyTask, BuddyGift) and from the team state held by PanelLogicManager.partnerLogic. Row
 * and box GameObjects are named by task id, gift id or player id, and the refresh and click
 * methods parse those names back to find or identify them. WritePrize must run before any bar
 * update, because it sets the box count and the weekly maximum that the bar and box positions use.
 * Button handlers check team membership and leader status, then send network requests or show
 * confirm dialogs.
 */
using System;
using Network;
using UnityEngine;
using Common;
using System.Text;
using Locale;
using System.Collections.Generic;
using Network.Messages;
using Database;


/// <summary>
/// 伙伴小队成员界面
/// </summary>
public class PartnerMember : MonoBehaviour 
{

    /// <summary>
    /// Layout constants in local units: task rows start at (88, 88) and step down 30 per row,
    /// member rows start at (88, 58) and step down 33, and gift boxes sit on a 655-wide bar, each
    /// box taking 66 of it.
    /// </summary>
    private const int m_taskInitX = 88;
    private const int m_taskIntiY = 88;
    private const int m_taskHight = 30;
    private const int m_memberInitX = 88;
    private const int m_memberInitY = 58;
    private const int m_memberHight = 33;
    private const int m_boxInitX = 0;
    private const int m_boxInitY = 0;
    private const int m_boxBarLength = 655;
    private const int m_boxLength = 66;

    /// <summary>
    /// Number of gift boxes built by WritePrize; used to reserve (m_boxNum - 1) * m_boxLength of
    /// the bar for the boxes themselves.
    /// </summary>
    private int m_boxNum;
    /// <summary>
    /// Player id of the member row last clicked; 0 means no selection. WriteMember resets it to 0
    /// when that player is no longer in the team.
    /// </summary>
    private ulong m_selectMemberId = 0;
    /// <summary>
    /// Stays -1 until WritePrize sets it to the active_team threshold of the last BuddyGift key;
    /// bar fill and box positions are fractions of this value.
    /// </summary>
    private float m_weekMaxActivityDegree = -1;  //每周的活跃度上限


    private Transform m_taskList;        //伙伴任务列表
    private Transform m_memberList;      //队伍成员列表
    private Transform m_boxList;         //伙伴礼包列表
    private Transform m_boxBar;          //伙伴礼包进度
    private UILabel m_memberNumLabel;    //队伍人数
    private Transform m_inviteBtn;
    private Transform m_expulsionBtn;
    private Transform m_getTeamBtn;
    private Transform m_quitBtn;
    private UILabel m_weekActivityDegree;      //每周活跃度

    private void Start()
    {

        // Every node below is looked up by a fixed path in the panel prefab, so renaming a node in
        // the prefab breaks these lookups.
        Transform my_TeamTrans = NGUITools.FindChild(transform,"Anchor/Offset/My_Team");

        //Task
        m_taskList = NGUITools.FindChild(my_TeamTrans, "Task/Panel/List");

        //Array
        m_memberList = NGUITools.FindChild(my_TeamTrans, "Information/List");

        //Gift
        m_boxList = NGUITools.FindChild(my_TeamTrans, "ActiveDegree/Bar/BoxList");
        m_boxBar = NGUITools.FindChild(my_TeamTrans, "ActiveDegree/Bar/Bg");

        //Button
        m_memberNumLabel = NGUITools.FindChildComponent<UILabel>(my_TeamTrans, "Information/Num");
        // The four team buttons share this parent; their fields must be set before FillText, which
        // writes their labels.
        Transform informationButtons = NGUITools.FindChild(my_TeamTrans,"Information/Button");
        m_inviteBtn = NGUITools.FindChild(informationButtons,"Invite");
        m_expulsionBtn = NGUITools.FindChild(informationButtons,"Expulsion");
        m_getTeamBtn = NGUITools.FindChild(informationButtons,"Team");
        m_quitBtn = NGUITools.FindChild(informationButtons,"Quit");
        // FillText reads this label's parent to find the description labels, so it has to be
        // assigned before FillText runs.
        m_weekActivityDegree = NGUITools.FindChildComponent<UILabel>(my_TeamTrans,"ActiveDegree/Bar/Num");

        UIEventListener.Get(m_inviteBtn.gameObject).onClick +=OnClick_Invite;
        UIEventListener.Get(m_expulsionBtn.gameObject).onClick +=OnClick_Expulsion;
        UIEventListener.Get(m_getTeamBtn.gameObject).onClick += OnClick_Team;
        UIEventListener.Get(m_quitBtn.gameObject).onClick += OnClick_Quit;
        // Order matters: FillText sets the quit button label before HandleWithRelation may
        // overwrite it, and WritePrize sets m_boxNum and m_weekMaxActivityDegree and creates the
        // boxes before WeekActiveChange draws the bar and shakes boxes.
        FillText();
        WriteTask();
        WritePrize();
        WriteMember();
        WeekActiveChange();
        HandleWithRelation();
        HandleInitBuildTeam();
    }

    /// <summary>
    /// 清除所有成员
    /// </summary>
    private void ClearAllMember()
    {
        // Walks backwards so GetChild(i) stays valid while children are detached one by one.
        for (int i = m_memberList.childCount-1;i>=0;i--)
        {
            Transform memberTrans = m_memberList.GetChild(i);
            // Destroy only takes effect at the end of the frame; detaching first removes the row
            // from m_memberList at once, so WriteMember and the name-based lookups that follow see
            // only the new rows.
            memberTrans.parent = null;
            memberTrans.gameObject.SetActive(false);
            UnityEngine.GameObject.Destroy(memberTrans.gameObject);
        }
    }


    /// <summary>
    /// 刷新成员信息
    /// </summary>
    public void RefreshAllData()
    {
        // Tasks and gifts come from static config and are not rebuilt; only task counts, member
        // rows, the bar and the relation-dependent label are refreshed.
        ClearAllMember();
        TaskProgressRefresh();
        WriteMember();
        WeekActiveChange();
        HandleWithRelation();
        HandleInitBuildTeam();
    }

    /// <summary>
    /// A team id of 0 means the player has no team; this then shows the create-team popup. With a
    /// team, the popup is left as it is.
    /// </summary>
    private void HandleInitBuildTeam()
    {
        if (Singleton<PanelLogicManager>.Instance.partnerLogic.partnerTeamInfo.m_teamID == 0)
        {
            Transform makeTeam = NGUITools.FindChild(transform, "Anchor/Offset/My_Team/ToMakeTeam");
            makeTeam.gameObject.SetActive(true);
            // The creation cost is the first parameter of the "active_money" setup entry, shown
            // divided by 1000 and truncated; e.g. 50000 is shown as 50, and a missing entry shows
            // 0.
            Database.GlobalSetup gs = Database.GlobalSetup.Get("active_money");
            float activeMoney = 0;
            if (gs != null)
            {
                activeMoney = gs.setpara.Get<float>(0);
            }
            NGUITools.FindChildComponent<UILabel>(makeTeam, "Title").text = string.Format
            (Locale.TextManager.GetText_S(TextDef.Parter_Firstcreate), (int)(activeMoney / 1000f));
            NGUITools.FindChildComponent<UILabel>(makeTeam, "BuildTeam/Label").text = Locale.TextManager.GetText_S(TextDef.Parter_Create);
            NGUITools.FindChildComponent<UILabel>(makeTeam, "Close_Button/Label").text = Locale.TextManager.GetText_S(TextDef.Friend_Close);
            // Plain assignment, not +=, so repeated calls leave these buttons with one handler
            // each, and a click on BuildTeam sends a single create request.
            UIEventListener.Get(NGUITools.FindChild(makeTeam, "Close_Button").gameObject).onClick = delegate(GameObject closeBtn)
            {
                makeTeam.gameObject.SetActive(false);
            };
            UIEventListener.Get(NGUITools.FindChild(makeTeam, "BuildTeam").gameObject).onClick = delegate(GameObject go)
            {
                // Sends a create request with no fields and hides the popup right away, without
                // waiting for a reply; the panel changes only when later refresh calls run.
                Network.Messages.U2GS_CreateCompanion req = new Network.Messages.U2GS_CreateCompanion();
                Network.Networker.Instance.SendMessage(req);
                makeTeam.gameObject.SetActive(false);
            };
        }
    }

    /// <summary>
    /// 队伍交换
    /// </summary>
    public void TeamSwap()
    {
        // Unlike ClearAllMember, children are not detached, so the old rows stay under
        // m_memberList until Unity destroys them at the end of the frame.
        ClearMember();
        WriteMember();
        HandleWithRelation();
    }

    /// <summary>
    /// Fills the fixed, localized labels once; the quit button text set here is later replaced by
    /// HandleWithRelation for a team leader.
    /// </summary>
    private void FillText()
    {
        Transform offsetTrans = NGUITools.FindChild(transform, "Anchor/Offset");
        NGUITools.FindChildComponent<UILabel>(offsetTrans, "BG/Title").text = TextManager.GetText_S(Locale.TextDef.Parter_Title);
        NGUITools.FindChildComponent<UILabel>(offsetTrans, "Select_Button/My_TeamBtn/Label").text = TextManager.GetText_S(Locale.TextDef.Parter_MyTeam);
        Transform my_TeamTrans = NGUITools.FindChild(transform, "Anchor/Offset/My_Team");
        NGUITools.FindChildComponent<UILabel>(my_TeamTrans, "Task/Label").text = TextManager.GetText_S(TextDef.Parter_Quest);

        #region 小队信息
        NGUITools.FindChildComponent<UILabel>(my_TeamTrans, "Information/Label").text = TextManager.GetText_S(Locale.TextDef.Parter_Array);
        Transform informationTitle = NGUITools.FindChild(my_TeamTrans, "Information/TitleInfo");
        NGUITools.FindChildComponent<UILabel>(informationTitle, "Name").text = TextManager.GetText_S(TextDef.Partner_Name2);
        NGUITools.FindChildComponent<UILabel>(informationTitle, "Level").text = TextManager.GetText_S(Locale.TextDef.Parter_Level);
        NGUITools.FindChildComponent<UILabel>(informationTitle, "Relation").text = TextManager.GetText_S(TextDef.Partner_Status);
        NGUITools.FindChildComponent<UILabel>(informationTitle, "Today_Acitivey").text = TextManager.GetText_S(Locale.TextDef.Parter_Daily);
        NGUITools.FindChildComponent<UILabel>(informationTitle, "Week_Acitivey").text = TextManager.GetText_S(Locale.TextDef.Parter_Week);
        NGUITools.FindChildComponent<UILabel>(informationTitle, "Time").text = TextManager.GetText_S(TextDef.Partner_OffLine);
        NGUITools.FindChildComponent<UILabel>(m_inviteBtn, "Label").text = TextManager.GetText_S(Locale.TextDef.Donate_Invite);
        NGUITools.FindChildComponent<UILabel>(m_expulsionBtn, "Label").text = TextManager.GetText_S(Locale.TextDef.Partner_Out);
        NGUITools.FindChildComponent<UILabel>(m_getTeamBtn, "Label").text = TextManager.GetText_S(Locale.TextDef.Leave_Team);
        NGUITools.FindChildComponent<UILabel>(m_quitBtn, "Label").text = TextManager.GetText_S(Locale.TextDef.Leave_Team2);
        #endregion

        NGUITools.FindChildComponent<UILabel>(m_weekActivityDegree.transform.parent, "Describle").text = TextManager.GetText_S(Locale.TextDef.Parter_WeekDesc);
        NGUITools.FindChildComponent<UILabel>(m_weekActivityDegree.transform.parent, "GifeDesc").text = TextManager.GetText_S(Locale.TextDef.Parter_GiftDesc);

        NGUITools.FindChildComponent<UILabel>(my_TeamTrans,"Task/TitleInfo/TaskName").text = TextManager.GetText_S(Locale.TextDef.Parter_Task);
        NGUITools.FindChildComponent<UILabel>(my_TeamTrans, "Task/TitleInfo/Ative").text = TextManager.GetText_S(Locale.TextDef.Parter_Activeness);
        NGUITools.FindChildComponent<UILabel>(my_TeamTrans,"Task/TitleInfo/Times").text = TextManager.GetText_S(Locale.TextDef.Parter_Times);


    }

    /// <summary>
    /// Builds one row per BuddyDailyTask, with finished tasks moved after the others through a
    /// client-side sort id.
    /// </summary>
    private void WriteTask() 
    {
        // Finished tasks get sort ids 100, 101, … in key order, so they sort after any unfinished
        // task whose configured sort is below 100; e.g. keys 1, 2, 3 with sorts 5, 4, 3 and task 2
        // finished give the order 3, 1, 2.
        int sortId = 100;
        List<int> buddyTaskList = BuddyDailyTask.GetKeys(false, null);
        if (buddyTaskList != null)
        {
            List<BuddyDailyTask> buddyTaskDetailList = new List<BuddyDailyTask>();
            PartnerPanelLogic logic = Singleton<PanelLogicManager>.Instance.partnerLogic;
            for (int i = 0; i < buddyTaskList.Count; i++)
            {
                BuddyDailyTask bdt = BuddyDailyTask.Get(buddyTaskList[i]);

                // A task counts as finished once its progress reaches the configured num; both
                // sides are compared as long to avoid mixing uint and the table's type.
                if ((long)logic.GetTaskCount((uint)buddyTaskList[i]) >= bdt.num)
                {
                    bdt.SetClienSortId(sortId);  //做排序
                    sortId++;
                }
                else
                {
                    bdt.SetClienSortId(bdt.sort);
                }
                buddyTaskDetailList.Add(bdt);
            }
            // List.Sort is not stable, so tasks with equal sort ids may come out in any order.
            buddyTaskDetailList.Sort(SortBySortLevel);
            for (int i = 0; i < buddyTaskDetailList.Count; i++)
            {
                CreatTask(buddyTaskDetailList[i], i);
            }
        }
    }

    /// <summary>
    /// Orders tasks ascending by clientSortId; a null on either side compares as equal.
    /// </summary>
    private int SortBySortLevel(BuddyDailyTask x, BuddyDailyTask y)
    {
        if (x != null && y != null)
        {
            if (x.clientSortId < y.clientSortId)
            { return -1; }
            else if (x.clientSortId > y.clientSortId)
            { return 1; }
            else
            { return 0; }
        }
        return 0;
    }

    /// <summary>
    /// Instantiates one task row and places it by index: y = 88 - index * 30, so index 0 is at 88
    /// and index 2 at 28.
    /// </summary>
    private void CreatTask(BuddyDailyTask dailyTask,int index)
    {
        if (dailyTask == null)
        {
            return;
        }
        UnityEngine.Object taskAss = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>
            ("UI/Panel/PartnerPanel/ActivitiyTask");
        if (taskAss != null)
        {
            GameObject taskGO = UnityEngine.Object.Instantiate(taskAss) as GameObject;
            Transform taskTrans = taskGO.transform;
            // The row is named with the task id; TaskProgressRefresh finds rows by comparing this
            // name with server task ids.
            taskGO.name = dailyTask.id.ToString();
            taskTrans.parent = m_taskList;
            taskTrans.localScale = Vector3.one;
            taskTrans.localPosition = new Vector3(m_taskInitX, m_taskIntiY - index * m_taskHight, 0);
            UILabel nameLabel = NGUITools.FindChildComponent<UILabel>(taskTrans, "Name");
            UILabel gradeLabel = NGUITools.FindChildComponent<UILabel>(taskTrans, "Grade");
            UILabel numConstLabel = NGUITools.FindChildComponent<UILabel>(taskTrans, "NumTrans/NumConst");
            UILabel numLabel = NGUITools.FindChildComponent<UILabel>(taskTrans, "NumTrans/Num");
            nameLabel.text = dailyTask.describe;
            gradeLabel.text = dailyTask.active.ToString();
            //变量分配GC
            StringBuilder sb = StringUtils.newStringBuilder;
            sb.Append("/");
            sb.Append(dailyTask.num.ToString());
            numConstLabel.text = sb.ToString();
            // Current progress comes from partnerLogic; when it reaches num, every label in the
            // row turns gray to show the task is done.
            uint count = Singleton<PanelLogicManager>.Instance.partnerLogic.GetTaskCount((uint)dailyTask.id);
            numLabel.text = count.ToString();
            if ((long)count >= dailyTask.num)
            {
                nameLabel.color = Color.gray;
                gradeLabel.color = Color.gray;
                numConstLabel.color = Color.gray;
                numLabel.color = Color.gray;
            }
        }
    }

    /// <summary>
    /// 写入伙伴礼包
    /// </summary>
    private void WritePrize()
    {
        // Reads all gift keys and builds one box per gift, in key order.
        List<int> buddyGiftList = BuddyGift.GetKeys(false, null);
        if (buddyGiftList != null)
        {
            // The last key's threshold becomes the weekly maximum, so the gift with the largest
            // threshold has to be the last key for the bar to end at it.
            m_weekMaxActivityDegree = BuddyGift.Get(buddyGiftList[buddyGiftList.Count-1]).active_team;
            List<BuddyGift> buddyGiftDetailList = new List<BuddyGift>();
            for (int i = 0; i < buddyGiftList.Count; i++)
            {
                buddyGiftDetailList.Add(BuddyGift.Get(buddyGiftList[i]));
            }
            // Must be set before CreatGift, because BoxPosition reads m_boxNum.
            m_boxNum = buddyGiftDetailList.Count;
            for (int i = 0; i < buddyGiftDetailList.Count; i++)
            {
                CreatGift(buddyGiftDetailList[i],i);
            }
        }
    }

    /// <summary>
    /// Instantiates a gift box under m_boxList, named with the gift id so the click handler and
    /// ResetGiftShake can look the gift up again.
    /// </summary>
    private void CreatGift(BuddyGift gift,int index)
    {
        if (gift == null)
        {
            return;
        }
        UnityEngine.Object giftAss = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>
            ("UI/Panel/PartnerPanel/ActivitiyPrizeIcon");
        if (giftAss != null)
        {
            GameObject giftGO = UnityEngine.Object.Instantiate(giftAss) as GameObject;
            Transform giftTrans = giftGO.transform;
            giftGO.name = gift.id.ToString();
            giftTrans.parent = m_boxList;
            giftTrans.localScale = Vector3.one;
           
            Vector3 pos;
            pos = new Vector3();
            BoxPosition(gift, giftTrans, index, out pos);
            giftTrans.localPosition = pos;
            // The button uses the same "item_" + pic sprite in the normal, hover, pressed and
            // disabled states, so clicking does not switch images.
            UIResourPath.SetAllIcon(ResourceType.Item, NGUITools.FindChild(giftGO.transform, "Button/Background").GetComponent<UISprite>(), gift.pic.ToString());
            //变量分配GC
            StringBuilder sb = StringUtils.newStringBuilder;
            sb.Append("item_");
            sb.Append(gift.pic);
            string str =sb.ToString();
            UIButton button = NGUITools.FindChildComponent<UIButton>(giftGO.transform, "Button");
            button.normalSprite = str;
            button.hoverSprite = str;
            button.pressedSprite = str;
            button.disabledSprite = str;
            // The button label shows the activity threshold that unlocks this gift.
            NGUITools.FindChildComponent<UILabel>(giftGO.transform, "Button/Label").text = string.Format(TextManager.GetText_S(TextDef.Parter_Redeem),gift.active_team);
            UIEventListener.Get(giftTrans.Find("Button").gameObject).onClick += OnClick_GiftDetail;
        }
    }

    /// <summary>
    /// 伙伴礼包位置
    /// </summary>
    /// <param name="index"></param>
    private bool BoxPosition(BuddyGift gift, Transform boxTrans, int index, out Vector3 pos)
    {
        // Sets pos and returns isSucc, which is never set to true here; CreatGift uses only pos.
        bool isSucc = false;
        pos = Vector3.zero;
        if (gift != null && boxTrans != null)
        {
            // Spreads the bar length left after the boxes in proportion to the threshold, then
            // shifts by one box width per earlier box. With 4 boxes and thresholds 100, 200, 300,
            // 400: free length 655 - 3*66 = 457, so the 200 box (index 1) lands at int(457*0.5 +
            // 66) = 294 and the 400 box at 655.
            int x = ((int)(m_boxInitX + (m_boxBarLength - (m_boxNum -1) * m_boxLength) * (gift.active_team / m_weekMaxActivityDegree) + index * m_boxLength));
            pos.x = x;
            pos.y = m_boxInitY;
        }
        return isSucc;
    }

    /// <summary>
    /// Shows the weekly total and fills the bar so its end matches the box layout in BoxPosition.
    /// </summary>
    private void SetBarProgress(uint activeNum)
    {
        m_weekActivityDegree.text = activeNum.ToString();

        // Same formula as BoxPosition, with the count of passed boxes in place of the index.
        // Thresholds 100..400 with activeNum 200 give 200/400*457 + 1*66 = 294.5, so fillAmount =
        // 294.5/655 ≈ 0.45, which reaches the 200 box.
        float x = (activeNum) / m_weekMaxActivityDegree * (m_boxBarLength - (m_boxNum - 1) * m_boxLength) + IncludeBoxNum(activeNum) * m_boxLength;
        m_boxBar.GetComponent<UISprite>().fillAmount = x / (float)m_boxBarLength;
        ResetGiftShake(activeNum);
    }

    /// <summary>
    /// Counts gifts whose threshold is strictly below activeNum; an activity equal to a threshold
    /// does not add that box's width.
    /// </summary>
    private int IncludeBoxNum(uint activeNum)
    {
        int boxCount = 0;
        List<int> buddyGiftList = BuddyGift.GetKeys(false, null);
        if (buddyGiftList != null)
        {
            for (int i = 0; i < buddyGiftList.Count;i++)
            {
                if (BuddyGift.Get(buddyGiftList[i]).active_team < activeNum)
                {
                    boxCount++;
                }
            }

        }
        return boxCount;
    }

    /// <summary>
    /// Opens a detail popup for the clicked gift; the button's parent is the box object whose name
    /// is the gift id.
    /// </summary>
    private void OnClick_GiftDetail(GameObject btn)
    {
        UnityEngine.Object giftAss = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>
            ("UI/Panel/PartnerPanel/ActivitiyPrizeDetail");
        if (giftAss != null)
        {
            GameObject giftDetailGO = UnityEngine.Object.Instantiate(giftAss) as GameObject;
            int giftID = 0;
            if (int.TryParse(btn.transform.parent.name, out giftID))
            {
                BuddyGift buddyGift = BuddyGift.Get(giftID);
                if (buddyGift != null)
                {
                    Transform giftDetail = giftDetailGO.transform;
                    Transform offset = NGUITools.FindChild(giftDetail, "Anchor/Offset");
                    Transform content = NGUITools.FindChild(offset, "Content/Panel/Point");
                    giftDetailGO.name = "Gift";
                    // The popup is parented under My_Team and reset to the origin so it lays out
                    // over the team view.
                    giftDetail.parent = NGUITools.FindChild(transform, "Anchor/Offset/My_Team");
                    giftDetail.localScale = Vector3.one;
                    giftDetail.localPosition = Vector3.zero;
                    offset.localPosition = new Vector3(0, 0, 0);
                    NGUITools.FindChildComponent<UILabel>(content, "TeamPoint/Describel").text = TextManager.GetText_S(TextDef.Parter_Play);
                    NGUITools.FindChildComponent<UILabel>(content, "TeamLeaderPoint/Describel").text = TextManager.GetText_S(TextDef.Parter_Leaders);
                    NGUITools.FindChildComponent<UILabel>(offset, "Title").text = TextManager.GetText_S(TextDef.Parter_Vitality);
                    NGUITools.FindChildComponent<UILabel>(offset, "Describel").text = string.Format(TextManager.GetText_S(Locale.TextDef.Partner_Condition), buddyGift.active_team);

                    // Walks three levels up from the clicked close button to reach and destroy the
                    // popup root.
                    UIEventListener.Get(NGUITools.FindChild(offset, "Close_Button").gameObject).onClick += delegate(GameObject gameobj)
                    {
                        UnityEngine.Object.Destroy(gameobj.transform.parent.parent.parent.gameObject);
                    };
                    // Fills the leader and member reward slots of the popup from the gift's item
                    // columns.
                    LoadGiftList(content, buddyGift);
                }
            }
        }

    }
    /// <summary>
    /// Places up to 5 leader rewards under TeamLeaderPoint and up to 10 member rewards under
    /// TeamPoint. An item id of 0 is skipped and index moves on only for filled items, so rewards
    /// pack into consecutive slots; e.g. leader1 = 0 and leader2 set puts leader2 in slot 1.
    /// </summary>
    private void LoadGiftList(Transform parentPoint, BuddyGift buddyGift)
    {
        int index = 1;
        Transform point = NGUITools.FindChild(parentPoint, "TeamLeaderPoint");
        if (buddyGift.leader1 != 0)
        {
            LoadGift(point, buddyGift.leader1, buddyGift.leader1_num, index, true);
            index++;
        }
        if (buddyGift.leader2 != 0)
        {
            LoadGift(point, buddyGift.leader2, buddyGift.leader2_num, index, true);
            index++;
        }
        if (buddyGift.leader3 != 0)
        {
            LoadGift(point, buddyGift.leader3, buddyGift.leader3_num, index, true);
            index++;
        }
        if (buddyGift.leader4 != 0)
        {
            LoadGift(point, buddyGift.leader4, buddyGift.leader4_num, index, true);
            index++;
        }
        if (buddyGift.leader5 != 0)
        {
            LoadGift(point, buddyGift.leader5, buddyGift.leader5_num, index, true);
            index++;
        }

        // Index restarts at 1 because member rewards fill a separate slot group.
        index = 1;
        point = NGUITools.FindChild(parentPoint, "TeamPoint");
        if (buddyGift.mate1 != 0)
        {
            LoadGift(point, buddyGift.mate1, buddyGift.mate1_num, index, false);
            index++;
        }

        if (buddyGift.mate2 != 0)
        {
            LoadGift(point, buddyGift.mate2, buddyGift.mate2_num, index, false);
            index++;
        }

        if (buddyGift.mate3 != 0)
        {
            LoadGift(point, buddyGift.mate3, buddyGift.mate3_num,index, false);
            index++;
        }
        if (buddyGift.mate4 != 0)
        {
            LoadGift(point, buddyGift.mate4, buddyGift.mate4_num, index, false);
            index++;
        }
        if (buddyGift.mate5 != 0)
        {
            LoadGift(point, buddyGift.mate5, buddyGift.mate5_num,index, false);
            index++;
        }
        if (buddyGift.mate6 != 0)
        {
            LoadGift(point, buddyGift.mate6, buddyGift.mate6_num, index, false);
            index++;
        }
        if (buddyGift.mate7 != 0)
        {
            LoadGift(point, buddyGift.mate7, buddyGift.mate7_num,index, false);
            index++;
        }
        if (buddyGift.mate8 != 0)
        {
            LoadGift(point, buddyGift.mate8, buddyGift.mate8_num, index, false);
            index++;
        }
        if (buddyGift.mate9 != 0)
        {
            LoadGift(point, buddyGift.mate9, buddyGift.mate9_num, index, false);
            index++;
        }
        if (buddyGift.mate10 != 0)
        {
            LoadGift(point, buddyGift.mate10, buddyGift.mate10_num, index, false);
            index++;
        }
    }
    /// <summary>
    /// posIndex is 1-based; rewards past the number of slot children under parentPoint are dropped.
    /// </summary>
    private void LoadGift(Transform parentPoint, int itemId, int num, int posIndex, bool isForTeamLeader)
    {
        if (posIndex <= parentPoint.childCount)
        {
            Transform pointTrans = parentPoint.GetChild(posIndex - 1);
            GameObject itemGO = ItemSet.SetItem(pointTrans.gameObject, itemId, (uint)num, false, false);
            if (itemGO != null)
            {
                // A collider is added so the item receives clicks, and UIDragScrollView lets drags
                // on it scroll the reward panel.
                itemGO.AddComponent<BoxCollider>().size = new Vector3(100, 100, 0);
                itemGO.RequireComponent<UIDragScrollView>();
                itemGO.transform.localPosition = Vector3.zero;
                // The item is named with its item id; the click handler parses the name back to
                // open the item tips.
                itemGO.name = itemId.ToString();
                UIEventListener.Get(itemGO).onClick = delegate(GameObject _go)
                {
                    if (_go != null)
                    {
                        int _itemId = -1;
                        if (int.TryParse(_go.name, out _itemId))
                        {
                            Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(_itemId, _go, true, null, null,true);
                        }
                    }
                };
            }

        }
    }
    /// <summary>
    /// A leader sees the dismiss text on the quit button and any other known relation sees the
    /// leave text; Undefine keeps the current text.
    /// </summary>
    private void HandleWithRelation()
    {
        PartnerRelation relation = Singleton<PanelLogicManager>.Instance.partnerLogic.myRelation;
        if (relation != PartnerRelation.Undefine)
        {
            if (relation == PartnerRelation.TeamLeader)
            {
                NGUITools.FindChildComponent<UILabel>(m_quitBtn,"Label").text = TextManager.GetText_S(Locale.TextDef.Parter_Dismiss);
            }
            else
            {
                NGUITools.FindChildComponent<UILabel>(m_quitBtn, "Label").text = TextManager.GetText_S(Locale.TextDef.Leave_Team2);
            }
        }
    }

    /// <summary>
    /// 清除队伍成员
    /// </summary>
    private void ClearMember()
    {
        for (int i = m_memberList.childCount-1; i >= 0;i-- )
        {
            UnityEngine.Object.Destroy(m_memberList.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 写入队伍成员
    /// </summary>
    private void WriteMember()
    {
        // Tracks whether the selected player still appears among the members, so a stale selection
        // is cleared after rebuilding.
        bool haveSelect = false;
        List<PartnerMemberInfo> members = Singleton<PanelLogicManager>.Instance.partnerLogic.partnerTeamInfo.m_partnerMemberInfoList;
        for (int i = 0; i < members.Count; i++)
        {
            PartnerMemberInfo member = members[i];
            CreateMember(member, i);
            if (member != null && member.m_playerID == m_selectMemberId)
            {
                haveSelect = true;
            }
        }

        // The header shows the number of entries in the member list, including any null entries.
        MemberNumChange(members.Count);
        if (!haveSelect)
        {
            m_selectMemberId = 0;
        }
    }

    /// <summary>
    /// 队员人数变化
    /// </summary>
    public void MemberNumChange(int num)
    {
        // Formats the header as "count/max", e.g. 3 members with max_member 5 shows "3/5".
        StringBuilder sb = StringUtils.newStringBuilder;
        sb.Append(num.ToString());
        sb.Append("/");
        sb.Append(Singleton<PanelLogicManager>.Instance.partnerLogic.partnerTeamInfo.max_member.ToString());
        m_memberNumLabel.text = sb.ToString();
    }

    /// <summary>
    /// 创建队员
    /// </summary>
    /// <param name="partner"></param>
    /// <param name="index"></param>
    public void CreateMember(PartnerMemberInfo partner, int index)
    {
        // One row per member at y = 58 - 33 * index; the row is named with the player id, which
        // selection, refresh and removal parse back.
        UnityEngine.Object memberAss = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>
            ("UI/Panel/PartnerPanel/MemberInfo");
        if (memberAss != null)
        {
            GameObject memberGO = UnityEngine.Object.Instantiate(memberAss) as GameObject;
            Transform memberTrans = memberGO.transform;
            memberGO.transform.parent = m_memberList;
            memberGO.transform.localScale = Vector3.one;
            memberGO.name = partner.m_playerID.ToString();
            memberGO.transform.localPosition = new Vector3(m_memberInitX, m_memberInitY - m_memberHight * index, 0);
            UILabel nameLabel = NGUITools.FindChildComponent<UILabel>(memberTrans, "Name");
            nameLabel.text = partner.m_playerName;
            UILabel levelLabel = NGUITools.FindChildComponent<UILabel>(memberTrans, "Level");
            levelLabel.text = partner.m_level.ToString();
            UILabel activeLabel = NGUITools.FindChildComponent<UILabel>(memberTrans, "Week_Acitivey");
            activeLabel.text = partner.m_weekActive.ToString();
            UILabel todayActiveLabel = NGUITools.FindChildComponent<UILabel>(memberTrans, "Today_Acitivey/Num");
            todayActiveLabel.text = partner.m_todayActive.ToString();
            UILabel todayMaxActiveLabel = NGUITools.FindChildComponent<UILabel>(memberTrans, "Today_Acitivey/NumConst");
            todayMaxActiveLabel.text = partner.m_todayMaxActive.ToString();
            UILabel leaveTimeLabel = NGUITools.FindChildComponent<UILabel>(memberTrans, "Time");
            leaveTimeLabel.text = PartnerPanelLogic.GetLeaveTimeDescrible(partner.m_leaveTime);
            UILabel relation = NGUITools.FindChildComponent<UILabel>(memberTrans, "Relation");
            relation.text = PartnerPanelLogic.GetRelationDescrible(partner.m_relation);

            // Each row is clickable to select that member for the kick button.
            UIEventListener.Get(memberGO).onClick += OnClick_Member;
            // A positive leave time means the member is offline; the whole row, including the
            // static "Today" label, is grayed.
            if (partner.m_leaveTime > 0)
            {
                nameLabel.color = Color.gray;
                levelLabel.color = Color.gray;
                activeLabel.color = Color.gray;
                todayActiveLabel.color = Color.gray;
                todayMaxActiveLabel.color = Color.gray;
                leaveTimeLabel.color = Color.gray;
                relation.color = Color.gray;
                NGUITools.FindChildComponent<UILabel>(memberTrans,"Today_Acitivey/Label").color = Color.gray;
            }
        }
    }

   

    #region 操作队员状态刷新

    /// <summary>
    /// 队员离线时间改变
    /// </summary>
    public void MemberLeaveTimeChange(ulong roleID, uint leaveTime)
    {
        // Updates the offline-time label of every row whose name parses to roleID; rows whose
        // names fail to parse get id 0.
        for (int i = 0; i < m_memberList.childCount; i++ )
        {
            ulong id = 0;
            var name = m_memberList.GetChild(i).name;
            ulong.TryParse(name,out id);
            if (id == roleID)
            {
                NGUITools.FindChildComponent<UILabel>(m_memberList.GetChild(i),"Time").text = PartnerPanelLogic.GetLeaveTimeDescrible(leaveTime);
            }
        }
    }

    /// <summary>
    /// 队员活跃度的改变
    /// </summary>
    public void MemberActiveChange(ulong roleID, uint dayActive, uint weekActive)
    {
        // Updates only the week and today activity labels of matching rows; the bar total is
        // redrawn only by WeekActiveChange.
        for (int i = 0; i < m_memberList.childCount; i++ )
        {
            ulong id = 0;
            var name = m_memberList.GetChild(i).name;
            ulong.TryParse(name,out id);
            if (id == roleID)
            {
                NGUITools.FindChildComponent<UILabel>(m_memberList.GetChild(i),"Week_Acitivey").text = weekActive.ToString();
                NGUITools.FindChildComponent<UILabel>(m_memberList.GetChild(i),"Today_Acitivey/Num").text = dayActive.ToString();
            }
        }
    }

    /// <summary>
    /// 成员退出队伍
    /// </summary>
    /// <param name="roleId"></param>
    public void RemoveMember(ulong roleId)
    {
        // Destroys the first row whose name matches roleId and moves the rows below it up to close
        // the gap.
        int removeId = -1;
        for (int i = 0; i < m_memberList.childCount; i++)
        {
            ulong id = 0;    
            string name = m_memberList.GetChild(i).name;
            ulong.TryParse(name, out id);
            if (id == roleId)
            {
                UnityEngine.Object.Destroy(m_memberList.GetChild(i).gameObject);
                removeId = i;
                break;
            }
        }
        // Destroy is deferred, so the removed row is still child removeId; each row from there on
        // moves up one row height (33), e.g. a row at y = -8 moves to 25.
        if (removeId != -1 && removeId < m_memberList.childCount)
        {
            for (int i = removeId; i < m_memberList.childCount; i++)
            {
                Vector3 localPos = m_memberList.GetChild(i).localPosition;
                m_memberList.GetChild(i).localPosition = new Vector3(localPos.x,localPos.y + m_memberHight,0);
            }
        }
    }
    #endregion
    /// <summary>
    /// A row name that does not parse as a player id clears the selection.
    /// </summary>
    private void OnClick_Member(GameObject go)
    {
        ulong id = 0;
        if (ulong.TryParse(go.name,out id))
        {
            m_selectMemberId = id;
        }
        else
        {
            m_selectMemberId = 0;
        }
    }

    /// <summary>
    /// Without a team this shows the create popup; a leader opens the friends panel and closes this
    /// panel; other members get a prompt.
    /// </summary>
    private void OnClick_Invite(GameObject go)
    {
        if (Singleton<PanelLogicManager>.Instance.partnerLogic.partnerTeamInfo.m_teamID == 0)
        {
            HandleInitBuildTeam();
        }
        else
        {
            if (Singleton<PanelLogicManager>.Instance.partnerLogic.myRelation == PartnerRelation.TeamLeader)
            {
                FriendsPanel.Open();
                SinglePanelMgr.ClosePanel<PartnerPanel>();
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Parter_Notcount), null, null, 0, MsgPriority.Low, true);
            }
        }
    }

    /// <summary>
    /// Shows the Parter_Formed prompt, then sends U2GS_OperateTeam with operate type 1 for each
    /// member except the local player, found by comparing with the RoleID property.
    /// </summary>
    private void OnClick_Team(GameObject go)                //解散队伍
    {
        if (Singleton<PanelLogicManager>.Instance.partnerLogic.partnerTeamInfo.m_teamID == 0)
        {
            HandleInitBuildTeam();
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Parter_Formed), null, null, 0, MsgPriority.Low, true);

            PartnerTeamInfo info = Singleton<PanelLogicManager>.Instance.partnerLogic.partnerTeamInfo;
            if (info != null && info.m_partnerMemberInfoList != null && info.m_partnerMemberInfoList.Count > 0)
            {
                for (int i = 0; i < info.m_partnerMemberInfoList.Count; i++)
                {
                    if (info.m_partnerMemberInfoList[i].m_playerID != PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
                    {
                        Network.Messages.U2GS_OperateTeam operateTeam = new Network.Messages.U2GS_OperateTeam();
                        operateTeam.m_operatedID = info.m_partnerMemberInfoList[i].m_playerID;
                        operateTeam.m_operateType = 1;
                        Network.Networker.Instance.SendMessage(operateTeam);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Kicking needs a team, leader status and a selected member other than the local player; each
    /// failed check shows its own prompt and sends nothing.
    /// </summary>
    private void OnClick_Expulsion(GameObject go)           //伙伴踢出
    {
        if (Singleton<PanelLogicManager>.Instance.partnerLogic.partnerTeamInfo.m_teamID == 0)
        {
            HandleInitBuildTeam();
        }
        else
        {
            if (Singleton<PanelLogicManager>.Instance.partnerLogic.myRelation == PartnerRelation.TeamLeader)
            {
                if (m_selectMemberId != 0)
                {
                    if (m_selectMemberId != PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID))
                    {
                        Confirm_Expulsion();
                    }
                    else
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Partner_cannot), null, null, 0, MsgPriority.Low, true);
                    }
                }
                else
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Parter_SelectOne), null, null, 0, MsgPriority.Low, true);
                }
            }
            else
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Parter_NotLeader), null, null, 0, MsgPriority.Low, true);
            }
        }
    }

    /// <summary>
    /// The accept delegate reads m_selectMemberId when it is clicked, not when the dialog opens, so
    /// changing the selection while the dialog is open changes who is kicked.
    /// </summary>
    private void Confirm_Expulsion()
    {
        ButtonInformation cancel = new ButtonInformation();
        cancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
        cancel.buttonFunc = null;
        ButtonInformation accept = new ButtonInformation();
        accept.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
        accept.buttonDelegate += delegate(GameObject btn)
        {
            U2GS_KickCompanion _base = new U2GS_KickCompanion();
            _base.m_target_roleid = m_selectMemberId;
            Networker.Instance.SendMessage(_base);
        };
        PartnerMemberInfo memberInfo = Singleton<PanelLogicManager>.Instance.partnerLogic.GetMemberInfo(m_selectMemberId);
        string str = string.Empty;
        // If the selected player is not found in partnerLogic, the dialog shows an empty message.
        if (memberInfo != null)
        {
            str = string.Format(TextManager.GetText_S(TextDef.Partner_KickoutHint), memberInfo.m_playerName, memberInfo.m_weekActive);
        }

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, accept, cancel, 0, MsgPriority.Low, true);
    }



    /// <summary>
    /// Without a team this shows the create popup; otherwise it asks for confirmation before
    /// leaving.
    /// </summary>
    private void OnClick_Quit(GameObject go)                //退出队伍
    {
        if (Singleton<PanelLogicManager>.Instance.partnerLogic.partnerTeamInfo.m_teamID == 0)
        {
            HandleInitBuildTeam();
        }
        else
        {
            Confirm_Quit();
        }
    }

    /// <summary>
    /// On confirm, sends the exit request and closes the partner panel at once; leaders and members
    /// see different confirmation text.
    /// </summary>
    private void Confirm_Quit()
    {
        ButtonInformation cancel = new ButtonInformation();
        cancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
        cancel.buttonFunc = null;
        ButtonInformation accept = new ButtonInformation();
        accept.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
        accept.buttonDelegate += delegate(GameObject btn)
        {
            U2GS_ExitCompanion _base = new U2GS_ExitCompanion();
            Networker.Instance.SendMessage(_base);
            SinglePanelMgr.ClosePanel<PartnerPanel>();
        };
        string str = string.Empty;
        if (Singleton<PanelLogicManager>.Instance.partnerLogic.myRelation == PartnerRelation.TeamLeader)
        {
            str = TextManager.GetText_S(TextDef.Parter_Quest1);
        }
        else
        {
            str = TextManager.GetText_S(TextDef.Parter_Quest2);
        }

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, accept, cancel, 0, MsgPriority.Low, true);
    }

    /// <summary>
    /// 任务进度刷新
    /// </summary>
    public void TaskProgressRefresh()
    {
        // Matches each server task with the row whose name equals its task id string and updates
        // only the progress label; tasks with no row are skipped.
        int childCount = m_taskList.childCount;
        List<PartnerTask> taskList = Singleton<PanelLogicManager>.Instance.partnerLogic.partnerTaskInfo.m_partnerTaskList;
        for (int i = 0; i < taskList.Count; i++)
        {
            for (int j = 0; j < childCount; j++)
            {
                if (string.Compare(m_taskList.GetChild(j).name, taskList[i].m_taskId.ToString()) == 0)
                {
                    NGUITools.FindChildComponent<UILabel>(m_taskList.GetChild(j), "NumTrans/Num").text = taskList[i].m_taskProgress.ToString();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 每周活跃度的改变
    /// </summary>
    public void WeekActiveChange()
    {
        // The weekly team activity is the sum of all members' weekly activity, kept as uint.
        uint weekActive = 0;
        List<PartnerMemberInfo> membeInfo = Singleton<PanelLogicManager>.Instance.partnerLogic.partnerTeamInfo.m_partnerMemberInfoList;
        for (int i = 0; i < membeInfo.Count; i++)
        {
            weekActive += membeInfo[i].m_weekActive;
        }
        SetBarProgress(weekActive);
    }

    /// <summary>
    /// 重设礼包抖动
    /// </summary>
    /// <param name="acitveNum"></param>
    private void ResetGiftShake(uint acitveNum)
    {
        // Gifts whose threshold is reached (active_team <= acitveNum) play Gift_Shake once; the
        // others stop it and reset the icon rotation to zero so a stopped box is not left tilted.
        for (int i = 0; i < m_boxList.childCount; i++)
        {
            Transform gift = m_boxList.GetChild(i);
            string name = gift.name;
            int id = 0;
            if (int.TryParse(name, out id))
            {
                BuddyGift buddyGift = BuddyGift.Get(id);
                if (buddyGift != null)
                {
                    string animation = "Gift_Shake";
                    Animation anim = gift.Find("Button/Background").GetComponent<Animation>();
                    AnimationState giftAnimation = anim[animation];
                    if (buddyGift.active_team <= acitveNum)
                    {
                        giftAnimation.wrapMode = WrapMode.Once;
                        anim.Play(animation);
                    }
                    else
                    {
                        anim.Stop(animation);
                        NGUITools.FindChild(gift, "Button/Background").localEulerAngles = Vector3.zero;
                    }
                }
            }
        }
    }
 
}

/*
 * Drives the received-mail panel: a scrolling list of mail rows on the left and the selected
 * mail's details on the right. Rows are built from the mail panel logic's mailInfo list, using at
 * most maxReadMailNum of its last entries. Each row carries a MailInfoEx whose m_sortTime comes
 * from two static counters, and ChangeSelectMailInfo picks the active row with the lowest value.
 * Adds and deletes shift rows by hand in steps of m_distanceFactor. The filter (all, system mail
 * with an empty sender name, or player mail) only toggles rows active and recounts the
 * unread/total label through MailNumOp. Selecting a row sends U2GS_ReadMail unless the logic holds
 * that mail locally, and WriteMailContent fills the detail side from a MailDetail; the lock,
 * receive and delete buttons send requests, while public methods such as ChangeLockButton,
 * DeleteMailItem and DeleteMailInfo change what is shown.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Common;
using Network.Messages;
using UICommon;
using System.Text;

/// <summary>
/// Must sit on the panel root: Awake finds its widgets by fixed child paths under this transform,
/// and several lookups are dereferenced at once.
/// </summary>
public class GetMailComponent : MonoBehaviour
{
    /// <summary>
    /// Static, so its value carries over between instances and reopenings of the panel; AddMail
    /// with isInit hands out its current value and then raises it by one.
    /// </summary>
    private static int m_sortMaxIndex = 100;
    /// <summary>
    /// Static and only ever lowered: InitMail lowers it by the rows it builds, AddMail by each
    /// batch size and LoadHiddenMailIfExist by one, so every m_sortTime handed out stays at or
    /// above it.
    /// </summary>
    private static int m_sortMinIndex = 100;
    /// <summary>
    /// Days-left value that ConfirmForDel writes into the cached MailDetail and shows.
    /// </summary>
    private static int m_defaultDay = 7;

    private const ulong m_mailRoleID = 100000001;
    /// <summary>
    /// Local y that ReSetGridPanelToStarPos gives the list's clipping panel.
    /// </summary>
    private const int m_gridStartY = -220;
    /// <summary>
    /// Height of one row in local units; ReplaceMail and LoadHiddenMailSort shift rows by multiples
    /// of it.
    /// </summary>
    private const int m_distanceFactor = 100;
    /// <summary>
    /// Which rows are shown: All shows every row, System only mail with an empty sender name,
    /// Player only mail with a sender name.
    /// </summary>
    enum ReadMailModel
    {
        All = 0,
        System,
        Player,
    }
    public enum MailOp
    {
        Init = 0,
        Add,
        Del,
        Read,
        Change,
    }
    /// <summary>
    /// Unread and total counts of the rows the current filter shows, written into m_readMailInfo as
    /// (unread/total).
    /// </summary>
    int m_noReadMailNum = 0;
    int m_allMailNum = 0;

    Vector2 m_startClipOffset = new Vector2(0f, 0f);
    /// <summary>
    /// Row that carries the checkmark; m_selecetMailInfo is the MailInfoEx stored on it, and
    /// SetSelectMail sets both together.
    /// </summary>
    GameObject m_selectMail = null;
    MailInfoEx m_selecetMailInfo = null;
    /// <summary>
    /// Set when DeleteMailInfo removes the selected row; ReArrangement consumes it and picks a new
    /// selection.
    /// </summary>
    bool m_isChangeSelectMailInfo = false;
    ReadMailModel m_readModel = ReadMailModel.All;

    UIGrid m_getMailGrid = null;
    UIToggle m_firstMail = null;
    UIToggle m_getMailToggle = null;

    UILabel m_getMailSenderName = null;
    UILabel m_getMailTheme = null;
    UILabel m_getMailLeftDay = null;

    GameObject m_money = null;

    UIButton m_lockButton = null;
    UIButton m_goods1Button = null;
    UIButton m_goods2Button = null;

    /// <summary>
    /// The two goods buttons in order; WriteMailContent shows at most this many attachments,
    /// attachment i on button i.
    /// </summary>
    private List<UIButton> m_goodsButton = new List<UIButton>();

    UIButton m_allButton = null;
    UIButton m_systemButton = null;
    UIButton m_playerButton = null;
    UIImageButton m_showButton = null;

    GameObject m_popPanelMask = null;
    GameObject m_mailContentMask = null;

    /// <summary>
    /// The three filter buttons, walked by HiddenOtherSelect to clear their marks.
    /// </summary>
    private List<UIButton> m_popButtion = new List<UIButton>();
    bool m_isMailTypeShow = false;
    Transform m_showSelectTrans = null;
    /// <summary>
    /// Parent name of the last chosen filter button; empty at start so the first choice always
    /// runs.
    /// </summary>
    string m_selectType = string.Empty;


    private UILabel m_readMailInfo = null;
    private UILabel m_receMailTime = null;

    UIImageButton m_receiveButton = null;
    UIImageButton m_delete = null;
    UIImageButton m_deleteAll = null;

    bool m_isOpen = true;

    private CNGUIHTML m_html;
    /// <summary>
    /// Sprite names of the expression atlas, filled by InitSupportedFace.
    /// </summary>
    private Dictionary<string, bool> m_supportedFace = new Dictionary<string, bool>();

    private UIPlayTween m_playTween;
    MailItemComponent mailItemComponent;
    /// <summary>
    /// Read-only view of the selected row's MailInfoEx for other code.
    /// </summary>
    public MailInfoEx selecetMailInfo
    {
        get{ return m_selecetMailInfo;}
    }
    void Awake()
    {
        InitSupportedFace();
        m_readModel = ReadMailModel.All;
        // Adds the row factory at runtime; every mail row in this class is made by its
        // CreatMailItem.
        mailItemComponent = gameObject.AddComponent<MailItemComponent>();
        m_popPanelMask = NGUITools.FindChild(this.transform, "Anchor/Offset/BG/PopPanelMask").gameObject;

        Transform panelTrans = NGUITools.FindChild(this.transform, "Anchor/Offset/Get_Mail/Content");
        Transform listTrans = NGUITools.FindChild(panelTrans, "Left_List/Panel");
        m_getMailGrid = NGUITools.FindChildComponent<UIGrid>(listTrans, "Grid");
        m_mailContentMask = NGUITools.FindChild(listTrans, "MailMask").gameObject;
        m_readMailInfo = NGUITools.FindChildComponent<UILabel>(panelTrans, "Left_List/Pop_Panel/Show_Button/Num");

        Transform describeTrans = NGUITools.FindChild(panelTrans, "Right_Content");
        Transform infoTrans = NGUITools.FindChild(describeTrans, "Describel");
        m_getMailSenderName = NGUITools.FindChildComponent<UILabel>(infoTrans, "Name/Value");
        m_getMailTheme = NGUITools.FindChildComponent<UILabel>(infoTrans, "Theme/Value");
        m_getMailLeftDay = NGUITools.FindChildComponent<UILabel>(infoTrans, "Tip/Value");
        m_receMailTime = NGUITools.FindChildComponent<UILabel>(infoTrans, "RecTime");
        Transform mailContentTrans = NGUITools.FindChild(describeTrans, "Mail_Content");
        m_lockButton = NGUITools.FindChildComponent<UIButton>(mailContentTrans, "Lock");
        m_goods1Button = NGUITools.FindChildComponent<UIButton>(mailContentTrans, "Goods/Goods1_Button");
        m_goods2Button = NGUITools.FindChildComponent<UIButton>(mailContentTrans, "Goods/Goods2_Button");
        m_goodsButton.Add(m_goods1Button);
        m_goodsButton.Add(m_goods2Button);

        m_showSelectTrans = NGUITools.FindChild(panelTrans, "Left_List/Pop_Panel/Show_Select");
        m_allButton = NGUITools.FindChildComponent<UIButton>(m_showSelectTrans, "All/Button");
        m_systemButton = NGUITools.FindChildComponent<UIButton>(m_showSelectTrans, "System/Button");
        m_playerButton = NGUITools.FindChildComponent<UIButton>(m_showSelectTrans, "Player/Button");
        m_showButton = NGUITools.FindChildComponent<UIImageButton>(panelTrans, "Left_List/Pop_Panel/Show_Button");
        m_popButtion.Add(m_allButton);
        m_popButtion.Add(m_systemButton);
        m_popButtion.Add(m_playerButton);

        m_playTween = panelTrans.gameObject.AddComponent<UIPlayTween>();

        m_money = NGUITools.FindChild(mailContentTrans, "Goods/Money").gameObject;
        m_receiveButton = NGUITools.FindChildComponent<UIImageButton>(mailContentTrans, "Goods/Receive_Button");
        m_delete = NGUITools.FindChildComponent<UIImageButton>(describeTrans, "Delete_Button");
        m_deleteAll = NGUITools.FindChildComponent<UIImageButton>(describeTrans, "DeleteAll_Button");
        m_getMailToggle = NGUITools.FindChildComponent<UIToggle>(this.transform, "Anchor/Offset/MailButton/Get_Mail");
        m_html = describeTrans.FindChild("Mail_Content/ContentPanel/Text").GetComponent<CNGUIHTML>();
		
        // Click and press handlers are hooked only when all eight of these widgets exist;
        // otherwise the panel shows but none of these buttons reacts.
        if (m_lockButton != null && m_goods1Button != null && m_goods2Button != null && m_receiveButton != null && m_delete != null && m_deleteAll != null &&
            m_popPanelMask != null && m_mailContentMask != null)
        {
            UIEventListener.Get(m_lockButton.gameObject).onClick += OnClick_LockButton;
            UIEventListener.Get(m_receiveButton.gameObject).onClick += OnClick_ReceiveButton;
            UIEventListener.Get(m_delete.gameObject).onClick += OnClick_DeleteButton;
            UIEventListener.Get(m_deleteAll.gameObject).onClick += OnClick_DeleteAllButton;

            UIEventListener.Get(m_allButton.gameObject).onClick += MailTypeChange;
            UIEventListener.Get(m_systemButton.gameObject).onClick += MailTypeChange;
            UIEventListener.Get(m_playerButton.gameObject).onClick += MailTypeChange;
            // onPress fires on both press and release, and OnPress_MailType ignores the flag, so
            // the mark moves on either one.
            UIEventListener.Get(m_allButton.gameObject).onPress += OnPress_MailType;
            UIEventListener.Get(m_systemButton.gameObject).onPress += OnPress_MailType;
            UIEventListener.Get(m_playerButton.gameObject).onPress += OnPress_MailType;
            UIEventListener.Get(m_showButton.gameObject).onClick += ShowButton;
            // Clicking either mask, which covers the list and the detail while the filter popup is
            // open, closes the popup.
            UIEventListener.Get(m_popPanelMask).onClick += OnClick_HiddenMail;
            UIEventListener.Get(m_mailContentMask).onClick += OnClick_HiddenMail;
        }
    }

    public void InitComponent()
    {
        // Resets the filter to All before building, so InitMail's rows and counts all match it.
        m_readModel = ReadMailModel.All;
        InitMail();
        Singleton<PanelLogicManager>.Instance.mailPanelLogic.SetReadMailTime();
    }

    public void UpdateComponent()
    {
    }

    /// <summary>
    /// Selects the first row the current filter shows; an empty list or no matching row leaves the
    /// selection as it was.
    /// </summary>
    public void FromGet()
    {
        if (m_getMailGrid.transform.childCount > 0)
        {
            GameObject go = SeekModelFirstMail();
            if (go != null)
            {
                SetSelectMail(go);
            }
        }
    }
    /// <summary>
    /// Walks rows in child order, not by m_sortTime, and returns the first one the filter shows, or
    /// null when none does.
    /// </summary>
    GameObject SeekModelFirstMail()
    {
        if (m_getMailGrid.transform.childCount > 0)
        {
            for(int i = 0;i < m_getMailGrid.transform.childCount;i++)
            {
                Transform go = m_getMailGrid.transform.GetChild(i);
                MailInfoEx mailInfoEX = UICustomDataHolder.Get(go.gameObject).data as MailInfoEx;
                if (m_readModel == ReadMailModel.All)
                {
                    return go.gameObject;
                }
                else if (m_readModel == ReadMailModel.System)
                {
                    if (mailInfoEX.m_mailInfo.m_senderName == string.Empty)
                    {
                        return go.gameObject;
                    }
                }
                else
                {
                    if (mailInfoEX.m_mailInfo.m_senderName != string.Empty)
                    {
                        return go.gameObject;
                    }
                }
            }
        }
        return null;
    }

    void InitMail()
    {
        int unReadMailNum = 0;
        int allMailNum = 0;
        List<MailInfo> list = Singleton<PanelLogicManager>.Instance.mailPanelLogic.mailInfo;
        if(list != null && list.Count > 0)
        {
            int maxGetMailNum = Singleton<PanelLogicManager>.Instance.mailPanelLogic.maxReadMailNum;
            // With 5 entries and a cap of 3 this gives 2, so only indices 2, 3 and 4 get rows; at
            // or under the cap every entry gets one.
            int mailStartNum = (list.Count <= maxGetMailNum) ? 0 : (list.Count - maxGetMailNum);
            int m_curNum = 0;
            for (int i = mailStartNum; i < list.Count; i++)
            {
                // A null entry is not counted as unread, but it still gets a row below.
                if (list[i] != null && list[i].m_mailReadTime == 0)
                {
                    unReadMailNum++;
                }
                MailInfoEx mailInfoEX = new MailInfoEx(list[i]);
                // Later entries get higher values: with 5 entries and m_sortMinIndex at 100,
                // indices 2, 3 and 4 get 97, 98 and 99, all below the minimum at entry.
                mailInfoEX.m_sortTime = m_sortMinIndex - (list.Count - i);
                GameObject go = mailItemComponent.CreatMailItem("UI/Panel/MailPanel/Mail_Item", mailInfoEX, m_curNum, m_getMailGrid, OnClick_Mail);
                // m_curNum counts rows made so far, so only the first created row is selected
                // here.
                if (m_curNum == 0)
                {
                    SetSelectMail(go);
                }
                m_curNum++;
            }
            // Lowers the shared minimum by the rows just built, 100 to 97 in the example, so later
            // normal additions sort below them.
            m_sortMinIndex -= (list.Count - mailStartNum);
            allMailNum = list.Count - mailStartNum;
        }
        m_getMailGrid.repositionNow = true;
        m_allButton.gameObject.SetActive(true);
        // Sets both counters outright, replacing whatever an earlier filter had counted.
        MailNumOp(MailOp.Init, unReadMailNum, allMailNum);
    }

    /// <summary>
    /// Adds rows for new mail. Normal adds take m_sortTime values below m_sortMinIndex: with it at
    /// 97 and two mails they get 95 and 96, and it becomes 95. With isInit each mail takes the
    /// current m_sortMaxIndex, 100 then 101 and so on, which then rises by one.
    /// </summary>
    public void AddMail(List<MailInfo> mailInfoList, bool isInit = false)
    {
        if (mailInfoList != null && mailInfoList.Count > 0)
        {
            for (int i = 0; i < mailInfoList.Count; i++)
            {
                MailInfoEx mailInfoEX = new MailInfoEx(mailInfoList[i]);
                if (isInit == false)
                {
                    mailInfoEX.m_sortTime = m_sortMinIndex - (mailInfoList.Count - i);
                }
                else
                {
                    mailInfoEX.m_sortTime = m_sortMaxIndex;
                    m_sortMaxIndex++;
                }
                bool isHide = true;
                // A mail the filter shows pushes every existing row down one row height and counts
                // as one more unread and one more total; a hidden one is still made but
                // deactivated and not counted.
                if (!IsShownByReadModel(mailInfoList[i]))
                {
                    isHide = false;
                }
                else
                {
                    ReplaceMail(1, true);
                    MailNumOp(MailOp.Add, 1, 1);
                }
                // The loop index only names the row. CreatMailItem puts the row at the top, in the
                // room made above, so a later mail of the batch sits above the earlier ones.
                GameObject go = mailItemComponent.CreatMailItem("UI/Panel/MailPanel/Mail_Item", mailInfoEX, i, m_getMailGrid, OnClick_Mail);
                if (isHide == false)
                {
                    go.SetActive(false);
                }
            }
			
            if(isInit == false)
            {
                m_sortMinIndex -= mailInfoList.Count;
            }
        }
    }

    /// <summary>
    /// Removes the row for mailID, searching from the last child back, and stops at the first
    /// match.
    /// </summary>
    public void DeleteMailInfo(UInt64 mailID)
    {
        Transform getMailGridTrans = m_getMailGrid.gameObject.transform;
        // Stays at -1 when no row matches, and then nothing below runs.
        float startHide = -1;
        bool isFound = false;
        for (int i = getMailGridTrans.childCount; i > 0; i--)
        {
            MailInfoEx mailInfoEX = UICustomDataHolder.Get(getMailGridTrans.GetChild(i - 1).gameObject).data as MailInfoEx;
            if (mailID == mailInfoEX.m_mailInfo.m_mailID)
            {
                // Deactivated as well as destroyed because Destroy only takes effect at the end of
                // the frame, so the removed row still sits among the children while the steps
                // below walk them.
                getMailGridTrans.GetChild(i - 1).gameObject.SetActive(false);
                startHide = getMailGridTrans.GetChild(i - 1).localPosition.y;
                isFound = true;
                GameObject.Destroy(getMailGridTrans.GetChild(i - 1).gameObject);
                // Only flags the need for a new selection; ReArrangement picks the replacement
                // later.
                if (mailID == m_selecetMailInfo.m_mailInfo.m_mailID)
                {
                    m_isChangeSelectMailInfo = true;
                }
                // Lowers only the total; the unread count stays as it was even when the removed
                // mail was unread.
                MailNumOp(MailOp.Del, 1, 1);
                break;
            }
        }
        if (isFound == false)
        {
            return;
        }
        // The gap is filled from the logic list when a shown row can be loaded; otherwise rows
        // below the gap move up one row height.
        if (LoadHiddenMailIfExist(startHide) == false)
        {
            ReplaceMail(1, false, startHide);
        }
    }

    /// <summary>
    /// Brings one entry of the logic list into the grid after a delete. With 12 entries and a cap
    /// of 10 it takes index 2; with fewer entries than the cap nothing is loaded and the caller
    /// closes the gap.
    /// </summary>
    bool LoadHiddenMailIfExist(float removeMaily)
    {
        List<MailInfo> list = Singleton<PanelLogicManager>.Instance.mailPanelLogic.mailInfo;
        int maxGetMailNum = Singleton<PanelLogicManager>.Instance.mailPanelLogic.maxReadMailNum;
        if (list != null && list.Count >= maxGetMailNum)
        {
            MailInfoEx mailInfoEX = new MailInfoEx(list[list.Count - maxGetMailNum]);
            bool isShow = IsShownByReadModel(mailInfoEX.m_mailInfo);
            // Rows above the removed one move down one row height, which frees position 0 for the
            // loaded row when the current filter shows it.
            if (isShow)
            {
                LoadHiddenMailSort(1, removeMaily);
            }
            // Takes the current minimum and then lowers it, so the new row's value is at or below
            // every m_sortTime handed out so far.
            mailInfoEX.m_sortTime = m_sortMinIndex;
            m_sortMinIndex--;
            GameObject go = mailItemComponent.CreatMailItem("UI/Panel/MailPanel/Mail_Item", mailInfoEX, 0, m_getMailGrid, OnClick_Mail);
            // A row the current filter does not show stays inactive and uncounted, and the caller
            // closes the gap instead.
            if (isShow == false)
            {
                go.SetActive(false);
                return false;
            }
            // A shown row counts once more in the total, and once more in unread when its
            // m_mailReadTime is 0.
            MailNumOp(MailOp.Change, (mailInfoEX.m_mailInfo.m_mailReadTime > 0) ? 0 : 1, 1);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks a new selection only after a delete removed the selected row, then clears the flag so
    /// later calls do nothing.
    /// </summary>
    public void ReArrangement()
    {
        if (m_isChangeSelectMailInfo)
        {
            ChangeSelectMailInfo();
            m_isChangeSelectMailInfo = false;
        }

    }
    /// <summary>
    /// Puts the list's clipping panel back at its start y and clip offset so the list shows from
    /// its beginning; x and z keep their values.
    /// </summary>
    public void ReSetGridPanelToStarPos()
    {
        UIPanel panel = m_getMailGrid.transform.parent.GetComponent<UIPanel>();
        Vector3 tmpPos = panel.transform.localPosition;
        panel.transform.localPosition = new Vector3(tmpPos.x, m_gridStartY, tmpPos.z);
        panel.clipOffset = m_startClipOffset;
    }

    /// <summary>
    /// Add increases both counters by num and ignores allNum. Change adds num to unread and allNum to
    /// the total. Read always subtracts exactly one, whatever num is. Del lowers only the total.
    /// </summary>
    void MailNumOp(MailOp op, int num = 1, int allNum = 1)
    {
        switch (op)
        {
            case MailOp.Init:
                m_noReadMailNum = num;
                m_allMailNum = allNum;
                break;
            case MailOp.Add:
                m_noReadMailNum += num;
                m_allMailNum += num;
                break;
            case MailOp.Del:
                m_allMailNum-= num;
                break;
            case MailOp.Read:
                m_noReadMailNum--;
                break;
            case MailOp.Change:
                m_noReadMailNum += num;
                m_allMailNum += allNum;
                break;
        }
        // Every operation ends by redrawing the label, so 3 unread of 8 shown reads (3/8).
        m_readMailInfo.text = string.Format("({0}/{1})", m_noReadMailNum, m_allMailNum);
    }
    /// <summary>
    /// Counts a mail as read only when the filter shows it, since the counters only cover shown
    /// rows.
    /// </summary>
    public void ReadMailNumOp(MailInfo mailInfo)
    {
        if (IsShownByReadModel(mailInfo))
        {
            MailNumOp(MailOp.Read, 1, 1);
        }
    }

    /// <summary>
    /// Whether the current filter shows the mail: the system filter hides mail from a player (a
    /// sender name), the player filter hides system mail (no sender name).
    /// </summary>
    bool IsShownByReadModel(MailInfo mailInfo)
    {
        return !((m_readModel == ReadMailModel.System && mailInfo.m_senderName != string.Empty) ||
            (m_readModel == ReadMailModel.Player && mailInfo.m_senderName == string.Empty));
    }

    /// <summary>
    /// Selects the active row with the lowest m_sortTime; on a tie the earlier child wins because
    /// the test is strict. With no active row the detail side is cleared.
    /// </summary>
    public void ChangeSelectMailInfo()
    {
        Transform getMailGridTrans = m_getMailGrid.transform;
        int sortTime = int.MaxValue;
        GameObject go = null;
        for (int i = 0; i < getMailGridTrans.childCount; i++)
        {
            if (getMailGridTrans.GetChild(i).gameObject.activeInHierarchy == true)
            {
                MailInfoEx mailInfoEX = UICustomDataHolder.Get(getMailGridTrans.GetChild(i).gameObject).data as MailInfoEx;
                if (sortTime > mailInfoEX.m_sortTime)
                {
                    sortTime = mailInfoEX.m_sortTime;
                    go = getMailGridTrans.GetChild(i).gameObject;
                }
            }
        }
        if (go != null)
        {
            SetSelectMail(go);
        }
        else
        {
            ClearContent();
        }
    }

    /// <summary>
    /// Orders ascending by m_sortTime; a null transform or equal values compare as 0.
    /// </summary>
    int SortTransByTime(Transform trans1, Transform trans2)
    {
        if (trans1 != null && trans2 != null)
        {
            MailInfoEx mailInfoEX1 = UICustomDataHolder.Get(trans1.gameObject).data as MailInfoEx;
            MailInfoEx mailInfoEX2 = UICustomDataHolder.Get(trans2.gameObject).data as MailInfoEx;
            if (mailInfoEX1.m_sortTime < mailInfoEX2.m_sortTime)
            {
                return -1;
            }
            else if (mailInfoEX1.m_sortTime > mailInfoEX2.m_sortTime)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Renames every row, hidden ones too, to its rank by ascending m_sortTime, so the row with the
    /// lowest value is named 0.
    /// </summary>
    void ResortNameAllMail()
    {
        Transform getMailGridTrans = m_getMailGrid.transform;
        List<Transform> transList = new List<Transform>();
        if (getMailGridTrans.childCount > 0)
        {
            for (int i = 0; i < getMailGridTrans.childCount; i++)
            {
                transList.Add(getMailGridTrans.GetChild(i));
            }
            transList.Sort(SortTransByTime);
            for (int i = 0; i < transList.Count; i++)
            {
                transList[i].gameObject.name = i.ToString();
            }
        }
    }
    /// <summary>
    /// Moves every row above the given y down by rowCount row heights. The sentinel y values 0 and
    /// float.MaxValue make it do nothing.
    /// </summary>
    void LoadHiddenMailSort(int rowCount, float removeMaily)
    {
        int distance = rowCount * m_distanceFactor;
        Transform getMailGridTrans = m_getMailGrid.transform;
        if (removeMaily != 0 && removeMaily != float.MaxValue && getMailGridTrans.childCount > 0)
        {
            for (int i = 0; i < getMailGridTrans.childCount; i++)
            {
                Vector3 oldPos = getMailGridTrans.GetChild(i).localPosition;
                // Only rows with a higher y, that is above the removed row, move.
                if (oldPos.y > removeMaily)
                {
                    getMailGridTrans.GetChild(i).localPosition = new Vector3(oldPos.x, oldPos.y - distance, oldPos.z);
                }
            }
        }
    }
    /// <summary>
    /// Shifts rows by rowCount row heights, down when isAdd is true and up otherwise. With the default
    /// float.MaxValue every row moves; otherwise only rows below removeMaily move, which closes the
    /// gap a deleted row left.
    /// </summary>
    void ReplaceMail(int rowCount, bool isAdd, float removeMaily = float.MaxValue)
    {
        int distance = rowCount * m_distanceFactor;
        if (isAdd == true)
        {
            // A negative distance moves rows down the screen, since local y grows upward.
            distance = -distance;          
        }
        Transform getMailGridTrans = m_getMailGrid.transform;
        if (getMailGridTrans.childCount > 0)
        {
            for (int i = 0; i < getMailGridTrans.childCount; i++)
            {
                Vector3 oldPos = getMailGridTrans.GetChild(i).localPosition;
                // The float.MaxValue default means there is no removed row, so every row shifts.
                if (removeMaily == float.MaxValue)
                {
                    getMailGridTrans.GetChild(i).localPosition = new Vector3(oldPos.x, oldPos.y + distance, oldPos.z);
                }
                else
                {
                    // Only rows below the removed one move, here up by one row height when isAdd
                    // is false.
                    if (oldPos.y < removeMaily)
                    {
                        getMailGridTrans.GetChild(i).localPosition = new Vector3(oldPos.x, oldPos.y + distance, oldPos.z);
                    }
                }
                
            }
        }      
    }

    void OnClick_Mail(GameObject go)
    {
        // Clears the attachment icons at once, before SetSelectMail asks for the new mail.
        ClearGoodsButton();
        SetSelectMail(go);
    }

    /// <summary>
    /// Fills the detail side for the selected mail from a MailDetail. Everything is cleared first,
    /// so a null detail or no selection leaves the detail side empty. Sender, title and days left
    /// come first, then the body drawn as HTML, the lock state, up to two attachment icons and the
    /// first coin entry.
    /// </summary>
    public void WriteMailContent(MailDetail mailContent)
    {
        ClearContent();
        if (m_selecetMailInfo != null && mailContent != null)
        {
            m_lockButton.gameObject.SetActive(true);
            // An empty sender name marks system mail, shown with a localized text in red instead
            // of the player's name in white.
            bool isSendPerson = m_selecetMailInfo.m_mailInfo.m_senderName == string.Empty;
            m_getMailSenderName.text = isSendPerson ? Locale.TextManager.GetText_S(Locale.TextDef.Raiders_Editor_M_8) : m_selecetMailInfo.m_mailInfo.m_senderName;
            m_getMailSenderName.color = isSendPerson ? Color.red : Color.white;
            m_getMailTheme.text = m_selecetMailInfo.m_mailInfo.m_mailTitle;
            m_getMailLeftDay.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.Mail_Deltetime), mailContent.m_remainDay);
            m_getMailLeftDay.transform.parent.gameObject.SetActive(true);

            // The send time comes from the logic's MailInfo; when none is found the time label
            // stays empty from ClearContent.
            MailInfo info = Singleton<PanelLogicManager>.Instance.mailPanelLogic.FindMailInfo(mailContent.m_mailID);
            if (info != null)
            {
                m_receMailTime.text = GameTime.GetTimeYMDHM(GameTime.GetDataTimeBySerTime(info.m_mailSendTime));
            }

            // Face markup is parsed into nodes, drawn under m_html, and the nodes are released
            // once drawn.
            List<CNode> cnodes = HTMLUtilities.ParseFaceInTextNode(HTMLUtilities.ParseContent(mailContent.m_mailContent));
            HTMLUtilities.Draw(m_html.transform, cnodes, m_html.maxLineWidth,0,null,false,false);
            for (int i = 0; i < cnodes.Count; i++)
            {
                cnodes[i].Release();
            }
            cnodes.Clear();

            // Scrolls the body back to its start for the new text.
            UIScrollView scrollView = m_html.transform.GetComponentInParent<UIScrollView>();
            if (scrollView != null)
            {
                scrollView.ResetPosition();
            }

            // Sets the lock sprite and hides the days-left row when the mail is locked, overriding
            // the SetActive(true) above.
            ChangeLockButton(m_selecetMailInfo.m_mailInfo.m_mailID, mailContent.m_isLocked);
            m_lockButton.gameObject.SetActive(true);

            List<MailItem> goodsInfo = mailContent.m_itemList;
            if (goodsInfo != null && goodsInfo.Count > 0)
            {
                int mailListNum = 0;
                m_receiveButton.gameObject.SetActive(true);
                // Attachments past the number of goods buttons are not shown. With one attachment,
                // the first pass fills button 0 and the second stops because mailListNum 1 exceeds
                // Count - 1 = 0.
                for (int i = 0; i < m_goodsButton.Count; i++)
                {
                    if (mailListNum > goodsInfo.Count - 1)
                    {
                        break;
                    }
                    // Items are looked up first; an id found in neither table leaves the button
                    // without an icon but still active and holding the MailItem.
                    if (Database.Item.Get((int)goodsInfo[i].m_itemID) != null)
                    {
                        GameObject go = ItemSet.SetItem(m_goodsButton[i].gameObject, (int)goodsInfo[i].m_itemID, goodsInfo[i].m_itemNumber, goodsInfo[i].m_isBind);
                        if (go != null)
                        {
                            BoxCollider collider = go.AddComponent<BoxCollider>();
                            collider.size = new Vector3(100, 100, 0);
                            go.transform.localPosition = Vector3.zero;
                            // The icon's name carries the item id, which the click handler parses
                            // back to show the tip.
                            go.name = goodsInfo[i].m_itemID.ToString();
                            UIEventListener listener = UIEventListener.Get(go);
                            listener.onClick = (GameObject _go) =>
                            {
                                if (_go != null)
                                {
                                    int id = -1;
                                    if (int.TryParse(_go.name, out id) == true)
                                    {
                                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(id, _go);
                                    }
                                }
                            };
                        }
                    }
                    else if (Database.Equipment.Get((int)goodsInfo[i].m_itemID) != null)
                    {
                        GameObject go = ItemSet.SetEquip(m_goodsButton[i].gameObject, (int)goodsInfo[i].m_itemID, false, goodsInfo[i].m_isBind, (int)goodsInfo[i].m_quality);
                        if (go != null)
                        {
                            BoxCollider collider = go.AddComponent<BoxCollider>();
                            collider.size = new Vector3(100, 100, 0);
                            go.transform.localPosition = Vector3.zero;
                            // Equipment is named by its unique item id instead, and its tip is
                            // shown with the constant m_mailRoleID.
                            go.name = goodsInfo[i].m_itemUID.ToString();
                            UIEventListener listener = UIEventListener.Get(go);
                            listener.onClick = (GameObject _go) =>
                            {
                                if (_go != null)
                                {
                                    ulong id = 0;
                                    if (ulong.TryParse(_go.name, out id) == true)
                                    {
                                        Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(id, m_mailRoleID, _go);
                                    }
                                }
                            };
                        }
                    }
                    // The MailItem stored on the button is what OnClick_ReceiveButton sends and
                    // DeleteMailItem matches against.
                    UICustomDataHolder.Get(m_goodsButton[i].gameObject).data = mailContent.m_itemList[i];
                    m_goodsButton[i].gameObject.SetActive(true);
                    mailListNum++;
                }
            }
            // Only the first coin entry is shown, its amount formatted after an X prefix.
            if (mailContent.m_coinList != null && mailContent.m_coinList.Count > 0)
            {
                m_receiveButton.gameObject.SetActive(true);
                UILabel label = NGUITools.FindChildComponent<UILabel>(m_money.transform, "Label");
                UIResourPath.SetMoneyIcon((WealthType)mailContent.m_coinList[0].m_coinType, m_money.transform.Find("Sprite").GetComponent<UISprite>());
                StringBuilder sb = StringUtils.newStringBuilder;
                sb.Append("X ");
                sb.Append(UIData.GetStrNum(mailContent.m_coinList[0].m_coinNum, 4));
                label.text = sb.ToString();
                m_money.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Children are detached before Destroy so the buttons are empty at once, since Destroy only
    /// runs at the end of the frame.
    /// </summary>
    void ClearGoodsButton()
    {
        for (int i = 0; i < m_goodsButton.Count; i++)
        {
            for (int j = m_goodsButton[i].transform.childCount; j > 0; j--)
            {
                Transform child = m_goodsButton[i].transform.GetChild(j - 1);
                child.parent = null;
                Destroy(child.gameObject);
            }
            m_goodsButton[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Empties the detail side: labels, lock button, attachments, coins, receive button and
    /// days-left row, then hands the drawn body back to the node cache.
    /// </summary>
    public void ClearContent()
    {
        m_getMailTheme.text = string.Empty;
        m_receMailTime.text = string.Empty;
        m_getMailSenderName.text = string.Empty;
        m_lockButton.gameObject.SetActive(false);
        ClearGoodsButton();
        m_money.SetActive(false);
        m_receiveButton.gameObject.SetActive(false);
        m_getMailLeftDay.transform.parent.gameObject.SetActive(false);
        if (m_html != null)
        {
            Transform root = m_html.transform;
            for (int i = 0; i < root.childCount; i++)
            {
                Transform childLine = root.GetChild(i);
                // The loop always reads child 0, so it ends only when GiveBack takes that label
                // off this line.
                while (childLine.childCount > 0)
                {
                    Transform label = childLine.GetChild(0);
                    // A label's listener may hold its CNode as parameter; the node is released and
                    // unhooked before the label goes back.
                    UIEventListener listener = label.GetComponent<UIEventListener>();
                    if (listener != null)
                    {
                        CNode node = listener.parameter as CNode;
                        if (node != null)
                        {
                            node.Release();
                        }
                        listener.parameter = null;
                    }
                    CNodeCache.GiveBack(label.gameObject);
                }
                CNodeCache.GiveBackLinkBridge(childLine.gameObject);
            }
        }
    }

    void ShowButton(GameObject go)
    {
        // Toggles the filter popup according to the m_isMailTypeShow flag.
        if (m_isMailTypeShow == true)
        {
            HiddenMailTypeSelect();
        }
        else
        {
            ShowMailTypeSelect();
        }
    }

    void OnClick_HiddenMail(GameObject go)
    {
        HiddenMailTypeSelect();
    }

    void SetMask(bool mailMask)
    {
        // Both masks go on while the popup is open so a click anywhere else closes it.
        m_popPanelMask.SetActive(mailMask);
        m_mailContentMask.SetActive(mailMask);
    }

    /// <summary>
    /// Switches to the filter named by the clicked button's parent (All, System or Player);
    /// choosing the current one again does nothing. Counters restart at zero and each shown row is
    /// counted back with MailOp.Change, so three shown rows with one unread end at (1/3).
    /// </summary>
    public void MailTypeChange(GameObject go)
    {
        int isFindMail = -1;
        UILabel label = null;
        string selectType = go.transform.parent.gameObject.name;
        if (selectType.Equals(m_selectType))
        {
            return;
        }
        m_isOpen = true;
        m_selectType = selectType;
        MailNumOp(MailOp.Init, 0, 0);
        if (m_showButton != null)
        {
            label = NGUITools.FindChildComponent<UILabel>(m_showButton.transform, "Label/Value");
        }
        if (selectType.Equals("All"))
        {
            m_readModel = ReadMailModel.All;
            Transform getMailGridTrans = m_getMailGrid.transform;
            for (int i = 0; i < getMailGridTrans.childCount; i++)
            {
                getMailGridTrans.GetChild(i).gameObject.SetActive(true);
                MailInfoEx mailInfoEX = UICustomDataHolder.Get(getMailGridTrans.GetChild(i).gameObject).data as MailInfoEx;
                if (mailInfoEX != null)
                {
                    MailNumOp(MailOp.Change, (mailInfoEX.m_mailInfo.m_mailReadTime > 0) ? 0 : 1, 1);
                }
            }
            label.text = Locale.TextManager.GetText_S(Locale.TextDef.RoleChoice_Camp1);
            // All keeps the current selection when there is one, else takes the first child.
            if (m_selectMail != null)
            {
                SetSelectMail(m_selectMail);
            }
            else if(m_getMailGrid.transform.childCount > 0)
            {
                SetSelectMail(getMailGridTrans.GetChild(0).gameObject);
            }
        }
        else if (selectType.Equals("System"))
        {
            m_readModel = ReadMailModel.System;
            Transform getMailGridTrans = m_getMailGrid.transform;
            GameObject selectGO = null;
            int isHaveSelect = 0;//1 old select no change,2 old select changed;
            for (int i = 0; i < getMailGridTrans.childCount; i++)
            {
                MailInfoEx mailInfoEX = UICustomDataHolder.Get(getMailGridTrans.GetChild(i).gameObject).data as MailInfoEx;
                if (mailInfoEX.m_mailInfo.m_senderName == string.Empty)
                {
                    if(isHaveSelect == 0)
                    {
                        selectGO = getMailGridTrans.GetChild(i).gameObject;
                        isHaveSelect = 1;
                        isFindMail = 0;
                    }
                    getMailGridTrans.GetChild(i).gameObject.SetActive(true);
                    MailNumOp(MailOp.Change, (mailInfoEX.m_mailInfo.m_mailReadTime > 0) ? 0 : 1, 1);
                    MailInfoEx selectMailEX = UICustomDataHolder.Get(m_selectMail).data as MailInfoEx;
                    if (m_selectMail != null)
                    {
                        if (selectMailEX.m_mailInfo.m_senderName == string.Empty)
                        {
                            isFindMail = 1;
                        }
                    }
                }
                else
                {
                    getMailGridTrans.GetChild(i).gameObject.SetActive(false);
                }
            }
            // isFindMail 0 takes the first matching row; 1, set when the current selection also
            // passes the filter, keeps it; -1 means no row matched and the detail is cleared.
            if (isFindMail == 0)
            {
                if (selectGO != null)
                {
                    SetSelectMail(selectGO);
                }
            }
            else if (isFindMail == 1)
            {
                if (m_selectMail != null)
                {
                    SetSelectMail(m_selectMail);
                }
            }
            else
            {
                ClearContent();
            }
            label.text = Locale.TextManager.GetText_S(Locale.TextDef.NoticeType_System);
        }
        else if (selectType.Equals("Player"))
        {
            int isHaveSelect = 0;
            m_readModel = ReadMailModel.Player;
            Transform getMailGridTrans = m_getMailGrid.transform;
            GameObject selectGO = null;
            for (int i = 0; i < getMailGridTrans.childCount; i++)
            {
                MailInfoEx mailInfoEX = UICustomDataHolder.Get(getMailGridTrans.GetChild(i).gameObject).data as MailInfoEx;
                if (mailInfoEX.m_mailInfo.m_senderName != string.Empty)
                {
                    if (isHaveSelect == 0)
                    {
                        selectGO = getMailGridTrans.GetChild(i).gameObject;
                        isHaveSelect = 1;
                        isFindMail = 0;
                    }
                    getMailGridTrans.GetChild(i).gameObject.SetActive(true);
                    MailNumOp(MailOp.Change, (mailInfoEX.m_mailInfo.m_mailReadTime > 0) ? 0 : 1, 1);
                    MailInfoEx selectMailEX = UICustomDataHolder.Get(m_selectMail).data as MailInfoEx;
                    if (m_selectMail != null)
                    {
                        if (selectMailEX.m_mailInfo.m_senderName != string.Empty)
                        {
                            isFindMail = 1;
                        }
                    }
                }
                else
                {
                    getMailGridTrans.GetChild(i).gameObject.SetActive(false);
                }
            }
            // Same choice as for System, with the sender test reversed.
            if (isFindMail == 0)
            {
                if (selectGO != null)
                {
                    SetSelectMail(selectGO);
                }
            }
            else if (isFindMail == 1)
            {
                if (m_selectMail != null)
                {
                    SetSelectMail(m_selectMail);
                }
            }
            else
            {
                ClearContent();
            }
            label.text = Locale.TextManager.GetText_S(Locale.TextDef.GuildVassal_FriendPage);
        }
        // After any switch: close the popup, rename rows by sort rank, ask for a custom sorted
        // layout and scroll back to the start.
        HiddenMailTypeSelect();
        ResortNameAllMail();
        m_getMailGrid.sorting = UIGrid.Sorting.Custom;
        m_getMailGrid.repositionNow = true;
        ReSetGridPanelToStarPos();
    }

    /// <summary>
    /// Opens the popup by scaling its y from 0 to 1 over 0.03 seconds and turns both masks on.
    /// </summary>
    void ShowMailTypeSelect()
    {
        UIPlayTween playTween = m_showSelectTrans.GetComponent<UIPlayTween>();
        TweenScale tween = m_showSelectTrans.GetComponent<TweenScale>();
        m_isMailTypeShow = true;
        tween.ResetToBeginning();
        tween.from = new Vector3(1, 0, 1);
        tween.to = new Vector3(1, 1, 1);
        tween.duration = 0.03f;
        tween.PlayForward();
        SetMask(true);
    }
    /// <summary>
    /// Closes the popup at once by setting its y scale to 0, leaves it active and turns both masks
    /// off.
    /// </summary>
    void HiddenMailTypeSelect()
    {
        m_isMailTypeShow = false;
        m_showSelectTrans.gameObject.SetActive(false);
        m_showSelectTrans.localScale = new Vector3(1, 0, 1);
        m_showSelectTrans.gameObject.SetActive(true);
        SetMask(false);
    }
    /// <summary>
    /// Marks the pressed filter button and clears the marks of the others, matched by parent name.
    /// </summary>
    void OnPress_MailType(GameObject go, bool isPress)
    {
        ShowSelect(go);
        HiddenOtherSelect(go);
    }

    void ShowSelect(GameObject go)
    {
        UISprite sprite = NGUITools.FindChildComponent<UISprite>(go.transform, "SelectMark");
        if (sprite != null)
        {
            sprite.gameObject.SetActive(true);
        }
    }
    
    void HiddenOtherSelect(GameObject go)
    {
         for (int i = 0; i < m_popButtion.Count; i++)
         {
             if (m_popButtion[i].transform.parent.gameObject.name != go.transform.parent.name)
             {
                 UISprite sprite = NGUITools.FindChildComponent<UISprite>(m_popButtion[i].transform, "SelectMark");
                 if (sprite != null)
                 {
                     sprite.gameObject.SetActive(false);
                 }
             }
         }
    }
    /// <summary>
    /// Moves the checkmark from the old row to go and makes go the selection. When the logic has no
    /// local copy of that mail, a U2GS_ReadMail request is sent, also when the row was already
    /// selected. A null go changes nothing.
    /// </summary>
    void SetSelectMail(GameObject go)
    {
        if (go != null)
        {
            if (m_selectMail != null && go != m_selectMail)
            {
                UISprite sprite1 = m_selectMail.transform.Find("Checkmark").GetComponent<UISprite>();
                sprite1.gameObject.SetActive(false);
            }
            
            UISprite sprite = go.transform.Find("Checkmark").GetComponent<UISprite>();
            sprite.gameObject.SetActive(true);
            m_selectMail = go;
            MailInfoEx mailInfoEX = UICustomDataHolder.Get(go).data as MailInfoEx;
            m_selecetMailInfo = mailInfoEX;
            if (Singleton<PanelLogicManager>.Instance.mailPanelLogic.GetMailLocal(mailInfoEX.m_mailInfo.m_mailID) == false)
            {
                U2GS_ReadMail msg = new U2GS_ReadMail();
                msg.m_mailID = mailInfoEX.m_mailInfo.m_mailID;
                Network.Networker.Instance.SendMessage(msg);
            }
            ResetMailIcon(go, mailInfoEX);
        }
    }

    /// <summary>
    /// A row whose mail still has attachments shows the mail_item sprite, any other the
    /// Mail_haveRead sprite.
    /// </summary>
    void ResetMailIcon(GameObject go, MailInfoEx mMailInfo)
    {
        if (go != null && mMailInfo != null)
        {
            if (mMailInfo.m_mailInfo.m_ishaveAttach)
            {
                go.transform.Find("IsRead").GetComponent<UISprite>().spriteName = "mail_item";
            }
            else
            {
                go.transform.Find("IsRead").GetComponent<UISprite>().spriteName = "Mail_haveRead";
            }
        }
    }

    /// <summary>
    /// Chooses lock or unlock from the sprite shown now: Mail_unLock sends a lock request, any
    /// other sprite an unlock request. The sprite itself changes only through ChangeLockButton.
    /// </summary>
    void OnClick_LockButton(GameObject go)
    {
        UISprite sprite = m_lockButton.transform.Find("Background").GetComponent<UISprite>();
        if (m_selecetMailInfo != null)
        {
            if (sprite.spriteName == "Mail_unLock")
            {
                U2GS_LockMail msg = new U2GS_LockMail();
                msg.m_mailID = m_selecetMailInfo.m_mailInfo.m_mailID;
                Network.Networker.Instance.SendMessage(msg);
            }
            else
            {
                U2GS_UnlockMail msg = new U2GS_UnlockMail();
                msg.m_mailID = m_selecetMailInfo.m_mailInfo.m_mailID;
                Network.Networker.Instance.SendMessage(msg);
            }
				
        }
    }

    /// <summary>
    /// Applies a lock state only when mailID is the selected mail; a locked mail hides the
    /// days-left row.
    /// </summary>
    public void ChangeLockButton(UInt64 mailID, bool islocked)
    {
        if (m_selecetMailInfo != null && m_selecetMailInfo.m_mailInfo.m_mailID == mailID)
        {
            UISprite sprite = NGUITools.FindChildComponent<UISprite>(m_lockButton.transform, "Background");
            if (islocked == true)
            {
                m_lockButton.normalSprite = "Mail_Lock";
                m_getMailLeftDay.transform.parent.gameObject.SetActive(false);
                sprite.spriteName = "Mail_Lock";
            }
            else
            {
                m_lockButton.normalSprite = "Mail_unLock";
                m_getMailLeftDay.transform.parent.gameObject.SetActive(true);
                sprite.spriteName = "Mail_unLock";
            }
        }
    }

    void OnClick_GetMoney(GameObject go)
    {

    }
    /// <summary>
    /// Sends one U2GS_GetMailItem per visible goods button holding a MailItem, then one
    /// U2GS_GetMailCoin when the coin row is visible. Nothing is hidden here; DeleteMailItem and
    /// DeleteMailIcon do that by mail id.
    /// </summary>
    void OnClick_ReceiveButton(GameObject go)
    {
        if (m_goodsButton != null && m_selecetMailInfo != null)
        {
            for (int i = 0; i < m_goodsButton.Count; i++)
            {
                if (m_goodsButton[i].gameObject.activeInHierarchy == true)
                {
                    MailItem info = UICustomDataHolder.Get(m_goodsButton[i].gameObject).data as MailItem;
                    if (info != null)
                    {
                        U2GS_GetMailItem msg = new U2GS_GetMailItem();
                        msg.m_mailID = m_selecetMailInfo.m_mailInfo.m_mailID;
                        msg.m_itemUID = info.m_itemUID;
                        Network.Networker.Instance.SendMessage(msg);
                    }
                }
            }
        }
        if (m_money.activeInHierarchy)
        {
            U2GS_GetMailCoin msg = new U2GS_GetMailCoin();
            msg.m_mailID = m_selecetMailInfo.m_mailInfo.m_mailID;
            Network.Networker.Instance.SendMessage(msg);
        }
    }

    /// <summary>
    /// Hides the receive button, resets the cached detail's days left and its label to
    /// m_defaultDay, then asks for confirmation before DeleteMail runs.
    /// </summary>
    public void ConfirmForDel()
    {
        m_receiveButton.gameObject.SetActive(false);
        MailDetail mailDetail =  Singleton<PanelLogicManager>.Instance.mailPanelLogic.SeekCacheMail(m_selecetMailInfo.m_mailInfo.m_mailID);
        if (mailDetail != null)
        {
            mailDetail.m_remainDay = (byte)m_defaultDay;
            m_getMailLeftDay.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.Mail_Deltetime), m_defaultDay);
        }
        ButtonInformation btnLeft = new ButtonInformation();
        btnLeft.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
        btnLeft.buttonFunc = null;
        ButtonInformation btnRight = new ButtonInformation();
        btnRight.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
        btnRight.buttonFunc += DeleteMail;
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.Mail_QueRenShouQuDaoJu), btnRight, btnLeft);
    }
    /// <summary>
    /// With a selection, asks for confirmation and runs DeleteMail on confirm; without one it only
    /// shows a notice.
    /// </summary>
    void OnClick_DeleteButton(GameObject go)
    {
        if (m_selectMail != null)
        {
            ButtonInformation btnRight = new ButtonInformation();
            btnRight.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            btnRight.buttonFunc += DeleteMail;
            ButtonInformation btnLeft = new ButtonInformation();
            btnLeft.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            btnLeft.buttonFunc = null;
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.Mail_QueRenShanChu), btnRight, btnLeft);
        }
        else
        {
            ButtonInformation btnRight = new ButtonInformation();
            btnRight.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            btnRight.buttonFunc = null;
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.Mail_NoChoice), btnRight, null);
        }
    }

    /// <summary>
    /// Refuses to send the delete while any attachment or coin is still shown, and prompts to take
    /// them first.
    /// </summary>
    void DeleteMail()
    {
        if (m_selectMail != null)
        {
            if (isMailGoodsClear() == false)
            {
                ButtonInformation btnRight = new ButtonInformation();
                btnRight.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                btnRight.buttonFunc = null;
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.Mail_QueRenShouQuFuJian), btnRight, null);
            }
            else
            {
                U2GS_DeleteMail msg = new U2GS_DeleteMail();
                msg.m_mailID = m_selecetMailInfo.m_mailInfo.m_mailID;
                Network.Networker.Instance.SendMessage(msg);
            }
        }
    }

    /// <summary>
    /// Not a pure check: when nothing remains it also clears m_ishaveAttach on the logic's MailInfo
    /// and redraws the selected row's icon.
    /// </summary>
    public bool isMailGoodsClear()
    {
        for (int i = 0; i < m_goodsButton.Count; i++)
        {
            if (m_goodsButton[i].gameObject.activeInHierarchy)
            {
                return false;
            }
        }
        if (m_money.activeInHierarchy)
        {
            return false;
        }
        MailInfo info = Singleton<PanelLogicManager>.Instance.mailPanelLogic.FindMailInfo(m_selecetMailInfo.m_mailInfo.m_mailID);
        if (info != null)
        {
            info.m_ishaveAttach = false;
            ResetMailIcon(m_selectMail, m_selecetMailInfo);
        }
        return true;
    }
    /// <summary>
    /// Hides the goods button whose MailItem has itemUID, only for the selected mail; the first
    /// match wins.
    /// </summary>
    public void DeleteMailItem(UInt64 mailID, UInt64 itemUID)
    {
        if (m_selecetMailInfo.m_mailInfo.m_mailID == mailID)
        {
            for (int i = 0; i < m_goodsButton.Count; i++)
            {
                MailItem info = UICustomDataHolder.Get(m_goodsButton[i].gameObject).data as MailItem;
                if (info.m_itemUID == itemUID)
                {
                    m_goodsButton[i].gameObject.SetActive(false);
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Hides the coin row for the selected mail, which lets isMailGoodsClear pass once the goods
    /// buttons are hidden too.
    /// </summary>
    public void DeleteMailIcon(UInt64 mailID)
    {
        if (m_selecetMailInfo.m_mailInfo.m_mailID == mailID)
        {
            m_money.SetActive(false);
        }
    }
    void DeleteAllReadMail()
    {
        U2GS_DeleteAllReadMail msg = new U2GS_DeleteAllReadMail();
        Network.Networker.Instance.SendMessage(msg);
    }
    /// <summary>
    /// Asks for confirmation and sends U2GS_DeleteAllReadMail only on confirm.
    /// </summary>
    void OnClick_DeleteAllButton(GameObject go)
    {
        ButtonInformation btnLeft = new ButtonInformation();
        btnLeft.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
        btnLeft.buttonFunc = null;
        ButtonInformation btnRight = new ButtonInformation();
        btnRight.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
        btnRight.buttonFunc += DeleteAllReadMail;
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(Locale.TextDef.Mail_QueRenDeleteAll), btnRight, btnLeft);
    }

    public void onLinkClicked(GameObject go)
    {
    }

    /// <summary>
    /// Refills the face table from the expression atlas; null names are skipped, a repeated name
    /// would make Dictionary.Add throw, and a missing atlas leaves the table empty.
    /// </summary>
    protected void InitSupportedFace()
    {
        m_supportedFace.Clear();
        UIAtlas atlas = UIResourPath.expression;
        if (atlas != null)
        {
            BetterList<string> list = atlas.GetListOfSprites();
            for (int i = 0; i < list.size; i++)
            {
                if (list.buffer[i] != null)
                {
                    m_supportedFace.Add(list.buffer[i], true);
                }
            }
        }
    }
}

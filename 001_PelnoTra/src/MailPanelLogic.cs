/*
 * Holds the client's mail state: a list of mail headers (MailInfo) and a small cache of opened
 * mail bodies (MailDetail). It pushes each change into the mail panel whenever that panel is open.
 * Data comes in through public methods. GetMaiInfo merges a batch of headers and raises the
 * new-mail alerts. GetMaiContent caches a body and marks its header read. The methods for
 * deletion, item pickup, coin pickup, locking and sending update the cache and then the panel.
 * Tick expires cached mail once during each midnight hour and clears the body cache after a period
 * of counted time.
 */
using Network;
using Network.Messages;
using System;
using System.Collections.Generic;
public class MailPanelLogic
{
    /// <summary>
    /// Time summed by ClearCaheMail. The value -1 means the timer is stopped until SetReadMailTime
    /// sets it back to 0.
    /// </summary>
    private float m_countReadTime;
    private bool m_isNew;
    private List<MailInfo> m_mailInfo = new List<MailInfo>();
    private List<MailDetail> m_mailContent = new List<MailDetail>();
    /// <summary>
    /// Limit for m_countReadTime, compared against the sum of the deltaTime values passed to Tick.
    /// </summary>
    private int m_mailCacheTime = 600;
    /// <summary>
    /// Eviction threshold for the body cache. GetMaiContent shows how many entries this allows.
    /// </summary>
    private int m_maxMailNum = 6;
    /// <summary>
    /// Latch that lets the midnight pass in Tick run only once while the hour is 0, not on every
    /// tick.
    /// </summary>
    private bool m_mark = true;
    /// <summary>
    /// Cap on how many headers ReadMailInMaxNum hands to an open panel.
    /// </summary>
    private int m_maxReadMailNum = 50;
    private bool m_isHandleMail = true;
    public int maxReadMailNum
    {
        get
        {
            return this.m_maxReadMailNum;
        }
    }
    public List<MailInfo> mailInfo
    {
        get
        {
            return this.m_mailInfo;
        }
    }
    public List<MailDetail> mailContent
    {
        get
        {
            return this.m_mailContent;
        }
    }
    public void Initialize()
    {
    }
    public void Uninitialize()
    {
    }
    public void BackToLoginClearData()
    {
        this.ClearData();
    }
    public void EnterToLoginInitData()
    {
        this.ClearData();
    }
    /// <summary>
    /// Both login transitions use this to empty the header list and the body cache.
    /// </summary>
    private void ClearData()
    {
        this.m_mailInfo.Clear();
        this.m_mailContent.Clear();
    }
    public void DealMailIcon(bool isShow)
    {
        // Shows or hides the main panel's Right/NewMail child. Does nothing when the main panel or
        // that child is absent.
        MainPanel mainPanel = Singleton<SinglePanelMgr>.Instance.TryGetMainPanel();
        if (mainPanel != null)
        {
            UnityEngine.Transform newMailIcon = mainPanel.transform.Find("Right/NewMail");
            if (newMailIcon != null)
            {
                newMailIcon.gameObject.SetActive(isShow);
            }
        }
    }
    public void GetMaiInfo(List<MailInfo> mailInfoList)
    {
        // Any unread header in the batch (read time zero) raises the prompt, chat message, sound
        // and icon once, and then the loop stops.
        for (int i = 0; i < mailInfoList.Count; i++)
        {
            if (mailInfoList[i].m_mailReadTime == 0uL)
            {
                MainPrompt.SetPrompt(TMenuType.Mail, true, 0);
                ChatPanel.SystemMsg(Locale.TextManager.GetText_S(Locale.TextDef.MainPanel_20026));
                EventSound.play(EventSound.TEvent.NewMail, false);
                this.DealMailIcon(true);
                break;
            }
        }
        // Runs before the merge, so the cap check compares against the headers already stored.
        this.ReadMailInMaxNum(mailInfoList);
        if (this.m_mailInfo != null)
        {
            // Stored headers whose ID is not in the incoming batch are appended to it. New headers
            // therefore come first, and an ID present in both keeps the incoming copy. The
            // caller's list becomes the stored list. Example: stored [1,2] and incoming [2,3] give
            // [2,3,1].
            for (int j = 0; j < this.m_mailInfo.Count; j++)
            {
                if (!this.CheckIDRepeat(mailInfoList, this.m_mailInfo[j].m_mailID))
                {
                    mailInfoList.Add(this.m_mailInfo[j]);
                }
            }
            this.m_mailInfo = mailInfoList;
        }
        else
        {
            this.m_mailInfo = mailInfoList;
        }
    }
    public void SortMailInfo()
    {
        if (this.m_mailInfo != null)
        {
            this.m_mailInfo.Sort(new Comparison<MailInfo>(this.SortMail));
        }
    }
    /// <summary>
    /// Unread mail sorts before read mail, newest send time first. Among read mail, mail with
    /// attachments comes first, and each group is newest first. Null arguments give 0. Example: a
    /// read with an attachment and b read without one gives -1, so a sorts ahead.
    /// </summary>
    private int SortMail(MailInfo a, MailInfo b)
    {
        int result = 0;
        if (a != null && b != null)
        {
            if (a.m_mailReadTime == 0uL && b.m_mailReadTime == 0uL)
            {
                if (a.m_mailSendTime > b.m_mailSendTime)
                {
                    result = -1;
                }
                else
                {
                    result = 1;
                }
            }
            else
            {
                if (a.m_mailReadTime == 0uL && b.m_mailReadTime != 0uL)
                {
                    result = -1;
                }
                else
                {
                    if (a.m_mailReadTime != 0uL && b.m_mailReadTime == 0uL)
                    {
                        result = 1;
                    }
                    else
                    {
                        if (a.m_ishaveAttach && b.m_ishaveAttach)
                        {
                            if (a.m_mailSendTime > b.m_mailSendTime)
                            {
                                result = -1;
                            }
                            else
                            {
                                result = 1;
                            }
                        }
                        else
                        {
                            if (!a.m_ishaveAttach && b.m_ishaveAttach)
                            {
                                result = 1;
                            }
                            else
                            {
                                if (a.m_ishaveAttach && !b.m_ishaveAttach)
                                {
                                    result = -1;
                                }
                                else
                                {
                                    if (a.m_mailSendTime > b.m_mailSendTime)
                                    {
                                        result = -1;
                                    }
                                    else
                                    {
                                        result = 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        return result;
    }
    private bool CheckIDRepeat(List<MailInfo> mailInfoList, ulong mailID)
    {
        for (int i = 0; i < mailInfoList.Count; i++)
        {
            if (mailInfoList[i].m_mailID == mailID)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Forwards the batch to an open panel's get-mail component, trimmed to the room left under
    /// m_maxReadMailNum. Example: 45 stored and 10 incoming exceed 50, so GetRange(10 - 5, 5)
    /// passes the last 5 entries. Nothing is forwarded once 50 are stored, and m_mailInfo itself is
    /// not capped here.
    /// </summary>
    private void ReadMailInMaxNum(List<MailInfo> mailInfoList)
    {
        if (!this.IsAlreadyReachMaxNum())
        {
            if (this.IsSumLessThanMaxNum(mailInfoList.Count))
            {
                MailPanel mailPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<MailPanel>();
                if (mailPanel != null)
                {
                    Singleton<SinglePanelMgr>.Instance.mailPanel.getMailComponent.AddMail(mailInfoList, false);
                }
            }
            else
            {
                MailPanel mailPanel2 = Singleton<Common.UIManager>.Instance.FindUISceneByType<MailPanel>();
                if (mailPanel2 != null)
                {
                    Singleton<SinglePanelMgr>.Instance.mailPanel.getMailComponent.AddMail(mailInfoList.GetRange(mailInfoList.Count - (this.m_maxReadMailNum - this.m_mailInfo.Count), this.m_maxReadMailNum - this.m_mailInfo.Count), false);
                }
            }
        }
    }
    private bool IsAlreadyReachMaxNum()
    {
        return this.m_mailInfo != null && this.m_mailInfo.Count >= this.m_maxReadMailNum;
    }
    private bool IsSumLessThanMaxNum(int newCount)
    {
        return (this.m_mailInfo != null) ? (this.m_mailInfo.Count + newCount <= this.m_maxReadMailNum) : (newCount <= this.m_maxReadMailNum);
    }
    /// <summary>
    /// Returns false when no header has that ID.
    /// </summary>
    public bool DeleteMailInfo(ulong mailID)
    {
        MailInfo mailInfo = this.FindMailInfo(mailID);
        if (mailInfo != null)
        {
            this.m_mailInfo.Remove(mailInfo);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Removes the mail from both the header list and the body cache. An open panel then drops the
    /// row, rearranges its list and resets its grid to the start position.
    /// </summary>
    public void DeleteMailAck(ulong delMailID)
    {
        this.DeleteMailInfo(delMailID);
        this.DeleteMailCacheContent(delMailID);
        MailPanel mailPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<MailPanel>();
        if (mailPanel != null)
        {
            mailPanel.getMailComponent.DeleteMailInfo(delMailID);
            mailPanel.getMailComponent.ReArrangement();
            mailPanel.getMailComponent.ReSetGridPanelToStarPos();
        }
    }
    /// <summary>
    /// Acts only when the mail's body is cached. It removes the first item with the given UID and
    /// updates an open panel. When the panel reports that no goods are left, it calls
    /// ConfirmForDel.
    /// </summary>
    public void GetMailItem(ulong mailID, ulong itemUID)
    {
        MailDetail mailDetail = this.SeekCacheMail(mailID);
        if (mailDetail != null)
        {
            List<MailItem> itemList = mailDetail.m_itemList;
            for (int i = 0; i < itemList.Count; i++)
            {
                if (itemList[i].m_itemUID == itemUID)
                {
                    itemList.RemoveAt(i);
                    MailPanel mailPanel = Singleton<SinglePanelMgr>.Instance.TryGetMailPanel();
                    if (mailPanel != null)
                    {
                        GetMailComponent getMailComponent = mailPanel.getMailComponent;
                        getMailComponent.DeleteMailItem(mailID, itemUID);
                        if (getMailComponent != null && getMailComponent.isMailGoodsClear())
                        {
                            getMailComponent.ConfirmForDel();
                        }
                    }
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Drops the cached coin list by setting it to null. An open panel is updated whether or not
    /// the body was cached.
    /// </summary>
    public void GetMailIcon(ulong mailID)
    {
        MailDetail mailDetail = this.SeekCacheMail(mailID);
        if (mailDetail != null && mailDetail.m_coinList != null && mailDetail.m_coinList.Count > 0)
        {
            mailDetail.m_coinList = null;
        }
        MailPanel mailPanel = Singleton<SinglePanelMgr>.Instance.TryGetMailPanel();
        if (mailPanel != null)
        {
            GetMailComponent getMailComponent = mailPanel.getMailComponent;
            if (getMailComponent != null)
            {
                getMailComponent.DeleteMailIcon(mailID);
                if (getMailComponent.isMailGoodsClear())
                {
                    getMailComponent.ConfirmForDel();
                }
            }
        }
    }
    /// <summary>
    /// The lock flag changes in the cache only if the body is cached. The panel's lock button is
    /// updated either way when the panel is open.
    /// </summary>
    public void ChangeMailLock(ulong mailID, bool isLock)
    {
        MailDetail mailDetail = this.SeekCacheMail(mailID);
        if (mailDetail != null)
        {
            mailDetail.m_isLocked = isLock;
        }
        MailPanel mailPanel = Singleton<SinglePanelMgr>.Instance.TryGetMailPanel();
        if (mailPanel != null)
        {
            mailPanel.getMailComponent.ChangeLockButton(mailID, isLock);
        }
    }
    public void AckForSendMail(bool isOk, string receiverName)
    {
        Singleton<SinglePanelMgr>.Instance.mailPanel.writeMailComponent.SendMailTip(isOk, receiverName);
    }
    /// <summary>
    /// Returns true for a non-null detail whose items all have a positive count, including a detail
    /// with no items. Returns false for null or when any item count is zero.
    /// </summary>
    public bool CheckMailItem(MailDetail mailDetail)
    {
        bool result = false;
        if (mailDetail != null)
        {
            if (mailDetail.m_itemList != null && mailDetail.m_itemList.Count > 0)
            {
                for (int i = 0; i < mailDetail.m_itemList.Count; i++)
                {
                    if (mailDetail.m_itemList[i].m_itemNumber <= 0u)
                    {
                        return result;
                    }
                }
            }
            result = true;
        }
        return result;
    }
    public void GetMaiContent(MailDetail mailDetail)
    {
        // A detail already found by Contains is not added again. Eviction removes the oldest entry
        // only when the count is above m_maxMailNum before the add. At 7 entries, one is removed
        // and the new one added, so the cache holds at most 7 bodies.
        if (!this.m_mailContent.Contains(mailDetail))
        {
            if (this.m_mailContent.Count > this.m_maxMailNum)
            {
                this.m_mailContent.RemoveAt(0);
            }
            this.m_mailContent.Add(mailDetail);
        }
        bool flag = this.ChangeMailReadState(mailDetail.m_mailID);
        MailPanel mailPanel = Singleton<SinglePanelMgr>.Instance.TryGetMailPanel();
        if (mailPanel != null)
        {
            mailPanel.getMailComponent.WriteMailContent(mailDetail);
            // The panel's read-count update runs only when this was the first read of the mail.
            if (flag)
            {
                mailPanel.getMailComponent.ReadMailNumOp(this.FindMailInfo(mailDetail.m_mailID));
            }
        }
    }
    /// <summary>
    /// Returns true only on the change from unread to read. The read time is set to 1, which only
    /// serves to make it nonzero.
    /// </summary>
    private bool ChangeMailReadState(ulong mailID)
    {
        bool result = false;
        MailInfo mailInfo = this.FindMailInfo(mailID);
        if (mailInfo != null)
        {
            if (mailInfo.m_mailReadTime == 0uL)
            {
                result = true;
            }
            mailInfo.m_mailReadTime = 1uL;
        }
        return result;
    }
    public MailInfo FindMailInfo(ulong mailID)
    {
        if (this.m_mailInfo != null)
        {
            for (int i = 0; i < this.m_mailInfo.Count; i++)
            {
                if (this.m_mailInfo[i].m_mailID == mailID)
                {
                    return this.m_mailInfo[i];
                }
            }
        }
        return null;
    }
    /// <summary>
    /// When the local hour is 0 and the latch is set, one pass runs. Cached bodies are walked from
    /// last to first, and each with more than one remaining day loses a day. The first body found
    /// with one day or less is removed from the cache, the header list and an open panel, and the
    /// pass stops there. Example: remaining days [3, 1, 2] end as [3, 1], and the leading 3 is
    /// untouched.
    /// </summary>
    public void Tick(float deltaTime)
    {
        if (System.DateTime.Now.Hour == 0)
        {
            if (this.m_mark)
            {
                this.m_mark = false;
                if (this.m_mailContent != null)
                {
                    for (int i = this.m_mailContent.Count - 1; i >= 0; i--)
                    {
                        if (this.m_mailContent[i].m_remainDay > 1)
                        {
                            this.m_mailContent[i].m_remainDay--;
                        }
                        else
                        {
                            if (this.m_mailInfo != null && this.m_mailInfo.Count > 0)
                            {
                                for (int j = this.m_mailInfo.Count - 1; j >= 0; j--)
                                {
                                    if (this.mailContent[i].m_mailID == this.m_mailInfo[j].m_mailID)
                                    {
                                        MailPanel mailPanel = Singleton<SinglePanelMgr>.Instance.TryGetMailPanel();
                                        if (mailPanel != null)
                                        {
                                            mailPanel.getMailComponent.DeleteMailInfo(this.m_mailInfo[j].m_mailID);
                                            mailPanel.getMailComponent.ReArrangement();
                                        }
                                        this.m_mailInfo.RemoveAt(j);
                                        break;
                                    }
                                }
                            }
                            this.m_mailContent.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }
        else
        {
            // Any hour other than 0 rearms the latch for the next midnight.
            this.m_mark = true;
        }
        this.ClearCaheMail(deltaTime);
    }
    public void SetReadMailTime()
    {
        this.m_countReadTime = 0f;
    }
    /// <summary>
    /// Counts only while bodies are cached and the timer is not stopped. Once the sum passes
    /// m_mailCacheTime, the whole cache is cleared and the timer stops at -1. Because the timer
    /// starts at 0, counting begins even if SetReadMailTime was never called.
    /// </summary>
    private void ClearCaheMail(float deltaTime)
    {
        if (this.m_countReadTime != -1f && this.m_mailContent.Count > 0)
        {
            if (this.m_countReadTime > (float)this.m_mailCacheTime)
            {
                this.m_mailContent.Clear();
                this.m_countReadTime = -1f;
            }
            else
            {
                this.m_countReadTime += deltaTime;
            }
        }
    }
    /// <summary>
    /// Linear search of the body cache by mail ID. Returns null when the mail is not cached.
    /// </summary>
    public MailDetail SeekCacheMail(ulong mailID)
    {
        if (this.m_mailContent != null)
        {
            for (int i = 0; i < this.m_mailContent.Count; i++)
            {
                if (this.m_mailContent[i].m_mailID == mailID)
                {
                    return this.m_mailContent[i];
                }
            }
        }
        return null;
    }
    public bool DeleteMailCacheContent(ulong mailID)
    {
        MailDetail mailDetail = this.SeekCacheMail(mailID);
        if (mailDetail != null)
        {
            this.m_mailContent.Remove(mailDetail);
            return true;
        }
        return false;
    }
    /// <summary>
    /// If the ID is cached, shows that body in an open panel and returns true, even when no panel
    /// is open. Otherwise returns false without touching the panel.
    /// </summary>
    public bool GetMailLocal(ulong mailID)
    {
        if (this.m_mailContent != null && this.m_mailContent.Count > 0)
        {
            for (int i = 0; i < this.m_mailContent.Count; i++)
            {
                if (this.m_mailContent[i].m_mailID == mailID)
                {
                    MailPanel mailPanel = Singleton<SinglePanelMgr>.Instance.TryGetMailPanel();
                    if (mailPanel != null)
                    {
                        mailPanel.getMailComponent.WriteMailContent(this.m_mailContent[i]);
                    }
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Opens the write tab addressed to name, but only when SinglePanelMgr already holds a mail
    /// panel.
    /// </summary>
    public void InitFromWrite(string name)
    {
        MailPanel mailPanel = null;
        mailPanel = Singleton<SinglePanelMgr>.Instance.mailPanel;
        if (mailPanel != null)
        {
            mailPanel.OpenWriteWithName(name);
        }
    }
    public void InitDefault()
    {
        MailPanel mailPanel = null;
        mailPanel = Singleton<SinglePanelMgr>.Instance.mailPanel;
        if (mailPanel != null)
        {
            mailPanel.OpenWithGetMail();
        }
    }
}

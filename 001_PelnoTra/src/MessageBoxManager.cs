/*
 * Routes each message request by type to one of three displays: a dialog queue shown one entry at
 * a time in a UIMessagePanel, a MessageBoxPanel for system messages, and short prompts in a
 * SystemInfoPanel. SetParameters packs the arguments into a MsgInfo and dispatches it. Index 0 of
 * mLabel is the dialog on screen, and ClosePanel removes it and shows the next. The panel is
 * handed TimeOutFunc, which runs a button of curMsgInfo. Prompts wait in a queue that coroutines
 * drain at least promptWaitingTime apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;


/// <summary>
/// One request as queued in mLabel; unless set, it is a CommonMsg that needs closing.
/// </summary>
public class MsgInfo
{
    public MsgType msgType = MsgType.CommonMsg;
    public string str;
    public ButtonInformation btnOne;
    public ButtonInformation btnTwo;
    public bool isNeedClose = true;
    public int depth;

    //消息优先级
    public MsgPriority messageBoxPriority;
}

public class MessageBoxManager : Singleton<MessageBoxManager>
{
    private MessageBoxPanel m_messagePanel;

    /// <summary>
    /// With isNew true a fresh panel is opened on every call and not cached; otherwise the cached
    /// panel is reused, then any open one is found, and only then is one opened.
    /// </summary>
    private MessageBoxPanel MessagePanel(bool isNew)
    {
        MessageBoxPanel messagePanel = null;

        if (isNew)
        {
            messagePanel = global::Common.UIManager.Instance.OpenScene<MessageBoxPanel>("Default/UI/SystemMessagePanel/SysTemMessagePanel", true, true, true);
        }
        else 
        {
            if (m_messagePanel == null)
            {
                m_messagePanel =  global::Common.UIManager.Instance.FindUISceneByType<MessageBoxPanel>();
                if (m_messagePanel == null)
                {
                    m_messagePanel = global::Common.UIManager.Instance.OpenScene<MessageBoxPanel>("Default/UI/SystemMessagePanel/SysTemMessagePanel", true, true, true);
                }
                
            }
            messagePanel = m_messagePanel;
        }
        
        
        messagePanel.transform.localPosition = new Vector3(0, 0, -5);
     
        return messagePanel;
    }


    private UIMessagePanel m_uiMessagePanel;
    Queue<string> systemInfo = new Queue<string>();
    List<MsgInfo> mLabel = new List<MsgInfo>();
    /// <summary>
    /// Set only when ShowPanel has an entry to show, so after the last dialog closes it still holds
    /// that dialog until ClearTipsMsg.
    /// </summary>
    MsgInfo curMsgInfo;
    const float deadWaitingTime = 60;
    const float commonWaitingTime = 30;
    const float promptWaitingTime = 1;
    /// <summary>
    /// Earliest Time.time at which the next prompt may appear.
    /// </summary>
    float nextProTime;
    /// <summary>
    /// Finds or opens the panel on first use, and puts it back at z = -5 on every access.
    /// </summary>
    private UIMessagePanel UIMessagePanel
    {
        get
        {
            if (m_uiMessagePanel == null)
            {
                m_uiMessagePanel = global::Common.UIManager.Instance.FindUISceneByType<UIMessagePanel>();
                if(m_uiMessagePanel == null)
                {
                    m_uiMessagePanel = global::Common.UIManager.Instance.OpenScene<UIMessagePanel>("UI/Panel/MessagePanel/UIMessagePanel", true, true, true);
                }
            }
            m_uiMessagePanel.transform.localPosition = new Vector3(0, 0, -5);
            return m_uiMessagePanel;
        }
    }


    private SystemInfoPanel m_systemInfo;
    /// <summary>
    /// Opened once and cached; later calls only replace the text.
    /// </summary>
    private void SystemInfoPanel(string describe)
    {
        if (m_systemInfo == null)
        {
            m_systemInfo = global::Common.UIManager.Instance.OpenScene<SystemInfoPanel>("UI/Panel/MessagePanel/SystemInfoPanel", false, true, true);
            m_systemInfo.transform.localPosition = new Vector3(0, 0, -5);
        }
        m_systemInfo.SetInfo(describe);
    }

    public void SetParameters(MsgType msgType, string str, ButtonInformation btnOne, ButtonInformation btnTwo, int depth, MsgPriority setPriority = MsgPriority.Low, bool isNeedClose = true)
    {
        MsgInfo mInfo = new MsgInfo();
        mInfo.msgType = msgType;
        mInfo.str = str;
        mInfo.btnOne = btnOne;
        mInfo.btnTwo = btnTwo;
        mInfo.depth = depth;
        mInfo.messageBoxPriority = setPriority;
        mInfo.isNeedClose = isNeedClose;
        // TeamInvite, PK and PartnerHelp queue exactly like CommonMsg, SystemPrompt uses only str,
        // and any type not listed is ignored.
        switch(msgType)
        {
            case MsgType.DeadMsg:
                Dead(mInfo);
                break;
            case MsgType.EnterTranscripeMsg:
                EnterTranscripe(mInfo);
                break;
            case MsgType.SystemMsgNew:
                System(mInfo, true);
                break;
            case MsgType.SystemMsg:
                System(mInfo, false);
                break;
            case MsgType.CommonMsg:
                Common(mInfo);
                break;
            case MsgType.TeamInvite:
                Common(mInfo);
                break;
            case MsgType.PK:
                Common(mInfo);
                break;
            case MsgType.PartnerHelp:
                Common(mInfo);
                break;
            case MsgType.SystemPrompt:
                Prompt(str);
                break;
        }
    }

    /// <summary>
    /// A dead message goes to the front unless one already heads the list; in that case the new one
    /// is dropped and the older one kept. The open panel is closed so ShowPanel reopens it with the
    /// 60-second dead setup.
    /// </summary>
    void Dead(MsgInfo info)
    {

        if (mLabel.Count <= 0 || mLabel[0].msgType != MsgType.DeadMsg)
        {
            mLabel.Insert(0, info);
        }

        if(m_uiMessagePanel != null)
        {
            global::Common.UIManager.Instance.CloseScene(m_uiMessagePanel, true);
            m_uiMessagePanel = null;
        }

        ShowPanel();
    }
    /// <summary>
    /// Behind a dead message this waits at index 1 without being shown; otherwise it takes the
    /// front and is shown at once, and the old head moves to index 1 to reappear after it closes.
    /// </summary>
    void EnterTranscripe(MsgInfo info)
    {
        if (mLabel.Count > 0 && mLabel[0].msgType == MsgType.DeadMsg)
        {
            mLabel.Insert(1, info);
        }
        else
        {
            mLabel.Insert(0, info);
            ShowPanel();
        }

    }

    void Common(MsgInfo info)
    {
        // Only a dialog that becomes the sole entry is shown here; later ones wait for ClosePanel.
        mLabel.Add(info);

        if (mLabel.Count <= 1)
        {
            ShowPanel();
        }
    }

    void System(MsgInfo info, bool isNew)
    {
        MessageBoxPanel mbp = MessagePanel(isNew);
        mbp.SetParameters(info.str, info.btnOne, info.btnTwo, info.depth, info.messageBoxPriority,info.isNeedClose);
    }

    float addTime;
    string lastStr;
    /// <summary>
    /// The same text within one second of the last accepted prompt is dropped. For example, "x" at
    /// 10.0 is accepted, "x" at 10.5 is dropped, and "x" at 11.2 is accepted, because addTime moves
    /// only on acceptance.
    /// </summary>
    void Prompt(string str)
    {
        if (string.Equals(lastStr, str) && Time.time - addTime < promptWaitingTime)
            return;
        addTime = Time.time;
        systemInfo.Enqueue(str);
        lastStr = str;
        global::Common.Root.coro.StartCoroutine(Waiting());
    }

    /// <summary>
    /// Each accepted prompt starts one coroutine that shows one queued string. The count check
    /// covers a queue emptied by ClearTipsMsg while the coroutine waited.
    /// </summary>
    IEnumerator Waiting()
    {
        while (Time.time < nextProTime)
        {
            yield return new WaitForSeconds(promptWaitingTime);
        }
        if (systemInfo.Count == 0)
        {
            yield break;
        }
        else
        {
            // Setting this before showing makes coroutines that wake in the same frame wait
            // another second.
            nextProTime = Time.time + promptWaitingTime;
            SystemInfoPanel(systemInfo.Dequeue());
        }

    }
    
    /// <summary>
    /// Safe on an empty list: nothing is removed, and ShowPanel then shows nothing.
    /// </summary>
    public void ClosePanel()
    {
        if (mLabel.Count > 0)
        {
            mLabel.RemoveAt(0);
        }

        if(m_uiMessagePanel != null)
        {
            global::Common.UIManager.Instance.CloseScene(m_uiMessagePanel, true);
            m_uiMessagePanel = null;
        }

        ShowPanel();
    }

    void ShowPanel()
    {
        if (mLabel.Count > 0 && mLabel[0] != null)
        {
            MsgInfo mi = mLabel[0];
            curMsgInfo = mi;
            if (mi.msgType == MsgType.DeadMsg)
            {
                UIMessagePanel.SetParameters(TimeOutFunc, deadWaitingTime, mi.str, mi.btnOne, mi.btnTwo, true);
            }
            else
            {
                UIMessagePanel.SetParameters(TimeOutFunc, commonWaitingTime, mi.str, mi.btnOne, mi.btnTwo, false);
            }
        }
    }

    /// <summary>
    /// A dead dialog fires btnOne and any other dialog fires btnTwo. Each button's parameterless
    /// function and its delegate both run if set, the delegate with a null argument.
    /// </summary>
    void TimeOutFunc()
    {
        if(curMsgInfo == null )
        {
            return;
        }

        if (curMsgInfo.msgType == MsgType.DeadMsg)
        {
            if (curMsgInfo.btnOne != null)
            {
                if(curMsgInfo.btnOne.buttonFunc != null)
                {
                    curMsgInfo.btnOne.buttonFunc();
                }
                if (curMsgInfo.btnOne.buttonDelegate != null)
                {
                    curMsgInfo.btnOne.buttonDelegate(null);
                }
            }
        }
        else
        {
            if (curMsgInfo.btnTwo != null)
            {
                if (curMsgInfo.btnTwo.buttonFunc != null)
                {
                    curMsgInfo.btnTwo.buttonFunc();
                }
                if (curMsgInfo.btnTwo.buttonDelegate != null)
                {
                    curMsgInfo.btnTwo.buttonDelegate(null);
                }
            }
        }
    }
        
    
    /// <summary>
    /// Without forcedClose, a box whose priority is High stays open.
    /// </summary>
    public void CloseMessageBox(bool forcedClose = false)
    {
        MessageBoxPanel messagePanel = global::Common.UIManager.Instance.FindUISceneByType<MessageBoxPanel>();
        if(messagePanel != null)
        {
            if (forcedClose)
                global::Common.UIManager.Instance.CloseScene(messagePanel, true);
            else if (messagePanel.currentMessageBoxPriority != MsgPriority.High)
                global::Common.UIManager.Instance.CloseScene(messagePanel, true);
        }
    }

    /// <summary>
    /// Pops the head only when the dialog last shown is a dead message.
    /// </summary>
    public void CloseDeadBox()
    {
        if (curMsgInfo != null && curMsgInfo.msgType == MsgType.DeadMsg)
        {
            ClosePanel();
        }
    }


    
    /// <summary>
    /// Empties both queues without closing any open panel.
    /// </summary>
    public void ClearTipsMsg()
    {
        systemInfo.Clear();
        mLabel.Clear();
        curMsgInfo = null;
    }
    
}

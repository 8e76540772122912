/*
 * Drives the write-mail tab. It covers a friend list for picking the recipient, inputs for
 * recipient, subject and body, an insert panel that appends face codes or stock phrases, an HTML
 * preview of the body, and sending. m_writeName holds the recipient name last applied, and
 * m_selectFriend holds the friend item shown as checked. InitComponent builds the list and selects
 * the stored name, and UpdateComponent re-syncs the selection when the typed name changes. Sending
 * validates the input and posts a U2GS_SendMail message; SendMailTip reports the result and clears
 * the form on success.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Locale;
using Network.Messages;

public class WriteMailComponent : MonoBehaviour
{
    UIGrid m_writeMailGrid;
    UIToggle m_writeMailToggle;
    UIToggle m_firstFriend;
    UIInput m_receiveName;
    UIInput m_theme;
    UIInput m_writeMailContent;
    UIImageButton m_send;
    UIImageButton m_Insert;
    Transform m_insetTrans;
    InsertPanel m_insertPanel;
    UIButton m_insertCloserBut;
    CNGUIHTML m_html;
    GameObject m_preview;

    /// <summary>
    /// Compared against the recipient input in UpdateComponent to detect typed changes.
    /// </summary>
    private string m_writeName = string.Empty;

    /// <summary>
    /// Serves both as the body input's character limit and as the bound checked before inserting
    /// faces or phrases.
    /// </summary>
    private int m_maxWordCount
    {
        get { return 500; }
    }

    /// <summary>
    /// Set by the public setter, OnClick_Friend and SetSelectFriend, and cleared only by
    /// UnSelectFriend.
    /// </summary>
    private GameObject m_selectFriend;
    public GameObject selectFriend
    {
        set
        {
            m_selectFriend = value;
        }
    }

    private FriendInfo m_selectFriendInfo;

    private FriendItemComponent friendItemComponent;
    void Awake()
    {
        // Used by InitFriend to create one list item per friend.
        friendItemComponent = gameObject.AddComponent<FriendItemComponent>();

        Transform ContentContainer = NGUITools.FindChild(transform, "Anchor/Offset");
        Transform content = NGUITools.FindChild(ContentContainer, "Write_Mail/Content");
        m_writeMailGrid = NGUITools.FindChildComponent<UIGrid>(content, "Left_List/Panel/Grid");
        m_writeMailToggle = NGUITools.FindChildComponent<UIToggle>(ContentContainer, "MailButton/Write_Mail");

        Transform rightContent = NGUITools.FindChild(content, "Right_Content");
        m_Insert = NGUITools.FindChild(rightContent, "Insert_Button").GetComponent<UIImageButton>();
        m_insertCloserBut = NGUITools.FindChildComponent<UIButton>(content, "InsertPanel/Anchor/Close");
        m_receiveName = NGUITools.FindChildComponent<UIInput>(rightContent, "Describel/Name/Value");
        m_theme = NGUITools.FindChildComponent<UIInput>(rightContent, "Describel/Theme/Value");
        m_writeMailContent = NGUITools.FindChildComponent<UIInput>(rightContent, "Mail_Content/Input");
        m_send = NGUITools.FindChildComponent<UIImageButton>(rightContent, "Send_Button");
        //写信界面 插入表情符号
        m_insetTrans = content.Find("InsertPanel");
        m_insertPanel = Common.UnityUtils.RequireComponent<InsertPanel>(m_insetTrans.gameObject);
        // The insert panel calls back into InsertFace for a face sprite and OnPickUseful for a
        // stock phrase.
        m_insertPanel.voidDelegateFace = InsertFace;
        m_insertPanel.voidDelegateUseful = OnPickUseful;

        //帮助解析html的结构
        m_html = rightContent.FindChild("PreView/Html/Text").GetComponent<CNGUIHTML>();

        //预览
        m_preview = rightContent.FindChild("PreView").gameObject;

        if (m_preview != null)
            m_preview.SetActive(false);

        Transform previewBtn = rightContent.FindChild("PreViewBtn");

        if (previewBtn != null)
        {
            // Before each preview, earlier output is returned to CNodeCache: every grandchild of
            // the HTML root is handed back, then each child through GiveBackLinkBridge. The body
            // is then parsed for content and face codes, drawn within maxLineWidth, and the parsed
            // nodes are released.
            UIEventListener.Get(previewBtn.gameObject).onClick = (go) =>
            {
              if (m_preview != null) m_preview.SetActive(true);

              if(m_html != null)
              {
                  Transform root = m_html.transform;
                 for (int i = 0; i < root.childCount; i++)
                 {
                     Transform child = root.GetChild(i);
                     while (child.transform.childCount > 0)
                     {
                         Transform node = child.transform.GetChild(0);
                         CNodeCache.GiveBack(node.gameObject);
                     }
                     CNodeCache.GiveBackLinkBridge(child.gameObject);
                 }

                  var pCNodes = HTMLUtilities.ParseFaceInTextNode(HTMLUtilities.ParseContent(m_writeMailContent.value));

                  HTMLUtilities.Draw(m_html.transform, pCNodes,m_html.maxLineWidth, 0.0f, null,false, false, null);

                  for (int i = 0; i < pCNodes.Count; i++)
                  {
                      pCNodes[i].Release();
                  }
                  pCNodes.Clear();
              }
            };
        }

        Transform bg = rightContent.FindChild("PreView/Bg");

        if (bg != null)
        {
            // Clicking the preview background closes the preview.
            UIEventListener.Get(bg.gameObject).onClick = (go) =>
            {
                if (m_preview != null) m_preview.SetActive(false);
            };
        }

        WordsLimit = new EventDelegate(OnWriteMaillWordsLimit);

        // The send, insert and close handlers and the submit hooks are wired only when both the
        // send button and the insert close button were found.
        if (m_send != null && m_insertCloserBut != null)
        {
            UIEventListener.Get(m_send.gameObject).onClick += OnClick_SendButton;
            UIEventListener.Get(m_Insert.gameObject).onClick += OnClick_InsertButton;
            UIEventListener.Get(m_insertCloserBut.gameObject).onClick += OnClick_CloseInsert;
            m_receiveName.onSubmit.Add(WordsLimit);
            m_theme.onSubmit.Add(WordsLimit);
            m_writeMailContent.onSubmit.Add(WordsLimit);
        }

        if(m_writeMailContent != null)
        {
            m_writeMailContent.characterLimit = m_maxWordCount;

            UILabel label =  m_writeMailContent.transform.FindChild("Label").GetComponent<UILabel>();
            // A value of 0 lets the body label use any number of lines instead of truncating.
            label.maxLineCount = 0;
        }
    }

    private EventDelegate WordsLimit;


    void OnWriteMaillWordsLimit()
    {
    }

    /// <summary>
    /// The friend items must exist before SetSelectFriend can find one by name, hence this order.
    /// </summary>
    public void InitComponent()
    {
        m_receiveName.value = m_writeName;
        InitFriend();
        SetSelectFriend(m_writeName);
    }

    /// <summary>
    /// Stores the name, then looks for a grid child with that name. If found and not already
    /// selected, it is toggled on, checked and returned. If no child matches, any previous
    /// selection is cleared. Null is returned for an empty name, an unchanged selection, or no
    /// match. For example, typing a name already selected returns null and changes nothing.
    /// </summary>
    public GameObject SetSelectFriend(string writeMailName)
    {
        GameObject retObj = null;
        m_writeName = writeMailName;
        if (!string.IsNullOrEmpty(writeMailName))
        {
            Transform item = m_writeMailGrid.transform.FindChild(writeMailName);
            if (item != null)
            {
                if (m_selectFriend == null || (m_selectFriend != null && !m_selectFriend.name.Equals(writeMailName)))
                {
                    UIToggle writeToggle = NGUIMonoBehaviour.GetComponent<UIToggle>(item);
                    writeToggle.value = true;
                    GameObject Checkmark = NGUITools.FindChild(item, "Checkmark").gameObject;
                    Checkmark.SetActive(true);
                    retObj = item.gameObject;
                    m_selectFriend = retObj;
                }
            }
            else
            {
                UnSelectFriend();
            }
        }

        return retObj;
    }

    private void UnSelectFriend()
    {
        if (m_selectFriend != null)
        {
            UIToggle oldSelect = NGUIMonoBehaviour.GetComponent<UIToggle>(m_selectFriend.transform);
            oldSelect.value = false;
            GameObject HideCheckmark = NGUITools.FindChild(m_selectFriend.transform, "Checkmark").gameObject;
            HideCheckmark.SetActive(false);
            m_selectFriend = null;
        }
    }

    /// <summary>
    /// Acts only when the typed recipient differs from m_writeName. SetSelectFriend then stores the
    /// new name, so later calls do nothing until the text changes again.
    /// </summary>
    public void UpdateComponent()
    {
        if(m_receiveName.value != m_writeName)
        {
            SetSelectFriend(m_receiveName.value);
        }
    }

    private void InitFriend()
    {
        Dictionary<UInt64, FriendInfo> flist = FriendsManager.Instance.friendDict;
        if (flist != null)
        {
            foreach (FriendInfo friend in flist.Values)
            {
                // Item GameObjects are looked up and read by name as the friend's role name in
                // SetSelectFriend and OnClick_Friend.
                friendItemComponent.CreatFriendItem("UI/Panel/MailPanel/Friend_Item", friend, m_writeMailGrid, OnClick_Friend);
            }
            m_writeMailGrid.repositionNow = true;
        }
    }

    public void OnClick_Friend(GameObject go)
    {
        m_selectFriend = go;
        m_selectFriendInfo =  FriendsManager.Instance.GetFriendInfo(go.name);

        // Updating both the input and m_writeName keeps UpdateComponent from treating this click
        // as a typed change.
        m_receiveName.value = go.name;

        m_writeName = go.name;
       
        GameObject Checkmark = NGUITools.FindChild(go.transform, "Checkmark").gameObject;
        Checkmark.SetActive(true);
    }

    private void OnClick_InsertButton(GameObject go)
    {
        if (m_insetTrans.gameObject.activeInHierarchy)
        {
           m_insetTrans.gameObject.SetActive(false);
        }
        else
        {
            m_insetTrans.gameObject.SetActive(true);
        }
    }


    private void OnClick_CloseInsert(GameObject go)
    {
        
            m_insetTrans.gameObject.SetActive(false);
    }


    private void OnClick_SendButton(GameObject go)
    {
        // Returns early when the cooldown check fails, so repeated clicks within the cooldown send
        // nothing.
        if (!OperateCD.OpCdHandle(7, true, 5f)) return;

        // Checks run in order: recipient, then body, then block list. An empty subject is allowed.
        if (m_receiveName.value == string.Empty)
        {
            ButtonInformation _info = new ButtonInformation();
            _info.buttonName = TextManager.Instance.GetTextConfirm();
            _info.buttonFunc = null;
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.Instance.GetText(TextDef.TEXT_MAIL_NONE_RECEIVENAME_PROMPT), _info);
        }
        else if (m_writeMailContent.value == string.Empty)
        {
            ButtonInformation _info = new ButtonInformation();
            _info.buttonName = TextManager.Instance.GetTextConfirm();
            _info.buttonFunc = null;
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.Instance.GetText(TextDef.TEXT_MAIL_NONE_WRITE_PROMPT), _info);
        }
        else 
        {
            if (!IsBlockFriend(m_receiveName.value))
            {
                U2GS_SendMail writeMail = new U2GS_SendMail();
                writeMail.m_toRoleName = m_receiveName.value;
                // The subject and body are passed through the word filter before sending; the
                // recipient name is sent unchanged.
                writeMail.m_mailTitle = WordFilter.ReplaceKeyWords(m_theme.value,TFilterType.CHATMAIL);
                writeMail.m_mailContent = WordFilter.ReplaceKeyWords(m_writeMailContent.value, TFilterType.CHATMAIL);
                Network.Networker.Instance.SendMessage(writeMail);
            }
            else
            {
                ButtonInformation _info = new ButtonInformation();
                _info.buttonName = TextManager.Instance.GetTextConfirm();
                _info.buttonFunc = null;
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.CANNOT_SEND_MAIL_FOR_BLOCK), _info);
            }
        }
       
    }

    private bool IsBlockFriend(string name)
    {
        BlackOrNearbyinfo friend = FriendsManager.Instance.GetBlackInfo(name);
        // A recipient counts as blocked whenever the friends manager has black-list info for the
        // name.
        return friend != null ? true : false;
    }

    public void SendMailTip(bool isSuceess,string senderName)
    {
        ButtonInformation _info = new ButtonInformation();
        _info.buttonName = TextManager.Instance.GetTextConfirm();
        _info.buttonFunc = null;
        // Only a successful send shows a prompt and clears the form; a failed send leaves the
        // input for another try.
        if (isSuceess)
        {
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.Instance.GetText(TextDef.TEXT_MAIL_TOS_PROMPT), _info);
            ClearContent();
        } 
    }

    private void ClearContent()
    {
        m_theme.value = string.Empty;
        m_receiveName.value = string.Empty;
        m_writeMailContent.value = string.Empty;
        if(m_selectFriend != null) 
            UnSelectFriend();
        m_selectFriendInfo = null;
    }

    void InsertFace(GameObject go)
    {
        UISprite emId =  NGUIMonoBehaviour.GetComponent<UISprite>(go);

        if (IsCanInsertToContent(emId.spriteName.Length))
        {
            string content = emId.spriteName;
            // The appended text comes from HTMLUtilities.Prefix applied to the sprite name, so
            // preview parsing can find it as a face.
            m_writeMailContent.value += HTMLUtilities.Prefix(ref content);
        }
    }

    /// <summary>
    /// Strictly less than the limit. For example, a body of 490 characters plus a 10-character
    /// insert gives 500, which is rejected.
    /// </summary>
    bool IsCanInsertToContent(int insertCount)
    {
        if ((m_writeMailContent.value.Length + insertCount) < m_maxWordCount)
            return true;

        return false;
    }

    void OnPickUseful(GameObject go)
    {
        // The phrase is read from the first label under the picked item.
        string value = go.GetComponentInChildren<UILabel>().text;

        if (IsCanInsertToContent(value.Length))
            m_writeMailContent.value += value;
    }

    public string GetWriteContent()
    {
        return m_writeMailContent.value;
    }

    /// <summary>
    /// Setting both fields makes UpdateComponent see no change, so this does not reselect a friend
    /// item by itself.
    /// </summary>
    public void SetWriteName(string name)
    {
        m_writeName = name;
        m_receiveName.value = name;
    }

    public string GetWriteName()
    {
        return m_writeName;
    }
}

/*
 * Runs the mail window as a UI scene with a receive tab and a write tab, each handled by its own
 * component. Awake clears the new-mail markers, gets both components, finds the buttons, wires
 * their clicks, sets localized label text and sorts the shared mail list. Outside code opens a tab
 * through OpenWriteWithName or OpenWithGetMail. Each of these sets the starting toggle and then
 * initialises both components, and Update drives both components every frame. Reply copies the
 * selected mail's sender into the write tab and switches to it. Closing asks for confirmation
 * while a draft has text.
 */
using Common;
using Locale;
using System;
using UnityEngine;
public class MailPanel : UIScene
{
    private UIImageButton m_closeButton;
    private UIToggle m_getMailToggle;
    private UIButton m_getMailBut;
    private UIToggle m_writeMailToggle;
    private GetMailComponent m_getMailComponent;
    private WriteMailComponent m_writeMailComponent;
    private UIImageButton m_reply;
    public UIToggle writeMailToggle
    {
        get
        {
            return this.m_writeMailToggle;
        }
    }
    public UIToggle getMailToggle
    {
        get
        {
            return this.m_getMailToggle;
        }
    }
    public GetMailComponent getMailComponent
    {
        get
        {
            return this.m_getMailComponent;
        }
    }
    public WriteMailComponent writeMailComponent
    {
        get
        {
            return this.m_writeMailComponent;
        }
    }
    private void Awake()
    {
        // Opening the panel hides the main panel's new-mail icon and turns off the mail prompt on
        // the main menu.
        Singleton<PanelLogicManager>.Instance.mailPanelLogic.DealMailIcon(false);
        MainPrompt.SetPrompt(TMenuType.Mail, false, 0);
        // Both components come from this panel's own GameObject. Other code reaches them through
        // the getters above.
        this.m_getMailComponent = UnityUtils.RequireComponent<GetMailComponent>(base.gameObject);
        this.m_writeMailComponent = UnityUtils.RequireComponent<WriteMailComponent>(base.gameObject);
        Transform offset = NGUITools.FindChild(base.transform, "Anchor/Offset");
        Transform mailButtons = NGUITools.FindChild(offset, "MailButton");
        this.m_reply = NGUITools.FindChildComponent<UIImageButton>(offset, "Get_Mail/Content/Right_Content/Reply_Button");
        this.m_closeButton = NGUITools.FindChildComponent<UIImageButton>(offset, "Close_Button");
        this.m_writeMailToggle = NGUITools.FindChildComponent<UIToggle>(mailButtons, "Write_Mail");
        this.m_getMailBut = NGUITools.FindChildComponent<UIButton>(mailButtons, "Get_Mail");
        // Get_Mail is looked up twice: once as a button for its click and once as a toggle for the
        // tab state.
        this.m_getMailToggle = NGUITools.FindChildComponent<UIToggle>(mailButtons, "Get_Mail");
        // Click handlers are attached only when both the close and reply buttons were found. The
        // get-mail click is wired inside the same check. Delegate.Combine appends to any handlers
        // already present instead of replacing them.
        if (this.m_closeButton != null && this.m_reply != null)
        {
            UIEventListener closeListener = UIEventListener.Get(this.m_closeButton.gameObject);
            closeListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(closeListener.onClick, new UIEventListener.VoidDelegate(this.OnClick_CloseButton));
            UIEventListener replyListener = UIEventListener.Get(this.m_reply.gameObject);
            replyListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(replyListener.onClick, new UIEventListener.VoidDelegate(this.OnClick_ReplyButton));
            UIEventListener getMailListener = UIEventListener.Get(this.m_getMailBut.gameObject);
            getMailListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(getMailListener.onClick, new UIEventListener.VoidDelegate(this.OnClick_GetMailButton));
        }
        this.FillArtFontLabel();
        // Sorts the mail list held by MailPanelLogic. SortMail there defines the order.
        Singleton<PanelLogicManager>.Instance.mailPanelLogic.SortMailInfo();
    }
    private void FillArtFontLabel()
    {
        Transform offset = NGUITools.FindChild(base.transform, "Anchor/Offset");
        NGUITools.FindChildComponent<UILabel>(offset.transform, "BG/Title").text = TextManager.GetText_S(TextDef.MainPanel_Text7);
        NGUITools.FindChildComponent<UILabel>(offset.transform, "MailButton/Get_Mail/Label").text = TextManager.GetText_S(TextDef.MainPanel_Text6);
        NGUITools.FindChildComponent<UILabel>(offset.transform, "MailButton/Write_Mail/Label").text = TextManager.GetText_S(TextDef.MainPanel_Text5);
        Transform getMailContent = NGUITools.FindChild(offset, "Get_Mail/Content");
        Transform popPanel = NGUITools.FindChild(getMailContent, "Left_List/Pop_Panel");
        Transform getMailRight = NGUITools.FindChild(getMailContent, "Right_Content");
        // The drop-down's shown value and its first option both use the "all" channel text, so the
        // filter starts out reading as all.
        NGUITools.FindChildComponent<UILabel>(popPanel, "Show_Button/Label/Value").text = TextManager.GetText_S(TextDef.ChatChannel_All);
        NGUITools.FindChildComponent<UILabel>(popPanel, "Show_Select/All/Label").text = TextManager.GetText_S(TextDef.ChatChannel_All);
        NGUITools.FindChildComponent<UILabel>(popPanel, "Show_Select/System/Label").text = TextManager.GetText_S(TextDef.ChatChannel_System);
        NGUITools.FindChildComponent<UILabel>(popPanel, "Show_Select/Player/Label").text = TextManager.GetText_S(TextDef.ChatChannel_Player);
        NGUITools.FindChildComponent<UILabel>(getMailRight, "Describel/Name/Describel").text = TextManager.GetText_S(TextDef.ChatPanel_sender);
        NGUITools.FindChildComponent<UILabel>(getMailRight, "Describel/Theme/Describel").text = TextManager.GetText_S(TextDef.MailPanel_Theme);
        NGUITools.FindChildComponent<UILabel>(getMailRight, "Delete_Button/Label").text = TextManager.GetText_S(TextDef.MailPanel_Delete);
        NGUITools.FindChildComponent<UILabel>(getMailRight, "DeleteAll_Button/Label").text = TextManager.GetText_S(TextDef.MailPanel_DeleteRead);
        NGUITools.FindChildComponent<UILabel>(getMailRight, "Reply_Button/Label").text = TextManager.GetText_S(TextDef.CPT_CHAT_Tip_Reply);
        Transform writeMailRight = NGUITools.FindChild(offset, "Write_Mail/Content/Right_Content");
        NGUITools.FindChildComponent<UILabel>(writeMailRight, "Describel/Name/Describel").text = TextManager.GetText_S(TextDef.FriendPanel_FriendName);
        NGUITools.FindChildComponent<UILabel>(writeMailRight, "Describel/Theme/Describel").text = TextManager.GetText_S(TextDef.MailPanel_Theme);
        NGUITools.FindChildComponent<UILabel>(writeMailRight, "Insert_Button/Label").text = TextManager.GetText_S(TextDef.ItemDetailsPanel_Goto);
        NGUITools.FindChildComponent<UILabel>(writeMailRight, "Send_Button/Label").text = TextManager.GetText_S(TextDef.MailPanel_Send);
        // The insert button gets its label text but is then hidden.
        writeMailRight.Find("Insert_Button").gameObject.SetActive(false);
    }
    private void OnClick_CloseButton(GameObject go)
    {
        // Unsent write content opens a confirm dialog. Confirm runs CloseMailPanel; cancel has no
        // callback and leaves the panel open. With no content, the panel closes at once.
        if (!string.IsNullOrEmpty(this.m_writeMailComponent.GetWriteContent()))
        {
            ButtonInformation cancelButton = new ButtonInformation();
            cancelButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
            cancelButton.buttonFunc = null;
            ButtonInformation confirmButton = new ButtonInformation();
            confirmButton.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            confirmButton.buttonFunc = new EventDelegate.Callback(this.CloseMailPanel);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Singleton<Locale.TextManager>.Instance.GetText(Locale.TextDef.MailPanel_ExitNotice), confirmButton, cancelButton, 0, MsgPriority.Low, true);
        }
        else
        {
            this.CloseMailPanel();
        }
    }
    private void Update()
    {
        // Both components are ticked every frame, the write component first.
        this.m_writeMailComponent.UpdateComponent();
        this.m_getMailComponent.UpdateComponent();
    }
    private void CloseMailPanel()
    {
        Singleton<UIManager>.Instance.CloseScene(this, true);
    }
    public void OpenWriteWithName(string name)
    {
        // startsActive is set before InitComponent so the write tab is the one selected when the
        // toggles start. The receiver name is filled in before initialisation.
        this.m_writeMailToggle.startsActive = true;
        this.m_writeMailComponent.SetWriteName(name);
        this.InitComponent();
    }
    public void OpenWithGetMail()
    {
        this.m_getMailToggle.startsActive = true;
        this.InitComponent();
    }
    /// <summary>
    /// Both open paths call this method. It initialises the write component first, then the get
    /// component.
    /// </summary>
    public void InitComponent()
    {
        this.m_writeMailComponent.InitComponent();
        this.m_getMailComponent.InitComponent();
    }
    private void OnClick_GetMailButton(GameObject go)
    {
        this.getMailComponent.FromGet();
    }
    private void OnClick_ReplyButton(GameObject go)
    {
        MailInfoEx mailInfoEx = this.m_getMailComponent.selecetMailInfo;
        // Nothing happens when no mail is selected or the sender name is null or empty.
        if (mailInfoEx != null && !string.IsNullOrEmpty(mailInfoEx.m_mailInfo.m_senderName))
        {
            this.m_writeMailComponent.SetWriteName(mailInfoEx.m_mailInfo.m_senderName);
            // Setting the toggle value switches to the write tab after the receiver name has been
            // filled. The friend entry matching the sender is then selected.
            this.writeMailToggle.value = true;
            GameObject friendItem = this.m_writeMailComponent.SetSelectFriend(mailInfoEx.m_mailInfo.m_senderName);
        }
    }
}

/*
 * Shows another player's personality page: their praise count, base info, tags, friend impressions
 * and a photo rebuilt from sectioned messages. PersonalityAwake runs only once; it fixes the role
 * ID, looks up the widgets, hooks the buttons and fills the static localized labels. LoadPicData
 * and ReceiveInitInfo both call it first, so either message can arrive first. Text from the server
 * goes through WordFilter before it is shown. The buttons send report, praise and add-impression
 * requests keyed by m_roleID. PraiseSucc and AddImpressionSucc then update the view locally, and
 * AddImpressionSucc uses the text that the confirm handler saved in m_readingImpression.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 客户端UI - 他人个性签名信息
/// </summary>
public class RemotePersonality : UIScene
{
    /// <summary>
    /// 个性标签首标签X位置
    /// </summary>
    private const int m_tagFirstX = -260;
    /// <summary>
    /// 个性标签首标签Y位置
    /// </summary>
    private const int m_tagFirestY = -8;

    /// <summary>
    /// 个性印象首标签X位置
    /// </summary>
    private const int m_impressFirstX = -260;
    /// <summary>
    /// 个性印象首标签Y位置
    /// </summary>
    private const int m_impressFirestY = 3;

    /// <summary>
    /// 印象最大字数
    /// </summary>
    private const int m_maxImpressionWords = 24;

    /// <summary>
    /// 个性标签板总长度
    /// </summary>
    private const int m_panelLength = 550;

    /// <summary>
    /// 个性签名图片宽度
    /// </summary>
    private const int m_textureWidth = 320;
    /// <summary>
    /// 个性签名图片高度
    /// </summary>
    private const int m_textureHight = 400;

    /// <summary>
    /// 举报玩家
    /// </summary>
    private Transform m_reportPlayer;

    /// <summary>
    /// 赞他
    /// </summary>
    private Transform m_paisePlayer;

    /// <summary>
    /// 星座
    /// </summary>
    private UILabel m_constellationLabel;

    /// <summary>
    /// 生日
    /// </summary>
    private UILabel m_birthDayLabel;

    /// <summary>
    /// 地区
    /// </summary>
    private UILabel m_locationLabel;

    /// <summary>
    /// 签名
    /// </summary>
    private UILabel m_signLabel;

    /// <summary>
    /// 个性标签板
    /// </summary>
    private Transform m_hisTagPanel;

    /// <summary>
    /// 好友印象板
    /// </summary>
    private Transform m_friendsImpressionPanel;

    /// <summary>
    /// 好友印象--添加按钮
    /// </summary>
    private Transform m_addImpressionBtn;

    /// <summary>
    /// 标签点
    /// </summary>
    private Transform m_taggedPoint;

    /// <summary>
    /// 印象标签界面
    /// </summary>
    private GameObject m_taggedPanel;

    /// <summary>
    /// 个人签名图片-默认
    /// </summary>
    private Transform m_picDefault;

    /// <summary>
    /// 个人签名图片-图片
    /// </summary>
    private Transform m_picSprite;

    /// <summary>
    /// 正在读取中的印象标签
    /// </summary>
    private string m_readingImpression;

    /// <summary>
    /// Texture widget on m_picSprite; InitPic assigns each decoded photo to it.
    /// </summary>
    private UITexture m_uiTexture;

    /// <summary>
    /// 角色ID
    /// </summary>
    private ulong m_roleID;

    /// <summary>
    /// 被赞次数
    /// </summary>
    private uint m_praseNum;

    /// <summary>
    /// 标签列表
    /// </summary>
    private List<Transform> m_tags = new List<Transform>();

    /// <summary>
    /// 印象列表
    /// </summary>
    private List<Transform> m_impressions = new List<Transform>();

    /// <summary>
    /// 图片分段列表
    /// </summary>
    private List<byte>[] m_sectionPic;

    /// <summary>
    /// Guards PersonalityAwake so that widget lookups, handler registration and the role ID happen
    /// only once. Nothing in this class resets it, so a later call with another role ID keeps the
    /// first one.
    /// </summary>
    private bool m_awake;

    //////////////////////////////////////////////////////////////////////////
    //界面表现
    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 个人信息界面初始化
    /// </summary>
    public void PersonalityAwake(ulong roleID)
    {
        // Without this early return, each call would add the click handlers again, and one click
        // would then send several requests.
        if (m_awake)
        {
            return;
        }

        m_awake = true;

        // Set only on the first call; LoadPicData drops photo messages whose role ID differs from
        // this value.
        m_roleID = roleID;
        // Anchor for the add-impression input panel; it is also passed to the tag layout calls.
        m_taggedPoint = transform.Find("TaggedPoint");

        // transform.Find returns null for a missing path, and the GetComponent or gameObject
        // access that follows would then throw, so the prefab must contain every one of these
        // paths.
        m_reportPlayer = transform.Find("Left_Pic/ReportTrans/Report");
        m_paisePlayer = transform.Find("Left_Pic/PraiseTras/Praise");
        m_picDefault = transform.Find("Left_Pic/Pic/Default");
        m_picSprite = transform.Find("Left_Pic/Pic/Sprite");
        m_constellationLabel = transform.Find("Right_Info/Base_Info/Content/Constellation/Label").GetComponent<UILabel>();
        m_birthDayLabel = transform.Find("Right_Info/Base_Info/Content/Birthday/Label").GetComponent<UILabel>();
        m_locationLabel = transform.Find("Right_Info/Base_Info/Content/Location/Label").GetComponent<UILabel>();
        m_signLabel = transform.Find("Right_Info/Base_Info/Content/Sign/Label").GetComponent<UILabel>();
        m_hisTagPanel = transform.Find("Right_Info/His_Tag/Panel");
        m_friendsImpressionPanel = transform.Find("Right_Info/Friends_Impression/Panel");
        m_addImpressionBtn = transform.Find("Right_Info/Friends_Impression/Btn/Add_Button");
        m_uiTexture = m_picSprite.GetComponent<UITexture>();

        UIEventListener.Get(m_reportPlayer.gameObject).onClick += OnClick_ReportPlayer;
        UIEventListener.Get(m_paisePlayer.gameObject).onClick += OnClick_PaisePlayer;
        UIEventListener.Get(m_addImpressionBtn.gameObject).onClick += OnClick_AddImpression;

        // Runs after the lookups, and only once because of the guard above.
        FillWord();
    }

    //////////////////////////////////////////////////////////////////////////
    //界面表现 -- 文字属性
    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 文字填充
    /// </summary>
    void FillWord()
    {
        /// return替换btn
        UILabel return_Label = transform.parent.Find("ChangeBtn/Personality_Button/Label").GetComponent<UILabel>();
        // This label is found under the parent's ChangeBtn, so the panel must sit under a parent
        // that has that path.
        return_Label.text = Locale.TextManager.GetText_S((Locale.TextDef)(115971));

        /// 个人图片按钮文字
        UILabel person_Pic = transform.Find("Left_Pic/Pic/Button/Label").GetComponent<UILabel>();
        person_Pic.text = Locale.TextManager.GetText_S((Locale.TextDef)(396216));

        ///举报按钮
        UILabel report_Button = transform.Find("Left_Pic/ReportTrans/Report/Describel").GetComponent<UILabel>();
        report_Button.text = Locale.TextManager.GetText_S((Locale.TextDef)(290427));

        Transform Right_Info = transform.Find("Right_Info");
        ///基本信息title
        UILabel base_Info_Title = Right_Info.Find("Base_Info/Title/Title").GetComponent<UILabel>();
        base_Info_Title.text = Locale.TextManager.GetText_S((Locale.TextDef)(177302));

        //无个人图片显示文字
        UILabel impress_Title = (Right_Info.parent.Find("Left_Pic/Pic/Default")).GetComponent<UILabel>();
        // Right_Info.parent is this transform, so this is the same Default object held in
        // m_picDefault; its text shows while no photo is displayed.
        impress_Title.text = Locale.TextManager.GetText_S((Locale.TextDef)(284300));

        /// 星座人物信息_目标
        UILabel personInfo_Object_Constellation = Right_Info.Find("Base_Info/Content/Constellation/Desc").GetComponent<UILabel>();
        personInfo_Object_Constellation.text = Locale.TextManager.GetText_S((Locale.TextDef)(137481));

        /// 生日人物信息_目标
        UILabel personInfo_Object_Birthday = Right_Info.Find("Base_Info/Content/Birthday/Desc").GetComponent<UILabel>();
        personInfo_Object_Birthday.text = Locale.TextManager.GetText_S((Locale.TextDef)(488532));

        /// 地区人物信息_目标
        UILabel personInfo_Object_Location = Right_Info.Find("Base_Info/Content/Location/Desc").GetComponent<UILabel>();
        personInfo_Object_Location.text = Locale.TextManager.GetText_S((Locale.TextDef)(262237));

        /// 签名人物信息_目标
        UILabel personInfo_Object_Sign = Right_Info.Find("Base_Info/Content/Sign/Desc").GetComponent<UILabel>();
        personInfo_Object_Sign.text = Locale.TextManager.GetText_S((Locale.TextDef)(303324));

        //个性标签title
        UILabel get_Tags_Title = Right_Info.Find("His_Tag/Title/Title").GetComponent<UILabel>();
        get_Tags_Title.text = Locale.TextManager.GetText_S((Locale.TextDef)(490503));

        //好友印象title
        UILabel get_Impression_Title = Right_Info.Find("Friends_Impression/Title/Title").GetComponent<UILabel>();
        get_Impression_Title.text = Locale.TextManager.GetText_S((Locale.TextDef)(298168));
    }

    //////////////////////////////////////////////////////////////////////////
    //接收处理
    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    ///  接收设置个人签名信息
    /// </summary>
    /// <param name="msg"></param>
    public void LoadPicData(Network.Messages.UpLoadingPhoto msg)
    {
        // Awake runs before the role check so the widgets exist even if photo data comes before
        // the personality info; on the first call the message's role ID becomes m_roleID.
        PersonalityAwake(msg.m_roleID);
        if (msg.m_roleID != m_roleID)
        {
            return;
        }

        // A section count of zero or less means no photo: the partial buffer is dropped and the
        // current picture stays as it is.
        if (msg.m_sectionNum <= 0)
        {
            m_sectionPic = null;
            return;
        }

        // The section buffer is reallocated when the section count changes or a photo is complete,
        // so pieces of one photo can accumulate across several messages; LinkPhotoData returns null
        // until the photo is complete.
        if (m_sectionPic == null || m_sectionPic.Length != msg.m_sectionNum)
        {
            // For example, a buffer of 3 slots followed by a message announcing 4 sections
            // discards the stored slots and starts a new array of 4.
            m_sectionPic = new List<byte>[msg.m_sectionNum];
        }

        byte[] data = PersonalityPanelLogic.LinkPhotoData(m_sectionPic, msg);
        if (data != null)
        {
            // Clearing the buffer after a full photo makes the next message allocate a fresh one,
            // so its sections do not mix with the finished photo.
            m_sectionPic = null;
            InitPic(data);
        }
    }

    /// <summary>
    /// 接收服务器返回信息
    /// </summary>
    /// <param name="msg"></param>
    public void ReceiveInitInfo(ulong roleID, Network.Messages.PlayerPersonalityInfo info)
    {
        // There is no role check here; the roleID argument only matters on the first
        // PersonalityAwake call.
        PersonalityAwake(roleID);
        // A null info changes nothing.
        if (info != null)
        {
            //存储被赞次数
            m_praseNum = info.m_praiseNum;
            // SetPraise reads m_praseNum, so the count must be stored first.
            SetPraise();

            //基本信息
            InitBaseInfo(info);

            //个性标签
            //过滤个性标签
            if (info.m_tags != null)
            {
                // Entries are trimmed and filtered in place, so the message's own list changes;
                // null or empty entries are passed on untouched to InitTags.
                for (int i = 0; i < info.m_tags.Count; i++)
                {
                    if (string.IsNullOrEmpty(info.m_tags[i]) == false)
                    {
                        info.m_tags[i] = WordFilter.ReplaceKeyWords(info.m_tags[i].Trim(),
                            TFilterType.Normal);
                    }
                }
            }
            InitTags(info.m_tags);

            //好友印象
            //过滤好友印象
            if (info.m_impressions != null)
            {
                // Same in-place trim and filtering, touching only each entry's m_impression text.
                for (int i = 0; i < info.m_impressions.Count; i++)
                {
                    if (string.IsNullOrEmpty(info.m_impressions[i].m_impression) == false)
                    {
                        info.m_impressions[i].m_impression = WordFilter.ReplaceKeyWords(
                            info.m_impressions[i].m_impression.Trim(),
                            TFilterType.Normal);
                    }
                }
            }
            InitImpression(info.m_impressions);
        }
    }

    /// <summary>
    /// 基础信息面板信息初始化
    /// </summary>
    /// <param name="info"></param>
    private void InitBaseInfo(Network.Messages.PlayerPersonalityInfo info)
    {
        //地区信息为空则无需初始化，清理数据
        if (string.IsNullOrEmpty(info.m_location) == false)
        {
            // Each field is written only when it is non-empty; an empty field leaves the label's
            // earlier text rather than blanking it.
            m_locationLabel.text = WordFilter.ReplaceKeyWords(info.m_location.Trim(),
                TFilterType.Normal);
        }

        //星座信息为空则无需初始化，清理数据
        if (string.IsNullOrEmpty(info.m_starSign) == false)
        {
            m_constellationLabel.text = WordFilter.ReplaceKeyWords(info.m_starSign.Trim(),
                TFilterType.Normal);
        }

        //生日信息为空则无需初始化，清理数据
        if (string.IsNullOrEmpty(info.m_birthday) == false)
        {
            m_birthDayLabel.text = WordFilter.ReplaceKeyWords(info.m_birthday.Trim(),
                TFilterType.Normal);
        }

        //签名信息息为空则无需初始化，清理数据
        if (string.IsNullOrEmpty(info.m_sign) == false)
        {
            m_signLabel.text = WordFilter.ReplaceKeyWords(info.m_sign.Trim(),
                TFilterType.Normal);
        }
    }

    /// <summary>
    /// 设置赞数
    /// </summary>
    private void SetPraise()
    {
        // The count label is the sibling named Num under the praise button's parent, looked up
        // again on every call.
        UILabel m_praiseNumLabel = m_paisePlayer.parent.Find("Num")
            .GetComponent<UILabel>();
        m_praiseNumLabel.text = m_praseNum.ToString();
    }

    /// <summary>
    /// 初始化个人签名图片
    /// </summary>
    /// <param name="picData"></param>
    private void InitPic(byte[] picData)
    {
        if (picData == null)
        {
            m_picDefault.gameObject.SetActive(true);
            m_picSprite.gameObject.SetActive(false);
        }
        else
        {
            // LoadImage resizes the texture to the decoded image, so 320×400 is only its starting
            // size.
            Texture2D texture = new Texture2D(m_textureWidth, m_textureHight);
            texture.LoadImage(picData);
            m_uiTexture.mainTexture = texture;
            AddDynaUsedTextures(texture);
            
            // Swaps visibility so that only the photo shows, not the default text.
            m_picDefault.gameObject.SetActive(false);
            m_picSprite.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 初始化标签页
    /// </summary>
    /// <param name="tagStr">标签信息</param>
    private void InitTags(List<string> tagStr)
    {
        // The tag strings become ImpressionInfo records so tags use the same LoadTags routine as
        // impressions. Layout starts at (-260, -8), and m_tags is the list passed to hold the tag
        // transforms.
        PersonalityPanel.LoadTags(m_hisTagPanel, PersonalityPanelLogic.StringToImpressionInfo(tagStr),
            m_tags, TagType.Tag, m_taggedPoint, m_tagFirstX, m_tagFirestY, false);
    }

    /// <summary>
    /// 初始化印象页
    /// </summary>
    /// <param name="impress">印象信息</param>
    private void InitImpression(List<Network.Messages.ImpressionInfo> impress)
    {
        // Impressions start at (-260, 3); m_impressions is the list that AddImpressionSucc later
        // trims and reorders.
        PersonalityPanel.LoadTags(m_friendsImpressionPanel, impress,
            m_impressions, TagType.Impression, m_taggedPoint, m_impressFirstX, m_impressFirestY, false);
    }

    //////////////////////////////////////////////////////////////////////////
    //按钮事件
    //////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 注册点击举报玩家事件方法
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_ReportPlayer(GameObject go)
    {
        CreateReportMsgPanel(go);
    }

    /// <summary>
    /// 创建举报弹窗
    /// </summary>
    /// <param name="go"></param>
    private void CreateReportMsgPanel(GameObject go)
    {
        // The cancel button gets no function; only the OK button carries a delegate.
        ButtonInformation btnCancel = new ButtonInformation();
        btnCancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
        btnCancel.buttonFunc = null;

        ButtonInformation btnOK = new ButtonInformation();
        btnOK.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
        btnOK.buttonDelegate += new UIEventListener.VoidDelegate(delegate (GameObject btn)
        {
            // The report is sent only from the OK delegate and carries nothing but m_roleID.
            Network.Messages.U2GS_Report msg = new Network.Messages.U2GS_Report();
            //获取id
            msg.m_roleID = m_roleID;
            //向服务器发送消息
            Network.Networker.Instance.SendMessage(msg);
        });

        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
            Locale.TextManager.GetText_S((Locale.TextDef)(311530)), btnOK, btnCancel, 0, MsgPriority.Low, true);
    }

    /// <summary>
    /// 赞他
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_PaisePlayer(GameObject go)
    {
        // The shown count does not change here; PraiseSucc raises it.
        Network.Messages.U2GS_AddPraise msg = new Network.Messages.U2GS_AddPraise();
        msg.m_roleID = m_roleID;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// 好友印象添加按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_AddImpression(GameObject go)
    {
        // Each click loads and instantiates a new input panel, and m_taggedPanel holds the latest
        // one; if the asset fails to load, nothing happens.
        Object prefObj = ResourcesManager.sharedInstance.SyncLoadUIAsset<Object>("UI/Panel/PersonalityPanel/TaggedPanel", null);
        if (prefObj != null)
        {
            m_taggedPanel = Object.Instantiate(prefObj) as GameObject;
            // Parented to m_taggedPoint with reset local position and scale, so it sits on that
            // anchor at its prefab size.
            m_taggedPanel.transform.parent       = m_taggedPoint;
            m_taggedPanel.transform.localPosition = Vector3.zero;
            m_taggedPanel.transform.localScale    = Vector3.one;

            ///印象标题
            UILabel impressLabel = m_taggedPanel.transform.Find(("Anchor/Offset/Title")).GetComponent<UILabel>();
            impressLabel.text = Locale.TextManager.GetText_S((Locale.TextDef)(467070));

            UILabel confirmLabel = m_taggedPanel.transform.Find("Anchor/Offset/Confirm_Button/Label").GetComponent<UILabel>();
            confirmLabel.text = Locale.TextManager.GetText_S((Locale.TextDef)(242507));

            UIEventListener.Get(m_taggedPanel.transform.Find("Anchor/Offset/Close_Button").gameObject).onClick += OnClick_CloseTaggedPanel;
            UIEventListener.Get(m_taggedPanel.transform.Find("Anchor/Offset/Confirm_Button").gameObject).onClick += OnClick_ConfirmAddImpression;
            m_taggedPanel.transform.Find("Anchor/Offset/Input").GetComponent<UIInput>().defaultText = Locale.TextManager.GetText_S((Locale.TextDef)(213690));
            // OnTagSubmit runs when the input is submitted; it trims the text and caps its length.
            m_taggedPanel.transform.Find("Anchor/Offset/Input").GetComponent<UIInput>().onSubmit.Add(new EventDelegate(OnTagSubmit));
        }
    }

    /// <summary>
    /// 检查字符串是否超出字符串长度限制
    /// </summary>
    private void OnTagSubmit()
    {
        // Does nothing when no input panel is open.
        if (m_taggedPanel != null)
        {
            UIInput tagInput = m_taggedPanel.transform.Find("Anchor/Offset/Input")
                .GetComponent<UIInput>();

            if (tagInput != null && string.IsNullOrEmpty(tagInput.value) == false)
            {
                tagInput.value = tagInput.value.Trim();
                //检查印象字符串是否超出限制
                if (PersonalityPanel.ComputeStrLength(tagInput.value) >
                    m_maxImpressionWords)
                {
                    // For example, a trimmed value whose ComputeStrLength is 30 is cut by
                    // SubString to the limit of 24; a value measuring exactly 24 is kept as it is.
                    tagInput.value = PersonalityPanel.SubString(tagInput.value, m_maxImpressionWords);
                }
            }
        }
    }

    /// <summary>
    /// 好友印象添加按钮取消监听事件
    /// </summary>
    private void OnClick_CloseTaggedPanel(GameObject go)
    {
        if (m_taggedPanel != null)
        {
            // Deactivating first hides the panel at once, because Unity's Object.Destroy only
            // takes effect at the end of the frame.
            m_taggedPanel.SetActive(false);
            Object.Destroy(m_taggedPanel);
        }
    }

    /// <summary>
    /// 好友印象添加按钮确定监听事件
    /// </summary>
    private void OnClick_ConfirmAddImpression(GameObject go)
    {
        if (m_taggedPanel != null)
        {
            // Reads the label's text, not UIInput.value; with nothing typed, the label can show
            // the default text, which is why it is compared against defaultText below.
            string addImpressionStr = m_taggedPanel.transform.Find("Anchor/Offset/Input/Label")
                .GetComponent<UILabel>().text.Trim();

            //检查输入框为空或者与默认
            if (string.IsNullOrEmpty(addImpressionStr) == false && 
                string.Compare(addImpressionStr,
                m_taggedPanel.transform.Find("Anchor/Offset/Input").GetComponent<UIInput>().defaultText) != 0)
            {
                //过滤字符串人物信息_印象
                if (string.Compare(addImpressionStr, 
                    WordFilter.ReplaceKeyWords(addImpressionStr, TFilterType.Normal)) == 0)
                {
                    //过滤通过后
                    m_readingImpression = addImpressionStr;
                    // The text is sent only if ReplaceKeyWords returns it unchanged, meaning it
                    // contains no filtered word. It is also kept in m_readingImpression so
                    // AddImpressionSucc can display it without a refetch.
                    Network.Messages.U2GS_AddImpression msg =
                        new Network.Messages.U2GS_AddImpression();
                    msg.m_impression = addImpressionStr;
                    msg.m_roleID = m_roleID;
                    Network.Networker.Instance.SendMessage(msg);

                    //关闭面板
                    OnClick_CloseTaggedPanel(go);
                }
                else
                {
                    //提交内容含有不良关键词
                    PersonalityPanel.CreateConfirmMsgPanel(
                        Locale.TextManager.GetText_S((Locale.TextDef)(69399)));
                }
            }
            else
            {
                //添加印象名不能为空
                PersonalityPanel.CreateConfirmMsgPanel(
                    Locale.TextManager.GetText_S((Locale.TextDef)(318595)));
            }
        }
    }

    /// <summary>
    /// 赞他成功
    /// </summary>
    public void PraiseSucc()
    {
        // Local increment only; in C#'s default unchecked context a count of uint.MaxValue would
        // wrap to 0.
        m_praseNum = m_praseNum + 1;
        SetPraise();
    }

    /// <summary>
    /// 添加印象成功
    /// </summary>
    public void AddImpressionSucc()
    {
        // With no saved text, there is nothing to add.
        if (string.IsNullOrEmpty(m_readingImpression) == false)
        {
            // Keeps the count at impressionsNumMax. For example, with a maximum of 10 and 10
            // shown, the last one is removed, then the new one is inserted first, leaving 10.
            if (m_impressions != null && m_impressions.Count >= Singleton<PanelLogicManager>.Instance.personalityPanelLogic.impressionsNumMax)
            {
                //移除最后一个，并且重新排序
                Transform lastTransform = m_impressions[m_impressions.Count - 1];
                m_impressions.RemoveAt(m_impressions.Count - 1);

                // The removed tag is only deactivated, not destroyed.
                lastTransform.gameObject.SetActive(false);
            }

            GameObject newTag = PersonalityPanel.LoadTagResource();
            if (newTag != null)
            {
                // Created at (0, 0); RankTransform below sets its real position.
                PersonalityPanel.InitTagGameObject(
                    newTag.transform, 
                    PersonalityPanelLogic.StringToImpressionInfo(m_readingImpression, 0), 
                    m_friendsImpressionPanel, TagType.Impression, 0, 0, 
                    m_taggedPoint, false);

                // The returned list replaces m_impressions with the new tag first. RankTransform
                // then lays all tags out again from the impression origin within the 550 panel
                // length.
                m_impressions = PersonalityPanelLogic.AddvalueAtListFirst<Transform>(m_impressions, newTag.transform);
                PersonalityPanel.RankTransform(m_impressions, 0, m_friendsImpressionPanel, 
                    0, m_panelLength,
                    TagType.Impression, m_impressFirstX, m_impressFirestY);
            }
        }
    }
}

/*
 * Displays a player's profile card in the king war world: name, level and force from a server
 * reply, plus praise count, sign text, tags and impressions from KingWarWorldPanelLogic. Awake
 * caches the child transforms and wires the close and praise buttons. The praise button sends a
 * flower message, and addPaiseNum raises the shown count locally. Photos arrive in sections
 * through LoadPicData, which buffers them until PersonalityPanelLogic.LinkPhotoData returns the
 * joined bytes. A separate tagged sub-panel accepts a new impression, trims and length-limits it,
 * filters it for blocked words and sends it to the server.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using System;
using Locale;
using Network;
using Network.Messages;

public class KingAttributePanel : UIScene
{
    private Transform offsetTrs;
    private Transform m_paisePlayer;
    private UILabel m_constellationLabel;
    private UILabel m_birthDayLabel;
    private UILabel m_locationLabel;
    private UILabel m_signLabel;

    private Transform m_hisTagPanel;
    private Transform m_friendsImpressionPanel;
    private Transform m_addImpressionBtn;
    private Transform m_taggedPoint;
    private GameObject m_taggedPanel;

    private Transform m_picDefault;
    private Transform m_picSprite;

    private string m_readingImpression;

    private UITexture m_uiTexture;

    //界面最大印象值
    const int m_maxImpressionWords = 24;
    /// <summary>
    /// Passed to PersonalityPanel.LoadTags together with the start coordinates below, which it uses
    /// for the tag layout.
    /// </summary>
    private List<Transform> m_tags = new List<Transform>();
    private List<Transform> m_impressions = new List<Transform>();

    private Transform m_picPaiseNum;

    private const int m_tagFirstX = -260;
    private const int m_tagFirestY = 5;
    private Transform m_mask;

    private const int m_impressFirstX = -260;
    private const int m_impressFirestY = -2;

    private const int m_panelLength = 550;
    /// <summary>
    /// Role id carried in the report and add-impression requests.
    /// </summary>
    private ulong m_roleID;
    private uint m_praseNum;
    /// <summary>
    /// One byte list per photo section; the array length follows the message's section count.
    /// </summary>
    private List<byte>[] m_sectionPic;
    /// <summary>
    /// Local praise count, so addPaiseNum can update the label without a new server reply.
    /// </summary>
    private int m_paiseNum;

    /// <summary>
    /// Initial texture size only; Texture2D.LoadImage resizes the texture to the decoded image.
    /// </summary>
    const int m_textureWidth = 320;
    const int m_textureHight = 400;

    void Awake()
    {
        offsetTrs = this.transform.FindChild("Anchor/Offset/Personality");

        var reportPlayer = this.transform.FindChild("Anchor/Offset/ButtonClose").gameObject;
        // Assigned with = so this handler replaces any earlier click handler on the close button.
        UIEventListener.Get(reportPlayer).onClick = delegate(GameObject _go)
        {
            Singleton<UIManager>.Instance.CloseScene(this);
        };
        m_taggedPoint = offsetTrs.Find("TaggedPoint");

        m_paisePlayer = offsetTrs.Find("Left_Pic/PraiseTras/Praise");
        m_picDefault = offsetTrs.Find("Left_Pic/Pic/Default");
        m_picSprite = offsetTrs.Find("Left_Pic/Pic/Sprite");

        m_constellationLabel = offsetTrs.Find("Right_Info/Base_Info/Content/Constellation/Label").GetComponent<UILabel>();
        m_birthDayLabel = offsetTrs.Find("Right_Info/Base_Info/Content/Birthday/Label").GetComponent<UILabel>();
        m_locationLabel = offsetTrs.Find("Right_Info/Base_Info/Content/Location/Label").GetComponent<UILabel>();
        m_signLabel = offsetTrs.Find("Right_Info/Base_Info/Content/Sign/Label").GetComponent<UILabel>();
        m_signLabel.gameObject.SetActive(true);
        m_hisTagPanel = offsetTrs.Find("Right_Info/His_Tag/Panel");
        m_friendsImpressionPanel = offsetTrs.Find("Right_Info/Friends_Impression/Panel");
        m_addImpressionBtn = offsetTrs.Find("Right_Info/Friends_Impression/Btn/Add_Button");

        m_uiTexture = m_picSprite.GetComponent<UITexture>();

        m_picPaiseNum = offsetTrs.Find("Left_Pic/PraiseTras/Num");

        m_mask = this.transform.Find("Anchor/Offset/Static/mask");
        // The half-transparent black mask stays hidden until SetData receives a level of 0.
        m_mask.GetComponent<UISprite>().color = Color.black;
        m_mask.GetComponent<UISprite>().alpha = 0.5f;
        m_mask.gameObject.SetActive(false);

        UIEventListener.Get(m_paisePlayer.gameObject).onClick += OnClick_PaisePlayer;
    }

    private void OnClick_ReportPlayer(GameObject go)
    {
        CreateReportMsgPanel(go);
    }

    /// <summary>
    /// A level of 0 counts as no data, so the mask is shown and the labels keep their old text.
    /// Otherwise the labels keep their layout names but show the nickname, level and force.
    /// </summary>
    public void SetData(GS2U_MarrorInfoAck msg)
    {
        if (msg.m_playerLevel == 0)
        {
            m_mask.gameObject.SetActive(true);
            return;
        }

        m_mask.gameObject.SetActive(false);

        m_constellationLabel.text = msg.m_nickName;
        m_birthDayLabel.text =  msg.m_playerLevel.ToString();
        m_locationLabel.text = msg.m_playerForce.ToString();
    }

    public void InitPanel()
    {
        InitBaseInfo();
    }


    /// <summary>
    /// Reads the current praise count, tags and impressions from the shared logic object; the sign
    /// label takes the last baseInfo entry, so the array needs at least one element.
    /// </summary>
    public void InitBaseInfo()
    {
        KingWarWorldPanelLogic logic = PanelLogicManager.Instance.kingWarWorldPanelLogic;
        m_paiseNum = (int)logic.praiseNum;
        PaiseNum(logic.praiseNum);
        m_signLabel.text = logic.baseInfo[logic.baseInfo.Length - 1];

        InitTags(logic.tags);
        InitImpression(logic.impressions);
    }

    private void InitTags(List<string> tagStr)
    {
        PersonalityPanel.LoadTags(m_hisTagPanel, PersonalityPanelLogic.StringToImpressionInfo(tagStr), m_tags, TagType.Tag, m_taggedPoint, m_tagFirstX, m_tagFirestY);
    }

    private void InitImpression(List<ImpressionInfo> impress)
    {
        PersonalityPanel.LoadTags(m_friendsImpressionPanel, impress, m_impressions, TagType.Impression, m_taggedPoint, m_impressFirstX, m_impressFirestY);
    }

    /// <summary>
    /// The cancel button has no action; only confirming sends the report for m_roleID.
    /// </summary>
    private void CreateReportMsgPanel(GameObject go)
    {
        ButtonInformation left = new ButtonInformation();
        left.buttonName = TextManager.Instance.GetTextCancel();
        left.buttonFunc = null;

        ButtonInformation right = new ButtonInformation();
        right.buttonName = TextManager.Instance.GetTextConfirm();
        right.buttonDelegate += delegate(GameObject btn)
        {
            U2GS_Report report = new U2GS_Report();
            report.m_roleID = m_roleID;
            Networker.Instance.SendMessage(report);
        };

        SinglePanelMgr.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(TextDef.PersonalityPanelLogic_Report), right, left);
    }

    private void OnClick_PaisePlayer(GameObject go)
    {
        U2GS_GiveMarrorFlower flower = new U2GS_GiveMarrorFlower();
        Networker.Instance.SendMessage(flower);
    }

    private void OnClick_AddImpression(GameObject go)
    {
        // Loads the prefab synchronously and does nothing if loading fails; each successful call
        // creates a new sub-panel and stores it in m_taggedPanel.
        UnityEngine.Object res = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/PersonalityPanel/TaggedPanel", null);

        if (res != null)
        {
            m_taggedPanel = Instantiate(res) as GameObject;

            m_taggedPanel.transform.parent = m_taggedPoint;
            m_taggedPanel.transform.localPosition = Vector3.zero;
            m_taggedPanel.transform.localScale = Vector3.one;

            m_taggedPanel.transform.Find("Anchor/Offset/Title").GetComponent<UILabel>().text =  Locale.TextManager.GetText_S(Locale.TextDef.PersonalityPanel_AddImpression);
            m_taggedPanel.transform.Find("Anchor/Offset/Confirm_Button/Label").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.PersonalityPanel_Confirm);

            UIEventListener.Get(m_taggedPanel.transform.Find("Anchor/Offset/Close_Button").gameObject).onClick += OnClick_CloseTaggedPanel;
            UIEventListener.Get(m_taggedPanel.transform.Find("Anchor/Offset/Confirm_Button").gameObject).onClick += OnClick_ConfirmAddImpression;

            m_taggedPanel.transform.Find("Anchor/Offset/Input").GetComponent<UIInput>().defaultText = Locale.TextManager.GetText_S(Locale.TextDef.PersonalityPanel_AddTag);
            m_taggedPanel.transform.Find("Anchor/Offset/Input").GetComponent<UIInput>().onSubmit.Add(new EventDelegate(OnTagSubmit));
        }
    }

    public void LoadPicData(UpLoadingPhoto msg)
    {
        // A section count of zero or less drops any partial photo. The buffer is rebuilt when the
        // count changes or a photo is complete, so sections from different photos are not mixed.
        if (msg.m_sectionNum <= 0)
        {
            m_sectionPic = null;
            return;
        }

        if (m_sectionPic == null || m_sectionPic.Length != msg.m_sectionNum)
        {
            m_sectionPic = new List<byte>[msg.m_sectionNum];
        }

        // A non-null result is treated as a complete photo, so the buffer is dropped before the
        // image is shown.
        byte[] picData = PersonalityPanelLogic.LinkPhotoData(m_sectionPic, msg);

        if (picData != null)
        {
            m_sectionPic = null;
            InitPic(picData);
        }
    }

    private void InitPic(byte[] picData)
    {
        // Without data the default picture stays visible in place of the texture.
        if (picData == null)
        {
            m_picDefault.gameObject.SetActive(true);
            m_picSprite.gameObject.SetActive(false);
        }
        else
        {
            Texture2D texture = new Texture2D(m_textureWidth, m_textureHight);
            texture.LoadImage(picData);
            // Hands the new texture to the base scene's AddDynaUsedTextures before it is
            // displayed.
            AddDynaUsedTextures(texture);

            m_uiTexture.mainTexture = texture;

            m_picDefault.gameObject.SetActive(false);
            m_picSprite.gameObject.SetActive(true);
        }
    }

    private void OnTagSubmit()
    {
        if (m_taggedPanel != null)
        {
            UIInput input = m_taggedPanel.transform.Find("Anchor/Offset/Input").GetComponent<UIInput>();

            // Empty input is left alone; other input is trimmed and cut to m_maxImpressionWords.
            if (input != null && !string.IsNullOrEmpty(input.value))
            {
                input.value = input.value.Trim();

                if (PersonalityPanel.ComputeStrLength(input.value) > m_maxImpressionWords)
                {
                    input.value = PersonalityPanel.SubString(input.value, m_maxImpressionWords);
                }
            }
        }
    }

    private void OnClick_CloseTaggedPanel(GameObject go)
    {
        if (m_taggedPanel != null)
        {
            // Deactivates first because Destroy takes effect only at the end of the frame;
            // afterwards Unity's null check treats the reference as null.
            m_taggedPanel.SetActive(false);
            UnityEngine.Object.Destroy(m_taggedPanel);
        }
    }

    private void OnClick_ConfirmAddImpression(GameObject go)
    {
        if (m_taggedPanel != null)
        {
            // Reads the label rather than the input value, so text equal to the input's
            // placeholder is rejected as empty.
            string tag = m_taggedPanel.transform.Find("Anchor/Offset/Input/Label").GetComponent<UILabel>().text.Trim();

            if (!string.IsNullOrEmpty(tag) && string.Compare(tag, m_taggedPanel.transform.Find("Anchor/Offset/Input").GetComponent<UIInput>().defaultText) != 0)
            {
                // A string that the word filter changes contains blocked words and gets the
                // warning prompt; an unchanged string is sent and the sub-panel closes.
                if (string.Compare(tag, WordFilter.ReplaceKeyWords(tag, TFilterType.WORD_TYPE_PERSONALTYPE)) == 0)
                {
                    m_readingImpression = tag;

                    U2GS_AddImpression msg = new U2GS_AddImpression();
                    msg.m_impression = tag;
                    msg.m_roleID = m_roleID;
                    Networker.Instance.SendMessage(msg);

                    OnClick_CloseTaggedPanel(go);
                }
                else
                {
                    PersonalityPanel.CreateConfirmMsgPanel(Locale.TextManager.GetText_S(Locale.TextDef.PersonalityPanel_AddTagWords));
                }
            }
            else
            {
                PersonalityPanel.CreateConfirmMsgPanel(Locale.TextManager.GetText_S(Locale.TextDef.PersonalityPanel_AddImpressionEmpty));
            }
        }
    }

    /// <summary>
    /// Raises only the local count and label; the server value is not re-read.
    /// </summary>
    public void addPaiseNum()
    {
        m_paiseNum++;
        PaiseNum((uint)m_paiseNum);
    }

    public void PaiseNum(uint num)
    {
        m_picPaiseNum.GetComponent<UILabel>().text =  num.ToString();
    }

    protected override void OnPreDestroy()
    {
        m_paiseNum = 0;
    }
}

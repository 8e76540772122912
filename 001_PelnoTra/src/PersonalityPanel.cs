/*
 * Builds and drives a personal profile card scene: a photo, four editable basic-info fields, the
 * player's own tags and friends' impressions. OnStart finds the child widgets, binds input and
 * click handlers, and fills them from the shared PersonalityPanelLogic singleton. Edits are
 * checked against length limits and the word filter, stored as pending values on that logic, then
 * sent as network messages. Tags and impressions are prefab instances that RankTransform lays out
 * in rows 550 units wide, measuring text width by character class. A chosen photo is loaded from a
 * file, shown, and uploaded in numbered chunks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network;//添加引用.
using Network.Messages;//网络协议命名空间.
using PlatformHelper;
using Common;
using CommonHelper = Common.CommonHelper;
using Locale;//本地化 语言表命名空间
using System; //数学方法 
using System.Text;

/// <summary>
/// 个性化名片
/// </summary>
public class PersonalityPanel : UIScene
{
    //文本限制长度
    private const int m_baseInfoWordMax = 19;

    private const int m_taggedSelfMaxWords = 12;
    //tag图片长度的最们
    private const int m_panelLength = 550;
    //个每个字所占的长度
    private const int m_wordLength = 20;
    //每个字符所占的长度
    private const int m_charLength = 12;
    //图片相对于文字多余的长度
    private const int m_bgAnotherLength = 30;
    //图片相对每行Y轴所占的长度
    private const int m_bgHight = 40;
    //tag之间的间隔
    private const int m_tagIntervalLength = 10;
    //tag的首行的x坐标
    private const int m_tagFirstX = -260;
    //tag的首行的y坐标
    private const int m_tagFirestY = 11;
    //印象的首行的x坐标
    private const int m_impressFirstX = -260;
    //印象的首行的y坐标
    private const int m_impressFirestY = -18;

    /// <summary>
    /// Target size for the photo: used when building the texture from saved data and when asking
    /// the device photo chooser for an image.
    /// </summary>
    private const int m_textureWidth = 312;
    private const int m_textureHight = 392;

    //个性化图像
    private UITexture m_uiTexture;
    /// <summary>
    /// The next four fields are children of Left_Pic; m_picDefault and m_picSprite are toggled so
    /// that only one is visible at a time.
    /// </summary>
    private Transform m_picDefault; //默认图像
    private Transform m_picSprite;  //用户设置的图像
    private Transform m_picBtn;     //图像修改按钮
    private Transform m_picPaiseNum; //点赞数

    //基本信息-星座
    private UIInput m_constellation;
    //基本信息-生日
    private UIInput m_brithday;
    //基本信息-地区
    private UIInput m_location;
    //基本信息-个性签名
    private UIInput m_sign;

    //基本信息数组
    private UIInput[] m_baseInfoInput = new UIInput[4];
    //基本信息中输入字符的最大长度
    private int[] m_baseInfoMaxNum = new int[4];

    //自己tag
    private Transform m_mineTagPanel;
    //自己tag的编辑按钮
    private Transform m_mineTagEdit;
    //自己tag的添加按钮
    private Transform m_mineTagAdd;
    //好友印象
    private Transform m_friendImpressionPanel;
    //好友印象的编辑按钮
    private Transform m_friendImpressionEdit;
    //自己的tag
    private List<Transform> m_tags = new List<Transform>();
    //好友印象
    private List<Transform> m_impressions = new List<Transform>();

    //关闭按钮
    private Transform m_closeBtn;
    //标签createPanel
    private Transform m_taggedPoint;
    /// <summary>
    /// The open add-tag popup, or null when none is open; OnTagSubmit and OnClick_TaggedSelf do
    /// nothing while it is null.
    /// </summary>
    private GameObject m_taggedPanel;

    //输入监听
    private EventDelegate NameSubmit;
    /// <summary>
    /// These public fields are bound by name through EventDelegate.Parameter in OnStart, so the
    /// field names and those strings must change together. Each value is the index OnNameSubmit
    /// receives: 0 birthday, 1 location, 2 constellation, 3 sign, matching the order of
    /// m_baseInfoInput.
    /// </summary>
    public int eventParam0 = 0;
    public int eventParam1 = 1;
    public int eventParam2 = 2;
    public int eventParam3 = 3;
    /// <summary>
    /// Widgets are found first, then handlers and limits are set, and only then is content filled,
    /// because InitBaseInfo reads m_baseInfoInput and LoadTags needs the panels and m_taggedPoint
    /// already found.
    /// </summary>
    protected override void OnStart()
    {
        // Arguments are hierarchy paths inside the scene prefab; renaming or moving a child in the
        // prefab requires changing the matching path here.
        m_closeBtn = NGUITools.FindChild(transform, "Anchor/Offset/Close");
        m_taggedPoint = NGUITools.FindChild(transform, "Anchor/Offset/TaggedPoint");
        Transform picTrans = NGUITools.FindChild(transform, "Anchor/Offset/Left_Pic");

        m_picDefault = NGUITools.FindChild(picTrans, "Pic/Default");
        m_picSprite = NGUITools.FindChild(picTrans, "Pic/Sprite");
        m_picBtn = NGUITools.FindChild(picTrans, "Pic/Button");
        m_picPaiseNum = NGUITools.FindChild(picTrans, "PaiseTras/Num");

        // The UITexture on the Sprite child is where both the saved photo and a newly chosen photo
        // are shown.
        m_uiTexture = NGUIMonoBehaviour.GetComponent<UITexture>(m_picSprite);


        //Right
        Transform rightTrans = NGUITools.FindChild(transform, "Anchor/Offset/Right_Info");

        //基本信息
        Transform _tras = NGUITools.FindChild(rightTrans, "Base_Info/Content");
        m_constellation = NGUITools.FindChildComponent<UIInput>(_tras, "Constellation/Input");
        m_brithday = NGUITools.FindChildComponent<UIInput>(_tras, "Birthday/Input");
        m_location = NGUITools.FindChildComponent<UIInput>(_tras, "Location/Input");
        m_sign = NGUITools.FindChildComponent<UIInput>(_tras, "Sign/Input");

        //Tag
        Transform tagTrans = NGUITools.FindChild(rightTrans, "Mine_Tag");
        m_mineTagPanel = NGUITools.FindChild(tagTrans, "Panel");
        m_mineTagEdit = NGUITools.FindChild(tagTrans, "Btn/Edit_Button");
        m_mineTagAdd = NGUITools.FindChild(tagTrans, "Btn/Add_Button");

        //Friends Impression
        m_friendImpressionPanel = NGUITools.FindChild(rightTrans, "Friends_Impression/Panel");
        m_friendImpressionEdit = NGUITools.FindChild(rightTrans, "Friends_Impression/Btn/Edit_Button");

        // All four inputs share OnNameSubmit; only the bound parameter field tells it which slot
        // was submitted.
        EventDelegate birthdaySubmit = new EventDelegate(this, "OnNameSubmit");
        birthdaySubmit.parameters[0] = new EventDelegate.Parameter(this, "eventParam0");
        m_brithday.onSubmit.Add(birthdaySubmit);

        EventDelegate locationSubmit = new EventDelegate(this, "OnNameSubmit");
        locationSubmit.parameters[0] = new EventDelegate.Parameter(this, "eventParam1");
        m_location.onSubmit.Add(locationSubmit);

        EventDelegate constellationSubmit = new EventDelegate(this, "OnNameSubmit");
        constellationSubmit.parameters[0] = new EventDelegate.Parameter(this, "eventParam2");
        m_constellation.onSubmit.Add(constellationSubmit);

        EventDelegate signSubmit = new EventDelegate(this, "OnNameSubmit");
        signSubmit.parameters[0] = new EventDelegate.Parameter(this, "eventParam3");
        m_sign.onSubmit.Add(signSubmit);

        // Character limits per slot, applied by OnNameSubmit to the trimmed string length:
        // birthday 10 (the value of m_tagIntervalLength), location 19, constellation 8, sign 48.
        m_baseInfoMaxNum[0] = m_tagIntervalLength;
        m_baseInfoMaxNum[1] = m_baseInfoWordMax;
        m_baseInfoMaxNum[2] = 8;
        m_baseInfoMaxNum[3] = 16 * 3;

        // This order fixes the index used for m_baseInfoMaxNum, logic.baseInfo,
        // logic.m_readingBaseInfo and the message type (index + 1).
        m_baseInfoInput[0] = m_brithday;
        m_baseInfoInput[1] = m_location;
        m_baseInfoInput[2] = m_constellation;
        m_baseInfoInput[3] = m_sign;


        // Picture button handling is not bound here; InitPic adds it only in the branches where a
        // photo can be changed.
        UIEventListener.Get(m_closeBtn.gameObject).onClick += OnClick_Close;
        UIEventListener.Get(m_mineTagEdit.gameObject).onClick += OnClick_MineTagEdit;
        UIEventListener.Get(m_mineTagAdd.gameObject).onClick += OnClick_MineTagAdd;
        UIEventListener.Get(m_friendImpressionEdit.gameObject).onClick += OnClick_FriendImpressionEdit;

        // FillWord runs before InitPic so that InitPic can overwrite the default-picture label
        // with a countdown or description.
        FillWord();
        InitPic();
        InitBaseInfo();
        // Own tags arrive from the logic as a string and are converted to ImpressionInfo items;
        // impressions are already a list. Both use m_taggedPoint as the parent for any popup they
        // open.
        LoadTags(m_mineTagPanel, PersonalityPanelLogic.StringToImpressionInfo(Singleton<PanelLogicManager>.Instance.personalityPanelLogic.tags), m_tags, TagType.Tag, m_taggedPoint, m_tagFirstX, m_tagFirestY);
        LoadTags(m_friendImpressionPanel, Singleton<PanelLogicManager>.Instance.personalityPanelLogic.impressions, m_impressions, TagType.Impression, m_taggedPoint, m_impressFirstX, m_impressFirestY);

    }

    /// <summary>
    /// Puts localized text from TextManager into every static label of the card: the
    /// default-picture text, button, title, the four basic-info captions and both section titles.
    /// </summary>
    private void FillWord()
    {
        NGUIMonoBehaviour.GetComponent<UILabel>(m_picDefault).text = TextManager.GetText_S(TextDef.PersonalityPanel_NoPicDesc);
        Transform offTrans = NGUITools.FindChild(transform, "Anchor/Offset");
        NGUITools.FindChildComponent<UILabel>(offTrans, "Left_Pic/Pic/Button/Label").text = TextManager.GetText_S(TextDef.PersonalityPanel_PicBtn);
        NGUITools.FindChildComponent<UILabel>(offTrans, "BG/Title").text = TextManager.GetText_S(TextDef.PersonalityPanel_Title);

        Transform baseTrans = NGUITools.FindChild(offTrans, "Right_Info/Base_Info/Content");
        NGUITools.FindChildComponent<UILabel>(offTrans, "Right_Info/Base_Info/Title/Title").text = TextManager.GetText_S(TextDef.PersonalityPanel_BaseInfo);
        NGUITools.FindChildComponent<UILabel>(baseTrans, "Constellation/Desc").text = TextManager.GetText_S(TextDef.PersonalityPanel_Horoscope);
        NGUITools.FindChildComponent<UILabel>(baseTrans, "Location/Desc").text = TextManager.GetText_S(TextDef.PersonalityPanel_Area);
        NGUITools.FindChildComponent<UILabel>(baseTrans, "Sign/Desc").text = TextManager.GetText_S(TextDef.PersonalityPanel_Signature);
        NGUITools.FindChildComponent<UILabel>(baseTrans, "Birthday/Desc").text = TextManager.GetText_S(TextDef.PersonalityPanel_Birthday);

        NGUITools.FindChildComponent<UILabel>(offTrans, "Right_Info/Mine_Tag/Title/Title").text = TextManager.GetText_S(TextDef.PersonalityPanel_Label);
        NGUITools.FindChildComponent<UILabel>(offTrans, "Right_Info/Friends_Impression/Title/Title").text = TextManager.GetText_S(TextDef.PersonalityPanel_Impression);
    }

    /// <summary>
    /// Chooses one of three picture states. A positive waitingHour shows the default label with the
    /// hour count and returns before any click handler is added, so the picture button stays
    /// inactive. With no saved picData the default label is shown and the button opens the chooser.
    /// Otherwise the saved bytes are decoded into a texture and shown.
    /// </summary>
    private void InitPic()
    {
        PersonalityPanelLogic logic = Singleton<PanelLogicManager>.Instance.personalityPanelLogic;
        int m_waitingHour = logic.waitingHour;
        if (m_waitingHour > 0)
        {
            m_picDefault.gameObject.SetActive(true);
            m_picSprite.gameObject.SetActive(false);
            NGUIMonoBehaviour.GetComponent<UILabel>(m_picDefault).text = string.Format(TextManager.GetText_S(TextDef.PersonalityPanel_NoPicTimeCount), m_waitingHour);
            return;
        }
        if (logic.picData == null)
        {

            m_picDefault.gameObject.SetActive(true);
            m_picSprite.gameObject.SetActive(false);
            NGUIMonoBehaviour.GetComponent<UILabel>(m_picDefault).text = TextManager.GetText_S(TextDef.PersonalityPanel_NoPicDesc);
            UIEventListener.Get(m_picBtn.gameObject).onClick += OnClick_Pic;
        }
        else
        {
            // LoadImage replaces the 312 x 392 starting size with the decoded image's own size;
            // the texture is destroyed in OnPreDestroy through m_uiTexture.
            Texture2D texture = new Texture2D(m_textureWidth, m_textureHight);
            texture.LoadImage(logic.picData);
            AddDynaUsedTextures(texture);
            m_uiTexture.mainTexture = texture;

            m_picDefault.gameObject.SetActive(false);
            m_picSprite.gameObject.SetActive(true);
            UIEventListener.Get(m_picBtn.gameObject).onClick += OnClick_Pic;
        }
    }

    /// <summary>
    /// Copies the stored praise count and the four stored field values into the UI; logic.baseInfo
    /// must hold at least four entries in the m_baseInfoInput order.
    /// </summary>
    public void InitBaseInfo()
    {
        PersonalityPanelLogic logic = Singleton<PanelLogicManager>.Instance.personalityPanelLogic;
        PaiseNum(logic.praiseNum);
        for (int i = 0; i < m_baseInfoInput.Length; i++)
        {
            m_baseInfoInput[i].value = logic.baseInfo[i];
        }
    }

    /// <summary>
    /// Shows the praise count as plain decimal text on the PaiseTras/Num label.
    /// </summary>
    public void PaiseNum(uint num)
    {
        NGUIMonoBehaviour.GetComponent<UILabel>(m_picPaiseNum).text = num.ToString();
    }

    /// <summary>
    /// Handles a submit on one basic-info field, with index 0 to 3 from the eventParam fields. The
    /// value is trimmed and cut to that slot's limit, then sent only if it differs from the stored
    /// value and passes the word filter. For the sign (index 3) a 60-character entry is cut to 48
    /// and sent with m_type 4.
    /// </summary>
    private void OnNameSubmit(int index)
    {
        PersonalityPanelLogic logic = Singleton<PanelLogicManager>.Instance.personalityPanelLogic;
        // An empty field is ignored, so clearing an input sends nothing and leaves the stored
        // value untouched.
        if (!string.IsNullOrEmpty(m_baseInfoInput[index].value))
        {
            m_baseInfoInput[index].value = m_baseInfoInput[index].value.Trim();

            if (m_baseInfoInput[index].value.Length > m_baseInfoMaxNum[index]){
                m_baseInfoInput[index].value = m_baseInfoInput[index].value.Substring(0,m_baseInfoMaxNum[index]);
            }

            // Unchanged text sends nothing, which avoids a message on every submit of an untouched
            // field.
            if (string.Compare(m_baseInfoInput[index].value, logic.baseInfo[index]) != 0)
            {
                // ReplaceKeyWords returning a different string means it found a filtered word;
                // then the player gets the filter message and nothing is sent or stored.
                if (string.Compare(m_baseInfoInput[index].value,WordFilter.ReplaceKeyWords(m_baseInfoInput[index].value)) == 0){
                    // The value is kept as pending in m_readingBaseInfo rather than baseInfo,
                    // which InitBaseInfo reads.
                    logic.m_readingBaseInfo[index] = m_baseInfoInput[index].value;
                    Network.Messages.U2GS_PlayerExtenInfo tag = new Network.Messages.U2GS_PlayerExtenInfo();
                    tag.m_type = (byte)(index + 1);
                    tag.m_info = m_baseInfoInput[index].value;
                    Network.Networker.Instance.SendMessage(tag);
                }
                else{
                    CreateConfirmMsgPanel(TextManager.GetText_S(TextDef.System_RelWord_FilterReplace));
                }
            }
        }
    }

    //解析tag记录，并添加到个性化名片中
    /*parent：父类要在哪里创建
      strs: 解析出来的个要添加的tag或
      tags: 存放解析出来的tag数组
      line: tag所在的行数 */
    public static void LoadTags(Transform parent, List<ImpressionInfo> strs, List<Transform> tags, TagType type, Transform taggedPoint, int firstX, int firstY, bool isSelf = true)
    {
        // line stays 0 for every item; the real rows are assigned by the RankTransform call at the
        // end, which runs even when nothing was added.
        int line = 0;
        if (parent != null && strs != null && strs.Count > 0)
        {
            for (int i = 0; i < strs.Count; i++)
            {
                // Entries with empty text are skipped, so a position in tags can be lower than the
                // same entry's position in strs.
                if (!string.IsNullOrEmpty(strs[i].m_impression))
                {
                    GameObject obj = LoadTagResource();
                    if (obj != null)
                    {
                        InitTagGameObject(obj.transform, strs[i], parent, type, i, line, taggedPoint, isSelf);
                        tags.Add(obj.transform);
                    }
                }
            }
        }
        RankTransform(tags, 0, parent, 0, m_panelLength, type, firstX, firstY);
    }

    /// <summary>
    /// Instantiates a fresh copy of the tag prefab on each call; returns null when the asset cannot
    /// be loaded, and callers then skip that entry.
    /// </summary>
    public static GameObject LoadTagResource()
    {
        GameObject obj = null;
        UnityEngine.Object tagResource = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/PersonalityPanel/Tag");
        if (tagResource != null)
        {
            obj = GameObject.Instantiate(tagResource) as GameObject;
        }
        return obj;
    }

    /*trans 是tag对象tran ＝ Tag，parent　是Panel的transform, impress 印象信息,
      int index 缓冲层的数量 ,int line  tag所在的行数*/
    public static int InitTagGameObject(Transform trans, ImpressionInfo impress, Transform parent, TagType type, int index, int line, Transform taggedPoint, bool isSelf = true)
    {
        // Sets up one tag instance: its name is the entry's uid, its custom data the row number as
        // text, and the background is sized to the text. Example: "Hi" measures 24, so the sprite
        // is 54 wide and the button sits at x 34. Returns that width, or 0 when trans is null.
        if (trans != null)
        {
            // For TagType.Tag this uid name is later replaced with the list position by
            // RankTransform, which CreateTagMsgPanel reads back; impressions keep the uid, which
            // CreateImpressionMsgPanel reads.
            trans.name = impress.m_uid.ToString();
            UICustomDataHolder.Get(trans.gameObject).data = line.ToString();
            trans.parent = parent;
            trans.localScale = Vector3.one;
            NGUITools.FindChildComponent<UILabel>(trans, "GiveRecord").text = impress.m_impression;
            UISprite sprit = NGUITools.FindChildComponent<UISprite>(trans, "Sprite");
            int bgLength = ComputeBgLength(impress.m_impression) + m_bgAnotherLength;
            sprit.width = bgLength;
            Transform btnTrans = NGUITools.FindChild(trans, "Button");
            btnTrans.localPosition = new Vector3(bgLength - m_wordLength, 0, 0);

            // Own tags and impressions open different delete confirmations; the lambda captures
            // trans, so it acts on this instance even after reordering.
            if (type == TagType.Tag)
            {
                UIEventListener.Get(btnTrans.gameObject).onClick = (GameObject go) =>
                {
                    CreateTagMsgPanel(trans.gameObject);
                };
            }
            else
            {
                UIEventListener.Get(btnTrans.gameObject).onClick = (GameObject go) =>
                {
                    CreateImpressionMsgPanel(trans.gameObject);
                };

                // Tapping an impression's background opens its detail only when isSelf is true.
                if (isSelf)
                {
                    UIEventListener.Get(sprit.gameObject).onClick = (GameObject go) =>
                    {
                        OnClick_ImpressionDetail(impress.m_uid, taggedPoint);
                    };
                }
            }

            return bgLength;
        }
        return 0;
    }


    /// <summary>
    /// Opens the impression detail popup under taggedPoint, fills it with the text
    /// FriendsImpressDetail returns for uid, and destroys it when its close button is tapped.
    /// Nothing happens when the asset is missing.
    /// </summary>
    private static void OnClick_ImpressionDetail(ushort uid, Transform taggedPoint)
    {
        UnityEngine.Object impressionDetailPanel = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/PersonalityPanel/ImpreesionDetailPanel");
        Transform tran;
        if (impressionDetailPanel != null)
        {
            GameObject impressPanel = GameObject.Instantiate(impressionDetailPanel) as GameObject;
            tran = impressPanel.transform;
            tran.parent = taggedPoint;
            tran.localPosition = Vector3.zero;
            tran.localScale = Vector3.one;
            NGUITools.FindChildComponent<UILabel>(tran, "Anchor/Offset/Detail").text = Singleton<PanelLogicManager>.Instance.personalityPanelLogic.FriendsImpressDetail(uid);
            UIEventListener.Get(NGUITools.FindChild(impressPanel.transform, "Anchor/Offset/Close_Button").gameObject).onClick += (GameObject btn) =>
            {
                impressPanel.SetActive(false);
                GameObject.Destroy(impressPanel);
            };
        }
    }

    /// <summary>
    /// Removes the tag or impression at index and reflows only the items after it. Their starting
    /// row comes from the removed item's stored row number, and the space left on that row is
    /// measured from the removed item's x. Example: removed at x -100 with firstX -260 leaves 550 -
    /// 160 = 390. If the row data cannot be parsed, nothing is removed.
    /// </summary>
    public void DeleteTags(TagType type, int index)
    {
        List<Transform> tempTransform = null;
        Transform tempPanelTrans = null;
        int firstX, firstY;
        if (type == TagType.Tag)
        {
            tempTransform = m_tags;
            tempPanelTrans = m_mineTagPanel;
            firstX = m_tagFirstX;
            firstY = m_tagFirestY;
        }
        else
        {
            tempTransform = m_impressions;
            tempPanelTrans = m_friendImpressionPanel;
            firstX = m_impressFirstX;
            firstY = m_impressFirestY;
        }

        // An index past the end is ignored; removing the last item leaves nothing to reflow, since
        // RankTransform then has no item to place.
        if (tempTransform != null && index < tempTransform.Count)
        {
            Transform temp = tempTransform[index];
            int improtantRemainLenth = m_panelLength - ((int)tempTransform[index].localPosition.x - firstX);
            string textTemp = UICustomDataHolder.Get(temp.gameObject).data as string;
            int lineTemp;
            if (int.TryParse(textTemp, out lineTemp))
            {
                tempTransform.RemoveAt(index);
                temp.gameObject.SetActive(false);
                GameObject.Destroy(temp.gameObject);
                RankTransform(tempTransform, index, tempPanelTrans, lineTemp, improtantRemainLenth, type, firstX, firstY);
            }
        }
    }

    /// <summary>
    /// Creates a new tag or impression, puts it first in the matching list and reflows the whole
    /// list from row 0. AddvalueAtListFirst's result is assigned back to the field, so the field
    /// always refers to the list that is then ranked.
    /// </summary>
    public void AddTags(TagType type, ImpressionInfo str)
    {
        List<Transform> tempTransform = null;
        Transform tempPanelTrans = null;
        int firstX, firstY;
        if (type == TagType.Tag)
        {
            tempTransform = m_tags;
            tempPanelTrans = m_mineTagPanel;
            firstX = m_tagFirstX;
            firstY = m_tagFirestY;
        }
        else
        {
            tempTransform = m_impressions;
            tempPanelTrans = m_friendImpressionPanel;
            firstX = m_impressFirstX;
            firstY = m_impressFirestY;
        }

        GameObject obj = LoadTagResource();
        if (obj != null)
        {
            // Row 0 and index 0 are placeholders; RankTransform sets the real position and row
            // right after.
            InitTagGameObject(obj.transform, str, tempPanelTrans, type, 0, 0, m_taggedPoint);
            if (type == TagType.Tag)
            {
                m_tags = PersonalityPanelLogic.AddvalueAtListFirst<Transform>(m_tags, obj.transform);
                tempTransform = m_tags;
            }
            else
            {
                m_impressions = PersonalityPanelLogic.AddvalueAtListFirst<Transform>(m_impressions, obj.transform);
                tempTransform = m_impressions;
            }
            RankTransform(tempTransform, 0, tempPanelTrans, 0, m_panelLength, type, firstX, firstY);
        }
    }


    //排序
    public static void RankTransform(List<Transform> rankTrans, int beginIndex, Transform transPanel, int line, int remainLength, TagType type, int firstX, int firstY)
    {
        // Lays out items from beginIndex in rows 550 wide. Each item takes its text width plus 30;
        // one that no longer fits starts a new row with no gap, and the first item and row starts
        // also get no gap. Example for a tag list with widths 200, 300, 100: x -260; then -260 +
        // 200 + 10 = -50 leaving 40; the third wraps to row 1 at x -260, y 11 - 40 = -29.
        if (beginIndex == 0)
            remainLength = m_panelLength;//默认每一行的长度是m_panelLength
        if (rankTrans != null && transPanel != null && beginIndex < rankTrans.Count)
        {
            for (int i = beginIndex; i < rankTrans.Count; i++)
            {
                int bgLength = ComputeBgLength(NGUITools.FindChildComponent<UILabel>(rankTrans[i], "GiveRecord").text) + m_bgAnotherLength;
                int intervalLength = m_tagIntervalLength;
                if (remainLength < bgLength)//如果该行剩余的长度无法装下下一个tag的话，那么换在下一行
                {
                    line++;
                    remainLength = m_panelLength;
                    intervalLength = 0;
                }

                if (i == 0 || m_panelLength - remainLength < 5)//使第一行无缓冲区，并缓冲区过大时，去除Tag图片的缓冲层
                    intervalLength = 0;

                // x is the row's used width after the origin plus the gap; each row is 40 lower
                // than the one before.
                rankTrans[i].localPosition = new Vector3(firstX + (m_panelLength - remainLength) + intervalLength, firstY - m_bgHight * line, 0);
                // For own tags the name becomes the list position, which is the index
                // CreateTagMsgPanel sends to delete a tag.
                if (type == TagType.Tag)
                    rankTrans[i].name = i.ToString();
                // The stored row lets DeleteTags restart a reflow from the right row.
                UICustomDataHolder.Get(rankTrans[i].gameObject).data = line.ToString();
                remainLength = remainLength - (bgLength + intervalLength);//重新计算该行的剩余长度
            }
        }
    }

    //----------------page界面所有的点击控制----------------

    private void OnClick_Close(GameObject go)
    {
        // Closes this scene through the UI manager; the second argument is passed as true.
        Singleton<UIManager>.Instance.CloseScene(this,true);
    }

    /// <summary>
    /// Before opening the photo chooser, checks free device memory; below 200 MB the player must
    /// confirm first, and declining does nothing.
    /// </summary>
    private void OnClick_Pic(GameObject go)
    {
        //上传图片判断
        double memorySpaceMB = MemoryInfoPlugin.GetFreeMemoryMByte();
        //内存小于200M 提示
        if (memorySpaceMB < 200)
        {
            // Both button descriptions are passed by ref to ShowConfirmMessageBox with their texts
            // and callbacks, then MessagePanel shows them.
            ButtonInformation yesbtn = new ButtonInformation();
            ButtonInformation nobtn = new ButtonInformation();
            CommonHelper.UIHelps.ShowConfirmMessageBox(
                ref yesbtn,
                TextManager.GetText_S(TextDef.PersonalityPanel_ChangePicTips_Confirm),
                delegate(GameObject _go)
                {
                    CreatPicChoose();
                },
                ref nobtn,
                TextManager.GetText_S(TextDef.PersonalityPanel_ChangePicTips_Refuse),
                delegate(GameObject _go)
                {
                }); 
            
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                TextManager.GetText_S(TextDef.PersonalityPanel_ChangePicTips),
                yesbtn,
                nobtn);
        }
        else
        {
            CreatPicChoose();
        }
    }

    /// <summary>
    /// Calls Misc.UpdateGC, then opens the device photo chooser with the 312 x 392 target size.
    /// </summary>
    private void CreatPicChoose(){
        Misc.UpdateGC();
        PlatformHelper.DevicesOperator.ShowPhotoChooseDialog(m_textureWidth,m_textureHight);
    }

   

    /// <summary>
    /// The sprite name holds the edit state: "edit_button" switches to "ding" and shows every tag's
    /// delete button, "ding" switches back and hides them. Any other sprite name leaves the sprite
    /// unchanged and hides the buttons.
    /// </summary>
    private void OnClick_MineTagEdit(GameObject go)
    {
        bool isActive = false;
        UISprite sprit = NGUITools.FindChildComponent<UISprite>(m_mineTagEdit, "Sprite");
        if (string.Compare(sprit.spriteName, "edit_button") == 0)
        {
            sprit.spriteName = "ding";
            isActive = true;
        }
        else if (string.Compare(sprit.spriteName, "ding") == 0)
        {
            sprit.spriteName = "edit_button";
            isActive = false;

        }
        ChangeTagEditState(isActive);

    }

    /// <summary>
    /// Shows or hides the Button child on each own tag.
    /// </summary>
    private void ChangeTagEditState(bool isActive)
    {
        if (m_tags != null && m_tags.Count > 0)
        {
            for (int i = 0; i < m_tags.Count; i++)
            {
                NGUITools.FindChild(m_tags[i].transform, "Button").gameObject.SetActive(isActive);
            }
        }
    }

    /// <summary>
    /// Forces own tags out of edit mode; run before the add popup opens.
    /// </summary>
    private void Confirm_MineTagEdit()
    {
        UISprite sprit = NGUITools.FindChildComponent<UISprite>(m_mineTagEdit, "Sprite");
        sprit.spriteName = "edit_button";
        ChangeTagEditState(false);
    }

    /// <summary>
    /// Loads the add-tag popup, places it under m_taggedPoint, sets its texts and binds close,
    /// confirm and input submit. Edit mode is ended first. Nothing happens when the asset is
    /// missing.
    /// </summary>
    private void OnClick_MineTagAdd(GameObject go)
    {
        UnityEngine.Object taggedPanel = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/PersonalityPanel/TaggedPanel");
        if (taggedPanel != null)
        {
            Confirm_MineTagEdit();
            m_taggedPanel = GameObject.Instantiate(taggedPanel) as GameObject;
            Transform tran = m_taggedPanel.transform;
            Transform offSetTran = NGUITools.FindChild(tran, "Anchor/Offset");
            tran.parent = m_taggedPoint;
            tran.localPosition = Vector3.zero;
            tran.localScale = Vector3.one;
            NGUITools.FindChildComponent<UILabel>(offSetTran, "Title").text = TextManager.GetText_S(TextDef.SelfTagPanel_Title);
            NGUITools.FindChildComponent<UILabel>(offSetTran, "Confirm_Button/Label").text = TextManager.GetText_S(TextDef.DialogHelper_Confirm);
            UIEventListener.Get(NGUITools.FindChild(m_taggedPanel.transform, "Anchor/Offset/Close_Button").gameObject).onClick += OnClick_CloseTaggedPanel;
            UIEventListener.Get(NGUITools.FindChild(m_taggedPanel.transform, "Anchor/Offset/Confirm_Button").gameObject).onClick += OnClick_TaggedSelf;
            UIInput _input = NGUITools.FindChildComponent<UIInput>(offSetTran, "Input");
            _input.defaultText = TextManager.GetText_S(TextDef.SelfTagPanel_Submit);
            _input.onSubmit.Add(new EventDelegate(OnTagSubmit));
        }

    }
    /// <summary>
    /// Trims the typed tag and cuts it to 12 weighted units, counting ASCII letters as 1 and every
    /// other character as 2. Six CJK characters (12) stay, a seventh is dropped; "abc" plus two CJK
    /// characters is 7 and stays.
    /// </summary>
    private void OnTagSubmit()
    {
        if (m_taggedPanel != null)
        {
            UIInput _input = NGUITools.FindChildComponent<UIInput>(m_taggedPanel.transform, "Anchor/Offset/Input");
            if (_input != null && !string.IsNullOrEmpty(_input.value))
            {
                _input.value = _input.value.Trim();
                if (ComputeStrLength(_input.value) > 12)
                {
                    _input.value = SubString(_input.value, 12);
                }
            }
        }
    }
    //char  英文：a==12
    //特殊字符：空格6
    //中文：word==20
    public static int ComputeBgLength(string str)
    {
        // Estimates drawn width in layout units: ASCII letters 12, space 6, all other characters,
        // digits and punctuation included, 20. Example: "Go 2" is 12 + 12 + 6 + 20 = 50. Null or
        // empty gives 0.
        int length = 0;
        if (!string.IsNullOrEmpty(str))
        {
            for (int i = 0; i < str.Length; i++)
            {
                if ((str[i] >= 'a' && str[i] <= 'z') || (str[i] >= 'A' && str[i] <= 'Z'))
                {
                    length = length + 12;
                }
                else if (str[i] == ' ')
                {
                    length = length + 6;
                }
                else
                {
                    length = length + m_wordLength;
                }
            }
        }
        return length;
    }
    /// <summary>
    /// Counts weighted length: ASCII letters 1, every other character 2, so "ab 1" is 1 + 1 + 2 + 2
    /// = 6. Null or empty gives 0.
    /// </summary>
    public static int ComputeStrLength(string str)
    {
        int length = 0;
        if (!string.IsNullOrEmpty(str))
        {
            for (int i = 0; i < str.Length; i++)
            {
                if ((str[i] >= 'a' && str[i] <= 'z') || (str[i] >= 'A' && str[i] <= 'Z'))
                {
                    length = length + 1;
                }
                else
                {
                    length = length + 2;
                }
            }
        }
        return length;
    }

    /// <summary>
    /// Returns the longest prefix whose weighted length, counted as in ComputeStrLength, is at most
    /// length, stopping at the first character that would exceed it. Example with limit 4: "ab"
    /// plus a CJK character plus "c" gives 1, 2, 4, then 5, so the result is the first three
    /// characters. A null or empty input or a limit of 0 gives an empty string.
    /// </summary>
    public static string SubString(string preStr, int length)
    {
        StringBuilder strb = StringUtils.newStringBuilder;
        int strLength = 0;
        if (!string.IsNullOrEmpty(preStr) && length != 0)
        {
            for (int i = 0; i < preStr.Length; i++)
            {
                if ((preStr[i] >= 'a' && preStr[i] <= 'z') || (preStr[i] >= 'A' && preStr[i] <= 'Z'))
                {
                    strLength = strLength + 1;
                }
                else
                {
                    strLength = strLength + 2;
                }
                if (strLength <= length)
                {
                    strb.Append(preStr[i]);
                }
                else             
                {
                    break;
                }
            }
        }
        return strb.ToString();
    }

    /// <summary>
    /// Hides and destroys the add-tag popup, then clears the reference so later handlers see no
    /// open popup.
    /// </summary>
    private void OnClick_CloseTaggedPanel(GameObject go)
    {
        if (m_taggedPanel != null)
        {
            m_taggedPanel.SetActive(false);
            GameObject.Destroy(m_taggedPanel);
            m_taggedPanel = null;
        }
    }

    /// <summary>
    /// Checks in order: the logic's self-tag limit, then a non-empty text that is not the
    /// placeholder, then the word filter. Each failure shows its own message and leaves the popup
    /// open; success stores the tag as pending, sends U2GS_AddTag and closes the popup.
    /// </summary>
    private void OnClick_TaggedSelf(GameObject go)
    {
        if (m_taggedPanel != null)
        {
            if (Singleton<PanelLogicManager>.Instance.personalityPanelLogic.IsCanTagSelf())
            {
                // Reads the visible label text instead of the input value; because the label can
                // show the placeholder, text equal to defaultText is treated as empty.
                string str = NGUITools.FindChildComponent<UILabel>(m_taggedPanel.transform, "Anchor/Offset/Input/Label").text.Trim();
                if (!string.IsNullOrEmpty(str) && string.Compare(str, NGUITools.FindChildComponent<UIInput>(m_taggedPanel.transform, "Anchor/Offset/Input").defaultText) != 0)
                {
                    if (string.Compare(str, WordFilter.ReplaceKeyWords(str)) == 0)
                    {
                        Singleton<PanelLogicManager>.Instance.personalityPanelLogic.SetReadingTagStr(str);
                        Network.Messages.U2GS_AddTag tag = new Network.Messages.U2GS_AddTag();
                        tag.m_tag = str;
                        Network.Networker.Instance.SendMessage(tag);
                        OnClick_CloseTaggedPanel(go);
                    }
                    else{
                        CreateConfirmMsgPanel(TextManager.GetText_S(TextDef.System_RelWord_FilterReplace));
                    }
                }
                else
                {
                    CreateConfirmMsgPanel(TextManager.GetText_S(TextDef.SelfTagPanel_NullTips));
                }
            }
            else
            {
                CreateConfirmMsgPanel(TextManager.GetText_S(TextDef.SelfTagPanel_LimitTips));
            }
        }
    }

    /// <summary>
    /// Shows a system message with one confirm button that has no callback.
    /// </summary>
    public static void CreateConfirmMsgPanel(string msg)
    {
        ButtonInformation button = new ButtonInformation();
        button.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        button.buttonFunc = null;
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg, button);
    }

    /// <summary>
    /// Asks for confirmation before deleting an own tag. On confirm, the tag object's name, its
    /// list position as set by RankTransform, is parsed and sent as DelTag; the cast to byte keeps
    /// only the low 8 bits. A name that does not parse sends nothing, and this method does not
    /// change the local list.
    /// </summary>
    private static void CreateTagMsgPanel(GameObject go)
    {
        ButtonInformation button1 = new ButtonInformation();
        button1.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        button1.buttonFunc = null;
        ButtonInformation button2 = new ButtonInformation();
        button2.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        button2.buttonDelegate += (GameObject btn) =>
        {
            string str = go.name;
            int index;
            if (int.TryParse(str, out index))
            {
                Network.Messages.DelTag tag = new Network.Messages.DelTag();
                tag.m_index = (byte)index;
                Network.Networker.Instance.SendMessage(tag);
            }
        };
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.DeleteTag_Text), button2, button1);
    }

    /// <summary>
    /// Same confirmation for an impression, but the object's name is its uid from InitTagGameObject
    /// and is sent as a ushort in DelImpression.
    /// </summary>
    private static void CreateImpressionMsgPanel(GameObject go)
    {
        ButtonInformation button1 = new ButtonInformation();
        button1.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        button1.buttonFunc = null;
        ButtonInformation button2 = new ButtonInformation();
        button2.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        button2.buttonDelegate += (GameObject btn) =>
        {
            string str = go.name;
            int index;
            if (int.TryParse(str, out index))
            {
                Network.Messages.DelImpression impress = new Network.Messages.DelImpression();
                impress.m_uid = (ushort)index;
                Network.Networker.Instance.SendMessage(impress);
            }
        };
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.DeleteImpression_Text), button2, button1);
    }

    /// <summary>
    /// Same sprite-name toggle as OnClick_MineTagEdit, applied to the delete buttons of the
    /// impressions.
    /// </summary>
    private void OnClick_FriendImpressionEdit(GameObject go)
    {
        bool isActive = false;
        UISprite sprit = NGUITools.FindChildComponent<UISprite>(m_friendImpressionEdit, "Sprite");
        if (string.Compare(sprit.spriteName, "edit_button") == 0)
        {
            sprit.spriteName = "ding";
            isActive = true;
        }
        else if (string.Compare(sprit.spriteName, "ding") == 0)
        {
            sprit.spriteName = "edit_button";
            isActive = false;
        }
        if (m_impressions != null && m_impressions.Count > 0)
        {
            for (int i = 0; i < m_impressions.Count; i++)
            {
                NGUITools.FindChild(m_impressions[i].transform, "Button").gameObject.SetActive(isActive);
            }
        }
    }

    /// <summary>
    /// Shows a newly chosen picture and uploads its bytes. Data of picMaxLength bytes or more is
    /// rejected with a message before anything is shown or sent. A null texture does nothing; null
    /// bytes show the texture but send nothing.
    /// </summary>
    public void SetPicTexture(Texture2D texture,byte[] byt)
    {
        if (texture != null)
        {
            if (byt != null && byt.Length >= PersonalityPanelLogic.picMaxLength)
            {
                CreateConfirmMsgPanel(TextManager.GetText_S(TextDef.PersonalityPanel_PicMaxSizeTips));
                return;
            }
            if (m_uiTexture != null){
                m_uiTexture.mainTexture = texture;
                m_picDefault.gameObject.SetActive(false);
                m_picSprite.gameObject.SetActive(true);
            }
            if (byt != null)
            {
                PersonalityPanelLogic logic = Singleton<PanelLogicManager>.Instance.personalityPanelLogic;
                // The bytes are kept as pending picture data on the logic before the chunks go
                // out.
                logic.SetReadingPicData(byt);
                List<byte> bytlist = new List<byte>(byt);
                // Number of chunks, rounded up. Example: 25000 bytes with a 10000-byte chunk size
                // gives 3 chunks of 10000, 10000 and 5000 bytes.
                int section = (int)Math.Ceiling((double)byt.Length / (double)PersonalityPanelLogic.picEveryMaxLength);
                int count = 0;
                for (int i = 0; i < section; i++)
                {
                    UpLoadingPhoto picMsg = new UpLoadingPhoto();

                    if (bytlist.Count - count <= 0){
                        break;
                    }
                    // The last chunk takes whatever remains rather than a full chunk.
                    if (bytlist.Count - count <= PersonalityPanelLogic.picEveryMaxLength){
                        picMsg.m_data = (new List<byte>(bytlist.GetRange(count, bytlist.Count - count)));
                    }
                    else{
                        picMsg.m_data = (new List<byte>(bytlist.GetRange(count, PersonalityPanelLogic.picEveryMaxLength)));
                    }
                    picMsg.m_type = 0;
                    // Every chunk carries the total count and its own zero-based index, both cast
                    // to byte.
                    picMsg.m_sectionNum = (byte)section;
                    picMsg.m_sectionIndex = (byte)i;
                    Network.Networker.Instance.SendMessage(picMsg);
                    count += PersonalityPanelLogic.picEveryMaxLength;
                }
            }
        }
    }

    /// <summary>
    /// Starts an asynchronous load of the picture at filePath through LoadTexture.
    /// </summary>
    public void GetPictureDone(string filePath)
    {
        StartCoroutine(LoadTexture(filePath));
    }

    public IEnumerator LoadTexture(string filePath)
    {
        StringBuilder strb = StringUtils.newStringBuilder;
        strb.Append("file://");
        strb.Append(filePath);
        WWW www = new WWW(strb.ToString());
        yield return www;
        if (Singleton<SinglePanelMgr>.Instance.TryGetPersonalityPanel() && m_uiTexture != null)
        {
            SetPicTexture(www.texture,www.bytes);
        }
        else
        {
            Destroy(www.texture);
        }
    }

    
    /// <summary>
    /// Textures created at runtime are not freed with their GameObject, so the texture currently
    /// shown is destroyed explicitly when the scene is torn down.
    /// </summary>
    protected override void OnPreDestroy()
    {
        if (m_uiTexture != null)
        {
            Destroy(m_uiTexture.mainTexture);
        }
    }
}

/*
 * Builds the notice panel scene and keeps it updated. It finds its child widgets by path, writes
 * their captions, loads the NPC textures, then asks the game server for the activity and
 * new-feature notices and draws each reply into its scroll view. Activity notices arrive as JSON
 * and are parsed into EventNotice objects held in a static list. Each notice becomes a pooled list
 * entry, and clicking an entry fills the content label and a row of reward item slots. A per-role
 * "don't auto-open again today" choice lives in a static dictionary that is loaded lazily from
 * PlayerPrefs and written back on every change. Awake hooks the setting signal, Start does all
 * setup, and OnPreDestroy undoes it and records the choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using Common;
using Common.CommonHelper;
using static Common.CommonHelper.ContainerUtils;

using Locale;

using SimpleJSON;

using Database;

using Network;
using Network.Messages;


public class NoticePanel : UIScene
{
    /// <summary>
    /// PlayerPrefs key for the serialized per-role stamps. The stored string has the form
    /// "roleid_time;roleid_time;".
    /// </summary>
    private const string KeyOfNoticePushSetting = "key_of_notice_push_setting";
    /// <summary>
    /// Maps a role id string to the moment auto-opening was switched off for it. It stays null
    /// until the first LoadSetting, and because it is static every panel instance shares it.
    /// </summary>
    private static Dictionary<string, DateTime> s_disableDay = null;

    /// <summary>
    /// Signature of the callbacks that the FuncDoFunc coroutine runs before and after its wait.
    /// </summary>
    public delegate void MyFunc();

    /// <summary>
    /// Rebuilds s_disableDay from PlayerPrefs and keeps only stamps that are not yet expired. The
    /// string is split on ';' and each piece on '_'. A piece that does not give exactly two parts
    /// is ignored. For example "42_&lt;time&gt;;" yields "42_&lt;time&gt;" and a trailing "", and
    /// the empty piece gives a one-element array, so it is skipped.
    /// </summary>
    protected static void LoadSetting()
    {
        if (s_disableDay == null)
        {
            s_disableDay = new Dictionary<string, DateTime>();
        }
        // Clearing first makes a reload replace the in-memory entries instead of merging with
        // them.
        s_disableDay.Clear();

        DateTime now = DateTime.Now;
        string values = PlayerPrefs.GetString(KeyOfNoticePushSetting, string.Empty);
        foreach (string val in values.Split(';'))
        {
            string[] vv = val.Split('_');
            if (vv.Length == 2)
            {
                string key = vv[0];
                // The time was written with the current culture's default DateTime format, and
                // here it is parsed with the current culture. A value that fails to parse is
                // skipped.
                DateTime time;
                if (!DateTime.TryParse(vv[1], out time))
                {
                    continue;
                }
                // A stamp counts as expired when the current year, month or day number is larger
                // than the stored one. Example: a stamp on the 10th checked on the 11th of the
                // same month is expired, while a stamp from earlier the same day is not.
                bool isExpired = now.Year > time.Year || now.Month > time.Month || now.Day > time.Day;

                // Empty keys and expired stamps are left out here. Because SaveSetting writes only
                // what is in the dictionary, they also drop out of PlayerPrefs at the next save.
                if (key.Length > 0 && !isExpired)
                {
                    // Dictionary.Add throws on a repeated key. SaveSetting writes each dictionary
                    // key once, so a string it produced holds no repeats.
                    s_disableDay.Add(key, time);
                }
            }
        }
    }

    /// <summary>
    /// Concatenates every entry as key, '_', the DateTime's default string and ';', then overwrites
    /// the whole PlayerPrefs value. It does nothing while the dictionary has never been loaded.
    /// </summary>
    protected static void SaveSetting()
    {
        if (s_disableDay != null)
        {
            string values = string.Empty;
            foreach (var kv in s_disableDay)
            {
                values = values + kv.Key + "_" + kv.Value + ";";
            }
            PlayerPrefs.SetString(KeyOfNoticePushSetting, values);
        }
    }

    /// <summary>
    /// Stamps the role with the current time, replacing any earlier stamp, and saves at once so the
    /// choice survives a restart. The Remove before Add is needed because Add throws when the key
    /// already exists.
    /// </summary>
    protected static void DisableAutoOpen(string roleid)
    {
        if (s_disableDay == null)
        {
            LoadSetting();
        }

        if (s_disableDay.ContainsKey(roleid))
        {
            s_disableDay.Remove(roleid);
        }

        DateTime now = DateTime.Now;
        s_disableDay.Add(roleid, now);
        SaveSetting();
    }

    /// <summary>
    /// Returns true for a role with no stamp. For a stamped role it returns whether the stamp has
    /// expired, using the same year/month/day rule as LoadSetting. An expired stamp is removed from
    /// memory only; PlayerPrefs changes at the next SaveSetting. Example: a role stamped earlier
    /// today gets false.
    /// </summary>
    public static bool CanAutoOpen(string roleid)
    {
        if (s_disableDay == null)
        {
            LoadSetting();
        }

        DateTime time;
        if (s_disableDay.TryGetValue(roleid, out time))
        {
            DateTime now = DateTime.Now;
            bool isExpired = now.Year > time.Year || now.Month > time.Month || now.Day > time.Day;
            if (isExpired)
            {
                s_disableDay.Remove(roleid);
            }
            return isExpired;
        }

        return true;
    }

    #region 公告类型
    /// <summary>
    /// Notice type codes sent in U2GS_XmlNoticeRequest.m_type and compared with
    /// GS2U_XmlNoticeResponse.m_type. They are also the keys of gameNoticeLists_GS.
    /// </summary>
    private const byte NoticeType_NewFunc = 1;
    private const byte NoticeType_Activity = 2;
    #endregion

    #region 游戏设定编号
    /// <summary>
    /// Game setting ids that are read as boolean flags through
    /// GameSettingData.TryGetEnumIndexedServerDataFromDict_Bool.
    /// </summary>
    private const uint SettingId_Hide_BugReport = 1673606u;
    private const uint SettingId_Hide_TW_Report = 1689603u;
    private const uint SettingId_Hide_RSInfo = 1696004u;
    #endregion

    #region 反馈中心网址
    /// <summary>
    /// Address passed to Application.OpenURL by the activation-code handler and to
    /// PlatformInterface.DealMessage by the region feedback handler.
    /// </summary>
    private const string msr_tw_reportCenterSite = "http://www.publisher.example/Service.html";
    #endregion

    #region 公告池
    /// <summary>
    /// Latest server response per notice type. It belongs to the GameNoticeData singleton, so it
    /// outlives this panel. GetSignByType and InitEventNoticesList read it.
    /// </summary>
    private Dictionary<byte, GS2U_XmlNoticeResponse> gameNoticeLists_GS
    {
        get
        {
            return Singleton<GameNoticeData>.Instance.noticeLists_GS;
        }
    }
    #endregion

    #region 活动公告数据

    /// <summary>
    /// One parsed activity notice. title labels the list entry and content fills the text label.
    /// items maps a group byte to a dictionary of item id to count, and InitEventNoticesList always
    /// uses group 1.
    /// </summary>
    public class EventNotice
    {
        public string title = string.Empty;
        public string content = string.Empty;
        public DictionaryOptimised_NormalType<byte, DictionaryOptimised_NormalType<uint, int>> items = new DictionaryOptimised_NormalType<byte, DictionaryOptimised_NormalType<uint, int>>();
    }

    #endregion

    #region 活动公告NODE的UIPOOL

    private static string ms_notice_componentPath = "UI/Panel/NoticePanel/NoticeComponent";
    /// <summary>
    /// Pool that supplies the list-entry prefab. It is built in InitPanelFunc and released in
    /// OnPreDestroy.
    /// </summary>
    private Common.CommonHelper.ContainerUtils.CacheDataByCommand<GameObject> m_cacheEventComponent;
    #endregion

    #region NPC图片数据

    private static readonly string msr_picPreName = "NpcShow_";
    /// <summary>
    /// Random.Range with int arguments excludes the upper bound, so this yields 1 to 27.
    /// </summary>
    private int getPicNum { get { return UnityEngine.Random.Range(1, 28); } }
    private const string msr_aboutGameNPCPicPath = "Textures/Image_npc/";
    private const string msr_npcBGTexturePath = "Textures/UI/playerback";

    /// <summary>
    /// Texture names appended to msr_aboutGameNPCPicPath when InitPanelFunc requests the two NPC
    /// pictures.
    /// </summary>
    private static string ms_npc1 = "NpcShow_4";
    private static string ms_npc2 = "NpcShow_15";
    #endregion

    #region 活动栏的节点名称-Key值
    /// <summary>
    /// JSON key for an activity notice's title. InitEventNoticesList reads the description and item
    /// list of each activity notice through the "desc" and "items" keys declared below.
    /// </summary>
    private static readonly string msr_eventNotice_activeNode = "active_name";
    #endregion

    #region 服务器固定下发新玩法的节点名称-Key值
    /// <summary>
    /// 新玩法栏的描述节点
    /// </summary>
    private static readonly string msr_newSubstance_descNode = "desc";

    /// <summary>
    /// 新玩法栏的项目节点
    /// </summary>
    private static readonly string msr_newSubstance_itemsNode = "items";

    /// <summary>
    /// 新玩法栏的文字节点
    /// </summary>
    private static readonly string msr_newSubstance_textNode = "text";

    /// <summary>
    /// 新玩法栏的颜色节点
    /// </summary>
    private static readonly string msr_newSubstance_colorNode = "color";
    #endregion

    #region 通过客户端指令-控制每个模块的显隐-指令相关Value
    #region QQ - 关于游戏
    /// <summary>
    /// Static so SetShowByCommand can set it before a panel exists. InitPanelObj applies it when
    /// the panel is built.
    /// </summary>
    public static bool showByCommand_qq = true;
    #endregion
    #region 激活码 - 关于游戏
    /// <summary>
    /// Written by SetShowByCommand_ActCode and ShowForActCode.
    /// </summary>
    public static bool showByCommand_actCode = false;
    #endregion
    #endregion

    #region 老角色-自动弹出公告面板等级设定
    /// <summary>
    /// 老角色-自动弹出公告面板等级设定
    /// </summary>
    public static int autoShowLevel = 8;
    #endregion

    #region 活动滚动条显示偏移量设定
    /// <summary>
    /// Offsets applied after a reset by SetScrollViewOffsetManually, by way of
    /// RefreshAllScrollViewOffset. Each is added to the scroll view's position.
    /// </summary>
    private static Vector2 ms_eventScrollOffset = new Vector2(0f, -5f);
    #endregion

    #region 新玩法滚动条显示偏移量设定
    private static Vector2 ms_newStubScrollOffset = new Vector2(0f, -60f);
    #endregion

    #region 关于游戏滚动条显示偏移量设定
    private static Vector2 ms_aboutGameScrollOffset = new Vector2(-225f, -5f);
    #endregion

    #region 公告数据列表
    /// <summary>
    /// 公告数据
    /// </summary>
    private static List<EventNotice> m_eventNotices = new List<EventNotice>();
    #endregion

    #region 不通节点
    /// <summary>
    /// Cached root transform. Awake sets it before Start's InitPanelObj uses it for every lookup.
    /// </summary>
    private Transform tempTran = null;
    private GameObject m_eventNoticeNode;//活动公告节点
    private GameObject m_aboutGameNode;//关于游戏节点
    private GameObject m_newGamePlayNode;//新玩法节点
    private GameObject m_newSubstanceNode;//新内容节点
    #endregion

    #region 通用代码结构 START

    //活动面板的扩展节点
    private GameObject m_eventNoticeFrameExtend;

    /// <summary>
    /// 活动面板模块滚动节点
    /// </summary>
    private UIScrollView m_eventNoticeDragPanelScrollView;

    /// <summary>
    /// 活动描述的ScrollView
    /// </summary>
    private UIScrollView m_eventNoticeRewardsViewScrollView;

    /// <summary>
    /// 活动面板模块的Label容器
    /// </summary>
    private UIScrollView m_eventContentLabelScrollView;

    /// <summary>
    /// 活动面板模块的Label
    /// </summary>
    private UILabel m_eventContentLabel;

    /// <summary>
    /// 新内容模块滚动节点
    /// </summary>
    private UIScrollView m_updateGameLabelScrollView;

    /// <summary>
    /// 新玩法文本
    /// </summary>
    private UILabel m_updateGameLabel;

    /// <summary>
    /// 关于游戏标题节点
    /// </summary>
    private Transform m_aboutGameSocialLabelTrans;

    /// <summary>
    /// 关于游戏容器
    /// </summary>
    private UIScrollView m_aboutGameLabelScrollView;

    /// <summary>
    /// 关于游戏描述
    /// </summary>
    private UILabel m_aboutGameLabel;

    //InGame活动和GM后台的自动跳转链接
    private GameObject m_activationCode;
    //游戏反馈
    private GameObject m_feedBack;

    //作为CN和KOREA的脸书按钮
    private GameObject m_FBFun_Btn;

    #region 台湾
    //台湾-FB
    private GameObject m_Office_Btn_TW;

    //台湾-巴哈
    private GameObject m_BAHA_Btn_TW;

    //台湾-游戏反馈
    private GameObject m_feedBack_TW;

    //台湾-游戏卡
    private GameObject m_activationCode_TW;

    //台湾-游戏中心
    private GameObject m_gameCenter_TW;
    #endregion

    #region 新马泰
    //新马泰-FACEBOOK粉专
    private GameObject m_FaceBook_Btn_XMT;

    //新马泰-FACEBOOK社群
    private GameObject m_Community_Btn_XMT;

    //新马泰-FACEBOOK分享
    private GameObject m_FaceBook_Share_Btn_XMT;

    //新马泰-FACEBOOK邀请
    private GameObject m_FaceBook_Invitation_Btn_XMT;
    #endregion

    #region 俄罗斯
    //俄罗斯-俄罗斯VK
    private GameObject m_VK_Btn_RUS;

    //俄罗斯-俄罗斯FACEBOOK
    private GameObject m_FB_Btn_RUS;

    //俄罗斯-俄罗斯官网
    private GameObject m_OF_Btn_RUS;
    #endregion

    //NPC背景图
    private GameObject m_npcBG;

    //NPC1
    private GameObject m_npcPic1;

    //NPC2
    private GameObject m_npcPic2;

    //NPC背景图
    private UITexture m_npcBGTexture;

    //NPC1
    private UITexture m_npcTexture1;

    //NPC2
    private UITexture m_npcTexture2;
    #endregion

    #region 关闭按钮
    //关闭按钮
    private GameObject m_closeBtn;
    #endregion

    #region 消息
    /// <summary>
    /// Network handler registration made in InitPanelFunc. Disposing it in OnPreDestroy stops
    /// replies from reaching a destroyed panel.
    /// </summary>
    private NetMessageReg m_msgReg;
    #endregion

    #region 推送
    /// <summary>
    /// m_disableNextPush is flipped by the Choose checkbox. m_autoOpened is set by OpenPanel. Both
    /// must be true at destroy time for the role to be stamped.
    /// </summary>
    private bool m_disableNextPush = false;
    private bool m_autoOpened = false;
    #endregion

    #region OnCreateScene
    /// <summary>
    /// Removing the handler before adding it leaves at most one subscription for this instance.
    /// OnPreDestroy removes it again.
    /// </summary>
    private void Awake()
    {
        tempTran = transform;

        Game.Sig.Setting.slot_RecvSettingInfoEX -= GameEventListener;
        Game.Sig.Setting.slot_RecvSettingInfoEX += GameEventListener;
    }

    /// <summary>
    /// Order matters: InitPanelObj finds the nodes, InitPanelFunc wires and fills them, and
    /// InitPanelObjFont writes captions into them. m_autoOpened is read here only once, so
    /// OpenPanel has to set it before Start runs for the checkbox to appear.
    /// </summary>
    private void Start()
    {
        InitPanelObj();
        InitPanelFunc();
        InitPanelObjFont();

        Transform choose = transform.FindChild("Anchor/Offset/Choose");
        if (choose != null)
        {
            choose.gameObject.SetActive(m_autoOpened);
            UIEventListener.Get(choose.gameObject).onClick = OnClickChoose;
        }
    }

    /// <summary>
    /// Unhooks the signal and the network handler first, so no callback touches the panel while it
    /// is torn down. Then the three textures and the pool are released, and finally the role's
    /// choice is stored.
    /// </summary>
    protected override void OnPreDestroy()
    {
        Game.Sig.Setting.slot_RecvSettingInfoEX -= GameEventListener;

        #region 监听消息
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
            m_msgReg = null;
        }
        #endregion

        #region 释放纹理
        if (m_npcTexture1 != null)
        {
            Texture2D texture = m_npcTexture1.mainTexture as Texture2D;
            TextureLoader.UnloadTexture(ref texture);
            m_npcTexture1.mainTexture = null;
        }

        if (m_npcTexture2 != null)
        {
            Texture2D texture = m_npcTexture2.mainTexture as Texture2D;
            TextureLoader.UnloadTexture(ref texture);
            m_npcTexture2.mainTexture = null;
        }

        if (m_npcBGTexture != null)
        {
            Texture2D texture = m_npcBGTexture.mainTexture as Texture2D;
            TextureLoader.UnloadTexture(ref texture);
            m_npcBGTexture.mainTexture = null;
        }
        #endregion

        #region UIPOOL
        if (m_cacheEventComponent != null)
        {
            m_cacheEventComponent.Release();
            m_cacheEventComponent = null;
        }
        #endregion

        // The role id comes from the local player's base properties and is stored as a decimal
        // string. Callers of CanAutoOpen must pass the same form.
        if (m_disableNextPush && m_autoOpened)
        {
            PelnoTra.Scene _scene = WorldState.activeScene;
            PelnoTra.LocalPlayer player = (_scene != null) ? _scene.GetLocalPlayer() : null;
            if (player != null)
            {
                ulong roleId = player.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
                DisableAutoOpen(roleId.ToString());
            }
        }
    }

    /// <summary>
    /// 初始化面板节点
    /// </summary>
    private void InitPanelObj()
    {
        #region 活动公告
        // Resolves every widget by its fixed path under the root. A node that is missing leaves
        // its field null, and most later uses check for that.
        m_eventNoticeNode = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/Event_Notice");
        if (m_eventNoticeNode != null)
        {
            Transform eventNoticeTrans = m_eventNoticeNode.transform;

            #region 拖拽区域节点
            m_eventNoticeDragPanelScrollView = UIHelps.RequireComponentInChild<UIScrollView>(eventNoticeTrans, "DragPanel");
            #endregion

            #region 文本描述
            m_eventNoticeFrameExtend = UIHelps.GetGameObject(eventNoticeTrans, "ContentPanel/Frame_Extend");
            m_eventNoticeRewardsViewScrollView = UIHelps.RequireComponentInChild<UIScrollView>(eventNoticeTrans, "ContentPanel/Frame_Extend/RewardsView");
            m_eventContentLabelScrollView = UIHelps.RequireComponentInChild<UIScrollView>(eventNoticeTrans, "ContentPanel/Frame_Content/DragableLabel_Component");
            m_eventContentLabel = UIHelps.RequireComponentInChild<UILabel>(eventNoticeTrans, "ContentPanel/Frame_Content/DragableLabel_Component/Label");
            #endregion
        }
        #endregion

        #region 关于游戏
        m_aboutGameNode = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame");
        if (m_aboutGameNode != null)
        {
            Transform aboutGameTrans = m_aboutGameNode.transform;

            m_aboutGameLabel = UIHelps.GetComponentInChild<UILabel>(aboutGameTrans, "DragableLabel_Component/Label");
            if (m_aboutGameLabel != null)
            {
                m_aboutGameLabel.enabled = showByCommand_qq;
                // The collider is resized only when the label is enabled, so its size matches the
                // current text.
                if (showByCommand_qq) m_aboutGameLabel.ResizeCollider();
            }

            m_aboutGameLabelScrollView = UIHelps.RequireComponentInChild<UIScrollView>(aboutGameTrans, "DragableLabel_Component");
        }
        #endregion

        #region 新玩法
        m_newGamePlayNode = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/New_GamePlay");
        #endregion

        #region 新内容
        m_newSubstanceNode = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/New_Substance");
        if (m_newSubstanceNode != null)
        {
            Transform contentTrans = m_newSubstanceNode.transform;
            m_updateGameLabelScrollView = UIHelps.RequireComponentInChild<UIScrollView>(contentTrans, "DragableLabel_Component");
            m_updateGameLabel = UIHelps.GetComponentInChild<UILabel>(contentTrans, "DragableLabel_Component/Label");
        }
        #endregion

        #region 关闭按钮
        m_closeBtn = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Other_Btn/Close_Button");
        #endregion

        #region 激活码入口
        m_activationCode = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/ActivationCode_Btn");
        if (m_activationCode != null)
        {
            // The activation-code button is visible only in developer builds.
            m_activationCode.SetActive(Singleton<LocalVersion>.Instance.developer);
        }
        #endregion

        #region 反馈入口
        m_feedBack = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/FeedBack_Btn");
        if (m_feedBack != null && m_feedBack != null)
        {
            // The feedback button is hidden while the bug-report hide flag is true.
            // GameEventListener applies the same rule when the setting changes later.
            m_feedBack.SetActive(!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(SettingId_Hide_BugReport));
        }
        #endregion

        #region NPC节点
        m_npcBG = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/BG");
        m_npcBGTexture = UIHelps.GetComponentInChild<UITexture>(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/BG");
        m_npcPic1 = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/BG/Pic1");
        m_npcPic2 = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/BG/Pic2");
        m_npcTexture1 = UIHelps.GetComponentInChild<UITexture>(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/BG/Pic1");
        m_npcTexture2 = UIHelps.GetComponentInChild<UITexture>(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/BG/Pic2");
        #endregion

        #region 获取关于游戏社群标题节点
        m_aboutGameSocialLabelTrans = tempTran.FindChild("Anchor/Offset/Contents/AboutGame/DragableLabel_Component");
        #endregion

        #region 台湾供应链关于游戏社群节点
        m_FBFun_Btn = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/FBFun_Btn_TW");
        m_Office_Btn_TW = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/Office_Btn_TW");
        m_BAHA_Btn_TW = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/BAHA_Btn_TW");
        m_feedBack_TW = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/FeedBack_Btn_TW");
        m_activationCode_TW = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/ActivationCode_Btn_TW");
        m_gameCenter_TW = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/GameCenter_Btn_TW");
        #endregion

        #region 新马泰Facebook
        m_FaceBook_Btn_XMT = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/FaceBook_Btn_XMT");
        m_Community_Btn_XMT = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/Community_Btn_XMT");
        m_FaceBook_Share_Btn_XMT = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/FaceBook_Share_Btn_XMT");
        m_FaceBook_Invitation_Btn_XMT = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/FacebookInvitation_Btn_XMT");
        #endregion

        #region 释放一台UIRootAdd的碰撞范围

        // Converts screen pixels to UI units. Example: activeHeight 720 on a 1080-pixel screen
        // gives about 0.667, so a 1920×1080 screen yields a collider of 1280×720, which covers the
        // whole screen in UI units.
        float resizeOffset = Singleton<Common.UIManager>.Instance.root.GetComponent<UIRoot>().activeHeight / (float)Screen.height;

        m_VK_Btn_RUS = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/VK_Btn_RUS");
        m_FB_Btn_RUS = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/FB_Btn_RUS");
        m_OF_Btn_RUS = UIHelps.GetGameObject(tempTran, "Anchor/Offset/Contents/AboutGame/DragPanel/Office_Btn_RUS");

        // These three labels are read with no null checks, so the three button paths and their
        // "Label" children must exist.
        m_VK_Btn_RUS.transform.Find("Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.FB_LanguageRussia_Text_019);
        m_FB_Btn_RUS.transform.Find("Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.FB_LanguageRussia_Text_006);
        m_OF_Btn_RUS.transform.Find("Label").GetComponent<UILabel>().text = TextManager.GetText_S(TextDef.FB_LanguageRussia_Text_033);


        // A collider centred on the panel root and sized to the full screen.
        BoxCollider coll = UnityUtils.RequireComponent<BoxCollider>(gameObject);
        if (coll != null)
        {
            coll.center = Vector3.zero;
            coll.size = new Vector3(Screen.width * resizeOffset, Screen.height * resizeOffset, 0);
        }
        #endregion
    }

    /// <summary>
    /// 初始化面板功能
    /// </summary>
    private void InitPanelFunc()
    {
        #region 注册关闭事件
        // Registers the close handler. The remaining steps load textures, create the pool, hide
        // the region buttons, draw the cached list, then register the reply handler and send both
        // requests.
        if (m_closeBtn != null)
        {
            UIEventListener.Get(m_closeBtn).onClick += ClosePanel_Click;
        }
        #endregion

        #region NPC背景纹理评论
        // A texture is requested only when none is assigned yet. The callback receives the loaded
        // object.
        if (m_npcBGTexture != null && m_npcBGTexture.mainTexture == null)
        {
            UIHelps.DrawTexture_Async(m_npcBGTexture.gameObject, msr_npcBGTexturePath, 1, NpcBGTextureLoad, false);
        }
        #endregion

        #region NPC1图片评论
        if (m_npcTexture1 != null && m_npcTexture1.mainTexture == null)
        {
            UIHelps.DrawTexture_Async(m_npcTexture1.gameObject, msr_aboutGameNPCPicPath + ms_npc1, 4, NpcTexture1Load, false);
        }
        #endregion

        #region NPC2图片评论
        if (m_npcTexture2 != null && m_npcTexture2.mainTexture == null)
        {
            UIHelps.DrawTexture_Async(m_npcTexture2.gameObject, msr_aboutGameNPCPicPath + ms_npc2, 5, NpcTexture2Load, false);
        }
        #endregion

        #region 实例化公告节点
        if (m_cacheEventComponent == null)
        {
            // The factory loads the list-entry prefab synchronously from ms_notice_componentPath
            // whenever the pool needs it.
            m_cacheEventComponent = new CacheDataByCommand<GameObject>(() =>
            {
                return ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>(ms_notice_componentPath);
            },
            () =>
            {
                return true;
            });
        }
        #endregion

        #region 台湾供应链UI显示处理
        // All of these region buttons start hidden, and nothing in this class makes them visible
        // again.
        if (m_FBFun_Btn != null) m_FBFun_Btn.SetActive(false);
        if (m_Office_Btn_TW != null) m_Office_Btn_TW.SetActive(false);
        if (m_BAHA_Btn_TW != null) m_BAHA_Btn_TW.SetActive(false);
        if (m_feedBack_TW != null) m_feedBack_TW.SetActive(false);
        if (m_activationCode_TW != null) m_activationCode_TW.SetActive(false);
        if (m_gameCenter_TW != null) m_gameCenter_TW.SetActive(false);

        if (m_FaceBook_Btn_XMT != null) m_FaceBook_Btn_XMT.SetActive(false);
        if (m_Community_Btn_XMT != null) m_Community_Btn_XMT.SetActive(false);
        if (m_FaceBook_Share_Btn_XMT != null) m_FaceBook_Share_Btn_XMT.SetActive(false);
        if (m_FaceBook_Invitation_Btn_XMT != null) m_FaceBook_Invitation_Btn_XMT.SetActive(false);
        #endregion

        #region 释放一台
        // Each of these three buttons is shown exactly when the RSInfo setting reads true.
        m_VK_Btn_RUS.SetActive(Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(SettingId_Hide_RSInfo));
        m_FB_Btn_RUS.SetActive(Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(SettingId_Hide_RSInfo));
        m_OF_Btn_RUS.SetActive(Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(SettingId_Hide_RSInfo));
        #endregion

        #region 刷新活动滚动列表
        // This draws whatever m_eventNotices already holds, which may be notices parsed by an
        // earlier panel, before the fresh reply arrives.
        RefreshEventNotice();
        #endregion

        #region 监听公告消息并请求公告数据
        // The reply handler is bound before the requests go out, so the handler is already in
        // place when a reply arrives.
        m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
        {
            NetMessageReg.Bind<GS2U_XmlNoticeResponse>(OnXmlNoticeResponse)
        });

        U2GS_XmlNoticeRequest activityRequest = new U2GS_XmlNoticeRequest();
        activityRequest.m_type = NoticeType_Activity;
        // Each request carries the m_sign of the cached response of the same type, or an empty
        // string when nothing is cached yet.
        activityRequest.m_sign = GetSignByType(activityRequest.m_type);
        Networker.Instance.SendMessage(activityRequest);

        U2GS_XmlNoticeRequest newFuncRequest = new U2GS_XmlNoticeRequest();
        newFuncRequest.m_type = NoticeType_NewFunc;
        newFuncRequest.m_sign = GetSignByType(newFuncRequest.m_type);
        Networker.Instance.SendMessage(newFuncRequest);
        #endregion

        #region 注册按钮事件
        UIHelps.SetUIEventVoidDelegate(m_feedBack, OnClick_FeedBack, true);
        UIHelps.SetUIEventVoidDelegate(m_activationCode, OnClick_ActivationCode, true);
        UIHelps.SetUIEventVoidDelegate(m_FBFun_Btn, OnClick_FBFunBtn, true);
        UIHelps.SetUIEventVoidDelegate(m_VK_Btn_RUS, (_go) =>
        {
            PlatformInterface.OpenWebView("https://vk.com/club000000000");
        }, true);
        UIHelps.SetUIEventVoidDelegate(m_FB_Btn_RUS, (_go) =>
        {
            PlatformInterface.OpenWebView("https://www.facebook.com/000000000000000");
        }, true);
        UIHelps.SetUIEventVoidDelegate(m_OF_Btn_RUS, (_go) =>
        {
            PlatformInterface.OpenWebView("http://official.publisher.example");
        }, true);
        #endregion
    }

    /// <summary>
    /// 初始化面板节点文字
    /// </summary>
    private void InitPanelObjFont()
    {
        #region 设定文字
        // Tab titles go into each node's "Button/Mark" label and button captions into each node's
        // "Label" child. m_aboutGameSocialLabelTrans is dereferenced without a check, so that
        // child must exist.
        WriteTitle(m_eventNoticeNode, TextManager.GetText_S(TextDef.NoticePanel_EventNoticeTitle));
        WriteTitle(m_aboutGameNode, TextManager.GetText_S(TextDef.NoticePanel_AboutGameNodeTitle));
        WriteTitle(m_newGamePlayNode, TextManager.GetText_S(TextDef.NoticePanel_NewGamePlayNodeTitle));
        WriteTitle(m_newSubstanceNode, TextManager.GetText_S(TextDef.NoticePanel_NewSubstanceNodeTitle));

        WriteChildLabel(m_activationCode, TextManager.GetText_S(TextDef.NoticePanel_ActivationCode_Title));
        WriteChildLabel(m_feedBack, TextManager.GetText_S(TextDef.NoticePanel_FeedBackBtn_Title));
        WriteChildLabel(m_aboutGameSocialLabelTrans.gameObject, TextManager.GetText_S(TextDef.NoticePanel_AboutGame_SocialNetwork_Tips));
        WriteChildLabel(m_FBFun_Btn, TextManager.GetText_S(TextDef.NoticePanel_FB_Btn_Title));
        WriteChildLabel(m_Office_Btn_TW, TextManager.GetText_S(TextDef.NoticePanel_OfficialWebsite_Btn_TW));
        WriteChildLabel(m_BAHA_Btn_TW, TextManager.GetText_S(TextDef.NoticePanel_BahaTalk_Btn_TW));
        WriteChildLabel(m_activationCode_TW, TextManager.GetText_S(TextDef.NoticePanel_ActivationCode_Title));
        WriteChildLabel(m_feedBack_TW, TextManager.GetText_S(TextDef.NoticePanel_FeedBackBtn_Title));
        WriteChildLabel(m_gameCenter_TW, TextManager.GetText_S(TextDef.NoticePanel_GameCenter_Btn_TW));
        #endregion
    }
    #endregion

    #region UI事件

    private void ClosePanel_Click(GameObject go)
    {
        // Asks the UI manager to close this scene. That closing leads to OnPreDestroy and its
        // cleanup.
        Singleton<Common.UIManager>.Instance.CloseScene(this, true);
    }

    /// <summary>
    /// 接收公告数据成功
    /// </summary>
    /// <param name="data"></param>
    private void OnXmlNoticeResponse(GS2U_XmlNoticeResponse data)
    {
        // The reply is stored in GameNoticeData before anything else. For activity notices the
        // list is then cleared, rebuilt from the stored notice pool rather than from data, and
        // redrawn.
        Singleton<GameNoticeData>.Instance.SetNoticeData(data);

        #region 活动公告
        if (data.m_type == NoticeType_Activity)
        {
            ClearEventNotice();
            InitEventNoticesList();
            RefreshEventNotice();
        }
        #endregion

        #region 新功能跟新
        else if (data.m_type == NoticeType_NewFunc)
        {
            if (m_updateGameLabel != null && !string.IsNullOrEmpty(data.m_content))
            {
                // New-feature content is unwrapped from JSON by GetNewSubstanceContent and then
                // passed through ServerStrings.ParseNotice. An empty result leaves the label
                // unchanged.
                string info = GetNewSubstanceContent(data.m_content);
                if (!string.IsNullOrEmpty(info))
                {
                    m_updateGameLabel.text = Database.ServerStrings.ParseNotice(info);
                    m_updateGameLabel.ResizeCollider();
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Flips the "don't auto-open" choice and mirrors it on the Select child. The choice takes
    /// effect only in OnPreDestroy.
    /// </summary>
    private void OnClickChoose(GameObject go)
    {
        m_disableNextPush = !m_disableNextPush;

        Transform select = transform.FindChild("Anchor/Offset/Choose/Select");
        if (select)
        {
            select.gameObject.SetActive(m_disableNextPush);
        }
    }
    #endregion

    #region 初始化活动公告数据
    /// <summary>
    /// Parses the cached activity notice into m_eventNotices. The JSON root is indexed as an array;
    /// each element supplies "active_name" as the title, "desc" as the content, and an "items"
    /// array of objects with "item_id" and "item_num". A notice is appended only when its "items"
    /// lookup is non-null.
    /// </summary>
    private void InitEventNoticesList()
    {
        GS2U_XmlNoticeResponse node;
        if (gameNoticeLists_GS.TryGetValue(NoticeType_Activity, out node))
        {
            ClearEventNotice();
            if (node != null)
            {
                string jsonContent = node.m_content;
                if (!string.IsNullOrEmpty(jsonContent))
                {
                    JSONNode nodeRoot = JSON.Parse(jsonContent);
                    if (nodeRoot != null)
                    {
                        JSONNode curNode = null;
                        for (int i = 0; i < nodeRoot.Count; i++)
                        {
                            curNode = nodeRoot[i];
                            if (curNode != null)
                            {
                                EventNotice temp = new EventNotice();
                                temp.title = Database.ServerStrings.ParseNotice(curNode[msr_eventNotice_activeNode]);
                                temp.content = Database.ServerStrings.ParseNotice(curNode[msr_newSubstance_descNode]);

                                var items = curNode[msr_newSubstance_itemsNode];
                                if (items != null)
                                {
                                    DictionaryOptimised_NormalType<uint, int> subItems = new DictionaryOptimised_NormalType<uint, int>();
                                    for (int itemIndex = 0; itemIndex < items.Count; itemIndex++)
                                    {
                                        JSONNode curItem = items[itemIndex];
                                        if (curItem != null)
                                        {
                                            uint id;
                                            int num;
                                            // A pair is kept only when both fields parse. Example:
                                            // {"item_id":"1001","item_num":"3"} sets
                                            // subItems[1001] = 3, and a later entry with the same
                                            // id overwrites the count.
                                            if (uint.TryParse(curItem["item_id"], out id) && int.TryParse(curItem["item_num"], out num))
                                            {
                                                subItems[id] = num;
                                            }
                                            // All items of one notice go into a single dictionary
                                            // stored under group key 1.
                                            temp.items.Add(1, subItems);
                                        }
                                    }
                                    m_eventNotices.Add(temp);
                                }
                            }
                        }
                    }
                }
            }
        }
    }
    #endregion

    #region 刷新活动滚动列表
    /// <summary>
    /// Creates one pooled list entry per notice at grid slot i. Each entry's click clears the
    /// rewards, shows that notice and resets the scroll offsets. curNotice is declared inside the
    /// loop, so each click closure keeps its own notice. Entry 0 receives a synthetic click in
    /// AddChildScrollViewComponent, which shows the first notice at once.
    /// </summary>
    private void RefreshEventNotice()
    {
        if (m_eventNoticeDragPanelScrollView != null)
        {
            // Resetting this list centres its content.
            m_eventNoticeDragPanelScrollView.relativePositionOnReset = new Vector2(.5f, .5f);

            if (m_eventNotices != null)
            {
                for (int i = 0; i < m_eventNotices.Count; i++)
                {
                    var curNotice = m_eventNotices[i];
                    if (curNotice != null)
                    {
                        GameObject childComp = AddChildScrollViewComponent(m_eventNoticeDragPanelScrollView.gameObject, m_eventNoticeDragPanelScrollView, curNotice, i, (_go) =>
                        {
                            ClearRewardsPanel();
                            FillEventNoticeDataToUI(curNotice);
                            RefreshAllScrollViewOffset();
                        });

                        if (childComp != null)
                        {
                            // The entry is renamed to its title and the first UILabel found under
                            // it is set to the title.
                            childComp.name = curNotice.title;
                            UILabel title = childComp.GetComponentInChildren<UILabel>();
                            if (title != null)
                            {
                                title.text = curNotice.title;
                            }
                        }
                    }
                }
            }
        }

        RefreshAllScrollViewOffset();
    }
    #endregion

    #region 填充活动公告内容
    /// <summary>
    /// Always sets the content text. The reward frame is hidden when the notice has no item groups;
    /// otherwise it is shown and its slots are laid out by walking items. count is reset so the
    /// first slot lands at index 0. m_noticeData is set because the cached delegates read it from
    /// the field instead of capturing it.
    /// </summary>
    private void FillEventNoticeDataToUI(EventNotice noticeData)
    {
        if (noticeData != null)
        {
            FillContent_Label(noticeData.content);
            if (noticeData.items == null || noticeData.items.Count == 0)
            {
                if (m_eventNoticeFrameExtend != null)
                {
                    NGUITools.SetActive(m_eventNoticeFrameExtend, false);
                }
            }
            else
            {
                if (m_eventNoticeFrameExtend != null)
                {
                    NGUITools.SetActive(m_eventNoticeFrameExtend, true);
                    count = 0;
                    m_noticeData = noticeData;
                    noticeData.items.ForEach(action_ItemForeach);
                }
            }
        }
    }

    /// <summary>
    /// Running slot index across every item group of the notice being shown. It decides each slot's
    /// position.
    /// </summary>
    private int count = 0;

    private EventNotice m_noticeData;
    /// <summary>
    /// Sets the text, resets the parent scroll view so the new text starts from its reset position,
    /// and resizes the collider so dragging matches the new text size.
    /// </summary>
    private void FillContent_Label(string contentStr)
    {
        if (m_eventContentLabel != null)
        {
            m_eventContentLabel.text = contentStr;
            if (m_eventContentLabel.parent != null)
            {
                UIScrollView tempScrollView = m_eventContentLabel.parent.GetComponent<UIScrollView>();
                if (tempScrollView != null) tempScrollView.ResetPosition();
            }
            m_eventContentLabel.ResizeCollider();
        }
    }

    /// <summary>
    /// Group key currently being walked, shared by the two cached delegates below.
    /// </summary>
    private byte m_itemType = 0;
    private Action<byte, DictionaryOptimised_NormalType<uint, int>> _action_ItemForeach;
    /// <summary>
    /// Built once and reused for every notice. For each group key it stores the key in m_itemType,
    /// fetches that group again from m_noticeData and walks its items.
    /// </summary>
    private Action<byte, DictionaryOptimised_NormalType<uint, int>> action_ItemForeach
    {
        get
        {
            if (_action_ItemForeach == null)
            {
                _action_ItemForeach = (_k, _v) =>
                {
                    m_itemType = _k;
                    var values = m_noticeData.items[m_itemType];
                    if (values != null)
                    {
                        values.ForEach(action_FillContent_Extend);
                    }
                };
            }
            return _action_ItemForeach;
        }
    }

    private Action<uint, int> _action_FillContent_Extend;
    /// <summary>
    /// Places one reward slot at the current count and then increments count. Example: a group with
    /// three items gives slot indices 0, 1 and 2.
    /// </summary>
    private Action<uint, int> action_FillContent_Extend
    {
        get
        {
            if (_action_FillContent_Extend == null)
            {
                _action_FillContent_Extend = (uint _itemKey, int _itemVal) =>
                {
                    FillContent_Extend(m_itemType, _itemKey, _itemVal, count);
                    count++;
                };
            }
            return _action_FillContent_Extend;
        }
    }

    /// <summary>
    /// Creates an item slot under RewardsView and positions it from GetRewardsGridPosByIndex.
    /// Example: index 2 gives x = -185 + 100·2 = 15, y = 0. The chained FindChild(...).gameObject
    /// requires RewardsView to exist.
    /// </summary>
    private void FillContent_Extend(byte itemType, uint itemID, int itemCount, int index)
    {
        var parent = m_eventNoticeFrameExtend.transform.FindChild("RewardsView").gameObject;
        if (parent != null)
        {
            GameObject itemSlot = ItemSet.SetItem(parent, (int)itemID, (uint)itemCount);
            if (itemSlot != null)
            {
                int[,] pos = GetRewardsGridPosByIndex(index);
                itemSlot.transform.localPosition = new Vector2(pos[0, 0], pos[0, 1]);

                UIScrollView tempScrollView = parent.GetComponent<UIScrollView>();
                if (tempScrollView != null)
                {
                    //此处为了解决UISCROLLVIEW和BUTTON的拖动冲突问题使用此方法
                    var dragScrollView = itemSlot.AddComponent<UIDragScrollView>();
                    if (dragScrollView != null)
                    {
                        dragScrollView.scrollView = tempScrollView;
                    }

                    var slotCollider = itemSlot.AddComponent<BoxCollider>();
                    if (slotCollider != null)
                    {
                        slotCollider.center = Vector3.zero;
                        // An 85×85 collider gives the slot an area that receives clicks and drags.
                        slotCollider.size = new Vector3(85, 85, 0);
                    }
                }
                // A click opens the item tips for this slot's item id, anchored on the slot.
                UIEventListener.Get(itemSlot).onClick += (_go) =>
                {
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)itemID, itemSlot, false, null, null, true);
                };
            }
        }
    }
    #endregion

    #region 清理数据PANEL
    /// <summary>
    /// 清除公告通知
    /// </summary>
    private void ClearEventNotice()
    {
        // Empties the static list, destroys every list entry, blanks the content label and clears
        // the rewards. Unity's Destroy takes effect at the end of the frame, so childCount stays
        // fixed during the loop and every index reaches a child. The scroll view field is
        // dereferenced without a check.
        m_eventNotices.Clear();

        var parent = m_eventNoticeDragPanelScrollView.gameObject;
        if (parent != null)
        {
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                Destroy(parent.transform.GetChild(i).gameObject);
            }
        }
        FillContent_Label(string.Empty);
        ClearRewardsPanel();
    }

    /// <summary>
    /// Destroys every reward slot. The same end-of-frame Destroy behaviour keeps the index loop
    /// valid.
    /// </summary>
    private void ClearRewardsPanel()
    {
        var parent = m_eventNoticeRewardsViewScrollView.gameObject;
        if (parent != null)
        {
            for (int i = 0; i < parent.transform.childCount; i++)
            {
                Destroy(parent.transform.GetChild(i).gameObject);
            }
        }
    }
    #endregion

    #region 客户端指令刷新UI显隐
    /// <summary>
    /// Stores the flag and applies it to the live label, the same way InitPanelObj does when the
    /// panel is built.
    /// </summary>
    public void ShowForApproval(bool toShow)
    {
        showByCommand_qq = toShow;
        if (m_aboutGameLabel != null)
        {
            m_aboutGameLabel.enabled = showByCommand_qq;
            if (showByCommand_qq) m_aboutGameLabel.ResizeCollider();
        }
    }

    /// <summary>
    /// Stores the flag. The button's visibility still follows the developer build flag.
    /// </summary>
    public void ShowForActCode(bool toShow)
    {
        showByCommand_actCode = toShow;
        if (m_activationCode != null)
        {
            m_activationCode.SetActive(Singleton<LocalVersion>.Instance.developer);
        }
    }

    #endregion

    #region 点击事件
    /// <summary>
    /// 反馈按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_FeedBack(GameObject go)
    {
        // Opens the feedback panel. The returned panel is not used here.
        FeedbackPanel panel = FeedbackPanel.Open();
    }

    /// <summary>
    /// 激活码按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_ActivationCode(GameObject go)
    {
        #region 台湾供应链UI改动 - 帐号中心替换成 游戏反馈
        // Developer builds open the feedback address in the system browser. Other builds read the
        // activation code panel from SinglePanelMgr.
        if (Singleton<LocalVersion>.Instance.developer)
        {
            Application.OpenURL(msr_tw_reportCenterSite);
        }
        else
        {
            ActivationCodeInputPanel panel = Singleton<SinglePanelMgr>.Instance.activationCodeInputPanel;
        }
        #endregion
    }

    /// <summary>
    /// 作为CN和KOREA的脸书按钮
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_FBFunBtn(GameObject go)
    {
        // The click is logged before the frame check. A second click in the same frame is logged
        // but does not send the platform message.
        Common.ULogFile.sharedInstance.LogEx("RunningLog", string.Format("NoticePanel_AboutGame : {0} button clicked, send message:DealMessage({1},{2})", TextManager.GetText_S(TextDef.NoticePanel_FB_Btn_Title), (int)PLATFORM_DEAL_TYPE.PDT_FB, string.Empty));
        if (FrameCounterCheckSucc())
        {
            PlatformInterface.DealMessage(PLATFORM_DEAL_TYPE.PDT_FB, string.Empty);
        }
    }

    /// <summary>
    /// 台湾-跳转到官方粉丝专页网址
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_OfficeBtn_TW(GameObject go)
    {
        Common.ULogFile.sharedInstance.LogEx("RunningLog", string.Format("NoticePanel_AboutGame : {0} button clicked, send message:DealMessage({1},{2})", TextManager.GetText_S(TextDef.NoticePanel_OfficialWebsite_Btn_TW), (int)PLATFORM_DEAL_TYPE.PDT_OFFICE, string.Empty));
        if (FrameCounterCheckSucc())
        {
            PlatformInterface.DealMessage(PLATFORM_DEAL_TYPE.PDT_OFFICE, string.Empty);
        }
    }

    /// <summary>
    /// 台湾-打开巴哈部落楼层网址
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_BAHABtn_TW(GameObject go)
    {
        Common.ULogFile.sharedInstance.LogEx("RunningLog", string.Format("NoticePanel_AboutGame : {0} button clicked, send message:DealMessage({1},{2})", TextManager.GetText_S(TextDef.NoticePanel_BahaTalk_Btn_TW), (int)PLATFORM_DEAL_TYPE.PDT_BAHA, string.Empty));
        if (FrameCounterCheckSucc())
        {
            PlatformInterface.DealMessage(PLATFORM_DEAL_TYPE.PDT_BAHA, string.Empty);
        }
    }

    /// <summary>
    /// 台湾-游戏反馈按钮 - 20180730 提审后使用
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_FeedBackBtn_TW(GameObject go)
    {
        // While the TW report flag is false, a low-priority system prompt is shown and nothing is
        // sent. When it is true, the click is logged and the customer-center message is sent with
        // the feedback address, at most once per frame.
        if (!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(SettingId_Hide_TW_Report))
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel
            (
                MsgType.SystemPrompt,
                TextManager.GetText_S(TextDef.GameSetting_Description_21),
                null,
                null,
                0,
                MsgPriority.Low,
                true
            );
            return;
        }
        else
        {
            Common.ULogFile.sharedInstance.LogEx("RunningLog", string.Format("NoticePanel_AboutGame : {0} button clicked, send message:DealMessage({1},{2})", TextManager.GetText_S(TextDef.NoticePanel_FeedBackBtn_Title), (int)PLATFORM_DEAL_TYPE.PDT_CUSTOMERCENTER, msr_tw_reportCenterSite));
            if (FrameCounterCheckSucc())
            {
                PlatformInterface.DealMessage(PLATFORM_DEAL_TYPE.PDT_CUSTOMERCENTER, msr_tw_reportCenterSite);
            }
        }
    }

    /// <summary>
    /// 台湾-游戏中心按钮 - 20180730 提审后使用
    /// </summary>
    /// <param name="go"></param>
    private void OnClick_GameCenter_TW(GameObject go)
    {
        // Hands the request to the platform layer without a frame check.
        PlatformInterface.OpenGameCenter();
    }
    #endregion

    #region 通用方法
    /// <summary>
    /// 点击事件额外增加方法
    /// </summary>
    /// <param name="funcA"></param>
    /// <param name="waitTime"></param>
    /// <param name="funcB"></param>
    /// <returns></returns>
    private IEnumerator FuncDoFunc(MyFunc funcA, float waitTime, MyFunc funcB)
    {
        // A coroutine, so it only runs through StartCoroutine. funcA runs immediately and funcB
        // after waitTime seconds of scaled time. Either callback may be null.
        if (funcA != null)
        {
            funcA();
        }

        yield return new WaitForSeconds(waitTime);

        if (funcB != null)
        {
            funcB();
        }
    }

    /// <summary>
    /// Frame number of the last accepted click. It starts at -1, and Time.frameCount is never
    /// negative, so the first check always passes.
    /// </summary>
    private int _frameCount = -1;
    /// <summary>
    /// 帧数监测，防止连续点击
    /// </summary>
    private bool FrameCounterCheckSucc()
    {
        // Accepts at most one click per frame across all handlers that share this field. Example:
        // two clicks in frame 500 give true and then false; a click in frame 501 gives true again.
        bool rtn = _frameCount != Time.frameCount;
        if (rtn)
        {
            _frameCount = Time.frameCount;
        }
        return rtn;
    }

    /// <summary>
    /// 解析新功能更新到内容
    /// </summary>
    /// <param name="jsonContent"></param>
    /// <returns></returns>
    private string GetNewSubstanceContent(string jsonContent)
    {
        // Expects a JSON object with "text" and "color". When "color" parses as an int, the text
        // and that value go through MathTools.DecodeUInt32ToString; otherwise the raw text is
        // returned. Input that is not an object yields an empty string.
        JSONNode nodeRoot = JSON.Parse(jsonContent);
        if (nodeRoot != null)
        {
            JSONClass cls = nodeRoot as JSONClass;
            if (cls != null)
            {
                string tempStr = cls[msr_newSubstance_textNode];
                string tempColor = cls[msr_newSubstance_colorNode];
                int color = 0;
                if (int.TryParse(tempColor, out color))
                {
                    return EasyMath.MathTools.DecodeUInt32ToString(tempStr, color);
                }
                return tempStr;
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// 增加滚动条子节点
    /// </summary>
    /// <param name="parent">要滚动的节点</param>
    /// <param name="dragScroll">我滚动的节点</param>
    /// <param name="data">节点要显示的数据</param>
    /// <param name="index">节点的序号</param>
    /// <param name="func">节点要处理的方法</param>
    /// <returns></returns>
    private GameObject AddChildScrollViewComponent(GameObject parent, UIScrollView dragScroll, System.Object data, int index = 0, UIEventListener.VoidDelegate func = null)
    {
        // The pool supplies the prefab and NGUITools.AddChild creates an instance under parent. A
        // null prefab returns null, and RefreshEventNotice skips null results. The data holder and
        // click handler are attached only when func is given.
        GameObject childComp = m_cacheEventComponent.GetCacheData();
        if (childComp == null)
        {
            return null;
        }

        GameObject widget = NGUITools.AddChild(parent, childComp);
        if (widget != null)
        {
            // Temporary name. RefreshEventNotice replaces it with the notice title.
            widget.name = "tempComponent";
            int[,] pos = GetEventGridPosByIndex(index);
            widget.transform.localPosition = new Vector2(pos[0, 0], pos[0, 1]);
            UIDragScrollView tempDrag = widget.GetComponent<UIDragScrollView>();
            if (tempDrag != null && dragScroll != null)
            {
                tempDrag.scrollView = dragScroll;
            }
            if (func != null)
            {
                UICustomDataHolder holder = UICustomDataHolder.Get(widget);
                holder.data = data;
                UIEventListener.Get(widget).onClick += func;
            }
            if (index == 0)
            {
                // Sends an OnClick message to the first entry so its handler runs now and the
                // first notice appears. Its toggle is also switched on so the entry shows as
                // selected.
                UICamera.Notify(widget, "OnClick", data);
                UIToggle toggle = widget.GetComponent<UIToggle>();
                if (toggle != null)
                {
                    toggle.value = true;
                }
            }
        }
        return widget;
    }

    /// <summary>
    /// 手动设置ScrollView的offset
    /// </summary>
    /// <param name="scrollView"></param>
    /// <param name="offset"></param>
    private void SetScrollViewOffsetManually(UIScrollView scrollView, Vector2 offset)
    {
        // Locks the view to vertical movement, resets it to its centre, moves it back to its
        // origin and then applies offset. Example: at localPosition (0,40) with offset (0,-5), it
        // moves by (0,-40) and then (0,-5), ending at (0,-5).
        if (scrollView != null)
        {
            scrollView.movement = UIScrollView.Movement.Vertical;
            scrollView.relativePositionOnReset = new Vector2(.5f, .5f);
            scrollView.ResetPosition();
            scrollView.MoveRelative(-scrollView.transform.localPosition);
            scrollView.MoveRelative(offset);
        }
    }

    /// <summary>
    /// 刷新所有ScrollView的FRAME
    /// </summary>
    private void RefreshAllScrollViewOffset()
    {
        //手动更改初始偏移量
        SetScrollViewOffsetManually(m_eventContentLabelScrollView, ms_eventScrollOffset);
        // Only the activity content view and the about-game view are reset.
        SetScrollViewOffsetManually(m_aboutGameLabelScrollView, ms_aboutGameScrollOffset);
    }
    #endregion

#region 活动公告
    /// <summary>
    /// Cell sizes of the two grids in UI units. The activity grid uses width and height, the
    /// rewards grid only width.
    /// </summary>
    private const float m_grid_width = 200;
    private const float m_grid_height = 80;
    private const float m_rewardsGrid_width = 100;

    /// <summary>
    /// Top-left cell of each grid. The activity grid has a single column.
    /// </summary>
    private readonly int[,] m_grid_startPos = new int[,] { { -335, 180 } };
    private readonly int[,] m_rewardsGrid_startPos = new int[,] { { -185, 0 } };
    private readonly int m_grid_col = 1;

    /// <summary>
    /// Position caches, grown on demand and kept for the life of the panel.
    /// </summary>
    private List<int[,]> m_eventGrid = new List<int[,]>();
    private List<int[,]> m_rewardsGrid = new List<int[,]>();

    //扩大活动公告列表
    private void EnlargeEventGridLst(int index)
    {
        // Appends cells up to index. With one column, row = i and col = 0, so cell i lies at
        // (-335, 180 - 80·i). Example: i = 3 gives (-335, -60).
        if (m_eventGrid != null && index > m_eventGrid.Count - 1)
        {
            for (int i = m_eventGrid.Count; i < index + 1; i++)
            {
                int row = (int)Mathf.Floor((float)(i / m_grid_col));
                int col = i % m_grid_col;
                m_eventGrid.Add(new int[,] { { m_grid_startPos[0, 0] + (int)m_grid_width * col, m_grid_startPos[0, 1] - (int)m_grid_height * row } });
            }
        }
    }

    /// <summary>
    /// Grows the cache when index is past its end, then returns that cell. The start cell is
    /// returned only if the list is null.
    /// </summary>
    private int[,] GetEventGridPosByIndex(int index)
    {
        if (m_eventGrid != null)
        {
            if (index > m_eventGrid.Count - 1)
            {
                EnlargeEventGridLst(index);
            }
            return m_eventGrid[index];
        }
        return m_grid_startPos;
    }

    /// <summary>
    /// Cells run left to right on one row: index i lies at (-185 + 100·i, 0).
    /// </summary>
    private int[,] GetRewardsGridPosByIndex(int index)
    {
        if (m_rewardsGrid != null)
        {
            if (index > m_rewardsGrid.Count - 1)
            {
                for (int i = m_rewardsGrid.Count; i < index + 1; i++)
                {
                    m_rewardsGrid.Add(new int[,] { { m_rewardsGrid_startPos[0, 0] + (int)m_rewardsGrid_width * i, 0 } });
                }
            }
            return m_rewardsGrid[index];
        }
        return m_rewardsGrid_startPos;
    }

#endregion
#region 功能区域
    /// <summary>
    /// Writes a tab title into the node's "Button/Mark" label. A null node, missing child or
    /// missing label is ignored.
    /// </summary>
    private void WriteTitle(GameObject node, string title)
    {
        if (node != null)
        {
            Transform trans = node.transform.FindChild("Button/Mark");
            if (trans != null)
            {
                UILabel tempLabel = trans.GetComponent<UILabel>();
                if (tempLabel != null)
                {
                    tempLabel.text = title;
                }
            }
        }
    }

    /// <summary>
    /// Writes a caption into the node's "Label" child, with the same silent skips.
    /// </summary>
    private void WriteChildLabel(GameObject node, string lebelStr)
    {
        if (node != null)
        {
            Transform trans = node.transform.FindChild("Label");
            if (trans != null)
            {
                UILabel tempLabel = trans.GetComponent<UILabel>();
                if (tempLabel != null)
                {
                    tempLabel.text = lebelStr;
                }
            }
        }
    }
#endregion

#region 通用方法
    /// <summary>
    /// 通过类型获取签名
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    private string GetSignByType(byte type)
    {
        // Returns the m_sign of the cached response of this type, or an empty string when none is
        // cached.
        string sign = string.Empty;
        GS2U_XmlNoticeResponse info;
        if (gameNoticeLists_GS.TryGetValue(type, out info))
        {
            sign = info.m_sign;
        }
        return sign;
    }
#endregion

#region 客户端指令的回调
    /// <summary>
    /// Zero maps to true and any other value to false. Example: SetShowByCommand(0) shows the label
    /// and SetShowByCommand(1) hides it.
    /// </summary>
    private static bool GetBool(uint value)
    {
        return value == 0;
    }

    /// <summary>
    /// QQ - 关于游戏是否显示？
    /// </summary>
    /// <param name="value"></param>
    public static void SetShowByCommand(uint value)
    {
        // The static flag is set first, so a panel opened later picks it up in InitPanelObj. An
        // open panel is updated at once.
        showByCommand_qq = GetBool(value);
        NoticePanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<NoticePanel>();

        if (panel != null)
            panel.ShowForApproval(showByCommand_qq);
    }

    /// <summary>
    /// QQ - 激活码是否显示？
    /// </summary>
    /// <param name="value"></param>
    public static void SetShowByCommand_ActCode(uint value)
    {
        // Same pattern as SetShowByCommand, for the activation code flag.
        showByCommand_actCode = GetBool(value);
        NoticePanel panel = Singleton<Common.UIManager>.Instance.FindUISceneByType<NoticePanel>();
        if (panel != null)
        {
            panel.ShowForActCode(showByCommand_actCode);
        }
    }
#endregion

#region 纹理加载
    /// <summary>
    /// Replaces the field with the loaded object only when that object is a UITexture. Any other
    /// result leaves the field as it was.
    /// </summary>
    private void NpcBGTextureLoad(UnityEngine.Object _texture)
    {
        if (m_npcBGTexture != null && _texture != null)
        {
            UITexture temp = _texture as UITexture;
            if (temp != null)
            {
                m_npcBGTexture = temp;
            }
        }
    }

    private void NpcTexture1Load(UnityEngine.Object _texture)
    {
        if (m_npcTexture1 != null && _texture != null)
        {
            UITexture temp = _texture as UITexture;
            if (temp != null)
            {
                m_npcTexture1 = temp;
            }
        }
    }

    private void NpcTexture2Load(UnityEngine.Object _texture)
    {
        if (m_npcTexture2 != null && _texture != null)
        {
            UITexture temp = _texture as UITexture;
            if (temp != null)
            {
                m_npcTexture2 = temp;
            }
        }
    }
#endregion

    #region 暴露外部接口
    /// <summary>
    /// Marks the SinglePanelMgr's notice panel as auto-opened when autoOpen is nonzero. A destroyed
    /// or absent panel converts to false and is skipped.
    /// </summary>
    public static void OpenPanel(int autoOpen)
    {
        NoticePanel p = Singleton<SinglePanelMgr>.Instance.noticePanel;
        if (p)
            p.m_autoOpened = (autoOpen != 0);
    }
    #endregion

    #region 用于LOG回溯跟踪
    public static void LogToFile(string msg)
    {
        // Writes the message, with a fixed prefix, to the RunningLog file.
        ULogFile.sharedInstance.LogEx("RunningLog", string.Format("NoticePanel.LOG -- {0}", msg));
    }
    #endregion

    /// <summary>
    /// 新增游戏服监听功能
    /// </summary>
    /// <param name="type"></param>
    private void GameEventListener(GameSettingData.GameSettingType type)
    {
        // Responds to setting changes pushed while the panel is open. A TW report change always
        // hides the TW feedback button. A bug report change re-evaluates the main feedback button
        // by the same rule as InitPanelObj.
        switch (type)
        {
            //台湾供应链 - 游戏反馈
            case (GameSettingData.GameSettingType.GlobalBitVarReadOnly_Hide_TW_Report):
                {
                    if (m_feedBack_TW != null) m_feedBack_TW.SetActive(false);
                    break;
                }
            //收到游戏错误反馈按钮设定
            case (GameSettingData.GameSettingType.GlobalBitVarReadOnly_Hide_BugReport):
                {
                    if (m_feedBack != null)
                    {
                        m_feedBack.SetActive(!Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(SettingId_Hide_BugReport));
                    }
                    break;
                }
            default:
                break;
        }
    }

}

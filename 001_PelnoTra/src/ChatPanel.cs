using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Text;
using Network.Messages;
using Common;
using Locale;
using RalriVel.USpeak.Core;
using Daily;
using PelnoTra;

/// <summary>
/// Awake builds everything from fixed child paths, and many of those children are used without null
/// checks, so the prefab must contain Window-S, Window-G and the named children below them.
/// </summary>
public class ChatPanel : UIScene
{
    /// <summary>
    /// Small is the compact strip, Middle the enlarged small window with its own input row, and
    /// Large the full Window-G. OnClickMore toggles between Small and Middle, OpenWindowG moves to
    /// Large, and OpenWindowS returns to whichever of the other two was active before.
    /// </summary>
    public enum TWindowType
    {
        Small = 0,
        Middle = 1,
        Large,
    };

    /// <summary>
    /// Seconds left before another voice message may be recorded. Being static, it outlives any one
    /// panel. The GS2U_RespChatVoiceError handler sets it to KVoiceInternal, and CheckAudioCache
    /// counts it down to zero and drives the cooldown overlays from it.
    /// </summary>
    static float s_voiceCD = 0;
    /// <summary>
    /// One pooled prompt row. The constructor expects children named Icon and Name carrying a
    /// UISprite and a UILabel.
    /// </summary>
    class PromptInfo
    {
        public Transform trans;
        public UISprite icon;
        public UILabel desc;
        public PromptInfo(Transform trs)
        {
            trans = trs;
            icon = trans.FindChild("Icon").GetComponent<UISprite>();
            desc = trans.FindChild("Name").GetComponent<UILabel>();
        }
    }
    
    /// <summary>
    /// Payload of one queued prompt; GoodsPrompt fills it and SetShowPrompt consumes it.
    /// </summary>
    class GoodsInfo
    {
        public ResourceType type;
        public string icon;
        public string name;
        public int quality;
        public int num;

        public GoodsInfo() { }
    }

    /// <summary>
    /// Number of prompt rows cloned in InitPromptInfo. Rows are reused in rotation, so a sixth
    /// prompt takes over the row of the first.
    /// </summary>
    const int maxShowItem = 5;
    /// <summary>
    /// The first value is the minimum gap in seconds between two prompts leaving the queue. The
    /// second is the idle time after the last prompt before the column scrolls away and resets.
    /// </summary>
    const float promptWaitingTime = 0.5f;
    const float promptContinueTime = 5;

    /// <summary>
    /// Parking spot at y = 1000, used to hide rows that are not showing a prompt.
    /// </summary>
    readonly Vector3 improssiblePos;
    /// <summary>
    /// needUpdatePos stays true from the first shown prompt until UpdateInfoPos resets the column.
    /// curPosY is the y for the next row and is lowered by 30 per prompt, so after three prompts it
    /// is -90.
    /// </summary>
    bool   needUpdatePos;
    float lastShowTime;
    float curPosY;
    Transform promptPosTrs;
    /// <summary>
    /// Static so GoodsPrompt can be called while no ChatPanel exists; entries wait until an
    /// instance runs PromptUpdate. OnPreDestroy empties it through ClearPromptInfo.
    /// </summary>
    static Queue<GoodsInfo> promptInfo = new Queue<GoodsInfo>();
    Queue<PromptInfo> showItem;
    Transform[] allItemTransform;
    
    /// <summary>
    /// Runs when Unity creates the component, before Awake. It only sets the parking position and
    /// allocates the row pool, whose transforms are filled later in InitPromptInfo.
    /// </summary>
    public ChatPanel()
    {
        improssiblePos = new Vector3(0, 1000, 0);
        showItem = new Queue<PromptInfo>(maxShowItem);
        allItemTransform = new Transform[maxShowItem];
    }
    
    /// <summary>
    /// Number of goods prompts still waiting in the static queue.
    /// </summary>
    public static int GetPromptCacheNum { get { return promptInfo == null ? 0 : promptInfo.Count; } }

    /// <summary>
    /// Equipment prompt: the caller's quality picks the colour and the count stays at the default
    /// of 1. A null record is ignored.
    /// </summary>
    public static void GoodsPrompt(Database.Equipment info, int quality)
    {
        if (info != null)
        {
            GoodsPrompt(ResourceType.Equip, info.Icon.ToString(), info.Name, quality);
        }
    }

    /// <summary>
    /// Item prompt: here the second argument is the count, and the colour comes from the item's own
    /// quality. A null record is ignored.
    /// </summary>
    public static void GoodsPrompt(Database.Item info, int num)
    {
        if (info != null)
        {
            GoodsPrompt(ResourceType.Item, info.iconPath.ToString(), info.name, info.quality, num);
        }
    }

    /// <summary>
    /// Only enqueues; nothing is drawn until ShowPrompt dequeues the entry, at most one every
    /// promptWaitingTime seconds.
    /// </summary>
    public static void GoodsPrompt(ResourceType type, string icon, string name, int quality, int num = 1)
    {
        GoodsInfo info = new GoodsInfo();
        info.type = type;
        info.icon = icon;
        info.name = name;
        info.quality = quality;
        info.num = num;
        promptInfo.Enqueue(info);
    }

    /// <summary>
    /// Drops every pending prompt, including ones queued before this instance existed, because the
    /// queue is static.
    /// </summary>
    public void ClearPromptInfo()
    {
        promptInfo.Clear();
    }

    /// <summary>
    /// Clones the Item template under GoodsPrompt/Offset maxShowItem times, queues each clone as a
    /// PromptInfo and stores its transform for ResetAllItem, which then parks every clone. The
    /// template itself is not moved here.
    /// </summary>
    void InitPromptInfo()
    {
        promptPosTrs = this.transform.FindChild("Window-S/Window-S/GoodsPrompt/Offset");
        GameObject go = promptPosTrs.gameObject;
        GameObject item = promptPosTrs.FindChild("Item").gameObject;
        for(int i = 0; i < maxShowItem; i++)
        {
            GameObject go_ = NGUITools.AddChild(go, item);
            showItem.Enqueue(new PromptInfo(go_.transform));
            allItemTransform[i] = go_.transform;
        }

        ResetAllItem();
    }
    
    /// <summary>
    /// Called from Update before the warm-up check, so prompts appear from the first frame while
    /// chat processing waits 100 frames.
    /// </summary>
    void PromptUpdate()
    {
        ShowPrompt();
        UpdateInfoPos();
    }
    
    /// <summary>
    /// The comparison against lastShowTime + 0.5 is strict, so three prompts queued together appear
    /// roughly 0.5 s apart instead of in one frame.
    /// </summary>
    void ShowPrompt()
    {
        if(promptInfo.Count != 0 && Time.time > lastShowTime + promptWaitingTime)
        {
            lastShowTime = Time.time;
            SetShowPrompt(promptInfo.Dequeue());
        }
    }

    /// <summary>
    /// Dequeues the oldest row and immediately re-enqueues it, so rows rotate. The row is placed at
    /// curPosY inside Offset, which UpdateInfoPos then slides upward.
    /// </summary>
    void SetShowPrompt(GoodsInfo info)
    {
        if (info == null)
            return;

        PromptInfo pInfo = showItem.Dequeue();
        showItem.Enqueue(pInfo);
        pInfo.trans.localPosition = new Vector3(0, curPosY, 0);
        curPosY -= 30;
        needUpdatePos = true;
        UIResourPath.SetAllIcon(info.type, pInfo.icon, info.icon);
        // Public resources show a '+count' line in the colour for quality 1 and keep the icon's
        // native size. Everything else uses the item's quality colour, an 'x count' suffix and a
        // 30 by 30 icon.
        if (info.type == ResourceType.Public)
        {
            pInfo.desc.text = string.Format("[{0}]{1}  +{2}[-]", Goods.GoodsValue.GetRGBColor(1), info.name, info.num);
            pInfo.icon.MakePixelPerfect();
        }
        else
        {
            pInfo.desc.text = string.Format("[{0}]{1}[-]  x{2}", Goods.GoodsValue.GetRGBColor(info.quality), info.name, info.num);
            pInfo.icon.width = 30;
            pInfo.icon.height = 30;
        }
    }
    
    /// <summary>
    /// Works in two phases. While less than promptContinueTime has passed since the last prompt,
    /// Offset rises at 60 units per second until its y reaches -curPosY; after one prompt curPosY
    /// is -30, so Offset stops at 30. Once that idle time has passed, Offset keeps rising until y
    /// reaches -curPosY + 100, here 130. It then snaps back to zero, curPosY returns to 0 and all
    /// rows are parked.
    /// </summary>
    void UpdateInfoPos()
    {
        if (needUpdatePos)
        {
            if (lastShowTime < Time.time - promptContinueTime)
            {
                if (promptPosTrs.localPosition.y < -curPosY + 100)
                {
                    promptPosTrs.localPosition += new Vector3(0, Time.deltaTime*60, 0);
                }
                else
                {
                    promptPosTrs.localPosition = Vector3.zero;
                    needUpdatePos = false;
                    curPosY = 0;
                    ResetAllItem();
                }
            }
            else if (promptPosTrs.localPosition.y < -curPosY)
            {
                promptPosTrs.localPosition += new Vector3(0, Time.deltaTime * 60, 0);
            }
        }
    }

    /// <summary>
    /// Moves every cloned row to the parking spot. Used after cloning and again after the column
    /// finishes scrolling away.
    /// </summary>
    void ResetAllItem()
    {
        for (int i = 0; i < allItemTransform.Length; ++i)
        {
            allItemTransform[i].localPosition = improssiblePos;
        }
    }

    /// <summary>
    /// Positions the small window. With isOne, x is -50 and y is 20 plus half the background
    /// height. Otherwise x is half the background width minus half the screen width in UI units,
    /// plus 20: with a 1280-wide screen, pixel size 1 and a 400-wide background, that gives 200 -
    /// 640 + 20 = -420. The background sprite is dereferenced in both branches, so the Sprite child
    /// must exist.
    /// </summary>
    public void SetMainStyle(bool isOne)
    {
        if (m_windowS == null)
            return;

        Transform spriteT = m_windowS.transform.FindChild("Sprite");
        UISprite bkg = spriteT != null ? spriteT.GetComponent<UISprite>() : null;
        // Converts screen pixels to UI units, so the screen-width term matches the widget sizes at
        // any resolution.
        float pixelSize = UIRoot.GetPixelSizeAdjustment(Singleton<Common.UIManager>.Instance.camera.gameObject);
        Vector3 scrSize = new Vector3(Screen.width * pixelSize, Screen.height * pixelSize);

        Vector3 pos = new Vector3();
        if (isOne)
        {
            pos.x = 0f;
            pos.y = 0f;
            pos.x += chatwindosOneOff.x;
            pos.y += (chatwindosOneOff.y + bkg.height / 2);
        }
        else
        {
            pos.x = (bkg.width / 2 - scrSize.x / 2f);
            pos.y = 0f;
            pos.x += chatwindosTwoOff.x;
            pos.y += (chatwindosTwoOff.y + bkg.height / 2);
        }
        m_windowS.transform.localPosition = pos;
    }

    public static void SystemMsg(string msg)
    {
        ChatPanel.Message(ChatChannel.SYSTEM, msg);
    }

    /// <summary>
    /// An empty string is dropped. When no chat panel is reachable, the text goes to s_cache, which
    /// CheckCachedMsg replays as a plain text message from the new panel's Awake.
    /// </summary>
    public static void Message(ChatChannel chanel, string msg)
    {
        if (msg.Length == 0)
        {
            return;
        }

        MainPanel mp = Singleton<Common.UIManager>.Instance.FindUISceneByType<MainPanel>();
        ChatPanel panel = mp != null ? mp.m_chatPanel : null;
        if (panel != null)
        {
            panel.ShowMessage(chanel, msg);
        }
        else
        {
            LocalMessage lmsg = new LocalMessage();
            lmsg.m_channel = chanel;
            lmsg.m_info = msg;
            s_cache.Add(lmsg);
        }
    }

    /// <summary>
    /// Returns from the large window to the small one through OpenWindowS. Hands back the instance,
    /// or null when no MainPanel chat panel exists.
    /// </summary>
    public static ChatPanel Close()
    {
        MainPanel mp = Singleton<Common.UIManager>.Instance.FindUISceneByType<MainPanel>();
        ChatPanel panel = mp != null ? mp.m_chatPanel : null;
        if (panel != null)
        {
            panel.OpenWindowS();
        }
        return panel;
    }

    /// <summary>
    /// Forwards to OnChatPrivate, which switches to the private channel with this player as the
    /// receiver. Does nothing without a live panel.
    /// </summary>
    public static void ChatWith(ulong playerID, ulong playerCode, string sendName, TWindowType win = TWindowType.Large)
    {
        MainPanel mp = Singleton<Common.UIManager>.Instance.FindUISceneByType<MainPanel>();
        ChatPanel panel = mp != null ? mp.m_chatPanel : null;
        if (panel != null)
        {
            panel.OnChatPrivate(playerID, playerCode, sendName, win);
        }
    }

    /// <summary>
    /// Sends plain text directly. It skips IsValid, the word filter, history, and the photo and
    /// colour nodes that SendToServer adds, and it sends receiver 0 with an empty name.
    /// </summary>
    public static void SendMessage(ChatChannel chanel, string info)
    {
        if (info.Length == 0)
        {
            return;
        }

        CNode node = CNode.Create();
        node.m_type = (sbyte)TNodeType.Text;
        node.m_param1 = info;

        Network.Messages.U2GS_ChatInfo chatMsg = new Network.Messages.U2GS_ChatInfo();
        chatMsg.m_channel = (sbyte)chanel;
        chatMsg.m_content = node.GetTransferText();
        chatMsg.m_receiverID = 0;
        chatMsg.m_receiverName = string.Empty;
        Network.Networker.Instance.SendMessage(chatMsg);
    }

    /// <summary>
    /// Returns an empty string unless the map exists and is a copy map. Only TMST_DIFF_6 adds a
    /// difficulty word; the other listed sub-types leave it empty. The format receives the map
    /// name, the difficulty word and the minimum entry level, in that order.
    /// </summary>
    public static string GetQuickTeamDesc(int mapid)
    {
        string desc = string.Empty;
        Database.Mapsetting map = Database.Mapsetting.Get(mapid);
        if (map != null && map.type == (int)Database.TMapType.TMT_COPYMAP)
        {
            string diff = string.Empty;

            switch((Database.TMapSubType)map.subtype)
            {
                case Database.TMapSubType.TMST_COMMON:
                case Database.TMapSubType.TMST_DIFF_1:
                case Database.TMapSubType.TMST_DIFF_2:
                case Database.TMapSubType.TMST_DIFF_3:
                case Database.TMapSubType.TMST_DIFF_4:
                case Database.TMapSubType.TMST_DIFF_5:
                    break;
                case Database.TMapSubType.TMST_DIFF_6:
                    diff = TextManager.GetText_S(TextDef.Hell_copymap);
                    break;
            }

            string tmp = TextManager.GetText_S(TextDef.req_team_in_txtinfo);
            desc = string.Format(tmp, map.show_name, diff, map.playerEnter_MinLevel);
        }
        return desc;
    }

    /// <summary>
    /// Wire form of a message. Used for sending, for history de-duplication and for the
    /// repeat-message hash.
    /// </summary>
    static string GetTransferContent(List<CNode> msg)
    {
        string content = string.Empty;
        for (int j = 0; j < msg.Count; j++)
        {
            content += msg[j].GetTransferText();
        }
        return content;
    }

    /// <summary>
    /// Display form. Used when checking inserted or copied content against the length limit.
    /// </summary>
    static string GetDisplayContent(List<CNode> msg)
    {
        string content = string.Empty;
        for (int j = 0; j < msg.Count; j++)
        {
            content += msg[j].GetDisplayText();
        }
        return content;
    }

    /// <summary>
    /// Shared generator for the random negative third parameter given to frame-animated faces in
    /// OnPickFace.
    /// </summary>
    static System.Random s_rand = new System.Random();
    /// <summary>
    /// Defaults for the insert count, the character limits, the on-screen line cap and the history
    /// size. InitLimitSetting replaces each one when the matching GlobalSetup row exists.
    /// </summary>
    int KMaxInsertItems = 3;
    int KMaxChar = 50;
    int KMaxCharPrivate = 70;
    int KMaxMsg = 50;
    int KMaxHistoryMsg = 5;
    /// <summary>
    /// Voice cooldown in seconds; InitSetting reads voicechat_cd over this default.
    /// </summary>
    int KVoiceInternal = 10; // second

    /// <summary>
    /// Static sender colour chosen by the player, loaded in Awake from PlayerPrefs under the role
    /// ID string. When it is not empty, SendToServer appends a SenderColor node carrying it.
    /// </summary>
    public static string curColor = string.Empty;

    /// <summary>
    /// Offsets that SetMainStyle adds to its two layouts.
    /// </summary>
    Vector3 chatwindosOneOff = new Vector3(-50, 20, 0);
    Vector3 chatwindosTwoOff = new Vector3(20, 20, 0);
    /// <summary>
    /// Label text IDs indexed by numeric channel value. InitPopItem, OnClickMore and
    /// OnChangeChannel all index this array with a channel.
    /// </summary>
    int[] KChannelsLabelTextID = { (int)TextDef.Chat_ALL_talk,
                                          (int)TextDef.Chat_World,
                                          (int)TextDef.Chat_Clique_talk,
                                          (int)TextDef.Chat_Team_talk,
                                          (int)TextDef.Chat_Guild_talk,
                                          (int)TextDef.Chat_Laba_talk,
                                          (int)TextDef.Chat_System};


    /// <summary>
    /// Messages posted through Message before any panel exists. Cleared after replay and when
    /// quitting to login.
    /// </summary>
    static List<LocalMessage> s_cache = new List<LocalMessage>();
    Network.NetMessageReg m_msgReg;

    /// <summary>
    /// Recent sent messages for the history panel: at most KMaxHistoryMsg lists, oldest first.
    /// Every node in them was retained by AddMsgToHistory.
    /// </summary>
    List<List<CNode>> m_history = new List<List<CNode>>();
    /// <summary>
    /// Copies of shown messages, keyed by ik: the arrival Time.time times 100, truncated to uint,
    /// so 12.345 s gives 1234. The ChannelEx node carries this key so that clicking it can copy the
    /// message back into the input.
    /// </summary>
    Dictionary<uint, RecordRef> m_record = new Dictionary<uint, RecordRef>();
    /// <summary>
    /// The draft as typed segments; their display texts concatenated should equal the input's
    /// value. ResetInputValue rewrites the input from this list, and OnInputChange re-parses edits
    /// back into it.
    /// </summary>
    List<CNode> m_chatContent = new List<CNode>();

    /// <summary>
    /// Incoming messages waiting to be drawn, plus the flag that limits ShowMessageCoroutine to one
    /// message at a time.
    /// </summary>
    List<GS2U_Chatinfo> m_cachedMsgs = new List<GS2U_Chatinfo>();
    bool m_msgProcessing = false;

    /// <summary>
    /// Large-window views indexed by channel value, plus the small window's single view.
    /// </summary>
    CNGUIHTML[] m_html = new CNGUIHTML[7];
    CNGUIHTML m_htmlS;
    /// <summary>
    /// m_input points at whichever of the two input fields belongs to the visible window.
    /// OpenWindowG and OpenWindowS swap it.
    /// </summary>
    UIInput m_inputL;
    UIInput m_inputM;
    UIInput m_input;

    UIAnchor m_anchor;
    UnityEngine.GameObject m_windowG;
    UnityEngine.GameObject m_windowS;

    /// <summary>
    /// Channel the next draft is sent on.
    /// </summary>
    ChatChannel m_chanel = ChatChannel.WORLD;

    /// <summary>
    /// Private-chat target. Copied into the Receiver node that leads a private draft and into the
    /// outgoing message.
    /// </summary>
    ulong m_receiverCode;
    ulong m_receiverID = 0;
    string m_receiverName = string.Empty;

    bool m_bIsValidPress = false;
    /// <summary>
    /// While locked, CheckCachedMessage stops drawing, so incoming messages pile up in m_cachedMsgs
    /// until the panel is unlocked.
    /// </summary>
    bool m_bLocked = false;

    /// <summary>
    /// Per-channel switch deciding whether incoming messages are queued. ALL and LABA are forced on
    /// by both setting handlers.
    /// </summary>
    bool[] m_setting = new bool[7];

    PopupList m_chPopup;
    /// <summary>
    /// Maps a channel to its option index in the popup list; SYSTEM and ALL share WORLD's index.
    /// </summary>
    Dictionary<ChatChannel, int> m_chToPopupIndex = new Dictionary<ChatChannel, int>();
    UIDragScrollView m_dragScrollView;

    /// <summary>
    /// m_winPreType holds the type that was active before the large window opened, so OpenWindowS
    /// can restore it. Both fields start at Small, the enum's zero.
    /// </summary>
    TWindowType m_winPreType;
    TWindowType m_winType;

    /// <summary>
    /// Original small-window measurements captured by ResizeSmallWindow and used by OnClickMore to
    /// restore Small. m_oriSmallPos stays zero until the first expansion records it.
    /// </summary>
    Vector3 m_oriSmallSize = new Vector3();
    Vector3 m_oriSmallPanelSize = new Vector3();
    Vector3 m_oriSmallPos = Vector3.zero;
    Vector3 m_oriSmallPanelPos = new Vector3();
    Vector3 m_oriSmallInputPos = new Vector3();

    /// <summary>
    /// Recording state: the flag, the clip being filled, the name label, when recording began, and
    /// the panel showing progress.
    /// </summary>
    bool m_isRecording = false;
    AudioClip m_audioClip = null;
    UILabel m_labelChannel;
    float m_recordStartTime;
    AudioRecordPanel m_arpState;
    /// <summary>
    /// Drag distance accumulated while the voice button is held. Beyond m_voiceIconWidth, releasing
    /// the button cancels the recording.
    /// </summary>
    Vector2 m_move = Vector2.zero;
    float m_voiceIconWidth = 50f;
    /// <summary>
    /// Recordings are capped at 12 seconds, both as the microphone buffer length and as the
    /// auto-stop in CheckAudioCache, and must last longer than 2 seconds to be sent.
    /// </summary>
    public const int KMaxVoiceLen = 12;
    public const int KMinVoiceLen = 2;
    /// <summary>
    /// Cooldown overlays for the voice buttons; InitEvent fills the first three slots when those
    /// buttons exist.
    /// </summary>
    UISprite[] m_voiceCD = new UISprite[4];
    /// <summary>
    /// Time of the last too-long warning, so the warning appears at most once every 3 seconds.
    /// </summary>
    float m_lastMaxWorldTipsTime = 0;
    /// <summary>
    /// Frame of Awake. For the first 100 frames after it, Update skips the spam timers, queued
    /// messages and audio work.
    /// </summary>
    int m_initFrame = 0;
    /// <summary>
    /// Sound switch saved when recording starts and restored when it ends.
    /// </summary>
    bool m_soundSwitch;
    #region cd & limit
    /// <summary>
    /// World-channel limits, overwritten from GlobalSetup: minimum level, the repeat count that
    /// starts the penalty, the send gap in seconds during the penalty, the penalty length, two
    /// countdown timers, the minimum display length for a message to be counted, and the period
    /// after which counts are cleared.
    /// </summary>
    int m_worldChnLevelLimit = 15;
    int m_worldChnMsgRepeatLimit = 4;
    int m_worldChnMsgInternalStep = 120;
    int m_worldChnMsgInternalMax = 3600;
    /// <summary>
    /// Counts down the penalty. When it reaches zero, m_sendInternal returns to 0 and the counts
    /// are cleared.
    /// </summary>
    float m_worldChnMsgLimitTimer = 0;
    /// <summary>
    /// Counts down to the periodic clearing of m_msgSta. Because it starts at 0, the first Update
    /// after warm-up clears the counts and arms the period.
    /// </summary>
    float m_worldChnMsgStaResetTimer = 0;
    int m_worldChnMsgLimitLenght = 15;
    int m_worldChnMsgStaReset = 180;
    /// <summary>
    /// Role ID found in LoadMsgSta. It tags the saved counts and is passed to PlayerNode as the
    /// local player's ID.
    /// </summary>
    ulong m_lpID = 0u;
    /// <summary>
    /// Required gap in seconds between world or horn sends, and the Time.time of the last own world
    /// message that was counted. Both are saved between sessions.
    /// </summary>
    float m_sendInternal = 0;
    float m_lastSendTime = 0;
    /// <summary>
    /// Repeat counts of the player's own world messages, keyed by the hash of their wire text.
    /// </summary>
    Dictionary<uint, MsgStatistics> m_msgSta = new Dictionary<uint, MsgStatistics>();
    /// <summary>
    /// One repeat counter, written as 'hash,count'.
    /// </summary>
    public class MsgStatistics
    {
        public uint m_hash = 0u;
        public uint m_count = 0u;
        public override string ToString()
        {
            return StringUtils.SafeFormat("{0},{1}", m_hash, m_count);
        }
        /// <summary>
        /// Returns null unless the text splits into exactly two parts. A part that fails to parse
        /// leaves its field at 0.
        /// </summary>
        public static MsgStatistics FromString(string str)
        {
            string[] sp = str.Split(',');
            if(sp.Length == 2)
            {
                MsgStatistics tmp = new MsgStatistics();
                uint.TryParse(sp[0], out tmp.m_hash);
                uint.TryParse(sp[1], out tmp.m_count);
                return tmp;
            }
            return null;
        }
        /// <summary>
        /// Joins every entry's text, each followed by ';', giving for example '12,3;45,1;'. It
        /// clears the shared StringUtils.stringBuilder before use.
        /// </summary>
        public static string ToPrefString(Dictionary<uint, MsgStatistics> data)
        {
            StringBuilder sb = StringUtils.stringBuilder;
            sb.Remove(0, sb.Length);
            var vals = data.ToArray();
            for(int i = 0; i < data.Count; i++)
            {
                sb.Append(vals[i].Value.ToString() + ";");
            }
            return sb.ToString();
        }
        /// <summary>
        /// Splitting '12,3;45,1;' yields a trailing empty part, which FromString turns into null,
        /// so it is skipped. A hash already in the dictionary keeps its current entry.
        /// </summary>
        public static void FromPrefString(string pref, ref Dictionary<uint, MsgStatistics> data)
        {
            if(data == null)
            {
                data = new Dictionary<uint, MsgStatistics>();
            }
            string[] sp = pref.Split(';');
            foreach (string s in sp)
            {
                MsgStatistics stat = MsgStatistics.FromString(s);
                if (stat != null && !data.ContainsKey(stat.m_hash))
                {
                    data.Add(stat.m_hash, stat);
                }
            }
        }
    }
    #endregion
    #region limit of world chat without lv
    /// <summary>
    /// Horn limits from GlobalSetup: minimum level, free daily uses at VIP level 0, character
    /// limit, the horn item ID, and its price in the buy dialog.
    /// </summary>
    int m_labaMinLv = 30;
    int m_labaUseTimeLimit = 3;
    int m_labaWorldLimit = 20;
    int m_labaItemID;
    int m_labaItemPrice;
    #endregion
    #region private message number
    /// <summary>
    /// Unread private messages shown on the small window's badge.
    /// </summary>
    int m_privateMsgCount = 0;
    UILabel m_privateMsgLabel;
    #endregion
    /// <summary>
    /// Reused buffer for the lines that CheckMax removes.
    /// </summary>
    List<UnityEngine.GameObject> m_enCacheList = new List<UnityEngine.GameObject>();
    /// <summary>
    /// Per view, the extra height returned by the last HTMLUtilities.Draw, passed back as the
    /// offset of the next draw.
    /// </summary>
    Dictionary<CNGUIHTML, float> m_htmlOffy = new Dictionary<CNGUIHTML, float>();
    UIPanel m_smallWinPanel;

    #region audio

    /// <summary>
    /// Keys of recorded clips waiting for upload, in recording order.
    /// </summary>
    List<TAudioKey> m_audioSendCache = new List<TAudioKey>();
    /// <summary>
    /// All clips known locally, both own and downloaded, keyed by 'playerCode_key'.
    /// </summary>
    Dictionary<string, ChatAudio> m_audioCached = new Dictionary<string, ChatAudio>();
    /// <summary>
    /// Chunks received so far for each clip being downloaded.
    /// </summary>
    Dictionary<string, List<GS2U_RespChatVoice>> m_audioRecvCache = new Dictionary<string, List<GS2U_RespChatVoice>>();
    /// <summary>
    /// Object clicked to play a clip that had to be downloaded first; PlayAudio receives it once
    /// the clip is complete.
    /// </summary>
    Dictionary<string, UnityEngine.GameObject> m_goes = new Dictionary<string, UnityEngine.GameObject>();
    /// <summary>
    /// Clip lengths in seconds, taken from the Audio nodes of displayed messages and consumed when
    /// the matching download completes.
    /// </summary>
    Dictionary<string, float> m_recvsLen = new Dictionary<string, float>();
    /// <summary>
    /// Upload chunk size in bytes.
    /// </summary>
    const int KMaxLenOfVoiceData = 10240;

    /// <summary>
    /// A clip's compressed bytes and its length in seconds; m_count and m_cur track chunking during
    /// upload.
    /// </summary>
    class ChatAudio
    {
        public byte[] m_data;
        public byte m_count;
        public byte m_index;
        public byte m_cur;
        public float m_len;
    }

    /// <summary>
    /// Identifies a queued upload by player code and key.
    /// </summary>
    class TAudioKey
    {
        public ulong m_code;
        public uint m_key;
        public TAudioKey(ulong code, uint key)
        {
            m_code = code;
            m_key = key;
        }
    }

    /// <summary>
    /// Forgets downloaded and own clips, partial downloads and pending play targets. The upload
    /// queue is left as it is.
    /// </summary>
    void ClearAudioCache()
    {
        m_audioCached.Clear();
        m_audioRecvCache.Clear();
        m_goes.Clear();
        m_recvsLen.Clear();
    }

    /// <summary>
    /// On a cache miss, it remembers go and asks the server for the clip; OnNetMessage calls back
    /// here once all chunks have arrived, and that second call takes the play branch. On a hit, the
    /// bytes are decompressed and played on an AudioSource on this object, and AudioPlayPanel opens
    /// with the stored length.
    /// </summary>
    void PlayAudio(ulong code, uint key, UnityEngine.GameObject go)
    {
        ChatAudio chatAudio = getAudio(code, key);
        if(chatAudio == null)
        {
            string strKey = string.Format("{0}_{1}", code, key);
            m_goes[strKey] = go;
            SendRequestAudio(code, key);
        }
        else
        {
            AudioClip clip = USpeakAudioClipCompressor.DecompressAudioClip(
                chatAudio.m_data, 0, 1, false, BandMode.Wide, 1.0f);
            AudioSource source = UnityUtils.RequireComponent<AudioSource>(this.gameObject);
            source.clip = clip;
            source.Play();
            AudioPlayPanel.Open(chatAudio.m_len, go);
        }
    }

    ChatAudio getAudio(ulong code, uint key)
    {
        ChatAudio chatAudio = null;
        string strKey = string.Format("{0}_{1}", code, key);
        m_audioCached.TryGetValue(strKey, out chatAudio);
        return chatAudio;
    }

    /// <summary>
    /// Keys a fresh recording by the player's code plus the current millisecond (0 to 999): code 5
    /// at 417 ms gives '5_417'. If that key exists, the next number is tried once. The clip is only
    /// cached and queued here; CheckAudioCache starts the upload.
    /// </summary>
    void SendAudio(ref byte[] data, float len)
    {
        uint key = (uint)System.DateTime.Now.Millisecond;
        ulong code = PelnoTra.LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.Code);

        uint tmp = key;
        string strKey = string.Format("{0}_{1}", code, tmp);
        if(m_audioCached.ContainsKey(strKey))
        {
            tmp += 1;
            strKey = string.Format("{0}_{1}", code, tmp);
        }

        ChatAudio chatAudio = new ChatAudio();
        chatAudio.m_data = data;
        chatAudio.m_len = len;
        m_audioCached.Add(strKey, chatAudio);

        m_audioSendCache.Add(new TAudioKey(code, tmp));
    }

    /// <summary>
    /// Builds the chat message that links a clip once its upload was accepted. For private chat, a
    /// Receiver node leads. The Audio node carries the key, the length with two decimals (0 if the
    /// clip is not cached) and the player code. The draft is swapped out because SendToServer works
    /// on m_chatContent, so the voice message passes the same checks; the draft list is then put
    /// back.
    /// </summary>
    void SendAudioMessage(ulong code, uint key)
    {
        List<CNode> nodes = new List<CNode>();
        if (m_chanel == ChatChannel.PRIVATE &&     // 私聊发语音，必须发收信人信息
            m_receiverID > 0 && m_receiverName.Length > 0 && m_receiverCode > 0)
        {
            CNode node = CNode.Create();
            node.m_type = (sbyte)TNodeType.Receiver;
            node.m_param1 = m_receiverName;
            node.m_param2 = m_receiverID.ToString();
            node.m_param3 = m_receiverCode.ToString();
            nodes.Add(node);
        }

        ChatAudio chatAudio = null;
        string strKey = string.Format("{0}_{1}", code, key);
        m_audioCached.TryGetValue(strKey, out chatAudio);
        CNode chatAudioNode = CNode.Create();
        chatAudioNode.m_type = (sbyte)TNodeType.Audio;
        chatAudioNode.m_param1 = key.ToString();
        chatAudioNode.m_param2 = chatAudio != null ? chatAudio.m_len.ToString("f2") : "0";
        chatAudioNode.m_param3 = code.ToString();
        nodes.Add(chatAudioNode);

        List<CNode> cache = m_chatContent;
        m_chatContent = nodes;
        SendToServer();
        m_chatContent = cache;
        nodes = null;
        cache = null;
    }

    /// <summary>
    /// Runs every Update after warm-up. It counts the voice cooldown down and sets the overlays'
    /// fill to the remaining fraction, so 4 s left of 10 gives 0.4. A recording is ended when it
    /// passes KMaxVoiceLen or when the default microphone has stopped on its own. Then at most one
    /// upload coroutine is started; the next one waits until m_isAudioSending is cleared.
    /// </summary>
    void CheckAudioCache()
    {
        if(s_voiceCD > 0)
        {
            s_voiceCD -= Time.deltaTime;
            s_voiceCD = s_voiceCD < 0 ? 0 : s_voiceCD;
            float per = s_voiceCD / KVoiceInternal;
            for (int i = 0; i < m_voiceCD.Length; ++i)
            {
                if (m_voiceCD[i])
                {
                    m_voiceCD[i].fillAmount = per;
                }
            }
        }
        if (m_audioClip != null)
        {
            if (Time.time - m_recordStartTime > KMaxVoiceLen)
            {
                EndAudio();
            }
            else
            {
                if (Microphone.IsRecording(null) == false)
                {
                    string tip = TextManager.GetText_S(TextDef.Audio_record_too_lang);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip, null, null, 0, MsgPriority.Low, true);
                    EndAudio();
                }
            }
        }
        if (m_isAudioSending)
            return;
        if (m_audioSendCache.Count == 0)
            return;

        m_isAudioSending = true;

        TAudioKey key = m_audioSendCache[0];
        uint audioKey = key.m_key;
        ulong playerCode = key.m_code;
        m_audioSendCache.RemoveAt(0);
        Common.Root.coro.StartCoroutine(SendAudioCoroutine((ulong)playerCode, (uint)audioKey));
    }

    int m_curSendIndex = 0;
    /// <summary>
    /// Set while SendAudioCoroutine runs, so uploads go out one clip at a time.
    /// </summary>
    bool m_isAudioSending;
    /// <summary>
    /// Splits the clip into 10240-byte chunks with 1-based indexes and sends one every 0.1 s. A
    /// 25000-byte clip gives 25000 / 10240 = 2 with 4520 left over, so three chunks of 10240, 10240
    /// and 4520 bytes. A key no longer in the cache sends nothing but still clears
    /// m_isAudioSending.
    /// </summary>
    IEnumerator SendAudioCoroutine(ulong code, uint key)
    {
        ChatAudio chatAudio = null;
        string strKey = string.Format("{0}_{1}", code, key);
        m_audioCached.TryGetValue(strKey, out chatAudio);
        // send audio
        if(chatAudio != null)
        {
            chatAudio.m_cur = 0;
            chatAudio.m_index = 0;
            chatAudio.m_count = (byte)(chatAudio.m_data.Length / KMaxLenOfVoiceData);
            if (chatAudio.m_data.Length % KMaxLenOfVoiceData != 0)
                chatAudio.m_count++;
            Network.Messages.U2GS_ChatVoice msg = new Network.Messages.U2GS_ChatVoice();
            msg.m_key = key;
            msg.m_playerCode = code;
            msg.m_count = chatAudio.m_count;
            while(chatAudio.m_cur < chatAudio.m_count)
            {
                int off = chatAudio.m_cur * KMaxLenOfVoiceData;
                int len = KMaxLenOfVoiceData;
                if (off + len > chatAudio.m_data.Length)
                {
                    len = chatAudio.m_data.Length - off;
                }
                msg.m_index = (byte)(chatAudio.m_cur + 1);
                msg.m_data = new List<byte>(len);
                for(int i = off, to = off + len; i < to; i++)
                {
                    msg.m_data.Add(chatAudio.m_data[i]);
                }
                Network.Networker.Instance.SendMessage(msg);
                chatAudio.m_cur++;
                yield return new WaitForSeconds(0.1f);
            }
        }
        m_isAudioSending = false;
    }

    /// <summary>
    /// Asks the server for all chunks of a clip; the answers arrive in
    /// OnNetMessage(GS2U_RespChatVoice).
    /// </summary>
    void SendRequestAudio(ulong code, uint key)
    {
        Network.Messages.U2GS_ReqChatVoice msg = new Network.Messages.U2GS_ReqChatVoice();
        msg.m_key = key;
        msg.m_playerCode = code;
        Network.Networker.Instance.SendMessage(msg);
    }

    /// <summary>
    /// Collects chunks per 'code_key'. When the number held equals the chunk count the message
    /// announces, the chunks are sorted by index and concatenated into one array. The clip is
    /// cached with the length remembered in m_recvsLen (0 if none) and played at once on the object
    /// that asked.
    /// </summary>
    public void OnNetMessage(Network.Messages.GS2U_RespChatVoice msg)
    {
        List<Network.Messages.GS2U_RespChatVoice> lst = null;
        string strKey = string.Format("{0}_{1}", msg.m_playerCode, msg.m_key);
        if (!m_audioRecvCache.TryGetValue(strKey, out lst))
        {
            lst = new List<GS2U_RespChatVoice>();
            m_audioRecvCache.Add(strKey, lst);
        }
        lst.Add(msg);
        if (lst.Count == msg.m_count)
        {
            // make audio data
            ChatAudio chatAudio = new ChatAudio();
            chatAudio.m_count = msg.m_count;
            m_recvsLen.TryGetValue(strKey, out chatAudio.m_len);
            m_recvsLen.Remove(strKey);

            lst.Sort(delegate(Network.Messages.GS2U_RespChatVoice a, Network.Messages.GS2U_RespChatVoice b)
            {
                return a.m_index > b.m_index ? 1 : (a.m_index == b.m_index ? 0 : -1);
            });
            int length = 0;
            for (int i = 0; i < lst.Count; i++)
            {
                length += lst[i].m_data.Count;
            }
            chatAudio.m_data = new byte[length];
            int index = 0;
            for (int i = 0; i < lst.Count; i++)
            {
                for (int j = 0; j < lst[i].m_data.Count; j++)
                {
                    chatAudio.m_data[index++] = lst[i].m_data[j];
                }
            }
            m_audioCached.Add(strKey, chatAudio);
            UnityEngine.GameObject go = null;
            m_goes.TryGetValue(strKey, out go);
            PlayAudio(msg.m_playerCode, msg.m_key, go);
            m_goes.Remove(strKey);
        }
    }

    /// <summary>
    /// Upload result. Error code 0 means the server holds the clip, so the linking chat message is
    /// sent and the voice cooldown starts; other codes are ignored here.
    /// </summary>
    public void OnNetMessage(Network.Messages.GS2U_RespChatVoiceError msg)
    {
        if (msg.m_errorCode == 0)
        {
            SendAudioMessage(msg.m_playerCode, msg.m_key);
            s_voiceCD = KVoiceInternal;
        }
    }

    #endregion
    /// <summary>
    /// Colour button handler, kept as a static delegate and assigned in InitEvent.
    /// </summary>
    static UIEventListener.VoidDelegate s_onClickColor = (GameObject _go) => { ChatColorSelectPanel.Open(); };

	/// <summary>
	/// Order matters here. Settings and limits are read before InitComponent finds the widgets,
	/// InitEvent then wires them, and ResizeSmallWindow needs m_inputM from InitComponent to record
	/// the original layout. The panel opens on the small window; messages posted before it existed
	/// are replayed, and saved spam counts are loaded last.
	/// </summary>
	void Awake()
    {
        // The colour preference is stored per role ID string.
        curColor = PlayerPrefs.GetString(PelnoTra.LPersistentData.lpRoleId.ToString(), string.Empty);
        m_initFrame = Time.frameCount;
        Game.Sig.System.slot_MemoryWarning += OnRecvMemeryWarning;
        Game.Sig.Setting.slot_RecvSettingInfo += InitSetting;
        Game.Sig.Setting.slot_RecvSettingInfoEX += InitSettingEX;
        Game.Sig.scene.slot_QuitToLogin += OnQuitGame;
        InitSetting();

        m_chatContent = new List<CNode>();
        m_history = new List<List<CNode>>();
        m_html = new CNGUIHTML[7];
        m_chanel = ChatChannel.WORLD;
        InitLimitSetting();

        InitComponent();
        InitEvent();
        RegisteMsg();

        m_windowG.SetActive(false);
        m_windowS.SetActive(true);
        ResizeSmallWindow();

        OnChangeLockState();
        CheckCachedMsg();
        LoadMsgSta();
    }

    /// <summary>
    /// Each setting's first integer parameter overrides the matching default, but only when its row
    /// exists.
    /// </summary>
    void InitLimitSetting()
    {
        Database.GlobalSetup setup = null;
        setup = Database.GlobalSetup.Get("chat_level");
        if (setup != null)
        {
            m_worldChnLevelLimit = (int)setup.setpara.Get<int>(0);
        }

        setup = Database.GlobalSetup.Get("chatLimited_count");
        if (setup != null)
        {
            m_worldChnMsgRepeatLimit = (int)setup.setpara.Get<int>(0);
        }

        setup = Database.GlobalSetup.Get("chatLimited_time");
        if (setup != null)
        {
            m_worldChnMsgInternalStep = (int)setup.setpara.Get<int>(0);
        }

        setup = Database.GlobalSetup.Get("chatLimited_over");
        if (setup != null)
        {
            m_worldChnMsgInternalMax = (int)setup.setpara.Get<int>(0);
        }

        setup = Database.GlobalSetup.Get("chatLimited_words");
        if (setup != null)
        {
            m_worldChnMsgLimitLenght = (int)setup.setpara.Get<int>(0);
        }

        setup = Database.GlobalSetup.Get("chatLimited_Reset");
        if (setup != null)
        {
            m_worldChnMsgStaReset = (int)setup.setpara.Get<int>(0);
        }

        setup = Database.GlobalSetup.Get("horn_level");
        if (setup != null)
        {
            m_labaMinLv = (int)setup.setpara.Get<int>(0);
        }

        setup = Database.GlobalSetup.Get("horn_num");
        if (setup != null)
        {
            m_labaUseTimeLimit = (int)setup.setpara.Get<int>(0);
        }

        setup = Database.GlobalSetup.Get("horn_words");
        if (setup != null)
        {
            m_labaWorldLimit = (int)setup.setpara.Get<int>(0);
        }

        setup = Database.GlobalSetup.Get("horn_item");
        if (setup != null)
        {
            m_labaItemID = (int)setup.setpara.Get<int>(0);
        }

        setup = Database.GlobalSetup.Get("horn_diamond");
        if (setup != null)
        {
            m_labaItemPrice = (int)setup.setpara.Get<int>(0);
        }

        setup = Database.GlobalSetup.Get("kmaxinsertitems");
        if (setup != null)
        {
            KMaxInsertItems = setup.setpara.Get<int>(0);
        }

        setup = Database.GlobalSetup.Get("kmaxchar");
        if (setup != null)
        {
            KMaxChar = setup.setpara.Get<int>(0);
        }

        setup = Database.GlobalSetup.Get("kmaxchar_private");
        if (setup != null)
        {
            KMaxCharPrivate = setup.setpara.Get<int>(0);
        }

        setup = Database.GlobalSetup.Get("kmaxmsg");
        if (setup != null)
        {
            KMaxMsg = setup.setpara.Get<int>(0);
        }

        setup = Database.GlobalSetup.Get("kmaxhistorymsg");
        if (setup != null)
        {
            KMaxHistoryMsg = setup.setpara.Get<int>(0);
        }

    }

    /// <summary>
    /// Also runs whenever the settings arrive. ALL and LABA cannot be switched off; the other
    /// channels follow the player's switches.
    /// </summary>
    void InitSetting()
    {
        m_setting[(int)ChatChannel.ALL] = true;
        m_setting[(int)ChatChannel.LABA] = true;
        m_setting[(int)ChatChannel.WORLD] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_WorldChatMsg);
        m_setting[(int)ChatChannel.PRIVATE] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_PrivateChatMsg);
        m_setting[(int)ChatChannel.TEAM] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_TeamChatMsg);
        m_setting[(int)ChatChannel.CLIQUE] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_GuildChatMsg);
        m_setting[(int)ChatChannel.SYSTEM] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_SystemMsg);

        Database.GlobalSetup setup = Database.GlobalSetup.Get("voicechat_cd");
        if (setup != null)
        {
            KVoiceInternal = (int)setup.setpara.Get<int>(0);
        }
    }

    /// <summary>
    /// Single-setting update: only the channel matching the changed setting is re-read.
    /// </summary>
    void InitSettingEX(GameSettingData.GameSettingType type)
    {
        m_setting[(int)ChatChannel.ALL] = true;
        m_setting[(int)ChatChannel.LABA] = true;
        switch (type)
        {
            case GameSettingData.GameSettingType.PlayerBitVar_WorldChatMsg:
                m_setting[(int)ChatChannel.WORLD] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_WorldChatMsg);
                break;
            case GameSettingData.GameSettingType.PlayerBitVar_PrivateChatMsg:
                m_setting[(int)ChatChannel.PRIVATE] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_PrivateChatMsg);
                break;
            case GameSettingData.GameSettingType.PlayerBitVar_TeamChatMsg:
                m_setting[(int)ChatChannel.TEAM] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_TeamChatMsg);
                break;
            case GameSettingData.GameSettingType.PlayerBitVar_GuildChatMsg:
                m_setting[(int)ChatChannel.CLIQUE] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_GuildChatMsg);
                break;
            case GameSettingData.GameSettingType.PlayerBitVar_SystemMsg:
                m_setting[(int)ChatChannel.SYSTEM] = Singleton<GameSettingData>.Instance.isSwitchOn(GameSettingData.GameSettingType.PlayerBitVar_SystemMsg);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Looks up widgets by fixed paths. Both inputs share the same validate, submit and change
    /// handlers, and the small input starts as m_input. LABA has no view of its own and shares
    /// WORLD's, so InitHtml runs on that view twice. A hidden contentNodeCach child is created when
    /// missing and handed to CNodeCache.
    /// </summary>
    void InitComponent()
    {
        InitPromptInfo();
        m_anchor = base.transform.FindChild("Window-S").GetComponent<UIAnchor>();
        m_anchor.runOnlyOnce = false;
        // The anchor is kept but left disabled.
        m_anchor.enabled = false;
        m_windowG = base.transform.FindChild("Window-G/Window-G").gameObject;
        m_windowS = base.transform.FindChild("Window-S/Window-S").gameObject;
        m_inputL = m_windowG.transform.FindChild("Input-Panel/Input").GetComponent<UIInput>();
        m_inputL.onValidate = OnValidateInput;
        EventDelegate.Add(m_inputL.onSubmit, OnEditSubmit);
        EventDelegate.Add(m_inputL.onChange, OnInputChange);

        m_inputM = m_windowS.transform.FindChild("Input/Input").GetComponent<UIInput>();
        m_inputM.onValidate = OnValidateInput;
        EventDelegate.Add(m_inputM.onSubmit, OnEditSubmit);
        EventDelegate.Add(m_inputM.onChange, OnInputChange);

        m_input = m_inputM;
        Transform inputT = m_windowS.transform.FindChild("Input");
        if (inputT)
        {
            inputT.gameObject.SetActive(m_winType == TWindowType.Middle);
        }

        // 小窗口
        m_htmlS = m_windowS.transform.FindChild("Chat-Panel/SAll/Text").GetComponent<CNGUIHTML>();
        InitHtml(m_htmlS);

        // 大窗口
        m_html[(int)ChatChannel.ALL] = m_windowG.transform.FindChild("Chat-Panel/All/Text").GetComponent<CNGUIHTML>();
        m_html[(int)ChatChannel.WORLD] = m_windowG.transform.FindChild("Chat-Panel/World/Text").GetComponent<CNGUIHTML>();
        m_html[(int)ChatChannel.CLIQUE] = m_windowG.transform.FindChild("Chat-Panel/Clique/Text").GetComponent<CNGUIHTML>();
        m_html[(int)ChatChannel.PRIVATE] = m_windowG.transform.FindChild("Chat-Panel/Private/Text").GetComponent<CNGUIHTML>();
        m_html[(int)ChatChannel.TEAM] = m_windowG.transform.FindChild("Chat-Panel/Team/Text").GetComponent<CNGUIHTML>();
        m_html[(int)ChatChannel.SYSTEM] = m_windowG.transform.FindChild("Chat-Panel/System/Text").GetComponent<CNGUIHTML>();

        m_html[(int)ChatChannel.LABA] = m_html[(int)ChatChannel.WORLD];

        Transform chatPanelT = m_windowS.transform.FindChild("Chat-Panel");
        m_smallWinPanel = chatPanelT.GetComponent<UIPanel>();
        int chInx = 0;
        for (; chInx < 7; ++chInx)
        {
            InitHtml(m_html[chInx]);
        }

        InitPopupList();
        Transform nodeCache = this.transform.FindChild("contentNodeCach");
        if (nodeCache == null)
        {
            nodeCache = NGUITools.AddChild(this.gameObject).transform;
            nodeCache.name = "contentNodeCach";
            nodeCache.gameObject.SetActive(false);
        }
        CNodeCache.Init(nodeCache);
    }

    /// <summary>
    /// Builds one popup option for channel value i. It has a sliced background sized like the popup
    /// sprite, or 120 by 120 without one, and a label from KChannelsLabelTextID[i] drawn 10 depth
    /// above it.
    /// </summary>
    GameObject InitPopItem(UISprite popSpr, int i)
    {
        GameObject item = new GameObject();
        item.name = ((ChatChannel)i).ToString();
        item.transform.localPosition = Vector3.zero;
        item.transform.localScale = Vector3.one;

        GameObject bg = NGUITools.AddChild(item);
        bg.name = "Background";
        UISprite spr = bg.AddMissingComponent<UISprite>();
        UIResourPath.SetAllSprite(ResourceType.Public, spr, "FontText1");
        spr.type = UISprite.Type.Sliced;
        spr.depth = m_chPopup.GetComponent<UISprite>().depth;
        spr.width = popSpr != null ? popSpr.width : 120;
        spr.height = popSpr != null ? popSpr.height : 120;

        GameObject txt = NGUITools.AddChild(item);
        txt.name = "labelName";
        UILabel widget = txt.AddMissingComponent<UILabel>();        
        UIResourPath.SetFontSkin(widget, TBoldFontType.Button);
        widget.text = TextManager.GetText_S(KChannelsLabelTextID[i]);
        widget.depth = spr.depth + 10;
        widget.overflowMethod = UILabel.Overflow.ResizeFreely;

        return item;
    }

    /// <summary>
    /// Creates options for channel values 1 to 5 at popup indexes 0 to 4, so OnChangeChannel maps
    /// an index back by adding 1: option 2 is channel 3. SYSTEM and ALL are added on the first pass
    /// and point at the index of WORLD, which must be the channel added on that pass.
    /// </summary>
    void InitPopupList()
    {
        m_chPopup = m_windowG.transform.FindChild("Input-Panel/PopupList").GetComponent<PopupList>();
        if (m_chPopup != null)
        {
            UISprite popSpr = m_chPopup.transform.GetComponent<UISprite>();
            m_chPopup.changed = OnChangeChannel;

            int optionIndex = 0;
            List<GameObject> optList = new List<GameObject>();
            for (int i = 1; i <= 5; i++)
            {
                optList.Add(InitPopItem(popSpr, i));
                m_chToPopupIndex.Add((ChatChannel)i, optionIndex++);
                if (i == 1)
                {
                    m_chToPopupIndex.Add(ChatChannel.SYSTEM, m_chToPopupIndex[ChatChannel.WORLD]);
					m_chToPopupIndex.Add(ChatChannel.ALL, m_chToPopupIndex[ChatChannel.WORLD]);
                }
            }

            m_chPopup.SetOptions(optList, PopupList.Expanding.Up, null, 0, true);
        }
    }

    /// <summary>
    /// Limits line width to 92 % of the enclosing panel, so a 400-wide panel gives 368. Any
    /// Rigidbody on that panel is made kinematic.
    /// </summary>
    void InitHtml(CNGUIHTML html)
    {
        UIPanel panel = NGUITools.FindInParents<UIPanel>(html.transform);

        float width = panel.width;
        int maxWidth = (int)(width * 0.92f);
        html.maxLineWidth = maxWidth;
        Rigidbody rb = panel.transform.GetComponent<Rigidbody>();
        if (rb != null)
        {
            rb.isKinematic = true;
        }
    }

    /// <summary>
    /// Wires every button. The small window's close button, hidden here, opens the large window;
    /// the large window's close button returns to the small one.
    /// </summary>
    void InitEvent()
    {
        GameObject btnCloseS = m_windowS.transform.FindChild("Ex/Button-Close").gameObject;
        EventDelegate.Add(btnCloseS.GetComponent<UIButton>().onClick, OpenWindowG);
        btnCloseS.SetActive(false);

        GameObject btnCloseG = m_windowG.transform.FindChild("Button-Close").gameObject;
        EventDelegate.Add(btnCloseG.GetComponent<UIButton>().onClick, OpenWindowS);

        GameObject btnSend = m_windowG.transform.FindChild("Input-Panel/Button-Send").gameObject;
        EventDelegate.Add(btnSend.GetComponent<UIButton>().onClick, OnSendContent);

        GameObject btnLock = m_windowG.transform.FindChild("Input-Panel/Button-Lock").gameObject;
        EventDelegate.Add(btnLock.GetComponent<UIButton>().onClick, OnLock);

        GameObject btnUnLock = m_windowG.transform.FindChild("Input-Panel/Button-UnLock").gameObject;
        EventDelegate.Add(btnUnLock.GetComponent<UIButton>().onClick, OnLock);

        GameObject btnPos = m_windowG.transform.FindChild("Input-Panel/Button-Pos").gameObject;
        EventDelegate.Add(btnPos.GetComponent<UIButton>().onClick, OnSendPos);

        GameObject btnSetting = m_windowG.transform.FindChild("Input-Panel/Button-Setting").gameObject;
        EventDelegate.Add(btnSetting.GetComponent<UIButton>().onClick, OnSetting);
        
        GameObject insertPanel = m_windowG.transform.FindChild("InsertPanel").gameObject;
        InsertPanel panel = insertPanel.GetComponent<InsertPanel>();
        if (panel == null)
        {
            panel = insertPanel.AddComponent<InsertPanel>();
        }
        GameObject btnColor = m_windowG.transform.FindChild("Input-Panel/Button-Color").gameObject;
        UIEventListener lis = UIEventListener.Get(btnColor);
        lis.onClick = s_onClickColor;

        GameObject btnInsert = m_windowG.transform.FindChild("Input-Panel/Button-Insert").gameObject;
        EventDelegate.Add(btnInsert.GetComponent<UIButton>().onClick, OnInsertPanel);

        panel.voidDelegateFace = OnPickFace;
        panel.voidDelegateItem = OnPickItems;
        panel.voidDelegateSoul = OnPickItems;
        panel.voidDelegateJewel = OnPickItems;
        panel.voidDelegateEqui = OnPickEquis;
        panel.voidDelegateUseful = OnPickUseful;

        insertPanel.SetActive(false);
        GameObject btnClose = m_windowG.transform.FindChild("InsertPanel/Anchor/Close").gameObject;
        EventDelegate.Add(btnClose.GetComponent<UIButton>().onClick, OnCloseInsertPanel);
        btnClose = m_windowG.transform.FindChild("InsertPanel/Anchor/FrameSprite").gameObject;
        UIEventListener.Get(btnClose).onClick = OnCloseInsertPanel;

        // Tab buttons are stored at the index of their channel value, which becomes the listener
        // parameter read by OnClickTabel. Slot 5 stays empty, so no tab is wired for it.
        Transform[] btnTabel = new Transform[7];
        btnTabel[0] = m_windowG.transform.FindChild("Channel-Grid/A_ALL");
        btnTabel[1] = m_windowG.transform.FindChild("Channel-Grid/B_WORLD");
        btnTabel[3] = m_windowG.transform.FindChild("Channel-Grid/C_TEAM");
        btnTabel[4] = m_windowG.transform.FindChild("Channel-Grid/D_CLIQUE");
        btnTabel[2] = m_windowG.transform.FindChild("Channel-Grid/E_PRIVATE");
        btnTabel[6] = m_windowG.transform.FindChild("Channel-Grid/F_SYSTEM");


        for (int i = 0; i < 7; ++i)
        {
            if(btnTabel[i] != null)
            {
                UIEventListener lnr = UIEventListener.Get(btnTabel[i].gameObject);
                lnr.parameter = i;
                lnr.onClick = OnClickTabel;
            }
        }

        Transform window = m_windowG.transform.FindChild("Chat-Panel/Bg/Boder");
        if (window != null)
        {
            m_dragScrollView = window.GetComponent<UIDragScrollView>();
        }

        Transform btnOptionT = m_windowS.transform.FindChild("Options/More");
        if (btnOptionT != null)
        {
            UIButton btn = btnOptionT.GetComponent<UIButton>();
            EventDelegate.Add(btn.onClick, OnClickMore);
        }

        // 小窗体录音按键
        btnOptionT = m_windowS.transform.FindChild("Options/Voice");
        // All voice buttons share the press and drag handlers. The cancel distance is 80 % of the
        // icon width of the last voice button found with a sprite.
        if (btnOptionT != null)
        {
            UIEventListener lnr = UIEventListener.Get(btnOptionT.gameObject);
            lnr.onPress += OnPressVoice;
            lnr.onDrag += OnMove;
            btnOptionT = btnOptionT.FindChild("CD");
            m_voiceCD[0] = btnOptionT != null ? btnOptionT.GetComponent<UISprite>() : null;
        }

        // 迷你窗口录音按键
        btnOptionT = m_windowS.transform.FindChild("Voice");
        if (btnOptionT != null)
        {
            UIEventListener lnr = UIEventListener.Get(btnOptionT.gameObject);
            lnr.onPress += OnPressVoice;
            lnr.onDrag += OnMove;
            UISprite spr = btnOptionT.GetComponent<UISprite>();
            m_voiceIconWidth = spr != null ? spr.width * 0.8f : m_voiceIconWidth;

            btnOptionT = btnOptionT.FindChild("CD");
            m_voiceCD[1] = btnOptionT != null ? btnOptionT.GetComponent<UISprite>() : null;
        }

        // 大窗体录音按键
        btnOptionT = m_windowG.transform.FindChild("Input-Panel/Voice");
        if (btnOptionT != null)
        {
            UIEventListener lnr = UIEventListener.Get(btnOptionT.gameObject);
            lnr.onPress += OnPressVoice;
            lnr.onDrag += OnMove;
            UISprite spr = btnOptionT.GetComponent<UISprite>();
            m_voiceIconWidth = spr != null ? spr.width * 0.8f : m_voiceIconWidth;

            btnOptionT = btnOptionT.FindChild("CD");
            m_voiceCD[2] = btnOptionT != null ? btnOptionT.GetComponent<UISprite>() : null;
        }
        
        btnOptionT = m_windowS.transform.FindChild("Options/History");
        if (btnOptionT != null)
        {
            UIButton btn = btnOptionT.GetComponent<UIButton>();
            EventDelegate.Add(btn.onClick, OnClickHistorySW);
        }

        btnOptionT = m_windowS.transform.FindChild("Options/Channel");
        if (btnOptionT != null)
        {
            UIButton btn = btnOptionT.GetComponent<UIButton>();
            EventDelegate.Add(btn.onClick, OnClickChannel);
        }

        btnOptionT = m_windowS.transform.FindChild("Input/Send");
        if (btnOptionT != null)
        {
            UIButton btn = btnOptionT.GetComponent<UIButton>();
            EventDelegate.Add(btn.onClick, OnClickSendSW);
            btnOptionT = btnOptionT.FindChild("Label");
            m_labelChannel = btnOptionT != null ? btnOptionT.GetComponent<UILabel>() : null;
        }

        // 私聊消息数
        btnOptionT = m_windowS.transform.FindChild("PrivateMsg");
        if (btnOptionT)
        {
            Transform bgT = btnOptionT.FindChild("Bg");
            if (bgT)
            {
                UIEventListener.Get(bgT.gameObject).onClick = OnClickPrivateMsg;
            }
            m_privateMsgLabel = btnOptionT.GetComponent<UILabel>();
            OnResetPrivateInfo();
        }

        // The Ex panel component is removed at once, so its children are drawn by the window's own
        // panel.
        UIPanel exPanel = m_windowS.transform.FindChild("Ex").GetComponent<UIPanel>();
        if (exPanel != null)
        {
            Component.DestroyImmediate(exPanel);
        }

        // The small view's scroll view sits two levels above its Text object. After a drag, line
        // colliders are re-enabled to match what is visible.
        UIScrollView scroll = m_htmlS.transform.parent.parent.GetComponent<UIScrollView>();
        if (scroll != null)
        {
            scroll.onDragFinished += OnSmallWindowDragFinished;
        }

        // Cooldown overlays start empty.
        for(int i = 0; i < 4; ++i)
        {
            if (m_voiceCD[i])
                m_voiceCD[i].fillAmount = 0;
        }
    }

    /// <summary>
    /// Despite the name, this only records the original small-window background size, clip region,
    /// panel position and input-row position for OnClickMore.
    /// </summary>
    void ResizeSmallWindow()
    {
        UISprite bkg = m_windowS.transform.FindChild("Sprite").GetComponent<UISprite>();
        UIPanel chatPanel = m_windowS.transform.FindChild("Chat-Panel").GetComponent<UIPanel>();
        m_oriSmallSize.x = bkg.width;
        m_oriSmallSize.y = bkg.height;
        m_oriSmallPanelSize.x = chatPanel.finalClipRegion.z;
        m_oriSmallPanelSize.y = chatPanel.finalClipRegion.w;
        m_oriSmallPanelPos = chatPanel.transform.localPosition;
        m_oriSmallInputPos = m_inputM == null ? Vector3.zero : m_inputM.transform.parent.localPosition;
    }

    /// <summary>
    /// Registers only the chat-error handler, and only once; UnRegisteMsg disposes it.
    /// </summary>
    void RegisteMsg()
    {
        if (m_msgReg == null)
        {
            m_msgReg = new Network.NetMessageReg(
                new KeyValuePair<Network.MessageType, Network.NetMessageHandler>[] {
                Network.NetMessageReg.Bind<GS2U_ChatErrorResult>(this.OnRecv_ChatError)
                }
            );
        }
    }

    void UnRegisteMsg()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
        }
        m_msgReg = null;
    }

    /// <summary>
    /// Undoes Awake's subscriptions and registration, drops history and queued messages, clears the
    /// static prompt queue and saves the spam counts.
    /// </summary>
    protected override void OnPreDestroy()
    {
        CNodeCache.Clear();
        Game.Sig.Setting.slot_RecvSettingInfo -= InitSetting;
        Game.Sig.Setting.slot_RecvSettingInfoEX -= InitSettingEX;
        Game.Sig.System.slot_MemoryWarning -= OnRecvMemeryWarning;
        Game.Sig.scene.slot_QuitToLogin -= OnQuitGame;
        UnRegisteMsg();

        m_history.Clear();
        m_cachedMsgs.Clear();

        ClearPromptInfo();
        SaveMsgSta();
    }

    /// <summary>
    /// Restores the counts and the cooldown only when the saved role ID matches the current player.
    /// Time.time restarts each launch, so a saved last-send time larger than the current time (for
    /// example 500 against 30) clears both the time and the interval.
    /// </summary>
    void LoadMsgSta()
    {
        PelnoTra.LocalPlayer lp = WorldState.activeScene != null ? WorldState.activeScene.GetLocalPlayer() : null;
        m_lpID = (ulong)(lp != null ? lp.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID) : 0);
        string preLPID = PlayerPrefs.GetString("chat_local_player_id");
        if (preLPID == m_lpID.ToString())
        {
            m_sendInternal = PlayerPrefs.GetFloat("m_sendInternal");
            m_lastSendTime = PlayerPrefs.GetFloat("m_lastSendTime");
            if(m_lastSendTime > Time.time)
            {
                m_lastSendTime = 0;
                m_sendInternal = 0;
            }
            string sta = PlayerPrefs.GetString("m_msgSta");
            MsgStatistics.FromPrefString(sta, ref m_msgSta);
        }
    }

    /// <summary>
    /// Saves under fixed keys, so only the last role's counts are kept.
    /// </summary>
    void SaveMsgSta()
    {
        PlayerPrefs.SetString("chat_local_player_id", m_lpID.ToString());
        PlayerPrefs.SetString("m_msgSta", MsgStatistics.ToPrefString(m_msgSta));
        PlayerPrefs.SetFloat("m_sendInternal", m_sendInternal);
        PlayerPrefs.SetFloat("m_lastSendTime", m_lastSendTime);
    }

    public bool isOpenLargeWindow() { return m_winType == TWindowType.Large; }
    public bool isLock { get { return m_bLocked; } }

    /// <summary>
    /// Queues the message if it is a CONSOLE message or its channel is switched on; the setting
    /// array is indexed by the channel value. A horn message from the local player also shows the
    /// copy-achievement notice.
    /// </summary>
    public void ShowMessage(GS2U_Chatinfo msg)
    {
        if(msg.m_channel == (sbyte)ChatChannel.CONSOLE
            || m_setting[msg.m_channel])
        {
            m_cachedMsgs.Add(msg);
        }

        // 成就，复制聊天内容
        PelnoTra.LocalPlayer lp = WorldState.activeScene != null ? WorldState.activeScene.GetLocalPlayer() : null;
        ulong playerID = (ulong)(lp != null ? lp.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID) : 0);

        if(msg.m_channel == (sbyte)ChatChannel.LABA
            && msg.m_senderID == playerID)
        {
            string notify = TextManager.GetText_S(TextDef.Achieve_copyNotice);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, notify, null, null, 0, MsgPriority.Low, true);
        }
    }

    /// <summary>
    /// Counts the player's own world messages. Length is measured on the display text, and anything
    /// shorter than m_worldChnMsgLimitLenght returns before the count and the last-send time are
    /// touched. The wire text is hashed and its counter raised. At m_worldChnMsgRepeatLimit, 4 by
    /// default, the penalty starts: with default values, every world or horn send needs a
    /// 120-second gap for the next 3600 seconds.
    /// </summary>
    void MessageStatistics(List<CNode> msg)
    {
        if(msg != null)
        {
            // 统计显示字符转，防止实际转义文字过多导致错误结果
            int len = 0;
            for(int i = 0; i < msg.Count; i++)
            {
                len += msg[i].GetDisplayText().Length;
            }
            // 屏蔽短的消息
            if (len < m_worldChnMsgLimitLenght)
                return;

            uint hash = Common.StringHashGen.DefaultHashString(GetTransferContent(msg));
            MsgStatistics stat = null;
            if (!m_msgSta.TryGetValue(hash, out stat))
            {
                stat = new MsgStatistics();
                stat.m_hash = hash;
                stat.m_count = 0;
                m_msgSta.Add(hash, stat);
            }
            stat.m_count++;
            if (stat.m_count >= m_worldChnMsgRepeatLimit)
            {
                m_worldChnMsgLimitTimer = m_worldChnMsgInternalMax;
                m_sendInternal = m_worldChnMsgInternalStep;
            }
            m_lastSendTime = Time.time;
        }
    }

    /// <summary>
    /// Replays messages parked by the static Message method before this panel existed.
    /// </summary>
    void CheckCachedMsg()
    {
        for(int i = 0; i < s_cache.Count; i++)
        {
            ShowMessage(s_cache[i].m_channel, s_cache[i].m_info);
        }
        s_cache.Clear();
    }

    /// <summary>
    /// After warm-up, this ends the penalty when its timer runs out, clears the counts every
    /// m_worldChnMsgStaReset seconds, draws the next queued message and services voice work.
    /// </summary>
    void Update()
    {
        PromptUpdate();

        if (Time.frameCount - m_initFrame < 100)
            return;

        if (m_worldChnMsgLimitTimer > 0)
        {
            m_worldChnMsgLimitTimer -= Time.deltaTime;
            if (m_worldChnMsgLimitTimer <= 0)
            {
                m_sendInternal = 0;
                m_msgSta.Clear();
            }
        }

        m_worldChnMsgStaResetTimer -= Time.deltaTime;
        if(m_worldChnMsgStaResetTimer < 0)
        {
            m_worldChnMsgStaResetTimer = m_worldChnMsgStaReset;
            m_msgSta.Clear();
        }

        CheckCachedMessage();
        CheckAudioCache();
    }

    /// <summary>
    /// Starts at most one display coroutine; the next message waits for m_msgProcessing to clear.
    /// The coroutine runs on Common.Root.coro rather than on this component.
    /// </summary>
    void CheckCachedMessage()
    {
        if (m_bLocked)
            return;

        if (m_cachedMsgs.Count == 0)
            return;

        if (m_msgProcessing)
            return;
        GS2U_Chatinfo msg = m_cachedMsgs[0];
        m_cachedMsgs.RemoveAt(0);
        Common.Root.coro.StartCoroutine(ShowMessageCoroutine(msg));
    }

    /// <summary>
    /// Expands a system message that consists of one Team node. param1 holds 'roleID_teamName' (for
    /// example, '42_Foo' gives role 42 and name 'Foo'), param2 an identifier and param3 the map ID.
    /// A TextEx description and then a PlayerEx link are inserted at the front, so the order
    /// becomes PlayerEx, TextEx, Team. The result is always true.
    /// </summary>
    bool CheckQuickTeam(int chn, List<CNode> msg)
    {
        if(chn == (int)ChatChannel.SYSTEM
            && msg != null
            && msg.Count == 1
            && msg[0].m_type == (sbyte)TNodeType.Team)
        {
            string identifier = msg[0].m_param2;
            int mapID = 0;
            if (!int.TryParse(msg[0].m_param3, out mapID))
            {
                LogUploader.LogHandler("parse mapid failed" + msg[0].m_param3, StackTraceUtility.ExtractStackTrace(), LogType.Exception);
            }
            ulong roleID = 0;
            string teamName = string.Empty;
            int pos = msg[0].m_param1.IndexOf('_');
            if (pos > 0)
            {
                string roleIDStr = msg[0].m_param1.Substring(0, pos);
                ulong.TryParse(roleIDStr, out roleID);
                teamName = msg[0].m_param1.Substring(pos + 1);
            }
            CNode node = CNode.Create();
            node.m_type = (sbyte)TNodeType.TextEx;
            node.m_param1 = GetQuickTeamDesc(mapID);
            msg.Insert(0, node);
            node = CNode.Create();
            node.m_type = (sbyte)TNodeType.PlayerEx;
            node.m_param1 = teamName;
            node.m_param2 = roleID.ToString();
            node.m_param3 = identifier;
            msg.Insert(0, node);
        }
        return true;
    }

    /// <summary>
    /// Removes the first photo marker that SendToServer appended and reports whether it was there,
    /// so PlayerNode can put a marker before the sender's name instead.
    /// </summary>
    bool CheckPhoto(List<CNode> msg)
    {
        if(msg != null)
        {
            CNode node = msg.Find((CNode n) => {
                return n.m_type == (sbyte)TNodeType.ImageEx;
            });
            if(node != null)
            {
                msg.Remove(node);
                node.Release();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Removes the sender's colour node and returns its colour, or null when there is none.
    /// </summary>
    bool CheckTextColor(List<CNode> msg, out string color)
    {
        if (msg != null)
        {
            CNode node = msg.Find((CNode n) => {
                return n.m_type == (sbyte)TNodeType.SenderColor;
            });
            if (node != null)
            {
                msg.Remove(node);
                node.Release();
                color = node.m_param1;
                return true;
            }
        }
        color = null;
        return false;
    }

    /// <summary>
    /// The badge counts only while the window is Small.
    /// </summary>
    void OnRecvOnePrivateMsg()
    {
        if (m_winType == TWindowType.Small)    // 只有小窗口才有红点标志
        {
            m_privateMsgCount++;
            OnResetPrivateInfo();
        }
    }

    /// <summary>
    /// Display pipeline for one message. Blacklisted senders are skipped. The content is parsed
    /// into nodes, the photo and colour markers are taken out and team links are expanded; except
    /// for system messages, a RecordRef copy is stored under ik for copying. Audio nodes supply the
    /// clip lengths used later by downloads. The player's own world messages, echoed back by the
    /// server, feed MessageStatistics. Sender nodes and a ChannelEx node are prepended, then the
    /// message is drawn one view per frame and its nodes are released.
    /// </summary>
    IEnumerator ShowMessageCoroutine(GS2U_Chatinfo msg)
    {
        m_msgProcessing = true;
        if (!Singleton<FriendsManager>.Instance.IsInBlack(msg.m_senderID))
        {
            PelnoTra.LocalPlayer lp = WorldState.activeScene != null ? WorldState.activeScene.GetLocalPlayer() : null;
            ulong lpCode = (ulong)(lp != null ? lp.props.GetBaseProp<ulong>(RolebaseAttribute.Code) : 0);
            ulong playerCode = msg.m_senderCode;
            // Only private messages from someone else raise the badge.
            if (msg.m_channel == (sbyte)ChatChannel.PRIVATE
                && msg.m_senderCode != lpCode)
            {
                OnRecvOnePrivateMsg();
            }
            List<CNode> nodes = HTMLUtilities.ParseContent(msg.m_content);
            bool hasPhoto = CheckPhoto(nodes);
            string textColor = null;
            bool hasColor = CheckTextColor(nodes, out textColor);
            CheckQuickTeam(msg.m_channel, nodes);
            uint ik = (uint)(Time.time * 100);
            if (msg.m_channel != (sbyte)ChatChannel.SYSTEM)
                m_record.Add(ik, new RecordRef(nodes));
            
            for (int i = 0; i < nodes.Count; i++)
            {
                CNode node = nodes[i];
                if (node.m_type == (sbyte)TNodeType.Audio)
                {
                    ulong code = 0;
                    uint key = 0;
                    float len = 0;
                    if (uint.TryParse(node.m_param1, out key) && ulong.TryParse(node.m_param3, out code) && float.TryParse(node.m_param2, out len))
                    {
                        string strKey = string.Format("{0}_{1}", code, key);
                        m_recvsLen[strKey] = len;
                    }
                }
            }
            if(playerCode == lpCode 
                && msg.m_channel == (sbyte)ChatChannel.WORLD)
            {
                MessageStatistics(nodes);
            }
            string pname = msg.m_senderName;
            ulong pid = msg.m_senderID;
            ulong pcode = msg.m_senderCode;
            // For the player's own private message, the leading Receiver node names the other
            // party, so the header shows who it was sent to.
            if (msg.m_channel == (sbyte)ChatChannel.PRIVATE
                && nodes.Count > 0
                && nodes[0].m_type == (sbyte)TNodeType.Receiver
                && lpCode == playerCode)
            {
                ulong.TryParse(nodes[0].m_param2, out pid);
                ulong.TryParse(nodes[0].m_param3, out pcode);
                playerCode = pcode;
                pname = nodes[0].m_param1;
            }
            // owner player info
            List<CNode> head = PlayerNode(msg.m_senderID, m_lpID, pid, pname, pcode, (ChatChannel)msg.m_channel, hasPhoto);
            nodes.InsertRange(0, head);
            // channel info
            CNode channelInfo = ChannelNode(msg, ik);
            nodes.Insert(0, channelInfo);
            // set code
            for (int i = 0; i < nodes.Count; i++)
            {
                // Every node carries the sender's code, or the receiver's for own private
                // messages. Clicks on items and players use it.
                nodes[i].m_ownerCode = playerCode;
            }
            yield return new WaitForEndOfFrame();
            // CONSOLE messages have no channel view. Other channels go to their own view, then to
            // m_html[0] and then to the small window.
            if(msg.m_channel != (sbyte)ChatChannel.CONSOLE)
            {
                AddMsg(nodes, m_html[msg.m_channel].maxLineWidth, m_html[msg.m_channel], ik, textColor);
            }
            yield return new WaitForEndOfFrame();
            AddMsg(nodes, m_html[0].maxLineWidth, m_html[0], ik, textColor);

            yield return new WaitForEndOfFrame();
            AddMsg(nodes, m_htmlS.maxLineWidth, m_htmlS, ik, textColor);
            if(msg.m_channel == (sbyte)ChatChannel.LABA)
            {
                yield return new WaitForEndOfFrame();
                OnRecvLaba(nodes, msg.m_channel, msg.m_senderID, playerCode, textColor);
            }

            // Releases the references taken by parsing; the RecordRef holds its own.
            for (int i = 0; i < nodes.Count; i++)
            {
                nodes[i].Release();
            }
        }
        else
        {
            UnityEngine.Debug.Log("Ignore msg from blacklist" + msg.m_content);
        }
        m_msgProcessing = false;
    }

    /// <summary>
    /// Clickable channel tag: param1 is the channel value and param2 the ik record key used by
    /// CopyMessage.
    /// </summary>
    CNode ChannelNode(Network.Messages.GS2U_Chatinfo msg, uint key)
    {
        CNode channelInfo = CNode.Create();
        channelInfo.m_type = (sbyte)TNodeType.ChannelEx;
        channelInfo.m_param1 = msg.m_channel.ToString();
        channelInfo.m_param2 = key.ToString();
        return channelInfo;
    }

    /// <summary>
    /// Builds the header nodes. WORLD, TEAM, CLIQUE and LABA messages get an optional photo marker
    /// and a Player link with name and ID when the name is not empty. Private messages use the sent
    /// or received text, which must contain '{0}'. The parts before and after it are coloured with
    /// the player colour minus its first character and wrap a PlayerEx link carrying code and ID.
    /// Other channels get no header.
    /// </summary>
    List<CNode> PlayerNode(ulong senderID, ulong selfID, ulong playerID, string playerName, ulong playerCode, ChatChannel ch, bool hasPhoto)
    {
        List<CNode> nodeLst = new List<CNode>();
        switch(ch)
        {
            case ChatChannel.WORLD:
            case ChatChannel.TEAM:
            case ChatChannel.CLIQUE:
            case ChatChannel.LABA:
                if(playerName.Length > 0)
                {
                    if (hasPhoto)
                    {
                        nodeLst.Add(GetPhotoFlagNode());
                    }
                    CNode node = CNode.Create();
                    node.m_type = (sbyte)TNodeType.Player;
                    node.m_param1 = playerName;
                    node.m_param2 = playerID.ToString();
                    nodeLst.Add(node);
                }
                break;
            case ChatChannel.PRIVATE:
                string text = string.Empty;
                if (selfID == senderID)
                {
                    text = Singleton<TextManager>.Instance.GetText(TextDef.Private_System_Sent);
                }
                else
                {
                    text = Singleton<TextManager>.Instance.GetText(TextDef.Private_System_Received);
                }
                string pattern = @"{0}";
                int pos = text.IndexOf(pattern);
                string prefix = text.Substring(0, pos);
                string suffix = text.Substring(pos + pattern.Length);
                string color = HTMLUtilities.GetColorByRRGGBB(HTMLUtilities.TLabelType.Player);
                color = color.Substring(1);
                CNode tt = CNode.Create();
                tt.m_type = (sbyte)TNodeType.Text;
                tt.m_param1 = string.Format("[{0}]{1}[-]", color, prefix);
                nodeLst.Add(tt);
                if (hasPhoto)
                {
                    nodeLst.Add(GetPhotoFlagNode());
                }
                CNode node1 = CNode.Create();
                node1.m_type = (sbyte)TNodeType.PlayerEx;
                node1.m_param1 = playerName;
                node1.m_param2 = playerCode.ToString();
                node1.m_param3 = playerID.ToString();
                nodeLst.Add(node1);
                tt = CNode.Create();
                tt.m_type = (sbyte)TNodeType.Text;
                tt.m_param1 = string.Format("[{0}]{1}[-]", color, suffix);
                nodeLst.Add(tt);
                break;
        }
        return nodeLst;
    }

    /// <summary>
    /// Draws one message into a view. If the view's last line was visible before drawing, or the
    /// view had no lines, the scroll view is reset afterwards so it follows new messages; otherwise
    /// the reader's position is kept. The small view uses the small drawing mode unless the large
    /// window is open. Each draw raises the record's count, then CheckMax trims old lines.
    /// </summary>
    void AddMsg(List<CNode> content, int maxWidth, CNGUIHTML html, uint ik, string textColor)
    {
        if(html != null)
        {
            Transform parent = html.transform;
            UIPanel panel = parent.GetComponentInParent<UIPanel>();
            Transform lastChild = parent.childCount > 0 ? parent.GetChild(parent.childCount - 1) : null;
            UIWidget lastW = (lastChild != null && lastChild.childCount > 0) ? lastChild.GetChild(0).GetComponent<UIWidget>() : null;
            bool before = panel != null && lastW != null ? panel.IsVisible(lastW) : true;
            float offset = 0;
            m_htmlOffy.TryGetValue(html, out offset);
            bool small = html == m_htmlS && m_winType != TWindowType.Large && m_smallWinPanel != null;
            float extraH = HTMLUtilities.Draw(parent, content, maxWidth, offset, OnClickContent, small, m_winType == TWindowType.Small, textColor);
            RecordRef rr = null;
            if(m_record.TryGetValue(ik, out rr))
            {
                rr.count++;
            }
            m_htmlOffy[html] = extraH;
            UIScrollView scroll = parent.GetComponentInParent<UIScrollView>();
            CheckMax(parent, scroll, panel);
            if (before && scroll != null)
            {
                scroll.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Keeps at most KMaxMsg lines per view. With 53 lines and the default of 50, the 3 oldest are
    /// taken apart: nodes attached to their listeners are released, their widgets go back to
    /// CNodeCache, and the line object itself is handed back. If any removed widget was visible,
    /// the scroll view is reset with a Top pivot, which is then restored.
    /// </summary>
    void CheckMax(Transform parent, UIScrollView scroll, UIPanel panel)
    {
        if(parent.childCount > KMaxMsg)
        {
            int childCount = parent.childCount;
            int start = childCount - KMaxMsg;
            Transform child = parent;
            List<GameObject> enCache = null;
            for (int i = 0; i < childCount; i++)
            {
                GameObject go = child.GetChild(i).gameObject;
                if (go != null && i < start)
                {
                    if(enCache == null)
                    {
                        m_enCacheList.Clear();
                        enCache = m_enCacheList;
                    }
                    enCache.Add(go);
                }
            }

            if(enCache != null)
            {
                bool visible = false;
                for (int i = 0; i < enCache.Count; i++)
                {
                    GameObject go = enCache[i];
                    while (go.transform.childCount > 0)
                    {
                        Transform contentT = go.transform.GetChild(0);
                        UIEventListener lis = contentT.GetComponent<UIEventListener>();
                        if (lis != null)
                        {
                            CNode node = (CNode)lis.parameter;
                            if (node != null)
                            {
                                node.Release();
                            }
                            lis.parameter = null;
                        }
                        UIWidget wd= contentT.GetComponent<UIWidget>();
                        visible |= panel != null && wd != null ? panel.IsVisible(wd) : false;
                        CNodeCache.GiveBack(contentT.gameObject);
                    }
                    CNodeCache.GiveBackLinkBridge(go);
                }

                if(enCache.Count > 0)
                {
                    if (visible && scroll != null)
                    {
                        UIWidget.Pivot tmpPivot = scroll.contentPivot;
                        scroll.contentPivot = UIWidget.Pivot.Top;
                        scroll.ResetPosition();
                        scroll.contentPivot = tmpPivot;
                    }
                }
                enCache.Clear();
            }
        }
    }

    /// <summary>
    /// Rebuilds the input text from the segments, keeping the field and m_chatContent in step.
    /// </summary>
    void ResetInputValue()
    {
        StringBuilder value = StringUtils.newStringBuilder;
        for (int i = 0; i < m_chatContent.Count; i++)
        {
            value.Append(m_chatContent[i].GetDisplayText());
        }
        m_input.value = value.ToString();
    }

    /// <summary>
    /// Skips a message whose wire text equals one already in history. When history is full, the
    /// oldest list is removed, emptied and reused for the new entry at the end. Receiver nodes are
    /// left out, and each kept node is retained because SendToServer releases the draft's nodes
    /// after sending.
    /// </summary>
    void AddMsgToHistory(List<CNode> msg)
    {
        if (msg != null)
        {
            string s1 = GetTransferContent(msg);
            int count = m_history.Count;
            for (int i = 0; i < count; ++i)
            {
                string s2 = GetTransferContent(m_history[i]);
                if (s1.Equals(s2))
                {
                    return;
                }
            }

            bool remove = false;
            List<CNode> content = null;
            if (count < KMaxHistoryMsg)
            {
                content = new List<CNode>();
                remove = false;
            }
            else
            {
                content = m_history[0];
                content.Clear();
                m_history.RemoveAt(0);
                remove = true;
            }

            for (int i = 0; i < msg.Count; ++i)
            {
                if(msg[i].m_type == (sbyte)TNodeType.Receiver)
                {
                    continue;
                }

                if(msg[i].m_param1.Length == 0)
                {
                    ULogFile.sharedInstance.LogError("error" + i);
                }
                msg[i].Retain();
                content.Add(msg[i]);
            }
            m_history.Add(content);
            // update history
            UpdateHistoryUI(remove);
        }
    }

    /// <summary>
    /// Mirrors m_history in the insert panel's grid. When the oldest entry was dropped, the first
    /// row is destroyed and the rest are renamed and given parameters one lower, matching the
    /// shifted list. A row for the newest entry is then added with parameter Count - 1.
    /// </summary>
    void UpdateHistoryUI(bool isRemoveEarliest)
    {
        Transform container = m_windowG.transform.FindChild("InsertPanel/Anchor/HistoryPanel/Child");
        UIGrid grid = container != null ? container.GetComponent<UIGrid>() : null;
        if(grid != null)
        {
            UnityEngine.GameObject go;
            UIEventListener lis;
            if(isRemoveEarliest)
            {
                // update
                for (int i = 0; i < container.childCount; i++)
                {
                    go = container.GetChild(i).gameObject;
                    if (i == 0)
                    {
                        // Destroy takes effect later, so the loop still sees the destroyed row at
                        // index 0.
                        UnityEngine.GameObject.Destroy(go);
                    }
                    else
                    {
                        go.name = "history_" + i;
                        lis = go.GetComponent<UIEventListener>();
                        if (lis != null)
                        {
                            lis.parameter = (int)i - 1;
                        }
                    }
                }
            }
            go = NGUITools.AddChild(container.gameObject);
            go.name = "history_" + m_history.Count;
            UISprite bg = go.AddComponent<UISprite>();
            UIResourPath.SetAllSprite(ResourceType.Public, bg, "List_panel_2");
            bg.type = UISprite.Type.Sliced;
            bg.width = (int)grid.cellWidth;
            bg.height = (int)grid.cellHeight-2;
            bg.autoResizeBoxCollider = true;
            BoxCollider box = go.AddComponent<BoxCollider>();
            box.size = new Vector3(bg.width, bg.height);
            lis = UIEventListener.Get(go);
            lis.onClick += OnPickHistory;
            lis.parameter = (int)(m_history.Count - 1);
            grid.repositionNow = true;

            UnityEngine.GameObject widget = NGUITools.AddChild(go);
            widget.name = "text";
            UILabel lb = widget.AddComponent<UILabel>();
            UIResourPath.SetNormalFont(lb, FontStyle.Normal);
            lb.overflowMethod = UILabel.Overflow.ResizeFreely;
            lb.depth = bg.depth + 1;
            List<CNode> tmp = m_history[m_history.Count - 1];
            StringBuilder content = StringUtils.newStringBuilder;
            for (int i = 0; i < tmp.Count; ++i)
            {
                if (tmp[i].m_param1.Length == 0)
                {
                    ULogFile.sharedInstance.LogError("error" + i);
                }
                content.Append(tmp[i].GetDisplayText());
            }
            string replaceDisplay = content.ToString().Replace("\n", "<br>").Replace("\r", "<br>");    // 把换行替换掉
            for (int i = 0; i < replaceDisplay.Length; ++i)
            {
                // Characters are added while the label, which resizes freely, stays more than 50
                // units narrower than the cell. Once it no longer does, '...' ends the text.
                if (lb.width + 50 < grid.cellWidth)
                {
                    lb.text += (replaceDisplay[i].ToString());
                }
                else
                {
                    lb.text += "...";
                    break;
                }
            }

            go.AddComponent<UIDragScrollView>();
            UIScrollView scroll = container.parent.GetComponent<UIScrollView>();
            if (scroll != null && scroll.gameObject.activeSelf)
            {
                scroll.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Counts the nodes whose type bit is set in mask. Bit 0 of the mask acts as a wildcard: if it
    /// is set, every node counts.
    /// </summary>
    int GetChatNodeCount(List<CNode> msgs, int mask)
    {
        int count = 0;
        int value = 1;
        for(int i = 0; i < msgs.Count; i++)
        {
            int t = 1 << msgs[i].m_type;
            if((mask & value) != 0 || (mask & t) != 0)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Counts Item and Equipment nodes, which are checked against KMaxInsertItems.
    /// </summary>
    int GetObjectCount(List<CNode> msgs)
    {
        int mask = 1 << (int)TNodeType.Item
                   | 1 << (int)TNodeType.Equipment;
        return GetChatNodeCount(msgs, mask);
    }

    #region input validate
    /// <summary>
    /// Shows the too-long warning at most once every 3 seconds.
    /// </summary>
    void InputMoreThanValidChar(int max)
    {
        if(Time.time - m_lastMaxWorldTipsTime > 3)
        {
            m_lastMaxWorldTipsTime = Time.time;
            string text = Singleton<TextManager>.Instance.GetText(TextDef.Chat_Max_word_limit);
            text = string.Format(text, max);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, text, null, null, 0, MsgPriority.Low, true);
        }
    }
    /// <summary>
    /// The limit depends on the channel: m_labaWorldLimit for horn, KMaxCharPrivate for private,
    /// KMaxChar otherwise. add is room reserved for content about to be inserted; adding a face on
    /// the world channel with the default 50 checks the current text against the range 0 to 47.
    /// </summary>
    bool ValidInputLenght(int add)
    {
        string value = m_input.value;
        int max = KMaxChar;
        if(m_chanel == ChatChannel.LABA)
        {
            max = m_labaWorldLimit;
        }
        else if(m_chanel == ChatChannel.PRIVATE)
        {
            max = KMaxCharPrivate;
        }
        else
        {
            max = KMaxChar;
        }

        if (!StringUtils.ValidStringLength(ref value, 0, max - add))
        {
            InputMoreThanValidChar(max);
            return false;
        }
        return true;
    }

    void InputItemsCountError()
    {
        string text = Singleton<TextManager>.Instance.GetText(TextDef.Chat_items_count_limit);
        text = string.Format(text, KMaxInsertItems);
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, text, null, null, 0, MsgPriority.Low, true);
    }
    #endregion

    /// <summary>
    /// Wraps text in a local message for display only; it is not sent.
    /// </summary>
    GS2U_Chatinfo GenerateMsg(string notify, ChatChannel channel = ChatChannel.SYSTEM)
    {
        CNode node = CNode.Create();
        node.m_type = (sbyte)TNodeType.Text;
        node.m_param1 = notify;
        Network.Messages.GS2U_Chatinfo chatInfo = new GS2U_Chatinfo();
        chatInfo.m_channel = (sbyte)channel;
        chatInfo.m_content = node.GetTransferText();
        chatInfo.m_senderName = string.Empty;
        chatInfo.m_senderVip = 0;
        return chatInfo;
    }

    //! 写在队列的第一个
    void ShowMessageFirst(string notify, ChatChannel channel = ChatChannel.SYSTEM)
    {
        GS2U_Chatinfo msg = GenerateMsg(notify, channel);
        // OnLock uses this when unlocking, so the notice is drawn before the messages that piled
        // up while locked.
        m_cachedMsgs.Insert(0, msg);
    }
    //! 立即显示
    void ShowMessageImmediately(string notify, ChatChannel channel = ChatChannel.SYSTEM)
    {
        GS2U_Chatinfo msg = GenerateMsg(notify, channel);
        // Bypasses the queue, the lock and the one-at-a-time flag. OnLock calls it just before
        // setting m_bLocked, when the queue is about to stop.
        StartCoroutine(ShowMessageCoroutine(msg));
    }
    
    /// <summary>
    /// Queues a system tip, subject to the SYSTEM channel switch.
    /// </summary>
    void ShowSystemTip(string notify)
    {
        ShowMessage(GenerateMsg(notify, ChatChannel.SYSTEM));
    }

    /// <summary>
    /// Echoes the text on the CONSOLE channel, which ignores the channel switches. If the text
    /// begins with '$cmd', the flag and the one character after it are cut off and the rest is
    /// emitted as a command, so '$cmd foo' gives 'foo'.
    /// </summary>
    void ShowConsole(CNode node)
    {
        if (node != null)
        {
            GS2U_Chatinfo msg = new GS2U_Chatinfo();
            msg.m_channel = (sbyte)ChatChannel.CONSOLE;
            msg.m_content = node.GetTransferText();
            msg.m_senderName = string.Empty;
            msg.m_senderVip = 0;
            ShowMessage(msg);
            string strTxt = node.GetDisplayText();

            if (strTxt.IndexOf(KCmdFlag) == 0)
            {
                strTxt = strTxt.Substring(KCmdFlag.Length + 1, strTxt.Length - KCmdFlag.Length - 1);
                Game.Sig.Cmd.emit_Command(strTxt);
            }
        }
    }

    /// <summary>
    /// Used to replay text parked in s_cache; m_chanel is set for the call and restored afterwards.
    /// </summary>
    void ShowMessage(ChatChannel channel, string notify)
    {
        CNode node = CNode.Create();
        node.m_type = (sbyte)TNodeType.Text;
        node.m_param1 = notify;
        Network.Messages.GS2U_Chatinfo chatInfo = new GS2U_Chatinfo();
        chatInfo.m_channel = (sbyte)channel;
        chatInfo.m_content = node.GetTransferText();
        chatInfo.m_senderName = string.Empty;
        chatInfo.m_senderVip = 0;
        ChatChannel save = m_chanel;
        m_chanel = channel;
        ShowMessage(chatInfo);
        m_chanel = save;
    }

    /// <summary>
    /// Opens the requested window if it differs from the current one: Small or Large both open the
    /// large window, and Middle expands a Small window. The draft is replaced by a single Receiver
    /// node for the target, and the popup's value is set to 1.
    /// </summary>
    void OnChatPrivate(ulong playerID, ulong playerCode, string sendName, TWindowType win)
    {
        if(m_chPopup != null)
        {
            m_chPopup.value = 1;
        }
        if (win != m_winType)
        {
            if (win == TWindowType.Small || win == TWindowType.Large)
            {
                OpenWindowG();
            }
            else if (m_winType == TWindowType.Small)
            {
                OnClickMore();
            }
        }
        m_chanel = ChatChannel.PRIVATE;
        m_receiverName = sendName;
        m_receiverID = playerID;
        m_receiverCode = playerCode;
        m_chatContent.Clear();
        CNode node = CNode.Create();
        node.m_type = (sbyte)TNodeType.Receiver;
        node.m_param1 = m_receiverName;
        node.m_param2 = m_receiverID.ToString();
        node.m_param3 = m_receiverCode.ToString();
        m_chatContent.Add(node);
        ResetInputValue();
    }

    /// <summary>
    /// Pins the small view's content to the bottom and resets its position.
    /// </summary>
    void RepositionSmallWindowScroll()
    {
        UIScrollView scroll = m_htmlS.transform.parent.parent.GetComponent<UIScrollView>();
        if (scroll != null)
        {
            scroll.contentPivot = UIWidget.Pivot.Bottom;
            scroll.ResetPosition();
        }
    }

    /// <summary>
    /// In Middle, line colliders are enabled only for lines inside the clip area, and the
    /// background becomes draggable with its collider matched to the sprite height. In Small, all
    /// of them are disabled.
    /// </summary>
    void ResetSmallWindowEvent()
    {
        bool enable = m_winType == TWindowType.Middle;
        Transform chatPanelT = m_windowS.transform.FindChild("Chat-Panel");
        UIPanel chatPanel = chatPanelT.GetComponent<UIPanel>();

        // 只有显示出内容，开放事件
        if (m_htmlS && chatPanel)
        {
            for (int i = 0; i < m_htmlS.transform.childCount; i++)
            {
                Transform child = m_htmlS.transform.GetChild(i);
                for (int j = 0; j < child.childCount; j++)
                {
                    Transform content = child.GetChild(j);
                    BoxCollider bc = content.GetComponent<BoxCollider>();
                    UIWidget wd = content.GetComponent<UIWidget>();
                    if (bc && wd)
                    {
                        bc.enabled = enable && chatPanel.IsVisible(wd);
                    }
                }
            }
        }

        // background
        Transform bgT = m_windowS.transform.FindChild("Sprite");
        UIDragScrollView lis = bgT.GetComponent<UIDragScrollView>();
        BoxCollider bgBC = bgT.GetComponent<BoxCollider>();
        UISprite bgSP = bgT.GetComponent<UISprite>();
        if (lis && bgBC && bgSP)
        {
            lis.enabled = enable;
            bgBC.enabled = enable;
            bgBC.size = new Vector3(bgBC.size.x, bgSP.height);
        }
    }

    /// <summary>
    /// While the large window is open, a collider twice the screen size in UI units sits on it and
    /// covers the area behind the window. It is removed when the window closes.
    /// </summary>
    void SetMonopolize(bool isMonopolize)
    {
        m_bIsMonopolize = isMonopolize;
        BoxCollider collider = m_windowG.GetComponent<BoxCollider>();
        if (m_bIsMonopolize)
        {
            if(collider == null)
            {
                collider = m_windowG.AddComponent<BoxCollider>();
            }
            float pixelSize = UIRoot.GetPixelSizeAdjustment(m_windowG);
            collider.size = new Vector3(Screen.width * pixelSize * 2, Screen.height * pixelSize * 2);
        }
        else if(collider != null)
        {
            Destroy(collider);
        }
    }

    List<List<CNode>> history { get { return m_history; } }

    /// <summary>
    /// Turns chat errors into a system message. Reasons without a text, such as being chat-locked
    /// or below the world level, show nothing.
    /// </summary>
    void OnRecv_ChatError(GS2U_ChatErrorResult msg)
    {
        string tip = string.Empty;
        switch (msg.m_reason)
        {
            case (sbyte)ChatErrorReason.CER_BeChatLocked:
                break;
            case (sbyte)ChatErrorReason.CER_BlackList:
            case (sbyte)ChatErrorReason.CER_Invalidplayer:
                tip = TextManager.GetText_S(TextDef.Chat_ban_private);
                break;
            case (sbyte)ChatErrorReason.CER_NoInWorld:
                tip = TextManager.GetText_S(TextDef.Chat_in_world);
                break;
            case (sbyte)ChatErrorReason.CER_WorldLevel:
                break;
            case (sbyte)ChatErrorReason.CER_11:
                break;
            case (sbyte)ChatErrorReason.CER_15:
                tip = TextManager.GetText_S(TextDef.Chat_need_team);
                break;
            case (sbyte)ChatErrorReason.CER_21:
                tip = TextManager.GetText_S(TextDef.Clique_notice002);
                break;
            default:
                break;
        }

        if (tip.Length > 0)
        {
            CNode node = CNode.Create();
            node.m_type = (sbyte)TNodeType.Text;
            node.m_param1 = tip;
            GS2U_Chatinfo msgInfo = new GS2U_Chatinfo();
            msgInfo.m_channel = (sbyte)ChatChannel.SYSTEM;
            msgInfo.m_content = node.GetTransferText();
            ShowMessage(msgInfo);
        }
    }

    bool IsCommond()
    {
        //! 用中文输入法输入的指令数是奇数，干扰了下面的判断，临时改到这里判断
        if ((m_chatContent != null)
            && (m_chatContent.Count == 1)
            && (m_chatContent[0].m_type == (int)TNodeType.Text)
            && (m_chatContent[0].m_param1.IndexOf('&') == 0)
            && (m_chatContent[0].m_param1.Length < 20)
            )
        {
            // Counts as a command: a single text segment that starts with '&' and is shorter than
            // 20 characters. IsValid lets it skip the world and horn checks.
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks in this order: length, for every channel; then, for WORLD and LABA only, the command
    /// shortcut, the horn level, the VIP-0 daily horn cap and the horn item in the bag (or the
    /// world level), and finally the send interval. Without a local player the level checks are
    /// skipped, but the interval still applies.
    /// </summary>
    bool IsValid()
    {
        if (!ValidInputLenght(0))
        {
            return false;
        }

        if(m_chanel == ChatChannel.WORLD
            || m_chanel == ChatChannel.LABA)
        {
            if(IsCommond())//! 有“世界”发指令的，也有“系统”发指令的
            {
                return true;
            }
            PelnoTra.LocalPlayer lp = WorldState.activeScene != null ? WorldState.activeScene.GetLocalPlayer() : null;
            if (lp != null)
            {
                if (m_chanel == ChatChannel.LABA)
                {
                    if (lp.GetProp_Level() < m_labaMinLv)
                    {
                        string tip = TextManager.GetText_S(TextDef.Chat_laba_4_role);
                        tip = string.Format(tip, m_labaMinLv);
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip, null, null, 0, MsgPriority.Low, true);
                        return false;
                    }
                    uint labaUse = Singleton<DailyManager>.Instance.GetValue(DailyType.ChatLabaSendCount);
                    int vip = Singleton<VipManager>.Instance.VipLevel;
                    if (vip == 0 && labaUse >= m_labaUseTimeLimit)
                    {
                        string tip = TextManager.GetText_S(TextDef.Chat_laba_send_limit);
                        tip = string.Format(tip, m_labaUseTimeLimit);
                        ShowSystemTip(tip);
                        return false;
                    }
                    
                    // Without a horn item, outside cross-server maps a dialog offers to buy one
                    // through the shop detail panel; inside them only a notice is shown. Sending
                    // is refused either way.
                    int cnt = Singleton<Goods.BackpackInfoManager>.Instance.GetItemCountInBag(m_labaItemID);
                    if(cnt <= 0)
                    {
                        PelnoTra.Scene scene = WorldState.activeScene;
                        Database.Mapsetting cfg = scene != null ? Database.Mapsetting.Get(scene.mapId) : null;
                        if (!Database.MapUtil.MapIsInCross(cfg))                        
                        {
                            ButtonInformation btn1 = new ButtonInformation();
                            ButtonInformation btn2 = new ButtonInformation();
                            btn1.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
                            btn2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
                            btn1.buttonDelegate = (UnityEngine.GameObject o) =>
                            {
                                Network.Messages.MallInfo mallInfo = new Network.Messages.MallInfo();
                                mallInfo.m_itemid = (uint)m_labaItemID;
                                mallInfo.m_gold = m_labaItemPrice;
                                mallInfo.m_leftcount = 999;
                                mallInfo.m_rebate = 100;
                                Shop.ShopDetailPanel.Open(mallInfo, OnBuyLaba);
                            };

                            string tip = TextManager.GetText_S(TextDef.Chat_laba_no_item);
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, tip, btn1, btn2, 0, MsgPriority.Low, true);
                        }
                        else
                        {
                            string tip = TextManager.GetText_S(TextDef.Chat_in_cross);
                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip, null, null, 0, MsgPriority.Low, true);
                        }
                        return false;
                    }
                }
                else if (lp.GetProp_Level() < m_worldChnLevelLimit)
                {
                    string tip = TextManager.GetText_S(TextDef.Chat_level_limit);
                    tip = string.Format(tip, m_worldChnLevelLimit);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip, null, null, 0, MsgPriority.Low, true);
                    return false;
                }
            }
            // With no penalty m_sendInternal is 0, so this does not block; during the penalty the
            // gap is m_worldChnMsgInternalStep seconds.
            if(Time.time - m_lastSendTime < m_sendInternal)
            {
                string tip = TextManager.GetText_S(TextDef.Chat_interval);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip, null, null, 0, MsgPriority.Low, true);
                return false;
            }
        }

        return true;
    }

    const string KCmdFlag = "$cmd";
    /// <summary>
    /// Sends the draft. A lone text segment starting with '$cmd' is run locally through
    /// ShowConsole. Private drafts need a leading Receiver node, and a draft holding only that node
    /// sends nothing. After IsValid, text segments pass the word filter and lose line breaks, empty
    /// ones are dropped, the draft is saved to history, the photo and colour markers are appended
    /// and the wire text is sent. Early returns keep the draft; otherwise all nodes are released,
    /// and for private chat a fresh Receiver node keeps the same target.
    /// </summary>
    void SendToServer()
    {
        if(m_chatContent.Count == 1
            && m_chatContent[0].m_type == (sbyte)TNodeType.Text
            && m_chatContent[0].m_param1.IndexOf(KCmdFlag) == 0)
        {
            ShowConsole(m_chatContent[0]);
        }
        else
        {
            if (m_chanel == ChatChannel.PRIVATE)
            {
                if (m_chatContent.Count == 0 || m_chatContent[0].m_type != (sbyte)TNodeType.Receiver)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Chat_target_null), null, null, 0, MsgPriority.Low, true);
                    return;
                }
                else if(m_chatContent.Count == 1 && m_chatContent[0].m_type == (sbyte)TNodeType.Receiver)
                {
                    return;
                }
            }

            if (!IsValid())
            {
                return;
            }

            for (int i = 0; i < m_chatContent.Count; ++i)
            {
                if (m_chatContent[i].m_type == (sbyte)TNodeType.Text)
                {
                    m_chatContent[i].m_param1 = WordFilter.ReplaceKeyWords(m_chatContent[i].m_param1, TFilterType.Chat)
                        .Replace("<br>", string.Empty).Replace("\r", string.Empty).Replace("\n", string.Empty);
                    if (m_chatContent[i].m_param1.Length == 0)
                    {
                        // Steps back so the segment that moved into this slot is checked too.
                        m_chatContent.RemoveAt(i);
                        i--;
                    }
                }
            }

            // History is saved before the markers are appended, so the markers are not stored with
            // it.
            AddMsgToHistory(m_chatContent);
            if (m_chanel != ChatChannel.PRIVATE && PersonalityPanelLogic.hasPhoto)
            {
                m_chatContent.Add(GetPhotoFlagNode());
            }
            if(!string.IsNullOrEmpty(curColor))
            {
                m_chatContent.Add(GetColorNode());
            }

            Network.Messages.U2GS_ChatInfo msg = new Network.Messages.U2GS_ChatInfo();
            msg.m_channel = (sbyte)m_chanel;
            msg.m_content = GetTransferContent(m_chatContent);

            msg.m_receiverID = m_receiverID;
            msg.m_receiverName = m_receiverName;
            Network.Networker.Instance.SendMessage(msg);
        }
        for (int i = 0; i < m_chatContent.Count; i++)
        {
            m_chatContent[i].Release();
        }
        m_chatContent.Clear();
        if (m_chanel == ChatChannel.PRIVATE && m_receiverName.Length > 0)
        {
            CNode node = CNode.Create();
            node.m_type = (sbyte)TNodeType.Receiver;
            node.m_param1 = m_receiverName;
            node.m_param2 = m_receiverID.ToString();
            node.m_param3 = m_receiverCode.ToString();
            m_chatContent.Add(node);
        }
        ResetInputValue();
    }

    /// <summary>
    /// Drops the clip reference when the panel is disabled.
    /// </summary>
    void OnDisable()
    {
        var source = Common.UnityUtils.RequireComponent<AudioSource>(this.gameObject);
        source.clip = null;
    }

    /// <summary>
    /// On quitting to login, the static message cache and all clip data are dropped.
    /// </summary>
    void OnQuitGame()
    {
        ClearCacheMessage();
        ClearAudioCache();
    }

    /// <summary>
    /// Shows the lock button when unlocked and the unlock button when locked.
    /// </summary>
    void OnChangeLockState()
    {
        GameObject btnLock = m_windowG.transform.FindChild("Input-Panel/Button-Lock").gameObject;
        if (btnLock != null)
        {
            btnLock.SetActive(!m_bLocked);
        }
        GameObject btnUnLock = m_windowG.transform.FindChild("Input-Panel/Button-UnLock").gameObject;
        if (btnUnLock != null)
        {
            btnUnLock.SetActive(m_bLocked);
        }
    }

    void OnRecvMemeryWarning()
    {
    }

    #region Event
    /// <summary>
    /// Accepts every character unchanged.
    /// </summary>
    char OnValidateInput(string text, int charIndex, char addedChar)
    {
        char next = addedChar;
        return next;
    }

    /// <summary>
    /// Submit only deselects the field; sending goes through the send buttons.
    /// </summary>
    void OnEditSubmit() // 回车事件
    {
        m_input.isSelected = false;
    }

    /// <summary>
    /// Re-parses the edited input into segments. With no segments, any text becomes one Text node;
    /// an emptied field clears the list. Otherwise each segment is matched in order from a cursor.
    /// A non-text segment still found at the cursor ends after its display text; a text segment
    /// ends where the next segment's text appears, or at the end of the field. A span that no
    /// longer matches changes one segment, after which ResetInputValue rewrites the field. Any
    /// exception is swallowed.
    /// </summary>
    void OnInputChange()
    {
        try
        {
            bool validError = false;
            if (m_chatContent.Count == 0)
            {
                if (m_input.value.Length > 0)
                {
                    CNode node = CNode.Create();
                    node.m_type = (sbyte)TNodeType.Text;
                    node.m_param1 = m_input.value;
                    m_chatContent.Add(node);
                }
            }
            else if(m_input.value.Length == 0)
            {
                m_chatContent.Clear();
            }
            else
            {
                string msg = m_input.value;
                int start = 0;
                int pos = 0;
                int end = 0;
                // Example: the segments are 'hi ' and an item whose display text is '[Sword]', and
                // the field now reads 'hi [Sword]!'. The text span ends where '[Sword]' is found
                // at 3, which matches its length. The item is found at 3 and ends at 10, so the
                // loop ends with the cursor at 10, and the '!' is appended below as a new Text
                // segment.
                for (int i = 0; i < m_chatContent.Count; i++)
                {
                    CNode node = m_chatContent[i];
                    CNode nextNode = (i + 1) >= m_chatContent.Count ? null : m_chatContent[i + 1];
                    string content = node.GetDisplayText();
                    if (node.m_type != (sbyte)TNodeType.Text
                        && start + content.Length <= msg.Length
                        && msg.Substring(start, content.Length) == content)
                    {
                        end = start + content.Length;
                    }
                    else if(nextNode == null || start + 1 >= msg.Length)
                    {
                        end = msg.Length;
                    }
                    else
                    {
                        end = msg.IndexOf(nextNode.GetDisplayText(), start + 1);
                    }

                    if(end >= 0)
                    {
                        // On a length mismatch, a text segment takes the new span, or is removed
                        // when the span is empty. A vanished non-text segment is dropped, and a
                        // dropped Receiver also clears the target and resets the popup. A non-text
                        // segment found further on gets a Text segment for the gap before it, or
                        // after it.
                        if(end - start != content.Length)
                        {
                            int next = msg.IndexOf(content, start);
                            if (node.m_type == (sbyte)TNodeType.Text)
                            {
                                node.m_param1 = msg.Substring(start, end - start);
                                if(node.m_param1.Length == 0)
                                {
                                    m_chatContent.Remove(node);
                                }
                                start = end;
                                validError = true;
                                break;
                            }
                            else if (next < 0)
                            {
                                if(node.m_type == (sbyte)TNodeType.Receiver)
                                {
                                    m_receiverID = 0;
                                    m_receiverName = string.Empty;
                                    if(m_chPopup != null)
                                    {
                                        m_chPopup.value = 0;
                                    }
                                }
                                m_chatContent.Remove(node);
                                validError = true;
                                break;
                            }
                            else
                            {
                                CNode tt = CNode.Create();
                                tt.m_type = (sbyte)TNodeType.Text;
                                if (next > start)
                                {
                                    tt.m_param1 = msg.Substring(start, next - start);
                                    m_chatContent.Insert(i, tt);
                                }
                                else if (end - next - content.Length > 0)
                                {
                                    tt.m_param1 = msg.Substring(next + content.Length, end - next - content.Length);
                                    m_chatContent.Insert(i + 1, tt);
                                }
                                validError = true;
                                break;
                            }
                        }
                        else if(node.m_type == (sbyte)TNodeType.Text)
                        {
                            node.m_param1 = msg.Substring(start, end - start);
                        }
                    }

                    start += content.Length;
                }

                // Text typed after a final non-text segment becomes a new Text segment; a final
                // Text segment has already taken the rest of the field above.
                if (!validError && start < msg.Length)
                {
                    int last = m_chatContent.Count - 1;
                    if (m_chatContent[last].m_type != (sbyte)TNodeType.Text)
                    {
                        CNode txt = CNode.Create();
                        txt.m_type = (sbyte)TNodeType.Text;
                        txt.m_param1 = msg.Substring(start);
                        m_chatContent.Add(txt);
                    }
                }
            }
            if (validError)
            {
                ResetInputValue();
            }
        }
        catch(System.Exception)
        {
        }
    }
    #endregion

    #region Event from UI
    /// <summary>
    /// Hides the badge at zero and caps the shown number at 99.
    /// </summary>
    void OnResetPrivateInfo()
    {
        if (m_privateMsgLabel)
        {
            m_privateMsgLabel.gameObject.SetActive(m_privateMsgCount > 0);
            m_privateMsgLabel.text = m_privateMsgCount > 99 ? "99" : m_privateMsgCount.ToString();
        }
    }

    /// <summary>
    /// Switches to the large window. It remembers the previous type, moves input to the large
    /// field, covers the area behind the window, clears the badge and resets the scroll view of
    /// m_html[0].
    /// </summary>
    void OpenWindowG()
    {
        if (m_winType != TWindowType.Large)
        {
            m_winPreType = m_winType;
            m_winType = TWindowType.Large;
            m_windowS.SetActive(false);
            m_windowG.SetActive(true);
            // on show window
            m_input = m_inputL;
            ResetInputValue();
            SetMonopolize(true);
            m_privateMsgCount = 0;
            OnResetPrivateInfo();
            UIScrollView scroll = m_html[0].transform.parent.GetComponent<UIScrollView>();
            if (scroll)
            {
                scroll.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Returns to the type saved by OpenWindowG, moves input to the small field and closes the
    /// settings and MutualPanel windows. Middle also re-pins the scroll and the colliders; Small
    /// clears the badge.
    /// </summary>
    void OpenWindowS()
    {
        // on show window
        m_input = m_inputM;
        ResetInputValue();
        m_winType = m_winPreType;
        m_windowS.SetActive(true);
        m_windowG.SetActive(false);
        SetMonopolize(false);
        ChatSettingPanel.Close();
        MutualPanel.Close();

        if (m_winType == TWindowType.Middle)
        {
            RepositionSmallWindowScroll();
            ResetSmallWindowEvent();
        }
        else
        {
            m_privateMsgCount = 0;
            OnResetPrivateInfo();
        }
    }

    /// <summary>
    /// The voice button inside Options is hidden in both layouts, while History and Channel show
    /// only in Middle. The grid repositions afterwards.
    /// </summary>
    void ResetWindowMiddelOptions()
    {
        Transform opt = m_windowS.transform.FindChild("Options");
        if (opt)
        {
            Transform vo = opt.FindChild("Voice");
            if (vo)
            {
                vo.gameObject.SetActive(false);
            }
            vo = opt.FindChild("History");
            if (vo)
            {
                vo.gameObject.SetActive(m_winType == TWindowType.Middle);
            }
            vo = opt.FindChild("Channel");
            if (vo)
            {
                vo.gameObject.SetActive(m_winType == TWindowType.Middle);
            }
            UIGrid grid = opt.GetComponent<UIGrid>();
            if (grid)
            {
                grid.repositionNow = true;
            }
        }
    }
    /// <summary>
    /// Toggles between Small and Middle by recomputing sizes and positions from the recorded
    /// originals. Middle is 2.9 times the original height, so 120 gives 348, and the window is
    /// raised by (348 - 120) / 2 = 114 so its bottom edge stays put. Small reuses the original size
    /// and position. The close button, Options grid, input sprite and the other children found here
    /// must exist. The change is announced through Game.Sig.Chat.
    /// </summary>
    void OnClickMore()
    {
        Vector3 sSize = new Vector3();
        Vector3 spSize = new Vector3();
        Vector3 bPos = new Vector3();
        Vector3 voPos = new Vector3();
        Vector3 ovPos = new Vector3();
        Vector3 gpPos = new Vector3();
        Vector3 winPos = new Vector3();
        Vector3 iPos = m_oriSmallInputPos;
        Vector3 crPos = m_oriSmallPanelPos;
        Vector3 jPos = Vector3.zero;

        Transform voiceTrans = m_windowS.transform.FindChild("Voice");
        Transform bcTrans = m_windowS.transform.FindChild("Ex/Button-Close");
        Transform ovTrans = m_windowS.transform.FindChild("Options");
        Transform gpTrans = m_windowS.transform.FindChild("GoodsPrompt");
        Transform scpTrans = m_windowS.transform.FindChild("Chat-Panel");
        Transform iTrans = m_windowS.transform.FindChild("Input");
        Transform saTrans = m_windowS.transform.FindChild("Chat-Panel/SAll");
        UISprite winSpTrans = m_windowS.transform.FindChild("Sprite").GetComponent<UISprite>();
        UISprite bcTrans0 = bcTrans.GetComponent<UISprite>();
        UISprite iSprite = iTrans != null ? iTrans.FindChild("Bg").GetComponent<UISprite>() : null;
        UIGrid ovUIGrid = ovTrans != null ? ovTrans.GetComponent<UIGrid>() : null;
        UIPanel cpUIPanel = scpTrans.GetComponent<UIPanel>();
        UIScrollView cpUIScrollView = scpTrans.GetComponent<UIScrollView>();
        SpringPanel cpSpring = scpTrans.GetComponent<SpringPanel>();
        if (cpSpring)
        {
            cpSpring.enabled = false;   // 防止回弹
        }
        if (m_winType == TWindowType.Small) // more
        {
            // The position is recorded on the first expansion only.
            if (m_oriSmallPos == Vector3.zero)
            {
                m_oriSmallPos = m_windowS.transform.localPosition;
            }
            m_winType = TWindowType.Middle;

            sSize.x = m_oriSmallSize.x;
            sSize.y = m_oriSmallSize.y * (3 - 0.1f);

            spSize.x = m_oriSmallPanelSize.x;
            // The clip height keeps the original border, which is the difference between
            // background and clip height, and leaves room for the input row.
            spSize.y = sSize.y - (m_oriSmallSize.y - m_oriSmallPanelSize.y) - (iSprite.height * 1);

            iPos.y = iSprite.height * 0.75f - sSize.y / 2f;
            crPos.y = iSprite.height * 0.65f;

            bPos.x = ovUIGrid.cellWidth * 0.58f - sSize.x / 2f;
            bPos.y = sSize.y / 2f - bcTrans0.height * 0.65f;

            voPos.x = voiceTrans.localPosition.x;
            voPos.y = bcTrans0.height * 0.65f - sSize.y / 2f;

            ovPos.x = ovUIGrid.cellWidth * 0.6f - sSize.x / 2f; ;
            ovPos.y = sSize.y / 2f - ovUIGrid.cellHeight * 0.75f - bcTrans0.height * 1.2f;
            gpPos.y = sSize.y / 2f + ovUIGrid.cellHeight * 0.35f - 30;

            winPos = m_oriSmallPos;
            winPos.y = (winPos.y + (sSize.y - m_oriSmallSize.y) / 2);
        }
        else if (m_winType == TWindowType.Middle) // less
        {
            m_winType = TWindowType.Small;

            sSize = m_oriSmallSize;
            spSize = m_oriSmallPanelSize;

            bPos.x = bcTrans.parent.localPosition.x;
            bPos.y = sSize.y / 2f - bcTrans0.height * 0.6f;

            voPos.x = voiceTrans.localPosition.x;
            voPos.y = bcTrans0.height * 0.6f - sSize.y / 2f;

            ovPos.x = ovUIGrid.cellWidth * 0.6f - sSize.x / 2f;
            ovPos.y = sSize.y / 2f - ovUIGrid.cellHeight * 0.45f;

            gpPos.y = sSize.y / 2f + ovUIGrid.cellHeight * 0.35f - 30;

            winPos = m_oriSmallPos;
        }

        jPos = saTrans.localPosition;
        jPos.y = -spSize.y / 2f;

        ResetWindowMiddelOptions();

        if (iTrans)
        {
            iTrans.gameObject.SetActive(m_winType == TWindowType.Middle);
        }
        if (bcTrans)
        {
            bcTrans.gameObject.SetActive(m_winType == TWindowType.Middle);
        }

        winSpTrans.width = (int)sSize.x;
        winSpTrans.height = (int)sSize.y;
        cpUIPanel.baseClipRegion = new Vector4(0, 0, spSize.x, spSize.y);
        cpUIPanel.clipOffset = Vector2.zero;
        bcTrans.parent.localPosition = bPos;
        voiceTrans.localPosition = voPos;
        ovTrans.localPosition = ovPos;
        saTrans.localPosition = jPos;
        gpTrans.localPosition = new Vector3(gpTrans.localPosition.x, gpPos.y);
        scpTrans.localPosition = crPos; //! 这个用来动态调节消息大小的
        iTrans.localPosition = iPos;
        m_windowS.transform.localPosition = new Vector3(m_windowS.transform.localPosition.x, winPos.y);

        if (m_privateMsgLabel)
        {
            m_privateMsgCount = 0;
            OnResetPrivateInfo();
            m_privateMsgLabel.transform.localPosition = new Vector3(spSize.x * 0.5f + 20, spSize.y * 0.5f + 20);
        }
        ResetSmallWindowEvent();
        // The small send button shows the first character of the channel label.
        string channel = TextManager.GetText_S(KChannelsLabelTextID[(int)m_chanel]);
        if (m_labelChannel)
        {
            m_labelChannel.text = channel.Substring(0, 1);
        }
        if (cpUIScrollView)
        {
            cpUIScrollView.ResetPosition();
        }

        // 聊天窗口尺寸发生改变
        Game.Sig.Chat.emit_WindowChanged((int)this.m_winType);
    }

    /// <summary>
    /// On pause, the current sound switch is saved and sound is muted and paused. On resume, the
    /// saved switch is restored.
    /// </summary>
    void PauseSound(bool pause)
    {
        if (pause)
        {
            m_soundSwitch = Singleton<GameSettingData>.Instance.GetSoundSwitchData();
        }
        int on = pause ? 0 : (m_soundSwitch ? 1 : 0);
        Singleton<GameSettingData>.Instance.SetSoundPlay(on);
        if (pause)
        {
            UniSoundSystem.sharedInstance.PauseAll(true);
        }
        else
        {
            UniSoundSystem.sharedInstance.UnPauseAll(false);
        }
    }

    /// <summary>
    /// Pressing starts a recording unless the cooldown is running, in which case a notice with the
    /// cooldown length is shown. Recording also needs the platform's microphone permission. The
    /// default device records up to 12 seconds at 16000 Hz without looping, and releasing the
    /// button ends the recording through EndAudio.
    /// </summary>
    void OnPressVoice(GameObject go, bool state)
    {
        if(state)
        {
            if(s_voiceCD > 0)
            {
                string tip = TextManager.GetText_S(TextDef.Audio_voice_CD);
                tip = tip + KVoiceInternal + TextManager.GetText_S(TextDef.common_second);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip, null, null, 0, MsgPriority.Low, true);
            }
            else if(PlatformHelper.DeviceSetting.hasAudioRecordPermission(string.Empty)) 
            {
                PauseSound(true);
                string[] devs = Microphone.devices;
                for(int i = 0; i < devs.Length; ++i)
                {
                    Common.ULogFile.sharedInstance.Log(devs[i]);
                }

                m_isRecording = true;
                m_audioClip = null;
                m_audioClip = Microphone.Start(string.Empty, false, KMaxVoiceLen, 16000);
                m_recordStartTime = Time.time;
                m_move = Vector2.zero;
                m_arpState = AudioRecordPanel.Open(KMaxVoiceLen);
            }
        }
        else
        {
            EndAudio();
        }
    }

    /// <summary>
    /// Ends an active recording. The length is clamped to 12 seconds, and anything up to 2 seconds
    /// is rejected with the record panel set to Failed. Longer clips are dropped if the drag passed
    /// the cancel distance; otherwise they are compressed and queued for upload through SendAudio.
    /// </summary>
    void EndAudio()
    {
        if (m_audioClip != null && m_isRecording)
        {
            PauseSound(false);
            Microphone.End(string.Empty);
            m_isRecording = false;
            float len = Time.time - m_recordStartTime;

            len = len > KMaxVoiceLen ? KMaxVoiceLen : len;
            if (len > KMinVoiceLen)
            {
                if (m_move.magnitude > m_voiceIconWidth)
                {
                    string tip = TextManager.GetText_S(TextDef.Chat_cancel_voice_record);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip, null, null, 0, MsgPriority.Low, true);
                }
                else
                {
                    int length = 0;
                    byte[] data = USpeakAudioClipCompressor.CompressAudioClip(m_audioClip, ref length, BandMode.Wide, 1.0f);
                    SendAudio(ref data, len);
                }
                AudioRecordPanel.Close();
            }
            else
            {
                string tip = TextManager.GetText_S(TextDef.Chat_record_too_short);
                tip = string.Format(tip, KMinVoiceLen);
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, tip, null, null, 0, MsgPriority.Low, true);
                if (m_arpState != null)
                {
                    m_arpState.state = AudioRecordPanel.TState.Failed;
                }
            }
            m_audioClip = null;
            m_arpState = null;
        }
    }

    /// <summary>
    /// Accumulates drag and shows Cancel on the record panel while the total exceeds the cancel
    /// distance.
    /// </summary>
    void OnMove(GameObject go, Vector2 delta)
    {
        if(Vector2.Distance(delta, Vector2.zero)!= 0)
        {
            m_move += delta;
            if(m_arpState != null)
            {
                m_arpState.state = m_move.magnitude > m_voiceIconWidth ? AudioRecordPanel.TState.Cancel : AudioRecordPanel.TState.Normal;
            }
        }
    }

    /// <summary>
    /// Opens the history list over the small window; the chosen entry goes through OnAddHistory.
    /// </summary>
    void OnClickHistorySW()
    {
        HistoryPanel.Open(new HistoryPanel.DelegateOnSelect(OnAddHistory), m_windowS);
    }

    /// <summary>
    /// Opens the channel list with the popup index map; the choice comes back through
    /// OnChangeChannel.
    /// </summary>
    void OnClickChannel()
    {
        ChannelPanel.Open(m_chToPopupIndex, m_chanel, new ChannelPanel.DelegateOnSelect(OnChangeChannel), m_windowS);
    }

    void OnClickSendSW()
    {
        if (m_input == null || m_input.value.Length == 0)
        {
            return;
        }
        SendToServer();
    }

    void OnSmallWindowDragFinished()
    {
        ResetSmallWindowEvent();
    }

    /// <summary>
    /// Reserves 3 characters for the face. param1 is the face prefix and param2 its frame rate.
    /// Frame-animated faces get a random value from -1 to -19 as param3; other faces get their loop
    /// setting.
    /// </summary>
    void OnPickFace(GameObject go)
    {
        if (!ValidInputLenght(3))
        {
            return;
        }

        UIEventListener lis = go.GetComponent<UIEventListener>();
        HTMLUtilities.TFace item = (HTMLUtilities.TFace)lis.parameter;
        CNode node = CNode.Create();
        node.m_type = (sbyte)TNodeType.Image;
        node.m_param1 = item.m_prefix;
        node.m_param2 = item.m_fps.ToString();
        if (item.m_type == HTMLUtilities.TFaceType.Frames)
        {
            node.m_param3 = "-" + s_rand.Next(1, 20);
        }
        else
        {
            node.m_param3 = item.loop;
        }

        m_chatContent.Add(node);
        m_input.value += node.GetDisplayText();
    }

    /// <summary>
    /// Used for items, souls and jewels; the clicked object's name holds the item ID. Insertion is
    /// refused once KMaxInsertItems objects are in the draft, or if the name's byte length would
    /// not fit.
    /// </summary>
    void OnPickItems(GameObject go)
    {
        int items = GetObjectCount(m_chatContent);
        if (items >= KMaxInsertItems)
        {
            InputItemsCountError();
            return;
        }

        uint itemId = System.Convert.ToUInt32(go.name);
        Database.Item dbItem = Database.Item.Get((int)itemId);
        if (dbItem != null && ValidInputLenght(StringUtils.ByteLength(dbItem.name)))
        {
            CNode node = CNode.Create();
            node.m_type = (sbyte)TNodeType.Item;
            node.m_param1 = dbItem.id.ToString();
            node.m_param2 = go.name;
            m_chatContent.Add(node);
            m_input.value += node.GetDisplayText();
        }
    }

    /// <summary>
    /// The clicked object's name holds the instance ID in the backpack. Only entries that are
    /// EquipInfo are accepted, and their quality travels in param3.
    /// </summary>
    void OnPickEquis(GameObject go)
    {
        int items = GetObjectCount(m_chatContent);
        if (items >= KMaxInsertItems)
        {
            InputItemsCountError();
            return;
        }

        ulong ownerID = System.Convert.ToUInt64(go.name);
        Goods.GoodsInfoBase temp = Singleton<Goods.BackpackInfoManager>.Instance.GetGoodsByUID(ownerID);
        Goods.EquipInfo eqInfo = temp as Goods.EquipInfo;   // 消耗品不能参加聊天
        Database.Equipment dbEqui = (temp != null) ? Database.Equipment.Get((int)temp.m_id) : null;
        if (dbEqui != null && eqInfo != null && ValidInputLenght(StringUtils.ByteLength(dbEqui.Name)))
        {
            CNode node = CNode.Create();
            node.m_type = (sbyte)TNodeType.Equipment;
            node.m_param1 = dbEqui.id.ToString();
            node.m_param2 = go.name;
            node.m_param3 = eqInfo.m_quality.ToString();
            m_chatContent.Add(node);

            m_input.value += node.GetDisplayText();
        }
    }

    /// <summary>
    /// Reuses the last segment when it is Text, replacing its text with the sentence; otherwise a
    /// new Text segment is added. The sentence is then appended to the field.
    /// </summary>
    void OnPickUseful(GameObject go)
    {
        string sentence = go.GetComponentInChildren<UILabel>().text;
        if (ValidInputLenght(StringUtils.ByteLength(sentence)))
        {
            CNode node = m_chatContent.Count != 0 && m_chatContent[m_chatContent.Count - 1].m_type == (sbyte)TNodeType.Text ? m_chatContent[m_chatContent.Count - 1] : null;
            if (node == null)
            {
                node = CNode.Create();
                node.m_type = (sbyte)TNodeType.Text;
                m_chatContent.Add(node);
            }
            node.m_param1 = sentence;
            m_input.value += node.GetDisplayText();
        }
    }

    /// <summary>
    /// The row's parameter is its index in m_history, which UpdateHistoryUI keeps in step.
    /// </summary>
    void OnPickHistory(GameObject go)
    {
        UIEventListener lis = go.GetComponent<UIEventListener>();
        if (lis)
        {
            int pos = (int)lis.parameter;
            if (pos >= 0 && pos < m_history.Count)
            {
                OnAddHistory(m_history[pos]);
            }
        }
    }

    /// <summary>
    /// Inserts a history entry if the combined item count stays within KMaxInsertItems and its
    /// display text fits. Text joins onto a trailing Text segment; other nodes are copied with Set,
    /// so the history keeps its own nodes.
    /// </summary>
    void OnAddHistory(List<CNode> msg)
    {
        if (msg == null)
        {
            return;
        }
        int cnt1 = GetObjectCount(m_chatContent);
        int cnt2 = GetObjectCount(msg);

        if (cnt1 + cnt2 > KMaxInsertItems)
        {
            InputItemsCountError();
        }
        else if (ValidInputLenght(StringUtils.ByteLength(GetDisplayContent(msg))))
        {
            for (int i = 0; i < msg.Count; ++i)
            {
                if (msg[i].m_type == (sbyte)TNodeType.Text
                    && m_chatContent.Count > 0
                    && m_chatContent[m_chatContent.Count - 1].m_type == (sbyte)TNodeType.Text)
                {
                    m_chatContent[m_chatContent.Count - 1].m_param1 += msg[i].m_param1;
                    continue;
                }
                CNode node = CNode.Create();
                node.Set(msg[i]);
                m_chatContent.Add(node);
            }
            ResetInputValue();
        }
    }

    /// <summary>
    /// Inserts the local player's position as '[x,z]' in whole numbers, together with the current
    /// map ID. The length check uses the map's display name.
    /// </summary>
    void OnSendPos()
    {
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            PelroTo.Entity ue = scene.GetLocalPlayer();
            Database.Mapsetting cfg = Database.Mapsetting.Get(scene.mapId);

            if (ue != null && cfg != null)
            {
                string text = string.Format("[{0},{1}]", (int)ue.position.x, (int)ue.position.z);

                if (ValidInputLenght(StringUtils.ByteLength(cfg.show_name)))
                {
                    CNode node = CNode.Create();
                    node.m_type = (sbyte)TNodeType.Position;
                    node.m_param1 = text;
                    node.m_param2 = cfg.id.ToString();
                    m_chatContent.Add(node);
                    m_input.value += node.GetDisplayText();
                }
            }
        }

    }

    /// <summary>
    /// The lock notice is shown immediately because the queue stops once the panel is locked; the
    /// unlock notice goes to the front of the queue.
    /// </summary>
    void OnLock()
    {
        if (!m_bLocked)
        {
            ShowMessageImmediately(TextManager.GetText_S(TextDef.Chat_lock), ChatChannel.SYSTEM);
        }
        else
        {
            ShowMessageFirst(TextManager.GetText_S(TextDef.Chat_unlock), ChatChannel.SYSTEM);
        }
        m_bLocked = !m_bLocked;
        // show tips & reset locked button
        OnChangeLockState();
    }

    /// <summary>
    /// Toggles the settings panel, closing the insert panel first when opening it. The settings
    /// panel receives m_setting itself.
    /// </summary>
    void OnSetting()
    {
        if (ChatSettingPanel.IsOpen())
        {
            ChatSettingPanel.Close();
        }
        else
        {
            GameObject go = m_windowG.transform.FindChild("InsertPanel").gameObject;
            if (go.activeSelf)
            {
                go.SetActive(false);
            }
            ChatSettingPanel.Open(m_setting);
        }
    }

    /// <summary>
    /// Popup index idx maps to channel idx + 1. Leaving private chat removes a leading Receiver
    /// node and clears the target. The popup label and the small send label follow the new channel,
    /// and the popup selection is synced through m_chToPopupIndex.
    /// </summary>
    void OnChangeChannel(int idx, GameObject opt)
    {
        ChatChannel nextChannel = (ChatChannel)(idx+1);
        if(nextChannel != ChatChannel.PRIVATE
            && m_chanel == ChatChannel.PRIVATE)
        {
            if(m_chatContent.Count > 0 && m_chatContent[0].m_type == (sbyte)TNodeType.Receiver)
            {
                m_chatContent.RemoveAt(0);
                m_receiverID = 0;
                m_receiverName = string.Empty;
                ResetInputValue();
            }
        }
        m_chanel = nextChannel;
        if(m_chPopup != null && idx >= 0 && idx < KChannelsLabelTextID.Length)
        {
            Transform chTrans = m_chPopup.transform.FindChild("Label");
            UILabel lab = chTrans == null ? null : chTrans.GetComponent<UILabel>();
            if(lab != null)
            {
                lab.text = TextManager.GetText_S(KChannelsLabelTextID[(int)m_chanel]);
                if(m_labelChannel)
                {
                    m_labelChannel.text = lab.text.Substring(0, 1);
                }
            }

            if(m_chToPopupIndex.TryGetValue(m_chanel, out idx))
            {
                m_chPopup.SetSelect(idx, false);
            }
        }
    }

    /// <summary>
    /// Sends, then rewrites the field from whatever SendToServer left in the draft.
    /// </summary>
    void OnSendContent()
    {
        if(m_input == null || m_input.value.Length == 0)
        {
            return;
        }

        SendToServer();
        ResetInputValue();
    }

    void OnCloseInsertPanel(UnityEngine.GameObject go)
    {
        OnCloseInsertPanel();
    }

    /// <summary>
    /// Hides the insert panel if it is showing.
    /// </summary>
    void OnCloseInsertPanel()
    {
        GameObject insertPanel = m_windowG.transform.FindChild("InsertPanel").gameObject;
        bool isActiveSelf = insertPanel.activeSelf;
        if (isActiveSelf)
        {
            insertPanel.SetActive(!isActiveSelf);
        }
    }

    /// <summary>
    /// Toggles the insert panel; opening it also closes the settings panel.
    /// </summary>
    void OnInsertPanel()
    {
        GameObject insertPanel = m_windowG.transform.FindChild("InsertPanel").gameObject;
        bool isActiveSelf = insertPanel.activeSelf;
        if (isActiveSelf)
        {
            insertPanel.SetActive(!isActiveSelf);
        }
        else
        {
            ChatSettingPanel.Close();
            insertPanel.SetActive(!isActiveSelf);
        }
    }

    /// <summary>
    /// Handles clicks on drawn nodes, whose CNode is stored as the listener parameter. Player links
    /// open the player menu, items and equipment open tips, positions offer travel, audio plays,
    /// team links request a quick join, and channel tags copy the message except in system
    /// messages.
    /// </summary>
    public void OnClickContent(UnityEngine.GameObject go)
    {
        UIEventListener lis = go.GetComponent<UIEventListener>();
        CNode node = (CNode)lis.parameter;
        if (node == null)
        {
            return;
        }

        switch ((TNodeType)node.m_type)
        {
            // Player links use the node's owner code and take the role ID from param2. PlayerEx
            // nodes carry the code in param2, parsed as uint, and the role ID in param3.
            case TNodeType.Player:
                ulong uid;
                ulong.TryParse(node.m_param2, out uid);
                OnClickLinkPlayer(go, node.m_ownerCode, uid, node.m_param1);
                break;
            case TNodeType.PlayerEx:
                uint code;
                uint.TryParse(node.m_param2, out code);
                ulong roleID;
                ulong.TryParse(node.m_param3, out roleID);
                OnClickLinkPlayer(go, code, roleID, node.m_param1);
                break;
            case TNodeType.Item:
            case TNodeType.Equipment:
                ulong idx;
                ulong.TryParse(node.m_param2, out idx);
                if(node.m_type == (sbyte)TNodeType.Equipment)
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(idx, node.m_ownerCode, go, null, null, true);
                else
                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow((int)idx, go, false, null, null, true);

                break;
            case TNodeType.Position:
                int mapid;
                int.TryParse(node.m_param2, out mapid);

                Vector2 pos = new Vector2();
                // 某些输入法输入的左方括号是全角的，要过滤出来
                int scales = node.m_param1.IndexOf("[", 0);
                // Text before the first '[' is dropped, then the rest is split on brackets and
                // commas. Only exactly two numbers set the target; otherwise it stays at 0,0.
                if (scales >= 0)
                {
                    node.m_param1 = node.m_param1.Substring(scales, node.m_param1.Length - scales);
                }
                char[] charSeprators = new char[] { '[', ',', ']' };
                string[] sub = node.m_param1.Split(charSeprators, System.StringSplitOptions.RemoveEmptyEntries);
                if (sub.Length == 2)
                {
                    pos.x = System.Convert.ToSingle(sub[0]);
                    pos.y = System.Convert.ToSingle(sub[1]);
                }

                GotoPositionPrompt(go, mapid, pos);

                break;
            case TNodeType.Audio:
                ulong playerCode = 0;
                uint audioKey = 0;
                uint.TryParse(node.m_param1, out audioKey);
                ulong.TryParse(node.m_param3, out playerCode);
                OnClickAudio(go, playerCode, audioKey);
                break;
            case TNodeType.Team:
                int mapID = 0;
                int.TryParse(node.m_param3, out mapID);
                ulong paramid = 0;
                ulong.TryParse(node.m_param2, out paramid);
                OnClickRapidTeam(go, paramid, mapID);
                break;
            case TNodeType.ChannelEx:
                uint ik = 0;
                uint.TryParse(node.m_param2, out ik);
                // If the channel does not parse, 6 is kept.
                int channel = 6;
                int.TryParse(node.m_param1, out channel);
                if(channel != (int)ChatChannel.SYSTEM)
                {
                    CopyMessage(ik);
                }
                break;

            case TNodeType.TextEx:
                break;
            case TNodeType.ImageEx:
                break ;
            default:
                break;
        }
    }

    /// <summary>
    /// Faces missing from expressionVip count as VIP level 0.
    /// </summary>
    bool DoesExpressionUseable(ref string prefix, int vipLevel)
    {
        int v = 0;
        HTMLUtilities.expressionVip.TryGetValue(prefix, out v);
        return v <= vipLevel;
    }

    //! 复制聊天文字
    bool CopyMessage(uint id)
    {
        // Copies a recorded message into the draft when its display text fits. Receiver nodes are
        // skipped, and faces above the player's VIP level become Text nodes holding the face
        // prefix. Key 0 is rejected. Whenever the record exists, a U2GS_CopyChat is sent if
        // achievement 503 is not complete, even when the text did not fit.
        int vipLevel = Singleton<VipManager>.Instance.VipLevel;
        RecordRef rc = null;
        if (id > 0 && m_record.TryGetValue(id, out rc))
        {
            if (ValidInputLenght(StringUtils.ByteLength(GetDisplayContent(rc.record))))
            {
                for (int i = 0; i < rc.record.Count; ++i)
                {
                    if (rc.record[i].m_type == (sbyte)TNodeType.Receiver)
                    {
                        continue;
                    }
                    CNode node = CNode.Create();
                    node.Set(rc.record[i]);
                    m_chatContent.Add(node);
                    if (node.m_type == (sbyte)TNodeType.Image && !DoesExpressionUseable(ref node.m_param1, vipLevel))
                    {
                        node.m_type = (sbyte)TNodeType.Text;
                        node.m_param2 = string.Empty;
                        node.m_param3 = string.Empty;
                    }
                }
                ResetInputValue();
            }
            // send copy message 2
            if (!Singleton<AchievementManager>.Instance.AchieveIsComplete(503) )
            {
                Network.Messages.U2GS_CopyChat msg = new Network.Messages.U2GS_CopyChat();
                Network.Networker.Instance.SendMessage(msg);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Does nothing on cross-server maps. Otherwise it opens the player menu at the clicked object
    /// and routes the player's choice to OnMutualOption.
    /// </summary>
    void OnClickLinkPlayer(UnityEngine.GameObject go, ulong code, ulong paramid, string name)
    {
        PelnoTra.Scene scene = WorldState.activeScene;
        Database.Mapsetting cfg = scene != null ? Database.Mapsetting.Get(scene.mapId) : null;

        if (Database.MapUtil.MapIsInCross(cfg))
        {
            return;
        }

		MutualPanel panel = MutualPanel.Open(name, paramid, code, 287, go, null);
        panel.onOption = OnMutualOption;
    }

    /// <summary>
    /// Handles only the Chat option, starting a private chat in the current window type. Returns
    /// true when handled.
    /// </summary>
    bool OnMutualOption(MutualPanel.TOption opt, ulong id, ulong code, string name, int ex)
    {
        if (opt == MutualPanel.TOption.Chat)
        {
            if (!string.IsNullOrEmpty(name))
            {
                ChatWith(id, code, name, m_winType);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Asks for confirmation first. On confirm, the local player's controller is cleared, any
    /// running action is stopped, movement and joystick entries are erased and the player is set to
    /// Idle, then Scene.Transfer2Pos is called with the map and position.
    /// </summary>
    void GotoPositionPrompt(UnityEngine.GameObject go, int mapid, Vector2 pos)
    {
        Database.Mapsetting map = Database.Mapsetting.Get(mapid);
        if (map != null)
        {
            ButtonInformation btn1 = new ButtonInformation();
            ButtonInformation btn2 = new ButtonInformation();
            btn1.buttonName = TextManager.GetText_S(TextDef.OperTipsBtn_TxtInfoGo);
            btn1.buttonDelegate = (GameObject _go) => {
                PelnoTra.LocalPlayer lp = WorldState.activeScene.GetLocalPlayer();
                PelnoTra.PlayerController ctrl = lp.actionCmdController as PelnoTra.PlayerController;
                ctrl.Clear();
                if (ctrl.IsActionExecuting())
                    ctrl.StopAction();
                ctrl.blackboard.Erase_MoveTo();
                ctrl.blackboard.Erase_JoystickCmd();
                ctrl.blackboard.Erase_JoystickCmdEnd();

                lp.fsm.TransTo((uint)PelroTo.EntityState.Idle, null);

                PelnoTra.Scene.Transfer2Pos((uint)map.id, pos.x, pos.y);
            };
            btn2.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.SystemMessage_Cancel);

            string text = TextManager.GetText_S(TextDef.OperationTip_Arrive_Specified_Pos) + ": " + map.show_name + "?";
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, text, btn1, btn2, 0, MsgPriority.Low, true);
        }
    }

    /// <summary>
    /// Selects the popup option for the clicked tab's channel and points the shared drag area at
    /// that channel's scroll view. Without a listener or popup, idx stays 0.
    /// </summary>
    void OnClickTabel(UnityEngine.GameObject go)
    {
        int idx = 0;
        UIEventListener lis = go.GetComponent<UIEventListener>();
        if(lis != null && m_chPopup != null)
        {
            idx = (int)lis.parameter;
            int popupIdx = -1;
            if(m_chToPopupIndex.TryGetValue((ChatChannel)idx, out popupIdx))
            {
                m_chPopup.SetSelect(popupIdx, true);
            }
        }

        if (m_dragScrollView != null && idx >= 0 && idx < 7)
        {
            UIScrollView scroll = m_html[idx].transform.parent.GetComponent<UIScrollView>();
            m_dragScrollView.scrollView = scroll;
            if (scroll)
            {
                scroll.ResetPosition();
            }
        }
    }

    void OnClickAudio(UnityEngine.GameObject go, ulong code, uint key)
    {
        PlayAudio(code, key, go);
    }

    /// <summary>
    /// Clicking one's own team link shows a notice. Otherwise the map must exist and its minimum
    /// level must be met before a quick-join request is sent.
    /// </summary>
    void OnClickRapidTeam(UnityEngine.GameObject go, ulong paramid, int mapid)
    {
        PelnoTra.LocalPlayer lp = WorldState.activeScene != null ? WorldState.activeScene.GetLocalPlayer() : null;
        ulong pid = (ulong)(lp != null ? lp.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID) : 0);
        int level = lp != null ? lp.props.GetBaseProp<int>(RolebaseAttribute.Level) : 0;
        if (pid == paramid)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Chat_yours_list_noting), null, null, 0, MsgPriority.Low, true);
        }
        else
        {
            Database.Mapsetting map = Database.Mapsetting.Get(mapid);
            if (map == null || map.playerEnter_MinLevel > level)
            {
                string msg = TextManager.GetText_S(TextDef.Chat_rapid_team_join_limit);
                msg += map != null ? map.playerEnter_MinLevel.ToString() : string.Empty;
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, msg, null, null, 0, MsgPriority.Low, true);
            }
            else
            {
                Network.Messages.U2GS_QuickJoinTeam msg = new Network.Messages.U2GS_QuickJoinTeam();
                msg.m_roleID = paramid;
                msg.m_mapID = (uint)mapid;
                Network.Networker.Instance.SendMessage(msg);
            }
        }
    }

    /// <summary>
    /// Horn messages also open a separate popup with their content.
    /// </summary>
    void OnRecvLaba(List<CNode> content, sbyte channel, ulong playerID, ulong playerCode, string textColor)
    {
        ChatMessagePanel.Open(content, channel, playerID, playerCode, textColor);
    }

    /// <summary>
    /// Buy callback from the shop panel; requests the chosen amount of the item.
    /// </summary>
    void OnBuyLaba(int itemid, int num)
    {
        Network.Messages.U2GS_ConvenientBuyItem up = new Network.Messages.U2GS_ConvenientBuyItem();
        up.m_itemid = (uint)itemid;
        up.m_buynumber = (uint)num;
        Network.Networker.Instance.SendMessage(up);
    }

    //! 私聊消息数
    void OnClickPrivateMsg(UnityEngine.GameObject go)
    {
        // Opens the large window and simulates a click on the private tab, so it behaves like a
        // real tab press.
        Transform tran = m_windowG.transform.FindChild("Channel-Grid/E_PRIVATE");
        if (tran != null)
        {
            OpenWindowG();
            UIToggle tg = tran.GetComponent<UIToggle>();
            if (tg) tg.value = true;
            UIEventListener lis = tran.GetComponent<UIEventListener>();
            if (lis != null && lis.onClick != null)
            {
                lis.onClick(tran.gameObject);
            }
        }
    }
    #endregion

    #region function for other
    /// <summary>
    /// Text parked by Message until a panel exists.
    /// </summary>
    internal class LocalMessage
    {
        public ChatChannel m_channel;
        public string m_info;
    }

    /// <summary>
    /// Keeps a message's nodes alive for copying: the constructor retains each node and Release
    /// gives them back. count is raised each time AddMsg draws the message.
    /// </summary>
    public class RecordRef
    {
        public int count;
        public List<CNode> record;
        public RecordRef(List<CNode> rc)
        {
            record = new List<CNode>();
            count = 0;
            for (int i = 0; i < rc.Count; i++)
            {
                record.Add(rc[i]);
                rc[i].Retain();
            }
        }
        public void Release()
        {
            for (int i = 0; i < record.Count; i++)
            {
                record[i].Release();
            }
            record.Clear();
        }
    }

    /// <summary>
    /// Clears only the static cache; the instance's queued display messages are not touched.
    /// </summary>
    public static void ClearCacheMessage()
    {
        s_cache.Clear();
    }

    /// <summary>
    /// History of the live panel, or null when no panel exists.
    /// </summary>
    public static List<List<CNode>> GetHistory()
    {
        MainPanel mp = Singleton<Common.UIManager>.Instance.FindUISceneByType<MainPanel>();
        ChatPanel panel = mp != null ? mp.m_chatPanel : null;
        return panel != null ? panel.history : null;
    }

    /// <summary>
    /// Photo marker appended to outgoing messages; receivers detect it by its node type.
    /// </summary>
    public static CNode GetPhotoFlagNode()
    {
        CNode node = CNode.Create();
        node.m_type = (sbyte)TNodeType.ImageEx;
        node.m_param1 = "UI/Atlas/NewAtlas/public_1/photo_mini";
        node.m_param2 = "0";
        node.m_param3 = "0";
        return node;
    }

    /// <summary>
    /// Colour marker built from the current static colour.
    /// </summary>
    public static CNode GetColorNode()
    {
        CNode node = CNode.Create();
        node.m_type = (sbyte)TNodeType.SenderColor;
        node.m_param1 = curColor;
        node.m_param2 = string.Empty;
        node.m_param3 = string.Empty;
        return node;
    }
    #endregion
}

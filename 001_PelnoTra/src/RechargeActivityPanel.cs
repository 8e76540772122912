/*
 * Runs the recharge and activity window: a tab list built from RechargeActivitie config rows plus
 * server-sent operator activities, and a page area that shows one page at a time. Static OnRecv
 * handlers keep a cache of operator activity data keyed by type and raise Sig.OperatorActivity
 * signals. The open panel listens for those signals and rebuilds its tabs through ResetUI and
 * SetupUI. Awake has to run before Start: it requests the data, starts a countdown from the role's
 * creation time and fills the page type and page lookup tables that SetPage uses. SetPage swaps
 * the visible page and, on first show, instantiates pages and attaches their components.
 */
using System;
using System.Collections.Generic;
using Common;
using Database;
using Game;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using UnityEngine;

/// <summary>
/// Pages are looked up in m_pages by GetID keys, so one page type can have several instances told
/// apart by a parameter, as operator activities are.
/// </summary>
public class RechargeActivityPanel : UIScene {
    /// <summary>
    /// Values also serve as indexes into the eight-slot m_prefab and m_pagesType arrays (None is 0,
    /// OperatorActivity is 7), and config tab ids are compared to them. End is 8, one past the last
    /// valid index.
    /// </summary>
    public enum TPageType {
  
        None,
  
        Suggest,
  
        FirstCharge,
  
        FirstChargeHaoLi,
  
        CamulativeCharge,
  
        privilege,
  
        AngelInvestment,
  
        OperatorActivity,
  
        End
    }

    /// <summary>
    /// One cached operator activity reply, stamped with Time.time on arrival so that GetData can
    /// treat it as stale after 60 seconds.
    /// </summary>
    public class TActivityData {
        public GS2U_RequestChargeOrUseListAck m_info;

        public float m_time;

        public int m_id;

        /// <summary>
        /// Sorts the rule list in place by m_diamon, ascending: thresholds 300, 100, 600 become
        /// 100, 300, 600. The list must not be null, and OnRecv makes sure of that before it builds
        /// this object.
        /// </summary>
        public TActivityData(float time, GS2U_RequestChargeOrUseListAck data) {
            m_id = data.m_type;
            m_time = time;
            m_info = data;
            m_info.m_ruleInfoList.Sort(delegate(ChargeOrUseRuleInfo a, ChargeOrUseRuleInfo b) {
                int result;
                if (a.m_diamon > b.m_diamon) {
                    result = 1;
                } else if (a.m_diamon == b.m_diamon) {
                    result = 0;
                } else {
                    result = -1;
                }
                return result;
            });
        }

        /// <summary>
        /// True when at least one rule can be claimed now and the current game time lies inside the
        /// activity's begin and end window, both ends included. SetupType uses this to show the
        /// tab's effect.
        /// </summary>
        public bool IsLight() {
            uint curTime = (uint)GameTime.GetCurTime;
            var claimable = false;
            if (m_info.m_ruleInfoList != null) {
                for (var i = 0; i < m_info.m_ruleInfoList.Count; i++) {
                    // The results are ORed together, so one claimable rule is enough. For example,
                    // with m_amountInTime 350 and untaken rules at 100 and 600, the 100 rule makes
                    // this true.
                    claimable |= (!m_info.m_ruleInfoList[i].m_hasTake
                            && m_info.m_amountInTime >= m_info.m_ruleInfoList[i].m_diamon);
                }
            }
            return claimable && m_info.m_beginTime <= curTime && m_info.m_endTime >= curTime;
        }
    }

    public const string KItemEffect = "UI/Skin/ItemEffect";

    private const int KSecPerDay = 86400;

    private const int KSecPerHour = 3600;

    /// <summary>
    /// Maps GetID(page, param) to the page's root transform. Operator activity pages are added and
    /// removed as they are created and expire.
    /// </summary>
    private readonly Dictionary<int, Transform> m_pages = new Dictionary<int, Transform>();

    /// <summary>
    /// Maps each tab's Bg object to its Bg/Sel highlight. SetupUI refills it on every rebuild, and
    /// SetPage reads it to show only the chosen highlight.
    /// </summary>
    private readonly Dictionary<GameObject, GameObject> m_selects = new Dictionary<GameObject, GameObject>();

    /// <summary>
    /// Indexed by TPageType. A non-null entry is a template that SetPage clones when no page exists
    /// yet for the requested id.
    /// </summary>
    private readonly Transform[] m_prefab = new Transform[8];

        /// <summary>
        /// The page and parameter that are showing now. SetPage acts only when one of them changes.
        /// </summary>
        private TPageType m_curPage;

        private int m_curParam;

        /// <summary>
        /// Adds up frame time so that Update advances the countdown once per second.
        /// </summary>
        private float m_timer;

        /// <summary>
        /// The page that SetupUI selects on its next rebuild. None selects the first config tab.
        /// </summary>
        private TPageType m_defaultType;

        private NetMessageReg msgRegAngelInvestment;

        private float m_initTime;

        /// <summary>
        /// Minimum seconds between two accepted clicks in btnGetBillHandler.
        /// </summary>
        private float m_waitTime = 60f;

        /// <summary>
        /// Static, so it outlives any panel instance. Awake still clears it whenever a panel is
        /// created.
        /// </summary>
        private static List<TActivityData> s_optActivity = new List<TActivityData>();

        /// <summary>
        /// The countdown parts are static and shared by every instance. Awake sets them and Update
        /// ticks them down.
        /// </summary>
        private static int _day;

        private static int _hour;

        private static int _min;

        private static int _sec;

        private static int _total;

        /// <summary>
        /// The latest icon-light message. Open clears it, and HasActivty reads it.
        /// </summary>
        private static GS2U_IconLight s_rechargeActLight;
    /// <summary>
    /// Component type to attach to each page, indexed by TPageType. Awake fills it.
    /// </summary>
    public static Type[] m_pagesType = new Type[8];
        /// <summary>
        /// Whether the angel investment tab (config id 6) is listed. It is static, so its last
        /// value carries over to the next panel instance.
        /// </summary>
        private static bool showAngelInvestment = false;

    /// <summary>
    /// Reuses an open panel by reactivating it, or opens a new scene from its prefab. It then
    /// records which page to select on the next rebuild.
    /// </summary>
    public static RechargeActivityPanel Open(TPageType pt = TPageType.None) {
        var rechargeActivityPanel = UIManager.sharedInstance.FindUISceneByType<RechargeActivityPanel>();
        if (rechargeActivityPanel == null) {
            rechargeActivityPanel = UIManager.sharedInstance.OpenScene<RechargeActivityPanel>("UI/Panel/RechargeActivity/RechargeActivityPanel", true, true, true);
        } else {
            rechargeActivityPanel.gameObject.SetActive(true);
        }
        rechargeActivityPanel.m_defaultType = pt;
        // Drops the cached light state and emits a state change with id 0 and light false, so
        // listeners treat the activity light as off after opening.
        s_rechargeActLight = null;

        Sig.OperatorActivity.emit_OnActStateChanged(0, false);

        return rechargeActivityPanel;
    }

    public static void Close() {
        var rechargeActivityPanel = UIManager.sharedInstance.FindUISceneByType<RechargeActivityPanel>();
        if (rechargeActivityPanel != null) {
            rechargeActivityPanel.OnClose(null);
        }
    }

    public static RechargeActivityPanel panel {
        get {
            var rechargeActivityPanel = UIManager.sharedInstance.FindUISceneByType<RechargeActivityPanel>();
            return rechargeActivityPanel;
        }
    }

    /// <summary>
    /// Does nothing when the panel is closed or the Suggest page has no RechargeSuggest component.
    /// </summary>
    public static void RefreshGetAll() {
        var panel = RechargeActivityPanel.panel;
        var rechargeSuggest = panel != null ? panel.GetSuggestPage() : null;
        if (rechargeSuggest != null) {
            rechargeSuggest.RefreshButtonGetAll();
        }
    }

    /// <summary>
    /// Stores the message for HasActivty and passes its id and light flag on to signal listeners.
    /// </summary>
    public static void OnRecv(GS2U_IconLight msg) {
        s_rechargeActLight = msg;
        Sig.OperatorActivity.emit_OnActStateChanged(msg.m_id, msg.m_light);
    }

    /// <summary>
    /// Replaces any cached entry of the same type, so the cache keeps at most one entry per
    /// activity type, each stamped with the current time.
    /// </summary>
    public static void OnRecv(GS2U_RequestChargeOrUseListAck msg) {
        msg.m_activityDesc = ServerStrings.ParseNotice(msg.m_activityDesc);
        msg.m_activityName = ServerStrings.ParseNotice(msg.m_activityName);
        var tactivityData = s_optActivity.Find((TActivityData o) => o.m_info.m_type == msg.m_type);
        if (tactivityData != null) {
            s_optActivity.Remove(tactivityData);
        }
        // TActivityData sorts this list in its constructor, and sorting a null list would throw,
        // so an empty list is put in its place.
        if (msg.m_ruleInfoList == null) {
            msg.m_ruleInfoList = new List<ChargeOrUseRuleInfo>();
        }
        s_optActivity.Add(new TActivityData(Time.time, msg));
        // The open panel's OnRecvOperatorActivity handles this signal and rebuilds the tabs.
        Sig.OperatorActivity.emit_OnRecvActivity(msg.m_type);
    }

    /// <summary>
    /// On success, the matching rule is marked as taken in the local cache, so IsLight stops
    /// counting it without waiting for a new list from the server.
    /// </summary>
    public static void OnRecv(GS2U_GetChargeOrUseGiftAck msg) {
        if (msg.m_success) {
            var tactivityData = s_optActivity.Find((TActivityData o) => o.m_info.m_type == msg.m_type);
            if (tactivityData != null) {
                var chargeOrUseRuleInfo = tactivityData.m_info.m_ruleInfoList.Find((ChargeOrUseRuleInfo o) => o.m_ruleID == msg.m_ruleID);
                if (chargeOrUseRuleInfo != null) {
                    chargeOrUseRuleInfo.m_hasTake = true;
                }
            }

            Sig.OperatorActivity.emit_OnRecvGetRewardAck(msg.m_type, msg.m_ruleID);
        } else {
            // On failure, shows a low-priority system prompt and changes no cached data.
            SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.ActivityHasBeenOverDep), null, null, 0, MsgPriority.Low, true);
        }
    }

    /// <summary>
    /// Returns cached data that is at most 60 seconds old. Otherwise it drops the stale entry,
    /// sends a request and returns null. Callers get the data later through OnRecv and the
    /// OnRecvActivity signal.
    /// </summary>
    public static TActivityData GetData(int type) {
        var tactivityData = s_optActivity.Find((TActivityData o) => o.m_info.m_type == (byte)type);
        // Example: data cached at Time.time 100 is returned up to 160 and discarded at 160.5.
        if (tactivityData != null && Time.time - tactivityData.m_time > 60f) {
            s_optActivity.Remove(tactivityData);
            tactivityData = null;
        }
        if (tactivityData == null) {
            var u2GS_RequestOPActivityConfList = new U2GS_RequestOPActivityConfList();
            u2GS_RequestOPActivityConfList.m_type = (byte)type;
            Networker.Instance.SendMessage(u2GS_RequestOPActivityConfList);
        }
        return tactivityData;
    }

    /// <summary>
    /// True only when the last icon-light message has id 1 and light set.
    /// </summary>
    public static bool HasActivty() {
        return s_rechargeActLight != null && s_rechargeActLight.m_id == 1 && s_rechargeActLight.m_light;
    }

    public static void ClearActivityData() {
        s_optActivity.Clear();
    }

    /// <summary>
    /// Formats the countdown as day, hour, minute and second values, each wrapped in an NGUI red
    /// color tag and followed by its localized unit text. When the countdown has ended, it returns
    /// the NoneClient text.
    /// </summary>
    public static string remainSec {
        get {
            string result;
            if (_total > 0) {
                var text = "[ff0000]" + _day + "[-]";
                text += TextManager.GetText_S(TextDef.LocalDay);
                text = text + "[ff0000]" + _hour + "[-]";
                text += TextManager.GetText_S(TextDef.ShowTime);
                text = text + "[ff0000]" + _min + "[-]";
                text += TextManager.GetText_S(TextDef.TimePrefix);
                text = text + "[ff0000]" + _sec + "[-]";
                text += TextManager.GetText_S(TextDef.Second);
                result = text;
            } else {
                result = TextManager.GetText_S(TextDef.NoneClient);
            }
            return result;
        }
    }

    /// <summary>
    /// Clears the activity cache, subscribes to the activity signals and requests the config list
    /// for each operator type from Start up to 4. It also registers for the angel investment list
    /// and queries it, then sets up the countdown and the page tables.
    /// </summary>
    private void Awake() {
        ClearActivityData();
        Sig.OperatorActivity.slot_OnRecvActivity += OnRecvOperatorActivity;
        Sig.OperatorActivity.slot_OnRecvGetRewardAck += OnGetRewardAck;
        for (var type = RechargeOpteratorActivity.TType.Start; (int)type < 5; type++) {
            var u2GS_RequestOPActivityConfList = new U2GS_RequestOPActivityConfList();
            u2GS_RequestOPActivityConfList.m_type = (byte)type;
            Networker.Instance.SendMessage(u2GS_RequestOPActivityConfList);
        }
        // This registration is disposed after the first reply in OnNetMessage, or in OnPreDestroy
        // if no reply came.
        msgRegAngelInvestment = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[] {
                NetMessageReg.Bind<GS2U_AngelInvestmentList>(OnNetMessage)
            });

        var msgQueryAngelinvestment = new U2GS_QueryAngelInvestment();
        Networker.Instance.SendMessage(msgQueryAngelinvestment);
        int timestamp;
        var player = WorldState.activeScene.GetLocalPlayer();
        // When there is no local player, the creation time is 0, so deltaTS equals the current
        // time.
        var roleCreateTime = player != null ? player.props.GetBaseProp<int>(RolebaseAttribute.PriProp_RoleCreateTime) : 0;
        var now = (int)GameTime.GetCurTime;
        var deltaTS = now - roleCreateTime;
        // The countdown runs for 604800 seconds (7 × 86400) after role creation. If deltaTS is not
        // positive, the countdown is zero and the time-limited tabs are hidden.
        if (deltaTS > 0) {
            // Example: deltaTS 100000 gives 504800 seconds, that is 5 days (432000), 20 hours
            // (72000), 13 minutes (780) and 20 seconds. A deltaTS above 604800 makes the value
            // negative, and SetupUI then hides those tabs because _total is not positive.
            timestamp = 604800 - deltaTS;
            _total = timestamp;
            _day = timestamp / 86400;
            _hour = timestamp % 86400 / 3600;
            _min = (timestamp % 86400 - _hour * 3600) / 60;
            _sec = timestamp % 60;
        } else {
            _total = 0;
        }

        m_pagesType[(int)TPageType.Suggest] = typeof(RechargeSuggest);
        m_pagesType[(int)TPageType.FirstCharge] = typeof(Recharge7Day);
        m_pagesType[(int)TPageType.CamulativeCharge] = typeof(RechargeCamulative);
        m_pagesType[(int)TPageType.privilege] = typeof(RechargePrivilegePanel);
        m_pagesType[(int)TPageType.OperatorActivity] = typeof(RechargeOpteratorActivity);
        m_pagesType[(int)TPageType.FirstChargeHaoLi] = typeof(RechargeFirstPanel);
        m_pagesType[(int)TPageType.AngelInvestment] = typeof(AngelInvestmentPanel);


        // These pages already exist as children of Anchor/Pages, so each is registered under
        // parameter 0. Operator activity pages are cloned later by SetPage, one per activity type.
        m_pages[GetID(TPageType.Suggest, 0)] = transform.FindChild("Anchor/Pages/Suggest");
        m_pages[GetID(TPageType.FirstCharge, 0)] = transform.FindChild("Anchor/Pages/FirstCharge");
        m_pages[GetID(TPageType.CamulativeCharge, 0)] = transform.FindChild("Anchor/Pages/CumulativeCharge");
        m_pages[GetID(TPageType.privilege, 0)] = transform.FindChild("Anchor/Pages/privilege");
        m_pages[GetID(TPageType.FirstChargeHaoLi, 0)] = transform.FindChild("Anchor/Pages/RechargeFirstPanel");
        m_pages[GetID(TPageType.AngelInvestment, 0)] = transform.FindChild("Anchor/Pages/AngelInvestment");

        m_prefab[(int)TPageType.Suggest] = null;
        m_prefab[(int)TPageType.FirstCharge] = null;
        m_prefab[(int)TPageType.CamulativeCharge] = null;
        m_prefab[(int)TPageType.privilege] = null;
        // Only the operator activity slot gets a template. The other page types rely on the
        // children registered above.
        m_prefab[(int)TPageType.OperatorActivity] = transform.FindChild("Anchor/Prefab/OptActivity");
        m_prefab[(int)TPageType.AngelInvestment] = null;
    }

    /// <summary>
    /// Ignores clicks until m_waitTime seconds have passed since the last accepted one. Because
    /// m_initTime starts at 0, this also applies during the first m_waitTime seconds of Time.time.
    /// </summary>
    private void btnGetBillHandler(GameObject go) {
        if (Time.time - m_initTime < m_waitTime) {
            return;
        }
        m_initTime = Time.time;
        var scene = WorldState.activeScene;
        if (scene != null) {
            var localPlayer = scene.GetLocalPlayer();
            PlatformInterface.getOrderList(Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.serverid, localPlayer.GetProp_RoleID());
        }
    }

    /// <summary>
    /// Removes the signal handlers added in Awake, so the static signals no longer call this
    /// destroyed panel.
    /// </summary>
    protected override void OnPreDestroy() {
        Sig.OperatorActivity.slot_OnRecvActivity -= OnRecvOperatorActivity;
        Sig.OperatorActivity.slot_OnRecvGetRewardAck -= OnGetRewardAck;

        if (msgRegAngelInvestment != null) {
            msgRegAngelInvestment.Dispose();
            msgRegAngelInvestment = null;
        }
    }

    /// <summary>
    /// Saves the current page as the default before rebuilding, so the rebuild keeps the same
    /// config page. For an operator page, no config tab matches, and the page stays as it is.
    /// </summary>
    private void OnRecvOperatorActivity(int type) {
        m_defaultType = m_curPage;
        ResetUI();
    }

    private void OnGetRewardAck(int type, int id) {
        m_defaultType = m_curPage;
        ResetUI();
    }

    /// <summary>
    /// Start runs after Awake has filled m_pages, so the first SetupUI can select and show a page.
    /// </summary>
    public void Start() {
        base.Start();

        InitEvent();
        ResetUI();
    }

    public void ResetUI() {
        SetupUI();
    }

    private void InitEvent() {
        var transform = base.transform.FindChild("Anchor/Close");
        if (transform) {
            UIEventListener.Get(transform.gameObject).onClick = OnClose;
        }
        transform = base.transform.FindChild("Anchor/Frame");
        if (transform) {
            var path = "Textures/UI/Mount_bak";
            // The callback looks up the panel again because it may have closed before the load
            // finished. In that case the texture is unloaded rather than added to the panel's
            // m_dynaUsedTextures list.
            TextureLoader.AsyncLoadTexture(path, delegate (UnityEngine.Object o) {
                var tobLocalPath = o as UnityEngine.Texture2D;
                var rechargeActivityPanel = Singleton<UIManager>.Instance.FindUISceneByType<RechargeActivityPanel>();
                if (rechargeActivityPanel) {
                    rechargeActivityPanel.m_dynaUsedTextures.Add(tobLocalPath);

                    var frame = rechargeActivityPanel.transform.FindChild("Anchor/Frame");
                    var frameTexture = frame != null ? frame.GetComponent<UITexture>() : null;
                    if (frameTexture) {
                        frameTexture.mainTexture = tobLocalPath;
                    }
                } else {
                    TextureLoader.UnloadTexture(ref tobLocalPath);
                }
            });
        }
        transform = base.transform.FindChild("Anchor/Pages/MonthCard/Text");
        if (transform) {
            var monthCardTexturePath = "Textures/UI/QianDao_bak";
            TextureLoader.AsyncLoadTexture(monthCardTexturePath, delegate (UnityEngine.Object o) {
                var texture = o as Texture2D;
                var rechargeActivityPanel = Singleton<UIManager>.Instance.FindUISceneByType<RechargeActivityPanel>();
                if (rechargeActivityPanel) {
                    rechargeActivityPanel.m_dynaUsedTextures.Add(texture);

                    var monthCardText = rechargeActivityPanel.transform.FindChild("Anchor/Pages/MonthCard/Text");
                    var uitexture = monthCardText != null ? monthCardText.GetComponent<UITexture>() : null;
                    if (uitexture) {
                        uitexture.mainTexture = texture;
                    }
                } else {
                    TextureLoader.UnloadTexture(ref texture);
                }
            });
        }
    }

    /// <summary>
    /// Page ids use page × 100 + param. For example, OperatorActivity (7) with activity type 3
    /// gives 703. Parameters of 100 or more would collide with the next page type.
    /// </summary>
    private int GetID(TPageType page, int param = 0) {
        return (int)page * 100 + param;
    }

    /// <summary>
    /// Ticks the shared countdown once per second. In the same tick, it also removes an operator
    /// activity whose end time has passed.
    /// </summary>
    private new void Update() {
        m_timer += Time.deltaTime;
        // The countdown only runs while _total is positive, and the expiry scan below only runs
        // inside this branch, so both stop when the countdown reaches zero.
        if (_total > 0 && m_timer >= 1f) {
            _total--;
            m_timer = 0f;
            // Borrowing cascades upward. For example, 2 days 0:00:00 becomes 1 day 23:59:59. _day
            // never goes below zero.
            if (--_sec < 0) {
                _sec = 59;
                if (--_min < 0) {
                    _min = 59;
                    if (--_hour < 0) {
                        _hour = 23;
                        if (_day > 0) {
                            _day--;
                        }
                    }
                }
            }
            var expiredRemoved = false;
            var curTime = GameTime.GetCurTime;
            for (var i = 0; i < s_optActivity.Count; i++) {
                if (s_optActivity[i].m_info.m_endTime < curTime) {
                    // If the expired activity is on screen, the rebuild falls back to the
                    // cumulative charge page.
                    if (m_curPage == TPageType.OperatorActivity && m_curParam == s_optActivity[i].m_info.m_type) {
                        m_defaultType = TPageType.CamulativeCharge;
                    }
                    Transform expiredPage;
                    if (m_pages.TryGetValue(GetID(TPageType.OperatorActivity, s_optActivity[i].m_info.m_type), out expiredPage) && expiredPage != null) {
                        expiredPage.gameObject.SetActive(false);
                        UnityEngine.Object.Destroy(expiredPage.gameObject);
                    }
                    m_pages.Remove(GetID(TPageType.OperatorActivity, s_optActivity[i].m_info.m_type));
                    // The loop breaks right after RemoveAt, so at most one expired activity is
                    // removed per tick. This also avoids reading the list at shifted indexes.
                    s_optActivity.RemoveAt(i);
                    expiredRemoved = true;
                    break;
                }
            }
            // Rebuilds the tabs when the countdown has just reached zero, which hides config ids 1
            // to 3, or when an activity was removed.
            if (_total <= 0 || expiredRemoved) {
                ResetUI();
                return;
            }
        }
    }

    private void OnClose(GameObject go) {
        UIManager.sharedInstance.CloseScene(this, true);
    }

    /// <summary>
    /// Rebuilds the tab list and then selects a page. Existing grid children are reused by index,
    /// and extra tabs are cloned from the first child, so the grid needs at least one child to act
    /// as the template.
    /// </summary>
    private void SetupUI() {
        var grid = base.transform.FindChild("Anchor/Activities/List/Grid");
        var uigrid = grid != null ? grid.GetComponent<UIGrid>() : null;
        var firstTab = grid != null ? grid.GetChild(0) : null;
        var tabTemplate = firstTab != null ? firstTab.gameObject : null;
        if (uigrid) {
            var tabCount = 0;
            var configTabSelected = false;
            GameObject selectedTab = null;
            var list = new List<RechargeActivitie>();
            var keys = RechargeActivitie.GetKeys(false, null);
            for (var i = 0; i < keys.Count; i++) {
                list.Add(RechargeActivitie.Get(keys[i]));
            }
            // Orders the config rows by their sort value, smallest first.
            list.Sort((RechargeActivitie a, RechargeActivitie b) => (a.sort <= b.sort) ? ((a.sort >= b.sort) ? 0 : -1) : 1);
            m_selects.Clear();
            for (var j = 0; j < list.Count; j++) {
                var id = list[j].id;
                // Config ids 1, 2 and 3 match Suggest, FirstCharge and FirstChargeHaoLi. These
                // tabs are listed only while the countdown runs.
                if ((id == 1 || id == 2 || id == 3) && _total <= 0) {
                    ULogFile.sharedInstance.Log("_total " + _total);

                    continue;
                }
                // Id 6 is AngelInvestment. Its tab appears only after OnNetMessage reports
                // something left to buy.
                if (id == 6 && !showAngelInvestment) {
                    continue;
                }
                GameObject tab = null;
                if (tabCount < grid.childCount) {
                    tab = grid.GetChild(tabCount).gameObject;
                } else {
                    tab = NGUITools.AddChild(grid.gameObject, tabTemplate);
                }
                tab.SetActive(true);
                var tabBg = SetupType(tab, list[j]);
                tab.name = tabCount.ToString();
                m_selects.Add(tabBg, tab.transform.FindChild("Bg/Sel").gameObject);
                // With no default, the first listed config tab is picked. Otherwise the tab whose
                // id casts to m_defaultType is picked. If several match, the last one wins.
                if (m_defaultType == TPageType.None && tabCount == 0 || m_defaultType != TPageType.None && m_defaultType == (TPageType)id) {
                    selectedTab = tabBg;
                    configTabSelected = true;
                }
                tabCount++;
            }
            var curTime = GameTime.GetCurTime;
            // Operator tabs come after the config tabs and are listed only for activities whose
            // end time has not passed yet.
            for (var k = 0; k < s_optActivity.Count; k++) {
                if (s_optActivity[k].m_info.m_endTime >= curTime) {
                    GameObject tab = null;
                    if (tabCount < grid.childCount) {
                        tab = grid.GetChild(tabCount).gameObject;
                    } else {
                        tab = NGUITools.AddChild(grid.gameObject, tabTemplate);
                    }
                    tab.SetActive(true);
                    tabCount++;
                    var tabBg = SetupType(tab, s_optActivity[k]);
                    m_selects.Add(tabBg, tab.transform.FindChild("Bg/Sel").gameObject);
                    tab.name = tabCount.ToString();
                }
            }
            // If no config tab matched the default, the operator path is used. When selectedTab is
            // null, OnClickOperatorPage does nothing.
            if (configTabSelected) {
                OnClickPage(selectedTab);
            } else {
                OnClickOperatorPage(selectedTab);
            }
            // Hides grid children left over from an earlier, longer list. They stay in the grid
            // for reuse.
            while (tabCount < grid.childCount) {
                grid.GetChild(tabCount).gameObject.SetActive(false);
                tabCount++;
            }
            var gridComponent = grid.GetComponent<UIGrid>();
            var scrollView = grid.parent.GetComponent<UIScrollView>();
            if (gridComponent) {
                gridComponent.repositionNow = true;
            }
            if (scrollView) {
                scrollView.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Labels a config tab, makes its Bg click open page config.id and hides its effect. It returns
    /// the Bg object, which becomes the m_selects key, or null if there is no Bg child.
    /// </summary>
    private GameObject SetupType(GameObject item, RechargeActivitie config) {
        GameObject result = null;
        if (item != null && config != null) {
            var transform = item.transform.FindChild("Val");
            var uilabel = transform != null ? transform.GetComponent<UILabel>() : null;
            if (uilabel) {
                uilabel.text = config.name;
            }
            transform = item.transform.FindChild("Bg");
            if (transform) {
                var uieventListener = UIEventListener.Get(transform.gameObject);
                uieventListener.parameter = config.id;
                uieventListener.onClick = OnClickPage;
                result = transform.gameObject;
                var toggle = transform.GetComponent<UIToggle>();
                if (toggle) {
                    // Only the initial state of the toggle is set. SetPage drives the visible
                    // highlight through m_selects.
                    toggle.startsActive = config.id == (int)m_curPage;
                }
            }
            transform = item.transform.FindChild("Vfx");
            if (transform) {
                transform.gameObject.SetActive(false);
            }
        }
        return result;
    }

    /// <summary>
    /// Same as the config overload, but the click opens the operator page with this activity's
    /// type, and the effect shows when IsLight reports a claimable reward.
    /// </summary>
    private GameObject SetupType(GameObject item, TActivityData activity) {
        GameObject result = null;
        if (item != null && activity != null) {
            var transform = item.transform.FindChild("Val");
            var uilabel = transform != null ? transform.GetComponent<UILabel>() : null;
            if (uilabel) {
                uilabel.text = activity.m_info.m_activityName;
            }
            transform = item.transform.FindChild("Bg");
            if (transform) {
                var uieventListener = UIEventListener.Get(transform.gameObject);
                uieventListener.parameter = activity.m_id;
                uieventListener.onClick = OnClickOperatorPage;
                result = transform.gameObject;
                var toggle = transform.GetComponent<UIToggle>();
                if (toggle) {
                    toggle.startsActive = m_curPage == TPageType.OperatorActivity && m_curParam == activity.m_id;
                }
            }
            transform = item.transform.FindChild("Vfx");
            if (transform) {
                transform.gameObject.SetActive(activity.IsLight());
            }
        }
        return result;
    }

    /// <summary>
    /// Always updates the highlights. Page work happens only when the page or the parameter
    /// changes, so clicking the current tab again only refreshes its highlight.
    /// </summary>
    private void SetPage(int page, int param = 0, GameObject bg = null) {
        var selectEnumerator = m_selects.GetEnumerator();
        try {
            while (selectEnumerator.MoveNext()) {
                var selection = selectEnumerator.Current;
                // When bg is null, every highlight is turned off.
                selection.Value.SetActive(selection.Key == bg);
            }
        } finally {
            selectEnumerator.Dispose();
        }
        var tpageType = (TPageType)page;
        // Only the page whose key equals the new id stays active. Every other registered page is
        // deactivated.
        if (m_curPage != tpageType || m_curParam != param) {
            m_curParam = param;
            m_curPage = tpageType;
            var pageId = GetID(m_curPage, m_curParam);
            Transform pageTransform = null;
            var pageEnumerator = m_pages.GetEnumerator();
            try {
                while (pageEnumerator.MoveNext()) {
                    var pageEntry = pageEnumerator.Current;
                    if (pageId == pageEntry.Key) {
                        pageTransform = pageEntry.Value;
                    }
                    if (pageEntry.Value) {
                        pageEntry.Value.gameObject.SetActive(pageId == pageEntry.Key);
                    }
                }
            } finally {
                pageEnumerator.Dispose();
            }
            // Valid indexes are 1 to 7 for the eight-slot arrays. None (0) just hides every page.
            if (page > 0 && page < 8) {
                // Clones the template under Anchor/Pages and registers it under the id. For
                // example, operator type 3 gets a page at key 703 that Update can destroy once the
                // activity expires.
                if (pageTransform == null && m_prefab[page] != null) {
                    var pagesRoot = base.transform.FindChild("Anchor/Pages");
                    var pageObject = NGUITools.AddChild(pagesRoot.gameObject, m_prefab[page].gameObject);
                    pageObject.SetActive(true);
                    pageTransform = pageObject.transform;
                    m_pages.Add(pageId, pageTransform);
                }
                if (pageTransform != null) {
                    // The component is added only when it is missing, so it initializes once per
                    // page object. An operator page learns its activity type only at this point.
                    var pageComponent = pageTransform.GetComponent(m_pagesType[page]);
                    if (pageComponent == null) {
                        var addedComponent = pageTransform.gameObject.AddComponent(m_pagesType[page]);
                        if (m_curPage == TPageType.OperatorActivity) {
                            var rechargeOpteratorActivity = addedComponent as RechargeOpteratorActivity;
                            if (rechargeOpteratorActivity != null) {
                                rechargeOpteratorActivity.SetType(m_curParam);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// The Bg listener's parameter holds the config id. It also becomes the default, so later
    /// rebuilds reselect this tab.
    /// </summary>
    private void OnClickPage(GameObject go) {
        var uieventListener = go != null ? go.GetComponent<UIEventListener>() : null;
        if (uieventListener) {
            m_defaultType = (TPageType)(int)uieventListener.parameter;
            SetPage((int)uieventListener.parameter, 0, go);
        }
    }

    /// <summary>
    /// Leaves m_defaultType unchanged. The parameter is the activity type and is used as the page's
    /// parameter.
    /// </summary>
    private void OnClickOperatorPage(GameObject go) {
        var uieventListener = go != null ? go.GetComponent<UIEventListener>() : null;
        if (uieventListener) {
            SetPage((int)TPageType.OperatorActivity, (int)uieventListener.parameter, go);
        }
    }

    /// <summary>
    /// These lookups return null when the page is not registered or has no component of the
    /// requested type yet. Components are added by SetPage on first show.
    /// </summary>
    private RechargeSuggest GetSuggestPage() {
        Transform transform = null;
        if (m_pages.TryGetValue(GetID(TPageType.Suggest, 0), out transform) && transform != null) {
            return transform.GetComponent<RechargeSuggest>();
        }
        return null;
    }

    public RechargePrivilegePanel GetPrivilegePage() {
        Transform transform = null;
        if (m_pages.TryGetValue(GetID(TPageType.privilege, 0), out transform) && transform != null) {
            return transform.GetComponent<RechargePrivilegePanel>();
        }
        return null;
    }

    public AngelInvestmentPanel GetAngelInvestmentPage() {
        Transform transform = null;
        if (m_pages.TryGetValue(GetID(TPageType.AngelInvestment, 0), out transform) && transform != null) {
            return transform.GetComponent<AngelInvestmentPanel>();
        }
        return null;
    }

    public RechargeFirstPanel GetRechargeFirstPage() {
        Transform transform = null;
        if (m_pages.TryGetValue(GetID(TPageType.FirstChargeHaoLi, 0), out transform) && transform != null) {
            return transform.GetComponent<RechargeFirstPanel>();
        }
        return null;
    }

    /// <summary>
    /// Shows the angel investment tab when any entry has m_leftNumber above zero, or when the list
    /// is null. A null message hides the tab.
    /// </summary>
    private void OnNetMessage(GS2U_AngelInvestmentList msg) {
        var show = false;
        if (msg == null) {
            show = false;
        } else if (msg.m_lists == null) {
            show = true;
        } else {
            for (var i = 0; i < msg.m_lists.Count; ++i) {
                if (msg.m_lists[i].m_leftNumber > 0) {
                    show = true;
                    break;
                }
            }
        }

        // Rebuilds only when visibility changes, so a repeated result does not reset the tabs.
        if (showAngelInvestment != show) {
            showAngelInvestment = show;
            ResetUI();
        }

        // Disposes the registration after the first reply, so later lists are not handled by this
        // panel instance.
        if (msgRegAngelInvestment != null) {
            msgRegAngelInvestment.Dispose();
            msgRegAngelInvestment = null;
        }
    }
}

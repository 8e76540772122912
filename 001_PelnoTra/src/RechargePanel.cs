/*
 * Keeps a per-category cache of recharge packs and shows them in a panel where the player picks a
 * row and buys it. RechargePanel asks RechargeData.GetPayData for a category. A cached list is
 * handed back at once; otherwise the callback is queued in s_onRecvPayListCall and
 * PlatformInterface.GetPayList is called. The JSON reply comes in through OnGetPayList, which
 * fills s_rcData and fires and removes the queued callbacks. After each list reply and each
 * recharge ack, a gift-state query is sent; its ack sets hasGift on cash packs and redraws the
 * open panel. RechargeReturnPanel is a separate popup that shows one reward item and sends a claim
 * message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Shop;
using Network;
using Network.Messages;
using Goods;

/// <summary>
/// Holds only static state, so one cache and one set of pending callbacks serve every panel until
/// Clear empties the cache.
/// </summary>
public class RechargeData
{
    /// <summary>
    /// The list is null when a reply had no payListResult. Otherwise it is the cached list object
    /// itself, so changes made by a receiver also change the cache.
    /// </summary>
    public delegate void OnRecvPayList(TRechargeType type, List<TPayData> rcdata);

    /// <summary>
    /// Callbacks waiting for a category's list. Several requests for the same category are merged
    /// into one multicast delegate, and an entry is removed once it has been invoked with data.
    /// </summary>
    protected static Dictionary<TRechargeType, OnRecvPayList> s_onRecvPayListCall = new Dictionary<TRechargeType, OnRecvPayList>();
    /// <summary>
    /// An entry exists only after a reply held at least one pack of that category. A missing key is
    /// what makes GetPayData go to the platform.
    /// </summary>
    static Dictionary<TRechargeType, List<TPayData>> s_rcData = new Dictionary<TRechargeType, List<TPayData>>();


    /// <summary>
    /// While false, OnPayCallback logs and drops platform pay callbacks; it is written only through
    /// the dealPayCallback setter.
    /// </summary>
    static bool s_dealPayCallback = false;


	/// <summary>
	/// Suffix appended to a pack's price in RCItem.SetupUI; the value of the second assignment is
	/// the one returned.
	/// </summary>
	public static string GetCashFlag()
	{
        string flag = "￥";
        flag = "руб.";
        return flag;
	}

    /// <summary>
    /// Sends the event id, the current game time cast to int and then to uint, and a free-text
    /// argument. The send result is only logged, so a failed send never stops the caller.
    /// </summary>
    public static void ReportEvent(TRechargeEvent evt, string param)
    {
        int cur_time = (int)GameTime.GetCurTime;
        U2GS_RecClientEvent msg = new U2GS_RecClientEvent();
        msg.m_eventID = (uint)evt;
        msg.m_eventTime = (uint)cur_time;
        msg.m_eventArgs = param;

        bool ret = Networker.Instance.SendMessage(msg);
        ULogFile.sharedInstance.Log("ReportEvent:{0},{1}, {2}", evt, param, ret);
    }

    public static bool dealPayCallback {
        set {
            s_dealPayCallback = value;
        }
    }

    /// <summary>
    /// Expects an object whose payListResult field is a string that holds a JSON array of pack
    /// objects. That string is parsed a second time below.
    /// </summary>
    public static void OnGetPayList(string json)
    {
        SimpleJSON.JSONNode node = SimpleJSON.JSONNode.Parse(json);
        SimpleJSON.JSONNode result_node = node["payListResult"];
        // With no payListResult, every pending callback is called with a null list. The callbacks
        // stay registered and the cache is untouched, so the next good reply calls them again.
        if (result_node == null)
        {
            foreach (KeyValuePair<TRechargeType, OnRecvPayList> kvp in s_onRecvPayListCall)
            {
                if (kvp.Value != null)
                {
                    kvp.Value(kvp.Key, null);
                }
            }
            return;
        }
        // Categories seen in this reply, in first-seen order. Only their callbacks fire, so a
        // callback waiting on a category absent from the reply keeps waiting.
        List<TRechargeType> recv_types = new List<TRechargeType>();
        SimpleJSON.JSONNode number_node = result_node != null ? SimpleJSON.JSONNode.Parse(result_node.Value) : null;
        if (number_node != null)
        {
            for (int i = 0; i < number_node.Count; ++i)
            {
                TPayData data = new TPayData();
                // id is the index in the reply array, counted before any pack is skipped, so
                // skipped packs leave gaps in the ids.
                data.id = i;
                // Missing text fields become empty strings rather than null.
                data.item = number_node[i]["item"] != null ? number_node[i]["item"].Value : string.Empty;
                data.name = number_node[i]["name"] != null ? number_node[i]["name"].Value : string.Empty;
                data.description = number_node[i]["description"] != null ? number_node[i]["description"].Value : string.Empty;
                data.item_code = number_node[i]["item_code"] != null ? number_node[i]["item_code"].Value : string.Empty;
                data.category = number_node[i]["category"] != null ? number_node[i]["category"].Value : string.Empty;
                // Convert.ToSingle, ToUInt64 and ToInt32 throw when a present field is not a
                // number. Such a pack is logged and skipped, and parsing goes on with the next one.
                try
                {
                    // InvariantCulture makes "4.99" parse as 4.99 whatever the device locale is.
                    // Missing numeric fields default to zero.
                    data.price = number_node[i]["price"] != null ? System.Convert.ToSingle(number_node[i]["price"].Value, System.Globalization.CultureInfo.InvariantCulture) : 0f;
                    data.end_date = number_node[i]["end_date"] != null ? System.Convert.ToUInt64(number_node[i]["end_date"].Value, System.Globalization.CultureInfo.InvariantCulture) : 0;
                    data.currency = number_node[i]["currency"] != null ? number_node[i]["currency"].Value : string.Empty;
                    data.start_date = number_node[i]["start_date"] != null ? System.Convert.ToUInt64(number_node[i]["start_date"].Value, System.Globalization.CultureInfo.InvariantCulture) : 0;
                    data.amount = number_node[i]["amount"] != null ? System.Convert.ToInt32(number_node[i]["amount"].Value, System.Globalization.CultureInfo.InvariantCulture) : 0;
                    data.discount_price = number_node[i]["discount_price"] != null ? System.Convert.ToSingle(number_node[i]["discount_price"].Value, System.Globalization.CultureInfo.InvariantCulture) : 0f;
                }
                catch (Exception ex)
                {
                    ULogFile.sharedInstance.Log(ex.ToString());
                    continue;
                }

                // Enum.Parse ignores case, so "CASH2" gives cash2. A category that matches no
                // member throws, is logged, and the pack still goes into the cash list, but
                // data.m_type is not assigned in that case.
                TRechargeType rctype = TRechargeType.cash;
                try
                {
                    rctype = (TRechargeType)Enum.Parse(typeof(TRechargeType), data.category, true);
                    data.m_type = rctype;
                }
                catch (Exception ex)
                {
                    ULogFile.sharedInstance.Log(ex.ToString());
                }
                List<TPayData> list = null;
                // Packs are appended to the category's existing list. RequestRechargeList removes
                // the entry before each request, so a fresh reply starts with an empty list.
                if (s_rcData.TryGetValue(rctype, out list) == false)
                {
                    list = new List<TPayData>();
                    s_rcData.Add(rctype, list);
                }
                list.Add(data);

                if (recv_types.Contains(rctype) == false)
                {
                    recv_types.Add(rctype);
                }
                Debug.Log("item code: " + data.item_code);
            }
        }
        // Each waiting callback gets the whole cached list for its category. An exception from one
        // callback is reported and does not stop the others.
        for (int i = 0; i < recv_types.Count; ++i)
        {
            OnRecvPayList call = null;
            if (s_onRecvPayListCall.TryGetValue(recv_types[i], out call) && call != null)
            {
                try
                {
                    call(recv_types[i], s_rcData[recv_types[i]]);
                }
                catch (System.Exception ex)
                {
                    LogUploader.LogHandler("Exception", StackTraceUtility.ExtractStringFromException(ex), LogType.Exception);
                    CrashReporter.Report(LogType.Exception, StackTraceUtility.ExtractStringFromException(ex));
                }
                // Removed after running, even if it threw, so a queued request is answered once;
                // later GetPayData calls with a filled cache call back directly.
                s_onRecvPayListCall.Remove(recv_types[i]);
            }
        }

        // Asked after every list reply, because hasGift is computed against the cached cash packs.
        QueryGiftState();
    }

    /// <summary>
    /// The raw info is reported first. A reply with no billNo, or an empty one, sends nothing
    /// further. Otherwise a request carrying the client id, billNo and accessToken goes to the
    /// server, and its order id is reported after sending.
    /// </summary>
    public static void OnPayCallback(string info)
    {
        if (s_dealPayCallback == false)
        {
            ULogFile.sharedInstance.LogEx("recharge", "ignore pay callback");
            return;
        }
        ReportEvent(TRechargeEvent.SDKPayCallback, info);
        SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(info);
        SimpleJSON.JSONNode billnode = (node != null) ? node["billNo"] : null;
        if (billnode == null || billnode.Value.Length == 0)
        {
            return;
        }
        U2GS_RequestRecharge request = new U2GS_RequestRecharge();
        request.m_selrifenCilentID = PlatformInterface.GetClientId();
        request.m_selrifenOrderID = node["billNo"].Value;
        request.m_selrifenAccessToken = node["accessToken"].Value;
        request.m_extArgs = string.Empty;

        bool ret = Networker.Instance.SendMessage(request);
        ULogFile.sharedInstance.Log("U2GS_RequestRecharge:{0}", ret);

        ReportEvent(TRechargeEvent.U2GS_ReqRecharge, request.m_selrifenOrderID);
    }

    /// <summary>
    /// The ack type GS2U_RequestRechargeHasGiftIDListAck is what OnRespRechargeHasGiftIDList takes.
    /// </summary>
    protected static void QueryGiftState()
    {
        U2GS_RequestRechargeHasGiftIDList msg = new U2GS_RequestRechargeHasGiftIDList();
        bool ret = Networker.Instance.SendMessage(msg);
        ULogFile.sharedInstance.Log("ReportEvent: send U2GS_RequestRechargeHasGiftIDList: ret = {0}", ret);
    }

    /// <summary>
    /// The order id is reported even for a null message, as "NULL". Only a non-null message
    /// triggers platform feedback, a shop seed reset, an activity refresh and a new gift query.
    /// </summary>
    public static void OnResponseRechargeAck(GS2U_RequestRechargeAck msg)
    {
        ReportEvent(TRechargeEvent.GS2U_RespRechargeAck, msg != null? msg.m_selrifenOrderID: "NULL");
        ULogFile.sharedInstance.Log("GS2U_RequestRechargeAck: {0}", msg != null? msg.m_selrifenOrderID : "NULL");

		if (msg != null)
        {
            string text = Locale.TextManager.GetText_S(ProtoTable.RechargeText.ID_SLUICE_RECHARGE_SUCESS);

            PlatformInterface.payFeedback(msg.m_selrifenOrderID.ToString());
            Singleton<ShopManager>.Instance.ResetSeed();
            RechargeActivityPanel.RefreshGetAll();

            QueryGiftState();
        }
    }

    /// <summary>
    /// A cash pack has a gift when some config's m_payMoney, cast to int, equals its amount and
    /// that config's id is not in the taken list. Example: amount 300 with config {m_id 5,
    /// m_payMoney 300} gives false when taken is [5], and true when taken is [7] or null. cash2
    /// packs keep their old hasGift.
    /// </summary>
    public static void OnRespRechargeHasGiftIDList(GS2U_RequestRechargeHasGiftIDListAck msg)
    {
        string log = string.Empty;
        if (s_rcData != null && msg != null && msg.m_confIDList != null)
        {
            if (msg.m_takenIDList != null)
            {
                for (int i = 0; i < msg.m_takenIDList.Count; ++i)
                {
                    // Taken ids are joined with a trailing comma, e.g. "3,5,", and used only for
                    // the report event.
                    log += msg.m_takenIDList[i] + ",";
                }
            }
            
            List<TPayData> rcData = null;
            if(s_rcData.TryGetValue(TRechargeType.cash, out rcData))
            {
                for (int i = 0; i < rcData.Count; ++i)
                {
                    RechargeDoubleConf conf = msg.m_confIDList.Find(o => (int)o.m_payMoney == rcData[i].amount);
                    rcData[i].hasGift = conf != null && (msg.m_takenIDList == null || msg.m_takenIDList.Exists(o => o == conf.m_id) == false);
                }
            }

            // The open panel, if any, redraws its rows so the gift line appears or disappears.
            RechargePanel panel = Singleton<UIManager>.Instance.FindUISceneByType<RechargePanel>();
            if (panel)
            {
                panel.OnGetRechargeHasGiftIDList(msg);
            }
        }
        // Reported whether or not the message was usable, with an empty list when it was not.
        ReportEvent(TRechargeEvent.GS2U_RequestRechargeHasGiftIDListAck, "take id list:" + log);
    }

    /// <summary>
    /// The callback may run before this returns (cached) or later from OnGetPayList (queued). For
    /// all, the method recurses for each integer value from cash up to, but not including, all.
    /// Exceptions, including those thrown by the callback, are reported and swallowed.
    /// </summary>
    public static void GetPayData(TRechargeType type, OnRecvPayList call)
    {
        try
        {
            if (type == TRechargeType.all)
            {
                for (TRechargeType i = TRechargeType.cash; i < TRechargeType.all; ++i)
                {
                    GetPayData(i, call);
                }
            }
            else
            {
                List<TPayData> list = null;
                if (s_rcData == null || s_rcData.TryGetValue(type, out list) == false)
                {
                    RequestRechargeList(type, call);
                }
                else if(call != null)
                {
                    call(type, list);
                }
            }        
        }
        catch (System.Exception ex)
        {
            LogUploader.LogHandler("Exception", StackTraceUtility.ExtractStringFromException(ex), LogType.Exception);
            CrashReporter.Report(LogType.Exception, StackTraceUtility.ExtractStringFromException(ex));
        }
    }

    /// <summary>
    /// Registers the callback and drops any cached list for the type. When a scene is active, it
    /// passes area and role info to the platform, then asks the platform for the list.
    /// </summary>
    protected static void RequestRechargeList(TRechargeType type, OnRecvPayList call)
    {
        if (s_rcData == null)
        {
            s_rcData = new Dictionary<TRechargeType, List<TPayData>>();
        }

        if (s_onRecvPayListCall.ContainsKey(type))
        {
            // With +=, two panels asking for the same category are both called when the reply
            // comes; adding the same delegate twice makes it run twice.
            s_onRecvPayListCall[type] += call;
        }
        else
        {
            s_onRecvPayListCall.Add(type, call);
        }

        if (s_rcData.ContainsKey(type))
        {
            // Without this, a new reply would append to the old packs, and GetPayData could hand
            // out the stale list before the new one arrives.
            s_rcData.Remove(type);
        }
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            if (Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo != null)
            {
				PlatformInterface.SetAreaInfo(Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.serverid, Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.name);

            }
            PelnoTra.LocalPlayer lp = scene.GetLocalPlayer();
            if (lp != null)
            {
				PlatformInterface.SetRoleInfo(lp.GetProp_Name(), lp.GetProp_RoleID(), lp.GetProp_Career().ToString(), (int)lp.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce), lp.props.GetBaseProp<int>(RolebaseAttribute.Diamond), lp.GetProp_Level());
            }
        }

        // all would send an empty category, but GetPayData splits all into single types and never
        // passes it here.
        PlatformInterface.GetPayList(true, type != TRechargeType.all ? type.ToString() : string.Empty);
    }
    /// <summary>
    /// The default clears every category, while a single type removes only its own list. Pending
    /// callbacks are left as they are.
    /// </summary>
    public static void Clear(TRechargeType type = TRechargeType.all)
    {
        if (s_rcData != null)
        {
            if (type == TRechargeType.all)
            {
                s_rcData.Clear();
            }
            else
            {
                s_rcData.Remove(type);
            }
        }
    }

    /// <summary>
    /// Sets area and role info as RequestRechargeList does, then starts a platform purchase of one
    /// unit at discount_price. The platform is "ios", "android" or the Unity platform name. cash2
    /// packs use the "third" channel and all others "google". A null pack still sets the info but
    /// buys nothing.
    /// </summary>
    public static void Pay(TPayData data)
    {
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            if (Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo != null)
            {
				PlatformInterface.SetAreaInfo(Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.serverid, Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.name);
            }
            PelnoTra.LocalPlayer lp = scene.GetLocalPlayer();
            if (lp != null)
            {
				PlatformInterface.SetRoleInfo(lp.GetProp_Name(), lp.GetProp_RoleID(), lp.GetProp_Career().ToString(), (int)lp.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce), lp.props.GetBaseProp<int>(RolebaseAttribute.Diamond), lp.GetProp_Level());
            }
        }
        if (data != null)
        {
            string platform = string.Empty;
            string payChannel = null; //付费通道，google or third

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                platform = "ios";
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                platform = "android";
            }
            else
            {
                platform = Application.platform.ToString();
            }
            payChannel = data.m_type == TRechargeType.cash2 ? "third" : "google";


            ReportEvent(TRechargeEvent.TryPay, data.item + "," + data.name);
            PlatformInterface.Pay(data.item, data.name, data.category, 1, data.discount_price, data.currency, platform, payChannel);
        }
    }
}

/// <summary>
/// 原 充值面板
/// </summary>
class RechargePanel : UIScene
{
    /// <summary>
    /// One row of the pack grid, added to new prefab instances at runtime. It keeps the pack it
    /// shows and toggles its "choose" highlight.
    /// </summary>
    class RCItem : MonoBehaviour
    {
        TPayData m_data = null;
        GameObject m_choose = null;

        void Awake()
        {
            Transform choose = transform.FindChild("choose");
            if (choose)
            {
                m_choose = choose.gameObject;
            }
        }
        public TPayData data { get { return m_data; } }

        /// <summary>
        /// Called on every row with the newly selected row, so only the matching row's highlight is
        /// active.
        /// </summary>
        public void OnSelectItem(RCItem item)
        {
            if (m_choose != null)
            {
                m_choose.SetActive(item == this);
            }
        }

        /// <summary>
        /// ui效果
        /// </summary>
        public void SetupUI(TPayData data)
        {
            // Hides the highlight each time, so redrawing a row clears its selected look even
            // while it is still m_selectRC.
            m_data = data;
            if (m_data != null)
            {
                Transform select = transform.FindChild("choose");
                if (select)
                {
                    select.gameObject.SetActive(false);
                }

                Transform trans = transform.FindChild("Desc");
                UILabel label = trans != null ? trans.GetComponent<UILabel>() : null;
                if (label)
                {
                    // The price uses the default float formatting plus the currency suffix. cash2
                    // rows put an empty string into the text instead.
                    string priceUnit = m_data.price.ToString() + " " + RechargeData.GetCashFlag();

                    if (m_data.m_type == TRechargeType.cash2)
                    {
                        priceUnit = string.Empty;
                    }

                    string text = string.Format(Locale.TextManager.GetText_S(ProtoTable.RechargeText.ID_RECHARGE), priceUnit);

                    if (m_data.hasGift)
                    {
                        text += '\n';
                        text += string.Format(Locale.TextManager.GetText_S(ProtoTable.RechargeText.ID_BASE_GIVE_GEM), m_data.amount);
                    }
                    label.text = text;
                }
                trans = transform.FindChild("Coin");
                label = trans != null ? trans.GetComponent<UILabel>() : null;
                if (label)
                {
                    label.text = string.Format(Locale.TextManager.GetText_S(ProtoTable.RechargeText.ID_NEED_GEM), m_data.amount);
                }
                trans = transform.FindChild("Flag");
                label = trans != null ? trans.GetComponent<UILabel>() : null;
                // The flag shows one of two fixed tags only when discount_price equals one of two
                // exact values. Any other price empties the label but leaves the flag object
                // active.
                if (label != null)
                {
                    trans.gameObject.SetActive(true);
                    if (m_data.discount_price == 9.99f)
                    {
                        label.text = "Хит";
                    }
                    else if(m_data.discount_price == 99.99f)
                    {
                        label.text = "Совет";
                    }
                    else
                    {
                        label.text = string.Empty;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Returns null after showing a prompt when the server setting hides recharge, so callers must
    /// handle null. Otherwise it reactivates an existing panel or opens the prefab.
    /// </summary>
    static public RechargePanel Open()
    {
        bool rechargeSwitch = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.GameSettingType.GlobalBitVarReadOnly_Hide_ChargeButton);
        if (rechargeSwitch)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(ProtoTable.SystemPromptText.ID_SHUT_DOWN_RECHARGE), null);
            return null;
        }

        RechargePanel panel = Singleton<UIManager>.Instance.FindUISceneByType<RechargePanel>();
        if (panel == null)
        {
            panel = Singleton<UIManager>.Instance.OpenScene<RechargePanel>("UI/Panel/Shop/Recharge", true, true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    static public void Close()
    {
        RechargePanel panel = Singleton<UIManager>.Instance.FindUISceneByType<RechargePanel>();
        if (panel != null)
        {
            panel.OnClose();
        }
    }

    /// <summary>
    /// The row whose pack the buy and More buttons purchase. Each list rebuild resets it and then
    /// selects the first shown row.
    /// </summary>
    RCItem m_selectRC = null;
    /// <summary>
    /// Rows in use, in grid order; leftover children that were deactivated are not in it.
    /// </summary>
    List<RCItem> m_items = new List<RCItem>();
    UIToggle m_toggleGoogle;
    UIToggle m_toggleThird;
    Transform m_more;

    GameObject m_prefab;

    /// <summary>
    /// Toggles appear only at level 18 or above, and the third-party one needs the server setting
    /// too. A hidden toggle does not filter rows in OnGetRCList. m_prefab is loaded first so list
    /// rebuilds can create rows.
    /// </summary>
    void Start()
    {
        m_prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Panel/Shop/RchargeItem");
        m_toggleGoogle = transform.Find("Anchor/Option/1").GetComponent<UIToggle>();
        m_toggleThird = transform.Find("Anchor/Option/2").GetComponent<UIToggle>();
        m_more = transform.Find("Anchor/More");

        bool minLevelMoe18 = false;
        if (PelnoTra.LPersistentData.props != null)
        {
            minLevelMoe18 = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) >= 18;
        }
        bool showThirdRecharge = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.GameSettingType.GGlobalBitVarReadOnly_RechargeThirdPartyTab);

        m_toggleGoogle.gameObject.SetActive(minLevelMoe18);
        if (minLevelMoe18)
        {
            m_toggleGoogle.onChange.Add(new EventDelegate(OnChoiceType));
        }
        m_toggleThird.gameObject.SetActive(minLevelMoe18 && showThirdRecharge);
        if (minLevelMoe18 && showThirdRecharge)
        {
            m_toggleThird.onChange.Add(new EventDelegate(OnChoiceType));
        }

        m_more.gameObject.SetActive(false);
        // Buys the selected pack directly with channel "ralvilor". This skips the hide-setting
        // check and RechargeData.Pay, so no TryPay event is sent and no area or role info is set.
        UIEventListener.Get(m_more.gameObject).onClick = delegate(GameObject _go)
        {
            string platform = string.Empty;
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                platform = "ios";
            }
            else if (Application.platform == RuntimePlatform.Android)
            {
                platform = "android";
            }
            else
            {
                platform = Application.platform.ToString();
            }

            TPayData data = m_selectRC != null ? m_selectRC.data : null;
            if (data != null)
            {
                PlatformInterface.Pay(data.item, data.name, data.category, 1, data.discount_price, data.currency, platform, "ralvilor");
            }
        };


        InitEvent();
        // If cash packs are already cached, OnGetRCList runs before Start returns.
        RechargeData.GetPayData(TRechargeType.cash, new RechargeData.OnRecvPayList(OnGetRCList));
    }

    private void InitEvent()
    {
        Transform t = base.transform.FindChild("Anchor/close");
        if (t)
        {
            UIEventListener.Get(t.gameObject).onClick = OnClickClose;
        }
        t = base.transform.FindChild("Anchor/buy");
        if (t)
        {
            UIEventListener.Get(t.gameObject).onClick = OnClickRecharge;
        }
    }

    /// <summary>
    /// Only cash and cash2 lists rebuild the grid. Children are reused by index, new rows are made
    /// from m_prefab, and extras are deactivated; a null list hides every row. A pack is skipped
    /// when its type's toggle is visible but off: with Third on and Google off, cash packs are
    /// skipped.
    /// </summary>
    void OnGetRCList(TRechargeType type, List<TPayData> rcData)
    {
        switch (type)
        {
            case TRechargeType.cash:
            case TRechargeType.cash2:
                m_selectRC = null;
                m_items.Clear();

                Transform grid = base.transform.FindChild("Anchor/List/Grid");
                int count = 0;
                if (grid != null && rcData != null)
                {
                    for (int j = 0; j < rcData.Count; ++j)
                    {
                        TPayData data = rcData[j];

                        if (data.m_type == TRechargeType.cash2 && m_toggleThird.gameObject.activeSelf && !m_toggleThird.value)
                        {
                            continue;
                        }

                        if (data.m_type == TRechargeType.cash && m_toggleGoogle.gameObject.activeSelf && !m_toggleGoogle.value)
                        {
                            continue;
                        }

                        GameObject go = null;
                        if (count < grid.childCount)
                        {
                            go = grid.GetChild(count).gameObject;
                        }
                        else
                        {
                            go = NGUITools.AddChild(grid.gameObject, m_prefab);
                            go.AddComponent<RCItem>();
                        }
                        go.SetActive(true);

                        RCItem rcitem = go.GetComponent<RCItem>();
                        rcitem.SetupUI(data);

                        UIEventListener.Get(go).onClick = OnSelectOption;

                        m_items.Add(rcitem);
                        // m_selectRC was reset above, so the first shown row always becomes the
                        // selection.
                        if (m_selectRC == null && count == 0)
                        {
                            OnSelectOption(go);
                        }
                        ++count;
                    }
                }
                for (int i = count; i < grid.childCount; ++i)
                {
                    grid.GetChild(i).gameObject.SetActive(false);
                }
                UIGrid uiGrid = grid.GetComponent<UIGrid>();
                if (uiGrid != null)
                {
                    // The grid is laid out again after rows were shown or hidden, and the scroll
                    // view goes back to its start.
                    uiGrid.repositionNow = true;
                }
                UIScrollView scrollView = grid.parent.GetComponent<UIScrollView>();
                if (scrollView)
                {
                    scrollView.ResetPosition();
                }
                break;
        }
    }

	private void OnClose()
	{
        Singleton<UIManager>.Instance.CloseScene(this);
	}

	private void OnClickClose(GameObject go)
	{
        OnClose();
	}
    /// <summary>
    /// Called by a row's click; every row then updates its highlight against the new selection.
    /// </summary>
    private void OnSelectOption(GameObject go)
    {
        m_selectRC = go.GetComponent<RCItem>();
        for (int i = 0; i < m_items.Count; ++i)
        {
            m_items[i].OnSelectItem(m_selectRC);
        }
    }

    /// <summary>
    /// The hide setting is checked again at purchase time, not only when the panel opens. Nothing
    /// happens without a selected row.
    /// </summary>
    private void OnClickRecharge(GameObject go)
    {
        bool rechargeSwitch = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.GameSettingType.GlobalBitVarReadOnly_Hide_ChargeButton);
        if (rechargeSwitch)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(ProtoTable.SystemPromptText.ID_SHUT_DOWN_RECHARGE), null);
            return;
        }
        TPayData data = m_selectRC != null ? m_selectRC.data : null;
        if (data != null)
        {
            RechargeData.Pay(data);
        }
    }

    /// <summary>
    /// The message is not read here, because hasGift is already set on the cached packs. SetupUI
    /// also hides every highlight, though m_selectRC stays set.
    /// </summary>
    public void OnGetRechargeHasGiftIDList(GS2U_RequestRechargeHasGiftIDListAck msg)
    {
        for (int i = 0; i < m_items.Count; ++i)
        {
            m_items[i].SetupUI(m_items[i].data);
        }
    }

    /// <summary>
    /// Reacts only to the toggle that turned on. Google requests cash packs; the other toggle
    /// requests cash2 packs and shows More when level and setting allow.
    /// </summary>
    void OnChoiceType()
    {
        if (UIToggle.current.value)
        {
            bool minLevelMoe18 = false;
            if (PelnoTra.LPersistentData.props != null)
            {
                minLevelMoe18 = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Level) >= 18;
            }
            bool showThirdRecharge = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)GameSettingData.GameSettingType.GGlobalBitVarReadOnly_RechargeThirdPartyTab);

            m_more.gameObject.SetActive(false);
            if (UIToggle.current == m_toggleGoogle)
            {
                RechargeData.GetPayData(TRechargeType.cash, new RechargeData.OnRecvPayList(OnGetRCList));
            }
            else
            {
                RechargeData.GetPayData(TRechargeType.cash2, new RechargeData.OnRecvPayList(OnGetRCList));
                if (minLevelMoe18 && showThirdRecharge)
                {
                    m_more.gameObject.SetActive(true);
                }
            }
        }
    }
}
/// <summary>
/// 充值回馈面板
/// </summary>
internal class RechargeReturnPanel : UIScene
{
    /// <summary>
    /// The same open-or-reactivate pattern as RechargePanel.Open, but with no recharge hide check.
    /// </summary>
    static public RechargeReturnPanel Open()
    {
        RechargeReturnPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<RechargeReturnPanel>();
        if (panel == null)
        {
            panel = Singleton<UIManager>.Instance.OpenScene<RechargeReturnPanel>("UI/Panel/Shop/RechargeReturn", true, true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    static public void Close()
    {
        RechargeReturnPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<RechargeReturnPanel>();
        if (panel != null)
        {
            panel.OnClose();
        }
    }

    GameObject m_return;
    GameObject m_later;
    GameObject m_extraPos;
    UILabel m_text;

    /// <summary>
    /// Template for the reward node, which InitPanel instantiates.
    /// </summary>
    UnityEngine.Object m_node;

    void Awake()
    {
        m_text = transform.FindChild("Anchor/Text").GetComponent<UILabel>();
        m_return = transform.FindChild("Anchor/Return").gameObject;
        m_later = transform.FindChild("Anchor/Later").gameObject;
        m_extraPos = transform.FindChild("Anchor/Extra/Pos").gameObject;
        m_node = ResourcesManager.sharedInstance.SyncLoadUIAsset<UnityEngine.Object>("UI/Panel/Diamond/GoodsNode");

        UIEventListener.Get(m_return).onClick = OnClickReturn;
        UIEventListener.Get(m_later).onClick = OnClickClose;

        InitPanel();
    }

    /// <summary>
    /// Reads the item id from the first setpara of the "pre_recharge" global setup. It fills the
    /// text with the pre-recharge amount and the player name, then creates one goods node under
    /// Extra/Pos holding a bound ItemInfo that shows tips when clicked.
    /// </summary>
    void InitPanel()
    {
        Database.GlobalSetup setup = Database.GlobalSetup.Get("pre_recharge");
        int extraItemID = setup.setpara.Get<int>(0);

        int preCharge = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.PriProp_PreRecharge);
        string name = PelnoTra.LPersistentData.props.GetBaseProp<string>(RolebaseAttribute.Name); 
        m_text.text = string.Format(Locale.TextManager.GetText_S(ProtoTable.RechargeText.ID_TOPUP_ACTIVITY_TEXT), preCharge, name);

        GameObject extraNode = UnityEngine.Object.Instantiate(m_node) as GameObject;
        // After parenting, the local position and scale are reset so the node sits at the anchor
        // at its own size.
        extraNode.transform.parent = m_extraPos.transform;
        extraNode.transform.localPosition = Vector3.zero;
        extraNode.transform.localScale = Vector3.one;
        ItemInfo info = new ItemInfo();
        info.m_id = (uint)extraItemID;
        info.isBind = true;
        Common.UICustomDataHolder.Get(extraNode).data = info;
        UIEventListener.Get(extraNode).onClick = OnSelected;
        GoodsNodeInfo gni = extraNode.GetComponent<GoodsNodeInfo>();
        if (gni != null)
        {
            gni.UpdateData(null);
        }
    }

    void OnClose()
    {
        Singleton<UIManager>.Instance.CloseScene(this);
    }

    /// <summary>
    /// Sends the claim with fixed type and grade values and closes without waiting for a reply.
    /// </summary>
    void OnClickReturn(GameObject go)
    {
        U2GS_RechargeGettingEvent req = new U2GS_RechargeGettingEvent();
        req.m_type = 10;
        req.m_grade = 10;
        Networker.Instance.SendMessage(req);

        OnClose();
    }

    void OnClickClose(GameObject go)
    {
        OnClose();
    }


    /// <summary>
    /// Custom data that is not a GoodsInfoBase shows no tips.
    /// </summary>
    void OnSelected(GameObject go)
    {
        if (go != null)
        {
            GoodsInfoBase info = Common.UICustomDataHolder.Get(go).data as GoodsInfoBase;

            if (info != null)
            {
                Singleton<global::UICommon.BaseTips>.Instance.TipsPanelShow((int)info.m_id, go);
            }
        }
    }

}

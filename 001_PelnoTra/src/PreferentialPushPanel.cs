/*
 * Decides when to show a discount offer panel and then drives it. QueryPushPayData checks the
 * player's level and a server switch, then asks the server for the ids already bought. The reply
 * is kept in s_limitIds and starts a mall query. That query's result, like a recharge list passed
 * to OnRecvPushPayList, is filtered into a PushData and queued in s_pushDatas. CheckPush takes the
 * front of that queue and opens or reuses the single panel, and closing the panel calls CheckPush
 * again, so queued offers show one after another. Before anything is queued, CanPush checks a
 * per-day opt-out that is stored in PlayerPrefs as pairs of id and time.
 */
using UnityEngine;
using SimpleJSON;
using System;
using System.Collections.Generic;
using Network.Messages;
using Database;
using Common;
using PelnoTra;
using Goods;

/// <summary>
/// A UIScene whose static members hold the shared state of the whole flow; each instance only
/// renders one PushData and handles its buttons.
/// </summary>
public class PreferentialPushPanel : UIScene
{
    /// <summary>
    /// One purchasable entry parsed from a recharge item's JSON item_code, keyed in
    /// PushData.m_props by TPayData.item.
    /// </summary>
    public class TPropsInfo
    {
        /// <summary>
        /// When nonzero, this id, not m_itemid, is counted against the bought-id list to enforce
        /// m_limit.
        /// </summary>
        public int m_bat_id;
        public int m_itemid;
        public int m_itemNum;
        /// <summary>
        /// Purchase cap; 0 means no cap, and negative values from the JSON are clamped to 0 when
        /// parsed.
        /// </summary>
        public int m_limit;
        public bool m_isBind;
    }

    /// <summary>
    /// Chooses whether SetupByPayData or SetupByMallData builds the rows, and so which buy handler
    /// is wired.
    /// </summary>
    public enum TPushType
    {
        Cash = 0,
        Mall = 1,
    }

    /// <summary>
    /// One queued offer; only the collections matching m_type are filled: m_props and m_data for
    /// Cash, m_malls for Mall, with the other side left null.
    /// </summary>
    protected class PushData
    {
        /// <summary>
        /// Key used by CanPush and DisablePush for the daily opt-out; both producers set it to
        /// KOnlyOneceID.
        /// </summary>
        public string m_id;
        public TPushType m_type;
        public Dictionary<string, TPropsInfo> m_props = new Dictionary<string, TPropsInfo>();
        public List<TPayData> m_data;
        public List<MallInfo> m_malls;
    }

    private const string KOnlyOneceID = "only_one";      //一次性的是这个
    /// <summary>
    /// PlayerPrefs key holding the opt-out map as text of the form key_time; repeated for each
    /// entry.
    /// </summary>
    private const string KeyOfPushSetting = "key_of_push_setting";

    private PushData m_data;
    private UILabel m_time;
    /// <summary>
    /// Set by the Choose toggle and read when the panel is destroyed, to suppress this offer for
    /// the rest of the day.
    /// </summary>
    private bool m_disableNextPush = false;

    /// <summary>
    /// Latest reply to the bought-id request. It is cleared when a new request is sent, and both
    /// data handlers do nothing while it is null.
    /// </summary>
    private static GS2U_RequestForeverLimitIDAck s_limitIds = null;
    /// <summary>
    /// Offers waiting to be shown, first in first out; each data handler clears it before
    /// refilling, and CheckPush removes the front.
    /// </summary>
    private static List<PushData> s_pushDatas = new List<PushData>();
    /// <summary>
    /// Maps an offer id to the time the player opted out; null until LoadSetting first runs, which
    /// CanPush and DisablePush trigger lazily.
    /// </summary>
    private static Dictionary<string, System.DateTime> s_disableDay = null;

    /// <summary>
    /// First step of the flow. It stops when the player's level is below the first parameter of the
    /// push_buylevel setup, which counts as 0 when the setup is missing. It also stops when the
    /// server switch is off; otherwise it asks for the ids already bought, and OnRecvPushPayData
    /// handles the answer.
    /// </summary>
    public static void QueryPushPayData()
    {
        PelnoTra.Scene activeScene = WorldState.activeScene;
        PelnoTra.LocalPlayer player = (activeScene != null) ? activeScene.GetLocalPlayer() : null;
        // With no scene or player the level is 0, which passes only when the required level is 0
        // or less.
        int curLv = (player != null) ? player.GetProp_Level() : 0;

        int lv = 0;
        GlobalSetup data = GlobalSetup.Get("push_buylevel");
        if (data != null)
        {
            lv = data.setpara.Get<int>(0);
        }

        if (curLv < lv)
        {
            return;
        }

        bool isOpen = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(1673631u);
        bool isSend = false;
        if (isOpen)
        {
            // Cleared first so that the data handlers ignore any list arriving before the fresh
            // reply.
            s_limitIds = null;
            U2GS_RequesForeverLimitID msg = new U2GS_RequesForeverLimitID();
            msg.m_type = 3;
            isSend = Network.Networker.Instance.SendMessage(msg);
        }
        ULogFile.sharedInstance.Log("Push: QueryPushPayData isOpen:{0} isSend:{1}", isOpen, isSend);
    }

    /// <summary>
    /// Only a reply of type 3, the kind requested above, is kept, and it then chains to the mall
    /// query for the push category. Any other reply clears s_limitIds, so later data handlers skip
    /// their work.
    /// </summary>
    public static void OnRecvPushPayData(GS2U_RequestForeverLimitIDAck msg)
    {
        ULogFile.sharedInstance.Log("Push: GS2U_RequestForeverLimitIDAck");

        if (msg != null && msg.m_type == 3)
        {
            ULogFile.sharedInstance.Log("Push: GS2U_RequestForeverLimitIDAck msg.m_type == (byte)3)//直购已经买的id");
            s_limitIds = msg;
            Singleton<Shop.ShopManager>.Instance.QueryMallData(Shop.TMallType.Push, OnRecvPushMallData);
        }
        else
        {
            s_limitIds = null;
        }
    }

    /// <summary>
    /// Builds the Cash offer from a recharge list. Only the props type is handled, and nothing
    /// happens until the bought-id reply is present. The queue is cleared, then refilled only if
    /// the player has not opted out today.
    /// </summary>
    protected static void OnRecvPushPayList(TRechargeType type, List<TPayData> rcData)
    {
        ULogFile.sharedInstance.Log("Push: OnRecvPushPayList type = {0}, coun = {1} ", type, rcData != null ? rcData.Count : 0);
        if (type != TRechargeType.props)
        {
            return;
        }
        if(rcData != null && s_limitIds != null)
        {
            s_pushDatas.Clear();
            if (CanPush(KOnlyOneceID) && rcData.Count > 0)
            {
                PushData pushData = new PushData();
                pushData.m_id = KOnlyOneceID;
                pushData.m_data = rcData;
                pushData.m_props = new Dictionary<string, TPropsInfo>();
                pushData.m_malls = null;
                pushData.m_type = TPushType.Cash;

                string ids = string.Empty;
                // Counts how many times each id appears in the reply, one occurrence per earlier
                // purchase; e.g. the list 7,7,9 gives 7→2 and 9→1.
                Dictionary<int, int> counter = new Dictionary<int, int>();
                int t = s_limitIds.m_iDList != null ? s_limitIds.m_iDList.Count : 0;
                for (int i = 0; i < t; ++i)
                {
                    int lid = s_limitIds.m_iDList[i];
                    if (!counter.ContainsKey(lid))
                    {
                        counter.Add(lid, 1);
                    }
                    else
                    {
                        counter[lid] = counter[lid] + 1;
                    }
                    ids += lid + ",";
                }
                ULogFile.sharedInstance.Log("Push: limit: " + ids);

                for (int i = 0; i < rcData.Count; ++i)
                {
                    TPropsInfo info = new TPropsInfo();
                    TPayData data = rcData[i];

                    {
                        // The code arrives with escaped quotes, so backslashes are stripped before
                        // it is parsed as JSON. Only the first child of the parsed node is read,
                        // and entries that fail to parse or are empty are skipped.
                        string jsonStr = data.item_code.Replace("\\", string.Empty);
                        Debug.Log("payData.item_code: " + jsonStr);

                        JSONNode jnode = JSONNode.Parse(jsonStr);
                        if (jnode == null)
                        {
                            ULogFile.sharedInstance.Log("Push: jnode  => null");
                            continue;
                        }

                        JSONNode itemNode = jnode.Count > 0 ? jnode[0] : null;
                        if (itemNode == null)
                        {
                            ULogFile.sharedInstance.Log("Push: itemNode  => null");
                            continue;
                        }

                        // Missing fields take defaults: item id 0, count 1, limit 0, not bound,
                        // bat id 0. A non-numeric value makes Convert throw.
                        info.m_itemid = (itemNode["item_id"] != null) ? System.Convert.ToInt32(itemNode["item_id"].Value) : 0;
                        info.m_itemNum = (itemNode["item_num"] != null) ? System.Convert.ToInt32(itemNode["item_num"].Value) : 1;
                        info.m_limit = (itemNode["item_limit"] != null) ? System.Convert.ToInt32(itemNode["item_limit"].Value) : 0;
                        info.m_limit = info.m_limit >= 0 ? info.m_limit : 0;
                        info.m_isBind = (itemNode["item_bind"] != null) ? System.Convert.ToBoolean(itemNode["item_bind"].Value) : false;
                        info.m_bat_id = (itemNode["bat_id"] != null) ? System.Convert.ToInt32(itemNode["bat_id"].Value) : 0;

                        int counterId = info.m_bat_id != 0 ? info.m_bat_id : info.m_itemid;
                        // Hides entries already bought up to their cap: with limit 2 and the id
                        // counted twice in the reply, 2 >= 2 and the entry is dropped. A limit of
                        // 0 never drops anything.
                        if (info.m_limit > 0 && counter.ContainsKey(counterId) && counter[counterId] >= info.m_limit)
                        {
                            ULogFile.sharedInstance.Log("Push: limit: " + counterId + " => " + counter[counterId]);
                            continue;
                        }
                        // Keyed by TPayData.item; for a repeated key the first entry wins and
                        // later ones are only logged.
                        if (!pushData.m_props.ContainsKey(data.item))
                        {
                            pushData.m_props.Add(data.item, info);
                        }
                        else
                        {
                            ULogFile.sharedInstance.Log("Push: Repeat item {0}=>{1}", data.item, data.item_code);
                        }
                    }
                }

                if (pushData.m_props.Count > 0)
                {
                    s_pushDatas.Add(pushData);
                }
                else
                {
                    // With nothing left to offer, any panel already open is closed.
                    Close();
                    ULogFile.sharedInstance.Log("Ignore push data, no valid item");
                }
            }
            // Runs even when nothing was queued, in which case it does nothing.
            CheckPush();
        }
    }

    /// <summary>
    /// Callback of the push mall query. Unlike OnRecvPushPayList, it clears the queue before the
    /// null checks, so a missing reply or list also drops pending offers. Only entries whose
    /// m_mainmenu is 6 are kept, and the bought-id reply gates the work but is not used for
    /// filtering here.
    /// </summary>
    protected static void OnRecvPushMallData(List<MallInfo> list)
    {
        s_pushDatas.Clear();
        if (s_limitIds != null && list != null && CanPush(KOnlyOneceID))
        {
            PushData pushData = new PushData();
            pushData.m_id = KOnlyOneceID;
            pushData.m_data = null;
            pushData.m_props = null;
            pushData.m_malls = new List<MallInfo>();
            pushData.m_type = TPushType.Mall;
            for (int i = 0; i < list.Count; ++i)
            {
                MallInfo info = list[i];
                if (info.m_mainmenu == 6)
                {
                    pushData.m_malls.Add(info);
                }
            }

            if (pushData.m_malls.Count > 0)
            {
                s_pushDatas.Add(pushData);
            }
            else
            {
                Close();
                ULogFile.sharedInstance.Log("Ignore push data, no valid item");
            }
        }

        CheckPush();
    }

    /// <summary>
    /// Reuses and reactivates an existing panel instance instead of opening a second one; the new
    /// data replaces any previous rows.
    /// </summary>
    protected static PreferentialPushPanel Open(PushData data)
    {
        PreferentialPushPanel scene = Singleton<UIManager>.Instance.FindUISceneByType<PreferentialPushPanel>();
        if (scene == null)
        {
            scene = Singleton<UIManager>.Instance.OpenScene<PreferentialPushPanel>("UI/Panel/Shop/PreferentialPushPanel", true, true, true);
        }
        else
        {
            scene.gameObject.SetActive(true);
        }
        scene.SetData(data);
        return scene;
    }

    /// <summary>
    /// Closes through OnClose, which also shows the next queued offer; does nothing if no panel
    /// exists.
    /// </summary>
    public static void Close()
    {
        PreferentialPushPanel scene = Singleton<UIManager>.Instance.FindUISceneByType<PreferentialPushPanel>();
        if (scene != null)
        {
            scene.OnClose();
        }
    }

    /// <summary>
    /// Rebuilds s_disableDay from PlayerPrefs. Each entry is split at its last underscore, so ids
    /// that contain underscores, such as only_one, survive. Only entries whose date is not behind
    /// today in year, month or day are kept, so yesterday's opt-outs are dropped.
    /// </summary>
    protected static void LoadSetting()
    {
        if (s_disableDay == null)
        {
            s_disableDay = new Dictionary<string, System.DateTime>();
        }

        s_disableDay.Clear();
        System.DateTime currTime = System.DateTime.Now;
        string allContent = PlayerPrefs.GetString(KeyOfPushSetting, string.Empty);
        string[] lines = allContent.Split(';');
        foreach (string l in lines)
        {
            int sep = l.LastIndexOf('_');
            if (sep > 0)
            {
                var key = l.Substring(0, sep);
                // This reads back the text that SaveSetting wrote with DateTime's default
                // formatting in the culture of that time. A text that fails to parse, as after a
                // change of culture, is skipped.
                System.DateTime d;
                if (!System.DateTime.TryParse(l.Substring(sep + 1), out d))
                {
                    continue;
                }
                // e.g. saved on the 15th and read on the 16th of the same month: Day is greater,
                // so the entry is stale and skipped.
                var isSameDay = !(currTime.Year > d.Year || currTime.Month > d.Month || currTime.Day > d.Day);
                if (key.Length > 0 && isSameDay)
                {
                    s_disableDay.Add(key, d);
                }
            }
        }
    }

    /// <summary>
    /// Writes the whole map back, replacing the stored text. Entries that CanPush removed in memory
    /// leave storage only on the next save.
    /// </summary>
    protected static void SaveSetting()
    {
        if (s_disableDay != null)
        {
            string saveData = string.Empty;
            foreach (var i in s_disableDay)
            {
                saveData += string.Format("{0}_{1};", i.Key, i.Value);
            }
            PlayerPrefs.SetString(KeyOfPushSetting, saveData);
        }
    }

    /// <summary>
    /// Records now as the opt-out time for id, replacing any older one, and saves at once.
    /// </summary>
    protected static void DisablePush(string id)
    {
        if (s_disableDay == null)
        {
            LoadSetting();
        }

        if (s_disableDay.ContainsKey(id))
        {
            s_disableDay.Remove(id);
        }
        var currTime = System.DateTime.Now;
        s_disableDay.Add(id, currTime);
        SaveSetting();
    }

    /// <summary>
    /// Returns true when id has no opt-out, or when the stored time is from an earlier day; in that
    /// case the entry is also removed from memory. Returns false only for an opt-out made today.
    /// </summary>
    protected static bool CanPush(string id)
    {
        if (s_disableDay == null)
        {
            LoadSetting();
        }
        System.DateTime preTime;
        if (s_disableDay.TryGetValue(id, out preTime))
        {
            var currTime = System.DateTime.Now;
            // Same day test as in LoadSetting: any later year, month or day ends the opt-out.
            var canPush = currTime.Year > preTime.Year || currTime.Month > preTime.Month || currTime.Day > preTime.Day;
            if(canPush)
            {
                s_disableDay.Remove(id);
            }
            return canPush;
        }
        return true;
    }

    /// <summary>
    /// Shows offers one at a time. The front is removed before opening so it is not shown again,
    /// and OnClose calls back here for the next one.
    /// </summary>
    public static void CheckPush()
    {
        ULogFile.sharedInstance.Log("Push: CheckPush count = {0},", s_pushDatas.Count);
        if (s_pushDatas.Count > 0)
        {
            var data = s_pushDatas[0];
            s_pushDatas.RemoveAt(0);
            Open(data);
        }
    }

    /// <summary>
    /// Caches the time label and wires the opt-out toggle and the close button; these child paths
    /// must exist in the prefab.
    /// </summary>
    void Awake()
    {
        Debug.Log("PreferentialPushPanel Awake");
        m_time = transform.FindChild("Anchor/Time").GetComponent<UILabel>();

        Transform btn = transform.FindChild("Anchor/Choose");
        UIEventListener.Get(btn.gameObject).onClick = OnClickChoose;

        btn = transform.FindChild("Anchor/Close");
        UIEventListener.Get(btn.gameObject).onClick = OnClickClose;
    }

    /// <summary>
    /// Saves the opt-out only if the toggle was left on when the panel is destroyed.
    /// </summary>
    protected override void OnPreDestroy()
    {
        base.OnPreDestroy();
        if (m_disableNextPush && m_data != null)
        {
            DisablePush(m_data.m_id);
        }
    }

    private void SetData(PushData data)
    {
        m_data = data;
        SetupUI();
    }

    /// <summary>
    /// Closing chains to the next queued offer.
    /// </summary>
    private void OnClose()
    {
        Singleton<UIManager>.Instance.CloseScene(this, true);
        CheckPush();
    }

    void Update()
    {
    }

    /// <summary>
    /// Null data leaves the current rows untouched.
    /// </summary>
    void SetupUI()
    {
        if (m_data == null)
        {
            return;
        }
        switch (m_data.m_type)
        {
            case TPushType.Cash:
                {
                    SetupByPayData();
                }
                break;
            case TPushType.Mall:
                {
                    SetupByMallData();
                }
                break;
        }
    }

    /// <summary>
    /// Builds one row per mall entry. Every grid child is hidden first, and row i reuses child i+1,
    /// so child 0 stays hidden. When children run out, a copy of the Item template is added, and
    /// rows left from a longer earlier list stay hidden.
    /// </summary>
    void SetupByMallData()
    {
        UIScrollView list = transform.FindChild("Anchor/List").GetComponent<UIScrollView>();
        Transform grid = transform.FindChild("Anchor/List/Grid");
        UIGrid uiGrid = grid != null ? grid.GetComponent<UIGrid>() : null;
        GameObject itmTemplate = transform.FindChild("Anchor/List/Grid/Item").gameObject;
        if (grid != null)
        {
            for (int i = 0; i < grid.childCount; ++i)
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < m_data.m_malls.Count; ++i)
            {
                MallInfo data = m_data.m_malls[i];
                GameObject obj = null;
                if (i + 1 < grid.childCount)
                {
                    obj = grid.GetChild(i + 1).gameObject;
                }
                else
                {
                    obj = NGUITools.AddChild(grid.gameObject, itmTemplate);
                }
                obj.SetActive(true);

                int price = 0;
                WealthType costType = WealthType.BindDiamond;
                // A diamond price wins over a bound-diamond price; with neither set, the price is
                // 0 and the type stays bound diamonds.
                if (data.m_gold > 0)
                {
                    costType = WealthType.Diamond;
                    price = data.m_gold;
                }
                else if (data.m_bind_gold > 0)
                {
                    costType = WealthType.BindDiamond;
                    price = data.m_bind_gold;
                }
                // Integer math in this order: price 150, rebate 80 and count 2 give 150*80/100 =
                // 120, then 240. Results that round down to 0 are shown as 1.
                int p = price * data.m_rebate / 100 * data.m_buyNumDefalut;
                p = Math.Max(p, 1);

                Transform priceTemplate = obj.transform.FindChild("Price");
                if (priceTemplate != null)
                {
                    priceTemplate.gameObject.SetActive(false);
                }

                Transform tpGold = obj.transform.FindChild("Gold");
                if (tpGold != null)
                {
                    tpGold.gameObject.SetActive(true);
                }
                UISprite goldIcon = obj.transform.FindChild("Gold/Icon").GetComponent<UISprite>();
                UILabel goldNum = obj.transform.FindChild("Gold/Tex").GetComponent<UILabel>();

                if (goldNum != null)
                {
                    goldNum.text = p.ToString();
                }

                if (goldIcon != null)
                {
                    // After the icon is set, its size is reset to the sprite's native size in the
                    // atlas.
                    UIResourPath.SetMoneyIcon(costType, goldIcon);
                    if(goldIcon.atlas != null)
                    {
                        var spriteData = goldIcon.atlas.GetSprite(goldIcon.spriteName);
                        goldIcon.width = spriteData.width;
                        goldIcon.height = spriteData.height;
                    }
                }

                // 物品
                Transform itmGrid = obj.transform.FindChild("Item");
                // The item cell is reused when the row already has a GoodGrid child; otherwise one
                // is created with a neutral local transform and the grid's layer. Mall items are
                // shown unbound.
                Database.Item info = Database.Item.Get((int)data.m_itemid);
                if (info != null)
                {
                    if (itmGrid.childCount > 0)
                    {
                        GoodGrid cgrid = itmGrid.GetChild(0).GetComponent<GoodGrid>();
                        cgrid.Set(info, (int)data.m_buyNumDefalut);
                        cgrid.SetBind(false);
                    }
                    else
                    {
                        GoodGrid cgrid = GoodGrid.Create(info, (int)data.m_buyNumDefalut);
                        cgrid.SetBind(false);
                        cgrid.gameObject.name = "Grid_" + i;
                        var trans = cgrid.transform;
                        trans.parent = itmGrid;
                        trans.localPosition = Vector3.zero;
                        trans.localRotation = Quaternion.identity;
                        trans.localScale = Vector3.one;
                        cgrid.gameObject.layer = uiGrid.gameObject.layer;
                    }
                }

                Transform buy = obj.transform.FindChild("Buy");
                if (buy != null)
                {
                    UIEventListener eventLister = UIEventListener.Get(buy.gameObject);
                    eventLister.onClick = OnClickBuy;
                    // The MallInfo travels on the listener, so OnClickBuy knows which row was
                    // clicked.
                    eventLister.parameter = data;
                }
            }
        }
        // Asks the grid to lay out the rows and scrolls the list back to its start.
        if (uiGrid != null)
        {
            uiGrid.repositionNow = true;
        }
        if (list != null)
        {
            list.ResetPosition();
        }
    }

    /// <summary>
    /// Cash counterpart of SetupByMallData, with the same row reuse. Entries missing from m_props,
    /// dropped by limits or by parse failures, are skipped; since the row index still follows i,
    /// their rows stay hidden.
    /// </summary>
    void SetupByPayData()
    {
        UIScrollView list = transform.FindChild("Anchor/List").GetComponent<UIScrollView>();
        Transform grid = transform.FindChild("Anchor/List/Grid");
        UIGrid uiGrid = grid != null ? grid.GetComponent<UIGrid>() : null;
        GameObject itmTemplate = transform.FindChild("Anchor/List/Grid/Item").gameObject;
        if (grid != null)
        {
            for (int i = 0; i < grid.childCount; ++i)
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < m_data.m_data.Count; ++i)
            {
                TPayData data = m_data.m_data[i];
                TPropsInfo info = null;
                if (!m_data.m_props.TryGetValue(data.item, out info))
                {
                    Debug.Log("item info not find:" + data.item + "= > " + data.item_code);
                    continue;
                }

                GameObject obj = null;
                if (i + 1 < grid.childCount)
                {
                    obj = grid.GetChild(i + 1).gameObject;
                }
                else
                {
                    obj = NGUITools.AddChild(grid.gameObject, itmTemplate);
                }
                obj.SetActive(true);
                string device = "￥ ";
                device = "￥ ";

                Transform priceTemplate = obj.transform.FindChild("Price");
                if (priceTemplate != null)
                {
                    // Cash rows show the price block and hide the currency block used by mall
                    // rows.
                    priceTemplate.gameObject.SetActive(true);
                }

                Transform tpGold = obj.transform.FindChild("Gold");
                if (tpGold != null)
                {
                    tpGold.gameObject.SetActive(false);
                }
                UILabel originalPrice = obj.transform.FindChild("Price/Ori/Tex").GetComponent<UILabel>();
                UILabel currentPrice = obj.transform.FindChild("Price/Cur/Tex").GetComponent<UILabel>();
                UILabel offer = obj.transform.FindChild("Price/Off/Tex").GetComponent<UILabel>();
                if (originalPrice != null)
                {
                    originalPrice.text = device + data.price.ToString();
                }
                if (currentPrice != null)
                {
                    currentPrice.text = device + data.discount_price.ToString();
                }
                if (offer != null)
                {
                    // Float ratio as a percent: discount 6 of price 12 gives 0.5*100 = 50, shown
                    // as 50%. A price of 0 yields text such as Infinity or NaN.
                    offer.text = (data.discount_price / data.price) * 100 + "%";
                }

                // 物品
                Transform itmGrid = obj.transform.FindChild("Item");
                Database.Item dt = Database.Item.Get(info.m_itemid);
                if (dt != null)
                {
                    if (itmGrid.childCount > 0)
                    {
                        GoodGrid cgrid = itmGrid.GetChild(0).GetComponent<GoodGrid>();
                        // Count and bind flag come from the parsed JSON, not from the pay entry.
                        cgrid.Set(dt, info.m_itemNum);
                        cgrid.SetBind(info.m_isBind);
                    }
                    else
                    {
                        GoodGrid cgrid = GoodGrid.Create(dt, info.m_itemNum);
                        cgrid.SetBind(info.m_isBind);
                        cgrid.gameObject.name = "Grid_" + i;
                        var trans = cgrid.transform;
                        trans.parent = itmGrid;
                        trans.localPosition = Vector3.zero;
                        trans.localRotation = Quaternion.identity;
                        trans.localScale = Vector3.one;
                        cgrid.gameObject.layer = uiGrid.gameObject.layer;
                    }
                }

                Transform buy = obj.transform.FindChild("Buy");
                if (buy != null)
                {
                    UIEventListener eventLister = UIEventListener.Get(buy.gameObject);
                    eventLister.onClick = OnClickPay;
                    // The TPayData is carried to OnClickPay in the same way.
                    eventLister.parameter = data;
                }
            }
        }
        if (uiGrid != null)
        {
            uiGrid.repositionNow = true;
        }
        if (list != null)
        {
            list.ResetPosition();
        }
    }

    void OnClickClose(GameObject go)
    {
        Close();
    }

    /// <summary>
    /// Buys one mall row. The balance check uses price*rebate/100 with a minimum of 1; e.g. 150 and
    /// 80 compare 120 with the balance. With enough money, a confirm dialog sends the purchase.
    /// Otherwise bound diamonds only get a prompt, and diamonds get an offer to open the recharge
    /// panel.
    /// </summary>
    void OnClickBuy(GameObject go)
    {
        UIEventListener ctrl = go != null ? go.GetComponent<UIEventListener>() : null;
        MallInfo info = ctrl != null ? (MallInfo)ctrl.parameter : null;
        if (info != null)
        {
            var price = 0;
            var costType = WealthType.BindDiamond;
            if (info.m_gold > 0)
            {
                costType = WealthType.Diamond;
                price = info.m_gold;
            }
            else if (info.m_bind_gold > 0)
            {
                costType = WealthType.BindDiamond;
                price = info.m_bind_gold;
            }
            var final_price = price * info.m_rebate / 100;
            final_price = Math.Max(final_price, 1);
            PelnoTra.Scene scene = WorldState.activeScene;
            PelnoTra.LocalPlayer player = (scene != null) ? scene.GetLocalPlayer() : null;
            int money = 0;
            if (player != null)
            {
                // Reads the balance for the cost type; with no player it stays 0, so the
                // not-enough branch runs.
                money = player.props.GetBaseProp<int>(costType == WealthType.BindDiamond ? RolebaseAttribute.BindDiamond : RolebaseAttribute.Diamond);
            }
            if (money >= final_price)
            {
                // 这里做道具确认提示
                ButtonInformation btnChoose = new ButtonInformation();
                ButtonInformation btnCancel = new ButtonInformation();
                btnChoose.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                btnCancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                btnChoose.buttonDelegate = (GameObject o) =>
                {
                    // Buys the default count; when the reply arrives, OnBuyResponce restarts the
                    // query chain.
                    Singleton<Shop.ShopManager>.Instance.BuyRequest(info, info.m_buyNumDefalut, costType, OnBuyResponce);
                };
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Singleton<Locale.TextManager>.Instance.GetText((Locale.TextDef)380798), btnChoose, btnCancel);
            }
            else
            {
                ButtonInformation btnChoose = new ButtonInformation();
                ButtonInformation btnCancel = new ButtonInformation();
                btnChoose.buttonName = Singleton<Locale.TextManager>.Instance.GetText((Locale.TextDef)158420);
                btnCancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();

                btnChoose.buttonDelegate = (GameObject o) =>
                {
                    RechargePanel.Open();
                };
                if (costType == WealthType.BindDiamond)
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Singleton<Locale.TextManager>.Instance.GetText((Locale.TextDef)214058));
                }
                else
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Singleton<Locale.TextManager>.Instance.GetText((Locale.TextDef)88712), btnChoose, btnCancel);
                }
            }
        }
    }

    /// <summary>
    /// Ignores the reply values and reruns QueryPushPayData, so the bought-id list and offers are
    /// fetched again and capped items drop out.
    /// </summary>
    void OnBuyResponce(uint dbid, uint num)
    {
        QueryPushPayData();
    }

    /// <summary>
    /// Confirms and starts a cash payment. The item description uses NGUI colour markup chosen by
    /// item quality, as name x3, and the localized text takes the price and that description as its
    /// two placeholders. On confirm the payment starts and the panel closes, which shows any next
    /// offer.
    /// </summary>
    void OnClickPay(GameObject go)
    {
        UIEventListener ctrl = go != null ? go.GetComponent<UIEventListener>() : null;
        TPayData pd = ctrl != null ? (TPayData)ctrl.parameter : null;
        if (pd != null && m_data != null && m_data.m_props != null)
        {
            ButtonInformation btnChoose = new ButtonInformation();
            ButtonInformation btnCancel = new ButtonInformation();
            btnChoose.buttonName = Singleton<Locale.TextManager>.Instance.GetText((Locale.TextDef)208258);
            btnCancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();

            btnChoose.buttonDelegate = (GameObject o) =>
            {
				RechargeData.Pay(pd);
				Close();
            };

            string itemDesc = string.Empty;
            TPropsInfo propInfo = null;
            m_data.m_props.TryGetValue(pd.item, out propInfo);
            Database.Item info = propInfo != null ? Database.Item.Get(propInfo.m_itemid) : null;
            if (info != null)
            {
                itemDesc = string.Format("[{0}]{1}x{2}[-]", GoodsValue.GetRGBColor(info.quality), info.name, propInfo.m_itemNum);
            }

            string message = Singleton<Locale.TextManager>.Instance.GetText((Locale.TextDef)253643);
            message = string.Format(message, "[ff0000]" + RechargeData.GetCashFlag() + pd.discount_price + "[-]", itemDesc);

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, message, btnChoose, btnCancel);
        }
    }

    /// <summary>
    /// Flips the don't-show-today choice and its check mark; OnPreDestroy applies the choice.
    /// </summary>
    void OnClickChoose(GameObject go)
    {
        m_disableNextPush = !m_disableNextPush;

        Transform select = transform.FindChild("Anchor/Choose/Select");
        if (select)
        {
            select.gameObject.SetActive(m_disableNextPush);
        }
    }
}

/// <summary>
/// One recharge product entry. item is the key used in PushData.m_props, and item_code holds the
/// backslash-escaped JSON parsed in OnRecvPushPayList. price and discount_price feed the displayed
/// prices and the percentage.
/// </summary>
public class TPayData
{
    public TRechargeType m_type;
    public int id;
    public ulong start_date;
    public ulong end_date;
    public float price;
    public float discount_price;
    public int amount;
    public bool hasGift;
    public string name;
    public string item;
    public string category;
    public string description;
    public string item_code;
    public string currency;
}

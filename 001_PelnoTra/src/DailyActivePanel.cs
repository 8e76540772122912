/*
 * Shows daily-activity progress: one page per configured activity with its count and points, and a
 * bar with reward markers placed by the active value each one needs. Awake finds the widgets,
 * hides the page and marker templates, builds both lists and hooks the close button and the
 * close-panel signal. For each entry, the shared template widgets are filled first and then
 * cloned, so each clone carries the values set just before it. A page button opens another menu
 * through the static OpenOtherPanel, which hides this panel until the close-panel signal names the
 * panel it opened. Marker clicks either show an item tip or send a claim message for that active
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyActivePanel : UIScene
{
    /// <summary>
    /// Horizontal distance between page entries in UpdatePagePos.
    /// </summary>
    private const float spacing = 210;
    /// <summary>
    /// Lets the static OpenOtherPanel reach the open instance; set in Awake and cleared in
    /// OnPreDestroy.
    /// </summary>
    private static DailyActivePanel thisPanel;
    #region Frame Params
    private Transform contentTrs = null;
    private UILabel m_curActiveValue = null;
    private UISprite m_curPrograssBar = null;
    private GameObject m_pageParent = null;
    private GameObject m_pageItem = null;
    private UILabel m_pageName = null;
    private UISprite m_pageIcon = null;
    private UILabel m_pageTimes = null;
    private UILabel m_finishLab = null;
    private UILabel m_pageVitality = null;
    private GameObject m_itemClone = null;
    private GameObject m_itemParent = null;
    private UISprite m_itemIcon = null;
    private UILabel m_itemState = null;
    /// <summary>
    /// Bar width read once in Awake, used to turn an active value into a marker x position.
    /// </summary>
    private float barLength = 0;
    /// <summary>
    /// Largest reward threshold, found by InitRewardItemList; the fill amount and marker positions
    /// are fractions of it.
    /// </summary>
    private int maxActiveValue = 0;
    private int curAllActiveValue = 0;

    #endregion

    #region System Function

    private void Awake()
    {
        thisPanel = this;
        contentTrs = this.transform.FindChild("Anchor/Offset/Content/DailyActive");
        Transform pageTrs = contentTrs.FindChild("List/Offset");
        m_pageParent = pageTrs.gameObject;
        m_pageItem = pageTrs.FindChild("Page").gameObject;
        // Scaling the template to zero hides it, while it stays available to fill and clone.
        m_pageItem.transform.localScale = Vector3.zero;
        m_pageName = m_pageItem.transform.FindChild("Name").GetComponent<UILabel>();
        m_pageIcon = m_pageItem.transform.FindChild("Icon").GetComponent<UISprite>();
        m_finishLab = m_pageItem.transform.FindChild("Finish").GetComponent<UILabel>();
        m_pageTimes = m_pageItem.transform.FindChild("Times/Value").GetComponent<UILabel>();
        m_pageVitality = m_pageItem.transform.FindChild("Vitality/Value").GetComponent<UILabel>();

        Transform volumeTrs = contentTrs.FindChild("ActiveDegree/Bar");
        m_itemParent = volumeTrs.FindChild("ItemList").gameObject;
        m_itemClone = m_itemParent.transform.FindChild("Item").gameObject;
        m_itemClone.transform.localScale = Vector3.zero;
        m_itemIcon = m_itemClone.transform.FindChild("Icon").GetComponent<UISprite>();
        m_itemState = m_itemClone.transform.FindChild("State").GetComponent<UILabel>();
        m_curActiveValue = volumeTrs.FindChild("Num").GetComponent<UILabel>();
        m_curPrograssBar = volumeTrs.FindChild("Bar").GetComponent<UISprite>();
        barLength = m_curPrograssBar.width;

        // InitRewardShow must run after the widget lookups above, because it writes into the
        // template widgets before cloning them.
        InitPageInfos();
        InitRewardShow();
        contentTrs.FindChild("List").GetComponent<UIScrollView>().ResetPosition();

        // Unsubscribed in OnPreDestroy so the signal does not keep calling a destroyed panel.
        Game.Sig.scene.slot_ClosePanel += OnClosePanel;
        UIEventListener.Get(transform.FindChild("Anchor/Offset/CloseButton").gameObject).onClick += delegate
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        };
    }

    /// <summary>
    /// Clears the static reference and the signal handler added in Awake.
    /// </summary>
    protected override void OnPreDestroy()
    {
        thisPanel = null;
        Game.Sig.scene.slot_ClosePanel -= OnClosePanel;
    }
    #endregion

    #region Page Relatived
    private void InitPageInfos()
    {
        // Returns without building anything if the config keys or the manager are missing.
        List<int> activeKeyList = Database.DailyActive.GetKeys();
        DailyActiveManager manager = Singleton<DailyActiveManager>.Instance;
        if (activeKeyList == null || manager == null)
            return;
        List<Database.DailyActive> activeList = new List<Database.DailyActive>();
        for (int i = 0; i < activeKeyList.Count; i++)
        {
            Database.DailyActive data = Database.DailyActive.Get(activeKeyList[i]);
            if (data != null)
                activeList.Add(data);
        }
        // Ascending by the config sort value; the grouping below keeps this order within each
        // group.
        activeList.Sort((Database.DailyActive a, Database.DailyActive b) => { return a.sort - b.sort; });
        List<GameObject> tempList = new List<GameObject>();
        List<GameObject> activeList2 = new List<GameObject>();
        List<GameObject> notActiveList = new List<GameObject>();
        for (int i = 0; i < activeList.Count; i++)
        {
            Database.DailyActive data = activeList[i];
            if (data != null)
            {
                // These writes go to the template, so NGUITools.AddChild below clones the page
                // already showing this entry's values.
                m_pageName.text = data.name;
                Database.Item item = Database.Item.Get(data.Itemshow);
                UIResourPath.SetAllIcon(ResourceType.Item, m_pageIcon, item == null ? string.Empty : item.iconPath.ToString());
                int activeTimes = manager.GetDailyActiveTimesById(data.id);
                m_pageTimes.text = string.Format("{0}/{1}", activeTimes, data.Limit);
                // Points are count times reward per completion; with 2 of 5 done and 10 per
                // completion this shows 20/50.
                m_pageVitality.text = string.Format("{0}/{1}", activeTimes * data.ActiveReward, data.Limit * data.ActiveReward);
                m_finishLab.enabled = activeTimes >= data.Limit;
                GameObject page = NGUITools.AddChild(m_pageParent, m_pageItem);
                if (page != null)
                {
                    GameObject btn = page.transform.FindChild("Button").gameObject;
                    // A finished entry hides its button and goes to the last group.
                    if (activeTimes >= data.Limit)
                    {
                        btn.transform.localScale = Vector3.zero;
                        notActiveList.Add(page);
                    }
                    else
                    {
                        // An unfinished entry gets a working button only when its target menu is
                        // open to the player; otherwise the button is hidden and the page goes to
                        // the middle group.
                        if (MainMenuPanel.IsActiveMenuActive(data.JumpId, data.JumpSonId))
                        {
                            activeList2.Add(page);
                            UIEventListener evt = UIEventListener.Get(btn);
                            // The config row is stored on the listener and read back in the
                            // handler, so each button opens its own entry.
                            evt.parameter = data;
                            evt.onClick = delegate(GameObject _go)
                            {
                                Database.DailyActive cfg = UIEventListener.Get(_go).parameter as Database.DailyActive;
                                if (cfg != null)
                                    OpenOtherPanel((TMenuType)cfg.JumpId, cfg.JumpSonId);
                            };
                        }
                        else
                        {
                            btn.transform.localScale = Vector3.zero;
                            tempList.Add(page);
                        }
                    }
                }
            }
        }
        // Final order: unfinished with a usable button, then unfinished without one, then
        // finished.
        activeList2.AddRange(tempList);
        activeList2.AddRange(notActiveList);
        UpdatePagePos(activeList2);
    }

    /// <summary>
    /// Places pages left to right at index times spacing; null entries are skipped without leaving
    /// a gap.
    /// </summary>
    private void UpdatePagePos(List<GameObject> objs)
    {
        if (objs != null)
        {
            int id = 0;
            for (int i = 0; i < objs.Count; i++)
            {
                GameObject dObj = objs[i];
                if (dObj != null)
                {
                    dObj.transform.localPosition = new Vector3(id * spacing, 0, 0);
                    id++;
                }
            }
        }
    }
    #endregion

    #region Reward Relatived
    /// <summary>
    /// Builds the markers along the bar and sets the current value and fill.
    /// </summary>
    private void InitRewardShow()
    {
        // Called first because it also sets maxActiveValue, which the fill and the marker
        // positions divide by.
        RewardInfo[] rewardInfoList = InitRewardItemList();
        curAllActiveValue = Singleton<DailyActiveManager>.Instance.GetDialyActiveValue();
        
        m_curActiveValue.text = curAllActiveValue.ToString();
        m_curPrograssBar.fillAmount = (float)curAllActiveValue / (float)maxActiveValue;
        // With no reward config, only the current value and the fill are shown.
        if (rewardInfoList == null || rewardInfoList.Length <= 0)
            return;
        for (int i = 0; i < rewardInfoList.Length; i++)
        {
            RewardInfo thisReward = rewardInfoList[i];
            // Null slots come from config rows with fewer than two values and are skipped.
            if (thisReward != null)
            {
                Database.Item item = Database.Item.Get(thisReward.itemId);
                UIResourPath.SetAllIcon(ResourceType.Item, m_itemIcon, item == null ? "0" : item.iconPath.ToString());
                // State is applied to the template before cloning, so each clone inherits its
                // colors and any ring effect added for it.
                SetRewardState(m_itemIcon, m_itemState, thisReward.activeValue);

                GameObject rewardObj = NGUITools.AddChild(m_itemParent, m_itemClone);
                if (rewardObj != null)
                {
                    // Naming the marker after its threshold lets UpdateRewardItem find it later.
                    rewardObj.name = thisReward.activeValue.ToString();
                    // Position is the fraction of the largest threshold; with max 100, bar 400 and
                    // threshold 40, the marker sits at x 160.
                    rewardObj.transform.localPosition = new Vector3((float)thisReward.activeValue / (float)maxActiveValue * barLength, 0, 0);
                    UIEventListener evt = UIEventListener.Get(rewardObj);
                    evt.parameter = thisReward;
                    UIEventListener.Get(rewardObj).onClick = delegate(GameObject _go)
                    {
                        if (_go != null)
                        {
                            RewardInfo data = UIEventListener.Get(_go).parameter as RewardInfo;
                            if (data != null)
                            {
                                // A threshold above the value stored at open time, or one already
                                // claimed, only shows the item tip; otherwise a claim request is
                                // sent for that threshold.
                                if (data.activeValue > curAllActiveValue || Singleton<DailyActiveManager>.Instance.IsDailyActiveGetedReward(data.activeValue))
                                {
                                    Singleton<UICommon.BaseTips>.Instance.TipsPanelShow(data.itemId, _go, true);
                                }
                                else
                                {
                                    Network.Messages.U2GS_ReceiveDailyActiveAward _u2gs = new Network.Messages.U2GS_ReceiveDailyActiveAward();
                                    _u2gs.m_dailyActivityValue = (ushort)data.activeValue;
                                    Network.Networker.Instance.SendMessage(_u2gs);
                                }
                            }
                        }
                    };
                }
            }
        }
    }

    /// <summary>
    /// Reads the activereward setup as a list of pairs: entry 0 is the required active value and
    /// entry 1 is the reward item ID.
    /// </summary>
    private RewardInfo[] InitRewardItemList()
    {
        Database.GlobalSetup setCfg = Database.GlobalSetup.Get("activereward");
        if (setCfg != null && setCfg.setpara != null)
        {
            int rewardCount = setCfg.setpara.GetArrayCount();
            RewardInfo[] allRewards = new RewardInfo[rewardCount];
            for (int i = 0; i < rewardCount; i++)
            {
                Common.DataTable reward = setCfg.setpara.GetValue(i).ToTable();
                // Rows with fewer than two values leave a null slot in the returned array.
                if (reward != null && reward.GetArrayCount() >= 2)
                {
                    RewardInfo thisReward = new RewardInfo();
                    thisReward.activeValue = reward.Get<int>(0);
                    
                    thisReward.itemId = reward.Get<int>(1);
                    allRewards[i] = thisReward;
                    if (thisReward.activeValue > maxActiveValue)
                        maxActiveValue = thisReward.activeValue;
                }
            }
            return allRewards;
        }
        // Null when the setup row or its parameter is missing, so InitRewardShow places no
        // markers.
        return null;
    }

    /// <summary>
    /// Colors a marker for the threshold curValue: white when not yet reached, gray when reached
    /// and claimed, and a green label with a ring effect when reached but unclaimed.
    /// </summary>
    private void SetRewardState(UISprite spr, UILabel lab, int curValue)
    {
        if (spr == null || lab == null)
            return;
        
        Transform sprTrs = spr.transform;
        // This clears any ring effect left from a previous call, so repeated refreshes do not
        // stack rings. Each child is detached at once, since Destroy is deferred until the end of the frame.
        for (int i = sprTrs.childCount - 1; i >= 0; i--)
        {
            Transform child = sprTrs.GetChild(i);
            child.parent = null;
            Destroy(child.gameObject);
        }
        
        lab.text = curValue.ToString();

        // Compared against the total stored in InitRewardShow, not a fresh value.
        if (curValue > curAllActiveValue)
        {
            lab.color = Color.white;
            spr.color = Color.white;
        }
        else
        {
            if (Singleton<DailyActiveManager>.Instance.IsDailyActiveGetedReward(curValue))
            {
                lab.color = Color.gray;
                spr.color = Color.gray;
            }
            else
            {
                lab.color = Color.green;
                spr.color = Color.white;

                // The ring area is the sprite's larger side plus 25 in both directions; a 60x50
                // sprite gets an 85x85 area.
                int dialWidth = spr.width > spr.height ? spr.width : spr.height;
                Vector2 areaSize = new Vector2(dialWidth + 25, dialWidth + 25);
                Singleton<CommonTools.UIBtnEffectTool>.Instance.AddSkillRingAsChild(spr.gameObject, 50, areaSize);
            }
        }
    }
    #endregion

    #region Operation
    /// <summary>
    /// Shows this panel again only when the closing panel is the one this panel opened;
    /// openPanelName starts empty.
    /// </summary>
    private void OnClosePanel(string panelName)
    {
        if (thisPanel != null && thisPanel.openPanelName == panelName)
        {
            gameObject.SetActive(true);
        }
    }

    string openPanelName = string.Empty;
    /// <summary>
    /// Opens the menu first, then records that menu's panel name and hides this panel, so
    /// OnClosePanel can bring it back.
    /// </summary>
    private static void OpenOtherPanel(TMenuType type,int sonType = 0)
    {
        MainMenuPanel.MainMenuFunc(type, sonType);

        if (thisPanel != null)
        {
            thisPanel.openPanelName = MainMenuPanel.GetPanelNameByType(type).ToString();
            thisPanel.gameObject.SetActive(false);
        }
    }
    #endregion

    #region Other
    /// <summary>
    /// Refreshes one marker after its state changes; value must match a threshold, since markers
    /// are named by threshold, and an unknown value does nothing.
    /// </summary>
    public void UpdateRewardItem(int value)
    {
        Transform targetTrs = m_itemParent.transform.FindChild(value.ToString());
        if (targetTrs != null)
        {
            Transform iconTrs = targetTrs.FindChild("Icon");
            Transform stateTrs = targetTrs.FindChild("State");
            if (iconTrs != null && stateTrs != null)
            {
                SetRewardState(iconTrs.GetComponent<UISprite>(), stateTrs.GetComponent<UILabel>(), value);
            }
        }
    }
    #endregion

    #region RewardInfo Class
    /// <summary>
    /// One reward step: the active value needed and the item given.
    /// </summary>
    private class RewardInfo
    {
        public int activeValue;
        public int itemId;
    }
    #endregion
}

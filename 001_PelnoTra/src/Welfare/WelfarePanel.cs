/*
 * Builds a welfare screen: a vertical list of entry buttons filled from WelfareManager's daily
 * info, plus a content area that shows one page at a time. Awake maps each WelfareType to the
 * component class its page uses, then ResetUI rebuilds the page configs (InitConfig) and the
 * buttons (InitDailyList, then UpdateDailyList for layout). Clicking a button, or calling ToPage,
 * runs OnClickWelfare, which finds the page config by type and param, finds or clones the page
 * node, attaches the mapped component and hides every other created page. Outside code reaches the
 * live page components through GetScript and the forwarding methods, which do nothing until that
 * page has been opened once.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using System;
using Network.Messages;

namespace Welfare
{
    public class WelfarePanel : UIScene
    {
        /// <summary>
        /// When nonzero, the MobileBind entry is hidden; it is only read in the DailyObj
        /// constructor, so a change takes effect on the next ResetUI.
        /// </summary>
        public static uint showByCommand_mobileBind = 0;

        /// <summary>
        /// Describes one page: the node name under Content, a template path to clone when that node
        /// is missing, the page GameObject once created, and the type/param pair that clicks are
        /// matched on.
        /// </summary>
        private class TContentConfig
        {
            public string m_name = string.Empty;
            public string m_template = string.Empty;
            public GameObject m_content = null;
            public WelfareType m_type;
            public int m_param = 0;
            public TContentConfig(WelfareType type, string name, string template, int param = 0)
            {
                m_name = name;
                m_template = template;
                m_content = null;
                m_type = type;
                m_param = param;
            }
        }
        /// <summary>
        /// Caches the widgets of one list button and the WelfareInfo it stands for; visibility is
        /// decided once here, so UpdateDailyList only applies the stored isShow.
        /// </summary>
        private class DailyObj
        {
            public bool isShow = false;
            public Transform btnTrs;
            public GameObject vfxObj = null;
            public UISprite backSpr;
            public UISprite highSpr;
            public UILabel label;
            public WelfareInfo data;
            public DailyObj(WelfareInfo info, Transform self)
            {
                data = info;
                btnTrs = self;
                vfxObj = btnTrs.FindChild("Vfx").gameObject;
                backSpr = btnTrs.Find("Background").GetComponent<UISprite>();
                highSpr = btnTrs.Find("HighSprite").GetComponent<UISprite>();
                label = btnTrs.Find("Label").GetComponent<UILabel>();

                // Visible only when the menu open conditions pass and the show type is not NoShow;
                // MobileBind and SevenDay add a further condition below.
                isShow = MainMenuPanel.IsMenuActive(info.openconditions, info.parameter) && info.showType != WelfareShowType.NoShow;
                switch (info.type)
                {
                    case WelfareType.MobileBind:
                        {
                            isShow = isShow && WelfarePanel.showByCommand_mobileBind == 0;
                            break;
                        }
                    case WelfareType.SevenDay:
                        {
                            isShow = isShow && Singleton<WelfareManager>.Instance.NeedShowSevenDay();
                            break;
                        }

                }


            }
        }
        /// <summary>
        /// Keyed by WelfareInfo id and filled with Add, which throws on a repeated key; this is why
        /// ResetUI clears it before rebuilding.
        /// </summary>
        Dictionary<int, DailyObj> m_dailyObj = new Dictionary<int, DailyObj>();

        /// <summary>
        /// Type-to-component map used by OnClickWelfare to attach scripts, and read in reverse by
        /// GetScript to find the type for a component class.
        /// </summary>
        Dictionary<WelfareType, System.Type> m_types = new Dictionary<WelfareType, System.Type>();
        List<TContentConfig> m_contents = new List<TContentConfig>();
        List<WelfareInfo> m_dailyInfo;

        UIScrollView scroll;
        /// <summary>
        /// Replaced in InitDailyList by the template background height plus 3, e.g. a 72-pixel
        /// background gives 75-pixel spacing.
        /// </summary>
        int m_itemHeight = 75;

        /// <summary>
        /// Returns null and does nothing when SinglePanelMgr has no panel; otherwise it switches to
        /// the page with param 0.
        /// </summary>
        public static WelfarePanel Open(WelfareType type = WelfareType.EveryDay)
        {
            WelfarePanel panel = SinglePanelMgr.Instance.WelfarePanel;
            if (panel != null)
            {
                panel.ToPage(type);
            }
            return panel;
        }

        void Awake()
        {
            // Paired with CloseCamera in OnPreDestroy.
            UIManager.Instance.OpenCamera(Common.CameraType.ThreeD);

            WelfareManager.Instance.RefreshOperatorAct();

            m_types.Add(WelfareType.EveryDay, typeof(NewEveryDayPanel));
            m_types.Add(WelfareType.SevenDay, typeof(SevenDayPanel));
            m_types.Add(WelfareType.MobileBind, typeof(MobileBind));
            m_types.Add(WelfareType.FriedsLottery, typeof(LuckyCoinWelfare));
            m_types.Add(WelfareType.MonthCard, typeof(RechargeMonthCard));
            m_types.Add(WelfareType.RechargeDay, typeof(RechargeDay));
            m_types.Add(WelfareType.LeavedExp, typeof(LeavedExp));
            m_types.Add(WelfareType.ResUpdate, typeof(ResUpdateReward));
            m_types.Add(WelfareType.GrowGift, typeof(GrowGift));
            m_types.Add(WelfareType.OnlineReward, typeof(OnlineRewardPanel));
            m_types.Add(WelfareType.LevelReward, typeof(LevelRewardPanel));
            m_types.Add(WelfareType.SevendayTarget, typeof(SevendayTargetPanel));
            // One component class serves every operator-activity page; the pages are told apart by
            // param.
            m_types.Add(WelfareType.OperatorActivity, typeof(OperatorActivity));

            var td = base.transform.FindChild("Anchor/Offset/CloseButton");
            UIEventListener.Get(td.gameObject).onClick = _go =>
                {
                    UIManager.Instance.CloseScene(this, true);
                };


            // Builds the list without selecting; the first visible button is highlighted, but no
            // page is shown until a click or ToPage.
            ResetUI(false);
        }

        protected override void OnPreDestroy()
        {
            UIManager.Instance.CloseCamera(Common.CameraType.ThreeD);
        }

        /// <summary>
        /// Finds the WelfareType whose mapped class is T, then the config with that type and param;
        /// returns the component only after OnClickWelfare has created and recorded that page,
        /// otherwise null.
        /// </summary>
        public T GetScript<T>(int param = 0) where T : MonoBehaviour
        {
            WelfareType type = WelfareType.Undefine;
            foreach (var item in m_types)
            {
                if (item.Value == typeof(T))
                {
                    type = item.Key;
                    break;
                }
            }
            var config = m_contents.Find(o => o.m_type == type && o.m_param == param);
            if (config.m_content)
            {
                return config.m_content.GetComponent<T>();
            }
            return null;
        }

        void InitConfig()
        {
            // Holds a reference to the manager's list, so later reads see the manager's current
            // entries.
            m_dailyInfo = WelfareManager.Instance.m_dailyInfo;
            // Clearing drops the recorded page objects, but the page nodes stay under Content and
            // OnClickWelfare finds them again by name.
            m_contents.Clear();
            m_contents.Add(new TContentConfig(WelfareType.EveryDay, "NewEveryDay", string.Empty));
            m_contents.Add(new TContentConfig(WelfareType.SevenDay, "SevenDay", string.Empty));
            m_contents.Add(new TContentConfig(WelfareType.MobileBind, "MobileCheck", string.Empty));
            m_contents.Add(new TContentConfig(WelfareType.FriedsLottery, "FriendsLottery", string.Empty));
            m_contents.Add(new TContentConfig(WelfareType.MonthCard, "MonthCard", string.Empty));
            m_contents.Add(new TContentConfig(WelfareType.RechargeDay, "RechargeDay", string.Empty));
            m_contents.Add(new TContentConfig(WelfareType.LeavedExp, "LeavedExp", string.Empty));
            m_contents.Add(new TContentConfig(WelfareType.ResUpdate, "ResUpdate", string.Empty));
            m_contents.Add(new TContentConfig(WelfareType.GrowGift, "GrowingGift", string.Empty));
            m_contents.Add(new TContentConfig(WelfareType.OnlineReward, "OnlineReward", string.Empty));
            m_contents.Add(new TContentConfig(WelfareType.LevelReward, "LevelReward", string.Empty));
            m_contents.Add(new TContentConfig(WelfareType.SevendayTarget, "SevendayTarget", string.Empty));

            // Collects each distinct exchange type once, e.g. activities with types 3, 5, 3 give
            // [3, 5] and two pages, "OptAct_3" and "OptAct_5", with params 3 and 5.
            var dataList = new List<int>();

            var optActs = WelfareManager.Instance.m_operatorActivity;
			
            for (int i = 0; i < optActs.Count; i++)
            {
                if (!dataList.Exists(t => t == optActs[i].m_exchangeType))
                {
                    //add
                    dataList.Add((int)optActs[i].m_exchangeType);
                }
            }

            for (int i = 0; i < dataList.Count; i++)
            {
                // Only operator-activity pages name a template to clone; the fixed pages are
                // looked up by name under Content.
                m_contents.Add(new TContentConfig(WelfareType.OperatorActivity, "OptAct_" + dataList[i], 
                    "Anchor/Offset/Template/OptActivity", dataList[i]));
            }
        }

        /// <summary>
        /// Reuses existing children of ChangeButton as buttons, clones the first child when more
        /// are needed, hides the leftovers, then lays them out. Returns the first visible button,
        /// or null when ChangeButton or its first child is missing.
        /// </summary>
        GameObject InitDailyList()
        {
            var changeNode = base.transform.FindChild("Anchor/Offset/ChangeButton");
            var item = changeNode != null ? changeNode.GetChild(0) : null;
            if (changeNode == null || item == null)
            {
                return null;
            }
            int index = 0;

            scroll = changeNode.GetComponent<UIScrollView>();
            var background = item.FindChild("Background").GetComponent<UISprite>();
            m_itemHeight = background.height + 3;

            for (; index < m_dailyInfo.Count; index++)
            {
                GameObject obj = null;
                if (index < changeNode.childCount)
                {
                    obj = changeNode.GetChild(index).gameObject;
                }
                else
                {
                    obj = NGUITools.AddChild(changeNode.gameObject, item.gameObject);
                }
                // E.g. a MonthCard entry with param 0 is named "MonthCard"; a positive param is
                // appended to the type name.
                obj.name = m_dailyInfo[index].type + (m_dailyInfo[index].param <= 0 ? string.Empty : m_dailyInfo[index].param.ToString());
                obj.SetActive(true);
                UILabel label = obj.transform.FindChild("Label").GetComponent<UILabel>();
                if (label)
                {
                    label.text = m_dailyInfo[index].name;
                }
                UIEventListener liste = UIEventListener.Get(obj);
                liste.onClick = OnClickWelfare;
                // OnClickWelfare reads this WelfareInfo back to pick the page.
                liste.parameter = m_dailyInfo[index];

                m_dailyObj.Add(m_dailyInfo[index].id, new DailyObj(m_dailyInfo[index], obj.transform));
            }

            // Children beyond the number of entries are hidden rather than destroyed, so a later
            // rebuild can reuse them.
            for (; index < changeNode.childCount; index++)
            {
                changeNode.GetChild(index).gameObject.SetActive(false);
            }

            return UpdateDailyList(true);
        }

        /// <summary>
        /// Places only visible buttons, one after another; index counts visible ones only, so with
        /// 75-pixel spacing the third visible button sits at y = -150 even if hidden entries come
        /// before it. Returns the first visible button.
        /// </summary>
        GameObject UpdateDailyList(bool isFirst)
        {
            GameObject go = null;
            int index = 0;
            for (int i = 0; i < m_dailyInfo.Count; i++)
            {
                DailyObj dobj = null;
                if (m_dailyObj.TryGetValue(m_dailyInfo[i].id, out dobj))
                {
                    var info = m_dailyInfo[i];
                    dobj.btnTrs.gameObject.SetActive(dobj.isShow);
                    if (!dobj.isShow)
                    {
                        continue;
                    }

                    if (go == null)
                    {
                        go = dobj.btnTrs.gameObject;
                    }

                    // GrayShow and ShowIfOpenCondition entries are tinted gray on background,
                    // highlight and label; all others are white.
                    Color _color = info.showType == WelfareShowType.GrayShow || info.showType == WelfareShowType.ShowIfOpenCondition
                        ? Color.gray : Color.white;
                    dobj.backSpr.color = _color;
                    dobj.highSpr.color = _color;
                    dobj.label.color = _color;
                    
                    dobj.btnTrs.localPosition = new Vector3(0, -index * m_itemHeight, 0);
                    // On a first build only the first visible button is selected; on refreshes the
                    // highlight follows each toggle's current value.
                    if (isFirst)
                    {
                        dobj.btnTrs.GetComponent<UIToggle>().value = index == 0 ? true : false;
                        dobj.highSpr.alpha = index == 0 ? 1 : 0;
                    }
                    else
                    {
                        dobj.highSpr.alpha = dobj.btnTrs.GetComponent<UIToggle>().value ? 1 : 0;
                    }

                    // The effect shows only for ShowAndVfx entries whose info also asks for it.
                    dobj.vfxObj.SetActive(info.showType == WelfareShowType.ShowAndVfx && info.needVfx);
                    
                    index++;
                }
                
            }
            // Scroll is reset only on a first build, so refreshes keep the player's scroll
            // position.
            if(isFirst)
            {
                scroll.ResetPosition();
                scroll.disableDragIfFits = false;
            }

            return go;
        }

        /// <summary>
        /// Hides every page, rebuilds configs and buttons, and, when needSelFist is set, opens the
        /// first visible entry; with no visible entry go is null and OnClickWelfare returns at
        /// once.
        /// </summary>
        public void ResetUI(bool needSelFist = true)
        {
            m_dailyObj.Clear();
            var content = base.transform.FindChild("Anchor/Offset/Content");
            for (int i = 0; i < content.childCount; i++)
            {
                content.GetChild(i).gameObject.SetActive(false);
            }
            InitConfig();
            GameObject go = InitDailyList();
            if (needSelFist)
            {
                OnClickWelfare(go);
            }
        }

        public void SevenDayCheckState(int index, CheckState state)
        {
            SevenDayPanel panel = GetScript<SevenDayPanel>();
            // Only days 1 to 7 are forwarded, and only once the SevenDay page exists.
            if (index <= 7 && index >= 1 )
            {
                if (panel != null)
                {
                    panel.ChangeBtnState(index, state);
                }                                
            }
        }

        /// <summary>
        /// Refreshes the open MobileBind or LeavedExp page, does nothing page-side for EveryDay,
        /// then re-lays the list so colors and effects follow the changed info. Visibility is not
        /// recomputed here.
        /// </summary>
        public void ChangeCheckState(WelfareInfo info)
        {
            if (info == null)
            {
                return;
            }

            if (info.type == WelfareType.EveryDay)
            {

            }
            else if (info.type == WelfareType.MobileBind)
            {
                MobileBind panel = GetScript<MobileBind>();
                if (panel)
                {
                    panel.ChangeBtnState();
                }
            }
            else if (info.type == WelfareType.LeavedExp)
            {
                LeavedExp panel = GetScript<LeavedExp>();
                if (panel)
                {
                    panel.UpdateLeavedInfo();
                }
            }
            UpdateDailyList(false);
        }
        public void RechargeDailyChange(DayOfWeek day, uint rechargeMoney, uint getReward)
        {
            RechargeDay panel = GetScript<RechargeDay>();
            if (panel)
            {
                panel.SetRechargeInfo(day, rechargeMoney, getReward);
            }
        }

        /// <summary>
        /// Stops at the first button whose type and param match. It searches all built entries,
        /// including those hidden by isShow, and does nothing when none match.
        /// </summary>
        public void ToPage(WelfareType page,int param = 0)
        {
            foreach (var item in m_dailyObj.Values)
            {
                if (item.data.type == page && item.data.param == param && item.btnTrs != null)
                {
                    var toggle = item.btnTrs.GetComponent<UIToggle>();
                    if (toggle != null)
                    {
                        toggle.SetValue(true);
                    }
                    OnClickWelfare(item.btnTrs.gameObject);
                    break;
                }
            }
        }

        /// <summary>
        /// Both wrap GetScript with param 0, so they stay null until their page has been opened.
        /// </summary>
        public ResUpdateReward resUpdateReward { get { return GetScript<ResUpdateReward>(); } }
        public RechargeMonthCard monthCard { get { return GetScript<RechargeMonthCard>(); } }
        /// <summary>
        /// Resolves the clicked button's WelfareInfo to a page config, creates or reuses the page
        /// node and its component, records it, and leaves only that page active.
        /// </summary>
        void OnClickWelfare(GameObject go)
        {
            if (go == null)
            {
                return;
            }
            UIEventListener liste = go.GetComponent<UIEventListener>();
            WelfareInfo data = (WelfareInfo)(liste.parameter);
            TContentConfig content = null;
            if (data != null && (content = m_contents.Find(o => data.type == o.m_type && data.param == o.m_param)) != null)
            {
                var parent = base.transform.FindChild("Anchor/Offset/Content");
                var tran = parent.FindChild(content.m_name);
                Transform template = null;
                // A clone is made only when no node with the page name exists and the template
                // path resolves; it is renamed so later clicks find it instead of cloning again.
                if (tran == null && (template = base.transform.FindChild(content.m_template)) != null)
                {
                    tran = NGUITools.AddChild(parent.gameObject, template.gameObject).transform;
                    tran.name = content.m_name;
                }

                if (tran != null)
                {
                    Type type = typeof(Component);
                    // The component is added once and reused on later clicks.
                    if (m_types.TryGetValue(data.type, out type))
                    {
                        var script = tran.GetComponent(type);
                        if (script == null)
                        {
                            script = tran.gameObject.AddComponent(type);
                        }
                        if (data.type == WelfareType.OperatorActivity)
                        {
                            var temp = (script as OperatorActivity);
                            temp.type = data.param;
                        }
                    }
                    // Recording the page lets GetScript return its component and lets the loop
                    // below hide it when another page opens.
                    content.m_content = tran.gameObject;
                }
                // Only pages that have been created take part: the clicked one is activated and
                // the others are deactivated.
                for (int i = 0; i < m_contents.Count; i++)
                {
                    if (m_contents[i].m_content != null)
                    {
                        m_contents[i].m_content.SetActive(tran.gameObject == m_contents[i].m_content);
                    }
                }
            }
        }
    }
}

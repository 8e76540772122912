/*
 * Builds the daily activity screen: a scrollable column of buttons split over two pages by each
 * DailyInfo's btnType, plus a separate reward overview list filled from Activitylist. Awake caches
 * the scene objects and wires the listeners, then InitDailyList makes one DailyObj per configured
 * DailyType. Each DailyObj calls AppendDailyButton, which clones the button template and links it
 * through UIToggledObjects to its own content object under Content. UpdateDailyList then places,
 * colors and animates the visible buttons. pageInfo keeps the daily type to reselect for each
 * page, which lets OnClick_PageBtn and OpenByConfId scroll to that button and check it.
 * OnPreDestroy releases the effects container and the 3D camera that Awake set up.
 */
using System;
using System.Collections.Generic;
using Common;
using Locale;
using Database;
using Network;
using Network.Messages;
using Common.CommonHelper;
using PelroTo.VFX;
using NewMission;
using UnityEngine;

namespace Daily
{
    /// <summary>
    /// 每日必做：对应新UI2015，挑战（PVE/PVP）列表界面
    /// </summary>
	public class DailyPanel : UIScene
    {
        /// <summary>
        /// 存取配置界面按钮关系的一个Struct
        /// </summary>
        public class DailyObj
        {
            /// <summary>
            /// Set once in the constructor from DailyManager.IsDailyActive. UpdateDailyList reads
            /// it to hide the button, and a hidden button takes no slot in its page.
            /// </summary>
            public bool isShow;
            public uint vfxId;
            public Transform btnTrs;
            public Transform vfxParent;
            public UISprite backSpr;
            public UISprite highSpr;
            public UILabel label;

            /// <summary>
            /// The button is created through the panel's AppendDailyButton, so building a DailyObj
            /// also sets up that type's content object. The child sprites and label cached here are
            /// the ones UpdateDailyList recolors.
            /// </summary>
            public DailyObj(DailyInfo info, DailyPanel panel)
            {
                int btnId = (int)info.type;
                btnTrs = panel.AppendDailyButton(info).transform;
                vfxParent = btnTrs.FindChild("Vfx");


                backSpr = btnTrs.Find("Background").GetComponent<UISprite>();
                highSpr = btnTrs.Find("HighSprite").GetComponent<UISprite>();
                label = btnTrs.Find("Label").GetComponent<UILabel>();
                label.text = info.name;
                // The effect animation loops, so it keeps playing until UpdateDailyList stops it.
                vfxParent.GetComponent<Animation>().wrapMode = WrapMode.Loop;
                isShow = DailyManager.IsDailyActive(info);
            }
        }

        //偏移位置
        protected Transform offsetTrs;

        //两个页签
        private GameObject m_pvePageBtn;

        //几个top Button 们，typeId郑重其事地编排过
        protected GameObject m_pveButtons;
        private GameObject m_pvpPageBtn;
        protected GameObject m_pvpButtons;

        protected GameObject m_templatebutton;
        protected GameObject m_activityTemplate;
        protected GameObject m_activityParent;
        protected GameObject m_content;
        protected GameObject m_contentItemTemplate;

        BindVFXContainer m_vfxCont;

        //自己的循环任务界面
        public CycleMissionPanel m_CycleMissionPanel;

        public GameObject m_BtnCycleMission;
        protected GameObject m_CycleMission;
        /// <summary>
        /// The page now shown, 0 or 1. It starts at -1 so that no page button click matches it
        /// before Awake selects page 0.
        /// </summary>
        private int curBtnType = -1;

        /// <summary>
        /// Maps a page (btnType) to the daily type to select when that page opens.
        /// UpdateDailyList(true) seeds it with the first visible button of each page, and every
        /// daily button click overwrites it.
        /// </summary>
        private Dictionary<int, DailyType> pageInfo = new Dictionary<int, DailyType>();
        /// <summary>
        /// One entry per DailyType that has a DailyInfo, keyed by type. RefreshQueueNumber and
        /// OpenByConfId look buttons up here.
        /// </summary>
        protected Dictionary<DailyType, DailyObj> m_dailyObj = new Dictionary<DailyType, DailyObj>();

        private UIPanel btnPanel;

        private UIScrollView btnScrollView;

        /// <summary>
        /// Vertical step between buttons in one page: slot 2 sits at y = -156.
        /// </summary>
        private int m_itemHeight = 78;

        /// <summary>
        /// Shared list from DailyManager. Its order, not the enum order, decides the button slots.
        /// </summary>
        protected List<DailyInfo> m_dailyInfo;

        //竞技场：切换首页面
        public GameObject m_arenaPanelBtn;
        public ArenaPanel m_arenaPanel;

        //每日必答
        public QAPanel m_qaPanel;

        //周末PK
        public WieldBossPanel m_wildBossPanel;
        
        public Transform PanelOffset
        {
            get { return offsetTrs; }
        }

        /// <summary>
        /// The order matters. Every lookup field must be set before InitDailyList, because
        /// AppendDailyButton parents clones under the page containers and m_content.
        /// OnClick_PageBtn(0, false) must come after the list is built, because pageInfo is filled
        /// by UpdateDailyList(true).
        /// </summary>
        protected void Awake()
        {
            // Paired with CloseCamera in OnPreDestroy.
            Singleton<UIManager>.Instance.OpenCamera(Common.CameraType.ThreeD);
            m_dailyInfo = Singleton<DailyManager>.Instance.m_dailyInfo;
            offsetTrs = transform.FindChild("Anchor/Offset");
            btnScrollView = offsetTrs.FindChild("ScrollView").GetComponent<UIScrollView>();
            btnPanel = UnityUtils.RequireComponent<UIPanel>(offsetTrs.FindChild("ScrollView").gameObject);
            m_pveButtons = offsetTrs.FindChild("ScrollView/PveButton").gameObject;
            m_pvpButtons = offsetTrs.FindChild("ScrollView/PvpButton").gameObject;
            m_pvePageBtn = offsetTrs.FindChild("Pagebutton/PveButton").gameObject;
            m_pvpPageBtn = offsetTrs.FindChild("Pagebutton/PvpButton").gameObject;
            m_templatebutton = offsetTrs.FindChild("ScrollView/Template").gameObject;
            m_content = offsetTrs.FindChild("Content").gameObject;
            m_contentItemTemplate = offsetTrs.FindChild("Content/Template").gameObject;
            m_CycleMission = offsetTrs.FindChild("Content/CycleMission").gameObject;
            m_activityParent = offsetTrs.FindChild("ActivityAwardPanel/ActivityScrollView/ChangeButton").gameObject;
            // Only x and y are replaced; z keeps its scene value.
            m_activityParent.transform.localPosition = new Vector3(398.6965f, 15.0f, m_activityParent.transform.localPosition.z);
            m_activityTemplate = m_activityParent.transform.FindChild("ActivityTemplate").gameObject;


            UIEventListener.Get(offsetTrs.FindChild("CloseButton").gameObject).onClick = (go) => { Singleton<UIManager>.Instance.CloseScene(this, true); };

            // Page buttons pass isButton true, so clicking the page already shown does nothing.
            UIEventListener.Get(m_pvePageBtn).onClick = (go) => { OnClick_PageBtn(0, true); };
            UIEventListener.Get(m_pvpPageBtn).onClick = (go) => { OnClick_PageBtn(1, true); };

            // The two tabs swap between the daily view (content plus button scroll view) and the
            // reward overview panel. Each tab hides what the other shows.
            UIEventListener.Get(offsetTrs.FindChild("BG/Toggles/AchieveTog").gameObject).onClick = (go) =>
            {
                offsetTrs.FindChild("ActivityAwardPanel").gameObject.SetActive(false);
                m_content.SetActive(true);
                offsetTrs.FindChild("ScrollView").gameObject.SetActive(true);
            };

            UIEventListener.Get(offsetTrs.FindChild("BG/Toggles/RewardOverviewTog").gameObject).onClick = (go) =>
            {
                offsetTrs.FindChild("ActivityAwardPanel").gameObject.SetActive(true);
                m_content.SetActive(false);
                offsetTrs.FindChild("ScrollView").gameObject.SetActive(false);
            };

            if(m_vfxCont == null)
            {
                m_vfxCont = new BindVFXContainer();
                m_vfxCont.Bind(transform);
            }


            InitDailyList();
            InitRewardOverviewList();
            // m_arenaPanelBtn is only set when a Daily_16 button was created. Its toggle starts
            // unchecked, and the page selection below then checks the remembered button.
            if (m_arenaPanelBtn != null)
            {
                UIToggle arenaToggle = UnityUtils.RequireComponent<UIToggle>(m_arenaPanelBtn);
                if (arenaToggle != null) 
                {
                    arenaToggle.value = false;
                }
            }

            OnClick_PageBtn(0, false);

            SendQueueNumerMessage();
        }

        /// <summary>
        /// isButton false forces a refresh even when btnType is already current, which Awake and
        /// OpenByConfId rely on. The other page's buttons are hidden, the scroll resets, and the
        /// page's remembered button is scrolled into view and checked.
        /// </summary>
        private void OnClick_PageBtn(int btnType, bool isButton)
        {
            if (!isButton || btnType != curBtnType)
            {
                // Hidden by zero scale, not SetActive, so the buttons on the other page stay
                // active.
                m_pveButtons.transform.localScale = (btnType == 0) ? Vector3.one : Vector3.zero;
                m_pvpButtons.transform.localScale = (btnType == 1) ? Vector3.one : Vector3.zero;
                curBtnType = btnType;
                btnScrollView.ResetPosition();
                DailyType dailyType = DailyType.Count;
                if (pageInfo.TryGetValue(btnType, out dailyType))
                {
                    DailyObj dailyObj = null;
                    if (m_dailyObj.TryGetValue(dailyType, out dailyObj))
                    {
                        UISprite btnBackGround = dailyObj.btnTrs.Find("Background").GetComponent<UISprite>();
                        if (btnPanel && btnBackGround)
                        {
                            // The button's bottom edge measured against the clip height. Example:
                            // clip height 400, button at y -390, background 70 gives 400 - 390 -
                            // 70 = -60. pos.y is then -60 + 35 = -25, turned into 25 + 35 = 60, so
                            // the view moves up by 60.
                            float dis_y = btnPanel.baseClipRegion.w + dailyObj.btnTrs.localPosition.y - btnBackGround.height;
                            if (dis_y < 0)
                            {
                                if (btnScrollView != null)
                                {
                                    //按钮适配
                                    Vector3 pos = new Vector3(0, dis_y + btnBackGround.height / 2, 0);
                                    pos.y = Math.Abs(pos.y) + btnBackGround.height / 2;
                                    btnScrollView.MoveRelative(pos);
                                }
                            }
                        }
                        // Checking the toggle lets its UIToggledObjects show the matching content.
                        dailyObj.btnTrs.GetComponent<UIToggle>().SetValue(true);
                    }
                }
            }
        }

        private void SendRequestQueueNumber()
        {
            U2GS_RequestQueueNumber msg = new U2GS_RequestQueueNumber();
            Networker.Instance.SendMessage(msg);
        }

        /// <summary>
        /// Undoes what Awake set up: bound effects are stopped and the 3D camera is closed.
        /// </summary>
        protected override void OnPreDestroy()
        {
            if(m_vfxCont != null)
            {
                m_vfxCont.StopAll();
                m_vfxCont = null;
            }
            Singleton<UIManager>.Instance.CloseCamera(Common.CameraType.ThreeD);

        }

        #region 必做+活动界面部分
        /// <summary>
        /// 初始化必做界面
        /// </summary>
        protected virtual void InitDailyList()
        {
            // Walks DailyType values from Daily_1 while their int value is below 85. Types without
            // a DailyInfo are skipped. GetDailyInfo returns the first match, so each type gets at
            // most one button.
            for (DailyType type = DailyType.Daily_1; (int)type < 85; type++)
            {
                DailyInfo info = GetDailyInfo(type);
                if (info != null)
                {
                    // Called before the DailyObj is built, and the DailyObj constructor then reads
                    // IsDailyActive for the same info.
                    Singleton<DailyManager>.Instance.ChangeDailyInfo(info.type);
                    m_dailyObj[type] = new DailyObj(info, this);
                    UIEventListener listener = UIEventListener.Get(m_dailyObj[type].btnTrs.gameObject);
                    // The info rides on the listener so OnClick_DailyBtn can tell which type was
                    // clicked.
                    listener.parameter = info;
                    listener.onClick = OnClick_DailyBtn;
                }
            }
            // Passing true also seeds pageInfo, which the first OnClick_PageBtn in Awake depends
            // on.
            UpdateDailyList(true);
            offsetTrs.Find("ScrollView").GetComponent<UIScrollView>().ResetPosition();
        }

        /// <summary>
        /// Only records the clicked type as its page's selection. The content switch comes from the
        /// UIToggledObjects that AppendDailyButton linked to the button.
        /// </summary>
        private void OnClick_DailyBtn(GameObject go)
        {
            UIEventListener listener = null;
            if (go == null || (listener = go.GetComponent<UIEventListener>()) == null)
            {
                return;
            }
            DailyInfo info = listener.parameter as DailyInfo;
            if (info != null)
            {
                pageInfo[info.btnType] = info.type;
            }
        }
        /// <summary>
        /// 初始化获得一览界面
        /// </summary>
        private void InitRewardOverviewList()
        {
            List<int> activitylists = Activitylist.GetKeys(false);
            int activityId = 0;
            for (int i = 0; i < activitylists.Count; i++)
            {
                activityId = activitylists[i];
                // The row's position comes from each entry's id in AppendRewardOverviewItemBar,
                // not from this loop index.
                AppendRewardOverviewItemBar(Activitylist.Get(activityId));
            }
        }

        /// <summary>
        /// 添加左侧必做活动按钮
        /// </summary>
        /// <param data="info"></param>
        protected virtual GameObject AppendDailyButton(DailyInfo info)
        {
            // Both the button and its content clone are named with the numeric type.
            // RefreshQueueNumber finds the content by that name. btnType 0 puts the button in the
            // pve container; any other value puts it in the pvp container.
            string name = ((int)info.type).ToString();
            GameObject go = NGUITools.AddChild(info.btnType == 0 ? m_pveButtons : m_pvpButtons, m_templatebutton);
            go.name = name;

            GameObject clone = null;
            // Cycle mission, arena, QA and boss reuse objects already under Content. Guild battle,
            // dark land and guild resident clone their own scene objects. Every other type clones
            // the generic item template with a ChallengePanelTemplate and a loaded background.
            switch (info.type)
            {
                case DailyType.Daily_15:
                    m_BtnCycleMission = go;
                    m_CycleMissionPanel = m_CycleMission.AddComponent<CycleMissionPanel>();
                    go.GetComponent<UIToggledObjects>().activate[0] = m_CycleMission;
                    break;
                case DailyType.Daily_16:
                    m_arenaPanelBtn = go;
                    m_arenaPanel = UIHelps.RequireComponentInChild<ArenaPanel>(transform, "Anchor/Offset/Content/ArenaPanel");
                    var uiObj = UnityUtils.RequireComponent<UIToggledObjects>(go);
                    if (uiObj != null)
                    {
                        uiObj.activate[0] = m_arenaPanel.gameObject;
                    }
                    break;

                case DailyType.QuastionAndAnswer:
                    Transform tranform = transform.FindChild("Anchor/Offset/Content/QA");
                    if (tranform)
                    {
                        // The QA object is renamed to the numeric type, matching the naming of the
                        // cloned content.
                        tranform.name = name;
                        go.GetComponent<UIToggledObjects>().activate[0] = tranform.gameObject;
                        m_qaPanel = NGUITools.AddMissingComponent<QAPanel>(tranform.gameObject);
                    }
                    break;
                case DailyType.WildBoss:
                    Transform tranform2 = transform.FindChild("Anchor/Offset/Content/Boss");
                    if (tranform2)
                    {
                        UnityUtils.RequireComponent<UIToggledObjects>(go).activate[0] = tranform2.gameObject;
                        m_wildBossPanel = UnityUtils.RequireComponent<WieldBossPanel>(tranform2.gameObject);
                    }
                    break;
                case DailyType.GuildBattle:
                    clone = NGUITools.AddChild(m_content, transform.FindChild("Anchor/Offset/Content/GuildBattle").gameObject);
                    GuildBattleTemplate template = clone.AddComponent<GuildBattleTemplate>();
                    template.InitParam(info.type);
                    go.GetComponent<UIToggledObjects>().activate[0] = clone;
                    clone.name = name;
                    break;
                case DailyType.DarkLand:
                    clone = NGUITools.AddChild(m_content, transform.FindChild("Anchor/Offset/Content/DarkLand").gameObject);
                    DarkLandTemplate darkTemplate = clone.AddComponent<DarkLandTemplate>();
                    darkTemplate.InitParam(info.type);
                    go.GetComponent<UIToggledObjects>().activate[0] = clone;
                    clone.name = name;
                    break;
                case DailyType.GuildResident:
                    clone = NGUITools.AddChild(m_content, transform.FindChild("Anchor/Offset/Content/GuildResident").gameObject);
                    GuildResidentTemplate residentTemplate = clone.AddComponent<GuildResidentTemplate>();
                    residentTemplate.InitParam(info.type);
                    go.GetComponent<UIToggledObjects>().activate[0] = clone;
                    clone.name = name;
                    break;
                default:
                    clone = NGUITools.AddChild(m_content, m_contentItemTemplate);
                    ChallengePanelTemplate panelTemplate = clone.AddComponent<ChallengePanelTemplate>();
                    panelTemplate.InitParam(info.type);
                    go.GetComponent<UIToggledObjects>().activate[0] = clone;
                    clone.name = name;
                    AddTemplateBg(clone.transform);
                    break;
            }

            // LimitedActivity depends on needVfx alone. The Vfx child, by contrast, is driven in
            // UpdateDailyList and also needs isValid.
            GameObject vfx = go.transform.FindChild("LimitedActivity").gameObject;
            if (info.needVfx)
            {
                vfx.SetActive(true);
            }
            else
            {
                vfx.SetActive(false);
            }
            go.SetActive(true);
            return go;
        }

        /// <summary>
        /// The texture loads asynchronously. If the panel is destroyed before the callback runs,
        /// Unity's null check on tPanel fails and the texture is unloaded. Otherwise it is shown
        /// and tracked in m_dynaUsedTextures.
        /// </summary>
        private void AddTemplateBg(Transform trs)
        {
            if (trs != null)
            {
                DailyPanel tPanel = this;
                UITexture uiTexture = trs.FindChild("bak").GetComponent<UITexture>();
                TextureLoader.AsyncLoadTexture("Textures/UI/playerback", delegate (UnityEngine.Object retObject)
                {
                    Texture2D tex = retObject as Texture2D;
                    if(tPanel != null && uiTexture != null && tex != null)
                    {
                        uiTexture.mainTexture = tex;
                        m_dynaUsedTextures.Add(tex);
                    }
                    else
                    {
                        TextureLoader.UnloadTexture(ref tex);
                    }
                });
            }
        }

        /// <summary>
        /// 添加活动一览条目
        /// </summary>
        protected virtual GameObject AppendRewardOverviewItemBar(Activitylist info)
        {
            // Rows are placed by id: id 1 at y 0, id 3 at y -76, always at x 23. The scale below
            // ends up (1, 1, 1).
            GameObject clone = null;
            clone = NGUITools.AddChild(m_activityParent, m_activityTemplate);
            RewardOverviewTemplate panelTemplate = clone.AddComponent<RewardOverviewTemplate>();
            panelTemplate.SetData(info);
            clone.name = info.id.ToString();

            Vector3 vec = Vector3.one;

            vec.y = (info.id - 1) * -38;
            vec.x = 23;
            clone.transform.localPosition = vec;

            vec = Vector3.one;
            vec.x = 1;
            clone.transform.localScale = vec;
            clone.SetActive(true);

            return clone;
        }

        /// <summary>
        /// 获得对应的json处理结构
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        protected DailyInfo GetDailyInfo(DailyType type)
        {
            // Linear search returning the first entry of that type, or null when there is none. It
            // needs m_dailyInfo, which Awake sets.
            for (int i = 0; i < m_dailyInfo.Count; i++)
            {
                if (m_dailyInfo[i].type == type)
                {
                    return m_dailyInfo[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Walks m_dailyInfo in order and gives each visible button the next slot in its own page.
        /// Example: page 0 with A visible, B hidden and C visible puts A at y 0 and C at y -78.
        /// Invalid entries are greyed. Every call also resets the toggles and highlights, so only
        /// slot 0 of page 0 ends up checked.
        /// </summary>
        protected void UpdateDailyList(bool isFirst = false)
        {
            int curPveNum = 0;
            int curPvpNum = 0;
            for (int i = 0; i < m_dailyInfo.Count; i++)
            {
                DailyInfo dailyData = m_dailyInfo[i];
                if (dailyData != null)
                {
                    DailyObj dailyObj = null;
                    m_dailyObj.TryGetValue(dailyData.type, out dailyObj);
                    if (dailyObj != null)
                    {
                        dailyObj.btnTrs.gameObject.SetActive(dailyObj.isShow);
                        if (!dailyObj.isShow)
                        {
                            continue;
                        }
                        if (isFirst)
                        {
                            // Keeps the first visible type per page; later entries don't replace
                            // it.
                            if (!pageInfo.ContainsKey(dailyData.btnType))
                            {
                                pageInfo[dailyData.btnType] = dailyData.type;
                            }
                        }
                        Color color = dailyData.isValid ? Color.white : Color.gray;
                        dailyObj.backSpr.color = color;
                        dailyObj.highSpr.color = color;
                        dailyObj.label.color = color;
                        int slotIndex = dailyData.btnType == 0 ? curPveNum : curPvpNum;
                        dailyObj.btnTrs.localPosition = new Vector3(0, -slotIndex * m_itemHeight, 0);
                        dailyObj.btnTrs.GetComponent<UIToggle>().value = (slotIndex == 0 && dailyData.btnType == 0);
                        // Slot 0 of each page is highlighted, both the pve and the pvp page.
                        dailyObj.highSpr.alpha = (slotIndex == 0 ? 1 : 0);
                        // The effect needs both isValid and needVfx.
                        bool isPlayVfx = dailyData.isValid && dailyData.needVfx;
                        dailyObj.vfxParent.gameObject.SetActive(isPlayVfx);
                        Animation ani = dailyObj.vfxParent.GetComponent<Animation>();
                        if (ani != null)
                        {
                            if (isPlayVfx)
                            {
                                ani.Play();
                            }
                            else
                            {
                                ani.Stop();
                            }
                        }
                        if (dailyData.btnType == 0)
                        {
                            curPveNum++;
                        }
                        else
                        {
                            curPvpNum++;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// 由于新行军不再有city场景，故其积分城内会直接关掉，导致不会刷新每日必做界面，所以要重写此方法
        /// </summary>
        /// <param name="info"></param>
        public void ChangeCheckState(DailyInfo info)
        {
            // The info argument is not used; the whole list is redrawn. isShow is not recomputed,
            // so visibility stays as it was at construction, while colors, effects and positions
            // are reread.
            UpdateDailyList();
        }

        /// <summary>
        /// The id is cast to DailyType. The DailyInterface row's ispvp picks the page and is passed
        /// on as btnType. The button is then tapped through UICamera.Notify, scrolled into view
        /// with the same math as OnClick_PageBtn, checked, and recorded in pageInfo.
        /// </summary>
        public void OpenByConfId(int id)
        {
            DailyObj dailyObj = null;
            if (m_dailyObj.TryGetValue((DailyType)id, out dailyObj))
            {
                DailyInterface confData = DailyInterface.Get(id);

                if (confData != null)
                {
                    GameObject tolggleGo = confData.ispvp == 0 ? m_pvePageBtn : m_pvpPageBtn;
                    tolggleGo.GetComponent<UIToggle>().SetValue(true);
                    OnClick_PageBtn(confData.ispvp, false);
                }

                UISprite btnBackGround = dailyObj.btnTrs.Find("Background").GetComponent<UISprite>();
                UIPanel panel = (offsetTrs.FindChild("ScrollView")).GetComponent<UIPanel>();
                UIScrollView scrollView = panel.transform.GetComponent<UIScrollView>();
                if (panel && btnBackGround)
                {
                    // Sends the button an OnClick message as if it had been tapped.
                    UICamera.Notify(dailyObj.btnTrs.gameObject, "OnClick", null);
                    float dis_y = panel.baseClipRegion.w + dailyObj.btnTrs.localPosition.y - btnBackGround.height;
                    if (dis_y < 0)
                    {
                        if (scrollView != null)
                        {
                            //按钮适配
                            Vector3 pos = new Vector3(0, dis_y + btnBackGround.height / 2, 0);
                            pos.y = Math.Abs(pos.y) + btnBackGround.height / 2;
                            scrollView.MoveRelative(pos);
                        }
                    }
                }

                dailyObj.btnTrs.GetComponent<UIToggle>().SetValue(true);
                OnClick_DailyBtn(dailyObj.btnTrs.gameObject);
            }
        }

        public void RefreshQueueNumber(DailyType type)
        {
            // Looks up content by the numeric name given in AppendDailyButton. Only content
            // carrying a ChallengePanelTemplate is updated; any other content is left as it is.
            Transform typeTransform = m_content.transform.FindChild(((int)type).ToString());
            if (typeTransform != null)
            {
                ChallengePanelTemplate comp = typeTransform.GetComponent<ChallengePanelTemplate>();
                if (comp != null)
                {
                    comp.SetKingworldNumer();
                }
            }
        }

        private void SendQueueNumerMessage()
        {
            U2GS_RequestQueueNumber msgQ = new U2GS_RequestQueueNumber();
            Networker.Instance.SendMessage(msgQ);

            // The activity id and the map id from DailyManager go into the quota request; Awake
            // sends both messages once.
            U2GS_AttackDefenderQuotaNumber msgAD = new U2GS_AttackDefenderQuotaNumber();
            msgAD.m_activityID = 5;
            msgAD.m_mapID = Singleton<DailyManager>.Instance.m_KingWarWorldMapId;
            Networker.Instance.SendMessage(msgAD);
        }
    }
}

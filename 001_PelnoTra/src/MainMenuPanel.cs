/*
 * Builds a horizontal bar of menu icons from MainMenu configuration and opens the matching game
 * panel when an icon is clicked. Awake keeps only entries that pass the level or mission check,
 * sorts them by their sort field, and lays them out 120 units apart, turning on scrolling and
 * arrows when they are wider than the screen. A click goes to MainMenuFunc, which either opens a
 * panel directly or sends a server request first; the icon's badge is then cleared and the menu
 * closes. The Social entry instead toggles a row of submenu icons. MainPrompt keeps static
 * per-type badge flags, counts and their total; the menu reads these when it builds icons and
 * passes the total to MainPanel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Common;
using CommonHelper = Common.CommonHelper;
using Locale;
using Database;
using Game;
using Guild;
using PelnoTra;
using Shop;
using HUD;
using NewMission;
using Network;
using Network.Messages;

public class MainMenuPanel : UIScene
{
	/// <summary>
	/// Distance in UI units between neighbouring icon centres. Also used as the background collider
	/// height and the submenu's vertical offset.
	/// </summary>
	private const int spacing = 120;
    private const string cloneStr = "(Clone)";
    /// <summary>
    /// A loaded asset used as a template: its icon, label and badge children are reconfigured
    /// before each Instantiate, so every copy keeps the settings it had when it was cloned.
    /// </summary>
    private GameObject prefab; //菜单预制
    private Transform offsetTrans;
    private Transform backgroundTrans;
    private Transform gridTrans;

    private Transform leftPage;
    private Transform rightPage;

    private UIPanel panel;
    private UISprite iconSpr;
    private UILabel iconName;
    private GameObject isPrompt;
    private UISprite promptBg;
    private UILabel promptNumLb;
    private UIScrollBar uiScrollBar;
    private MainPanel mainPanel;

    private List<TweenPosition> sonTweenPos = new List<TweenPosition>(); //存储动画
    private bool sonMenuIsOpen = false; //子菜单是否开启状态
    private GameObject sonMenuBg; //子菜单背景Prefab
    /// <summary>
    /// Despite its name, holds the loaded submenu item asset. It is configured and then copied once
    /// per submenu item, as prefab is for main icons.
    /// </summary>
    private GameObject sonMenuClone; //子菜单克隆
    /// <summary>
    /// The submenu currently shown; it is destroyed when Social is clicked again.
    /// </summary>
    private GameObject sonMenuObj; //子菜单Obj
    private GameObject sonIsPrompt;
    private UISprite sonMenuIcon;
    private UILabel sonMenuName;
    private UILabel sonPromptNum;
    /// <summary>
    /// TMenuType.Count means no submenu is open.
    /// </summary>
    private TMenuType curSonType = TMenuType.Count;  //点击【社交】菜单，被点击的子菜单类型
    /// <summary>
    /// Entries whose effect is SonMenu, grouped by that effect; only the SonMenu key is filled or
    /// read.
    /// </summary>
    private Dictionary<MainMenu.TType, List<MainMenu>> sonMenuDic = new Dictionary<MainMenu.TType, List<MainMenu>>();

    private MenuSort menuSort = new MenuSort();

    /// <summary>
    /// 存放UI条目开启信息的字典。
    /// 条目应包含：1）主菜单；2）日常；3）日常子条目
    /// 其中，日常子条目不受客户端vInfo限制，需由服务器校验控制，客户端视情况初始化。
    /// </summary>
    public static Dictionary<int, bool> serverPanelActive = new Dictionary<int, bool>();
    /// <summary>根UI条目类型码起始值（定义在TMenuType中）。INITIALVALUE以下为主UI条目，以上为日常子条目或索引值。</summary>
    public static int panelPageTypeStart = 100;

    /// <summary>
    /// 打开界面
    /// </summary>
    /// <param name="type"></param>
    public static void MainMenuFunc(TMenuType type, int sonType = 0)
    {
        // Only the ImproveForcePanel case reads scene, to activate the panel it fetched; the other
        // assignments are not used after the switch.
        UIScene scene = null;
        switch (type)
        {
            case TMenuType.RoleInfo:
                Singleton<SinglePanelMgr>.Instance.Character.SetPanelTrue(CharacterPanel.PanelType.RoleAttribute);
                break;
            case TMenuType.Bag:
                Singleton<SinglePanelMgr>.Instance.Character.SetPanelTrue(CharacterPanel.PanelType.RolePackage);
                break;
            case TMenuType.Friend:
                FriendsPanel.Open();
                break;
            case TMenuType.Mission:
                MissionManager.Instance.MissUI.OpenMissionPanel();
                break;
            case TMenuType.Mount:
                MountAndPet.MAndPPanel.Open();
                break;
            case TMenuType.Mail:
                Singleton<SinglePanelMgr>.Instance.GetMailPanel();
                break;
            case TMenuType.Skill:
                scene = Singleton<SinglePanelMgr>.Instance.skillPanel;
                break;
            case TMenuType.Storage:
                Singleton<SinglePanelMgr>.Instance.StoragePanel(0);
                break;
            case TMenuType.Equip:
                scene = Singleton<SinglePanelMgr>.Instance.ImprovePanel(0);
                break;
            case TMenuType.Team:
                TeamPanel.Open();
                break;
            case TMenuType.Bussy:
                Bussiness.BussyPanel.Open();
                break;
            case TMenuType.Resolve:
                scene = Singleton<SinglePanelMgr>.Instance.GetResExchangePanel(ResExchangeType.Normal);
                break;
            case TMenuType.Diamond:
                Diamond.DiamondPanel.Open();
                break;
            case TMenuType.Setting:
                scene = Singleton<SinglePanelMgr>.Instance.gameSettingPanel;
                break;
            case TMenuType.Quit:
                // Shows a confirm dialog rather than quitting at once; see QuitToStartGame.
                QuitToStartGame(TextManager.GetText_S(TextDef.EXIT_GAME_PROMPT));
                break;
            case TMenuType.TransformP:
                Singleton<SinglePanelMgr>.Instance.getTransformPanel();
                break;
            case TMenuType.Help:
                HelpManager.OpenHelpPanel(true);
                break;
            case TMenuType.Copy:
                // sonType is passed through unchanged for Copy.
                CopyPanel.Open(sonType);
                break;
            case TMenuType.Notice:
                NoticePanel.OpenPanel(0);
                break;
            case TMenuType.Daily:
                Daily.DailyPanel dailyPanel = Singleton<SinglePanelMgr>.Instance.DailyPanel;
                // With sonType 0 no specific daily entry is opened.
                if (sonType != 0)
                {
                    dailyPanel.OpenByConfId(sonType);
                }
                break;
            case TMenuType.Rank:
                RankPanel.Open();
                break;
            case TMenuType.Welfare:
                Welfare.WelfarePanel.Open(Welfare.WelfareType.EveryDay);
                break;
            case TMenuType.Achievement:
                Singleton<AchievementManager>.Instance.OpenAchievePanel();
                break;
            case TMenuType.RechargeActivity:
                RechargeActivityPanel.Open();
                break;
            case TMenuType.RechargeReturn:
                RechargeReturnPanel.Open();
                break;
            case TMenuType.PetEquip:
                MountAndPet.MAndPPanel.Open();
                break;
            case TMenuType.SecretShop:
                SecretShop.Open();
                break;
            case TMenuType.Shop:
                ShopPanel.Open();
                break;
            case TMenuType.PetPVE:
                // Any non-zero sonType becomes true.
                MountAndPet.PetActivityPanel.Open(sonType == 0 ? false : true);
                break;
            case TMenuType.EquipUpStar:
                scene = Singleton<SinglePanelMgr>.Instance.ImprovePanel(1);
                break;
            case TMenuType.EquipReplace:
                scene = Singleton<SinglePanelMgr>.Instance.ImprovePanel(2);
                break;
            case TMenuType.WeaponImprove:
                GlobalUI.sharedInstance.Get<WeaponImprovePanel>(GlobalUI.GroupId.Default);
                break;
            case TMenuType.ImproveForcePanel:
                scene = GlobalUI.sharedInstance.Get<ImproveFoece.ImproveForcePanel>(GlobalUI.GroupId.Default);
                scene.gameObject.SetActive(true);
                break;
            case TMenuType.FixedEquipExchange:
                // If the exchange data has already been received, the panel opens now. Otherwise
                // isClickFor is set and the data is requested, so that the reply handler can open
                // the panel.
                if (FixedEquipExchangeLogic.isOpenedFixedPanel)
                {
                    Singleton<SinglePanelMgr>.Instance.GetFixedEquipExchangePanel();
                }
                else
                {
                    FixedEquipExchangeLogic.isClickFor = true;
                    U2GS_RequestExchangeResourceForeverLimitID msg = new U2GS_RequestExchangeResourceForeverLimitID();
                    Networker.Instance.SendMessage(msg);
                }
                break;

            case TMenuType.Partner:
                // The flag is set before the request so the handler for the companion reply knows
                // the request came from a click.
                Singleton<PanelLogicManager>.Instance.partnerLogic.isClickForPanel = true;
                U2GS_RequestCompanion gs = new U2GS_RequestCompanion();
                Networker.Instance.SendMessage(gs);
                break;
            case TMenuType.Guild:
                {
                    // Without an active scene or local player, nothing opens.
                    LocalPlayer localPlayer = WorldState.activeScene != null ? WorldState.activeScene.GetLocalPlayer() : null;
                    if (localPlayer != null)
                    {
                        var guildId = localPlayer.props.GetBaseProp<ulong>(RolebaseAttribute.GuildID);
                        // A GuildID of 0 means the player has no guild, so the guild list opens
                        // instead of the guild panel.
                        if (guildId == 0)
                        {
                            Guild.GuildListPanel.Open(false);
                        }
                        else
                        {
                            Guild.GuildPanel.Open();
                        }
                    }
                }
                break;
            case TMenuType.LotteryForm:
                // Only sends the request; nothing is opened locally.
                U2GS_OpenLotteryForm lotMsg = new U2GS_OpenLotteryForm();
                Networker.Instance.SendMessage(lotMsg);
                break;
            case TMenuType.DailyActive:
                scene = GlobalUI.sharedInstance.Get<DailyActivePanel>(GlobalUI.GroupId.Default);
                break;
            case TMenuType.Wing:
                Singleton<SinglePanelMgr>.Instance.GetWingPanel();
                break;
            case TMenuType.ResourceMake:
                ResourceMakePanel.Open();
                break;
            case TMenuType.TreasureTower:
                LotterydrawPanel.Open();
                break;
        }
    }

    /// <summary>
    /// 根据菜单类型获取对应界面名
    /// </summary>
    public static Common.UIPanelName GetPanelNameByType(TMenuType type)
    {
        // Types with no case here, such as Quit, return UIPanelName.Num.
        Common.UIPanelName panelName = Common.UIPanelName.Num;
        switch (type)
        {
            case TMenuType.RoleInfo:
            case TMenuType.Bag:
                panelName = Common.UIPanelName.CharacterPanel;
                break;
            case TMenuType.Friend:
                panelName = Common.UIPanelName.FriendsPanel;
                break;
            case TMenuType.Mission:
                panelName = Common.UIPanelName.MissionLogPanel;
                break;
            case TMenuType.Mount:
            case TMenuType.Pet:
                panelName = Common.UIPanelName.MAndPPanel;
                break;
            case TMenuType.Mail:
                panelName = Common.UIPanelName.MailPanel;
                break;
            case TMenuType.Skill:
                panelName = Common.UIPanelName.SkillPanel;
                break;
            case TMenuType.Storage:
                panelName = Common.UIPanelName.StoragePanel;
                break;
            case TMenuType.Equip:
                panelName = Common.UIPanelName.ImprovePanel;
                break;
            case TMenuType.Team:
                panelName = Common.UIPanelName.TeamPanel;
                break;
            case TMenuType.Bussy:
                panelName = Common.UIPanelName.BussyPanel;
                break;
            case TMenuType.Resolve:
                panelName = Common.UIPanelName.ResExchangePanel;
                break;
            case TMenuType.Diamond:
                panelName = Common.UIPanelName.DiamondPanel;
                break;
            case TMenuType.Guild:
                {
                    // Uses LPersistentData.props rather than the scene's local player. If props is
                    // null the result stays Num; otherwise GuildID picks GuildPanel or
                    // GuildListPanel, as in MainMenuFunc.
                    RolePropertyComponent props = LPersistentData.props;
                    if (props != null)
                    {
                        panelName = props.GetBaseProp<ulong>(RolebaseAttribute.GuildID) != 0 ? Common.UIPanelName.GuildPanel : Common.UIPanelName.GuildListPanel;
                    }
                }
                break;
            case TMenuType.Setting:
                panelName = Common.UIPanelName.GameSetting;
                break;
            case TMenuType.TransformP:
                panelName = Common.UIPanelName.TransformNewPanel;
                break;
            case TMenuType.Help:
                panelName = Common.UIPanelName.HelpPanel;
                break;
            case TMenuType.Copy:
                panelName = Common.UIPanelName.CopyPanel;
                break;
            case TMenuType.Notice:
                panelName = Common.UIPanelName.NoticePanel;
                break;
            case TMenuType.Daily:
                panelName = Common.UIPanelName.DailyPanel;
                break;
            case TMenuType.Rank:
                panelName = Common.UIPanelName.RankPanel;
                break;
            case TMenuType.Shop:
                panelName = Common.UIPanelName.ShopPanel;
                break;
            case TMenuType.Welfare:
                panelName = Common.UIPanelName.WelfarePanel;
                break;
            case TMenuType.Partner:
                panelName = Common.UIPanelName.PartnerPanel;
                break;
            case TMenuType.Achievement:
                panelName = Common.UIPanelName.AchievementPanel;
                break;
            case TMenuType.RechargeActivity:
                panelName = Common.UIPanelName.RechargeActivityPanel;
                break;
            case TMenuType.RechargeReturn:
                panelName = Common.UIPanelName.RechargeReturnPanel;
                break;
            case TMenuType.SecretShop:
                panelName = Common.UIPanelName.SecretShop;
                break;
            case TMenuType.WeaponImprove:
                panelName = Common.UIPanelName.WeaponImprovePanel;
                break;
            case TMenuType.ImproveForcePanel:
                panelName = Common.UIPanelName.ImproveForcePanel;
                break;
            case TMenuType.FixedEquipExchange:
                panelName = Common.UIPanelName.FixedEquipExchangePanel;
                break;
            case TMenuType.PetPVE:
                panelName = Common.UIPanelName.PetActivityPanel;
                break;
            case TMenuType.DailyActive:
                panelName = Common.UIPanelName.DailyActivePanel;
                break;
            case TMenuType.Wing:
                panelName = Common.UIPanelName.WingPanel;
                break;
            case TMenuType.ResourceMake:
                panelName = Common.UIPanelName.ResourceMakePanel;
                break;
        }
        return panelName;
    }

    /// <summary>
    /// 设置菜单条目打开 或者 关闭
    /// </summary>
    public static void SetServerPanelActive( TMenuType type, bool value )
    {
        // Overwrites any earlier value; there is no way to remove an entry.
        serverPanelActive[(int)type] = value;
    }

    /// <summary>
    /// 菜单是否打开
    /// </summary>
    public static bool GetServerPanelActive( int id )
    {
        // Any id the server never set counts as open, so a missing entry never hides a menu.
        bool result = true;
        if (!serverPanelActive.TryGetValue(id, out result))
        {
            result = true;
        }

        return result;
    }

    /// <summary>
    /// 获取条目开启状态：服务器状态 && 本地配置状态
    /// 注意外部引用ID是否冲突
    /// </summary>
    public static bool IsMenuActive(TMenuType type)
    {
        //获取服务器控制状态
        bool result = GetServerPanelActive((int)type);
        
        //获取本地配置
        if ((int)type < 48)
        {
            // Only ids below 48 are checked against the local MainMenu config. Ids with no config
            // entry keep the server result alone.
            MainMenu menu = MainMenu.Get((int)type);
            if (menu != null)
            {
                // Resolves to the (int, int) overload, so the entry's own type and Parameters
                // decide the local check.
                result = result && IsMenuActive(menu.type, menu.Parameters);
            }
        }
        
        return result;
    }

    /// <summary>
    /// 获取条目本地配置状态
    /// </summary>
    /// <param name="type">主菜单TMenuType、日常子条目TDailyMenuType、第三方id</param>
    /// <param name="value">接受事件类型、事件参数、第三方参数</param>
    public static bool IsMenuActive(int type, int value)
    {
        // Unknown type codes give false.
        bool result = false;

        switch ((MainMenu.TType)type)
        {
            case MainMenu.TType.Normal:
                // Parameters is the minimum level, e.g. Parameters 20 with level 25 gives true and
                // with level 15 gives false.
                result = value <= ItemCheck.GetLevel;
                break;
            case MainMenu.TType.PickTask:
                // Counts as unlocked once the mission is accepted, even if it is not yet finished.
                result = MissionManager.Instance.IsMissionAccepted(value) || MissionManager.Instance.IsMissionCompleted(value);
                break;
            case MainMenu.TType.FinishTask:
                result = MissionManager.Instance.IsMissionCompleted(value);
                break;
        }
        return result;
    }

    /// <summary>
    /// Same as IsMenuActive, except that a Daily type must also have its sonType entry active in
    /// DailyManager.
    /// </summary>
    public static bool IsActiveMenuActive(int type, int sonType)
    {
		TMenuType localType = (TMenuType)type;
        bool result = IsMenuActive(localType);
        if (result)
        {
            switch(localType)
            {
                case TMenuType.Daily:
                    result = Singleton<Daily.DailyManager>.Instance.IsDailyActive( sonType );
                    break;
            }
        }

        return result;
    }

    private void Awake()
    {
        // Hides the main panel's bottom bar while this menu is open; OnPreDestroy shows it again.
        mainPanel = Singleton<SinglePanelMgr>.Instance.mainPanel;
        if (mainPanel != null)
        {
            mainPanel.SetBottomActive(false);    
        }

        prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Panel/MainMenuPanel/Menu");
        // These children are found on the template, not on a copy, so the changes OnAddMenu makes
        // show up in every later Instantiate.
        isPrompt = prefab.transform.FindChild("Prompt").gameObject;
        promptBg = isPrompt.GetComponent<UISprite>();
        promptNumLb = isPrompt.transform.FindChild("Label").GetComponent<UILabel>();

        iconSpr = prefab.transform.FindChild("Icon").GetComponent<UISprite>();
        iconName = prefab.transform.FindChild("Label").GetComponent<UILabel>();


        offsetTrans = transform.FindChild("Anchor/Offset");
        leftPage = offsetTrans.FindChild("LeftPage");
        rightPage = offsetTrans.FindChild("RightPage");
        panel = offsetTrans.FindChild("Panel").GetComponent<UIPanel>();
        // The clipped panel stays disabled until 0.1 seconds after Awake (see the PostCall below).
        panel.enabled = false;
        backgroundTrans = offsetTrans.FindChild("BackGround");
        gridTrans = offsetTrans.FindChild("Panel/Grid");

        List<int> keys = MainMenu.GetKeys();
        List<MainMenu> panelList = new List<MainMenu>();

        for (int i = 0; i < keys.Count; i++)
        {
            MainMenu cfg = MainMenu.Get(keys[i]);
            // Entries that fail the level or mission check are skipped before their effect is
            // looked at. Effects other than ParentID and SonMenu are dropped.
            if (cfg == null || !IsMenuActive(cfg.type, cfg.Parameters))
            {
                continue;
            }

            switch((MainMenu.TType)cfg.effect)
            {
                case MainMenu.TType.ParentID:
                    panelList.Add(cfg);
                    break;
                case MainMenu.TType.SonMenu:
                    AddSonMenuDic(MainMenu.TType.SonMenu, cfg);
                    break;
            }
        }

        //菜单排序
        panelList.Sort(menuSort);
        foreach (List<MainMenu> value in sonMenuDic.Values)
        {
            if (value != null)
            {
                value.Sort(menuSort);
            }
        }

        int iconCount = 0;
        //生成图标
        for (int i = 0; i < panelList.Count; i++)
        {
            // iconCount ends equal to the number of icons created and sets each icon's x position.
            OnAddMenu(panelList[i], ref iconCount);
        }

	    // Total strip length from the first icon's left edge to the last one's right edge. For
	    // example, 8 icons whose last sprite is 100 wide give 7 × 120 + 100 = 940. iconSpr.width
	    // holds the width from the last icon OnAddMenu set up.
	    SetPanelWidth((iconCount - 1) * spacing + iconSpr.width);
        System.Action action = delegate()
        {
            // The panel may be destroyed before the delayed call runs.
            if (panel != null)
            {
                panel.enabled = true;
            }
        };
        Root.PostCall(action, 0.1f);

        // The close-on-click listener on the panel's root is added only when the opening
        // transition ends, so clicks during the animation don't close the menu.
        onTransition += (TransType _type, bool _isEnd) =>
        {
            if (_type == TransType.TransTo)
            {
                if (_isEnd)
                {
                    UIEventListener.Get(gameObject).onClick += OnClose;
                }
            }
        };
    }
    
    private void SetPanelWidth( float iconLeng )
    {
		// Screen width converted to UI units by the active scale; this is the visible width of the
		// bar.
		int width = (int)(Screen.width * CommonHelper.UIHelps.activeScale);
        backgroundTrans.GetComponent<UISprite>().width = width;
        backgroundTrans.GetComponent<BoxCollider>().size = new Vector2(width, spacing);
        Vector4 region = panel.baseClipRegion;
        region.z = width;
        panel.baseClipRegion = region;
        UIScrollView uiScroll = panel.GetComponent<UIScrollView>();
        // Looked up before the null check, but used only inside it.
        var scrollBar = offsetTrans.FindChild( "ScrollBar" );
        if (uiScroll != null)
        {
            uiScroll.ResetPosition();
            // Scrolling and arrows are turned on only when the icons are longer than the visible
            // width. For example, 940 against 1280 leaves scrolling off and hides both arrows and
            // the bar.
            if (width < iconLeng)
            {
                // The arrows sit 25 units in from each edge, at y = 100. For example, width 800
                // puts them at -375 and 375.
                var leftPageData = new Vector3(-width / 2f + 25, 100, 0);
                leftPage.localPosition = leftPageData;
                Vector3 rightPageData = new Vector3(width / 2f - 25, 100, 0);
                rightPage.localPosition = rightPageData;

                uiScrollBar = scrollBar.GetComponent<UIScrollBar>();
				scrollBar.GetComponent<UISprite>().width = width;
                // The bar's background is 10 units wider than the bar.
                scrollBar.FindChild("BG").GetComponent<UISprite>().width = width + 10;

                uiScroll.enabled = true;
                rightPage.gameObject.SetActive(true);
                scrollBar.gameObject.SetActive(true);
                
                // Adds the component only if it is not already there, then points it at the arrows
                // and the scroll bar.
                var scrollPrompt = UnityUtils.RequireComponent<ScrollPrompt>( this.gameObject );
                scrollPrompt.leftProTrs = leftPage;
                scrollPrompt.rightProTrs = rightPage;
                scrollPrompt.speed = new Vector3(0.2f, 0, 0);
                scrollPrompt.maxMoveDis = 5;
                scrollPrompt.uiScrollBar = uiScrollBar;
            }
            else
            {
                uiScroll.enabled = false;
                rightPage.gameObject.SetActive(false);
                leftPage.gameObject.SetActive(false);
                scrollBar.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 根据配置生成图标
    /// </summary>
    /// <param name="cfg"></param>
    /// <param name="count"></param>
    private GameObject OnAddMenu(MainMenu cfg, ref int count)
    {
        if( cfg == null )
            return null;
        
        // Sets the sprite on the shared template; the returned sprite data, when present, supplies
        // its native size.
        UISpriteData iconData = UIResourPath.SetAllSprite(ResourceType.MainMenu, iconSpr, "MenuIcon_" + cfg.icon);
        iconName.text = cfg.Name;
        if(iconData != null)
        {
            iconSpr.width = iconData.width;
            iconSpr.height = iconData.height;
        }

        List<MainMenu> soneMenuList = null;
        bool isActive = false;
        int promptNum = 0;
        switch ((TMenuType)cfg.id)
        {
            // Social shows a badge only when there are no submenu entries at all. promptNum stays
            // 0, so no number is shown.
            case TMenuType.Social:
                sonMenuDic.TryGetValue(MainMenu.TType.SonMenu, out soneMenuList);
                isActive = (soneMenuList == null) ? true : false;
                break;
            default:
                isActive = MainPrompt.GetPrompt((TMenuType)cfg.id);
                promptNum = MainPrompt.GetPromptNum((TMenuType)cfg.id);
                break;
        }

        isPrompt.SetActive(isActive);
        if (isActive)
        {
            if (promptNum == 0)
            {
                promptNumLb.enabled = false;
            }
            else
            {
                promptNumLb.enabled = true;
                promptNumLb.text = promptNum.ToString();
            }

            // 给红点的位置赋值
            Transform isPromptTransform = isPrompt.transform;
            // Places the badge to the left by half the combined label and badge widths, in integer
            // arithmetic. For example, a 61-wide label and 20-wide badge give -(81 / 2) = -40.
            isPromptTransform.localPosition = new Vector3(-(iconName.width + promptBg.width) / 2, isPromptTransform.localPosition.y, 0);
        }

        GameObject go = Instantiate(prefab) as GameObject;
        Transform trans = go.transform;
        // The id is stored as the object name; OnCallBack parses it back to find the entry.
        go.name = cfg.id.ToString();
        trans.parent = gridTrans;
        UnityUtils.Reset(trans);

        // Icons are placed left to right: the third icon (count 2) goes to x = 240.
        trans.localPosition = new Vector3(count * spacing, 0, 0);
        UIEventListener.Get(go).onClick += OnCallBack;
        count++;

        return go;
    }

    /// <summary>
    /// 菜单点击回调
    /// </summary>
    /// <param name="go"></param>
    private void OnCallBack(GameObject go)
    {
        bool isCloseMenu = true;
        // Names are set from config ids in OnAddMenu and AddMenuSon, so they always parse. Submenu
        // items share this callback and go through the default branch.
        int type = int.Parse(go.name);
        UIScene scene = null;

        MainMenu menu = MainMenu.Get(type);
        // Relies on MainMenu.Get finding an entry for every id used as an icon name.
        Root.coro.StartCoroutine(Singleton<Guide.GuideManager>.Instance.MakeTagHightLight(menu.PanelType));

        // The badge total is passed to the main panel here, and passed again once this click's own
        // badge is cleared.
        SetPrompt(MainPrompt.m_promptSum);
        switch ((TMenuType)type)
        {
            case TMenuType.Social:
                // Social toggles its submenu and leaves the menu open.
                AddMenuSon(go, TMenuType.Social);
                isCloseMenu = false;
                break;
            default:
                MainMenuFunc((TMenuType)type);
                break;
        }

        if (isCloseMenu)
        {
            // The badge is cleared only after the panel-open call; then the new total is pushed
            // and the menu closes.
            MainPrompt.ClearPromptByType((TMenuType)type);
            SetPrompt(MainPrompt.m_promptSum);
            OnClose(null);
        }
    }

    private void AddSonMenuDic(MainMenu.TType type, MainMenu value)
    {
        List<MainMenu> tempList = null;
        // Creates the list on the first entry for a key and appends to it after that.
        if (sonMenuDic.TryGetValue(type, out tempList) && tempList != null)
        {
            tempList.Add(value);
        }
        else
        {
            tempList = new List<MainMenu>();
            tempList.Add(value);
            sonMenuDic[type] = tempList;
        }
    }

    private void AddMenuSon(GameObject obj, TMenuType type)
    {
        // A second click on the same type only destroys the open submenu and resets curSonType, so
        // it works as a toggle. A different type rebuilds the submenu.
        if (sonMenuObj != null)
        {
            DestroyImmediate(sonMenuObj);
            if (curSonType == type)
            {
                curSonType = TMenuType.Count;
                return;
            }
        }

        // The two assets and their children are loaded once and kept for later openings.
        if (sonMenuClone == null)
        {
            sonMenuClone = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Panel/MainMenuPanel/SonMenu");
            sonIsPrompt = sonMenuClone.transform.FindChild("Prompt").gameObject;
            sonPromptNum = sonIsPrompt.transform.FindChild("Label").GetComponent<UILabel>();
            sonMenuIcon = sonMenuClone.transform.FindChild("Icon").GetComponent<UISprite>();
            sonMenuName = sonMenuClone.transform.FindChild("Label").GetComponent<UILabel>();
        }

        if (sonMenuBg == null)
        {
            sonMenuBg = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Panel/MainMenuPanel/SonMenuBg");
        }

        List<MainMenu> tempList = null;
        switch (type)
        {
            case TMenuType.Social:
                sonMenuDic.TryGetValue(MainMenu.TType.SonMenu, out tempList);
                break;
        }

        if (tempList != null)
        {
            // The background is placed 120 units above the clicked icon and is 100 units wide per
            // entry.
            sonMenuObj = NGUITools.AddChild(obj, sonMenuBg);
            sonMenuObj.transform.localPosition = new Vector3(0, 120, 0);
            sonMenuObj.GetComponent<UISprite>().width = tempList.Count * 100;

            curSonType = type;

            int count = 0;
            for (int i = 0; i < tempList.Count; i++)
            {
                MainMenu temp = tempList[i];
                if (temp != null)
                {
                    bool isActive = MainPrompt.GetPrompt((TMenuType)temp.id);
                    int promptNum = MainPrompt.GetPromptNum((TMenuType)temp.id);
                    // The shared template is configured before each AddChild copies it, so each
                    // item keeps its own badge, icon and name.
                    sonIsPrompt.SetActive(isActive);
                    if (promptNum == 0)
                    {
                        sonPromptNum.enabled = false;
                    }
                    else
                    {
                        sonPromptNum.enabled = true;
                        sonPromptNum.text = promptNum.ToString();
                    }

                    UIResourPath.SetAllSprite(ResourceType.MainMenu, sonMenuIcon, "MenuIcon_" + temp.icon);
                    sonMenuName.text = temp.Name;

                    GameObject go = NGUITools.AddChild(sonMenuObj, sonMenuClone);
                    go.name = temp.id.ToString();
                    // Centres the row on the clicked icon. For example, 3 items give x = -100, 0
                    // and 100.
                    go.transform.localPosition = new Vector3(100 * count - 50 * (tempList.Count - 1), 0, 0);
                    UIEventListener.Get(go).onClick += OnCallBack;
                    count++;
                }
            } 
        }
    }

    private void OpenCloseSonMenu()
    {
        // When sonMenuIsOpen is true the tweens play forward; then the flag is flipped.
        if (sonMenuIsOpen)
        {
            for (int i = 0; i < sonTweenPos.Count; i++)
            {
                sonTweenPos[i].PlayForward();
            }
        }
        else
        {
            for (int i = 0; i < sonTweenPos.Count; i++)
            {
                sonTweenPos[i].PlayReverse();
            }
        }
        sonMenuIsOpen = !sonMenuIsOpen;
    }

    /// <summary>
    /// 关闭界面
    /// </summary>
    /// <param name="go"></param>
    private void OnClose(GameObject go)
    {
        // Closing runs OnPreDestroy, which restores the bottom bar.
        Singleton<Common.UIManager>.Instance.CloseScene(this);
    }


    class MenuSort : IComparer<MainMenu>
    {
        public int Compare(MainMenu a, MainMenu b)
        {
            // Ascending order: sort 3 against sort 5 gives -2, so the entry with sort 3 comes
            // first.
            return a.sort - b.sort;
        }
    }

    /*退出到开始界面*/
    static EventDelegate.Callback bao = null;
    public static void QuitToStartGame(string promptStr)
    {
        ButtonInformation button = new ButtonInformation();

        button.buttonName = TextManager.GetText_S(TextDef.WORD_CONFIRM);

        if(bao == null)
        {
            bao = delegate()
            {
                // On confirm: all scenes close, the per-day counters are reset (the new-year count
                // goes to 1, the rest to 0), and the server is told about the logout with reason
                // Logout_MainPanel.
                Singleton<Common.UIManager>.Instance.CloseAllScene();

                MissionManager.Instance.CycleMissisonCount = 0;         // （日常循环任务）每天进入游戏重新设置完成次数
                Singleton<Daily.DailyManager>.Instance.m_escort_multiplayer_num = 0;
                Singleton<Daily.DailyManager>.Instance.m_escort_singleplayer_num = 0;
                Singleton<Daily.DailyManager>.Instance.m_newYearMissionCount = 1;
                SlaveDrawPanel.m_Lottery_AllNumber = 0;
                SlaveDrawPanel.m_Lottery_MainProcess = 0;
                ForServantsPanel.DailySubType_Lottery_DiamondFreeNumber = 0;
                ForServantsPanel.DailySubType_Lottery_GoldFreeNumber = 0;
                LoginLogic.QuitToStartGame_NoticeServer(LogoutReason.Logout_MainPanel);
            };
        }

        button.buttonFunc = bao;

        ButtonInformation cancelButton = new ButtonInformation();
        cancelButton.buttonName = Singleton<TextManager>.Instance.GetTextCancel();

        // The cancel button has no callback, so cancelling only dismisses the dialog.
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, promptStr, button,
            cancelButton);
    }

    protected override void OnPreDestroy()
    {
        // Shows again the bottom bar that Awake hid.
        if ( mainPanel != null )
        {
            mainPanel.SetBottomActive( true );
        }
        GCUtils.RunUnloadAssets();
    }

    public void SetPrompt(int promptCount)
    {
        // Looks up the MainPanel again through UIManager instead of using the field set in Awake.
        MainPanel mainPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<MainPanel>();
        mainPanel.SetPrompt(promptCount);
    }
}

public class MainPrompt
{
    /// <summary>
    /// Sum of the per-type counts, kept current by CountPromptSum; types flagged without a count
    /// add nothing.
    /// </summary>
    public static int m_promptSum = 0;
    /// <summary>
    /// Both arrays are indexed by TMenuType and sized to TMenuType.Count, so only types below Count
    /// have a slot.
    /// </summary>
    private static bool[] m_prompt = new bool[(int)TMenuType.Count];
    private static int[] m_promptNum = new int[(int)TMenuType.Count];
    /// <summary>
    /// When non-zero, the next badge clear also emits ClearCornerMark for this id and resets it to
    /// 0.
    /// </summary>
    public static int m_nextGuidId = 0;

    /// <summary>
    /// 清除所以红点
    /// </summary>
    public static void ClearAllPrompt()
    {
        // Resets every flag and count, leaving the total at 0.
        for (int i = 0; i < m_prompt.Length; i++)
        {
            m_prompt[i] = false;
            m_promptNum[i] = 0;
            m_promptSum = 0;
        }
    }

    /// <summary>
    /// 安类型清除提示
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static bool ClearPromptByType(TMenuType type)
    {
        int intType = (int)type;
        if (intType < (int)TMenuType.Count)
        {
            // The corner-mark signal is sent only when the flag was actually set. The count is
            // zeroed and the total recomputed either way.
            if (m_prompt[intType] == true)
            {
                m_prompt[intType] = false;
                if (m_nextGuidId != 0)
                {
                    Game.Sig.mission.emit_ClearCornerMark(m_nextGuidId);
                }
                m_nextGuidId = 0;
            }

            m_promptNum[intType] = 0;
            CountPromptSum();
            return true;
        }

        // Types at or above Count are ignored and give false.
        return false;
    }

    /// <summary>
    /// 设置红点状态
    /// </summary>
    /// <param name="type"></param>
    /// <param name="value"></param>
    public static void SetPrompt(TMenuType type, bool value, int num = 0)
    {
        int intType = (int)type;
        if (intType < (int)TMenuType.Count)
        {
            // Counts add up across calls and never go below 0. For example, a count of 3 with num
            // -1 gives 2, so the flag takes value; a count of 2 with num -2 gives 0, so the flag
            // becomes false.
            m_promptNum[intType] += num;
            m_promptNum[intType] = m_promptNum[intType] >= 0 ? m_promptNum[intType] : 0;
            // A call without a count sets the flag as passed; a count that falls to 0 hides the
            // badge whatever value was passed.
            m_prompt[intType] = m_promptNum[intType] > 0 || num == 0 ? value : false;
            CountPromptSum();
            // The signal carries value as passed, which can differ from the stored flag when the
            // count drops to 0.
            Game.Sig.player.emit_PlayerPrompt(type, value);
        }
    }

    private static void CountPromptSum()
    {
        // For example, one type flagged with no count and another with count 3 give a total of 3.
        m_promptSum = 0;
        for (int i = 0; i < m_promptNum.Length; i++)
        {
            m_promptSum += m_promptNum[i];
        }
    }

    /// <summary>
    /// 获取提示状态
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static bool GetPrompt(TMenuType type)
    {
        // Types at or above Count report no badge.
        return (int)type < (int)TMenuType.Count ? m_prompt[(int)type] : false;
    }

    /// <summary>
    /// 获取提示数量
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static int GetPromptNum(TMenuType type)
    {
        int intType = (int)type;
        return intType < (int)TMenuType.Count ? m_promptNum[intType] : 0;
    }

}



/// <summary>
/// 操作对面菜单按钮提示箭头动画
/// </summary>
public class MissHintEffect : UIScene
{
    private Transform m_offset;

    /// <summary>
    /// Finds the Offset child that SetPosition moves; Awake must run before SetPosition is called.
    /// </summary>
    private void Awake()
    {
        m_offset = transform.FindChild("Offset");
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    public void SetPosition(Transform trs)
    {
        // Re-parents to the target's parent, resets the local transform, then moves the Offset
        // child onto the target's world position so the arrow sits over that button.
        gameObject.transform.parent = trs.parent;
        UnityUtils.Reset(transform);
        m_offset.position = trs.position;
    }
}

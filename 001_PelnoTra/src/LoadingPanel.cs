/*
 * Shows a loading screen made of a background image, a progress bar that creeps toward a cap, a
 * percent label and an optional tip line. Awake finds the child widgets, computes the panel size
 * in UI units, builds the bar and the percent label in InitPanel, and creates a clock from
 * m_stepTime. An outside caller drives UpdateProgressBar with deltaTime, and each clock tick lets
 * UpdateAnime advance the bar by m_currentSpeed while it stays below m_waitingPoint. Callers raise
 * that cap with SetProgressWaitingPoint or SetProgressStepToPercentage, and the latter also
 * returns an estimated time. The background is loaded once through the m_initBGAuto guard, either
 * from a map-transition table or at random. On destroy the panel drops its scene subscriptions,
 * unloads the background texture and, on one map, turns the local player and pets toward a
 * waypoint.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;
using PelnoTra;
using Common;
using CommonHelper = Common.CommonHelper;
using Common.CommonHelper;
using Database;
using System;

/// <summary>
///  读条面板
/// </summary>
public class LoadingPanel : UIScene
{
    /// 提示区域字体默认高度
    const float ms_fontDefaultHeightBlank = 35.0f;
    /// UI缩放系数
    float m_uiScale;

    /// <summary>
    /// Default background count. InitPanel replaces it with the first parameter of the
    /// "loading_image_x" setup when that entry exists. It sets how many paths go into m_bgNames and
    /// the upper bound of the random pick in ChangeBg.
    /// </summary>
    int m_bgCount = 5;

    /// 停止的位置
    float m_waitingPoint;

    /// <summary>
    /// Clock period in seconds. RemaindTime also uses it, assuming one bar step per m_stepTime.
    /// </summary>
    float m_stepTime = 0.025f;			//间隔更新时间
    /// <summary>
    /// The three step values are fractions of the full bar added per clock tick. m_step2 is twice
    /// m_step1 and m_step3 is four times m_step1, so each faster speed halves the estimated time
    /// again.
    /// </summary>
    float m_step1 = 0.00625f; 			//每秒2半个loadingbar    0.00625 = 0.5/(1/0.025)
    float m_step2 = 0.0125f;			//每秒1个loadingbar
    float m_step3 = 0.025f;			//每秒2个loadingbar
    /// <summary>
    /// Starts equal to m_step1, which is the same value SetProgressStepSpeed falls back to for an
    /// unknown enum.
    /// </summary>
    float m_currentSpeed = 0.00625f; 	//当前使用的速度，初始使用速度1
    /// <summary>
    /// Screen size multiplied by the UI scale. InitPanel places the bar at 40% of this height below
    /// the centre.
    /// </summary>
    Vector2 m_panelSize = Vector2.zero;

    /// 进度速度枚举
    public enum StepSpeed
    {
        /// <summary>
        /// SetProgressStepSpeed maps LowSpeed, NormalSpeed and HighSpeed to m_step1, m_step2 and
        /// m_step3.
        /// </summary>
        LowSpeed = 0,
        NormalSpeed = 1,
        HighSpeed = 2,
    }
    StepSpeed m_stepSpeed;

    /// <summary>
    /// Built in Awake with m_stepTime. UpdateProgressBar calls UpdateAnime only when
    /// TimesUp(deltaTime) returns true.
    /// </summary>
    CommonHelper.Clocks m_clock;

    /// 加载进度提示txt
    UILabel m_progressLable;
    /// <summary>
    /// Percent label created in code by InitPanel, and only when m_CenterAnchor was found.
    /// </summary>
    UILabel lable;

    /// UIProgressBar主控件底板
    GameObject m_CenterAnchor;
    /// <summary>
    /// Instance of the bar prefab. ShowProgressBar activates or deactivates the whole instance.
    /// </summary>
    GameObject m_progressBarPrefab;
    /// 背景图容器GO
    GameObject m_bgObj;
    /// <summary>
    /// Taken from the BG child in Awake, then replaced by whatever ChangeBg returns. OnPreDestroy
    /// unloads its texture.
    /// </summary>
    UITexture m_bg;

    /// 是否已注册场景事件委托
    bool m_delegated;

    // 读条控件实体
    UIProgressBar m_progressBarObj;

    // 是否自动更新进度push
    bool _setProgressInfoAoto = false;

    /// <summary>
    /// One-shot guard. The first InitBG call clears it, so only one background is ever loaded per
    /// panel, and later calls do nothing.
    /// </summary>
    bool m_initBGAuto = true;
    /// 默认背景图案路径
    string m_bgAtlasCommonPath = "Textures/loading/Image_loading_";

    /// <summary>
    /// Fallback path used when the random pick is null or a load returns nothing.
    /// </summary>
    string m_bgAtlasCommonPath_default = "Textures/loading/Image_loading_1";

    string m_defBGAppendName = "1";

    /// <summary>
    /// Background paths filled in InitPanel, numbered from 1.
    /// </summary>
    List<string> m_bgNames = new List<string>();

    static string ms_newProgressBarPrefanPath = PelnoTra.EquipTool.MakeLoginPanelPath("NewProgressBar");


    #region unity virtual
    /// <summary>
    /// The order matters: m_panelSize and the child references must be set before InitPanel,
    /// because InitPanel positions widgets by the panel height and skips any part whose anchor or
    /// label is null.
    /// </summary>
    void Awake()
    {
        m_waitingPoint = 0.0f;
        m_uiScale = UIHelps.activeScale;
        m_panelSize = new Vector2(Screen.width * m_uiScale, Screen.height * m_uiScale);
        m_CenterAnchor = GetChild("Anchor_BottomRight");
        m_progressLable = gameObject.transform.FindChild("Anchor_BottomRight/Lable_Progress").GetComponent<UILabel>();
        m_bgObj = gameObject.transform.FindChild("Anchor_BottomRight/BG").gameObject;

        // Passes null for the two callbacks, so the clock is only polled through TimesUp.
        m_clock = new CommonHelper.Clocks(m_stepTime, false, null, null);

        InitPanel();

        // m_bg is looked up after InitPanel. It is a placeholder until InitBG replaces it.
        Transform bgTrans = base.transform.FindChild("Anchor_BottomRight/BG");
        if (bgTrans != null)
        {
            m_bg = bgTrans.GetComponent<UITexture>();
        }
    }

    // Use this for initialization
    void Start()
    {
        // Pushes the panel 100 units along z before the base Start runs.
        transform.localPosition = Vector3.forward * 100f;
        base.Start();
        // Skips the random background when a caller has already chosen one, for example
        // ChangBGByLogic called before Start.
        if (m_initBGAuto)
        {
            InitBG();
        }
        // 通知 显示界面
        Sig.scene.emit_OpenLoadingPanel();
    }

    protected override void OnPreDestroy()
    {
        // Removes the scene-enter and quit handlers only if SetClosePanelByEnterWorld registered
        // them.
        if (m_delegated)
        {
            ClearDelegate();
            m_delegated = false;
        }
		
        m_waitingPoint = 0.0f;
		
        if (m_bg != null && m_bg.mainTexture != null)
        {
            Texture2D t = m_bg.mainTexture as Texture2D;
            // After unloading, mainTexture is cleared so the widget no longer refers to the
            // released texture.
            TextureLoader.UnloadTexture(ref t);
            m_bg.mainTexture = null;
        }

        // Runs last, while the scene's player and pets can still be reached through WorldState.
        AdjustLPFoward();
    } // end f

    /// 自动push进度提示文案
    void Update()
    {
        // One-shot flag. Each SetProgressInfoAutoMatically call produces exactly one random tip on
        // the next Update, and then the flag is cleared.
        if (_setProgressInfoAoto)
        {
            _setProgressInfoAoto = false;
            SetProgressInfoAuto();
        }
    }

    /// loading界面ui重绘
    public void UpdateProgressBar(float deltaTime)
    {
        // The cast truncates the value. For example, a value of 0.057 displays as "5%", and the
        // starting value of 0.05 displays as "5%".
        lable.text = string.Format("{0}%", (int)(m_progressBarObj.value * 100));
        if (m_clock.TimesUp(deltaTime))
        {
            UpdateAnime();
        }
    }
    #endregion

    #region Panel method
    /// <summary>
    /// Builds the background path list, then places the tip label 35 units above the bar and the
    /// percent label 25 units below it. For example, with a panel 720 high the bar sits at y -288,
    /// the tip at -253 and the percent label at -313.
    /// </summary>
    private void InitPanel()
    {
        // 背景名字
        if (m_bgNames != null)
        {
            m_bgNames.Clear();
            // The table value only overrides the count; the paths are still built from
            // m_bgAtlasCommonPath.
            GlobalSetup setup = GlobalSetup.Get("loading_image_x");
            if (setup != null)
            {
                m_bgCount = setup.setpara.Get<int>(0);
            }
            // Paths are numbered from 1, so a count of 3 gives paths ending in 1, 2 and 3.
            for (int i = 0; i < m_bgCount; i++)
            {
                m_bgNames.Add(m_bgAtlasCommonPath + (i + 1).ToString());
            }
        }

        // 读条文字初始化
        if (m_progressLable != null)
        {
            float lableHeight = -m_panelSize.y * 0.4f + ms_fontDefaultHeightBlank;
            m_progressLable.pivot = UIWidget.Pivot.Center;
            m_progressLable.text = string.Empty;
            m_progressLable.transform.localPosition = new Vector3(0, lableHeight, -10);
        }

        // 读条初始化
        if (m_CenterAnchor != null)
        {
            // 提示文本的高度系数
            float progressBarHeight = -m_panelSize.y * 0.4f;

            // The prefab is loaded synchronously and parented under this panel. If the load fails,
            // there is no bar and UpdateAnime does nothing.
            m_progressBarPrefab = NGUITools.AddChild(this.gameObject, ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>(ms_newProgressBarPrefanPath));
            if (m_progressBarPrefab != null)
            {
                // 位置一定要考虑，在未加载进度html配置的情况下，先调整它的高度
                m_progressBarPrefab.transform.localPosition = new Vector3(0, progressBarHeight, -10);
                // 进度控件UIProgressBar
                UIProgressBar uiPro = m_progressBarPrefab.GetComponentInChildren<UIProgressBar>();
                if (uiPro != null)
                {
                    // The bar starts at 0.05 rather than 0, and RemaindTime measures from this
                    // value.
                    uiPro.value = 0.05f;
                    // 进度控件初始0.05f,起始位置
                    m_progressBarObj = uiPro;
                }
            }

            // 进度数字
            GameObject progressInfo = NGUITools.AddChild(this.gameObject);
            if (progressInfo != null)
            {
                // Dynamic-font label with a gradient, font size 27 and depth 120.
                lable = progressInfo.AddComponent<UILabel>();
                //动态字体
                lable.trueTypeFont = Resources.Load("Default/UI/Font/DynamicFont") as Font;
                lable.overflowMethod = UILabel.Overflow.ResizeFreely;
                lable.applyGradient = true;
                lable.fontSize = 27;

                lable.depth = 120;
                progressInfo.name = "ProgressInfo";
                progressInfo.transform.localPosition = new Vector3(0, progressBarHeight - 25, -10);
            }
        }

    }
    #endregion
    /// <summary>
    /// push在start 之后调用
    /// 读条界面设置读条信息
    /// </summary>
    /// <param name="info"></param>
    public void SetProgressInfo(string info)
    {
        // Does nothing when the tip label was not found in Awake.
        if (m_progressLable != null)
        {
            m_progressLable.text = info;
        }
    }

    /// <summary>
    /// 随机切换背景图片
    /// </summary>
    UITexture ChangeBg(string tagBGName = null)
    {
        // Picks the background path and loads it. The finally block tries the default path
        // whenever tex is still null, whether the first load returned null or an exception left
        // the try block.
        UITexture tex = null;
        try
        {
            string path = tagBGName;
            if (string.IsNullOrEmpty(path))
            {
                // Random.Range with integer bounds excludes the upper bound, so the range is 0 to
                // m_bgCount-1. The clamp keeps the index inside m_bgNames when the count and the
                // list size differ.
                int randIndex = Mathf.Clamp(UnityEngine.Random.Range(0, m_bgCount), 0, m_bgNames.Count - 1);
                path = m_bgNames.Count > 0 ? (m_bgNames[randIndex] ?? m_bgAtlasCommonPath_default) : m_bgAtlasCommonPath_default;
            }

            if (!string.IsNullOrEmpty(path))
            {
                tex = LoadBGByPath(path);                
            }
        }
        finally
        {
            if (tex == null)
            {
                tex = LoadBGByPath(m_bgAtlasCommonPath_default);
            }
        }
        return tex;
    }
    /// <summary>
    /// Draws the texture into m_bgObj and scales it to fit the screen aspect with 1% extra. A
    /// BoxCollider is sized to the final image. On a missing resource it logs a warning, on an
    /// exception it logs an error, and in both cases it returns null.
    /// </summary>
    UITexture LoadBGByPath(string pathStr)
    {
        UITexture tex = null;
        try
        {
            tex = UIHelps.DrawTexture(m_bgObj, pathStr);
            if (tex != null)
            {
                float ex = 1.01f; // wiht height expand 1%
                var size = UIHelps.RatioAspectKeepAutoScale(new Vector2(tex.width, tex.height), ex);
                tex.width = (int)size.x;
                tex.height = (int)size.y;
                // add boxcolliders to image for loading panel : to make sure image size conform to screen
                BoxCollider clk = m_bgObj.RequireComponent<BoxCollider>();
                if (clk != null)
                {
                    clk.center = Vector3.zero;
                    clk.size = new Vector3(tex.width, tex.height, 0f);
                }
            }
            else
            {
                ULogFile.sharedInstance.LogWarningEx("RunningLog","LoadBGByPath FAILED : no res at " + pathStr);
            }
        }
        catch (Exception e)
        {
            ULogFile.sharedInstance.LogError(string.Format("LoadingPanel.LoadBGByPath FAILED : path {0} error {1}", pathStr, e.ToString()));
        }
        return tex;
    }
    // 根据读条逻辑进行替换图片
    public void ChangBGByLogic(int lastMapID, int nextMapID,int playerLevel)
    {
        // A lastMapID of 0 skips the table lookup. The loop takes the first row, in key order,
        // whose from and to maps match and whose need_playermaxlevel is at least the player level.
        // For example, a level 30 player matches a row with a maximum of 40 but not one with 20. A
        // match uses the one-shot InitBG, so the InitBG call at the end does nothing. If nothing
        // matches, that call loads a random background. If Start has already loaded a background,
        // neither call changes it.
        if (lastMapID != 0)
        {
            try
            {
                List<int> datas = Database.Changemaphelp.GetKeys();
                if (datas != null && datas.Count > 0)
                {
                    // 从头开始找
                    for (int i = 0, icnt = datas.Count; i < icnt; i++)
                    {
                        Changemaphelp help = Changemaphelp.Get(datas[i]);
                        if (help != null)
                        {
                            // 对应的前置地图和传送地图对应，并且角色等级不超过指定等级，取结果
                            if (help.from_mapid == lastMapID && help.to_mapid == nextMapID 
                                && help.need_playermaxlevel>=playerLevel)
                            {
                                // 重组读条图名字
                                string atlasName = m_bgAtlasCommonPath+help.show_picid.ToString();
                                InitBG(atlasName);
                                // 清除提示文字
                                SetProgressInfo(string.Empty);
                                m_initBGAuto = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any exception in the lookup is logged and the method falls through to the random
                // background.
                Common.ULogFile.sharedInstance.LogError("Read Lua FAILED : Changemaphelp");
            }
        }
        // 自动换读条
        InitBG();
    }   

    #region  progressbar method

    /// <summary>
    /// The bar moves only when the next step stays strictly below m_waitingPoint, so it halts just
    /// short of the cap. For example, with a cap of 0.5, a step of 0.0125 and a value of 0.4875,
    /// the sum is 0.5, which is not below 0.5, so the bar stays. Once a step would reach 1.0, the
    /// bar snaps to 1.0 whatever the cap is.
    /// </summary>
    void UpdateAnime()
    {
        if (m_progressBarObj != null)
        {
            if (m_progressBarObj.value + m_currentSpeed < 1.0f)
            {
                if ((m_progressBarObj.value + m_currentSpeed) < m_waitingPoint)
                {
                    m_progressBarObj.value += m_currentSpeed;
                }
            }
            else
            {
                m_progressBarObj.value = 1.0f;
            }
        }
    }
    /////////////////////////////////////////////////////////////////////////////////////

    /// 隐藏读条UI

    /////////////////////////////////////////////////////////////////////////////////////
    public void ShowProgressBar(bool toShow = true)
    {
        // Toggles the tip label, the bar prefab and the percent label together. Each one is
        // skipped if it was never created.
        if (m_progressLable != null)
        {
            m_progressLable.enabled = toShow;
        }
        if (m_progressBarPrefab != null)
        {
            m_progressBarPrefab.SetActive(toShow);
        }
        if (lable != null)
        {
            lable.enabled = toShow;
        }
    }

    /////////////////////////////////////////////////////////////////////////////////////

    /// 设置增长速率

    /////////////////////////////////////////////////////////////////////////////////////
    public void SetProgressStepSpeed(StepSpeed speedEnum)
    {
        // Any value outside the three named speeds falls back to the slowest step.
        switch (speedEnum)
        {
            case StepSpeed.LowSpeed:
                {
                    m_currentSpeed = m_step1;
                    break;
                }
            case StepSpeed.NormalSpeed:
                {
                    m_currentSpeed = m_step2;
                    break;
                }
            case StepSpeed.HighSpeed:
                {
                    m_currentSpeed = m_step3;
                    break;
                }
            default:
                {
                    m_currentSpeed = m_step1;
                    break;
                }
        }
    }
    /// <summary>
    /// 设置读条增长速度变为
    /// </summary>
    public void SetProgressStepToPercentage(
        StepSpeed speedEnum, out float needTime, float percent = 1.0f)
    {
        // 设置增长速率
        SetProgressStepSpeed(speedEnum);
        // 检查是不是需要设置变化
        SetProgressWaitingPoint(percent);
        // 计算时间
        needTime = RemaindTime(percent);
    }

    /////////////////////////////////////////////////////////////////////////////////////
    /// 设置读条停止位置
    /////////////////////////////////////////////////////////////////////////////////////
    public void SetProgressWaitingPoint(float percent)
    {
        // The cap only ever rises; a lower percent is ignored. The raw value is compared before
        // clamping, so 1.5 passes the check and is stored as 1.0.
        if (percent > m_waitingPoint)
        {
            m_waitingPoint = Mathf.Clamp(percent, 0.0f, 1.0f);
        }
    }
    public void SetProgressCurrentPoint(float percent)
    {
        // Unlike SetProgressWaitingPoint, this can lower the cap. The bar is filled to 1.0
        // whatever percent is.
        m_waitingPoint = Mathf.Clamp(percent, 0.0f, 1.0f);
        if (m_progressBarObj != null)
        {
            m_progressBarObj.value = 1.0f;
        }
    }

    /// <summary>
    /// 以后读条界面的信息显示采用自动push
    /// 当delta时间显示的不掩饰
    /// </summary>
    public void SetProgressInfoAutoMatically()
    {
        // Only sets a flag; Update picks and shows the tip on the next frame.
        _setProgressInfoAoto = true;
    }

    /// 自动push进度提示文案
    void SetProgressInfoAuto()
    {
        // The random number from 0 to count-1 is passed to Get as an id directly, not as a
        // position in dbKeys. When that row is missing or has empty content, id 1 is used instead.
        Database.TalkToPlayer.EnsureLoaded();
        List<int> dbKeys = TalkToPlayer.GetKeys();
        if (dbKeys != null)
        {
            // 保持有一句默认的，且id为1，最坏情况，id不一样的随机数索引不一样导致可能闪屏
            //  获得随机对白内容
            int cnt = dbKeys.Count;
            int index = UnityEngine.Random.Range(0, cnt);
            index = Mathf.Clamp(index,0,cnt-1);
            Database.TalkToPlayer ttp = Database.TalkToPlayer.Get(index);
            if (ttp == null || string.IsNullOrEmpty(ttp.content))
            {
                ttp = Database.TalkToPlayer.Get(1);
            }
            if (ttp != null)
            {
                string txt = ttp.content;
                SetProgressInfo(txt);
            }
        }
    }

    /// 设置当前读条面板的停止位置
    public static void SetLoadingPanelWaitingPoint(float percent)
    {
        // Static entry point that forwards to the panel UIManager currently has open. If none is
        // open, the call does nothing.
        LoadingPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<LoadingPanel>();
        if (panel != null)
        {
            panel.SetProgressWaitingPoint(percent);
        }
    }
    #endregion

    /// <summary>
    /// Initialize background picture,
    /// 在NGUILoaderHelper里面开始调用
    /// </summary>
    public void InitBG(string tagBGName = null)
    {
        // Only the first call loads a background. Later calls, with or without a name, are
        // ignored.
        if (m_initBGAuto == true)
        {
            // 不许重画
            m_initBGAuto = false;
            // 用原先的随机读条图
            m_bg = ChangeBg(tagBGName);
        }
    } // end f

    /// <summary>
    /// 计算剩余时间
    /// </summary>
    private float RemaindTime(float percent)
    {
        // Estimates how long the bar needs to reach percent at one step per m_stepTime, plus 0.2
        // seconds. For example, from 0.05 to 1.0 at m_step1: 0.95 * 0.025 / 0.00625 = 3.8, so the
        // result is 4.0 seconds. With no bar, or with the bar already past percent, the result is
        // just 0.2.
        float RemaindTime = 0.0f;
        float progressFinalPercent = Mathf.Clamp(percent, 0.0f, 1.0f);
        if (m_progressBarObj != null)
        {
            if (progressFinalPercent > m_progressBarObj.value)
            {
                RemaindTime = (progressFinalPercent - m_progressBarObj.value) * m_stepTime / m_currentSpeed;
            }
        }

        if (RemaindTime < 0.0f)
        {
            RemaindTime = 0.0f;
        }
        // 加一点。。给点预留时间
        RemaindTime += 0.2f;
        return RemaindTime;
    } // end f


    /// <summary>
    /// QuitToLogin 清理掉代理，因为此时场景未加载
    /// 且会走onpredestroy ，会清理掉m_delegate,会导致删除代理失败
    /// </summary>
    public void SetClosePanelByEnterWorld()
    {
        // m_delegated prevents subscribing twice. The panel closes itself on the next scene-enter
        // signal, and a quit-to-login signal only removes both handlers.
        if (m_delegated == false)
        {
            Game.Sig.scene.slot_EnterScene += ClosePanelByEnterScene;
            Game.Sig.scene.slot_QuitToLogin += ClearDelegate;
            m_delegated = true;
        }
    }

    /// <summary>
    /// 根据加载结束之后才关闭
    /// </summary>
    public void ClosePanelByEnterScene(int mapid)
    {
        // The map id argument is not used. The panel closes on any scene entry and then
        // unsubscribes.
        UIHelps.CloseOpenedUIPanel<LoadingPanel>();
        ClearDelegate();
    }
    /// <summary>
    /// 清理委托
    /// </summary>
    public void ClearDelegate()
    {
        Game.Sig.scene.slot_EnterScene -= ClosePanelByEnterScene;
        Game.Sig.scene.slot_QuitToLogin -= ClearDelegate;
    }

    /// <summary>
    /// UnLoad 之前调用，调整坐标，避免聊天框被遮蔽
    /// </summary>
    void AdjustLPFoward()
    {
        // Only map id 184 has a case. The waypoint's y is replaced with the player's y, so LookAt
        // only turns the player around the vertical axis. Each non-null pet turns toward the same
        // point.
        PelnoTra.Scene scene = WorldState.activeScene;
        if (scene != null)
        {
            switch (scene.mapId)
            {
                case 184:
                    {
                        LocalPlayer lp = scene.GetLocalPlayer();
                        if (lp != null)
                        {
                            MapElement.WayPointNode node = scene.FindWayPointByName("StartPoint");
                            if (node != null)
                            {
                                Vector3 target = node.pos;
                                target.y = lp.transform.position.y;
                                lp.transform.LookAt(target, Vector3.up); // 主角朝向

                                List<PelnoTra.Pet> pets = lp.petList;
                                if (pets != null && pets.Count > 0)
                                {
                                    // 宠物
                                    for (int i = 0; i < pets.Count; i++)
                                    {
                                        PelnoTra.Pet p = pets[i];
                                        if (p != null)
                                        {
                                            p.transform.LookAt(target, Vector3.up);
                                        }
                                    }
                                }
                            }

                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Returns the SinglePanelMgr panel with its bar hidden, but only when UIManager has no
    /// LoadingPanel open. It returns null if UIManager already has one open or if SinglePanelMgr
    /// has none.
    /// </summary>
    public static LoadingPanel ShowPanelHideBar()
    {
        LoadingPanel loading = Singleton<UIManager>.Instance.FindUISceneByType<LoadingPanel>();
        if (loading == null)
        {
            loading = Singleton<SinglePanelMgr>.Instance.loadingPanel;
            if (loading != null)
            {
                loading.ShowProgressBar(false);
                return loading;
            }
        }
        return null;
    }

    public void SetPanelDepth(int depth)
    {
        // Does nothing if this object has no UIPanel.
        UIPanel panel = transform.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.depth = depth;
        }
    }
} // end class 

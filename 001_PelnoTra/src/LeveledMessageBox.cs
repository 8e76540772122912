/*
 * Shows stacked modal message boxes, each keyed by an integer level and holding a message and one
 * or two buttons. The static Get reuses or opens a box for a level, and Reset wires its buttons,
 * text, panel depths and position. Awake and Start, run by the engine, find the child nodes and
 * size the text clip region. Each button click first closes the box through CloseLeveledMessageBox
 * and then runs the caller's delegate. A static dictionary keyed by depth (level times two) holds
 * the open boxes, and static screen and panel sizes, shared by all instances, bound the dragging
 * of movable boxes.
 */
using System.Collections.Generic;
using Common;
using CommonHelper = Common.CommonHelper;

public class LeveledMessageBox : UIScene
{
    // const var for compute offset pos
    private const int ms_levelBasedOffset = 5; // routine offset pixel between levels
    private const int ms_basedLevel = 2; // when current level is ms_basedLevel MessageBox at center
    private const int ms_offsetPos_Center = 18; // offset pixel between buttons

    // UI pivot
    public UIPanel mainPanel;
    public UIPanel subPanel;
    public UIPanel informationTextPanel;
    // UI logic node
    public UnityEngine.GameObject offset;
    public UnityEngine.GameObject background;
    public UnityEngine.GameObject buttonOne;
    public UnityEngine.GameObject buttonTwo;
    public UnityEngine.GameObject buttonSwitch;
    // UI resource
    public UILabel buttonOneText;
    public UILabel buttonTwoText;
    /// <summary>
    /// Reset moves this widget's anchors to center button one when it is alone, or to place it left
    /// of center beside button two.
    /// </summary>
    private UIWidget m_buttonOneWidget;
    private UILabel m_messageText;
    // UI resource - method vars
    public UnityEngine.BoxCollider switchBoxCollider;
    // level vars
    public int id;
    /// <summary>
    /// Backs constantMark; when true, CloseAllLeveledMessageBox leaves this box open unless it is
    /// forced.
    /// </summary>
    private bool m_constant;

    /// <summary>
    /// Called to initialize the widget.
    /// </summary>
    private void Awake()
    {
        UnityEngine.Transform self = transform;
        // DictForEachFunc runs first so the shared close-all predicate exists once any box has
        // woken.
        DictForEachFunc();
        if (mainPanel == null)
        { mainPanel = self.GetComponent<UIPanel>(); }
        // Child lookups run only when offset was not already set, and every node below is found
        // under Anchor/Offset.
        if (offset == null)
        {
            offset = Common.CommonHelper.UIHelps.GetGameObject(self, "Anchor/Offset");
            if (offset != null)
            {
                UnityEngine.Transform selfSub = offset.transform;
                // UI pivot
                subPanel = Common.CommonHelper.UIHelps.GetComponentInChild<UIPanel>(selfSub, "SubPanel");
                if(subPanel != null)
                {
                    // The switch starts hidden with no click handler; for movable boxes, InitObjs
                    // wires it later.
                    buttonSwitch = Common.CommonHelper.UIHelps.GetGameObject(subPanel.transform, "ButtonSwitch");
                    if(buttonSwitch != null)
                    {
                        // Remove Previous Callbacks
                        UIEventListener.Get(buttonSwitch).onClick = null;
                        // SetActive(false)
                        buttonSwitch.SetActive(false);
                    }
                }
                // UI logic node
                background = Common.CommonHelper.UIHelps.GetGameObject(selfSub, "Background");
                buttonOne = Common.CommonHelper.UIHelps.GetGameObject(selfSub, "ButtonOne");
                if (buttonOne != null)
                { 
                    buttonOneText = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(buttonOne.transform, "Text");
                    m_buttonOneWidget = buttonOne.GetComponent<UIWidget>();
                }
                buttonTwo = Common.CommonHelper.UIHelps.GetGameObject(selfSub, "ButtonTwo");
                if (buttonTwo != null)
                { buttonTwoText = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(buttonTwo.transform, "Text"); }
                // UI Text
                informationTextPanel = Common.CommonHelper.UIHelps.GetComponentInChild<UIPanel>(selfSub, "InformationText");
                m_messageText = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(selfSub, "InformationText/Text");
                if (m_messageText != null)
                {
                    // ResizeHeight lets the label grow to fit its text, so Start can read the
                    // height that text needs before clamping it.
                    m_messageText.overflowMethod = UILabel.Overflow.ResizeHeight;
                }
            }
        }
    }

    /// <summary>
    /// Called before the first update frame.
    /// </summary>
    void Start()
    {
        if (m_messageText != null)
        {
            // Switches to ClampContent once the label has grown, then adds 8 pixels of padding to
            // that height.
            m_messageText.overflowMethod = UILabel.Overflow.ClampContent;
            m_messageText.height += 8;
        }
        if (m_messageText != null && informationTextPanel != null)
        {
            // The clip region is capped at a quarter of the active screen height. For example,
            // with activeScale 1 and a 720-pixel screen, activeHeight_half is 360, so text taller
            // than 180 is clipped to 180. Shorter text gets a region exactly its own size.
            if (m_messageText.height > activeHeight_half / 2)
            {
                // UI - change ScrollView Clip Range
                if (informationTextPanel != null)
                { informationTextPanel.baseClipRegion = new UnityEngine.Vector4(0, 0, m_messageText.width, activeHeight_half / 2); }
            }
            else
            {
                informationTextPanel.baseClipRegion = new UnityEngine.Vector4(0, 0, m_messageText.width, m_messageText.height);
            }
        }

        if (background != null)
        {
            UISprite tmpsprite = background.GetComponent<UISprite>();
            if (tmpsprite != null)
            {
                // These half sizes are static, so the last box to run Start sets the drag bounds
                // for every box.
                ms_panelBaseWidth_half = tmpsprite.width / 2;
                ms_panelBaseHeight_half = tmpsprite.height / 2;
            }
        }
    }

    /// <summary>
    /// A movable box gets dragging and the panel switch; a fixed box has its switch hidden and a
    /// mask collider put on its background. Handlers are cleared before they are added, because
    /// this method runs again each time Get reuses a box.
    /// </summary>
    private void InitObjs(bool movable = true)
    {
        if (movable)
        {
            if (buttonSwitch != null)
            {
                Common.CommonHelper.UIHelps.UISpriteSizeChange(buttonSwitch, ms_switchOrginSize);
                // Buttons Switch on/off - Collider
                switchBoxCollider = buttonSwitch.GetComponent<UnityEngine.BoxCollider>();
                // Remove Previous Callbacks
                UIEventListener.Get(buttonSwitch).onClick = null;
                UIEventListener.Get(buttonSwitch).onClick += SwitchPanels;
            }
        }
        else
        {
            if (buttonSwitch != null)
            {
                // Remove Previous Callbacks
                UIEventListener.Get(buttonSwitch).onClick = null;
                // SetActive(false)
                buttonSwitch.SetActive(false);
            }
        }

        if (movable)
        {
            if (background != null)
            {
                // Remove Previous Callbacks
                UIEventListener.Get(background).onDrag = null;
                // Auto-resize is turned off on each widget of the background, so the collider set
                // just below is not resized over.
                UIWidget[] cachedWidgets = background.GetComponents<UIWidget>();
                if (cachedWidgets != null)
                {
                    for (int i = 0; i < cachedWidgets.Length; ++i)
                    {
                        cachedWidgets[i].autoResizeBoxCollider = false;
                    }
                }
                Common.CommonHelper.UIHelps.AdjustColliderToMatch(background);
                // Dragable
                UIEventListener.Get(background).onDrag += DragableFunc;
            }

            if (buttonSwitch != null)
            {
                // Remove Previous Callbacks
                UIEventListener.Get(buttonSwitch).onDrag = null;
                // Dragable
                UIEventListener.Get(buttonSwitch).onDrag += DragableFunc;
            }
        }
        else
        {
            if (background != null)
            {
                // Remove Previous Callbacks
                UIEventListener.Get(background).onDrag = null;
                UIWidget[] cachedWidgets = background.GetComponents<UIWidget>();
                if (cachedWidgets != null)
                {
                    for (int i = 0; i < cachedWidgets.Length; ++i)
                    {
                        cachedWidgets[i].autoResizeBoxCollider = false;
                    }
                }
                Common.CommonHelper.UIHelps.CreateMaskCollider(background);
            }

            if (buttonSwitch != null)
            {
                // Remove Previous Callbacks
                UIEventListener.Get(buttonSwitch).onDrag = null;
            }
        }
        // AutoResize Other UI Resource
        AutoResetResources();
    }

    /// <summary>
    /// Get calls this with depth = level * 2. The three panels take depth, depth + 1 and depth + 2,
    /// so level 3 gives 6, 7 and 8.
    /// </summary>
    public void Reset(int depth, string msg, string btnOneStr, UIEventListener.VoidDelegate btnOneFunc, string btnTwoStr = null, UIEventListener.VoidDelegate btnTwoFunc = null, bool movable = true)
    {
        InitObjs(movable);
        if (mainPanel != null)
        {
            mainPanel.depth = depth;
            if (subPanel != null) { subPanel.depth = depth + 1; }
            if (informationTextPanel != null) { informationTextPanel.depth = depth + 2; }
        }
        // create a level id for each LeveledMessageBox
        id = depth / 2;
        // reset to init localposition
        gameObject.transform.localPosition = ms_depthPos;
        if(offset != null && !movable)
        {
            // offsetLevel = depth % 5 - 2, which falls between -2 and 2. Level 1 gives depth 2, 2
            // % 5 = 2 and offsetLevel 0, so the box stays centered. Level 3 gives depth 6, 6 % 5 =
            // 1 and offsetLevel -1, so the offset is (-8, 5, 0).
            int offsetLevel = (depth % ms_levelBasedOffset) - ms_basedLevel;
            offset.transform.localPosition = ms_offsetInLevels * offsetLevel;
        }
        // add callback
        UIEventListener.Get(buttonOne).onClick = null;
        // ClosePanel is added before the caller's delegate, so a click closes the box and then
        // runs that delegate. Clearing first drops handlers left from an earlier use of this
        // instance.
        UIEventListener.Get(buttonOne).onClick += ClosePanel;
        UIEventListener.Get(buttonTwo).onClick = null;
        UIEventListener.Get(buttonTwo).onClick += ClosePanel;
        if (btnOneFunc != null)
        { UIEventListener.Get(buttonOne).onClick += btnOneFunc; }
        if (btnTwoFunc != null)
        { UIEventListener.Get(buttonTwo).onClick += btnTwoFunc; }
        // set text
        if (m_messageText != null)
        {
            messageTextStr = msg;
            // Set back to ResizeHeight so the label grows to fit the new text.
            m_messageText.overflowMethod = UILabel.Overflow.ResizeHeight;
        }
        if (buttonOneText != null)
        { buttonOneText.text = !string.IsNullOrEmpty(btnOneStr) ? btnOneStr : "OK"; }

        // 142 is used as the width only when button one has no UIWidget.
        int buttonOneWidgetWidth = 142;
        if (m_buttonOneWidget != null)
        { buttonOneWidgetWidth = m_buttonOneWidget.width; }

        // With no second label, button two is hidden and button one is centered: a width of 142
        // gives anchors -71 and 71. With two labels, button one ends 18 pixels left of center:
        // anchors -160 and -18.
        if (string.IsNullOrEmpty(btnTwoStr))
        {
            if (m_buttonOneWidget != null)
            {
                m_buttonOneWidget.leftAnchor.absolute = -buttonOneWidgetWidth / 2;
                m_buttonOneWidget.rightAnchor.absolute = buttonOneWidgetWidth / 2;
            }
            buttonTwo.gameObject.SetActive(false);
        }
        else
        {
            if (m_buttonOneWidget != null)
            {
                m_buttonOneWidget.leftAnchor.absolute = -buttonOneWidgetWidth - ms_offsetPos_Center;
                m_buttonOneWidget.rightAnchor.absolute = -ms_offsetPos_Center;
            }
            buttonTwo.gameObject.SetActive(true);
            buttonTwoText.text = btnTwoStr;
        }

        float activeScale = CommonHelper.UIHelps.activeScale;
        // These static half sizes are recomputed on each Reset and bound both dragging and the
        // text clip height; before any Reset they hold 1000.
        activeHeight_half = (int)(activeScale * UnityEngine.Screen.height / 2);
        activeWidth_half = (int)(activeScale * UnityEngine.Screen.width / 2);
    }

    /// <summary>
    /// InitObjs calls this on every Reset, so the message label's font skin is applied each time
    /// the box is reused.
    /// </summary>
    private void AutoResetResources()
    {
        if (m_messageText != null)
        { UIResourPath.SetFontSkin(m_messageText, TBoldFontType.None); }
    }

    // UIButton Click functions
    private bool SwitchPanel(UIPanel panel)
    {
        // Returns the panel's new enabled state, or false when there is no panel.
        if (panel != null)
        {
            bool tmp = !panel.enabled;
            panel.enabled = tmp;
            return tmp;
        }
        return false;
    }

    /// <summary>
    /// Click handler on the switch of a movable box. It toggles the text panel and the main panel,
    /// then makes the box clickable only when the main panel is enabled again.
    /// </summary>
    private void SwitchPanels(UnityEngine.GameObject go)
    {
        if (informationTextPanel != null)
        { SwitchPanel(informationTextPanel); }
        if (mainPanel != null)
        {
            SwitchMainPanelClickable(SwitchPanel(mainPanel));
        }
    }

    /// <summary>
    /// Adds the drag delta to the offset node and clamps the result so the panel stays inside the
    /// active area. With activeWidth_half 640 and a panel half width of 150, x stays within -490 to
    /// 490.
    /// </summary>
    private void DragableFunc(UnityEngine.GameObject go, UnityEngine.Vector2 delta)
    {
        if (offset != null)
        {
            UnityEngine.Vector3 tmpv3 = offset.transform.localPosition;
            tmpv3 = new UnityEngine.Vector3(UnityEngine.Mathf.Clamp(delta.x + tmpv3.x, -activeWidth_half + ms_panelBaseWidth_half, activeWidth_half - ms_panelBaseWidth_half)
                                           , UnityEngine.Mathf.Clamp(delta.y + tmpv3.y, -activeHeight_half + ms_panelBaseHeight_half, activeHeight_half - ms_panelBaseHeight_half)
                                           , tmpv3.z);
            offset.transform.localPosition = tmpv3;
        }
    }

    /// <summary>
    /// Sets every BoxCollider under the box, the switch's own included, which is why the switch
    /// collider is turned back on afterward. A collapsed box shows a taller switch (30 by 20) than
    /// an open one (30 by 10).
    /// </summary>
    private void SwitchMainPanelClickable(bool switchOn)
    {
        UnityEngine.BoxCollider[] cachedColliders = gameObject.GetComponentsInChildren<UnityEngine.BoxCollider>();
        if (cachedColliders != null)
        {
            for (int i = 0, iend = cachedColliders.Length; i < iend; ++i)
            { cachedColliders[i].enabled = switchOn; }
        }

        //because switchOn.componentInChildren contain buttonSwitch.collider
        //so put any to enabled function below
        if (switchBoxCollider != null)
        { switchBoxCollider.enabled = true; }

        if (switchOn)
        { Common.CommonHelper.UIHelps.UISpriteSizeChange(buttonSwitch, ms_switchOrginSize); }
        else
        { Common.CommonHelper.UIHelps.UISpriteSizeChange(buttonSwitch, ms_switchLargeSize); }
    }

    /// <summary>
    /// Gives the object's sprite the default atlas and sliced drawing; a null or empty name keeps
    /// the current sprite name.
    /// </summary>
    private void SetDefaultSprite(UnityEngine.GameObject go, string spriteName)
    {
        if (go != null)
        {
            UISprite tmpSprite = go.GetComponent<UISprite>();
            if (tmpSprite != null)
            {
                tmpSprite.atlas = UIResourPath.defaultAtlas;
                tmpSprite.type = UIBasicSprite.Type.Sliced;
                if (!string.IsNullOrEmpty(spriteName))
                { tmpSprite.spriteName = spriteName; }
            }
        }
    }

    /// <summary>
    /// Closes this box by its level; Reset adds this handler to both buttons.
    /// </summary>
    private void ClosePanel(UnityEngine.GameObject go)
    {
        LeveledMessageBox.CloseLeveledMessageBox(id);
    }

    /// <summary>
    /// Maps depth (level times two) to its box. Get adds entries, and CloseLeveledMessageBox and
    /// CloseAllLeveledMessageBox remove them.
    /// </summary>
    private static Common.CommonHelper.ContainerUtils.DictionaryOptimised<int, LeveledMessageBox> ms_allLeveledMessageBox = new Common.CommonHelper.ContainerUtils.DictionaryOptimised<int, LeveledMessageBox>();
    /// <summary>
    /// Reset multiplies this by offsetLevel (-2 to 2), for fixed boxes only.
    /// </summary>
    private static UnityEngine.Vector3 ms_offsetInLevels = new UnityEngine.Vector3(8, -5, 0); // offset pos when open leveled messagebox 
    private static UnityEngine.Vector3 ms_depthPos = new UnityEngine.Vector3(0, 0, -100);

    private static UnityEngine.Vector2 ms_switchOrginSize = new UnityEngine.Vector2(30, 10);
    private static UnityEngine.Vector2 ms_switchLargeSize = new UnityEngine.Vector2(30, 20);

    /// <summary>
    /// Reads or writes the message label's text. With no label, it reads as an empty string and
    /// writes are ignored.
    /// </summary>
    public string messageTextStr
    {
        get
        {
            if (m_messageText != null)
                return m_messageText.text;
            return string.Empty;
        }
        set
        {
            if (m_messageText != null)
                m_messageText.text = value;
        }
    }

    //for open capture/error/login MessageBox at top level
    //system auto close these MessageBox when NetConnect != OK
    public bool constantMark
    {
        get { return m_constant; }
        set { m_constant = value; }
    }

    /// <summary>
    /// When forceToGet is set, any box at this level is closed first, so a new scene is opened
    /// rather than the old one reused. Otherwise an existing box for the level is reused and reset
    /// with the new text and callbacks. Returns null when no box could be opened, and then nothing
    /// is stored.
    /// </summary>
    public static LeveledMessageBox Get(int level, string msg, string btnOneStr, UIEventListener.VoidDelegate btnOneFunc, string btnTwoStr = null, UIEventListener.VoidDelegate btnTwoFunc = null, bool movable = false, bool forceToGet = false)
    {
        // create a depth for LeveledMessageBox
        int depth = level * 2;

        LeveledMessageBox retMessageBox = null;

        // close Input
        if(forceToGet)
        { LeveledMessageBox.CloseLeveledMessageBox(level); }
        // Trim Dictionary
        if (ms_allLeveledMessageBox != null)
        { ms_allLeveledMessageBox.Trim(); }

        if (!ms_allLeveledMessageBox.TryGetValue(depth, out retMessageBox))
        { retMessageBox = UIManager.Instance.OpenScene<LeveledMessageBox>("Default/UI/SystemMessagePanel/LeveledMessageBox", false, true, true); }
        if (retMessageBox != null)
        {
            retMessageBox.Reset(depth, msg, btnOneStr, btnOneFunc, btnTwoStr, btnTwoFunc, movable);
            ms_allLeveledMessageBox.Add(depth, retMessageBox);
        }
        return retMessageBox;
    }

    /// <summary>
    /// Returns null when the level has no entry, true when a box was closed, and false when the
    /// entry held no box. In both found cases the entry is removed.
    /// </summary>
    public static bool? CloseLeveledMessageBox(int level)
    {
        // compute depth
        int depth = level * 2;

        bool? bRet = null;
        LeveledMessageBox retMessageBox = null;

        if (ms_allLeveledMessageBox != null && ms_allLeveledMessageBox.TryGetValue(depth, out retMessageBox))
        {
            if (retMessageBox != null)
            {
                UIManager.Instance.CloseScene(retMessageBox, false);
                bRet = true;
            }
            else
            {
                bRet = false;
            }
            ms_allLeveledMessageBox.Remove(depth);
        }
        return bRet;
    }

    // forceCloseAll is for opening capture/error/login MessageBox at top level, 
    // system auto close these MessageBox when NetConnect is not OK
    public static void CloseAllLeveledMessageBox(bool forceCloseAll = false)
    {
        if(ms_allLeveledMessageBox != null)
        {
            ms_allLeveledMessageBox.Trim();
            // The predicate reads this flag for each entry, so it has to be set before Remove
            // runs.
            ms_forceToClose = forceCloseAll;
            // This predicate is assigned by DictForEachFunc, which Awake calls. Until a box has
            // woken, it is null here and there is nothing to close.
            if (ms_allLeveledMessageBoxRemoveFunc_closeAllLeveledMessageBox != null)
            { ms_allLeveledMessageBox.Remove(ms_allLeveledMessageBoxRemoveFunc_closeAllLeveledMessageBox); }
        }
    }

    /// <summary>
    /// Turns each button's collider on or off so it can or cannot be clicked, and tints its sprite
    /// white when clickable and gray when not.
    /// </summary>
    public void SetButtonClickable(bool btnOneClickable, bool btnTwoClickable)
    {
        // Button One
        if (buttonOne != null)
        {
            UnityEngine.BoxCollider btnOneBoxCollider = buttonOne.GetComponent<UnityEngine.BoxCollider>();
            UISprite btnOneSprite = buttonOne.GetComponent<UISprite>();
            if (btnOneBoxCollider != null)
                btnOneBoxCollider.enabled = btnOneClickable;
            if (btnOneSprite != null)
            {
                if (btnOneClickable)
                {
                    btnOneSprite.color = UnityEngine.Color.white;
                }
                else if (!btnOneClickable)
                {
                    btnOneSprite.color = UnityEngine.Color.gray;
                }
            }
        }

        // Button Two
        if (buttonTwo != null)
        {
            UnityEngine.BoxCollider btnTwoBoxCollider = buttonTwo.GetComponent<UnityEngine.BoxCollider>();
            UISprite btnTwoSprite = buttonTwo.GetComponent<UISprite>();
            if (btnTwoBoxCollider != null)
                btnTwoBoxCollider.enabled = btnTwoClickable;
            if (btnTwoSprite != null)
            {
                if (btnTwoClickable)
                {
                    btnTwoSprite.color = UnityEngine.Color.white;
                }
                else if (!btnTwoClickable)
                {
                    btnTwoSprite.color = UnityEngine.Color.gray;
                }
            }
        }
    }

    /// <summary>
    /// Acts only in developer builds. It opens a movable box at level 288 with a single OK button,
    /// and logs any exception from opening it instead of letting it propagate.
    /// </summary>
    public static void LogMessageBox(string msg)
    {
        if (LocalVersion.Instance.developer)
        {
            try
            {
                LeveledMessageBox.Get(288, string.Format("LoginLog : {0}", msg)
                    , "OK", null, null, null, true, false);
            }
            catch (System.Exception e)
            { ULogFile.sharedInstance.LogError(e.ToString()); }
        }
    }

    /// <summary>
    /// Half the active screen size, scaled by activeScale; holds 1000 until the first Reset.
    /// </summary>
    private static int activeHeight_half = 1000;
    private static int activeWidth_half = 1000;
    /// <summary>
    /// Half the background sprite size, set in Start and used to keep the whole panel on screen
    /// while dragging.
    /// </summary>
    private static float ms_panelBaseWidth_half = 150f;
    private static float ms_panelBaseHeight_half = 450f;
    /// <summary>
    /// CloseAllLeveledMessageBox sets this just before it runs the predicate.
    /// </summary>
    private static bool ms_forceToClose = false;
    /// <summary>
    /// Built once by DictForEachFunc and shared by all boxes.
    /// </summary>
    private static System.Func<int, LeveledMessageBox, bool> ms_allLeveledMessageBoxRemoveFunc_closeAllLeveledMessageBox = null;
    /// <summary>
    /// Builds the shared close-all predicate once; later calls from other boxes' Awake leave it as
    /// it is.
    /// </summary>
    private void DictForEachFunc()
    {
        if (ms_allLeveledMessageBoxRemoveFunc_closeAllLeveledMessageBox == null)
        {
            // Predicate used by CloseAllLeveledMessageBox; Remove drops the entries it returns
            // true for. If force is set, every box is closed. Otherwise a constant box stays open
            // and listed (it returns false), and the others are closed. Null entries are dropped.
            ms_allLeveledMessageBoxRemoveFunc_closeAllLeveledMessageBox = (_k, _v) =>
            {
                // bclose decides whether the scene is closed here, and bcontinue is what the
                // predicate returns.
                bool bclose = true;
                bool bcontinue = true;
                LeveledMessageBox lmb = _v;
                if (lmb != null)
                {
                    if (LeveledMessageBox.ms_forceToClose)
                    {
                        bclose = true;
                        bcontinue = true;
                    }
                    else if (lmb.constantMark)
                    {
                        bclose = false;
                        bcontinue = false;
                    }
                    else
                    {
                        bclose = true;
                        bcontinue = true;
                    }
                }
                else
                {
                    // A null entry closes nothing but still returns true.
                    bclose = false;
                    bcontinue = true;
                }
                if (bclose)
                { UIManager.Instance.CloseScene(lmb, false); }
                return bcontinue;
            };
        }
    }
}

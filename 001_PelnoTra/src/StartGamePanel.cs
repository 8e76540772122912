/*
 * Sets up the start screen: the start button, a switch-account button that logs out through the
 * platform, version labels, and a checkbox that saves whether background resource download is
 * enabled. Awake looks up the child objects and shows the game mark except on the Liulian
 * platform. It then runs InitPanelObj, InitPanelFunc and InitPanelFonts in that order. Start hides
 * the manual update button, shows the checkbox only when ResourcePatch.canUpdateToNextRes() is
 * true, and syncs its tick with the stored preference. Other code supplies the start button's
 * behaviour through BindClickFunc.
 */
using UnityEngine;
using Common;
using Common.CommonHelper;

public class StartGamePanel : UIScene
{
    /// <summary>
    /// PlayerPrefs key holding ENABLE or DISABLE; a missing key reads as DISABLE.
    /// </summary>
    public const string PLAYER_PREFS_ENABLE_BG_DOWNLOAD = "EnableBGDownload";
    public const int ENABLE = 1;
    public const int DISABLE = 0;

    private GameObject m_btnSwitchAccount = null;
    private GameObject m_startGameBtn = null;
    private GameObject m_gameResVersion_Label = null ;
    private GameObject m_gameVersion_Label = null ;
    private Transform m_anualUpdateBtn = null ;
    private Transform m_setAutoBGDownloadCheckBox = null ;

    private GameObject m_checkConfirmUI;

    private GameObject m_StartGamePanel_CenterAnchor_GameMark_GameObject = null;
    private Transform m_StartGamePanel_CenterAnchor_GameMark_Transform = null;
    private UISprite m_StartGamePanel_CenterAnchor_GameMark_UISprite = null;

    void Awake()
    {
        Transform tf = this.transform.FindChild("CenterAnchor/GameMark");
        if (tf != null)
        {
            // Hidden when PlatformTypeIsSame reports the Liulian platform, shown otherwise.
            tf.gameObject.SetActive(!AresResources.PlatformTypeCompare.PlatformTypeIsSame(AresResources.PlatformType.Liulian));
        }
            
        this.m_startGameBtn = this.transform.FindChild("BottomAnchor/StartGameBtn").gameObject;
        this.m_btnSwitchAccount = this.transform.FindChild("BottomAnchor/btnSwitchAccount").gameObject;
        // Hidden here but shown again by InitPanelObj later in Awake, so the net result is a
        // visible button.
        m_btnSwitchAccount.SetActive(false);
        this.m_gameResVersion_Label = this.transform.FindChild("BottomRightAnchor/GameResVersion_Label").gameObject;
        this.m_gameVersion_Label = this.transform.FindChild("BottomRightAnchor/GameVersion_Label").gameObject;
        this.m_anualUpdateBtn = this.transform.FindChild("BottomLeftAnchor/ManualUpdateBtn");
        if (this.m_anualUpdateBtn != null)
        {
            // Start hides it again, so the button stays hidden even though InitPanelFunc and
            // InitPanelFonts still set it up.
            this.m_anualUpdateBtn.gameObject.SetActive(false);
        }
        this.m_setAutoBGDownloadCheckBox = this.transform.FindChild("checkboxanchor/setautoupdata");
        this.m_checkConfirmUI = this.transform.FindChild("checkboxanchor/setautoupdata/setautoupdata_OK").gameObject;

        Transform center = this.transform;
        this.m_StartGamePanel_CenterAnchor_GameMark_Transform = center.FindChild("CenterAnchor/GameMark");
        if (this.m_StartGamePanel_CenterAnchor_GameMark_Transform != null)
        {
            this.m_StartGamePanel_CenterAnchor_GameMark_GameObject = this.m_StartGamePanel_CenterAnchor_GameMark_Transform.gameObject;
            this.m_StartGamePanel_CenterAnchor_GameMark_UISprite = this.m_StartGamePanel_CenterAnchor_GameMark_Transform.GetComponent<UISprite>();

            // This runs after the visibility set above and applies the same platform rule.
            // GetComponent can return null here, so the sprite is checked first.
            if (this.m_StartGamePanel_CenterAnchor_GameMark_UISprite != null)
            {
                this.m_StartGamePanel_CenterAnchor_GameMark_UISprite.gameObject.SetActive(!AresResources.PlatformTypeCompare.PlatformTypeIsSame(AresResources.PlatformType.Liulian));
            }
        }

        this.InitPanelObj();
        this.InitPanelFunc();
        this.InitPanelFonts();
    }

    void Start ()
    {
        base.Start();

        if (this.m_anualUpdateBtn != null)
        {
            this.m_anualUpdateBtn.gameObject.SetActive(false);
        }

        if (this.m_setAutoBGDownloadCheckBox != null)
        {
            this.m_setAutoBGDownloadCheckBox.gameObject.SetActive(ResourcePatch.canUpdateToNextRes());
        }

        // The tick mark reflects the stored preference whether or not the checkbox itself is
        // shown.
        setCheckBoxUI(PlayerPrefs.GetInt(PLAYER_PREFS_ENABLE_BG_DOWNLOAD, DISABLE));
    }

    void Update ()
    {

    }

    ////////////////////////////////////////////////////////////////////////////
    // --------- 	Protected/Private Functions                     ---------- //
    void InitPanelObj()
    {
        InitBoxCollider();

        // Each label reads the localized caption, then " : ", then the version from LocalVersion.
        string text = Locale.TextManager.GetText_S(TextForMatType.IDIP_GameResVersion) + " : " + Singleton<LocalVersion>.Instance.resVersion;
        this.WriteLabel(this.m_gameResVersion_Label, text);
        text = Locale.TextManager.GetText_S(TextForMatType.IDIP_GameVersion) + " : " + Singleton<LocalVersion>.Instance.appVersion;
        this.WriteLabel(this.m_gameVersion_Label, text);

        if (this.m_btnSwitchAccount != null)
        {
            this.m_btnSwitchAccount.SetActive(true);
            // Assignment replaces any earlier click handler on the button.
            UIEventListener.Get(this.m_btnSwitchAccount).onClick = btnSwitchAccountHandler;
        }
    }

    void btnSwitchAccountHandler(GameObject go)
    {
        // Switching account is handed entirely to the platform logout call; the panel itself is
        // not closed here.
        PlatformInterface.GameToPlatformLogout();
    }

    void InitPanelFunc()
    {
         if (this.m_anualUpdateBtn != null)
         {
             // Clearing before adding leaves exactly one handler, so repeated calls don't stack
             // duplicates.
             UIEventListener.Get(this.m_anualUpdateBtn.gameObject).onClick = null;
             UIEventListener.Get(this.m_anualUpdateBtn.gameObject).onClick += ResourcePatch.checkWhetherCanUpdateToNextRes;
         }

         if (this.m_setAutoBGDownloadCheckBox != null)
         {
             UIEventListener.Get(this.m_setAutoBGDownloadCheckBox.gameObject).onClick = null;
             UIEventListener.Get(this.m_setAutoBGDownloadCheckBox.gameObject).onClick += setAutoBGDownloadRes;
         }
    }

    public void setAutoBGDownloadRes(GameObject go)
    {
        int oldValue = PlayerPrefs.GetInt(PLAYER_PREFS_ENABLE_BG_DOWNLOAD, DISABLE);

        // Only DISABLE becomes ENABLE; any other stored value, including ENABLE, becomes DISABLE.
        // The new value is saved before the tick is updated.
        if (oldValue == DISABLE)
        {
            oldValue = ENABLE;
        }
        else
        {
            oldValue = DISABLE;
        }

        PlayerPrefs.SetInt(PLAYER_PREFS_ENABLE_BG_DOWNLOAD, oldValue);
        setCheckBoxUI(oldValue);
    }

    void InitPanelFonts()
    {
        if (this.m_anualUpdateBtn != null)
        {
            UIHelps.WriteLabel(this.m_anualUpdateBtn.gameObject, "ManualUpdate_Label", Locale.TextManager.GetText_S(Locale.TextDef.ManualUpdate));
        }
    }

    void InitBoxCollider()
    {
        float height = Singleton<UIManager>.Instance.root.GetComponent<UIRoot>().manualHeight;
        float layerScale = UIHelps.activeScale;

        if (this.m_startGameBtn != null)
        {
            // Sets the start button's local y to a tenth of the UIRoot manual height, so a height
            // of 720 gives y = 72.
            float y = height * 0.1f;
            m_startGameBtn.transform.localPosition = new Vector3(0, y, 0);
        }
    }

    void setCheckBoxUI(int value)
    {
        if (m_checkConfirmUI == null)
        {
            return;
        }

        // Only ENABLE shows the tick; any other value hides it.
        if (value == ENABLE)
        {
            m_checkConfirmUI.SetActive(true);
        }
        else
        {
            m_checkConfirmUI.SetActive(false);
        }
    }

    ////////////////////////////////////////////////////
    // -------  public function 

    public void BindClickFunc(params UIEventListener.VoidDelegate[] func)
    {
        if (this.m_startGameBtn != null)
        {
            // The button is repositioned on every bind, using the current UIRoot height.
            InitBoxCollider();

            // Existing handlers are cleared first, so each call replaces the previous set. Null
            // entries are skipped, and a null array leaves the button with no handler.
            UIEventListener.Get(this.m_startGameBtn).onClick = null;
            if (func != null)
            {
                for (int i = 0; i < func.Length; i++)
                {
                    if (func[i] != null)
                    {
                        UIEventListener.Get(this.m_startGameBtn).onClick += func[i];
                    }
                }
            }
        }
    }

    void ClosePanel(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this);
    }

    void WriteLabel(GameObject go, string text)
    {
        UIHelps.WriteLabel(go, text);
    }
}

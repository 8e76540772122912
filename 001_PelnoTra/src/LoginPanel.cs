/*
 * Shows an account and password form, fills it from saved player settings, and hands a non-empty
 * account name to the platform login path before closing itself. Start first looks up the child
 * widgets by their hierarchy paths. It then restores saved values and wires the back button
 * (InitPanelObj), wires the login and register clicks (InitPanelFunc), and sets the localized
 * captions (InitPanelFont). These Init methods read the fields filled by the lookups, so the
 * lookups must come first. If the stored login info requests auto login, Start runs the login
 * handler at once. Update closes progressPanel as soon as bChecking is false.
 */
using UnityEngine;


using Common;
using CommonHelper = Common.CommonHelper;
using Locale;
using Common.CommonHelper;

using AresResources;


public class LoginPanel : UIScene
{
	// 按钮
	private GameObject m_loginBtn;

    // 账户 密码
    private UIInput m_inputUsername;
    private UIInput m_inputPassword;

    // 注册按钮
    private UIButton m_registerBtn;

    // 保存密码
    private UIToggle m_uiToggle_savePassword;

    // 文本控件
    private UILabel m_accountText;
    private UILabel m_passWordText;
	private UILabel m_userNameLabel;

    private string m_userName = string.Empty;
    private string m_passWord = string.Empty;

    /// <summary>
    /// While true, Update leaves progressPanel open; once false, the next Update closes it and
    /// clears the reference.
    /// </summary>
    public bool bChecking = false;
    private UpdatingPanel progressPanel;

	void Start()
	{
		base.Start();

		Transform tTransform = base.transform;
        Transform tGameIcon = tTransform.FindChild("Anchor/Input_UserName/Name_Describle/GameIcon");
        if (tGameIcon != null)
        {
            // The game icon is hidden when the current platform matches PlatformType.Liulian and
            // shown on every other platform.
            tGameIcon.gameObject.SetActive(!PlatformTypeCompare.PlatformTypeIsSame(PlatformType.Liulian));
        }

        m_inputUsername = this.GetChildComponent<UIInput>("Anchor/Input_UserName");
        m_inputPassword = this.GetChildComponent<UIInput>("Anchor/Input_Password");
        m_registerBtn = this.GetChildComponent<UIButton>("Anchor/Button_Register");

		m_loginBtn      = GetChild("Anchor/Button_Login");

        m_userNameLabel = CommonHelper.UIHelps.GetComponentInChild<UILabel>(tTransform, "Anchor/Input_UserName/Label");
        m_accountText = CommonHelper.UIHelps.GetComponentInChild<UILabel>(tTransform, "Anchor/Input_UserName/Name_Describle/Label");
        m_passWordText = CommonHelper.UIHelps.GetComponentInChild<UILabel>(tTransform, "Anchor/Input_Password/Password_Describle/Label");
        m_uiToggle_savePassword = this.GetChildComponent<UIToggle>("Anchor/Auto_Password");

		// The three Init calls depend on the widget fields assigned above; each one null-checks
		// them, so a missing child skips that step instead of failing.
		InitPanelObj();
		InitPanelFunc();
		InitPanelFont();
		
        // 自动登陆按钮
        if (LoginLogic.Instance.loginInfo.autoLogin)
        {
            // The handler ignores its argument, so passing null follows exactly the same path as a
            // real button click.
            OnClick_Login(null);
        }
	}
    
	protected override void     OnPreDestroy()
    {

    }

    private enum StateControl : int
    {
        SOCKET_ERROR = -1,
        DEFAULT = 0,
        CONN_LS = 1,
        LOGIN_LS = 2,
        LOGIN_LS_SUCC = 3,
        LOGIN_GS = 4,
    }

	public Common.GameManager.IGameScene gameScene { get; set; }

    /// <summary>
    /// Saved settings are strings, and the toggle flag is stored as "true" or "false". The password
    /// is restored only when the flag is exactly "true". An empty flag leaves the toggle at its
    /// prefab default.
    /// </summary>
    void InitPanelObj()
    {
        string text_tmp;

        if (null != m_inputUsername)
        {
            text_tmp = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_Account);

            if (!string.IsNullOrEmpty(text_tmp))
            {
                m_inputUsername.value = text_tmp;
            }
        }

        if (null != m_uiToggle_savePassword)
        {
            text_tmp = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_bool_SavePassWord);

            if (!string.IsNullOrEmpty(text_tmp))
            {
                if (text_tmp == "true")
                {
                    m_uiToggle_savePassword.value = true;

                    if (null != m_inputPassword )
                    {
                        text_tmp = PlayerSetting.GetPlayerSettings_str(GamePlayerSettings.Player_string_PassWord);

                        if (!string.IsNullOrEmpty(text_tmp))
                        {
                            m_inputPassword.value = text_tmp;
                        }
                    }
                }
                else
                {
                    m_uiToggle_savePassword.value = false;
                }
            }
        }

        GameObject tList = transform.FindChild("Anchor_Center/Button_BackToLS").gameObject;
        if (tList != null)
        {
            tList.SetActive(true);
            // The handler list is cleared before adding, so running this method again does not
            // stack duplicate BackToLSList handlers.
            UIEventListener.Get(tList).onClick = null;
            UIEventListener.Get(tList).onClick += BackToLSList;
        }
    }

    void Update()
    {
        if (bChecking )
        {
            return;
        }

        if ( progressPanel != null )
        {
            Singleton<UIManager>.Instance.CloseScene(progressPanel);
            progressPanel = null;
        }
    }

    void InitPanelFunc()
	{
        if (null != m_loginBtn)
        {
            UIEventListener.Get(m_loginBtn).onClick += OnClick_Login;
        }

        if (null != m_registerBtn)
        {
            UIEventListener.Get(m_registerBtn.gameObject).onClick += OnClick_Register;
        }
	}

    void InitPanelFont()
    {
		if (null != m_accountText)
		{
			m_accountText.text = TextManager.GetText (TextForMatType.ManyLanguageTitle, 322);
		}

		if (null != m_passWordText)
		{
			m_passWordText.text = TextManager.GetText (TextForMatType.ManyLanguageTitle, 216);
		}
    }

	void OnClick_Register(GameObject go)
	{
	}

    /// <summary>
    /// Settings are saved before the hand-off so the typed account (and the password, if kept)
    /// survive this panel closing. The account is then passed to the platform user info and the
    /// platform login, and loading of the login-server list starts.
    /// </summary>
    void OnClick_Login(GameObject go)
    {
        ShowEffectUIController.Instance.Init();

        if (CheckUserNameValid(m_inputUsername.value))
        {
            SavePLayerSettings();

            string username = (null == m_inputUsername) ? string.Empty : m_inputUsername.value;

            LoginLogic.Instance.platformUserInfo.Set(username, true);
            LoginModuleEx.OnPlatformLogin(username);

            GameLoginModule.DoLoadLoginServerList();

            Singleton<UIManager>.Instance.CloseScene(this);
        }
        else
        {
            UserNameCheckFailedMsgBox();
        }
    }

    /// <summary>
    /// Writes the same keys and string format that InitPanelObj reads. When the toggle is off, the
    /// stored password is overwritten with an empty string, so the next InitPanelObj leaves the
    /// password field blank.
    /// </summary>
    public void SavePLayerSettings()
    {
        if (null != m_inputUsername)
        {
            PlayerSetting.SavePlayerSettings(
                GamePlayerSettings.Player_string_Account,
                m_inputUsername.value);
        }


        if (null != m_uiToggle_savePassword)
        {
            if (m_uiToggle_savePassword.value)
            {
                PlayerSetting.SavePlayerSettings(
                    GamePlayerSettings.Player_bool_SavePassWord,
                    "true");

                if (null != m_inputPassword)
                {
                    PlayerSetting.SavePlayerSettings(
                        GamePlayerSettings.Player_string_PassWord,
                        m_inputPassword.value);
                }
            }
            else
            {
                PlayerSetting.SavePlayerSettings(
                    GamePlayerSettings.Player_bool_SavePassWord,
                    "false");

                if (null != m_inputPassword)
                {
                    PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_PassWord, string.Empty);
                }
            }
        }
    }

    /// <summary>
    /// Only null or empty names are rejected; a name of just spaces, such as " ", still passes.
    /// </summary>
    private bool CheckUserNameValid(string userName)
    {
        bool result = true;

        if ( string.IsNullOrEmpty( userName ) )
        {
            result = false;
        }

        return result;
    }

    /// <summary>
    /// Removes the panel mask, then shows a system message with a single button whose function and
    /// delegate are both null.
    /// </summary>
    private void UserNameCheckFailedMsgBox()
    {
        PanelTool.UN_MaskPanel();
        ButtonInformation method = new ButtonInformation();
        method.buttonName = TextManager.GetText(TextForMatType.ManyLanguageTitle, 230);
        method.buttonFunc = null;
        method.buttonDelegate = null;
        Singleton<SinglePanelMgr>.Instance.MessagePanel(
            MsgType.SystemMsg,
            TextManager.GetText(TextForMatType.GameMsg, 712),
            method, null);
    }

    private void BackToLSList(GameObject go)
    {
        // Returns to the start-game flow and closes this panel.
        LoginLogic.QuitToStartGame(null, true,true);
        Singleton<UIManager>.Instance.CloseScene(this);
    }
}

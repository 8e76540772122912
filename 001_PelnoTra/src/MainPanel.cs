/*
 * Root scene of the main HUD. Awake finds the anchor transforms, attaches the sub-panel components
 * to fixed child paths, reads the main style from server settings and applies it, hides the prompt
 * count, and restores the temporary activity button. The static m_mainPanel lets static methods
 * reach the live panel. The temporary-button state is kept in statics while no panel exists and is
 * replayed when a new panel wakes. OnPreDestroy tears the sub-panels down through their Destroy
 * methods and clears m_mainPanel.
 */
using UnityEngine;
using PelnoTra;

public class MainPanel : UIScene
{
    public RoleAttributePanel m_roleAttribute;
    public RolePetHead			m_rolePet;
    public ActivityPanel		m_activity;
    public ControlPadPanel		m_controlSkill;
    public ControlPadInput		m_controlInput;

    public MainRight			m_mainRight;
    public MainLeft				m_mainLeft;
    public ItemUse				m_itemUse;
    public ChatPanel m_chatPanel;
    public GameObject m_dayNight;
	
	private GameObject			m_prompt;
    private UILabel				m_promptLb;
    public GameObject m_evadeBossSkillGuide;

    private Transform			bottom;
    private Transform			bottomLeft;
    private Transform			BottomRight;
    private Transform			TopLeft;
    public Transform		TopRight;
    private Transform			Left;
    private Transform			Right;
	
	private Transform			m_tempActivityBtnTrs;
    private UILabel				m_tempActivityBtnLab;
    private UISprite			m_tempActivityBtnSpr;
    private Vector3 m_tempBtnActivePos = Vector3.one;
	
	private Transform			m_topTrs;
	private Transform			m_menuTwoTrs;
	private Transform			m_newMailTrs;
	
	private static MainPanel	m_mainPanel = null;

    private static OtherHeadPanel m_otherHead = null;

    private static bool m_tempBtnActive = false;
    private static string m_showName = string.Empty;
    private static string m_iconName = string.Empty;
    private static System.Action m_tempAction = null;

    public bool isOne = true;

    void Awake()
    {
		// Set first, so static calls made while the rest of Awake runs already see this instance.
		m_mainPanel = this;
		
		bottom = transform.FindChild("Bottom");
        bottomLeft = transform.FindChild("BottomLeft");   
        BottomRight = transform.FindChild("BottomRight");
        TopLeft = transform.FindChild("TopLeft");  
        TopRight = transform.FindChild("TopRight"); 
        Left = transform.FindChild("Left");   
        Right = transform.FindChild("Right");
        m_evadeBossSkillGuide = Right.transform.Find("EvadeBossSkillArrow").gameObject;

        m_dayNight = TopRight.transform.Find("ActivityOffset/MapName").gameObject;

        m_tempActivityBtnTrs = Left.FindChild("TempActivityBtn");
        // Keeps the button's visible position, because hiding moves it off screen instead of
        // deactivating it.
        m_tempBtnActivePos = m_tempActivityBtnTrs.localPosition;
        m_tempActivityBtnTrs.gameObject.SetActive(true);
        m_tempActivityBtnLab = m_tempActivityBtnTrs.FindChild("Name").GetComponent<UILabel>();
        m_tempActivityBtnSpr = m_tempActivityBtnTrs.FindChild("Icon").GetComponent<UISprite>();
        
		m_topTrs = transform.FindChild("Top");
        m_menuTwoTrs = TopRight.FindChild("ActivityOffset/MenuTwo");
        m_newMailTrs = Right.FindChild("NewMail");
		
        // Must run before m_roleAttribute is read below, since that component is attached here.
        AddComponent();

        m_prompt = m_roleAttribute.transform.FindChild("Prompt").gameObject;
        if ( m_prompt != null )
        {
             m_promptLb = m_prompt.transform.FindChild("PromptCount").GetComponent<UILabel>();
        }
        // If no server value is found, _iSwitch defaults to 1 and the classic style is used; any
        // other value, such as 2, makes isOne false.
        uint _iSwitch = 1;
        Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)GameSettingData.GameSettingType.ClientVar__MainStyle , ref _iSwitch, 1u );
        isOne = _iSwitch == 1;
        SetMainStyle(isOne);
        SetPrompt(0);
        InitTempActivityBtn();
    }

    /// <summary>
    /// RequireComponent attaches each sub-panel to a child found by fixed path, so these anchors
    /// and children must exist in the prefab.
    /// </summary>
    private void AddComponent()
    {
        m_roleAttribute = Common.UnityUtils.RequireComponent<RoleAttributePanel>(TopLeft.FindChild("MyHeadOffset").gameObject);
        m_rolePet = Common.UnityUtils.RequireComponent<RolePetHead>(TopLeft.FindChild("PetHeadOffset").gameObject);
        m_otherHead = Common.UnityUtils.RequireComponent<OtherHeadPanel>(TopLeft.FindChild("OtherHeadOffset").gameObject);

        m_activity = Common.UnityUtils.RequireComponent<ActivityPanel>(TopRight.FindChild("ActivityOffset").gameObject);

        m_controlSkill = Common.UnityUtils.RequireComponent<ControlPadPanel>(BottomRight.FindChild("SkillOffset").gameObject);
        m_controlInput = Common.UnityUtils.RequireComponent<ControlPadInput>(bottomLeft.FindChild("ControlOffset").gameObject);

        m_mainRight = Common.UnityUtils.RequireComponent<MainRight>(Right.gameObject);
        m_mainLeft = Common.UnityUtils.RequireComponent<MainLeft>(Left.gameObject);

        m_itemUse = Common.UnityUtils.RequireComponent<ItemUse>(BottomRight.FindChild("OtherBtns").gameObject);
        m_chatPanel = Common.UnityUtils.RequireComponent<ChatPanel>(bottom.FindChild("Chat").gameObject);
        // Opened together with the sub-panels; OnPreDestroy closes it.
        ForceChangePanel.Open();
    }

    /// <summary>
    /// Does nothing until a MainPanel has created the other-head component.
    /// </summary>
    public static void SetTargetHead(Character character)
    {
        if (m_otherHead != null)
        {
            m_otherHead.SetRole(character);
        }
    }

    /// <summary>
    /// Bottom is deactivated, while BottomRight is only scaled to zero and stays active. The style
    /// decides whether the bottom-left control pad or the left column is toggled.
    /// </summary>
    public void SetBottomActive(bool isShow)
    {
        bottom.gameObject.SetActive(isShow);
        BottomRight.localScale = isShow ? Vector3.one : Vector3.zero;
        if (isOne)
        {
            bottomLeft.gameObject.SetActive(isShow);
        }
        else
        {
            Left.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// The control pad is shown only in the classic style, and the chat panel and left column are
    /// told the style too.
    /// </summary>
    public void SetMainStyle(bool isOne)
    {
        this.isOne = isOne;
        m_controlInput.gameObject.SetActive(isOne);
        m_chatPanel.SetMainStyle(isOne);
        m_mainLeft.SetMainStyle(isOne);
    }
	
	/// <summary>
	/// Scaling to zero hides these groups during a cross session but keeps their objects active.
	/// </summary>
	public void SetCrossMainPanelShow(bool isInCross)
	{
		Vector3 tempScale = isInCross ? Vector3.zero : Vector3.one;
		m_topTrs.localScale = tempScale;
        m_menuTwoTrs.localScale = tempScale;
        m_mainLeft.transform.localScale = tempScale;
		m_newMailTrs.localScale = tempScale;
	}

    protected override void OnPreDestroy()
    {
        // Any exception in a teardown step skips the remaining steps, including clearing
        // m_mainPanel, and it is swallowed.
        try {
            ForceChangePanel.Close();
            m_roleAttribute.Destroy();
            m_rolePet.Destroy();
            m_otherHead.Destroy();

            m_activity.Destroy();
            m_controlSkill.Destroy();

            m_mainLeft.Destroy();
            m_mainRight.Destroy();

            m_itemUse.Destroy();

            m_mainPanel = null;
        } 
        catch (System.Exception) {
        }
    }

    public ActivityPanel activityPanel
    {
        get { return m_activity;}
    }

    /// <summary>
    /// 0 hides the badge; any other count, for example 3, shows it with that number as text.
    /// </summary>
    public void SetPrompt( int promptCount )
    {
        if ( m_prompt != null )
        {
            if ( promptCount == 0 )
            {
                m_prompt.SetActive( false );
            }
            else
            {
                m_prompt.SetActive( true );
                m_promptLb.text = promptCount.ToString();
            }
        }
    }

    /// <summary>
    /// Replays whatever SetTempActivityBtn or HideTempActivityBtn last stored, even if that call
    /// came before this panel existed.
    /// </summary>
    private void InitTempActivityBtn()
    {
        if (m_tempBtnActive == true)
        {
            SetTempActivityBtn(m_showName, m_iconName, m_tempAction);
        }
        else
        {
            HideTempActivityBtn();
        }
    }

    /// <summary>
    /// The statics are updated in both branches, so a panel created later shows the same button.
    /// The click handler is replaced, and a null action makes clicks do nothing.
    /// </summary>
    public static void SetTempActivityBtn(string showName, string iconName, System.Action action = null)
    {
        if (m_mainPanel == null)
        {
            m_tempBtnActive = true;
            m_showName = showName;
            m_iconName = iconName;
            m_tempAction = action;
        }
        else
        {
            m_tempBtnActive = true;
            m_showName = showName;
            m_iconName = iconName;
            m_tempAction = action;
            m_mainPanel.m_tempActivityBtnTrs.localPosition = m_mainPanel.m_tempBtnActivePos;
            m_mainPanel.m_tempActivityBtnLab.text = showName;
            UIResourPath.SetAllSprite(ResourceType.Public , m_mainPanel.m_tempActivityBtnSpr , iconName);
            UIEventListener.Get(m_mainPanel.m_tempActivityBtnTrs.gameObject).onClick = delegate(GameObject _go)
            {
                if (action != null)
                {
                    action();
                }
            };
        }
    }

    /// <summary>
    /// The button is moved far off screen rather than deactivated; SetTempActivityBtn puts it back
    /// at the saved position.
    /// </summary>
    public static void HideTempActivityBtn()
    {
        if (m_mainPanel == null)
        {
            m_tempBtnActive = false;
        }
        else
        {
            m_tempBtnActive = false;
            m_mainPanel.m_tempActivityBtnTrs.localPosition = new Vector3(0, 10000, 0);
        }
    }
}

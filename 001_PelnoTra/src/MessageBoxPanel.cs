/*
 * Shows a modal message with one or two buttons. ButtonInformation carries each button's label and
 * callback. SetParameters ignores a request whose priority is lower than the current one, sizes
 * the text, places the buttons below it and wires each click. buttonFunc is preferred over
 * buttonDelegate, and OnClick_Close is always added. It then sizes the background and centres the
 * box. OnPreDestroy resets the priority to Low.
 */
using UnityEngine;
using Common;
using Common.CommonHelper;
using Locale;
using UICommon;

/// <summary>
/// Button class store.
/// </summary>
public class ButtonInformation
{
    public string buttonName;
    public UIButtonType type;
    public string resName = string.Empty;

    /// <summary>
    /// When both callbacks are set, SetParameters uses only buttonFunc.
    /// </summary>
    public EventDelegate.Callback buttonFunc;
    public UIEventListener.VoidDelegate buttonDelegate;
}

/// <summary>
/// Message box panel.
/// </summary>
public class MessageBoxPanel : UIScene
{
    /// <summary>
    /// The button two str.
    /// </summary>
    private const string BtnTwoStr = "ButtonTwo";

    /// <summary>
    /// The offset.
    /// </summary>
    private Transform m_offset;

    /// <summary>
    /// The background.
    /// </summary>
    private GameObject m_background;

    /// <summary>
    /// The button.
    /// </summary>
    private GameObject m_button;

    /// <summary>
    /// The button two.
    /// </summary>
    private GameObject m_buttonTwo;

    /// <summary>
    /// The button text.
    /// </summary>
    private UILabel m_buttonText;

    /// <summary>
    /// The information.
    /// </summary>
    private GameObject m_information;

    /// <summary>
    /// The information text.
    /// </summary>
    private UILabel m_informationText;

    /// <summary>
    /// The information background.
    /// </summary>
    private UISprite m_informationBackground;

    /// <summary>
    /// 当前MessageBox的优先级
    /// </summary>
    public MsgPriority currentMessageBoxPriority;

    /// <summary>
    /// buttonTwo.
    /// </summary>
    public GameObject buttonTwo
    {
        // Stays null until SetParameters is called with a second button.
        get { return m_buttonTwo; }
    }

    /// <summary>
    /// buttonOne.
    /// </summary>
    public GameObject buttonOne
    {
        get { return m_button; }
    }

    public UILabel infoLabel
    {
        get { return m_informationText; }
    }

    /// <summary>
    /// isNeedClose
    /// </summary>
    public bool isNeedClose = true;

    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        // The child paths are fixed in the prefab. ButtonTwo is found later in SetParameters.
        this.m_offset = this.gameObject.transform.FindChild("Anchor/Offset");
        this.m_background = this.m_offset.FindChild("Background").gameObject;
        this.m_button = this.m_offset.FindChild("ButtonOne").gameObject;
        this.m_buttonText = this.m_button.transform.FindChild("Text").GetComponent<UILabel>();
        this.m_information = this.m_offset.FindChild("InformationText").gameObject;
        this.m_informationText = this.m_information.transform.FindChild("Text").GetComponent<UILabel>();
        if (m_informationText != null)
        {
            // A top pivot makes the wrapped text grow downward from its anchor.
            m_informationText.pivot = UIWidget.Pivot.Top;
        }
        this.m_informationBackground = this.m_information.transform.GetComponent<UISprite>();
    }

    // Use this for initialization.
    private void Start()
    {
    }

    /// <summary>
    /// Raises the initialize event.
    /// </summary>
    /// <param name="information">Information.</param>
    /// <param name="buttonOne">Button one.</param>
    /// <param name="buttonTwo">Button two.</param>
    public void SetParameters(string information,
        ButtonInformation buttonOne, ButtonInformation buttonTwo, int depth, MsgPriority setPriority = MsgPriority.Low, bool isNeedClose = true)
    {
        // 判断优先级
        if (currentMessageBoxPriority > setPriority)
        {
            // Equal or higher priority replaces the current box. For example, a Low request
            // arriving while a High box is shown is dropped.
            return;
        }
        currentMessageBoxPriority = setPriority;
        this.isNeedClose = isNeedClose;

        // Bug#130007 
        // 如果depth参数不为0，则设置界面深度；否则，忽略设置深度，使用默认设置
        if (depth != 0)
        {
            transform.GetComponent<UIPanel>().depth = depth;
        }



        GameObject buttonTwoObject = m_offset.FindChild(BtnTwoStr).gameObject;
        buttonTwoObject.SetActive(buttonTwo != null);
        UISprite backSprite = m_background.transform.GetComponent<UISprite>();

        // Must run before the button layout, because the positions below read the information
        // background's size.
        SetInformation(information);

        if (buttonTwo != null)
        {
            this.m_buttonTwo = buttonTwoObject;
            this.m_buttonTwo.name = BtnTwoStr;
            Vector3 pos = Vector3.zero;
            // The buttons sit symmetrically about the centre. For example, a background 400 wide
            // gives x -88 for button one and +88 for button two.
            pos.x = -(m_informationBackground.width + 40) / 5.0f;
            Vector3 infoPos = this.m_information.transform.localPosition;
            pos.y = (int)infoPos.y - m_informationBackground.height - 50;
            this.m_button.transform.localPosition = pos;
            this.m_button.SetActive(true);

            this.m_buttonText.text = buttonOne.buttonName;
            // Both click channels are emptied first, so repeated SetParameters calls do not stack
            // old handlers.
            m_button.transform.GetComponent<UIButton>().onClick.Clear();
            UIEventListener.Get(m_button).onClick = null;

            if (buttonOne.buttonFunc != null)
            {
                EventDelegate.Add(m_button.transform.GetComponent<UIButton>().onClick, buttonOne.buttonFunc);
            }
            else if (buttonOne.buttonDelegate != null)
            {
                UIEventListener.Get(m_button).onClick += buttonOne.buttonDelegate;
            }
            // The close handler goes on the UIEventListener channel, after any buttonDelegate
            // added to that channel.
            UIEventListener.Get(m_button).onClick += this.OnClick_Close;

            pos.x = -pos.x;
            this.m_buttonTwo.transform.localPosition = pos;

            this.m_buttonTwo.transform.FindChild("Text").GetComponent<UILabel>().text = buttonTwo.buttonName;
            m_buttonTwo.transform.GetComponent<UIButton>().onClick.Clear();
            UIEventListener.Get(m_buttonTwo).onClick = null;

            if (buttonTwo.buttonFunc != null)
            {
                EventDelegate.Add(m_buttonTwo.transform.GetComponent<UIButton>().onClick, buttonTwo.buttonFunc);
            }
            else if (buttonTwo.buttonDelegate != null)
            {
                UIEventListener.Get(m_buttonTwo).onClick += buttonTwo.buttonDelegate;
            }
            UIEventListener.Get(m_buttonTwo).onClick += this.OnClick_Close;
        }
        else
        {
            // 在SetParameters时如果不是两个按钮，则ClearButtonOne
            m_button.transform.GetComponent<UIButton>().onClick.Clear();
            UIEventListener.Get(m_button).onClick = null;

            if (buttonOne != null)
            {
                this.m_button.SetActive(true);
                this.m_buttonText.text = buttonOne.buttonName;
                if (buttonOne.buttonFunc != null)
                {
                    EventDelegate.Add(m_button.transform.GetComponent<UIButton>().onClick, buttonOne.buttonFunc);
                }
                else if (buttonOne.buttonDelegate != null)
                {
                    UIEventListener.Get(m_button).onClick += buttonOne.buttonDelegate;
                }
                UIEventListener.Get(m_button).onClick += this.OnClick_Close;
            }
            else
            {
                // With no button data, the single button shows the localized confirm text and only
                // closes the box.
                this.m_button.SetActive(true);
                this.m_buttonText.text = Singleton<TextManager>.Instance.GetTextConfirm();
                UIEventListener.Get(m_button).onClick += this.OnClick_Close;
            }
            Vector3 pos = Vector3.zero;
            if (buttonOne != null)
            {
                pos.x = 0;
                Vector3 infoPos = this.m_information.transform.localPosition;
                pos.y = (int)infoPos.y - m_informationBackground.height - 50;
                this.m_button.SetActive(true);
                this.m_button.transform.localPosition = pos;
            }
            else
            {

                // The default button is placed 30 units below the information box instead of 50,
                // and the text is moved to y -10.
                pos.y = (int)m_information.transform.localPosition.y - 30 - m_informationBackground.height;
                this.m_button.transform.localPosition = pos;
                pos.y = -10f;
                this.m_informationText.transform.localPosition = pos;
            }
        }

        // A box that must not close hides both buttons, and OnClick_Close ignores clicks in that
        // state.
        if (!isNeedClose)
        {
            if (this.m_buttonTwo != null)
            {
                this.m_buttonTwo.SetActive(false);
            }
            if (this.m_button != null)
            {
                this.m_button.SetActive(false);
            }

        }

        // The background is 40 wider than the information box and 130 taller than the text. The
        // offset is raised by half that height to centre the box. For example, text 100 high gives
        // a height of 230 and an offset y of 115.
        backSprite.width = m_informationBackground.width + 40;
        backSprite.height = m_informationText.height + 130;

        m_offset.localPosition = new Vector3(0f, backSprite.height / 2.0f, 0f);
    }

    private void SetInformation(string mtext)
    {
        // The hidden TestText label measures the text's natural width, which is clamped to 350–600
        // before wrapping. For example, text 800 wide wraps at 600. The box is 30 wider than the
        // text and 20 taller, capped at the screen height in UI units minus 10.
        UILabel testText = m_information.transform.FindChild("TestText").GetComponent<UILabel>();
        testText.text = mtext;
        m_informationText.width = Mathf.Clamp(testText.width, 350, 600);
        WordwrapUtil.WrappedUILabel(m_informationText, mtext);
        m_informationBackground.width = m_informationText.width + 30;
        int height = m_informationText.height + 20;
        int sHeight = (int)(Screen.height * UIHelps.activeScale - 10);
        height = height <= sHeight ? height : sHeight;
        m_informationBackground.height = height;
    }

    /// <summary>
    /// Raises the on click_ close event.
    /// </summary>
    /// <param name="tmpButton">Tmp button.</param>
    private void OnClick_Close(GameObject tmpButton)
    {
        // Only closes while isNeedClose is true.
        if (isNeedClose)
        {
            Singleton<UIManager>.Instance.CloseScene(this);
        }
    }

    protected override void OnPreDestroy()
    {
        // Resets the priority so an old high value does not block a later SetParameters call on
        // this instance.
        this.currentMessageBoxPriority = MsgPriority.Low;
    }
}

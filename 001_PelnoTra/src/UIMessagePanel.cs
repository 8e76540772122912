/*
 * Message box that shows a line of text, up to two buttons and a countdown, and closes itself
 * through MessageBoxManager when time runs out or a button is clicked. SetParameters fills in the
 * text, buttons and close time; Update then counts down and, when the text is wider than its
 * panel, scrolls it as a two-copy marquee after a five-second pause. Awake must run first, since
 * every other method uses the children it looks up.
 */
using UnityEngine;
using Common;

public class UIMessagePanel : UIScene
{
    private Transform m_offset;
    //反回的时间
    private UILabel m_countDown;
    //按钮
    private GameObject m_sureBtn;
    private UILabel m_sureText;
    private GameObject m_cancelBtn;
    private UILabel m_cancelText;
    //阅读框
    private GameObject m_panel;
    private UILabel m_informationText;
    private GameObject m_cloneInfoText;

    //倒数时间
    private float countDown = 0f;
    //面板宽度
    private float maxWidth = 0f;
    //起始时间
    private float m_time = 0;
    //关闭时间
    private float closeTime = 0;
    //文字宽度
    private float textWidth = 0f;
    //文字横越的长度
    private float minX = 0f;
    //文字横坐标
    private float oneX = 0f;
    private float twoX = 0f;

    //速度
    private float speed = 100f;
    //等待时间
    private float waitTime = 5f;
    //间隔
    private float space = 70f;

    //是否循环
    private bool isLoop = false;
    //时候播放第一段 或者 第二段文本
    private bool playOne = false;
    private bool playTwo = false;
    private bool isClose=false;

    private OnTimeout timeOut;

    #region 初始化信息
    void Awake()
    {
        m_offset = gameObject.transform.FindChild("Anchor/Offset");

        m_countDown = m_offset.transform.FindChild("CountDown").GetComponent<UILabel>();

        m_sureBtn = m_offset.FindChild("SureButton").gameObject;
        m_sureText = m_sureBtn.transform.FindChild("Text").GetComponent<UILabel>();

        m_cancelBtn = m_offset.FindChild("CancelButton").gameObject;
        m_cancelText = m_cancelBtn.transform.FindChild("Text").GetComponent<UILabel>();

        //行为阅读窗口

        m_panel = m_offset.FindChild("Panel").gameObject;
        m_informationText = m_panel.transform.FindChild("InforMation").GetComponent<UILabel>();

        maxWidth = m_panel.transform.GetComponent<UIPanel>().width;

        m_informationText.gameObject.SetActive(false);
        m_sureBtn.SetActive(false);
        m_cancelBtn.SetActive(false);
        
    }
    #endregion

    #region 设置参数
    /// <summary>
    /// 设置界面的参数
    /// </summary>
    /// <param name="information">信息窗口的文本信息</param>
    /// <param name="buttonOne">按钮一的信息</param>
    /// <param name="buttonTwo">按钮二的信息</param>
    public void SetParameters(OnTimeout timeOutFunc,float time, string information, ButtonInformation buttonOne, ButtonInformation buttonTwo, bool isMonopolize = false)
    {
        // isMonopolize turns the panel's own collider on or off; time is the number of seconds
        // from now until the timeout, and timeOutFunc is called without a null check, so it has to
        // be given.
        BoxCollider bc = transform.GetComponent<BoxCollider>();
        if (bc != null)
        {
            bc.enabled = isMonopolize;
        }
        closeTime = time;
        timeOut = timeOutFunc;
        SetInformation(information);

        SetButton(m_sureText, m_sureBtn, buttonOne);
        SetButton(m_cancelText, m_cancelBtn, buttonTwo);
        
    }

    /// <summary>
    /// 设置文本信息
    /// </summary>
    private void SetInformation(string mtext)
    {
        m_time = Time.time;
        m_informationText.text = mtext;
        textWidth = m_informationText.width;

        // Text wider than the panel gets a clone placed at the right edge and the loop armed.
        // Example: panel 400 and text 600 give minX = 200 - 600 - 70 = -470; the first copy starts
        // at -200 and reaches minX after 2.7 seconds at speed 100, when the clone starts in from
        // 200.
        if (textWidth > maxWidth)
        {
            m_cloneInfoText = NGUITools.AddChild(m_panel, m_informationText.gameObject);
            twoX = maxWidth / 2 ;
            m_cloneInfoText.transform.localPosition = new Vector3(twoX, 0, 0);
            m_cloneInfoText.SetActive(true);

            oneX = -maxWidth / 2;
            m_informationText.transform.localPosition = new Vector3(oneX, 0, 0);
            m_informationText.gameObject.SetActive(true);

            isLoop = true;
            playOne = true;
            minX = maxWidth / 2 - textWidth - space;
        }
        else
        {
            // Narrower text is placed at minus half its width and does not scroll.
            m_informationText.gameObject.transform.localPosition = new Vector3(-textWidth / 2, 0, 0);
            m_informationText.gameObject.SetActive(true);
        }
    }
    
    /// <summary>
    /// 设置按钮信息
    /// </summary>
    private void SetButton(UILabel btnText, GameObject btnObj, ButtonInformation button)
    {
        
        if (button != null)
        {

            btnObj.SetActive(true);

            btnText.text = button.buttonName;

            // The close handler is added before the button's own handlers, so every click closes
            // the box through MessageBoxManager, and with buttonFunc the close runs first.
            EventDelegate.Add(btnObj.transform.GetComponent<UIButton>().onClick, OnClick_Close);
            
            if (button.buttonFunc != null)
            {
                EventDelegate.Add(btnObj.transform.GetComponent<UIButton>().onClick, button.buttonFunc);
            }
            else if (button.buttonDelegate != null)
            {
                UIEventListener.Get(btnObj).onClick += button.buttonDelegate;
            }
        }
        else
        {
            btnObj.SetActive(false);

        }

    }
    #endregion

    #region 循环和关闭
    void Update()
    {
        if (isClose)
        {
            return;
        }

        countDown = Time.time - m_time;
        // The label shows remaining seconds truncated toward zero: closeTime 10 and 3.4 seconds
        // elapsed shows 6.
        m_countDown.text = ((int)(closeTime - countDown)).ToString();


        if (isLoop)
        {
            if (Time.time > m_time + waitTime)
            {
                StartLoop();
            }
        }

        // isClose is set before calling timeOut so that later frames skip all work, including a
        // second timeout.
        if (Time.time > m_time + closeTime)
        {
            isClose = true;
            timeOut();
            MessageBoxManager.Instance.ClosePanel();

        }
        
    }

    /// <summary>
    /// A copy past minX sets the other moving from the right edge; a copy one panel width beyond
    /// minX is moved back to the right edge and waits until the other passes minX.
    /// </summary>
    private void StartLoop()
    {
        if (playOne)
        {
            oneX -= Time.deltaTime * speed;
            m_informationText.transform.localPosition = new Vector3(oneX, 0, 0);
            if (oneX < minX)
            {
                playTwo = true;
            }
            if (oneX < (minX - maxWidth))
            {
                oneX = maxWidth / 2;
                m_informationText.transform.localPosition = new Vector3(oneX, 0, 0);
                playOne = false;
            }
        }
        if (playTwo)
        {
            twoX -= Time.deltaTime * speed;
            m_cloneInfoText.transform.localPosition = new Vector3(twoX, 0, 0);
            if (twoX < minX)
            {
                playOne = true;
            }
            if (twoX < (minX - maxWidth))
            {
                twoX = maxWidth / 2;
                m_cloneInfoText.transform.localPosition = new Vector3(twoX, 0, 0);
                playTwo = false;
            }
        }
    }

    /// <summary>
    /// Added to each shown button's click list by SetButton.
    /// </summary>
    private void OnClick_Close()
    {
        MessageBoxManager.Instance.ClosePanel();
    }
    
    #endregion

}

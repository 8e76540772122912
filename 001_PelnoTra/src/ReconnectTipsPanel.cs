/*
 * Drives the dialog shown when a connection fails, with a quit button, a reconnect button, a
 * message and an optional countdown that starts a reconnect when it runs out. The message texts
 * and button-enabled flags are static, so a recreated panel gets them back in Awake, and DataReset
 * clears them. Get fetches the panel from SinglePanelMgr and fills it through Set, which also
 * builds the two timers. Update counts down with the frame time, feeds both timers, and starts a
 * reconnect when the life timer fires.
 */
using Common.CommonHelper;
using Locale;
using System.CodeDom;
using UnityEngine;

	
public class ReconnectTipsPanel : UIScene
{
	#region 数据
	private Transform	tempTran;

    private UILabel		m_titleLabel;
	private UILabel		m_btn1eLabel;
	private UILabel		m_btn2Label;
	private UILabel		m_messageLabel;
	private UISprite	m_btn1SP;
	private UISprite	m_btn2SP;
	
	private	bool		m_toCountDown;
	/// <summary>
	/// 计时器
	/// </summary>
	private Common.CommonHelper.Clocks		m_loopTimer;
	/// <summary>
	/// 计时器
	/// </summary>
	private Common.CommonHelper.Clocks		m_lifeTimer;
	/// <summary>
	/// The values are in seconds, because Update subtracts Time.deltaTime from the total.
	/// </summary>
	private float		m_countDownTotalTime = 10;
	private float		m_countDownInterval = 1;
    /// <summary>
    /// These flags are static so the enabled or disabled state of each button carries over to the
    /// next panel instance.
    /// </summary>
    private static bool ms_btn1ActiveFlag = true;
    private static bool ms_btn2ActiveFlag = true;


    /// <summary>
    /// The main and appended messages are shared by all instances and survive until DataReset.
    /// </summary>
    private static string m_messageStr1;
    private static string m_messageStr2;
    private bool	m_append;

    public string	setMessage
    {
        set
        {
            m_messageStr1 = value;
            CommonSetMessage();
        }
    }

    public string setAppendMessage
    {
        set
        {
            m_messageStr2 = value;
            CommonSetMessage();
        }
    }
    private void CommonSetMessage()
    {
        // The appended text counts only when it is non-empty. It then shows in red on a new line
        // under the white main message.
        m_append = !string.IsNullOrEmpty(m_messageStr2);
		if(m_messageLabel != null)
		{
            m_messageLabel.text = !m_append ? 
                    UIHelps.GetUILabelColorStr(m_messageStr1, Color.white) : 
                    UIHelps.GetUILabelColorStr(m_messageStr1, Color.white) 
                    + '\n' + UIHelps.GetUILabelColorStr(m_messageStr2, Color.red);
		}
    }
	#endregion

    #region SceneUnityEngine
    void	Awake()
	{
		tempTran = transform;

        // The fields are looked up by child path, and any of them may stay null if its child is
        // missing, which is why later code checks each one for null.
        m_titleLabel = UIHelps.GetComponentInChild<UILabel>(tempTran, "Title/Label");
		m_btn1eLabel = UIHelps.GetComponentInChild<UILabel>(tempTran, "Btn1/Label");
		m_btn2Label = UIHelps.GetComponentInChild<UILabel>(tempTran, "Btn2/Label");
		m_messageLabel = UIHelps.GetComponentInChild<UILabel>(tempTran, "Contents/Label");
		m_btn1SP = UIHelps.GetComponentInChild<UISprite>(tempTran, "Btn1");
        m_btn2SP = UIHelps.GetComponentInChild<UISprite>(tempTran, "Btn2");

        UIHelps.CreateMaskCollider(UIHelps.GetGameObject(tempTran, "background"));
        // Attaches the built-in stop, quit and reconnect handlers with no extra caller delegates.
        SetBtnFunc(null, null);
        SetBtnClickAble(ms_btn1ActiveFlag, ms_btn2ActiveFlag);
        // Reassigning the static strings re-runs CommonSetMessage now that m_messageLabel has been
        // found.
        setMessage = m_messageStr1;
        setAppendMessage = m_messageStr2;
    }

	// Use this for initialization
	void		Start ()
	{
		base.Start();

		// Sets the local position to (0, 0, 20), which also clears any x and y offset.
		tempTran.localPosition = Vector3.forward * 20;
        SetNormalFont_AllChildren(tempTran);
	}

    protected override void OnPreDestroy()
    {
        
    }

	public static void	SetNormalFont_AllChildren(Transform parentTrans)
	{
		if(parentTrans != null)
		{
			UILabel[] allLabels = parentTrans.GetComponentsInChildren<UILabel>();
			if(allLabels != null )
			{
                for (int i = 0; i < allLabels.Length; i++)
                {
                    var lab = allLabels[i];
                    // Only labels with neither a bitmap font nor a true-type font get the normal
                    // font, and the other labels keep theirs.
                    if(lab != null
						&& lab.bitmapFont == null
                        && lab.trueTypeFont == null)
                    {
                        lab.bitmapFont = UIResourPath.normalFont;
                    }
                }
			}
		}
	}
	#endregion

	#region FuncLayer
	public void Set(string titleName, string btn1Str, string btn2Str, string tipMessageStr, string appendMsg = null, bool toCountDown = false, float countDownTotalTime = 10, float intervalTime = 1)
	{
        if(m_titleLabel != null)
		{
			m_titleLabel.text = titleName;
		}

		if(m_btn1eLabel != null)
		{
			m_btn1eLabel.text = btn1Str;
		}

		if(m_btn2Label != null)
		{
			m_btn2Label.text = btn2Str;
		}

		setMessage = tipMessageStr;
        setAppendMessage = appendMsg;

		m_countDownTotalTime = countDownTotalTime;
		// A negative total is clamped to 0, so the countdown is already finished.
		if(m_countDownTotalTime < 0)
		{
			m_countDownTotalTime = 0;
		}
		m_countDownInterval = intervalTime;


		m_toCountDown = toCountDown;

		// Each Set builds new timers, and the old ones are no longer referenced.
		SetLoopFunc();
	}


	public void SetLoopFunc()
	{
		m_loopTimer = new Common.CommonHelper.Clocks(m_countDownInterval, false, null, 
		() =>
		{
			if(m_toCountDown)
			{
				// Ceil rounds the remaining time up, so 9.3 seconds shows as 10, and the text is
				// replaced only in countdown mode.
				string st = string.Format(TextManager.GetText_S(TextDef.Client_ConnFailAutoReconnText), (int)Mathf.Ceil(m_countDownTotalTime));
				setMessage = st;
			}
		});
		m_loopTimer.SetAlarm();

		// The life timer lasts the whole countdown, and Update reconnects when it fires.
		m_lifeTimer = new Common.CommonHelper.Clocks(m_countDownTotalTime, true, null, null);
		m_lifeTimer.SetAlarm();
	}

	public void SetBtnFunc(UIEventListener.VoidDelegate btn1Func, UIEventListener.VoidDelegate btn2Func)
	{
		if(m_btn1SP != null)
		{
			GameObject go = m_btn1SP.gameObject;
			UIHelps.SetUIEventVoidDelegate(go, btn1Func, true);
			// The handlers are added with +=, so each SetBtnFunc call appends another copy. Button
			// 1 runs the caller's delegate through the helper, then stops the clocks and quits.
			UIEventListener.Get(go).onClick += StopAllClocks;
			UIEventListener.Get(go).onClick += Quit;
		}
        if (m_btn2SP != null)
        {
			GameObject go = m_btn2SP.gameObject;
			UIHelps.SetUIEventVoidDelegate(go, btn2Func, true);
			UIEventListener.Get(go).onClick += StopAllClocks;
			// Button 2 stops the clocks, then switches to reconnecting.
			UIEventListener.Get(go).onClick += ChangeToAutoReconn;
        }
	}

    public void SetBtnClickAble(bool btn1Click, bool btn2Click)
    {
        if (m_btn1SP != null)
        {
            // A flag is stored only when its button sprite exists, so a panel missing a button
            // leaves that flag unchanged.
            ms_btn1ActiveFlag = btn1Click;
            SetBtnClickAbleDetail(m_btn1SP, btn1Click);
        }
        if (m_btn2SP != null)
        {
            ms_btn2ActiveFlag = btn2Click;
            SetBtnClickAbleDetail(m_btn2SP, btn2Click);
        }
    }

    private void SetBtnClickAbleDetail(UISprite btnSP, bool able)
    {
        if(btnSP != null)
        {
            // Disabling the collider makes the button unclickable, and the gray tint shows the
            // disabled state.
            BoxCollider boxCoder = btnSP.transform.GetComponent<BoxCollider>();
            if(boxCoder != null)
            {
                boxCoder.enabled = able;
            }
            if(able)
            {
                btnSP.color = Color.white;
            }
            else
            {
                btnSP.color = Color.gray;
            }
        }
    }

	private void	StopAllClocks(GameObject go)
	{
		if(m_loopTimer != null)
		{
			m_loopTimer.StopAlarm();
		}
		if(m_lifeTimer != null)
		{
			m_lifeTimer.StopAlarm();
		}
	}

	private void Quit(GameObject go)
	{
		LoginLogic.QuitToStartGame(null, true, true);
		Close();
	}


	private void ChangeToAutoReconn(GameObject go)
	{
        // Disables the reconnect button while keeping quit enabled, and the static flags keep this
        // for a recreated panel.
        SetBtnClickAble(true, false);
		Singleton<LoginLogic>.Instance.DoReConnToServer();
    }

	public static void DataReset()
	{
        ms_btn1ActiveFlag = true;
        ms_btn2ActiveFlag = true;
        m_messageStr1 = null;
        m_messageStr2 = null;
	}
    #endregion

    #region interface

    /// <summary>
    /// The order is fixed: static data is optionally cleared, any open panel is optionally closed,
    /// then the panel is fetched and filled. The first countdown text truncates the total, so 10.5
    /// shows 10, while later ticks round the remaining time up.
    /// </summary>
    public static ReconnectTipsPanel Get(bool countDown = false, float countDownTotalTime = 10, float intervalTime = 1, bool resetData = false, bool forceClose = false)
    {
        if(resetData)
        {
            DataReset();
        }
        if(forceClose)
        {
            Close();
        }
        // If SinglePanelMgr yields null, nothing is configured and null is returned.
        ReconnectTipsPanel panel = Singleton<SinglePanelMgr>.Instance.getReconnectTipsPanel;
        if(panel != null)
		{
            panel.Set(TextManager.GetText_S(TextDef.Client_ConnFailTitleTipText)
                , TextManager.GetText_S(TextDef.Client_ConnFailExitText)
                , TextManager.GetText_S(TextDef.Client_ConnFailReconnText)
                , countDown ? 
				  string.Format(TextManager.GetText_S(TextDef.Client_ConnFailAutoReconnText), (int)countDownTotalTime) : 
				  TextManager.GetText_S(TextDef.Client_ConnFailText)
                , null
                , countDown
                , countDownTotalTime
                , intervalTime);
		}

		return panel;
    }

	public static void Close()
	{
        UIHelps.CloseOpenedUIPanel<ReconnectTipsPanel>();
	}

    #endregion

	void	Update()
	{
		if(m_toCountDown)
		{
			float delTime = Time.deltaTime;
            m_countDownTotalTime -= delTime;

            if (m_countDownTotalTime < 0)
            {
                m_countDownTotalTime = 0;
            }

			// TimesUp is called with the frame time, and its result is not used here.
			if(m_loopTimer!= null && m_loopTimer.TimesUp(delTime))
			{
			}

            // m_toCountDown becomes true only in Set, which always creates m_lifeTimer through
            // SetLoopFunc, so the timer exists here.
            if (m_lifeTimer.TimesUp(delTime))
            {
                // Passing null as the GameObject is fine because ChangeToAutoReconn ignores its
                // argument.
                ChangeToAutoReconn(null);
            }
		}
	}
}

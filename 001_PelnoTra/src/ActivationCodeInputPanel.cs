/*
 * Shows a panel where the player types an activation code and sends it to the game server. Start
 * finds the buttons and the input. It then adds a screen-sized collider to the background, hooks
 * the close and commit clicks, and fills the label texts, in that order. Commit clicks pass
 * through a cooldown timer kept in a static field, so the limit holds across every instance of the
 * panel.
 */
using UnityEngine;
using Common.CommonHelper;
using Locale;

public class ActivationCodeInputPanel : UIScene
{
	private GameObject m_commitBtn;
	private GameObject m_closeBtn;
	private GameObject m_infoBtn;
    private UIInput m_activationCodeInput;//使用卡密输入

	static Clocks m_clickCDTimer;

	void Start()
	{
		base.Start();
		m_commitBtn = transform.FindChild ("Commit_Button").gameObject;
		m_closeBtn = transform.FindChild ("Close_Button").gameObject;
		m_infoBtn = transform.FindChild ("Info_Button").gameObject;
        m_activationCodeInput = this.GetChildComponent<UIInput>("Input/Input_Label");
        InitPanelObj ();
        InitPanelFunc();
        InitPanelObjFont();
	}

	void InitPanelObj()
	{
		// Converts screen pixels into UI units. With an activeHeight of 720 on a 1440-pixel-high
		// screen the ratio is 0.5, so a 2560x1440 screen gives a 1280x720 collider that covers the
		// whole view and catches clicks meant for what lies behind it.
		float ratio = (float)Common.UIManager.Instance.root.GetComponent<UIRoot> ().activeHeight / (float)Screen.height;
		
		//背景屏蔽碰撞盒
		BoxCollider firstBoxCollider = gameObject.transform.FindChild ("BG").gameObject.AddComponent<BoxCollider> ();
		
		if (firstBoxCollider != null) {
			firstBoxCollider.center = Vector3.zero;
			firstBoxCollider.size = new Vector3 (Screen.width * ratio, Screen.height * ratio, 0);
		}
	}

	void InitPanelFunc()
	{
		if (m_closeBtn != null) {
			UIEventListener.Get (m_closeBtn).onClick += OnClick_Close_Btn;
		}
        // The commit handler reads the input, so it is hooked only when both the button and the
        // input were found.
        if (m_commitBtn != null && m_activationCodeInput != null)
        {
            UIEventListener.Get(m_commitBtn).onClick += SendActivationCode;
        }
	}

	void InitPanelObjFont()
	{
		UILabel desLabel = this.GetChildComponent<UILabel> ("Label");
		if (desLabel != null) {
			desLabel.text = TextManager.GetText_S ((TextDef)210270);
		}
		
		UILabel commitLabel = this.GetChildComponent<UILabel> ("Commit_Button/Label");
		if (commitLabel != null) {
			commitLabel.text = TextManager.GetText_S ((TextDef)347677);
		}

	}

	public void OnClick_Close_Btn(GameObject go)
	{
		Common.UIManager.Instance.CloseScene (this, true);
	}

	/// <summary>
	/// Closes the open instance through the same handler as the close button, and does nothing when
	/// no instance is open.
	/// </summary>
	public static void ClosePanel()
	{
		ActivationCodeInputPanel panel = Common.UIManager.Instance.FindUISceneByType<ActivationCodeInputPanel>() as ActivationCodeInputPanel;
		if (panel != null) {
			panel.OnClick_Close_Btn(panel.gameObject);
		}
	}

    private void SendActivationCode(GameObject go)
    {
        // The timer is static, so the wait carries over when the panel is closed and reopened. The
        // very first click creates the timer and sends at once.
        if (m_clickCDTimer == null)
        {
            m_clickCDTimer = new Clocks(3f, false, null, null);

            m_clickCDTimer.SetAlarm(); //计时开始
            SendActiveCode();
        }
        else
        {
            // A click after the wait has passed restarts the timer and sends. An earlier click
            // only shows a low-priority prompt and sends nothing.
            if (m_clickCDTimer.OverTime())
            {
                m_clickCDTimer.SetAlarm();
                SendActiveCode();
            }
            else
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, 
                    TextManager.GetText_S((TextDef)398769), null, null, 0, MsgPriority.Low, true);
            }
        }
    }

    private void SendActiveCode()
    {
        if (m_activationCodeInput != null)
        {
            // The input's text is sent as typed. This class does not handle any reply.
            string currCode = m_activationCodeInput.value;
            Network.Messages.U2GS_ActiveCodeRequest sendMsg = new Network.Messages.U2GS_ActiveCodeRequest();
            sendMsg.m_code = currCode;
            Network.Networker.Instance.SendMessage(sendMsg);
        }
    }
}

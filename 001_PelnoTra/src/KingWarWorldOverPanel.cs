/*
 * Shows the end-of-battle panel in the king war world with a five-second countdown. The countdown
 * reaching zero and the confirm button both go through ClosePanel, which asks the server to leave
 * the copy map and then closes the scene.
 */
using UnityEngine;
using Common;
using Network;
using Network.Messages;

public class KingWarWorldOverPanel : UIScene 
{	

	private GameObject m_normalMode;
    private GameObject m_sureButton;
    private UILabel m_normalCountDown;

    private int m_curCount;
    private int m_endTime;
    
    public static KingWarWorldOverPanel Open()
    {
		KingWarWorldOverPanel instance;
		instance = UIManager.Instance.FindUISceneByType<KingWarWorldOverPanel>();
		if (instance == null)
        {
			instance = UIManager.Instance.OpenScene<KingWarWorldOverPanel>("UI/Panel/KingWarWorld/KingWarWorldOverPanel", false, true, true);
		}
		else
        {
			instance.gameObject.SetActive(true);
			// Awake does not run again for a reused instance, so the deadline is restarted here.
			instance.SetTime();
		}	
        return instance;
    }
		
	void Awake()
    {
        SetTime();
        
        m_normalMode = this.transform.Find("Anchor/Offset/NormalMode").gameObject;

        // 倒计时，复活按钮，离开按钮
        m_sureButton = this.transform.Find("Anchor/Offset/NormalMode/SureButton").gameObject;
        m_normalCountDown = this.transform.Find("Anchor/Offset/NormalMode/CountDown").GetComponent<UILabel>();

        UIEventListener.Get(m_sureButton).onClick += OnCloseHandler;
    }

    #region SetInfo
    private void SetTime()
    {
        // Fixed 5-second wait, counted in unscaled time from when the scene wakes or a cached
        // instance is reopened.
        int endTime = 5;

        SetEndTime(endTime);
    }
          
    private void SetEndTime(int addEndTime)
    { 
        m_endTime = (int)Time.unscaledTime;
        m_endTime += addEndTime;
    }  
    
    void Update()
    {
        CountDown();
    }

    private void CountDown()
    {
        // Once this reaches 0, ClosePanel runs and the label shows 0.
        m_curCount = m_endTime - (int)Time.unscaledTime;

        if (m_curCount <= 0)
        {
            m_curCount = 0;
            ClosePanel();
        }
        if (m_normalCountDown != null)
        {
			m_normalCountDown.text = m_curCount.ToString();
		}             	
    }

    public void OnCloseHandler(GameObject go)
    {
        ClosePanel();
    }
    #endregion

    public void ClosePanel()
    {
        // The leave request is sent before the scene is closed.
        U2GS_LeaveCopyMap msg = new U2GS_LeaveCopyMap();
        Networker.Instance.SendMessage(msg);

        Singleton<UIManager>.Instance.CloseScene(this);
    }
}

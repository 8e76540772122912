/*
 * Shows a small panel for accepting the weekly-map mission. Awake wires the close and goto buttons
 * and calls InitPanel. InitPanel compares MissionManager's cycle mission count with the cap and
 * fills in the remaining count. Clicking goto sends an accept request and closes the panel.
 */
using Network.Messages;
using UnityEngine;

namespace NewMission
{
    public class AcceptingMissionPanel : UIScene
    {
        Transform m_Offset;
        Transform m_CloseButton;

        UILabel m_txt_0;
        UILabel m_txt_1;

        Transform m_GotoBtn;
        UILabel m_txtSurplusCount;

        // 周图任务数量上限
        private int m_CountLen = 2;

        /// <summary>
        /// Reuses a panel that is already loaded by reactivating it. It does not run Awake again,
        /// so InitPanel is not re-run and the labels keep what they were first given.
        /// </summary>
        public static AcceptingMissionPanel Open()
        {
            AcceptingMissionPanel scene = Singleton<Common.UIManager>.Instance.FindUISceneByType<AcceptingMissionPanel>();
            if (scene == null)
            {
                scene = Singleton<Common.UIManager>.Instance.OpenScene<AcceptingMissionPanel>("UI/Panel/MissionPanel/AcceptingMissionPanel", false, true, true);
            }
            else
            {
                scene.gameObject.SetActive(true);
            }
            return scene;
        }

        void Awake()
        {
            m_Offset = gameObject.transform.FindChild("Anchor/Offset").transform;
            m_CloseButton = m_Offset.FindChild("CloseButton").transform;
            UIEventListener.Get(m_CloseButton.gameObject).onClick = btnCloseHandler;

            m_txt_0 = m_Offset.FindChild("txt_0").GetComponent<UILabel>();
            m_txt_1 = m_Offset.FindChild("txt_1").GetComponent<UILabel>();
            m_txtSurplusCount = m_Offset.FindChild("txtSurplusCount").GetComponent<UILabel>();

            m_GotoBtn = m_Offset.FindChild("GotoBtn");
            UIEventListener.Get(m_GotoBtn.gameObject).onClick = btnGetMissionHandler;

            InitPanel();
        }

        void InitPanel()
        {
           // When the cap is reached, the goto button and the first text are hidden and the second
           // text is shown. Below the cap, the reverse is true.
           if (MissionManager.Instance.CycleMissisonCount >= m_CountLen)
	        {
		        m_GotoBtn.gameObject.SetActive(false);
                m_txt_0.gameObject.SetActive(false);
                m_txt_1.gameObject.SetActive(true);		 
	        }
           else
           {
               m_txt_0.gameObject.SetActive(true);
               m_GotoBtn.gameObject.SetActive(true);
               m_txt_1.gameObject.SetActive(false);
           }

           // The label's own text is the format template, and the result replaces it. The shown
           // value is the cap minus the current count, so a count of 1 with a cap of 2 shows 1.
           m_txtSurplusCount.text = string.Format(m_txtSurplusCount.text, m_CountLen - MissionManager.Instance.CycleMissisonCount);
        }

        /// <summary>
        /// 去接取任务
        /// </summary>
        void btnGetMissionHandler(GameObject go)
        {
            // Closes the panel right after sending. The reply is handled elsewhere.
            U2GS_RequestAcceptLoopTask msg = new U2GS_RequestAcceptLoopTask();
            Network.Networker.Instance.SendMessage(msg);

            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        }

        /// <summary>
        /// 关闭
        /// </summary>
        void btnCloseHandler(GameObject go)
        {
            Singleton<Common.UIManager>.Instance.CloseScene(this, true);
        }
    }
}

/*
 * Shows the kill and gather progress of a battle and a per-second countdown of its remaining time.
 * SetData takes the server message, fills both progress labels and splits the remaining seconds
 * into hours, minutes and seconds. Update then calls CountDown once per elapsed second, which
 * ticks those fields down. Clicking the background sends a kill-rank request, and Start moves the
 * panel's anchor next to the main panel's leave button once that panel exists.
 */
using UnityEngine;
using Locale;
using System.Collections;
using PelroTo;
using Network;
using Network.Messages;
using Game;
using Common;
using System.Collections.Generic;
namespace Daily
{
    public class BattlePanel : UIScene
    {
        
		private Network.NetMessageReg m_msgReg;

        private int m_endTime;
        public void SetKillNum(int num)
        {
            m_killNum.text = num.ToString();
        }
        float m_initTime = 0;
        private UILabel m_killNum;
        private UILabel m_gatherNum;
        private UILabel m_countDown;
        private int m_hours;
        private int m_minutes;
        private int m_seconds;
        float m_waitTime = 1;

        void Awake()
        {
            m_killNum = gameObject.transform.FindChild("Anchor/Record/KillNum").GetComponent<UILabel>();
            m_gatherNum = gameObject.transform.FindChild("Anchor/Record_2/KillNum").GetComponent<UILabel>();
            m_countDown = gameObject.transform.FindChild("Anchor/Record_1/KillNum").GetComponent<UILabel>();
            UIEventListener listerner = UIEventListener.Get(gameObject.transform.FindChild("Anchor/Bg").gameObject);
            listerner.onClick += OnClick;
        }
        void Start()
        {
            // The coroutine runs on Common.Root.coro rather than on this component, so disabling
            // this object does not stop its polling.
            Common.Root.coro.StartCoroutine(UpdatePosition());
        }
        /// <summary>
        /// When a count meets or passes its target, the label shows the finished text and the
        /// effect plays at the origin on the top UI layer. This happens on each call made while the
        /// target is met. Otherwise the label reads like 3/10.
        /// </summary>
        public void SetData(Network.Messages.GS2U_KillPlayerNumber msg)
        {
            if (msg.m_killNumber >= msg.m_needKill)
            {
                m_killNum.text = Locale.TextManager.GetText_S(TextDef.COMMON_TASK_FINISH);
                PelroTo.VFXManager.Instance.PlayAt("ui/ef_renwuwancheng", new Vector3(0f, 0f, 0f), LayerUtils.UITop, null, 1f, true, true);
            }
            else
            {
                m_killNum.text = msg.m_killNumber + "/" + msg.m_needKill;
            }
            if (msg.m_gatherNumber >= msg.m_needGatherNumber)
            {
                m_gatherNum.text = Locale.TextManager.GetText_S(TextDef.COMMON_TASK_FINISH);
                PelroTo.VFXManager.Instance.PlayAt("ui/ef_renwuwancheng", new Vector3(0f, 0f, 0f), LayerUtils.UITop, null, 1f, true, true);
            }
            else
            {
                m_gatherNum.text = msg.m_gatherNumber + "/" + msg.m_needGatherNumber;
            }
            m_endTime = (int)msg.m_remainSecond;
            GetCountDownTime(m_endTime);
        }

        /// <summary>
        /// Borrows like a clock: 1:00:00 becomes 0:59:59, and 0:05:00 becomes 0:04:59. The label
        /// shows only minutes and seconds, so 2 minutes 5 seconds reads 2:5.
        /// </summary>
        void CountDown()
        {
            if (m_endTime <= 0)
                return;
            else
                m_endTime = m_endTime - 1;

            if (m_seconds <= 0)
            {
                if (m_minutes <= 0)
                {
                    if (m_hours <= 0)
                    {
                        return;
                    }
                    else
                    {
                        m_hours = m_hours - 1;
                        m_minutes = 59;
                        m_seconds = 59;
                    }

                }
                else
                {
                    m_minutes = m_minutes - 1;
                    m_seconds = 59;
                }
            }
            else
            {
                m_seconds = m_seconds - 1;
            }
            string temp = "{0}:{1}";
            m_countDown.text = string.Format(temp, m_minutes, m_seconds);
        }
        /// <summary>
        /// Splits m_endTime rather than the argument; SetData sets both to the same value. For 3725
        /// seconds this gives 1 hour, 2 minutes and 5 seconds.
        /// </summary>
        void GetCountDownTime(int time)
        {
            m_hours = m_endTime / (60 * 60);
            m_minutes = m_endTime % (60 * 60) / 60;
            m_seconds = m_endTime % (60 * 60) % 60;
        }

        void Update()
        {
            if (m_endTime > 0)
            {
                // m_initTime starts at 0, so the first tick comes once Time.time reaches one
                // second. Each later tick comes one second after the previous one.
                if ((Time.time - m_initTime) >= m_waitTime)
                {
                    m_initTime = Time.time;
                    CountDown();
                }
            }

        }


		protected override void OnPreDestroy ()
		{
			if(m_msgReg!=null)
			{
				m_msgReg.Dispose();
				m_msgReg = null;
			}
			
		}

        private void OnClick(GameObject go)
        {
            U2GS_KillRank msg = new U2GS_KillRank();
            Networker.Instance.SendMessage(msg);
        }

        IEnumerator UpdatePosition()
        {
            MainPanel main = UIManager.Instance.FindUISceneByType<MainPanel>();
            // Polls every 0.1 seconds until the main panel is open.
            while (main == null)
            {
                yield return new WaitForSeconds(0.1f);
                main = UIManager.Instance.FindUISceneByType<MainPanel>();
            }
            GameObject leaveCopyMapObj = main.activityPanel.buttonLeaveCopyMap;
            if (leaveCopyMapObj != null)
            {
                float scale = UIRoot.GetPixelSizeAdjustment(gameObject);
                Vector3 temp = UICamera.currentCamera.WorldToScreenPoint(leaveCopyMapObj.transform.position);
                // Subtracting -130/scale adds it. With scale 1, the anchor lands 130 pixels right
                // of and 220 pixels below the button's screen point.
                temp.x = temp.x - (-130 / scale);
                temp.y = temp.y - (0 + 220 / scale);
                transform.Find("Anchor").position = UICamera.currentCamera.ScreenToWorldPoint(temp);
            }
        }


    }
}

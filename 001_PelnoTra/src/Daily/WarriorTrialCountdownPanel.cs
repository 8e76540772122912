/*
 * A battle HUD for one point of a trial run: it counts down the fight time and, after a win,
 * counts down to the next request. OnNetMessage with the mission info sets the mission, map and
 * end time; CountDown then refreshes the remaining seconds and slider once per second through
 * InvokeRepeating. When the success message arrives with a win, Update runs a second countdown of
 * m_waitTime seconds. At its end, SendNextCopyMap asks for either the next point or, on the last
 * one, completion. Only the success message is bound in m_msgReg; OnPreDestroy disposes it and
 * stops the repeating call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PelroTo;
using Locale;
using Common;
using Game;
using Network.Messages;
using Network;

namespace Daily
{

    /// <summary>
    /// 勇者试炼说明面板
    /// </summary>
    public class WarriorTrialCountdownPanel : UIScene
    {
        /// <summary>
        /// 战斗时间
        /// </summary>
        private UILabel m_time;

        /// <summary>
        /// 滑动条
        /// </summary>
        private UISlider m_slider;

        private UILabel m_schedule;

        /// <summary>
        /// 下一个界面等待时间
        /// </summary>
        private float m_waitTime = 10f;

        /// <summary>
        /// Time of the last post-win tick; Update compares against it to advance once per second.
        /// </summary>
        private float m_initTime;
        /// <summary>
        /// Seconds elapsed in the post-win wait.
        /// </summary>
        private float m_CountDown;
        private int m_mapId;
        private int m_curCount;
        private int m_allCount;
        /// <summary>
        /// Whole-second unscaled time at which the fight ends; 0 until mission info arrives and
        /// again after a win.
        /// </summary>
        private int m_endTime;
        private UILabel m_timeLabel;
        private bool m_result;
        /// <summary>
        /// Number of trial entries in the database; once m_curPoint reaches it, the current point
        /// is treated as the last.
        /// </summary>
        private int m_warrCount;
        private int m_curPoint;

        private Transform m_sucessTips;  //胜利

        public WarriorTrialCountdownPanel()
        {
            
        }

        /// <summary>
        /// Reuses an existing instance when there is one and only reactivates it, so at most one
        /// panel comes from here.
        /// </summary>
        public static WarriorTrialCountdownPanel Open()
        {
            WarriorTrialCountdownPanel dialog = Singleton<UIManager>.Instance.FindUISceneByType<WarriorTrialCountdownPanel>();
            if (null == dialog)
            {
                dialog = Singleton<UIManager>.Instance.OpenScene<WarriorTrialCountdownPanel>("UI/Panel/BraveTrialsPanel/WarriorTrialCountdownPanel", false, true, true);
            }
            else
            {
                dialog.gameObject.SetActive(true);
            }
            return dialog;
        }

        private void Awake()
        {
            m_result = false;
            m_timeLabel = transform.Find("Anchor/TimeLabel").GetComponent<UILabel>();
            m_time = transform.Find("Anchor/Time").GetComponent<UILabel>();
            m_slider = transform.Find("Anchor/Slider").GetComponent<UISlider>();

            m_schedule = transform.Find("Anchor/Schedule").GetComponent<UILabel>();

            m_sucessTips = transform.Find("Success");

            m_msgReg = new NetMessageReg(
                NetMessageReg.Bind<GS2U_WarriorTrialSuccess>(OnNetMessage));

            // Starts at once, before any mission info; with m_endTime still 0, CountDown returns
            // early and leaves the labels alone.
            InvokeRepeating("CountDown", 0, 1f);
             
            m_warrCount = Database.Warriortrial.GetKeys(false, null).Count;
        }

        private void Start()
        {
            Common.Root.coro.StartCoroutine(UpdatePosition());
        }

        /// <summary>
        /// 更新位置，保持和秘境倒计时位置一致
        /// </summary>
        /// <returns></returns>
        private IEnumerator UpdatePosition()
        {
            MainPanel mp = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
            while (null == mp)
            {
                yield return new WaitForSeconds(0.1f);
                mp = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
            }

            GameObject go = mp.activityPanel.buttonLeaveCopyMap;
            if (go != null)
            {
                float scale = UIRoot.GetPixelSizeAdjustment(gameObject);
                Vector3 pos = UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
                pos.x -= -130 / scale;
                pos.y -= 200 / scale;
                transform.Find("Anchor").position = UICamera.currentCamera.ScreenToWorldPoint(pos);
            }
        }

        private void Update()
        {

            // Runs only after a win. With m_waitTime 10, the display goes from 9 down to 0; on the
            // tenth tick it sends the request and stops.
            if (m_result && Time.time - m_initTime >= 1f)
            {
                m_initTime = Time.time;
                m_CountDown++;
                m_time.text = (m_waitTime - m_CountDown) + "";
                m_slider.value = (m_waitTime - m_CountDown) / m_waitTime;
                if (m_CountDown >= m_waitTime)
                {
                    //发送前往下一个挑战点

                    SendNextCopyMap();
                    m_result = false;
                    m_CountDown = 0;

                }
            }

        }

        /// <summary>
        /// 接收到service返回时间等信息
        /// </summary>
        /// <param name="msg"></param>
        public void OnNetMessage(GS2U_InitWarriorTrialMissionInfo msg)
        {
            // The label's current text serves as the format template, and the mission ID fills its
            // placeholder.
            m_schedule.text = string.Format(m_schedule.text, msg.m_missionID);
            m_curPoint = msg.m_missionID;

            Database.Warriortrial warTry = Database.Warriortrial.Get(msg.m_missionID);
            if (warTry != null)
            {
                m_mapId = warTry.mapid;
            }

            m_curCount = msg.m_time;
            m_allCount = m_curCount;
            // For example, unscaledTime 100.7 and a 60-second fight give an end time of 100 + 60 =
            // 160.
            m_endTime = (int)Time.unscaledTime + m_allCount;

            m_timeLabel.text = Locale.TextManager.GetText_S(TextDef.BraveTrialsPanel_ChallengeTime) + ":";
        }

        /// <summary>
        /// 勇者试炼成功
        /// </summary>
        /// <param name="msg"></param>
        private void OnNetMessage(GS2U_WarriorTrialSuccess msg)
        {
            // Zeroing the fight fields makes CountDown stop at 0, so only the post-win countdown
            // in Update changes the time label and slider.
            m_CountDown = 0;
            m_initTime = Time.time;
            m_result = msg.m_result;
            if (m_result)
            {
                m_endTime = 0;
                m_allCount = 0;
                m_curCount = 0;

				// The last point shows a congratulation and the shorter wait; other points show
				// the next-fight prompt.
				if(m_curPoint >= m_warrCount) 
				{
					m_timeLabel.text = Locale.TextManager.GetText_S(TextDef.CopyMap_Congratulation);
					m_waitTime = 5;
				}
				else
				{
					m_waitTime = 10;
					m_timeLabel.text = Locale.TextManager.GetText_S(TextDef.BraveTrialsPanel_NextFightTime) + ":";
				}

                Singleton<VFXManager>.Instance.PlayAt("ui/g_15", new Vector3(0f, 0f, 0f), LayerUtils.UITop);
            }
            else
            {
                Singleton<VFXManager>.Instance.PlayAt("ui/g_16", new Vector3(0f, 0f, 0f), LayerUtils.UITop);
            }
        }

        /// <summary>
        /// 发送服务器消息前往下一挑战点
        /// </summary>
        private void SendNextCopyMap()
        {
			// The same last-point rule as in the win handler decides whether to finish the trial
			// or continue to the next map.
			if(m_curPoint >= m_warrCount) 
			{
				U2GS_CompleteWarriorTrail completeWarrTry = new U2GS_CompleteWarriorTrail();
				completeWarrTry.m_mapID = (ushort)m_mapId;
				Networker.Instance.SendMessage(completeWarrTry);
			}
			else
			{
				U2GS_GoonCopyMap goonCopyMap = new U2GS_GoonCopyMap();
				goonCopyMap.m_mapID = (ushort)m_mapId;
                Networker.Instance.SendMessage(goonCopyMap);
			}
        }

        /// <summary>
        /// Recomputes the remaining time from m_endTime, so a slow frame doesn't throw it off. At
        /// zero it returns and keeps the last values shown. For example, 30 of 60 seconds left sets
        /// the slider to 0.5.
        /// </summary>
        private void CountDown()
        {
            m_curCount = m_endTime - (int)Time.unscaledTime;
            if (m_curCount <= 0)
            {
                m_curCount = 0;
                return;
            }

            m_time.text = m_curCount.ToString();
            m_slider.value = (float)m_curCount / (float)m_allCount;
        }

        public static void Close()
        {
            WarriorTrialCountdownPanel dialog = Singleton<UIManager>.Instance.FindUISceneByType<WarriorTrialCountdownPanel>();
            if (null != dialog) Singleton<UIManager>.Instance.CloseScene(dialog, true);
        }

        /// <summary>
        /// Releases the message binding and stops CountDown, so no handler or repeating call
        /// outlives the panel.
        /// </summary>
        protected override void OnPreDestroy()
        {
            if (m_msgReg != null)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }

            CancelInvoke("CountDown");
        }

        private NetMessageReg m_msgReg;
    }
}

/*
 * Shows the progress of a copy-map stage: a countdown with a slider, the current stage number, a
 * monster count and the goddess's health percentage, all updated from server messages. Awake
 * caches the labels, starts a once-per-second CountDown and binds network handlers through a
 * NetMessageReg, which OnPreDestroy disposes. A remaining-seconds message sets the end time that
 * CountDown measures against. Attack and HP broadcasts update the goddess readout by matching the
 * goddess code, which arrives in answer to the request Start sends after one second. Start also
 * moves the panel's anchor next to the main panel's leave button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Network.Messages;
using Network;
using Common;
using Locale;
using PelroTo;

namespace Daily
{
	public class PalacePanel : UIScene 
	{
        /// <summary>
        /// Stage number from the last remaining-seconds message. It is static so it can be read
        /// without the panel, and OnPreDestroy resets it to 0.
        /// </summary>
        public  static int m_pointNum = 0;
        /// <summary>
        /// Goddess HP percentage from the last attack result on the goddess. It is static, is read
        /// through GetgoddessHP, and is the baseline for the gain shown by the HP broadcast
        /// handler.
        /// </summary>
        static byte m_goddessSurplusHP;

		/// <summary>
		/// Goddess object code, 0 until GS2U_RequestGoddessCodeAck arrives. The attack and HP
		/// handlers compare incoming codes against it.
		/// </summary>
		ulong m_goddessCode = 0;
		NetMessageReg m_msgReg = null;
		UILabel m_schedule;
		UILabel m_time;
		UILabel m_timeLabel;
		UILabel m_monster;
		UISlider m_slider;
		UILabel m_goddessHp;
        UILabel m_addGoddess;
		GameObject m_battleing;
		/// <summary>
		/// m_curCount is the seconds left, m_allCount is the full duration used for the slider
		/// ratio, and m_endTime is the unscaled time in whole seconds at which the countdown
		/// reaches 0.
		/// </summary>
		int m_curCount = 0;
		int m_allCount = 0;
        int m_endTime = 0;
		public string m_firstEnterTips = string.Empty;
		string m_updateTips = string.Empty;
		string m_sucTips = string.Empty;
		string m_failTips = string.Empty;
		string m_scheduleText =string.Empty;
		string m_timeText =string.Empty;
		string m_readyText =string.Empty;
		string m_monsterText = string.Empty;
		Transform m_sucessTips;
		
		/// <summary>
		/// Re-activates an open panel, or loads it from the prefab path when none is found, so an
		/// existing instance is reused.
		/// </summary>
		public static PalacePanel Open()
		{
			PalacePanel panel = Singleton<UIManager>.Instance.FindUISceneByType<PalacePanel>();
			if(panel == null)
			{
				panel = Singleton<UIManager>.Instance.OpenScene<PalacePanel>("UI/Panel/Daily/PalacePanel", false, true, true);
			}
			else
			{
				panel.gameObject.SetActive(true);
			}
			
			return panel;
		}
		
		public static void Close()
		{
			PalacePanel panel = Singleton<UIManager>.Instance.FindUISceneByType<PalacePanel>();
			if(panel!=null)
			{
				Singleton<UIManager>.Instance.CloseScene(panel, true);
			}
		}
		void Awake()
		{
			m_slider = transform.Find("Anchor/Slider").GetComponent<UISlider>();
			m_schedule = transform.Find("Anchor/Schedule").GetComponent<UILabel>();
			m_timeLabel = transform.Find("Anchor/TimeLabel").GetComponent<UILabel>();
			m_time = transform.Find("Anchor/Time").GetComponent<UILabel>();
            m_battleing = transform.Find("Anchor/battleing").gameObject;
			m_goddessHp = transform.Find("Anchor/goddess").GetComponent<UILabel>();
			m_goddessHp.text = "100%";
            m_addGoddess = transform.Find("Anchor/addGoddess").GetComponent<UILabel>();
            m_addGoddess.text = "0";
            m_addGoddess.gameObject.SetActive(false);
			m_monster = transform.Find("Anchor/Monster").GetComponent<UILabel>();
			m_monster.text = 0.ToString();
			// The schedule label's prefab text is kept as a format string whose {0} is later
			// filled with the stage number.
			m_scheduleText = m_schedule.text;
            m_timeText = TextManager.GetText_S(TextDef.PalacePanel_3);
            m_readyText = TextManager.GetText_S(TextDef.PlalcePanel_35);
            m_firstEnterTips = TextManager.GetText_S(TextDef.PalacePanel_7);
            m_updateTips = TextManager.GetText_S(TextDef.PalacePanel_12);
            m_sucTips = TextManager.GetText_S(TextDef.PalacePanel_18);
            m_failTips = TextManager.GetText_S(TextDef.PalacePanel_19);
			m_sucessTips = transform.Find("Success");
			
			// CountDown runs at once and then every second until OnPreDestroy cancels it.
			InvokeRepeating("CountDown",0,1);
			
			// m_msgReg holds the bindings for these six message types and is disposed and cleared
			// in OnPreDestroy.
			m_msgReg = new NetMessageReg(
			NetMessageReg.Bind<GS2U_CopyMapProcessCurrentScheduleStatus>(OnNetMessage),
			NetMessageReg.Bind<GS2U_monsterChange>(OnNetMessage),
			NetMessageReg.Bind<GS2U_SendGiftNotice>(OnNetMessage),
            NetMessageReg.Bind<GS2U_RequestGoddessCodeAck>(OnNetMessage),
            NetMessageReg.Bind<GS2U_AttackResult>(OnNetMessage),
            NetMessageReg.Bind<GS2U_BroadcastPlayerHpPC>(OnNetMessage)
			);
            
			
		}
		void Start()
		{
			Root.coro.StartCoroutine(UpdatePosition());
            Root.coro.StartCoroutine(GetGoddessGode());
		}
		
		protected override void OnPreDestroy() 
		{
			if(m_msgReg!=null)
			{
				m_msgReg.Dispose();
				m_msgReg = null;
			}
			CancelInvoke("CountDown");
			m_goddessCode = 0;
			m_pointNum = 0;
		}
		
		/// <summary>
		/// Recomputes the seconds left from m_endTime rather than decrementing. Example: m_endTime
		/// 130 and unscaled time 100.4 give 30; with m_allCount 60 the slider is 0.5. At or past
		/// the end, including before any end time is set (m_endTime starts at 0), the timer is
		/// hidden, the battleing marker is shown and the count is clamped to 0.
		/// </summary>
		void CountDown()
		{
			m_curCount = m_endTime - (int)Time.unscaledTime;
			if(m_curCount <= 0)
			{
                m_timeLabel.gameObject.SetActive(false);
				m_time.gameObject.SetActive(false);
				m_battleing.SetActive(true);
				m_curCount = 0;
			}
			else
			{
                m_timeLabel.gameObject.SetActive(true);
				m_time.gameObject.SetActive(true);
				m_battleing.SetActive(false);
			}
			m_time.text = m_curCount.ToString();
			// The guard avoids dividing by zero before a duration is known.
			m_slider.value = m_allCount > 0 ? (float)m_curCount/(float)m_allCount : 0f;
			
		}
		
		/// <summary>
		/// Starts a new countdown. Example: m_surplusSecond 45 at unscaled time 200 gives m_endTime
		/// 245 and a full slider. An m_type of 1 selects the ready caption, and any other value
		/// selects the time caption.
		/// </summary>
		public void OnNetMessage(GS2U_CopyMapProcessCurrentScheduleSurplusSecond iMsg)
		{
			m_curCount = (int)iMsg.m_surplusSecond;
			m_allCount = m_curCount;
            m_endTime = (int)Time.unscaledTime+m_allCount;
			m_schedule.text = string.Format(m_scheduleText,iMsg.m_curSchedule);
		    m_pointNum  = (int)iMsg.m_curSchedule;
            m_timeLabel.text = iMsg.m_type == 1 ? m_readyText : m_timeText;
            m_time.text = m_curCount.ToString();
            m_slider.value = 1;
		}
		
		void OnNetMessage(GS2U_CopyMapProcessCurrentScheduleStatus iMsg)
		{
            
            // Status 0 plays the g_15 effect. Any other status posts the failure tip to chat and
            // plays g_16.
            if (iMsg.m_status == 0)
            {
                Singleton<VFXManager>.Instance.PlayAt("ui/g_15", new Vector3(0,0,0), LayerUtils.UITop, null, 1, true, true);
            }
            else
            {
                ChatPanel.SystemMsg(m_failTips);
                Singleton<VFXManager>.Instance.PlayAt("ui/g_16", new Vector3(0, 0, 0), LayerUtils.UITop, null, 1, true, true);
            }
		}
		
		void OnNetMessage(GS2U_CopyMapProcess iMsg)
		{
			// A null schedule list counts as zero monsters.
			m_monster.text = iMsg.m_scheduleList == null?"0":iMsg.m_scheduleList.Count.ToString();
		}
		
		void OnNetMessage(GS2U_monsterChange iMsg)
		{
			m_monster.text = iMsg.m_number.ToString();
		}
		
		void OnNetMessage(GS2U_SendGiftNotice iMsg)
		{
		}
		
		void OnNetMessage(GS2U_AttackResult iMsg)
		{
		    if(iMsg.m_targetCode==m_goddessCode)
            {
                // Only hits on the goddess update the readout. The percentage is stored for the HP
                // broadcast handler, and the "+" label that handler shows is hidden again.
                m_goddessHp.text = iMsg.m_bhp_per + "%";
                m_goddessSurplusHP = iMsg.m_bhp_per;
                m_goddessHp.color = Color.white;
                m_addGoddess.gameObject.SetActive(false);
            }
		}

        void OnNetMessage(GS2U_BroadcastPlayerHpPC msg)
        {

            if (msg.m_code == m_goddessCode)
            {
                m_addGoddess.gameObject.SetActive(true);
                // Shows the gain over the last attack-reported value: stored 40 and broadcast 55
                // give "+15%". The main label keeps the stored value.
                m_addGoddess.text = "+" + (msg.m_hpPC - m_goddessSurplusHP) + "%";
                m_goddessHp.text = string.Empty + m_goddessSurplusHP;
            }
        }

        public static byte GetgoddessHP()
        {
            return m_goddessSurplusHP;
        }


        void OnNetMessage(GS2U_RequestGoddessCodeAck iMsg)
        {
            m_goddessCode = iMsg.m_goddessCode;
        }

        /// <summary>
        /// Waits one second before requesting the goddess code. The reply is handled by the
        /// GS2U_RequestGoddessCodeAck handler.
        /// </summary>
        IEnumerator GetGoddessGode()
        {
            yield return new WaitForSeconds(1f);
            RequestGoddessCode();
        }

        void RequestGoddessCode()
        {
            U2GS_RequestGoddessCode msg = new U2GS_RequestGoddessCode();		
            Networker.Instance.SendMessage(msg);
        }

		/// <summary>
		/// Polls every 0.1 s until the main panel exists, then places this panel's anchor relative
		/// to its leave-copy-map button.
		/// </summary>
		IEnumerator UpdatePosition()
		{
			MainPanel mp = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
			while(mp == null)
			{
				yield return new WaitForSeconds(0.1f);
				mp = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
			}
			GameObject go  = mp.activityPanel.buttonLeaveCopyMap;
			if(go != null)
			{
				float scale = UIRoot.GetPixelSizeAdjustment(gameObject);
                Vector3 pos = UICamera.currentCamera.WorldToScreenPoint(go.transform.position);
					// The offsets are divided by the NGUI pixel-size adjustment. With a scale of
					// 2, x moves by +65 (subtracting -130 adds it) and y by -100 pixels.
					pos.x = pos.x - -130f/scale ;
					pos.y = pos.y - 200f/scale;				
				transform.Find("Anchor").position = UICamera.currentCamera.ScreenToWorldPoint(pos);
			}
			
		}
		      
	}
}

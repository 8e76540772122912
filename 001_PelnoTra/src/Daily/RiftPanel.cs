/*
 * Shows a timed prompt for entering a rift. Open reuses or creates the panel and stores the
 * server's rift info. Reset fills the remaining-times and countdown labels from that info, and a
 * once-per-second CountDown closes the panel when time runs out. Confirm sends an enter request
 * built from the stored group and map IDs, while cancel and close only dismiss the panel.
 */
using UnityEngine;
using Common;
using Network.Messages;
using Network;
using Locale;
using Database;

namespace Daily
{
	public class RiftPanel : UIScene
	{
		private UILabel m_income;
		private UILabel m_time;
		
		private string m_incomeText = string.Empty;
		private string m_timeText = string.Empty;
		
		private GS2U_RequestRiftNpcInfo m_info;
		
		private int m_curCount;
		private int m_endCount;
		
		/// <summary>
		/// For a newly created panel, m_info is set only after OpenScene returns, so its labels are
		/// filled later by the Reset call in Start. An existing panel is reactivated and refreshed
		/// at once.
		/// </summary>
		public static RiftPanel Open( GS2U_RequestRiftNpcInfo info)
		{
			RiftPanel panel = UIManager.Instance.FindUISceneByType< RiftPanel >();
			
			if( panel == null )
			{
				panel = UIManager.Instance.OpenScene< RiftPanel >("UI/Panel/Daily/RiftPanel", true, true, true);
			}
			else
			{
				panel.gameObject.SetActive(true);
				panel.m_info = info;
				panel.Reset();
			}
			
			panel.m_info = info;
			
			return panel;
		}
		
		void Awake()
		{
			m_incomeText = TextManager.GetText_S(TextDef.Rift_1);
			m_timeText = TextManager.GetText_S(TextDef.SystemRevive_1);
			
			transform.Find("Anchor/Offset/ButtonConfirm/Label").GetComponent< UILabel >().text = TextManager.GetText_S(TextDef.Rift_3);
			transform.Find("Anchor/Offset/ButtonCancel/Label").GetComponent< UILabel >().text = TextManager.Instance.GetTextCancel();
			
			UIEventListener.Get(transform.Find("Anchor/Offset/ButtonConfirm").gameObject).onClick = OnComfirm;
			UIEventListener.Get(transform.Find("Anchor/Offset/ButtonCancel").gameObject).onClick = OnCancel;
			UIEventListener.Get(transform.Find("Anchor/Offset/ButtonClose").gameObject).onClick = OnCancel;
			
		    m_income  = transform.Find("Anchor/Offset/IncomeTips").GetComponent<UILabel>();
            m_time    = transform.Find("Anchor/Offset/TimeTips").GetComponent<UILabel>();
			m_income.text = string.Empty;
			m_time.text = string.Empty;
		}
		
		void Start()
		{
			Reset();
			
			InvokeRepeating("CountDown", 0, 1.0f);
		}
		
		protected override void OnPreDestroy()
		{
			CancelInvoke("CountDown");
		}
		
		public void Reset()
		{
			if( m_info == null )
				return;
			
			m_curCount = (int)m_info.m_disappearTime;
			// The deadline is kept in whole seconds of unscaled time, so changing timeScale does
			// not slow it. For example, disappearTime 30 at time 100.7 gives an end of 130.
			m_endCount = (int)Time.unscaledTime + m_curCount;
			
			m_income.text = string.Format(m_incomeText, m_info.m_surplusTimes);
			m_time.text     = string.Format(m_timeText, m_curCount);
		}
		
		void CountDown()
		{
			m_curCount = m_endCount - (int)Time.unscaledTime;
			
			m_time.text     = string.Format(m_timeText, m_curCount);
			
			// The panel closes once the remaining count drops below zero, which for an end of 130
			// happens at time 131.
			if( m_curCount < 0 )
			{
				UIManager.Instance.CloseScene(this);
			}
		}
		
		void OnComfirm(GameObject go)
		{
			// With no info, no request is sent, but the panel still closes.
			if( m_info != null )
			{
				U2GS_RequestEnterRift req = new U2GS_RequestEnterRift();
				req.m_groupID = m_info.m_groupID;
				req.m_bitplaneMapID = m_info.m_bitplaneMapID;
				Network.Networker.Instance.SendMessage(req);
			}
			
			UIManager.Instance.CloseScene(this);
		}
		
		void OnCancel(GameObject go)
		{
			UIManager.Instance.CloseScene(this);
		}
	}
}

/*
 * Controls the guild multi-player stage entry, driven by GuildManager's open flag and times. The
 * open button shows only while the stage is closed and sends the activation request. The enter
 * button is coloured, made clickable and shown only while the stage is open. A one-second
 * repeating CountDown shows the time left to closing, or to the next opening. The parent panel
 * calls the two UpdateUI methods, and OnEnable calls them too.
 */
using UnityEngine;
using Network;
using Network.Messages;
using Locale;
using Guild;

public class GuildCopyPanelTemplate : Daily.ChallengePanelTemplate
{
	private GameObject		m_buttonOpen;
	private Transform		m_buttonEnter;
	private UILabel			m_time;

	void Awake()
	{
		base.Awake();

		m_time = transform.Find("Time").GetComponent<UILabel>();
		m_time.gameObject.SetActive(false);
		m_time.text = string.Empty;

		m_buttonOpen = transform.Find("ButtonOpen").gameObject;
		m_buttonOpen.SetActive(true);

		m_buttonEnter = transform.Find("ButtonChallenge");

		UIEventListener.Get(m_buttonOpen).onClick +=OnOpen;

		// Runs at once and then every second. It is cancelled in OnPreDestroy so it stops with the
		// object.
		InvokeRepeating("CountDown", 0.0f, 1.0f);
	}

	protected override void OnPreDestroy()
	{
		base.OnPreDestroy();
		
		CancelInvoke("CountDown");
	}

	void OnEnable()
	{
		base.OnEnable();
		
		UpdateUIAcitive();
		UpdateUIOpen();
	}

	public void UpdateUIAcitive()
	{
		m_buttonOpen.gameObject.SetActive(!Singleton<GuildManager>.Instance.CopyIsOpen);
	}

	public void UpdateUIOpen()
	{
		bool open = Singleton<GuildManager>.Instance.CopyIsOpen;
		UISprite sprite = m_buttonEnter.GetComponent<UISprite>();
		if (null != sprite)
		{
			sprite.color = open ? Color.white : Color.gray;
		}
		
		Collider collider = m_buttonEnter.GetComponent<Collider>();
		if (null != collider)
		{
			collider.enabled = open;
		}
		
		// Hidden unless the stage is open and the base class's button name label has text. While
		// closed it is also grey and has no active collider.
		m_buttonEnter.gameObject.SetActive(Singleton<GuildManager>.Instance.CopyIsOpen && m_buttonName.text.Length > 0);
	}

	void OnOpen(GameObject go)
	{
		// Returns early when the operation cooldown handler rejects the click, which limits repeat
		// requests.
		if(!OperateCD.OpCdHandle(10, true, 1.0f))
            return;
        ActiveGuildCopy message = new ActiveGuildCopy();
        // The map ID comes from the Daily_guildMore entry, the same type this template is attached
        // for.
        message.m_mapID = (uint)Singleton<Daily.DailyManager>.Instance.GetMapIdByType(Daily.DailyType.Daily_guildMore);

        Networker.Instance.SendMessage(message);
        int level = PelnoTra.LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.GuildLevel);
        // After activation at these guild levels, the guild panel and this copy panel are both
        // closed.
        if (level == 9 || level == 3)//最高级家族副本
        {
            var main = Singleton<Common.UIManager>.Instance.FindUISceneByType<GuildPanel>();
            if (main != null)
                Singleton<Common.UIManager>.Instance.CloseScene(main,true);

            var copy = Singleton<Common.UIManager>.Instance.FindUISceneByType<GuildCopyPanel>();
            if (copy != null)
                Singleton<Common.UIManager>.Instance.CloseScene(copy,true);
        }
	}
	
	void CountDown()
	{
		int time = 0;
		if (Singleton<GuildManager>.Instance.CopyIsOpen)
		{
			m_time.gameObject.SetActive(true);
			// While open, counts down to the close time, for example a close time of 1000 at
			// server time 940 gives 60 seconds.
			time = (int)(Singleton<GuildManager>.Instance.CloseGuildCopyTime - GameTime.GetCurServeTime);
		} 
		else
		{
			// While closed, the label shows only if an activation time is set.
			m_time.gameObject.SetActive(Singleton<GuildManager>.Instance.ActiveGuildCopyTime != 0);
			time = (int)(Singleton<GuildManager>.Instance.ActiveGuildCopyTime - GameTime.GetCurServeTime);
		}
		
		// A negative result means the target time has passed, so the label is hidden and left
		// unchanged.
		if (time < 0)
		{
			m_time.gameObject.SetActive(false);
			return;
		}
		else
		{
			m_time.text = string.Format(Singleton<GuildManager>.Instance.CopyIsOpen ? TextManager.GetText_S(TextDef.TextMatType_CopyLastTime) + "({0})" : TextManager.GetText_S(TextDef.TextMatType_NextCopyOpenTime) + "({0})", GameTime.GetTimeDescrip((ulong)time));
		}
	}
}

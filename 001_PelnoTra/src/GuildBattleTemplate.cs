/*
 * Challenge-panel entry for the guild battle that adds a bid button to the shared template. On
 * each enable it switches the bid button's label between two children, depending on whether the
 * weekly bidding window is open. It tints and enables the entry button only while the activity
 * phase is 2 to 5. Pressing bid sends a guild war request and records in the manager whether
 * bidding was open; the manager's handlers use that to choose between the bid and group panels.
 */
using Common;
using Daily;
using Guild;
using Locale;
using Network;
using Network.Messages;

public class GuildBattleTemplate : ChallengePanelTemplate
{
	UnityEngine.Transform m_buttonBid = null;

	////////////////////////////////////////////////////////////////////////
	private void Awake()
	{
		base.Awake();

		m_buttonBid = transform.Find("ButtonBid");
		UIEventListener.Get(m_buttonBid.gameObject).onClick += OnOpenBid;
	}

	////////////////////////////////////////////////////////////////////////
	// 界面退出
	protected override void OnPreDestroy()
	{
		base.OnPreDestroy();
	}

	////////////////////////////////////////////////////////////////////////
	// 刷新信息
	void OnEnable()
	{
		base.OnEnable();

		UpdateUIAcitive();
		UpdateUI();
	}


	////////////////////////////////////////////////////////////////////////
	public void UpdateUIAcitive()
	{
		bool isBiding = Singleton<GuildBattleManager>.Instance.IsBiding();
		// Exactly one of the two labels shows: Label during the bidding window, Label1 outside it.
		m_buttonBid.Find("Label").gameObject.SetActive(isBiding);
		m_buttonBid.Find("Label1").gameObject.SetActive(!isBiding);
	}

	void UpdateUI()
	{
		bool bIsOpen = false;
		GS2U_ActivityState state = Singleton<DailyManager>.Instance.GetActivityState(ActivityType.GuildBattle);
		// The phase must lie within 2..5 inclusive. A missing state or any other phase leaves the
		// entry grey and its collider off.
		if (state != null && state.m_phase >= 2 && state.m_phase <= 5)
		{
			bIsOpen = true;
		}

		UnityEngine.Color color = bIsOpen ? UnityEngine.Color.white : UnityEngine.Color.gray;
		if (m_buttonName.gameObject.activeSelf)
		{
			UISprite sprite = m_buttonName.parent.GetComponent<UISprite>();
			if (sprite != null)
			{
				sprite.color = color;
			}

			m_buttonName.color = color;

			UnityEngine.Collider collider = m_buttonName.parent.GetComponent<UnityEngine.Collider>();
			if (collider != null)
			{
				collider.enabled = bIsOpen;
			}

			// Empty name text hides the whole button even when it would be enabled.
			m_buttonName.parent.gameObject.SetActive(m_buttonName.text.Length > 0);
		}
	}

	////////////////////////////////////////////////////////////////////////
	// 点击竞价
	void OnOpenBid(UnityEngine.GameObject go)
	{
		// A press within the 1 s cooldown is dropped before anything is sent.
		if (!OperateCD.OpCdHandle(0, true, 1f))
		{
			return;
		}

		U2GS_RequestGuildWar req = new U2GS_RequestGuildWar();
		Networker.Instance.SendMessage(req);

		// A snapshot of the window at press time. GuildBattleManager's handlers read it to decide
		// whether the bid panel or the group panel opens.
		Singleton<GuildBattleManager>.Instance.IsBidState = Singleton<GuildBattleManager>.Instance.IsBiding();
	}
}

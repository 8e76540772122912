/*
 * Drives the cross-server battle stage HUD: the phase title, a countdown to the end of the battle,
 * and a progress view for each phase. The server sets the data through the static SetRestTime and
 * SetStageData, which reach the panel through GetCrossServerStagePanel. Update refreshes the
 * countdown every frame. Once the countdown has run out, Update asks the server for a new battle
 * cooldown, at most once every 100 seconds. While the panel exists, an attribute-change signal
 * updates the phase-two text for the HP changes of the configured carriage entities. A button
 * requests exploit data, limited to once every five seconds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using PelnoTra;

public class CrossServerStagePanel : UIScene
{
	/// <summary>
	/// Values match the integer phase sent by the server: 0 None, 1 StageOne, 2 StageTwoRed, 3
	/// StageTwoBlue, 4 StageThree.
	/// </summary>
	private enum StageType
	{
		None,
		StageOne,
		StageTwoRed,
		StageTwoBlue,
		StageThree,
	}

	/// <summary>
	/// Used both as the interval in seconds between cooldown requests and as the full scale of the
	/// phase-one bars, so a value of 40 fills 0.4.
	/// </summary>
	private const float waitTime = 100.0f;
	private StageType m_phase;
	private float m_endTime;
	private UILabel m_stage;
	private UILabel m_timeEnd;
	private Transform stageOne;
	private UISprite stageOneProOne;
	private UISprite stageOneProTwo;
	private Transform stageTwo;
	private UILabel stageTwoLab;
	private List<int> m_battleWarCarriageIds = new List<int>();
	/// <summary>
	/// Phase values from the server. In StageThree m_param1 is a countdown in seconds, reduced
	/// every frame in Update.
	/// </summary>
	private float m_param1 = float.MaxValue;
	private float m_param2 = float.MaxValue;

	private float m_buttonClickTime = 0.00f;
	private float m_requestHDBattleCDTime = 0.00f;

	/// <summary>
	/// Returns the panel if one already exists. Otherwise Get is called only when the current map
	/// is the cross battle map, so outside that map the static setters do nothing.
	/// </summary>
	private static CrossServerStagePanel GetCrossServerStagePanel()
	{
		CrossServerStagePanel panel = null;

		panel = Game.GlobalUI.sharedInstance.TryGet<CrossServerStagePanel>(Game.GlobalUI.GroupId.Default, 0);
		if (panel == null && Daily.DailyManager.CurMapIsCrossBattle())
		{
			panel = Game.GlobalUI.sharedInstance.Get<CrossServerStagePanel>(Game.GlobalUI.GroupId.Default, 0);
		}

		return panel;
	}

	private void Awake()
	{
		Transform offset = this.transform.FindChild("Anchor/Offset");
		m_stage = offset.FindChild("Stage").GetComponent<UILabel>();
		m_timeEnd = offset.FindChild("TimeEnd").GetComponent<UILabel>();

		stageOne = offset.FindChild("StageOne");
		stageOne.localScale = Vector3.zero;
		stageOneProOne = stageOne.FindChild("One/Pro").GetComponent<UISprite>();
		stageOneProTwo = stageOne.FindChild("Two/Pro").GetComponent<UISprite>();

		stageTwo = offset.FindChild("StageTwo");
		stageTwo.localScale = Vector3.zero;
		stageTwoLab = stageTwo.GetComponent<UILabel>();

		GameObject button = offset.FindChild("Button").gameObject;
		UIEventListener.Get(button).onClick += delegate(GameObject _go)
		{
            if (m_buttonClickTime < Time.time)
            {
                Network.Messages.U2GS_RequestHDBattleExploits msg = new Network.Messages.U2GS_RequestHDBattleExploits();
                Network.Networker.Instance.SendMessage(msg);
                // The limit is per panel instance, unlike the static limit on the rank panel.
                m_buttonClickTime = Time.time + 5.0f;
            }
            else
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.TXT_264),
                                                     null, null, 0, MsgPriority.Low);
            }
		};

		// The id list must be filled before the attribute handler is subscribed, because the
		// handler filters on it.
		InitBattleWarCarriageIds();
		
		// Subscribes to a static signal; OnPreDestroy must remove the handler, or the signal would
		// keep calling into a destroyed panel.
		Game.Sig.property.slot_AttributeChange_int += OnAttributeChangeInt;
	}
	
	/// <summary>
	/// Reads the integer array "battle_war_Carriage" from the global setup. If the entry is
	/// missing, the list stays empty and OnAttributeChangeInt never reacts.
	/// </summary>
	private void InitBattleWarCarriageIds()
	{
		Database.GlobalSetup data = Database.GlobalSetup.Get("battle_war_Carriage");
		
		if (data != null && data.setpara != null)
		{
			int count = data.setpara.GetArrayCount();
			
			for (int i = 0; i < count; i++)
			{
				m_battleWarCarriageIds.Add(data.setpara.Get<int>(i));
			}
		}
	}

	protected override void OnPreDestroy()
	{
		Game.Sig.property.slot_AttributeChange_int -= OnAttributeChangeInt;
	}

	/// <summary>
	/// Reacts only to PerformanceHpPer changes on the listed carriage entities. For a relative
	/// change it reads the current HpPerecnt base value; otherwise it uses the sent value as
	/// m_param2. The red-phase text is used only in StageTwoRed; every other phase gets the blue
	/// text.
	/// </summary>
	private void OnAttributeChangeInt(PelnoTra.Character owner, RolebaseAttribute type, int value, bool relativeValue)
	{
		if (type == RolebaseAttribute.PerformanceHpPer
		    && owner != null
		    && m_battleWarCarriageIds.Contains(owner.entityId))
		{
			if (relativeValue)
			{
				m_param2 = owner.props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt);
			}
			else
			{
				m_param2 = value;
			}

			stageTwoLab.text = string.Format(Locale.TextManager.GetText_S((m_phase == StageType.StageTwoRed) ? 
			                                                              Locale.TextDef.TXT_1368 : Locale.TextDef.TXT_1369), m_param1, m_param2);
		}
	}

	private void Update()
	{
		// m_endTime starts at 0, so until SetRestTime gives a future deadline the cooldown request
		// path runs instead of the countdown. Example: 125 seconds left displays as 00:02:05.
		if (m_endTime > Time.unscaledTime)
		{
			m_timeEnd.text = TimeSpan.FromSeconds((int)(m_endTime - Time.unscaledTime)).ToString();
		}
		else if(m_requestHDBattleCDTime < Time.unscaledTime)
        {
            Network.Messages.U2GS_RequestHDBattleCD msg = new Network.Messages.U2GS_RequestHDBattleCD();
            Network.Networker.Instance.SendMessage(msg);
            m_requestHDBattleCDTime = Time.unscaledTime + waitTime;
        }

		// Counts m_param1 down with scaled frame time and stops changing the label once it reaches
		// zero or below.
		if (m_phase == StageType.StageThree && m_param1 > 0.00f)
		{
			m_param1 -= Time.deltaTime;
			stageTwoLab.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TXT_1081), (int)m_param1);
		}
	}

	/// <summary>
	/// Phase 1 shows the two progress bars; every other value, including 0, shows the phase-two
	/// label.
	/// </summary>
	private void SetStageActive(int phase)
	{
		if (phase == 1)
		{
			stageOne.localScale = Vector3.one;
			stageTwo.localScale = Vector3.zero;
		}
		else
		{
			stageOne.localScale = Vector3.zero;
			stageTwo.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// Opens a prompt for a new phase. None, or any unknown value, returns without a prompt.
	/// </summary>
	private void PromptStage(StageType stage)
	{
		string desc = string.Empty;
		switch (stage)
		{
			case StageType.StageOne:
			{
				desc = Locale.TextManager.GetText_S(Locale.TextDef.TXT_1342);
				break;
			}
			case StageType.StageTwoRed:
			case StageType.StageTwoBlue:
			{
				desc = Locale.TextManager.GetText_S(Locale.TextDef.TXT_1366);
				break;
			}
			case StageType.StageThree:
			{
				desc = Locale.TextManager.GetText_S(Locale.TextDef.TXT_1372);
				break;
			}
			default:
				return;
		}
		EggRewardPanel.Open(desc);
	}

	private void SetData(Network.Messages.GS2U_HDBattlePhase msg)
	{
		if (msg == null)
		{
			return;
		}

		// Visibility is set for every message, even when the phase has not changed.
		SetStageActive(msg.m_phase);

		// m_phase starts as None, so the first message with a real phase also triggers the prompt.
		if (m_phase != (StageType)(msg.m_phase))
		{
			PromptStage((StageType)(msg.m_phase));
		}

		m_phase = (StageType)(msg.m_phase);
		m_param1 = msg.m_param1;
		m_param2 = msg.m_param2;
		string text = string.Empty;
		// Phases outside the enum leave the stage title empty.
		switch (m_phase)
		{
			case StageType.StageOne :
			{
				stageOneProOne.fillAmount = m_param1 / waitTime;
				stageOneProTwo.fillAmount = m_param2 / waitTime;
				text = Locale.TextManager.GetText_S(Locale.TextDef.TXT_1367);
				break;
			}
			case StageType.StageTwoRed :
			{
				stageTwoLab.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TXT_1368), m_param1, m_param2);
				text = Locale.TextManager.GetText_S(Locale.TextDef.TXT_1371);
				break;
			}
			case StageType.StageTwoBlue :
			{
				stageTwoLab.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TXT_1369), m_param1, m_param2);
				text = Locale.TextManager.GetText_S(Locale.TextDef.TXT_1371);
				break;
			}
			case StageType.StageThree :
			{
				stageTwoLab.text = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TXT_1081), (int)m_param1);
				text = Locale.TextManager.GetText_S(Locale.TextDef.TXT_1373);
				break;
			}
			default:
				break;

		}
		m_stage.text = text;
	}

	public static void SetRestTime(uint restTime)
	{
		CrossServerStagePanel panel = GetCrossServerStagePanel();
		if (panel != null)
		{
			// Turns the remaining seconds into an absolute deadline on the unscaled clock.
			// Example: restTime 90 received at unscaled time 10 gives m_endTime 100.
			panel.m_endTime = (float)restTime + Time.unscaledTime;
		}
	}

	public static void SetStageData(Network.Messages.GS2U_HDBattlePhase msg)
	{
		CrossServerStagePanel panel = GetCrossServerStagePanel();
		if (panel != null)
		{
			panel.SetData(msg);
		}
	}
}

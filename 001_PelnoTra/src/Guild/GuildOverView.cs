/*
 * Runs the overview page of the guild UI. Awake finds child widgets by path, wires click handlers,
 * blanks the labels and subscribes to guild and property signals; OnDestroy removes those
 * subscriptions. The labels are filled when GuildManager raises detail-info, notice, apply-count
 * or attribute signals, and most of these handlers re-read GuildManager.GuildDetailInfo instead of
 * taking data as arguments. Button handlers check the player's job in that cached info before
 * opening sub-panels or sending network requests. Quitting the guild and entering the guild home
 * both close the enclosing GuildPanel afterwards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Network;
using Network.Messages;
using PelnoTra;
using Daily;
using Game;
using Common;

namespace Guild
{
	public class GuildOverView : MonoBehaviour
	{
		private Transform m_quitButton;
		private Transform m_buttonQuery;
		private Transform m_buttonApply;

		private UILabel m_guildName;
		private UILabel m_noticeContent;
		private UILabel m_member;
		private UILabel m_levelNumber;
		private UILabel m_experience;
		private UIProgressBar m_exerienceBar;
		private UILabel m_applyNumber;
		
		private UILabel m_prestige;   // 声望值显示

		private UILabel m_guildResource;  // 仓库资源

		#region 子玩法
		private Transform list_3;   // 虫群
		#endregion

		private void Awake()
		{
			// Each looked-up path must exist under this object, because the results are
			// dereferenced at once when click handlers are attached.
			m_buttonApply = transform.Find("ButtonApply");
			m_quitButton = transform.Find("ButtonQuit");
			m_buttonQuery = transform.Find("ButtonGuildList");

			UIEventListener.Get(m_buttonApply.gameObject).onClick = OnApply;
			UIEventListener.Get(m_quitButton.gameObject).onClick = OnQuitGuild;
			UIEventListener.Get(m_buttonQuery.gameObject).onClick = OnOtherGuild;

			// The notice label itself is the click target for editing, so the same path is used
			// here and for m_noticeContent below.
			UIEventListener.Get(transform.Find("Notice/content").gameObject).onClick = OnModifyNotice;
			UIEventListener.Get(transform.Find("ButtonSalary").gameObject).onClick = OnGuildSalary;
			UIEventListener.Get(transform.Find("ButtonCallMonster").gameObject).onClick = OnCallMonster;

			m_guildName = transform.Find("Name").GetComponent<UILabel>();
			m_noticeContent = transform.Find("Notice/content").GetComponent<UILabel>();
			m_applyNumber = transform.Find("ButtonApply/Number").GetComponent<UILabel>();
			m_levelNumber = transform.Find("Experience/Level").GetComponent<UILabel>();
			m_experience = transform.Find("Experience/ExperenceValue").GetComponent<UILabel>();
			m_exerienceBar = transform.Find("Experience").GetComponent<UIProgressBar>();
			m_member = transform.Find("MemberInfo").GetComponent<UILabel>();
			m_prestige = transform.Find("Prestige").GetComponent<UILabel>();
			m_guildResource = transform.Find("ResourceInfo").GetComponent<UILabel>();
			
			// Labels start empty and the bar at zero until the first detail-info signal fills
			// them.
			m_member.text = string.Empty;
			m_guildName.text = string.Empty;
			m_noticeContent.text = string.Empty;
			m_applyNumber.text = string.Empty;
			m_levelNumber.text = string.Empty;
			m_experience.text = string.Empty;
			m_exerienceBar.value = 0f;
			m_guildResource.text = string.Empty;

			// Prestige comes from the local player's properties rather than guild info, so it can
			// be shown right away; OnPrestigeChange keeps it current afterwards.
			m_prestige.text = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.Prestige).ToString();

			// Every subscription here has a matching removal in OnDestroy; a missing removal would
			// leave the signal calling handlers on a destroyed object.
			Sig.guild.slot_OnGuildDetailInfo += NoticeGuildDetailInfo;
			Sig.guild.slot_OnModifyNotice += NoticeModifyNitice;
			Sig.guild.slot_UpdateApplyCount += NoticeApplyCount;
			Sig.guild.slot_UpdateAttribute += NoticeGuildAttribute;

			Sig.property.slot_AttributeChange_int += OnPrestigeChange;

			UpdateQuitGuildButton();

			Transform trans = transform.Find("Enter/List");
			Transform content_list = null;
			// Every child of Enter/List must have a "Button" child; OnButtonClick later turns that
			// button's parent name into the sub-feature index.
			for(int i=0; i<trans.childCount; i++)
			{
				content_list = trans.GetChild(i).Find("Button");
				UIEventListener.Get(content_list.gameObject).onClick = OnButtonClick;
			}

			// Must be assigned before FillString and CheckPVPOpen, which both read it.
			list_3 = transform.Find("Enter/List/3");

			FillString();
			CheckPVPOpen();
		}

		private void OnDestroy()
		{
			Sig.guild.slot_OnGuildDetailInfo -= NoticeGuildDetailInfo;
			Sig.guild.slot_OnModifyNotice -= NoticeModifyNitice;
			Sig.guild.slot_UpdateApplyCount -= NoticeApplyCount;
			Sig.guild.slot_UpdateAttribute -= NoticeGuildAttribute;

			Sig.property.slot_AttributeChange_int -= OnPrestigeChange;
		}

		private void OnQuitGuild(GameObject go)
		{
			// 字符串提示
			string str = Locale.TextManager.GetText_S(Locale.TextDef.guild_quitTip);

			// A leader gets different warning text because confirming sends a delete-guild request
			// instead of a quit request.
			if(Singleton<GuildManager>.Instance.GuildDetailInfo != null 
			   && Singleton<GuildManager>.Instance.GuildDetailInfo.m_selfGuildLevel == (int)JobType.JobLeader)
			{
				str = Locale.TextManager.GetText_S(Locale.TextDef.guild_overTip);
			}

			ButtonInformation button1 = new ButtonInformation();
			button1.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
			button1.buttonFunc = QuitGuildHandle;
			ButtonInformation button2 = new ButtonInformation();
			button2.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
			// A null callback makes the cancel button only dismiss the message.
			button2.buttonFunc = null;
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, str, button1, button2, 0, MsgPriority.Low, true);
		}

		/// <summary>
		/// Leader status is checked again when the player confirms. The guild panel closes right
		/// after the request is sent, without waiting for a reply.
		/// </summary>
		private void QuitGuildHandle()
		{
			if(Singleton<GuildManager>.Instance.GuildDetailInfo != null && Singleton<GuildManager>.Instance.GuildDetailInfo.m_selfGuildLevel == (int)JobType.JobLeader)
			{
				Singleton<GuildManager>.Instance.RequestDeleteGuild();
			}
			else
			{
				Singleton<GuildManager>.Instance.RequestQuit();
			}

			GuildPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<GuildPanel>();
			if(panel != null)
			{
				Singleton<UIManager>.Instance.CloseScene(panel, true);
			}
		}

		private void UpdateQuitGuildButton()
		{
			// Reads the player's own GuildLevel property rather than GuildDetailInfo, so it works
			// before detail info arrives and is rerun when that property changes.
			int level = LPersistentData.props.GetBaseProp<int>(RolebaseAttribute.GuildLevel);
			
			if(level == (int)JobType.JobLeader)
			{
				m_quitButton.gameObject.SetActive(false);
			}
			else
			{
				m_quitButton.gameObject.SetActive(true);
			}
		}

		private void OnApply(GameObject go)
		{
			GS2U_OpenGuildForm info = Singleton<GuildManager>.Instance.GuildDetailInfo;
			if(info == null)
			{
				return;
			}

			// The stored job level is cast to JobType and checked for recruit permission; players
			// without it get a prompt instead of the apply panel.
			if(Singleton<GuildManager>.Instance.IsHasPurview((JobType)(info.m_selfGuildLevel), PowerType.PowerTypeRecruit))
			{
				GuildApplyPanel.Open();
			}
			else
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.guild_powerApply), null, null, 0, MsgPriority.Low, true);
			}
		}

		private void OnOtherGuild(GameObject go)
		{
			GuildListPanel.Open(true);
		}

		private void OnModifyNotice(GameObject go)
		{
			GS2U_OpenGuildForm info = Singleton<GuildManager>.Instance.GuildDetailInfo;
			if(info == null)
			{
				return;
			}

			if(Singleton<GuildManager>.Instance.IsHasPurview((JobType)info.m_selfGuildLevel, PowerType.PowerTypeModify))
			{
				ModifyNoticePanel.Open(Singleton<GuildManager>.Instance.RequestModifyNotice);
			}
			else
			{
				Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.guild_powerModify), null, null, 0, MsgPriority.Low, true);
			}
		}

		private void OnGuildSalary(GameObject go)
		{
			// Returns false while the operation cooldown blocks the click, so rapid clicks send no
			// extra reward requests.
			if(!OperateCD.OpCdHandle(0, false, 0.5f))
			{
				return;
			}

			var req = new U2GS_GuildReward();
			Networker.Instance.SendMessage(req); 
		}

		private void OnCallMonster(GameObject go)
		{
			if(!OperateCD.OpCdHandle(0, false, 0.5f))
			{
				return;
			}

			if(LPersistentData.props != null)
			{
				int targetMapID = GuildResidentTemplate.MapID;
				
				// The send is wrapped in an action and handed to DailyManager together with the
				// target map; the guild ID is read only when the action runs.
				Action action = delegate()
				{
					U2GS_EnterGuildHome req = new U2GS_EnterGuildHome();
					req.m_targetGuildID = LPersistentData.props.GetBaseProp<ulong>(RolebaseAttribute.GuildID);
					Network.Networker.Instance.SendMessage(req);
				};
				
				Singleton<DailyManager>.Instance.NeedUpdateResource(targetMapID, action);
			}

			// The guild panel closes even when props is null and no request was queued.
			GuildPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<GuildPanel>();
			if(panel != null)
			{
				Singleton<UIManager>.Instance.CloseScene(panel, true);
			}
		}


		private void NoticeModifyNitice(string content)
		{
			m_noticeContent.text = content;
		}

		private void NoticeGuildDetailInfo(GS2U_OpenGuildForm info)
		{
			// A null payload leaves every label unchanged.
			if(info == null)
			{
				return;
			}

			m_guildName.text = info.m_guildName;
			m_noticeContent.text = info.m_notice;
			m_levelNumber.text = info.m_guildLevel.ToString();
			m_experience.text = info.m_nowExp.ToString() + "/" +info.m_maxExp.ToString();
			// Both values are cast to float to avoid integer division; for example 300 of 1200 exp
			// gives 0.25, where integer division would give 0.
			m_exerienceBar.value = (float)(info.m_nowExp)/(float)(info.m_maxExp);
			m_applyNumber.text = info.m_requestJoinNum.ToString();
			m_member.text = info.m_memberNumber.ToString() + "/" + info.m_maxMemberNumber.ToString();
			m_guildResource.text = info.m_resource.ToString();

		}

		/// <summary>
		/// A partial refresh that updates only level and experience from the cached info; name,
		/// notice and member labels keep their values.
		/// </summary>
		private void NoticeGuildAttribute()
		{
			GS2U_OpenGuildForm info = Singleton<GuildManager>.Instance.GuildDetailInfo;
			if(info != null)
			{
				m_levelNumber.text = info.m_guildLevel.ToString();
				m_experience.text = info.m_nowExp.ToString() + "/" +info.m_maxExp.ToString();
				m_exerienceBar.value = (float)(info.m_nowExp)/(float)(info.m_maxExp);
			}
		}

		private void NoticeApplyCount()
		{
			GS2U_OpenGuildForm info = Singleton<GuildManager>.Instance.GuildDetailInfo;
			if(info != null)
			{
				m_applyNumber.text = info.m_requestJoinNum.ToString();
			}
		}
		
		private void OnPrestigeChange(Character character, RolebaseAttribute type, int value, bool relativeValue)
		{
			// Only changes to the local player's character are applied. Other attribute types are
			// ignored.
			if(character != null && character.IsLocal())
			{
				if(type == RolebaseAttribute.Prestige)
				{
					m_prestige.text = value.ToString();
				}
				else if(type == RolebaseAttribute.GuildLevel)
				{
					UpdateQuitGuildButton();
				}
			}
		}

		private void FillString()
		{
			list_3.Find("Mark/Describle").GetComponent<UILabel>().text = Locale.TextManager.GetText_S(Locale.TextDef.guildPVP_OpenMark);
		}

		private void CheckPVPOpen()
		{
			// The mark is only switched on here; on days when the PVP mode is closed it keeps its
			// existing state.
			if(GuildPVPLogic.IsTodayOpen())
			{
				list_3.Find("Mark").gameObject.SetActive(true);
			}
		}

		/*
		 * 根据子玩法按钮名称来区分内容
		 * 0:军资捐助 1:军需采购 2:军事演习 3:虫群围猎 4:军情研究 5:军团福利 6:弹劾
		 */
		private void OnButtonClick(GameObject go)
		{
			// int.Parse throws if the parent name is not a number. Numbers outside 0–6 match no
			// case and do nothing.
			int button_num = int.Parse(go.transform.parent.name);
		
			switch(button_num)
			{
			case 0:
				GuildDonate.Open();
				break;
			case 1:
				GuildShopPanel.Open();
				break;
			case 2:
				GuildCopyPanel.Open();
				break;
			case 3:
				// Index 3 opens no panel here; it only asks the server for the battle list.
				Network.Messages.U2GS_RequestBattleList req = new Network.Messages.U2GS_RequestBattleList();
				Networker.Instance.SendMessage(req);
				break;
			case 4:
				GuildSkillPanel.Open();
				break;
			case 5:
				GuildBenefitsPanel.Open();
				break;
			case 6:
				GuildImpeack.Open();
				break;
			}
		}
	}
}

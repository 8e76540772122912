/*
 * Applies server messages to the scene's entities: stat, experience, level, wealth and skill
 * updates, death and revival, and map changes. Each OnNetMessage overload takes one message type,
 * finds its target with Find by code or GetLocalPlayer, and writes into that entity's props, which
 * also emit the HP messages used for display. NetChangeMap sends the change request and freezes
 * the local player. OnChangeMap clears controller and skill caches and moves the tick scene to
 * SceneLoading. OnEnterOrExitPlanes reloads the level with a callback that prunes non-local
 * entities, and for instance maps it may play a cutscene before telling the server the dialogue
 * ended.
 */
namespace PelnoTra
{
	using System.Collections;
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using Database;
	using Common;
	using Game;
	using UpdateModel;
	using PelnoTra.PlayerBT;
	using Network;
	using PelroTo;
	using Network.Messages;
	using Locale;
	using NewMission;	
	using Goods;
	using JsonFx.Json;

	public partial class Scene : PelroTo.BaseScene
	{
		#region NetMessageHandlers
		#region playerProps
		/// <summary>
		/// Writes the local player's Sp from the message. A negative value is logged and stored as
		/// 0, so -5 becomes 0. The message's code is not consulted.
		/// </summary>
		private void OnNetMessage(GS2U_PlayerSp msg)
		{
			if (msg != null)
			{
				var player = GetLocalPlayer();
				if (player != null && player.props != null)
				{
					int sp_Value = (int)msg.m_sp;
					if (sp_Value < 0)
					{
						Common.ULogFile.sharedInstance.LogError("error : lp sp < 0 !!!!");
						sp_Value = 0;
					}

					player.props.SetBaseProp(RolebaseAttribute.Sp, sp_Value);
				}
			}
		}

		/// <summary>
		/// Stores courage on the local player only; the message carries no target code that is read
		/// here.
		/// </summary>
		private void OnNetMessage(GS2U_PlayerCour msg)
		{
			if (msg != null)
			{
				var player = GetLocalPlayer();
				if (player != null && player.props != null)
				{
					player.props.SetBaseProp(RolebaseAttribute.CurCourage, (int)msg.m_cour);
				}
			}
		}

		private void OnNetMessage(GS2U_PlayerHp msg)             // 本地玩家的 HP 改变
		{
			// The HP update is ignored unless the character found by code is local.
			Character ch = Find<Character>(msg.m_code);
			if (ch != null && ch.props != null)
			{
				if (ch.IsLocal())
				{
					// The old HP is read before overwriting so the emitted value can be a delta.
					// If the old HP was above the Maxhp battle prop, int.MaxValue is emitted
					// instead. Otherwise it is new minus old, so old 80 and new 50 emits -30.
					int hp_Value = ch.props.GetBaseProp<int>(RolebaseAttribute.Hp);
					if (hp_Value > ch.props.GetBattleProp(AllBattleProp.Maxhp))
					{
						ch.props.SetBaseProp(RolebaseAttribute.Hp, (int)msg.m_hp);
						ch.props.EmitHpMesg(int.MaxValue);
					}
					else
					{
						ch.props.SetBaseProp(RolebaseAttribute.Hp, (int)msg.m_hp);
						ch.props.EmitHpMesg((int)msg.m_hp - hp_Value);
					}
				}
			}
		}

		private void OnNetMessage(GS2U_BroadcastPlayerHpPC msg)  // 广播别的玩家的 HP 改变，广播值-本地值，本地值会随着伤害不断变化
		{
			if (msg != null && this.entities != null)
			{
				Character ch = Find<Character>(msg.m_code);
				if (ch != null && ch.props != null)
				{
					// The delta must be taken before the new percent is stored. With 70 stored and
					// 40 received, it emits -30 and then stores 40.
					ch.props.EmitHpPerMesg((int)msg.m_hpPC - ch.props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt));
					ch.props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)msg.m_hpPC);
				}
			}
		}

		private void OnNetMessage(GS2U_AllBattleProp msg)
		{
			if (msg != null)
			{
				if(msg.m_battlePropInfo != null && this.entities != null)
				{
					Character ch = this.Find<Character>(msg.m_code);
					if (ch != null && ch.props != null)
                    {
						// Replaces all battle props of the coded character in one call, unlike the
						// per-entry list message below.
						ch.props.SetAllBattleProp(msg.m_battlePropInfo);
					}
				}
			}
		}

		private void OnNetMessage(GS2U_BattlePropList msg)
		{
			if (msg != null)
			{
				if (msg.m_battleProp != null && this.entities != null)
				{
					var character = Find<Character>(msg.m_code);
					if (character != null && character.props != null)
					{
						for (int i = 0; i < msg.m_battleProp.Count; i++)
                        {
							// Each entry's m_index is cast straight to AllBattleProp. When an
							// index repeats in the list, the later entry wins.
							character.props.SetBattleProp((AllBattleProp)(msg.m_battleProp[i].m_index), msg.m_battleProp[i].m_value);
						}
					}
				}
			}
		}

		private void OnNetMessage(GS2U_PlayerAddExp msg)
		{

			if (msg != null && this.entities != null)
			{
				var player = this.GetLocalPlayer();
				if (player != null && player.props != null)
				{
					// Current experience is always stored; only the chat prompt below is
					// throttled.
					player.props.SetBaseProp(RolebaseAttribute.Exp, (int)msg.m_curExp);
					// The prompt is shown when the chat prompt cache holds fewer than 10 entries.
					// Otherwise it needs a positive gain that is either more than a second after
					// the last prompt or a different amount. Two gains of 50 within the same
					// second while the cache is full show only one prompt.
					if (ChatPanel.GetPromptCacheNum < 10 || (msg.m_addExp > 0 && (expLastTime < Time.time || expLastNum != msg.m_addExp)))
					{
						// expLastTime holds a deadline one second ahead, not the time of the last
						// prompt.
						expLastTime = Time.time + 1;
						expLastNum = msg.m_addExp;
						ChatPanel.GoodsPrompt(ResourceType.Public, "ExpIcon", string.Empty, 0, msg.m_addExp);
					}
				}
			}
		}

		private void OnNetMessage(GS2U_PlayerLevelUp msg)
		{

			if (msg != null && this.entities != null)
			{

				var player = this.Find<Player>(msg.m_code);
				if (player != null && player.props != null)
				{
					// Only the local player gets guide tracking, the rating prompt, HP refill and
					// chat output; other players only get their HP percent reset.
					if (player.IsLocal())
					{
						string name = player.props.GetBaseProp<string>(RolebaseAttribute.Name);
						// The guide event fires once per character name on this device, at level 5
						// or above, tracked by a PlayerPrefs key built from the name.
						int finishGuide = PlayerPrefs.GetInt(name + "_FinishGuidEvent", 0);
						if (finishGuide == 0 && msg.m_level >= 5)
						{
							PlatformInterface.FinshGuideEvent();
							PlayerPrefs.SetInt(name + "_FinishGuidEvent", 1);
						}

						// The rating prompt level defaults to 10. The first parameter of the
						// awardGiveMarkLevel global setup overrides it when that row exists.
						int markLevel = 10;
						Database.GlobalSetup gss = Database.GlobalSetup.Get("awardGiveMarkLevel");
						if (!Equals(gss, null))
							markLevel = gss.setpara.Get<int>(0);

						// An already-received app store evaluation, or the OCAA_appstore bit in
						// the CAKEProperty server data, raises the threshold to 100.
						if (Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool((uint)ClientDataFromServerType.AppStoreEvalGotten))
						{
							markLevel = 100;
						}

						uint iosOrAndriod = 0;
						Singleton<GameSettingData>.Instance.TryGetServerDataFromDict((ushort)(ServerPushToClientDataType.CAKEProperty), out iosOrAndriod);
						if ((iosOrAndriod & (uint)UIDefine.OpenCAKE_appstore_OR_Android.OCAA_appstore) != 0)
						{
							markLevel = 100;
						}


						// The PlayerPrefs key here is the bare character name, so the rating
						// prompt is offered at most once per name on this device. The flag is set
						// before the dialog opens, so declining also counts.
						int hasValue = PlayerPrefs.GetInt(name, 0);
						if (hasValue == 0 && msg.m_level >= markLevel)
						{
		                    PlayerPrefs.SetInt(name, 1);
		                    ButtonInformation yesButton = new ButtonInformation();
		                    yesButton.buttonName = TextManager.GetText_S(TextDef.personality_confirm);
		                    yesButton.buttonFunc = null;
		                    // Confirming opens the rating page at the server-provided app URL and
		                    // reports a DTT_RateTheApp event with grade 0. The other button has no
		                    // delegate.
		                    yesButton.buttonDelegate = (GameObject _go) =>
		                    {
		                        string url = UpdateModel.interfaces.UpdateManage.getInstance().getServerAppUrl();
		                        PlatformHelper.MacInfoPlugin.RatingApp(url);
		                        U2GS_RechargeGettingEvent getMsg = new U2GS_RechargeGettingEvent();
		                        getMsg.m_type = (uint)(DOT_TABLE_TYPE.DTT_RateTheApp);
		                        getMsg.m_grade = 0;
		                        Networker.Instance.SendMessage(getMsg);

		                        ULogFile.sharedInstance.Log("SendMessage U2GS_RechargeGettingEvent 100 评价奖励");
		                    };
		                    ButtonInformation noButton = new ButtonInformation();
		                    noButton.buttonName = TextManager.GetText_S(TextDef.D_4);
		                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TextManager.GetText_S(TextDef.goRatingTips),
		                                                           yesButton, noButton, 200, MsgPriority.Low, true);
		                }
                    
						EventSound.play(EventSound.TEvent.LevelUp, false);
						if (player.props != null)
						{
							// On level up the local player is refilled to the Maxhp battle prop,
							// and int.MaxValue is emitted rather than a delta.
							float maxhp = player.props.GetBattleProp(AllBattleProp.Maxhp);
							player.props.SetBaseProp(RolebaseAttribute.Hp, (int)maxhp);
							player.props.EmitHpMesg(int.MaxValue);
							player.props.SetBaseProp(RolebaseAttribute.Exp, (int)msg.m_curExp);
							player.props.SetBaseProp(RolebaseAttribute.MaxExp, (int)msg.m_maxExp);
							ChatPanel.GoodsPrompt(ResourceType.Public, "ExpIcon", string.Empty, 0, (int)msg.m_addExp);

							string prompt = string.Format(TextManager.GetText_S(TextDef.H_4), msg.m_level);
							ChatPanel.SystemMsg(prompt);
						}

					}
					else
					{
						// For a non-local player the percent is set to 100 and a fixed 200 is
						// emitted, the same value the revive broadcast uses.
						player.props.SetBaseProp(RolebaseAttribute.HpPerecnt, 100);
						player.props.EmitHpPerMesg(200);
					}

					// Level is stored for local and remote players alike, after the branches
					// above.
					player.props.SetBaseProp(RolebaseAttribute.Level, (int)msg.m_level);
				}

				if (player != null && player.IsLocalPlayer())
				{
					//如果是自己玩家升级
					GameSettingData.SubmitExtendData_Level(player, false);
					// The equipment check uses the level from the message, not the stored prop.
					Singleton<BackpackInfoManager>.Instance.CheckCanDressEquip(msg.m_level);
				}
			}
		}

		private void OnNetMessage(GS2U_PlayerBlood msg)
		{
		}

		private void OnNetMessage(GS2U_PlayerChangedWealth msg)
		{
			if (msg != null)
			{
				if (this.entities != null)
				{
					LocalPlayer localPlayer = GetLocalPlayer();
					if (localPlayer != null && localPlayer.props != null)
					{
						// Count is the fallback attribute for wealth types the switch does not
						// list. text and dotFrom stay null unless a case sets them.
						RolebaseAttribute attrType = RolebaseAttribute.Count;
						string text = null;
						string dotFrom = null;
						// text drives both the gain prompt and the statistics below, so types
						// without text are stored silently. dotFrom is set only for Gold and
						// Diamond.
						switch ((WealthType)msg.m_type)
						{
							case WealthType.Gold:
								attrType = RolebaseAttribute.Gold;
								text = TextManager.GetText_S(TextDef.prompt_getGold);
								dotFrom = TextManager.GetText_S(TextDef.role_gold);
								break;
							case WealthType.BindGold:
								attrType = RolebaseAttribute.BindGold;
								text = TextManager.GetText_S(TextDef.prompt_getBindGold);
								break;
							case WealthType.Diamond:
								attrType = RolebaseAttribute.Diamond;
								text = TextManager.GetText_S(TextDef.prompt_getDiamond);
								dotFrom = TextManager.GetText_S(TextDef.role_diamond);
								break;
							case WealthType.Prestige:
								attrType = RolebaseAttribute.Prestige;
								break;
							case WealthType.Honor:
								attrType = RolebaseAttribute.Honor;
								break;
							case WealthType.BindDiamond:
								attrType = RolebaseAttribute.BindDiamond;
								text = TextManager.GetText_S(TextDef.prompt_getBindDiamond);
								break;
							case WealthType.PurpleEssence:
								attrType = RolebaseAttribute.PurpleEssence;
								break;
							case WealthType.GoldenEssence:
								attrType = RolebaseAttribute.GoldenEssence;
								break;
							case WealthType.Exploit:
								attrType = RolebaseAttribute.PripProp_PlayerExploit;
								break;
							case WealthType.Integral:
								attrType = RolebaseAttribute.Integral;
								text = TextManager.GetText_S(TextDef.prompt_getIntegral);
								break;
							case WealthType.MagicCrystal:
								attrType = RolebaseAttribute.MagicCrystal;
								Database.Item item = Database.Item.Get(ItemSet.GetWealthyItemId(WealthType.MagicCrystal));
								// Magic crystal gains are prompted as an item with the difference
								// from the stored amount. That amount is read before it is
								// overwritten below, so 30 stored and 45 received prompts 15.
								int gainnum = (int)msg.m_wealth - localPlayer.props.GetBaseProp<int>(attrType);
								if (gainnum > 0)
								{
									ChatPanel.GoodsPrompt(item, gainnum);
								}
								break;
							default:
								break;
						}

						// The old amount must be captured before SetBaseProp; the prompt and
						// statistics use the difference from it.
						uint old = (uint)localPlayer.props.GetBaseProp<int>(attrType);

						localPlayer.props.SetBaseProp(attrType, (int)msg.m_wealth);
						
						if(text != null)
						{
							if(msg.m_wealth > old)
							{
								// Only increases raise the prompt, formatted with the gained
								// amount.
								Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, string.Format(text, msg.m_wealth - old), null, null, 0, MsgPriority.Low, true);
							}

							if (attrType == RolebaseAttribute.Diamond)			// 钻石统计接入
							{
								Game.Sig.GameAnalysis.emit_DiamondChanged.Invoke(localPlayer, RolebaseAttribute.Diamond, (int)(msg.m_wealth - old), msg.m_reason);
							}

							// The statistics label is the currency name plus an increase or
							// decrease suffix. The JSON payload maps the reason code, as a string,
							// to the signed change.
							if (attrType == RolebaseAttribute.Gold || attrType == RolebaseAttribute.Diamond)
							{
								if (msg.m_wealth > old)
								{
									dotFrom = dotFrom + "_" + TextManager.GetText_S(TextDef.equip_refining_increase);
								}
								else
								{
									dotFrom = dotFrom + "_" + TextManager.GetText_S(TextDef.common_decrease);
                                }
                                Dictionary<string, object> dic = new Dictionary<string, object>();
                                dic.Add(msg.m_reason.ToString(), (int)(msg.m_wealth - old));

                                string tempJson = JsonWriter.Serialize(dic);

                                Game.Sig.CustomEvent.emit_Currency_Statistics.Invoke(dotFrom, tempJson);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Updates money on every player named in the batch, not only the local one. Entries with a
		/// null or empty money list are skipped, and each money type is mapped to its attribute by
		/// RoleDefine. No prompts or statistics are raised here.
		/// </summary>
		private void OnNetMessage(GS2U_MoneyChanges msg)
		{
			if (msg.m_changes != null)
			{
				for (int i = 0; i < msg.m_changes.Count; i++)
				{
					MoneyChanges mc = msg.m_changes[i];
					if (mc.m_moneys != null && mc.m_moneys.Count > 0)
					{
						Player player = Find<Player>(mc.m_code);
						if (player != null)
						{
							for (int j = 0; j < mc.m_moneys.Count; j++)
							{
								MoneyInit mi = mc.m_moneys[j];
								RolebaseAttribute attrType = RoleDefine.GetRoleBaseAtrByWealthy((WealthType)mi.m_moneyType);
								player.props.SetBaseProp(attrType, (int)mi.m_value);
							}
						}
					}
				}
			}
		}


		#endregion

		#region Skill
		private void OnNetMessage(GS2U_SkillInfoList msg)
		{
			if (msg != null)
			{

				var character = Find<Character>(msg.m_code);
				// The skill list is applied only when the coded character is local and has a skill
				// component.
				if (character != null && character.IsLocal())
				{
					var user = character;
					if (user != null)
					{
						if(user.GetSkillCompent() != null)
      					  user.GetSkillCompent().SetSkillInit(msg.m_skillInfoList);
					}
				}
			}
		}


		private void OnNetMessage(GS2U_SkillInfo msg)
		{
			if (msg != null)
			{
				// The level is written into the shared skill proto held by SkillManager, not into
				// any one character.
				SkillProtoClient skillProto = Singleton<SkillManager>.Instance.GetSkillProto(msg.m_id);
				if(skillProto != null)
				{
					skillProto.m_level = msg.m_level;
				}
			}
		}

		private void OnNetMessage(GS2U_CallSkill msg)
		{
			if (msg != null)
			{
				var sourceCharacter = Find<Character>(msg.m_userCode);
				if (sourceCharacter != null)
				{

					if (msg != null)
					{
						// Any character found by the user code gets the skill triggered through
						// CombatUtil, with 0 as the third argument.
						CombatUtil.SendTriggerSkill(sourceCharacter, msg.m_skillId, 0);
					}
				}
			}
		}

		private void OnNetMessage(GS2U_ReduceCD msg)
		{
			if (this.entities != null)
			{
				LocalPlayer localPlayer = this.entities.localPlayer as LocalPlayer;
				if(localPlayer != null)
				{
					// The cooldown goes to the local player taken from entities.localPlayer; the
					// message has no target code.
					localPlayer.skills.SetSkillNowCD(msg.m_skillId,msg.m_cd);
				}
			}
		}

		private void OnNetMessage(GS2U_UpgradeSkill_Result msg)
		{
			// The panel mask is released for every result code, before the code is checked.
			PanelTool.UN_MaskPanel();
			if (msg.m_resultCode == (uint)GameLogic.ErrorCode.OK)
			{
				if (this.entities != null)
				{
					LocalPlayer localPlayer = this.entities.localPlayer as LocalPlayer;
					if(localPlayer != null  && localPlayer.skills != null)
					{
						
					}
				}
			}
		}

		private void OnNetMessage(GS2U_OpenSkill msg)
		{
			if (this.entities != null)
			{
				LocalPlayer localPlayer = this.entities.localPlayer as LocalPlayer;
				if(localPlayer != null)
                {
					localPlayer.skills.SetSkillInfo(msg.m_skillId, true);
				}
			}
		}

		private void OnNetMessage(GS2U_OpenSlot msg)
		{
			if (this.entities != null)
			{
				LocalPlayer localPlayer = this.entities.localPlayer as LocalPlayer;
				if (localPlayer != null)
				{
					// Slot type 1 opens an active slot, 2 a passive slot and 3 a transform slot.
					// Any other type is ignored.
					if (msg.m_openSlot.m_type == 1)
					{
						localPlayer.skills.AddActiveOpenSlot(msg.m_openSlot.m_slot);
					}
					else if (msg.m_openSlot.m_type == 2)
					{
						localPlayer.skills.AddPassiveOpenSlot(msg.m_openSlot.m_slot);
					}
					else if (msg.m_openSlot.m_type == 3)
					{
						localPlayer.skills.AddTransformOpenSlot(msg.m_openSlot.m_slot);
					}
				}
			}
		}

		private void OnNetMessage(GS2U_OpenSlotList msg)
		{
			if (this.entities != null)
			{
				LocalPlayer localPlayer = this.entities.localPlayer as LocalPlayer;
				if (localPlayer != null)
				{
					if(msg.m_slotList != null)
					{
						// Applies each listed slot with the same type rules as the single-slot
						// message.
						for(int i = 0; i < msg.m_slotList.Count; i++)
                        {
							if (msg.m_slotList[i].m_type == 1)
							{
								localPlayer.skills.AddActiveOpenSlot(msg.m_slotList[i].m_slot);
							}
							else if (msg.m_slotList[i].m_type == 2)
							{
								localPlayer.skills.AddPassiveOpenSlot(msg.m_slotList[i].m_slot);
							}
							else if (msg.m_slotList[i].m_type == 3)
							{
								localPlayer.skills.AddTransformOpenSlot(msg.m_slotList[i].m_slot);
							}
						}
					}
				}
			}
		}

		private void OnNetMessage(GS2U_PassiveSkillSlotInfoList msg)
		{
			if (this.entities != null)
			{
				if (msg != null)
				{
					LocalPlayer localPlayer = this.entities.localPlayer as LocalPlayer;
					if (localPlayer != null && localPlayer.skills != null)
					{
						// The passive slot list is handed whole to the local player's skills.
						localPlayer.skills.SetPassiveInfos(msg.m_skillSlotList);
					}
				}
			}
		}

		private void OnNetMessage(GS2U_InitiativeSkillSlotInfoList msg)
		{
			if (this.entities != null)
			{
				if (msg != null)
				{
					LocalPlayer localPlayer = this.entities.localPlayer as LocalPlayer;
					if (localPlayer != null && localPlayer.skills != null)
					{
						// The initiative slot list is handed whole to the local player's skills.
						localPlayer.skills.SetInitiativeInfos(msg.m_skillSlotList);
					}
				}
			}
		}

		private void OnNetMessage(GS2U_TransformSkillSlotInfoList msg)
		{
			if (this.entities != null)
			{
				LocalPlayer localPlayer = this.entities.localPlayer as LocalPlayer;
				if(localPlayer != null && localPlayer.skills != null)
				{
					// The transform slot list is handed whole to the local player's skills.
					localPlayer.skills.SetTransformSkillInfo(msg.m_skillSlotList);

				}
			}
		}

		private void OnNetMessage(Network.Messages.GS2U_ChangeSkillSlotResult msg)
		{
			// The mask is released first. Change types below 2 update the local skill slot; any
			// other type, or a missing message, releases the skill panel's own mask instead.
			PanelTool.UN_MaskPanel();
			if (msg != null && msg.m_changeType < 2 && this.entities != null)
			{
				LocalPlayer localPlayer = this.entities.localPlayer as LocalPlayer;
				if (localPlayer != null && localPlayer.skills != null)
				{
					localPlayer.skills.SetSkillSlot(msg.m_changeType, msg.m_newSkillInfo, (byte)(msg.m_oldIndex), (byte)msg.m_skillType);
				}
			}
			else
			{
				SkillPanel sp = Singleton<Common.UIManager>.Instance.FindUISceneByType<SkillPanel>();
				if (sp != null)
					sp.ReleaseMaskPanel();
			}
		}
		#endregion

		public void OnNetMessage_ErrorCode_InvalidCode(ulong code)
		{
			// Reacts to an entity code the server rejected. Carriers get their dead response at
			// once. Monsters and pets get a synthetic death queued in deadCaches unless one is
			// already cached for that code. Other entity types are left alone.
			PelroTo.Entity entity = entities.Find(code);
			if(entity != null)
			{
				if(typeof(Carrier).IsInstanceOfType(entity))
				{
					var carrier = entity as Carrier;
					if(carrier != null)
					{
						carrier.OnDeadResponse();
					}
				}
				else if(typeof(Monster).IsInstanceOfType(entity) || typeof(Pet).IsInstanceOfType(entity))
				{
					CacheDeadMsg cachedMsg = GetCacheDeadMsg(code, false);
					if(cachedMsg == null)
					{
						CacheDeadMsg cachedMsg0 = new CacheDeadMsg();
						// The queued entry is marked fake and holds a GS2U_Dead with an empty
						// killer name and killer code 0. It is stamped with the current time and
						// the character's lifeIndex, so it can be matched against a later revival.
						cachedMsg0.MarkFake();

						Character ch = entity as Character;
						cachedMsg0.m_msg = new GS2U_Dead();
						cachedMsg0.m_msg.m_killerName = string.Empty;
						cachedMsg0.m_msg.m_killerCode = 0;
						cachedMsg0.m_msg.m_deadActorCode = code;
						cachedMsg0.m_timestamp = Time.time;
						cachedMsg0.m_lifeIndex = ch.lifeIndex;

						deadCaches.AddLast(cachedMsg0);
					}
				}
			}
		}

		private void OnNetMessage(GS2U_ForceDeadNow msg)
		{
			// The killer name is localized in place before the character handles the forced death.
			msg.m_killerName = ServerStrings.Localize(msg.m_killerName);

			Character ch = Find<Character>(msg.m_deadActorCode);

			if(ch != null)
			{
				ch.OnHandleForceDead(msg);
			}
		}

		private void OnNetMessage(GS2U_AttackSpeed msg)
		{
			Character ch = Find<Character>(msg.m_code);
			if (ch != null && ch.props != null)
			{
				// Stores attack speed as a battle prop on any character found by code.
				ch.props.SetBattleProp(AllBattleProp.Attackspeed, msg.m_speed);
			}
		}

		private void OnNetMessage(GS2U_Dead msg)                       // 角色 死亡 的消息受理
		{
			// The killer name is localized in place before the message is passed to the
			// character's own death handling.
			msg.m_killerName = ServerStrings.Localize(msg.m_killerName);

			Character ch = Find<Character>(msg.m_deadActorCode);

			if(ch != null)
			{
				ch.OnHandleDeadMessage(msg);
			}
		}

		private void OnNetMessage(GS2U_BroadcastPlayerRevive msg)  // 有其它玩家复活广播发送
		{
			if (msg != null)
			{
				if (this.entities != null)
				{
					Player player = this.Find<Player>(msg.m_code);
					if (player != null)
					{
						// lifeIndex is advanced before anything else; dead caches record it.
						player.IncreaseLifeIndex();

						if (player.fsm != null)
						{
							player.fsm.TransTo((uint)EntityState.Idle);
							// Update(0) applies the Idle transition immediately instead of waiting
							// for the next frame.
							player.fsm.Update(0);
						}

						if (player.props != null)
						{
							// The broadcast percent is stored and a fixed 200 is emitted instead
							// of a delta. The player is then snapped to ground at the message
							// position.
							player.props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)msg.m_hpPC);
							player.props.EmitHpPerMesg(200);
						}

						if (player.transform != null)
						{
							player.RayCastToGroundXOZ(new Vector2(msg.m_x, msg.m_y));
						}

						Game.Sig.player.emit_PlayerRevived.Invoke(player);
					}
				}
			}
		}

		private void OnNetMessage(GS2U_PlayerRevive msg)
		{
			// Revives the local player. It turns off the gray screen, clears the controller's
			// actions and blackboard, forces Idle, and restores HP, Sp and the hatred list from
			// the message. It then snaps to ground, raises the revived signal and closes the death
			// box.
			LocalPlayer localPlayer = GetLocalPlayer();
			if (localPlayer != null)
			{
				Player player = localPlayer;
				if (player != null)
				{
					player.IncreaseLifeIndex();

					// reset the screen gray
					gfxController.EnableGrayScreen(false);

					// reset fsm
					PlayerController pc = player.actionCmdController as PlayerController;
					if(pc != null)
					{
						pc.StopAction();
						pc.Clear();
						pc.blackboard.EraseAll();
					}

					if (player.fsm != null)
					{
						player.fsm.TransTo((uint)EntityState.Idle);
						player.fsm.Update(0);
					}

					// props
					if (player.props != null)
					{
						// Maxhp is written before HP, and int.MaxValue is emitted rather than a
						// delta.
						player.props.SetBattleProp(AllBattleProp.Maxhp, msg.m_maxHp);
						player.props.SetBaseProp(RolebaseAttribute.Hp, (int)msg.m_curHp);
						player.props.EmitHpMesg(int.MaxValue);

						// Sp is taken from the message's current power field.
						player.props.SetBaseProp(RolebaseAttribute.Sp, (int)msg.m_curPower);	// sp

						player.props.ClearTopHatredObject();
					}

					if (player.transform != null)
					{
						player.RayCastToGroundXOZ(new Vector2(msg.m_x, msg.m_y));
					}

					Game.Sig.player.emit_PlayerRevived.Invoke(player);

					Singleton<MessageBoxManager>.Instance.CloseDeadBox();
				}
			}
		}


		private void HackEntitesBeforeEnterPlanes(Database.Mapsetting newMapInfo)
		{
			// Runs as the reload callback when entering an instance. Every non-local carrier gets
			// its dead response, and every other non-local entity is removed by code. The local
			// player stays.
			var ls = this.entities.GetAll();
			if (ls.Count > 0)
			{
				for (int i = 0; i < ls.Count; i++)
				{
					PelroTo.Entity et = ls[i];
					if (!et.IsLocal())
					{
						if (typeof(Carrier).IsInstanceOfType(et))
						{
							Character ct = et as Character;
							if (ct != null)
							{
								ct.OnDeadResponse();
							}
						}
						else
						{
							entities.Remove(et.code);
						}
					}
				}
			}
		}

		private void HackEntitesBeforeExitPlanes(Database.Mapsetting newMapInfo)
		{
			// Exit counterpart of the enter callback, with the same pruning of non-local entities.
			var ls = this.entities.GetAll();

			if (ls.Count > 0)
			{
				for (int i = 0; i < ls.Count; i++)
				{
					PelroTo.Entity et = ls[i];
					if (!et.IsLocal())
					{
						if (typeof(Carrier).IsInstanceOfType(et))
						{
							Character ct = et as Character;
							ct.OnDeadResponse();
						}
						else
						{
							entities.Remove(et.code);
						}
					}
				}
			}
		}

		/// <summary>
		/// 进入或离开副本场景
		/// </summary>
		private bool OnEnterOrExitPlanes(Database.Mapsetting mapInfo, float x, float z)
		{

			// The map type picks which pruning callback Reload receives, and only instance maps
			// raise the enter-instance signal.
			bool isPlanesInstance = (mapInfo.GetMapType() == Database.TMapType.Instance);

			System.Action hackEntitiesAction = null;

			if (isPlanesInstance)
			{
				hackEntitiesAction = () =>
				{
					this.HackEntitesBeforeEnterPlanes(mapInfo);
				};

				Game.Sig.mission.emit_EnterPlanesInstance.Invoke();
			}
			else
			{
				hackEntitiesAction = () =>
				{
					this.HackEntitesBeforeExitPlanes(mapInfo);
				};
			}
			// Pending deferred removals are flushed through the disappear handler before the
			// reload.
			m_defferRemoveCache.ClearAll(PostHandle_GS2U_BroadcastDisapear);

			// Everything after this depends on Reload reporting that navigation happened;
			// otherwise the method just returns false.
			bool bNavigate = this.Reload(
				mapInfo.id,
				mapInfo.name,
				mapInfo.GetLevelName(),
				hackEntitiesAction,
				mapInfo.GetPathGridSuffix(),
				mapInfo.GetMapInfoSuffix()
				);

			if (bNavigate)
			{
				if (!isPlanesInstance)
				{
					CopyProcessPanel.Close();
					MissionManager.Instance.MissUI.ClosePlanesEffect();
					// Leaving an instance closes its progress panel and effect, and erases the
					// local controller's blackboard.
					PlayerController pc = this.GetLocalPlayerController() as PlayerController;
					PelnoTra.PlayerBT.Blackboard bb = pc.blackboard;
					bb.EraseAll();
				}
				else
				{
					// A pending request for immediate combat starts auto attack once through the
					// main panel's control pad, then clears the flag.
					if (MissionManager.Instance.NeedCombatImmediately)
					{
						MainPanel mainPanel = Singleton<Common.UIManager>.Instance.FindUISceneByType<MainPanel>();
						ControlPadPanel controlSkill = (mainPanel == null ? null : mainPanel.m_controlSkill);
						if (controlSkill != null)
							controlSkill.BeginAutoAttack();
						MissionManager.Instance.NeedCombatImmediately = false;
					}

					if (MissionManager.Instance.PlayCutsceneInPlanes(mapInfo))
					{
						// With a cutscene, the coroutine sends the dialogue-end message after
						// playback. Without one, the effect opens and the message is sent at once.
						Common.Root.coro.StartCoroutine(this.SyncMonsterInPlanes(x, z));
					}
					else
					{
						MissionManager.Instance.MissUI.OpenPlanesEffect();
						U2GS_PlotDialogueEnd cutSceneEnd = new U2GS_PlotDialogueEnd();
						Networker.Instance.SendMessage(cutSceneEnd);
					}
				}
			}

			return bNavigate;
		}

		/// <summary>
		/// 异步处理进入副本跳场景协议广播怪物，不阻塞view的outro流程
		/// </summary>
		private IEnumerator SyncMonsterInPlanes(float x, float z)
		{
			// Waits for the cutscene to load for up to 30 seconds, then plays it for up to 60,
			// checking at the end of each frame. A timeout is logged and the flow goes on.
			// Afterwards it unloads the cutscene, tells the server the dialogue ended and
			// repositions the local player.
			USCutscene cs = Common.UniSingleton<USCutscene>.Instance;

			float startTime = Time.time;

			while (cs.isLoading)
			{
				if (Time.time - startTime > 30.0f)
				{
					ULogFile.sharedInstance.LogError<string>("Load Cutscene {0} overtime!", cs.sourceFileName);
					break;
				}

				yield return new WaitForEndOfFrame();
			}

			MissionManager.Instance.MissUI.OpenPlanesEffect();
			cs.PlayToEnd();

			startTime = Time.time;

			while (cs.isPlaying)
			{
				if (Time.time - startTime > 60.0f)
				{
					ULogFile.sharedInstance.LogError<string>("Play Cutscene {0} overtime!", cs.sourceFileName);
					break;
				}

				yield return new WaitForEndOfFrame();
			}

			cs.Unload();

			U2GS_PlotDialogueEnd cutSceneEnd = new U2GS_PlotDialogueEnd();
			Networker.Instance.SendMessage(cutSceneEnd);

			LocalPlayer lp = GetLocalPlayer();
			if(lp != null && lp.transform != null)
			{
				Vector2 tar = new Vector2(x, z);
				Vector2 diff = lp.position2d - tar;
				// A squared distance above 16 means more than 4 units away. A player at (0,0) with
				// target (3,3) has 18 and is snapped; at (2,2) it has 8 and stays.
				if(diff.sqrMagnitude > 16.0f)
				{
					lp.RayCastToGroundXOZ(new Vector2(x, z));
				}
				
				this.SetCameraTarget(GetLocalPlayer());
			}
		}

		private void OnChangeMap(Database.Mapsetting mapInfo, float x, float z)
		{
			LocalPlayer local = this.GetLocalPlayer();
			if(local != null)
			{
				PlayerController pc = local.actionCmdController as PlayerController;
				if(pc != null)
				{
					if(pc.blackboard != null)
					{
						PelnoTra.PlayerBT.Blackboard bb = pc.blackboard;
						// Combat entries are erased on every map change. Auto attack is then
						// written for city maps and erased for all others.
						bb.EraseCombat();

						if(mapInfo.GetMapType() == TMapType.City)
						{
							bb.Write_AutoAttack();
						}
						else
						{
							bb.Erase_AutoAttack();
						}
					}
					pc.Clear();
				}

				if(local.skillCache != null)
				{
					// The local skill cache is marked for clearing and the pet skill cache is
					// cleared with it.
					local.skillCache.MarkToClear();
					local.ClearPetSkillCache();
				}
			}

			ULogFile.sharedInstance.Log(string.Format("NetChangeMap response received: => map:{0} to x = {1}, y = {2}", mapInfo.name, x, z));

			Common.Global.OffLineMode = false;

			SceneLoadingState.LoadingArgs arg = new SceneLoadingState.LoadingArgs();
			arg.mapSetting = mapInfo;
			arg.x = x;
			arg.z = z;
			// City maps close the copy panel; any other map type closes the copy progress panel.
			if (mapInfo.GetMapType() == Database.TMapType.City)
				CopyPanel.Close();
			else
				CopyProcessPanel.Close();

			// Net message handlers are closed only when the tick scene accepts the move to
			// SceneLoading.
			if(GameSceneManager.sharedInstance.GetCurrentTickScene().ChangeToState<GameStateId>(GameStateId.SceneLoading, arg, Common.GameManager.ReservedAction.PopState))
			{
				this.CloseAllNetMessageHandlers();
			}

			NewNpcDialoguePanel npcPanel = Singleton<SinglePanelMgr>.Instance.GetNewNpcDialoguePanel();
			if (npcPanel != null)
			{
				npcPanel.OnClosePanel(null);
			}
		}

		public void FreezeLocalPlayer(float period = 3.0f)
		{
			// period defaults to 3 seconds; NetChangeMap passes float.MaxValue.
			LocalPlayer localPlayer = GetLocalPlayer();
			if (localPlayer != null)
			{
				localPlayer.ClearCurrentSelection();
			}

			PlayerController controller = this.GetLocalPlayerController() as PlayerController;
			if (controller != null)
			{
				// Order matters: planned actions and queued net messages are cleared before
				// forcing Idle, then input is frozen and Update(0) applies the state this frame.
				controller.blackboard.EraseAll();
				controller.host.netMsgCache.ClearAll();
				controller.host.fsm.TransTo((int)EntityState.Idle);
				controller.Clear();
				controller.GetCmd().Reset();
				controller.FreezeInput(period);

				controller.host.Update(0);
			}
		}

		public void FreezeLocalPet(Pet pet)
		{
			// Pet version of the player freeze. Only local pets with a blackboard and controller
			// are reset, and unlike the player their input is not frozen.
			if (pet != null)
			{
				if (pet.IsLocal() && pet.blackboard != null)
				{
					var controller = pet.blackboard.controller;

					if(controller != null)
					{
						pet.blackboard.EraseAll();
						pet.netMsgCache.ClearAll();
						pet.fsm.TransTo((int)EntityState.Idle);
						controller.Clear();
						controller.GetCmd().Reset();

						pet.Update(0);
					}
				}
			}
		}

		/// <summary>
		/// !!! This function will cross to network thread
		/// </summary>
		private void NetChangeMap(Database.Mapsetting mapInfo, string wayPointName)
		{
			// Sends the change-map request with the map id and waypoint name, and flushes the
			// networker. It then raises the request signal and freezes the local player with a
			// period of float.MaxValue.
			ULogFile.sharedInstance.Log(string.Format("Request C2S_ChangeMap => map:{0}, id:{1}", mapInfo.name, mapInfo.id));

			C2S_ChangeMap req = new C2S_ChangeMap();
			req.m_mapId = (uint)mapInfo.id;
			req.m_waypointName = wayPointName;
			Networker.Instance.SendMessage(req);
			Networker.Instance.Reflush();

			Sig.scene.emit_RequestChangeMap.Invoke(mapInfo.name);
			FreezeLocalPlayer(float.MaxValue);
		}
		#endregion
	}
}

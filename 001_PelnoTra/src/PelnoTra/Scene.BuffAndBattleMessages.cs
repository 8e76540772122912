/*
 * Handles server-to-client messages for the scene: buffs and damage, movement, maps, mounts, chat,
 * PK mode, dungeon progress, items, trade, ranks, arena and turn-based battles. Most handlers
 * resolve the target entity from the message's code with Find<T> or entities.Find and then update
 * its props, buff cache or actions; the rest forward the message to a manager, a panel or a
 * Game.Sig signal. Entity removal takes two steps: OnNetMessage(GS2U_BroadcastDisapear) hides the
 * entities and queues the message in m_defferRemoveCache, and PostHandle_GS2U_BroadcastDisapear
 * later removes them. Turn-based results are only accepted after GS2U_TrunBattleInitList has
 * initialized m_turnbasedmultiplayerController, and GS2U_CrossStep changes the
 * Client.gameLogicEnum value that GS2U_PlayerInitEnd reads.
 */
using System;
using UnityEngine;
using PelroTo;
using Common;
using CommonHelper = Common.CommonHelper;
using Network.Messages;
using Database;
using System.Collections.Generic;
using MapElement;
using DayNightSwitch;
using Game;
using PlatformHelper;
using Locale;

namespace PelnoTra
{
	public partial class Scene : BaseScene
	{
		/// <summary>
		/// Applies a buff change to the character named by m_code. Flag 0 builds a BuffInfo from
		/// the message and adds it to the character's buffCache, flag 1 removes the buff and flag 2
		/// updates it in place. Any other flag does nothing. When the character is not in the
		/// scene, a warning is logged under the "BuffBug" tag and the message is dropped.
		/// </summary>
		private void OnNetMessage(GS2U_BuffInfo msg)
		{
			Character charater = Find<Character>(msg.m_code);
			if(charater != null) {
				if (msg.m_flag == 0) {
					BuffInfo buffInfo = new BuffInfo();
					buffInfo.m_uid = msg.m_buffUID;
					buffInfo.m_id = (int)msg.m_buffID;
					buffInfo.m_skillID = msg.m_skillID;
					buffInfo.m_level = msg.m_level;
					buffInfo.m_serial = msg.m_serial;
					charater.buffCache.EnCache(buffInfo);
				}
				else if(msg.m_flag == 1) {
					charater.buffCache.DeCache(msg);
				}
				else if(msg.m_flag == 2) {
					charater.buffCache.UpdateBuff(msg);
				}
 			}
			else {
				Common.ULogFile.sharedInstance.LogWarningEx(@"BuffBug", @"GS2U_BuffInfo 对应的角色不存在 code = {0} buffUID = {1} buffID = {2} type = {3}", msg.m_code, msg.m_buffUID, msg.m_buffID, msg.m_flag);
			}
		}

		/// <summary>
		/// Applies damage-over-time from a buff. ReCorrectHpChange splits the raw damage into two
		/// values: the HP number to display and the corrected HP to store, which becomes the
		/// character's Hp.
		/// </summary>
		private void OnNetMessage(GS2U_BuffHurt msg)
        {
			Character charater = Find<Character>(msg.m_code);
			if (charater != null)
			{
				BuffHurtData buffHurtInfo = new BuffHurtData();
				buffHurtInfo.m_buffUID = msg.m_buffUID;
				buffHurtInfo.m_buffID = msg.m_buffID;
				buffHurtInfo.m_value = msg.m_damageHp;
				buffHurtInfo.m_hpPerent = msg.m_hp_per;
				int tmpHp;
				int performanceHp;
				charater.props.ReCorrectHpChange(msg.m_damageHp, out performanceHp, out tmpHp);
				buffHurtInfo.m_hpPerformance = performanceHp;
				charater.props.SetBaseProp(RolebaseAttribute.Hp, tmpHp);
				var m_per = charater.props.GetBaseProp<int>(RolebaseAttribute.HpPerecnt);
				buffHurtInfo.m_disHpPer = msg.m_hp_per - m_per;
				charater.props.SetBaseProp(RolebaseAttribute.HpPerecnt, (int)msg.m_hp_per);
				// The finished BuffHurtData carries the display value and the percent delta to the
				// character's own buff-result handling.
				charater.OnHandleBuffResult(buffHurtInfo);
			}
			else
			{
				Common.ULogFile.sharedInstance.LogWarningEx(@"BuffBug", @"GS2U_BuffHurt 对应的角色不存在 code = {0} buffUID = {1} buffID = {2}", msg.m_code, msg.m_buffUID, msg.m_buffID);
			}
		}

		/// <summary>
		/// Only pets react. The pet is moved to the server position, then its HP and HP-percent
		/// messages are re-emitted with these fixed arguments.
		/// </summary>
		private void OnNetMessage(GS2U_ShiftTo msg)
		{
			Pet pet = Find<Pet>(msg.m_code);
			if(pet != null)
			{
				pet.SetShiftPos(msg.m_posX, msg.m_posY);
				pet.props.EmitHpMesg(int.MaxValue);
				pet.props.EmitHpPerMesg(200);
			}
		}

		/// <summary>
		/// The code is looked up as a monster first and as a pet only if that fails. Monsters get
		/// both move status and speed, while pets get only the speed.
		/// </summary>
		private void OnNetMessage(GS2U_MonsterSpeed msg)
		{
			Monster monster = Find<Monster>(msg.m_code);
			if (monster != null)
			{
				monster.SyncMoveSpeedStatus(msg.m_moveStatus, msg.m_speed);
			}
			else
            {
				Pet pet = Find<Pet>(msg.m_code);
				if (pet != null)
				{
					pet.ChangeMoveSpeed(msg.m_speed);
				}
			}
		}

		/// <summary>
		/// Switches maps. If either the current map (from mapId) or the target map has no
		/// Mapsetting, the handler returns before any panel, signal or loading-state change.
		/// </summary>
		private void OnNetMessage(Any_ChangeMap msg)
		{
			ULogFile.sharedInstance.Log("Any_ChangeMap:" + Time.frameCount);

			Mapsetting m_holdingMap = Mapsetting.Get(mapId);
			Mapsetting changeMap = Mapsetting.Get((int)msg.m_mapId);
			if (m_holdingMap == null || changeMap == null)
				return;

			// Receives the current and target maps as they were resolved before the change calls
			// below.
			Daily.DailyManager.Instance.OpenOrCloseTemporaryPanel(m_holdingMap, changeMap);

			if (changeMap != null)
			{
				// A move between two non-plane maps is a plain map change. When either side is a
				// plane map, the plane enter/exit path is tried first, and OnChangeMap runs only
				// if that path returns false.
				if (changeMap.GetMapType() != TMapType.MapType_Plane && m_holdingMap.GetMapType() != TMapType.MapType_Plane)
				{
					OnChangeMap(changeMap, msg.m_x, msg.m_y);
				}
				else if (!OnEnterOrExitPlanes(changeMap, msg.m_x, msg.m_y))
				{
					OnChangeMap(changeMap, msg.m_x, msg.m_y);
				}
				// These run after either change path: the ChangeMap signal, the first-time-to-map
				// record, and the day/night change flag.
				Game.Sig.scene.emit_ChangeMap(changeMap);
				if (msg != null)
				{
					SceneLoadingState.SetfirstTimeToMap(this, (int)msg.m_mapId);
				}
				DayNightManager.Instance.IsChangeMap = true;
			}
		}

		private void OnNetMessage(GS2U_InvateEnterCopyMap msg)
		{
			EnterCopyMapPrompt(msg.m_copyMapID);
		}

		/// <summary>
		/// Shows a team invite for the arena. Both buttons send U2GS_AddArenaTeamMemberAck with the
		/// inviter's m_roleID, which the delegates capture from msg: confirm sends result 1 and
		/// cancel sends result 0.
		/// </summary>
		private void OnNetMessage(GS2U_AddArenaTeamMemberRequest msg)
		{
			if (msg == null)
			{
				return;
			}
			ButtonInformation buttonConfirm = new ButtonInformation();
			ButtonInformation buttonCancel = new ButtonInformation();
			buttonConfirm.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
			buttonConfirm.buttonDelegate = delegate (GameObject go)
			{
				U2GS_AddArenaTeamMemberAck revMsg = new U2GS_AddArenaTeamMemberAck();
				revMsg.m_roleID = msg.m_roleID;
				revMsg.m_result = 1;
				Network.Networker.Instance.SendMessage(revMsg);
			};

			buttonCancel.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
			buttonCancel.buttonDelegate = delegate (GameObject go)
			{
				U2GS_AddArenaTeamMemberAck revMsg = new U2GS_AddArenaTeamMemberAck();
				revMsg.m_roleID = msg.m_roleID;
				revMsg.m_result = 0;
				Network.Networker.Instance.SendMessage(revMsg);
			};
			string result = string.Format(TextManager.GetText_S(TextDef.ArenaSPvP_TeamInvite), msg.m_name);
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.TeamInvite, result, buttonConfirm, buttonCancel,0, MsgPriority.Low);
		}

		/// <summary>
		/// Announces a dungeon reset using the map's show_name, with an empty string if the name is
		/// null. An unknown copy map id is ignored.
		/// </summary>
		private void OnNetMessage(GS2U_ResetCopyMap msg)
		{
			Mapsetting changeMap = Mapsetting.Get((int)msg.m_copyMapID);
			if (changeMap == null)
			{
				return;
			}
			string val = Singleton<TextManager>.Instance.GetText(TextDef.CopyMapTriggerTake);
			val = string.Format(val, changeMap.show_name ?? string.Empty);
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, val,null,null,0,MsgPriority.Low);
		}

		/// <summary>
		/// Passes the hate target code and operation to the character's hatred list. It is skipped
		/// if the entity container, the character or its props are missing.
		/// </summary>
		private void OnNetMessage(GS2U_HateInfo msg)
		{
			if (msg != null && entities != null)
			{
				Character charater = Find<Character>(msg.m_code) as Character;
				if (charater != null && charater.props != null)
				{
					charater.props.OperatorHatredList(msg.m_hateCode, msg.m_opreate);
				}
			}
		}

		//乘骑
		void OnNetMessage(GS2U_OnMountPetAck msg)
		{
			if (entities == null)
			{
				return;
			}
			// Before mounting the local player, any running auto-attack is stopped and a prompt is
			// shown, so auto-attack does not keep running while mounted.
			Player player = Find<Player>(msg.m_ownerCode);
			if (player != null)
			{
				if(player.IsLocal())
				{
					PlayerController controller = player.actionCmdController as PlayerController;
					if (controller != null && controller.blackboard != null && controller.blackboard.autoAttack)
					{
						Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TextManager.GetText_S(TextDef.Battle_Message_4) + TextManager.GetText_S(TextDef.Habitus_name_6), null, null, 0, MsgPriority.Low);
						controller.blackboard.Erase_AutoAttack();
					}
				}

				player.MountPetUp(msg.m_petId);
			}

			// The pet is handled on its own, so it still reacts even when the owner is not in the
			// scene.
			Pet pet = Find<Pet>(msg.m_petCode);
			if (pet != null)
            {
				pet.HandleForMountUp();
			}
		}
        //下坐骑
        void OnNetMessage(GS2U_OffMountPetAck msg)
		{
			if (entities == null)
			{
				return;
			}
			// The "as Player" cast turns a non-player entity with this code into null, so it is
			// ignored.
			Player player = entities.Find(msg.m_code) as Player;
			if (player != null && player.props != null)
			{
				// MountModelID is cleared before MountDown, which then places the player at the
				// server's x and y.
				player.props.SetBaseProp(RolebaseAttribute.MountModelID, 0);
				player.MountDown(msg.m_x, msg.m_y);
			}
		}

		/// <summary>
		/// Mount info and shape messages are all passed unchanged to MountDatas.datas.
		/// </summary>
		void OnNetMessage(GS2U_LookMountInfo msg)
		{
			MountDatas.datas.OnRecvMessage(msg);
		}

		void OnNetMessage(GS2U_MountShapeList msg)
		{
			MountDatas.datas.OnRecvMessage(msg);
		}

		void OnNetMessage(GS2U_NewMountShape msg)
		{
			MountDatas.datas.OnRecvMessage(msg);
		}

		void OnNetMessage(MountShapeShift msg)
		{
			MountDatas.datas.OnRecvMessage(msg);
		}

		/// <summary>
		/// First step of the disappear flow. Each listed non-local entity is dropped as the local
		/// player's skill target and its skin is hidden, but it stays in the container. The whole
		/// message is queued in m_defferRemoveCache, and PostHandle_GS2U_BroadcastDisapear removes
		/// the entities later.
		/// </summary>
		void OnNetMessage(GS2U_BroadcastDisapear msg)
		{
			if (msg.m_code == null || entities == null)
				return;

			LocalPlayer localPlayer = GetLocalPlayer();
			for (int i = 0; i < msg.m_code.Count; i++)
			{
				Entity _entity = entities.Find(msg.m_code[i]);
				if (_entity != null && !_entity.IsLocal())
				{
					if (localPlayer != null && localPlayer.skills != null)
					{
						localPlayer.skills.TargetDisapper(msg.m_code[i]);
					}
					_entity.ActiveSkin(false);
				}
			}
			m_defferRemoveCache.EnCache(msg);
		}

		/// <summary>
		/// Looks up a character of type T by code and queues msg in its netMsgCache, tagged with
		/// the character's lifeIndex. An unknown code, or an entity of another type, drops the
		/// message.
		/// </summary>
		private void CacheMessage_PreFrame<T>(ulong code, BaseMessage msg) where T : Character
		{
			T user = Find<T>(code);
			if (user != null)
			{
				user.netMsgCache.PreFrameCache(msg, user.lifeIndex);
			}
		}

		/// <summary>
		/// Same queuing as the generic overload, for callers that already hold the character. A
		/// null user drops the message.
		/// </summary>
		private void CacheMessage_PreFrame(Character user, BaseMessage msg)
		{
			if (user != null)
			{
				user.netMsgCache.PreFrameCache(msg, user.lifeIndex);
			}
		}


		/// <summary>
		/// Second step of the disappear flow; it is static and gets the scene explicitly. Each code
		/// is checked again: an entity that is already gone, or that is the local player, is
		/// skipped. The rest have the skill target cleared again, are removed from the container,
		/// and fire the Disapear signal.
		/// </summary>
		private static void PostHandle_GS2U_BroadcastDisapear(Scene scene, GS2U_BroadcastDisapear msg)
		{
			if (scene == null || msg == null || msg.m_code == null || scene.entities == null)
				return;
			LocalPlayer localPlayer = scene.GetLocalPlayer();
			EntityContainer allEntities = scene.entities;
			for (int i = 0; i < msg.m_code.Count; i++)
			{
				Entity _entity = allEntities.Find(msg.m_code[i]);
				if (_entity != null && !_entity.IsLocal())
				{
					if (localPlayer != null && localPlayer.skills != null)
					{
						localPlayer.skills.TargetDisapper(msg.m_code[i]);
					}
					scene.entities.Remove(msg.m_code[i]);
					Game.Sig.scene.emit_Disapear(msg.m_code[i]);
				}
			}
		}

		void OnNetMessage(GS2U_TransferNewPos msg)
		{
			Entity _entity = entities == null ? null : entities.Find(msg.m_code);
			if (_entity != null) {
				// The message's x and y are passed as a Vector2 to RayCastToGroundXOZ, which
				// places the entity on the ground there.
				_entity.RayCastToGroundXOZ(new Vector2(msg.m_pos.m_x, msg.m_pos.m_y));
				
				// Only the local player is turned after the teleport. It faces along the nearest
				// waypoint's forward. Example: position (10,0,5) and forward (0,0,1) give a look
				// point of (10,0,6). A zero forward makes it face the camera instead.
				if (_entity == GetLocalPlayer())
				{
					LocalPlayer _result = _entity as LocalPlayer;
					if (_result != null)
					{
						Vector3 _localPos = _result.position;
						WayPointNode _nearestPoint = GetNearestWayPoint(ref _localPos);
						if (_nearestPoint != null)
						{
							if (_nearestPoint.forward != Vector3.zero)
							{
								Vector3 _lookPos = _localPos + _nearestPoint.forward;
								_result.LookAtPosition(_lookPos, false);
							}
							else
							{
								_result.LookAtPosition(camera.transform.position , false);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Chat messages are dropped when the main panel or its chat panel is not open.
		/// </summary>
		void OnNetMessage(GS2U_Chatinfo msg)
		{
			MainPanel _mainpannel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
			ChatPanel _passivityChatPanel = _mainpannel == null ? null : _mainpannel.m_chatPanel;
			if (_passivityChatPanel != null)
			{
				// Only guild, world and map channel text goes through ServerStrings.Localize, and
				// the result replaces m_content in the message itself before display.
				if (msg.m_channel == (int)ChatChannel.GUILD
				    || msg.m_channel == (int)ChatChannel.WORLD
				    || msg.m_channel == (int)ChatChannel.MAP)
				{
					msg.m_content = ServerStrings.Localize(msg.m_content);
				}
				_passivityChatPanel.ShowMessage(msg);
			}
		}

		/// <summary>
		/// Voice chat replies and errors are forwarded to the chat panel only while it exists.
		/// </summary>
		void OnNetMessage(GS2U_RespChatVoice msg)
		{
			MainPanel _mainpannel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
			ChatPanel _passivityChatPanel = _mainpannel == null ? null : _mainpannel.m_chatPanel;
			if (_passivityChatPanel != null)
			{
				_passivityChatPanel.OnNetMessage(msg);
			}
		}

		void OnNetMessage(GS2U_RespChatVoiceError msg)
		{
			MainPanel _mainpannel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
			ChatPanel _passivityChatPanel = _mainpannel == null ? null : _mainpannel.m_chatPanel;
			if (_passivityChatPanel != null)
			{
				_passivityChatPanel.OnNetMessage(msg);
			}
		}

		/// <summary>
		/// Applies a PK mode change.
		/// </summary>
		void OnNetMessage(GS2U_ResponseChangePKMode msg)
		{
			if (msg != null)
			{
				Character character = Find<Character>(msg.m_code);
				if (character != null && character.props != null)
				{
					if (character.IsLocalPlayer())
					{
						// For the local player, a mode of -1 is a refusal: the "operate
						// frequently" text is shown and the role panel is reset to the stored PK
						// mode. Any other value is stored.
						if (msg.m_pkMode == -1)
						{
							string text = TextManager.GetText_S(TextDef.Common_OperateFrequently);
							Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, text, null, null, 0, MsgPriority.Low);
							MainPanel mainpannel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
							if (mainpannel != null && mainpannel.m_roleAttribute != null)
							{
								mainpannel.m_roleAttribute.AdjustPKModeUIByFlag(CommonHelper.EntityHelps.GetLocalPlayerPKMode());
							}
						}
						else
						{
							character.props.SetBaseProp(RolebaseAttribute.PKMode, msg.m_pkMode);
						}
					}
					else
					{
						// Pets store any value, including -1. Remote players ignore -1. Other
						// character types are not updated.
						if (character is Pet)
						{
							character.props.SetBaseProp(RolebaseAttribute.PKMode, msg.m_pkMode);
						}
						else if (character is RemotePlayer)
						{
							if (msg.m_pkMode != -1)
							{
								character.props.SetBaseProp(RolebaseAttribute.PKMode, msg.m_pkMode);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Updates dungeon progress. When m_curSchedule goes past m_allSchedule on a USERDEFINED
		/// map, a UI effect is played on the UI camera, raised by 15% of the screen height (162
		/// pixels on a 1080-high screen). The progress panel gets every message either way.
		/// </summary>
		void OnNetMessage(GS2U_CopyMapProcess msg)
		{
			if (msg.m_curSchedule > msg.m_allSchedule)
			{
				Mapsetting mapSetting = Mapsetting.Get(mapId);

				if (mapSetting.subtype == (int)TMapSubType.USERDEFINED)
				{
					PelroTo.VFX.BindVFXContainer targetVfx = new PelroTo.VFX.BindVFXContainer();
					targetVfx.Bind(Singleton<UIManager>.Instance.camera.transform);
					targetVfx.Play("ui/g_15", true, null, null, LayerMask.NameToLayer("AresUI"), 1, 1, new Vector3(0, Screen.height * 0.15f, -20), true);
				}
			}

			CopyProcessPanel.ProcessChanged(msg);
		}

		void OnNetMessage(GS2U_UseItemResult msg)
		{
			try
			{
				if (msg != null)
				{
					Item itemSetting = Item.Get((int)msg.m_itemID);
					if (itemSetting != null)
					{
						string text = itemSetting.txt;
						// The item's configured text is formatted or replaced according to its use
						// type.
						switch ((ItemUseType)itemSetting.useType)
						{
							case ItemUseType.ItemUse_ReduceKillValue:
								// The text gets useParam1 times the quantity used; for example,
								// useParam1 5 and 3 items give 15.
								text = string.Format(text, itemSetting.useParam1 * msg.m_itemNum);
								break;
							case ItemUseType.ItemUse_ModifyRoleName:
								//修改名字重启
								MainMenuPanel.QuitToStartGame(Locale.TextManager.GetText_S(TextDef.Common_PlayerName_Change));
								return;
							case ItemUseType.ItemUse_HPMP:
								{
									// Healing items show m_result as a combat number on the local
									// player; the item text is still shown afterwards.
									List<int> totalHps = new List<int>();
									totalHps.Add(msg.m_result);
									HUDPlayer.SetCombatMsg_AttackResult(null, GetLocalPlayer(), null, totalHps, 0, -1);
								}
								break;
						}
						if (!string.IsNullOrEmpty(text))
						{
							Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, text , null, null, 0, MsgPriority.Low);
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Trade list, info and operation results are re-emitted on Game.Sig.trade; null messages
		/// are dropped.
		/// </summary>
		void OnNetMessage(GS2U_QueryTrade msg)
		{
			if (msg == null)
				return;

			Game.Sig.trade.emit_QueryTradeList(msg);
		}

		void OnNetMessage(GS2U_QueryTradeInfo msg)
		{
			if (msg == null) return;
			Game.Sig.trade.emit_QueryTradeInfo(msg);
		}

		void OnNetMessage(GS2U_OpTradeResult msg)
		{
			if (msg == null) return;
			Game.Sig.trade.emit_OpTradeResult(msg);
		}

		void OnNetMessage(GS2U_DashTo msg)
		{
			if (msg != null)
			{
				Character character = Find<Character>(msg.m_code);
				if (character != null)
				{
					// Dashes are only played for non-local characters; a message for the local
					// character is ignored.
					if (!character.IsLocal())
					{
						character.Action_Dash(new Vector2(msg.m_posX, msg.m_posY));
					}
				}
			}
		}

		void OnNetMessage(GS2U_DeadToTeam msg)
		{
			// The killer name is localized in the message itself before the signal is emitted.
			msg.m_killerName = ServerStrings.Localize(msg.m_killerName);
			Game.Sig.player.emit_PlayerDead_NoEntity(msg);
		}

		void OnNetMessage(GS2U_BroadcastTeamRevive msg)
		{
			Game.Sig.player.emit_PlayerRevived_NoEntity(msg);
		}

		void OnNetMessage(GS2U_LoadFriendInfoList msg)
		{
			Singleton<FriendsManager>.Instance.OnFriendsList_Load(msg);
		}

		void OnNetMessage(GS2U_TeamInfo msg)
		{
			Singleton<TeamManager>.Instance.OnRecv_TeamMemberInfo(msg);
		}

		void OnNetMessage(GS2U_CopyMapResult msg)
		{
			// Dungeon result and sweep panels get their data only when the panel is found.
			CopyResultPanel panel = Game.GlobalUI.sharedInstance.Get<CopyResultPanel>();
			if (panel != null)
			{
				panel.SetCopyResult(msg);
			}
		}

		void OnNetMessage(GS2U_RequestAutoDealAck msg)
		{
			CopyClearPanel panel = Game.GlobalUI.sharedInstance.TryGet<CopyClearPanel>();
			if (panel != null)
			{
				panel.SetSweepResult(msg);
			}
		}

		void OnNetMessage(GS2U_CopyMapStatHurtList msg)
		{
			CopyResultPanel panel = Game.GlobalUI.sharedInstance.TryGet<CopyResultPanel>();
			if (panel != null)
			{
				panel.SetPlayerHurt(msg);
			}
		}

		/// <summary>
		/// Applies every blocker change in the list in order.
		/// </summary>
		void OnNetMessage(GS2U_BlockStatusChange msg)
		{
			if (msg != null)
			{
				if (msg.m_changes != null)
				{
					for (int i = 0; i < msg.m_changes.Count; i++)
					{
						GS2UBlockStatusChange(msg.m_changes[i]);
					}
				}

			}
		}

		/// <summary>
		/// Finds a dynamic blocker by name. Status 0 closes it, status 1 opens it, and any other
		/// status or an unknown name does nothing.
		/// </summary>
		private void GS2UBlockStatusChange(BlockStatusChange msg)
		{
			MapElement.DynamicBlocker _blocker = FindDynamicBlockerByName(msg.m_blockName);
			if (_blocker != null)
			{
				bool _changeResult = false;
				if (msg.m_blockStatus == 0)//关闭障碍物
				{
					_changeResult = _blocker.Close();
				}
				else if (msg.m_blockStatus == 1)//打开障碍物
				{
					_changeResult = _blocker.Open();
				}
			}
		}

		void OnNetMessage(GS2U_RequestTargetCopyMapScore msg)
		{
			// The high score is saved with the current Time.time before the change signal is
			// emitted.
			Copy.SetCopyHightScore((int)msg.m_targetCopyMapID, (int)msg.m_highestScore, Time.time);
			Game.Sig.Copy.emit_HightestScoreChanged((int)msg.m_targetCopyMapID, (int)msg.m_highestScore);
		}

		void OnNetMessage(GS2U_SendRank msg)
		{
			RankPanel.SetRankInfo(msg);
		}

		void OnNetMessage(GS2U_SendPropList msg)
		{
			// The same property list goes to both the rank panel and the partner equipment logic.
			RankPanel.SetRankProp(msg);
			Singleton<PanelLogicManager>.Instance.partnerLogic.OnRecv_PartnerEquip(msg);
		}

		void OnNetMessage(GS2U_RefreshRank msg)
		{
			RankPanel.Refresh(msg.m_type);
		}

		void OnNetMessage(GS2U_PlayerPhys msg)
		{
			LocalPlayer _localPlayer = GetLocalPlayer();
			if (_localPlayer != null && _localPlayer.props != null)
			{
				// The physique value from the server becomes the local player's CurEnergy.
				_localPlayer.props.SetBaseProp(RolebaseAttribute.CurEnergy, (int)msg.m_phys);
			}
		}

		void OnNetMessage(GS2U_returnFriendPos msg)
		{
			Transfer2Pos(msg.m_mapID, msg.m_x, msg.m_y);
		}

		void OnNetMessage(GS2U_RequestRechargeAck msg)
		{
			RechargeData.OnResponseRechargeAck(msg);
		}

		void OnNetMessage(GS2U_RequestRechargeHasGiftIDListAck msg)
		{
			RechargeData.OnRespRechargeHasGiftIDList(msg);
		}

		void OnNetMessage(GS2U_OwnTitleList msg)
		{
			TitleSystemPanel.OnRecvTitleInfoList(msg);
		}

		void OnNetMessage(GS2U_AddTitle msg)
		{
			TitleSystemPanel.OnRecvAddTitleInfo(msg);
		}

		void OnNetMessage(GS2U_DelTitle msg)
		{
			TitleSystemPanel.OnRecvDelTitleInfo(msg);
		}

		void OnNetMessage(GS2U_UseItemExpInDanResult iMsg)
		{
			MainPanel _mainpannel = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
			if (_mainpannel != null && _mainpannel.m_roleAttribute != null)
			{
				// The end time is counted on unscaledTime, so Time.timeScale does not change it.
				// Example: unscaledTime 100 and m_remainTime 1800 end at 1900.
				_mainpannel.m_roleAttribute.expBuffEndTime =
					Time.unscaledTime + iMsg.m_remainTime;
				_mainpannel.m_roleAttribute.expFactor =
					iMsg.m_expInDanType;
			}
		}

		void OnNetMessage(GS2U_MonthCardEndTips msg)
		{
			RechargeMonthCard.TipsEndTime(msg.m_remainDays);
		}

		private void OnNetMessage(GS2U_TalentInitAck msg)
		{
			LPersistentData.m_talentValue = msg;
		}

		#region ARENA

		private void OnNetMessage(GS2U_PrepareSec msg)
		{
			if (msg != null)
			{
				ArenaChallengingPanel.SetArenaChallengingPanelCountDown(msg.m_second);
			}
		}

		private void OnNetMessage(GS2U_BattleStartSec msg)
		{
			if(msg != null)
			{
				ArenaChallengingPanel.ForceToStartBattle(msg.m_second);
			}
		}

		#endregion

		/// <summary>
		/// Runs once the player's data is complete. It marks ForceChangePanel as initialized and
		/// reports the selected server and role data (id, name, career, level, diamonds, and force
		/// cast from ulong to int) to the platform and login modules.
		/// </summary>
		private void OnNetMessage(GS2U_PlayerInitEnd msg)
		{
			ForceChangePanel.m_init = true;
			LocalPlayer player = GetLocalPlayer();
			if (player != null && player.props != null)
			{
				GameSettingData.SubmitExtendData(player);

				PlatformHelper.MacInfoPlugin.OnEnterGame(Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.serverid, Singleton<LoginLogic>.Instance.loginInfo.selectedLSInfo.name, player.GetProp_RoleID(),
					player.GetProp_Name(), player.GetProp_Career().ToString(), player.GetProp_Level(), player.props.GetBaseProp<int>(RolebaseAttribute.Diamond),
					(int)player.props.GetBaseProp<ulong>(RolebaseAttribute.PriProp_PlayerForce));

				LoginModuleEx.OnEnterGameWithRole(player.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID), player.GetProp_Level(), (int)player.GetProp_Career());
			}
			//退出拉取推送
			if(Client.gameLogicEnum != Client.GameLogicEnum.CrossToLogin)
				PreferentialPushPanel.QueryPushPayData();
		}

		private void OnNetMessage(GS2U_GetRewardUpdateResource msg)
		{
			ResUpdateReward.OnRecvInfo(msg);
		}

		private void OnNetMessage(GS2U_GuildList msg)
		{
		}

		void OnNetMessage(GS2U_RequestChargeOrUseListAck msg)
		{
			RechargeActivityPanel.OnRecv(msg);
		}

		void OnNetMessage(GS2U_GetChargeOrUseGiftAck msg)
		{
			RechargeActivityPanel.OnRecv(msg);
		}
		void OnNetMessage(GS2U_IconLight msg)
		{
			RechargeActivityPanel.OnRecv(msg);
		}

		#region 回合服务器模拟战斗相关
		/// <summary>
		/// Starts a turn-based battle. The message is ignored when the list is empty or the
		/// controller is null; otherwise the controller is reset and set up for PetTurnBased.
		/// </summary>
		public void OnNetMessage(GS2U_TrunBattleInitList msg)
		{
			if (msg.m_il != null && msg.m_il.Count > 0 && m_turnbasedmultiplayerController != null)
			{
                if (m_turnbasedmultiplayerController != null)
                {
                    m_turnbasedmultiplayerController.Uninitialize();
                }

                m_turnbasedmultiplayerController.Initialize(this, (int)BattleLogicType.PetTurnBased);
				List<RoundBattleSequence> battleseqs = new List<RoundBattleSequence>();
				for (int i = 0; i < msg.m_il.Count; ++i)
				{
					TurnBattleInit one = msg.m_il[i];
                    Character character = null;
                    // Type 0 creates a player actor, 1 a pet actor and 2 a monster actor, with the
                    // numeric id also used as the name. Other types create nothing and add no
                    // sequence entry.
                    if (one.m_type == 0)
                    {
                        character = m_turnbasedmultiplayerController.CreateActor<PelnoTra.Cutscene.PlayerActor>(one.m_camp, one.m_pos, (uint)one.m_id, one.m_id.ToString());
                    }
                    else if (one.m_type == 1)
                    {
                        character = m_turnbasedmultiplayerController.CreateActor<PelnoTra.TurnBasedActor.PetActor>(one.m_camp, one.m_pos, (uint)one.m_id, one.m_id.ToString());
                    }
                    else if (one.m_type == 2)
                    {
                        character = m_turnbasedmultiplayerController.CreateActor<PelnoTra.TurnBasedActor.MonsterActor>(one.m_camp, one.m_pos, (uint)one.m_id, one.m_id.ToString());
                    }

                    if(character != null)
                    {
						// Max HP and current HP are set from the init data and then emitted, so
						// the HP display starts full for each actor.
						RolePropertyComponent _props = character.props;
                        if (_props != null)
                        {
							_props.SetBattleProp(AllBattleProp.Maxhp, one.m_hp);
							_props.SetBaseProp(RolebaseAttribute.Hp, (int)one.m_hp);
							_props.EmitHpMesg(Int32.MaxValue);
                        }
                        RoundBattleSequence seq = new RoundBattleSequence();
                        seq.code = character.code;
                        seq.initData = one;
                        battleseqs.Add(seq);
                    }
				}

				// The sequences keep the message's order and include only the actors that were
				// created.
				Game.Sig.PetRoundBattle.emit_PetBattleSequence(battleseqs);
			}
		}

		/// <summary>
		/// Round results are queued only after the init list has initialized the controller;
		/// earlier results are dropped.
		/// </summary>
		public void OnNetMessage(GS2U_TrunBattleResultList msg)
		{
			if (m_turnbasedmultiplayerController != null && m_turnbasedmultiplayerController.initialized)
			{
				m_turnbasedmultiplayerController.AddBattleMsg(msg.m_rl);
			}
		}
        //回合战斗协议第三部分 战斗阶段
        public void OnNetMessage(GS2U_ResponseBattleAck msg)
        {
			// Marks the current turn as finished once the battle is initialized.
			if (m_turnbasedmultiplayerController.initialized)
			{
				m_turnbasedmultiplayerController.thisTurnOver = true;
			}
		}
		#endregion
		
		#region 锦标战
		/// <summary>
		/// If the arena panel is open it shows the battle-end subpanel. If not, it resets the panel
		/// delegates and asks the server to leave the dungeon.
		/// </summary>
		public void OnNetMessage(GS2U_Ladder1v1BattleEnd msg)
		{
			if(msg != null)
			{
				ArenaChallengingPanel _panel = Singleton<UIManager>.Instance.FindUISceneByType<ArenaChallengingPanel>();
				if (_panel != null)
				{
					_panel.SetSubPanelBattleEndPanelShow(true, msg);
				}
				else
                {
					ArenaChallengingPanel.InitDelegate();
					U2GS_LeaveCopyMap _msg = new U2GS_LeaveCopyMap();
					Network.Networker.Instance.SendMessage(_msg);
				}
			}
		}
		#endregion
		
		private void OnNetMessage(GS2U_TipsString msg)
		{
			if(msg != null)
			{
				// Each tip type is shown in its own way: message box, chat system line, marquee,
				// loudspeaker channel or dialog. Unknown types are ignored.
				switch(msg.m_type)
				{
					case (int) TipsTypeDef.DEFAULT:
						Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, msg.m_tips, null, null, 0, MsgPriority.Low);
						break;

					case (int) TipsTypeDef.CHAT:
						ChatPanel.SystemMsg(msg.m_tips);
						break;

					case (int) TipsTypeDef.QUEUE:
						Singleton<SinglePanelMgr>.Instance.MarqueeShow(msg.m_tips, 1, false, 100f);
						break;

					case (int) TipsTypeDef.LaBa:
						ChatPanel.Message(ChatChannel.LABA, msg.m_tips);
						break;

					case (int) TipsTypeDef.MsgDialog:
						Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, msg.m_tips, null, null, 0, MsgPriority.Low);
						break;

					default:
						break;
				}
			}
		}

		/// <summary>
		/// Revive data is only kept for the local player's own death.
		/// </summary>
		private void OnNetMessage(GS2U_PlayerDead msg)
		{
			LocalPlayer player = GetLocalPlayer();
			if (player != null && player.code == msg.m_code)
				GameSettingData.Instance.playerReviveData = new GameSettingData.PlayerDeadAndReviveData(msg);
		}

		void OnNetMessage(GS2U_PushInfo msg)
		{

		}

		/// <summary>
		/// Step 1 marks the move to the cross server. Step 2 marks the return to login,
		/// uninitializes the active scene's entities and clears persisted data. Other indices are
		/// ignored.
		/// </summary>
		private void OnNetMessage(GS2U_CrossStep msg)
		{
			if(msg != null)
			{
				switch(msg.m_index)
				{
					case 1:
						Client.gameLogicEnum = Client.GameLogicEnum.LocalToCross;
						break;
					case 2:
						Client.gameLogicEnum = Client.GameLogicEnum.CrossToLogin;
						if(WorldState.activeScene != null && WorldState.activeScene.entities != null)
							WorldState.activeScene.entities.Uninitialize();
						LPersistentData.ClearData();
						break;
				}
			}
		}

		private void OnNetMessage(GS2U_BuyLimitedResult msg)
		{
		}

		private void OnNetMessage(GS2U_RequestForeverLimitIDAck msg)
		{
			PreferentialPushPanel.OnRecvPushPayData(msg);
		}


		/// <summary>
		/// Returns true for a message aimed at the local player while markToHackLocalPlayerMove is
		/// set, telling the caller to skip it; all other messages return false.
		/// </summary>
		bool SkipLocalPlayerMsg(ulong code, BaseMessage msg)
		{
			if (markToHackLocalPlayerMove && code == GetLocalPlayerCode())
			{
				string log = string.Format("these message {0}-{1} should not be received before MapEntered!", msg.GetType(), msg.GetId());
                return true;
			}
			return false;
		}
	}
}

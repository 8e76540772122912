/*
 * Routes the client's property signals to the UI. Battle and attribute changes of the local player
 * reach the character panel's attribute view, and a level change raises a level-up effect and
 * signal. A PK mode change updates the AI blackboard, the main panel and the HUD text colors.
 * EnterGameCreateMsg subscribes the handlers to Game.Sig.property and QuitGameDestoryMsg removes
 * the same set, so they belong in pairs. RequestChangePKMode sets a static flag and m_prePK, which
 * OnPKModeChanged reads when the server's change arrives.
 */
using UnityEngine;
using System;
using PelnoTra;
using Network;
using Common;
using CommonHelper = Common.CommonHelper;
using Common.CommonHelper;

class CharacterAttributePLogic
{
	/// <summary>
	/// Last level seen for the local player; 0 means none is known yet, so the first Level update
	/// after ClearData only records the value.
	/// </summary>
	private Int32 m_level = 0;
	/// <summary>
	/// Set by RequestChangePKMode and cleared once OnPKModeChanged shows its prompt, so a local PK
	/// change shows the prompt only after a request.
	/// </summary>
	public static bool m_showPKModeChangedMsg = false;

	public CharacterAttributePLogic()
	{
	}

	public void EnterGameCreateMsg()
	{
		// With Error as the previous mode, the first PK update cannot take the BeastMode-to-other
		// branch that clears the attack priority.
		m_prePK = PelnoTra.PKFlag.Error;

		Game.Sig.property.slot_AllBattlePropInit += OnInitBattle;
		Game.Sig.property.slot_BattleProp += OnChangeBattle;
		Game.Sig.property.slot_AttributeChange_int += OnAttributeChangeInt;
		// The int slot carries two handlers: OnPKModeChanged filters for PKMode itself and handles
		// remote players too.
		Game.Sig.property.slot_AttributeChange_int += OnPKModeChanged;
		Game.Sig.property.slot_AttributeChange_dou += OnAttributeChangeDou ;
		Game.Sig.property.slot_AttributeChange_str += OnAttributeChangeStr;
		Game.Sig.property.slot_AttributeChange_UInt64 += OnAttributeChangeUInt64;
	}

	public void EnterToLoginInitData()
	{
		ClearData();
	}

	public void BackToLoginClearData()
	{
		ClearData();
	}

	private void ClearData()
	{
		m_showPKModeChangedMsg = false;
		m_level = 0;
	}


	/// <summary>
	/// Removes exactly the handlers added on entry; a second EnterGameCreateMsg without this call
	/// would subscribe them twice and run each handler twice.
	/// </summary>
	public void QuitGameDestoryMsg()
	{
		Game.Sig.property.slot_AllBattlePropInit -= OnInitBattle;
		Game.Sig.property.slot_BattleProp -= OnChangeBattle;
		Game.Sig.property.slot_AttributeChange_int -= OnAttributeChangeInt;
		Game.Sig.property.slot_AttributeChange_int -= OnPKModeChanged;
		Game.Sig.property.slot_AttributeChange_dou -= OnAttributeChangeDou ;
		Game.Sig.property.slot_AttributeChange_str -= OnAttributeChangeStr;
		Game.Sig.property.slot_AttributeChange_UInt64 -= OnAttributeChangeUInt64;
	}

	public void OnInitBattle(Character character)
	{

	}

	/// <summary>
	/// Only the local player's changes are forwarded; if the character panel or its attribute view
	/// is not open, the change is dropped here.
	/// </summary>
	public void OnChangeBattle(Character character, AllBattleProp type, float value)
	{
		if (null != character)
		{
			if (character.IsLocalPlayer())
			{
				CharacterPanel c = Singleton<SinglePanelMgr>.Instance.GetCharacter();
				if (null != c)
				{
					if (null != c.attributePanel)
					{
						c.attributePanel.ReLoadData(type, value);
					}
				}
			}
		}
	}

	public void OnAttributeChangeInt(Character character, RolebaseAttribute type, int value, bool relativeValue)
	{
		if (character != null)
		{
			if (character.IsLocalPlayer())
			{
				if (type == RolebaseAttribute.Level) {
					Int32 newLv = value;
					// Example: m_level 0 and value 12 gives no effect and no signal, only m_level
					// = 12; a later value 13 shows the effect and emits 13.
					if (m_level != 0 && m_level != newLv) {
						ShowEffectNeedInfo needInfo = new ShowEffectNeedInfo ();
						needInfo.type = ShowType.LevelUp;
						needInfo.character = character;
						ShowEffectUIController.Instance.AddShowType (needInfo);
					}

					// Unlike the effect, the signal also fires when the same level repeats, as
					// long as a level is already known.
					if (m_level != 0) {
						Game.Sig.property.emit_LevelUpTo(newLv);
					}

					m_level = newLv;
				}

				// Every int attribute, Level included, refreshes the panel.
				ReLoadData(type);
			}
		}
	}

	public void OnAttributeChangeStr(Character character, RolebaseAttribute type, string value)
	{
		if (character != null)
		{
			if (character.IsLocalPlayer())
			{
				ReLoadData(type);
			}

		}
	}

	public void OnAttributeChangeUInt64(Character character, RolebaseAttribute type, UInt64 value)
	{
		if (character != null)
		{
			if (character.IsLocalPlayer())
			{
				ReLoadData(type);
			}
		}
	}

	public void OnAttributeChangeDou(Character character, RolebaseAttribute type, double value)
	{
		if (character != null)
		{
			if (character.IsLocalPlayer())
			{
				ReLoadData(type);
			}
		}
	}

	/// <summary>
	/// Looks up the panel on each call, so updates arriving while it is closed are not kept.
	/// </summary>
	private void ReLoadData(RolebaseAttribute type)
	{
		CharacterPanel c = Singleton<SinglePanelMgr>.Instance.GetCharacter();
		if (null != c && null != c.attributePanel)
		{
			c.attributePanel.ReLoadAttributeData(type);
		}
	}

	public void RequestChangePKMode (PelnoTra.PKFlag tagPKMode)
	{
		Network.Messages.U2GS_RequestChangePKMode sendPKMode = new Network.Messages.U2GS_RequestChangePKMode ();
		if(null != sendPKMode)
		{//To request the server to changer the pk mode of local player
			m_showPKModeChangedMsg = true;

			if (WorldState.activeScene != null) {
				PelnoTra.LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer ();
				if (localPlayer != null) {
					// The current mode is stored before sending, so the server's answer is
					// compared with the mode in effect before this request.
					m_prePK = (PelnoTra.PKFlag)localPlayer.props.GetBaseProp<Int32> (RolebaseAttribute.PKMode);
				}
			}

			sendPKMode.m_pkMode = (Int32)tagPKMode;
			Networker.Instance.SendMessage (sendPKMode);
		}
	}

	//change local player's pk mode by the notify from the server
	private PelnoTra.PKFlag m_prePK = PelnoTra.PKFlag.Error;

	public void OnPKModeChanged(Character character, RolebaseAttribute type, Int32 value, bool relativeValue) {
		if(type == RolebaseAttribute.PKMode) {//change pk mode
			if(character != null) {

				PelnoTra.Player tagPlayer = character as PelnoTra.Player;
				if (tagPlayer != null) {
					if (tagPlayer.props != null) {
						// The new mode is read from the player's properties rather than from the
						// value argument.
						PKFlag tagPKMode = (PKFlag)tagPlayer.props.GetBaseProp<Int32> (RolebaseAttribute.PKMode);

						if (tagPlayer is LocalPlayer) {
							LocalPlayer localPlayer = tagPlayer as LocalPlayer;
							if (localPlayer != null) {
								PlayerController pc = localPlayer.actionCmdController as PlayerController;
								if (pc != null) {
									if (pc.blackboard != null) {
										//Modify the monster's attacking player priority
										if (tagPKMode == PKFlag.BeastMode) {
											pc.blackboard.Write_AttackPlayerPriority (true);	
										} else {
											//Prevent the situation of the continuous changing to the beast pk mode and not beast pk mode again and again
											if (m_prePK == PKFlag.BeastMode && tagPKMode != PKFlag.BeastMode) {
												// Example: BeastMode to another mode writes false; a
												// change between two non-beast modes writes nothing.
												pc.blackboard.Write_AttackPlayerPriority (false);    
											}
										}
									}
								}
							}
							// Tracked only for the local player, since only its blackboard depends
							// on it.
							m_prePK = tagPKMode;

							string message = null;
							if (m_showPKModeChangedMsg) {
								message = string.Format (Locale.TextManager.GetText_S (Locale.TextDef._All_PKModeTo), CommonHelper.EntityHelps.FlagStrToCN (tagPKMode));
								Singleton<SinglePanelMgr>.Instance.MessagePanel (MsgType.SystemPrompt, message, null, null, 0, MsgPriority.Low, true); 
								m_showPKModeChangedMsg = false;
							}

							//Refresh the UI of the pk mode
							MainPanel m = Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>();
							if (null != m && null != m.m_roleAttribute)
							{
								// Uses the local player's mode as looked up by the helper, not
								// tagPKMode.
								m.m_roleAttribute.AdjustPKModeUIByFlag(CommonHelper.EntityHelps.GetLocalPlayerPKMode());
							}

							//Refresh the text color of the local player and the remote player under the beast pk mode
							if (tagPlayer != null) {
								// A local change recolors all players and pets, as their colors
								// depend on the local player's mode.
								Singleton<HUD.HUDTextMonoBehaviour>.Instance.SetPKMode (tagPlayer, tagPKMode);	
								Singleton<HUD.HUDTextMonoBehaviour>.Instance.RefreshPlayersColor ();
								Singleton<HUD.HUDTextMonoBehaviour>.Instance.RefreshPetsColor();
							} 			

						} else if (tagPlayer is RemotePlayer) {//other player
							// A remote change recolors only that player and its pets.
							ChangeTagPKMode (tagPlayer as RemotePlayer, tagPKMode);	
						}
					}
				}
			}

		}
	}

	//Change the text color of the other player and that player's pet
	public void ChangeTagPKMode(RemotePlayer tagPlayer, PKFlag tagPKMode) {
		
		if (tagPlayer != null) {
			Singleton<HUD.HUDTextMonoBehaviour>.Instance.SetPKMode (tagPlayer, tagPKMode);
			Singleton<HUD.HUDTextMonoBehaviour>.Instance.SetHeadTextColor (tagPlayer.code);
			//Change the pets' color of the player
			if (tagPlayer.petList != null) {
				// Null entries in the pet list are skipped.
				for (int i = 0; i < tagPlayer.petList.Count; i++) {
					Pet pet = tagPlayer.petList [i];
					if (pet != null) {										
						Singleton<HUD.HUDTextMonoBehaviour>.Instance.SetHeadTextColor(pet);
					}
				}
			}
		}
	}

}

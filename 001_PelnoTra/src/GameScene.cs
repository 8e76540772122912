/*
 * Drives the main game scene. On entry it reads debug network logging options, starts the
 * heartbeat, builds one state per GameStateId, pushes the default state, and binds server message
 * handlers and game signals, and OnExitScene releases the states and undoes those bindings.
 * OnUpdate only ticks the heartbeat. The handlers turn server errors, kick-outs, login results,
 * notices and saved setting variants into chat lines, popups, disconnect boxes and settings
 * updates.
 */
using System.Collections.Generic;
using Common;
using Database;
using GameLogic;
using PelnoTra;
using Locale;
using Network;
using Network.Messages;
using PlatformHelper;
using PelroTo;
using UnityEngine;


public class GameScene : Common.GameManager.IGameScene
{
	private enum GS2U_MsgBoxTips_RESULT
	{
		GS_2_LS_CHECKACCOUNT_RESULT_ONLINEGS = -4,
		GS_2_LS_CHECKACCOUNT_RESULT_TIMEOUT = -3,
		GS_2_LS_CHECKACCOUNT_RESULT_KEY_INVALID = -2,
		GS_2_LS_CHECKACCOUNT_RESULT_NOTFOUND = -1,
		GS_2_LS_CHECKACCOUNT_RESULT_SUCC = 0
	}

	/// <summary>
	/// Indexed by (int)GameStateId and sized to GameStateId.Count; slots without a state stay null,
	/// which PushState handles separately.
	/// </summary>
	private Common.GameManager.IGameState[] m_states;

	private Heartbeater m_heartbeater = new Heartbeater();

	private NetMessageReg m_msgReg;

	/// <summary>
	/// Error codes that also play the error sound in PlayErrorSound, on top of whatever display
	/// ErrorDesc chooses.
	/// </summary>
	private static List<uint> PromptErrorCod = new List<uint>
	{
		5004u,
		3003u
	};

	public PelroTo.Messenger msger => PelroTo.Messenger.sharedInstance;

	public GameScene()
		: base(-1)
	{
	}

	public override void OnEnterScene()
	{
		if ((object)ConfigManager.global != null)
		{
			try
			{
				// The path push is undone in finally so the config path stack stays balanced even
				// if a read throws; LogNetMessage is false when the key is missing.
				ConfigManager.global.PushPath("Root.Debug");
				Networker.sharedInstance.logMessageEnable = ConfigManager.global.GetBool("LogNetMessage", false);
				Networker.sharedInstance.SetTracingMsgs(ConfigManager.global.GetString("TracingMsgs", false));
			}
			finally
			{
				ConfigManager.global.PopPath();
			}
		}
		try
		{
			Networker.sharedInstance.defaultHandler = NetMessageDefaultHandler;
			m_heartbeater.Initialize(true);
			// States are created before the push below, because PushState looks them up in this
			// array.
			m_states = new Common.GameManager.IGameState[(int)GameStateId.Count];
			m_states[(int)GameStateId.GameUpdate] = new UpdateState(this);
			m_states[(int)GameStateId.Login] = new LoginState(this);
			m_states[(int)GameStateId.CreatePlayer] = new CreatePlayerState(this);
			m_states[(int)GameStateId.SelectPlayer] = new SelectPlayerState(this);
			m_states[(int)GameStateId.SceneLoading] = new SceneLoadingState(this);
			m_states[(int)GameStateId.World] = new WorldState(this);
			base.PushState<GameStateId>(GameStateId.Default);
			// Each Bind routes one message type to the matching OnNetMessage overload; the
			// registration lives until OnExitScene disposes it.
			m_msgReg = new NetMessageReg(NetMessageReg.Bind<GS2U_Error>(OnNetMessage), NetMessageReg.Bind<GS2U_TipsError>(OnNetMessage), NetMessageReg.Bind<GS2U_KickOutTip>(OnNetMessage), NetMessageReg.Bind<GS2U_MsgBoxTips>(OnNetMessage), NetMessageReg.Bind<GS2U_NoticeResponse>(OnNetMessage), NetMessageReg.Bind<GS2U_NoticeAdd>(OnNetMessage), NetMessageReg.Bind<GS2U_NoticeDel>(OnNetMessage), NetMessageReg.Bind<GS2U_VariantInfo>(OnNetMessage), NetMessageReg.Bind<Any_UpdateVariant>(OnNetMessage), NetMessageReg.Bind<Any_UpdateBitVariant>(OnNetMessage), NetMessageReg.Bind<GS2U_ReconnectLoginRequestFail>(OnNetMessage), NetMessageReg.Bind<GS2U_Chatinfo>(OnNetMessage));
			// Every signal subscribed here is removed in OnExitScene; one added here without the
			// matching removal stays attached after the scene exits.
			Game.Sig.scene.slot_QuitToLogin += LoginLogic.NullSceneLoadingTransition;
			Game.Sig.property.slot_AttributeChange_str += GameSettingData.SubmitExtendData_SetGameUnionName;
			Game.Sig.NetCondition.slot_CancelDisconnectedState += LoginLogic.CancelDisconnectedMsgBox;
			Game.Sig.scene.slot_EnterScene += GameSettingData.SetBloomData;
			Game.Sig.GameAnalysis.slot_DiamondChanged += OnDiamondChanged;
		}
		catch (System.Exception)
		{
		}
	}

	public override void OnExitScene()
	{
		m_heartbeater.Uninitialize();
		// Needs m_states built by OnEnterScene, since the loop reads it without a null check.
		for (int i = 0; i < (int)GameStateId.Count; i++)
		{
			if (m_states[i] != null)
			{
				m_states[i].ReleaseState();
			}
		}
		m_states = null;
		if (m_msgReg != null)
		{
			m_msgReg.Dispose();
			m_msgReg = null;
		}
		Networker.sharedInstance.defaultHandler = null;
		Game.Sig.scene.slot_QuitToLogin -= LoginLogic.NullSceneLoadingTransition;
		Game.Sig.property.slot_AttributeChange_str -= GameSettingData.SubmitExtendData_SetGameUnionName;
		Game.Sig.NetCondition.slot_CancelDisconnectedState -= LoginLogic.CancelDisconnectedMsgBox;
		Game.Sig.scene.slot_EnterScene -= GameSettingData.SetBloomData;
		Game.Sig.GameAnalysis.slot_DiamondChanged -= OnDiamondChanged;
	}

	public override void OnUpdate(float deltaTime)
	{
		m_heartbeater.Update();
	}

	public Common.GameManager.IGameState GetLoadedState(GameStateId id)
	{
		// No range check: id must be below GameStateId.Count, and a slot never filled returns
		// null.
		return m_states[(int)id];
	}

	/// <summary>
	/// Prefers the current state if it is a T, then the first T in index order in m_states; returns
	/// null when none matches.
	/// </summary>
	public T GetLoadedState<T>() where T : Common.GameManager.IGameState
	{
		T state = GetCurrentState() as T;
		if (state != null)
		{
			return state;
		}
		for (int i = 0; i < m_states.Length; i++)
		{
			state = (m_states[i] as T);
			if (state != null)
			{
				return state;
			}
		}
		return state;
	}

	/// <summary>
	/// A null slot is pushed as a null state with the last flag true, a filled slot with it false;
	/// the result is whatever the base push returns.
	/// </summary>
	protected override bool PushState(uint stateId, object arg = null, Common.GameManager.ReservedAction action = Common.GameManager.ReservedAction.NONE)
	{
		Common.GameManager.IGameState state = m_states[stateId];
		bool pushed = false;
		if (state == null)
		{
			Common.GameManager.IGameState stateObject = null;
			pushed = base.PushState(stateObject, arg, action, true);
			if (!pushed)
			{
				return false;
			}
		}
		else
		{
			pushed = base.PushState(state, arg, action, false);
			if (!pushed)
			{
				return false;
			}
		}
		return pushed;
	}

	/// <summary>
	/// Installed as the Networker default handler in OnEnterScene; both paths return false,
	/// UPLOAD_FORGET_CHECK included.
	/// </summary>
	private bool NetMessageDefaultHandler(Network.Messages.BaseMessage msg)
	{
		MessageType id = msg.GetId();
		if (id != MessageType.UPLOAD_FORGET_CHECK)
		{
			return false;
		}
		return false;
	}

	/// <summary>
	/// Returns true for any PelroTo.Message, PickNPC and PickPlayer doing nothing extra, and false
	/// for other message kinds.
	/// </summary>
	private bool GameMessageDefaultHandler(Common.BitMsger.BaseMessage _msg)
	{
		if (_msg is PelroTo.Message message)
		{
			switch (message.msgId)
			{
			case MessageId.PickNPC:
			case MessageId.PickPlayer:
				break;
			}
			return true;
		}
		return false;
	}

	private void OnNetMessage(GS2U_NpcList msg)
	{
	}

	private void OnNetMessage(GS2U_Error netError)
	{
		ErrorDesc.Desc errDesc = null;
		PelroTo.Message.Params errParams = null;
		// Parameters are localized in place, so the message object itself is changed before the
		// text is built from it.
		if (netError != null && netError.m_params != null)
		{
			for (int i = 0; i < netError.m_params.Count; i++)
			{
				netError.m_params[i] = ServerStrings.Localize(netError.m_params[i]);
			}
		}
		string errorText = PartialErrorDesc.GetErrorFullDesc(netError.m_errorCode, netError.m_params, out errDesc, out errParams);
		PlayErrorSound(netError);
		if (errDesc != null)
		{
			// TEXT_ONLY suppresses all display; otherwise CHATBOX, POPUP and CONFIRM are tested
			// independently, so one error can appear in several places at once.
			if ((errDesc.enumValue & ErrorDesc.ErrorAction.TEXT_ONLY) == 0)
			{
				if ((errDesc.enumValue & ErrorDesc.ErrorAction.CHATBOX) != 0)
				{
					ChatPanel.SystemMsg(errorText);
				}
				if ((errDesc.enumValue & ErrorDesc.ErrorAction.POPUP) != 0)
				{
					if (netError.m_errorCode == 2014)
					{
						// For code 2014 the popup drops everything from the last colon on, e.g.
						// "Sold out: 3" becomes "Sold out".
						Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, errorText.Substring(0, errorText.LastIndexOf(':')));
					}
					else
					{
						Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, errorText);
					}
				}
				if ((errDesc.enumValue & ErrorDesc.ErrorAction.CONFIRM) != 0)
				{
					ButtonInformation button = new ButtonInformation
					{
						buttonName = Singleton<TextManager>.Instance.GetTextConfirm(),
						buttonFunc = null
					};
					Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, errorText, button);
				}
			}
		}
		// These follow-ups run whether or not a description was found or shown.
		switch ((ErrorCode)netError.m_errorCode)
		{
		case ErrorCode.ERR_NOTIFY_FIND_CALLBACK_USER_ERROR:
		case ErrorCode.ERR_NORMAL_INVALID_AUCTION_CODE:
		case ErrorCode.ERR_NORMAL_INVALID_AUCTION_COOLING:
			// The Count check guards the index passed to TryGet; parameter 0 is passed on as the
			// code.
			if (errParams != null && errParams.Count >= 1 && errParams.TryGet(out ulong code, 0))
			{
				WorldState.activeScene?.OnNetMessage_ErrorCode_InvalidCode(code);
			}
			break;
		case ErrorCode.ERR_MSG_CG_FARDISTANCE:
			// Needs three parameters: monster code at 0, x at 1, z at 2; the far-distance mark is
			// set only if that monster is found in the active scene.
			if (errParams != null && errParams.Count >= 3 && errParams.TryGet(out ulong monsterCode, 0) && errParams.TryGet(out float x, 1) && errParams.TryGet(out float z, 2))
			{
				PelnoTra.Scene activeScene = WorldState.activeScene;
				if (activeScene != null && activeScene.Find<PelnoTra.Monster>(monsterCode) != null)
				{
					activeScene.SetFarDisCode(monsterCode, x, z);
				}
			}
			break;
		case ErrorCode.ERR_TELEPORT_INTO_SCENE_FAIL:
			WorldMap.teleportRequestingMark = false;
			break;
		case ErrorCode.ERR_ACTIVATION_CODE_INVALID:
			ActivationCodeInputPanel.ClosePanel();
			break;
		}
	}

	private void OnNetMessage(GS2U_TipsError msg)
	{
		ErrorDesc.Desc errorCodeDesc = ErrorDesc.GetErrorCodeDesc((ErrorCode)msg.m_errorCode);
		if (errorCodeDesc != null)
		{
			Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, errorCodeDesc.text);
		}
	}

	private void OnNetMessage(GS2U_KickOutTip kickOutTip)
	{
		if (kickOutTip == null)
		{
			return;
		}
		// The net state listener is removed before the connection is closed and the login model
		// interrupted; the box shown last carries the reason text.
		Singleton<LoginLogic>.Instance.DeleteNetStateListener();
		LoginLogic.LogToFile("Server : KickOutTip Msg Received, Disconnected");
		LoginLogic.DoNetDisconnect();
		LoginModel.model.Interupt();
		KickOutType type = (KickOutType)kickOutTip.m_type;
		string msg = string.Empty;
		switch (type)
		{
		case KickOutType.LoginFighting:
			msg = TextManager.GetText_S(TextDef.KickedByServer_LoginFighting);
			break;
		case KickOutType.Normal:
			msg = TextManager.GetText_S(TextDef.KickedByServer_Normal);
			break;
		case KickOutType.TimeOut:
			msg = TextManager.GetText_S(TextDef.KickedByServer_TimeOut);
			break;
		case KickOutType.ServerClosed:
			msg = TextManager.GetText_S(TextDef.KickedByServer_ServerClosed);
			break;
		case KickOutType.TimeOutLoadChara:
			msg = TextManager.GetText_S(TextDef.KickedByServer_TimeOut_LoadChara);
			break;
		default:
			msg = TextManager.GetText_S(TextDef.NetDisconnected);
			break;
		}
		LoginLogic.DisConnectedMessageBox(GameSettingData.MessageBoxLevel.MessageBox_Disconnect, msg);
	}

	private void OnNetMessage(GS2U_MsgBoxTips msg)
	{
		// Ignored while changing game server line or reconnecting; code 0 shows the player-list
		// text, any other code the authentication failure texts joined by a comma.
		if (msg != null && !Singleton<LoginLogic>.Instance.loginInfo.isChangeGSLine && !Singleton<LoginLogic>.Instance.loginInfo.isReConnToGS)
		{
			if (msg.m_code == 0)
			{
				LoginLogic.StopLoginStepBox(TextManager.GetText_S(TextDef.login_getPlayerList), null, showBtn: true);
			}
			else
			{
				LoginLogic.StopLoginStepBox(TextManager.GetText_S(TextDef.login_authenticateFailed) + "," + TextManager.GetText_S(TextDef.login_getLSOnlineFailedMsg), null, showBtn: true);
			}
		}
	}

	private void OnNetMessage(GS2U_NoticeResponse msg)
	{
		// Notices are used only when m_result is 1; each content is parsed, then localized, in
		// place before the list is stored.
		if (msg != null && msg.m_noticeList != null && msg.m_result == 1)
		{
			for (int i = 0; i < msg.m_noticeList.Count; i++)
			{
				string arg = ServerStrings.ParseNotice(msg.m_noticeList[i].m_content);
				msg.m_noticeList[i].m_content = ServerStrings.Localize(arg);
			}
			Singleton<GameNoticeData>.Instance.SetNoticeData(msg.m_noticeList);
		}
	}

	private void OnNetMessage(GS2U_NoticeAdd msg)
	{
		// Unlike the response handler there is no result check; added notices go through the same
		// parse-then-localize step.
		if (msg != null && msg.m_notice != null)
		{
			for (int i = 0; i < msg.m_notice.Count; i++)
			{
				string arg = ServerStrings.ParseNotice(msg.m_notice[i].m_content);
				msg.m_notice[i].m_content = ServerStrings.Localize(arg);
			}
			Singleton<GameNoticeData>.Instance.SetNoticeData(msg.m_notice);
		}
	}

	private void OnNetMessage(GS2U_VariantInfo msg)
	{
		if (msg != null)
		{
			// GS2U_VariantInfo, Any_UpdateVariant and Any_UpdateBitVariant all feed their variant
			// list to this same settings initializer.
			Singleton<GameSettingData>.Instance.InitServerSavedGameSettingData(msg.m_variantList);
		}
	}

	private void OnNetMessage(Any_UpdateVariant msg)
	{
		if (msg != null)
		{
			Singleton<GameSettingData>.Instance.InitServerSavedGameSettingData(msg.m_updateVariantList);
		}
	}

	private void OnNetMessage(Any_UpdateBitVariant msg)
	{
		if (msg != null)
		{
			Singleton<GameSettingData>.Instance.InitServerSavedGameSettingData(msg.m_updateVariantList);
		}
	}

	private void OnNetMessage(GS2U_NoticeDel msg)
	{
		if (msg != null && msg.m_id != null)
		{
			Singleton<GameNoticeData>.Instance.RemoveData_Normal(msg.m_id);
		}
	}

	private void PlayErrorSound(GS2U_Error error)
	{
		if (PromptErrorCod.Contains(error.m_errorCode))
		{
			EventSound.play(EventSound.TEvent.Error, false);
		}
	}

	private void OnDiamondChanged(Character owner, RolebaseAttribute type, int value, ushort reason)
	{
		// Only the local player's Diamond changes count. Reason 1001 with a gain is reported as a
		// mail reward; any loss is reported as a purchase named by the reason number, e.g. value
		// -50 with reason 7 reports item "7" with quantity 50.
		if (owner != null && owner.IsLocalPlayer() && type == RolebaseAttribute.Diamond)
		{
			if (reason == 1001 && value > 0)
			{
				TalkingDataInterface.tdgaOnReward(value, TalkingDataInterface.COINREWARD_TYPE.REWARD_CoinSourceMail.ToString());
			}
			if (value < 0)
			{
				TalkingDataInterface.tdgaOnPurchase(reason.ToString(), -value, 1.0);
			}
		}
	}

	private void OnNetMessage(GS2U_ReconnectLoginRequestFail msg)
	{
		Singleton<LoginLogic>.Instance.StopLoginTicker();
		// Stops the login ticker first, then closes the step box with the reconnect failure text
		// and a further text lookup as the last argument.
		LoginLogic.StopLoginStepBox(TextManager.GetText_S(TextDef.login_reConnectGSFailed), null, showBtn: true, TextManager.GetText_S((TextDef)347677));
	}

	private void OnNetMessage(GS2U_Chatinfo msg)
	{
	}
}

/*
 * Keeps the client's friend, temporary, blacklist and nearby-player lists in four dictionaries
 * keyed by player id, and keeps them current from the server messages bound in RegistMsg. Each add
 * or remove handler changes a dictionary first, then calls the optional local delegate, then fires
 * the matching Sig.Friend signal, so listeners see the updated state. Outgoing actions either send
 * a request straight away or open a confirm dialog whose confirm button sends it, and the lists
 * change only when the server's reply arrives. Initialize must run before any handler touches the
 * dictionaries. Quitting to login runs Uninitialize, which nulls the dictionaries and disposes the
 * message bindings. The nearby list is rebuilt locally from scene entities and is also replaced by
 * search results.
 */
using UnityEngine;
using System.Collections.Generic;
using Network;
using PelroTo;
using PelnoTra;
using Common;
using Network.Messages;
using Game;
using Locale;

public class FriendsManager : Singleton<FriendsManager>
{
    /// <summary>
    /// Confirmed friends keyed by m_friendID. It is null before Initialize and after Uninitialize,
    /// which is why every lookup below checks for null.
    /// </summary>
    protected Dictionary<ulong, FriendInfo> m_friendDict;
    /// <summary>
    /// The three delegate fields each hold a single listener assigned directly. Initialize and
    /// Uninitialize both reset them to null, so a listener must assign again after each init cycle.
    /// </summary>
    public delegate void Delegate_AddSomeone(ulong id, TFriendType type);
    public delegate void Delegate_DelSomeone(ulong id, TFriendType type);
    public delegate void Delegate_OnNearbyChanged(Dictionary<ulong, BlackOrNearbyinfo> data);
    public Dictionary<ulong, TempInfo> m_tempDict;
    public Dictionary<ulong, BlackOrNearbyinfo> m_blackDict;
    public Dictionary<ulong, BlackOrNearbyinfo> m_nearbyDict;
    public Delegate_AddSomeone m_onAddSomeone = null;
    public Delegate_DelSomeone m_onDelSomeone = null;
    public Delegate_OnNearbyChanged m_onNearbyChanged = null;

    /// <summary>
    /// Guards Initialize and Uninitialize so that repeated calls neither rebuild the state nor tear
    /// it down twice.
    /// </summary>
    private bool m_isInit = false;
    /// <summary>
    /// Holds every server-message binding made in RegistMsg. Disposing it in UnRegistMsg is the one
    /// step that removes them all.
    /// </summary>
    NetMessageReg m_msgReg;
    public override void Initialize()
    {
        if (!m_isInit)
        {
            // The dictionaries are created before RegistMsg binds the handlers, because those
            // handlers write into them.
            m_friendDict = new Dictionary<ulong, FriendInfo>();
            m_tempDict = new Dictionary<ulong,TempInfo>();
            m_blackDict = new Dictionary<ulong,BlackOrNearbyinfo>();
            m_nearbyDict = new Dictionary<ulong,BlackOrNearbyinfo>();
            m_onAddSomeone = null;
            m_onDelSomeone = null;
            m_onNearbyChanged = null;

            RegistMsg();
            // Subscribing here and unsubscribing inside WrapedUninitialize keeps the handler
            // attached once per init cycle, so repeated login sessions do not stack duplicate
            // teardown calls.
            Sig.scene.slot_QuitToLogin += WrapedUninitialize;

            m_isInit = true;
        }
    }
    public override void Uninitialize()
    {
        if (m_isInit)
        {
            // Each list is cleared and then nulled, so after teardown the lookups return null
            // instead of data from the old session.
            m_friendDict.Clear();
            m_friendDict = null;

            m_tempDict.Clear();
            m_tempDict = null;

            m_blackDict.Clear();
            m_blackDict = null;

            m_nearbyDict.Clear();
            m_nearbyDict = null;

            m_onAddSomeone = null;
            m_onDelSomeone = null;
            m_onNearbyChanged = null;

            UnRegistMsg();

            m_isInit = false;
        }
    }
    private void RegistMsg()
    {
        // Each Bind takes its message type from the lambda's parameter type. The full friend-list
        // load is not bound here: OnFriendsList_Load is public and initializes on demand.
        m_msgReg = new NetMessageReg(new KeyValuePair<MessageType, NetMessageHandler>[]
        {
            // 删好友返回
            NetMessageReg.Bind( (GS2U_DelSomeoneResult msg)=>{ OnDelSomeoneResultMsg(msg); } ),
            // 加好友返回
            NetMessageReg.Bind( (GS2U_AddFriendResult msg)=>{ OnAddFriendResultMsg(msg); } ),
            // 被添加好友
            NetMessageReg.Bind( (AddFriendRequest msg)=>{ OnFriendsList_BeAdded(msg); } ),
            // 增加好友
            NetMessageReg.Bind( (GS2U_FriendInfo msg)=>{ OnFriendsList_Add(msg); } ),
            // 临时列表
            NetMessageReg.Bind( (GS2U_LoadTempFriendInfoList msg)=>{ OnTempList_Load(msg); } ),
            NetMessageReg.Bind( (GS2U_TempInfo msg)=>{ OnTempList_Add(msg); } ),
            // 黑名单
            NetMessageReg.Bind( (GS2U_LoadBlackFriendInfoList msg)=>{ OnBlackList_Load(msg); } ),
            NetMessageReg.Bind( (GS2U_AddBlackListResult msg)=>{ OnBlackList_Result(msg); } ),
            NetMessageReg.Bind( (GS2U_BlackInfo msg)=>{ OnBlackList_Add(msg); } ),
            // 附近的人
            NetMessageReg.Bind( (GS2U_LoadNearByFriendInfoList msg)=>{ OnNearbyList_Load(msg); } ),
            // 好友
            NetMessageReg.Bind( (GS2U_FriendOnline msg)=>{ OnFriendOnline(msg); } ),
            NetMessageReg.Bind( (GS2U_FriendOffline msg)=>{ OnFriendOffline(msg); } ),
            // 搜索
            NetMessageReg.Bind( (GS2U_SearchFriendAck msg)=>{ OnRecvSearchResult(msg); } ),
            // 送福气币
            NetMessageReg.Bind( (GS2U_GiveLuckyCoinResult msg)=>{ OnRecvGiveLucyCoinResult(msg); } ),
        });
    }

    /// <summary>
    /// Teardown entry point for the quit-to-login signal. It removes itself from that signal so it
    /// only runs once per Initialize.
    /// </summary>
    private void WrapedUninitialize()
    {
        Uninitialize();
        Sig.scene.slot_QuitToLogin -= WrapedUninitialize;
    }
    /// <summary>
    /// m_msgReg is set to null even when it was already null, so a second call does nothing.
    /// </summary>
    private void UnRegistMsg()
    {
        if (m_msgReg != null)
        {
            m_msgReg.Dispose();
        }
        m_msgReg = null;
    }
    // ----------------------------------------------
    public Dictionary<ulong, FriendInfo> friendDict
    {
        // Returns the live dictionary and not a copy, so callers see later changes, and they get
        // null when the manager is not initialized.
        get { return m_friendDict; }
    }
    // ----------------------------------------------
    public FriendInfo GetFriendInfo(ulong id)
    {
        // Returns null both when the manager is not initialized and when the id is not a friend.
        if (m_friendDict != null)
        {
            FriendInfo ret = null;
            m_friendDict.TryGetValue(id, out ret);
            return ret;
        }
        return null;
    }
    /// <summary>
    /// Scans all friends with exact, case-sensitive string equality. When two friends share a name,
    /// the first one in enumeration order is returned.
    /// </summary>
    public FriendInfo GetFriendInfo(string name)
    {
        if (m_friendDict != null)
        {
            foreach (var data in m_friendDict)
            {
                if (name == data.Value.m_friendName)
                    return data.Value;
            }
        }
        return null;
    }
    public TempInfo GetTempFriendInfo(ulong id)
    {
        if (m_tempDict != null)
        {
            TempInfo ret = null;
            m_tempDict.TryGetValue(id, out ret);
            return ret;
        }
        return null;
    }
    /// <summary>
    /// Blacklist and friend membership are both worked out from the id lookups, so an uninitialized
    /// manager reports false.
    /// </summary>
    public bool IsInBlack(ulong id)
    {
        return GetBlackInfo(id) != null;
    }
    public bool IsFriend(ulong id)
    {
        return GetFriendInfo(id) != null;
    }
    public BlackOrNearbyinfo GetBlackInfo(ulong id)
    {
        if (m_blackDict != null)
        {
            BlackOrNearbyinfo ret = null;
            m_blackDict.TryGetValue(id, out ret);
            return ret;
        }
        return null;
    }
    /// <summary>
    /// Same first-match name scan as the friend version, applied to the blacklist.
    /// </summary>
    public BlackOrNearbyinfo GetBlackInfo(string name)
    {
        if (m_blackDict != null)
        {
            BlackOrNearbyinfo ret = null;
            foreach (var data in m_blackDict)
            {
                if (data.Value.m_friendName == name)
                {
                    ret = data.Value;
				    break;
                }
            }
			return ret;
        }
        return null;
    }
    public BlackOrNearbyinfo GetNearbyInfo(ulong id)
    {
        if (m_nearbyDict != null)
        {
            BlackOrNearbyinfo ret = null;
            m_nearbyDict.TryGetValue(id, out ret);
            return ret;
        }
        return null;
    }
    public void SendFlowerToFriend(ulong playerID, string name)
    {

    }
    /// <summary>
    /// Asks the player to confirm the move. On confirm, the local player's command queue is cleared
    /// and any running action is stopped, then the friend's position is requested and the friends
    /// panel closes. The prompt text is the cost notice followed by "[name]?".
    /// </summary>
    public void FlyToFriendComfirm(ulong playerID, string name)
    {
        ButtonInformation button1 = new ButtonInformation();
        ButtonInformation button2 = new ButtonInformation();

        button1.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        button1.buttonDelegate = (GameObject _go) =>
        {
            PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
            ActionCmdController ctrl = player.actionCmdController;
            ctrl.Clear();
            if (ctrl.IsActionExecuting())
                ctrl.StopAction();

            U2GS_getFriendPos msg = new U2GS_getFriendPos();
            msg.m_friendID = playerID;
            Networker.Instance.SendMessage(msg);
            FriendsPanel.Close();
        };

        button2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        string _content = TextManager.GetText_S(TextDef.E_HaveCost) + "[" + name + "]?";
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, _content, button1, button2);
    }

    /// <summary>
    /// Sends friend type 1, which OnDelSomeoneResultMsg handles as a friend removal. The local
    /// dictionary is only changed when that result arrives.
    /// </summary>
    public void DelFriendComfirm(ulong playerID, string name)
    {
        ButtonInformation button1 = new ButtonInformation();
        ButtonInformation button2 = new ButtonInformation();

        button1.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.Global_Button_Yes);
        button1.buttonDelegate = (GameObject go) =>
        {
            U2GS_DelSomeoneRequest msg = new U2GS_DelSomeoneRequest();
            msg.m_friendType = 1;
            msg.m_playerID = playerID;
            Networker.Instance.SendMessage(msg);
        };

        button2.buttonName = Singleton<TextManager>.Instance.GetText(TextDef.Global_Button_No);
        string _content = Singleton<TextManager>.Instance.GetText(TextDef.F_RemoveFriendTip) + "[" + name + "] ?";
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, _content, button1, button2);
    }
    /// <summary>
    /// Sends the same request as Send_AddBlackListRequest, but only after a confirm. The list
    /// change arrives later as GS2U_BlackInfo, and the prompt arrives as GS2U_AddBlackListResult.
    /// </summary>
    public void AddToBlackListComfirm(ulong playerID, string name)
    {
        ButtonInformation button1 = new ButtonInformation();
        ButtonInformation button2 = new ButtonInformation();

        button1.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
        button1.buttonDelegate = (GameObject go) =>
        {
            U2GS_AddBlackListRequest msg = new U2GS_AddBlackListRequest();
            msg.m_playerID = playerID;
            Networker.Instance.SendMessage(msg);
        };

        button2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();
        string _content = Singleton<TextManager>.Instance.GetText(TextDef.F_AddToBlackListTip) + "[" + name + "] ?";
        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, _content, button1, button2);
    }
    // ----------------------------------------------
    // 删好友返回
    private void OnDelSomeoneResultMsg(GS2U_DelSomeoneResult msg)
    {
        if (msg != null)
        {
            string _content = string.Empty;
            if (msg.m_resultcode == 1)
            {
                switch (msg.m_friendType)
                {
                    case 1: // 删除好友
                        FriendInfo info = GetFriendInfo(msg.m_playerID);
                        if (info != null)
                        {
                            _content = info.m_friendName;
                            // The entry is removed before the delegate and the signal fire, so
                            // listeners that re-read the dictionary no longer find it.
                            m_friendDict.Remove(info.m_friendID);
                            if (m_onDelSomeone != null)
                                m_onDelSomeone(info.m_friendID, TFriendType.EFriendType_Friend);
                            Sig.Friend.emit_DelFriend.Invoke(info.m_friendID, TFriendType.EFriendType_Friend);
                        }
                        _content += Singleton<TextManager>.Instance.GetText(TextDef.FriendsPanel_Removed);
                        break;
                    case 4: // 从黑名单删除
                        BlackOrNearbyinfo data = GetBlackInfo(msg.m_playerID);
                        if (data != null)
                        {
                            _content = data.m_friendName;
                            m_blackDict.Remove(data.m_friendID);
                            if (m_onDelSomeone != null)
                                m_onDelSomeone(data.m_friendID, TFriendType.EFriendType_Black);
                            Sig.Friend.emit_DelFriend.Invoke(data.m_friendID, TFriendType.EFriendType_Black);
                        }
                        _content += Singleton<TextManager>.Instance.GetText(TextDef.R_RemovedFromBlackList);
                        break;
                }
            }
            else
                _content = Singleton<TextManager>.Instance.GetText(TextDef.T_CannotFindFriend);

            if (0 < _content.Length)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, _content);
            }
        }
        // Runs even when msg is null. The nearby list leaves out friends, so a friend who was just
        // removed can appear there on this rebuild.
        Send_QurryNearbyFriendListRequest();
    }
    // 加好友返回
    private void OnAddFriendResultMsg(GS2U_AddFriendResult msg)
    {
        if (msg != null)
        {
            string _content = string.Empty;
            switch (msg.m_resultcode)
            {
                case 1:
                    _content = Singleton<TextManager>.Instance.GetText(TextDef.B_WaitForBeingAdded);
                    break;
                case 2:
                    _content = Singleton<TextManager>.Instance.GetText(TextDef.T_AlreadyFriend);
                    break;
                case 3:
                    _content = Singleton<TextManager>.Instance.GetText(TextDef.D_FriendListIsFull);
                    break;
                case 4:
                    _content = Singleton<TextManager>.Instance.GetText(TextDef.T_AlreadyFriend);
                    break;
                case 5:
                    _content = Singleton<TextManager>.Instance.GetText(TextDef.N_FriendDidNotAgreeAddUp);
                    break;
            }
            if (0 < _content.Length)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, _content);
            }
        }
    }

    //----------------------------------------------
    // 好友列表
    public void OnFriendsList_Load(GS2U_LoadFriendInfoList lfmsg)
    {
        // Initializes on demand because this handler can be called from outside before the manager
        // is set up.
        if (!m_isInit)
        {
            Initialize();
        }
        if (lfmsg != null)
        {
            // Replaces the whole list and fires no per-entry callbacks. Ids must be unique,
            // because Dictionary.Add throws on a repeated key.
            m_friendDict.Clear();
            for (int i = 0; i < lfmsg.m_friendInfoList.Count; i++)
                m_friendDict.Add(lfmsg.m_friendInfoList[i].m_friendID, lfmsg.m_friendInfoList[i]);
        }
    }
    /// <summary>
    /// On confirm, replies with a peer request that carries the requester's name. The cancel button
    /// has no delegate, so declining sends nothing.
    /// </summary>
    private void OnFriendsList_BeAdded(AddFriendRequest msg)
    {
        if (msg != null)
        {
            ButtonInformation button1 = new ButtonInformation();
            ButtonInformation button2 = new ButtonInformation();

            button1.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            button1.buttonDelegate = (GameObject _go) =>
            {
                Send_AddPeerFriendRequest(msg.m_friendName);
            };
            button2.buttonName = Singleton<TextManager>.Instance.GetTextCancel();

            string _content = string.Format(Singleton<TextManager>.Instance.GetText(TextDef.M_AddUp), msg.m_friendName);
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.CommonMsg, _content, button1, button2);
        }
    }
    /// <summary>
    /// A new friend leaves the temp and nearby lists first, with a removal callback for each.
    /// Example: id 42 held in temp raises del(42, Temp) and then add(42, Friend). If id 42 is
    /// already a friend, its fields are copied into the stored object instead, and no add callback
    /// fires.
    /// </summary>
    private void OnFriendsList_Add(GS2U_FriendInfo msg)
    {
        if (msg != null)
        {
            FriendInfo _friend = msg.m_friendInfo;
            if (m_tempDict.ContainsKey(_friend.m_friendID))
            {
                m_tempDict.Remove(_friend.m_friendID);
                if (m_onDelSomeone != null)
                    m_onDelSomeone(_friend.m_friendID, TFriendType.EFriendType_Temp);
                Game.Sig.Friend.emit_DelFriend.Invoke(_friend.m_friendID, TFriendType.EFriendType_Temp);
            }
            if (m_nearbyDict.ContainsKey(_friend.m_friendID))
            {
                m_nearbyDict.Remove(_friend.m_friendID);
                if (m_onDelSomeone != null)
                    m_onDelSomeone(_friend.m_friendID, TFriendType.EFriendType_Nearby);
                Game.Sig.Friend.emit_DelFriend.Invoke(_friend.m_friendID, TFriendType.EFriendType_Nearby);
            }

            if (!m_friendDict.ContainsKey(_friend.m_friendID))
            {
                m_friendDict.Add(_friend.m_friendID, _friend);
                if (m_onAddSomeone != null)
                    m_onAddSomeone(_friend.m_friendID, TFriendType.EFriendType_Friend);
                Game.Sig.Friend.emit_AddFriend.Invoke(_friend.m_friendID, TFriendType.EFriendType_Friend);
            }
            else
            {
                OnRecvFriendInfoChange(msg.m_friendInfo);
            }
        }
    }
    //----------------------------------------------
    // 临时列表
    private void OnTempList_Load(GS2U_LoadTempFriendInfoList msg)
    {
        if (msg != null)
        {
            // Full replacement with no callbacks. As with the friend load, a repeated id makes Add
            // throw.
            m_tempDict.Clear();
            for (int i = 0; i < msg.m_tempInfoList.Count; i++)
                m_tempDict.Add(msg.m_tempInfoList[i].m_friendID, msg.m_tempInfoList[i]);
        }
    }
    private void OnTempList_Add(GS2U_TempInfo msg)
    {
        if (msg != null)
        {
            // A temp entry that is already present is ignored and not refreshed.
            if (!m_tempDict.ContainsKey(msg.m_tempInfo.m_friendID))
            {
                m_tempDict.Add(msg.m_tempInfo.m_friendID, msg.m_tempInfo);
                if (m_onAddSomeone != null)
                    m_onAddSomeone(msg.m_tempInfo.m_friendID, TFriendType.EFriendType_Temp);
                Game.Sig.Friend.emit_AddFriend.Invoke(msg.m_tempInfo.m_friendID, TFriendType.EFriendType_Temp);
            }
        }
    }
    //----------------------------------------------
    // 黑名单
    private void OnBlackList_Load(GS2U_LoadBlackFriendInfoList msg)
    {
        if (msg != null)
        {
            // Full replacement with no callbacks, and ids must be unique.
            m_blackDict.Clear();
            for (int i = 0; i < msg.m_blackInfoList.Count; i++)
                m_blackDict.Add(msg.m_blackInfoList[i].m_friendID, msg.m_blackInfoList[i]);
        }    
    }
    private void OnBlackList_Result(GS2U_AddBlackListResult msg)
    {
        if (msg != null)
        {
            string _content = string.Empty;

            // Only code 1 counts as success. Code 7 and every other code show the name-exists
            // text.
            switch (msg.m_resultcode)
            {
                case 1:
                    _content = Singleton<TextManager>.Instance.GetText(TextDef.N_AddDone);
                    break;
                case 7: // 已经在黑名单列表里面
                default:
                    _content = Singleton<TextManager>.Instance.GetText(TextDef.N_NameHasExisted);
                    break;
            }
            if (0 < _content.Length)
            {
                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, _content); 
            }
        }
    }
    /// <summary>
    /// Adds the player to the blacklist if absent, then drops them from the friend list, so an id
    /// is never kept in both. The blacklist add signal fires before the friend removal signal.
    /// </summary>
    private void OnBlackList_Add(GS2U_BlackInfo msg)
    {
        if (msg != null)
        {
            if (!m_blackDict.ContainsKey(msg.m_blackInfo.m_friendID))
            {
                m_blackDict.Add(msg.m_blackInfo.m_friendID, msg.m_blackInfo);
                if (m_onAddSomeone != null)
                    m_onAddSomeone(msg.m_blackInfo.m_friendID, TFriendType.EFriendType_Black);
                Game.Sig.Friend.emit_AddFriend.Invoke(msg.m_blackInfo.m_friendID, TFriendType.EFriendType_Black);
            }
            if (m_friendDict.ContainsKey(msg.m_blackInfo.m_friendID))
            {
                m_friendDict.Remove(msg.m_blackInfo.m_friendID);
                if (m_onDelSomeone != null)
                    m_onDelSomeone(msg.m_blackInfo.m_friendID, TFriendType.EFriendType_Friend);
                Game.Sig.Friend.emit_DelFriend.Invoke(msg.m_blackInfo.m_friendID, TFriendType.EFriendType_Friend);
            }
        }
    }
    //----------------------------------------------
    // 附近的人
    private void OnNearbyList_Load(GS2U_LoadNearByFriendInfoList msg)
    {
        if (msg != null)
        {
            m_nearbyDict.Clear();
            for (int i = 0; i < msg.m_nearbyInfoList.Count; i++)
            {
                // Unlike the other loads, repeated ids are skipped here instead of throwing,
                // because the local rebuild can feed this method.
                if (m_nearbyDict.ContainsKey(msg.m_nearbyInfoList[i].m_friendID))
                    continue;
                m_nearbyDict.Add(msg.m_nearbyInfoList[i].m_friendID, msg.m_nearbyInfoList[i]);
            }
            // Listeners get the live dictionary, and they are notified even when it is empty.
            if (m_onNearbyChanged != null)
                m_onNearbyChanged(m_nearbyDict);
        }
    }
    // ----------------------------------------------
    private void OnFriendOnline(GS2U_FriendOnline msg)
    {
        // The signal fires even when the id is not in the friend list, in which case nothing is
        // stored.
        SetFriendOnline(msg.m_friendID, msg.m_friendCode, true);
        Game.Sig.Friend.emit_OnFriendOnline.Invoke(msg.m_friendID);
    }
    private void OnFriendOffline(GS2U_FriendOffline msg)
    {
        // Going offline resets the stored friend code to 0.
        SetFriendOnline(msg.m_friendID, 0, false);
        Game.Sig.Friend.emit_OnFriendOffline.Invoke(msg.m_friendID);
    }
    /// <summary>
    /// Writes the online flag as byte 1 or 0 into the shared FriendInfo object, so any UI holding
    /// that object sees the change.
    /// </summary>
    private void SetFriendOnline(ulong friendId, ulong code, bool isOnline)
    {
        if (m_friendDict != null)
        {
            FriendInfo info = GetFriendInfo(friendId);
            if (info != null)
            {
                info.m_friendCode = code;
                info.m_friendOnline = (byte)(isOnline ? 1 : 0);
            }
        }
    }



    /// <summary>
    /// A search result replaces the nearby list with the single player found and is shown through
    /// the nearby-changed delegate. A later nearby rebuild overwrites it.
    /// </summary>
    private void OnRecvSearchResult(GS2U_SearchFriendAck msg)
    {
        m_nearbyDict.Clear();
        if (m_nearbyDict.ContainsKey(msg.m_friendInfo.m_friendID))
        {
            return;
        }
        m_nearbyDict.Add(msg.m_friendInfo.m_friendID, msg.m_friendInfo);
        if (m_onNearbyChanged != null)
            m_onNearbyChanged(m_nearbyDict);
    }


    /// <summary>
    /// 送完幸运币
    /// </summary>
    private void OnRecvGiveLucyCoinResult(GS2U_GiveLuckyCoinResult msg)
    {
        if (msg != null)
        {
            // Results 1 and 2 are both treated as the coin having been given. The flag is set and,
            // if the friends panel is open, that friend's coin button is disabled. Other results
            // change nothing.
            if (msg.m_result == 1 || msg.m_result == 2)
            {
                FriendInfo _info = GetFriendInfo(msg.m_friendID);
                if (_info != null)
                {
                    _info.m_friendLuckyCoin = true;
                }


                FriendsPanel fp = Singleton<UIManager>.Instance.FindUISceneByType<FriendsPanel>();
                if (fp != null)
                {
                    fp.UnableFriendLuckyCoin(msg.m_friendID);
                }
            }
        }
    }

    /// <summary>
    /// 友好信息发生变化
    /// </summary>
    private void OnRecvFriendInfoChange(FriendInfo msg)
    {
        FriendInfo _info = GetFriendInfo(msg.m_friendID);
        if (msg != null && _info != null)
        {
            _info.m_friendCode = msg.m_friendCode;
            _info.m_friendName = msg.m_friendName;
            _info.m_friendCareer = msg.m_friendCareer;
            _info.m_friendLevel = msg.m_friendLevel;
            _info.m_friendVip = msg.m_friendVip;
            _info.m_friendValue = msg.m_friendValue;
            _info.m_friendOnline = msg.m_friendOnline;

            Game.Sig.Friend.emit_OnFriendInfoChanged.Invoke(msg.m_friendID);
        }
    }

    /// <summary>
    /// Sends the keyword as the name to search for. The reply is handled by OnRecvSearchResult.
    /// </summary>
    public void Send_SearchMsg(string keyWord)
    {
        U2GS_SearchFriend msg = new U2GS_SearchFriend();
        msg.m_friendName = keyWord;
        Networker.Instance.SendMessage(msg);
    }
    // ----------------------------------------------
    public void Send_AddFriend(string name)
    {
        AddFriendRequest msg = new AddFriendRequest();
        msg.m_friendName = name;
        Networker.Instance.SendMessage(msg);
    }
    /// <summary>
    /// Used only as the reply when accepting an incoming friend request.
    /// </summary>
    private void Send_AddPeerFriendRequest(string name)
    {
        U2GS_AddPeerFriendRequest msg = new U2GS_AddPeerFriendRequest();
        msg.m_friendName = name;
        Networker.Instance.SendMessage(msg); 
    }
    // -----------------------------------------------------
    public void Send_QurryNearbyFriendListRequest()
    {
        if (WorldState.activeScene != null)
        {
            GS2U_LoadNearByFriendInfoList resp = new GS2U_LoadNearByFriendInfoList();
            resp.m_nearbyInfoList = new List<BlackOrNearbyinfo>();
            EntityContainer entitys = WorldState.activeScene.entities;

            entitys.ForEach((code, o) =>
            {
                // Every non-local Player whose RoleID is not a friend is included, and blacklisted
                // players are not filtered out. The entry id comes from _cmp.id, not from the
                // RoleID used for the friend check.
                if (o is Player && !o.IsLocal())
                {
                    Player p = o as Player;
                    RolePropertyComponent _cmp = p.props;
                    FriendInfo _info = FriendsManager.Instance.GetFriendInfo(_cmp.GetBaseProp<ulong>(RolebaseAttribute.RoleID));
                    if (_info == null)
                    {
                        BlackOrNearbyinfo binfo = new BlackOrNearbyinfo();
                        binfo.m_friendID = _cmp.id;
                        binfo.m_friendName = _cmp.GetBaseProp<string>(RolebaseAttribute.Name);
                        // The byte casts keep only the low 8 bits; for example, level 300 becomes
                        // 44.
                        binfo.m_friendCareer = (byte)_cmp.GetBaseProp<int>(RolebaseAttribute.Career);
                        binfo.m_friendLevel = (byte)_cmp.GetBaseProp<int>(RolebaseAttribute.Level);
                        binfo.m_friendVip = (byte)_cmp.GetBaseProp<int>(RolebaseAttribute.Vip);
                        resp.m_nearbyInfoList.Add(binfo); 
                    }
                }
            });
            OnNearbyList_Load(resp);
        }
    }
    /// <summary>
    /// Sends the blacklist request without a confirm dialog. The outcome arrives through
    /// OnBlackList_Result and OnBlackList_Add.
    /// </summary>
    public void Send_AddBlackListRequest(ulong id)
    {
        U2GS_AddBlackListRequest msg = new U2GS_AddBlackListRequest();
        msg.m_playerID = id;
        Networker.Instance.SendMessage(msg);
    }

    // ----------------------------------------------
}

/*
 * Runs the cross-server arena team preparation screen: three member slots, a start or ready
 * button, and a list of online friends who can be invited. Awake clones the slot and friend-row
 * templates, loads the background asynchronously and subscribes to friend events, which
 * OnPreDestroy unsubscribes. Member data comes from CrossServerArenaManager. UpdateAllMemberInfo
 * hides every slot, then puts the leader in slot 0 and the others after it in force order.
 * UpdatePlayerInfo refreshes one slot. The start button's text and position follow the local
 * role's leader, ready and matching state. Friend rows are re-sorted by level and spaced 70 units
 * apart after every add or remove.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;
using Network.Messages;
using System;

public class ArenaPreparePanel : UIScene
{
    #region Value
    /// <summary>
    /// One member slot built on a clone of the team template. It is hidden by scaling it to zero
    /// rather than by deactivating it. A playerId of 0 marks the slot as empty, and the click
    /// handlers check for this.
    /// </summary>
    private class TeamItemInfo
    {
        public UInt64 playerId;
        Transform transform;
        CrossServerArenaManager.ArenaPlayerData data;

        UILabel nameLab;
        UILabel levelLab;
        Transform closeBtn;

        UISprite headSpr;
        UISprite stateSpr;
        UISprite leaderSpr;

        UILabel forceLab;
        UILabel stageValueLab;
        UILabel stageNameLab;

        public TeamItemInfo(Transform trs)
        {
            this.transform = trs;
            // Stays invisible until SetInfo receives data.
            this.transform.localScale = Vector3.zero;
            this.nameLab = transform.FindChild("Name").GetComponent<UILabel>();
            this.levelLab = transform.FindChild("Level").GetComponent<UILabel>();
            this.closeBtn = transform.FindChild("CloseButton");
            this.headSpr = transform.FindChild("Head").GetComponent<UISprite>();
            this.stateSpr = transform.FindChild("State").GetComponent<UISprite>();
            this.leaderSpr = transform.FindChild("IsLeader").GetComponent<UISprite>();
            this.forceLab = transform.FindChild("Force").GetComponent<UILabel>();
            this.stageValueLab = transform.FindChild("StageValue").GetComponent<UILabel>();
            this.stageNameLab = transform.FindChild("StageName").GetComponent<UILabel>();
        }

        /// <summary>
        /// isLeader is whether the local role leads the team. Null data leaves the slot exactly as
        /// it was.
        /// </summary>
        public void SetInfo(CrossServerArenaManager.ArenaPlayerData data, bool isLeader)
        {
            if (data != null)
            {
                this.playerId = data.id;
                this.transform.localScale = Vector3.one;
                this.data = data;
                this.nameLab.text = data.name;
                this.levelLab.text = data.level.ToString();
                // The kick button appears only for a local leader, and never on the leader's own
                // slot.
                this.closeBtn.localScale = data.isLeader || !isLeader ? Vector3.zero : Vector3.one;
                UIResourPath.GetHeadByCareer(headSpr, data.career);
                // The ready marker shows for members who are ready, and always for the leader.
                this.stateSpr.enabled = data.isPrepare || data.isLeader;
                this.leaderSpr.enabled = data.isLeader;
                this.forceLab.text = data.force.ToString();
                this.stageValueLab.text = data.arenaVal.ToString();
                this.stageNameLab.text = CrossServerArenaManager.GetArenaDesc((int)data.arenaVal);

                // Plain assignment replaces the previous handler on each SetInfo, so the closure
                // holds only the latest isLeader. playerId is read when clicked, so a slot hidden
                // since then ignores the click.
                UIEventListener.Get(closeBtn.gameObject).onClick = (_go) =>
                {
                    if (this.playerId != 0)
                    {
                        if (isLeader)
                        {
                            ButtonInformation ok = new ButtonInformation();
                            ok.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
                            ok.buttonFunc = () =>
                            {
                                DeleteArenaTeamMember msg = new DeleteArenaTeamMember();
                                msg.m_id = playerId;
                                // The same test against the local role id also picks the
                                // confirmation text below.
                                msg.m_isMyself = playerId == PelnoTra.LPersistentData.lpRoleId;
                                Network.Networker.Instance.SendMessage(msg);
                            };

                            ButtonInformation cancel = new ButtonInformation();
                            cancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();
                            cancel.buttonFunc = null;

                            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                                Locale.TextManager.GetText_S(playerId != PelnoTra.LPersistentData.lpRoleId ? 266919u/*确认踢出玩家?*/ : 147956u/*确认退出比赛?*/), ok, cancel);

                        }
                    }
                };

                UIEventListener.Get(this.transform.FindChild("BG").gameObject).onClick = (_go) =>
                {
                    // Only other members' slots open the interaction panel. Picking any option
                    // other than AddFriend closes this whole preparation panel through the outer
                    // static Close.
                    if (playerId != 0 && playerId != PelnoTra.LPersistentData.lpRoleId && data != null)
                    {
                        MutualPanel panel = MutualPanel.Open(data.name, playerId, data.code, 15, _go);
                        if (panel != null)
                        {
                            panel.onOption = (MutualPanel.TOption opt, ulong id, ulong code, string name, int ex) =>
                            {
                                if (opt != MutualPanel.TOption.AddFriend)
                                {
                                    Close();
                                }
                                return false;
                            };
                        }
                    }
                };
            }
        }

        public void Hide()
        {
            // Zeroing playerId also disables both click handlers until SetInfo runs again.
            this.transform.localScale = Vector3.zero;
            this.playerId = 0;
        }
    }

    /// <summary>
    /// One invitable friend row. The constructor wires the invite button and the row-click
    /// handlers, and info is what SortFriendItem and DeleteFriendItem read.
    /// </summary>
    private class FriendItemInfo
    {
        /// <summary>
        /// Per-row cooldown on the Time.time clock. 0 lets the first click through.
        /// </summary>
        float inviteTime = 0;

        public Transform transform;
        public FriendInfo info;
        public UILabel nameLab;
        public UISprite careerSpr;
        public GameObject buttonObj;

        public FriendItemInfo(Transform trs, FriendInfo info)
        {
            this.transform = trs;
            this.nameLab = trs.FindChild("Name").GetComponent<UILabel>();
            this.careerSpr = trs.FindChild("Career").GetComponent<UISprite>();
            this.buttonObj = trs.FindChild("Button").gameObject;
            this.nameLab.text = info.m_friendName;
            UIResourPath.SetAllSprite(ResourceType.Public, this.careerSpr, PlayerCareer.GetCareerHeadIcon(info.m_friendCareer));
            this.info = info;
            UIEventListener.Get(buttonObj).onClick = (_go) =>
            {
                // The cooldown starts on any accepted click, even when the friend is offline and
                // nothing is sent. For example, a click at t=10 blocks further invites from this
                // row until after t=40, and clicks in between show a prompt instead.
                if (Time.time > inviteTime)
                {
                    inviteTime = Time.time + 30; //30秒邀请一次，防止发送信息次数过多
                    if (info != null && info.m_friendOnline != 0)
                    {
                        U2GS_AddArenaTeamMember msg = new U2GS_AddArenaTeamMember();
                        msg.m_id = info.m_friendID;
                        Network.Networker.Instance.SendMessage(msg);
                    }
                }
                else
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(382412u));
                }
            };

            // Same interaction panel as a member slot, with the same rule that any option except
            // AddFriend closes this panel.
            UIEventListener.Get(transform.gameObject).onClick = (_go) =>
            {
                if (info != null)
                {
                    MutualPanel panel = MutualPanel.Open(info.m_friendName, info.m_friendID, info.m_friendCode, 15, _go);
                    if (panel != null)
                    {
                        panel.onOption = (MutualPanel.TOption opt, ulong id, ulong code, string name, int ex) =>
                        {
                            if (opt != MutualPanel.TOption.AddFriend)
                            {
                                Close();
                            }
                            return false;
                        };
                    }
                }
            };
        }
    }

    const string m_bgPath = "Textures/UI/tianti_bak";

    /// <summary>
    /// Replaced in Awake by the "arena_AddLevel" goods value. Friends below this level get no row.
    /// </summary>
    int minFriendLv = 45;//组队 允许组队的最低等级 默认45级
    const int MaxItemInfoNum = 3;//玩家最多信息个数

    /// <summary>
    /// Slot 0 is reserved for the leader. Slots 1 and 2 take the other members.
    /// </summary>
    TeamItemInfo[] teamItemInfos = new TeamItemInfo[MaxItemInfoNum];//玩家信息

    Vector3 m_startBtnPos = Vector3.zero; //开始按钮的初始化位置
    /// <summary>
    /// A non-leader's button is moved here during matching to put it out of view.
    /// </summary>
    Vector3 m_startBtnHidePos = new Vector3(0, 10000, 0); //隐藏发送位置

    /// <summary>
    /// After SortFriendItem, the list order matches the rows' order on screen.
    /// </summary>
    List<FriendItemInfo> friendItemInfos = new List<FriendItemInfo>();//好友信息

    #region UIObject
    UILabel startBtnLab;
    Transform startBtnTrs;
    Transform matchNameTrs;

    GameObject cloneItemObj;        //最初始的印刷模板
    GameObject teamItemParentObj;   //玩家信息的父视图
    GameObject cloneFriendObj;      //最初始的印刷模板
    GameObject friendParentObj;     //友友玩家信息的父视图

    #endregion
    #endregion

    #region Function

    #region Life

    public static ArenaPreparePanel Open()
    {
        ArenaPreparePanel panel = Singleton<UIManager>.Instance.FindUISceneByType<ArenaPreparePanel>();
        if (panel == null)
        {
            panel = Singleton<UIManager>.Instance.OpenScene<ArenaPreparePanel>("UI/Panel/CrossServerArena/ArenaPreparePanel", true, true);
        }
        else
        {
            panel.gameObject.SetActive(true);
        }
        return panel;
    }

    public static void Close()
    {
        ArenaPreparePanel panel = Singleton<UIManager>.Instance.FindUISceneByType<ArenaPreparePanel>();
        if (panel != null)
        {
            Singleton<UIManager>.Instance.CloseScene(panel, true);
        }
    }

    private void Awake()
    {
        minFriendLv = Goods.GoodsValue.GetValue<int>("arena_AddLevel", minFriendLv);
        Transform anchor = transform.FindChild("Anchor");
        startBtnTrs = anchor.FindChild("TeamPrepare/StartButton");
        // Saved so SetStartLab can move the button back from the hidden position.
        m_startBtnPos = startBtnTrs.localPosition;
        startBtnLab = startBtnTrs.FindChild("Name").GetComponent<UILabel>();
        matchNameTrs = anchor.FindChild("TeamPrepare/MatchingSign");
        teamItemParentObj = anchor.FindChild("TeamPrepare/TeamList").gameObject;
        cloneItemObj = teamItemParentObj.transform.FindChild("TeamItem").gameObject;
        // The templates are scaled to zero so they stay invisible. NGUITools.AddChild resets each
        // clone's scale to one, so friend rows still appear, while TeamItemInfo hides its clone
        // again until it has data.
        cloneItemObj.transform.localScale = Vector3.zero;

        friendParentObj = anchor.FindChild("Friends/List").gameObject;
        cloneFriendObj = friendParentObj.transform.FindChild("FriendItem").gameObject;
        cloneFriendObj.transform.localScale = Vector3.zero;

        UIEventListener.Get(startBtnTrs.gameObject).onClick += OnClick_Start;
        UIEventListener.Get(anchor.FindChild("ButtonClose").gameObject).onClick += OnClick_Close;
        UIEventListener.Get(anchor.FindChild("ButtonMinimize").gameObject).onClick = (_go) =>
        {
            Singleton<UIManager>.Instance.CloseScene(this, true);
        };


        InitTeamMemberInfo();
        InitFriendsInfo();
        InitBgTexture();

        // These three subscriptions must stay paired with the removals in OnPreDestroy, or a
        // destroyed panel would keep receiving friend events.
        Game.Sig.Friend.slot_OnFriendInfoChanged += OnFriendChange;
        Singleton<FriendsManager>.Instance.m_onAddSomeone += OnAdd;
        Singleton<FriendsManager>.Instance.m_onDelSomeone += OnRemove;

        Singleton<CrossServerArenaManager>.Instance.UpdateMainPanelShowInfo();
    }

    protected override void OnPreDestroy()
    {
        Game.Sig.Friend.slot_OnFriendInfoChanged -= OnFriendChange;
        Singleton<FriendsManager>.Instance.m_onAddSomeone -= OnAdd;
        Singleton<FriendsManager>.Instance.m_onDelSomeone -= OnRemove;
    }

    private void OnClick_Close(GameObject go)
    {
        // With more than one member, the player must confirm first. Either path then leaves the
        // same way: close the scene, clear the manager's data, and tell the server the local role
        // has left.
        if (Singleton<CrossServerArenaManager>.Instance.GetArenaPlayerData(false).Count > 1)
        {
            ButtonInformation ok = new ButtonInformation();
            ok.buttonName = Singleton<Locale.TextManager>.Instance.GetTextConfirm();
            ok.buttonDelegate = (_go) =>
            {
                Singleton<UIManager>.Instance.CloseScene(this, true);
                Singleton<CrossServerArenaManager>.Instance.ClearData();
                DeleteArenaTeamMember msg = new DeleteArenaTeamMember();
                msg.m_id = PelnoTra.LPersistentData.lpRoleId;
                msg.m_isMyself = true;
                Network.Networker.Instance.SendMessage(msg);
            };

            ButtonInformation cancel = new ButtonInformation();
            cancel.buttonName = Singleton<Locale.TextManager>.Instance.GetTextCancel();

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, Locale.TextManager.GetText_S(54544u/*还没组齐队伍吧*/), ok, cancel);
        }
        else
        {
            Singleton<UIManager>.Instance.CloseScene(this, true);
            Singleton<CrossServerArenaManager>.Instance.ClearData();
            DeleteArenaTeamMember msg = new DeleteArenaTeamMember();
            msg.m_id = PelnoTra.LPersistentData.lpRoleId;
            msg.m_isMyself = true;
            Network.Networker.Instance.SendMessage(msg);
        }
    }

    /// <summary>
    /// A leader who is matching cancels the matching. A leader who is not matching starts only when
    /// every member is ready, and otherwise gets a prompt. A non-leader toggles their own ready
    /// flag. Without local member data, nothing happens.
    /// </summary>
    private void OnClick_Start(GameObject go)
    {
        CrossServerArenaManager.ArenaPlayerData data = Singleton<CrossServerArenaManager>.Instance.GetArenaPlayerDataById(PelnoTra.LPersistentData.lpRoleId);
        if (data != null)
        {
            if (data.isLeader)
            {
                if (Singleton<CrossServerArenaManager>.Instance.isMatch)
                {
                    CrosArenaMatch msg = new CrosArenaMatch();
                    msg.m_isMatch = false;
                    Network.Networker.Instance.SendMessage(msg);
                }
                else if (Singleton<CrossServerArenaManager>.Instance.AllPlayerIsPrepare())
                {
                    U2GS_StartArena msg = new U2GS_StartArena();
                    Network.Networker.Instance.SendMessage(msg);
                }
                else
                {
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(324080u)/*组队成员都准备好后才能开始*/);
                }
            }
            else
            {
                ArenaTeamMemberPrepare msg = new ArenaTeamMemberPrepare();
                msg.m_id = PelnoTra.LPersistentData.lpRoleId;
                msg.m_isPrepare = !data.isPrepare;
                Network.Networker.Instance.SendMessage(msg);
            }
        }
    }

    void InitBgTexture()
    {
        TextureLoader.AsyncLoadTexture(m_bgPath, (UnityEngine.Object retObject) =>
        {
            Texture2D tex = retObject as Texture2D;
            // Unity's overloaded equality makes a destroyed panel compare equal to null. In that
            // case the loaded texture is unloaded instead of being kept in m_dynaUsedTextures.
            if (this != null)
            {
                UITexture bg = transform.FindChild("Anchor/TeamPrepare/BG/Texture").GetComponent<UITexture>();
                if (bg != null && tex != null)
                {
                    bg.mainTexture = (Texture)tex;
                }
                m_dynaUsedTextures.Add(tex);
            }
            else
            {
                TextureLoader.UnloadTexture(ref tex);
            }
        });
    }
    #endregion

    #region NetMessage
    /// <summary>
    /// Null info triggers a full rebuild. Otherwise only the slot already holding that id is
    /// refreshed, so an id not in any slot changes nothing. The button is updated only when the
    /// info is the local role's.
    /// </summary>
    public void UpdatePlayerInfo(CrossServerArenaManager.ArenaPlayerData info, bool isMatch)
    {
        if (info != null)
        {
            for (int i = 0; i < teamItemInfos.Length; i++)
            {
                TeamItemInfo data = teamItemInfos[i];
                if (data.playerId == info.id)
                {
                    data.SetInfo(info, Singleton<CrossServerArenaManager>.Instance.LPIsLeader());
                    SetStartLab(info, isMatch);
                    break;
                }
            }
        }
        else
        {
            UpdateAllMemberInfo(false);
        }
    }

    public void UpdateIsMatch(bool isMatch)
    {
        // The ready flag is passed as true, so a non-leader's label takes the ready-state text.
        SetStartLab(Singleton<CrossServerArenaManager>.Instance.LPIsLeader(), true, isMatch);
    }

    //好友信息发送变化
    void OnFriendChange(UInt64 id)
    {
        FriendInfo info = Singleton<FriendsManager>.Instance.GetFriendInfo(id);
        // A friend who went offline or can no longer be found loses their row.
        if (info == null || info.m_friendOnline == 0)
        {
            DeleteFriendItem(id);
        }
        else
        {
            // AddFriendItem does not check for an existing row, so any existing row for this
            // friend is removed first and then rebuilt from the current info.
            DeleteFriendItem(id);
            AddFriendItem(info);
        }
    }

    void OnAdd(UInt64 friendID, TFriendType type)
    {
        // Only game friends are handled. Online status is not checked here, and only the level
        // filter in SetFriendItemInfo applies.
        if (type == TFriendType.GameFriend)
        {
            FriendInfo info = Singleton<FriendsManager>.Instance.GetFriendInfo(friendID);
            if (info != null)
            {
                AddFriendItem(info);
            }
        }
    }

    void OnRemove(UInt64 friendID, TFriendType type)
    {
        if (type == TFriendType.GameFriend)
        {
            DeleteFriendItem(friendID);
        }
    }
    #endregion

    #region PlayerTeamInfo
    //组队界面玩家的信息
    void InitTeamMemberInfo()
    {
        for (int i = 0; i < teamItemInfos.Length; i++)
        {
            GameObject addObj = NGUITools.AddChild(teamItemParentObj, cloneItemObj);
            if (addObj != null)
            {
                // Slots are laid out 200 units apart: x = 0, 200, 400. If AddChild returns null,
                // the slot stays null, which the null checks in UpdateAllMemberInfo and
                // SetTeamItemInfo allow for.
                addObj.transform.localPosition = new Vector3(200 * i, 0, 0);
                teamItemInfos[i] = new TeamItemInfo(addObj.transform);
            }
        }
        UpdateAllMemberInfo(true);
    }

    //更新组队界面的玩家信息
    void UpdateAllMemberInfo(bool needCreat)
    {
        List<CrossServerArenaManager.ArenaPlayerData> infoList = Singleton<CrossServerArenaManager>.Instance.GetArenaPlayerData(needCreat);
        // Sorted by force, strongest first. The sort is not stable, so equal forces have no
        // fixed order.
        infoList.Sort((CrossServerArenaManager.ArenaPlayerData a, CrossServerArenaManager.ArenaPlayerData b) => { return b.force.CompareTo(a.force); });//按照战斗力排序
        bool isLeader = Singleton<CrossServerArenaManager>.Instance.LPIsLeader();
        //_data.isLeader为true是第一个按照角色index写 否则是角色自然序列
        int addIndex = 1;
        for (int i = 0; i < teamItemInfos.Length; i++)
        {
            TeamItemInfo data = teamItemInfos[i];
            if (data != null)
            {
                // Every slot is cleared first so that departed members disappear.
                data.Hide();
            }
        }
        for (int i = 0; i < infoList.Count; i++)
        {
            CrossServerArenaManager.ArenaPlayerData _data = infoList[i];
            if (_data != null)
            {
                if (_data.isLeader)
                {
                    SetTeamItemInfo(0, _data, isLeader);
                }
                else
                {
                    SetTeamItemInfo(addIndex, _data, isLeader);
                    addIndex++;
                }
            }
        }

        SetStartLab(Singleton<CrossServerArenaManager>.Instance.GetArenaPlayerDataById(PelnoTra.LPersistentData.lpRoleId), Singleton<CrossServerArenaManager>.Instance.isMatch);
    }

    //更新组队界面干玩家的信息
    TeamItemInfo SetTeamItemInfo(int index, CrossServerArenaManager.ArenaPlayerData data, bool isLeader)
    {
        TeamItemInfo info = null;
        // Indices past slot 2 are ignored and return null, so extra members are not shown.
        if (index >= 0 && index < teamItemInfos.Length)
        {
            info = teamItemInfos[index];
        }

        if (info != null)
        {
            info.SetInfo(data, isLeader);
        }
        return info;
    }

    //设置开始按钮的信息
    void SetStartLab(CrossServerArenaManager.ArenaPlayerData info, bool isMatch)
    {
        // Data for any member other than the local role is ignored.
        if (info != null && info.id == PelnoTra.LPersistentData.lpRoleId)
        {
            SetStartLab(info.isLeader, info.isPrepare, isMatch);
        }
    }

    void SetStartLab(bool isLeader, bool isPrepare, bool isMatch)
    {
        if (isLeader)
        {
            // A leader's button always stays in place. While matching, it shows the same text id
            // that a ready non-leader sees.
            startBtnTrs.transform.localPosition = m_startBtnPos;
            startBtnLab.text = Locale.TextManager.GetText_S(isMatch ? 471776u : 162519u);
        }
        else
        {
            startBtnTrs.transform.localPosition = isMatch ? m_startBtnHidePos : m_startBtnPos;
            startBtnLab.text = Locale.TextManager.GetText_S(isPrepare ? 471776u : 114504u);
        }

        // The matching marker is visible only while matching is active.
        matchNameTrs.localScale = isMatch ? Vector3.one : Vector3.zero;
    }

    #endregion

    #region FriendInfo
    //好友信息
    void InitFriendsInfo()
    {
        Dictionary<UInt64, FriendInfo> friendDict = Singleton<FriendsManager>.Instance.friendDict;
        if (friendDict != null)
        {
            foreach (var v in friendDict.Values)
            {
                // Only online friends are added, and SetFriendItemInfo also applies the level
                // filter. The list is sorted once after all rows exist.
                if (v != null && v.m_friendOnline != 0)
                {
                    SetFriendItemInfo(v);
                }
            }
        }
        SortFriendItem();
    }

    //设置好友信息
    void SetFriendItemInfo(FriendInfo friendInfo)
    {
        if (friendInfo != null && friendInfo.m_friendLevel >= minFriendLv)
        {
            GameObject addObj = NGUITools.AddChild(friendParentObj, cloneFriendObj);
            if (addObj != null)
            {
                // The row gets a provisional place at the end of the list. SortFriendItem then
                // sets its final position.
                addObj.transform.localPosition = new Vector3(0, -70 * friendItemInfos.Count, 0);
                FriendItemInfo data = new FriendItemInfo(addObj.transform, friendInfo);
                friendItemInfos.Add(data);
            }
        }
    }

    //重新排列好友
    void SortFriendItem()
    {
        // Higher level comes first, and equal levels are ordered by ascending friend id. For
        // example, (60, id 5), (50, id 9) and (50, id 3) end up as 5, 3, 9 at y = 0, -70 and -140.
        friendItemInfos.Sort((FriendItemInfo a, FriendItemInfo b) => { if (a.info.m_friendLevel == b.info.m_friendLevel) { return a.info.m_friendID >= b.info.m_friendID ? 1 : -1; } return b.info.m_friendLevel - a.info.m_friendLevel; });//按照等级排序
        for (int i = 0; i < friendItemInfos.Count; i++)
        {
            friendItemInfos[i].transform.localPosition = new Vector3(0, -70 * i, 0);
        }
    }

    void AddFriendItem(FriendInfo friendInfo)
    {
        // Re-sorting runs even when the level filter added no row.
        SetFriendItemInfo(friendInfo);
        SortFriendItem();
    }

    void DeleteFriendItem(UInt64 friendID)
    {
        FriendItemInfo info = friendItemInfos.Find((FriendItemInfo t) => { return t.info != null && t.info.m_friendID == friendID; });
        if (info != null)
        {
            if (info.transform != null)
            {
                // DestroyImmediate removes the row at once, and re-sorting then closes the gap it
                // leaves.
                GameObject.DestroyImmediate(info.transform.gameObject);
            }
            friendItemInfos.Remove(info);

            SortFriendItem();
        }
    }
    #endregion
    #endregion
}

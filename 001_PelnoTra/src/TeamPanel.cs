/*
 * Runs the team window: it keeps one panel instance, wires its buttons in Awake, and fills four
 * grids (friends, nearby players, nearby teams, team members) from data held by TeamManager and
 * FriendsManager. OnOpened subscribes to TeamManager's change callbacks and sends the nearby, team
 * and force requests. The replies come back through those callbacks, which destroy and rebuild the
 * matching grid rows. Row buttons carry a player or team ID in their UIEventListener parameter,
 * and the click handlers unbox that ID to send a team operation. AfterTeamMemberChanged keeps
 * m_members and the two popup lists in step, OnPreDestroy drops the subscriptions, and Update
 * recolors invite buttons every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Common;
using Network.Messages;


/**
 * @class TeamPanel
 * @brief 队伍窗口类
 */
public class TeamPanel : UIScene
{
    private const int KMaxMemberNumber = 3;

    // LIFE'S CYCLE DELEGATE:
    // Do all sorts of operation when onOpened/onClosed.	 

    protected PopupList			m_giveTeamOptions = null;						// 移交队长的选项表
    protected PopupList			m_RemoveOptions = null;							// 踢出队员的选项表
    /// <summary>
    /// Time.time of the last refresh for each tab. The OnClickPage handlers ignore clicks within 2
    /// seconds of these stamps, and OnOpened sets all three after sending its own requests.
    /// </summary>
    protected float				m_lastRequestFriendTime = 0f;
    protected float             m_lastRequestNearbyTime = 0f;
    protected float             m_lastRequestNrTeamTime = 0f;

    /// <summary>
    /// Read once in Awake and flipped locally on each toggle click. The toggle shows the negation
    /// because a checked toggle means refusing invites.
    /// </summary>
    protected bool              m_isAllowInvite = true;

    /// <summary>
    /// IDs of the non-leader members, kept only while the local player is leader. They are in the
    /// same order as the names given to both popups, so a popup index maps straight into this list.
    /// </summary>
    protected List<UInt64>		m_members = new List<UInt64>();
    /// <summary>
    /// Extra option labels for MutualPanel. The buffer is reused and cleared on each member click.
    /// </summary>
    protected List<string>      m_optEx = new List<string>();

    /// <summary>
    /// 申请打开可关闭场景实例（如果场景尚未打开，则打开该场景，否则将场景返回到栈顶）
    /// </summary>
    public static TeamPanel Open()
    {
        // Reuses an existing panel so that only one team window exists at a time.
        TeamPanel scene = Common.UIManager.Instance.FindUISceneByType<TeamPanel>();
        if (scene == null)
        {
            scene = Common.UIManager.Instance.OpenScene<TeamPanel>("UI/Panel/Team/TeamPanel",true,true,true);
        }
        else
        {
            // A reused panel may have been deactivated, so it is shown again before it is
            // refreshed.
            scene.gameObject.SetActive(true);
        }
        // OnOpened runs on both paths, so reopening a reused panel resubscribes and re-requests
        // its data.
        scene.OnOpened();
        return scene;
    }

    /// <summary>
    /// 申请关闭可关闭场景实例（调用此方法关闭场景，如果定义了场景之间的切换过渡动画，将会得到执行；如果不需要场景之间的切换动画，则使用方法：CloseScene()）。
    /// </summary>
    public static void Close()
    {
        TeamPanel scene = Common.UIManager.Instance.FindUISceneByType<TeamPanel>();
        if (scene != null)
        {
            // Does nothing when no panel is open.
            scene.OnClosed();
        }
    }

    private void Awake()
    {
        // Read before the toggle is wired, because the toggle's starting value is set from this
        // field.
        m_isAllowInvite = TeamManager.Instance.IsAllowedBeInvite();

        GameObject closeGo = gameObject.transform.FindChild("Anchor/Close").gameObject;
        if (closeGo != null)
        {
            EventDelegate.Add(closeGo.GetComponent<UIButton>().onClick, OnClosed);
        }

        GameObject inviteBtn = gameObject.transform.FindChild("Anchor/refuseToggle").gameObject;
        if (inviteBtn)
        {
            UIToggle inviteToggle = gameObject.transform.FindChild("Anchor/refuseToggle").GetComponent<UIToggle>();
            if (inviteToggle)
            {
                // The toggle means "refuse invites", so it shows the opposite of the allow flag.
                inviteToggle.value = !m_isAllowInvite;
            }
            // The handler flips m_isAllowInvite instead of reading the toggle, so it relies on the
            // two being set in step just above.
            EventDelegate.Add(inviteBtn.GetComponent<UIButton>().onClick, OnInviteStateChanged);
        }

        Transform giveTeamT = gameObject.transform.FindChild("Anchor/GiveTeam");
        if (giveTeamT != null)
        {
            m_giveTeamOptions = giveTeamT.GetComponent<PopupList>();
            // The popup's selected index is looked up in m_members by OnGiveTeamTo.
            m_giveTeamOptions.changed += OnGiveTeamTo;
            // Both popups start hidden; AfterTeamMemberChanged decides whether they are shown once
            // the leader is known.
            m_giveTeamOptions.gameObject.SetActive(false);
        }
        Transform removeT = gameObject.transform.FindChild("Anchor/remove");
        if (removeT != null)
        {
            m_RemoveOptions = removeT.GetComponent<PopupList>();
            m_RemoveOptions.changed += OnRemoveMember;
            m_RemoveOptions.gameObject.SetActive(false);
        }
        Transform leaveButton = gameObject.transform.FindChild("Anchor/leave");
         if(leaveButton)
         {
            // Hidden until a full member rebuild in OnTeamMemberChanged finds the player is in a
            // team.
            leaveButton.gameObject.SetActive(false);
         }

        // The same variable is reused to wire the three tab buttons: friends, nearby players and
        // nearby teams.
        Transform toggle_friend = gameObject.transform.FindChild("Anchor/Toggle_friend");
        if (toggle_friend != null)
        {
            EventDelegate.Add(toggle_friend.GetComponent<UIButton>().onClick, OnClickPageFriend);
        }
        toggle_friend = gameObject.transform.FindChild("Anchor/Toggle_player");
        if (toggle_friend != null)
        {
            EventDelegate.Add(toggle_friend.GetComponent<UIButton>().onClick, OnClickPageNearby);
        }
        toggle_friend = gameObject.transform.FindChild("Anchor/Toggle_team");
        if (toggle_friend != null)
        {
            EventDelegate.Add(toggle_friend.GetComponent<UIButton>().onClick, OnClickPageNearbyTeam);
        }
    }

    protected void OnOpened()
    {
        // These callbacks rebuild the grids when server replies arrive. OnPreDestroy removes them
        // again.
        TeamManager.Instance.m_onNearbyPlayerChanged += OnNearbyPlayerChanged;
        TeamManager.Instance.m_onTeamMemberChanged += OnTeamMemberChanged;
        TeamManager.Instance.m_onNearbyTeamChanged += OnNearbyTeamChanged;

       TeamManager.Instance.Send_RequestNearbyPlayer();
       TeamManager.Instance.Send_RequestNearbyTeam();
        TeamManager.Instance.Send_RequestTeammateForce();
        // Called before the stamps are set, so the 2-second check compares against the previous
        // stamp. If the panel is reopened within 2 seconds, the friend grid keeps its old rows.
        this.OnClickPageFriend();
        this.m_lastRequestFriendTime = Time.time;
        this.m_lastRequestNearbyTime = Time.time;
        this.m_lastRequestNrTeamTime = Time.time;

        // A changed-player ID of 0 asks for a full rebuild of the member grid from the cached team
        // info.
        this.OnTeamMemberChanged(TeamManager.Instance.m_teamInfo, 0);
    }

    protected void OnClosed()
    {
        // Used by the close button, by Close() and by the mail option. The callbacks are
        // unsubscribed only in OnPreDestroy.
        Common.UIManager.Instance.CloseScene(this, true);
    }

    protected override void OnPreDestroy()
    {
        TeamManager.Instance.m_onNearbyPlayerChanged -= OnNearbyPlayerChanged;
        TeamManager.Instance.m_onTeamMemberChanged -= OnTeamMemberChanged;
        TeamManager.Instance.m_onNearbyTeamChanged -= OnNearbyTeamChanged;
    }

    protected void OnGiveTeamTo(int idx, GameObject go)
    {
        // The popup can report -1 or an index from an older option list, so the index is
        // bounds-checked. Example: with m_members [A, B], index 1 gives the lead to B.
        if (idx >= 0 && idx < m_members.Count)
        {
            TeamManager.Instance.Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_AwardLeader, m_members[idx]);
        }
    }

    protected void OnRemoveMember(int idx, GameObject go)
    {
        if (idx >= 0 && idx < m_members.Count)
        {
            TeamManager.Instance.Send_TeamOperate( TeamManager.TTeamOpType.ETeamOpType_RemoveMember, m_members[idx]);
        }
    }

    /// <summary>
    /// Reply handler for Send_RequestNearbyPlayer. It replaces every row, and null data leaves the
    /// grid empty.
    /// </summary>
    protected void OnNearbyPlayerChanged(GS2U_LoadNearByFriendInfoList data)
    {
        Transform grid = this.transform.FindChild("Anchor/nearbyplayerPanel/Grid");
        if (grid != null)
        {
            foreach (Transform child in grid)
            {
                // Destroy takes effect at the end of the frame, so destroying children while
                // enumerating the grid does not change the loop.
                GameObject.Destroy(child.gameObject);
            }
            

            if (data != null)
            {
                // The row prefab is loaded once per refresh and shared by every row. It is the
                // same prefab the friend tab uses.
                GameObject nearbyPlayerInfo = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Panel/Team/friendList",null);

                for(int i=0; i< data.m_nearbyInfoList.Count;++i)
                {
                    AddNearbyFriendToList(grid, nearbyPlayerInfo, data.m_nearbyInfoList[i]);
                }
            }

            UIGrid gridScript = grid.GetComponent<UIGrid>();
            if (gridScript != null)
            {
                // Rows are all created at the origin. UIGrid lays them out when repositionNow is
                // set, and ResetPosition scrolls the view back to its start.
                gridScript.repositionNow = true;
            }
            UIScrollView ScrollView = grid.parent.GetComponent<UIScrollView>();
            if (ScrollView != null)
            {
                ScrollView.ResetPosition();
            }
        }
    }

    protected void OnNearbyTeamChanged(GS2U_NearTeamInfo data)
    {
        Transform grid = this.transform.FindChild("Anchor/nearbyTeamPanel/Grid");
        if (grid != null)
        {
            foreach (Transform child in grid)
            {
                GameObject.Destroy(child.gameObject);
            }


            // Unlike the nearby player reply, the list inside the message is checked for null as
            // well.
            if (data != null && data.m_teamInfoList != null)
            {
                GameObject nearbyTeamInfo = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Panel/Team/nearbyteamList", null);

                for (int i = 0; i < data.m_teamInfoList.Count; ++i)
                {
                    AddNearbyTeamToList(grid, nearbyTeamInfo, data.m_teamInfoList[i]);
                }
            }

            UIGrid gridScript = grid.GetComponent<UIGrid>();
            if (gridScript != null)
            {
                gridScript.repositionNow = true;
            }
            UIScrollView ScrollView = grid.parent.GetComponent<UIScrollView>();
            if (ScrollView != null)
            {
                ScrollView.ResetPosition();
            }
        }
    }

    /// <summary>
    /// A whoChanged of 0 rebuilds the whole grid; any other value refreshes only that player's row.
    /// AfterTeamMemberChanged runs afterwards in both cases.
    /// </summary>
    protected void OnTeamMemberChanged(TeamManager.TeamInfo data,UInt64 whoChanged)
    {
        Transform grid = this.transform.FindChild("Anchor/Members/Grid");
        if (grid != null)
        {
            if(whoChanged == 0)
            {
                Transform leaveButton = this.transform.FindChild("Anchor/leave");
                if(leaveButton)
                {
                    // Leave is shown only while there is team info. Its parameter is the leader
                    // ID, or 0 when there is no team.
                    leaveButton.gameObject.SetActive(data!=null);
                    UIEventListener leaveListener = UIEventListener.Get(leaveButton.gameObject);
                    leaveListener.onClick = OnLeaveTeamClick;
                    leaveListener.parameter = data == null ? 0 : data.m_leaderID;

                }


                foreach (Transform child in grid)
                {
                    GameObject.Destroy(child.gameObject);
                }

         
                {
                    GameObject member = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Panel/Team/teamList", null);

                    UIGrid gridScript = grid.GetComponent<UIGrid>();
                    UIScrollView ScrollView = grid.parent.GetComponent<UIScrollView>();
                    // Slot 0 is kept for the leader, so the other members count up from 1.
                    int index = 1;
                    // Uses 138 when the grid has no UIGrid component, and a zero view size when
                    // there is no scroll view.
                    int height = gridScript != null ? (int)gridScript.cellHeight : 138;
                    Vector2 viewSize = ScrollView != null ? ScrollView.transform.GetComponent<UIPanel>().GetViewSize() : Vector2.zero;
                    if(data!=null)
                    {
                        for(int i=0; i< data.m_members.Count;++i)
                        {
                            if(data.m_members[i]!=null)
                            {
                                bool isLeader = (data.m_members[i].m_playerID == data.m_leaderID);
                                // Example: members [B, L, C] with L as leader gives B slot 1, L
                                // slot 0 and C slot 2.
                                int idx = isLeader ? 0 : index++;
                                GameObject memberItem = AddTeamMemberToList(grid, member, data.m_members[i], data.m_leaderID, idx);
                                // Rows are placed by hand from the top of the view downwards. With
                                // a view height of 414 and a row height of 138, slots 0, 1 and 2
                                // land at y = 138, 0 and -138.
                                memberItem.transform.localPosition = new Vector3(0, viewSize.y / 2 - height * (idx + 0.5f), 0);
                            }
                        }
                    }
                }
              
            }
            else
            {
                // Member rows are named by slot index, so the row is found by the player ID stored
                // as its click parameter.
                Transform memberItem = null;
                foreach (Transform child in grid)
                {
                    UIEventListener rowListener = child.GetComponent<UIEventListener>();
                    if (rowListener != null && rowListener.parameter is UInt64 && (UInt64)rowListener.parameter == whoChanged)
                    {
                        memberItem = child;
                        break;
                    }
                }
             
                // This path reads data without a null check, so a nonzero whoChanged has to come
                // with team info.
                TeamManager.TeamMember teamMember = data.GetMember(whoChanged);
                if (memberItem != null && teamMember != null)
                {
                    SetupMember(memberItem.gameObject, teamMember, data.m_leaderID);
                }
            }

        }

        AfterTeamMemberChanged();
    }

    /// <summary>
    /// Filled by OnClickPageFriend from FriendsManager's cached dictionary, not from a server
    /// reply.
    /// </summary>
    protected void OnFriendListChanged(Dictionary<UInt64, FriendInfo> data)
    {
        Transform grid = this.transform.FindChild("Anchor/friendPanel/Grid");
        if (grid != null)
        {
            foreach (Transform child in grid)
            {
                GameObject.Destroy(child.gameObject);
            }
            if (data != null)
            {
                GameObject friend = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Panel/Team/friendList", null);
                // Row order follows the dictionary's enumeration order.
                foreach (FriendInfo info in data.Values)
                {
                    AddFriendToList(grid, friend, info);
                }
            }

            UIGrid gridScript = grid.GetComponent<UIGrid>();
            if (gridScript != null)
            {
                gridScript.repositionNow = true;
            }
            UIScrollView ScrollView = grid.parent.GetComponent<UIScrollView>();
            if (ScrollView != null)
            {
                ScrollView.ResetPosition();
            }

        }
    }

    protected void OnInviteStateChanged()
    {
        // The flag is flipped first so that the new state is what gets sent.
        m_isAllowInvite = !m_isAllowInvite;
        TeamManager.Instance.Send_ChangeInviteState(m_isAllowInvite);
    }

    /// <summary>
    /// Builds one friend row. Its invite button carries the friend ID for OnInviteFriend.
    /// </summary>
    private void AddFriendToList(Transform parent, GameObject prefab, FriendInfo info)
    {
        GameObject go = Instantiate(prefab) as GameObject;
        if (info != null && go != null)
        {
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.layer = parent.gameObject.layer;
            // The row is named by its friend ID because SetState parses the name back into an ID
            // with Convert.ToUInt64.
            go.name = info.m_friendID.ToString();

            Transform btn = go.transform.FindChild("Button");
            UIEventListener listener = UIEventListener.Get(btn.gameObject);
            listener.onClick = OnInviteFriend;
            // The ID is boxed as UInt64, and OnInviteFriend unboxes it with that exact type.
            listener.parameter = info.m_friendID;

            UILabel label = go.transform.FindChild("name").GetComponent<UILabel>();
            if (label)
            {
                label.text = info.m_friendName;
            }
            label = go.transform.FindChild("level").GetComponent<UILabel>();
            if (label)
            {
                label.text = info.m_friendLevel.ToString();
            }
            label = go.transform.FindChild("career").GetComponent<UILabel>();
            if (label)
            {
                label.text = PlayerCareer.GetCareerName(info.m_friendCareer);
            }
        }
    }
    /// <summary>
    /// Builds one nearby-team row. Its button carries the team ID for OnApplyInTeam.
    /// </summary>
    private void AddNearbyTeamToList(Transform parent, GameObject prefab, NearTeamInfo info)
    {
        GameObject go = Instantiate(prefab) as GameObject;
        if (info != null && go != null)
        {
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.layer = parent.gameObject.layer;
            // Named by leader name rather than ID. This grid is not scanned by Update, so the name
            // does not need to parse as a number.
            go.name = info.m_leaderName;
 

            Transform btn = go.transform.FindChild("Button");
            UIEventListener listener = UIEventListener.Get(btn.gameObject);
            listener.onClick = OnApplyInTeam;
            // OnApplyInTeam unboxes this as Int64, so the boxed value has to be exactly Int64.
            listener.parameter = info.m_teamID;

            UILabel label = go.transform.FindChild("name").GetComponent<UILabel>();
            if (label)
            {
                label.text = info.m_leaderName;
            }
            label = go.transform.FindChild("level").GetComponent<UILabel>();
            if (label)
            {
                label.text = info.m_leaderLevel.ToString();
            }
            label = go.transform.FindChild("teamNum").GetComponent<UILabel>();
            if (label)
            {
                label.text = info.m_numberOfTeam.ToString();
            }        

        }
    }
    /// <summary>
    /// Builds a nearby-player row from the friend-row prefab, in the same way as AddFriendToList.
    /// </summary>
    private void AddNearbyFriendToList(Transform parent, GameObject prefab, BlackOrNearbyinfo info)
    {
        GameObject go = Instantiate(prefab) as GameObject;
        if (info != null && go != null)
        {
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.layer = parent.gameObject.layer;
            // Named by ID because Update runs SetState over this grid too.
            go.name = info.m_friendID.ToString();

            Transform btn = go.transform.FindChild("Button");
            UIEventListener listener = UIEventListener.Get(btn.gameObject);
            listener.onClick = OnInviteFriend;
            listener.parameter = info.m_friendID;

            UILabel label = go.transform.FindChild("name").GetComponent<UILabel>();
            if (label)
            {
                label.text = info.m_friendName;
            }
            label = go.transform.FindChild("level").GetComponent<UILabel>();
            if (label)
            {
                label.text = info.m_friendLevel.ToString();
            }
            label = go.transform.FindChild("career").GetComponent<UILabel>();
            if (label)
            {
                label.text = PlayerCareer.GetCareerName(info.m_friendCareer);
            }
        }
    }

    /// <summary>
    /// Creates a member row, names it by its slot and fills it through SetupMember. The caller then
    /// sets its position.
    /// </summary>
    private GameObject AddTeamMemberToList(Transform parent, GameObject prefab, TeamManager.TeamMember info, UInt64 leaderID, int idx)
    {
        GameObject go = Instantiate(prefab) as GameObject;
        if (go != null)
        {
            go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.layer = parent.gameObject.layer;
            // The name is the slot index, not the player ID, which is why partial updates find a
            // row by its click parameter.
            go.name = idx.ToString();

            SetupMember(go, info, leaderID);
        }

        return go;
    }

    /// <summary>
    /// Fills one member row, including buttons, labels, career sprites and click handling. When
    /// info is null, the labels fall back to the local player's own name, level, career and force.
    /// </summary>
    private void SetupMember(GameObject item, TeamManager.TeamMember info, UInt64 leaderID)
    {
        if (item == null)
        {
            return;
        }

        PelnoTra.RolePropertyComponent props = PelnoTra.LPersistentData.props;

        // With no info, both buttons are hidden anyway by the info == null checks below.
        bool isLpLeader = true;
        bool isMember = false;
        PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
        UInt64 lpForce = player.GetForce(true);
				

        if (info != null)
        {
            UInt64 id = props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID);
            isLpLeader = (id == leaderID);
            // isMember is true when this row's player is the leader. It drives the leader flag and
            // hides the give and remove buttons on the leader's own row.
            isMember = (info.m_playerID == leaderID);

            if(info.m_playerID == id)
            {
                // The local player's row shows the live force from the player object. This value
                // is also written into the shared TeamMember.
                info.m_force = lpForce;
            }
        }

        Transform giveTeamT = item.transform.FindChild("giveTeam");
        if (giveTeamT)
        {
            // The button shows only when the local player leads and this row is someone else.
            // Example: if the leader views member X's row, isLpLeader is true and isMember is
            // false, so the button is wired to X's ID.
            if (info == null || !isLpLeader || (isLpLeader && isMember))
            {
                giveTeamT.gameObject.SetActive(false);
            }
            else
            {
                UIEventListener listener = UIEventListener.Get(giveTeamT.gameObject);
                listener.onClick = OnGiveLeader;
                listener.parameter = info.m_playerID;
            }
        }

        Transform removeT = item.transform.FindChild("remove");
        if (removeT)
        {
            if (info == null || !isLpLeader || (isLpLeader && isMember))
            {
                removeT.gameObject.SetActive(false);
            }
            else
            {
                UIEventListener listener = UIEventListener.Get(removeT.gameObject);
                listener.onClick = OnRemoveMember;
                listener.parameter = info.m_playerID;
            }
        }

        UILabel label = item.transform.FindChild("name").GetComponent<UILabel>(); ;
        if (label)
        {
            label.text = info == null ? (string)props.GetBaseProp<string>(RolebaseAttribute.Name) : info.m_playerName;
        }
        label = item.transform.FindChild("level").GetComponent<UILabel>(); ;
        if (label)
        {
            label.text = info == null ? props.GetBaseProp<Int32>(RolebaseAttribute.Level).ToString() : info.m_level.ToString();
        }
        Transform leaderFlag = item.transform.FindChild("team");
        if (leaderFlag != null)
        {
            // The leader flag is shown only on the leader's row.
            leaderFlag.gameObject.SetActive(isMember);            
        }

        Int32 career = info == null ? props.GetBaseProp<Int32>(RolebaseAttribute.Career) : info.m_career;
        UISprite sprite = item.transform.FindChild("roleHead").GetComponent<UISprite>();
        if (sprite)
        {
            sprite.spriteName = PlayerCareer.GetCareerHead(career);
            // Resizes the head sprite to the atlas entry's own size, since each career head may
            // differ in size.
            if (sprite.atlas != null)
            {
                UISpriteData data = sprite.atlas.GetSprite(sprite.spriteName);
                if (data != null)
                {
                    sprite.width = data.width;
                    sprite.height = data.height;
                }
            }
            // Offline members are drawn gray. A null info, meaning the local player, is always
            // drawn white.
            sprite.color = (info != null && !info.m_isOnline) ? Color.gray : Color.white;
        }
        label = item.transform.FindChild("carrer").GetComponent<UILabel>(); ;
        if (label)
        {
            label.text = PlayerCareer.GetCareerName(career);
        }
        sprite = item.transform.FindChild("carrerIcon").GetComponent<UISprite>();
        if (sprite)
        {
            sprite.spriteName = PlayerCareer.GetCareerHeadIcon(career);
            sprite.color = (info != null && !info.m_isOnline) ? Color.gray : Color.white;
        }
        label = item.transform.FindChild("Force").GetComponent<UILabel>();
        if (label)
        {
            label.text = info != null ? info.m_force.ToString() : lpForce.ToString();
        }

        // Only rows with member info can be clicked. The collider matches the background sprite so
        // that the whole row takes clicks.
        if (info != null)
        {
            UISprite bg = item.transform.GetComponent<UISprite>();
            BoxCollider bc = NGUITools.AddMissingComponent<BoxCollider>(item);
            bc.size = new Vector3(bg.width, bg.height);
            UIEventListener listener = UIEventListener.Get(item);
            // Stored as UInt64, which both the partial-update lookup and OnClickMember read back.
            listener.parameter = info.m_playerID;
            listener.onClick = OnClickMember;
        }
    }

    private void OnClickMember(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        // Needs current team info, because the clicked ID is resolved against it.
        if (listener && TeamManager.Instance.m_teamInfo != null)
        {
            UInt64 id = (UInt64)listener.parameter;
            bool isFriend = FriendsManager.Instance.GetFriendInfo(id) != null;

            TeamManager.TeamMember member = TeamManager.Instance.m_teamInfo.GetMember(id);
            if (member != null)
            {
                m_optEx.Clear();
                // The give-leader entry is offered only to the leader, and never on the leader's
                // own row. MutualPanel reports it back as TOption.Ex.
                if (TeamManager.Instance.isLpLeader() && id != TeamManager.Instance.m_teamInfo.m_leaderID)
                {
                    m_optEx.Add(Locale.TextManager.GetText_S(Locale.TextDef.team_give_leader));
                }
                // Add-friend is offered only when the player is not already a friend. Check-info,
                // chat and mail are always offered.
                MutualPanel.TOption flag = (isFriend ? MutualPanel.TOption.None : MutualPanel.TOption.AddFriend) | MutualPanel.TOption.CheckInfo | MutualPanel.TOption.Chat | MutualPanel.TOption.SendMail;
                
                MutualPanel panel = MutualPanel.Open(member.m_playerName, id, member.m_code, (UInt32)flag, go, m_optEx);
                panel.onOption = OnMutualOption;
            }
        }
    }
    private bool OnMutualOption(MutualPanel.TOption opt, UInt64 id, UInt64 code, string name, int ex)
    {
        // Ex stands for the single extra option (give leader), so the ex index is not checked.
        // Only this case returns true.
        if (opt == MutualPanel.TOption.Ex)
        {
            TeamManager.Instance.Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_AwardLeader, id);
            return true;
        }
        else if (opt == MutualPanel.TOption.SendMail)
        {
            // Choosing mail closes the team window but still returns false.
            this.OnClosed();
        }

        return false;
    }

    private void OnClickPageFriend()
    {
        // Throttles the tab to one refresh per 2 seconds. Example: last refresh at 10.0, a click
        // at 11.5 is ignored and a click at 12.1 refreshes. This tab rebuilds from local data and
        // sends no request.
        if (Time.time - this.m_lastRequestFriendTime > 2.0f)
        {
            this.m_lastRequestFriendTime = Time.time;

            this.OnFriendListChanged( FriendsManager.Instance.friendDict );
        }
       
    }

    private void OnClickPageNearby()
    {
        if (Time.time - this.m_lastRequestNearbyTime > 2.0f)
        {
            this.m_lastRequestNearbyTime = Time.time;

            // The reply arrives later through OnNearbyPlayerChanged.
            TeamManager.Instance.Send_RequestNearbyPlayer();
        }

    }

    private void OnClickPageNearbyTeam()
    {
        if (Time.time - this.m_lastRequestNrTeamTime > 2.0f)
        {
            this.m_lastRequestNrTeamTime = Time.time;

            // The reply arrives later through OnNearbyTeamChanged.
            TeamManager.Instance.Send_RequestNearbyTeam();
        }

    }
    

    private void OnInviteFriend(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener)
        {
            UInt64 id = (UInt64)listener.parameter;
            // The friend ID is the target of the invite; friend and nearby-player rows share this
            // handler.
            TeamManager.Instance.Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_Invite, id);
        }
    }

    private void OnApplyInTeam(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener)
        {
            // Unboxed as Int64 to match the stored team ID, then converted to UInt64 for the
            // request.
            Int64 id = (Int64)listener.parameter;
            TeamManager.Instance.Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_ApplyIn, (UInt64)id);
        }
    }

    private void OnGiveLeader(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener)
        {
            UInt64 id = (UInt64)listener.parameter;
            TeamManager.Instance.Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_AwardLeader,id);
        }
    }
    private void OnRemoveMember(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener)
        {
            UInt64 id = (UInt64)listener.parameter;
            TeamManager.Instance.Send_TeamOperate(TeamManager.TTeamOpType.ETeamOpType_RemoveMember, id);
        }
    }

    private void OnLeaveTeamClick(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener)
        {
            UInt64 id = (UInt64)listener.parameter;

            // The leave request takes no ID argument.
            TeamManager.Instance.Send_LeaveAwayTeam();
        }
    }

    /// <summary>
    /// Rebuilds the ID list and popup options whenever the set of non-leader members changes while
    /// the local player is leader. Outside a team, or when not leader, the lists stay empty.
    /// </summary>
    void AfterTeamMemberChanged()
    {
        bool isLpLeader = false;
        bool isChanged = false;
        List<string> memberNames = new List<string>();
        List<UInt64> memberIds = new List<UInt64>();
        if (TeamManager.Instance.isInTeam())
        {
            TeamManager.TeamInfo info = TeamManager.Instance.m_teamInfo;
            PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
            UInt64 id = player.props.GetBaseProp<UInt64>(RolebaseAttribute.RoleID);
            UInt64 leaderID = info.m_leaderID;

            // The role ID is read from the local player's props and compared with the team's
            // leader ID.
            isLpLeader = (id == leaderID);

            if (isLpLeader)
            {
                for (int i = 0; i < info.m_members.Count; ++i)
                {
                    if (info.m_members[i].m_playerID != leaderID)
                    {
                        memberNames.Add(info.m_members[i].m_playerName);
                        memberIds.Add(info.m_members[i].m_playerID);
                    }
                }
            }
        }

        // Compares the two lists as sets, so order alone is not a change. Example: m_members [A,
        // B] against new [B, A] has equal counts and all IDs present in both, so it is unchanged.
        // An empty new list against a non-empty m_members is a change.
        isChanged = m_members.Count != memberIds.Count;
        if (!isChanged)
        {
            for (int i = 0; i < m_members.Count; ++i)
            {
                if (isChanged = !memberIds.Contains(m_members[i]))
                {
                    break;
                }
            }
        }
        if (!isChanged)
        {
            for (int i = 0; i < memberIds.Count; ++i)
            {
                if (isChanged = !m_members.Contains(memberIds[i]))
                {
                    break;
                }

            }
        }

        if (isChanged)
        {
            // m_members is replaced in the new order, which matches memberNames, so popup indexes
            // stay aligned.
            m_members.Clear();
            for (int i = 0; i < memberIds.Count; ++i)
            {
                m_members.Add(memberIds[i]);
            }

            if (m_RemoveOptions != null)
            {
                // The remove popup is visible only to a leader who has at least one other member.
                m_RemoveOptions.gameObject.SetActive(isLpLeader && m_members.Count>0);
            }
            if (isLpLeader && m_RemoveOptions != null)
            {
                m_RemoveOptions.SetOptions(memberNames, PopupList.Expanding.Up, null, -1);
            }
            if (m_giveTeamOptions != null)
            {
                // The give popup is always hidden here, but a leader still gets its options
                // filled.
                m_giveTeamOptions.gameObject.SetActive(false);
            }
            if (isLpLeader && m_giveTeamOptions != null)
            {
                m_giveTeamOptions.SetOptions(memberNames, PopupList.Expanding.Up, null, -1);
            }
        }
    }

    /// <summary>
    /// Enables or grays a row's invite button from TeamManager's check on the ID parsed from the
    /// row name. A name that is not a number makes Convert.ToUInt64 throw.
    /// </summary>
    private void SetState(Transform item)
    {
        if (item)
        {
            bool able = TeamManager.Instance.IsInviteAble(System.Convert.ToUInt64(item.name));
           
            Transform btnT = item.FindChild("Button");
            if (btnT!=null)
            {
                (btnT.GetComponent<UIButton>()).enabled = able;
            }
            Transform child = btnT.FindChild("Background");
            UISprite sprite = (child == null) ? null : child.GetComponent<UISprite>();
            if (sprite != null)
            {
                // The background, flag and label sprites all turn gray when the player cannot be
                // invited.
                sprite.color = able ? Color.white : Color.gray;
            }
            child = btnT.FindChild("Flag");
            sprite = (child == null) ? null : child.GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.color = able ? Color.white : Color.gray;
            }
            child = btnT.FindChild("Label");
            sprite = (child == null) ? null : child.GetComponent<UISprite>();
            if (sprite != null)
            {
                sprite.color = able ? Color.white : Color.gray;
            }
        }
    }
   
    /// <summary>
    /// Runs every frame over the friend and nearby-player grids, so invite availability follows
    /// TeamManager without needing an event. The nearby-team and member grids are not scanned.
    /// </summary>
    void Update()
    {
        Transform grid = this.transform.FindChild("Anchor/friendPanel/Grid");
        for(int i=0; i< grid.childCount;++i)
        {
            SetState(grid.GetChild(i));
        }
        Transform nearbyGrid = this.transform.FindChild("Anchor/nearbyplayerPanel/Grid");
        for (int i = 0; i < nearbyGrid.childCount; ++i)
        {
            SetState(nearbyGrid.GetChild(i));
        }
    }
}

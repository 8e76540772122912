/*
 * Drives the friends window with four paged lists: friends, temporary contacts, blacklist and
 * nearby players, each a grid of reused row objects under a scroll view. Start wires the close
 * button, the page tabs and the search box, then LoadUI fills the first three grids. The nearby
 * grid is filled only from OnNearbyChanged. OnOpen registers for online/offline signals and for
 * FriendsManager add, remove and nearby events, which lead to Reload, OnAdd, OnRemove and
 * LoadNearbyPlayers. Each loader reuses grid children by index before adding new ones, and rows
 * are stacked from the top of the scroll view's clip area.
 */
using System;
using System.Collections.Generic;
using Common;
using Network;
using Network.Messages;
using UnityEngine;

public class FriendsPanel : UIScene
{
    /// <summary>
    /// Found in Start; stays null when the object has no UIInput, and then no change handler is
    /// attached.
    /// </summary>
    private UIInput m_searchInput;
    /// <summary>
    /// Last text seen from the search box, so OnInputChange can tell a real change from a repeat.
    /// </summary>
    private string m_searchText = string.Empty;

    /// <summary>
    /// Friend entries in display order, rebuilt by SortFriends on each LoadFriend; child i of the
    /// friend grid shows entry i.
    /// </summary>
    private List<FriendInfo> m_sortedFriends = new List<FriendInfo>();


    /// <summary>
    /// Reuses an existing instance when one is found and only reactivates it. OnOpen runs on every
    /// open, so its event subscriptions are removed and added again each time.
    /// </summary>
    public static FriendsPanel Open()
    {
        // Looks for a panel the UI manager already holds, so reopening shows that panel again
        // instead of loading the prefab a second time.
        FriendsPanel instance = Singleton<UIManager>.Instance.FindUISceneByType<FriendsPanel>();

        if (instance == null)
        {
            instance = Singleton<UIManager>.Instance.OpenScene<FriendsPanel>(
                "UI/Panel/Friends/FriendsPanel", true, true, true);
        }
        else
        {
            instance.gameObject.SetActive(true);
        }

        instance.OnOpen();
        return instance;
    }

    public static void Close()
    {
        FriendsPanel instance = Singleton<UIManager>.Instance.FindUISceneByType<FriendsPanel>();

        if (instance != null)
        {
            // OnClose does not read its GameObject argument; this is the same path the close
            // button takes.
            instance.OnClose(null);
        }
    }


    void Start()
    {
        base.Start();

        GameObject button = transform.FindChild("Anchor/ButtonClose").gameObject;
        UIEventListener listener = UIEventListener.Get(button);
        if (listener)
        {
            listener.onClick += OnClose;
        }

        Transform t = transform.FindChild("Anchor/Option/A_FriendList");
        if (t != null)
        {
            // Checking the friend-list tab makes the friend page the one shown when the panel
            // first starts.
            t.GetComponent<UIToggle>().value = true;
        }

        // 初始化Input 控件
        GameObject searcher = transform.FindChild("Anchor/Content4/Anchor/Input").gameObject;
        m_searchInput = searcher == null ? null : searcher.GetComponent<UIInput>();
        if (m_searchInput != null)
        {
            // Every change of the box text is routed to OnInputChange.
            EventDelegate.Add(m_searchInput.onChange, new EventDelegate.Callback(OnInputChange));
        }

        // 好友列表
        Transform curPageButton = transform.FindChild("Anchor/Option/A_FriendList");
        if (curPageButton)
        {
            UIEventListener eventListener = UIEventListener.Get(curPageButton.gameObject);
            // The page type is stored on the tab's listener; OnSelectPage reads it back to pick
            // which scroll view to reset.
            eventListener.parameter = TFriendType.EFriendType_Friend;
            eventListener.onClick += OnSelectPage;
        }

        // 陌生好友
        curPageButton = transform.FindChild("Anchor/Option/B_TempFriend");
        if (curPageButton)
        {
            UIEventListener eventListener = UIEventListener.Get(curPageButton.gameObject);
            eventListener.parameter = TFriendType.EFriendType_Temp;
            eventListener.onClick += OnSelectPage;
        }

        // 黑名单
        curPageButton = transform.FindChild("Anchor/Option/C_BlackList");
        if (curPageButton)
        {
            UIEventListener eventListener = UIEventListener.Get(curPageButton.gameObject);
            eventListener.parameter = TFriendType.EFriendType_Black;
            eventListener.onClick += OnSelectPage;
        }

        // 附近的人
        curPageButton = transform.FindChild("Anchor/Option/D_AddFriend");
        if (curPageButton)
        {
            UIEventListener eventListener = UIEventListener.Get(curPageButton.gameObject);
            eventListener.parameter = TFriendType.EFriendType_Nearby;
            eventListener.onClick += OnSelectPage;
        }

        // Builds the friend, temporary and blacklist grids; the nearby grid waits for
        // OnNearbyChanged.
        LoadUI();
    }


    void OnOpen()
    {
        // Removing a handler that is not subscribed leaves a delegate unchanged, so these removals
        // do nothing on the first open.
        Game.Sig.Friend.slot_OnFriendOffline -= this.OnFriendOnOffLine;
        Game.Sig.Friend.slot_OnFriendOnline -= this.OnFriendOnOffLine;
        Singleton<FriendsManager>.Instance.m_onAddSomeone -= OnAdd;
        Singleton<FriendsManager>.Instance.m_onDelSomeone -= OnRemove;
        Singleton<FriendsManager>.Instance.m_onNearbyChanged -= OnNearbyChanged;
        Game.Sig.Friend.slot_OnFriendOffline += this.OnFriendOnOffLine;    // 好友下线
        Game.Sig.Friend.slot_OnFriendOnline += this.OnFriendOnOffLine;     // 好友上线
        Singleton<FriendsManager>.Instance.m_onAddSomeone += OnAdd;
        Singleton<FriendsManager>.Instance.m_onDelSomeone += OnRemove;
        Singleton<FriendsManager>.Instance.m_onNearbyChanged += OnNearbyChanged;

        // Asks for nearby players on every open; the nearby grid itself is rebuilt only when
        // m_onNearbyChanged, subscribed above, is raised.
        Singleton<FriendsManager>.Instance.Send_QurryNearbyFriendListRequest();
    }

    void OnClose(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this, true);
    }

    /// <summary>
    /// Drops every subscription made in OnOpen so the long-lived signal and manager objects stop
    /// calling into a destroyed panel.
    /// </summary>
    protected override void OnPreDestroy()
    {
        Game.Sig.Friend.slot_OnFriendOnline -= this.OnFriendOnOffLine;    // 好友上线
        Game.Sig.Friend.slot_OnFriendOffline -= this.OnFriendOnOffLine;     // 好友下线
        Singleton<FriendsManager>.Instance.m_onAddSomeone -= OnAdd;
        Singleton<FriendsManager>.Instance.m_onDelSomeone -= OnRemove;
        Singleton<FriendsManager>.Instance.m_onNearbyChanged -= OnNearbyChanged;
    }

    /// <summary>
    /// Orders by m_friendLevel, highest first: when a has the lower level it returns 1 and goes
    /// after b, so levels 30, 12, 45 sort as 45, 30, 12. A null entry compares equal to anything.
    /// </summary>
    int SortByLevel(FriendInfo a, FriendInfo b)
    {
        if (a != null && b != null)
        {
            if (a.m_friendLevel == b.m_friendLevel)
            {
                return 0;
            }
            else if (a.m_friendLevel < b.m_friendLevel)
            {
                return 1;
            }
            else
            {
                return -1;
            }
        }

        return 0;
    }

    /// <summary>
    /// Rebuilds m_sortedFriends from friendDict in three blocks: online friends without
    /// m_friendLuckyCoin, then online friends with it, then all offline friends, each block highest
    /// level first. For example online A (level 20, lucky), B (10), C (30) and offline D (50) give
    /// C, B, A, D. List.Sort is not stable, so friends of equal level have no fixed order among
    /// themselves.
    /// </summary>
    void SortFriends()
    {
        m_sortedFriends.Clear();

        Dictionary<ulong, FriendInfo> dict = Singleton<FriendsManager>.Instance.friendDict;
        List<FriendInfo> online = new List<FriendInfo>();
        List<FriendInfo> offline = new List<FriendInfo>();
        foreach (KeyValuePair<ulong, FriendInfo> kv in dict)
        {
            // Any non-zero m_friendOnline counts as online.
            if (kv.Value.m_friendOnline != 0)
            {
                online.Add(kv.Value);
            }
            else
            {
                offline.Add(kv.Value);
            }
        }

        List<FriendInfo> onlineLucky = new List<FriendInfo>();
        List<FriendInfo> onlineNormal = new List<FriendInfo>();
        for (int i=0; i<online.Count; ++i)
        {
            if (online[i].m_friendLuckyCoin == true)
            {
                onlineLucky.Add(online[i]);
            }
            else
            {
                onlineNormal.Add(online[i]);
            }
        }

        onlineNormal.Sort(SortByLevel);
        m_sortedFriends.AddRange(onlineNormal);

        onlineLucky.Sort(SortByLevel);
        m_sortedFriends.AddRange(onlineLucky);


        offline.Sort(SortByLevel);
        m_sortedFriends.AddRange(offline);
    }


    #region Load UI

    void LoadUI()
    {
        LoadFriend();
        LoadTempFriend();
        LoadBlacklist();
        InitSearchComponent();
    }

    void LoadFriend()
    {
        UIScrollView scroll = GetScrollView(TFriendType.EFriendType_Friend);
        UIGrid grid = GetGrid(TFriendType.EFriendType_Friend);
        GameObject prefab = GetPrefab(TFriendType.EFriendType_Friend);

        // Sorting happens before the rows are reused, so each reused child gets the entry for its
        // new position.
        SortFriends();

        Vector3 viewSize = GetScrollViewClipSize(scroll);
        Vector3 gridSize = new Vector3(grid.cellWidth, grid.cellHeight, 0);
        int index = 0;

        for (int i = 0, imax = m_sortedFriends.Count; i < imax; ++i)
        {
            GameObject go = null;
            // Children beyond the friend count are not hidden here; Reload hides all rows before
            // calling this, so unused rows stay off.
            if (index < grid.transform.childCount)
            {
                go = grid.transform.GetChild(index).gameObject;
            }
            else
            {
                go = NGUITools.AddChild(grid.gameObject, prefab);
            }

            // Stacks row i downward from the top of the clip area, centred in its cell: with a
            // clip height of 400 and a cell height of 100, row 0 sits at y 150 and row 1 at y 50.
            // With no scroll view the clip size is zero, so row 0 would sit at y -50.
            go.transform.localPosition = new Vector3(0, viewSize.y / 2.0f - gridSize.y * (i + 0.5f), 0);
            go.SetActive(true);

            // AddMissingComponent keeps a reused row's existing component, so SetData refreshes it
            // instead of adding a second one.
            FriendsListComponent component = NGUITools.AddMissingComponent<FriendsListComponent>(go);
            component.SetData(m_sortedFriends[i]);

            ++index;
        }

        // Positions were set by hand above, so the grid is told not to sort its children.
        grid.sorting = UIGrid.Sorting.None;

        // With four rows or fewer the list jumps back to the top after each load; longer lists
        // keep their scroll offset.
        if (index <= 4 && scroll != null)
        {
            scroll.ResetPosition(); // 数量较少时，点击Reload就跳回首位
        }
    }

    void LoadTempFriend()
    {
        UIGrid grid = GetGrid(TFriendType.EFriendType_Temp);
        GameObject prefab = GetPrefab(TFriendType.EFriendType_Temp);
        int index = 0;

        // Rows follow the dictionary's enumeration order; Reposition then stacks the active ones
        // from the top.
        foreach (KeyValuePair<ulong, TempInfo> kv in Singleton<FriendsManager>.Instance.m_tempDict)
        {
            GameObject go = null;
            if (index < grid.transform.childCount)
            {
                go = grid.transform.GetChild(index).gameObject;
            }
            else
            {
                go = NGUITools.AddChild(grid.gameObject, prefab);
            }

            go.SetActive(true);

            TempFriendComponent component = NGUITools.AddMissingComponent<TempFriendComponent>(go);
            component.SetData(kv.Value);

            ++index;
        }

        UIScrollView scroll = GetScrollView(TFriendType.EFriendType_Temp);
        Reposition(grid, scroll);
    }

    void LoadBlacklist()
    {
        UIGrid grid = GetGrid(TFriendType.EFriendType_Black);
        GameObject prefab = GetPrefab(TFriendType.EFriendType_Black);
        int index = 0;

        // Same reuse-then-append pattern as LoadTempFriend, fed from m_blackDict.
        foreach (KeyValuePair<ulong, BlackOrNearbyinfo> kv in Singleton<FriendsManager>.Instance.m_blackDict)
        {
            GameObject go = null;
            if (index < grid.transform.childCount)
            {
                go = grid.transform.GetChild(index).gameObject;
            }
            else
            {
                go = NGUITools.AddChild(grid.gameObject, prefab);
            }

            go.SetActive(true);

            BlackComponent component = NGUITools.AddMissingComponent<BlackComponent>(go);
            component.SetData(kv.Value);

            ++index;
        }

        UIScrollView scroll = GetScrollView(TFriendType.EFriendType_Black);
        Reposition(grid, scroll);
    }

    void LoadNearbyPlayers()
    {
        UIGrid grid = GetGrid(TFriendType.EFriendType_Nearby);

        // Hides every row first because this runs straight from OnNearbyChanged, not through
        // Reload; rows left over from a longer earlier list stay hidden and Reposition skips them.
        for (int i = 0; i < grid.transform.childCount; ++i)
        {
            grid.transform.GetChild(i).gameObject.SetActive(false);
        }

        GameObject prefab = GetPrefab(TFriendType.EFriendType_Nearby);
        int index = 0;

        foreach (KeyValuePair<ulong, BlackOrNearbyinfo> kv in Singleton<FriendsManager>.Instance.m_nearbyDict)
        {
            GameObject go = null;
            if (index < grid.transform.childCount)
            {
                go = grid.transform.GetChild(index).gameObject;
            }
            else
            {
                go = NGUITools.AddChild(grid.gameObject, prefab);
            }

            go.SetActive(true);
            AddFriendComponent component = NGUITools.AddMissingComponent<AddFriendComponent>(go);
            component.SetData(kv.Value);

            ++index;
        }

        UIScrollView scroll = GetScrollView(TFriendType.EFriendType_Nearby);
        Reposition(grid, scroll);
    }

    /// <summary>
    /// The search button sends the current box text through OnSearch.
    /// </summary>
    void InitSearchComponent()
    {
        GameObject searchButton = transform.FindChild("Anchor/Content4/Anchor/Button").gameObject;
        if (searchButton != null)
        {
            UIEventListener listener = UIEventListener.Get(searchButton);
            listener.onClick += OnSearch;
        }
    }

    #endregion


    // 好友被转为Common
    public void UnableFriendLuckyCoin(ulong friendID)
    {
        // Rebuilds the whole friend list so rows follow the current m_friendLuckyCoin grouping.
        Reload(TFriendType.EFriendType_Friend);
    }

    /// <summary>
    /// Maps a page type to its grid under Content1 to Content4; any other value returns null.
    /// </summary>
    UIGrid GetGrid(TFriendType pageType)
    {
        UIGrid grid = null;
        switch (pageType)
        {
        case TFriendType.EFriendType_Friend:
            grid = transform.FindChild("Anchor/Content1/UIGrid").GetComponent<UIGrid>();
            break;

        case TFriendType.EFriendType_Temp:
            grid = transform.FindChild("Anchor/Content2/UIGrid").GetComponent<UIGrid>();
            break;

        case TFriendType.EFriendType_Black:
            grid = transform.FindChild("Anchor/Content3/UIGrid").GetComponent<UIGrid>();
            break;

        case TFriendType.EFriendType_Nearby:
            grid = transform.FindChild("Anchor/Content4/Panel/UIGrid").GetComponent<UIGrid>();
            break;
        }

        return grid;
    }

    /// <summary>
    /// Each scroll view is the parent of the grid GetGrid returns for the same page; the nearby
    /// page sits one level deeper under Content4/Panel.
    /// </summary>
    UIScrollView GetScrollView(TFriendType pageType)
    {
        UIScrollView scroll = null;
        switch (pageType)
        {
        case TFriendType.EFriendType_Friend:
            scroll = transform.FindChild("Anchor/Content1").GetComponent<UIScrollView>();
            break;

        case TFriendType.EFriendType_Temp:
            scroll = transform.FindChild("Anchor/Content2").GetComponent<UIScrollView>();
            break;

        case TFriendType.EFriendType_Black:
            scroll = transform.FindChild("Anchor/Content3").GetComponent<UIScrollView>();
            break;

        case TFriendType.EFriendType_Nearby:
            scroll = transform.FindChild("Anchor/Content4/Panel").GetComponent<UIScrollView>();
            break;
        }

        return scroll;
    }

    /// <summary>
    /// Returns the view size of the UIPanel on the scroll view's object, or zero when the scroll
    /// view or its panel is missing.
    /// </summary>
    Vector3 GetScrollViewClipSize(UIScrollView scroll)
    {
        UIPanel panel = scroll == null ? null : scroll.transform.GetComponent<UIPanel>();
        if (panel)
        {
            return panel.GetViewSize();
        }

        return Vector3.zero;
    }

    Vector3 GetScrollViewClipSize(TFriendType pageType)
    {
        return GetScrollViewClipSize(GetScrollView(pageType));
    }

    /// <summary>
    /// Friend rows use one prefab; temporary, blacklist and nearby rows share the other. The asset
    /// is loaded synchronously on each call.
    /// </summary>
    GameObject GetPrefab(TFriendType type)
    {
        GameObject prefab = null;
        switch (type)
        {
        case TFriendType.EFriendType_Friend:
            prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Panel/Friends/friensList");
            break;

        case TFriendType.EFriendType_Temp:
        case TFriendType.EFriendType_Black:
        case TFriendType.EFriendType_Nearby:
            prefab = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Panel/Friends/tempFriens");
            break;
        }

        return prefab;
    }

    /// <summary>
    /// Stacks only the active children, in child order, counting slots with its own index so hidden
    /// rows leave no gap: if children 0 and 2 are active and 1 is hidden, child 2 takes the second
    /// slot. Uses the same formula as LoadFriend.
    /// </summary>
    void Reposition(UIGrid grid, UIScrollView scroll)
    {
        Vector3 clipSize = GetScrollViewClipSize(scroll);
        Vector3 cellSize = grid == null ? Vector3.zero : new Vector3(grid.cellWidth, grid.cellHeight, 0); 
        Transform trans = grid == null ? null : grid.transform;
        if (trans && trans.childCount > 0)
        {
            float gridHeight = grid.cellHeight;
            int index = 0;
            for (int i = 0; i < trans.childCount; ++i)
            {
                Transform child = trans.GetChild(i);
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }

                child.localPosition = new Vector3(0, clipSize.y / 2.0f - cellSize.y * (index + 0.5f), 0);
                ++index;
            }
        }
    }

    void OnInputChange()
    {
        // Compares against the stored copy so only an actual text change is handled.
        if (m_searchText != m_searchInput.value)
        {
            m_searchText = m_searchInput.value;
            // Emptying the box re-sends the nearby query, the same request OnOpen makes.
            if (m_searchInput.value.Length == 0)
            {
                Singleton<FriendsManager>.Instance.Send_QurryNearbyFriendListRequest();
            }
        }
    }

    void OnSearch(GameObject go)
    {
        // An empty box sends nothing.
        if (m_searchInput != null && m_searchInput.value.Length > 0)
        {
            Singleton<FriendsManager>.Instance.Send_SearchMsg(m_searchInput.value);
            // Deselects the input once the search is sent.
            m_searchInput.isSelected = false;
        }
    }

    /// <summary>
    /// Hides the row whose GameObject name equals the id (TempFriendComponent.SetData names its
    /// rows this way), then restacks the visible rows. A missing grid or row leaves everything
    /// unchanged.
    /// </summary>
    void OnRemove(ulong friendID, TFriendType type)
    {
        UIGrid grid = GetGrid(type);
        if (grid != null)
        {
            Transform row = grid.transform.FindChild(friendID.ToString());
            if (row)
            {
                row.gameObject.SetActive(false);

                UIScrollView scroll = GetScrollView(type);
                Reposition(grid, scroll);

                if (scroll != null)
                {
                    // The friend list is not moved to the top; only Press(false) is called on it,
                    // while the other lists jump back to the top.
                    if (type == TFriendType.EFriendType_Friend)
                    {
                        scroll.Press(false);
                    }
                    else
                    {
                        scroll.ResetPosition();
                    }
                }
            }
        }
    }

    void OnAdd(ulong friendID, TFriendType type)
    {
        // A new friend needs its place in the sorted order, so the whole friend grid is rebuilt
        // instead of appending a row.
        if (type == TFriendType.EFriendType_Friend)
        {
            Reload(TFriendType.EFriendType_Friend);
        }
        else
        {
            UIGrid grid = GetGrid(type);
            if (grid != null)
            {
                GameObject prefab = GetPrefab(type);
                // Other pages append a new row at the end of the grid, after any hidden rows;
                // Reposition still places it right below the last visible one.
                GameObject go = NGUITools.AddChild(grid.gameObject, prefab);

                switch (type)
                {
                case TFriendType.EFriendType_Friend:
                    FriendsListComponent comp1 = go.AddComponent<FriendsListComponent>();
                    comp1.SetData(Singleton<FriendsManager>.Instance.GetFriendInfo(friendID));
                    break;

                case TFriendType.EFriendType_Temp:
                    TempFriendComponent comp2 = go.AddComponent<TempFriendComponent>();
                    comp2.SetData(Singleton<FriendsManager>.Instance.GetTempFriendInfo(friendID));
                    break;

                case TFriendType.EFriendType_Black:
                    BlackComponent comp3 = go.AddComponent<BlackComponent>();
                    comp3.SetData(Singleton<FriendsManager>.Instance.GetBlackInfo(friendID));
                    break;

                case TFriendType.EFriendType_Nearby:
                    AddFriendComponent comp4 = go.AddComponent<AddFriendComponent>();
                    comp4.SetData(Singleton<FriendsManager>.Instance.GetNearbyInfo(friendID));
                    break;
                }

                UIScrollView scroll = GetScrollView(type);
                Reposition(grid, scroll);

                if (scroll != null)
                {
                    scroll.ResetPosition();
                }
            }
        }
    }

    /// <summary>
    /// Hides every row of the page, then refills it through its loader, which reactivates one row
    /// per entry; going from 7 friends to 5 leaves children 5 and 6 hidden.
    /// </summary>
    void Reload(TFriendType type)
    {
        UIGrid grid = GetGrid(type);
        for (int i = 0; i < grid.transform.childCount; ++i)
        {
            grid.transform.GetChild(i).gameObject.SetActive(false);
        }

        switch (type)
        {
        case TFriendType.EFriendType_Friend:
            LoadFriend();
            break;

        case TFriendType.EFriendType_Temp:
            LoadTempFriend();
            break;

        case TFriendType.EFriendType_Black:
            LoadBlacklist();
            break;

        case TFriendType.EFriendType_Nearby:
            LoadNearbyPlayers();
            break;
        }
    }

    void OnNearbyChanged(Dictionary<ulong, BlackOrNearbyinfo> data)
    {
        LoadNearbyPlayers();
    }

    void OnSelectPage(GameObject go)
    {
        UIEventListener eventListener = go.GetComponent<UIEventListener>();
        if (eventListener)
        {
            // The parameter was set in Start as a TFriendType and is unboxed through int here.
            TFriendType type = (TFriendType) (int) eventListener.parameter;
            // The friend page keeps its scroll position when its tab is clicked; the other pages
            // are scrolled to the top.
            if (type != TFriendType.EFriendType_Friend)
            {
                UIScrollView sv = GetScrollView(type);
                if (sv)
                {
                    sv.ResetPosition();
                }
            }
        }
    }

    // 监听好友上下线
    void OnFriendOnOffLine(ulong id)
    {
        // Going online or offline moves a friend between sort blocks, so the whole friend list is
        // reloaded.
        Reload(TFriendType.EFriendType_Friend);
    }
}

/*
 * Shows the server's ranking lists in a panel with one tab per rank type, a scrolling row per
 * entry, and a rotatable 3D model of the selected entry's player or pet. Ranking lists and
 * per-player equipment are cached in static dictionaries keyed by rank type and role ID, so the
 * caches outlive any single panel. A cache miss sends a request and returns nothing, and the reply
 * handlers (SetRankInfo, SetRankProp) fill the cache and emit a Sig.Rank signal. The open panel
 * listens for those signals and rebuilds the list or the model. Unity's Awake then Start wire up
 * the signals, the widgets and the tab list, and OnPreDestroy undoes the camera and signal
 * hookups.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game;
using Locale;
using Database;
using PelroTo;
using PelnoTra;
using Guild;
using Network.Messages;
using Network;
using Common;
using Common.CommonHelper;
using MountAndPet;

class RankPanel : UIScene
{
    /// <summary>
    /// Cached equipment snapshot for one ranked player, filled by SetRankProp and used to dress the
    /// preview model.
    /// </summary>
    class RankPlayerProps
    {
        /// <summary>
        /// Time.time when the snapshot arrived; GetPros compares it with the current time to decide
        /// when to ask the server again.
        /// </summary>
        public float time = 0;
        public ulong code = 0;
        public sbyte career;
        public List<PlayerEquipLevel> levels = null;
        public List<PlayerEquip> props = null;

        /// <summary>
        /// Lowest enhancement level over all equipped items, used as the model's enhance level; for
        /// levels 5, 3 and 7 it returns 3. A null list gives 0, while an empty list leaves the
        /// 100000 starting value.
        /// </summary>
        public int minLevel
        {
            get
            {
                if (levels == null)
                    return 0;
                int level = 100000;
                for (int i = 0; i < levels.Count; ++i)
                {
                    if (level > levels[i].m_level)
                        level = levels[i].m_level;
                }
                return level;
            }
        }
    }

    /// <summary>
    /// Entry whose model is on show and which the second click on a row acts on.
    /// </summary>
    private RankInfo m_curRank = null;
    private UIGrid m_rankGrid = null;
    private Transform m_selectRank = null;
    private Transform m_model = null;
    private UILabel m_rankParam = null;
    /// <summary>
    /// Hidden holder under Anchor; InitEvent creates it when the prefab lacks an Anchor/Cache
    /// child.
    /// </summary>
    private Transform m_cache = null;
    private bool m_isOpenChat = false;
    private bool m_isCheckPanel = false;
    /// <summary>
    /// Panels whose presence Update polls so the 3D model can be hidden while they are open.
    /// </summary>
    private List<ThirdPanel> m_trdPanel = new List<ThirdPanel>();

    public enum TRankType
    {
        None        = -1,
        Level            = 1,
        Money            = 2,          //财富榜
        Title            = 3,            //称号所有数
        Force            = 4,            //战斗力
        Pet              = 5,              //宠物等级
        Achievement      = 6,      //成就点数
        Praise           = 7,           //赞美榜
        Guild            = 8,            //公会等级
        King             = 9,             //战王榜
        WarriorTrial     = 10,     //将军试炼
        PetPVPPoint      = 11,      //宠物pvp
        Evil             = 12,             //恶人榜
        GuildBattle      = 13,      //公会战功
        End              = 14,
    };

    /// <summary>
    /// Rank type whose list is on show, or -1 when none is; ResetUI sets it to -1 to force a
    /// reload.
    /// </summary>
    private int m_curType = -1;

    /// <summary>
    /// Equipment snapshots keyed by role ID, shared by all panel instances.
    /// </summary>
    private static Dictionary<ulong, RankPlayerProps> s_props = new Dictionary<ulong, RankPlayerProps>();
    /// <summary>
    /// Ranking lists keyed by rank type, each sorted by m_rankSort; a missing key means the list
    /// has not been received yet.
    /// </summary>
    private static Dictionary<int, List<RankInfo>> s_rank = new Dictionary<int, List<RankInfo>>();

    /// <summary>
    /// Opens the 3D camera before the scene so the preview model has a camera to render with;
    /// OnPreDestroy closes it again.
    /// </summary>
    public static RankPanel Open(TRankType rankType = TRankType.None)
    {
        Singleton<UIManager>.Instance.OpenCamera(CameraType.ThreeD);
        RankPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<RankPanel>();
        if (panel == null)
            panel = Singleton<UIManager>.Instance.OpenScene<RankPanel>("UI/Panel/Rank/RankPanel", true, true, true);
        else
            panel.gameObject.SetActive(true);
        // InitTypeList reads this to choose the tab to select; on a newly opened scene Start runs
        // after this assignment.
        panel.m_seleckRankType = rankType;
        return panel;
    }

    public static void Close()
    {
        RankPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<RankPanel>();
        if (panel != null)
            panel.OnClose(null);
    }

    /// <summary>
    /// Replaces the cached list for the message's type. A null data list is stored as an empty
    /// list, so GetDatas will not request that type again until it is cleared.
    /// </summary>
    public static void SetRankInfo(GS2U_SendRank msg)
    {
        if (s_rank.ContainsKey((int)msg.m_type))
            s_rank.Remove((int)msg.m_type);
        if (msg.m_datas == null)
        {
            s_rank.Add((int)msg.m_type, new List<RankInfo>());
        }
        else
        {
            // Ascending by m_rankSort, so ranks 3, 1, 2 become 1, 2, 3 and index 0 is the top
            // entry; null entries compare equal to everything.
            msg.m_datas.Sort((a, b) =>
            {
                if (a == null || b == null)
                    return 0;
                if (a.m_rankSort > b.m_rankSort)
                    return 1;
                else if (a.m_rankSort < b.m_rankSort)
                    return -1;
                else
                    return 0;
            });

            s_rank.Add((int)msg.m_type, msg.m_datas);
        }

        // Prefetches the top entry's equipment, since LoadRank selects the first row and its model
        // needs that data.
        if (msg.m_datas != null && msg.m_datas.Count > 0)
            GetPros(msg.m_datas[0].m_roleID, msg.m_type);

        // The open panel reloads only when this type matches the list on show (OnRecvRankInfo).
        Sig.Rank.emit_OnRecvRankInfo(msg.m_type);
    }

    public static void SetRankProp(GS2U_SendPropList msg)
    {
        // A stale snapshot for the same role is dropped first, since Dictionary.Add throws on a
        // duplicate key.
        if (s_props == null)
            return;
        if (s_props.ContainsKey(msg.m_roleID))
            s_props.Remove(msg.m_roleID);
        RankPlayerProps props = new RankPlayerProps();
        props.code = msg.m_playerCode;
        props.props = msg.m_equipIDList;
        props.levels = msg.m_equipLevelList;
        props.career = msg.m_career;
        props.time = UnityEngine.Time.time;
        s_props.Add(msg.m_roleID, props);
        // OnRecvRankProp rebuilds the model if this role is the entry on show.
        Sig.Rank.emit_OnRecvRankProp(msg.m_roleID);
    }

    /// <summary>
    /// Drops one cached list and, if that type is on show, makes the panel fetch and redraw it.
    /// </summary>
    public static void Refresh(int type)
    {
        ClearData(type);
        RankPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<RankPanel>();
        if (panel != null)
            panel.ResetUI(type);
    }

    /// <summary>
    /// Returns the cached list, or null after sending a request; the list is drawn later when
    /// SetRankInfo's signal arrives.
    /// </summary>
    public static List<RankInfo> GetDatas(int rank)
    {
        List<RankInfo> result = null;
        if (!s_rank.TryGetValue(rank, out result))
        {
            U2GS_RequestRank msg = new U2GS_RequestRank();
            // The request carries the type as a byte, so only types 0 to 255 round-trip unchanged.
            msg.m_type = (byte)rank;
            Networker.Instance.SendMessage(msg);
        }
        return result;
    }

    /// <summary>
    /// Returns whatever snapshot is cached, even a stale one, and sends a refresh request when the
    /// snapshot is missing, has time 0, is older than 300 seconds, or has code 0 and is older than
    /// 60 seconds. For example a code-0 entry stored at 100 s is re-requested at 170 s because 70
    /// exceeds 60, yet the old entry is still returned.
    /// </summary>
    static RankPlayerProps GetPros(ulong playerID, int type, bool reqeust = true)
    {
        RankPlayerProps props = null;
        if (!s_props.TryGetValue(playerID, out props) ||
            props.time == 0 || UnityEngine.Time.time - props.time > 300 ||
            (props.code == 0 && UnityEngine.Time.time - props.time > 60))
        {
            if (reqeust)
            {
                U2GS_RequestPropList msg = new U2GS_RequestPropList();
                msg.m_roleID = playerID;
                msg.m_type = (byte)type;
                Networker.Instance.SendMessage(msg);
            }
        }
        return props;
    }

    /// <summary>
    /// Type 0 empties both caches; any other type removes only that ranking list and keeps
    /// equipment snapshots.
    /// </summary>
    public static void ClearData(int type = 0)
    {
        if (type == 0)
        {
            if (s_props != null)
                s_props.Clear();
            if (s_rank != null)
                s_rank.Clear();
        }
        else
        {
            s_rank.Remove(type);
        }
    }

    /// <summary>
    /// Subscribes before Start so replies that arrive while the tab list is being built are not
    /// lost; OnPreDestroy removes both handlers.
    /// </summary>
    void Awake()
    {
        Sig.Rank.slot_OnRecvRankInfo += OnRecvRankInfo;
        Sig.Rank.slot_OnRecvRankProp += OnRecvRankProp;

        // The names are full type names from typeof, matched by FindUISceneByTypeName in Update.
        m_trdPanel.Add(new ThirdPanel(false, typeof(RPAttribute).ToString()));
        m_trdPanel.Add(new ThirdPanel(false, typeof(MailPanel).ToString()));
    }

    /// <summary>
    /// InitEvent must run first because InitTypeList ends by selecting a tab, and OnSelectType
    /// needs m_rankGrid, which InitEvent looks up.
    /// </summary>
    void Start()
    {
        base.Start();
        InitEvent();
        InitTypeList();
    }

    /// <summary>
    /// Undoes Awake and Open; the Guild list (type 8) is dropped so it is fetched fresh on the next
    /// open.
    /// </summary>
    protected override void OnPreDestroy()
    {
        Singleton<UIManager>.Instance.CloseCamera(CameraType.ThreeD);
        Sig.Rank.slot_OnRecvRankInfo -= OnRecvRankInfo;
        Sig.Rank.slot_OnRecvRankProp -= OnRecvRankProp;
        ClearData(8);
    }

    void InitEvent()
    {
        Transform trans = transform.FindChild("Anchor/Close");
        if (trans)
        {
            UIEventListener listener = UIEventListener.Get(trans.gameObject);
            listener.onClick += OnClose;
        }

        trans = transform.FindChild("Anchor/About");
        if (trans)
        {
            UIEventListener listener = UIEventListener.Get(trans.gameObject);
            listener.onClick += OnAbout;
        }

        trans = transform.FindChild("Anchor/Preview/Frame");
        if (trans)
        {
            string path = "Textures/UI/rank_panel";
            // The texture may arrive after the panel has closed, so the callback looks the panel
            // up again instead of capturing it.
            TextureLoader.AsyncLoadTexture(path,delegate(UnityEngine.Object o) {
                Texture2D texture = o as Texture2D;
                RankPanel panel = Singleton<UIManager>.Instance.FindUISceneByType<RankPanel>();
                if (panel)
                {
                    Transform f = panel.transform.FindChild("Anchor/Preview/Frame");
                    UITexture texPic = (f == null ? null : f.GetComponent<UITexture>());
                    if (texPic)
                    {
                        texPic.mainTexture = texture;
                    }
                    // Recorded in the base scene's texture list, which keeps the loaded texture
                    // tied to this panel.
                    panel.m_dynaUsedTextures.Add(texture);
                }
                else
                {
                    // No panel is left to own the texture, so it is released here.
                    TextureLoader.UnloadTexture(ref texture);
                }
            });
            UIEventListener listener = UIEventListener.Get(trans.gameObject);
            // Dragging on the preview frame turns the model (OnDragModel).
            listener.onDrag += OnDragModel;
        }

        trans = transform.FindChild("Anchor/Preview/State");
        if (trans)
            m_state = trans.GetComponent<UILabel>();

        trans = transform.FindChild("Anchor/Preview/Flag");
        if (trans)
            m_flag = trans.GetComponent<UISprite>();

        trans = transform.FindChild("Anchor/Rank/List/Grid");
        if (trans)
            m_rankGrid = trans.GetComponent<UIGrid>();

        trans = transform.FindChild("Anchor/Rank/Title/Value/Label");
        if (trans)
            m_rankParam = trans.GetComponent<UILabel>();
        m_cache = transform.FindChild("Anchor/Cache");

        // The cache holder is created under Anchor when absent, so later code can rely on m_cache
        // being non-null.
        if (m_cache == null)
        {
            GameObject go = NGUITools.AddChild(transform.FindChild("Anchor").gameObject);
            m_cache = go.transform;
        }
        m_cache.gameObject.SetActive(false);
    }

    /// <summary>
    /// Default vertical offset of a row's Name label; guild rows move it to 0 because they hide the
    /// Title line beneath.
    /// </summary>
    private float m_nameOriPosY = -18;
    /// <summary>
    /// Builds one tab per displayable rank type from the Database.Rank table, ordered by show_id,
    /// and selects the requested or the first tab.
    /// </summary>
    void InitTypeList()
    {
        GameObject pfb = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Panel/Rank/RankTypeItem");
        Transform grid = transform.FindChild("Anchor/Type/List/Grid");
        GameObject sel = null;
        if (grid)
        {
            List<Int32> types = Database.Rank.GetKeys();
            List<Database.Rank> vRank = new List<Database.Rank>();
            for (int i = 0; i < types.Count; i++)
            {
                Database.Rank rank = Database.Rank.Get(types[i]);
                // Rank types with show_client 0 get no tab.
                if (rank.show_client == 0)
                    continue;

                // The PetPVPPoint tab appears only while the server reports the GuildGrab menu
                // panel as active.
                if (types[i] == (int)TRankType.PetPVPPoint)
                {
                    if (!MainMenuPanel.GetServerPanelActive((int)TMenuType.GuildGrab))
                        continue;
                }

                vRank.Add(rank);
            }

            vRank.Sort((a, b) =>
            {
                if (a.show_id > b.show_id)
                    return 1;
                else if (a.show_id < b.show_id)
                    return -1;
                return 0;
            });

            for (int i = 0; i < vRank.Count; i++)
            {
                Database.Rank rank = vRank[i];
                GameObject go = NGUITools.AddChild(grid.gameObject, pfb);
                SetupTypeItem(go.transform, rank);

                // With no requested type, the first tab after sorting is selected.
                if (m_seleckRankType == TRankType.None)
                {
                    if (i == 0)
                    {
                        Transform trans = go.transform.FindChild("Bg");
                        UIToggle tog = trans.GetComponent<UIToggle>();
                        if (tog)
                            tog.value = true;
                        sel = trans.gameObject;
                    }
                }
                else
                {
                    // Matches by show_id, so every tab sharing the requested type's show_id is
                    // toggled on and the last one becomes sel; if the requested type was filtered
                    // out, nothing is selected and no list loads.
                    Database.Rank r = Database.Rank.Get((int)m_seleckRankType);
                    if (r != null && r.show_id == rank.show_id)
                    {
                        Transform trans = go.transform.FindChild("Bg");
                        UIToggle tog = trans.GetComponent<UIToggle>();
                        if (tog)
                            tog.value = true;
                        sel = trans.gameObject;
                    }
                }
            }

            UIGrid uigrid = grid.GetComponent<UIGrid>();
            if (uigrid)
                uigrid.repositionNow = true;

            UIScrollView uiscrollView = grid.parent.GetComponent<UIScrollView>();
            if (uiscrollView)
                uiscrollView.ResetPosition();
        }
        // Loads the selected tab's list through the same handler a click uses.
        if (sel != null)
            OnSelectType(sel);
    }

    void SetupTypeItem(Transform item, Database.Rank rank)
    {
        if (item == null && rank != null)
            return;

        Transform tran = item.FindChild("Bg");
        if (tran)
        {
            UIEventListener listener = UIEventListener.Get(tran.gameObject);
            // OnSelectType(GameObject) reads the rank id back from this parameter.
            listener.parameter = rank.id;
            listener.onClick += this.OnSelectType;
        }

        tran = item.FindChild("Name");
        UILabel lab = tran == null ? null : tran.GetComponent<UILabel>();
        if (lab)
        {
            lab.text = rank.show_name;
        }
    }

    /// <summary>
    /// Builds the text for a row's Value column, or an empty string when info is null. WarriorTrial
    /// and GuildBattle fill a localized template with m_rankValue1 and m_rankValue2, and every
    /// other type shows m_rankValue1 alone.
    /// </summary>
    private string GetRankParam(int rankid, ref RankInfo info)
    {
        string value = string.Empty;
        if (info != null)
        {
            switch ((TRankType)rankid)
            {
                case TRankType.WarriorTrial:
                    string strname = TextManager.GetText_S(TextDef.WarriorLayerInfo);
                    value = string.Format(strname, info.m_rankValue1, info.m_rankValue2);
                    break;
                case TRankType.GuildBattle:
                {
                    value = TextManager.GetText_S((TextDef)331528);//"宠物积分";
                    value = string.Format(value, info.m_rankValue1, info.m_rankValue2);
                    break;
                }
                case TRankType.Evil:
                case TRankType.PetPVPPoint:
                        value = string.Format("{0}", info.m_rankValue1);
                    break;
                default:
                    value = string.Format("{0}", info.m_rankValue1);
                    break;
            }

        }

        return value;
    }

    /// <summary>
    /// Fills one row from a rank entry; rows are reused across types, so every widget is reset here
    /// rather than only when the row is created.
    /// </summary>
    private void SetupRankItem(Transform item, int rank, int type, ref RankInfo info)
    {
        if (item == null || info == null)
            return;
        //背景
        Transform tran = item.FindChild("Bg");
        if (tran)
        {
            UIEventListener listener = UIEventListener.Get(tran.gameObject);
            // The parameter is replaced on every reuse so a click reports the row's current entry.
            listener.parameter = info;
            // The handler is added only once, because reused rows would otherwise call
            // OnSelectItem several times per click.
            if (listener.onClick == null)
                listener.onClick += this.OnSelectItem;
        }
        tran = item.FindChild("Rank");
        if (tran)
        {
            UILabel labRank = tran.FindChild("Lab").GetComponent<UILabel>();
            UISprite sprRank = tran.FindChild("Spr").GetComponent<UISprite>();
            // Ranks 1 to 3 show a sprite, higher ranks the "No." label; for example rank 12 shows
            // "No.12". A rank of 0 or below shows the sprite with its name unchanged, since no
            // case matches.
            labRank.gameObject.SetActive(rank > 3);
            sprRank.gameObject.SetActive(rank <= 3);
            if (rank <= 3)
            {
                switch (rank)
                {
                    case 1:
                        sprRank.spriteName = "rank_rich";
                        break;
                    case 2:
                        sprRank.spriteName = "rank_white";
                        break;
                    case 3:
                        sprRank.spriteName = "rank_black";
                        break;
                }
            }
            else
            {
                labRank.text = "No." + rank;
            }
        }

        tran = item.FindChild("Name");
        UILabel lab = tran == null ? null : tran.GetComponent<UILabel>();
        if (lab)
        {
            float y = m_nameOriPosY;
            // Guild rows centre the name at y 0 because their Title line is hidden below.
            if (type == (int)TRankType.Guild)
                y = 0;
            tran.localPosition = new Vector3(tran.localPosition.x, y, tran.localPosition.z);
            lab.text = info.m_name;
        }

        tran = item.FindChild("Title");
        if (tran != null)
        {
            tran.gameObject.SetActive(type != (int)TRankType.Guild);
            if (type != (int)TRankType.Guild)
            {
                // All title children are hidden first so effects left by a previous entry
                // disappear.
                for (int i = 0; i < tran.childCount; ++i)
                {
                    tran.GetChild(i).gameObject.SetActive(false);
                }

                if (info.m_title != null)
                {
                    lab = tran.FindChild("Val").GetComponent<UILabel>();

                    Database.TitleSystem t1 = Database.TitleSystem.Get((int)info.m_title.m_title1);
                    Database.TitleSystem t2 = Database.TitleSystem.Get((int)info.m_title.m_title2);
                    Database.TitleSystem t3 = Database.TitleSystem.Get((int)info.m_title.m_title3);
                    Database.TitleSystem c = Database.TitleSystem.Get((int)info.m_title.m_color);
                    Database.TitleSystem b = Database.TitleSystem.Get((int)info.m_title.m_background);
                    string titleDesc = (t1 == null ? string.Empty : t1.title);
                    titleDesc += (t2 == null ? string.Empty : t2.title);
                    titleDesc += (t3 == null ? string.Empty : t3.title);
                    // The NoneTitle text is shown only when the entry has no color, no background
                    // and no title text.
                    if (c == null && b == null && titleDesc.Length == 0)
                    {
                        titleDesc = TextManager.GetText_S(TextDef.NoneTitle);
                    }

                    lab.gameObject.SetActive(true);
                    lab.color = Color.white;
                    lab.text = titleDesc;
                    // The font size is put back after the color effect, so the background effect
                    // is set up with the label at its original size.
                    int fz = lab.fontSize;
                    TitleSystemPanel.SetupEffect(c, tran.gameObject, titleDesc, 10, 0, 0, Color.white);
                    lab.fontSize = fz;
                    TitleSystemPanel.SetupEffect(b, tran.gameObject, titleDesc, 10, (int)lab.width, (int)lab.height, Color.white);
                }
            }
        }

        tran = item.FindChild("Value");
        lab = tran == null ? null : tran.GetComponent<UILabel>();
        // WarriorTrial values are anchored top-left; every other type is centred.
        if (type == (int)TRankType.WarriorTrial)
            lab.pivot = UIWidget.Pivot.TopLeft;
        else
            lab.pivot = UIWidget.Pivot.Center;
        lab.text = GetRankParam(type, ref info);

        tran = item.FindChild("Tendency");
        if (tran)
        {
            // m_rankSortC is the rank movement; the widget is hidden when it is 0. A value of -3
            // shows "3" in red with the down arrow, and +2 shows "2" in green with the up arrow.
            tran.gameObject.SetActive(info.m_rankSortC != 0);
            Transform t = tran.FindChild("Val");
            lab = t == null ? null : t.GetComponent<UILabel>();
            if (lab)
            {
                lab.text = Math.Abs(info.m_rankSortC).ToString();
                lab.color = info.m_rankSortC <= 0 ? Color.red : Color.green;
            }
            t = tran.FindChild("TendencyUp");
            if (t)
                t.gameObject.SetActive(info.m_rankSortC > 0);
            t = tran.FindChild("TendencyDown");
            if (t)
                t.gameObject.SetActive(info.m_rankSortC < 0);
        }
    }

    /// <summary>
    /// Forces a reload only when the given type is on show; setting m_curType to -1 first makes
    /// OnSelectType hide the rows and unload the model.
    /// </summary>
    void ResetUI(int type)
    {
        if (type == m_curType)
        {
            int tmp = m_curType;
            m_curType = -1;
            OnSelectType(tmp);
        }
    }

    /// <summary>
    /// Switches the list to rank type rid. A change of type hides every row and unloads the model;
    /// the rows stay hidden until data exists, either from the cache now or from OnRecvRankInfo
    /// calling back here later.
    /// </summary>
    void OnSelectType(int rid)
    {
        Transform grid = m_rankGrid == null ? null : m_rankGrid.transform;
        if (grid == null)
            return;
        if (m_curType != rid)
        {
            for (int i = 0; i < grid.childCount; i++)
            {
                grid.GetChild(i).gameObject.SetActive(false);
            }
            UnloadModel();
        }
        // m_curType is set before loading because LoadRank and SetupRankItem read it instead of
        // their rankid argument.
        m_curType = rid;
        List<RankInfo> datas = GetDatas(rid);
        if (datas != null)
        {
            LoadRank(datas, rid, grid);
            grid.parent.GetComponent<UIScrollView>().ResetPosition();
        }
    }

    /// <summary>
    /// Fills the grid with the list's rows, records the local player's rank for this type, selects
    /// the first row and writes the "my rank" line.
    /// </summary>
    void LoadRank(List<RankInfo> datas, int rankid, Transform grid)
    {
        // Store the rank of the local player.
        Database.Rank tRank = Database.Rank.Get(rankid);
        // -1 means the local player is not on this list until a matching row is found below.
        m_lpRank[m_curType] = -1;

        if (m_selectRank != null)
        {
            m_selectRank.FindChild("Sel").GetComponent<UISprite>().enabled = false;
        }
        m_selectRank = null;
        if (m_rankParam)
            m_rankParam.text = (tRank != null ? tRank.dec : string.Empty);
        GameObject pfb = ResourcesManager.sharedInstance.SyncLoadUIAsset<GameObject>("UI/Panel/Rank/RankItem");
        if (datas != null)
        {
            ulong guildId = Singleton<GuildManager>.Instance.guildID;
            LocalPlayer player = WorldState.activeScene == null ? null : WorldState.activeScene.GetLocalPlayer();
            ulong playerId = (ulong)(player == null ? 0 : player.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID));
            for (int i = 0; i < datas.Count; i++)
            {
                RankInfo rankInfo = datas[i];
                Transform child = null;
                // Existing grid children are reused by index; new ones are created only when the
                // list is longer than any shown before.
                if (i < grid.childCount)
                {
                    child = grid.GetChild(i);
                }
                else
                {
                    GameObject go = NGUITools.AddChild(grid.gameObject, pfb);
                    child = go.transform;
                    // A three-digit prefix keeps rows in list order by name, for example "007_"
                    // for index 7.
                    child.name = (i.ToString("000")) + "_" + rankInfo.m_name;
                    child.localPosition = new Vector3(0, -m_rankGrid.cellHeight * i, 0);
                    child.localRotation = Quaternion.identity;
                    child.localScale = Vector3.one;

                    go.layer = grid.gameObject.layer;
                }
                child.gameObject.SetActive(true);
                // The displayed rank is the entry's m_rankSort, not its position in the list.
                SetupRankItem(child, rankInfo.m_rankSort, m_curType, ref rankInfo);

                // Store the rank of the local player.
                if (m_curType == (int)RankPanel.TRankType.Guild && rankInfo.m_rankValue3 == (long)guildId)
                    m_lpRank[m_curType] = (int)rankInfo.m_rankSort;
                else if (rankInfo.m_roleID == playerId)
                    m_lpRank[m_curType] = (int)rankInfo.m_rankSort;
            }

            // Selecting the first row shows its model straight away; it is the entry whose
            // equipment SetRankInfo prefetched.
            Transform child0 = datas.Count <= 0 ? null : grid.GetChild(0);
            if (child0)
            {
                OnSelectItem(child0.FindChild("Bg").gameObject);
            }
        }

        Database.Rank rank = Database.Rank.Get(rankid);
        UILabel lab = transform.FindChild("Anchor/Rank/MyRank/Val").GetComponent<UILabel>();
        if (lab != null && rank != null)
        {
            string format = string.Empty;
            // The Pet type uses the MyMoneyRank texts, and a local player without a guild sees
            // MyNoServerOpen on the Guild list.
            if (m_curType == (int)RankPanel.TRankType.Pet)
            {
                format = TextManager.GetText_S(m_lpRank[m_curType] <= 0 ? TextDef.MyNoMoneyRank : TextDef.MyMoneyRank);
            }
            else if (m_curType == (int)RankPanel.TRankType.Guild)
            {
                if (Singleton<GuildManager>.Instance.guildID == 0)
                    format = TextManager.GetText_S(TextDef.MyNoServerOpen);
                else
                    format = TextManager.GetText_S(m_lpRank[m_curType] <= 0 ? TextDef.MyNoGuildRank : TextDef.MyGuildRank);
            }
            else
            {
                format = TextManager.GetText_S(m_lpRank[m_curType] <= 0 ? TextDef.MyNoRank : TextDef.MyRank);
            }
            // The type name comes from a TextDef member whose name is this prefix plus the rank
            // id; Enum.Parse throws if the member does not exist.
            string type = TextManager.GetText_S((TextDef)System.Enum.Parse(typeof(TextDef), "rankNameRus" + rank.id));
            // The rank number is passed only when the player was found, as the "no rank" templates
            // take only the type name.
            if (m_lpRank[m_curType] > 0)
            {
                format = string.Format(format, type, m_lpRank[m_curType]);
            }
            else
            {
                format = string.Format(format, type);
            }
            lab.text = format;
        }
    }

    /// <summary>
    /// Makes info the shown entry and rebuilds the preview; a null entry leaves the previous model
    /// in place.
    /// </summary>
    void OnSelectRank(ref RankInfo info)
    {
        m_curRank = info;
        if (m_curRank == null)
            return;
        UnloadModel();
        Transform parent = transform.FindChild("Anchor/Preview/Model");
        if (parent)
        {
            // Only the Pet list shows a pet model; every other type, listed or not, shows the
            // player model.
            switch ((TRankType)m_curType)
            {
                case TRankType.Level:
                case TRankType.Money:
                case TRankType.Title:
                case TRankType.Force:
                case TRankType.Achievement:
                case TRankType.Praise:
                case TRankType.Guild:
                case TRankType.WarriorTrial:
                case TRankType.Evil:
                case TRankType.GuildBattle:
                    LoadPlayerModel(parent);
                    break;
                case TRankType.Pet:
                    LoadPetModel(parent);
                    break;
                default:
                    LoadPlayerModel(parent);
                    break;
            }
        }
    }

    /// <summary>
    /// Loads the pet whose Database.Pet id is held in m_rankValue2 of the shown entry.
    /// </summary>
    void LoadPetModel(Transform parent)
    {
        UnloadModel();
        Database.Pet pet = m_curRank == null ? null : Database.Pet.Get((int)m_curRank.m_rankValue2);
        if (pet != null)
        {
            string path = RoleLoader.EntityInfo.GetMountResourcePath(pet.PetModelID);
            ResHolder res = GameAssetsLoader.LoadModelFromFile(path);
            if (res)
            {
                m_model = (Transform)res;
                // Effects inside the model must render through the 3D camera, not the UI camera.
                Xft.XffectComponent [] comps = m_model.gameObject.GetComponentsInChildren<Xft.XffectComponent>();
                for (int i=0;i<comps.Length;i++)
                {
                    if(comps[i]!=null)
                        comps[i].MyCamera = Singleton<UIManager>.Instance.Camera3D;
                }

                m_model.parent = parent;
                // Size follows the table's per-pet scale, so a PetModelScale of 0.5 gives 180 on
                // each axis.
                float scale = 360 * pet.PetModelScale;
                Vector3 vPos = new Vector3(250, -350, 5000);
                // Converts the preview anchor's UI-camera position to a point at depth 5000 in
                // front of the 3D camera.
                UIHelps.GetGameObjectPositionFromUICameraToTagCamera(parent.gameObject, Singleton<UIManager>.Instance.camera, Singleton<UIManager>.Instance.Camera3D, ref vPos, vPos.z);
                m_model.localPosition = vPos;
                m_model.localScale = new Vector3(scale, scale, scale);
                m_model.localRotation = Quaternion.Euler(0.0f, -180.0f, 0.0f);

                // Moves the whole model to the UIRole layer, which the 3D camera is expected to
                // render.
                NGUITools.SetLayer(m_model.gameObject, LayerUtils.UIRole);

                MAndPInfoBasePanel.ResetMaterials(m_model);

                Animation anim = m_model.gameObject.GetComponent<Animation>();
                if (anim != null)
                {
                    anim.wrapMode = WrapMode.Loop;
                    anim.Play("idle");
                    anim.cullingType = AnimationCullingType.BasedOnRenderers;
                }
            }
        }
    }

    /// <summary>
    /// Builds the ranked player's look from the cached equipment snapshot. With no snapshot yet,
    /// nothing is shown and GetPros requests it, and OnRecvRankProp calls OnSelectRank again when
    /// it arrives.
    /// </summary>
    void LoadPlayerModel(Transform parent)
    {
        RankPlayerProps props = GetPros(m_curRank.m_roleID, m_curType);
        if (props != null)
        {
            int weaponid = 0;
            int coatid = 0;
            int wingid = 0;
            if (props.props != null)
            {
                for (int i = 0; i < props.props.Count; ++i)
                {
                    Database.Equipment equip = Database.Equipment.Get((int)props.props[i].m_equipID);
                    // Only items with a model count; if several items share a type, the last one
                    // in the list wins.
                    if (equip != null && equip.Model.Length > 0)
                    {
                        if (equip.Type == (byte)EquipmentDefine.EquipmentType.Wing)
                            wingid = equip.id;
                        if (equip.Type == (byte)EquipmentDefine.EquipmentType.Weapon)
                            weaponid = equip.id;
                        if (equip.Type == (byte)EquipmentDefine.EquipmentType.Breastplate)
                            coatid = equip.id;
                    }
                }
            }
            UnloadModel();
            m_roleSkin = new RoleSkinUI((Career)props.career, weaponid, coatid, wingid);
            m_roleSkin.SetEnhanceLevel(props.minLevel);
            m_roleSkin.SetServerWingData(m_curRank.m_wingLevel);

            if (m_roleSkin.root != null)
            {
                m_roleSkin.root.parent = parent;
                UnityUtils.Reset(m_roleSkin.root);
                // The player model is placed at depth 2000, nearer than the pet's 5000.
                Vector3 vPos = new Vector3(250, -350, 2000);
                UIHelps.GetGameObjectPositionFromUICameraToTagCamera(parent.gameObject, Singleton<UIManager>.Instance.camera, Singleton<UIManager>.Instance.Camera3D, ref vPos, vPos.z);
                m_roleSkin.root.name = this.name;
                m_roleSkin.root.parent = parent;
                m_roleSkin.root.localPosition = vPos;
                m_roleSkin.root.localScale = new Vector3(360, 360, 360);
                m_roleSkin.root.localRotation = Quaternion.Euler(0.0f, -180.0f, 0.0f);
                m_roleSkin.Play("idle", WrapMode.Loop, true, 0.1f, 1.0f);
            }
        }
    }

    /// <summary>
    /// Detaches and frees both kinds of model and clears the fields, so calling it twice is
    /// harmless.
    /// </summary>
    void UnloadModel()
    {
        if (m_model != null)
        {
            m_model.parent = null;
            GameAssetsLoader.Unload(ref m_model);
        }
        m_model = null;

        if (m_roleSkin != null)
        {
            if (m_roleSkin.root != null)
            {
                m_roleSkin.root.parent = null;
            }
            m_roleSkin.Destroy();
        }
        m_roleSkin = null;
    }

    /// <summary>
    /// Sets the layer on trans and, depth-first, on every descendant.
    /// </summary>
    void ModifyModelLayer(Transform trans, int layer)
    {
        if (trans != null)
        {
            trans.gameObject.layer = layer;
            for (int i = 0; i < trans.childCount; ++i)
            {
                Transform child = trans.GetChild(i);
                ModifyModelLayer(child, layer);
            }
        }
    }
    /// <summary>
    /// The role skin needs a per-frame update for its parts and animation.
    /// </summary>
    void Update()
    {
        if (m_roleSkin != null)
        {
            m_roleSkin.Update();
            m_roleSkin.UpdateAnimation();
        }

        // Polling runs only after OnOption arms it; SetModelVisible turns it off again once the
        // model is shown.
        if (!m_isCheckPanel)
            return;

        {
            for (int i = 0; i < m_trdPanel.Count; i++)
            {
                UIScene panel = Singleton<UIManager>.Instance.FindUISceneByTypeName(m_trdPanel[i].name);
                // The model is hidden when a tracked panel appears and shown again once it is
                // gone, so a 3D model is not drawn over those panels.
                if (panel != null && !m_trdPanel[i].isOpen)
                {
                    m_trdPanel[i].isOpen = true;
                    SetModelVisible(false);
                }
                else if (panel == null && m_trdPanel[i].isOpen)
                {
                    m_trdPanel[i].isOpen = false;
                    SetModelVisible(true);
                }
            }
        }
    }

    /// <summary>
    /// Shows or hides whichever model exists, restarting the idle loop when shown; polling stays on
    /// while the model is hidden.
    /// </summary>
    private void SetModelVisible(bool visible)
    {
        if (m_model)
        {
            m_model.gameObject.SetActive(visible);
            if (visible)
            {
                Animation anim = m_model.gameObject.GetComponent<Animation>();
                if (anim != null)
                {
                    anim.wrapMode = WrapMode.Loop;
                    anim.Play("idle");
                }
            }
        }
        if (m_roleSkin)
        {
            m_roleSkin.root.gameObject.SetActive(visible);
            if (visible)
            {
                Animation anim = m_roleSkin.root.gameObject.GetComponent<Animation>();
                if (anim != null)
                {
                    anim.wrapMode = WrapMode.Loop;
                    anim.Play("idle");
                }
            }
        }
        m_isCheckPanel = !visible;
    }

    void OnClose(GameObject go)
    {
        Singleton<UIManager>.Instance.CloseScene(this, true);
    }

    void OnAbout(GameObject go)
    {
    }

    /// <summary>
    /// Handles the choice made in the MutualPanel opened by OnSelectItem; the returned flag goes
    /// back to MutualPanel's onOption caller.
    /// </summary>
    private bool OnOption(MutualPanel.TOption opt, ulong id, ulong code, string name, int ex)
    {
        bool noteHide = false;
        switch (opt)
        {
            case MutualPanel.TOption.CheckInfo:
                // Checking one's own guild closes this panel and opens the guild panel instead.
                if (m_curType == (int)TRankType.Guild && m_curRank != null && m_curRank.m_roleID != 0
                    && Singleton<GuildManager>.Instance.guildID == (ulong)m_curRank.m_rankValue3)
                {
                    OnClose(null);
                    noteHide = true;
                    Guild.GuildPanel.Open();
                }
                else
                {
                    noteHide = false;
                    // Other checks arm Update's polling, which hides the model while a tracked
                    // panel is open.
                    m_isCheckPanel = true;
                }
                break;
            case MutualPanel.TOption.Chat:
                noteHide = false;
                OnClose(null);
                break;
            case MutualPanel.TOption.ApplyInGuild:
                // The guild id of a guild entry is carried in m_rankValue3.
                U2GS_RequestJoinGuild msg = new U2GS_RequestJoinGuild();
                msg.m_guildID = (ulong)m_curRank.m_rankValue3;
                Networker.Instance.SendMessage(msg);
                noteHide = true;
                break;
            case MutualPanel.TOption.SendMail:
                noteHide = false;
                OnClose(null);
                break;
            default:
                break;
        }
        return noteHide;
    }

    /// <summary>
    /// The first click on a row selects it and shows its model; a second click on the selected row
    /// opens the interaction menu.
    /// </summary>
    void OnSelectItem(GameObject go)
    {
        if (m_selectRank == go.transform)
        {
            if (m_curRank != null)
            {
                uint option = 0u;
                // For guild lists, a player without a guild may apply, a member may view only
                // their own guild, and clicks on other guilds do nothing.
                if (m_curType == (int)TRankType.Guild)
                {
                    ulong id = Singleton<GuildManager>.Instance.guildID;
                    if (id == 0)
                        option = (uint)MutualPanel.TOption.ApplyInGuild;
                    else
                        if (m_curRank != null && (long)id == m_curRank.m_rankValue3)
                            option = (uint)MutualPanel.TOption.CheckInfo;
                        else
                            return;
                }
                else
                {
                    option = (uint)(MutualPanel.TOption.CheckInfo | MutualPanel.TOption.Chat | MutualPanel.TOption.Mail | MutualPanel.TOption.SendGift | MutualPanel.TOption.InviteTeam);
                }
                // The player code is sent as 0 until the equipment snapshot, which carries it, is
                // cached.
                RankPlayerProps props = GetPros(m_curRank.m_roleID, m_curType);
                MutualPanel panel = MutualPanel.Open(
                m_curRank.m_name, m_curRank.m_roleID, props == null ? 0 : props.code, option, go,null);
                panel.onOption += OnOption;
            }
        }
        else
        {
            if (m_selectRank != null)
            {
                // Only one row keeps its Sel highlight at a time.
                m_selectRank.FindChild("Sel").GetComponent<UISprite>().enabled = false;
            }
            m_selectRank = go.transform;
            if (m_selectRank != null)
            {
                m_selectRank.FindChild("Sel").GetComponent<UISprite>().enabled = true;
            }
            UIEventListener listener = go.transform.GetComponent<UIEventListener>();
            // The entry comes from the listener parameter set in SetupRankItem.
            RankInfo info = (RankInfo)listener.parameter;
            OnSelectRank(ref info);
        }
    }

    /// <summary>
    /// Tab click handler; clicking the tab already shown does nothing.
    /// </summary>
    void OnSelectType(GameObject go)
    {
        UIEventListener listener = go.transform.GetComponent<UIEventListener>();
        int rid = (int)listener.parameter;
        if (m_curType != rid)
            OnSelectType(rid);
    }

    /// <summary>
    /// Horizontal drag turns the model about its vertical axis, one degree per unit of delta;
    /// dragging 10 to the right turns it -10 degrees.
    /// </summary>
    void OnDragModel(GameObject go, Vector2 delta)
    {
        if (m_model)
            m_model.Rotate(0, -delta.x, 0);
        if (m_roleSkin != null && m_roleSkin.root != null)
        {
            m_roleSkin.root.Rotate(0, -delta.x, 0);
        }
    }

    /// <summary>
    /// Redraws only when the received type is the one on show.
    /// </summary>
    void OnRecvRankInfo(byte type)
    {
        if (m_curType == type)
            OnSelectType(type);
    }

    /// <summary>
    /// Rebuilds the model when the snapshot for the shown entry arrives.
    /// </summary>
    void OnRecvRankProp(ulong playerID)
    {
        if (m_curRank != null && m_curRank.m_roleID == playerID)
            OnSelectRank(ref m_curRank);
    }

    #region Member and Property

    /// <summary>
    /// Rank type to select when the tab list is built; None selects the first tab.
    /// </summary>
    private TRankType m_seleckRankType = TRankType.None;

    // Store the ranks of the local player in different rank lists.
    Dictionary<int, int> m_lpRank = new Dictionary<int,int>();
    
    /// <summary>
    /// Tracks whether a scene with the given type name was open at the last poll, so Update reacts
    /// only to changes.
    /// </summary>
    private class ThirdPanel
    {
        public bool isOpen = false;
        public string name = string.Empty;
        public ThirdPanel(bool opened, string name)
        {
            this.isOpen = opened;
            this.name = name;
        }
    }

    #region Ui
    private UILabel            m_state = null;
    private UISprite           m_flag = null;

    private Career m_curModelCarrer;
    /// <summary>
    /// Player preview model; null when no player model is shown.
    /// </summary>
    private RoleSkinUI m_roleSkin = null;

    #endregion //Ui

    #endregion //Member and Property
}

/*
 * Drives a map panel with two views. The world view places one clickable icon per common map at
 * positions taken from the map table. The current-map view draws a minimap texture and marks NPCs,
 * monsters, triggers, mission objects, team members and the local player's route on it. Start
 * finds the child widgets, fills the current-map view and then the world view, and each view's
 * texture loads asynchronously and finishes its setup in a callback. After the first current-map
 * callback sets m_mapInited, Update moves player and instance-monster markers and refreshes the
 * teleport cooldown label. World positions become map pixels through WorldPosToMapPos, which reads
 * static sizes and a camera centre and yaw set by GetConfigMapSize and the texture size set in
 * DrawCurrentMap_SyncComponent, so those must be set before any marker is created.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Common;
using CommonHelper = Common.CommonHelper;
using System.Linq;
using System;
using PelnoTra;
using MapElement;
using Common.CommonHelper;
using PelroTo;
using NewMission;

public partial class WorldMap : UIScene
{
    /// <summary>
    /// Folder prefix for map textures: DrawCurrentMap appends a map's useminimap value and
    /// DrawWorldMaps appends msr_worldMapName to form the load path.
    /// </summary>
    public const string ms_worldAtlasCommonPath = "Textures/map/";
    
    /// <summary>
    /// GlobalSetup key whose first int parameter gives the map id that FillSceneInfo marks with
    /// ms_mainCityResName instead of the plain scene icon.
    /// </summary>
    public const string ms_main_city = "main_city";
    

    public const string ms_back_city_level = "back_city_level";


    /// <summary>
    /// DrawArrowBetweenTwoPoint stretches this sprite as a sliced bar between each pair of
    /// consecutive route points.
    /// </summary>
    public const string ms_autoPath_Line = "CTargetHp";                         //地图上路线和头的UI名称 CTargetHp

    /// <summary>
    /// Sprite for ordinary monster markers; FillMod_Monster swaps it for ms_sceneResName when the
    /// monster is an epic mission target, and live instance monsters always use it.
    /// </summary>
    public const string ms_monsterResName = "Map_Monster";

    /// <summary>
    /// Sprite given to every player record by AddPlayerModeInfo, for both the local player and team
    /// members.
    /// </summary>
    public const string ms_playerResName = "Map_Player";

    /// <summary>
    /// Sprite for trigger markers from FillMod_Trigger; DrawModsInCurrentMap draws these resized to
    /// 50 pixels wide.
    /// </summary>
    public const string ms_teleportResName = "Tg";

    public const string ms_instanceResName = "Manaicon";

    /// <summary>
    /// Sprite for world-map scene icons and for any marker tied to an epic mission; DoDrawMods and
    /// DrawModsInCurrentMap look for this text in resName to record m_epicMissPos.
    /// </summary>
    public const string ms_sceneResName = "Map_Sence";

	/// <summary>
	/// Icon FillSceneInfo gives only to the map whose id matches the ms_main_city setting.
	/// </summary>
	public const string ms_mainCityResName = "city";

    /// <summary>
    /// Default NPC sprite, also the fallback for unknown npc_minimap values; NPCs whose sprite
    /// differs from it are drawn one level higher.
    /// </summary>
    public const string ms_npcResName_normal = "Map_NPC";

    public const string ms_npcResName_po = "po";                                                    //药剂师

    public const string ms_npcResName_eq = "eq";                                                    //装备师

    public const string ms_npcResName_gd = "gd";                                                    //公会管理员

    public const string ms_npcResName_par = "par";                                                  //宠物管理员

    public const string ms_npcResName_bank = "st";                                                  //银行管理员

    public const string ms_sceneSpecailMark = "map_tp";                                             //场景标识名称

    /// <summary>
    /// Sprite put on m_mapChangeMark_sprite in Start. That mark is shown only while a map other
    /// than the player's is displayed, and clicking it returns to the world view.
    /// </summary>
    public const string ms_mapChangeMark = "c_enter";                                               //切换地图标志

    /// <summary>
    /// Interval given to ms_autoPathInfoDeadTimer, which CheckAutoPathWayPointShow consults before
    /// clearing a drawn route once the player has no move path.
    /// </summary>
    private const float ms_commonClockIntervalTime = 3f;

    /// <summary>
    /// Drawing levels: players, and monsters, collections, usable objects and NPCs with the default
    /// sprite use 3; live instance monsters and route arrows use 2 so they sit below; NPCs with a
    /// special sprite use 4.
    /// </summary>
    private const int m_commonModLevel = 3;                     //常规精灵层级

    private const int m_commonModLowerLevel = 2;                //常规低层级精灵层级

    private const int m_commonModHigherLevel = 4;               //常规高层级精灵层级

    /// <summary>
    /// Cached transform of this panel, set in Awake; the path lookups in Start and InitPanel search
    /// beneath it.
    /// </summary>
    private Transform tempTran;

    /// <summary>
    /// Used both as the world map texture file name under ms_worldAtlasCommonPath and as the entry
    /// GetConfigMapSize reads for the world picture size and scale.
    /// </summary>
    public readonly static string msr_worldMapName = "WorldMap";

    /// <summary>
    /// Viewport size in UI pixels: SetMapSzie scales a smaller minimap texture up to cover it, and
    /// the scroll positioning methods clamp by half of it.
    /// </summary>
    public readonly int mr_maxMapWindowWidth = 930;

    public readonly int mr_maxMapWindowHeight = 470;

    /// <summary>
    /// Map id shown in the current-map view. It can differ from the player's map after a world-map
    /// icon is clicked, which SameCurrentMap checks. When isEpicMissOpen is true at Start, its
    /// preset value picks the map to open.
    /// </summary>
    public int m_currentMapID;

    /// <summary>
    /// Minimap resource name of the shown map, set alongside m_currentMapID when a map is opened.
    /// </summary>
    private string m_currentMapSrcName = string.Empty;

    /// <summary>
    /// Id of the map the shown map belongs to (its Belongto row). RepositionWorldMapForMe centres
    /// the world view on this id's icon and falls back to m_currentMapID while it is 0.
    /// </summary>
    public int m_baseMapID;

    private float m_touchScale = 1f;

    /// <summary>
    /// Directory handed to LoadSceneMsg_ForWorldMap when scene data is read.
    /// </summary>
    public static string msr_mapInfoPath   //地图资源目录
    {
        get
        {
            return GameFilePathDef.MinimapDirPath;
        }
    }

	public readonly static string msr_allMapInWorldMapInfoPath = "MiniMapInWorldMap.json";  //十个地图仅对世界地图信息JSON，全局里加载，不能一个个加载了

    /// <summary>
    /// Localised teleport text cached by InitPanelObjFonts; SetTeleportCoolDownUIRepresentation
    /// appends the remaining seconds to it.
    /// </summary>
    private static string teleportStr;

    private readonly int m_hideUILevel = -3;

    /// <summary>
    /// Cooldown in seconds. It is 0 for any player with VIP level above 0. Otherwise it is the
    /// first float parameter of the map_convey GlobalSetup row, read once and cached in
    /// ms_map_convey; it is 0 while that row is missing, and the lookup then repeats on every read.
    /// </summary>
    private float teleportCD
    {
        get
        {
            int tmpVipLevel = Singleton<VipManager>.Instance.VipLevel;
            // 非VIP玩家需要看到CD
            if (tmpVipLevel > 0)
            {
                return 0f;
            }

            if (!ms_map_convey.HasValue)
            {
                Database.GlobalSetup tmp = Database.GlobalSetup.Get("map_convey");
                if (tmp != null)
                {
                    ms_map_convey = tmp.setpara.Get<float>(0);
                }
            }
            return ms_map_convey.HasValue ? ms_map_convey.Value : 0f;
        }
    }

    /// <summary>
    /// Write-only outlet that lets other code set the static request mark consumed by
    /// AutoCheckTeleportRequesting.
    /// </summary>
    public static bool teleportRequestingMark
    {
        set
        {
            m_teleportRequestingMark = value;
        }
    }

    private readonly int m_commonUILevel = 3;

    private readonly int m_adjustUILevel = 7;

    private readonly int m_adjustUILevelPluse = 8;

    /// <summary>
    /// World extent of the shown map along X and Z, written by GetConfigMapSize. They are zero when
    /// no entry is found, and while either is zero both coordinate conversions return zero.
    /// </summary>
    public static float map_x_size = 0f;

    public static float map_z_size = 0f;

    /// <summary>
    /// Camera centre of the shown map: WorldPosToMapPos subtracts it before rotating, and
    /// MapPosToWorldPos adds it back. GetConfigMapSize resets it to zero when no entry is found.
    /// </summary>
    private static Vector3 camera_domain_center = Vector3.zero;

    /// <summary>
    /// Camera yaw in degrees. It is updated only when GetConfigMapSize finds the map, so a failed
    /// lookup keeps the previous map's yaw.
    /// </summary>
    private static float camera_domain_curYaw = 0f;

    private float camera_domain_curPitch = 0f;

    /// <summary>
    /// Pixel size of the current-map texture after SetMapSzie. Divided by map_x_size or map_z_size
    /// it gives the world-to-pixel scale; for example, a 1024-wide texture for a 512-unit map gives
    /// 2 pixels per unit.
    /// </summary>
    public static float curMap_x_size = 0f;

    public static float curMap_y_size = 0f;



    /// <summary>
    /// Gap above half the marker height where MarkModAtMap places the name label; the appendMsg
    /// label sits at half the height itself.
    /// </summary>
    private readonly float mr_textPadding = 30f;


    /// <summary>
    /// UI scale read in InitPanel and again at each click; OnClick_Currentmap converts between
    /// screen pixels and panel units with it.
    /// </summary>
    private static float m_uiScale = 1f;

    /// <summary>
    /// World picture width, height and scale from GetConfigMapSize, defaulting to 1024, 1024 and 1.
    /// SetSceneInfo drops maps whose WorldMapx or WorldMapy exceed them and centres the rest.
    /// DrawWorldMaps_SyncComponent sizes the texture to width and height times scale.
    /// </summary>
    private static int ms_worldmap_setting_x = 1024;

    private static int ms_worldmap_setting_y = 1024;

    private static float ms_worldmap_scale = 1f;

    /// <summary>
    /// Next widget depth for a world-map scene icon. DrawSceneComponent resets it to 10 and
    /// increments it per icon, so later icons draw above earlier ones.
    /// </summary>
    private int _sceneComponentDepth = 10;

    /// <summary>
    /// Level read once in Awake. MapConveySettingKeysFunc compares it with level-gated maps to set
    /// each toggle flag, so those flags do not follow level-ups while the panel is open.
    /// </summary>
    private int playerLv = 1;

    private float m_lastBaseLength = 0f;

    private float m_currentBaseLength = 0f;

    /// <summary>
    /// Map-pixel radius for GroupMod: a marker with the same id within this distance of a group's
    /// anchor merges into that group.
    /// </summary>
    public static float ms_monsterGroupDis = 150f;


    private Dictionary<string, GameObject> m_instanceList = new Dictionary<string, GameObject>();

    /// <summary>
    /// World-map scene icon per map id, filled by DrawSceneComponent and read by
    /// RepositionWorldMapForMe to find the icon to centre on.
    /// </summary>
    private Dictionary<int, GameObject> m_sceneList = new Dictionary<int, GameObject>();

    /// <summary>
    /// Colours applied in PlayerListForEachFunc_SetPlayerModeInfoMark. Remote players, and records
    /// whose entity is not in the scene, get the cyan sprite and green name. The local player keeps
    /// its sprite colour and gets the yellow name.
    /// </summary>
    private static Color ms_otherPlayerColor = new Color(0f, 1f, 1f);

    private static Color ms_otherPlayerNameColor = new Color(0f, 1f, 0f);

    private static Color ms_myNameColor = new Color(1f, 1f, 0f);

    private int m_bgLoadCtrlCounter = 0;

	/// <summary>
	/// Per-instance cache for teleportCD; it stays null until the GlobalSetup row has been found.
	/// </summary>
	private float? ms_map_convey = null;

    #region 三类List定义
    //WorldMap的一级信息
    private List<string> m_allWorldMapNames = new List<string>();

    /// <summary>
    /// SetSceneInfo fills this list and the next one in step, so index i of each refers to the same
    /// map; FillSceneInfo relies on that pairing.
    /// </summary>
    private List<int> m_allSceneUIDs = new List<int>();

    private List<Vector2> m_allSceneAtWorldMapPos = new List<Vector2>();

    /// <summary>
    /// One entry per world-map icon, built by FillSceneInfo and drawn by DrawSceneComponent.
    /// </summary>
    private List<SceneComponentInfo> m_sceneInfo = new List<SceneComponentInfo>();

    /// <summary>
    /// Route arrow objects drawn on the current map; ClearAutoPathWayPointInfo destroys and removes
    /// them.
    /// </summary>
    private List<WayPointInfo> m_autoPathWayPointsInMiniMap = new List<WayPointInfo>();

    //当前地图的二级信息
    private List<ModInfo> m_monsterInfoList = new List<ModInfo>();

    /// <summary>
    /// These lists hold markers for the shown map with positions already in map pixels; FillModInfo
    /// and LoadSceneMsg empty them before each refill.
    /// </summary>
    private List<ModInfo> m_npcInfoList = new List<ModInfo>();

    private List<ModInfo> m_triggerInfoList = new List<ModInfo>();

    private List<ModInfo> m_collectionInfoList = new List<ModInfo>();

    private List<ModInfo> m_useObjInfoList = new List<ModInfo>();

    /// <summary>
    /// Player markers keyed by role id. Each ModInfo keeps its drawn object in rootObj so per-frame
    /// code can move it and ClearPlayerList can destroy it.
    /// </summary>
    private Common.CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<ulong, ModInfo> m_playerInfoList =
        new Common.CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<ulong, ModInfo>();

    #endregion

    /// <summary>
    /// True while the world view is active. The show handlers fade the panel and move the view only
    /// when this value flips.
    /// </summary>
    private bool m_isWorldMap = true;

    /// <summary>
    /// Height in pixels of each route segment sprite; the length is the segment's length.
    /// </summary>
    private static float ms_baseArrowSize = 5f;

    /// <summary>
    /// Set by outside code before the panel opens so that Start shows m_currentMapID and scrolls to
    /// m_epicMissPos. It is cleared on close, on destroy and when the world view is shown.
    /// </summary>
    public static bool isEpicMissOpen = false;

    /// <summary>
    /// Map-pixel position of the last marker drawn with a ms_sceneResName sprite; when several
    /// exist, the last one drawn wins.
    /// </summary>
    public Vector2 m_epicMissPos = new Vector2();

    /// <summary>
    /// Teleport rules per map id from MapConveySetting, built in Awake. A map present here can show
    /// the teleport button, and CheckTeleportConveryEnable checks its condition again when the
    /// button is used.
    /// </summary>
    private Dictionary<int, PassData_TeleportPermission> ms_canTeleportMapIDs = new Dictionary<int, PassData_TeleportPermission>();

    #region 按钮个体的dom
    private GameObject m_mapPanel;

    private GameObject m_closeBtn;

    private GameObject m_currentMapBtn;

    private GameObject m_currentMap_clickBtn;

    /// <summary>
    /// Set through SetWorldAndLocalEnable. The show handlers ignore clicks until the matching view
    /// has finished loading.
    /// </summary>
    private bool m_currentMapBtn_enabled = false;

    private GameObject m_informationBtn;

    private GameObject m_worldMapBtn;

    private GameObject m_worldMap_clickBtn;

    private bool m_worldMapBtn_enabled = false;

    private GameObject m_teleportBtn;

    private GameObject m_currentMap;

    /// <summary>
    /// Parent of every marker on the current map. ClearCurrentMapNode destroys and recreates it,
    /// which removes all markers at once.
    /// </summary>
    private GameObject m_currentMapMod;

    private GameObject m_worldMap;

    private GameObject m_worldMapComponent;

    private GameObject m_popUpBtn;

    private UIToggle m_curMapToggle;

    private UIToggle m_worldMapToggle;

    private UITexture m_curMapTexture;

    private UITexture m_worldMapTexture;

    private UILabel m_pkModeLabel;

    private UILabel m_panelTitleLabel;
    #endregion

    #region 地图切换标识
    private UISprite m_mapChangeMark_sprite;
    #endregion

    private static bool ms_buttonCanUse = true;

    /// <summary>
    /// When true, FillModInfo merges nearby markers of monsters, collections and usable objects on
    /// non-instance maps.
    /// </summary>
    public static bool ms_useMonsterGroup = true;

    /// <summary>
    /// Set by GetPlayerInfo; OnClick_Currentmap ignores clicks until then.
    /// </summary>
    private bool m_autoPath = false;

    /// <summary>
    /// Set from the map type in FillCurrentMapInfo. Either flag switches monster display from spawn
    /// points to live tracking.
    /// </summary>
    private bool m_isInPhase = false;

    private bool m_isInInstance = false;

    /// <summary>
    /// False until the current-map texture callback has run; Update does no marker work before
    /// that.
    /// </summary>
    private bool m_mapInited = false;

    /// <summary>
    /// True while the shown map is not the player's map; Update then stops moving players and
    /// checking routes.
    /// </summary>
    private bool m_forceUnShowPlayer = false;

    /// <summary>
    /// Guards the one-time hookup of click handlers and map, team and route signals in
    /// DrawCurrentMap_SyncComponent, which runs again on every map switch.
    /// </summary>
    private bool m_currentMapBtn_delegated = false;                 //默认选中地图网格的UI地址

    /// <summary>
    /// Static, so it outlives the panel. It is set when the player confirms a teleport, and cleared
    /// by the cancel button, by a cooldown refusal, on return to login, or by
    /// AutoCheckTeleportRequesting.
    /// </summary>
    private static bool m_teleportRequestingMark = false;

    /// <summary>
    /// Makes sure the quit-to-login handler is added only once across all panel instances, since
    /// nothing removes it.
    /// </summary>
    private static bool ms_delegated = false;

    private static Common.CommonHelper.Clocks ms_autoPathInfoDeadTimer = null;

    /// <summary>
    /// Shared refresh timer for the cooldown label, created by the first instance and reused by
    /// later ones.
    /// </summary>
    private static Common.CommonHelper.Clocks ms_teleportCDShowTimer = null;

    /// <summary>
    /// Teleport button widgets in a fixed order: index 0 is the button sprite, 1 the mark, 2 the
    /// label. The cooldown and font code read entries by these indexes.
    /// </summary>
    private PassData_UIData m_teleportBtnUIs = null;

    #region 副本与野外地图的怪物追踪器变量
    /// <summary>
    /// Timer created for instance or phase maps; UpdateModPosInMap refreshes live monsters only
    /// when it fires.
    /// </summary>
    private Common.CommonHelper.Clocks m_monsterTracetimer = null;

    /// <summary>
    /// Live monster markers keyed by entity code on instance and phase maps; FillModInfo replaces
    /// the dictionary on each fill.
    /// </summary>
    private Common.CommonHelper.ContainerUtils.DictionaryOptimised<ulong, GameObject> m_monsterMovableList;
    #endregion

    #region 解析出的场景资源包文件对象  cacheMapObj
    /// <summary>
    /// Parsed scene data for the shown map from LoadSceneMsg; the FillMod_* methods read their stub
    /// lists from it.
    /// </summary>
    private MapElement.MapInfoData.MapBody m_mapObjs = null;
    #endregion

    #region 缓存生成常用模块模板
    /// <summary>
    /// Template objects cloned for labels and world-map icons. InitPanel looks them up, so
    /// DrawLabel and DrawSceneComponent do nothing if they run before it.
    /// </summary>
    private GameObject m_cacheLabel;

    private GameObject m_cacheSceneComponent;

    #region 项目配置规定的NPC可显示列表与筛选列表
    /// <summary>
    /// NPC ids that FillMod_NPC leaves off the map.
    /// </summary>
    private static List<int> ms_npcFilter = new List<int>()
    {
        347,
        348,
        349,
        350,
        351,
        352,
        353,
        354,
        355,
        356,
        357,
        358,
        359,
        360,
        361,
        368,
        369
    };

    /// <summary>
    /// Maps an NPC's npc_minimap value to its marker sprite; a value with no entry falls back to
    /// the normal sprite.
    /// </summary>
    private static Dictionary<int, string> ms_npcType_picName = new Dictionary<int, string>()
    { 
        {0,ms_npcResName_normal},
        {1,ms_npcResName_po},
        {2,ms_npcResName_eq},
        {3,ms_npcResName_par},
        {4,ms_npcResName_bank},
        {5,ms_npcResName_gd}
    };
    #endregion

    #region 周期检查变量
    /// <summary>
    /// Scene set only for the length of a player-list ForEach, so the cached per-player callbacks
    /// can look up entities; it is reset to null afterwards.
    /// </summary>
    private static Scene tempMainScene = null;

    /// <summary>
    /// Scratch values for RepositionCurrentMapForMe: the local player's code and, after the
    /// ForEach, that player's marker. RepositionWorldMapSceneForMe also writes myObj.
    /// </summary>
    private ulong myCode = 0;

    private GameObject myObj = null;

    /// <summary>
    /// Scratch for monster tracking: the scene's live monsters, kept index-aligned with mIDs during
    /// one refresh.
    /// </summary>
    private List<Monster> monsters = null;

    private Monster curMonster = null;
    #endregion

    #region 周期检查委托缓存
    /// <summary>
    /// Delegates are created once on first use through the properties below, so the ForEach calls
    /// in per-frame code do not build a new delegate on every call.
    /// </summary>
    private Action<ulong, GameObject> _action_MonsterMovableListForEachFunc_DeleteMobInMap;

    private Action<ulong, ModInfo> _action_PlayerListForEachFunc_ResetObjReference;

    private Action<ulong, ModInfo> _action_PlayerListForEachFunc_UpdateModPosInMap;

    private Action<ulong, GameObject> _action_MonsterMovableListForEachFunc_UpdatePosDeleteNonExists;

    private Action<Monster> _action_MonsterListForEachFunc_InitMobInMap;

    private Action<ulong, ModInfo> _action_PlayerListForEachFunc_SetPlayerModeInfoMark;

    private Action<ulong, ModInfo> _action_PlayerListForEachFunc_ClearPlayerList;

    private Action<ulong, ModInfo> _action_PlayerListForEachFunc_MarkModAtMap;

    private Action<ulong, GameObject> _action_MonsterMovableListForEachFunc_DestroyMobInMap;

    #region 委托定义与绑定事件体定义
    private Action<ulong, GameObject> action_MonsterMovableListForEachFunc_DeleteMobInMap
    {
        get
        {
            if (_action_MonsterMovableListForEachFunc_DeleteMobInMap == null)
            {
                _action_MonsterMovableListForEachFunc_DeleteMobInMap = MonsterMovableListForEachFunc_DeleteMobInMap;
            }

            return _action_MonsterMovableListForEachFunc_DeleteMobInMap;
        }
    }

    private Action<ulong, ModInfo> action_PlayerListForEachFunc_ResetObjReference
    {
        get
        {
            if (_action_PlayerListForEachFunc_ResetObjReference == null)
            {
                _action_PlayerListForEachFunc_ResetObjReference = PlayerListForEachFunc_ResetObjReference;
            }

            return _action_PlayerListForEachFunc_ResetObjReference;
        }
    }

    private Action<ulong, ModInfo> action_PlayerListForEachFunc_UpdateModPosInMap
    {
        get
        {
            if (_action_PlayerListForEachFunc_UpdateModPosInMap == null)
            {
                _action_PlayerListForEachFunc_UpdateModPosInMap = PlayerListForEachFunc_UpdateModPosInMap;
            }

            return _action_PlayerListForEachFunc_UpdateModPosInMap;
        }
    }

    private Action<ulong, GameObject> action_MonsterMovableListForEachFunc_UpdatePosDeleteNonExists
    {
        get
        {
            if (_action_MonsterMovableListForEachFunc_UpdatePosDeleteNonExists == null)
            {
                _action_MonsterMovableListForEachFunc_UpdatePosDeleteNonExists = MonsterMovableListForEachFunc_UpdatePosDeleteNonExists;
            }

            return _action_MonsterMovableListForEachFunc_UpdatePosDeleteNonExists;
        }
    }

    private Action<Monster> action_MonsterListForEachFunc_InitMobInMap
    {
        get
        {
            if (_action_MonsterListForEachFunc_InitMobInMap == null)
            {
                _action_MonsterListForEachFunc_InitMobInMap = MonsterListForEachFunc_InitMobInMap;
            }

            return _action_MonsterListForEachFunc_InitMobInMap;
        }
    }

    private Action<ulong, ModInfo> action_PlayerListForEachFunc_SetPlayerModeInfoMark
    {
        get
        {
            if (_action_PlayerListForEachFunc_SetPlayerModeInfoMark == null)
            {
                _action_PlayerListForEachFunc_SetPlayerModeInfoMark = PlayerListForEachFunc_SetPlayerModeInfoMark;
            }

            return _action_PlayerListForEachFunc_SetPlayerModeInfoMark;
        }
    }

    private Action<ulong, ModInfo> action_PlayerListForEachFunc_ClearPlayerList
    {
        get
        {
            if (_action_PlayerListForEachFunc_ClearPlayerList == null)
            {
                _action_PlayerListForEachFunc_ClearPlayerList = PlayerListForEachFunc_ClearPlayerList;
            }

            return _action_PlayerListForEachFunc_ClearPlayerList;
        }
    }

    private Action<ulong, ModInfo> action_PlayerListForEachFunc_MarkModAtMap
    {
        get
        {
            if (_action_PlayerListForEachFunc_MarkModAtMap == null)
            {
                _action_PlayerListForEachFunc_MarkModAtMap = PlayerListForEachFunc_MarkModAtMap;
            }

            return _action_PlayerListForEachFunc_MarkModAtMap;
        }
    }

    private Action<ulong, GameObject> action_MonsterMovableListForEachFunc_DestroyMobInMap
    {
        get
        {
            if (_action_MonsterMovableListForEachFunc_DestroyMobInMap == null)
            {
                _action_MonsterMovableListForEachFunc_DestroyMobInMap = MonsterMovableListForEachFunc_DestroyMobInMap;
            }

            return _action_MonsterMovableListForEachFunc_DestroyMobInMap;
        }
    }
    #endregion
    #endregion

    /// <summary>
    /// Codes of live monsters, index-aligned with monsters.
    /// MonsterMovableListForEachFunc_UpdatePosDeleteNonExists removes matched pairs from both
    /// lists, so whatever remains afterwards are monsters without markers.
    /// </summary>
    private List<ulong> mIDs = new List<ulong>();
    #endregion

    /// <summary>
    /// Builds the teleport permission table before Start runs, because FillSceneInfo reads it for
    /// icon flags. Creates the shared cooldown refresh timer only if no earlier instance did.
    /// </summary>
    private void Awake()
    {
        tempTran = transform;
        tempTran.localPosition = Vector3.zero;
       
        InitPlayerTeleportInfo();

        // 保证通用cd计时器只存在一个，不会重复创建
        if (ms_teleportCDShowTimer == null)
        {
            ms_teleportCDShowTimer = new CommonHelper.Clocks(1f, false);
            ms_teleportCDShowTimer.SetAlarm();
        }
    }

    /// <summary>
    /// Order matters: child lookups and InitPanel come first, then the current-map fill, which
    /// reads the world picture size, then FillSceneInfo, which places icons with that size. If the
    /// map has no Mapsetting row, FillCurrentMapInfo asks the panel to close, but the remaining
    /// steps still run.
    /// </summary>
    private void Start()
    {
        tempTran.localPosition = Vector3.zero;

        m_mapInited = false;

        m_mapPanel = FindChildGameObject("CenterAnchor/Maps_Ossfet/Map_Panel");

        m_closeBtn = FindChildGameObject("CenterAnchor/PopList_Offset/Close_Btn");

        m_informationBtn = FindChildGameObject("CenterAnchor/PopList_Offset/Information_Btn");

        m_currentMapBtn = FindChildGameObject("CenterAnchor/Button_Offset/CurrentMap_Btn");
        if (m_currentMapBtn != null)
        {
            m_curMapToggle = m_currentMapBtn.GetComponent<UIToggle>();
            // Both view buttons start disabled; each is enabled when its texture callback
            // completes.
            SetWorldAndLocalEnable(m_currentMapBtn, false);
        }
        
        m_currentMap_clickBtn = FindChildGameObject("CenterAnchor/PopList_Offset/CurrentMap_Btn");
        
        m_worldMapBtn = FindChildGameObject("CenterAnchor/Button_Offset/WorldMap_Btn");
        if (m_worldMapBtn != null)
        {
            m_worldMapToggle = m_worldMapBtn.GetComponent<UIToggle>();
            SetWorldAndLocalEnable(m_worldMapBtn, false);
        }
        m_worldMap_clickBtn = FindChildGameObject("CenterAnchor/PopList_Offset/WorldMap_Btn");
        
        m_worldMap = FindChildGameObject("CenterAnchor/Maps_Ossfet/Map_Panel/WorldMap");

        m_worldMapComponent = Common.CommonHelper.UIHelps.GetGameObject(m_worldMap.transform, "MapComponent");

        m_currentMap = FindChildGameObject("CenterAnchor/Maps_Ossfet/Map_Panel/CurrentMap");

        m_currentMapMod = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "CenterAnchor/Maps_Ossfet/Map_Panel/CurrentMap/CurrentMap_Mod");

        m_popUpBtn = Common.CommonHelper.UIHelps.GetGameObject(tempTran, "CenterAnchor/PopList_Offset/PopUpList_ChangeLine/PopUpBtn");
        
        m_pkModeLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "CenterAnchor/Maps_Ossfet/MapPKFlag_Label");

        #region 地图表示初始化
        m_mapChangeMark_sprite = Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(tempTran, "CenterAnchor/Maps_Ossfet/MapChangeMark_Sprite");
        if (m_mapChangeMark_sprite != null)
        {
            UIResourPath.SetAllSprite(ResourceType.Public, m_mapChangeMark_sprite,
                ms_mapChangeMark);
            // The back mark stays hidden until a map other than the player's is shown.
            m_mapChangeMark_sprite.enabled = false;
        }
      
        #endregion

        #region 传送按钮选件直接按处理
        m_teleportBtn = FindChildGameObject("CenterAnchor/PopList_Offset/Teleport_Btn");

        if (m_teleportBtn != null)
        {
            Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(m_teleportBtn, OnClick_Teleport);

            if (m_teleportBtnUIs == null)
            {
                m_teleportBtnUIs = new PassData_UIData();
            }
            // Widgets are added in the order that later code indexes: sprite 0, mark 1, label 2.
            m_teleportBtnUIs.owner = m_teleportBtn;
            m_teleportBtnUIs.AddUIWidget(Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(tempTran, "CenterAnchor/PopList_Offset/Teleport_Btn"));
            m_teleportBtnUIs.AddUIWidget(Common.CommonHelper.UIHelps.GetComponentInChild<UISprite>(tempTran, "CenterAnchor/PopList_Offset/Teleport_Btn/BaseMark"));
            m_teleportBtnUIs.AddUIWidget(Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "CenterAnchor/PopList_Offset/Teleport_Btn/BaseLabel"));
        }
        #endregion

        m_panelTitleLabel = Common.CommonHelper.UIHelps.GetComponentInChild<UILabel>(tempTran, "CenterAnchor/Text_Offset/MapName_Sprite/Sign");

        Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(m_closeBtn, OnClick_Close_Btn);

        Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(m_informationBtn, OnClick_Information_Btn);

        Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(m_mapChangeMark_sprite, OnClick_Back);
        // Must run before either fill, since it caches the label and icon templates and creates
        // the empty marker root.
        InitPanel();

        // When opened for an epic mission, the preset m_currentMapID is shown; otherwise the
        // player's current scene is shown.
        if (isEpicMissOpen)
        {
            OpenTheMissisonSelectMap();
        }
        else 
        {
            GetCurrentMapInfo();
        }
        FillSceneInfo();

        InitDelegate();

        // Asks for team member positions while the panel is open; OnPreDestroy turns the request
        // off.
        if (Singleton<TeamManager>.Instance.isInTeam())
        {
            Singleton<TeamManager>.Instance.RequireForTeamMemberPos(true);
        }
    }

    /// <summary>
    /// Undoes Start: removes signal handlers, releases both loaded textures and stops team position
    /// requests. isEpicMissOpen is reset so the next open starts at the player's map.
    /// </summary>
    protected override void OnPreDestroy()
    {
        isEpicMissOpen = false;
        UnInitDelegate();

        this.UnloadTexture(ref m_worldMapTexture);
        this.UnloadTexture(ref m_curMapTexture);

        Singleton<TeamManager>.Instance.RequireForTeamMemberPos(false);
    }

    private void InitPanel()
    {
        // Scale of the active UI root, used later to convert click positions.
        m_uiScale = Common.CommonHelper.UIHelps.activeScale;

        Common.CommonHelper.UIHelps.CreateMaskCollider(Common.CommonHelper.UIHelps.GetGameObject(tempTran, "CenterAnchor/Background"));

        m_cacheLabel = Common.CommonHelper.UIHelps.GetGameObject(this.transform, "CenterAnchor/TemplatePrefab/Label_sample");

        m_cacheSceneComponent = Common.CommonHelper.UIHelps.GetGameObject(this.transform, "CenterAnchor/TemplatePrefab/SceneComponent");

        // Creates the empty marker root before anything is drawn.
        ClearCurrentMapNode();

		InitChangeLinePopUpList();

        // Also sets the title to the active scene's map name; FillCurrentMapInfo overwrites it
        // right after.
        InitPanelObjFonts();
    }

    /// <summary>
    /// Shows the active scene's map; GetMainScene itself closes the panel when there is no active
    /// scene.
    /// </summary>
    private void GetCurrentMapInfo()
    {
        Scene main_scene = GetMainScene();
        if (main_scene != null)
        {
            m_currentMapSrcName = GetMapResName(main_scene.mapId);

            m_forceUnShowPlayer = false;

            FillCurrentMapInfo(main_scene.mapId);
        }
    }

    /// <summary>
    /// Shows the map preset in m_currentMapID instead of the player's map.
    /// </summary>
    private void OpenTheMissisonSelectMap() 
    {
        m_currentMapSrcName = GetMapResName(m_currentMapID);

        m_forceUnShowPlayer = false;

        FillCurrentMapInfo(m_currentMapID);
    }

    /// <summary>
    /// Switches the current-map view to mapID. It sets the title and PK label, the map type flags,
    /// the parent map id, the monster tracking timer and the projection values from the info file,
    /// then starts the async texture load whose callback draws the markers.
    /// </summary>
    private void FillCurrentMapInfo(int mapID)
    {
        m_currentMapID = mapID;
        SetTitleMapName(GetMapNameByID(m_currentMapID));

        ShwoPKMode_CurrentMap();

		#region 为了辅助处理显示路点连线暂时直接使用GameMapSettingData里的相关函数 map_map_x map_map_z
        Database.Mapsetting thisMapSetting = Database.Mapsetting.Get(mapID);
        if (thisMapSetting == null)
        {
            // A map without a Mapsetting row cannot be shown, so the panel closes.
            OnClick_Close_Btn(this.gameObject);
            return;
        }
        Database.TMapType currentMapType = thisMapSetting.GetMapType();

        // Both flags are cleared first, so a common map leaves both false.
        m_isInPhase = false;
        m_isInInstance = false;
        switch (currentMapType)
        {
            case Database.TMapType.TMT_PHASE:
                m_isInPhase = true;
                m_isInInstance = false;
                break;
            case Database.TMapType.TMT_MISSIONS:
                m_isInPhase = false;
                m_isInInstance = true;
                break;
            case Database.TMapType.TMT_INSTANCE:
                m_isInPhase = false;
                m_isInInstance = true;
                break;
        }

        Database.Mapsetting baseMapSetting = Database.Mapsetting.Get(thisMapSetting.Belongto);
        if (baseMapSetting != null)
        {
            // When Belongto has no row, m_baseMapID keeps its previous value.
            m_baseMapID = baseMapSetting.id;
        }

        //如果是副本地图则需要开启表示追踪的系统时钟器
        if (m_isInInstance || m_isInPhase)
        {
            // A new timer is created on each fill of an instance or phase map; on other maps
            // tracking is skipped by the flags.
            m_monsterTracetimer = new CommonHelper.Clocks(0.1f);
        }

        CheckPopShow();

        // On success, the static projection values and the camera angles are replaced. On failure,
        // the sizes and centre become zero, so every marker position is zero, while the world
        // picture values still come from the world map entry when it exists.
        if (GetConfigMapSize(GetMapResName(m_currentMapID), out map_x_size, out map_z_size, out camera_domain_center,
            out ms_worldmap_setting_x, out ms_worldmap_setting_y, out ms_worldmap_scale))
        {
            this.camera_domain_curPitch = thisMapSetting.cam_pitch;
            camera_domain_curYaw = thisMapSetting.cam_yaw;
        }
        else
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.CanNotLoadCurrentMapInfo), null, null, 0, MsgPriority.Low);
            ULogFile.sharedInstance.LogError(Locale.TextManager.GetText_S(Locale.TextDef.CanNotLoadCurrentMapInfo) + "Please Check MiniMapInWorldMapInfo.json");
        }
		#endregion

        m_allWorldMapNames.Add(msr_worldMapName);

        // The rest of the setup waits for the texture in DrawCurrentMap_SyncReadTexture.
        DrawCurrentMap();
    }

    /// <summary>
    /// Adds only the local player; used when there is no team.
    /// </summary>
    private void GetMyInfo()
    {
        PelnoTra.LocalPlayer me = HUD.HUDHelper.GetLP();
        if (me != null)
        {
            AddPlayerModeInfo(me);
        }
    }

    /// <summary>
    /// Rebuilds the player records: old markers are destroyed, then team members on the shown map,
    /// or just the local player, are added. Nothing is added when the shown map is not the player's
    /// map.
    /// </summary>
    private void GetPlayerInfo()
    {
        // Set before the same-map check, so clicks on another map's view can still request a route
        // to that map.
        m_autoPath = true;

        ClearPlayerList();

        if (m_playerInfoList == null)
        {
            m_playerInfoList = new CommonHelper.ContainerUtils.DictionaryOptimised_NormalType<ulong, ModInfo>();
        }

        if (!SameCurrentMap())
        {
            return;
        }

        List<TeamManager.TeamMember> members = Singleton<TeamManager>.Instance.teamMembers;

        if (members != null && members.Count > 0)
        {
            InitTeamMemberList(members);
        }
        else
        {
            GetMyInfo();
        }
    }

    /// <summary>
    /// Reads the local player's level, or 1 when it is unknown, and registers every allowed
    /// MapConveySetting row through MapConveySettingKeysFunc.
    /// </summary>
    private void InitPlayerTeleportInfo()
    {
        if (ms_canTeleportMapIDs == null)
        {
            ms_canTeleportMapIDs = new Dictionary<int, PassData_TeleportPermission>();
        }
        //1.获取玩家当前等级
        playerLv = 1;
        PelnoTra.LocalPlayer me = HUD.HUDHelper.GetLP();
        if (me != null && me.props != null)
        {
            playerLv = me.props.GetBaseProp<int>(RolebaseAttribute.Level);
        }

        List<int> indexs = Database.MapConveySetting.GetKeys();
        if (indexs != null)
        {
            indexs.ForEach(MapConveySettingKeysFunc);
        }
    }

    /// <summary>
    /// Refills marker data for the shown map. On an instance or phase map that is the player's map,
    /// live monster markers are created here from the scene, plus NPCs on instance maps; otherwise
    /// old live markers are destroyed. Non-instance maps then load scene data for triggers, NPCs,
    /// spawn-point monsters and epic-mission objects, and group them if enabled.
    /// </summary>
    private void FillModInfo()
    {
        RestTempData(ref m_triggerInfoList);
        RestTempData(ref m_monsterInfoList);
        RestTempData(ref m_collectionInfoList);
        RestTempData(ref m_useObjInfoList);
        RestTempData(ref m_npcInfoList);

        //如果是当前地图则填充
        if (SameCurrentMap())
        {
            //首先判断是否是副本
            if (m_isInPhase || m_isInInstance)
            {
                #region 初始化combat Monsters
                // Created fresh on each fill. The old markers were children of the marker root,
                // which every map-switch path destroys before refilling.
                m_monsterMovableList = new CommonHelper.ContainerUtils.DictionaryOptimised<ulong, GameObject>();
                List<Monster> monsters = GetMainScene().FindAll<Monster>();
                if (monsters != null)
                {
                    for (int i = 0, j = monsters.Count; i < j; i++)
                    {
                        curMonster = monsters[i];

                        if (curMonster != null)
                        {
                            Database.Monster dataMonster = Database.Monster.Get(curMonster.id);

                            string monsterName = dataMonster != null ? dataMonster.Name : string.Empty;

                            // Live monsters are drawn right away under m_currentMapMod at level 2
                            // without labels, not later in DrawModsInCurrentMap.
                            GameObject tmp = MarkModAtMap(m_currentMapMod, CreateModInfo(curMonster.code, monsterName, curMonster.position, ms_monsterResName), null, false, false, m_commonModLowerLevel);

                            if (tmp != null)
                            {
                                m_monsterMovableList.Add(curMonster.code, tmp);
                            }
                        }
                    }
                }
                #endregion

                #region 进入挑战/副本模式后的地图特殊表示
                if (m_isInInstance)
                {
                    // Phase maps skip this, so they show live monsters only; instance maps also
                    // load scene data for NPC markers.
                    m_mapObjs = LoadSceneMsg(m_currentMapID);

                    if (m_mapObjs != null)
                    {
                        FillMod_NPC();
                    }
                }
                #endregion

            }
            else
            {
                //非副本则需要清空数据
                if (m_monsterMovableList != null)
                {
                    // A non-instance map drops any live monster markers left from an earlier fill.
                    m_monsterMovableList.ForEach(action_MonsterMovableListForEachFunc_DestroyMobInMap);
                    m_monsterMovableList.Clear();
                }
            }
        }
        else
        {
            //非当前地图则清空数据
            if (m_monsterMovableList != null)
            {
                // Showing another map than the player's also drops live monster markers, since the
                // scene's monsters belong to the player's map.
                m_monsterMovableList.ForEach(action_MonsterMovableListForEachFunc_DestroyMobInMap);
                m_monsterMovableList.Clear();
            }
        }

        //判定是非副本
        if (!m_isInInstance && !m_isInPhase)
        {
            // LoadSceneMsg empties all five lists again, so it must run before the FillMod_* calls
            // add to them.
            m_mapObjs = LoadSceneMsg(m_currentMapID);

            if (m_mapObjs != null)
            {
                FillMod_Trigger();

                FillMod_NPC();

                FillMod_Monster();

                FillMod_Collection();

                FillMod_UseableObjs();
            }

            #region 怪物分组算法
            if (ms_useMonsterGroup)
            {
                // Sorting by id puts equal ids next to each other, which GroupMod needs. Both
                // return null for an empty list, so these fields can become null; DoDrawMods and
                // RestTempData handle that.
                m_monsterInfoList = GroupMod(SortModPos(m_monsterInfoList));
                m_collectionInfoList = GroupMod(SortModPos(m_collectionInfoList));
                m_useObjInfoList = GroupMod(SortModPos(m_useObjInfoList));
            }
            #endregion
        }
    }

    /// <summary>
    /// Adds a marker for each NPC stub that has a table row and is not in ms_npcFilter.
    /// Epic-mission NPCs get the scene sprite, others the sprite for their npc_minimap value, and
    /// the NPC title becomes appendMsg.
    /// </summary>
    private void FillMod_NPC()
    {
        List<NpcStubData> mapNpcStubs = m_mapObjs.mapNpcStubs;
        if (mapNpcStubs != null)
        {
            for (int i = 0; i < mapNpcStubs.Count; i++)
            {
                NpcStubData currentNPCInfo = mapNpcStubs[i];

                Database.Npc dataNpc = Database.Npc.Get(currentNPCInfo.m_id);
                if (dataNpc != null)
                {
                    if (ms_npcFilter != null)
                    {
                        if (ms_npcFilter.IndexOf(dataNpc.id) >= 0)
                        {
                            continue;
                        }
                    }

                    string npcPicPath = ms_npcResName_normal;
                    // TryGetValue sets npcPicPath to null on a miss, so the default has to be
                    // assigned again.
                    if (!ms_npcType_picName.TryGetValue(dataNpc.npc_minimap, out npcPicPath))
                    {
                        npcPicPath = ms_npcResName_normal;
                    }

                    m_npcInfoList.Add(CreateModInfo((ulong)dataNpc.id, dataNpc.name, currentNPCInfo.m_pos,
                        NewMission.MissionManager.Instance.IsEpicNpc(dataNpc.id) ? ms_sceneResName : npcPicPath, dataNpc.title));
                }
            }
        }
    }

    /// <summary>
    /// Adds one teleport-sprite marker per trigger, using the trigger's name as both the name and
    /// the appended text.
    /// </summary>
    private void FillMod_Trigger()
    {
        List<TriggerData> mapTriggers = m_mapObjs.mapTriggers;
        if (mapTriggers != null)
        {
            for (int i = 0; i < mapTriggers.Count; i++)
            {
                TriggerData thisTrigger = mapTriggers[i];

                if (thisTrigger != null)
                {
                    m_triggerInfoList.Add(CreateModInfo((ulong)thisTrigger.m_id, thisTrigger.m_name, thisTrigger.m_pos, ms_teleportResName, thisTrigger.m_name));
                }
            }
        }
    }

    /// <summary>
    /// Adds one spawn-point marker per stub with a table row. The id stored is the monster type id,
    /// so GroupMod later merges nearby spawn points of the same type.
    /// </summary>
    private void FillMod_Monster()
    {
        List<MonsterStubData> mapMonsters = m_mapObjs.mapMonsterStubs;
        if (mapMonsters != null)
        {
            for (int i = 0; i < mapMonsters.Count; i++)
            {
                MonsterStubData thisMonster = mapMonsters[i];
                Database.Monster dataMonster = Database.Monster.Get(thisMonster.m_id);
                if (dataMonster != null)
                {
                    m_monsterInfoList.Add(CreateModInfo((ulong)dataMonster.id, dataMonster.Name, thisMonster.m_pos,
                         NewMission.MissionManager.Instance.IsEpicMissMonster(dataMonster.id) ? ms_sceneResName : ms_monsterResName));
                }
            }
        }
    }

    /// <summary>
    /// Lists only collections that are targets of an epic mission, all with the scene sprite, so
    /// ordinary collections are not shown.
    /// </summary>
    private void FillMod_Collection()
    {
        List<CollectionData> mapCollections = m_mapObjs.mapCollections;
        if (mapCollections != null)
        {
            for (int i = 0; i < mapCollections.Count; i++)
            {
                CollectionData thisCollection = mapCollections[i];
                Database.Object thisCollectionSetting = Database.Object.Get(thisCollection.m_id);
                if (thisCollectionSetting != null)
                {
                    if (NewMission.MissionManager.Instance.IsEpicMissionObject(thisCollectionSetting.id, (int)NewMission.EnumOfMissTargetType.Collect))
                    {
                        m_collectionInfoList.Add(CreateModInfo((ulong)thisCollectionSetting.id, thisCollectionSetting.name, thisCollection.m_pos, ms_sceneResName));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same rule as FillMod_Collection for usable objects: only epic-mission targets are shown.
    /// </summary>
    private void FillMod_UseableObjs()
    {
        List<UseableObjData> mapUseableObjs = m_mapObjs.mapUseableObjs;
        if (mapUseableObjs != null)
        {
            for (int i = 0; i < mapUseableObjs.Count; i++)
            {
                UseableObjData thisUseobj = mapUseableObjs[i];
                Database.Object thisUseobjSetting = Database.Object.Get(thisUseobj.m_id);
                if (thisUseobjSetting != null)
                {
                    if (NewMission.MissionManager.Instance.IsEpicMissionObject(thisUseobj.m_id, (int)NewMission.EnumOfMissTargetType.UseableObj))
                    {
                        m_useObjInfoList.Add(CreateModInfo((ulong)thisUseobjSetting.id, thisUseobjSetting.name, thisUseobj.m_pos, ms_sceneResName));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Creates the list when it is null, otherwise empties it in place; ref lets the null case
    /// replace the caller's field.
    /// </summary>
    private void RestTempData(ref List<ModInfo> tempInfo)
    {
        if (tempInfo == null)
        {
            tempInfo = new List<ModInfo>();
        }
        tempInfo.Clear();
    }

    /// <summary>
    /// 访问场景消息包
    /// </summary>
    /// <param name="mapID"></param>
    /// <returns></returns>
    MapElement.MapInfoData.MapBody LoadSceneMsg(int mapID)
    {
        RestTempData(ref m_triggerInfoList);
        RestTempData(ref m_monsterInfoList);
        RestTempData(ref m_collectionInfoList);
        RestTempData(ref m_useObjInfoList);
        RestTempData(ref m_npcInfoList);

        Database.Mapsetting thisMapSetting = Database.Mapsetting.Get(m_currentMapID);
        return MapElement.MapInfoData.LoadSceneMsg_ForWorldMap(msr_mapInfoPath, thisMapSetting == null ? string.Empty : thisMapSetting.res2, string.Empty);
    }

    /// <summary>
    /// 首先从MiniMapInWorldMapInfo数据中先获取基础地图的信息NPC信息
    /// 地图一级信息的地图对象建立需要MiniMapInWorldMapInfo数据文件
    /// </summary>
    private void FillSceneInfo()
    {
        SetSceneInfo();
        if (m_allSceneUIDs != null && m_allSceneUIDs.Count > 0)
        {
            // 0 when the setting row or its parameters are missing.
            int mainCityUID = GetIntFromGlobalSetup(ms_main_city);


			for (int i = 0; i < m_allSceneUIDs.Count; i++)
            {
                int mapid = m_allSceneUIDs[i];

                Database.Mapsetting thisMapsetting = Database.Mapsetting.Get(mapid);

                if (thisMapsetting != null)
                {
                    string sceneName = thisMapsetting.show_name;

                    SceneComponentInfo thisSceneInfo = new SceneComponentInfo();
                    thisSceneInfo.mapSetting = thisMapsetting;
                    thisSceneInfo.name = string.Format("Scene_{0}",sceneName);
                    thisSceneInfo.level = thisMapsetting.playerEnter_MinLevel;
					thisSceneInfo.resName = thisMapsetting.id != mainCityUID ? ms_sceneResName : ms_mainCityResName;
                    // Same index i as m_allSceneUIDs, which SetSceneInfo fills in step with this
                    // list.
                    thisSceneInfo.pos = m_allSceneAtWorldMapPos[i];
                    thisSceneInfo.worldMapName = msr_worldMapName;
                    thisSceneInfo.currentMapName = sceneName;
                    thisSceneInfo.refID = mapid;

                    PassData_TeleportPermission thisMapPermission = null;
                    // Maps without a teleport entry keep specialMark false.
                    if (ms_canTeleportMapIDs.TryGetValue(thisMapsetting.id, out thisMapPermission))
                    {
                        if (thisMapPermission != null)
                        {
                            thisSceneInfo.specialMark = thisMapPermission.toggle;
                        }
                    }
                    m_sceneInfo.Add(thisSceneInfo);
                }
            }
        }
        DrawWorldMaps();
    }

    /// <summary>
    /// 获取所有在地图上显示的场景信息
    /// </summary>
    private void SetSceneInfo()
    {
        //1.通过服务器配置的数据库信息获取当前mapsetting
        List<int> getAllMapIDs = Database.Mapsetting.GetKeys();

        m_allSceneUIDs = new List<int>();
        m_allSceneAtWorldMapPos = new List<Vector2>();
        //2.从Mapsetting获取所有的相关场景地图信息
        for (int i = 0; i < getAllMapIDs.Count; i++)
        {
            int thisMapID = getAllMapIDs[i];

            Database.Mapsetting thisMapsetting = Database.Mapsetting.Get(thisMapID);

            #region 只描绘普通量区域的信息
            if (thisMapsetting != null)
            {
                // Only coordinates beyond the picture size are skipped; the check runs before the
                // map type test.
                if (thisMapsetting.WorldMapx > ms_worldmap_setting_x ||
                    thisMapsetting.WorldMapy > ms_worldmap_setting_y)
                {
                    continue;
                }
                Vector2 convertPos = new Vector2((thisMapsetting.WorldMapx - ms_worldmap_setting_x / 2) * ms_worldmap_scale, (thisMapsetting.WorldMapy - ms_worldmap_setting_y / 2) * ms_worldmap_scale);

                if (thisMapsetting.GetMapType() == Database.TMapType.TMT_COMMON && thisMapsetting.subtype == 0)
                {
                	m_allSceneUIDs.Add(thisMapID);
                	m_allSceneAtWorldMapPos.Add(convertPos);
                }
            }
            #endregion
        }
    }

    private void InitChangeLinePopUpList() 
    {
        // CheckPopShow hides the change-line button each time it is called and returns false.
        if(CheckPopShow())
		{
	        if (m_popUpBtn != null)
	        {
	            Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(m_popUpBtn, UnFoldPopList);
	            Common.CommonHelper.UIHelps.AdjustColliderToMatch(m_popUpBtn);
	        }
		}
    }

    /// <summary>
    /// Writes the localised button texts and caches teleportStr. The title is set to the active
    /// scene's map name via GetMapNameByID(0) and replaced later by FillCurrentMapInfo.
    /// </summary>
    private void InitPanelObjFonts()
    {
        teleportStr = Locale.TextManager.GetText_S(Locale.TextDef.Teleport);
        SetTitleMapName(GetMapNameByID(0));
        UIHelps.WriteLabel(this.GetChildComponent<UILabel>("CenterAnchor/PopList_Offset/CurrentMap_Btn/Label_Font"),
            Locale.TextManager.GetText_S(Locale.TextDef.CurrentMap));
        UIHelps.WriteLabel(this.GetChildComponent<UILabel>("CenterAnchor/PopList_Offset/WorldMap_Btn/Label_Font"),
            Locale.TextManager.GetText_S(Locale.TextDef.WorldMap));
        UIHelps.WriteLabel(this.GetChildComponent<UILabel>("CenterAnchor/PopList_Offset/PopUpList_ChangeLine/PopUpBtn/msg_label"),
            Locale.TextManager.GetText_S(Locale.TextDef.ChangeLine));

        // Index 2 is the label added third in Start.
        if (m_teleportBtnUIs != null && m_teleportBtnUIs.uiWidgets.Count >= 3)
        {
            UILabel teleportLabel = m_teleportBtnUIs.uiWidgets[2] as UILabel;
            if (teleportLabel != null)
            {
                UIHelps.WriteLabel(teleportLabel, teleportStr);
            }
        }
    }

    private void SetTitleMapName(string mapName)
    {
        if (m_panelTitleLabel != null)
        {
            m_panelTitleLabel.text = mapName;
        }
    }
    //////////下列函数常用并且用于精灵图层级最精确的控制//////////

    private GameObject MarkModAtMap(GameObject go, ModInfo modInfo, float? resizeX = null, bool drawAppend = false, bool drawPixelOffset = false, int drawingLevel = m_commonModLevel)
    {
        if (go != null)
        {
            GameObject modObj = NGUITools.AddChild(go);
            int halfModHeight = 0;
            if (modObj != null)
            {
                Transform trans = modObj.transform;
                modObj.name = string.Format("Component_{0}", modInfo.name);
                Vector2 sizeInfo = Common.CommonHelper.UIHelps.DrawSpriteExpert(modObj, modInfo.resName, null, drawingLevel);
                if (resizeX != null)
                {
                    // Keeps the aspect ratio: a 40×20 sprite with resizeX 50 becomes 50×25.
                    Vector2 resize = new Vector2((float)resizeX, (float)resizeX * sizeInfo.y / sizeInfo.x);
                    Common.CommonHelper.UIHelps.DrawSpriteExpertResize(modObj, modInfo.resName, resize, null, drawingLevel);
                    sizeInfo = resize;

                }
               
                // The cast applies before the division, so a 25-pixel height gives 12.
                halfModHeight = (int)sizeInfo.y / 2;

                trans.localPosition = new Vector3(modInfo.pos.x, modInfo.pos.y);
                // direction is used as the raw z component. With 0, which every ModInfo here
                // carries, the rotation is the identity.
                trans.rotation = new Quaternion(0f, 0f, modInfo.direction, 1f);

                if (drawAppend)
                {
                    if (!String.IsNullOrEmpty(modInfo.name))
                    {
                        // Name label at the padding plus half the height, so for half height 12 it
                        // sits 42 pixels up, at depth 41.
                        DrawLabel(modObj, modInfo.name + "_Name", new Vector3(0f, mr_textPadding + halfModHeight, 0f), modInfo.name, 41);
                    }
                    if (!String.IsNullOrEmpty(modInfo.appendMsg))
                    {
                        DrawLabel(modObj, modInfo.name + "_Info", new Vector3(0f, halfModHeight, 0f), modInfo.appendMsg, 41);
                    }
                }
                if (drawPixelOffset)
                {
                    UISprite sprite = trans.GetComponentInChildren<UISprite>();
                    if (sprite != null)
                    {
                        // Shifts the marker up by half of halfModHeight, a quarter of the sprite
                        // height: 6 pixels for a 25-pixel sprite.
                        trans.localPosition += new Vector3(0f, (float)halfModHeight * 0.5f, 0f);
                    }
                }
                return modObj;
            }
        }
        return null;
    }


    /// <summary>
    /// Loads the minimap texture named by useminimap asynchronously; everything that depends on the
    /// texture size continues in DrawCurrentMap_SyncReadTexture.
    /// </summary>
    private void DrawCurrentMap()
    {
        if (m_currentMap != null)
        {
            Common.CommonHelper.UIHelps.DrawTexture_Async(m_currentMap, ms_worldAtlasCommonPath + GetMapResName(m_currentMapID), 1, DrawCurrentMap_SyncReadTexture);
        }
    }

    /// <summary>
    /// If the map object is gone by the time the load finishes, the loaded texture is released
    /// instead of kept.
    /// </summary>
    private void DrawCurrentMap_SyncReadTexture(UnityEngine.Object _texture)
    {
        #region 加载完成回调时候，先判定目标是否有效防止追踪MISS场景开始时候的报错
        //这个问题可能是被Unload超时造成的!!
        if (m_currentMap == null)
        {
            Texture2D tex = _texture as Texture2D;
            TextureLoader.UnloadTexture(ref tex);
            return;
        }
        #endregion

        m_curMapTexture = _texture as UITexture;

        DrawCurrentMap_SyncComponent();
    }

    /// <summary>
    /// Scales a texture up, keeping its aspect, when either side is below the limit. It uses the
    /// larger of the two ratios so both sides reach at least the limit. For example, 800×400
    /// against 930×470 gives ratios 1.1625 and 1.175, so it becomes 940×470. Textures already at
    /// least that size are unchanged.
    /// </summary>
    public static void SetMapSzie(UITexture map, int maxWidth, int maxHeight)
    {
        if (map != null)
        {
            if (map.width < maxWidth ||
                map.height < maxHeight)
            {
                float lengthRateX = 1f * (float)maxWidth / (float)map.width;
                float lengthRateY = 1f * (float)maxHeight / (float)map.height;

                float multiRate = lengthRateX > lengthRateY ? lengthRateX : lengthRateY;

                #region 长宽等比例缩放处理批量
                map.width = (int)(map.width * multiRate);
                map.height = (int)(map.height * multiRate);
                #endregion
            }
        }
    }

    /// <summary>
    /// Runs after every texture load. It fixes the texture size and the static pixel size used by
    /// the projection, sizes the click collider, gathers players and markers and draws them,
    /// enables the current-map button, then either centres on the player or resets scrolling.
    /// </summary>
    private void DrawCurrentMap_SyncComponent()
    {
        if (m_currentMap != null)
        {
            if (m_curMapTexture != null)
            {
                SetMapSzie(m_curMapTexture, mr_maxMapWindowWidth, mr_maxMapWindowHeight);

                //1.自然大小的计算
                curMap_x_size = m_curMapTexture.width;
                curMap_y_size = m_curMapTexture.height;
            }
            

            //2.要求表示区域具有BoxCollider
            BoxCollider boxc = Common.UnityUtils.RequireComponent<BoxCollider>(m_currentMap);
            if (boxc != null)
            {
                boxc.center = Vector3.zero;
                boxc.size = new Vector3(curMap_x_size, curMap_y_size, 0f);
            }

            // Player records, then marker data, then drawing; drawing reads both lists.
            GetPlayerInfo();

            FillModInfo();

            DrawModsInCurrentMap();

            // Must come before OnClick_Currentmap_Show, which returns early while the button is
            // disabled.
            SetWorldAndLocalEnable(m_currentMapBtn, true);
            if (SameCurrentMap())
            {
                // Centres on the player and draws the player's current route; other maps get no
                // route.
                OnClick_Currentmap_Show(base.gameObject);

                PreInitAutoPathWayPoint();
            }
            else
            {
                if (m_mapPanel != null)
                {
                    // For a mission view, scroll to the mission marker; otherwise reset the scroll
                    // view to its centre.
                    if (isEpicMissOpen)
                    {
                        SetMapPosition(m_epicMissPos);
                    }
                    else
                    {
                        UIScrollView ScrolView = m_mapPanel.GetComponent<UIScrollView>();
                        if (ScrolView != null)
                        {
                            ScrolView.movement = UIScrollView.Movement.Unrestricted;
                            ScrolView.relativePositionOnReset = new Vector2(0.5f, 0.5f);
                            ScrolView.MoveRelative(-m_mapPanel.transform.localPosition);
                        }
                    }
                }
            }

            // Handlers and signals are added once here and removed in UnInitDelegate, even though
            // this method runs after every texture load.
            if (!m_currentMapBtn_delegated)
            {
                Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(m_currentMap_clickBtn, OnClick_Currentmap_Show);
                Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(m_currentMap, OnClick_Currentmap);

                #region 当有寻路点刷新时候 原来使用MarkModAtMet的动态刷新PreInitAutoPathWayPoint程序
                Game.Sig.Map.slot_PlayerMoveToWayPointInfo += InitAutoPathWayPoint;

                #region 理论上当队员身份发生改变的时候，将调用该委托事件
                Singleton<TeamManager>.Instance.m_onTeamMemberChanged += OnTeamMemberChanged;
                #endregion

                #region 当队伍成员位置更新同步后需要刷新
                Game.Sig.Team.slot_TeamMemberPosChanged += OnTeamMemberPosChanged;
                #endregion
                #endregion

                m_currentMapBtn_delegated = true;
            }

            // From here on, Update moves markers each frame.
            m_mapInited = true;
        }
    }

    /// <summary>
    /// Draws monsters, collections and usable objects at level 3, NPCs shifted up by a quarter of
    /// their height at level 3 or 4, triggers 50 pixels wide, then every player that has no marker
    /// yet. Live instance monsters are not drawn here, because FillModInfo already placed them.
    /// </summary>
    private void DrawModsInCurrentMap()
    {
        if (m_currentMapMod == null)
        {
			// The root can be missing if it was destroyed outside ClearCurrentMapNode; it is
			// looked up again under m_currentMap.
			m_currentMapMod = Common.CommonHelper.UIHelps.GetGameObject(m_currentMap.transform, "CurrentMap_Mod");
        }

        if (m_currentMapMod != null)
        {
            DoDrawMods(m_monsterInfoList);
           
            DoDrawMods(m_collectionInfoList);

            DoDrawMods(m_useObjInfoList);
           
            if (m_npcInfoList != null)
            {
                for (int i = 0; i < m_npcInfoList.Count; i++)
                {
                    ModInfo npcMod = m_npcInfoList[i];
                    int NPCDrawLevel = m_commonModLevel;
                    if (npcMod.resName != ms_npcResName_normal)
                    {
                        NPCDrawLevel = m_commonModHigherLevel;
                    }
                    // NPCs are drawn after the other lists, so an epic NPC's position overrides
                    // one recorded from a monster or object.
                    if (npcMod.resName.Contains(ms_sceneResName))
                    {
                        m_epicMissPos = npcMod.pos;
                    }
                    MarkModAtMap(m_currentMapMod, npcMod, null, false, true, NPCDrawLevel);
                }
            }
            if (m_triggerInfoList != null)
            {
                for (int i = 0; i < m_triggerInfoList.Count; i++)
                {
                    MarkModAtMap(m_currentMapMod, m_triggerInfoList[i], 50f);
                }
            }

            if(m_playerInfoList != null)
            {
                m_playerInfoList.ForEach(action_PlayerListForEachFunc_MarkModAtMap);
            }
        }
    }

    /// <summary>
    /// Draws each marker of a list with the given options and records the position of any
    /// epic-mission marker in m_epicMissPos.
    /// </summary>
    private void DoDrawMods(List<ModInfo> tagModList,float? resizeX = null, bool drawAppend = false, bool drawPixelOffset = false, int drawingLevel = 3)
    {
        if (tagModList != null)
        {
            for (int i = 0; i < tagModList.Count; i++)
            {
                ModInfo monster = tagModList[i];
                if (monster.resName.Contains(ms_sceneResName))
                {
                    m_epicMissPos = monster.pos;
                }
                MarkModAtMap(m_currentMapMod, monster, resizeX, drawAppend, drawPixelOffset, drawingLevel);
            }
        }
    }

    /// <summary>
    /// Sets the world grid to a single line of 1024-pixel cells and starts the async world texture
    /// load into MapSprite. The callback continues only while the world map object still exists.
    /// </summary>
    private void DrawWorldMaps()
    {
        if (m_allWorldMapNames != null && m_worldMap != null)
        {
            UIGrid uiGrid = Common.UnityUtils.RequireComponent<UIGrid>(m_worldMap);
            if (uiGrid != null)
            {
                uiGrid.maxPerLine = 0;
                uiGrid.cellWidth = 1024f;
                uiGrid.cellHeight = 1024f;

                if (m_worldMapComponent != null)
                {
                    GameObject targetMap = UIHelps.GetGameObject(m_worldMapComponent.transform, "MapSprite");
                    if (targetMap != null)
                    {
                        #region 加载世界地图除子组件地图规格
                        Common.CommonHelper.UIHelps.DrawTexture_Async(targetMap, ms_worldAtlasCommonPath + msr_worldMapName, 1, (UnityEngine.Object _texture) =>
                        {
                            if (m_worldMap != null)
                            {
                                m_worldMapTexture = _texture as UITexture;
                                DrawWorldMaps_SyncComponent(msr_worldMapName);
                            }
                        });
                        #endregion
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sizes the world texture and its widget to the picture size times scale, for example 1024 ×
    /// 0.5 = 512. It then adds a child holding the scene icons, repositions the grid, and wires and
    /// enables the world view button.
    /// </summary>
    private void DrawWorldMaps_SyncComponent(string worldMapNameStr)
    {
        if (m_worldMap != null && m_worldMapComponent != null)
        {
            #region 正式给予地图相关资源
            if (m_worldMapTexture != null)
            {
                UIWidget tempWidget = Common.UnityUtils.RequireComponent<UIWidget>(m_worldMapComponent);
                if (tempWidget != null)
                {
                    int getX = (int)(ms_worldmap_setting_x * ms_worldmap_scale);
                    int getY = (int)(ms_worldmap_setting_y * ms_worldmap_scale);
                    tempWidget.autoResizeBoxCollider = true;
                    tempWidget.width = getX;
                    tempWidget.height = getY;
                    m_worldMapTexture.width = getX;
                    m_worldMapTexture.height = getY;

                    UIHelps.AdjustColliderToMatch(m_worldMapComponent);
                }
            }
            #endregion

            //继续初始化地图类型模块
            GameObject ObjectSceneComponent = NGUITools.AddChild(m_worldMapComponent);
            if (ObjectSceneComponent != null)
            {
                ObjectSceneComponent.name = "SceneComponent";
                DrawSceneComponent(worldMapNameStr, ObjectSceneComponent);
            }
            #region 使用UIGrid重排对象(必须先增加Child然后再重新排列大小否则对于大小不统一的情况将无法调配大小)
            UIGrid uiGrid = Common.UnityUtils.RequireComponent<UIGrid>(m_worldMap);
            if (uiGrid != null)
            {
                uiGrid.repositionNow = true;
                uiGrid.Reposition();
            }
            #endregion
            #region 正式给予一级家族组件相关(配置其余事件包括选择事件与拖动事件)
            if (m_worldMapBtn != null)
            {
                Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(m_worldMap_clickBtn, OnClick_WorldMap_Show);

                UIToggledObjects worldMapObject = m_worldMapBtn.GetComponent<UIToggledObjects>();
                if (worldMapObject != null)
                {
                    // Lets the world view button's toggle show and hide the world map object.
                    worldMapObject.activate.Add(m_worldMap);
                }

                SetWorldAndLocalEnable(m_worldMapBtn, true);
            }
            #endregion
        }
    }

    /// <summary>
    /// Clones the scene template once per SceneComponentInfo and places it at its world-map
    /// position with rising depth. It stores a PassData so the click handler knows the map, sets
    /// the icon, name and entry level, and lets drags scroll the map panel. It ends with a cooldown
    /// refresh, even when nothing was drawn.
    /// </summary>
    private void DrawSceneComponent(string mapName, GameObject targetMap)
    {
        if (this.m_sceneInfo != null)
        {
            List<SceneComponentInfo> tempMaps = m_sceneInfo;
            if (tempMaps != null && tempMaps.Count > 0)
            {
                if (m_cacheSceneComponent != null)
                {
                    _sceneComponentDepth = 10;

                    GameObject CacheSceneComponentObject = m_cacheSceneComponent;
                    if (CacheSceneComponentObject != null)
                    {
                        #region 附加数据同时附加上相关属性包括附加配置的点击事件等等
                        for (int i = 0; i < tempMaps.Count; i++)
                        {
                            SceneComponentInfo _tagMap = tempMaps[i];

                            if (_tagMap == null) continue;

                            GameObject Scene = NGUITools.AddChild(targetMap, CacheSceneComponentObject);

                            if (Scene != null)
                            {
                                UIWidget mapWidget = Scene.GetComponent<UIWidget>();

                                if (mapWidget != null)
                                {
                                    mapWidget.depth = _sceneComponentDepth++;
                                }
                                Scene.name = string.Format("Scene_{0}", _tagMap.mapSetting.id);

                                Scene.transform.localPosition = new Vector3(_tagMap.pos.x, _tagMap.pos.y, 0);

                                PassData tmpPass = new PassData();

                                tmpPass.strData = _tagMap.currentMapName;
                                tmpPass.unityObj = Scene;
                                tmpPass.mapSetting = _tagMap.mapSetting;

                                // OnClick_SceneComponent_ShowTagMap reads this PassData back to
                                // find the clicked map.
                                UICustomDataHolder.Get(Scene).data = tmpPass;

                                Common.CommonHelper.UIHelps.SetUIEventVoidDelegate(Scene, OnClick_SceneComponent_ShowTagMap, false);

                                //引向SceneComponent的子节点
                                UIResourPath.SetAllSprite(ResourceType.Public, UIHelps.GetComponentInChild<UISprite>(Scene, "SceneIcon/Icon"), _tagMap.resName);

                                // Uses show_name for refID, so the label matches the title bar
                                // text.
                                UIHelps.WriteLabel(UIHelps.GetGameObject(Scene.transform, "SceneName"), "NameInfo", GetMapNameByID(_tagMap.refID));

                                UIHelps.WriteLabel(UIHelps.GetGameObject(Scene.transform, "SceneLevel"), "LevelInfo", _tagMap.level.ToString());

                                #region 寻找地图的拖动设置以遍进行拖动
                                UIDragScrollView dragView = Common.UnityUtils.RequireComponent<UIDragScrollView>(Scene);
                                if (dragView != null && m_mapPanel != null)
                                {
                                    dragView.scrollView = m_mapPanel.GetComponent<UIScrollView>();
                                }
                                #endregion

                                #region 将特殊标识的实例加入缓存
                                if (_tagMap.mapSetting != null && m_sceneList != null)
                                {
                                    m_sceneList.Add(_tagMap.mapSetting.id, Scene);
                                }
                                #endregion

                                _tagMap.rootObj = Scene;
                            }
                        }
                        #endregion
                    }
                }
            }
        }
        SetTeleportCoolDownUIRepresentation();
    }

    /// <summary>
    /// Coroutine that makes go invisible at once, waits shotTime when positive or a quarter of
    /// deltatime otherwise (at most 10 seconds), then fades go back in over deltatime. With
    /// deltatime 0.1, as every caller passes, the panel stays hidden 0.025 s and fades in over 0.1
    /// s.
    /// </summary>
    IEnumerator FadeIn(GameObject go, float deltatime, float shotTime = 0f)
    {
        if (go != null)
        {
            TweenAlpha myFade = Common.UnityUtils.RequireComponent<TweenAlpha>(go);
            if (myFade != null)
            {
                myFade.from = 1f;
                TweenAlpha.Begin(go, 0f, 0f);
                float fadeOutTime = shotTime > 0f ? shotTime : deltatime / 4f;
                yield return new WaitForSeconds(Mathf.Clamp(fadeOutTime, 0f, 10f));
                myFade.from = 0f;
                TweenAlpha.Begin(go, deltatime, 1f);
            }
        }
    }

    /// <summary>
    /// Per-frame work. It moves every player marker to its entity's current position. On instance
    /// or phase maps, each time the tracking timer fires, it reconciles live monster markers with
    /// the scene: known ones move, vanished ones are destroyed and new ones are added.
    /// </summary>
    void UpdateModPosInMap()
    {
        float tempTime = Time.deltaTime;

        if (m_playerInfoList != null)
        {
            // Set only while the ForEach runs, because the cached callback reads it.
            tempMainScene = GetMainScene();

            m_playerInfoList.ForEach(action_PlayerListForEachFunc_UpdateModPosInMap);

            tempMainScene = null;
        }

        if (m_isInInstance || m_isInPhase)
        {
            if (m_monsterTracetimer != null && m_monsterTracetimer.TimesUp(tempTime))
            {
                Scene mainScene = GetMainScene();
                if (mainScene != null)
                {
                    monsters = mainScene.FindAll<Monster>();

                    if (monsters != null && monsters.Count > 0)
                    {
                        #region 格式化为新列表
                        // mIDs mirrors monsters index for index. The update callback removes each
                        // matched pair from both, so after the ForEach both lists hold only
                        // monsters that still need a marker.
                        mIDs.Clear();
                        for (int i = 0; i < monsters.Count; i++)
                        {
                            mIDs.Add(monsters[i].code);
                        }
                        #endregion

                        #region 删除非正常值
                        m_monsterMovableList.ForEach(action_MonsterMovableListForEachFunc_UpdatePosDeleteNonExists);

                        m_monsterMovableList.Trim();
                        #endregion

                        #region 添加新成员
                        // Only monsters left unmatched by the pass above get new markers.
                        monsters.ForEach(action_MonsterListForEachFunc_InitMobInMap);
                        monsters = null;
                        #endregion
                    }
                    else
                    {

                        // No monsters are left, so every live marker is destroyed and the
                        // dictionary emptied.
                        if (m_monsterMovableList != null)
                        {
                            m_monsterMovableList.ForEach(action_MonsterMovableListForEachFunc_DeleteMobInMap);
                            m_monsterMovableList.Clear();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the seconds since the last saved teleport. It returns 0 when the server time is
    /// earlier than the saved time, which keeps the unsigned subtraction from wrapping.
    /// </summary>
    private uint GetTeleportCoolDownSecond()
    {
        uint a = Singleton<GameSettingData>.Instance.GetLastTeleportTime();
        uint b = Singleton<GameSettingData>.Instance.GetCurrentServerTime();
        if (b < a)
        {
            return 0;
        }
        return b - a;
    }

    /// <summary>
    /// Greys out and disables the teleport button while cooldown remains, and shows the remaining
    /// seconds in its label. For example, a cooldown of 300 with the last teleport 120 s ago leaves
    /// 180: grey sprite, disabled collider, and the text with (180s) appended.
    /// </summary>
    private void SetTeleportCoolDownUIRepresentation()
    {
        if (m_teleportBtnUIs != null && m_teleportBtnUIs.uiWidgets != null)
        {
            int count = m_teleportBtnUIs.uiWidgets.Count;
            if (count >= 1)
            {
                // 计算CD时间，当前时间-上一次传送时间
                uint passedTime = GetTeleportCoolDownSecond();
                // Vip玩家没CD
                uint cd = (uint)teleportCD;
                uint remainingCd = 0;
                if (cd > passedTime)
                {
                    remainingCd = cd - passedTime;
                }

                UISprite sprite = m_teleportBtnUIs.uiWidgets[0] as UISprite;
                if (sprite != null)
                {
                    // 显示CD
                    sprite.fillAmount = 1f;
                    sprite.color = remainingCd > 0 ? Color.gray : Color.white;

                    // 禁用按钮
                    if (m_teleportBtn != null)
                    {
                        BoxCollider collider = m_teleportBtn.GetComponent<BoxCollider>();
                        if (collider != null)
                        {
                            // Turning off the collider blocks clicks while the cooldown runs.
                            collider.enabled = remainingCd == 0;
                        }
                    }
                }

                if (count >= 3)
                {
                    // 显示CD Label
                    UILabel label = m_teleportBtnUIs.uiWidgets[2] as UILabel;
                    if (label != null)
                    {
                        label.text = remainingCd <= 0 ? teleportStr : (teleportStr + "(" + remainingCd.ToString() + "s)");
                    }
                }
            }
        }
    }

    #region 地图界面相关的UI回调

    /// <summary>
    /// Clears the mission flag so the next open starts at the player's map, then closes through the
    /// UI manager.
    /// </summary>
    private void OnClick_Close_Btn(GameObject go)
    {
        isEpicMissOpen = false;
        Singleton<UIManager>.Instance.CloseScene(this, true);
    }

    private void OnClick_Information_Btn(GameObject go)
    {
    }

    /// <summary>
    /// Switches to the world view once it has loaded. Coming from the current view, it fades the
    /// panel and resets the grid. It then selects the world toggle, scrolls to the icon of the
    /// shown map's parent map, shows the world title, and hides the PK label, the back mark and the
    /// teleport button.
    /// </summary>
    public void OnClick_WorldMap_Show(GameObject go)
    {
        if (!m_worldMapBtn_enabled)
        {
            return;
        }
        isEpicMissOpen = false;
        if (ms_buttonCanUse && !m_isWorldMap)
        {
            StartCoroutine(FadeIn(m_mapPanel, 0.1f, 0f));

            if (m_worldMap != null)
            {
                m_worldMap.transform.position = Vector3.zero;

                UIGrid worldMapGrid = m_worldMap.transform.GetComponent<UIGrid>();
                if (worldMapGrid != null)
                {
                    worldMapGrid.repositionNow = true;
                    worldMapGrid.Reposition();
                }
            }

            m_isWorldMap = true;
        }

        if (m_isWorldMap)
        {
            SetCurrentMapBtnSelected(false);

            CheckPopShow();

            RepositionWorldMapForMe();

            SetTitleMapName(Locale.TextManager.GetText_S(Locale.TextDef.WorldMap));
        }

        if (m_worldMap != null)
        {
            m_worldMap.transform.localPosition = Vector3.zero;
        }
        // The PK text follows the player's scene, but the label is hidden because m_isWorldMap is
        // now true.
        ShwoPKMode_CurrentScene();

        if (m_mapChangeMark_sprite != null)
        {
            m_mapChangeMark_sprite.enabled = false;
        }

        if (m_teleportBtnUIs != null)
        {
            m_teleportBtnUIs.SetOwnerActive(false);
        }
    }

    /// <summary>
    /// Switches to the current-map view. If the player's scene differs from the shown map, the view
    /// is cleared and refilled for the player's map; otherwise the title and PK label are restored
    /// and the back mark hidden. The teleport button is updated for the resulting map.
    /// </summary>
    private void OnClick_Currentmap_Show(GameObject go)
    {
        if (!m_currentMapBtn_enabled)
        {
            return;
        }

		if (ms_buttonCanUse && m_isWorldMap)
		{
	        StartCoroutine(FadeIn(m_mapPanel, 0.1f, 0f));

	        m_isWorldMap = false;

			m_currentMap.transform.position = Vector3.zero;
		}

        if (!m_isWorldMap)
        {
            SetCurrentMapBtnSelected(true);

            CheckPopShow();
        }

        // When this call leads to a refill, the texture callback calls this method again after
        // drawing, and that second pass sees the maps as equal and centres on the new markers.
        RepositionCurrentMapForMe();

        if (m_currentMap != null)
        {
            m_currentMap.transform.localPosition = Vector3.zero;
        }

        //检查当前数据
        Scene my_scene = GetMainScene();
        if (my_scene != null && my_scene.mapId != m_currentMapID)
        {
            StartCoroutine(FadeIn(m_mapPanel, 0.1f, 0f));

            m_isWorldMap = false;

            ClearCurrentMapNode();
            SetWorldAndLocalEnable(m_currentMapBtn, false);

            m_forceUnShowPlayer = false;
            FillCurrentMapInfo(my_scene.mapId);
        }
        else
        {
            SetTitleMapName(GetMapNameByID(m_currentMapID));
            ShwoPKMode_CurrentMap();

            if (m_mapChangeMark_sprite != null)
            {
                m_mapChangeMark_sprite.enabled = false;
            }
        }

        CheckTeleportBtnShow(m_currentMapID);
    }

    /// <summary>
    /// Turns a click on the current-map view into a move order. On the player's own map, the point
    /// is snapped to terrain, mounting is requested for far targets, and the blackboard gets a
    /// single MoveTo. On another map, a cross-map route built by MissionUtils is written instead.
    /// </summary>
    private void OnClick_Currentmap(GameObject go)
    {
        m_uiScale = Common.CommonHelper.UIHelps.activeScale;
        Vector2 clickPos = new Vector2(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y);

        //寻路标识
        if (m_autoPath && m_mapPanel != null)
        {
            // The panel position is in UI units; dividing by the scale and adding half the screen
            // gives its centre in screen pixels. For example, with scale 2, the panel at x −100
            // and a screen 1280 wide, the centre is −50 + 640 = 590, so a touch at 690 gives (690
            // − 590) × 2 = 200 UI units.
            Vector2 curPanelLocalPos = new Vector2(m_mapPanel.transform.localPosition.x / m_uiScale + Screen.width/2,
                m_mapPanel.transform.localPosition.y / m_uiScale + Screen.height/2);
            Vector2 clickPosial = (clickPos - curPanelLocalPos) * m_uiScale;
            Vector3 clickPosWorld = MapPosToWorldPos(clickPosial);

            if (SameCurrentMap())
            {
                float yInWorld;

                // Clicks where no terrain height is found do nothing.
                if (BaseScene.GetHeightOnTerrain(clickPosWorld.x, clickPosWorld.z, out yInWorld))
                {
                    Vector3 ret = new Vector3(clickPosWorld.x, yInWorld, clickPosWorld.z);
                    PelnoTra.LocalPlayer me = HUD.HUDHelper.GetLP();

                    if (me != null)
                    {
                        // Distance on the XZ plane from the player to the target decides whether
                        // to mount.
                        float distance = Vector2.Distance(new Vector2(me.transform.localPosition.x, me.transform.localPosition.z), new Vector2(ret.x, ret.z));
                        if (distance > MountDatas.datas.GetMinDistanceForMountUp())
                        {
                            me.RequsetMountUpEquiped();
                        }

                        PlayerController mainC = me.actionCmdController as PlayerController;
                        if (mainC != null)
                        {
                            PelnoTra.PlayerBT.Blackboard thisBlackboard = mainC.blackboard;
                            if (thisBlackboard != null)
                            {
                                // Earlier orders are erased so the new MoveTo replaces them.
                                thisBlackboard.EraseAll();
                                thisBlackboard.Write_MoveTo(ret);
                            }
                        }
                    }
                }
            }
            else
            {
                List<NewMission.SubGole> moveGole = MissionUtils.MoveToPosition(clickPosWorld, GetMapNameByID_MapName(m_currentMapID));

                MissionUtils.WriteMoveGolesToBlackboard(moveGole);
            }
        }
    }

    /// <summary>
    /// Opens the map stored on the clicked icon in the current-map view, then shows the teleport
    /// button if that map is a teleport target other than the player's.
    /// </summary>
    private void OnClick_SceneComponent_ShowTagMap(GameObject sender)
    {
        PassData thisPassData = UICustomDataHolder.Get(sender).data as PassData;

        if (thisPassData != null && thisPassData.mapSetting != null)
        {
            TeleportFunc_ShowTargetMap(thisPassData.mapSetting.id);

            CheckTeleportBtnShow(thisPassData.mapSetting.id);
        }
    }

    /// <summary>
    /// Asks for confirmation before teleporting to tagMapID. Nothing happens if the map has no row
    /// or its scene asset is missing. When the shown map is the player's own, a prompt says another
    /// map is needed. Otherwise the permission check runs and, if it passes, a yes/no box appears.
    /// </summary>
    private void TeleportFunc(int tagMapID)
    {
        Database.Mapsetting destMap = Database.Mapsetting.Get(tagMapID);
        if (destMap == null) return;

        // 检查场景资源是否存在
        if (!ResourcePatch.CheckSceneAssetFile(destMap.GetLevelName()))
        {
            return;
        }

        if (!SameCurrentMap())
        {
            if (CheckTeleportConveryEnable(destMap.id))
            {
                ButtonInformation yesButtonInfo = new ButtonInformation();
                ButtonInformation noButtonInfo = new ButtonInformation();
                String OneceCity = Locale.TextManager.GetText_S(Locale.TextDef.OneceCity);
                UIEventListener.VoidDelegate yesTeleportPath = delegate(GameObject _go) 
                {
                    // The mark is set first; a running scene cooldown clears it again and stops
                    // the request.
                    m_teleportRequestingMark = true;
                    Scene main_scene = GetMainScene();
                    if (main_scene != null && main_scene.isTeleportCDing)
                    {
                        m_teleportRequestingMark = false;
                        return;
                    }
                    TeleportToMap(Database.Mapsetting.Get(destMap.id));
                };
                // 取消，继续任务
                String cancelMission = Locale.TextManager.GetText_S(Locale.TextDef.CancelMission);
                UIEventListener.VoidDelegate noTeleportPath = delegate(GameObject _go) 
                {
                    m_teleportRequestingMark = false;
                };

                // Fills both button infos, which the MessagePanel call below shows.
                UIHelps.ShowConfirmMessageBox(ref yesButtonInfo, OneceCity, yesTeleportPath, ref noButtonInfo, cancelMission, noTeleportPath);

                int tmpVipLevel = Singleton<VipManager>.Instance.VipLevel;
                if (tmpVipLevel < 1)
                {
                    // Rounds the cooldown to one decimal place of minutes by formatting and
                    // parsing: 150 s gives 2.5.
                    float minute = float.Parse( ((float)(teleportCD / 60.0f)).ToString("#0.0") );
                    String TeleportCDText = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TeleportCDText), minute);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, TeleportCDText, yesButtonInfo, noButtonInfo, 0, MsgPriority.Low);
                }
                else
                {
                    String BudgetText = Locale.TextManager.GetText_S(Locale.TextDef.BudgetText);
                    Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg, BudgetText, yesButtonInfo, noButtonInfo, 0, MsgPriority.Low);
                }

                MessageBoxPanel messagePanel = Singleton<UIManager>.Instance.FindUISceneByType<MessageBoxPanel>();
                if (messagePanel != null)
                {
                    // Top-left pivot for the message text.
                    messagePanel.infoLabel.pivot = UIWidget.Pivot.TopLeft;
                }
            }
        }
        else
        {
            // 当前就在此地图，（提示）则不能进行传送
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.NeedChangeMap), null, null, 0, MsgPriority.Low);
        }
    }

    /// <summary>
    /// Shows tagMapID in the current-map view. When it is not the player's map, player drawing and
    /// tracking are suppressed and the back mark appears.
    /// </summary>
    private void TeleportFunc_ShowTargetMap(int tagMapID)
    {
        Scene mainScene = GetMainScene();

        if (mainScene != null)
        {
            StartCoroutine(FadeIn(m_mapPanel, 0.1f, 0f));

            m_isWorldMap = false;

            ClearCurrentMapNode();
            SetWorldAndLocalEnable(m_currentMapBtn, false);

            m_forceUnShowPlayer = !(tagMapID == mainScene.mapId);

            if (m_forceUnShowPlayer && m_mapChangeMark_sprite != null)
            {
                m_mapChangeMark_sprite.enabled = true;
            }

            FillCurrentMapInfo(tagMapID);

            SetCurrentMapBtnSelected(true);
        }
    }

    /// <summary>
    /// Teleports to the map currently shown, which is the map chosen from the world view.
    /// </summary>
    private void OnClick_Teleport(GameObject go)
    {
        TeleportFunc(m_currentMapID);
    }


    /// <summary>
    /// Returns to the world view and sets the toggles to match.
    /// </summary>
    private void OnClick_Back(GameObject go)
    {
        OnClick_WorldMap_Show(m_worldMapBtn);

        SetCurrentMapBtnSelected(false);
    }
    #endregion

    #region 全局回调设置
    /// <summary>
    /// Closes the panel when a scene is entered or a personal instance starts. The quit-to-login
    /// handler is added once per process, guarded by ms_delegated, since UnInitDelegate does not
    /// remove it.
    /// </summary>
    private void InitDelegate()
    {
        #region 当主角进入地图的时候增加一个关闭随性
        Game.Sig.scene.slot_EnterScene += Auto_ClosePanel;                  //主角和其他人进入都会导致Panel关闭
        #endregion

        #region 进入个人副本
        Game.Sig.mission.slot_EnterPlanesInstance += Auto_ClosePanel;

        #endregion

        #region 返回登录时清除传送请求标识
        if (!ms_delegated)
        {
            ms_delegated = true;

            Game.Sig.scene.slot_QuitToLogin += () => { m_teleportRequestingMark = false; };
        }
        #endregion
    }

    /// <summary>
    /// Removes the instance's handlers, including the map, team and route ones added in
    /// DrawCurrentMap_SyncComponent.
    /// </summary>
    private void UnInitDelegate()
    {
        #region 退还
        Game.Sig.scene.slot_EnterScene -= Auto_ClosePanel;                  //主角和其他人进入都会导致Panel关闭

        Game.Sig.mission.slot_EnterPlanesInstance -= Auto_ClosePanel;
        #endregion

        Singleton<TeamManager>.Instance.m_onTeamMemberChanged -= OnTeamMemberChanged;

        Game.Sig.Map.slot_PlayerMoveToWayPointInfo -= InitAutoPathWayPoint;
        Game.Sig.Team.slot_TeamMemberPosChanged -= OnTeamMemberPosChanged;
    }

    private void Auto_ClosePanel(int mapid)
    {
        Auto_ClosePanel();
    }

    /// <summary>
    /// Closes any open message box, such as a teleport confirmation, then closes the map panel.
    /// </summary>
    private void Auto_ClosePanel()
    {
        Singleton<MessageBoxManager>.Instance.CloseMessageBox(false);
        UIHelps.CloseOpenedUIPanel<WorldMap>();
    }
    #endregion

    private void UnFoldPopList(GameObject go)
    {
		Singleton<LoginLogic>.Instance.StartChangeLine();
    }

    #region GW动作模块
    /// <summary>
    /// Shows the teleport button only when tagMapID has a teleport entry and the player is on a
    /// different map; SetOwnerActive can still hide it through a server setting.
    /// </summary>
    private void CheckTeleportBtnShow(int tagMapID)
    {
        bool showBtn = false;

        if (m_teleportBtnUIs != null)
        {
            if (ms_canTeleportMapIDs != null && ms_canTeleportMapIDs.ContainsKey(tagMapID))
            {
                //如果玩家处于目标地图
                Scene main_scene = GetMainScene();
                showBtn = main_scene != null && main_scene.mapId != tagMapID;
            }

            m_teleportBtnUIs.SetOwnerActive(showBtn);
        }
    }
    #endregion

    #region 一些常用方法 隔离开来
    #region UI体相关
    /// <summary>
    /// 隐藏换线弹出按钮
    /// </summary>
    /// <returns>The pop show.</returns>
    private bool CheckPopShow()
    {
        bool isShow = false;
        if (m_popUpBtn != null)
        {
            NGUITools.SetActive(m_popUpBtn, isShow);
        }
        return isShow;
    }

    private GameObject FindChildGameObject(string path)
    {
        return UIHelps.GetGameObject(tempTran, path);
    }
    #endregion

    #region 地图相关方法
    /// <summary>
    /// 获取当前场景
    /// </summary>
    /// <returns>The main scene.</returns>
    private Scene GetMainScene()
    {
        Scene result = WorldState.activeScene;

        if (result == null)
        {
            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, Locale.TextManager.GetText_S(Locale.TextDef.FailedToLoadScene), null, null, 0, MsgPriority.Low);
            OnClick_Close_Btn(this.gameObject);
        }

        return result;
    }
    #endregion

    #region 公开属性区域

    /// <summary>
    /// The map's useminimap value; id 0 or a missing row gives an empty name.
    /// </summary>
    public static string GetMapResName(int mapID)
    {
        if (mapID != 0)
        {
            Database.Mapsetting thisMapSetting = Database.Mapsetting.Get(mapID);
            if (thisMapSetting != null)
            {
                return thisMapSetting.useminimap;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Reads a map's entry of the map info file (WorldMapInfoReader): its scene size and camera
    /// centre; the world map picture size and scale come from the world map's own entry, which
    /// keeps its camera at 0 and carries the scale. Without that entry they stay 1024 by 1024 at
    /// scale 1. False when the map has no entry.
    /// </summary>
    public static bool GetConfigMapSize(string mapResName, out float sizeX, out float sizeZ, out Vector3 center,
        out int worldMapSizeX, out int worldMapSizeY, out float worldMapScale)
    {
        WorldMapInfoReader reader = WorldMapInfoReader.Instance;

        worldMapSizeX = 1024;
        worldMapSizeY = 1024;
        worldMapScale = 1f;
        if (reader.ReadMapData(msr_worldMapName, WorldMapInfoReader.MapCategory.WorldMap))
        {
            // Copied out right away, because the next ReadMapData call refills the same reader
            // fields with the minimap entry.
            worldMapSizeX = (int)reader.size_x;
            worldMapSizeY = (int)reader.size_z;
            worldMapScale = reader.worldMap_scale;
        }

        bool found = reader.ReadMapData(mapResName, WorldMapInfoReader.MapCategory.MiniMap);
        sizeX = found ? reader.size_x : 0f;
        sizeZ = found ? reader.size_z : 0f;
        center = found ? new Vector3(reader.camera_position_x, 0f, reader.camera_position_z) : Vector3.zero;
        return found;
    }

    #endregion

    #region 世界地图NGUI高层级方法调用(因为以前的UI框架使用无界时候可以自动适应屏幕高度宽度,但是现在有遗留问题?)
    /// <summary>
    /// Only records whether a view button may be used; the show handlers test these flags, and the
    /// button itself is left unchanged.
    /// </summary>
    private void SetWorldAndLocalEnable(GameObject go, bool enable)
    {
        if (m_currentMapBtn == go)
        {
            this.m_currentMapBtn_enabled = enable;
        }

        if (m_worldMapBtn == go)
        {
            this.m_worldMapBtn_enabled = enable;
        }
    }
    #endregion

    #region 其他配置数据获取相关
    /// <summary>
    /// Builds a marker record and converts worldPos to map pixels at creation time with the
    /// projection values current then.
    /// </summary>
    private ModInfo CreateModInfo(ulong id, string name, Vector3 worldPos, string resName, string appendMsg = null,float dir = 0f)
    {
        ModInfo _modInfo = new ModInfo();
        _modInfo.id = id;
        _modInfo.name = name;
        _modInfo.pos = WorldPosToMapPos(worldPos);
        _modInfo.resName = resName;
        _modInfo.appendMsg = appendMsg;
        _modInfo.direction = dir;

        return _modInfo;
    }

    /// <summary>
    /// 将所有单位按照ID大小进行排序
    /// </summary>
    /// <param name="monsterList"></param>
    /// <returns></returns>
    private List<ModInfo> SortModPos(List<ModInfo> monsterList)
    {
        if (monsterList == null || monsterList.Count == 0)
        {
            return null;
        }

        List<ModInfo> _copyInfoList = new List<ModInfo>();
        if (monsterList != null && monsterList.Count > 0)
        {
            _copyInfoList = monsterList;
            _copyInfoList.Sort(
                (ModInfo x, ModInfo y) =>
                {
                    #region 从小到大的排列
                    if (x.id < y.id) return -1;
                    else if (x.id == y.id)
                        return 0;
                    else return 1;
                    #endregion
                }
            );
        }

        return _copyInfoList;
    }

    /// <summary>
    /// 将目标单位按照所得信息进行分组
    /// </summary>
    /// <returns>The monster.</returns>
    /// <param name="monsterList">Monster list.进行排序的源单位组</param>
    private List<ModInfo> GroupMod(List<ModInfo> monsterList)
    {
        if (monsterList == null || monsterList.Count == 0)
        {
            return null;
        }

        List<ModInfo> _outPutInfoList = new List<ModInfo>();


        List<ModInfo> copyInfoList = monsterList;
        ulong cur_code = 0;                                       //游标怪物类型，用于识别怪是否是同族类群为分组判断做准备
        int cur_num = 0;                                        //游标编号，用于记录当前参考怪值
        int cur_total = 0;                                      //总数纪录
        Vector2 cur_total_pos = Vector2.zero;                   //精确值统计
        // Example: ids 5, 5, 5 at x 0, 100, 400 with radius 150. The first opens a group; the
        // second is 100 away, joins and is removed; the third is 350 from the anchor at 50 and
        // stays. The group closes at 50, and the recursive pass outputs a second marker at 400.
        for (int i = 0; i < copyInfoList.Count; i++)
        {
            if (copyInfoList[i].id > cur_code)
            {
                #region 整理保存数据，重新赋值游标这里退回Count为的目的也是为了让逻辑组处理一个分组内不能被正确覆盖的最后一个值
                if (cur_total > 0)
                {
                    // A larger id closes the open group: its anchor moves to the average and goes
                    // to the output.
                    Vector2 getMidPos = cur_total_pos / (float)cur_total;

                    copyInfoList[cur_num].pos = getMidPos;
                    _outPutInfoList.Add(copyInfoList[cur_num]);
                    copyInfoList.RemoveAt(cur_num);
                    // The removed anchor sat before i, so i steps back to keep pointing at the
                    // marker that triggered the close.
                    --i;
                }

                cur_code = copyInfoList[i].id;
                cur_num = i;
                cur_total = 1;                                  //最后一次覆盖导致了大小为0
                cur_total_pos = copyInfoList[i].pos;
                #endregion
            }
            else
            {
                #region 数据分组处理
                //由于我们默认是将分组内数值从小到大排列,所以默认比较就是从小到大了
                float tempDis = Vector2.Distance(copyInfoList[cur_num].pos, copyInfoList[i].pos);

                if (tempDis <= ms_monsterGroupDis && cur_num < copyInfoList.Count)
                {
                    cur_total_pos = cur_total_pos + copyInfoList[i].pos;
                    ++cur_total;
                    // The anchor moves to the midpoint of itself and each joiner, so later
                    // distance checks use that moving point; the final position comes from the
                    // true average in cur_total_pos.
                    copyInfoList[cur_num].pos = (copyInfoList[cur_num].pos + copyInfoList[i].pos) / 2;
                    // The joiner is removed, and i steps back so the next marker is not skipped.
                    copyInfoList.RemoveAt(i);
                    --i;
                }
                #endregion
            }
        }

        #region 追加遗留组
        // The last open group is never closed inside the loop, so it is output here.
        if (cur_total > 0)
        {
            Vector2 getMidPos = cur_total_pos / (float)cur_total;
            copyInfoList[cur_num].pos = getMidPos;
            _outPutInfoList.Add(copyInfoList[cur_num]);
            copyInfoList.RemoveAt(cur_num);
        }
        #endregion

        //重复递归获取数据(如果节点是1则会出现这种情况)
        if (copyInfoList.Count > 0)
        {
            // Markers that were too far from their group's anchor are grouped again.
            _outPutInfoList.AddRange(GroupMod(copyInfoList));
        }

        return _outPutInfoList;
    }

    /// <summary>
    /// Uses the yaw and centre of the shown map.
    /// </summary>
    private static Vector2 WorldPosToMapPos(Vector3 worldPos)
    {
        return WorldPosToMapPos(camera_domain_curYaw, camera_domain_center, worldPos);
    }


    /// <summary>
    /// 将世界坐标转换为地图坐标信息
    /// </summary>
    /// <param name="worldPos"></param> 世界地图坐标
    /// <returns></returns>转换后的地图坐标
    public static Vector2 WorldPosToMapPos(float cameraDomainCurYaw, Vector3 cameraDomainCenter, Vector3 worldPos)
    {
        Vector2 mapPos = Vector2.zero;
        if (map_x_size > 0f && map_z_size > 0f)
        {
            #region 获取绕Y轴旋转后面对的Z轴方向向量
            Quaternion q_y = Quaternion.AngleAxis(-cameraDomainCurYaw, Vector3.up);
            Matrix4x4 trs = Matrix4x4.TRS(Vector3.zero, q_y, Vector3.one);
            #endregion

            Vector3 getPosSubCenter = new Vector3(worldPos.x - cameraDomainCenter.x, 0f, worldPos.z - cameraDomainCenter.z);
            Vector3 domainOffset = trs.MultiplyPoint(getPosSubCenter);

            float pri = curMap_x_size / map_x_size;
            float sec = curMap_y_size / map_z_size;
            mapPos.x = domainOffset.x * pri;
            mapPos.y = domainOffset.z * sec;
        }

        return mapPos;
    }

    /// <summary>
    /// Inverse of WorldPosToMapPos: it divides by the same scales, rotates by plus the yaw and adds
    /// the centre. The result's Y comes from the centre, which GetConfigMapSize builds with Y 0;
    /// OnClick_Currentmap replaces it with the terrain height.
    /// </summary>
    private Vector3 MapPosToWorldPos(Vector2 clickPos)
    {
        Vector3 worldPos = Vector3.zero;

        if (map_x_size > 0f && map_z_size > 0f)
        {
            #region 获取绕Y轴旋转后面对的Z轴方向向量
            Quaternion q_y = Quaternion.AngleAxis(camera_domain_curYaw, Vector3.up);
            Matrix4x4 trs = Matrix4x4.TRS(Vector3.zero, q_y, Vector3.one);
            #endregion

            float pri = curMap_x_size / map_x_size;
            float sec = curMap_y_size / map_z_size;
            worldPos.x = clickPos.x / pri;
            worldPos.z = clickPos.y / sec;

            worldPos = trs.MultiplyPoint(worldPos);

            worldPos += camera_domain_center;
        }
        return worldPos;
    }

    /// <summary>
    /// （在特殊切换场景时候，进行精准高度重定位)
    /// </summary>
    private void RepositionCurrentMapForMe()
    {
        if (m_mapPanel != null && m_playerInfoList != null)
        {
            UIScrollView ScrolView = m_mapPanel.GetComponent<UIScrollView>();
            if (ScrolView != null)
            {
                ScrolView.movement = UIScrollView.Movement.Unrestricted;
                ScrolView.relativePositionOnReset = new Vector2(0.5f, 0.5f);
                ScrolView.MoveRelative(-m_mapPanel.transform.localPosition);

                #region 定位到自己所处在位置
                Entity myEntity = HUD.HUDHelper.GetLP();
                if (myEntity != null)
                {
                    myCode = myEntity.code;
                    myObj = null;
                    // Finds the marker whose entity code matches the local player and stores it in
                    // myObj.
                    m_playerInfoList.ForEach(action_PlayerListForEachFunc_ResetObjReference);

                    if (isEpicMissOpen)
                    {
                        SetMapPosition(m_epicMissPos);
                    }
                    else
                    {
                        if (myObj != null)
                        {
                            SetMapPosition(myObj.transform.localPosition);
                        }
                    }
                }
                #endregion
            }
        }
    }

    /// <summary>
    /// Scrolls by the negated target after clamping it so the viewport stays inside the texture:
    /// each axis is limited to half the texture size minus half the viewport. For example, with a
    /// texture 1200 wide, the 930 viewport and target x 300, the limit is 600 − 465 = 135, so the
    /// view scrolls by −135.
    /// </summary>
    private void SetMapPosition(Vector2 mapPosOffset)
    {
        Vector2 getMapPos = mapPosOffset;
        float x_axis_base = 0;
        float y_axis_base = 0;
        // X is left at 0 for a target x of exactly 0, which needs no clamping; Y is always
        // clamped.
        if (getMapPos.x != 0f)
        {
            x_axis_base = getMapPos.x > 0f ? Mathf.Min(getMapPos.x, curMap_x_size / 2 - mr_maxMapWindowWidth / 2) : Mathf.Max(getMapPos.x, -curMap_x_size / 2 - -mr_maxMapWindowWidth / 2);
        }

        y_axis_base = getMapPos.y > 0f ? Mathf.Min(getMapPos.y, curMap_y_size / 2 - mr_maxMapWindowHeight / 2) : Mathf.Max(getMapPos.y, -curMap_y_size / 2 - -mr_maxMapWindowHeight / 2);

        Vector2 Xymle = new Vector2(x_axis_base, y_axis_base);

        UIScrollView ScrolView = m_mapPanel.GetComponent<UIScrollView>();
        ScrolView.MoveRelative(-Xymle);
    }

    /// <summary>
    /// （在世界地图切换状况下，定位本场景到主界面）
    /// </summary>
    private void RepositionWorldMapForMe()
    {
        if (m_mapPanel != null)
        {
            UIScrollView ScrolView = m_mapPanel.GetComponent<UIScrollView>();
            if (ScrolView != null)
            {
                ScrolView.movement = UIScrollView.Movement.Unrestricted;
                ScrolView.relativePositionOnReset = new Vector2(0.5f, 0.5f);
                ScrolView.MoveRelative(-m_mapPanel.transform.localPosition);

                #region 定位到自己所处在位置
                if (m_isWorldMap)
                {
                    int baseMapID = m_baseMapID != 0 ? m_baseMapID : m_currentMapID;

                    if (m_sceneList != null && m_sceneList.ContainsKey(baseMapID))
                    {
                        RepositionWorldMapSceneForMe(baseMapID, ScrolView);
                    }
                }
                #endregion
            }
        }
    }

    /// <summary>
    /// Applies the same clamp as SetMapPosition, but against the world picture size times scale. It
    /// also leaves the icon in myObj.
    /// </summary>
    private void RepositionWorldMapSceneForMe(int sceneID, UIScrollView parentScrollView)
    {
        if (m_sceneList != null && m_sceneList.TryGetValue(sceneID, out myObj))
        {
            float x = ms_worldmap_setting_x * ms_worldmap_scale;
            float y = ms_worldmap_setting_y * ms_worldmap_scale;

            Vector2 originalPosition = myObj.transform.localPosition;

            float x_axis_base = 0f;
            float y_axis_base = 0f;
            #region X轴与Y轴快速判断
            if (originalPosition.x != 0f)
            {
                x_axis_base = originalPosition.x > 0f ? Mathf.Min(originalPosition.x, x / 2 - mr_maxMapWindowWidth / 2) : Mathf.Max(originalPosition.x, -x / 2 - -mr_maxMapWindowWidth / 2);
            }

            y_axis_base = originalPosition.y > 0f ? Mathf.Min(originalPosition.y, y / 2 - mr_maxMapWindowHeight / 2) : Mathf.Max(originalPosition.y, -y / 2 - -mr_maxMapWindowHeight / 2);
            #endregion

            Vector2 Xymle = new Vector2(x_axis_base, y_axis_base);

            parentScrollView.MoveRelative(-Xymle);
        }
    }
    #endregion

    #region 其他逻辑相关
    /// <summary>
    /// Clones the label template under go at labelPos with unit scale and no rotation, sets its
    /// text and, when setDepth is 0 or more, its depth.
    /// </summary>
    void DrawLabel(GameObject go, string ObjName, Vector3 labelPos, string labelText, int setDepth = -1)
    {
        if (m_cacheLabel != null && go != null)
        {
            GameObject getLabelObj = NGUITools.AddChild(go, m_cacheLabel);
            if (getLabelObj != null)
            {
                Transform trans = getLabelObj.transform;
                getLabelObj.name = ObjName;

                trans.localPosition = labelPos;
                trans.localScale = Vector3.one;
                trans.rotation = new Quaternion(0f, 0f, 0f, 1f);

                UILabel labelInfos = trans.GetComponentInChildren<UILabel>();
                if (labelInfos != null)
                {
                    labelInfos.text = labelText;
                    if (setDepth >= 0)
                    {
                        labelInfos.depth = setDepth;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the internal name column, which MissionUtils.MoveToPosition receives to build
    /// cross-map routes, rather than the display name.
    /// </summary>
    public static string GetMapNameByID_MapName(int id = 0)
    {
        string mapName = string.Empty;
        Database.Mapsetting mapSetting = Database.Mapsetting.Get(id);
        if (mapSetting != null)
        {
            mapName = mapSetting.name;
        }
        return mapName;
    }

    /// <summary>
    /// Returns the display name; id 0 means the active scene's map, and an unknown id gives an
    /// empty name.
    /// </summary>
    public static string GetMapNameByID(int id = 0)
    {
        string mapName = string.Empty;
        if (id == 0)
        {
            Scene thisMap = WorldState.activeScene;
            if (thisMap != null)
            {
                id = thisMap.mapId;
            }
        }
        Database.Mapsetting mapSetting = Database.Mapsetting.Get(id);
        if (mapSetting != null)
        {
            mapName = mapSetting.show_name;
        }
        return mapName;
    }

    /// <summary>
    /// Marker record. id is the entity code for players and live monsters, and the table id for
    /// scene stubs. uID holds the role id for players. pos is in map pixels. rootObj is the drawn
    /// object, which UnLoad destroys.
    /// </summary>
    private class ModInfo
    {
        public ulong uID;

        public ulong id;

        public string name;

        public Vector2 pos;

        public float direction;

        public string resName;

        public string appendMsg;

        public GameObject rootObj;

        public void UnLoad()
        {
            if (rootObj != null)
            {
                Destroy(rootObj);
            }
        }
    }

    /// <summary>
    /// Data for one world-map icon built by FillSceneInfo; rootObj receives the cloned icon in
    /// DrawSceneComponent.
    /// </summary>
    class SceneComponentInfo
    {
        public Database.Mapsetting mapSetting;                            //根据Mapsetting数据决定地图的名字

        public string name;

        public int level;

        public string resName;

        public string currentMapName;

        public string worldMapName;

        public int refID;

        public bool specialMark;

        public Vector2 pos;

        public GameObject rootObj;
    }

    /// <summary>
    /// 请求传送到目标地图
    /// </summary>
    /// <param name="mapsetting"></param>
    public void TeleportToMap(Database.Mapsetting mapsetting, string wayPointName = null)
    {
        if (mapsetting != null)
        {
            #region 如果当前为战斗状态则不允许传送
            Scene cur_scene = GetMainScene();
            if (cur_scene != null)
            {
                PelnoTra.LocalPlayer player = HUD.HUDHelper.GetLP();
                if (player != null)
                {
                    if (player.props != null && player.props.IsInCombatState())
                    {
                        Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt,
                            Locale.TextManager.GetText_S(Locale.TextDef.FightingStateCanNotDo), null, null, 0, MsgPriority.Low);
                        return;
                    }

                    if (player.IsDead())
                    {
                        return;
                    }
                }

                cur_scene.FreezeLocalPlayer(0.1f);
            }
            #endregion

            Network.Messages.U2GS_TransferMap msg = new Network.Messages.U2GS_TransferMap();
            msg.m_mapId = (uint)mapsetting.id;
            msg.m_waypointName = "StartPoint1";
            Network.Networker.Instance.SendMessage(msg);
        }
    }

    /// <summary>
    /// Data attached to each world-map icon so its click handler knows which map it stands for.
    /// </summary>
    class PassData
    {
        public object systemObj;

        public UnityEngine.Object unityObj;

        public Database.Mapsetting mapSetting;

        public string strData = string.Empty;
    }

    /// <summary>
    /// 从游戏数据里快速获取一个Int值
    /// </summary>
    /// <returns>The int from global setup.</returns>
    /// <param name="tableName">Table name.</param>
    /// <param name="column">Column.</param>
    int GetIntFromGlobalSetup(string tableName, int column = 0)
    {
        Database.GlobalSetup thisSetup = Database.GlobalSetup.Get(tableName);
        if (thisSetup != null)
        {
            if (thisSetup.setpara != null)
            {
                return thisSetup.setpara.Get<int>(column);
            }
        }
        return 0;
    }
    #endregion

    #region 队友信息表述
    /// <summary>
    /// Rebuilds the player records on team changes: only the local player when the team is empty,
    /// otherwise the members that are online on the shown map.
    /// </summary>
    public void OnTeamMemberChanged(TeamManager.TeamInfo teamInfo, ulong whoChanged)
    {
        ClearPlayerList();

        if (teamInfo == null || teamInfo.m_members == null || teamInfo.m_members.Count == 0)
        {
            GetMyInfo();
        }
        else
        {
            List<TeamManager.TeamMember> members = teamInfo.m_members;
            if (members != null)
            {
                InitTeamMemberList(members);
            }
        }
    }

    /// <summary>
    /// Keeps marker data in step with reported team positions. With no team, the local player is
    /// added back only when the player's own map is shown.
    /// </summary>
    public void OnTeamMemberPosChanged(TeamManager.TeamInfo teamInfo)
    {
        if (teamInfo == null || teamInfo.m_members == null || teamInfo.m_members.Count == 0)
        {
            ClearPlayerList();

            //从世界地图返回本地图时候刷新，在本地图则无视
            if (SameCurrentMap())
            {
                GetMyInfo();
            }
        }
        else
        {
            List<TeamManager.TeamMember> members = teamInfo.m_members;
            if (members != null)
            {
                InitTeamMemberList(members);
            }
        }
    }

    /// <summary>
    /// 将人物信息压入显示列表
    /// </summary>
    /// <param name="tagEntity">玩家单元数据</param>
    /// <param name="standByData">预备队员数据</param>
    private ModInfo AddPlayerModeInfo(Player tagEntity, TeamManager.TeamMember standByData = null)
    {
        ModInfo _targetPlayerMod = null;

        if (tagEntity != null && tagEntity.props != null)
        {
            ulong tagRoleID = tagEntity.props.GetBaseProp<ulong>(RolebaseAttribute.RoleID);
            m_playerInfoList.TryGetValue(tagRoleID, out _targetPlayerMod);

            if (_targetPlayerMod == null)
            {
                _targetPlayerMod = new ModInfo();
            }

            _targetPlayerMod.id = tagEntity.code;
            _targetPlayerMod.uID = tagRoleID;
            _targetPlayerMod.name = tagEntity.props.GetBaseProp<string>(RolebaseAttribute.Name);
            _targetPlayerMod.resName = ms_playerResName;
            _targetPlayerMod.direction = 0;
            _targetPlayerMod.pos = WorldPosToMapPos(tagEntity.position);

            m_playerInfoList.Add(tagRoleID, _targetPlayerMod);
        }
        else if (standByData != null)
        {
            m_playerInfoList.TryGetValue(standByData.m_playerID, out _targetPlayerMod);

            if (_targetPlayerMod == null)
            {
                _targetPlayerMod = new ModInfo();
            }

            _targetPlayerMod.id = standByData.m_code;
            _targetPlayerMod.uID = standByData.m_playerID;
            _targetPlayerMod.name = standByData.m_playerName;
            _targetPlayerMod.resName = ms_playerResName;
            _targetPlayerMod.direction = 0;
            // The member's y is used as world Z, matching the XZ plane of the map.
            _targetPlayerMod.pos = WorldPosToMapPos(new Vector3(standByData.m_x, 0f, standByData.m_y));

            m_playerInfoList.Add(standByData.m_playerID, _targetPlayerMod);
        }

        return _targetPlayerMod;
    }

    /// <summary>
    /// Creates any missing player markers and refreshes positions and colours against the active
    /// scene.
    /// </summary>
    private void SetPlayerModeInfoMark()
    {
        if (m_playerInfoList == null) return;

        tempMainScene = GetMainScene();

        m_playerInfoList.ForEach(action_PlayerListForEachFunc_SetPlayerModeInfoMark);

        tempMainScene = null;
    }


    /// <summary>
    /// Destroys every player marker, then empties the dictionary.
    /// </summary>
    private void ClearPlayerList()
    {
        if (m_playerInfoList != null)
        {
            m_playerInfoList.ForEach(action_PlayerListForEachFunc_ClearPlayerList);

            m_playerInfoList.Clear();
        }
    }

    /// <summary>
    /// For each member, a member who is online and on the shown map gets its record added or
    /// refreshed; any other member has its marker destroyed and is dropped. Then markers are
    /// created and positioned for all records.
    /// </summary>
    private void InitTeamMemberList(List<TeamManager.TeamMember> newMembers)
    {
        if (newMembers == null || newMembers.Count == 0)
        {
            return;
        }

        newMembers.ForEach(
            delegate(TeamManager.TeamMember _member)
            {
                if (_member != null)
                {
                    #region 将Online条件也压入过滤条件
                    bool effectiveMark = false;

                    if (_member.m_mapID == m_currentMapID && _member.m_isOnline)
                    {
                        effectiveMark = true;

                        // May return null when the member is out of sight; AddPlayerModeInfo then
                        // uses the member's reported data.
                        Player tempTarget = HUD.HUDHelper.GetEntityFromWorldState<PelnoTra.Player>(_member.m_code);

                        AddPlayerModeInfo(tempTarget, _member);
                    }
                    else
                    {
                        effectiveMark = false;
                    }
                    #endregion

                    if (!effectiveMark)
                    {
                        ModInfo tempRemovedPlayerInfo = null;
                        if (m_playerInfoList.TryGetValue(_member.m_playerID, out tempRemovedPlayerInfo))
                        {
                            if (tempRemovedPlayerInfo != null)
                            {
                                tempRemovedPlayerInfo.UnLoad();
                            }

                            m_playerInfoList.Remove(_member.m_playerID);
                        }
                    }
                }
            }
        );

        #region 表述玩家和其他队员信息
        SetPlayerModeInfoMark();
        #endregion
    }

    #endregion

    /// <summary>
    /// 追踪路线信息的预载初始化
    /// </summary>
    private void PreInitAutoPathWayPoint()
    {
        ClearAutoPathWayPointInfo();

        if (SameCurrentMap())
        {
            LocalPlayer localPlayer = HUD.HUDHelper.GetLP();
            if (localPlayer == null) return;

            PlayerController thisCtrl = localPlayer.actionCmdController as PlayerController;
            if (thisCtrl != null && thisCtrl.imp != null)
            {
                ActionCmdInstance actionInstance = thisCtrl.imp.GetCurrent();
                if (actionInstance != null)
                {
                    bool fromPool = false;
                    List<Vector2> wayPoint = null;
                    try
                    {
                        wayPoint = NetCmd.GetPathFromMoveToAction(actionInstance.m_cmd, out fromPool);
                        DrawLinkedPos(ChangePosFromWorldToMiniMap(wayPoint));
                    }
                    finally
                    {
                        if (wayPoint != null)
                        {
                            if (fromPool)
                            {
                                Path2dPool.sharedInstance.Free(ref wayPoint);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Signal handler that redraws the route only for the local player's path, and only while the
    /// player's own map is shown.
    /// </summary>
    private void InitAutoPathWayPoint(ulong code, List<Vector2> ptlist)
    {
        if (!SameCurrentMap())
        {
            return;
        }

        LocalPlayer localPlayer = HUD.HUDHelper.GetLP();
        if (localPlayer != null && localPlayer.code == code)
        {
            ClearAutoPathWayPointInfo();

            DrawLinkedPos(ChangePosFromWorldToMiniMap(ptlist));
        }
    }

    /// <summary>
    /// Path points are world X and Z. Fewer than two points give null, since no segment can be
    /// drawn.
    /// </summary>
    private List<Vector2> ChangePosFromWorldToMiniMap(List<Vector2> worldPos)
    {
        if (worldPos != null && worldPos.Count > 1)
        {
            List<Vector2> revMiniMapPos = new List<Vector2>();

            worldPos.ForEach(
                delegate(Vector2 _pos)
                {
                    revMiniMapPos.Add(WorldPosToMapPos(new Vector3(_pos.x, 0f, _pos.y)));
                }
            );

            return revMiniMapPos;
        }
        return null;
    }

    /// <summary>
    /// 通过表述上的两点决定箭头以及线条
    /// </summary>
    /// <param name="miniMapWayPoints"></param>
    private void DrawLinkedPos(List<Vector2> miniMapWayPoints)
    {
        if (miniMapWayPoints != null && miniMapWayPoints.Count > 1)
        {
            SetAutoPathInfoDeadTimer();

            int tmpCount = miniMapWayPoints.Count;
            for (int i = 0; i < tmpCount; i++)

            {
                if (i < tmpCount - 1)
                {
                    Vector2 pos1 = miniMapWayPoints[i];
                    Vector2 pos2 = miniMapWayPoints[i + 1];

                    DrawArrowBetweenTwoPoint(pos1, pos2);
                }
            }
        }
    }

    /// <summary>
    /// 绘制两点间的箭头
    /// </summary>
    /// <param name="startPoint"></param>
    /// <param name="endPoint"></param>
    private void DrawArrowBetweenTwoPoint(Vector2 startPoint, Vector2 endPoint)
    {
        Vector2 center = Vector2.Lerp(startPoint, endPoint, 0.5f);
        Vector2 diff = endPoint - startPoint;
        float degree;
        float diffModLength = diff.magnitude;

        if (diff.y >= 0f)
        {
            degree = Mathf.Acos(diff.x / diffModLength);
        }
        else
        {
            degree = 2 * Mathf.PI - Mathf.Acos(diff.x / diffModLength);
        }

        float dev = Mathf.Rad2Deg * degree;

        if (m_currentMapMod != null)
        {
            GameObject arrowObj = NGUITools.AddChild(m_currentMapMod);

            if (arrowObj != null)
            {
                arrowObj.name = "Component_wp";
                Vector2 modSize = new Vector2(diffModLength, ms_baseArrowSize);

                UISprite arrowSprite = Common.CommonHelper.UIHelps.DrawSpriteExpertResize(arrowObj, ms_autoPath_Line, modSize, null, m_commonModLowerLevel);
                if (arrowSprite != null)
                {
                    arrowSprite.type = UIBasicSprite.Type.Sliced;
                }

                arrowObj.transform.localPosition = center;
                arrowObj.transform.Rotate(Vector3.forward * dev);

                WayPointInfo waypoint = new WayPointInfo();
                waypoint.miniMapPos = center;
                waypoint.miniMapShowObj = arrowObj;

                m_autoPathWayPointsInMiniMap.Add(waypoint);
            }
        }
    }

    /// <summary>
    /// A drawn route segment; UnLoad destroys its object.
    /// </summary>
    private class WayPointInfo
    {
        public Vector2 miniMapPos;

        public GameObject miniMapShowObj;

        public void UnLoad()
        {
            if (miniMapShowObj != null)
            {
                Destroy(miniMapShowObj);
            }
        }
    }

    /// <summary>
    /// Walks from the back so that RemoveAt does not shift entries still to be visited.
    /// </summary>
    private void ClearAutoPathWayPointInfo()
    {
        if (m_autoPathWayPointsInMiniMap != null)
        {
            for (int i = m_autoPathWayPointsInMiniMap.Count - 1; i >= 0; i--)
            {
                WayPointInfo wayPoint = m_autoPathWayPointsInMiniMap[i];
                if (wayPoint != null)
                {
                    wayPoint.UnLoad();
                }
                m_autoPathWayPointsInMiniMap.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Clears the drawn route only when the player has no move path and the timer set at the last
    /// draw has run out.
    /// </summary>
    private void CheckAutoPathWayPointShow()
    {
        if (!UpdateAutoPathWayPoint() && IsAutoPathInfoDeadTimerOverTime())
        {
            ClearAutoPathWayPointInfo();
        }
    }

    /// <summary>
    /// Reports whether the local player's current command yields a path, without drawing it; a
    /// pooled path is returned at once.
    /// </summary>
    private bool UpdateAutoPathWayPoint()
    {
        bool hasPath = false;

        LocalPlayer localPlayer = HUD.HUDHelper.GetLP();
        if (localPlayer != null)
        {
            PlayerController thisCtrl = localPlayer.actionCmdController as PlayerController;
            if (thisCtrl != null && thisCtrl.imp != null)
            {
                ActionCmdInstance actionInstance = thisCtrl.imp.GetCurrent();
                if (actionInstance != null)
                {
                    bool fromPool = false;
                    List<Vector2> wayPoint = null;

                    try
                    {
                        wayPoint = NetCmd.GetPathFromMoveToAction(actionInstance.m_cmd, out fromPool);
                        if (wayPoint != null)
                        {
                            hasPath = true;
                        }
                    }
                    finally
                    {
                        if (wayPoint != null)
                        {
                            if (fromPool)
                            {
                                Path2dPool.sharedInstance.Free(ref wayPoint);
                            }
                        }
                    }
                }
            }
        }

        return hasPath;
    }

    /// <summary>
    /// Creates the shared route timer on first use and restarts it on every draw.
    /// </summary>
    private void SetAutoPathInfoDeadTimer()
    {
        if (ms_autoPathInfoDeadTimer == null)
        {
            ms_autoPathInfoDeadTimer = new CommonHelper.Clocks(ms_commonClockIntervalTime, true);
        }
        if (ms_autoPathInfoDeadTimer != null)
        {
            ms_autoPathInfoDeadTimer.SetAlarm();
        }
    }

    private bool IsAutoPathInfoDeadTimerOverTime()
    {
        return ms_autoPathInfoDeadTimer != null && ms_autoPathInfoDeadTimer.OverTime();
    }

    /// <summary>
    /// Labels the shown map free when its pkflag is None or SoleMode and peace otherwise; the label
    /// is hidden in the world view.
    /// </summary>
    private void ShwoPKMode_CurrentMap()
    {
        if (m_pkModeLabel != null)
        {
            Database.Mapsetting thisMap = Database.Mapsetting.Get(m_currentMapID);
            if (thisMap != null)
            {
                PelnoTra.PKFlag pkFlag = (PelnoTra.PKFlag)thisMap.pkflag;
                if (pkFlag == PKFlag.None || pkFlag == PKFlag.SoleMode)
                {
                    m_pkModeLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.PKMode_Free);
                }
                else
                {
                    m_pkModeLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.PKMode_Peace);
                }
            }
        }

        if (m_isWorldMap)
        {
            m_pkModeLabel.enabled = false;
        }
        else
        {
            m_pkModeLabel.enabled = true;
        }
    }

    /// <summary>
    /// Labels the player's scene and treats only None as free, unlike ShwoPKMode_CurrentMap, which
    /// also counts SoleMode.
    /// </summary>
    private void ShwoPKMode_CurrentScene()
    {
        if (m_pkModeLabel != null)
        {
            Scene main_scene = GetMainScene();
            if (main_scene != null)
            {
                Database.Mapsetting thisMap = Database.Mapsetting.Get(main_scene.mapId);
                if (thisMap != null)
                {
                    PelnoTra.PKFlag pkFlag = (PelnoTra.PKFlag)thisMap.pkflag;

                    if (pkFlag == PKFlag.None)
                    {
                        m_pkModeLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.PKMode_Free);
                    }
                    else
                    {
                        m_pkModeLabel.text = Locale.TextManager.GetText_S(Locale.TextDef.PKMode_Peace);
                    }
                }
            }
        }

        if (m_isWorldMap)
        {
            m_pkModeLabel.enabled = false;
        }
        else
        {
            m_pkModeLabel.enabled = true;
        }
    }

    /// <summary>
    /// Keeps the two view toggles opposite: selecting the current map deselects the world map, and
    /// the reverse.
    /// </summary>
    private void SetCurrentMapBtnSelected(bool selected = true)
    {
        if (m_currentMapBtn != null && m_curMapToggle != null)
        {
            if (selected)
            {
                m_curMapToggle.value = true;
            }
            else
            {
                m_curMapToggle.value = false;
            }
        }
        if (m_worldMapBtn != null && m_worldMapToggle != null)
        {
            if (selected)
            {
                m_worldMapToggle.value = false;
            }
            else
            {
                m_worldMapToggle.value = true;
            }
        }
    }

    /// <summary>
    /// False when there is no active scene; that case also closes the panel through GetMainScene.
    /// </summary>
    private bool SameCurrentMap()
    {
        Scene main_scene = GetMainScene();
        if (main_scene == null || main_scene.mapId != m_currentMapID)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Releases the current texture and replaces the marker root with a new empty child, destroying
    /// every marker, route arrow and live monster object under it at once.
    /// </summary>
    private void ClearCurrentMapNode()
    {
        UnloadTexture(ref m_curMapTexture);

        if (m_currentMapMod != null)
        {
            DestroyImmediate(m_currentMapMod);
        }
        m_currentMapMod = NGUITools.AddChild(m_currentMap);
        
        if (m_currentMapMod != null)
        {
			m_currentMapMod.name = "CurrentMap_Mod";
        }
    }

    /// <summary>
    /// 设计用来为了防止内存泄漏专用的对象卸载办法
    /// </summary>
    /// <param name="tagTexture"></param>
    private void UnloadTexture(ref UITexture tagTexture)
    {
        UIHelps.UnloadTexture(ref tagTexture);
    }

    /// <summary>
    /// 在收到世界切换地图的消息后,进行自动清除处理
    /// </summary>
    /// <returns></returns>
    public static void AutoCheckTeleportRequesting()
    {
        if (m_teleportRequestingMark)
        {
            m_teleportRequestingMark = false;

            Singleton<GameSettingData>.Instance.SaveLastTeleportTime(Singleton<GameSettingData>.Instance.GetCurrentServerTime());

            PelnoTra.Scene scene = WorldState.activeScene;

            if (scene != null)
            {
                PelnoTra.PlayerBT.Blackboard bb = (scene.GetLocalPlayerController() as PlayerController).blackboard;

                bb.Clean_AllAutoMissFlag();
                (bb as PelnoTra.PlayerBT.Blackboard).IsAutoMiss = false;
            }
        }
    }

    /// <summary>
    /// True only for maps with an allowed entry whose condition is met now: a level of at least
    /// data, or quest data completed. A failed check shows a prompt naming the level or quest. The
    /// condition is checked live here, not taken from the toggle stored in Awake.
    /// </summary>
    private bool CheckTeleportConveryEnable(int mapID)
    {
        bool isConveyEnable = false;

        PassData_TeleportPermission thisMapPermission = null;

        if (ms_canTeleportMapIDs != null && ms_canTeleportMapIDs.TryGetValue(mapID, out thisMapPermission))
        {
            if (thisMapPermission != null && thisMapPermission.conveyType == MapTeleportIsConvey.ALLOW)
            {
                switch (thisMapPermission.conditionType)
                {
                    case MapTeleportOpencondition.LEVEL:

                        PelnoTra.LocalPlayer me = HUD.HUDHelper.GetLP();

                        if (me != null && me.props != null)
                        {
                            int myLevel = me.props.GetBaseProp<int>(RolebaseAttribute.Level);
                            isConveyEnable = myLevel >= thisMapPermission.data;
                            if (!isConveyEnable)
                            {
                                String TeleportLevelText = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TeleportLevelText), thisMapPermission.data);
                                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TeleportLevelText, null, null, 0, MsgPriority.Low);
                            }
                        }
                        break;
                    case MapTeleportOpencondition.QUEST:
                        isConveyEnable = NewMission.MissionManager.Instance.IsMissionCompleted(thisMapPermission.data);

                        if (!isConveyEnable)
                        {
                            Database.TaskNew relativeTask = Database.TaskNew.Get(thisMapPermission.data);
                            if (relativeTask != null)
                            {
                                string TeleportQuestText = string.Format(Locale.TextManager.GetText_S(Locale.TextDef.TeleportQuestText), relativeTask.task_name);
                                Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemPrompt, TeleportQuestText, null, null, 0, MsgPriority.Low);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        return isConveyEnable;
    } 
    #endregion

    #region 游戏较长函数委托缓存

    #region 长型函数体()

    /// <summary>
    /// Draws, with labels, only the players that do not yet have a marker.
    /// </summary>
    private void PlayerListForEachFunc_MarkModAtMap(ulong _roleID, ModInfo _playerInfo)
    {
        if (_playerInfo.rootObj == null)
        {
            _playerInfo.rootObj = MarkModAtMap(m_currentMapMod, _playerInfo, null, true);
        }
    }

    /// <summary>
    /// 逐帧刷新模块位置
    /// </summary>
    /// <param name="_uID"></param>
    /// <param name="_playerInfo"></param>
    private void PlayerListForEachFunc_UpdateModPosInMap(ulong _uID, ModInfo _playerInfo)
    {
        if (_playerInfo != null && _playerInfo.rootObj != null && tempMainScene != null)
        {
            Entity tmpEntity = tempMainScene.Find<Entity>(_playerInfo.id);

            if (tmpEntity != null)
            {
                _playerInfo.pos = WorldPosToMapPos(tmpEntity.position);

                if (_playerInfo.rootObj != null)
                {
                    _playerInfo.rootObj.transform.localPosition = new Vector3(_playerInfo.pos.x, _playerInfo.pos.y, 0f);

                    #region 工整统一问题
                    UISprite sprite = _playerInfo.rootObj.transform.GetComponent<UISprite>();
                    if (sprite != null)
                    {
                        _playerInfo.rootObj.transform.localPosition += new Vector3(0f, sprite.height * 0.3f, 0f);
                    }

                    #endregion
                }
            }
        }
    }

    /// <summary>
    /// Runs for each live marker. If the code is still in mIDs, the marker moves and the code and
    /// monster at that index are removed from both lists. If the code is gone, its object is
    /// destroyed.
    /// </summary>
    private void MonsterMovableListForEachFunc_UpdatePosDeleteNonExists(ulong _id, GameObject _obj)
    {
        int index = mIDs != null ? mIDs.IndexOf(_id) : -1;

        if (index > -1)
        {
            curMonster = monsters[index];

            if (curMonster != null)
            {
                if (_obj != null)
                {
                    _obj.transform.localPosition = WorldPosToMapPos(curMonster.position);
                }
            }

            mIDs.RemoveAt(index);
            monsters.RemoveAt(index);
            curMonster = null;
        }
        else
        {
            GameObject obj = null;
            if (m_monsterMovableList.TryGetValue(_id, out obj))
            {
                if (obj != null)
                {
                    Destroy(obj);
                }
            }
        }
    }

    private void MonsterMovableListForEachFunc_DeleteMobInMap(ulong _id, GameObject _obj)
    {
        if (_obj != null)
        {
            Destroy(_obj);
        }
    }

    /// <summary>
    /// Adds a marker for a monster that had none, at level 2 without labels, keyed by its entity
    /// code.
    /// </summary>
    private void MonsterListForEachFunc_InitMobInMap(Monster _curMonster)
    {
        if (_curMonster != null)
        {
            Database.Monster dataMonster = Database.Monster.Get(_curMonster.id);
            GameObject massObj = MarkModAtMap(m_currentMapMod, CreateModInfo(_curMonster.code, dataMonster == null ? string.Empty : dataMonster.Name, _curMonster.position, ms_monsterResName), null, false, false, m_commonModLowerLevel);

            if (massObj != null)
            {
                m_monsterMovableList.Add(_curMonster.code, massObj);
            }
        }
    }



    /// <summary>
    /// Keeps the marker of the player whose entity code equals myCode.
    /// </summary>
    private void PlayerListForEachFunc_ResetObjReference(ulong _uID, ModInfo _playerInfo)
    {
        if (_playerInfo != null)
        {
            if (_playerInfo.id == myCode)
            {
                myObj = _playerInfo.rootObj;
            }
        }
    }

    /// <summary>
    /// 将缺少标识的玩家加入地图列表内(并且表示名称)，并刷新其位置与颜色
    /// </summary>
    /// <param name="_roleID"></param>
    /// <param name="_playerInfo"></param>
    private void PlayerListForEachFunc_SetPlayerModeInfoMark(ulong _roleID, ModInfo _playerInfo)
    {
        // Remote players get the other-player colours and the local player gets a yellow name;
        // records whose entity is not in the scene are coloured as others and stay at their stored
        // position.
        ModInfo targetPlayer = _playerInfo;

        if (targetPlayer != null && tempMainScene != null)
        {
            #region 主角为空则表示创建信息
            if (targetPlayer.rootObj == null)
            {
                targetPlayer.rootObj = MarkModAtMap(m_currentMapMod, targetPlayer, null, true);
            }
            #endregion

            #region 如果WorldState中含有该玩家则刷新动态位置显示
            Entity tmpEntity = tempMainScene.Find<Entity>(targetPlayer.id);
            if (tmpEntity != null)
            {
                #region 更新位置并且修正方位
                targetPlayer.pos = WorldPosToMapPos(tmpEntity.position);

                if (targetPlayer.rootObj != null)
                {
                    targetPlayer.rootObj.transform.localPosition = new Vector3(targetPlayer.pos.x, targetPlayer.pos.y, 0f);

                    #region 工整统一问题
                    UISprite sprite = targetPlayer.rootObj.transform.GetComponent<UISprite>();
                    if (sprite != null)
                    {
                        targetPlayer.rootObj.transform.localPosition += new Vector3(0f, sprite.height * 0.3f, 0f);

                        UILabel label = targetPlayer.rootObj.transform.GetComponentInChildren<UILabel>();

                        if (tmpEntity is PelnoTra.RemotePlayer)
                        {
                            sprite.color = ms_otherPlayerColor;

                            if (label != null)
                            {
                                label.color = ms_otherPlayerNameColor;
                            }
                        }
                        else
                        {
                            if (label != null)
                            {
                                label.color = ms_myNameColor;
                            }
                        }
                    }

                    #endregion

                }
                #endregion
            }
            else
            {
                #region 如果WorldState中不含则使用保持位置先留给逻辑帧的逻辑生成
                if (targetPlayer.rootObj != null)
                {
                    targetPlayer.rootObj.transform.localPosition = new Vector3(targetPlayer.pos.x, targetPlayer.pos.y, 0f);

                    #region 工整统一问题
                    UISprite sprite = targetPlayer.rootObj.transform.GetComponent<UISprite>();
                    if (sprite != null)
                    {
                        targetPlayer.rootObj.transform.localPosition += new Vector3(0f, sprite.height * 0.3f, 0f);

                        UILabel label = targetPlayer.rootObj.transform.GetComponentInChildren<UILabel>();

                        sprite.color = ms_otherPlayerColor;

                        if (label != null)
                        {
                            label.color = ms_otherPlayerNameColor;
                        }
                    }

                    #endregion
                }
                #endregion
            }
            #endregion
        }
    }

    /// <summary>
    /// Destroys the player's marker; the caller empties the dictionary afterwards.
    /// </summary>
    private void PlayerListForEachFunc_ClearPlayerList(ulong _roleID, ModInfo _playerInfo)
    {
        if (_playerInfo != null)
        {
            _playerInfo.UnLoad();
        }
    }

    private void MonsterMovableListForEachFunc_DestroyMobInMap(ulong _id, GameObject _Obj)
    {
        if (_Obj != null)
        {
            Destroy(_Obj);
        }
    }

    #region 怪物信息过滤函数

    /// <summary>
    /// 将可传送的主城添加进入地图可传送信息
    /// </summary>
    /// <param name="_key"></param>
    private void MapConveySettingKeysFunc(int _key)
    {
        Database.MapConveySetting thisMap = Database.MapConveySetting.Get(_key);
        if (thisMap != null)
        {
            MapTeleportIsConvey IsConvey = (MapTeleportIsConvey)thisMap.IsConvey;
            if (IsConvey == MapTeleportIsConvey.ALLOW)
            {
                MapTeleportOpencondition opencondition = (MapTeleportOpencondition)thisMap.Opencondition;

                if (opencondition == MapTeleportOpencondition.LEVEL)
                {
                    PassData_TeleportPermission thisMapPermission = new PassData_TeleportPermission();
                    int mapOpenLevel = thisMap.Sparameter;
                    thisMapPermission.toggle = playerLv >= (mapOpenLevel);
                    thisMapPermission.conveyType = IsConvey;
                    thisMapPermission.conditionType = opencondition;
                    thisMapPermission.data = mapOpenLevel;
                    ContainerUtils.DictionaryAdd(ms_canTeleportMapIDs, thisMap.MapId, thisMapPermission);
                }
                else if (opencondition == MapTeleportOpencondition.QUEST)
                {
                    PassData_TeleportPermission thisMapPermission = new PassData_TeleportPermission();
                    int mapOpenQuest = thisMap.Sparameter;
                    thisMapPermission.toggle = NewMission.MissionManager.Instance.IsMissionCompleted(thisMap.Sparameter);                     //暂时做任务ID处理
                    thisMapPermission.conveyType = IsConvey;
                    thisMapPermission.conditionType = opencondition;
                    thisMapPermission.data = mapOpenQuest;
                    ContainerUtils.DictionaryAdd(ms_canTeleportMapIDs, thisMap.MapId, thisMapPermission);
                }
            }
        }
    }

    #endregion
    #endregion

    /// <summary>
    /// Marker work runs only after the first draw and while the player's own map is shown. The
    /// cooldown label refreshes whenever the shared timer runs out, and the timer then restarts.
    /// </summary>
    void Update()
    {
        if (m_mapInited && !m_forceUnShowPlayer)
        {
            UpdateModPosInMap();

            CheckAutoPathWayPointShow();
        }

		#region 刷新传送冷却显示
		if (ms_teleportCDShowTimer != null && ms_teleportCDShowTimer.OverTime())
        {
			SetTeleportCoolDownUIRepresentation();
            ms_teleportCDShowTimer.SetAlarm();
        }
		#endregion
    }

    #endregion

    /// <summary>
    /// Teleport button widgets in the order they were added. SetOwnerActive hides the button
    /// whenever the Map_IfShowTeleport server value is true, whatever active is.
    /// </summary>
    class PassData_UIData
    {
        public GameObject owner;

        public List<UIWidget> uiWidgets = new List<UIWidget>();

        public void AddUIWidget(UIWidget _uiWidgets)
        {
            uiWidgets.Add(_uiWidgets);
        }

        public void SetOwnerActive(bool active)
        {
            if (owner != null)
            {
				bool UIEnable = Singleton<GameSettingData>.Instance.TryGetEnumIndexedServerDataFromDict_Bool(EnumGameConfig.Map_IfShowTeleport);
				owner.SetActive(active && !UIEnable);
            }
        }
    }
    
    #region 传送数据提前缓存属性

    /// <summary>
    /// 是否可传送
    /// </summary>
    public enum MapTeleportIsConvey
    {
        /// <summary>
        /// Values match the IsConvey column they are cast from; only ALLOW rows are registered.
        /// </summary>
        FORBID = 0,

        ALLOW = 1,
    }

    /// <summary>
    /// 传送类型
    /// </summary>
    public enum MapTeleportOpencondition
    {
        /// <summary>
        /// Default conditionType; MapConveySettingKeysFunc registers only LEVEL and QUEST rows.
        /// </summary>
        OTHER = -1,

        LEVEL = 0,

        QUEST = 1,
    }

    /// <summary>
    /// toggle says whether the condition was met when the entry was built; data is the required
    /// level or the quest id, depending on conditionType.
    /// </summary>
    class PassData_TeleportPermission
    {
        public bool toggle;

        public MapTeleportIsConvey conveyType;

        public MapTeleportOpencondition conditionType = MapTeleportOpencondition.OTHER;

        public int data;
    }
    #endregion

    #region NPC匹配类型
    /// <summary>
    /// NPC类型
    /// </summary>
    public enum NPCType
    {
        /// <summary>
        /// 普通NPC
        /// </summary>
        NPC_Normal = 0,

        /// <summary>
        /// 药剂师NPC
        /// </summary>
        NPC_Potion,

        /// <summary>
        /// 装备师NPC
        /// </summary>
        NPC_Equipment,

        /// <summary>
        /// 事件NPC
        /// </summary>
        NPC_Event,

        /// <summary>
        /// 银行管理NPC
        /// </summary>
        NPC_Bank,

        /// <summary>
        /// 公会管理NPC
        /// </summary>
        NPC_Group,
    }
    #endregion
}

using UnityEngine;
using PelroTo;
using PelroTo.VFX;
using UniLuax;
using Network;
using Network.Messages;
using Common;
using Database;
using Locale;
using System.Collections.Generic;

namespace PelnoTra
{
    /// <summary>
    /// The game scene's own state and its life cycle: on load it registers the net handlers and
    /// builds the cutscene and turn-based roots, the camera shaker and the scene effect root; each
    /// frame it runs the deferred removals, the pet check, the role and effect LOD passes and the
    /// dead-zone check; on unload it takes all of that down again.
    /// </summary>
    public partial class Scene : BaseScene
    {
        private const string CutsceneRootName = "[Cutscene]";
        private const string TurnbasedMultisRootName = "[TurnBasedMultiplayer]";
        private const string SceneScriptFileName = "Scene.lua";

        // Below this smoothed frame rate the scene effects fade to half density; from the upper
        // one they fade back to full.
        private const float MinVFXLODDownTriggerFPS = 20f;
        private const float MaxVFXLODUpTriggerFPS = 28f;

        private static int _maxNoneRemotePlayerNum = 20;
        private static int _maxRemotePlayerNum = 20;
        private static int _sceneVFXLOD = 3;
        // At most this many shown remote players reload their skin in one LOD pass.
        private static int _maxRPLODUpdateCount = 5;
        // Within this squared distance of the local player a role gets a nearness weight.
        private static float _lodRangeSq = 64f;
        // Multiplies every camera shake's power; the HUD raises it while transformed.
        public static float cameraShakeGlobalPowerScale = 1f;

        private NetMessageReg m_msgReg = null;
        private EntityDisapearMsgCache m_defferRemoveCache = new EntityDisapearMsgCache();
        private LinkedList<CacheDeadMsg> m_deadCaches = new LinkedList<CacheDeadMsg>();
        private LinkedList<CacheDeadlyMsg> m_deadlyMsgCaches = new LinkedList<CacheDeadlyMsg>();
        private LinkedList<CachePetCheck> m_petCheckCaches = new LinkedList<CachePetCheck>();
        private float m_petCheckCurrentTime = 0;

        private Transform m_curSceneRoot = null;
        private CutsceneController m_cutsceneController = null;
        private Transform m_turnbasedmultiSceneRoot = null;
        private TurnBasedMultiplayerController m_turnbasedmultiplayerController = null;
        private VFXCameraShaker m_cameraShaker = null;
        private LuaTasker.LuaThreadBank m_scriptBank = null;

        private SceneVFXRoot m_sceneVFXRoot = null;
        private float m_smoothedFPS = 30f;
        private float m_curVFXLODFadeTime = 0;
        private float m_curVFXLODFadeTotalTime = 0;
        private float m_beginVFXLODDensity = 1f;
        private float m_endVFXLODDensity = 1f;
        private float m_lastVFXLODFadeTime = 0;

        private List<LODUpdateColddownInfo> m_roleLODUpdateColddownInfo = new List<LODUpdateColddownInfo>();
        private bool m_roleLODUpdateColddownInfoDirty = false;
        private List<Entity> _sortingBuffer_rp = new List<Entity>();
        private List<Entity> _sortingBuffer_nrp = new List<Entity>();
        private int m_curRPRoleCount = 0;
        private int m_curNRPRoleCount = 0;
        private float _lastCheckTime = 0;

        private bool m_deadZoneCheckTriggered = false;
        private float m_lastDeadZoneCheckTime = 0;
        private int m_lastDeadZoneCheckCell = -1;
        private int m_deadZoneCheckTimer = -1;

        private float expLastTime = 0;
        private int expLastNum = 0;
        private bool markToHackLocalPlayerMove = false;
        private float vfxTime = 0;
        private int m_curPlaneId = 0;

        public LinkedList<CacheDeadMsg> deadCaches { get { return m_deadCaches; } }
        private LinkedList<CacheDeadlyMsg> deadlyMsgCaches { get { return m_deadlyMsgCaches; } }
        public TurnBasedMultiplayerController turnbasedMultiController { get { return m_turnbasedmultiplayerController; } }
        public bool isTeleportCDing { get; set; }
        // Whether remote players' wings are merged into their body model.
        public bool UnitedWing { get; set; }

        public new LocalPlayer GetLocalPlayer()
        {
            return base.GetLocalPlayer() as LocalPlayer;
        }

        public ulong GetLocalPlayerCode()
        {
            Entity player = base.GetLocalPlayer();
            return player != null ? player.code : 0;
        }

        public void SetLocalPlayer(Entity player)
        {
            entities.SetLocalPlayer(player);
        }

        protected override bool OnCreate()
        {
            m_defferRemoveCache.m_scene = this;
            RegisterNetMessageHandler();
            RegisterGameEventHandler();
            LoadCutscene();
            LoadTurnBasedMultiplayer();
            if (camera != null)
            {
                m_cameraShaker = UnityUtils.RequireComponent<VFXCameraShaker>(camera.gameObject);
            }
            FindSceneVFXRoot();
            return true;
        }

        protected override bool OnReCreate()
        {
            FindSceneVFXRoot();
            return true;
        }

        protected override void OnDestroy()
        {
            CloseAllNetMessageHandlers();
            UnregisterGameEventHandler();
            if (m_turnbasedmultiplayerController != null && m_turnbasedmultiplayerController.initialized)
            {
                m_turnbasedmultiplayerController.Uninitialize();
            }
            if (m_cutsceneController != null)
            {
                m_cutsceneController.Uninitialize();
            }
            m_deadCaches.Clear();
            m_deadlyMsgCaches.Clear();
            m_petCheckCaches.Clear();
            m_roleLODUpdateColddownInfo.Clear();
            m_sceneVFXRoot = null;
        }

        public override void Update(float deltaTime)
        {
            base.Update(deltaTime);
            m_defferRemoveCache.Tick(deltaTime, PostHandle_GS2U_BroadcastDisapear);
            OnHandlePetCheckCache(deltaTime);
            ReflushSelfLODLevel();
            ReflushVFXLODLevel();
            DeadZoneCheck();
            if (m_turnbasedmultiplayerController != null && m_turnbasedmultiplayerController.initialized)
            {
                m_turnbasedmultiplayerController.Tick(deltaTime);
            }
        }

        /// <summary>
        /// Back from the background: the removals that came due meanwhile run now and the role LOD
        /// is worked out again at once.
        /// </summary>
        public void MarkActiveFromBackground(float dt)
        {
            m_defferRemoveCache.Tick(dt, PostHandle_GS2U_BroadcastDisapear);
            ReflushSelfLODLevel(true);
        }

        private void FindSceneVFXRoot()
        {
            m_sceneVFXRoot = sceneObjectsRoot != null ? sceneObjectsRoot.GetComponentInChildren<SceneVFXRoot>() : null;
            if (m_sceneVFXRoot != null)
            {
                m_sceneVFXRoot.SetLOD(sceneVFXLOD);
            }
        }

        /// <summary>
        /// The cached death of this character and life, or null; with remove the entry is taken
        /// out of the cache.
        /// </summary>
        public CacheDeadMsg GetCacheDeadMsg(ulong code, bool remove)
        {
            for (LinkedListNode<CacheDeadMsg> it = m_deadCaches.First; it != null; it = it.Next)
            {
                if (it.Value != null && it.Value.m_msg != null && it.Value.m_msg.m_deadActorCode == code)
                {
                    CacheDeadMsg ret = it.Value;
                    if (remove)
                    {
                        m_deadCaches.Remove(it);
                    }
                    return ret;
                }
            }
            return null;
        }

        /// <summary>
        /// Takes the cached death of this character's given life out of the cache and returns it,
        /// or null when there is none.
        /// </summary>
        public CacheDeadMsg DeleteDeadCache(ulong code, int lifeIndex)
        {
            for (LinkedListNode<CacheDeadMsg> it = m_deadCaches.First; it != null; it = it.Next)
            {
                if (it.Value != null && it.Value.m_msg != null && it.Value.m_msg.m_deadActorCode == code && it.Value.m_lifeIndex == lifeIndex)
                {
                    CacheDeadMsg ret = it.Value;
                    m_deadCaches.Remove(it);
                    return ret;
                }
            }
            return null;
        }

        /// <summary>
        /// Starts watching a newly created pet until its owner is found (see OnHandlePetCheckCache).
        /// </summary>
        public void InsertPetCheckCaches(ulong petCode)
        {
            for (LinkedListNode<CachePetCheck> it = m_petCheckCaches.First; it != null; it = it.Next)
            {
                if (it.Value.m_petCode == petCode)
                {
                    it.Value.m_timestamp = Time.time;
                    return;
                }
            }
            CachePetCheck check = new CachePetCheck();
            check.m_petCode = petCode;
            check.m_timestamp = Time.time;
            m_petCheckCaches.AddLast(check);
        }

        /// <summary>
        /// The server says the monster is far from where this client has it: it is put at the
        /// server's position.
        /// </summary>
        public void SetFarDisCode(ulong monsterCode, float x, float z)
        {
            Monster monster = Find<Monster>(monsterCode);
            if (monster != null)
            {
                monster.RayCastToGroundXOZ(new Vector2(x, z));
            }
        }

        /// <summary>
        /// The local player's group changed; the plane is the low 16 bits of the group id.
        /// </summary>
        public void ChangeMapPanleID(Character owner, RolebaseAttribute attr, ulong value)
        {
            m_curPlaneId = (int)(value & 0xFFFF);
        }

        /// <summary>
        /// Asks the player whether to enter the copy map they were invited to; on yes the enter
        /// request is sent.
        /// </summary>
        private void EnterCopyMapPrompt(ushort copyMapID)
        {
            Mapsetting setting = Mapsetting.Get(copyMapID);
            string mapName = setting != null ? setting.name : copyMapID.ToString();

            ButtonInformation yes = new ButtonInformation();
            yes.buttonName = Singleton<TextManager>.Instance.GetTextConfirm();
            yes.buttonDelegate = delegate (GameObject go)
            {
                EnterCopyMap(copyMapID);
            };
            ButtonInformation no = new ButtonInformation();
            no.buttonName = Singleton<TextManager>.Instance.GetTextCancel();

            Singleton<SinglePanelMgr>.Instance.MessagePanel(MsgType.SystemMsg,
                string.Format(TextManager.GetText_S(TextDef.entercopyConfirm), mapName), yes, no);
        }
    }
}

/*
 * Builds the data the auto-mission system uses to lead the player to targets, along with the
 * sub-goals it queues. EntityMappingTable reads each minimap .bytes file once and records which
 * maps hold each NPC, monster, collection and usable-object id. It links maps through their
 * triggers and runs Floyd–Warshall so that any two connected maps have a fewest-hops route.
 * NewAutoMissManager owns the table: FindPathToTargetMap turns a route into one MoveToMapGole per
 * map change, and AutoSelectEntityAround picks a matching entity and writes it into the player's
 * blackboard. Each SubGole reports completion through DoGoleDoneCheck and cleans up in DoExit. Its
 * State value also serves as the tag that tells the manager what kind of target to look for.
 */
using PelnoTra;
using Locale;
using Network;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NewMission
{
    /// <summary>
    /// 挖宝小游戏
    /// </summary>
    public class DigTreasureGole : SubGole
    {
        /// <summary>
        /// Written into the control command that DoExit hands to the player's state machine.
        /// </summary>
        private ulong m_uid;

        public DigTreasureGole(ulong uid)
        {
            // The goal starts in the Done state. Its work is the panel close and state change done
            // in DoExit.
            m_state = SubGoleState.Done;

            m_uid = uid;
        }

        /// <summary>
        /// Closes the treasure panel if it is open, then packs m_uid into a control command and
        /// asks the local player's state machine to move to DigTreasure with it. Without an active
        /// scene, the transition is skipped.
        /// </summary>
        public override void DoExit()
        {
            Treasure.TreasurePanel treasurePanel = Common.UIManager.Instance.FindUISceneByType<Treasure.TreasurePanel>();
            if (treasurePanel != null)
            {
                Common.UIManager.Instance.CloseScene(treasurePanel, true);
            }

            PelroTo.CtrCmd ctrCmd = new PelroTo.CtrCmd(false);
            using (PelroTo.DataWriter dataWriter = ctrCmd.CreateWriter())
            {
                dataWriter.Write(m_uid);
            }

            PelnoTra.Scene currScene = WorldState.activeScene;
            if (null != currScene)
            {
                currScene.GetLocalPlayer().fsm.TryTransTo(PelroTo.EntityState.DigTreasure, ctrCmd);
            }
        }
    }

    /// <summary>
    /// 自动喊话（任务人员寻找小游戏）
    /// </summary>
    public class AutoTalkToNpcGole : SubGole
    {
        public AutoTalkToNpcGole()
        {
        }

        private bool m_isFirstCheck = true;
        public Transform FindMissBtn(TraceMissionPanel tracePanel)
        {

            return null;
        }

        /// <summary>
        /// Replays an NGUI tap on the button: a press, a release 0.1 s later, then a click 0.1 s
        /// after that. Handlers that watch press state therefore see the same order as a real tap.
        /// </summary>
        IEnumerator SimulatePressBtn(GameObject missBtn)
        {
            UICamera.Notify(missBtn, "OnPress", true);

            yield return new WaitForSeconds(0.1f);

            UICamera.Notify(missBtn, "OnPress", false);
            yield return new WaitForSeconds(0.1f);
            UICamera.Notify(missBtn, "OnClick", null);
        }

        /// <summary>
        /// Only the first check tries to tap the mission button on the main trace panel, and it
        /// returns false so the goal cannot finish on the same check that started the tap. Every
        /// later check defers to the base class.
        /// </summary>
        public override bool DoGoleDoneCheck()
        {
            if (m_isFirstCheck)
            {
                TraceMissionPanel mainTracePanel = SinglePanelMgr.Instance.GetMainTracePanel();
                if (mainTracePanel != null)
                {
                    Transform missBtnTrans = FindMissBtn(mainTracePanel);
                    GameObject missBtn = missBtnTrans != null ? missBtnTrans.gameObject : null;
                    if (missBtn != null)
                    {
                        Common.Root.coro.StartCoroutine(SimulatePressBtn(missBtn));
                    }
                }
                m_isFirstCheck = false;
                return false;
            }

            return base.DoGoleDoneCheck();
        }
    }


    /// <summary>
    /// 等待子目标，达到指定时间后完成
    /// </summary>
    public class WaitForTimeGole : SubGole
    {


        private bool m_hasEndTime;
        private float m_maxPeriodTime;
        private float m_beginTime;
        private float m_currentTime;
        private bool m_isFirstCheck = true;

        public WaitForTimeGole(float maxTime = 0, bool hasEndTime = false)
        {
            m_maxPeriodTime = maxTime;
            m_hasEndTime = hasEndTime;
        }

        /// <summary>
        /// The first check stores one frame's DeltaTime as m_beginTime and returns false. Each
        /// later check adds that frame's DeltaTime and finishes once the sum minus m_beginTime
        /// reaches m_maxPeriodTime. With maxTime 2 and a steady 0.02 s per frame, 0.02n − 0.02 ≥ 2
        /// first holds around the 101st later check.
        /// </summary>
        public override bool DoGoleDoneCheck()
        {
            if (m_isFirstCheck)
            {
                PelnoTra.PlayerBT.Blackboard updateController = (WorldState.activeScene.GetLocalPlayerController() as PlayerController).blackboard;
                m_beginTime = updateController.DeltaTime;
                m_isFirstCheck = false;
                return false;
            }

            PelnoTra.PlayerBT.Blackboard blackboard = (WorldState.activeScene.GetLocalPlayerController() as PlayerController).blackboard;
            m_currentTime += blackboard.DeltaTime;
            return m_currentTime - m_beginTime >= m_maxPeriodTime;
        }
    }


    /// <summary>
    /// Adds nothing to SubGole. TargetNpc.DoExit looks for one at the head of the blackboard queue
    /// and marks it Done.
    /// </summary>
    public class WaitSubGole : SubGole
    {
        public WaitSubGole()
        {
        }
    }


    /// <summary>
    /// 有目标的Gole（带目标的）
    /// </summary>
    public class TargetSubGole : SubGole
    {
        /// <summary>
        /// Maps an entity id to the name of the map that holds it. Each concrete target type points
        /// it at the matching EntityMappingTable lookup; TargetNpc does so only in
        /// DoRegTalkRestultMsg.
        /// </summary>
        protected System.Func<int, string> m_getMap;

        /// <summary>
        /// A table id for a kind of entity, compared against each scene entity's id. Several
        /// entities in one scene can share it and are told apart by their code.
        /// </summary>
        protected int m_id;

        public TargetSubGole(int id)
        {
            m_id = id;
        }

        public System.Func<int, string> GetMap { get { return m_getMap; } }

        public int Id { get { return m_id; } }

    }

    /// <summary>
    /// 需要达到某个目标数量的Gole（带目标的）
    /// </summary>
    public class TargetAimCountSubGole : TargetSubGole
    {
        protected int m_aimCount;

        protected int m_currCount;

        public TargetAimCountSubGole(int id, int aimCount, int currCount = 0)
            : base(id)
        {
            m_aimCount = aimCount;

            m_currCount = currCount;
        }

        public int AimCount { get { return m_aimCount; } }

        public int CurrCount
        {
            get { return m_currCount; }
            set { m_currCount = value; }
        }

        /// <summary>
        /// Clears the local player's current selection when the goal is left, whether or not it
        /// finished.
        /// </summary>
        public override void DoExit()
        {
            LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            localPlayer.ClearCurrentSelection();
        }

        /// <summary>
        /// Finishes once m_currCount, which outside code can set through CurrCount, reaches
        /// m_aimCount. An aim of 0 counts as done on the first check.
        /// </summary>
        public override bool DoGoleDoneCheck()
        {
            return m_currCount >= m_aimCount;
        }
    }

    /// <summary>
    /// 目标Npc
    /// </summary>
    public class TargetNpc : TargetSubGole
    {
        private NetMessageReg m_msgReg;

        /// <summary>
        /// DoGoleDoneCheck reports this flag, which only the public HasTalked setter changes. The
        /// talk-result handler changes m_state instead.
        /// </summary>
        private bool m_hasTalked;

        public TargetNpc(int id)
            : base(id)
        {
            m_state = SubGoleState.TargetNpc;
        }

        public bool HasTalked
        {
            get { return m_hasTalked; }
            set { m_hasTalked = value; }
        }

        public override bool DoGoleDoneCheck()
        {
            return m_hasTalked;
        }

        /// <summary>
        /// Must run before the talk result arrives. It sets the NPC map lookup and subscribes to
        /// GS2U_TalkToNpcResult, and the subscription lasts until DoExit disposes it.
        /// </summary>
        public void DoRegTalkRestultMsg()
        {
            m_getMap = MissionManager.Instance.NewAutoMiss.EntityTable.GetMapNameOfNpc;
            m_msgReg = new NetMessageReg(
               NetMessageReg.MakePair(Network.MessageType.GS2U_TalkToNpcResult, OnLS2U_TalkToNpcResult)
                );
        }

        void OnLS2U_TalkToNpcResult(Network.Messages.BaseMessage msg)
        {
            Network.Messages.GS2U_TalkToNpcResult result = msg as Network.Messages.GS2U_TalkToNpcResult;
            // A result of 1 counts only when the NPC found by the cached NPC code has this goal's
            // id, so a talk with another NPC leaves the goal's state unchanged.
            if (1 == result.m_result)
            {
                Npc npc = WorldState.activeScene.entities.Find(MissionManager.Instance.GetCachedNpcCode()) as Npc;
                if (npc == null)
                    return;

                if (npc.id == m_id)
                {
                    m_state = SubGoleState.Done;
                }
            }
        }

        public override void DoExit()
        {
            LocalPlayer localPlayer = WorldState.activeScene.GetLocalPlayer();
            localPlayer.ClearCurrentSelection();

            if (null != m_msgReg)
            {
                m_msgReg.Dispose();
                m_msgReg = null;
            }

            // When the goal is left before reaching Done, a WaitSubGole at the head of the
            // blackboard queue is marked Done. Any other goal at the head is left alone.
            if (m_state != SubGoleState.Done)
            {
                PelnoTra.PlayerBT.Blackboard blackboard = (WorldState.activeScene.GetLocalPlayerController() as PlayerController).blackboard;
                WaitSubGole woledGole = blackboard.QueSubGole.Peek() as WaitSubGole;
                if (null != woledGole)
                {
                    woledGole.State = SubGoleState.Done;
                }
            }
        }
    }

    /// <summary>
    /// 目标采集物
    /// </summary>
    public class TargetCollection : TargetAimCountSubGole
    {
        public TargetCollection(int id, int aimCount, int currCount = 0)
            : base(id, aimCount, currCount)
        {
            // The state value tags the goal so that AutoSelectEntityAround searches collections
            // for it.
            m_state = SubGoleState.TargetCollection;

            m_getMap = MissionManager.Instance.m_newAutoMiss.EntityTable.GetMapNameOfCollection;
        }
    }

    /// <summary>
    /// 目标可交互物
    /// </summary>
    public class TargetUseableObj : TargetAimCountSubGole
    {
        public TargetUseableObj(int id, int aimCount, int currCount = 0)
            : base(id, aimCount, currCount)
        {
            m_state = SubGoleState.TargetUseableObj;

            m_getMap = MissionManager.Instance.m_newAutoMiss.EntityTable.GetMapNameOfUseableObj;
        }
    }

    /// <summary>
    /// 目标怪物
    /// </summary>
    public class TargetMonster : TargetAimCountSubGole
    {
        public TargetMonster(int id, int aimCount, int currCount = 0)
            : base(id, aimCount, currCount)
        {
            m_state = SubGoleState.TargetMonster;

            m_getMap = MissionManager.Instance.m_newAutoMiss.EntityTable.GetMapNameOfMonster;
        }

        /// <summary>
        /// Always reports not done, so a monster goal never ends through this check. CheckIfDone
        /// offers the count comparison separately.
        /// </summary>
        public override bool DoGoleDoneCheck()
        {
            return false;
        }

        public bool CheckIfDone()
        {
            return m_currCount >= m_aimCount;
        }
    }


    /// <summary>
    /// 地图信息
    /// </summary>
    public class AutoMapInfo
    {

        /// <summary>
        /// 地图触发点(出入口)信息
        /// </summary>
        public class AutoTriggerInfo
        {
            /// <summary>
            /// 触发点位置
            /// </summary>
            public Vector3 m_triggerPosition;

            /// <summary>
            /// 传送点目标地图
            /// </summary>
            public string m_destinationMapName;

            /// <summary>
            /// 构造
            /// </summary>
            /// <param name="triggerPosition"></param>
            /// <param name="desMapName"></param>
            public AutoTriggerInfo(Vector3 triggerPosition, string desMapName)
            {
                m_triggerPosition = triggerPosition;
                m_destinationMapName = desMapName;
            }
        }

        public string m_mapName;
        /// <summary>
        /// Exits of this map. Each exit's destination is the first trigger argument, used to find
        /// the trigger that leads to the next map on a route.
        /// </summary>
        public List<AutoTriggerInfo> m_lstTriggers = new List<AutoTriggerInfo>();

        public AutoMapInfo(string mapName)
        {
            m_mapName = mapName;
        }
    }

    /// <summary>
    /// 地图、Npc、怪物、采集物、可互动物
    /// </summary>
    public class EntityMappingTable
    {
        #region Properties

        string miniMapDirPath = GameFilePathDef.MinimapDirPath;
        /// <summary>
        /// Marks two maps with no direct link. Every real link costs 1, so even INF + INF (199998)
        /// fits in an int and never beats a real route.
        /// </summary>
        int INF = 99999;//定义一个最大值，方便判断和比较

        #endregion

        #region 数据结构
        /// <summary>
        /// Maps an entity id to the names of the maps that contain it. The three fields below do
        /// the same for monsters, collections and usable objects.
        /// </summary>
        private Dictionary<int, List<string>> m_npcsfromMap;

        private Dictionary<int, List<string>> m_monstersfromMap;

        private Dictionary<int, List<string>> m_collectionsfromMap;

        private Dictionary<int, List<string>> m_useableObjsfromMap;

        private List<AutoMapInfo> m_mapInfos;

        /// <summary>
        /// Entry [i, j] is 0 on the diagonal, 1 when map i has a trigger into map j, and INF
        /// otherwise. Indices follow the order of m_mapInfos.
        /// </summary>
        private int[,] m_mapAdjacentMatrix;

        /// <summary>
        /// For a route from i to j, holds the map visited just before j, or -1 when there is no
        /// route. GetShortPathIndexByFloyd walks it backwards.
        /// </summary>
        private int[,] m_shortPath;//用来记录任意两个点之间的最短路径

        private int[,] m_dist;//记录邻接矩阵m第i个顶点和第j个顶点之间的最短距离
        #endregion

        /// <summary>
        /// 初始化并建立邻接矩阵
        /// </summary>
        public EntityMappingTable()
        {
            m_npcsfromMap = new Dictionary<int, List<string>>();
            m_monstersfromMap = new Dictionary<int, List<string>>();
            m_collectionsfromMap = new Dictionary<int, List<string>>();
            m_useableObjsfromMap = new Dictionary<int, List<string>>();
            m_mapInfos = new List<AutoMapInfo>();


            //遍历所有地图初始化二维邻接矩阵
            if (Directory.Exists(miniMapDirPath))
            {
                string[] files = Directory.GetFiles(miniMapDirPath);

                for (int i = 0; i < files.Length; i++)
                {
                    if (files[i].EndsWith(".bytes"))
                    {
                        FileInfo fileInfo = new FileInfo(files[i]);
                        // The map name is the file name up to its first underscore, so a_b.bytes
                        // registers map a. A name without an underscore keeps the whole file name,
                        // extension included.
                        string[] fileNameParts = fileInfo.Name.Split('_');
                        m_mapInfos.Add(new AutoMapInfo(fileNameParts[0]));
                    }
                }
            }

            m_mapAdjacentMatrix = new int[m_mapInfos.Count, m_mapInfos.Count];

            //初始化邻接矩阵

            for (int i = 0; i < m_mapInfos.Count; i++)
            {
                // Each map's data is loaded by name. The index i is the same row used in the
                // matrix and in m_mapInfos.
                MapElement.MapInfoData.MapBody mapObjs = MapElement.MapInfoData.LoadSceneMsg(miniMapDirPath, m_mapInfos[i].m_mapName, null);

                if (mapObjs != null)
                {
                    //初始化邻接矩阵
                    for (int j = 0; j < m_mapInfos.Count; j++)
                    {
                        if (i == j)
                        {
                            m_mapAdjacentMatrix[i, j] = 0;
                        }
                        else
                        {
                            m_mapAdjacentMatrix[i, j] = INF;
                        }
                    }


                    for (int k = 0; k < mapObjs.mapTriggers.Count; k++)
                    {
                        // Only triggers with arguments count as exits. A destination not among the
                        // loaded maps is still listed as a trigger but adds no edge.
                        if (mapObjs.mapTriggers[k].m_inArgs != null)
                        {
                            m_mapInfos[i].m_lstTriggers.Add(new AutoMapInfo.AutoTriggerInfo(
                                mapObjs.mapTriggers[k].m_pos, mapObjs.mapTriggers[k].m_inArgs[0]));

                            int desMapIndex = m_mapInfos.FindIndex(t => t.m_mapName == mapObjs.mapTriggers[k].m_inArgs[0]);

                            if (desMapIndex != -1)
                            {

                                m_mapAdjacentMatrix[i, desMapIndex] = 1;
                            }
                        }
                    }

                    // Records each stub id against this map, so a goal can later ask which map
                    // holds a given id.
                    for (int v = 0; v < mapObjs.mapMonsterStubs.Count; v++)
                    {
                        AddIdToDir(mapObjs.mapMonsterStubs[v].m_id, m_mapInfos[i].m_mapName, m_monstersfromMap);
                    }

                    for (int v = 0; v < mapObjs.mapNpcStubs.Count; v++)
                    {
                        AddIdToDir(mapObjs.mapNpcStubs[v].m_id, m_mapInfos[i].m_mapName, m_npcsfromMap);
                    }

                    for (int v = 0; v < mapObjs.mapCollections.Count; v++)
                    {
                        AddIdToDir(mapObjs.mapCollections[v].m_id, m_mapInfos[i].m_mapName, m_collectionsfromMap);
                    }

                    for (int v = 0; v < mapObjs.mapUseableObjs.Count; v++)
                    {
                        AddIdToDir(mapObjs.mapUseableObjs[v].m_id, m_mapInfos[i].m_mapName, m_useableObjsfromMap);
                    }
                }
                else
                {
                    Common.ULogFile.sharedInstance.LogError("Mapinfo is null " + i);
                }
            }

            // Routes are computed once, after every map row is filled, so later route queries are
            // plain table lookups.
            FloydIni();
        }

        private bool AddIdToDir(int id, string mapName, Dictionary<int, List<string>> dir)
        {
            List<string> mapsOfId = null;
            // The first sighting of an id creates its list with this map as the only entry.
            if (!dir.TryGetValue(id, out mapsOfId))
            {
                List<string> emptyList = new List<string>();
                emptyList.Add(mapName);
                dir.Add(id, emptyList);
            }
            else
            {
                for (int z = 0; z < mapsOfId.Count; z++)
                {
                    if (mapsOfId[z] != mapName)
                    {
                        mapsOfId.Add(mapName);
                        break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 得到地图信息
        /// </summary>
        /// <param name="mapIndex"></param>
        /// <returns></returns>
        public AutoMapInfo GetAutoMapInfo(int mapIndex)
        {
            return m_mapInfos[mapIndex];
        }


        /// <summary>
        /// Returns map indices from the destination back to the origin, or null when either name is
        /// unknown or no route exists. With maps 0, 1 and 2 linked 0→1→2, m_shortPath[0,2] is 1 and
        /// m_shortPath[0,1] is 0, so the result is [2, 1, 0]. A route from a map to itself is also
        /// null, because the diagonal of m_shortPath stays -1.
        /// </summary>
        public List<int> GetShortPathIndexByFloyd(string mapFrom, string mapDestination)
        {
            int mapFromIndex = m_mapInfos.FindIndex(t => t.m_mapName.Equals(mapFrom));
            int mapDesIndex = m_mapInfos.FindIndex(t => t.m_mapName.Equals(mapDestination));

            if (mapFromIndex < 0 || mapDesIndex < 0)
            {
                return null;
            }

            if (null == m_shortPath)
            {
                if (mapFromIndex == -1 || mapDesIndex == -1)
                {
                    return null;
                }
            }
            else
            {
                if (mapFromIndex == -1 || mapDesIndex == -1 || m_shortPath[mapFromIndex, mapDesIndex] == -1)
                {
                    return null;
                }
            }


            List<int> indeces = new List<int>();
            indeces.Add(mapDesIndex);

            // Each step replaces the destination with its predecessor until the predecessor is the
            // origin. A -1 met midway means the chain is broken, and the whole route is dropped.
            while (m_shortPath[mapFromIndex, mapDesIndex] != mapFromIndex)
            {
                indeces.Add(m_shortPath[mapFromIndex, mapDesIndex]);
                mapDesIndex = m_shortPath[mapFromIndex, mapDesIndex];
                if (mapDesIndex == -1)
                {
                    return null;
                }
            }
            indeces.Add(mapFromIndex);

            return indeces;
        }

        /// <summary>
        /// Floyd–Warshall: m_dist starts as the adjacency matrix, and m_shortPath starts as i for
        /// each direct link from i. For each intermediate map k, any pair i, j that is shorter
        /// through k takes that distance and inherits k's predecessor of j. With maps linked 0→1→2,
        /// k = 1 lowers m_dist[0,2] from INF to 2 and sets m_shortPath[0,2] to 1.
        /// </summary>
        private void FloydIni()
        {
            int vertexCount = m_mapInfos.Count;

            if (null == m_shortPath)
            {
                m_shortPath = new int[vertexCount, vertexCount];
            }

            if (null == m_dist)
            {
                m_dist = new int[vertexCount, vertexCount];
            }

            for (int i = 0; i < vertexCount; i++)
            {
                for (int j = 0; j < vertexCount; j++)
                {
                    m_dist[i, j] = m_mapAdjacentMatrix[i, j];
                    if (i != j && m_mapAdjacentMatrix[i, j] < INF)
                    {
                        m_shortPath[i, j] = i;
                    }
                    else
                    {
                        m_shortPath[i, j] = -1;
                    }
                }
            }

            //进行floyd算法的过程
            for (int k = 0; k < vertexCount; k++)
            {
                for (int i = 0; i < vertexCount; i++)
                {
                    for (int j = 0; j < vertexCount; j++)
                    {
                        if (m_dist[i, k] + m_dist[k, j] < m_dist[i, j])
                        {
                            m_dist[i, j] = m_dist[i, k] + m_dist[k, j];
                            m_shortPath[i, j] = m_shortPath[k, j];
                        }
                    }
                }
            }
        }



        /// <summary>
        /// Returns the map of an NPC id. When the lookup fails or finds several maps, it also logs
        /// this and posts a chat message. The monster, collection and usable-object versions below
        /// follow the same pattern.
        /// </summary>
        public string GetMapNameOfNpc(int id)
        {
            string npcMapName;
            if (!GetMapName(id, m_npcsfromMap, out npcMapName))
            {
                Common.ULogFile.sharedInstance.Log("Npc({0})'s location map not found!", id);
                ChatPanel.SystemMsg(TextManager.GetText_S(TextDef.common_EntityMappingTable_Message1) + "Npc");
            }
            return npcMapName;
        }


        public string GetMapNameOfMonster(int id)
        {
            string mapName;
            if (!GetMapName(id, m_monstersfromMap, out mapName))
            {
                Common.ULogFile.sharedInstance.Log("Monster({0})'s  location map not found!", id);
                ChatPanel.SystemMsg(TextManager.GetText_S(TextDef.common_EntityMappingTable_Message1) + "Monster");
            }
            return mapName;
        }

        public string GetMapNameOfCollection(int id)
        {
            string mapName;
            if (!GetMapName(id, m_collectionsfromMap, out mapName))
            {
                Common.ULogFile.sharedInstance.Log("Collection({0})'s  location map not found!", id);
                ChatPanel.SystemMsg(TextManager.GetText_S(TextDef.common_EntityMappingTable_Message1) + "Collection");
            }
            return mapName;
        }

        public string GetMapNameOfUseableObj(int id)
        {
            string mapName;
            if (!GetMapName(id, m_useableObjsfromMap, out mapName))
            {
                Common.ULogFile.sharedInstance.Log("UseableObj({0})'s  location map not found!", id);
                ChatPanel.SystemMsg(TextManager.GetText_S(TextDef.common_EntityMappingTable_Message1) + "UseableObj");
            }
            return mapName;
        }

        /// <summary>
        /// Returns true only for an id found on exactly one map. For several maps it lists them all
        /// in chat, hands back the first one and returns false. For an unknown id, the result is
        /// null.
        /// </summary>
        public bool GetMapName(int id, Dictionary<int, List<string>> dir, out string result)
        {
            List<string> mapOfEntity = null;
            if (dir.TryGetValue(id, out mapOfEntity))
            {
                if (mapOfEntity.Count > 1)
                {
                    Common.ULogFile.sharedInstance.Log("There entity correlates more than one map~~!");
                    ChatPanel.SystemMsg(TextManager.GetText_S(TextDef.common_EntityMappingTable_Message2));
                    for (int i = 0; i < mapOfEntity.Count; i++)
                    {
                        ChatPanel.SystemMsg(mapOfEntity[i]);
                    }
                    result = mapOfEntity[0];
                    return false;
                }
                result = mapOfEntity[0];
                return true;
            }
            result = null;
            return false;
        }
    }


    /// <summary>
    /// 自动任务管理器
    /// </summary>
    public class NewAutoMissManager
    {
        #region Property
        EntityMappingTable m_entityTable;
        public EntityMappingTable EntityTable
        {
            get { return m_entityTable; }
        }
        #endregion

        /// <summary>
        /// Building the table reads every minimap file and runs the route search, so all of that
        /// work happens when the manager is constructed.
        /// </summary>
        public NewAutoMissManager()
        {
            m_entityTable = new EntityMappingTable();
        }

        /// <summary>
        /// Uses the goal's State as a type tag to choose what to search for, writes the chosen
        /// entity into the player's blackboard, and returns true. It returns false when nothing
        /// matched or no player controller is available.
        /// </summary>
        public bool AutoSelectEntityAround(TargetSubGole gole)
        {
            PelroTo.Entity findEntity = null;
            PelnoTra.LocalPlayer locPlayer = WorldState.activeScene.GetLocalPlayer();
            PlayerController pc = null;
            if (null != locPlayer && null != locPlayer.actionCmdController)
            {
                pc = locPlayer.actionCmdController as PlayerController;
            }

            switch (gole.State)
            {
                case SubGoleState.TargetCollection:
                    {
                        List<PelnoTra.Collection> lstEntity = WorldState.activeScene.FindAll<PelnoTra.Collection>();
                        List<PelnoTra.Collection> matchedEntity = lstEntity.FindAll(t => t.id == gole.Id);
                        // When several instances share the id, the one chosen last time is
                        // removed, so the next search moves on to another instance. A single
                        // instance stays eligible.
                        if (matchedEntity.Count > 1)
                        {
                            PelnoTra.Collection alreadySelectedEntity = matchedEntity.Find(t => t.code == pc.blackboard.OldMissTargetCode);
                            if (null != alreadySelectedEntity)
                            {
                                matchedEntity.Remove(alreadySelectedEntity);
                            }
                        }
                        // float.MaxValue lifts any range limit, so the nearest match anywhere in
                        // the scene is chosen.
                        findEntity = PelroTo.Entity.FindNearestEntity<PelnoTra.Collection>(locPlayer, matchedEntity, float.MaxValue);
                    }
                    break;

                case SubGoleState.TargetUseableObj:
                    {
                        List<PelnoTra.UseableObject> lstEntity = WorldState.activeScene.FindAll<PelnoTra.UseableObject>();
                        List<PelnoTra.UseableObject> matchedEntity = lstEntity.FindAll(t => t.id == gole.Id);
                        if (matchedEntity.Count > 1)
                        {
                            PelnoTra.UseableObject alreadySelectedEntity = matchedEntity.Find(t => t.code == pc.blackboard.OldMissTargetCode);
                            if (null != alreadySelectedEntity)
                            {
                                matchedEntity.Remove(alreadySelectedEntity);
                            }
                        }
                        findEntity = PelroTo.Entity.FindNearestEntity<PelnoTra.UseableObject>(locPlayer, matchedEntity, float.MaxValue);
                    }
                    break;
                case SubGoleState.TargetMonster:
                    if (null != pc && null != pc.blackboard)
                    {                       
                        var skillProto = pc.blackboard.skillProto;                      

                        // Picks the nearest attackable monster with the goal's id, then a skill: a
                        // combo follow-up of the current skill when there is one, otherwise a
                        // skill matched to the target. The chosen skill and its targets go into
                        // the blackboard.
                        findEntity = CombatUtil.GetNearestAttackTarget(locPlayer, null, gole.Id, true, float.MaxValue, true);
                        uint skillID = 0;
                        if (skillProto != null)
                            skillID = locPlayer.skills.CheckComboSkill(skillProto.m_skillID, true, findEntity as Character);

                        if (skillID == 0)
                            skillID = CombatUtil.MatchSkillID(locPlayer, findEntity as Character);

                        if (pc != null && pc.blackboard != null)
                            pc.blackboard.Write_UseSkillProto(skillID);

                        skillProto = pc.blackboard.skillProto;

                        if (findEntity != null)
                        {
                            if (pc != null && pc.blackboard != null)
                                pc.blackboard.Write_SkillTargets(CombatUtil.MatchSkillTarget(locPlayer, findEntity as Character, pc.blackboard.skillProto),
                                 true);
                        }
                    }
                    break;
                case SubGoleState.TargetNpc:
                    {
                        List<Npc> lstEntity = WorldState.activeScene.FindAll<PelnoTra.Npc>();
                        // For NPCs the first entity with the id is taken, with no distance
                        // ordering.
                        findEntity = lstEntity.Find(t => t.id == gole.Id);
                    }
                    break;
                default:
                    break;
            }

            // The found entity becomes the auto-mission, displayed and attack target at once.
            // Manual selection flags are cleared, and the combat radius is set to 0.8.
            if (null != findEntity && pc != null && pc.blackboard != null)
            {
                pc.blackboard.Write_AutoMissTarget(findEntity.code);
                pc.blackboard.Write_DisplaySelected(findEntity);
                pc.blackboard.Erase_SelectObjectHandleFlag();
                pc.blackboard.Erase_ObjectSelected();

                // The next search that finds several instances skips the entity with this code.
                pc.blackboard.OldMissTargetCode = findEntity.code;

                pc.blackboard.Write_AttackTarget(findEntity.code);
                pc.blackboard.Write_RadiusCombatDistance(0.8f);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Appends one MoveToMapGole per map change from the current map to targetMapName and
        /// returns true. On failure it shows a prompt and returns false.
        /// </summary>
        public bool FindPathToTargetMap(List<SubGole> subGoles, string targetMapName)
        {
            Database.Mapsetting mapSetting = Database.Mapsetting.Get(WorldState.activeScene.mapId);
            // An unknown current map becomes an empty name, which matches no map, so the route
            // lookup returns null.
            List<int> path = m_entityTable.GetShortPathIndexByFloyd(mapSetting != null ? mapSetting.name : string.Empty, targetMapName);
            if (null == path)
            {
                SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt,
                    TextManager.GetText_S(TextDef.common_NewAutoMissManager_Message1), null, null, 0, MsgPriority.Low, true);
                return false;
            }

            // The route runs destination first, so it is read from the end. For [2, 1, 0] the loop
            // adds a move through the trigger from map 0 to 1, then from 1 to 2.
            for (int i = path.Count - 1; i > 0; i--)
            {
                AutoMapInfo currMapInfo = m_entityTable.GetAutoMapInfo(path[i]);
                AutoMapInfo nextMapInfo = m_entityTable.GetAutoMapInfo(path[i - 1]);

                AutoMapInfo.AutoTriggerInfo triggerInfo = currMapInfo.m_lstTriggers.Find(t => t.m_destinationMapName == nextMapInfo.m_mapName);
                if (null != triggerInfo)
                {
                    subGoles.Add(new MoveToMapGole(triggerInfo.m_triggerPosition, triggerInfo.m_destinationMapName));
                }
                else
                {
                    // Goals already added for earlier hops stay in subGoles when a later hop has
                    // no trigger.
                    SinglePanelMgr.Instance.MessagePanel(MsgType.SystemPrompt,
                    TextManager.GetText_S(TextDef.common_NewAutoMissManager_Message1), null, null, 0, MsgPriority.Low, true);
                    return false;
                }
            }
            return true;
        }//end FindPathToTargetMap
    }
}

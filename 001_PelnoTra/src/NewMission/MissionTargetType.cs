/*
 * Abstract base for a mission's target kind. It holds the owning mission and the kind tag, and
 * answers questions about the target's id, counts, map and travel plan. Subclasses set the kind
 * and a delegate that turns the target id into a map name; GetTargetMap, GetMiniMapInfo and
 * map-step generation all go through that delegate. GenAutoMissSubGole dispatches to a per-state
 * hook. The Doing hook starts with map steps, which subclasses extend with steps inside the target
 * map. By default the aim count comes from target parameter slot 1 and the current count from the
 * first progress entry, and submitting needs current to reach aim.
 */
using Common;
using Database;
using System;
using System.Collections.Generic;
using MapElement;
using PelnoTra;

namespace NewMission
{
    public abstract class MissionTargetType
    {
        const int aimIndexOfTask = 0;    //目标任务的集合索引
        const int aimCountIndex = 1;  //任务数量索引
        /// <summary>
        /// Only the first process entry is read, which matches the single entry that
        /// GenAcceptedMissionState builds.
        /// </summary>
        const int currentCountIndex = 0;  //现在的任务数量索引

        protected EnumOfMissTargetType m_targetType;
        protected Mission m_ownerMiss;
        public static string miniMapDirPath = GameFilePathDef.MinimapDirPath;

        public EnumOfMissTargetType TargetType
        {
            get
            {
                return m_targetType;
            }
        }

        /// <summary>
        /// Assigned in subclass constructors and invoked by GetTargetMap with the current target
        /// id. A null result is treated by callers as "no known map", and they add no steps.
        /// </summary>
        protected Func<int, string> m_targetMapDelegate;

        public string GetTargetMap()
        {
            return m_targetMapDelegate(GetTargetId());
        }

        public virtual string GetMissProgressDescription()
        {
            return string.Empty;
        }

        public void GenMapSubGole(List<SubGole> subGoles, string fromMap = null)
        {
            // Without a source map, the active scene's map setting name is used. An unknown map id
            // gives an empty string, which differs from any non-empty target name in the
            // comparison below.
            if (fromMap == null)
            {
                Mapsetting fromMapData = Mapsetting.Get(WorldState.activeScene.mapId);
                fromMap = fromMapData != null ? fromMapData.name : string.Empty;
            }
            string toMap = GetTargetMap();
            if (toMap == null)
            {
                return;
            }
            if (!fromMap.Equals(toMap))
            {
                // Cycle missions teleport straight to the target, looked up as a normal-type map,
                // and only when its scene asset file is present. Other missions get a chain of map
                // transitions from the auto-mission system.
                if (this.m_ownerMiss is CircularMission)
                {
                    Mapsetting toMapData = Mapsetting.Get(toMap, TMapType.MT_Normal);
                    if (ResourcePatch.CheckSceneAssetFile(toMapData.GetLevelName()))
                        subGoles.Add(new FlyToTreasureMapGole((uint)toMapData.id));//传送至藏宝图地图
                }
                else
                {
                    MissionManager.Instance.m_newAutoMiss.FindPathToTargetMap(subGoles, toMap);
                }
            }
        }

        public MapInfoData.MapBody GetMiniMapInfo()
        {
            string mapName = GetTargetMap();
            if (mapName != null)
            {
                // Loads the minimap data for this map name from the minimap directory. Subclasses
                // search its NPC stubs or useable objects.
                return MapInfoData.LoadSceneMsg(miniMapDirPath, mapName, null);
            }
            return null;
        }

        public MissionTargetType(Mission miss)
        {
            m_ownerMiss = miss;
        }

        /// <summary>
        /// Returns a uniformly chosen element, or default(T) (null for reference types) when the
        /// list is null or empty. Example: with three elements, rand.Next(0, 3) yields 0, 1 or 2.
        /// </summary>
        public static T GetTargetFromListRamdonly<T>(List<T> list)
        {
            if (list == null)
            {
                return default(T);
            }
            Random rand = new Random();
            if (list.Count > 0)
            {
                return list[rand.Next(0, list.Count)];
            }
            return default(T);

        }

        /// <summary>
        /// Builds a new list on each call. Any state other than the three handled gives an empty
        /// plan.
        /// </summary>
        public virtual List<SubGole> GenAutoMissSubGole(MissionStateType missStateType)
        {
            List<SubGole> subGoles = new List<SubGole>();
            switch (missStateType)
            {
                case MissionStateType.NotAccepted:
                    this.GenSubGoleWhenNotAccepted(subGoles);
                    break;
                case MissionStateType.Doing:
                    this.GenSubGoleWhenDoing(subGoles);
                    break;
                case MissionStateType.Done:
                    this.GenSubGoleWhenDone(subGoles);
                    break;
                default:
                    break;
            }
            return subGoles;
        }

        public virtual void GenSubGoleWhenNotAccepted(List<SubGole> subGoles)
        {
        }

        /// <summary>
        /// 产生任务步骤
        /// </summary>
        /// <param name="subGoles">Sub goles.</param>
        public virtual void GenSubGoleWhenDoing(List<SubGole> subGoles)
        {
            GenMapSubGole(subGoles);
        }

        public virtual void GenSubGoleWhenDone(List<SubGole> subGoles)
        {
        }

        /// <summary>
        /// Builds the initial progress record: one process entry with the task's target type, the
        /// owning mission's target id as aim index, and a current count of 0.
        /// </summary>
        public virtual Network.Messages.acceptedBaseTask GenAcceptedMissionState(TaskNew task)
        {
            Network.Messages.acceptedBaseTask acceptedBaseTask = new Network.Messages.acceptedBaseTask();
            acceptedBaseTask = new Network.Messages.acceptedBaseTask();
            acceptedBaseTask.m_taskID = task.id;
            acceptedBaseTask.m_taskProcess = new System.Collections.Generic.List<Network.Messages.acceptedAimTask>();
            Network.Messages.acceptedAimTask acceptedAimtask = new Network.Messages.acceptedAimTask();
            acceptedBaseTask.m_taskProcess.Add(acceptedAimtask);
            acceptedAimtask.m_aimType = task.target_type;
            acceptedAimtask.m_aimIndex = this.m_ownerMiss.GetTargetId();
            acceptedAimtask.m_aimCurCount = 0;
            return acceptedBaseTask;
        }

        public virtual bool CanSubmit()
        {
            // Example: current 3 and aim 3 allows submitting, while current 2 does not.
            return GetTargetCurrentCount() >= GetTargetAimCount();
        }

        public virtual void SetMissionObjEffect()
        {

        }

        public virtual void ifNeedUpdateNpcSymbol()
        {
        }

        public virtual MissionStateType CheckMissState()
        {
            // The mission's own submit check decides between Doing and Done, so this never returns
            // NotAccepted.
            if (!m_ownerMiss.CanMissSubmit())
                return MissionStateType.Doing;
            else
                return MissionStateType.Done;
        }

        public abstract int GetTargetId();

        public virtual int GetTargetAimCount()
        {
            TaskNew task = this.m_ownerMiss.GetTaskNewInfo();
            // int.Parse throws if slot 1 does not hold an integer.
            return int.Parse(task.m_lstTargetPara[aimCountIndex]);
        }

        public virtual int GetTargetCurrentCount()
        {
            return m_ownerMiss.MissProgress.m_taskProcess[currentCountIndex].m_aimCurCount;//假设只有一个目标
        }

        /// <summary>
        /// Returns the same value as the default GetTargetCurrentCount, but it is not virtual, so
        /// subclass count overrides do not affect it.
        /// </summary>
        public int GettaskProcess()
        {
            return m_ownerMiss.MissProgress.m_taskProcess[currentCountIndex].m_aimCurCount;//假设只有一个目标
        }

    }
}

/*
 * Plans 2D paths for a scene over a binary cell grid, with an optional waypoint graph for long
 * trips, and pools the point lists those paths are returned in. Initialize must run first;
 * SetPathData or LoadPathData then builds the PathWorld and PathPlanner that every query uses, and
 * LoadWayPointData adds a second A* planner over the scene's waypoints. GetPath either plans
 * straight on the grid or joins three legs: grid to the nearest waypoint, waypoint to waypoint,
 * and grid to the goal. SmoothPath then drops points that have clear line of sight into a list
 * from Path2dPool. Dynamic blockers sit in a dictionary keyed by instance id.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using SimpleAI.Navigation;
using SimpleAI.Planning;
using MapElement;

namespace PelroTo
{
    public class Navigator
    {
        /// <summary>
        /// Used twice: as the second Awake argument of the grid planner, and as the largest
        /// estimated cell area for which GetPathNoWayPoint runs the pre-search pass.
        /// </summary>
        public const int PreSearchSize = 400;
        /// <summary>
        /// Cells with a grid weight above this are treated as obstacles during smoothing, so
        /// smoothed segments keep away from heavy cells.
        /// </summary>
        public const int AvoidWeight = 4;
        /// <summary>
        /// Manhattan distance from the goal within which heavy cells are not treated as obstacles
        /// during smoothing, so the last segment can still reach the goal.
        /// </summary>
        public const int AvoidWeightDis = 2;
        /// <summary>
        /// Cap on how many points SmoothPath looks ahead from one anchor; int.MaxValue puts no
        /// practical limit on it.
        /// </summary>
        public const int MaxLinkStep = int.MaxValue;
        /// <summary>
        /// Combined mask of three named layers; the path variant below leaves out TerrainObj.
        /// </summary>
        public static readonly int TerrainLayerMask = Common.UnityUtils.GetLayerMask("Terrain", "TerrainObj","TerrainMesh");
        public static readonly int TerrainPathLayerMask = Common.UnityUtils.GetLayerMask("Terrain", "TerrainMesh");

        PathGridComponent m_pathGridComponent = null;       // 寻路格数据
        PathBlockDebuger m_debugger = null;                 // 寻路调试
        PathGridData m_pathGridData = null;                 // 障碍数据
        PathWorld m_pathWorld = null;                       // 寻路世界
        PathPlanner m_pathPlannder = null;                  // 寻路算法
        BaseScene m_owner = null;                           // 场景数据

        /// <summary>
        /// Stays null unless LoadWayPointData finds usable waypoint data; GetPath checks it to
        /// decide whether waypoints are used at all.
        /// </summary>
        private AStarPlanner m_wayPointPlanner = null;
        MapElement.WayPointPlanData m_wayPointWorld = null;

        /// <summary>
        /// Scratch list of raw points reused by each query and cleared at its start; callers get
        /// the smoothed copy, never this list.
        /// </summary>
        private List<Vector2> m_pathPoints2d;

        /// <summary>
        /// Installs a no-op assert callback on the planner's static hook; Uninitialize sets that
        /// hook back to null.
        /// </summary>
        static Navigator()
        {
            // 添加断言处理回调
            AStarPlanner.delegateAssert = (bool t, string msg) => { };
        }

        /// <summary>
        /// Directory that LoadPathGridData joins with the level name to find the .bytes grid file.
        /// </summary>
        private static string OutputPathName { get { return GameFilePathDef.Navigator_OutputPathName; } }
        //--------------------------------------------

        public BaseScene scene { get { return m_owner; } }
        /// <summary>
        /// 构造
        /// </summary>
        public void Initialize(BaseScene owner)
        {
            // Must run before any load or query, since every later member reads the components and
            // the list made here.
            m_owner = owner;

            // Host object for the grid and debug components; Uninitialize destroys it through the
            // grid component's gameObject.
            GameObject navGo = new GameObject("[Navigator]");
            navGo.transform.parent = Common.Root.root;

            // 创建寻路节点数据组件
            m_pathGridComponent = navGo.AddComponent<PathGridComponent>();

            // 创建调试用的组件
            m_debugger = navGo.AddComponent<PathBlockDebuger>();
            // The debugger keeps a back-reference; OnDrawGizmos reads m_maxRadius and
            // m_showBlockInfo from it.
            m_debugger.SetOwner(this);

            m_pathPoints2d = new List<Vector2>(32);
        }
        /// <summary>
        /// 析构
        /// </summary>
        public void Uninitialize()
        {
            // The host object and scratch list are released only when the grid component exists,
            // so a second call skips this block.
            if (m_pathGridComponent != null)
            {
                GameObject.Destroy(m_pathGridComponent.gameObject);
                m_pathGridComponent = null;
                m_pathPoints2d.Clear();
                m_pathPoints2d = null;
            }

            m_pathGridData = null;
            m_pathWorld = null;
            m_wayPointWorld = null;
            m_debugger = null;
            m_owner = null;

            // Any blockers still registered are dropped without Disable being called on them.
            if (m_dynamicBlockers != null)
            {
                m_dynamicBlockers.Clear();
                m_dynamicBlockers = null;
            }

            // These hooks are static, so clearing them affects every Navigator instance.
            AStarPlanner.delegateAssert = null;
            AStarPlanner.debugAddPoint = null;
        }

        /// <summary>
        /// Read from the component, which holds the grid's value only after SetPathData has run.
        /// </summary>
        public float cellSize { get { return m_pathGridComponent.m_cellSize; } }

        /// <summary>
        /// 获得格子数据的属性
        /// </summary>
        public PathGridData GetPathGridData()
        {
            return m_pathGridData;
        }
        /// <summary>
        /// 读取格子数据
        /// </summary>
        public static PathGridDataRunTime LoadPathGridData(string levelName,string suffix = null)
        {
            // Example: levelName "L1" and suffix "b" give OutputPathName + "/L1_b_PathGrid.bytes";
            // with no suffix the name is "/L1_PathGrid.bytes".
            string path =OutputPathName+ '/' + levelName;
            if (!string.IsNullOrEmpty(suffix))
            {
                path = path + "_" + suffix;
            }
            path += "_PathGrid" + ".bytes";

            // A missing file returns null, which SetPathData treats as failure.
            if (!System.IO.File.Exists(path))
            {
                return null;
            }

            PathGridDataRunTime data = new PathGridDataRunTime();
            FileStream fs = null;
            try
            {
                fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                BinaryReader reader = new BinaryReader(fs);
                // A false result from Load falls through to the final null return, as does an
                // IOException caught below.
                if (data.Load(reader))
                {
                    return data;
                }
            }
            catch(System.IO.IOException)
            {
            }
            finally
            {
                // Closing the stream here also covers the early return of loaded data.
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return null;
        }

        /// <summary>
        /// Binds the given grid data; null returns false and leaves all current state unchanged.
        /// </summary>
        public bool SetPathData(PathGridData data)
        {
            // 读取障碍数据和寻路节点数据文件
            bool isSuccess = false;
            if (data != null)
            {
                // 初始化
                m_pathGridData = data;

                // 初始化格子位置和朝向
                Transform tran = m_pathGridComponent.transform;
                // Puts the grid component at the grid origin with no rotation or scale, so its
                // world space matches the data's coordinates.
                tran.position = m_pathGridData.position;
                tran.rotation = Quaternion.identity;
                tran.localScale = Vector3.one;        // 初始化缩放

                // Holds the same data object, so later SetBlock or blocker changes to the data
                // reach the planner too.
                m_pathWorld = new PathWorld(data);
                m_pathWorld.Awake();

                // 初始化格子数据的数量和长宽
                m_pathGridComponent.m_debugShow = false;
                m_pathGridComponent.m_numberOfRows = m_pathGridData.numberOfRows;
                m_pathGridComponent.m_numberOfColumns = m_pathGridData.numberOfColumns;
                // One planner node per cell: for example 100 rows by 200 columns gives 20000
                // nodes.
                int maxNode = m_pathGridData.numberOfRows * m_pathGridData.numberOfColumns;
                m_pathGridComponent.m_cellSize = m_pathGridData.cellSize;
                // Rebuilds the component's own grid from the same origin, size and cell size as
                // the data.
                m_pathGridComponent.PathGrid.Awake(m_pathGridData.position, m_pathGridComponent.m_numberOfRows, m_pathGridComponent.m_numberOfColumns, m_pathGridComponent.m_cellSize, false);

                // 用于寻路的AI模块
                m_pathPlannder = new PathPlanner();
                // The planner is created anew on each call and sized for this grid before being
                // tied to the new PathWorld.
                m_pathPlannder.Awake(maxNode, PreSearchSize);
                m_pathPlannder.Start(m_pathWorld);

                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// 读取寻路格子数据
        /// </summary>
        public bool LoadPathData(string levelName, string suffix = null)
        {
            // 读取障碍数据和寻路节点数据文件
            PathGridDataRunTime data = LoadPathGridData(levelName, suffix);
            return SetPathData(data);
        }

        /// <summary>
        /// Looks for a "[WayPoint]" child under the scene objects root and always returns true,
        /// even when no waypoint planner is built.
        /// </summary>
        public bool LoadWayPointData()
        {
            Transform levelNavInfo = m_owner.sceneObjectsRoot.FindChild("[WayPoint]");
            if (levelNavInfo != null)
            {
                m_wayPointWorld = levelNavInfo.GetComponent<WayPointPlanData>();
            }
            // A planner is built only when waypoint data exists, has points, and allows at least
            // one neighbour per point.
            if (m_wayPointWorld != null && m_wayPointWorld.m_pointInfo != null && m_wayPointWorld.m_maxNeighborNumber > 0)
            {
                m_wayPointPlanner = new AStarPlanner();
                // One node more than the number of waypoints; for 50 waypoints the planner is
                // sized for 51.
                int maxNode = m_wayPointWorld.m_pointInfo.Length + 1;
                m_wayPointPlanner.Awake(maxNode);
                m_wayPointPlanner.Start(m_wayPointWorld);
            }

            return true;
        }



        /// <summary>
        /// 检查是否在死角中
        /// </summary>
        public bool IsInDeadZone(Vector2 position, int minArea, bool skipRoot)
        {
            // Turns the position into a cell index and forwards the dead-zone test to PathWorld.
            int cellIndex = m_pathWorld.GetCellIndex(ref position);
            return m_pathWorld.IsInDeadZone(cellIndex, minArea, skipRoot);
        }

        /// <summary>
        /// 检查是否被遮挡
        /// </summary>
        public bool IsBlocked(Vector2 position)
        {
            // Tests the single cell that contains the position.
            int cellIndex = m_pathWorld.GetCellIndex(ref position);
            if (m_pathWorld.IsBlocked(cellIndex))
                return true;
            return false;
        }
        public bool IsBlocked(Vector3 position)
        {
            int cellIndex = m_pathWorld.GetCellIndex(ref position);
            if (m_pathWorld.IsBlocked(cellIndex))
                return true;
            return false;
        }
        /// <summary>
        /// The ref overloads only pass a copy on to the value versions.
        /// </summary>
        public bool IsBlocked(ref Vector2 position) { return IsBlocked(position); }
        public bool IsBlocked(ref Vector3 position) { return IsBlocked(position); }
        public int GetCellIndex(Vector2 position) { return m_pathWorld.GetCellIndex(ref position); }
        public int GetCellIndex(Vector3 position) { return m_pathWorld.GetCellIndex(ref position); }
        public int GetCellIndex(ref Vector2 position) { return m_pathWorld.GetCellIndex(ref position); }
        public int GetCellIndex(ref Vector3 position) { return m_pathWorld.GetCellIndex(ref position); }

        /// <summary>
        /// 查询高度
        /// </summary>
        public float GetHeight(Vector3 point)
        {
            // Height comes from the grid data, not from a physics raycast.
            return m_pathGridData.GetHeight(ref point);
        }


        public float GetHeight(Vector2 point)
        {
            // The 2D y becomes world z; the seed height is heightRangeLimit.x, the lower end of
            // the grid's height range.
            Vector3 p = new Vector3((point.x), m_pathGridData.heightRangeLimit.x, (point.y));
            return m_pathGridData.GetHeight(ref p);
        }


        /// <summary>
        /// Returns true when the segment hits a blocked cell, with the hit point in hit.
        /// </summary>
        public bool Raycast2d(Vector2 start, Vector2 end, out Vector2 hit)
        {
            return m_pathGridData.Raycast2d(start, end, out hit);
        }
        /// <summary>
        /// Like Raycast2d, but the callback gets (x, z, isBlocked) for each cell and decides
        /// whether that cell stops the ray.
        /// </summary>
        public bool RaycastEx2d(Vector2 start, Vector2 end, out Vector2 hit, Func<int, int, bool, bool> func)
        {
            return m_pathGridData.RaycastEx2d(start, end, out hit, func);
        }


        /// <summary>
        /// 查询直线障碍信息
        /// </summary>
        public bool CanGoDirect(Vector2 startPos, Vector2 endPos)
        {
            // True means no hit along the straight segment.
            Vector2 hit;
            return !m_pathGridData.Raycast2d(startPos, endPos, out hit);
        }
        public bool CanGoDirect(Vector3 aStartPos, Vector3 aEndPos)
        {
            Vector2 hit;
            // Drops the y coordinate and tests on the XZ plane.
            return !m_pathGridData.Raycast2d(new Vector2(aStartPos.x, aStartPos.z),
                new Vector2(aEndPos.x, aEndPos.z), out hit);
        }


        /// <summary>
        /// Greedy line-of-sight smoothing: from the anchor input[oldI] it moves forward while the
        /// segment stays clear, and emits the farthest reachable point. Example with p0..p4: p1 is
        /// taken without a test, p0 to p2 is clear, p0 to p3 hits, so p2 is emitted and the next
        /// anchor is p2. An input with fewer than two points gives an empty list.
        /// </summary>
        List<Vector2> SmoothPath(List<Vector2> input,Vector2 endPosition)
        {
            var grid = m_pathWorld;

            // Static state read by the shared delegate, so it must be set before any raycast in
            // this call.
            block_avoider.grid = grid;
            block_avoider.endPosition = endPosition;
            var func = block_avoider.f;

            try
            {
                // Capacity is half the input, rounded up to a power of two: 11 points give 5, then
                // 8. One point gives 0, which ends in a pool with list length 10.
                var result = Path2dPool.sharedInstance.Allocate(input.Count >> 1);
                int npathNode = input.Count;
                if (npathNode > 1)
                {
                    result.Add(input[0]);
                    int m = 0;
                    int nResultPos = -1;
                    int i = m;
                    while (i < npathNode - 1)
                    {
                        Vector2 a = input[i];
                        int j = i + 1;
                        int oldI = i;
                        for (int n = 0; j < npathNode && n < MaxLinkStep; ++n, ++j)
                        {
                            Vector2 b = input[j];

                            Vector2 h;
                            // The next point after the anchor is always accepted without a
                            // raycast, so each outer pass moves forward at least one point and the
                            // loop ends.
                            if (j - oldI > 1 && RaycastEx2d(a, b, out h, func))
                            {
                                break;
                            }
                            nResultPos = j;
                            i = j;
                        }
                        // The ray always starts at input[oldI], while i tracks the last clear
                        // point, which becomes the next anchor.
                        result.Add(input[nResultPos]);
                    }
                }

                return result;
            }
            finally
            {
                // Cleared in finally so the static delegate does not keep a grid reference after
                // the call, even if it throws.
                block_avoider.grid = null;
            }
        }

        /// <summary>
        /// Static holder so the raycast callback is one cached delegate; its fields are set per
        /// call by SmoothPath.
        /// </summary>
        private static class block_avoider
        {
            internal static Vector2 endPosition = Vector2.zero;
            internal static PathWorld grid = null;

            internal static Func<int, int, bool, bool> f = (int x, int z, bool isblock) =>
            {
                // Because && binds before ||, a cell stops the ray if it is blocked, or if it lies
                // more than 2 from the goal and has weight above 4. Goal (10,10): cell (11,10) is
                // 1 away, so its weight is ignored; cell (13,10) is 3 away and stops the ray if
                // its weight is 5.
                bool end = MathLib.FastAbs(endPosition.x - x) + MathLib.FastAbs(endPosition.y - z) > AvoidWeightDis;
                return isblock || end && grid.GetWeight_Unsafe(x, z) > AvoidWeight;
            };
        }





        /// <summary>
        /// 得到一条避障路径
        /// 不经过路点寻路
        /// </summary>
        /// <param name="startPosition"></param>
        /// <param name="endPosition"></param>
        /// <returns></returns>
        public List<Vector2> GetPathNoWayPoint(Vector2 startPosition, Vector2 endPosition)
        {
            // Plans straight on the grid. Both ends must be in unblocked cells, or null is
            // returned before any planning.
            var grid = m_pathWorld;

            m_pathPoints2d.Clear();
            var startNodeIndex = grid.GetPathNodeIndex(startPosition);
            if (grid.IsBlocked(startNodeIndex))
                return null;
            var endNodeIndex = grid.GetPathNodeIndex(endPosition);
            if (grid.IsBlocked(endNodeIndex))
                return null;

            float dx = MathLib.FastAbs(startPosition.x - endPosition.x);
            float dy = MathLib.FastAbs(startPosition.y - endPosition.y);
            
            // Each axis is measured in cells plus one, so the estimate counts both end cells.
            float cellDX = dx * grid.InvCellSize + 1;
            float cellDY = dy * grid.InvCellSize + 1;
            

            // Example: dx 3, dy 2 and cell size 0.5 give 7 by 5, so the area 35 is within
            // PreSearchSize and the pre-search runs.
            float cellArea = cellDX * cellDY;
            
            
            

            bool ok = false;
            if (cellArea <= PreSearchSize)
            {
                // 预搜索小范围寻路，避免出现dead node探测不全
                m_pathPlannder.StartANewPlan(startNodeIndex, endNodeIndex, true);
                // 完整规划
                while (!m_pathPlannder.HasPlanCompleted())
                {
                    m_pathPlannder.Update(50);
                }

                ok = m_pathPlannder.HasPlanSucceeded();
                if (!ok)
                {
                    // If the bounded pass failed with search nodes still available, the goal is
                    // treated as unreachable and null is returned without the full pass.
                    if (m_pathPlannder.GetAvailableSearchNodeCount() != 0)
                    {
                        // 确认在预搜索中探测到所有开放节点，证明是dead node无法寻路, 可以直接返回找路失败
                        return null;
                    }
                }
            }

            // Runs when the pre-search was skipped for a large area or failed with no search nodes
            // left; the flag false selects the other plan mode.
            if (!ok)
            {
                // 如果不支持A*寻路, 需要降级再进行搜索
                // 完整规划
                m_pathPlannder.StartANewPlan(startNodeIndex, endNodeIndex, false);
                while (!m_pathPlannder.HasPlanCompleted())
                {
                    m_pathPlannder.Update(50);
                }
            }
            ok = m_pathPlannder.HasPlanSucceeded();
            // Builds the point list only when the planner produced a solution.
            if (m_pathPlannder.Solution.Count > 0)
            {
                // 有找到路径
                Vector2 oldPos = startPosition;

                // 因为起点和终点可能不在一个格子中, 为了避免路线处漏掉
                // 2014-11-19 首位固定为起点
                m_pathPoints2d.Add(startPosition);

                var route = m_pathPlannder.Solution;
                // The solution is read from last entry to first, so points follow on from
                // startPosition.
                for (int it = route.Count - 1; it >= 0; it--)
                {
                    Vector2 pos = MathLib.ToVector2_XOZ(grid.GetPathNodePos(route[it].Index));
                    var delta = pos - oldPos;
                    // Points within about 0.003 of the previous kept point, squared distance
                    // 0.00001, are skipped so duplicates do not reach SmoothPath.
                    if (delta.sqrMagnitude > 0.00001f)
                    {
                        m_pathPoints2d.Add(pos);
                        oldPos = pos;
                    }
                }
                //添加起点和终点可能不在一个格子中, 为了避免路线处漏掉判断
                //终点与起始点不同
                if ((endPosition - oldPos).sqrMagnitude > 0.00001f)
                {
                    m_pathPoints2d.Add(endPosition);
                }

                List<Vector2> result = SmoothPath(m_pathPoints2d, endPosition);

                // Fewer than two smoothed points gives null.
                if (result.Count >= 2)
                {
                    // 计算出了路径
                    return result;
                }
            }
            // 没有计算出路径
            return null;
        }


        /// <summary>
        /// Grid extent in world units, columns by rows times cell size: 200 columns of 0.5 give
        /// 100. It is zero before data is set.
        /// </summary>
        public Vector2 Get2DSize()
        {
            Vector2 size = new Vector2(0, 0);
            if (m_pathGridData != null)
            {
                size.x = m_pathGridData.numberOfColumns * m_pathGridData.cellSize;
                size.y = m_pathGridData.numberOfRows * m_pathGridData.cellSize;
            }
            return size;
        }

        //------------------------ 动态障碍接口

        public void SetBlock(int column, int row, bool block = true)
        {
            // Writes the grid data directly, with column before row; it does not go through the
            // blocker dictionary.
            m_pathGridData.SetBlock(column, row, block);
        }

        /// <summary>
        /// Makes the blocker with this id apply its cells to the grid again; false when the id is
        /// unknown.
        /// </summary>
        public bool ResetBlockerInitStatus(int id)
        {
            PathBlocker po = null;
            if (m_dynamicBlockers.TryGetValue(id, out po))
            {
                po.UpdatePathGridInfo();
                return true;
            }
            return false;
        }

        /// <summary>
        /// On removal the blocker is disabled and the caller's id set to 0. True means the id was
        /// found.
        /// </summary>
        public bool RemoveBlocker(ref int id)
        {
            PathBlocker po = null;
            if (m_dynamicBlockers.TryGetValue(id, out po))
            {
                if (m_dynamicBlockers.Remove(id))
                {
                    po.Disable();
                    id = 0;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// False when there is no dictionary, no such id, or the blocker's own Enable returns
        /// false.
        /// </summary>
        public bool EnableBlocker(int id)
        {
            PathBlocker po = null;
            return m_dynamicBlockers!=null && m_dynamicBlockers.TryGetValue(id, out po) && po.Enable();
        }

        public bool DisableBlocker(int id)
        {
            PathBlocker po = null;
            return m_dynamicBlockers != null && m_dynamicBlockers.TryGetValue(id, out po) && po.Disable();
        }

        /// <summary>
        /// The blocker is created first, then stored under its instId. If that id is already in
        /// use, 0 is returned and the new blocker is not stored.
        /// </summary>
        public int AddCircleBlocker(ref Vector2 center, float radius, int instId = 0)
        {
            var p = PathBlocker.CreateCircle(m_pathGridData, ref center, radius, instId);
            if (!m_dynamicBlockers.ContainsKey(p.instId))
            {                
                m_dynamicBlockers.Add(p.instId, p);
                return p.instId;
            }
            return 0;
        }

        /// <summary>
        /// Same registration rule as AddCircleBlocker, for an axis-aligned box.
        /// </summary>
        public int AddAABBBlocker(ref Vector2 center, ref Vector2 size, int instId = 0)
        {
            var p = PathBlocker.CreateAABB(m_pathGridData, ref center, ref size, instId);
            if (!m_dynamicBlockers.ContainsKey(p.instId))
            {
                m_dynamicBlockers.Add(p.instId, p);
                return p.instId;
            }
            return 0;
        }

        /// <summary>
        /// Same registration rule, for a box turned to dir.
        /// </summary>
        public int AddOBBBlocker(ref Vector2 center, ref Vector2 size, ref Vector2 dir, int instId = 0)
        {
            var p = PathBlocker.CreateOBB(m_pathGridData, ref center, ref size, ref dir, instId);
            if (!m_dynamicBlockers.ContainsKey(p.instId))
            {
                m_dynamicBlockers.Add(p.instId, p);
                return p.instId;
            }
            return 0;
        }

        // 动态障碍信息
        Dictionary<int, PathBlocker> m_dynamicBlockers = new Dictionary<int, PathBlocker>();

        /// <summary>
        /// 绘出格子图
        /// </summary>
        public void OnDrawGizmos()
        {
            // Draws each blocked cell as a red box at terrain height, optionally limited to cells
            // near the local player.
            if (m_pathGridData != null)
            {
                Vector3 org = m_pathGridData.position;
                float size = m_pathGridData.cellSize;
                float half = m_pathGridData.cellSize * 0.5f;
                // DrawCube takes full size, so each box is half a cell wide and a twentieth of a
                // cell tall.
                Vector3 cellSize = new Vector3(half, half / 10, half);
                Entity player = m_owner.GetLocalPlayer();
                Vector2 playerCenter = new Vector2(float.MaxValue, float.MaxValue);
                if (player != null && player.transform != null)
                {
                    playerCenter = player.position2d;
                }

                // A radius of zero or less removes the limit; otherwise it is squared to compare
                // with squared distances, so 10 becomes 100.
                float maxoffsetSq = m_debugger.m_maxRadius;
                if (maxoffsetSq <= 0)
                {
                    maxoffsetSq = float.MaxValue;
                }
                else
                {
                    maxoffsetSq = maxoffsetSq * maxoffsetSq;
                }


                // 显示障碍数据
                if (m_debugger.m_showBlockInfo)
                {
                    // 根据玩家位置，过滤掉远处的格子
                    Vector2 blockerPoint = Vector2.zero;
                    UnityEngine.Gizmos.color = Color.red;
                    PathWorld grid = m_pathWorld;
                    for (int nRow = 0; nRow < m_pathGridData.numberOfRows; ++nRow)
                    {
                        for (int nColumn = 0; nColumn < m_pathGridData.numberOfColumns; ++nColumn)
                        {
                            bool isBlock = grid.IsBlocked(nColumn, nRow); 
                            float terrainHeight = m_pathGridData.GetHeight_unsafe(nColumn, nRow);
                            if (isBlock)
                            {
                                // 创建一个已经建立好的格子
                                blockerPoint.x = org.x + nColumn * size + half;
                                // Cell centre from the grid origin: with origin x 0 and size 1,
                                // column 3 gives 3.5.
                                blockerPoint.y = org.z + nRow * size + half;
                                if (MathLib.GetDistanceSq(blockerPoint, playerCenter) < maxoffsetSq)
                                {
                                    // 申请几何图形
                                    UnityEngine.Gizmos.DrawCube(new Vector3(blockerPoint.x, terrainHeight, blockerPoint.y), cellSize);
                                }
                                continue;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uses waypoints only when a waypoint planner exists and the trip is long enough;
        /// otherwise it plans straight on the grid.
        /// </summary>
        public List<Vector2> GetPath(Vector2 startPosition, Vector2 endPosition)
        {
            if (m_wayPointPlanner == null)
            {
                return GetPathNoWayPoint(startPosition, endPosition);
            }
            
            // 如果起始点距离小于一定范围，不走路点，直接规划寻路
            if (MathLib.GetDistanceSq(startPosition, endPosition) < 600f)
            {
                return GetPathNoWayPoint(startPosition, endPosition);
            }

            // 理想状态是开始节点和结束节点都在路点上，如果不在则查找最近路点，再衔接精细的A*
            m_pathPoints2d.Clear();
            var startNodeIndex = m_pathWorld.GetPathNodeIndex(startPosition);
            if (m_pathWorld.IsBlocked(startNodeIndex))
                return null;
            var endNodeIndex = m_pathWorld.GetPathNodeIndex(endPosition);
            if (m_pathWorld.IsBlocked(endNodeIndex))
                return null;

            // 取得最近路点
            int startWayPointIndex = m_wayPointWorld.GetNearestIndexBypos(ref startPosition);
            int endWayPointIndex = m_wayPointWorld.GetNearestIndexBypos(ref endPosition);
            if (startWayPointIndex == -1 ||  endWayPointIndex == -1)
            {
                return null;
            }
            
            // 获取到网格点
            int startWayPointGridIndex = m_pathWorld.GetPathNodeIndex(m_wayPointWorld.m_pointInfo[startWayPointIndex].pos);
            if (m_pathWorld.IsBlocked(startWayPointGridIndex))
                return null;
            int endWayPointGridIndex = m_pathWorld.GetPathNodeIndex(m_wayPointWorld.m_pointInfo[endWayPointIndex].pos);

            // 如果寻路这里判定失败，说明路点布置的有问题

            if (m_pathWorld.IsBlocked(endWayPointGridIndex))
                return null;

            // The list starts with the exact start point, and the legs below append after it.
            m_pathPoints2d.Add(startPosition);

            // The first leg runs from the start cell to the start waypoint's cell; unlike
            // GetPathNoWayPoint, it appends node centres without removing duplicates.
            if (!GetGridPath(startNodeIndex, startWayPointGridIndex, m_pathPoints2d))
            {
                return null;
            }
            // 1 means waypoint planning failed. 0 means every waypoint was appended and a grid leg
            // to the end is still needed. 2 means appending stopped at a waypoint with no direct
            // line, and a grid leg runs from the last appended point to the end.
            int lRet = GetWayPointPath(startWayPointIndex, endWayPointIndex, m_pathPoints2d);
            if (lRet == 1)
            {
                return null;
            }
            //2为 新添加的路点无法直接走过去，从最后的点衔接A*到终点
            if (lRet == 0)
            {
                // All waypoints were appended, so the last grid leg starts at the end waypoint's
                // cell.
                if (!GetGridPath(endWayPointGridIndex, endNodeIndex, m_pathPoints2d))
                {
                    return null;
                }
            }
            else if (lRet == 2)
            {
                // Appending stopped early, so the grid leg starts from the cell of the last point
                // that was added.
                int lastGridIndex = m_pathWorld.GetPathNodeIndex(m_pathPoints2d[m_pathPoints2d.Count - 1]);
                if (!GetGridPath(lastGridIndex, endNodeIndex, m_pathPoints2d))
                {
                    return null;
                }
            }

            // All legs are smoothed together against the exact goal.
            List<Vector2> result = SmoothPath(m_pathPoints2d, endPosition);

            if (result.Count >= 2)
            {
                // 计算出了路径
                return result;
            }

            //返回
            return null;
        }

        /// <summary>
        /// Runs a full grid plan with an update budget of 100 per loop. On success it appends the
        /// solution's cell centres as XZ points in reverse order; on failure it appends nothing.
        /// </summary>
        public bool GetGridPath(int startIndex, int endIndex, List<Vector2> pathPosition)
        {
            m_pathPlannder.StartANewPlan(startIndex, endIndex, false);
            while (!m_pathPlannder.HasPlanCompleted())
            {
                m_pathPlannder.Update(100);
            }
            if (!m_pathPlannder.HasPlanSucceeded())
            {
                return false;
            }

            var route = m_pathPlannder.Solution;
            for (int it = route.Count - 1; it >= 0; it--)
            {
                var pos = m_pathWorld.GetPathNodePos(route[it].Index);
                pathPosition.Add(new Vector2(pos.x,pos.z));
            }

            return true;
        }


        /// <summary>
        /// 填充两个路点路径
        /// 路点加入路径
        /// 为避免原来的存在路点重复，使用时需要先判定下
        /// </summary>
        public int GetWayPointPath(int startIndex, int endIndex, List<Vector2> pathPosition)
        {
            // Both waypoints must be connected; an isolated one is logged and gives 1.
            if (m_wayPointWorld.IsNodeBlocked(startIndex))
            {
                Common.ULogFile.sharedInstance.LogError("路点ID=：{0}是孤立路点", startIndex.ToString());
                return 1;
            }
            if (m_wayPointWorld.IsNodeBlocked(endIndex))
            {
                Common.ULogFile.sharedInstance.LogError("路点ID=：{0}是孤立路点", endIndex.ToString());
                return 1;
            }
            m_wayPointPlanner.StartANewPlan(startIndex, endIndex, false);
            while (!m_wayPointPlanner.HasPlanCompleted())
            {
                m_wayPointPlanner.Update(100);
            }
            if (!m_wayPointPlanner.HasPlanSucceeded())
            {//没找到路点路径的话，也删除前面规划的路点
                Common.ULogFile.sharedInstance.LogError("路点编辑有问题, 起始路点和终点路点不连通！！！");
                return 1;
            }

            // 3.记录路点路径
            Vector2 pos = Vector2.zero;
            // Needs at least one point already in pathPosition, since each waypoint is tested
            // against the last point added before it is appended.
            for (int it = m_wayPointPlanner.Solution.Count - 1; it >= 0; it--)
            {
                Vector3 wayPointPos = m_wayPointWorld.m_pointInfo[m_wayPointPlanner.Solution[it].Index].pos;
                pos.x = wayPointPos.x;
                pos.y = wayPointPos.z;
                // A blocked line ends the walk with 2; waypoints already appended stay in the
                // list.
                if (!CanGoDirect(pos, pathPosition[pathPosition.Count - 1]))
                {//新添加的路径点无法直接走过去，后面再单独进行A*
                    return 2;
                }
                pathPosition.Add(pos);
            }
            // 4.返回成功
            return 0;
        }
    }

    /// <summary>
    /// Free list of point lists that share one capacity. Allocate takes from the end, and Free
    /// returns a list only when its capacity still matches.
    /// </summary>
    public class Path2dSubPool
    {
        /// <summary>
        /// List length used when the constructor gets zero or less.
        /// </summary>
        const int DefaultMaxPathLenNum = 10;
        /// <summary>
        /// Capacity of the free list, not a count of lists; allocatedCount subtracts the free count
        /// from it.
        /// </summary>
        int m_maxPathNum;
        int m_pathLength;
        bool m_extendAble = false;

        /// <summary>
        /// Number of lists made at construction; TrimExcess cuts the free list back to this.
        /// </summary>
        int m_initMaxPathNum;

        // 引用阵列
        List<List<Vector2>> m_freeBlocks;

        public delegate void SweepAction();
        /// <summary>
        /// 设置清理代理
        /// </summary>
        public SweepAction sweeper { get; set; }

        public Path2dSubPool(int pathLength, int maxNum, bool extendAble)
        {
            if (pathLength <= 0)
            {
                pathLength = DefaultMaxPathLenNum;
            }

            m_freeBlocks = new List<List<Vector2>>(maxNum);
            // The free list's capacity equals maxNum here, so the loop below fills it with exactly
            // maxNum lists.
            m_maxPathNum = m_freeBlocks.Capacity;
            m_initMaxPathNum = m_maxPathNum;
            m_extendAble = extendAble;
            m_pathLength = pathLength;
            for (int i = 0; i < m_maxPathNum; i++)
            {
                m_freeBlocks.Add(new List<Vector2>(m_pathLength));
            }
        }

        public bool extendAble
        {
            get
            {
                return m_extendAble;
            }
            set
            {
                m_extendAble = value;
            }
        }

        /// <summary>
        /// 尽速减小维护数据的内存
        /// <para>调用此方法后 Pool允许的最大值会自动缩减 对象池中的元素数量也会缩减</para>
        /// </summary>
        public void TrimExcess()
        {
            // Drops free lists beyond the initial number, then releases the spare backing array.
            if (m_freeBlocks.Count > m_initMaxPathNum)            
            {
                // 尽速减小的时候 存储队列应该尽量等于初始化时的长度
                m_freeBlocks.RemoveRange(m_initMaxPathNum, m_freeBlocks.Count - m_initMaxPathNum);
                m_freeBlocks.TrimExcess();
            }
        }

        /// <summary>
        /// A custom sweeper, if set, replaces the default trim.
        /// </summary>
        public void Sweep()
        {
            if (sweeper == null)
            {
                TrimExcess();
            }
            else
            {
                sweeper();
            }
        }

        /// <summary>
        /// 清楚内容块
        /// </summary>
        public void Clear()
        {
            // Drops all free lists but keeps the backing array; DeepClear below also releases it.
            m_freeBlocks.Clear();
        }

        public void DeepClear()
        {
            m_freeBlocks.Clear();
            m_freeBlocks.TrimExcess();
        }


        /// <summary>
        /// 真实上限 (计算已经申请的数量)
        /// </summary>
        public int allocatedCount
        {
            get { return m_maxPathNum - m_freeBlocks.Count; }
        }

        /// <summary>
        /// 池子DL法 空闲的规定列表的数量
        /// </summary>
        public int freeCount
        {
            get { return m_freeBlocks.Count; }
        }

        /// <summary>
        /// 申请一段内容
        /// </summary>
        public List<Vector2> Allocate()
        {
            // An empty pool makes one new list when extendable; otherwise Allocate returns null.
            if (m_freeBlocks.Count == 0)
            {
                if (m_extendAble)
                {
                    m_freeBlocks.Add(new List<Vector2>(m_pathLength));
                    // The free list's capacity becomes the new maximum, and it may be larger than
                    // the number of lists made so far.
                    m_maxPathNum = m_freeBlocks.Capacity;
                }
                else
                {
                    return null;
                }
            }

            int idx = m_freeBlocks.Count - 1;
            var pf = m_freeBlocks[idx];
            m_freeBlocks.RemoveAt(idx);
            return pf;
        }

        /// <summary>
        /// 释放申请的一段区域
        /// </summary>
        public void Free(ref List<Vector2> p)
        {
            // A list whose capacity no longer matches is neither cleared nor pooled.
            if (p.Capacity == m_pathLength)
            {
                p.Clear();
                m_freeBlocks.Add(p);
            }
        }

        public int GetTotalSize()
        {
            // Bytes counted as list slots times path length times two floats of 4 bytes: capacity
            // 32 and length 4 give 1024.
            return m_freeBlocks.Capacity * m_pathLength * 2 * 4;
        }
    }

    /// <summary>
    /// Sorts pooled point lists into sub-pools keyed by capacity rounded up to a power of two; each
    /// sub-pool is made the first time its size is asked for.
    /// </summary>
    public class Path2dPool
    {
        private static Path2dPool m_sharedInstance = null;
        /// <summary>
        /// Built once in the static constructor and shared by every Navigator, including
        /// SmoothPath.
        /// </summary>
        public static Path2dPool sharedInstance { get { return m_sharedInstance; } }

        public class Settings
        {
            public Settings(int s, int n, bool e)
            {
                pathLength = s;
                maxPathNum = n;
                extendAble = e;
            }
            public int pathLength;
            public int maxPathNum;
            public bool extendAble;
        }

        /// <summary>
        /// Start settings for the common sizes 2 to 32: smaller lists get more pooled copies, 32 of
        /// lengths 2 and 4 down to 4 of length 32.
        /// </summary>
        private static Dictionary<int, Settings> DefaultSettings = new Dictionary<int, Settings>();
        private Dictionary<int, Path2dSubPool> m_bPool = new Dictionary<int, Path2dSubPool>();

        /// <summary>
        /// DefaultSettings is filled before the shared instance is made, so the instance can use
        /// those settings.
        /// </summary>
        static Path2dPool()
        {
            DefaultSettings.Add(2, new Settings(2, 32, true));
            DefaultSettings.Add(4, new Settings(4, 32, true));
            DefaultSettings.Add(8, new Settings(8, 8, true));
            DefaultSettings.Add(16, new Settings(16, 8, true));
            DefaultSettings.Add(32, new Settings(32, 4, true));

            m_sharedInstance = new Path2dPool();
        }

        /// <summary>
        /// 构造池子内存池资源分配器
        /// trick:根据公式分配可容纳数量的最小书
        /// </summary>
        private Path2dSubPool CreateAllocator(int size)
        {
            // 正规化到块
            size = AlignToBlock(size);
            Settings setting = null;
            if (DefaultSettings.TryGetValue(size, out setting))
            {
                // 如果是已定义的标准大小 根据预先设定的初始化
                return new Path2dSubPool(setting.pathLength, setting.maxPathNum, setting.extendAble);
            }

            // 否则根据默认值初始化
            return new Path2dSubPool(size, 8, true);
        }

        /// <summary>
        /// 对齐到块
        /// </summary>
        public static int AlignToBlock(int capacity)
        {
            // Zero and exact powers of two pass through unchanged; 5 becomes 8 and 8 stays 8.
            if ((capacity & (capacity - 1)) != 0)
            {
                capacity = NextPowerOf2(capacity);
            }
            return capacity;
        }

        /// <summary>
        /// 返回指定数的下一个2的幂
        /// </summary>
        public static int NextPowerOf2(int value)
        {
            // Doubles from 1 until it reaches value, so any value of 1 or less returns 1.
            int val = 1;

            while (val < value)
            {
                val <<= 1;
            }

            return val;
        }

        /// <summary>
        /// 申请指定路径点容积的内存空间
        /// </summary>
        public List<Vector2> Allocate(int capacity)
        {
            // Requests are rounded up, so a request for 5 points gets a list from the 8-point
            // sub-pool.
            capacity = AlignToBlock(capacity);
            Path2dSubPool allocator = null;

            if (!m_bPool.TryGetValue(capacity, out allocator))
            {                
                allocator = CreateAllocator(capacity);
                m_bPool.Add(capacity, allocator);
            }

            // May return null when that sub-pool is empty and not extendable.
            var p = allocator.Allocate();
            return p;
        }

        /// <summary>
        /// 释放指定路径点容积的内存空间
        /// </summary>
        public void Free(ref List<Vector2> p)
        {
            if (p != null)
            {
                Path2dSubPool allocator = null;
                // The sub-pool is found by the list's current capacity. A list that grew beyond
                // its size, or has an unpooled capacity, is simply dropped.
                if (m_bPool.TryGetValue(p.Capacity, out allocator))
                {
                    allocator.Free(ref p);
                }
                // The caller's reference is always cleared, whether the list was pooled or not.
                p = null;
            }
        }

        /// <summary>
        /// Returns null when no sub-pool exists yet for the rounded capacity.
        /// </summary>
        public Path2dSubPool TryGet(int capacity)
        {
            Path2dSubPool p = null;
            capacity = AlignToBlock(capacity);
            m_bPool.TryGetValue(capacity, out p);
            return p;
        }

        public Path2dSubPool AddPool(int capacity, int maxnum, bool extendAble = true)
        {
            Path2dSubPool p = null;
            capacity = AlignToBlock(capacity);
            // An existing sub-pool is returned as it is, and the given count and extendable flag
            // are ignored.
            if (!m_bPool.TryGetValue(capacity, out p))
            {
                p = new Path2dSubPool(capacity, maxnum, extendAble);
                m_bPool.Add(capacity, p);
            }            
            return p;
        }

        public int GetTotalSize()
        {
            // Total of each sub-pool's byte estimate.
            int total = 0;
            foreach (var a in m_bPool)
            {
                total += a.Value.GetTotalSize();
            }
            return total;
        }

        public void Sweep()
        {
            // Each sub-pool runs its own sweeper or its default trim.
            foreach (var a in m_bPool)
            {
                a.Value.Sweep();
            }
        }
    }
}

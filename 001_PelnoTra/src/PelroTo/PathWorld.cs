/*
 * Adapts a loaded path grid to the path planner. It extends the grid base with the data's origin,
 * size and cell size, and answers planner queries about neighbours, blocking, costs, weights and
 * height by turning cell indices into column and row and reading the grid data. Cells outside the
 * grid count as blocked and get the maximum weight. Neighbours are the four cells left, top, right
 * and bottom, found by stepping one cell size from a cell centre and mapping the point back to an
 * index. Awake must run before any query so that the base grid has its dimensions.
 */
using UnityEngine;
using SimpleAI;
using SimpleAI.Navigation;

namespace PelroTo
{
    public class PathWorld : Grid, IPlanningWorld, IPathTerrain
    {
        /// <summary>
        /// Turns a 0–255 cell weight into heuristic cost, so a weight of 255 adds 6120.
        /// </summary>
        private const float WeightScale = 24.0f;

        private PathGridData m_gridData = null;
        /// <summary>
        /// Squared so it can be compared directly with the squared distances the cost functions
        /// compute.
        /// </summary>
        private float m_weightRadiusSq;

        public PathWorld(PathGridData data)
        {
            m_gridData = data;
            // data must not be null; its weightRadius is read here.
            m_weightRadiusSq = data.weightRadius * data.weightRadius;
        }

        public float weightRadiusSq { get { return m_weightRadiusSq; } }

        #region extend SimpleAI.Grid

        // Use this for initialization
        public void Awake()
        {
            // Sets up the base grid from the loaded data; every index, bounds and position helper
            // used below depends on this.
            base.Awake(m_gridData.position, m_gridData.numberOfRows, m_gridData.numberOfColumns,
                 m_gridData.cellSize, false);
        }

        #endregion # extend SimpleAI.Grid


        #region implement interface IPlanningWorld

        public bool HasHeightMap()
        {
            return true;
        }

        public int GetMaxNeighborNumber()
        {
            // Matches kNumNeighbors; GetNeighbors always fills this many entries.
            return 4;
        }

        public eNeighborDirection GetNeighborDirection(int index, int neighborIndex)
        {
            // Linear search over the four directions; kNoNeighbor is returned when neighborIndex
            // is not adjacent to index.
            for (int i = 0; i < (int)eNeighborDirection.kNumNeighbors; ++i)
            {
                int n = GetNeighbor(index, (eNeighborDirection)i);
                if (n == neighborIndex)
                {
                    return (eNeighborDirection)i;
                }
            }
            return eNeighborDirection.kNoNeighbor;
        }

        // The caller must size neighbors to at least this.GetMaxNeighborNumber()
        public int GetNeighbors(int index, ref int[] neighbors)
        {
            // Out-of-grid directions are stored as -1, so the returned count is always 4 and
            // callers must check entries for negatives.
            for (int i = 0; i < (int)eNeighborDirection.kNumNeighbors; ++i)
            {
                neighbors[i] = GetNeighbor(index, (eNeighborDirection)i);
            }
            return (int)eNeighborDirection.kNumNeighbors;
        }

        // For array
        public int GetNumNodes()
        {
            return m_gridData.numberOfRows * m_gridData.numberOfColumns;
        }

        public byte GetWeight_Unsafe(int col, int row)
        {
            return m_gridData.GetWeightData_unsafe(col, row);
        }

        /// <summary>
        /// Out-of-grid cells weigh byte.MaxValue, the highest weight a cell can have.
        /// </summary>
        public byte GetWeight(int col, int row)
        {
            if (!IsInBounds(col, row))
            {
                return byte.MaxValue;
            }
            return m_gridData.GetWeightData_unsafe(col, row);
        }

        public byte GetWeight(int index)
        {
            int row = GetRow(index);
            int col = GetColumn(index);
            if (!IsInBounds(col, row))
            {
                return byte.MaxValue;
            }
            return m_gridData.GetWeightData_unsafe(col, row);
        }

        /// <summary>
        /// A position outside the grid counts as blocked.
        /// </summary>
        public bool IsBlocked(ref Vector3 pos)
        {
            int index = GetCellIndex(ref pos);
            bool isInBounds = IsInBounds(index);
            if (!isInBounds)
            {
                return true;
            }
            int col = GetColumn(index);
            int row = GetRow(index);
            return m_gridData.IsBlock_unsafe(col, row);
        }

        public bool IsBlocked(int index)
        {
            int row = GetRow(index);
            int col = GetColumn(index);
            if (!IsInBounds(col, row))
            {
                return true;
            }
            return m_gridData.IsBlock_unsafe(col, row);
        }

		public bool IsInDeadZone(int index, int minArea, bool skipRoot)
		{
            int row = GetRow(index);
            int col = GetColumn(index);
            if (!IsInBounds(col, row))
            {
                return true;
            }
            return m_gridData.IsInDeadZone(col, row, minArea, skipRoot);
		}

        public bool IsBlocked(int col, int row)
        {
            if (!IsInBounds(col, row))
            {
                return true;
            }
            return m_gridData.IsBlock_unsafe(col, row);
        }

        /// <summary>
        /// Squared distance on the XZ plane between the two node centres; heights play no part.
        /// </summary>
        public float GetGCost(int startIndex, int goalIndex)
        {
            Vector3 startPos = GetPathNodePos(startIndex);
            Vector3 goalPos = GetPathNodePos(goalIndex);
            float dist = MathLib.GetDistanceSq_XOZ(ref startPos, ref goalPos);
            return dist;
        }

        /// <summary>
        /// Twice the squared XZ distance, plus the start node's weight × 24 once that distance
        /// exceeds the squared weight radius. Example: squared distance 100, weightRadius 5
        /// (squared 25) and start weight 3 give 200 + 72 = 272; at squared distance 20 the weight
        /// is skipped and the cost is 40.
        /// </summary>
        public float GetHCost(int startIndex, int goalIndex)
        {
            Vector3 startPos = GetPathNodePos(startIndex);
            Vector3 goalPos = GetPathNodePos(goalIndex);
            float densityW = 2.0f;
            float distance = MathLib.GetDistanceSq_XOZ(ref startPos, ref goalPos);
            float heuristicsCost = densityW * distance;
            if (distance > weightRadiusSq)
            {
                heuristicsCost += GetWeight(startIndex) * WeightScale;
            }
            return heuristicsCost;
        }

        public bool IsNodeBlocked(int index)
        {
            return IsBlocked(index);
        }

        // Return the actual world position of the node referenced by index
        public Vector3 GetPathNodePos(int index)
        {
            // Node positions are the cell position shifted half a cell along x and z; both cost
            // functions measure between these points.
            Vector3 pos = GetCellPosition(index);
            pos.x += m_halfCellSize;
            pos.z += m_halfCellSize;
            return pos;
        }

        /// <summary>
        /// Each overload returns -1 for a position outside the grid instead of an out-of-range
        /// index.
        /// </summary>
        public int GetPathNodeIndex(Vector3 pos)
        {
            int index = GetCellIndex(ref pos);
            if (!IsInBounds(index))
            {
                index = -1;
            }
            return index;
        }

        public int GetPathNodeIndex(Vector2 pos)
        {
            int index = GetCellIndex(ref pos);
            if (!IsInBounds(index))
            {
                index = -1;
            }
            return index;
        }

        public int GetPathNodeIndex(ref Vector3 pos)
        {
            int index = GetCellIndex(ref pos);
            if (!IsInBounds(index))
            {
                index = -1;
            }
            return index;
        }
        public int GetPathNodeIndex(ref Vector2 pos)
        {
            int index = GetCellIndex(ref pos);
            if (!IsInBounds(index))
            {
                index = -1;
            }
            return index;
        }

        public void ComputePortalsForPathSmoothing(Vector3[] roughPath,
            out Vector3[] aLeftPortalEndPts,
            out Vector3[] aRightPortalEndPts)
        {
            // No portals are produced; both outputs are always null.
            aLeftPortalEndPts = null;
            aRightPortalEndPts = null;
        }

        /// <summary>
        /// Clamps the point to a quarter cell inside the grid bounds and sets its height to the
        /// grid origin's y. If that cell is blocked, the centre of the unblocked four-neighbour
        /// closest to the original, unclamped input is used instead. If every neighbour is blocked,
        /// the clamped point is returned.
        /// </summary>
        public Vector3 GetValidPathFloorPos(Vector3 position)
        {
            Vector3 inputPos = position;
            var halfCellSize = m_cellSize * 0.25f;
            var gridBounds = GetGridBounds();

            position.x = Mathf.Clamp(position.x, gridBounds.min.x + halfCellSize, gridBounds.max.x - halfCellSize);
            position.y = this.Origin.y;
            position.z = Mathf.Clamp(position.z, gridBounds.min.z + halfCellSize, gridBounds.max.z - halfCellSize);
            int cellIndex = GetCellIndex(ref position);
            if (IsBlocked(cellIndex))
            {
                int[] neighbors = new int[GetMaxNeighborNumber()];
                int neighborCount = GetNeighbors(cellIndex, ref neighbors);
                float minDistSq = float.MaxValue;
                for (int i = 0; i < neighborCount; ++i)
                {
                    var nc = neighbors[i];
                    if (!IsBlocked(nc))
                    {
                        var ncp = GetCellCenter(nc);
                        var distSq = (ncp - inputPos).sqrMagnitude;
                        if (distSq < minDistSq)
                        {
                            minDistSq = distSq;
                            position = ncp;
                        }
                    }
                }
                return position;
            }
            return position;
        }

        /// <summary>
        /// Outside the grid the grid data's base y is returned; inside, the stored height in world
        /// units.
        /// </summary>
        public float GetTerrainHeight(ref Vector3 position)
        {
            int cellIndex = GetCellIndex(ref position);
            var row = GetRow(cellIndex);
            var column = GetColumn(cellIndex);
            if (!IsInBounds(column, row))
            {
                return m_gridData.position.y;
            }
            return m_gridData.GetHeight_unsafe(column, row);
        }

        #endregion # implement interface IPlanningWorld

        #region private

        /// <summary>
        /// Steps one cell size from the cell centre in the given direction; kNoNeighbor and
        /// kNumNeighbors leave the point at the centre.
        /// </summary>
        private int GetNeighbor(int index, eNeighborDirection neighborDirection)
        {
            Vector3 pos = GetCellCenter(index);
            switch (neighborDirection)
            {
                case eNeighborDirection.kLeft:
                    pos.x -= m_cellSize;
                    break;
                case eNeighborDirection.kTop:
                    pos.z += m_cellSize;
                    break;
                case eNeighborDirection.kRight:
                    pos.x += m_cellSize;
                    break;
                case eNeighborDirection.kBottom:
                    pos.z -= m_cellSize;
                    break;
                default:
                    break;
            }
            int neighborIndex = GetCellIndex(ref pos);
            if (!IsInBounds(neighborIndex))
            {
                //negative index means neighbor is out of grid
                neighborIndex = -1;
            }
            return neighborIndex;
        }

		/// <summary>
		/// Explicit interface member that forwards to the grid's own IsInBoundsRef.
		/// </summary>
		bool IPathTerrain.IsInBoundsRef (ref Vector3 position)
		{
			return IsInBoundsRef (ref position);
		}

        #endregion

        /// <summary>
        /// Values 0–3 double as slots in the neighbours array and as the loop range in GetNeighbors
        /// and GetNeighborDirection.
        /// </summary>
        public enum eNeighborDirection
        {
            kNoNeighbor = -1,
            kLeft = 0,
            kTop = 1,
            kRight = 2,
            kBottom = 3,
            kNumNeighbors = 4,
        }

    }
}

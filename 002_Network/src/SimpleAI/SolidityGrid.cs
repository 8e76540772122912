/*
 * Marks grid cells as blocked and assigns each cell a byte weight, layered on Grid's cell
 * indexing. Both arrays are indexed [column, row]. Lookups convert a position or cell index to a
 * column and row, and anything outside the grid is treated as blocked, with weight 255.
 */
using UnityEngine;

namespace SimpleAI
{
    public class SolidityGrid : Grid
    {
        /// <summary>
        /// Allocated in Awake or replaced by SetSolidity(bool[,]). Its dimensions must match the
        /// grid's columns and rows.
        /// </summary>
        bool[,] m_solidList;
        /// <summary>
        /// Not allocated by Awake, so SetWeigth must run before GetWeight is used on an in-bounds
        /// cell.
        /// </summary>
        byte[,] m_weightList;
        float m_weightRadiusSq;
        
        
        public SolidityGrid() {
        }

        /// <summary>
        /// Base.Awake runs first so that the Grid sizing is set before the blocked flags are
        /// allocated.
        /// </summary>
        public override void Awake(Vector3 origin, int numRows, int numCols, float cellSize, bool show) {
            base.Awake(origin, numRows, numCols, cellSize, show);

            m_solidList = new bool[numCols, numRows];
            for(int i = 0; i < numCols; i++) {
                for(int j = 0; j < numRows; j++) {
                    m_solidList[i, j] = false;
                }
            }
        }

        public void SetSolidity(bool[,] solidityList) {
            // Cloned, so later edits to the caller's array do not change this grid.
            m_solidList = (bool[,])solidityList.Clone();
        }

        public void SetWeigth(byte[,] weightList, float weightRadius) {
            m_weightList = (byte[,])weightList.Clone();
            // Stored squared. weightRadiusSq returns this value, never the radius itself.
            m_weightRadiusSq = weightRadius * weightRadius;
        }

        public void SetSolidity(int cellIndex, bool bSolid) {
            // Out-of-range indices are silently ignored rather than throwing.
            if (!IsInBounds(cellIndex)) {
                return;
            }
            int c = GetColumn(cellIndex);
            int r = GetRow(cellIndex);
            m_solidList[c, r] = bSolid;
        }

        public void SetSolidity(ref Vector3 cellPos, bool bSolid) {
            int cellIndex = GetCellIndex(ref cellPos);
            SetSolidity(cellIndex, bSolid);
        }

        public bool IsBlocked(ref Vector3 pos) {
            // Get the cell index from the position
            int cellIndex = GetCellIndex(ref pos);
            bool bInside = IsInBounds(cellIndex);
            // Positions off the grid count as blocked, so walls never need to be drawn around the
            // edge.
            if (!bInside) {
                return true;
            }

            int c = GetColumn(cellIndex);
            int r = GetRow(cellIndex);
            return m_solidList[c, r];
        }

        public bool IsBlocked(int index) {
            int r = GetRow(index);
            int c = GetColumn(index);
            if (!IsInBounds(c, r)) {
                return true;
            }
            return m_solidList[c, r];
        }

        public float weightRadiusSq {
            get { return m_weightRadiusSq; }
        }

        public byte GetWeight(int index) {
            int r = GetRow(index);
            int c = GetColumn(index);
            if (!IsInBounds(c, r)) {
                // 255 is the byte maximum, returned for any cell outside the grid.
                return 255;
            }
            return m_weightList[c, r];
        }

        public bool IsBlocked(int col, int row) {
            if (!IsInBounds(col, row)) {
                return true;
            }
            return m_solidList[col, row];
        }

        /// <summary>
        /// Skips the bounds check. Out-of-range coordinates throw IndexOutOfRangeException instead
        /// of being ignored.
        /// </summary>
        public void SetBlock_Unsafe(int col, int row, bool block = true) {
            m_solidList[col, row] = block;
        }

        public void SetBlock(int col, int row, bool block = true) {
            if (!IsInBounds(col, row)) {
                return;
            }
            m_solidList[col, row] = block;
        }

        /// <summary>
        /// Like SetBlock_Unsafe, this throws on out-of-range coordinates instead of reporting them
        /// as blocked.
        /// </summary>
        public bool IsBlocked_Unsafe(int col, int row) {
            return m_solidList[col, row];
        }

        public byte GetWeight(int col, int row) {
            if (!IsInBounds(col, row)) {
                return 255;
            }
            return m_weightList[col, row];
        }
    }
}

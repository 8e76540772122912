/*
 * Maps positions on the XZ plane to cell indexes of a rows-by-columns grid and back. Awake fixes
 * the origin, counts and cell size and derives the half and inverse cell sizes the other methods
 * use. The y of a position is ignored, and positions produced here keep the origin's height.
 */
using UnityEngine;

namespace SimpleAI
{
    /// <summary>
    /// A flat grid of square cells on the XZ plane, starting at the origin corner. A cell index is
    /// row * numberOfColumns + column; positions off the grid give index -1.
    /// </summary>
    public class Grid
    {
        protected Vector3 m_origin;
        protected int m_numberOfRows;
        protected int m_numberOfColumns;
        protected float m_cellSize;
        protected float m_halfCellSize;
        protected float m_invCellSize;
        protected bool m_debugShow;

        public Vector3 Origin { get { return m_origin; } }
        public int NumberOfRows { get { return m_numberOfRows; } }
        public int NumberOfColumns { get { return m_numberOfColumns; } }
        public float CellSize { get { return m_cellSize; } }
        public float InvCellSize { get { return m_invCellSize; } }

        public virtual void Awake(Vector3 origin, int numRows, int numCols, float cellSize, bool show)
        {
            m_origin = origin;
            m_numberOfRows = numRows;
            m_numberOfColumns = numCols;
            m_cellSize = cellSize;
            m_halfCellSize = cellSize * 0.5f;
            // GetCellIndex multiplies by this instead of dividing, so cellSize must be nonzero.
            m_invCellSize = 1.0f / cellSize;
            m_debugShow = show;
        }

        public int GetRow(int index)
        {
            // Row and column come from division and remainder, e.g. index 13 with 5 columns is row
            // 2, column 3; neither checks bounds.
            return index / m_numberOfColumns;
        }

        public int GetColumn(int index)
        {
            return index % m_numberOfColumns;
        }

        public bool IsInBounds(int index)
        {
            // Counts all rows * columns cells as valid flat indexes.
            return index >= 0 && index < m_numberOfRows * m_numberOfColumns;
        }

        public bool IsInBounds(int col, int row)
        {
            // Checks each axis separately, which rejects e.g. column 5 in a 5-column grid, where a
            // flat index would instead wrap to the next row.
            return col >= 0 && row >= 0 && col < m_numberOfColumns && row < m_numberOfRows;
        }

        public bool IsInBoundsRef(ref Vector3 pos)
        {
            return IsInBounds(GetCellIndex(ref pos));
        }

        public int GetCellIndex(ref Vector3 pos)
        {
            return GetCellIndex(pos.x, pos.z);
        }

        public int GetCellIndex(ref Vector2 pos)
        {
            // A Vector2 is read as (x, z), with its y standing for z.
            return GetCellIndex(pos.x, pos.y);
        }

        private int GetCellIndex(float x, float z)
        {
            // FloorToInt rather than a cast, so a point just before the origin, e.g. 0.2 cells
            // short, gives column -1 and falls off the grid instead of into column 0.
            int col = Mathf.FloorToInt((x - m_origin.x) * m_invCellSize);
            int row = Mathf.FloorToInt((z - m_origin.z) * m_invCellSize);
            if (!IsInBounds(col, row))
            {
                return -1;
            }
            // E.g. origin 0, cell size 2 and 5 columns: x 5.1, z 3 gives column 2, row 1 and index
            // 7.
            return row * m_numberOfColumns + col;
        }

        // The corner of the cell nearest the origin.
        public Vector3 GetCellPosition(int index)
        {
            Vector3 pos = m_origin;
            // No bounds check is made; an out-of-range index gives a position off the grid.
            pos.x += GetColumn(index) * m_cellSize;
            pos.z += GetRow(index) * m_cellSize;
            return pos;
        }

        public Vector3 GetCellCenter(int index)
        {
            Vector3 pos = GetCellPosition(index);
            pos.x += m_halfCellSize;
            pos.z += m_halfCellSize;
            return pos;
        }

        public Bounds GetGridBounds()
        {
            // The box is flat, with height 0, and centred half its size from the origin, e.g. 10
            // columns, 4 rows and cell size 1 give size (10, 0, 4) and centre origin + (5, 0, 2).
            Vector3 size = new Vector3(m_numberOfColumns * m_cellSize, 0.0f, m_numberOfRows * m_cellSize);
            return new Bounds(m_origin + size * 0.5f, size);
        }
    }
}

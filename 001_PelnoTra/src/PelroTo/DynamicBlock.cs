/*
 * Marks which grid cells a circle, an axis-aligned box or a rotated box covers, and lets a
 * PathBlocker switch those cells to blocked on a PathGridData and back. Each shape subtracts the
 * grid position from its center to get grid-local coordinates. It then scans a cell range one cell
 * wider than its bounding box and keeps each cell whose center point lies inside the shape.
 * PathBlocker computes that cell list once when it is constructed and stores each cell's
 * coordinates with a saved blocked flag. Enable writes blocked into those cells, and Disable
 * writes the saved flags back, so Disable only acts after Enable.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace PelroTo
{
    public abstract class DynamicBlock 
    {
        /// <summary>
        /// Set by each subclass constructor to the matching DyBlockType.
        /// </summary>
        protected DyBlockType m_type;

        internal struct BlockInfo
        {
            public int cellIndex;
            public bool block;
            public BlockInfo(int _cellIndex, bool _block)
            {
                cellIndex = _cellIndex;
                block = _block;
            }
        }

        /// <summary>
        /// Builds a new list on each call of the IDs of cells whose centers fall inside the shape,
        /// in scan order with y outer and x inner. Cells whose ID equals GridData.kInvalidCellID
        /// are left out.
        /// </summary>
        public abstract List<int> GetConverCells(PathGridData grid);
    }

    public class Circle : DynamicBlock
    {
        private Vector2 m_center;
        private float m_radius;

        public Circle(Vector2 center, float radius)
        {
            m_center = center;
            m_radius = radius;
            m_type = DyBlockType.Circle;
        }


        public override List<int> GetConverCells(PathGridData grid)
        {
            List<int> blocks = new List<int>();

            // After this shift, cell (x, y) has its center at ((x + 0.5) * cellSize, (y + 0.5) *
            // cellSize), which the loops below rely on.
            Vector2 localCenter = m_center - MathLib.ToVector2_XOZ(ref grid.position);

            float fromY = localCenter.y - m_radius;
            float toY = localCenter.y + m_radius;

            float fromX = localCenter.x - m_radius;
            float toX = localCenter.x + m_radius;

            float squareMag = m_radius * m_radius;
            float cell_size = grid.cellSize;
            Vector2 half_cell_size = Vector2.one * cell_size * 0.5f;
            // The cast truncates toward zero rather than flooring, so a negative coordinate can
            // land one cell too high. Widening the range by one cell on each side covers that.
            // Example: cellSize 2, center (5, 5), radius 1 gives x from (int)(4 * 0.5) - 1 = 1 to
            // (int)(6 * 0.5) + 1 = 4, and y the same.
            int fromOffsetY = (int)(fromY * grid.recipCellSize) - 1;
            int toOffsetY = (int)(toY * grid.recipCellSize) + 1;

            int fromOffsetX = (int)(fromX * grid.recipCellSize) - 1;
            int toOffsetX = (int)(toX * grid.recipCellSize) + 1;

            Vector2 pos = Vector2.zero;

            for (int y = fromOffsetY; y <= toOffsetY; y++)
            {
                pos.y = half_cell_size.y + y * cell_size;

                for (int x = fromOffsetX; x <= toOffsetX; x++)
                {
                    pos.x = half_cell_size.x + x * cell_size;

                    int cellIndex = grid.GetCellID(x, y);

                    // A cell counts when its center is within the radius, inclusive; part of a
                    // cell can overlap the circle without the cell counting. In the example, cell
                    // (2, 2) has its center at (5, 5), distance 0, and is kept, while cell (1, 2)
                    // at (3, 5) is 2 away and dropped, leaving one cell. Squared distances avoid a
                    // square root.
                    if (cellIndex != GridData.kInvalidCellID && MathLib.GetDistanceSq(ref pos, ref localCenter) <= squareMag)
                    {
                        blocks.Add(cellIndex);
                    }
                }
            }

            return blocks;
        }
    }

    public class AABB : DynamicBlock
    {
        private Vector2 m_center;
        private Vector2 m_halfSize;

        public AABB(Vector2 center, Vector2 size)
        {
            m_center = center;
            // Only half extents are stored, because the containment test compares offsets from the
            // center against them.
            m_halfSize = size * 0.5f;
            m_type = DyBlockType.AABB;
        }

        public override List<int> GetConverCells(PathGridData grid)
        {
            List<int> blocks = new List<int>();

            Vector2 localCenter = m_center - MathLib.ToVector2_XOZ(ref grid.position);

            float fromY = localCenter.y - m_halfSize.y;
            float toY = localCenter.y + m_halfSize.y;

            float fromX = localCenter.x - m_halfSize.x;
            float toX = localCenter.x + m_halfSize.x;

            float cell_size = grid.cellSize;
            Vector2 half_cell_size = Vector2.one * cell_size * 0.5f;

            int fromOffsetY = (int)(fromY * grid.recipCellSize) - 1;
            int toOffsetY = (int)(toY * grid.recipCellSize) + 1;
            int fromOffsetX = (int)(fromX * grid.recipCellSize) - 1;
            int toOffsetX = (int)(toX * grid.recipCellSize) + 1;

            Vector2 pos = Vector2.zero;
            Vector2 tempDiff = Vector2.zero;

            for (int y = fromOffsetY; y <= toOffsetY; y++)
            {
                pos.y = half_cell_size.y + y * cell_size;

                for (int x = fromOffsetX; x <= toOffsetX; x++)
                {
                    pos.x = half_cell_size.x + x * cell_size;
                    int cellIndex = grid.GetCellID(x, y);

                    if (cellIndex != GridData.kInvalidCellID)
                    {
                        tempDiff = pos - localCenter;

                        // The test is inclusive on the cell center. Example: size (4, 4) at center
                        // (5, 5) with cellSize 2 keeps centers 3, 5 and 7 on each axis, nine cells
                        // in all, because the centers at distance 2 lie exactly on the edge.
                        if (MathLib.FastAbs(tempDiff.x) <= m_halfSize.x && MathLib.FastAbs(tempDiff.y) <= m_halfSize.y)
                        {
                            blocks.Add(cellIndex);
                        }
                    }
                }
            }

            return blocks;
        }
    }

    public class OBB : DynamicBlock
    {
        private Vector2 m_center;
        /// <summary>
        /// Must be unit length for the projections below to measure lengths. CreateOBB normalizes
        /// it, but this constructor does not.
        /// </summary>
        private Vector2 m_direction;
        /// <summary>
        /// x is the half extent along m_direction, and y is the half extent along the perpendicular
        /// side axis.
        /// </summary>
        private Vector2 m_halfSize;

        public OBB(Vector2 center, Vector2 size, Vector2 dir)
        {
            m_center = center;
            m_halfSize = size * 0.5f;
            m_type = DyBlockType.OBB;
            m_direction = dir;
        }

        public override List<int> GetConverCells(PathGridData grid)
        {
            List<int> blocks = new List<int>();

            Vector2 localCenter = m_center - MathLib.ToVector2_XOZ(ref grid.position);

            // This is the direction turned a quarter turn clockwise. With direction (0, 1), side
            // is (1, 0), so size (4, 2) spans 4 along y and 2 along x.
            Vector2 side = new Vector2(m_direction.y, -m_direction.x);
            Vector2 dis = m_direction * m_halfSize.x;
            Vector2 sideDis = side * m_halfSize.y;

            // The four corners only bound the scan with an axis-aligned box, and each cell in it
            // is then tested exactly.
            Vector2 p1 = localCenter + dis + sideDis;
            Vector2 p2 = localCenter + dis - sideDis;
            Vector2 p3 = localCenter - dis + sideDis;
            Vector2 p4 = localCenter - dis - sideDis;

            float MaxX = Math.Max(Math.Max(p1.x, p2.x), Math.Max(p3.x, p4.x));
            float MaxY = Math.Max(Math.Max(p1.y, p2.y), Math.Max(p3.y, p4.y));
            float MinX = Math.Min(Math.Min(p1.x, p2.x), Math.Min(p3.x, p4.x));
            float MinY = Math.Min(Math.Min(p1.y, p2.y), Math.Min(p3.y, p4.y));

            float cell_size = grid.cellSize;
            Vector2 half_cell_size = Vector2.one * cell_size * 0.5f;

            int fromOffsetY = (int)(MinY * grid.recipCellSize) - 1;
            int toOffsetY = (int)(MaxY * grid.recipCellSize) + 1;
            int fromOffsetX = (int)(MinX * grid.recipCellSize) - 1;
            int toOffsetX = (int)(MaxX * grid.recipCellSize) + 1;

            Vector2 pos = Vector2.zero;
            Vector2 tempDiff = Vector2.zero;
            Vector2 pp = Vector2.zero;

            for (int y = fromOffsetY; y <= toOffsetY; y++)
            {
                pos.y = half_cell_size.y + y * cell_size;

                for (int x = fromOffsetX; x <= toOffsetX; x++)
                {
                    pos.x = half_cell_size.x + x * cell_size;
                    int cellIndex = grid.GetCellID(x, y);

                    if (cellIndex != GridData.kInvalidCellID)
                    {
                        tempDiff = pos - localCenter;

                        // Projecting the center offset onto both box axes puts it in the box's own
                        // frame, so the test becomes the AABB one.
                        pp.x = MathLib.VectorDot(ref tempDiff, ref m_direction);
                        pp.y = MathLib.VectorDot(ref tempDiff, ref side);

                        if (MathLib.FastAbs(pp.x) <= m_halfSize.x && MathLib.FastAbs(pp.y) <= m_halfSize.y)
                        {
                            blocks.Add(cellIndex);
                        }
                    }
                }
            }

            return blocks;
        }
    }

    public class PathBlocker
    {
        /// <summary>
        /// A new blocker starts as Inactive, the default value. Enable accepts Inactive or
        /// Disabled, while Disable accepts only Enabled.
        /// </summary>
        enum State
        {
            Inactive,
            Enabled,
            Disabled,
        }

        public struct CellInfo
        {
            public int column;
            public int row;
            /// <summary>
            /// The flag Disable writes back. It is read from the grid only when an explicit id was
            /// given; otherwise it is false until UpdatePathGridInfo runs.
            /// </summary>
            public bool ori_blocked;
            public CellInfo(int c, int r, bool blocked)
            {
                column = c;
                row = r;
                ori_blocked = blocked;
            }
        }

        int m_instId = 0;
        /// <summary>
        /// Shared by all instances; GenId pre-increments it, so the first generated id is 1.
        /// </summary>
        static int InstIDGen = 0;
        public int instId
        {
            get
            {
                return m_instId;
            }
        }

        PathGridData m_grid;
        DynamicBlock m_blockShape;
        State m_state;
        /// <summary>
        /// The covered cells are captured once in the constructor. Only UpdatePathGridInfo changes
        /// the entries later, and it refreshes only ori_blocked.
        /// </summary>
        List<CellInfo> m_fillInfo;

        /// <summary>
        /// Only code inside PathBlocker, here the Create factories, can call this. Cells whose ID
        /// GetCellCoord cannot resolve are skipped.
        /// </summary>
        private PathBlocker(PathGridData grid, DynamicBlock shape, int instId = 0)
        {
            // A positive instId argument is used as the id; otherwise an id is generated.
            if (instId > 0)
            {
                m_instId = instId;
            }
            else
            {
                m_instId = GenId();
            }

            m_grid = grid;
            m_blockShape = shape;

            List<int> cells = m_blockShape.GetConverCells(grid);
            m_fillInfo = new List<CellInfo>(cells.Count);

            // With an explicit id, each cell's current blocked state is saved so Disable restores
            // it. With a generated id, every saved flag is false, so Disable unblocks all covered
            // cells unless UpdatePathGridInfo refreshed the flags.
            if (instId > 0)
            {
                for (int i = 0; i < cells.Count; ++i)
                {
                    int column;
                    int row;
                    if (grid.GetCellCoord(cells[i], out column, out row))
                    {
                        m_fillInfo.Add(new CellInfo(column, row, grid.IsBlock_unsafe(column, row)));
                    }
                }
            }
            else
            {
                for (int i = 0; i < cells.Count; ++i)
                {
                    int column;
                    int row;
                    if (grid.GetCellCoord(cells[i], out column, out row))
                    {
                        m_fillInfo.Add(new CellInfo(column, row, false));
                    }
                }
            }
        }

        public static PathBlocker CreateAABB(PathGridData grid, ref Vector2 center, ref Vector2 size, int instId = 0)
        {
            return new PathBlocker(grid, new AABB(center, size), instId);
        }

        public static PathBlocker CreateCircle(PathGridData grid, ref Vector2 center, float radius, int instId = 0)
        {
            return new PathBlocker(grid, new Circle(center, radius), instId);
        }

        public static PathBlocker CreateOBB(PathGridData grid, ref Vector2 center, ref Vector2 size, ref Vector2 dir, int instId = 0)
        {
            // The caller's dir is copied before normalizing, so the ref argument is left
            // unchanged.
            Vector2 nor = dir;
            nor.Normalize();
            return new PathBlocker(grid, new OBB(center, size, nor), instId);
        }

        private static int GenId()
        {
            return ++InstIDGen;
        }

        /// <summary>
        /// Recomputes the covered cells from the shape on every call and returns a new list with
        /// ori_blocked false. It leaves m_fillInfo and the grid untouched.
        /// </summary>
        public List<CellInfo> GetFillCells()
        {
            List<int> cells = m_blockShape.GetConverCells(m_grid);
            List<CellInfo> fillCells = new List<CellInfo>(cells.Count);
            for (int i = 0; i < cells.Count; ++i)
            {
                int column;
                int row;
                if (m_grid.GetCellCoord(cells[i], out column, out row))
                {
                    fillCells.Add(new CellInfo(column, row, false));
                }
            }
            return fillCells;
        }

        public bool Enable()
        {
            // Returns false when there is no grid or the blocker is already enabled, so repeated
            // calls don't rewrite cells.
            if (m_grid != null && m_state != State.Enabled)
            {
                m_state = State.Enabled;
                for (int i = 0; i < m_fillInfo.Count; ++i)
                {
                    CellInfo info = m_fillInfo[i];
                    m_grid.SetBlock(info.column, info.row, true);
                }
                return true;
            }
            return false;
        }

        public bool Disable()
        {
            // A second Disable, or one before any Enable, returns false and changes nothing.
            if (m_grid != null && m_state == State.Enabled)
            {
                m_state = State.Disabled;
                for (int i = 0; i < m_fillInfo.Count; ++i)
                {
                    CellInfo info = m_fillInfo[i];
                    // The saved flag is written back rather than false, so a cell that was blocked
                    // before this blocker stays blocked.
                    m_grid.SetBlock(info.column, info.row, info.ori_blocked);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Re-reads each covered cell's current blocked state into its saved flag. If called while
        /// enabled, it reads the true values Enable wrote, so a later Disable leaves those cells
        /// blocked.
        /// </summary>
        public void UpdatePathGridInfo()
        {
            if (m_grid != null)
            {
                for (int i = 0; i < m_fillInfo.Count; ++i)
                {
                    CellInfo info = m_fillInfo[i];
                    info.ori_blocked = m_grid.IsBlock_unsafe(info.column, info.row);
                    // CellInfo is a struct and the list indexer returns a copy, so the changed
                    // copy must be stored back.
                    m_fillInfo[i] = info;
                }
            }
        }
    }
}

using System.IO;
using PelroTo;
using SimpleAI.Navigation;
using SimpleAI.Planning;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class GameplayTests
    {
        /// <summary>
        /// A grid from text rows ('#' blocked), four neighbours, one per step, Manhattan
        /// heuristic; row 0 is the first string.
        /// </summary>
        class TextGrid : IPlanningWorld
        {
            readonly string[] m_rows;
            public TextGrid(params string[] rows) { m_rows = rows; }
            int Cols => m_rows[0].Length;
            public int Index(int col, int row) => row * Cols + col;
            public int GetNumNodes() => m_rows.Length * Cols;
            public int GetMaxNeighborNumber() => 4;
            public int GetNeighbors(int index, ref int[] neighbors)
            {
                int c = index % Cols, r = index / Cols;
                neighbors[0] = c > 0 ? index - 1 : -1;
                neighbors[1] = c < Cols - 1 ? index + 1 : -1;
                neighbors[2] = r > 0 ? index - Cols : -1;
                neighbors[3] = r < m_rows.Length - 1 ? index + Cols : -1;
                return 4;
            }
            public float GetGCost(int a, int b) => 1f;
            public float GetHCost(int a, int b) => System.Math.Abs(a % Cols - b % Cols) + System.Math.Abs(a / Cols - b / Cols);
            public bool IsNodeBlocked(int index) => m_rows[index / Cols][index % Cols] == '#';
        }

        static void Run(AStarPlanner planner)
        {
            while (!planner.HasPlanCompleted())
            {
                planner.Update(10);
            }
        }

        /// <summary>
        /// A path grid file as the map tools write it: header, then one byte per cell (1 =
        /// walkable) for the merged and baked sections, a float height and a weight byte (all 0)
        /// per cell; no user section. Row 0 is the first string; '#' is blocked.
        /// </summary>
        static byte[] PathGridFile(params string[] rows)
        {
            int numRows = rows.Length, numCols = rows[0].Length, cells = numRows * numCols;
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(PathGridData.TAG);
            w.Write(PathGridData.Version);
            w.Write(0);                     // header size
            w.Write(0);                     // file size
            w.Write(new byte[60]);          // level name
            w.Write(0);                     // weight radius
            w.Write(numCols);
            w.Write(numRows);
            w.Write(1f);                    // cell size
            w.Write(0f); w.Write(0f); w.Write(0f);          // position
            w.Write(-100f); w.Write(100f);  // height range
            int header = (int)ms.Position + 40;
            int[] offsets = { header, header + cells, header + cells * 5, -1, header + cells * 6 };
            int[] lengths = { cells, cells * 4, cells, 0, cells };
            foreach (int o in offsets) w.Write(o);
            foreach (int l in lengths) w.Write(l);
            for (int pass = 0; pass < 4; pass++)
            {
                foreach (string row in rows)
                {
                    foreach (char c in row)
                    {
                        if (pass == 1) w.Write(0f);
                        else if (pass == 3) w.Write((byte)0);
                        else w.Write((byte)(c == '#' ? 0 : 1));
                    }
                }
            }
            w.Flush();
            return ms.ToArray();
        }

        [Fact]
        public void PathOnALoadedMapGridGoesThroughTheGapAndListsGoalFirst()
        {
            var data = new PathGridData();
            Assert.True(data.Load(new BinaryReader(new MemoryStream(PathGridFile(
                ".....",
                "####.",
                ".....")))));
            var world = new PathWorld(data);
            world.Awake();

            var planner = new PathPlanner();
            planner.Awake(world.GetNumNodes(), 400);
            planner.Start(world);
            int start = world.GetPathNodeIndex(new Vector3(0.5f, 0f, 0.5f));
            int goal = world.GetPathNodeIndex(new Vector3(0.5f, 0f, 2.5f));
            Assert.True(world.IsNodeBlocked(world.GetPathNodeIndex(new Vector3(1.5f, 0f, 1.5f))));
            planner.StartANewPlan(start, goal, false);
            Run(planner);

            Assert.True(planner.HasPlanSucceeded());
            var route = planner.Solution;
            Assert.Equal(goal, route[0].Index);
            Assert.Equal(start, route[route.Count - 1].Index);
            Assert.Equal(11, route.Count);
            Assert.Contains(route, n => n.Index == world.GetPathNodeIndex(new Vector3(4.5f, 0f, 1.5f)));
            for (int i = 1; i < route.Count; i++)
            {
                Assert.NotEqual(PathWorld.eNeighborDirection.kNoNeighbor, world.GetNeighborDirection(route[i - 1].Index, route[i].Index));
                Assert.False(world.IsNodeBlocked(route[i].Index));
            }
        }

        [Fact]
        public void PreSearchTellsAWalledInGoalFromARanOutBudget()
        {
            // The goal at the right is walled in: the limited search runs out of open nodes with
            // search nodes left, which the navigator takes as "no path" without a full search.
            var walled = new TextGrid(
                "..#.",
                "..#.",
                "..#.");
            var planner = new PathPlanner();
            planner.Awake(walled.GetNumNodes(), 400);
            planner.Start(walled);
            planner.StartANewPlan(walled.Index(0, 0), walled.Index(3, 1), true);
            Run(planner);
            Assert.False(planner.HasPlanSucceeded());
            Assert.True(planner.GetAvailableSearchNodeCount() > 0);

            // A reachable goal beyond the pre-search budget fails with nothing left, so the
            // navigator goes on to the full search, which finds it.
            var open = new TextGrid(new string('.', 30), new string('.', 30));
            planner = new PathPlanner();
            planner.Awake(open.GetNumNodes(), 5);
            planner.Start(open);
            planner.StartANewPlan(open.Index(0, 0), open.Index(29, 1), true);
            Run(planner);
            Assert.False(planner.HasPlanSucceeded());
            Assert.Equal(0, planner.GetAvailableSearchNodeCount());

            planner.StartANewPlan(open.Index(0, 0), open.Index(29, 1), false);
            Run(planner);
            Assert.True(planner.HasPlanSucceeded());
            Assert.Equal(31, planner.Solution.Count);
        }
    }
}

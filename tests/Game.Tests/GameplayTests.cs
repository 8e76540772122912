using System.Collections.Generic;
using System.IO;
using Common;
using Database;
using EasyMath;
using GameLogic;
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

        [Fact]
        public void GridPlanGoesThroughTheGapAndListsGoalFirst()
        {
            var grid = new TextGrid(
                ".....",
                "####.",
                ".....");
            var planner = new PathPlanner();
            planner.Awake(grid.GetNumNodes(), 400);
            planner.Start(grid);

            int start = grid.Index(0, 0), goal = grid.Index(0, 2);
            planner.StartANewPlan(start, goal, false);
            Run(planner);

            Assert.True(planner.HasPlanSucceeded());
            var route = planner.Solution;
            Assert.Equal(goal, route[0].Index);
            Assert.Equal(start, route[route.Count - 1].Index);
            Assert.Equal(11, route.Count);
            Assert.Contains(route, n => n.Index == grid.Index(4, 1));
            for (int i = 1; i < route.Count; i++)
            {
                int a = route[i - 1].Index, b = route[i].Index;
                Assert.Equal(1f, grid.GetHCost(a, b));
                Assert.False(grid.IsNodeBlocked(b));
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

        [Fact]
        public void ServerErrorTextFollowsTheLanguage()
        {
            LanguageType old = Localize._curLan;
            try
            {
                Localize._curLan = LanguageType.chs;
                Assert.Equal("金钱不足", ErrorDesc.GetErrorCodeDesc(ErrorCode.SystemNotEnoughMoney).text);
                Localize._curLan = LanguageType.cht;
                Assert.Equal("金錢不足", ErrorDesc.GetErrorCodeDesc(ErrorCode.SystemNotEnoughMoney).text);
            }
            finally
            {
                Localize._curLan = old;
            }
        }

        [Fact]
        public void HelpFileListBuildsTheFolderTree()
        {
            string path = Path.Combine(Path.GetTempPath(), "gameplay_help_" + System.Guid.NewGuid().ToString("N") + ".fls");
            File.WriteAllLines(path, new[] { "01_Basic/01_Move/text.txt", "", "01_Basic/02_Fight/text.txt", "02_Pet/01_Feed/text.txt" });
            try
            {
                var list = new FileListFile();
                Assert.True(list.ReadFromFile(path));
                var tree = new FileTree();
                Assert.True(tree.LoadFromFileList(list));

                FileTree.Node root = tree.GetRootNode;
                Assert.Equal(2, root.childCount);
                FileTree.Node basic = root.children[0];
                Assert.Equal("01_Basic", basic.name);
                Assert.False(basic.isFile);
                Assert.Equal(new[] { "01_Move", "02_Fight" }, basic.children.ConvertAll(n => n.name).ToArray());
                FileTree.Node text = basic.children[1].children[0];
                Assert.True(text.isFile);
                Assert.Equal("01_Basic/02_Fight/text.txt", text.fullPath);
            }
            finally
            {
                File.Delete(path);
            }
            Assert.False(new FileListFile().ReadFromFile(path));
        }

        [Fact]
        public void SlotIsFoundByNameDeepInTheModel()
        {
            var model = new GameObject("model").transform;
            var spine = new GameObject("spine").transform;
            spine.parent = model;
            var hit = new GameObject("slot_hit").transform;
            hit.parent = spine;

            Assert.Same(hit, SlotTool.GetSlotTransform(model, SlotTool.Slot.Hit));
            Assert.Same(hit, SlotTool.FindSlotTransform(model, "slot_hit", null));
            Assert.Null(SlotTool.GetSlotTransform(model, SlotTool.Slot.LeftWeapon));
            Assert.Equal(SlotTool.Slot.Hit, SlotTool.GetSlot(SlotTool.GetSlotName(SlotTool.Slot.Hit)));
        }

        [Fact]
        public void StraightMissileIsHalfWayAtHalfTimeAndEndsAfterItsTime()
        {
            var curve = new Straightline(2f, Vector3.zero, new Vector3(10f, 0f, 0f), 5f);
            Vector3? pos = curve.UpdateCurvePosByDeltaTime(1f);
            Assert.True(pos.HasValue);
            Assert.Equal(5f, pos.Value.x, 3);
            Assert.Null(curve.UpdateCurvePosByDeltaTime(1.5f));
        }
    }
}

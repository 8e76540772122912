using System;
using System.Collections.Generic;
using System.IO;
using Common.Collections.Generic;
using Database;
using UniLuax;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Datasets are read from the shipped data folder (PelnoTraData at the repo root) through
    /// LuaDatabase, the way the game reads them.
    /// </summary>
    [Collection("Lua")]
    public class DatabaseTests
    {
        static readonly object s_lock = new object();

        internal static string FindDataRoot()
        {
            string dir = AppContext.BaseDirectory;
            while (dir != null)
            {
                string candidate = Path.Combine(dir, "PelnoTraData");
                if (Directory.Exists(Path.Combine(candidate, "Persistent", "Assets", "DataBase")))
                {
                    return candidate;
                }
                dir = Path.GetDirectoryName(dir);
            }
            throw new DirectoryNotFoundException("PelnoTraData");
        }

        internal static LuaDatabase OpenDatabase()
        {
            lock (s_lock)
            {
                UnityEngine.Application.rootPath = FindDataRoot();
                if (!LuaTasker.hasInitialized)
                {
                    LuaTasker.Initialize();
                }
                LuaDatabase.Open();
                // Tables whose static constructor loaded them into an earlier Lua state (a client that quit).
                Database.DBLoadedItems.EnsureLoaded();
                return LuaDatabase.sharedInstance;
            }
        }

        [Fact]
        public void MapsettingLoadsFromDataFileAndReadsRows()
        {
            OpenDatabase();
            Assert.True(Mapsetting.Load());

            Mapsetting village = Mapsetting.Get(1001);
            Assert.NotNull(village);
            Assert.Equal("Greenfield", village.show_name);
            Assert.Equal("map1001", village.GetLevelName());
            Assert.Equal(45f, village.cam_yaw);
            Assert.Equal(new List<int> { 3001 }, village.GetAdditionalMonsterIds());

            Mapsetting mine = Mapsetting.Get(1002);
            Assert.Equal(Database.TMapType.Copy, mine.GetMapType());
            Assert.Equal(new KeyValuePair<int, int>(1, 3001), mine.m_lstCopySubCondition[0]);
            Assert.Equal(2, mine.m_lstCopySubCondition.Count);

            Assert.Equal(new List<int> { 184, 1001, 1002, 1003, 6018, 6019, 6020 }, Mapsetting.GetKeys(true));
            Assert.Equal(7, Mapsetting.CacheAll());
            Assert.Same(Mapsetting.idCacheData.Begin().Value, Mapsetting.Get(Mapsetting.idCacheData.Begin().Key));

            List<Mapsetting> planes = village.GetBitPlanes();
            Assert.Single(planes);
            Assert.Equal(1003, planes[0].id);

            Assert.Equal(1001, Mapsetting.Get("Greenfield Village").id);
            Assert.Equal(1003, Mapsetting.Get("Village Plane", TMapType.Planes).id);
            Assert.Null(Mapsetting.Get("Old Mine", TMapType.Map));
        }

        [Fact]
        public void MissingDatasetAndMissingIdAnswerFalseAndNull()
        {
            LuaDatabase db = OpenDatabase();
            Assert.False(db.Load("no_such_dataset"));
            Assert.False(db.IsLoaded("no_such_dataset"));

            Assert.Null(Npc.Get(424242));
            Assert.Null(Npc.Get(0));
            Assert.Equal("Elder Rowan", Npc.Get(2001).name);
        }

        [Fact]
        public void ArrayColumnsReadIntoDataTable()
        {
            OpenDatabase();
            Common.DataTable drop = Mapsetting.Get(1001).drop_show;
            Assert.Equal(1, drop.GetArrayCount());
            Assert.Equal(2001, drop.GetTable(0).GetInteger(1));
            Assert.Null(Mapsetting.Get(1002).drop_show);
        }

        [Fact]
        public void LocalizedStringsComeFromStringsDataset()
        {
            OpenDatabase();
            Assert.Equal("Cancel", Dataset.LocalizeString(2));
            Assert.Equal(string.Empty, Dataset.LocalizeString(999));
            Assert.Equal("100", Dataset.UnLocalize("Enter game"));
        }

        [Fact]
        public void QuestChainFollowsTaskAfterAndGroupsByGroupAndMap()
        {
            OpenDatabase();
            TaskNew first = TaskNew.Get(TaskNew.beginMissId);
            Assert.Equal("A Word with the Elder", first.task_name);
            Assert.Equal(TaskNew.ShowType.ShowOne, first.GetShowType().m_showType);
            Assert.Equal(2, first.GetShowType().m_showGroupId);

            Assert.Equal(10002, TaskNew.GetNextMainNewTask(10001).id);
            Assert.Null(TaskNew.GetNextMainNewTask(10003));
            Assert.Null(TaskNew.GetNextMainNewTask(424242));

            TaskNew.CacheAllIdByGroupId();
            TaskNew.CacheAllIdByMapId();
            List<TaskNew> group = TaskNew.GetOrderedNewTaskByGroupId(1);
            Assert.Equal(new List<int> { 10001, 10002, 10003 }, group.ConvertAll(t => t.id));
            Assert.Null(TaskNew.GetOrderedNewTaskByGroupId(99));
            Assert.Equal(4, TaskNew.GetTasksByMapId(1001).Count);
            Assert.Null(TaskNew.GetTasksByMapId(1002));

            List<TaskGroup> groups = TaskGroup.GetOrderedTaskGroupById();
            Assert.Equal(new List<int> { 1, 2, 7 }, groups.ConvertAll(g => g.id));
            Assert.Equal(30005, TaskGroup.Get(first.groupid).LstRewardEquip[0].m_index);
        }

        [Fact]
        public void QuestTargetsRewardsAndEpicLinkAreParsed()
        {
            OpenDatabase();
            TaskNew kill = TaskNew.Get(10002);
            Assert.Equal(new List<string> { "3001", "5" }, kill.m_lstTargetPara);
            Assert.Equal(new List<int> { 0, 120, 300 }, kill.m_lstRewardNum);
            Assert.Equal(5002, kill.LstRewardItem[0].m_index);
            Assert.Equal(2, kill.LstRewardEquip.Find(r => r.m_index == 30003).m_career);

            int groupId = 0;
            int missId = 0;
            TaskNew.SplitEpicInfo(TaskNew.Get(10003).open_epic_group, ref groupId, ref missId);
            Assert.Equal(7, groupId);
            Assert.Equal(10101, missId);
            Assert.Equal(10101, TaskNew.GetEpicByEpicGroup(groupId)[0].id);
            Assert.Null(TaskNew.GetEpicByEpicGroup(8));

            TaskNew.ShowTypeAndShowGroup show = TaskNew.Get(10003).GetShowType();
            Assert.Equal(TaskNew.ShowType.NPCBoxPanel, show.m_showType);
            List<ShowOne> lines = ShowOne.GetShowOneByGroupId(show.m_showGroupId);
            Assert.Equal(new List<int> { 2002, 0 }, lines.ConvertAll(l => l.head));
            Assert.Null(ShowTwo.GetShowTwoByGroupId(99));

            missId = 5;
            TaskNew.SplitEpicInfo("7", ref groupId, ref missId);
            Assert.Equal(5, missId);
        }

        [Fact]
        public void CopyRecordsOnlyCopyMapsAndKeepThemOverAScoreReset()
        {
            OpenDatabase();
            Copy.ClearData();
            Assert.Null(Copy.GetCopy(1001));
            Assert.NotNull(Copy.GetCopy(1002));

            Copy.SetCopyHightScore(1002, 300, 12f);
            Assert.Equal(300, Copy.GetCopy(1002).m_highestScore);
            Copy.ResetScore();
            Assert.Equal(0, Copy.GetCopy(1002).m_highestScore);
            Copy.ClearData();
            Assert.Equal(0, Copy.GetCopy(1002).m_highestScore);
        }

        [Fact]
        public void ChatSettingsAndSentencesLoadFromTheirDatasets()
        {
            OpenDatabase();
            Assert.Equal(1, GlobalSetup.Get("chat_level").setpara.Get<int>(0));
            Assert.Equal(1.5f, GlobalSetup.Get("trans_add").setpara.Get<float>(0));
            Assert.Null(GlobalSetup.Get("no_such_setting"));
            List<int> keys = ChatCommon.GetKeys(false, null);
            Assert.Equal(3, keys.Count);
            Assert.Equal("Hello!", ChatCommon.Get(1).sentence);
        }

        [Fact]
        public void EquipmentJumpTableAndCareerStartingGear()
        {
            OpenDatabase();
            Equipment sword = Equipment.Get(30001);
            Assert.Equal(3, sword.ItemJump[0, 0]);
            Assert.Null(Equipment.Get(30002).ItemJump);

            Common.DataTable gear = PlayerDesc.Get((int)Career.Knight).Equip;
            int breastplate = 0;
            for (int i = 0; i < gear.GetArrayCount(); ++i)
            {
                Equipment e = Equipment.Get(gear.GetInteger(i));
                if (e != null && e.Type == (int)EquipmentDefine.EquipmentType.Breastplate)
                {
                    breastplate = e.id;
                }
            }
            Assert.Equal(30002, breastplate);
            Assert.NotNull(PlayerDesc.Get((int)Career.Mechanic));
        }

        [Fact]
        public void DoIterationBreakStopsContinueKeepsGoingNextSkips()
        {
            var dict = new Common.Collections.Generic.Lit.Dictionary<int, int>();
            for (int i = 1; i <= 5; ++i)
            {
                dict.Add(i, i * 10);
            }
            int visited = 0;
            int found = dict.DoIteration(30, (want, k, v) =>
            {
                visited++;
                return v == want
                    ? new KeyValuePair<CollectionsIterationOp, int>(CollectionsIterationOp.Break, k)
                    : new KeyValuePair<CollectionsIterationOp, int>(CollectionsIterationOp.Next, -1);
            }, 0);
            Assert.Equal(3, found);
            Assert.Equal(3, visited);

            visited = 0;
            int last = dict.DoIteration(0, (unused, k, v) =>
            {
                visited++;
                return new KeyValuePair<CollectionsIterationOp, int>(k % 2 == 1 ? CollectionsIterationOp.Continue : CollectionsIterationOp.Next, k);
            }, -1);
            Assert.Equal(5, last);
            Assert.Equal(5, visited);

            Assert.Equal(-1, dict.DoIteration(0, (unused, k, v) => new KeyValuePair<CollectionsIterationOp, int>(CollectionsIterationOp.Next, k), -1));
        }

        [Fact]
        public void RemovedEntriesAreSkippedAndTheirSlotsReused()
        {
            var dict = new Common.Collections.Generic.Dictionary<string, int>();
            for (int i = 0; i < 20; ++i)
            {
                dict.Add("k" + i, i);
            }
            Assert.True(dict.Remove("k3"));
            Assert.False(dict.Remove("k3"));
            Assert.Throws<ArgumentException>(() => dict.Add("k4", 0));

            var seen = new List<int>();
            var it = dict.Begin();
            while (it)
            {
                seen.Add(it.Value);
                it.Next();
            }
            Assert.Equal(19, seen.Count);
            Assert.DoesNotContain(3, seen);

            dict.Add("new", 100);
            int value;
            Assert.True(dict.TryGetValue("new", out value));
            Assert.Equal(100, value);
            Assert.False(dict.TryGetValue("k3", out value));
            Assert.Equal(20, dict.Count);
        }

        [Fact]
        public void QueueWalksFromBothEnds()
        {
            var q = new Common.Collections.Generic.Queue<int>(2);
            for (int i = 1; i <= 5; ++i)
            {
                q.Enqueue(i);
            }
            Assert.Equal(1, q.Dequeue());
            q.Enqueue(6);

            var forward = new List<int>();
            var it = q.Begin();
            while (it)
            {
                forward.Add(it.Value);
                it.Next();
            }
            Assert.Equal(new List<int> { 2, 3, 4, 5, 6 }, forward);
            Assert.Equal(3, q.Begin().Next().Value);

            var backward = new List<int>();
            var rit = q.RBegin();
            while (rit)
            {
                backward.Add(rit.Value);
                rit.Next();
            }
            Assert.Equal(new List<int> { 6, 5, 4, 3, 2 }, backward);
            Assert.Equal(2, q.First);
            Assert.Equal(6, q.Last);
        }
    }
}

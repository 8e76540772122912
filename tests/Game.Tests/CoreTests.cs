using System.Collections.Generic;
using Common;
using Common.CommonHelper;
using Xunit;

namespace Game.Tests
{
    public class CoreTests
    {
        [Fact]
        public void OrderedDictionaryKeepsInsertionOrderThroughRemoveAndTrim()
        {
            var dict = new ContainerUtils.DictionaryOptimised_NormalType<int, string>();
            dict.Add(3, "c");
            dict.Add(1, "a");
            dict.Add(2, "b");
            dict.Remove(1);

            var seen = new List<int>();
            dict.ForEachIterator((k, v, i) => { Assert.Equal(seen.Count, i); seen.Add(k); });
            Assert.Equal(new[] { 3, 2 }, seen);

            string first = null;
            Assert.True(dict.TryGetElement(1, ref first));
            Assert.Equal("b", first);
            Assert.Equal(1, dict.GetKeyIndex((a, b) => a == b, 2));
            Assert.Equal(-1, dict.GetKeyIndex((a, b) => a == b, 1));

            // Moving the head to the tail, as the battle panel rotates its cards.
            Assert.True(dict.TryGetElement(0, ref first));
            dict.RemoveAt(0);
            dict.Add(3, first);
            Assert.Equal(new List<int> { 2, 3 }, dict.keys);
        }

        [Fact]
        public void OrderedDictionaryRemoveByPredicateAndStoppingWalk()
        {
            var dict = new ContainerUtils.DictionaryOptimised_NormalType<int, int>();
            for (int i = 0; i < 5; ++i)
            {
                dict.Add(i, i * 10);
            }
            Assert.True(dict.Remove((k, v) => v >= 30));
            Assert.Equal(3, dict.Count);

            int visited = 0;
            dict.ForEach((k, v) => { visited++; return k == 1; });
            Assert.Equal(2, visited);
        }

        [Fact]
        public void NewTypeDictionaryMakesValueOnce()
        {
            var dict = new ContainerUtils.DictionaryOptimised_NewType<ulong, List<int>>();
            List<int> a, b;
            dict.LazyCheckValue(7, out a);
            a.Add(1);
            dict.LazyCheckValue(7, out b);
            Assert.Same(a, b);
            Assert.Equal(1, dict.Count);
        }

        [Fact]
        public void ListAddToTagIndexPadsAndSetsOneBit()
        {
            var bits = new List<uint> { 1 };
            ContainerUtils.ListAddToTagIndex<uint>(bits, 3, 1, 0);
            Assert.Equal(new List<uint> { 1, 0, 0, 1 }, bits);
            ContainerUtils.ListAddToTagIndex<uint>(bits, 0, 0, 0);
            Assert.Equal(new List<uint> { 0, 0, 0, 1 }, bits);
        }

        [Fact]
        public void CacheDataReloadsOnlyWhenDecisionRefuses()
        {
            int loads = 0;
            bool usable = true;
            var cache = new ContainerUtils.CacheDataByCommand<object>(() => { loads++; return new object(); }, () => usable);
            var first = cache.GetCacheData();
            Assert.Same(first, cache.GetCacheData());
            usable = false;
            Assert.NotSame(first, cache.GetCacheData());
            cache.Release();
            usable = true;
            cache.GetCacheData();
            Assert.Equal(3, loads);
        }

        [Fact]
        public void NpcButtonTypeDigitsComeMostSignificantFirst()
        {
            Assert.Equal(new List<int> { 1, 3, 8 }, UnityUtils.DecimalNumDecompse(138));
            Assert.Empty(UnityUtils.DecimalNumDecompse(0));
        }

        [Fact]
        public void XplRunsEachCommandWithItsArguments()
        {
            var calls = new List<string>();
            XPL.XPLFunction move = ctx =>
            {
                float x, y;
                ctx.SkipMeaningless();
                var st = ctx.PopSingle(out x);
                ctx.SkipMeaningless();
                if (st == XPL.Status.Ok) st = ctx.PopSingle(out y); else y = 0;
                if (st == XPL.Status.Ok) calls.Add("move " + x + " " + y);
                return st;
            };
            XPL.XPLFunction anim = ctx =>
            {
                string name;
                bool loop = false;
                var st = ctx.PopString(out name);
                ctx.PopBool(ref loop);
                calls.Add("anim " + name + " " + loop);
                return st;
            };
            var xpl = new XPL(new[] { new XPL.FunctionInfo("move", move), new XPL.FunctionInfo("anim", anim), new XPL.FunctionInfo(null, null) });
            xpl.Load("move 1.5 -2\nanim run true; anim idle");
            Assert.Equal(XPL.Status.Ok, xpl.Run());
            Assert.Equal(new[] { "move 1.5 -2", "anim run True", "anim idle False" }, calls);

            xpl.Load("move 1\nanim run");
            Assert.Equal(XPL.Status.kNone, xpl.Run());
            xpl.Load("jump 1");
            Assert.Equal(XPL.Status.kNone, xpl.Run());
        }

        [Fact]
        public void BinaryWriterAndReaderShareTheBuffer()
        {
            var buffer = new byte[64];
            var writer = new FastestBinaryWriter(buffer);
            var reader = new FastestBinaryReader(buffer);
            writer.Write(0x12345678u);
            writer.Write(-2.5f);
            writer.Write("name");
            Assert.Equal(0x12345678u, reader.ReadUInt32());
            Assert.Equal(-2.5f, reader.ReadSingle());
            Assert.Equal("name", reader.ReadString());

            writer.Seek(0, System.IO.SeekOrigin.Begin);
            writer.Write(7u);
            reader.BaseStream.Position = 0;
            Assert.Equal(7u, reader.ReadUInt32());
        }
        class LoggedState : Common.GameManager.IGameState
        {
            readonly string m_name;
            readonly List<string> m_log;

            public LoggedState(string name, List<string> log)
            {
                m_name = name;
                m_log = log;
            }

            public override void Enter(Common.GameManager.StateCue cue) { m_log.Add(m_name + ".Enter"); }
            public override void Leave(Common.GameManager.StateCue cue) { m_log.Add(m_name + ".Leave"); }
        }

        class IdScene : Common.GameManager.IGameScene
        {
            public Common.GameManager.IGameState[] states;

            protected override bool PushState(uint id, object arg = null, Common.GameManager.ReservedAction action = Common.GameManager.ReservedAction.Suspend)
            {
                return PushState(states[id], arg, action, false);
            }
        }

        static IdScene MakeScene(List<string> log)
        {
            var scene = new IdScene();
            scene.states = new Common.GameManager.IGameState[] { new LoggedState("A", log), new LoggedState("B", log), new LoggedState("C", log) };
            return scene;
        }

        [Fact]
        public void PushSelfReplacesOnlyTheCurrentStateAndReplaceStackAllOfThem()
        {
            var log = new List<string>();
            var scene = MakeScene(log);
            scene.PushState(0);
            scene._Update_Internal(0.02f);
            // B is pushed over A, which stays below; PushSelf then swaps B for C.
            scene.PushState(1);
            scene._Update_Internal(0.02f);
            scene.ChangeToState(2, null, Common.GameManager.ReservedAction.PushSelf);
            scene._Update_Internal(0.02f);
            Assert.Equal(new[] { "A.Enter", "B.Enter", "B.Leave", "C.Enter" }, log);
            Assert.Same(scene.states[2], scene.GetCurrentState());

            log.Clear();
            scene.ChangeToState(1, null, Common.GameManager.ReservedAction.ReplaceStack);
            scene._Update_Internal(0.02f);
            Assert.Equal(new[] { "C.Leave", "A.Leave", "B.Enter" }, log);
            // B is alone: popping it leaves no state.
            scene._Update_Internal(0.02f);
            Assert.True(scene.PopState());
            scene._Update_Internal(0.02f);
            Assert.Null(scene.GetCurrentState());
        }
        class ListFilter : WordFilter
        {
            public static string Mask(string text, params string[] words)
            {
                var root = new WordNode(' ', 0);
                foreach (var w in words)
                {
                    AddWordToTree(root, w);
                }
                return ReplaceKeyWords(text, root);
            }
        }

        [Fact]
        public void WordFilterMasksTheLongestListedWordIgnoringCase()
        {
            Assert.Equal("x**y", ListFilter.Mask("xaby", "ab", "abd"));
            Assert.Equal("***!", ListFilter.Mask("Abd!", "ab", "abd"));
            Assert.Equal("a b", ListFilter.Mask("a b", "ab"));
        }
    }
}

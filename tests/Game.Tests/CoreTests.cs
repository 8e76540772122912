/*
 * Exercises three core pieces, each on objects the test builds itself. The first is the XPL
 * command interpreter, running text against a table of named functions. The second is the
 * GameManager scene state stack, whose requests the tests apply by calling _Update_Internal. The
 * third is WordFilter's word-tree masking, tried on a tree built only from the test's own words.
 */
using System.Collections.Generic;
using Common;
using Xunit;

namespace Game.Tests
{
    public class CoreTests
    {
        [Fact]
        public void XplRunsEachCommandWithItsArguments()
        {
            var calls = new List<string>();
            // Reads two floats, skipping separators before each; a call is recorded only when both
            // reads succeed, and the status it returns decides whether Run keeps going.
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
            // The bool is optional: PopBool takes it by ref, so a missing value leaves it false,
            // which "anim idle" shows. The name is recorded even if PopString fails.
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
            // Commands are split by both newline and semicolon. The bool is recorded through
            // bool's ToString, so "true" comes back as "True".
            xpl.Load("move 1.5 -2\nanim run true; anim idle");
            Assert.Equal(XPL.Status.Ok, xpl.Run());
            Assert.Equal(new[] { "move 1.5 -2", "anim run True", "anim idle False" }, calls);

            // "move 1" lacks its second number, so PopSingle fails and Run gives kNone. A name
            // that is not in the table, such as "jump", gives kNone as well.
            xpl.Load("move 1\nanim run");
            Assert.Equal(XPL.Status.kNone, xpl.Run());
            xpl.Load("jump 1");
            Assert.Equal(XPL.Status.kNone, xpl.Run());
        }

        /// <summary>
        /// Appends "name.Enter" and "name.Leave" to a shared log, so a test can check the order of
        /// the transitions.
        /// </summary>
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

            /// <summary>
            /// Maps a numeric id to an index in the states array, so the tests can push 0, 1 and 2
            /// for A, B and C.
            /// </summary>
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
            // Requests take effect only in _Update_Internal, which is why each one is followed by
            // an update before the log is checked.
            scene._Update_Internal(0.02f);
            // B is pushed over A, which stays below; PushSelf then swaps B for C.
            scene.PushState(1);
            scene._Update_Internal(0.02f);
            scene.ChangeToState(2, null, Common.GameManager.ReservedAction.PushSelf);
            scene._Update_Internal(0.02f);
            // PushSelf leaves B and enters C; A, below them, is neither left nor entered again.
            Assert.Equal(new[] { "A.Enter", "B.Enter", "B.Leave", "C.Enter" }, log);
            Assert.Same(scene.states[2], scene.GetCurrentState());

            log.Clear();
            scene.ChangeToState(1, null, Common.GameManager.ReservedAction.ReplaceStack);
            scene._Update_Internal(0.02f);
            // ReplaceStack leaves every state, top first (C, then A), before entering B.
            Assert.Equal(new[] { "C.Leave", "A.Leave", "B.Enter" }, log);
            // B is alone: popping it leaves no state.
            scene._Update_Internal(0.02f);
            Assert.True(scene.PopState());
            scene._Update_Internal(0.02f);
            Assert.Null(scene.GetCurrentState());
        }

        [Fact]
        public void StatesPushedInOneFrameEndWithTheLastOnTop()
        {
            var log = new List<string>();
            var scene = MakeScene(log);
            scene.PushState(0);
            scene.PushState(1);
            // Both pushes are applied in one update: only B, the last one, is entered, and A is
            // never entered at all.
            scene._Update_Internal(0.02f);
            Assert.Same(scene.states[1], scene.GetCurrentState());
            Assert.Equal(new[] { "B.Enter" }, log);
        }

        class ListFilter : WordFilter
        {
            /// <summary>
            /// Builds a fresh tree from the given words and masks the text with it, so results
            /// depend on this list alone.
            /// </summary>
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
            // In "xaby", "abd" is not completed because "y" follows, so the shorter "ab" is masked
            // to give two stars. "Abd!" matches "abd" regardless of case, giving three stars. The
            // space in "a b" breaks the word, so that text is left unchanged.
            Assert.Equal("x**y", ListFilter.Mask("xaby", "ab", "abd"));
            Assert.Equal("***!", ListFilter.Mask("Abd!", "ab", "abd"));
            Assert.Equal("a b", ListFilter.Mask("a b", "ab"));
        }
    }
}

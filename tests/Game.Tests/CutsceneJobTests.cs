using Common;
using NewMission;
using PelnoTra;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 33 through the start's typed commands, against the server stand-in.</summary>
    public class CutsceneJobTests
    {
        /// <summary>
        /// The first quest handed in, the next (10002) is accepted on level map1001, which its
        /// cutscene's name carries: the cutscene plays through uSequencer to its end, then the
        /// quest joins the accepted list and the world's UI comes back.
        /// </summary>
        [Fact]
        public void AcceptedQuestsCutscenePlaysToItsEndThenTheQuestIsTaken()
        {
            using (StartSession session = new StartSession("reel", "1", "Reel"))
            {
                session.RunFramesUntil(() => session.Run("screen").Contains("/TraceMissionPanel(Clone)/Anchor/Offset/TraceButton/MissionName  label"), "the tracked quest");
                session.OpenMenu(4, "tap MissionLogPanel(Clone)/Anchor/Offset/MissionList/misssion_10001/TraceButton");
                USCutscene cutscene = UniSingleton<USCutscene>.Instance;
                session.RunFramesUntil(() => cutscene.isPlaying, "the cutscene");
                Assert.Equal("Sequence_map1001_rats", cutscene.sourceFileName);
                Assert.Null(MissionManager.Instance.GetAcceptedMissionById(10002));
                string screen = session.Run("wait 0.6", "screen");
                Assert.Contains("Cutscenepanel(Clone)", screen);
                Assert.DoesNotContain("MainPanel(Clone)", screen);

                session.RunFramesUntil(() => !cutscene.isPlaying && cutscene.loadingStatus == USCutscene.LoadingStatus.None, "the cutscene's end");
                Assert.NotNull(MissionManager.Instance.GetAcceptedMissionById(10002));
                // Played once per role: the record the client checks before a cutscene plays.
                Assert.True(USCutscene.HasPlayedTheFirstEnterCutscene("Sequence_map1001_rats"));
                screen = session.Run("wait 0.2", "screen");
                Assert.DoesNotContain("Cutscenepanel(Clone)", screen);
                Assert.Contains("/TraceMissionPanel(Clone)/Anchor/Offset/TraceButton/MissionName  label \"Pests in the Mine\"", screen);
            }
        }
    }
}

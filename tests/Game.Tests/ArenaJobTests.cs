using System;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The arena, the cross-server arena and pet PVE (job 26), from the start through typed
    /// commands, against the server stand-in; one client for the class.
    /// </summary>
    public class ArenaJobTests : IClassFixture<ArenaJobTests.World>
    {
        public sealed class World : IDisposable
        {
            public readonly StartSession session = new StartSession("ares", "1", "Ares");

            public World()
            {
                session.RunFramesUntil(() => session.Run("screen").Contains("/TraceButton/MissionName  label"), "the main panel");
            }

            public void Dispose()
            {
                session.Dispose();
            }
        }

        const string Frame = "CheckInPanel(Clone)/Anchor/Offset/Content/ArenaPanel/Anchor/Offset/ContentsFrame/";
        readonly StartSession m_session;

        public ArenaJobTests(World world)
        {
            m_session = world.session;
        }

        [Fact]
        public void ArenaListsTheRanksAboveAndAChallengeShowsTheResult()
        {
            m_session.Run("tap MainPanel(Clone)/TopLeft/MyHeadOffset/Head", "wait 0.5", "tap MainMenuPanel(Clone)/Anchor/Offset/Panel/Grid/22", "wait 1",
                "tap CheckInPanel(Clone)/Anchor/Offset/Pagebutton/PvpButton", "wait 1");
            string arena = m_session.Run("screen " + Frame.TrimEnd('/'));
            Assert.Contains("/ArenaRank_Label  label \"Rank 6\"", arena);
            Assert.Contains("/ArenaChallengeCount_Label  label \"Challenges left : 5\"", arena);
            Assert.Contains("/ChallengeCard_Component3/Contents/Name  label \"Arena Guard 5\"", arena);

            // The refresh is still cooling down: the client sends nothing.
            m_session.Run("tap " + Frame + "PlayerArenaInteraction/RefreshOpponent_Btn", "wait 0.5");
            Assert.Single(m_session.serverLog.FindAll(line => line.StartsWith("arena: ladder to role 10001")));

            m_session.Run("tap " + Frame + "PlayerCardsShow/PlayerCardsGrid/Container/ChallengeCard_Component3/Contents/Challenge_Btn", "wait 0.5",
                "tap LeveledMessageBox(Clone)/Anchor/Offset/ButtonOne", "wait 1");
            Assert.True(m_session.ServerLogged("arena: role 10001 challenges rank 5 (Arena Guard 5, capacity 100 vs 50) -> won, now rank 5"));
            string end = m_session.Run("screen ArenaChallengingPanel(Clone)/SubPanel/BattleEndPanel");
            Assert.Contains("/BattleResultLabel  label \"Victory\"", end);
            Assert.Contains("/RankLabel  label \"Your rank: 5\"", end);
            m_session.Run("tap ArenaChallengingPanel(Clone)/SubPanel/BattleEndPanel/BG/ClosePanelBtn", "wait 0.5");
        }
    }
}

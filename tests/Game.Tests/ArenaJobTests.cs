using System;
using System.Linq;
using Goods;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The arena, the cross-server arena and pet PVE, from the start through typed
    /// commands, against the server stand-in; one client for the class.
    /// </summary>
    public class ArenaJobTests : IClassFixture<ArenaJobTests.World>
    {
        /// <summary>
        /// Its constructor blocks until the screen dump shows the MissionName label, so no test
        /// starts before the main panel exists; Dispose closes the session once, after the last
        /// test of the class.
        /// </summary>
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

        /// <summary>
        /// Kept with a trailing slash so child names can be appended for taps; TrimEnd removes it
        /// when the frame itself is dumped with "screen".
        /// </summary>
        const string Frame = "CheckInPanel(Clone)/Anchor/Offset/Content/ArenaPanel/Anchor/Offset/ContentsFrame/";
        readonly StartSession m_session;

        public ArenaJobTests(World world)
        {
            m_session = world.session;
        }

        [Fact]
        public void ArenaListsTheRanksAboveAndAChallengeShowsTheResult()
        {
            // OpenMenu takes a number and then the commands to run once the menu is open; here
            // they open the PvP page and wait a second for it to fill.
            m_session.OpenMenu(22, "tap CheckInPanel(Clone)/Anchor/Offset/Pagebutton/PvpButton", "wait 1");
            string arena = m_session.Run("screen " + Frame.TrimEnd('/'));
            Assert.Contains("/ArenaRank_Label  label \"Rank 6\"", arena);
            Assert.Contains("/ArenaChallengeCount_Label  label \"Challenges left : 5\"", arena);
            Assert.Contains("/ChallengeCard_Component3/Contents/Name  label \"Arena Guard 5\"", arena);

            // The refresh is still cooling down: the client sends nothing.
            int ladders = m_session.ServerLogCount(line => line.StartsWith("arena: ladder to role 10001"));
            m_session.Run("tap " + Frame + "PlayerArenaInteraction/RefreshOpponent_Btn", "wait 0.5");
            Assert.Equal(ladders, m_session.ServerLogCount(line => line.StartsWith("arena: ladder to role 10001")));

            // Challenges the third card, the one shown as Arena Guard 5, and confirms the message
            // box with its first button.
            m_session.Run("tap " + Frame + "PlayerCardsShow/PlayerCardsGrid/Container/ChallengeCard_Component3/Contents/Challenge_Btn", "wait 0.5",
                "tap LeveledMessageBox(Clone)/Anchor/Offset/ButtonOne");
            // The battle's result arrives asynchronously, so frames are run until the server has
            // logged it; the extra wait lets the end panel fill before it is dumped.
            m_session.RunFramesUntil(() => m_session.ServerLogged("arena: ladder result to role 10001"), "the challenge's result");
            m_session.Run("wait 0.5");
            // Starting from rank 6 and beating rank 5, the role ends at rank 5, which the end
            // panel below repeats.
            Assert.True(m_session.ServerLogged("arena: role 10001 challenges rank 5 (Arena Guard 5, capacity 100 vs 50) -> won, now rank 5"));
            string end = m_session.Run("screen ArenaChallengingPanel(Clone)/SubPanel/BattleEndPanel");
            Assert.Contains("/BattleResultLabel  label \"Victory\"", end);
            Assert.Contains("/RankLabel  label \"Your rank: 5\"", end);
            // Back on map 1001, the arena page asks for the changed ladder.
            m_session.Run("tap ArenaChallengingPanel(Clone)/SubPanel/BattleEndPanel/BG/ClosePanelBtn");
            // Closing the end panel returns to the arena page, which asks the server again; the
            // exact line ties together the new rank and the challenge count.
            m_session.RunFramesUntil(() => m_session.ServerLogged("arena: ladder to role 10001: rank 5, 3 targets, 1/5 challenges"), "the changed ladder");
            m_session.Run("wait 1");
        }

        [Fact]
        public void PetPveListsTheStagesRefusesASweepWithoutThreeStarsAndFightsTheFirst()
        {
            const string pve = "PetActivityPanel(Clone)/Anchor/PVE/";
            // Opens menu 37 and taps the first stage node; the dump below checks its label, its
            // stamina of 20/100 and its money gift of 50.
            m_session.OpenMenu(37, "tap " + pve + "Catalog/node1", "wait 0.7");
            string panel = m_session.Run("screen " + pve.TrimEnd('/'));
            Assert.Contains("/Catalog/node1/Label  label \"Stage 1\"", panel);
            Assert.Contains("/Power/Stuff/Value  label \"20/100\"", panel);
            Assert.Contains("/Gift/Money/Value  label \"50\"", panel);

            // A sweep is refused here, so the only result is the system message checked on the
            // next line.
            m_session.Run("tap " + pve + "Power/ButtonCleanOut", "wait 0.5");
            Assert.Contains("/Describe(Clone)  label \"Clear the stage with three stars to sweep it.\"", m_session.Run("screen SystemInfoPanel(Clone)"));

            // The battle: two pets of 100 HP hitting for 30 against one monster of 80 HP hitting for 10.
            int potions = BackpackInfoManager.Instance.GetItemCountInBag(5001);
            m_session.Run("tap " + pve + "Power/ButtonBattle", "wait 0.5");
            // The monster's 80 HP takes three hits of 30 (90), so the two pets win; the stage's
            // stamina cost shows as 20 falling to 15 here and in the panel below.
            Assert.True(m_session.ServerLogged("arena: role 10001 fights pet stage 1: 2 pet(s) vs 1 monster(s), 4 result(s), won; stamina 15"));
            // The battle plays out over frames; only when the server logs its end with three stars
            // is the result panel read.
            m_session.RunFramesUntil(() => m_session.ServerLogged("arena: pet battle of stage 1 ends for role 10001: won, 3 star(s)"), "the pet battle's end");
            m_session.Run("wait 0.5");
            string result = m_session.Run("screen PetRoundBattleResultPanel(Clone)");
            Assert.Contains("/WinTitle  label \"Victory\"", result);
            Assert.Contains("/StarPoint/Star3  sprite SmallStar", result);
            Assert.Contains("/MoneyPoint/Num  label \"50\"", result);
            // The win's gift is in the bag.
            Assert.Equal(potions + 1, BackpackInfoManager.Instance.GetItemCountInBag(5001));
            m_session.Run("tap PetRoundBattleResultPanel(Clone)/Anchor/Offset/Point/BtnPoint/Quit_Button", "wait 0.5");
            panel = m_session.Run("screen " + pve.TrimEnd('/'));
            // Back on the stage list, the stamina has dropped by 5, and the second stage is
            // listed.
            Assert.Contains("/Power/Stuff/Value  label \"15/100\"", panel);
            Assert.Contains("/Catalog/node2/Label  label \"Stage 2\"", panel);
            m_session.Run("tap PetActivityPanel(Clone)/Anchor/ButtonClose", "wait 0.5");
        }

        /// <summary>
        /// The cross-server arena: alone, the start finds no match; a second player (a child start)
        /// readies, the start meets its team in the ring.
        /// </summary>
        [Fact]
        public void CrossServerArenaMeetsAnotherReadiedPlayerInTheRing()
        {
            // These steps are shared by both players: the PvP page, entry 25 on its list, then
            // that entry's challenge button, which opens the prepare panel.
            string[] prepare = { "tap CheckInPanel(Clone)/Anchor/Offset/Pagebutton/PvpButton", "wait 0.5", "tap CheckInPanel(Clone)/Anchor/Offset/ScrollView/PvpButton/25", "wait 0.5",
                "tap CheckInPanel(Clone)/Anchor/Offset/Content/25/ButtonChallenge", "wait 1" };
            const string start = "tap ArenaPreparePanel(Clone)/Anchor/TeamPrepare/StartButton";
            m_session.OpenMenu(22, prepare);
            Assert.Contains("/TeamList/TeamItem(Clone)/Force  label \"100\"", m_session.Run("screen ArenaPreparePanel(Clone)"));
            m_session.Run(start, "wait 0.5");
            // With no second team readied, starting finds no match, as the server logs.
            Assert.True(m_session.ServerLogged("arena: role 10001 starts the cross-server arena: no other team ready, no match"));

            // A second client logs in as Bea; the server's later log lines name it role 10002.
            StartSession.Child other = m_session.StartChild("ares2", "Bea");
            // Resends the dump until Bea's name appears, which shows the child is in the game
            // before any taps are sent.
            other.SendUntilPrinted("screen MainPanel(Clone)/TopLeft/MyHeadOffset", "MyHeadOffset/Name  label \"Bea\"");
            // The child opens the menu itself, by tapping its head and then grid entry 22, and
            // then runs the same prepare steps.
            foreach (string line in new[] { "tap MainPanel(Clone)/TopLeft/MyHeadOffset/Head", "wait 0.2", "tap MainMenuPanel(Clone)/Anchor/Offset/Panel/Grid/22", "wait 1" }.Concat(prepare))
            {
                other.Send(line);
            }
            // Starting before role 10002 is ready would end in "no match" as above, so the test
            // waits for the server to log it first.
            m_session.RunFramesUntil(() => m_session.ServerLogged(l => l.StartsWith("arena: role 10002 readies")), "the other team ready");
            m_session.Run(start);
            m_session.RunFramesUntil(() => m_session.ServerLogged("arena: cross-server result to role 10001: camp 1 won"), "the cross-server result");
            m_session.Run("wait 0.5");
            string result = m_session.Run("screen ArenaResultPanel(Clone)");
            Assert.Contains("/Info/Value  label \"Your team won!\"", result);
            // The rank list of the result panel shows Bea as its second item.
            Assert.Contains("/Grid/RankItemClone(Clone)#2/0  label \"Bea\"", result);
            // The other side of the same match sees the loss.
            other.SendUntilPrinted("screen ArenaResultPanel(Clone)/Anchor/Info", "Info/Value  label \"Your team lost.\"");

            m_session.Run("tap ArenaResultPanel(Clone)/Anchor/Button", "wait 0.5");
            // Waits until the server logs the return to map 1001, so the shared session is back on
            // the map when the test ends.
            m_session.RunFramesUntil(() => m_session.ServerLogged("fight: role 10001 goes to map 1001"), "the way back");
            m_session.Run("wait 3");
        }
    }
}

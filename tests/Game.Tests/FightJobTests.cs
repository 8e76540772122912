using System;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Skills, the fight on map 1001 and the companions, from the start through typed commands,
    /// against the server stand-in; one client for the class.
    /// </summary>
    public class FightJobTests : IClassFixture<FightJobTests.World>
    {
        /// <summary>
        /// xUnit makes one World for this class and disposes it after the class's last test, so the
        /// client started here lives through every test below.
        /// </summary>
        public sealed class World : IDisposable
        {
            /// <summary>
            /// This field initialiser runs before the World constructor body, so the body's wait
            /// for the monster starts only once character creation has been reached.
            /// </summary>
            public readonly StartSession session = Start();

            /// <summary>
            /// A start in a test process where an earlier client ran: the skill protos are read
            /// again from the tables the session loaded into this client's new Lua database.
            /// </summary>
            public static StartSession Start()
            {
                StartSession session = new StartSession("hero", "1", "Ayla");
                // The && chain short-circuits: while sharedInstanceUnsafe is still null, or there
                // is no tick scene yet, the later calls are not made. Polling continues until the
                // current state is CreatePlayerState. The last argument names the condition being
                // awaited.
                session.RunFramesUntil(() => GameSceneManager.sharedInstanceUnsafe != null && GameSceneManager.sharedInstance.GetCurrentTickScene() != null
                    && GameSceneManager.sharedInstance.GetCurrentTickScene().GetCurrentState() is CreatePlayerState, "character creation");
                // This has to follow the wait; called earlier, it would run before the session has
                // reached character creation.
                Singleton<SkillManager>.Instance.Initialize();
                return session;
            }

            public World()
            {
                // This exact line fixes ids the tests rely on: monster 800001 of kind 3001, near
                // role 10001, which is the local player in every later log check.
                session.RunFramesUntil(() => session.ServerLogged("fight: monster 800001 (3001) at (67, 67) near role 10001"), "the monster");
                // Gives the client more game time after the monster appears, before any test
                // starts typing commands.
                session.Run("wait 8");
            }

            /// <summary>
            /// Ends the shared client once all the tests of the class are done.
            /// </summary>
            public void Dispose()
            {
                session.Dispose();
            }
        }

        /// <summary>
        /// The one session from the fixture. Each test reads and changes its state, and xUnit does
        /// not promise the order of the tests, so any test may follow any other.
        /// </summary>
        readonly StartSession m_session;

        public FightJobTests(World world)
        {
            m_session = world.session;
        }

        [Fact]
        public void SkillPanelListsTheCareersSkillsAndAnUpgradeTakesTheGold()
        {
            // The returned text is what the screen command printed: one line per node, made of the
            // node path, two spaces, a kind (label, sprite) and a value. So each Contains checks
            // one node.
            string screen = m_session.OpenMenu(7, "wait 1", "screen SkillPanel(Clone)");
            Assert.Contains("/Name/Label  label \"Slash\"", screen);
            Assert.Contains("/Name/Label  label \"Shield Bash\"", screen);

            // Slash, the first row, is the one shown; only this test raises it (from level 1).
            screen = m_session.Run("tap DetailInfo/ButtonUp", "wait 1", "screen SkillPanel(Clone)/Anchor/Offset", "tap Close_Button");
            // The server records level 2. The detail view then shows the new current level (75
            // damage) and the next one (100 damage).
            Assert.True(m_session.ServerLogged("fight: role 10001 skill 1101 to level 2 for 100 gold"));
            Assert.Contains("DetailInfo/Cur/Content  label \"Deals 75 damage.\"", screen);
            Assert.Contains("DetailInfo/Next/Content  label \"Deals 100 damage.\"", screen);
            // The skill's own row shows the new level and text.
            Assert.Contains("Point/1101/Skill_Content/Name/Label  label \"Slash\"", screen);
            // The row's level label and description are checked too, to show the list row itself
            // was refreshed, not only the detail view.
            Assert.Contains("Point/1101/Skill_Content/Level/Label  label \"2\"", screen);
            Assert.Contains("Point/1101/Skill_Content/Describel/Label  label \"Deals 75 damage.\"", screen);
        }

        [Fact]
        public void PadSkillHitsTheMonsterUntilItDiesAndTheRewardComes()
        {
            // Looked up before the fight so that the same object's Hp can be read after it dies.
            PelnoTra.Monster monster = WorldState.activeScene.Find<PelnoTra.Monster>(800001);
            string screen = m_session.Run("tap AllSkill/Skill_1/Button", "wait 1", "screen MainPanel(Clone)/TopLeft/OtherHeadOffset");
            // An 80-damage hit leaving 40 HP means the monster started at 120, so a second
            // 80-damage hit has to kill it.
            Assert.True(m_session.ServerLogged("fight: role 10001 skill 1102 (level 1) hits 800001 for 80, 40 HP left"));
            Assert.Contains("OtherHeadOffset/Name  label \"Mine Rat\"", screen);

            // The second cast's 80 damage is more than the 40 HP left.
            m_session.Run("tap AllSkill/Skill_1/Button", "wait 1");
            Assert.True(m_session.ServerLogged("fight: monster 800001 dies; role 10001 killed it"));
            // A prefix match, because the exp line carries more text after the amount.
            Assert.True(m_session.ServerLogged(l => l.StartsWith("game: role 10001 gets 2 exp")));
            Assert.True(m_session.ServerLogged("items: role 10001 gets 5002 x1"));
            Assert.Equal(0, monster.props.GetBaseProp<int>(RolebaseAttribute.Hp));
            // This is a lower bound (>= 2) rather than an equality, because other tests sharing
            // the session may already have given the player exp.
            Assert.True(WorldState.activeScene.GetLocalPlayer().props.GetBaseProp<int>(RolebaseAttribute.Exp) >= 2);

            // The mistake: the pad's skill with no monster left to hit; the client's own target
            // check keeps the cast from being sent.
            int fights = m_session.ServerLogCount(l => l.StartsWith("fight:"));
            m_session.Run("tap AllSkill/Skill_0/Button", "wait 1");
            Assert.Equal(fights, m_session.ServerLogCount(l => l.StartsWith("fight:")));
        }

        [Fact]
        public void MountPanelListsThePetsAndOneIsCalledOut()
        {
            const string list = "MAndPPanel(Clone)/Anchor/Offset/ListPanel/";
            // The pet out stands beside the player on the map.
            PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
            Assert.NotNull(player.FindSystemPet());
            string screen = m_session.OpenMenu(5, "wait 1", "screen " + list + "Content");
            // The server reports the pet count when the panel opens.
            Assert.True(m_session.ServerLogged("companions: role 10001 has 2 pet(s)"));
            Assert.Contains("Content/List/1/Item/Quality  sprite Gridbak_1", screen);
            Transform panel = GameObject.Find("MAndPPanel(Clone)").transform;
            // Before the call-out, row 0 carries the active Battle mark and row 1 does not; the
            // asserts after the call-out check that the two swap.
            Assert.True(panel.Find("Anchor/Offset/ListPanel/Content/List/0/Battle").gameObject.activeSelf);
            Assert.False(panel.Find("Anchor/Offset/ListPanel/Content/List/1/Battle").gameObject.activeSelf);

            // Tapping row 1 selects the second pet, ButtonChange calls it out, and the screen
            // command then prints its Surface view.
            screen = m_session.Run("tap " + list + "Content/List/1", "wait 1", "tap ButtonChange", "wait 1", "screen " + list + "MAndPInfoBasePanel/Content/Surface");
            Assert.True(m_session.ServerLogged("companions: role 10001 calls out pet 2"));
            Assert.Contains("Surface/Name  label \"Grey Wolf\"", screen);
            // The pet called out comes onto the map in place of the one sent to rest.
            Assert.Equal(2, player.FindSystemPet().id);
            Assert.False(panel.Find("Anchor/Offset/ListPanel/Content/List/0/Battle").gameObject.activeSelf);
            Assert.True(panel.Find("Anchor/Offset/ListPanel/Content/List/1/Battle").gameObject.activeSelf);
            // The mistake: calling out the pet that is out; the client takes the button's collider away.
            Assert.False(panel.Find("Anchor/Offset/ListPanel/MAndPInfoBasePanel/Content/Attribute/Up/ButtonChange").GetComponent<BoxCollider>().enabled);
            // The panel is closed so that the main panel's pet head can be tapped next.
            m_session.Run("tap MAndPPanel(Clone)/Anchor/Offset/ButtonClose", "wait 1");

            // The main panel's pet head calls the pet back and out again.
            screen = m_session.Run("tap PetHeadOffset/RecallBtn", "wait 1", "screen PetHeadOffset");
            Assert.True(m_session.ServerLogged("companions: role 10001 pet 2 called back"));
            Assert.Contains("PetHeadOffset/Name  label \"Grey Wolf\"", screen);
            // The RecallBtn label flips with the pet: "Call out" while it rests, and "Call back"
            // once it is out again.
            Assert.Contains("PetHeadOffset/RecallBtn  label \"Call out\"", screen);
            // While called back, the player has no pet on the map.
            Assert.Null(player.FindSystemPet());
            screen = m_session.Run("tap PetHeadOffset/RecallBtn", "wait 1", "screen PetHeadOffset");
            Assert.True(m_session.ServerLogged("companions: role 10001 pet 2 out again"));
            Assert.Contains("PetHeadOffset/RecallBtn  label \"Call back\"", screen);

            // The mount button rides the pet out, and dismounts (the player may be riding already, as a quest's long walk rides).
            bool riding = player.mounted;
            // The loop taps Mount twice whatever the starting state. From not riding it waits for
            // Mounted and then None; from riding, for None and then Mounted. Both i and riding
            // change together after each pass.
            for (int i = 0; i < 2; i++, riding = !riding)
            {
                m_session.Run("tap MainPanel(Clone)/Left/Mount");
                m_session.RunFramesUntil(() => player.mountState == (riding ? PelnoTra.TMountState.None : PelnoTra.TMountState.Mounted), riding ? "the dismount" : "the ride");
            }
            // Both log lines hold after the loop in either starting order, because one ride and
            // one dismount always happen.
            Assert.True(m_session.ServerLogged("companions: role 10001 rides pet 2"));
            Assert.True(m_session.ServerLogged(l => l.StartsWith("companions: role 10001 dismounts at")));
        }

        [Fact]
        public void PetEquipmentPieceGoesALevelUpForItsMaterial()
        {
            const string equip = "MAndPPanel(Clone)/Anchor/Offset/EquipPanel/";
            string screen = m_session.OpenMenu(32, "wait 1", "screen " + equip + "Equip");
            Assert.Contains("Equip/0/Right/Name/Label  label \"Pet Collar\"", screen);
            // Piece 0, the Pet Collar, starts at level 1; the upgrade below takes it to 2 for 10
            // of item 5002.
            Assert.Contains("Equip/0/Level/Label  label \"1\"", screen);

            screen = m_session.Run("tap " + equip + "Content/Attribute/ButtonUpdate", "wait 1", "screen " + equip + "Equip");
            Assert.True(m_session.ServerLogged("companions: role 10001 pet equipment 1 to level 2 for 10 of item 5002"));
            Assert.Contains("Equip/0/Level/Label  label \"2\"", screen);

            // The mistake: the next level without its material; the client shows where the material comes from.
            screen = m_session.Run("tap " + equip + "Content/Attribute/ButtonUpdate", "wait 1", "screen ItemJumpPanel(Clone)",
                "tap ItemJumpPanel(Clone)/Anchor/Offset/CloseBtn", "wait 0.5", "tap MAndPPanel(Clone)/Anchor/Offset/ButtonClose", "wait 1");
            // The screen command ran before the close taps, so its output begins with the jump
            // panel's root node.
            Assert.StartsWith("ItemJumpPanel(Clone)", screen);
            // Checks that the server logged no refusal for this piece.
            Assert.False(m_session.ServerLogged("companions: role 10001 pet equipment 1 level up refused"));
        }

        [Fact]
        public void PartnerPanelOpensOnTheServersReplyAndATeamIsMade()
        {
            string screen = m_session.OpenMenu(28, "wait 1", "screen PartnerPanel(Clone)/Anchor/Offset/My_Team");
            // With 0 members the team count reads "0/5".
            Assert.True(m_session.ServerLogged("companions: role 10001 partner team of 0 member(s)"));
            Assert.Contains("My_Team/Information/Num  label \"0/5\"", screen);

            // The mistake: leaving a team the player is not in; the client offers to make one.
            screen = m_session.Run("tap Information/Button/Quit", "wait 1", "screen My_Team/ToMakeTeam");
            Assert.StartsWith("My_Team/ToMakeTeam", screen);

            // Building the team makes the player (role 10001, "Ayla") its only member, so the
            // count reads "1/5".
            screen = m_session.Run("tap ToMakeTeam/BuildTeam", "wait 1", "screen PartnerPanel(Clone)/Anchor/Offset/My_Team/Information", "tap PartnerPanel(Clone)/Anchor/Offset/Close_Button", "wait 0.5");
            Assert.True(m_session.ServerLogged("companions: role 10001 creates a partner team"));
            Assert.Contains("Information/List/10001/Name  label \"Ayla\"", screen);
            Assert.Contains("Information/Num  label \"1/5\"", screen);

            // A second player (a child start) is made a friend, then invited from the friend list: it agrees, and leaves.
            const string friends = "FriendsPanel(Clone)/Anchor/";
            // The child is a second client. Its role, 10002, shows up in the grid node names and
            // log lines below.
            StartSession.Child other = m_session.StartChild("hero2", "Pia");
            // The child's own head label must read Pia before the main client searches for that
            // name.
            other.SendUntilPrinted("screen MainPanel(Clone)/TopLeft/MyHeadOffset", "MyHeadOffset/Name  label \"Pia\"");
            m_session.OpenMenu(3, "tap " + friends + "Option/D_AddFriend", "type " + friends + "Content4/Anchor/Input Pia", "tap " + friends + "Content4/Anchor/Button", "wait 1",
                "tap " + friends + "Content4/Panel/UIGrid/10002/Button");
            // Each request is awaited in the server log before the child taps SureButton, so that
            // tap reaches the dialog the request raised.
            m_session.RunFramesUntil(() => m_session.ServerLogged("social: \"Ayla\" asks \"Pia\" to be friends -> 1"), "the ask");
            m_session.Run("wait 1");
            other.Send("tap UIMessagePanel(Clone)/Anchor/Offset/SureButton");
            m_session.RunFramesUntil(() => m_session.ServerLogged("social: \"Pia\" agrees to be friends with \"Ayla\": friends"), "the friends");
            m_session.Run("wait 0.5", "tap " + friends + "Option/A_FriendList", "wait 0.5", "tap " + friends + "Content1/UIGrid/10002/Partner");
            m_session.RunFramesUntil(() => m_session.ServerLogged("companions: role 10001 invites role 10002 into the partner team of role 10001"), "the invite");
            m_session.Run("wait 1");
            other.Send("tap UIMessagePanel(Clone)/Anchor/Offset/SureButton");
            m_session.RunFramesUntil(() => m_session.ServerLogged("companions: role 10002 joins the partner team of role 10001"), "the partner");
            screen = m_session.Run("wait 0.5", "tap " + friends + "ButtonClose", "wait 0.5", "tap MainPanel(Clone)/TopLeft/MyHeadOffset/Head", "wait 0.2",
                "tap MainMenuPanel(Clone)/Anchor/Offset/Panel/Grid/28", "wait 1", "screen PartnerPanel(Clone)/Anchor/Offset/My_Team/Information");
            Assert.Contains("Information/List/10002/Name  label \"Pia\"", screen);
            Assert.True(m_session.ServerLogged("social: looks of role 10002 for \"Ayla\": 0 piece(s) worn"));
            Assert.Contains("Information/Num  label \"2/5\"", screen);
            // The child opens the same partner panel through its head and menu grid 28, quits, and
            // confirms. The commands are sent one at a time, in this order.
            foreach (string line in new[] { "tap MainPanel(Clone)/TopLeft/MyHeadOffset/Head", "wait 0.2", "tap MainMenuPanel(Clone)/Anchor/Offset/Panel/Grid/28", "wait 1",
                "tap Information/Button/Quit", "wait 0.5", "tap SysTemMessagePanel(Clone)/Anchor/Offset/ButtonOne" })
            {
                other.Send(line);
            }
            m_session.RunFramesUntil(() => m_session.ServerLogged("companions: role 10002 leaves the partner team of 2 member(s)"), "the partner leaving");
            // Once the partner has left, the count falls back from "2/5" to "1/5".
            Assert.Contains("Information/Num  label \"1/5\"", m_session.Run("wait 0.5", "screen PartnerPanel(Clone)/Anchor/Offset/My_Team/Information/Num", "tap PartnerPanel(Clone)/Anchor/Offset/Close_Button"));
        }

        [Fact]
        public void WingPanelShowsTheWingAndFeathersTakeItALevelUp()
        {
            string screen = m_session.OpenMenu(42, "wait 1", "screen wing(Clone)");
            Assert.Contains("Left/Exp/ExpDislay/ExpDesc  label \"0/100\"", screen);

            // The mistake: adding experience with no feather chosen; the client asks for one first.
            int wings = m_session.ServerLogCount(l => l.Contains(" wing "));
            m_session.Run("tap ExpAdd/Button", "wait 1");
            Assert.Equal(wings, m_session.ServerLogCount(l => l.Contains(" wing ")));

            // Feather 5002 is picked in ItemSelectPanel by its item id before ExpAdd is tapped.
            screen = m_session.Run("tap ItemAdd/Button", "wait 1", "tap ItemSelectPanel(Clone)/Panel/5002/Item", "wait 1", "tap ExpAdd/Button", "wait 1",
                "screen wing(Clone)/Anchor/Offset/Left", "tap wing(Clone)/Anchor/Offset/Close_Button");
            Assert.True(m_session.ServerLogged("companions: role 10001 wing feather 5002: level 2, exp 0"));
            // The feather takes the wing to level 2 with exp back at 0, so the bar reads 0 out of
            // level 2's 200.
            Assert.Contains("ExpDesc  label \"0/200\"", screen);
        }

        [Fact]
        public void TransformPanelShowsTheCareersCardsAndOneIsLit()
        {
            string screen = m_session.OpenMenu(18, "wait 1", "screen TransformCard/List/Offset/1");
            Assert.Contains("Offset/1/Name  label \"Stone Guard\"", screen);
            // Card 1 starts unlit at level 0.
            Assert.Contains("Offset/1/Lv  label \"0\"", screen);

            screen = m_session.Run("tap TransformCard/List/Offset/1", "wait 1", "tap SysTemMessagePanel(Clone)/Anchor/Offset/ButtonOne", "wait 1",
                "screen TransformCard/List/Offset/1");
            // Lighting card 1 takes 5 fragments of 5002; level 2 then takes 10 more.
            Assert.True(m_session.ServerLogged("companions: role 10001 card 1 gets 5 fragment(s) 5002"));
            Assert.True(m_session.ServerLogged("companions: role 10001 card 1 to level 1"));
            Assert.Contains("Offset/1/Lv  label \"1\"", screen);

            // The lit card's panel improves it with the next level's fragments from the bag.
            screen = m_session.Run("tap TransformCard/List/Offset/1", "wait 1", "tap Other/ImproBtn", "wait 1", "screen TransformCard/List/Offset/1",
                "tap TransformCardPanel(Clone)/Anchor/Offset/Close", "tap TransformNewPanel(Clone)/Anchor/Offset/Close");
            Assert.True(m_session.ServerLogged("companions: role 10001 card 1 gets 10 fragment(s) 5002"));
            Assert.True(m_session.ServerLogged("companions: role 10001 card 1 to level 2"));
            Assert.Contains("Offset/1/Lv  label \"2\"", screen);
        }

        /// <summary>
        /// A copy: a skill level's material sends the player from the skill panel to the
        /// copy that gives it; the copy is entered, its monster beaten and the copy left.
        /// </summary>
        [Fact]
        public void MaterialLeadsToTheCopyWhichIsEnteredClearedAndLeft()
        {
            StartSession session = m_session;
            // Shield Bash's second level takes a Mine Crystal the bag lacks: the client names where it
            // comes from, and sends nothing.
            string screen = session.OpenMenu(7, "wait 1", "tap Initiative_Content/Panel/Point/1102/Background", "wait 0.5", "tap DetailInfo/ButtonUp", "wait 1", "screen ItemJumpPanel(Clone)");
            // The prefix covers an upgrade line for 1102 at any level.
            Assert.False(session.ServerLogged(l => l.StartsWith("fight: role 10001 upgrade skill 1102")));
            Assert.Contains("ItemJumpPanel(Clone)/Anchor/Offset/ItemName  label \"Mine Crystal\"", screen);
            Assert.Contains("Tips/Clone(Clone)/Label  label \"Copies\"", screen);

            screen = session.Run("tap Tips/Clone(Clone)", "wait 1", "screen CopyPanel(Clone)");
            Assert.Contains("CopyPanel(Clone)/Anchor/Offset/Name  label \"Old Mine\"", screen);

            session.Run("tap CopyPanel(Clone)/Anchor/Offset/ButtonEnter");
            // Entry is confirmed first by the server's map-load line for 1002, and then by the
            // client's own map id.
            session.RunFramesUntil(() => session.ServerLogged("game: role 10001 loaded map 1002, in the world"), "the copy");
            session.Run("wait 8");
            Assert.Equal(1002, WorldState.activeScene.mapId);

            // Two taps of Skill_1 with a one-second wait between them. The copy counts as cleared
            // only once the server logs it.
            session.Run("tap AllSkill/Skill_1/Button", "wait 1", "tap AllSkill/Skill_1/Button");
            session.RunFramesUntil(() => session.ServerLogged("fight: role 10001 clears copy 1002"), "the copy's result");
            // The result panel is printed after "wait 4", and its gold label reads 20.
            screen = session.Run("wait 4", "screen CopyResultPanel(Clone)");
            Assert.Contains("Past/Gold  label \"20\"", screen);
            // The drop given is listed (an item in the first slot).
            Assert.NotNull(GameObject.Find("CopyResultPanel(Clone)").transform.Find("Anchor/Offset/Items/DropItem/Clone(Clone)/Item(Clone)"));

            session.Run("tap CopyResultPanel(Clone)/Anchor/Offset/LeavePrompt");
            session.RunFramesUntil(() => session.ServerLogged("fight: role 10001 goes to map 1001"), "leaving the copy");
            // The server's line alone is not enough: the client's active scene must also report
            // map 1001. The extra wait then settles it for the tests that share the session.
            session.RunFramesUntil(() => WorldState.activeScene != null && WorldState.activeScene.mapId == 1001, "map 1001");
            session.Run("wait 8");
        }
    }
}

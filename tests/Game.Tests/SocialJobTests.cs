using System;
using GameLogic;
using Goods;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// One started client in the world (account "social", player Ayla, role 10001) and a second
    /// one as a child start process (account "social2", player Bryn, role 10002) on the same servers.
    /// </summary>
    public sealed class SocialSession : IDisposable
    {
        /// <summary>
        /// The arguments are the account, the server id and the player name, in the order
        /// StartSession passes them to the start program.
        /// </summary>
        public readonly StartSession session = new StartSession("social", "1", "Ayla");
        public readonly StartSession.Child other;

        public SocialSession()
        {
            // Waits until the main panel's head shows Ayla's name, meaning this client is in the
            // world. Only then is the child started. RunFramesUntil fails the test after 30
            // seconds of real time.
            session.RunFramesUntil(() => session.Run("screen MainPanel(Clone)/TopLeft/MyHeadOffset").Contains("Ayla"), "the main panel");
            other = session.StartChild("social2", "Bryn");
            // The child prints only when it is asked, so the screen command is sent again every
            // half second, up to 60 tries. The in-process client keeps running frames meanwhile.
            // The expected text follows the screen format: path, two spaces, `label`, then the
            // quoted text.
            other.SendUntilPrinted("screen MainPanel(Clone)/TopLeft/MyHeadOffset", "MyHeadOffset/Name  label \"Bryn\"");
        }

        public void Dispose()
        {
            // Only the session is disposed here; its Dispose sends "quit" to each child and kills
            // any child still running after 10 seconds.
            session.Dispose();
        }
    }

    /// <summary>
    /// Chat, friends, mail, team, guild and ranks from the main menu, by taps and typing
    /// on what the screens of both clients show, against the server stand-in's kept state.
    /// </summary>
    public class SocialJobTests : IClassFixture<SocialSession>
    {
        /// <summary>
        /// These path prefixes end in '/' so that child names can be appended. Menu + entry names
        /// the menu grid's child by its number.
        /// </summary>
        const string Menu = "MainMenuPanel(Clone)/Anchor/Offset/Panel/Grid/";
        const string Friends = "FriendsPanel(Clone)/Anchor/";
        const string Chat = "MainPanel(Clone)/Bottom/Chat/Window-G/Window-G/";
        /// <summary>
        /// Confirm is a whole command rather than a path: it taps the single button of the system
        /// message dialog.
        /// </summary>
        const string Confirm = "tap SysTemMessagePanel(Clone)/Anchor/Offset/ButtonOne";
        readonly StartSession m_session;
        readonly StartSession.Child m_other;
        /// <summary>
        /// The counter is static because xUnit makes a new instance for each test, while the
        /// child's output builds up across all of them. A reused marker would find its old "unknown
        /// command" line and return at once.
        /// </summary>
        static int s_mark;

        public SocialJobTests(SocialSession fixture)
        {
            m_session = fixture.session;
            m_other = fixture.other;
        }

        /// <summary>Runs the command lines on the second client; returns what it printed meanwhile.</summary>
        string Other(params string[] lines)
        {
            // With s_mark at 2, the marker is "done3".
            string mark = "done" + (++s_mark);
            // The position where this call's output starts, so that Substring returns only what
            // the child printed after it.
            int from = m_other.output.Length;
            foreach (string line in lines)
            {
                m_other.Send(line);
            }
            // The child does not know the marker, so it answers with "unknown command: doneN".
            // Seeing that line marks the point reached after the earlier lines were sent.
            m_other.Send(mark);
            // Frames of the in-process client run while waiting, so its side of any server
            // exchange with the child keeps moving.
            m_session.RunFramesUntil(() => m_other.Printed("unknown command: " + mark), "the second client: " + string.Join(", ", lines));
            return m_other.output.Substring(from);
        }

        /// <summary>The second client's menu entry, then the commands.</summary>
        string OtherOpen(int entry, params string[] then)
        {
            // The waits are counted in the child's own time. Only the output of the `then`
            // commands is returned, since this first call's output is thrown away.
            Other("tap MainPanel(Clone)/TopLeft/MyHeadOffset/Head", "wait 0.5", "tap " + Menu + entry, "wait 1.5");
            return Other(then);
        }

        /// <summary>The prompts shown (SystemInfoPanel's lines).</summary>
        string Prompts()
        {
            return m_session.Run("screen SystemInfoPanel(Clone)");
        }

        /// <summary>The client's own text for a result code the server sends.</summary>
        static string TextOf(ErrorCode code)
        {
            // Builds the fragment that the screen dump prints for a label. Assertions then match
            // the client's own text for the code rather than a copy of it.
            return "label \"" + ErrorDesc.GetErrorCodeDesc(code).text + "\"";
        }

        /// <summary>Runs frames until the server stand-in has logged the text, then half a second more.</summary>
        void Await(string text)
        {
            // The match uses Contains on the whole log. A line logged by an earlier test already
            // satisfies it, which is why one-off actions use a log count instead. The extra half
            // second lets the client handle the reply.
            m_session.RunFramesUntil(() => m_session.ServerLogged(l => l.Contains(text)), text);
            m_session.Run("wait 0.5");
        }

        /// <summary>
        /// Ayla's friends panel on its friend list with Bryn on it: found by name, asked, and Bryn
        /// agrees on the other client.
        /// </summary>
        void MakeFriends()
        {
            // The same search may already be in the log from an earlier test. Taking the count
            // first and waiting for it to rise waits for this search.
            int searched = m_session.ServerLogCount(l => l.Contains("searched for \"Bryn\""));
            // Entry 3 is the friends menu. The steps open the add-friend tab, type the name and
            // tap the search button.
            m_session.OpenMenu(3, "tap " + Friends + "Option/D_AddFriend", "type " + Friends + "Content4/Anchor/Input Bryn", "tap " + Friends + "Content4/Anchor/Button");
            m_session.RunFramesUntil(() => m_session.ServerLogCount(l => l.Contains("searched for \"Bryn\"")) > searched, "the search");
            m_session.Run("wait 0.5");
            // Result rows are named by role id; 10002 is Bryn.
            Assert.Equal("Bryn", m_session.Label(Friends + "Content4/Panel/UIGrid/10002/Name/Label"));
            m_session.Run("tap " + Friends + "Content4/Panel/UIGrid/10002/Button");
            Await("\"Ayla\" asks \"Bryn\" to be friends -> 1");
            // The child is given a second to show the friend request popup before its message
            // panel is dumped.
            Assert.Contains("UIMessagePanel(Clone)/Anchor/Offset/Panel/InforMation  label \"Ayla wants to be your friend.\"",
                Other("wait 1", "screen UIMessagePanel(Clone)"));
            // Counted before Bryn taps, for the same reason as the search count above.
            int agreed = m_session.ServerLogCount(l => l.Contains("\"Bryn\" agrees to be friends with \"Ayla\": friends"));
            Other("tap UIMessagePanel(Clone)/Anchor/Offset/SureButton");
            m_session.RunFramesUntil(() => m_session.ServerLogCount(l => l.Contains("\"Bryn\" agrees to be friends with \"Ayla\": friends")) > agreed, "the friends");
            // Switches back to the friend list tab, so callers find Bryn's row under Content1.
            m_session.Run("wait 0.5", "tap " + Friends + "Option/A_FriendList", "wait 0.5");
        }

        /// <summary>Bryn taken off Ayla's friend list (its row's menu, Delete, confirmed) on the open friends panel.</summary>
        void Unfriend()
        {
            // Taken before the delete, so the wait below needs a new delete line and not one left
            // by an earlier test.
            int deleted = m_session.ServerLogCount(l => l.Contains("\"Ayla\" deletes friend 10002 -> 1"));
            m_session.Run("tap " + Friends + "Option/A_FriendList", "tap " + Friends + "Content1/UIGrid/10002/Mutual", "wait 0.5",
                "tap MutualPanel(Clone)/Anchor/Option/DelFriend", "wait 0.5", Confirm);
            // The wait ends on the server's delete line; the extra half second after it lets
            // Ayla's list update.
            m_session.RunFramesUntil(() => m_session.ServerLogCount(l => l.Contains("\"Ayla\" deletes friend 10002 -> 1")) > deleted, "the delete");
            m_session.Run("wait 0.5");
        }

        [Fact]
        public void FriendsFoundByNameAddedListedOnlineAndDeleted()
        {
            // A name nobody has: the client shows the server's "offline or no such player" answer.
            m_session.OpenMenu(3, "tap " + Friends + "Option/D_AddFriend", "type " + Friends + "Content4/Anchor/Input Nobody", "tap " + Friends + "Content4/Anchor/Button");
            // The server's answer for an unknown name.
            Await("\"Ayla\" searched for \"Nobody\": nobody");
            m_session.Run("wait 1");
            Assert.Contains(TextOf(ErrorCode.FriendAddOffline), Prompts());
            // No result row was added under the search grid.
            Assert.DoesNotContain("Content4/Panel/UIGrid/", m_session.Run("screen " + Friends + "Content4"));
            // Closed here because MakeFriends opens the friends panel again through the menu.
            m_session.Run("tap " + Friends + "ButtonClose");

            MakeFriends();
            string row = Friends + "Content1/UIGrid/10002/";
            Assert.Equal("Bryn", m_session.Label(row + "Name/Label"));
            // Online: its lucky coin is lit.
            Assert.Contains(row + "LuckyCoin  sprite luck_coin_1", m_session.Run("screen " + row.TrimEnd('/')));

            Unfriend();
            // Screen prints "no active object" once the row is no longer shown.
            Assert.Contains("no active object", m_session.Run("screen " + row.TrimEnd('/')));
            m_session.Run("tap " + Friends + "ButtonClose");
        }

        [Fact]
        public void ChatPrivateLineReachesTheFriendAndAWorldLineBothWithTheListedWordMasked()
        {
            MakeFriends();
            // The row's Mutual popup opens chat with Bryn, which should preselect the Private
            // channel.
            m_session.Run("tap " + Friends + "Content1/UIGrid/10002/Mutual", "wait 0.5", "tap MutualPanel(Clone)/Anchor/Option/Chat", "wait 0.5");
            Assert.Equal("Private", m_session.Label(Chat + "Input-Panel/PopupList/Label"));
            m_session.Run("type " + Chat + "Input-Panel/Input psst Bryn", "tap " + Chat + "Input-Panel/Button-Send");
            Await("chat channel 2 from \"Ayla\" to 2 player(s)");
            m_session.Run("wait 1");
            Assert.Contains("label \"psst \"", m_session.Run("screen " + Chat + "Chat-Panel/Private"));
            // On Bryn's client the line appears under Ayla's name, in brackets.
            Assert.Contains("PlayerEx  label \"[Ayla ]\"", Other("wait 1", "screen MainPanel(Clone)/Bottom/Chat"));

            // The world channel from the channel list; the word filter's listed word goes out masked.
            m_session.Run("tap " + Chat + "Input-Panel/PopupList", "tap " + Chat + "Input-Panel/PopupList/List/PopupList/Options/Grid/0/Background",
                "type " + Chat + "Input-Panel/Input no badword here", "tap " + Chat + "Input-Panel/Button-Send");
            // Option 0 of the channel list is the world channel, logged as channel 1. "badword"
            // has seven letters and goes out as seven asterisks.
            Await("chat channel 1 from \"Ayla\" to 2 player(s): <t=0>,,no ******* here</t>");
            m_session.Run("wait 1");
            Assert.Contains("label \"******* \"", m_session.Run("screen " + Chat + "Chat-Panel/World"));
            Assert.Contains("Word#2  label \"******* \"", Other("wait 1", "screen MainPanel(Clone)/Bottom/Chat"));
            m_session.Run("tap " + Chat + "Button-Close");
            // Restores the shared state so the next MakeFriends starts from non-friends.
            Unfriend();
            m_session.Run("tap " + Friends + "ButtonClose");
        }

        /// <summary>
        /// A line typed in private chat to Bryn, then the world channel chosen before it is sent:
        /// the receiver leaves the draft, so the world line goes out without it.
        /// </summary>
        [Fact]
        public void ChatLineTypedPrivatelyThenSentOnTheWorldChannelGoesWithoutTheReceiver()
        {
            MakeFriends();
            m_session.Run("tap " + Friends + "Content1/UIGrid/10002/Mutual", "wait 0.5", "tap MutualPanel(Clone)/Anchor/Option/Chat", "wait 0.5",
                "type " + Chat + "Input-Panel/Input hello there",
                "tap " + Chat + "Input-Panel/PopupList", "tap " + Chat + "Input-Panel/PopupList/List/PopupList/Options/Grid/0/Background");
            // Counted before the send because a world line from Ayla may already be logged. The
            // prefix "game: " is part of the full log line.
            int said = m_session.ServerLogCount(l => l.StartsWith("game: chat channel 1 from \"Ayla\""));
            m_session.Run("tap " + Chat + "Input-Panel/Button-Send");
            m_session.RunFramesUntil(() => m_session.ServerLogCount(l => l.StartsWith("game: chat channel 1 from \"Ayla\"")) > said, "the world line");
            // The exact line proves the world message holds only the typed text.
            Assert.True(m_session.ServerLogged("game: chat channel 1 from \"Ayla\" to 2 player(s): <t=0>,,hello there</t>"));
            m_session.Run("wait 1", "tap " + Chat + "Button-Close");
            Unfriend();
            m_session.Run("tap " + Friends + "ButtonClose");
        }

        [Fact]
        public void MailReadItsAttachmentIntoTheBagThenDeleted()
        {
            const string mail = "MailPanel(Clone)/Anchor/Offset/Get_Mail/Content/";
            // The bag can be read directly because the client runs in this process; the count
            // before the mail is the baseline.
            int ore = BackpackInfoManager.Instance.GetItemCountInBag(5002);
            // The mail unread since login puts a badge (with no count) on the menu's mail entry.
            m_session.Run("tap MainPanel(Clone)/TopLeft/MyHeadOffset/Head", "wait 0.2");
            // The badge is checked on the scene object itself, through the UI manager, not through
            // a screen dump.
            MainMenuPanel menu = Singleton<Common.UIManager>.Instance.FindUISceneByType<MainMenuPanel>();
            Assert.True(menu.transform.Find("Anchor/Offset/Panel/Grid/6/Prompt").gameObject.activeSelf);
            m_session.Run("tap " + Menu + "6", "wait 1");
            // Entry 6 opened the mail panel; this waits for the server to log the first mail being
            // read.
            Await("role 10001 reads mail 1: Welcome");
            Assert.Equal("Welcome", m_session.Label(mail + "Left_List/Panel/Grid/0/Them"));
            // The first mail is read on opening: nothing unread is left.
            Assert.Equal("(0/1)", m_session.Label(mail + "Left_List/Pop_Panel/Show_Button/Num"));
            Assert.True(m_session.ServerLogged(l => l.Contains("role 10001 reads mail 1: Welcome")));

            // Deleting with the attachment still in it: the client asks to take it first.
            m_session.Run("tap " + mail + "Right_Content/Delete_Button", "wait 0.5", Confirm, "wait 1.5");
            Assert.Contains("label \"Take the attachment first.\"", Prompts());

            m_session.Run("tap " + mail + "Right_Content/Mail_Content/Goods/Receive_Button", "wait 1");
            // Taking the attachment adds exactly one of item 5002 to the bag.
            Assert.Equal(ore + 1, BackpackInfoManager.Instance.GetItemCountInBag(5002));
            m_session.Run(Confirm, "wait 1");
            Assert.True(m_session.ServerLogged(l => l.Contains("role 10001 deletes mail 1: deleted")));
            // (0/0): no mail is left in the list.
            Assert.Equal("(0/0)", m_session.Label(mail + "Left_List/Pop_Panel/Show_Button/Num"));
            m_session.Run("tap MailPanel(Clone)/Anchor/Offset/Close_Button");
        }

        [Fact]
        public void TeamInviteRefusedThenAcceptedBothSeeItAndTheOtherLeaves()
        {
            const string team = "TeamPanel(Clone)/Anchor/";
            MakeFriends();
            // Entry 10 is the team panel. Its invite row for 10002 is there because MakeFriends
            // made Bryn a friend.
            m_session.OpenMenu(10, "tap " + team + "friendPanel/Grid/10002/Button", "wait 0.5");
            Assert.Contains("InforMation  label \"Ayla invites you to a team.\"", Other("wait 1", "screen UIMessagePanel(Clone)"));
            // Refused: the inviter is told.
            Other("tap UIMessagePanel(Clone)/Anchor/Offset/CancelButton", "wait 0.5");
            // "no team" is the outcome the server logs for the refusal.
            m_session.RunFramesUntil(() => m_session.ServerLogged(l => l.Contains("\"Bryn\" answers the team invite of 10001: no team")), "the refusal");
            m_session.Run("wait 1");
            Assert.Contains(TextOf(ErrorCode.TeamDisagreeInvitation), Prompts());

            // The second invite goes through the same row; this time Bryn taps Sure.
            m_session.Run("wait 5", "tap " + team + "friendPanel/Grid/10002/Button", "wait 0.5");
            Other("wait 1", "tap UIMessagePanel(Clone)/Anchor/Offset/SureButton", "wait 0.5");
            m_session.RunFramesUntil(() => m_session.ServerLogged(l => l.Contains("\"Bryn\" answers the team invite of 10001: joins team")), "the team");
            m_session.Run("wait 0.5");
            Assert.Equal("Ayla", m_session.Label(team + "Members/Grid/0/name"));
            Assert.Equal("Bryn", m_session.Label(team + "Members/Grid/1/name"));
            // The leader's member popups start with nothing chosen: no removal or hand-over is asked.
            Assert.False(m_session.ServerLogged(l => l.Contains("team operation")));
            // Bryn's own team panel, opened on the child, lists Bryn second.
            string theirs = OtherOpen(10, "screen " + team + "Members");
            Assert.Contains("Members/Grid/1/name  label \"Bryn\"", theirs);

            Other("tap " + team + "leave", "wait 1");
            m_session.RunFramesUntil(() => m_session.ServerLogged(l => l.Contains("\"Bryn\" leaves team")), "the leave");
            m_session.Run("wait 0.5");
            // After Bryn leaves, Ayla's first member row is no longer shown.
            Assert.Contains("no active object", m_session.Run("screen " + team + "Members/Grid/0"));
            Other("tap " + team + "Close");
            m_session.Run("tap " + team + "Close");
            Unfriend();
            m_session.Run("tap " + Friends + "ButtonClose");
        }

        [Fact]
        public void GuildMadeForItsGoldAppliedToAcceptedThenLeft()
        {
            const string create = "CreateGuildPanel(Clone)/Anchor/Offset/";
            const string guild = "GuildPanel(Clone)/Anchor/";
            // An empty name: the client refuses it itself.
            m_session.OpenMenu(15, "tap GuildListPanel(Clone)/Anchor/Offset/ButtonCreate", "wait 0.5", "tap " + create + "ButtonConfirm", "wait 1");
            Assert.Contains("label \"Enter a guild name.\"", Prompts());
            // The empty name never reached the server.
            Assert.False(m_session.ServerLogged(l => l.Contains("makes guild")));
            m_session.Run("type " + create + "InputName Wolves", "tap " + create + "ButtonConfirm");
            Await("\"Ayla\" makes guild \"Wolves\" -> guild 1");
            // The server logs Ayla's money change for making the guild.
            Assert.True(m_session.ServerLogged(l => l.Contains("role 10001 money type 1 -1000")));

            // The guild list as Bryn sees it.
            string list = OtherOpen(15, "screen GuildListPanel(Clone)/Anchor/Offset/List");
            Assert.Contains("List/0/Name  label \"Wolves\"", list);
            // Applying turns the button's collider off: a second tap does not reach it.
            Assert.Contains("tap: the collider of GuildListPanel(Clone)/Anchor/Offset/List/0/Op is off", Other("tap GuildListPanel(Clone)/Anchor/Offset/List/0/Op",
                "wait 0.5", "tap GuildListPanel(Clone)/Anchor/Offset/List/0/Op", "tap GuildListPanel(Clone)/Anchor/Offset/ButtonClose"));
            Await("\"Bryn\" applies to guild 1: asked");
            // Exactly one application was logged, so the second tap sent nothing.
            Assert.Equal(1, m_session.ServerLogCount(l => l.Contains("\"Bryn\" applies to guild")));

            // Ayla's guild overview opens the applications list.
            m_session.OpenMenu(15, "tap " + guild + "OverView/ButtonApply");
            Await("guild asks for \"Ayla\": 1");
            Assert.Equal("Bryn", m_session.Label("GuildApplyPanel(Clone)/Anchor/Apply/List/0/Name"));
            m_session.Run("tap GuildApplyPanel(Clone)/Anchor/Apply/List/0/ButtonYes");
            Await("\"Ayla\" answers 1 guild ask(s) with 1: 1 joined");
            m_session.Run("tap GuildApplyPanel(Clone)/Anchor/ButtonClose");
            // Closing the applications panel leads to a member list request that returns two
            // members.
            Await("guild members for \"Ayla\": 2");
            Assert.Equal("Ayla", m_session.Label(guild + "Member/List/0/Name"));
            Assert.Equal("Bryn", m_session.Label(guild + "Member/List/1/Name"));
            string theirs = OtherOpen(15, "screen GuildPanel(Clone)");
            Assert.Contains("OverView/Name  label \"Wolves\"", theirs);
            Assert.Contains("Member/List/0/Name  label \"Ayla\"", theirs);

            // Bryn quits the guild and confirms.
            Other("tap " + guild + "OverView/ButtonQuit", "wait 0.5", Confirm);
            Await("\"Bryn\" leaves guild 1");
            // After Bryn leaves, the list shows one member of fifty.
            Assert.Contains("List/0/Member  label \"1/50\"", OtherOpen(15, "screen GuildListPanel(Clone)/Anchor/Offset/List", "tap GuildListPanel(Clone)/Anchor/Offset/ButtonClose"));
            m_session.Run("tap " + guild + "ButtonClose");
        }

        [Fact]
        public void RankListOfThePlayersByLevelFromTheServer()
        {
            const string rank = "RankPanel(Clone)/Anchor/";
            // Ayla wears the sword first: the looks of the list's first (asked on opening) carry it.
            const string bag = "CharacterAttribute(Clone)/Anchor/Offset/Package/Pack_Content/RolePackage/";
            // Entry 2 is the character panel. The steps equip the first item in the bag.
            m_session.OpenMenu(2, "wait 0.5", "tap " + bag + "EquipPackage/Panel/Sprite/0", "tap " + bag + "ButtonTwo/Use");
            Await("(30001) from 3 to 6");
            m_session.Run("tap CharacterAttribute(Clone)/Anchor/Offset/Close_Button");
            // Entry 23 is the rank panel; opening it asks for the looks of the list's first
            // player.
            m_session.OpenMenu(23, "wait 0.5");
            Await("looks of role 10001 for \"Ayla\": 1 piece(s) worn");
            Assert.Equal("Level", m_session.Label(rank + "Type/List/Grid/RankTypeItem(Clone)/Name"));
            // Rank rows are named by a three-digit position and the player's name.
            Assert.Equal("Ayla", m_session.Label(rank + "Rank/List/Grid/000_Ayla/Name"));
            Assert.Equal("1", m_session.Label(rank + "Rank/List/Grid/000_Ayla/Value"));
            Assert.Equal("Bryn", m_session.Label(rank + "Rank/List/Grid/001_Bryn/Name"));
            // The server answered rank list 1 with both players.
            Assert.True(m_session.ServerLogged(l => l.Contains("rank list 1 for \"Ayla\": 2 player(s)")));
            m_session.Run("tap " + rank + "Close");
        }
    }
}

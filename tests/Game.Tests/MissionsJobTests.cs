using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Goods;
using NewMission;
using PelnoTra;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>One start for the class: the player Quin on map 1001 with the main panel open.</summary>
    public sealed class MissionsStart : IDisposable
    {
        public readonly StartSession session = new StartSession("quin", "1", "Quin");

        public MissionsStart()
        {
            session.RunFramesUntil(() => session.Run("screen").Contains("/TraceMissionPanel(Clone)/Anchor/Offset/TraceButton/MissionName  label"), "the main panel and the tracked quest");
        }

        public void Dispose()
        {
            session.Dispose();
        }
    }

    /// <summary>Moves, missions and activities through the start's typed commands, against the server stand-in.</summary>
    public class MissionsJobTests : IClassFixture<MissionsStart>
    {
        readonly StartSession m_session;

        public MissionsJobTests(MissionsStart start)
        {
            m_session = start.session;
        }

        /// <summary>
        /// The quest chain: the traced quest walks to the elder and is handed in
        /// for its reward; the next quest's cutscene plays, closes the elder's line and gives the
        /// quest; its five rats are counted kill by kill (on map 1001 and in the Old Mine, entered
        /// from Daily and left), and at 5/5 it is handed in for its reward; the third walks to Mara.
        /// </summary>
        [Fact]
        public void QuestChainWalksHandsInPlaysTheCutsceneAndCountsTheKills()
        {
            string log = m_session.OpenMenu(4, "screen MissionLogPanel(Clone)");
            Assert.Contains("/misssion_10001/MissName  label \"A Word with the Elder\"", log);
            Assert.Contains("/misssion_10001/Item(Clone)/Item(Clone)/Num  label \"2\"", log);
            Assert.Contains("/misssion_10002/MissName  label \"Pests in the Mine\"", log);

            // The traced quest: the player walks to the elder, talks, hands the quest in.
            PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
            int exp = player.props.GetBaseProp<int>(RolebaseAttribute.Exp), potions = Bag(5001), ore = Bag(5002);
            int swords = Swords();
            List<Vector3> walked = new List<Vector3> { player.position };
            m_session.Run("tap MissionLogPanel(Clone)/Anchor/Offset/MissionList/misssion_10001/TraceButton");
            m_session.RunFramesUntil(() =>
            {
                if (player.position != walked[walked.Count - 1])
                {
                    walked.Add(player.position);
                }
                return m_session.ServerLogged("game: role 10001 hands in quest 10001 -> done");
            }, "the hand-in");
            Assert.True(walked.Count > 10, "positions over the frames: " + walked.Count);
            Assert.True(Vector2.Distance(new Vector2(walked[walked.Count - 1].x, walked[walked.Count - 1].z), new Vector2(76f, 72f)) < 2f);
            Assert.True(m_session.ServerLogged(line => line.StartsWith("game: role 10001 moves from (64, 64) to (", StringComparison.Ordinal)));
            Assert.True(m_session.ServerLogged("game: role 10001 talks to NPC code 900001 -> NPC 2001"));

            // The next quest is taken once its cutscene has played; the cutscene's end closes the
            // elder's line. The reward has come: 50 exp, two potions.
            USCutscene cutscene = UniSingleton<USCutscene>.Instance;
            m_session.RunFramesUntil(() => cutscene.isPlaying, "the cutscene");
            Assert.Equal("Sequence_map1001_rats", cutscene.sourceFileName);
            Assert.Null(MissionManager.Instance.GetAcceptedMissionById(10002));
            string screen = m_session.Run("wait 0.6", "screen");
            Assert.Contains("Cutscenepanel(Clone)", screen);
            Assert.DoesNotContain("MainPanel(Clone)", screen);
            m_session.RunFramesUntil(() => !cutscene.isPlaying && cutscene.loadingStatus == USCutscene.LoadingStatus.None, "the cutscene's end");
            Mission rats = MissionManager.Instance.GetAcceptedMissionById(10002);
            Assert.True(m_session.ServerLogged("game: role 10001 accepts quest 10002 -> accepted"));
            Assert.True(USCutscene.HasPlayedTheFirstEnterCutscene("Sequence_map1001_rats"));
            screen = m_session.Run("wait 0.5", "screen");
            Assert.DoesNotContain("Cutscenepanel(Clone)", screen);
            Assert.DoesNotContain("NpcShowOnePanel(Clone)", screen);
            Assert.Contains("/TraceMissionPanel(Clone)/Anchor/Offset/TraceButton/MissionName  label \"Pests in the Mine\"", screen);
            Assert.Contains("/ExpOffset/ExpLabel  label \"" + (exp + 50) + "/100\"", screen);
            Assert.Equal(potions + 2, Bag(5001));

            // A rat on map 1001 counts one of five; short of the target, the trace's tap hands
            // nothing in.
            KillTheRat();
            Assert.True(m_session.ServerLogged("game: role 10001 quest 10002 kills 1/5"));
            m_session.RunFramesUntil(() => rats.GetTargetCurrentCount() == 1, "the count on the client");
            m_session.Run("tap TraceMissionPanel(Clone)/Anchor/Offset/TraceButton", "wait 1");
            Assert.False(m_session.ServerLogged(line => line.StartsWith("game: role 10001 hands in quest 10002", StringComparison.Ordinal)));

            // Two trips to the Old Mine (Daily's challenge walks to the elder, whose button enters
            // it): a rat inside, and a new one on map 1001 after leaving.
            for (int trip = 0; trip < 2; trip++)
            {
                m_session.OpenMenu(22, "tap CheckInPanel(Clone)/Anchor/Offset/Content/1/ButtonChallenge");
                m_session.RunFramesUntil(() => m_session.Run("screen NewNpcDialoguePanel(Clone)").Contains("/NewNpcPanel/Btn2  label \"Start the activity\"  button"), "the elder's dialogue");
                m_session.Run("tap NewNpcDialoguePanel(Clone)/Anchor/Offset/NewNpcPanel/Btn2");
                m_session.RunFramesUntil(() => WorldState.activeScene != null && WorldState.activeScene.mapId == 1002, "the Old Mine");
                Assert.True(m_session.ServerLogged("game: role 10001 enters activity 1 -> map 1002"));
                KillTheRat();
                m_session.RunFramesUntil(() => m_session.Run("screen CopyResultPanel(Clone)").Contains("/LeavePrompt"), "the copy's result");
                m_session.Run("tap CopyResultPanel(Clone)/Anchor/Offset/LeavePrompt");
                m_session.RunFramesUntil(() => WorldState.activeScene != null && WorldState.activeScene.mapId == 1001, "map 1001");
                KillTheRat();
            }
            Assert.True(m_session.ServerLogged("game: role 10001 quest 10002 kills 5/5"));
            // The map change puts the player at the entry point, kept as its position: a dismount stays there.
            m_session.Run("tap MainPanel(Clone)/Left/Mount", "wait 2", "tap MainPanel(Clone)/Left/Mount", "wait 2");
            Assert.True(m_session.ServerLogged("companions: role 10001 dismounts at (64, 64)"));

            // At 5/5 the trace's tap hands it in: 120 exp, five ore (and one a rat), the Knight's sword;
            // the exp passes level 1's 100, so the player is level 2 with what is over.
            m_session.Run("tap TraceMissionPanel(Clone)/Anchor/Offset/TraceButton");
            m_session.RunFramesUntil(() => m_session.ServerLogged("game: role 10001 hands in quest 10002 -> done"), "the hand-in of 10002");
            m_session.RunFramesUntil(() => Bag(5002) == ore + 5 + 5, "the ore");
            Assert.Equal(swords + 1, Swords());
            Assert.Equal(exp + 50 + 5 * 2 + 120 - 100, WorldState.activeScene.GetLocalPlayer().props.GetBaseProp<int>(RolebaseAttribute.Exp));

            // The next quest's trace walks to Mara, west of the entry, and her line opens on the hand-in.
            m_session.RunFramesUntil(() => MissionManager.Instance.GetAcceptedMissionById(10003) != null, "quest 10003");
            m_session.Run("tap TraceMissionPanel(Clone)/Anchor/Offset/TraceButton");
            m_session.RunFramesUntil(() => m_session.ServerLogged("game: role 10001 hands in quest 10003 -> done"), "the hand-in of 10003");
            Assert.True(m_session.ServerLogged("game: role 10001 talks to NPC code 900002 -> NPC 2002"));
            m_session.RunFramesUntil(() => m_session.Run("screen NpcShowOnePanel(Clone)").Contains("/LabName  label \"Mara:\""), "Mara's line");

            // Level 2 with its max of 250; the three hand-ins meet the seven-day goal and achievement 2.
            screen = m_session.Run("screen MainPanel(Clone)");
            Assert.Contains("/MyHeadOffset/Level  label \"2\"", screen);
            Assert.Contains("/ExpOffset/ExpLabel  label \"" + (exp + 260 - 100) + "/250\"", screen);
            Assert.Contains("/List/2/txtProgress  label \"Progress: 3/3\"", m_session.OpenMenu(26, "tap WelfarePanel(Clone)/Anchor/Offset/ChangeButton/SevendayTarget", "wait 0.5", "screen WelfarePanel(Clone)"));
            Assert.Contains("/DetailItem(Clone)_2/AchieveName/Bar/Label  label \"100%\"", m_session.OpenMenu(29, "screen AchievementPanel(Clone)"));
        }

        /// <summary>Casts the pad's second skill on the monster by the player until it dies.</summary>
        void KillTheRat()
        {
            int kills = m_session.ServerLogCount(line => line.Contains(" dies; role 10001"));
            m_session.RunFramesUntil(() => m_session.ServerLogged(line => line.StartsWith("fight: monster 800001 (3001) at", StringComparison.Ordinal)), "the rat");
            m_session.RunFramesUntil(() =>
            {
                m_session.Run("tap AllSkill/Skill_1/Button", "wait 1");
                return m_session.ServerLogCount(line => line.Contains(" dies; role 10001")) > kills;
            }, "the rat's death");
        }

        static int Bag(int item)
        {
            return BackpackInfoManager.Instance.GetItemCountInBag(item);
        }

        /// <summary>The Knight's swords (30001) in the equipment bag.</summary>
        static int Swords()
        {
            return BackpackInfoManager.Instance.GetBackpackInfoByType(ContainerType.Item_Location_Equip_Bag).m_goodsOfUid.Values.Count(g => g.m_id == 30001);
        }

        [Fact]
        public void DailyActivePointsTakeTheRewardTheyReach()
        {
            string panel = m_session.OpenMenu(41, "screen DailyActivePanel(Clone)");
            Assert.Contains("/Page(Clone)#2/Name  label \"Enter the world\"", panel);
            Assert.Contains("/Page(Clone)#2/Times/Value  label \"1/1\"", panel);

            int potions = Bag(5001);
            m_session.Run("tap DailyActivePanel(Clone)/Anchor/Offset/Content/DailyActive/ActiveDegree/Bar/ItemList/10", "wait 0.5");
            Assert.True(m_session.ServerLogged(line => line.StartsWith("game: role 10001 takes the 10-point reward with ", StringComparison.Ordinal)));
            m_session.RunFramesUntil(() => m_session.Run("screen SystemInfoPanel(Clone)").Contains("  label \"Activity reward received.\""), "the client's prompt");
            // Its item (activereward's pair { 10, 5001 }) is in the bag.
            Assert.Equal(potions + 1, Bag(5001));

            // 70 points (the day's full points) are not reached: the client shows the reward item and asks nothing.
            m_session.Run("tap DailyActivePanel(Clone)/Anchor/Offset/Content/DailyActive/ActiveDegree/Bar/ItemList/70", "wait 0.5");
            Assert.Contains("/Top/Name  label \"Horn\"", m_session.Run("screen ItemTipsPanel(Clone)"));
            Assert.False(m_session.ServerLogged(line => line.StartsWith("game: role 10001 takes the 70-point reward", StringComparison.Ordinal)));
        }

        [Fact]
        public void DailyActiveRingMarksNoRewardThatIsNotReached()
        {
            m_session.OpenMenu(41);
            Transform list = GameObject.Find("DailyActivePanel(Clone)").transform.Find("Anchor/Offset/Content/DailyActive/ActiveDegree/Bar/ItemList");
            // 70 points (the day's full points) are not reached: its marker, copied after a ready
            // one (10 points, or 30 after the quests), has no ring.
            Assert.Equal(0, list.Find("70/Icon").childCount);
            m_session.Run("tap DailyActivePanel(Clone)/Anchor/Offset/CloseButton");
        }

        [Fact]
        public void DailyPanelListsTheDaysActivities()
        {
            Assert.Contains("/ScrollView/PveButton/1/Label  label \"Old Mine\"", m_session.OpenMenu(22, "screen CheckInPanel(Clone)"));
            m_session.Run("tap CheckInPanel(Clone)/Anchor/Offset/CloseButton");
        }

        [Fact]
        public void WelfareSignsInOnceADayAndGivesLevelOnlineAndSevenDayRewards()
        {
            const string welfare = "WelfarePanel(Clone)/Anchor/Offset/";
            int potions = Bag(5001), horns = Bag(5003);
            Assert.Contains("/ChangeButton/OnlineReward/Label  label \"Online reward\"", m_session.OpenMenu(26, "screen WelfarePanel(Clone)"));
            Assert.True(m_session.ServerLogged("game: role 10001 asks for the exchange activities -> none running"));
            m_session.Run("tap " + welfare + "Content/NewEveryDay/SignButton", "wait 0.5");
            Assert.True(m_session.ServerLogged("game: role 10001 signs in -> signed, day 1"));
            // The day's row of signinaward: two horns.
            Assert.Equal(horns + 2, Bag(5003));
            Assert.Contains("/SignInfo  label \"Signed 1 days this month, 0 to make up\"", m_session.Run("screen " + welfare + "Content/NewEveryDay"));
            // Signed today: the button is gone, a second sign-in is not sent.
            Assert.Equal("tap: no active object at " + welfare + "Content/NewEveryDay/SignButton\n", m_session.Run("tap " + welfare + "Content/NewEveryDay/SignButton").Replace("\r", ""));

            m_session.Run("tap " + welfare + "ChangeButton/LevelReward", "wait 0.3", "tap " + welfare + "Content/LevelReward/Rewards/List/1/LeftInfo/NotGet", "wait 0.5");
            Assert.True(m_session.ServerLogged(line => line.EndsWith(" takes the level 1 reward -> given", StringComparison.Ordinal)));
            Assert.Equal(potions + 5, Bag(5001));
            // Taken: the level 1 row has no button left, the level 10 row keeps its own.
            string levels = m_session.Run("screen " + welfare + "Content/LevelReward");
            Assert.DoesNotContain("/List/1/LeftInfo/NotGet", levels);
            Assert.Contains("/List/10/LeftInfo/NotGet  button", levels);

            // The mistake: the online reward of 5 minutes asked for before its time is refused.
            m_session.Run("tap " + welfare + "ChangeButton/OnlineReward", "wait 0.3", "tap " + welfare + "Content/OnlineReward/Rewards/List/1/LeftInfo/NotGet", "wait 0.5");
            Assert.True(m_session.ServerLogged(line => line.StartsWith("game: role 10001 takes online reward 1 after ", StringComparison.Ordinal) && line.EndsWith(" of 5 minute(s) -> refused", StringComparison.Ordinal)));
            Assert.Contains("/List/1/LeftInfo/NotGet  button", m_session.Run("screen " + welfare + "Content/OnlineReward"));

            m_session.Run("tap " + welfare + "ChangeButton/SevendayTarget", "wait 0.3", "tap " + welfare + "Content/SevendayTarget/Rewards/List/1/LeftInfo/NotGet", "wait 0.5");
            Assert.True(m_session.ServerLogged("game: role 10001 takes seven-day goal 1 -> given"));
            Assert.Equal(potions + 5 + 3, Bag(5001));
        }

        [Fact]
        public void AchievementListTakesTheRewardOfADoneStep()
        {
            const string list = "AchievementPanel(Clone)/Offset/AchievePanel/DetailList/";
            string panel = m_session.OpenMenu(29, "screen AchievementPanel(Clone)");
            Assert.Contains("/DetailItem(Clone)_1/AchieveName  label \"First Steps\"", panel);
            Assert.Contains("/DetailItem(Clone)_2/AchieveName  label \"Quest Runner\"", panel);
            Assert.Contains("/Labels/AchieveNum  label \"0/ 30\"", panel);
            m_session.Run("tap " + list + "DetailItem(Clone)_1", "wait 0.5");
            Assert.True(m_session.ServerLogged("game: role 10001 takes achievement 1 -> step 1 given"));
            // The step's reward: 10 achievement points, 5 diamonds.
            panel = m_session.Run("screen AchievementPanel(Clone)/Offset/AchievePanel/Labels");
            Assert.Contains("/Labels/AchieveNum  label \"10/ 30\"", panel);
            Assert.Contains("/Labels/GetDiamdNum  label \"5/ 15\"", panel);
            // Nothing more to take on the first: its row has no click.
            m_session.Run("tap " + list + "DetailItem(Clone)_1", "wait 0.5");
            Assert.Equal(1, m_session.ServerLogCount(line => line.StartsWith("game: role 10001 takes achievement 1", StringComparison.Ordinal)));
        }

        [Fact]
        public void NoticeAndHelpShowTheirTexts()
        {
            string notice = m_session.OpenMenu(21, "screen NoticePanel(Clone)");
            Assert.Contains("/New_Substance/DragableLabel_Component/Label  label \"Quests now walk you to the NPC.\"", notice);
            Assert.True(m_session.ServerLogged("game: role 10001 asks for notice 1 -> 61 characters"));
            Assert.Contains("/Event_Notice/DragPanel/Harvest Week  label \"Harvest Week\"", notice);

            string help = m_session.OpenMenu(19, "screen HelpPanel(Clone)");
            Assert.Contains("/SwitchBtn/BtnTree/Missions  label \"Missions\"", help);
            Assert.Contains("/SwitchBtn/BtnTree/Welfare  label \"Welfare\"", help);
            Assert.Contains("/Contain/Name  label \"Quests\"", help);
            Assert.Contains("/Contain/Panel/Desc  label \"Open Mission from the menu to see your quests.", help);
        }
    }
}

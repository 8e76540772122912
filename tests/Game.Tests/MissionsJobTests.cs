using System;
using System.Collections.Generic;
using NewMission;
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

    /// <summary>Jobs 6, 13 and 14 through the start's typed commands, against the server stand-in.</summary>
    public class MissionsJobTests : IClassFixture<MissionsStart>
    {
        readonly StartSession m_session;

        public MissionsJobTests(MissionsStart start)
        {
            m_session = start.session;
        }

        [Fact]
        public void TracedQuestWalksTheNavigatorPathToTheElderHandsInAndOffersTheNext()
        {
            string log = m_session.OpenMenu(4, "screen MissionLogPanel(Clone)");
            Assert.Contains("/misssion_10001/MissName  label \"A Word with the Elder\"", log);
            Assert.Contains("/misssion_10001/Item(Clone)/Item(Clone)/Num  label \"2\"", log);
            Assert.Contains("/misssion_10002/MissName  label \"Pests in the Mine\"", log);

            // The traced quest: the player walks to the elder, talks, hands the quest in.
            PelnoTra.LocalPlayer player = WorldState.activeScene.GetLocalPlayer();
            List<Vector3> walked = new List<Vector3> { player.position };
            m_session.Run("tap MissionLogPanel(Clone)/Anchor/Offset/MissionList/misssion_10001/TraceButton");
            m_session.RunFramesUntil(() =>
            {
                if (player.position != walked[walked.Count - 1])
                {
                    walked.Add(player.position);
                }
                return m_session.Run("screen NpcShowOnePanel(Clone)").Contains("/Anchor/Offset/HeadPanel  button");
            }, "the hand-in and the elder's dialog");
            Assert.True(walked.Count > 10, "positions over the frames: " + walked.Count);
            Assert.True(Vector2.Distance(new Vector2(walked[walked.Count - 1].x, walked[walked.Count - 1].z), new Vector2(12f, 8f)) < 2f);
            Assert.True(m_session.ServerLogged(line => line.StartsWith("game: role 10001 moves from (0, 0) to (", StringComparison.Ordinal)));
            Assert.True(m_session.ServerLogged("game: role 10001 talks to NPC code 900001 -> NPC 2001"));
            Assert.True(m_session.ServerLogged("game: role 10001 hands in quest 10001 -> done"));
            // The next quest is accepted once its cutscene (job 33) has played; the cutscene's end
            // closes the elder's dialog.
            m_session.RunFramesUntil(() => MissionManager.Instance.GetAcceptedMissionById(10002) != null, "the next quest");
            Assert.True(m_session.ServerLogged("game: role 10001 accepts quest 10002 -> accepted"));
            Assert.Contains("/TraceMissionPanel(Clone)/Anchor/Offset/TraceButton/MissionName  label \"Pests in the Mine\"", m_session.Run("wait 0.2", "screen"));

            // The next quest's target (five rats) is not met: the tap walks towards the rats and
            // hands nothing in.
            m_session.Run("tap TraceMissionPanel(Clone)/Anchor/Offset/TraceButton");
            m_session.RunFramesUntil(() => m_session.ServerLogged(line => line.StartsWith("game: role 10001 moves from (11, 7.3) to (-19.5, -13.6)", StringComparison.Ordinal)), "the walk to the rats");
            Assert.False(m_session.ServerLogged(line => line.StartsWith("game: role 10001 hands in quest 10002", StringComparison.Ordinal)));
        }

        [Fact]
        public void DailyActivePointsTakeTheRewardTheyReach()
        {
            string panel = m_session.OpenMenu(41, "screen DailyActivePanel(Clone)");
            Assert.Contains("/Page(Clone)#2/Name  label \"Enter the world\"", panel);
            Assert.Contains("/Page(Clone)#2/Times/Value  label \"1/1\"", panel);

            m_session.Run("tap DailyActivePanel(Clone)/Anchor/Offset/Content/DailyActive/ActiveDegree/Bar/ItemList/10", "wait 0.5");
            Assert.True(m_session.ServerLogged(line => line.StartsWith("game: role 10001 takes the 10-point reward with ", StringComparison.Ordinal)));
            Assert.Contains("/Describe(Clone)  label \"Activity reward received.\"", m_session.Run("screen SystemInfoPanel(Clone)"));

            // 50 points are not reached: the client shows the reward item and asks nothing.
            m_session.Run("tap DailyActivePanel(Clone)/Anchor/Offset/Content/DailyActive/ActiveDegree/Bar/ItemList/50", "wait 0.5");
            Assert.Contains("/Top/Name  label \"Horn\"", m_session.Run("screen ItemTipsPanel(Clone)"));
            Assert.False(m_session.ServerLogged(line => line.StartsWith("game: role 10001 takes the 50-point reward", StringComparison.Ordinal)));
        }

        [Fact]
        public void DailyPanelListsTheDaysActivities()
        {
            Assert.Contains("/ScrollView/PveButton/1/Label  label \"Old Mine\"", m_session.OpenMenu(22, "screen CheckInPanel(Clone)"));
        }

        [Fact]
        public void WelfareSignsInOnceADayAndGivesLevelOnlineAndSevenDayRewards()
        {
            const string welfare = "WelfarePanel(Clone)/Anchor/Offset/";
            Assert.Contains("/ChangeButton/OnlineReward/Label  label \"Online reward\"", m_session.OpenMenu(26, "screen WelfarePanel(Clone)"));
            m_session.Run("tap " + welfare + "Content/NewEveryDay/SignButton", "wait 0.5");
            Assert.True(m_session.ServerLogged("game: role 10001 signs in -> signed, day 1"));
            Assert.Contains("/SignInfo  label \"Signed 1 days this month, 0 to make up\"", m_session.Run("screen " + welfare + "Content/NewEveryDay"));
            // Signed today: the button is gone, a second sign-in is not sent.
            Assert.Equal("tap: no active object at " + welfare + "Content/NewEveryDay/SignButton\n", m_session.Run("tap " + welfare + "Content/NewEveryDay/SignButton").Replace("\r", ""));

            m_session.Run("tap " + welfare + "ChangeButton/LevelReward", "wait 0.3", "tap " + welfare + "Content/LevelReward/Rewards/List/1/LeftInfo/NotGet", "wait 0.5");
            Assert.True(m_session.ServerLogged("game: role 10001 (level 1) takes the level 1 reward -> given"));
            // Taken: the level 1 row has no button left, the level 10 row keeps its own.
            string levels = m_session.Run("screen " + welfare + "Content/LevelReward");
            Assert.DoesNotContain("/List/1/LeftInfo/NotGet", levels);
            Assert.Contains("/List/10/LeftInfo/NotGet  button", levels);

            m_session.Run("tap " + welfare + "ChangeButton/OnlineReward", "wait 0.3", "tap " + welfare + "Content/OnlineReward/Rewards/List/1/LeftInfo/NotGet", "wait 0.5");
            Assert.True(m_session.ServerLogged("game: role 10001 takes online reward 1 -> given"));

            m_session.Run("tap " + welfare + "ChangeButton/SevendayTarget", "wait 0.3", "tap " + welfare + "Content/SevendayTarget/Rewards/List/1/LeftInfo/NotGet", "wait 0.5");
            Assert.True(m_session.ServerLogged("game: role 10001 takes seven-day goal 1 -> given"));
        }

        [Fact]
        public void AchievementListTakesTheRewardOfADoneStep()
        {
            const string list = "AchievementPanel(Clone)/Offset/AchievePanel/DetailList/";
            string panel = m_session.OpenMenu(29, "screen AchievementPanel(Clone)");
            Assert.Contains("/DetailItem(Clone)_1/AchieveName  label \"First Steps\"", panel);
            Assert.Contains("/DetailItem(Clone)_2/AchieveName  label \"Quest Runner\"", panel);
            m_session.Run("tap " + list + "DetailItem(Clone)_1", "wait 0.5");
            Assert.True(m_session.ServerLogged("game: role 10001 takes achievement 1 -> step 1 given"));
            // Nothing to take on the second: its row has no click.
            m_session.Run("tap " + list + "DetailItem(Clone)_2", "wait 0.5");
            Assert.False(m_session.ServerLogged(line => line.StartsWith("game: role 10001 takes achievement 2", StringComparison.Ordinal)));
        }

        [Fact]
        public void NoticeAndHelpShowTheirTexts()
        {
            Assert.Contains("/New_Substance/DragableLabel_Component/Label  label \"Quests now walk you to the NPC.\"", m_session.OpenMenu(21, "screen NoticePanel(Clone)"));
            Assert.True(m_session.ServerLogged("game: role 10001 asks for notice 1 -> 61 characters"));

            string help = m_session.OpenMenu(19, "screen HelpPanel(Clone)");
            Assert.Contains("/SwitchBtn/BtnTree/Missions  label \"Missions\"", help);
            Assert.Contains("/SwitchBtn/BtnTree/Welfare  label \"Welfare\"", help);
            Assert.Contains("/Contain/Name  label \"Quests\"", help);
            Assert.Contains("/Contain/Panel/Desc  label \"Open Mission from the menu to see your quests.", help);
        }
    }
}

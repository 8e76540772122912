using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The client started as the start program starts it, against the server stand-in on
    /// loopback (StartSession).
    /// </summary>
    public class StartTests
    {
        [Fact]
        public void StartWithANameEntersMap1001WithTheMainPanelAndFramesGoOnWithoutAThrow()
        {
            // Exceptions raised inside engine callbacks reach the test only through the log
            // callback, so they are collected here instead of failing where they occur.
            List<string> thrown = new List<string>();
            int entered = 0;
            // Keeps the last map id the client signals; it stays 0 if no scene is entered.
            Game.SigDef.EnterScene onEnter = mapId => entered = mapId;
            Application.LogCallback onLog = (text, stack, type) =>
            {
                if (type == LogType.Exception)
                {
                    thrown.Add(text + "\n" + stack);
                }
            };
            // Both this handler and the scene signal are static, so the finally block must detach
            // them or later tests would feed this test's lists.
            Application.logMessageReceived += onLog;
            try
            {
                using (StartSession session = new StartSession("hero", "1", "Ayla"))
                {
                    // The test relies on the scene being entered only while frames run, after this
                    // subscription; otherwise entered would stay 0.
                    Game.Sig.scene.slot_EnterScene += onEnter;
                    // The second argument names the awaited state, presumably for the failure
                    // message if it never arrives.
                    session.RunFramesUntil(() => WorldState.activeScene != null && WorldState.activeScene.GetLocalPlayer() != null
                        && Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>() != null, "the world with the local player and the main panel");
                    // The world runs on: about 5 s of frames.
                    session.RunFrames(100);
                    // Comparing the joined text with the empty string puts every caught exception
                    // and its stack in the failure message.
                    Assert.Equal(string.Empty, string.Join("\n", thrown));
                    Assert.Equal(1001, entered);
                    Assert.Equal(1001, WorldState.activeScene.mapId);
                    Assert.Equal(10001UL, WorldState.activeScene.GetLocalPlayer().code);
                    Assert.True(Singleton<UIManager>.Instance.FindUISceneByType<MainPanel>().gameObject.activeInHierarchy);
                    // The loading panel must be gone once the world is shown, not merely hidden
                    // behind the main panel.
                    Assert.Null(Singleton<UIManager>.Instance.FindUISceneByType<LoadingPanel>());
                    Assert.True(session.ServerLogged("game: role 10001 loaded map 1001, in the world"));
                }
            }
            finally
            {
                Game.Sig.scene.slot_EnterScene -= onEnter;
                Application.logMessageReceived -= onLog;
            }
        }

        [Fact]
        public void ScreenShowsTheMainPanelAndATapOnTheHeadOpensTheMenu()
        {
            using (StartSession session = new StartSession("hero", "1", "Ayla"))
            {
                string screen = null;
                // The dump is stored inside the predicate, so the assertions below check the very
                // screen that ended the wait without taking another dump.
                session.RunFramesUntil(() => (screen = session.Run("screen")).Contains("/MainPanel(Clone)/TopLeft/MyHeadOffset/Name  label \"Ayla\""), "the main panel");
                Assert.Contains("/MainPanel(Clone)/TopLeft/MyHeadOffset/Level  label \"1\"", screen);
                Assert.Contains("/MainPanel(Clone)/TopRight/ActivityOffset/MapName/BackPanel/Name  label \"Greenfield\"", screen);
                Assert.DoesNotContain("MainMenuPanel", screen);

                // The player's head opens the main menu.
                session.Run("tap MainPanel(Clone)/TopLeft/MyHeadOffset/Head", "wait 0.5");
                // The half-second wait lets the menu open before the screen is dumped.
                Assert.Contains("/MainMenuPanel(Clone)/Anchor/Offset/Panel/Grid/1/Label  label \"Role\"", session.Run("screen"));
            }
        }

        [Fact]
        public void TheStartScreensTapAndTypedAccountRefuseAnEmptyNameThenLogInFromTheServerList()
        {
            // Without start arguments the client stops at the start screen, so login is driven by
            // taps.
            using (StartSession session = new StartSession())
            {
                session.RunFramesUntil(() => session.Run("screen").Contains("StartGamePanel(Clone)/BottomAnchor/StartGameBtn  button"), "the start screen");
                const string Login = "LoginPanel(Clone)/Anchor/";
                // "type" with no text after the path enters an empty account name; the last
                // command's output, the message box dump, is what Run returns.
                string box = session.Run("tap StartGamePanel(Clone)/BottomAnchor/StartGameBtn", "wait 1", "type " + Login + "Input_UserName",
                    "tap " + Login + "Button_Login", "wait 0.5", "screen SysTemMessagePanel(Clone)");
                Assert.Contains("InformationText/Text  label \"Enter an account name.\"", box);
                // The refusal happens in the client: no login request reaches the server.
                Assert.False(session.ServerLogged(line => line.StartsWith("login: account")));

                // Dismisses the box and retries with a real account name.
                session.Run("tap SysTemMessagePanel(Clone)/Anchor/Offset/ButtonOne", "type " + Login + "Input_UserName kim", "tap " + Login + "Button_Login");
                const string List = "LoginServerListPanel(Clone)/Anchor/Offset/";
                session.RunFramesUntil(() => session.Run("screen " + List + "Contents").Contains("New_Server/Button  button"), "the server list");
                // A new device played on no server yet: the new servers' tab lists it, and the player taps it.
                const string Server = List + "Contents/ServerListScrollViewNode/Panel/Container/0_1_2026-01-01 00:00:00_1_127.0.0.1";
                Assert.Contains(Server + "/serverName_Label  label \"127.0.0.1\"", session.Run("tap " + List + "Contents/New_Server/Button", "screen " + List + "Contents"));
                session.Run("tap " + Server, "tap " + List + "Other_Btn/Login_Btn");
                string create = null;
                // Same capture trick: the dump that shows character creation is kept for the next
                // check.
                session.RunFramesUntil(() => (create = session.Run("screen")).Contains("CreatePlayerPanel(Clone)/Bottom/Options/Select_Player  button"), "character creation");
                // No card picked: no Create (it would send no career).
                Assert.DoesNotContain("Create_Player", create);
                Assert.True(session.ServerLogged(line => line.StartsWith("login: account \"kim\"") && line.EndsWith("LoginResultSucc, account id 1")));
                // The request is signed with the MD5 of its token, time and device, as hex digits.
                Assert.True(session.ServerLogged(line => line.StartsWith("login: account \"kim\"") && Regex.IsMatch(line, "sign [0-9a-f]{32}\\)")));
            }
        }

        [Fact]
        public void ATypedCareerAndATakenNameAtCreationThenTheCreatedPlayerIsChosenOrDeletedOnALaterStart()
        {
            using (StartSession session = new StartSession("hero", "1", "Ayla"))
            {
                session.RunFramesUntil(() => session.Run("screen MainPanel(Clone)/TopLeft/MyHeadOffset").Contains("Ayla"), "the main panel");
                // A fresh account ("zed") gets the creation panel, while "hero" already owns Ayla
                // and gets the select panel.
                StartSession.Child taken = session.StartChild("zed", null);
                StartSession.Child later = session.StartChild("hero", null);
                // No name given: the start picks the middle card (Knight); Next twice is Bravo, and the names are typed.
                const string Create = "CreatePlayerPanel(Clone)/";
                // SendUntilPrinted resends the command until its output contains the text, which
                // is how a child's panel is awaited.
                taken.SendUntilPrinted("screen " + Create + "Left", "Left/NextButton  button");
                taken.Send("tap " + Create + "Left/NextButton");
                taken.Send("tap " + Create + "Left/NextButton");
                taken.Send("type " + Create + "Bottom/Options/Player_Name/Input Ayla");
                taken.Send("tap " + Create + "Bottom/Options/Create_Player");
                // The expected text comes from the game's own error table, so the message wording
                // is not repeated here.
                taken.SendUntilPrinted("screen SysTemMessagePanel(Clone)", "InformationText/Text  label \"" + GameLogic.ErrorDesc.GetErrorCodeDesc(GameLogic.ErrorCode.RoleCreateNameExist).text + "\"");
                taken.Send("tap SysTemMessagePanel(Clone)/Anchor/Offset/ButtonOne");
                taken.Send("type " + Create + "Bottom/Options/Player_Name/Input Zora");
                taken.Send("tap " + Create + "Bottom/Options/Create_Player");
                // The second client sees the player the first session created, through the shared
                // server.
                later.SendUntilPrinted("screen SelectPlayerPanel(Clone)/TopRight/RoleList", "/UIGrid/0/Panel/Hidden/Describel/Name  label \"Ayla\"");
                later.Send("tap SelectPlayerPanel(Clone)/BottomRight/Enter_Button");
                later.SendUntilPrinted("screen MainPanel(Clone)/TopLeft/MyHeadOffset", "MyHeadOffset/Name  label \"Ayla\"");
                // Two Next taps from the middle card give career 3, which appears in both the
                // refused and the accepted creation.
                Assert.True(session.ServerLogged("game: create player \"Ayla\" career 3 -> name taken"));
                Assert.True(session.ServerLogged("game: account 1 logged in, 1 player(s)"));
                // The child runs on its own, so Zora's creation is awaited. 10002 is the next role
                // after hero's 10001.
                session.RunFramesUntil(() => session.ServerLogged("game: create player \"Zora\" career 3 -> role 10002"), "Zora of the third career");

                // zed's player, on another data folder's select panel, is deleted by its name.
                StartSession.Child deleting = session.StartChild("zed", null);
                const string Role = "SelectPlayerPanel(Clone)/TopRight/RoleList/UIGrid/0/Panel/Hidden/";
                // Waiting for Zora's name makes sure the select panel has listed the player before
                // the delete button is tapped.
                deleting.SendUntilPrinted("screen " + Role + "Describel", "Describel/Name  label \"Zora\"");
                deleting.Send("tap " + Role + "Delete/Delete_Button");
                // The player's name is typed into the confirm box before deletion.
                deleting.Send("type DeletePlayerPanel/Anchor/Offset/Delete_Content/Input Zora");
                deleting.Send("tap DeletePlayerPanel/Anchor/Offset/Confirm_Button");
                // The slot turning back into a create button shows the delete finished, so the log
                // check that follows is not early.
                deleting.SendUntilPrinted("screen SelectPlayerPanel(Clone)/TopRight/RoleList", "RoleList/CreatePlayer#4  button");
                Assert.True(session.ServerLogged("game: delete player role 10002 -> deleted"));
            }
        }
    }
}

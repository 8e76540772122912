using System;
using System.IO;
using Common;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Settings and power saving, quit, console, sound and resource update through the
    /// client's own code as the start joins it, against the server stand-in (StartSession).
    /// </summary>
    public class SystemJobTests
    {
        /// <summary>A session whose new player has entered map 1001.</summary>
        static StartSession InWorld(string account, string name)
        {
            StartSession session = new StartSession(account, "1", name);
            session.RunFramesUntil(() => session.ServerLogged("game: role 10001 loaded map 1001, in the world")
                && GameSceneManager.sharedInstance.GetCurrentTickScene().GetCurrentState() is WorldState, "the world");
            return session;
        }

        /// <summary>The channel playing the music, or null.</summary>
        static AudioSource MusicChannel()
        {
            UniSoundSystem sound = UniSoundSystem.sharedInstance;
            string name = sound.GetCurrentPlayingSFXName(sound.GetMusicHandle());
            foreach (AudioSource source in sound.GetComponentsInChildren<AudioSource>(true))
            {
                if (source.clip != null && source.isPlaying && source.clip.name == name)
                {
                    return source;
                }
            }
            return null;
        }

        static void UntilMusic(StartSession session, string name)
        {
            session.RunFramesUntil(() => MusicChannel() != null && MusicChannel().clip.name == name, "the music " + name);
        }

        /// <summary>
        /// One boot for the jobs in the world (a client session leaves process-wide state behind):
        /// the console and the map's music, the power saver, the music setting kept, then the quit.
        /// </summary>
        [Fact]
        public void InTheWorldMusicConsoleSettingsPowerSaverThenQuitToTheStart()
        {
            using (StartSession session = InWorld("system", "Syla"))
            {
                // Console: "$cmd umsg this OnApplicationPause b-false" typed in the chat panel and
                // sent runs through ScriptManager and XPL; the resume it sends the client starts the
                // map's music (sound). A command nobody registered runs nothing.
                string chat = "MainPanel(Clone)/Bottom/Chat/Window-S/Window-S/";
                UniSoundSystem.sharedInstance.StopMusic(false);
                session.RunFrames(2);
                Assert.Null(MusicChannel());
                session.Run("tap " + chat + "Options/More", "wait 0.5", "type " + chat + "Input/Input $cmd umsg this OnApplicationPause b-false", "tap " + chat + "Input/Send");
                Assert.Equal("umsg this OnApplicationPause b-false", ScriptManager.sharedInstance.m_currentText);
                UntilMusic(session, "bgm_village");
                session.Run("type " + chat + "Input/Input $cmd nobody registered this", "tap " + chat + "Input/Send");
                Assert.Equal("nobody registered this", ScriptManager.sharedInstance.m_currentText);

                // Sound: one the UI asks for (the bag's sort button's) plays from the event table.
                EventSound.play(EventSound.TEvent.OpenBag, false);
                session.RunFrames(2);
                Assert.Contains(UniSoundSystem.sharedInstance.GetComponentsInChildren<AudioSource>(true), s => s.clip != null && s.clip.name == "ui_open" && s.isPlaying);
                // One the world posts at a place on the ground (height 0) plays there in 3D, with
                // the queue's 10..20 range.
                Vector3 ground = new Vector3(12f, 0f, 7f);
                Assert.True(UniSoundSystem.sharedInstance.PostSFX3d("ui_click", ref ground));
                session.RunFrames(2);
                Assert.Contains(UniSoundSystem.sharedInstance.GetComponentsInChildren<AudioSource>(true), s => s.clip != null && s.clip.name == "ui_click" && s.isPlaying && s.maxDistance == 20f && s.transform.position == ground);

                // Settings from the main menu: the music switch turned off stops the music; saved
                // (Save, then yes), it is kept in PlayerPrefs; "mail only from friends" turned on is
                // kept by the server.
                string settings = "GameSettingPanel(Clone)/Anchor/Offset/";
                string box = "SysTemMessagePanel(Clone)/Anchor/Offset/";
                AudioSource music = MusicChannel();
                session.OpenMenu(16, "tap " + settings + "Contents/music_Component/Switch", "tap " + settings + "Contents/mailOnlyFriend_Component/Switch", "wait 3");
                Assert.Contains(settings + "Contents/music_Component/Switch  toggle off", session.Run("screen " + settings + "Contents/music_Component"));
                Assert.False(music.isPlaying);
                Assert.True(UniSoundSystem.sharedInstance.IsMusicFinished());
                session.Run("tap " + settings + "Other_Btn/1_Save_Btn", "wait 0.5", "tap " + box + "ButtonOne", "wait 0.5");
                Assert.Equal(0, PlayerPrefs.GetInt("Player_Music", 1));
                Assert.True(session.ServerLogged("social: role 10001 switch 1769601 -> True"));
                Assert.Contains("Player_Music", File.ReadAllText(Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt")));
                // Sound: the settings panel's close button plays its kind's click sound (UiSoundCfg).
                session.OpenMenu(16, "tap " + settings + "Close_Button", "wait 0.5");
                Assert.Contains(UniSoundSystem.sharedInstance.GetComponentsInChildren<AudioSource>(true), s => s.clip != null && s.clip.name == "ui_close" && s.isPlaying);
                Assert.Null(GameObject.Find("GameSettingPanel(Clone)"));

                // The power saver: three idle minutes (one-second frames) lower the frame rate and
                // show its tip, counted from the last tap; a tap on the tip closes it.
                int fps = Application.targetFrameRate;
                session.RunFrames(100, 1f);
                session.Run("tap MainPanel(Clone)/Bottom/ExpOffset/ExpLabel");
                session.RunFrames(100, 1f);
                Assert.Equal(fps, Application.targetFrameRate);
                session.RunFrames(85, 1f);
                Assert.True(Application.targetFrameRate < fps);
                session.Run("tap PowerSavingTips(Clone)/Anchor/Frame");
                session.RunFrames(2);
                Assert.Null(GameObject.Find("PowerSavingTips(Clone)"));

                // Quit from the main menu: no at its prompt keeps the player in the world; yes logs
                // out to the start, where the saved account signs in again and is offered its player.
                session.OpenMenu(17);
                Assert.Contains(box + "ButtonOne", session.Run("screen"));
                session.Run("tap " + box + "ButtonTwo", "wait 6");
                Assert.IsType<WorldState>(GameSceneManager.sharedInstance.GetCurrentTickScene().GetCurrentState());
                Assert.DoesNotContain(box + "ButtonOne", session.Run("screen"));
                session.OpenMenu(17, "tap " + box + "ButtonOne");
                session.RunFramesUntil(() => session.ServerLogged("game: role 10001 logs out (reason 1), 0 other(s) told"), "the logout");
                session.RunFramesUntil(() => GameSceneManager.sharedInstance.GetCurrentTickScene().GetCurrentState() is SelectPlayerState, "the player choice");
                Assert.True(session.ServerLogged("game: account 1 logged in, 1 player(s)"));

                // A restart on another device: the server's settings come back with the world.
                StartSession.Child later = session.StartChild("system", null);
                later.SendUntilPrinted("screen SelectPlayerPanel(Clone)/TopRight/RoleList", "Name  label \"Syla\"");
                later.Send("tap SelectPlayerPanel(Clone)/BottomRight/Enter_Button");
                later.SendUntilPrinted("screen MainPanel(Clone)/TopLeft/MyHeadOffset", "MyHeadOffset/Name  label \"Syla\"");
                later.Send("tap MainPanel(Clone)/TopLeft/MyHeadOffset/Head");
                later.Send("wait 0.5");
                later.Send("tap MainMenuPanel(Clone)/Anchor/Offset/Panel/Grid/16");
                later.SendUntilPrinted("screen " + settings + "Contents/mailOnlyFriend_Component", "Switch  toggle on");
            }
        }
    }

    /// <summary>
    /// The resource update, in a process of its own (a client starts once a process).
    /// </summary>
    public class SystemUpdateJobTests
    {
        [Fact]
        public void ResourceUpdateDownloadsThePatchIntoPersistentThenFindsNothingNew()
        {
            string patch = Path.Combine(Path.GetTempPath(), "pelnotra-patch-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(patch, "Notes"));
            File.WriteAllText(Path.Combine(patch, "Notes", "patch.txt"), "patch one");
            // The first start (the first scene's Start script) patches before the client is made.
            using (StartSession session = new StartSession(servers => servers.patchFolder = patch))
            {
                string assets = FileUtils.WritableAssetsPath;
                Assert.Equal("patch one", File.ReadAllText(Path.Combine(assets, "Notes", "patch.txt")));
                Assert.Contains("<local_patch_res_version>1.0.1</local_patch_res_version>", File.ReadAllText(Path.Combine(assets, "LocalVersion.xml")));
                Assert.True(session.ServerLogged("http: version list, patch 1.0.0 -> 1.0.1"));
                Assert.True(session.ServerLogged("http: GET /res/patch.pkg HTTP/1.0 -> 206"));

                // Again, as the update state patches when asked: at 1.0.1 nothing is fetched, and
                // the panel says the update is done.
                lock (session.serverLog)
                {
                    session.serverLog.Clear();
                }
                Patch(session);
                Assert.False(session.ServerLogged("http: GET /res/patch.pkg HTTP/1.0 -> 206"));
                Assert.StartsWith(UpdateText.STATE_UPDATE_FINISH, Singleton<SinglePanelMgr>.Instance.updatingPanel.GetChild("Title").GetComponent<UILabel>().text);
            }
            Directory.Delete(patch, true);
        }

        static void Patch(StartSession session)
        {
            bool over = false;
            ResourcePatch patch = new ResourcePatch();
            patch.bFirstDontNeedRestart = true;
            patch.AddUpdateOverHandler(() => over = true);
            patch.Do();
            session.RunFramesUntil(() => over || patch.HasError, "the patch");
            Assert.False(patch.HasError);
        }
    }
}

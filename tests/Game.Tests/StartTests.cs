using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The client started as the start program starts it, against the server stand-in on
    /// loopback, with the data folder's copy pointing the server list at it.
    /// </summary>
    public class StartTests : IDisposable
    {
        private Servers m_servers = new Servers();
        private List<string> m_serverLog = new List<string>();
        private string m_root = Path.Combine(Path.GetTempPath(), "pelnotra-start-" + Guid.NewGuid().ToString("N"));

        public StartTests()
        {
            EngineLoop.Reset();
            Copy(FindDataRoot(), m_root);
            Application.rootPath = m_root;

            m_servers.log = line => { lock (m_serverLog) m_serverLog.Add(line); };
            m_servers.Start(0, 0, 0);

            // The shipped setting with the stand-in's port: what LocalVersion reads the server list address from.
            string setting = Path.Combine(m_root, "Persistent", "Assets", "LocalVersion.xml");
            File.WriteAllText(setting, File.ReadAllText(setting).Replace("http://127.0.0.1:18080", "http://127.0.0.1:" + m_servers.httpPort));
            Singleton<LocalVersion>.Instance.LoadFile(string.Empty);
        }

        public void Dispose()
        {
            // The client quits as on the engine's quit (OnApplicationQuit closes its connections and
            // states, its Lua database), and the load mode the start set goes with it.
            EngineLoop.Shutdown();
            EngineLoop.Reset();
            Common.Global.LoadMode = AresResources.GAMELOADMODE.BUNDLELOAD;
            UiSceneTests.ReviveDestroyedSingletons();
            m_servers.Dispose();
            Directory.Delete(m_root, true);
        }

        private static string FindDataRoot()
        {
            for (string dir = AppContext.BaseDirectory; dir != null; dir = Path.GetDirectoryName(dir))
            {
                string candidate = Path.Combine(dir, "PelnoTraData");
                if (Directory.Exists(candidate))
                {
                    return candidate;
                }
            }
            throw new DirectoryNotFoundException("PelnoTraData");
        }

        private static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                Copy(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }

        private static void RunFramesUntil(Func<bool> done, string what)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < end, "timed out waiting for " + what);
                EngineLoop.Step(0.05f);
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void StartedClientLogsInThroughLoginAndGameServerAndGetsThePlayerList()
        {
            StartProgram.Launch();
            RunFramesUntil(() => GameSceneManager.sharedInstanceUnsafe != null
                && GameSceneManager.sharedInstance.GetCurrentTickScene() != null
                && GameSceneManager.sharedInstance.GetCurrentTickScene().GetCurrentState() is LoginState, "the login state");

            // The player: taps the start screen, signs in as "hero", and played on server 1 last time.
            GameLoginModule.DoPlatFormLogin();
            for (int i = 0; i < 10; i++)
            {
                EngineLoop.Step(0.05f);
            }
            LoginInfo info = Singleton<LoginLogic>.Instance.loginInfo;
            info.useDefaultServer = true;
            PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginLSID, "1");
            Singleton<LoginLogic>.Instance.OnPlatformLoginResult("hero");

            RunFramesUntil(() => info.tempUserPlayerList != null, "the player list");
            Assert.Empty(info.tempUserPlayerList.m_info);
            Assert.Equal(1UL, info.accountID);
            Assert.Equal("1", info.selectedLSInfo.serverid);
            Assert.Equal(m_servers.loginPort.ToString(), info.selectedLSInfo.port);
            lock (m_serverLog)
            {
                Assert.Contains("game: account 1 logged in, 0 player(s)", m_serverLog);
            }

            // No player yet: the client goes on to character creation.
            RunFramesUntil(() => GameSceneManager.sharedInstance.GetCurrentTickScene().GetCurrentState() is CreatePlayerState, "character creation");
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using GameServerStandIn;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The client started as the start program starts it (StartProgram.Launch with the given
    /// arguments: account, server id, player name), against the server stand-in on free loopback
    /// ports, with a copy of the data folder pointing the server list at it. Commands run through
    /// the start's StartCommands; a second player is a child start process on the same servers.
    /// </summary>
    public sealed class StartSession : IDisposable
    {
        public readonly Servers servers = new Servers();
        public readonly List<string> serverLog = new List<string>();
        public readonly StartCommands commands;

        StringWriter m_output = new StringWriter();
        List<string> m_folders = new List<string>();
        List<Child> m_children = new List<Child>();

        public StartSession(params string[] args) : this(null, args)
        {
        }

        /// <summary>As above, with the servers set up by setUp before the client starts.</summary>
        public StartSession(Action<Servers> setUp, params string[] args)
        {
            EngineLoop.Reset();
            if (setUp != null)
            {
                setUp(servers);
            }
            // A new start, as a new process: the client's first entry into the world runs again.
            WorldState.firstEnterGame = true;
            servers.log = line => { lock (serverLog) serverLog.Add(line); };
            Servers.dataFolder = ServerDataFolder();
            servers.Start(0, 0, 0);
            Application.rootPath = DataFolder(s_clientFolder);
            Singleton<LocalVersion>.Instance.LoadFile(string.Empty);
            commands = StartProgram.Launch(args);
            commands.output = m_output;
            // The new client's Lua state has none of the tables an earlier start loaded (each table
            // loads once per process): once it is up, they load again, as the client's own Lua reset does.
            RunFramesUntil(() => UniLuax.LuaDatabase.sharedInstance != null, "the client's Lua state");
            Database.DBLoadedItems.ClearCache();
            Database.DBLoadedItems.ClearCacheEx();
            Database.DBLoadedItems.EnsureLoaded();
        }

        /// <summary>True when the server stand-in has logged that line.</summary>
        public bool ServerLogged(string line)
        {
            lock (serverLog)
            {
                return serverLog.Contains(line);
            }
        }

        /// <summary>True when a line the server stand-in logged matches.</summary>
        public bool ServerLogged(Predicate<string> match)
        {
            return ServerLogCount(match) > 0;
        }

        /// <summary>How many lines the server stand-in logged match.</summary>
        public int ServerLogCount(Predicate<string> match)
        {
            lock (serverLog)
            {
                return serverLog.FindAll(match).Count;
            }
        }

        /// <summary>Runs frames (0.05 s each) until done, failing after 30 s of real time.</summary>
        public void RunFramesUntil(Func<bool> done, string what)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(30);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < end, "timed out waiting for " + what);
                EngineLoop.Step(0.05f);
                Thread.Sleep(5);
            }
        }

        /// <summary>Runs count frames of the given seconds each.</summary>
        public void RunFrames(int count, float seconds = 0.05f)
        {
            for (int i = 0; i < count; i++)
            {
                EngineLoop.Step(seconds);
            }
        }

        /// <summary>
        /// Taps the main panel's head (the main menu), then the menu's entry of that TMenuType, and
        /// lets the panel load; then runs the command lines and returns what they printed.
        /// </summary>
        public string OpenMenu(int entry, params string[] then)
        {
            Run("tap MainPanel(Clone)/TopLeft/MyHeadOffset/Head", "wait 0.2", "tap MainMenuPanel(Clone)/Anchor/Offset/Panel/Grid/" + entry, "wait 1");
            return Run(then);
        }

        /// <summary>The label at path as screen prints it, or null.</summary>
        public string Label(string path)
        {
            Match m = Regex.Match(Run("screen " + path), Regex.Escape(path) + "  label \"([^\"]*)\"");
            return m.Success ? m.Groups[1].Value : null;
        }

        /// <summary>Runs the command lines on the frame loop; returns what they printed.</summary>
        public string Run(params string[] lines)
        {
            int from = m_output.GetStringBuilder().Length;
            foreach (string line in lines)
            {
                commands.Enqueue(line);
            }
            RunFramesUntil(() => commands.idle, string.Join(", ", lines));
            return m_output.GetStringBuilder().ToString(from, m_output.GetStringBuilder().Length - from);
        }

        /// <summary>
        /// Starts a second client (dotnet Start.dll account 1 name, the start's build beside the
        /// tests; a null name is left out) on its own data folder copy, against the same servers;
        /// its commands go to its standard input.
        /// </summary>
        public Child StartChild(string account, string name)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet");
            info.ArgumentList.Add(typeof(StartProgram).Assembly.Location);
            info.ArgumentList.Add(account);
            info.ArgumentList.Add("1");
            if (name != null)
            {
                info.ArgumentList.Add(name);
            }
            info.Environment["PELNOTRA_DATA"] = DataFolder(Path.Combine(Path.GetTempPath(), "pelnotra-start-" + Guid.NewGuid().ToString("N")));
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            info.RedirectStandardError = true;
            Child child = new Child(this, Process.Start(info));
            m_children.Add(child);
            return child;
        }

        /// <summary>A start process: its printed lines, and its standard input for commands.</summary>
        public sealed class Child
        {
            public readonly Process process;
            readonly List<string> m_lines = new List<string>();
            readonly StartSession m_session;

            internal Child(StartSession session, Process process)
            {
                m_session = session;
                this.process = process;
                DataReceivedEventHandler add = (sender, e) => { if (e.Data != null) lock (m_lines) m_lines.Add(e.Data); };
                process.OutputDataReceived += add;
                process.ErrorDataReceived += add;
                process.BeginOutputReadLine();
                process.BeginErrorReadLine();
            }

            public void Send(string line)
            {
                process.StandardInput.WriteLine(line);
                process.StandardInput.Flush();
            }

            /// <summary>True when a printed line contains the text.</summary>
            public bool Printed(string text)
            {
                lock (m_lines)
                {
                    return m_lines.Exists(line => line.Contains(text));
                }
            }

            /// <summary>Sends the command every half second, the frames of the session's client running on, until a printed line contains the text.</summary>
            public void SendUntilPrinted(string command, string text)
            {
                for (int i = 0; !Printed(text); i++)
                {
                    Assert.True(i < 60, "waiting for " + text + "\n" + output);
                    Send(command);
                    Thread.Sleep(500);
                    m_session.Run("wait 0.5");
                }
            }

            public string output
            {
                get
                {
                    lock (m_lines)
                    {
                        return string.Join("\n", m_lines);
                    }
                }
            }
        }

        public void Dispose()
        {
            foreach (Child child in m_children)
            {
                if (!child.process.HasExited)
                {
                    child.Send("quit");
                    if (!child.process.WaitForExit(10000))
                    {
                        child.process.Kill();
                    }
                }
                child.process.Dispose();
            }
            // The client quits as on the engine's quit (OnApplicationQuit closes its connections and
            // states, its Lua database), and the load mode the start set goes with it.
            EngineLoop.Shutdown();
            EngineLoop.Reset();
            Common.Global.LoadMode = AresResources.GAMELOADMODE.BUNDLELOAD;
            // A later start is a new client: the managers it creates initialize again.
            UiSceneTests.ReviveDestroyedSingletons(true);
            servers.Dispose();
            foreach (string folder in m_folders)
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// The in-process client's data folder: one path for the test process, since the client keeps
        /// the paths it makes from it in statics (GameFilePathDef).
        /// </summary>
        static readonly string s_clientFolder = Path.Combine(Path.GetTempPath(), "pelnotra-start-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The data folder the server stand-in's own program finds: PelnoTraData beside its build
        /// (stubs/GameServer/bin/config/framework), as the tests' build is tests/Game.Tests/bin/config/framework.
        /// </summary>
        static string ServerDataFolder()
        {
            string project = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "..", "..", ".."));
            string build = Path.GetRelativePath(project, AppContext.BaseDirectory);
            return Path.GetFullPath(Path.Combine(project, "..", "..", "stubs", "GameServer", build, "PelnoTraData"));
        }

        /// <summary>A fresh copy of the data folder at root whose shipped setting points the server list at the stand-in.</summary>
        string DataFolder(string root)
        {
            Copy(DatabaseTests.FindDataRoot(), root);
            m_folders.Add(root);
            string setting = Path.Combine(root, "Persistent", "Assets", "LocalVersion.xml");
            File.WriteAllText(setting, File.ReadAllText(setting).Replace("http://127.0.0.1:18080", "http://127.0.0.1:" + servers.httpPort));
            return root;
        }

        static void Copy(string from, string to)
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
    }
}

// The start program: the engine's part and no more. The client has no start of its own outside
// the engine: the engine's first scene holds the Start script, which starts UIManager, runs the
// resource update on a first launch and then makes ClientProxy, whose Awake boots every service
// and whose Update drives each frame. So this makes that scene's object, adds Start to it (Awake
// runs at once, Start and Update in the frames), and runs the engine stand-in's frames until the
// program is closed (Ctrl+C, or the client's own Application.Quit). What the client does it logs
// through the engine log, which the stand-in prints.
// UIManager instantiates the UIRoot prefab: StartPrefabs puts its canvas into it (the prefab
// itself, as every prefab, loads as a placeholder).
// With an account (and a server id) the start option acts for the player at the start screen: it is
// saved as the last account (and server) the player used, and the client's own auto-login is on;
// with a server id, StartPlayer picks the middle career card at character creation, and with a
// player name creates that player. StartCommands runs the commands read from standard input (tap,
// type, screen, wait, quit).
//   dotnet run --project Start -- hero 1 Ayla
//   printf 'wait 5\nscreen\nquit\n' | dotnet run --project Start -- hero 1 Ayla
//   dotnet run --project Start
using System;
using System.Threading;
using Common;
using UnityEngine;

public static class StartProgram
{
    /// <summary>
    /// Loads the first scene as the engine would (its object, holding Start), takes the
    /// arguments (account, server id, player name) and adds the commands' object.
    /// </summary>
    public static StartCommands Launch(params string[] args)
    {
        // The engine stand-in has no asset bundles, only its Resources: the client's own load mode for that.
        Common.Global.LoadMode = AresResources.GAMELOADMODE.RESOURCESLOAD;
        // The Lua library's file root: the client's Lua folder, where LuaStartup finds Startup.lua.
        UniLua.LuaFile.Root = FileUtils.LUAFILE_LUA_ROOT;
        StartPrefabs.Register();
        // The data folder ships as an install of this app version whose first launch has already
        // moved its assets into Persistent (LocalVersion.xml: hasCopy): marked so, the first
        // scene's script keeps them instead of clearing the folder for a new version.
        PlayerPrefs.SetInt("AppVersion3.2.0", 1);

        GameObject scene = new GameObject("Start");
        scene.AddComponent<Start>();
        if (args.Length > 0)
        {
            PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_Account, args[0]);
            if (args.Length > 1)
            {
                PlayerSetting.SavePlayerSettings(GamePlayerSettings.Player_string_LastLoginLSID, args[1]);
                Singleton<LoginLogic>.Instance.loginInfo.useDefaultServer = true;
            }
            Singleton<LoginLogic>.Instance.loginInfo.autoLogin = true;
            Console.WriteLine("start: signing in as " + args[0] + (args.Length > 1 ? " on server " + args[1] : string.Empty) + " (auto-login)");
            if (args.Length > 1)
            {
                new GameObject("StartPlayer").AddComponent<StartPlayer>().playerName = args.Length > 2 ? args[2] : null;
            }
        }
        GameObject commands = new GameObject("StartCommands");
        GameObject.DontDestroyOnLoad(commands);
        return commands.AddComponent<StartCommands>();
    }

    public static int Main(string[] args)
    {
        Console.WriteLine("start: data folder " + Application.rootPath);
        Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
        {
            e.Cancel = true;
            Application.Quit();
        };
        StartCommands commands = Launch(args);
        // Commands from standard input; when it ends, the frames go on.
        Thread reader = new Thread(delegate()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                commands.Enqueue(line);
            }
        });
        reader.IsBackground = true;
        reader.Start();
        Console.WriteLine("start: the first scene's script added, running frames until closed");
        EngineLoop.Run();
        Console.WriteLine("start: closed");
        return 0;
    }
}

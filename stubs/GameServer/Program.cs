// Stand-in for the game's servers: the command. Serves on 127.0.0.1 until Ctrl+C.
//   dotnet run --project stubs/GameServer [-- --http 18080 --login 17001 --game 17002 --map 1001
//   --patch <folder> --patch-version 1.0.1]: the resource patch served (System.cs), none by default
// The defaults match the server list address in PelnoTraData/Persistent/Assets/LocalVersion.xml.
using System;
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int http = 18080;
            int login = 17001;
            int game = 17002;
            uint map = 1001;
            string patch = null;
            string patchVersion = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--http": http = int.Parse(args[i + 1]); break;
                    case "--login": login = int.Parse(args[i + 1]); break;
                    case "--game": game = int.Parse(args[i + 1]); break;
                    case "--map": map = uint.Parse(args[i + 1]); break;
                    case "--patch": patch = args[i + 1]; break;
                    case "--patch-version": patchVersion = args[i + 1]; break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }
            using (Servers servers = new Servers())
            {
                servers.firstMapID = map;
                servers.patchFolder = patch;
                servers.patchVersion = patchVersion ?? servers.patchVersion;
                servers.Start(http, login, game);
                Console.WriteLine("game server stand-in running on 127.0.0.1; Ctrl+C to stop");
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
            return 0;
        }
    }
}

// The start program: the engine's part and no more. The client has no start of its own outside
// the engine: the engine's first scene holds ClientProxy, whose Awake boots every service and whose
// Update drives each frame. So this makes that scene's object, adds ClientProxy to it (Awake runs
// at once, Start and Update in the frames), and runs the engine stand-in's frames until the
// program is closed (Ctrl+C, or the client's own Application.Quit). What the client does it logs
// through the engine log, which the stand-in prints.
//   dotnet run --project Start
using System;
using UnityEngine;

public static class StartProgram
{
    /// <summary>
    /// Loads the first scene as the engine would: its object, holding ClientProxy.
    /// </summary>
    public static ClientProxy Launch()
    {
        GameObject scene = new GameObject("Start");
        return scene.AddComponent<ClientProxy>();
    }

    public static int Main(string[] args)
    {
        Console.WriteLine("start: data folder " + Application.rootPath);
        Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e)
        {
            e.Cancel = true;
            Application.Quit();
        };
        Launch();
        Console.WriteLine("start: ClientProxy added, running frames until closed");
        EngineLoop.Run();
        Console.WriteLine("start: closed");
        return 0;
    }
}

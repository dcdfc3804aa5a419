// The start: plays the engine's part from a console. It loads the first scene (or the one named on
// the command line), runs the frames, reads one command a line and prints what the screens show.
using System;
using System.Globalization;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Scenes.RegisterAll();
            if (args.Length > 0) Scenes.StartAlone(args[0]); else EngineLoop.LoadFirstScene();
            EngineLoop.RunFor(2f);
            Console.WriteLine(Commands.Print());
            string line;
            while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "") continue;
                Console.WriteLine("> " + line);
                string shown = Commands.Run(line);
                if (shown != null) Console.WriteLine(shown);
            }
            EngineLoop.SendToAll("OnApplicationQuit");
            return 0;
        }
    }
}

// Unity's part, played by a short host: it starts the server stand-ins, builds the Start scene with its
// StartSceneController, runs frames, and builds each scene that the code loads by name (see Scenes).
using System;
using UnityEngine;

namespace Galvezo.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string until = args.Length > 0 ? args[0] : "Lobby";
            float seconds = args.Length > 1 ? float.Parse(args[1]) : 60f;
            Galvezo.Server.StandIns.Start();
            Engine.SceneBuilder = Scenes.Build;
            Scenes.Build("Start");
            bool reached = Engine.RunUntil(() => Engine.LoadedScenes.Contains(until), seconds);
            Engine.RunFrames(30);
            Console.WriteLine(reached ? "Reached the " + until + " scene." : "Did not reach the " + until + " scene in " + seconds + " s.");
            return reached ? 0 : 1;
        }
    }
}

// Unity's part, played by a short host: it starts the server stand-ins, builds the Start scene with its
// StartSceneController, runs frames, and builds each scene that the code loads by name (see Scenes); Taps does
// what a person would tap. Usage: dotnet run --project host [until-scene [seconds [stay-seconds]]] [--server-select] [--new-player]
// runs until the scene is loaded (default Lobby, within 60 s), then stays in it a while (default 5 s) to show its first steps;
// for Lobby the person walks the own avatar once, and the stay (default 12 s) outlasts the session's 10-second delay check;
// for Action the person receives the mission reward and a parcel in the lobby and starts a quest from its quest select, and the stay (default 60 s) ends
// back in the lobby, faded in, once the person has gone through the battle's result;
// for MapViewer (with --server-select) ServerSelect goes to the viewer, and the stay (default 60 s) ends when the viewer's person (ViewerTaps) has played a cut-in;
// --new-player starts through ServerSelect with its "reset the character" toggle on, and the stay in the Lobby (default 300 s)
// ends once the person has gone through the tutorial and the normal lobby shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Galvezo.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var positional = new List<string>();
            bool serverSelect = false;
            foreach (var arg in args)
            {
                if (arg == "--server-select") serverSelect = true;
                else if (arg == "--new-player") serverSelect = Taps.NewPlayer = true;
                else positional.Add(arg);
            }
            string until = positional.Count > 0 ? positional[0] : "Lobby";
            float seconds = positional.Count > 1 ? float.Parse(positional[1], CultureInfo.InvariantCulture) : 60f;
            float stay = positional.Count > 2 ? float.Parse(positional[2], CultureInfo.InvariantCulture) : Taps.NewPlayer ? 300f : until == "Action" || until == "MapViewer" ? 60f : until == "Lobby" ? 12f : 5f;
            if (until == "Action") Taps.Quest = "Quest_Sto_N_001_B_001";
            Taps.MapViewer = until == "MapViewer";
            Taps.Walk = until == "Lobby" && !Taps.NewPlayer;

            HttpLog.Start();
            Galvezo.Server.StandIns.Start();
            Debug.Log("[Host] server stand-ins started on " + Galvezo.Server.StandIns.Settings.Host);
            Build.FreshInstall();
            Boot(serverSelect);
            bool reached = RunUntilScene(until, seconds);
            if (reached)
            {
                Debug.Log("[Host] reached the " + until + " scene; staying " + stay + " s");
                Engine.RunUntil(() => { Taps.Step(); return Taps.Done; }, stay);
                if (until == "Lobby")
                    Debug.Log(Taps.LobbyConnected() ? "[Host] lobby: still connected after " + stay + " s" : "[Host] lobby: not connected after " + stay + " s (or the delayed-communication dialog showed)");
            }
            else Debug.Log("[Host] did not reach the " + until + " scene in " + seconds + " s");
            Galvezo.Server.StandIns.Stop();
            return reached ? 0 : 1;
        }

        /// <summary>The start of the app (the server stand-ins already running): the built-in bundles, the tutorial guides, the config switch,
        /// the scene builder, and the Start scene.</summary>
        public static void Boot(bool serverSelect = false)
        {
            // After an Engine.Reset in the same process (tests), the asset-bundle loader's static download loop is a
            // coroutine that the reset stopped; a new process would start with none, so drop it.
            Galvezo.Asset.AssetBundle.Loader.Restart();
            Build.EmbedAssetBundles(Build.EmbeddedPrefixes);
            Build.RegisterTutorialGuides();
            if (serverSelect) Scenes.UseServerSelect();
            Engine.SceneBuilder = Scenes.Build;
            Scenes.Build("Start");
        }

        /// <summary>Runs frames, with the person's taps, until the scene is loaded or the time is up.</summary>
        public static bool RunUntilScene(string scene, float seconds)
        {
            return Engine.RunUntil(() =>
            {
                Taps.Step();
                return Engine.LoadedScenes.Contains(scene);
            }, seconds);
        }
    }
}

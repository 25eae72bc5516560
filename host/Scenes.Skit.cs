// The host's part of the skit screen (Title and Lobby scenes): the SkitWindow prefab's parts its code finds, and its movie prefab.
using Galvezo.UI;
using Galvezo.UI.Skit;
using UnityEngine;

namespace Galvezo.Host
{
    public static partial class Scenes
    {
        /// <summary>The movie file (CPK) of the skit's movie prefab, as the scene names it: installed from the asset-bundle server's
        /// "Movie/" folder, then bound.</summary>
        public const string SkitMovieFile = "skit.cpk";

        /// <summary>The parts of a holder's SkitWindow prefab that its code finds: the text balloon laid out (its layout group, a "frame"
        /// first child with an image and a layout group, the paddings of its three settings, a button on the speaker icon), the choice
        /// buttons' "label_choice" texts, and the movie prefab's CPK file name.</summary>
        static void BuildSkit(PrefabHolder holder)
        {
            var window = Prefab<SkitMainWindow>(holder);
            var balloon = Get<TextBalloon>(window, "balloonPrefab");
            balloon.gameObject.AddComponent<UnityEngine.UI.VerticalLayoutGroup>();
            var frame = Part<UnityEngine.UI.Image>(balloon.transform, "frame");
            frame.gameObject.AddComponent<UnityEngine.UI.VerticalLayoutGroup>();
            frame.transform.SetAsFirstSibling();
            foreach (var name in new[] { "standard", "emphasis", "prompter" })
            {
                var setting = Get<BalloonSetting>(balloon, name);
                setting.textPadding = new RectOffset();
                setting.backgroundPadding = new RectOffset();
            }
            Get<GameObject>(balloon, "speakerIcon").AddComponent<Galvezo.UI.Button>();
            var choice = Get<ChoiceContent>(window, "choice");
            foreach (var name in new[] { "choiceButtonA", "choiceButtonB" })
                Part<SyncText>(Get<Component>(choice, name).transform, "label_choice");
            Set(Get<Galvezo.Skit.MovieDirector>(window, "moviePrefab"), "cpkfileName", SkitMovieFile);
        }
    }
}

// The person at the map viewer (a development scene), one step a frame once it has loaded: the map and character chosen in the
// lists the viewer opens by itself, then through the operation window's buttons another map and character, the frame rate and a
// cut-in from the cut-in list; in between, playing the Unity editor inspector's part (no line of the tree sets these ViewerModel
// values; ViewerController loads by itself only outside the editor), a motion and a skill of the character.
using System;
using System.Linq;
using Galvezo.Viewer;
using SolteRex;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Galvezo.Host
{
    public static class ViewerTaps
    {
        /// <summary>The motion the run plays (the character's entry motion) and the cut-in it chose.</summary>
        public const string Motion = "player_motion_entry";
        public static string CutIn;

        static int s_Step;

        public static void Reset()
        {
            s_Step = 0;
            CutIn = null;
        }

        /// <summary>One step, once the viewer has loaded; answers whether all are done.</summary>
        public static bool Step()
        {
            if (s_Step < Steps.Length && ViewerController.Model.Loaded && Steps[s_Step]()) s_Step++;
            return s_Step == Steps.Length;
        }

        static ViewerModel Model { get { return ViewerController.Model; } }

        static readonly Func<bool>[] Steps =
        {
            () => Log("master data and resources loaded"),
            () => Choose("lobby_00020_10"),
            () => Choose("Chr_Gon_5010"),
            () => Stands("Chr_Gon_5010", "lobby_00020_10") && Tap("ToggleDisplay"),
            () => Tap("OpenMapChangeWindow"),
            () => Choose("stage_00010_10"),
            () => Stands("Chr_Gon_5010", "stage_00010_10") && Tap("ToggleDisplay"),
            () => Tap("OpenCharacterChangeWindow"),
            () => Choose("Chr_Kil_5010"),
            () => Stands("Chr_Kil_5010", "stage_00010_10") && Inspector("PlayMotion " + Motion, () => Model.PlayMotion.Value = Motion),
            () => Inspector("PlayEnemySkill " + Waza(), () => Model.PlayEnemySkill.Value = new SkillID(Waza())),
            () => Inspector("PlayVictoryDirection", () => Model.PlayVictoryDirection.OnNext(UniRx.Unit.Default)),
            () => Object.FindObjectOfType<Galvezo.UI.Result.VictoryDirectionWindow>() != null && Log("victory direction shown"),
            () => Object.FindObjectOfType<Galvezo.UI.Result.VictoryDirectionWindow>() == null && Log("victory direction over"),
            () => Tap("ChangeFps"),
            () => Tap("ToggleDisplay"),
            () => Tap("OpenCutInWindow"),
            () => Choose(CutIn = Galvezo.Viewer.Loader.CutInNames.First()),
            () => CutInShown() && Log("cut-in " + CutIn + " played on the canvas"),
        };

        /// <summary>The character's special attack (its waza).</summary>
        static string Waza()
        {
            return Locator.Instance.Character.GetOrDefaultMaster(Model.CurrentCharacterId.Value).specialAttackSkillId.Value;
        }

        /// <summary>Whether the character stands on the map: its model loaded and the map the active scene.</summary>
        static bool Stands(string character, string map)
        {
            var model = Model.Character == null ? null : Model.Character.Controller.Model;
            return model != null && model.BaseModel != null && model.BaseModel.name.StartsWith(character, StringComparison.OrdinalIgnoreCase)
                && SceneManager.GetActiveScene().name == map;
        }

        /// <summary>A tap on the operation window's button named for what it calls (the cut-in toggle is its cutInButton).</summary>
        static bool Tap(string name)
        {
            var operation = Object.FindObjectOfType<OperationWindow>();
            var button = name == "CutInToggle" ? Scenes.Get<Button>(operation, "cutInButton") : operation.transform.Find(name).GetComponent<Button>();
            if (!Taps.Ready(button)) return false;
            Debug.Log("[Host] viewer: tap " + name);
            Taps.Click(button);
            return true;
        }

        /// <summary>A tap on the choice in the open select window (the button whose Text is the choice).</summary>
        static bool Choose(string choice)
        {
            var window = Object.FindObjectsOfType<ParameterSelectWindow>().LastOrDefault();
            var button = window == null ? null : Scenes.Get<Transform>(window, "buttonRoot").GetComponentsInChildren<Button>()
                .FirstOrDefault(b => b.transform.Find("Text").GetComponent<Text>().text == choice);
            if (!Taps.Ready(button)) return false;
            Debug.Log("[Host] viewer: " + Scenes.Get<Text>(window, "title").text + " -> " + choice);
            Taps.Click(button);
            return true;
        }

        static bool Inspector(string what, Action set)
        {
            set();
            return Log("inspector sets " + what);
        }

        static bool Log(string what)
        {
            Debug.Log("[Host] viewer: " + what);
            return true;
        }

        /// <summary>Whether the chosen cut-in's spines lie on the canvas (CutInPlayer plays its background, character and letters).</summary>
        static bool CutInShown()
        {
            return Object.FindObjectsOfType<Spine.Unity.SkeletonGraphic>().Count(x => x.name.StartsWith("Cut_", StringComparison.Ordinal) && x.transform.parent != null) == 3;
        }
    }
}

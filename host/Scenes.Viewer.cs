// The host's part of the MapViewer scene (a development scene): the viewer's camera, its canvas and operation window with the
// buttons the scene wires to the window's public methods, and ViewerController.
using System.Collections.Generic;
using Galvezo.Viewer;
using UnityEngine;
using UnityEngine.Events;

namespace Galvezo.Host
{
    public static partial class Scenes
    {
        /// <summary>The MapViewer scene's objects: the action input manager, the viewer camera on its rail, the "Canvas" (where the
        /// select windows, the cut-ins and the victory direction go) with the operation window, and ViewerController (its victory
        /// direction window prefab completed as the Action scene's). The operation window's buttons are named for the window's method
        /// their click calls (the cut-in toggle is its cutInButton); the select window's buttons carry the "Text" the window writes
        /// the choice into.</summary>
        public static ViewerController BuildViewer()
        {
            BuildPersistent();
            BuildInput<Galvezo.Scene.Action.Input.ActionInputManager>("ActionInputManager");
            var cameraObject = new GameObject("Main Camera");
            cameraObject.SetActive(false);
            cameraObject.AddComponent<UnityEngine.Camera>();
            var camera = cameraObject.AddComponent<ViewerCameraController>();
            Placeholders.Fill(camera, 0);
            LayRail(Get<Galvezo.Camera.CameraRail>(camera, "cameraRail"));
            cameraObject.SetActive(true);

            var canvas = new GameObject("Canvas");
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>();
            var operation = Placeholders.Create<OperationWindow>("OperationWindow", canvas.transform);
            var cutIn = Get<UnityEngine.UI.Button>(operation, "cutInButton");
            cutIn.image = cutIn.gameObject.AddComponent<UnityEngine.UI.Image>();
            cutIn.onClick.AddListener(operation.CutInToggle);
            var buttons = new Dictionary<string, UnityAction>
            {
                { "ToggleDisplay", operation.ToggleDisplay },
                { "OpenMapChangeWindow", operation.OpenMapChangeWindow },
                { "OpenCharacterChangeWindow", operation.OpenCharacterChangeWindow },
                { "OpenEnemyChangeWindow", operation.OpenEnemyChangeWindow },
                { "OpenCutInWindow", operation.OpenCutInWindow },
                { "ChangeFps", operation.ChangeFps },
                { "ReturnTitle", operation.ReturnTitle },
            };
            foreach (var button in buttons) Part<UnityEngine.UI.Button>(operation.transform, button.Key).onClick.AddListener(button.Value);
            var select = Get<ParameterSelectWindow>(operation, "paramSelectWindowPrefab");
            Placeholders.Path(Get<UnityEngine.UI.Button>(select, "buttonPrefab").transform, "Text").gameObject.AddComponent<UnityEngine.UI.Text>();

            var go = new GameObject("ViewerController");
            go.SetActive(false);
            go.AddComponent<Galvezo.Utility.Develop.FramerateLimitter>();
            var viewer = go.AddComponent<ViewerController>();
            Set(viewer, "cameraController", camera);
            Set(viewer, "operationWindow", operation);
            Placeholders.Fill(viewer, 0);
            Complete(Get<Component>(viewer, "victoryDirectionWindowPrefab").gameObject, true, new HashSet<GameObject>());
            go.SetActive(true);
            return viewer;
        }
    }
}

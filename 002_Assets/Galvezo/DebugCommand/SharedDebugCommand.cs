/*
 * Static helpers that let debug windows hide or show scene content. One switches MeshRenderers
 * under a scene's root objects whose names do not match a pattern. The other two flip the active
 * state of the direct children of canvases, either under the UI controller singleton or at the
 * root of a named scene. Only enabled and active flags change, so calling again with true turns
 * everything back on, including anything that was off before.
 */
using System.Collections.Generic;
using System.Linq;
using Galvezo.UI;
using Galvezo.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using System.Text.RegularExpressions;

namespace Galvezo.DebugCommand
{
    internal static class SharedDebugCommand
    {
        public static void SetMeshRenderersEnabled(UnityEngine.SceneManagement.Scene scene,Regex namePattern, bool enabled)
        {
            // マップをとってくる
            var rootGameObjects = new List<GameObject>();
            // This overload fills the supplied list with the scene's root objects.
            scene.GetRootGameObjects(rootGameObjects);

            // Names that match the pattern are kept out, so the pattern selects what stays
            // untouched.
            var validGameObjects = rootGameObjects.Where(o => !namePattern.IsMatch(o.name));
            foreach (GameObject rootGameObject in validGameObjects)
            {
                // Includes the root itself. By default it skips inactive objects, so renderers
                // under inactive branches keep their current state.
                MeshRenderer[] renderers = rootGameObject.GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer mesh in renderers)
                {
                    mesh.enabled = enabled;
                }
            }
        }

        public static void SetUICanvasChildrenActive(bool active)
        {
            Controller uiController=SingletonMonoBehaviour<Controller>.Instance;
            // いなかったら抜ける
            if (uiController == null)
            {
                return;
            }
            // 各種UIのCanvasを取ってきて、子要素を切り替える
            Canvas[] canvases = uiController.GetComponentsInChildren<Canvas>();
            foreach (Canvas canvas in canvases)
            {
                foreach(Transform child in canvas.transform)
                {
                    string name = child.gameObject.name;
                    // ロード画面とか表示できないとロード中に止まるので除外
                    if (child.GetComponent<FadeImage>()==null && name != "LoadingDarken" && name != "Closer")
                    {
                        child.gameObject.SetActive(active);
                    }
                }
            }
        }

        public static void SetSceneCanvasChildrenActive(string name,bool active)
        {
            // The scene must be loaded. GetRootGameObjects on an unloaded or invalid scene throws.
            UnityEngine.SceneManagement.Scene targetScene = SceneManager.GetSceneByName(name);
            IEnumerable<Canvas> canvases = targetScene.GetRootGameObjects()
                .Where(x => x.GetComponent<Canvas>() != null)
                .Select(x => x.GetComponent<Canvas>());
            foreach(var canvas in canvases)
            {
                foreach(Transform child in canvas.transform)
                {
                    child.gameObject.SetActive(active);
                }
            }
        }
    }
}

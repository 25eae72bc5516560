/*
 * Holds two global debug switches for action-scene rendering, both on by default. The enemy switch
 * is also applied at once to every enemy already spawned. The effect switch only stores the flag
 * for other code to read.
 */
using System.Collections.Generic;
using Galvezo.Scene.Action;
using UnityEngine;

namespace Galvezo.DebugCommand
{
    public class RenderingOption
    {
        public static bool CanRenderEnemyModel
        {
            get;
            private set;
        } = true;

        public static bool CanRenderEffect
        {
            get;
            private set;
        } = true;

        public static void SetEnemyModelRendererEnabled(Controller actionController, bool isEnabled)
        {
            // The flag is stored before the loop, so code that reads it later agrees with the
            // renderers changed here.
            CanRenderEnemyModel = isEnabled;
            Dictionary<string, EnemyCharacter> enemies = actionController.EnemyCharacters;
            foreach (var data in enemies)
            {
                data.Value.Controller.Model.SetRendererEnabled(isEnabled);
            }
        }

        public static void SetEffectRenderEnabled(bool isEnabled)
        {
            CanRenderEffect = isEnabled;
        }
    }
}

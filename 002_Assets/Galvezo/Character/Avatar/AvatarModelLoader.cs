/*
 * Loads a character model through ModelLoader and swaps it into an existing Avatar when loading
 * ends. The old base model is destroyed, the old motion disposed and the new model shown. The
 * shadow is then initialized or retargeted, and OnCompleted is raised.
 */
using System;
using UnityEngine;

namespace Galvezo
{
    namespace Character
    {
        namespace Avatar
        {
            public class AvatarModelLoader : IDisposable
            {
                /// <summary>
                /// 読み込み完了時
                /// </summary>
                public event System.Action OnCompleted;

                Galvezo.Environment.ShadowBounds shadowBounds;

                ModelLoader modelLoader;

                /// <summary>
                /// Not owned here; Dispose releases only modelLoader.
                /// </summary>
                Avatar avaterReference;

                public AvatarModelLoader(Transform baseModelParent, Avatar avaterReference, Galvezo.Environment.ShadowBounds shadowBounds)
                {
                    modelLoader = new ModelLoader(baseModelParent);

                    this.avaterReference = avaterReference;

                    this.shadowBounds = shadowBounds;
                }

                public void Dispose()
                {
                    if (modelLoader != null)
                    {
                        modelLoader.Dispose();
                    }
                }

                public void LoadModel(CharacterSource source)
                {
                    // The result arrives through OnCompleteLoadModel together with its Motion.
                    modelLoader.LoadModel(source, OnCompleteLoadModel);
                }

                void OnCompleteLoadModel(Galvezo.Character.Model.IModel model, Galvezo.Character.Animation.Motion motion)
                {
                    // The old model and motion are cleared first, so the avatar holds only the new
                    // ones.
                    if (avaterReference.Model != null)
                    {
                        avaterReference.Model.DestroyBaseModel();

                        avaterReference.Model = null;
                    }

                    if (avaterReference.Motion != null)
                    {
                        avaterReference.Motion.Dispose();

                        avaterReference.Motion = null;
                    }

                    avaterReference.Model = model;
                    // Rendering is turned on only after the swap.
                    avaterReference.Model.SetRendererEnabled(true);
                    avaterReference.Motion = motion;

                    // The first load creates the shadow with the stored bounds; later loads
                    // retarget it.
                    avaterReference.InitializeShadow(shadowBounds);

                    // Checked because the event may have no handlers.
                    if(OnCompleted != null) { OnCompleted(); }
                }
            }
        }
    }
}

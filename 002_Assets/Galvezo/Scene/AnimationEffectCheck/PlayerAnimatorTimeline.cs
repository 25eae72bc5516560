/*
 * Plays an animator controller or a clip on a character assembled from a base model and separate
 * body parts, for a frame window started by the TimelineManager. Awake builds a playable graph
 * whose output is bound to the base Animator. It then uses Model to rebind the skinned mesh parts
 * to the base model's bones before stopping. Each play creates a fresh source playable at full
 * weight after the start delay, and stops the graph when the window ends.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;
namespace Galvezo.Scene.AnimationEffectCheck
{
    [RequireComponent(typeof(TimelineManager))]
    public class PlayerAnimatorTimeline : MonoBehaviour
    {
        [SerializeField] public Animator baseModel = null;
        [SerializeField] public Transform root = null;
        [SerializeField] public GameObject head = null;
        [SerializeField] public GameObject hair = null;
        [SerializeField] public GameObject face = null;
        [SerializeField] public GameObject arm = null;
        [SerializeField] public GameObject upper = null;
        [SerializeField] public GameObject lower = null;
        [SerializeField] public RuntimeAnimatorController animatorController = null;
        [SerializeField] public AnimationClip animationClip = null;
        [SerializeField] public uint startFrame = 0;
        [SerializeField] public uint endFrame = 0;

        AnimationMixerPlayable playable;
        AnimationPlayableOutput output;
        PlayableGraph graph;
        Coroutine coroutine;
        Model model;

        void Awake()
        {
            graph = PlayableGraph.Create();
            output = AnimationPlayableOutput.Create(graph, "Animation", baseModel);
            model = new Model();
            // The bone table is built from root before the parts are rebound, which needs it.
            model.SetBaseModel(baseModel.gameObject, root);
            // Unset part slots are null and are dropped by Model.
            model.SetAllSkinnedMeshParts(new GameObject[] { head, hair, face, arm, upper, lower });
            Stop();
        }

        void OnDestroy()
        {
            graph.Destroy();
        }

        void SwitchPlayable()
        {
            // A controller takes priority over a clip; with neither set, the previous source
            // stays.
            if (animatorController != null)
            {
                var controllerPlayable = AnimatorControllerPlayable.Create(graph, animatorController);
                output.SetSourcePlayable(controllerPlayable);
            }
            else if (animationClip != null)
            {
                var clipPlayable = AnimationClipPlayable.Create(graph, animationClip);
                output.SetSourcePlayable(clipPlayable);
            }
            // Full output weight, so the animation fully drives the model.
            output.SetWeight(1.0f);
        }

        IEnumerator PlayOneLoop()
        {
            // At 60 frames per second, startFrame 60 waits 1 second.
            yield return new WaitForSeconds(startFrame / 60.0f);
            SwitchPlayable();

            graph.Play();

            // startFrame 60 and endFrame 120 play for 1 second before Stop.
            yield return new WaitForSeconds((endFrame - startFrame) / 60.0f);
            Stop();
        }

        public void Play()
        {
            // A repeated Play restarts the window from the start delay.
            if (coroutine != null)
            {
                Reset();
            }
            coroutine = StartCoroutine(PlayOneLoop());
        }

        public void Stop()
        {
            graph.Stop();
            Reset();
        }

        void Reset()
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = null;
            }
        }
    }
} // Galvezo.Scene.AnimationEffectCheck

/*
 * Plays one animator controller or one animation clip on a given Animator through a playable
 * graph, for a window of frames counted at 60 per second. The window starts when the
 * TimelineManager on the same object calls Play. Awake builds the graph and its output once, and
 * each play creates a fresh source playable. Stop, or the end of the window, halts the graph and
 * cancels the pending coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Playables;
namespace Galvezo.Scene.AnimationEffectCheck
{
    [RequireComponent(typeof(TimelineManager))]
    public class AnimatorTimeline : MonoBehaviour
    {
        [SerializeField] public Animator animator = null;
        [SerializeField] public RuntimeAnimatorController animatorController = null;
        [SerializeField] public AnimationClip animationClip = null;
        [SerializeField] public uint startFrame = 0;
        [SerializeField] public uint endFrame = 0;

        PlayableGraph graph;
        AnimationPlayableOutput output;
        Coroutine coroutine;

        void Awake()
        {
            graph = PlayableGraph.Create();
            output = AnimationPlayableOutput.Create(graph, "Animation", animator);
            // Starts stopped, so nothing plays until Play is called.
            Stop();
        }

        void OnDestroy()
        {
            graph.Destroy();
        }
        void SwitchPlayable()
        {
            // A controller takes priority over a clip; with neither set, the output keeps whatever
            // source it already had.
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
        }

        IEnumerator PlayOneLoop()
        {
            // Frames are converted at 60 per second, so startFrame 30 waits 0.5 seconds.
            yield return new WaitForSeconds(startFrame / 60.0f);
            SwitchPlayable();

            graph.Play();

            // With startFrame 30 and endFrame 90, the graph plays for (90-30)/60 = 1 second.
            yield return new WaitForSeconds((endFrame - startFrame) / 60.0f);
            Stop();
        }

        public void Play()
        {
            // Calling Play again cancels the running window and restarts from the start delay.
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

/*
 * Drives every timeline component on the same GameObject as one sequence, in frames at 60 per
 * second, and each of those components requires this manager. Awake collects them and Start begins
 * playback. After the manager's own startFrame delay, it calls Play on each component, and each
 * component then applies its own start delay counted from that moment. When the manager's window
 * ends, it stops them all, resets its frame counter and, with loop set, starts again.
 */
using System.Collections;
using UnityEngine;
namespace Galvezo.Scene.AnimationEffectCheck
{
    public class TimelineManager : MonoBehaviour
    {
        [SerializeField] public uint startFrame = 0;
        [SerializeField] public uint endFrame = 0;
        [SerializeField] public bool loop = false;
        [SerializeField] public uint timeline = 0;
        /// <summary>
        /// Public so the frame counter and playing state can be watched in the Inspector while
        /// running.
        /// </summary>
        public bool isPlaying = false;

        AnimatorTimeline[] animatorTimers;
        ShurikenTimeline[] shurikenTimers;
        EffectAnimatorTimeline[] effectAnimatorTimers;
        PlayerAnimatorTimeline[] playerAnimatorTimers;
        Coroutine coroutine;

        void Awake()
        {
            animatorTimers = GetComponents<AnimatorTimeline>();
            shurikenTimers = GetComponents<ShurikenTimeline>();
            effectAnimatorTimers = GetComponents<EffectAnimatorTimeline>();
            playerAnimatorTimers = GetComponents<PlayerAnimatorTimeline>();
        }

        void Start()
        {
            Play();
        }

        void Update()
        {
            if (isPlaying && timeline < endFrame)
            {
                // Converts frame time to whole frames; a deltaTime of 1/30 second adds 2. The
                // counter stops growing once it reaches endFrame, though rounding can carry it
                // past that value.
                timeline += (uint)Mathf.RoundToInt(Time.deltaTime * 60.0f);
            }
        }

        IEnumerator PlayOneLoop()
        {
            yield return new WaitForSeconds(startFrame / 60.0f);

            // Component groups are started in a fixed order: animator, Shuriken, effect, then
            // player timelines.
            foreach (var timer in animatorTimers)
            {
                timer.Play();
            }
            foreach (var timer in shurikenTimers)
            {
                timer.Play();
            }
            foreach (var timer in effectAnimatorTimers)
            {
                timer.Play();
            }
            foreach (var timer in playerAnimatorTimers)
            {
                timer.Play();
            }

            yield return new WaitForSeconds((endFrame - startFrame) / 60.0f);
            Stop();
        }

        void Play()
        {
            if (coroutine != null)
            {
                Reset();
            }
            coroutine = StartCoroutine(PlayOneLoop());
            // Set after the coroutine starts; Update counts frames only while this is true.
            isPlaying = true;
        }

        void Stop()
        {
            foreach (var timer in animatorTimers)
            {
                timer.Stop();
            }
            foreach (var timer in shurikenTimers)
            {
                timer.Stop();
            }
            foreach (var timer in effectAnimatorTimers)
            {
                timer.Stop();
            }
            foreach (var timer in playerAnimatorTimers)
            {
                timer.Stop();
            }

            // Clears the finished coroutine's handle before a looping restart, so Play starts a
            // fresh one.
            Reset();
            isPlaying = false;
            timeline = 0;

            if (loop)
            {
                // Looping restarts from the manager's start delay, not from frame zero of the
                // children.
                Play();
            }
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

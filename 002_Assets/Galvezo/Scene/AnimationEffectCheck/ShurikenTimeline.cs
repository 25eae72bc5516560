/*
 * Plays one Shuriken particle system for a frame window started by the TimelineManager, optionally
 * showing it only while playing. Awake stops and clears it, and Stop does the same at the window's
 * end or when called.
 */
using System.Collections;
using UnityEngine;
namespace Galvezo.Scene.AnimationEffectCheck
{
    [RequireComponent(typeof(TimelineManager))]
    public class ShurikenTimeline : MonoBehaviour
    {
        [SerializeField] public ParticleSystem particle = null;
        [SerializeField] public uint startFrame = 0;
        [SerializeField] public uint endFrame = 0;
        [SerializeField] public bool switchActive = false;

        Coroutine coroutine;

        AnimatorTimeline childAnimator;

        void Awake()
        {
            Stop();
        }

        IEnumerator PlayOneLoop()
        {
            // Waits startFrame/60 seconds, so 30 frames is 0.5 seconds.
            yield return new WaitForSeconds(startFrame / 60.0f);
            if (switchActive)
            {
                particle.gameObject.SetActive(true);
            }

            // Uses the built-in playback, unlike EffectAnimatorTimeline, which steps its particles
            // by hand.
            particle.Play();

            yield return new WaitForSeconds((endFrame - startFrame) / 60.0f);
            Stop();
        }

        public void Play()
        {
            if (coroutine != null)
            {
                Reset();
            }
            coroutine = StartCoroutine(PlayOneLoop());
        }

        public void Stop()
        {
            particle.Stop();
            // Clear after Stop removes the particles still alive, so the next play starts empty.
            particle.Clear();
            if (switchActive)
            {
                particle.gameObject.SetActive(false);
            }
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

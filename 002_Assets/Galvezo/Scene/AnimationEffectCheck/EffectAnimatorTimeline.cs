/*
 * Plays a prefab effect for a frame window by unfreezing its animators and driving its particle
 * systems by hand. Awake collects the Animators on and under the effect, plus only the top-level
 * ParticleSystems. After startFrame, PlayOneLoop sets animator speed to 1 and restarts the
 * particles, and Update then advances the particles by frame time while isActive is set. Stop
 * freezes each animator, resets it by toggling its GameObject, and optionally hides the effect.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Playables;
namespace Galvezo.Scene.AnimationEffectCheck
{
    [RequireComponent(typeof(TimelineManager))]
    public class EffectAnimatorTimeline : MonoBehaviour
    {
        [SerializeField] public GameObject effect = null;
        [SerializeField] public uint startFrame = 0;
        [SerializeField] public uint endFrame = 0;
        [SerializeField] public bool switchActive = false;

        Coroutine coroutine = null;
        bool isActive = false;
        readonly List<Animator> animators = new List<Animator>();
        readonly List<ParticleSystem> rootParticleSystems = new List<ParticleSystem>();

        void Awake()
        {
            // アニメータ系
            var animator = effect.GetComponent<Animator>();
            if (animator != null)
            {
                animators.Add(animator);
            }
            var childAnimators = effect.GetComponentsInChildren<Animator>();
            // GetComponentsInChildren also returns components on the effect object itself.
            if (childAnimators != null && childAnimators.Length > 0)
            {
                this.animators.AddRange(childAnimators);
            }

            // パーティクル系
            var particle = effect.GetComponent<ParticleSystem>();
            // 自身が親だったら簡単
            if (particle != null && IsRootParticleSystem(particle))
            {
                // When the effect object is itself a top-level particle system, it is the only
                // root kept, and its children are driven through it.
                rootParticleSystems.Add(particle);
            }
            // 子供たちの中に親がいるかいないか
            else
            {
                // Only roots are kept, because Simulate is called with children included, and
                // driving a child separately would advance it twice.
                var particles = effect.GetComponentsInChildren<ParticleSystem>();
                if (particles != null && particles.Length > 0)
                {
                    var roots = particles.Where(x => IsRootParticleSystem(x));
                    rootParticleSystems.AddRange(roots);
                }
            }

            Stop();
        }

        bool IsRootParticleSystem(ParticleSystem ps)
        {
            var parent = ps.transform.parent;
            // A system counts as a root when it has no parent, or its parent has no
            // ParticleSystem.
            return parent == null || parent.GetComponent<ParticleSystem>() == null;
        }

        IEnumerator PlayOneLoop()
        {
            yield return new WaitForSeconds(startFrame / 60.0f);
            // isActive gates the manual stepping in Update, so particles advance only inside the
            // play window.
            isActive = true;

            if (switchActive)
            {
                effect.SetActive(true);
            }
            foreach (var animator in animators)
            {
                // NOTE: speedが0のままだと timeがEventのタイミングに届かなくなるので、再生するように数値を変更
                animator.speed = 1.0f;
            }
            // Simulate(0, true, true) restarts each root and its children at time zero, so each
            // play starts from an empty effect.
            foreach (var ps in rootParticleSystems)
            {
                // マニュアルシミュレート
                ps.Simulate(0.0f, true, true);
            }

            yield return new WaitForSeconds((endFrame - startFrame) / 60.0f);
            // Cleared before Stop so Update no longer steps the particles.
            isActive = false;

            Stop();
        }

        void Update()
        {
            if (isActive)
            {
                foreach (var ps in rootParticleSystems)
                {
                    // Advances by this frame's time without restarting, which keeps the particles
                    // in step with the frame rate.
                    ps.Simulate(Time.deltaTime, true, false);
                }
            }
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
            foreach (var animator in animators)
            {
                // Speed 0 freezes the animator until the next play sets it back to 1.
                animator.speed = 0.0f;

                // アクティブを切り替えて状態をリセットする
                animator.gameObject.SetActive(false);
                // Deactivating and reactivating the object resets the animator to its initial
                // state.
                animator.gameObject.SetActive(true);
            }
            if (switchActive)
            {
                effect.SetActive(false);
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

/*
 * Shows an enchant's particle effect on a character. The constructor records the model's hash and
 * builds an attach offset from the effect ID suffix. Play spawns the effect under the fixed root,
 * then on updatable ticks toggles its particles and makes it follow the mover. Particles hide when
 * the state disables enchant effects or the model's hash no longer matches. Dispose destroys the
 * effect object, which also ends the subscriptions tied to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Battle;
using Galvezo.Battle.Enchant;
using Galvezo.Character;
using Galvezo.Character.Status;
using Galvezo.Effect;
using Galvezo.Scene.Action.Gokui;
using Galvezo.UniRxExtension;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;

namespace Galvezo.Battle.Enchant
{
    public class EnchantEffect : IDisposable
    {
        public struct Parameter
        {
            public string EffectId;
            public IController Controller;
            public CharacterState State;
        }

        /// <summary>
        /// A position/rotation pair that shares the name of UnityEngine.Transform, so the Unity
        /// type must be written in full inside this class.
        /// </summary>
        public struct Transform
        {
            public Vector3 position;
            public Quaternion rotation;
        }

        private readonly Parameter parameter;
        private readonly Int32 launchModelInstanceId;
        private readonly Func<Transform> attachPosition;

        private IObservable<TimeSpan> updatable;
        private EffectController effectController;
        private List<ParticleSystem> particleList = new List<ParticleSystem>();

        public EnchantEffect(Parameter parameter, IObservable<TimeSpan> updatable, string enemyMasterId = null)
        {
            this.parameter = parameter;
            this.updatable = updatable;
            // Compared on each tick to detect that the controller now holds a different model.
            launchModelInstanceId = this.parameter.Controller.Model.GetHashCode();
            attachPosition = GetEffectPosition(parameter.EffectId, parameter.Controller, enemyMasterId);
        }

        public void Play(TimeSpan shift)
        {
            // The offset is evaluated once, so later changes to Mover.Height do not move the
            // effect.
            var transform = attachPosition();
            var attachObject = Effect.Generator.FixedEffectRoot;
            effectController = Effect.Generator.Generate(parameter.EffectId, attachObject, transform.position, transform.rotation);
            if (effectController == null)
            {
                // On failure no subscriptions are made, and Dispose does nothing.
                return;
            }

            // Takes the first ParticleSystem under each direct child of the effect.
            foreach (UnityEngine.Transform obj in effectController.transform)
            {
                particleList.Add(obj.GetComponentInChildren<ParticleSystem>());
            }

            // DistinctUntilChanged runs the loop only on the first tick and when visibility flips.
            updatable.Select(_ => parameter.State.EnabledEnchantEffect && launchModelInstanceId == parameter.Controller.Model.GetHashCode())
                .DistinctUntilChanged()
                .Subscribe(f => {
                    ParticleSystem particle = null;
                    for (int i = 0; i < particleList.Count; i++)
                    {
                        particle = particleList[i];
                        // Reaction effects stay active and restart from time zero whatever the
                        // visibility flag.
                        if (ReactionEffectQueue.GetReactionEffectType(effectController.name).HasValue)
                        {
                            particle.gameObject.SetActive(true);
                            particle.Simulate(0f, true, true);
                            continue;
                        }

                        if (f)
                        {
                            particle.gameObject.SetActive(true);
                            // Restarting at the particle's own time resumes it instead of
                            // replaying it from the start.
                            particle.Simulate(particle.time, true, true);
                        }
                        else
                        {
                            particle.Stop();
                            particle.gameObject.SetActive(false);
                        }
                    }
                })
                .AddTo(effectController.gameObject);

            // The effect sits at the mover's position plus the offset taken in Play, updated only
            // when that position changes.
            updatable.Where(t => parameter.Controller.Mover.transform != null)
                .Select(t => parameter.Controller.Mover.transform.position).DistinctUntilChanged()
                .Subscribe(pos => {
                    effectController.transform.position = pos + transform.position;
                })
                .AddTo(effectController.gameObject);

            // A shift of at most one 60 fps frame is ignored; a 0.5 s shift skips the effect 0.5 s
            // ahead.
            if (shift > TimeSpan.FromSeconds(1.0 / 60.0))
            {
                effectController.Skip((float)shift.TotalSeconds);
            }
        }

        public void Dispose()
        {
            if (effectController != null)
            {
                GameObject.Destroy(effectController.gameObject);
            }
        }

        /// <summary>
        /// "_h" attaches at mover height, "_b" at half height, and "_f" or any other ID at the
        /// base. Each adds the enemy appearance offset when one is found. Example: height 1.8,
        /// "_b", zero offset gives (0, 0.9, 0).
        /// </summary>
        private Func<Transform> GetEffectPosition(string effectId, IController controller, string enemyMasterId)
        {
            var offset = Vector3.zero;
            if (!string.IsNullOrEmpty(enemyMasterId))
            {
                var setting = Singleton<Locator>.Instance.Enemy.GetOrDefaultAppearance(enemyMasterId);
                offset = (setting != null) ? setting.enchantEffectPosition : offset;
            }
            if (effectId.EndsWith("_h"))
            {
                return () => new Transform { position = new Vector3(0f, controller.Mover.Height, 0f) + offset, rotation = Quaternion.identity };
            }
            if (effectId.EndsWith("_b"))
            {
                return () => new Transform { position = new Vector3(0f, controller.Mover.Height/2f, 0f) + offset, rotation = Quaternion.identity };
            }
            if (effectId.EndsWith("_f"))
            {
                return () => new Transform { position = offset, rotation = Quaternion.identity };
            }

            return () => new Transform { position = offset, rotation = Quaternion.identity };
        }
    }
}

/*
 * Drives a blue light emission on a target model to show immunity, and keeps the returned Guid so
 * that emission can be stopped later.
 */
namespace Galvezo.Character.Status
{
    using Galvezo.Character.Effect;
    using Galvezo.Character.Model;
    using System;
    using UnityEngine;

    public class ImmuneEffect
    {
        private IModel targetModel;
        /// <summary>
        /// Guid.Empty means no emission has been started yet.
        /// </summary>
        private Guid guid = Guid.Empty;

        public ImmuneEffect()
        {
        }

        public bool HasTarget { get { return this.targetModel != null; } }

        public void SetTarget(IModel targetModel)
        {
            this.targetModel = targetModel;
        }

        public void Start(TimeSpan span)
        {
            // Stops any earlier emission first, so two emissions do not overlap.
            Stop();
            // Needs a target; CharacterState checks HasTarget before calling this.
            guid = ModelLightEmitter.EmitCharacterModel(targetModel, span, Color.blue);
        }

        public void Stop()
        {
            if (guid != Guid.Empty)
            {
                ModelLightEmitter.Stop(targetModel, guid);
            }
        }
    }
}

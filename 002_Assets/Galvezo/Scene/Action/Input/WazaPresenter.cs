/*
 * Checks with the controller whether a skill from a deck slot can be used, and if so plays a sound
 * effect and launches it through the controller's skill control. The launch direction comes from a
 * corrector built from the same controller, so both share its state.
 */
using System;
using Galvezo.Character;
using Galvezo.Character.Avatar;
using Galvezo.Sound;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;

namespace Galvezo.Scene.Action.Input {
    public class WazaPresenter : IDisposable {
        readonly OwnController controller;
        readonly SkillDirectionCorrector directionCorrector;

        public WazaPresenter(OwnController controller) {
            this.controller = controller;
            this.directionCorrector = new SkillDirectionCorrector(controller);
        }

        public void Dispose() {
        }

        public bool Invokable(int deckIndex, PlayerSkillType skillType) {
            return this.controller.IsWazaInvokable(deckIndex, skillType);
        }

        /// <summary>
        /// Returns false with no sound or launch when the controller rejects the deck slot and
        /// skill type. True means the launch was started.
        /// </summary>
        public bool PublishWaza(int deckIndex, PlayerSkillType skillType) {
            if (!this.Invokable(deckIndex, skillType)) {
                return false;
            }
            this.StartWaza(deckIndex, skillType);
            return true;
        }

        public void Invoke(int deckIndex, PlayerSkillType skillType) {
            if (!this.Invokable(deckIndex, skillType)) {
                return;
            }
            this.StartWaza(deckIndex, skillType);
        }

        /// <summary>
        /// Only called after Invokable passes. The sound plays before Launch, and the direction is
        /// recomputed on every launch rather than cached.
        /// </summary>
        void StartWaza(int deckIndex, PlayerSkillType skillType) {
            SoundManager.Instance.PlayGameSe("001_002_00001");
            this.controller.WazaControl.Launch(this.directionCorrector.GetSkillDirection(), deckIndex, skillType);
        }
    }
}

/*
 * WazaButton specialised for the main character's ougi skill. It shows the aura-point cost and
 * adds a bind condition: the button is only interactable when the base checks pass and the
 * bound-technique count is zero.
 */
using System;
using SolteRex;
using UniRx;
using UnityEngine;

namespace Galvezo.UI.Battle
{
    public class MainCharacterButton : WazaButton
    {
        [SerializeField]
        private SyncText auraPointText;

        /// <summary>
        /// False until the first wazaBind value arrives, so the button stays non-interactable until
        /// SetReactiveProperty has been called.
        /// </summary>
        private bool launchable;

        public void SetFixedProperty(int index, IconID iconId, int useAuraPoint, float coolDown)
        {
            this.auraPointText.text = useAuraPoint.ToString();
            // Fixes the base settings to the ougi skill type and unit-waza icon type; the leading
            // true is passed to the base for every main-character button.
            base.SetFixedProperty(true, index, PlayerSkillType.Ougi, IconType.UnitWaza, iconId, useAuraPoint, coolDown);
        }

        public void SetReactiveProperty(IReadOnlyReactiveProperty<bool> down, IReadOnlyReactiveProperty<int> currentAuraPoint, IReadOnlyReactiveProperty<float> currentCoolDown, IReadOnlyReactiveProperty<int> wazaBind)
        {
            base.SetReactiveProperty(down, currentAuraPoint, currentCoolDown);
            wazaBind.Subscribe(delegate (int count)
            {
                // For example, a count of 2 disables launching and a count of 0 enables it; the
                // interactable state is refreshed on every change.
                this.launchable = (count == 0);
                this.UpdateButtonInteractable();
            }).AddTo(this.disposable);
        }

        protected override void Down(bool alive)
        {
            base.Down(alive);
            // The aura-point label is hidden while the character is down and shown again when
            // alive.
            this.auraPointText.gameObject.SetActive(alive);
        }

        public override bool IsButtonInteractable()
        {
            return base.IsButtonInteractable() && this.launchable;
        }
    }
}

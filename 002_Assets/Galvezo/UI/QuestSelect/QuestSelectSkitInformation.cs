/*
 * Fills the skit version of the quest information panel with a story text and a crossfaded
 * background image loaded through the skit loader.
 */
using Galvezo.Asset;
using Galvezo.Generic;
using Galvezo.Utility;
using SolteRex;
using TMPro;
using UnityEngine;

namespace Galvezo.UI.QuestSelect
{
    internal class QuestSelectSkitInformation : QuestSelectInformation
    {
        [SerializeField]
        private SyncText storyLabel;

        [SerializeField] private CrossfadeIconImage crossfadeIconImage;

        public override void Setup(QuestSelectModel.QuestItem item)
        {
            base.Setup(item);
            // Released quests show the description message keyed by their quest ID; locked ones
            // show one fixed message.
            storyLabel.text = item.release
                ? Locator.Instance.Message.GetDescOrDefault(item.questId.Value)
                : Locator.Instance.Message.GetOrDefault(new MessageId("Msg_QuestSelect_0270"));

            this.crossfadeIconImage.SetSpriteObservable(item.backgroundImage,
                SkitLoader.LoadBackgroundAsync(item.backgroundImage.Value));
        }
    }
}

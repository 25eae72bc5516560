/*
 * Button for one episode in the episode list. Setup stores the episode id and callback and sets
 * the badge, and the click listener added once in Awake passes the stored id to the stored
 * callback.
 */
namespace Galvezo.UI.QuestSelect
{
    using System;
    using Galvezo.Network.Rpc;
    using UnityEngine;
    using UnityEngine.UI;
    using SolteRex;

    [RequireComponent(typeof(Button))]
    class QuestEpisodeItem : MonoBehaviour
    {
        QuestEpisodeID episodeId;

        Action<QuestEpisodeID> onSelectItem = (a) => { };

        void Awake()
        {
            // The lambda reads the fields at click time, so a later Setup changes what a click
            // reports without adding listeners.
            GetComponent<Button>().onClick.AddListener(() =>
            {
                onSelectItem(episodeId);
            });
        }

        public void Setup(QuestEpisodeID episodeId, bool isNew, bool isClear, bool isComplete, Action<QuestEpisodeID> onSelectItem)
        {
            this.episodeId = episodeId;
            this.onSelectItem = onSelectItem;

            var badgeController = transform.Find("Badge").GetComponent<MultiSpriteImage>();
            // Complete (sprite 2) beats clear (1), which beats new (0); with none of the three the
            // badge component is disabled.
            if (isComplete)
            {
                badgeController.ChangeSprite(2);
            }
            else if (isClear)
            {
                badgeController.ChangeSprite(1);
            }
            else if (isNew)
            {
                badgeController.ChangeSprite(0);
            }
            else
            {
                badgeController.enabled = false;
            }
        }
    }
}

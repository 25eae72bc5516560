/*
 * Category selection screen with Main, Remain and Event buttons. OnOpen finds the three buttons by
 * path under Quest_Title_Area and wires each to onSelectCategory, which RegisterEvent replaces.
 * The click handlers read that field when clicked, so registering after OnOpen still works. Setup
 * must run after OnOpen because it reads the dictionary built there; it sets each button's
 * interactable flag and badge from the category's clear status.
 */
namespace Galvezo.UI.QuestSelect
{
    using Galvezo.Network.Rpc;
    using Galvezo.Utility;
    using SolteRex;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    class QuestCategoryWindow : Window
    {
        /// <summary>
        /// No-op defaults let clicks and the back key run before RegisterEvent is called.
        /// </summary>
        Action<QuestCategory> onSelectCategory = 
            (a) => {};

        Action onBack = 
            () => {};

        Dictionary<QuestCategory, GameObject> categoryObjects;

        public override void OnOpen()
        {
            base.OnOpen();

            // Rebuilt on every open; a missing child path makes transform.Find return null and the
            // .gameObject access throw.
            categoryObjects = new Dictionary<QuestCategory, GameObject>()
            {
                { QuestCategory.Main, transform.Find("Quest_Title_Area/Quest_Title_Main").gameObject },
                { QuestCategory.Remain, transform.Find("Quest_Title_Area/Quest_Title_Remain").gameObject },
                { QuestCategory.Event, transform.Find("Quest_Title_Area/Quest_Title_Event").gameObject }
            };

            categoryObjects[QuestCategory.Main].GetComponent<Button>().onClick.AddListener(() => {
                onSelectCategory(QuestCategory.Main);
            });
            categoryObjects[QuestCategory.Remain].GetComponent<Button>().onClick.AddListener(() => {
                onSelectCategory(QuestCategory.Remain);
            });
            categoryObjects[QuestCategory.Event].GetComponent<Button>().onClick.AddListener(() => {
                onSelectCategory(QuestCategory.Event);
            });
        }

        public override void OnClose()
        {
            base.OnClose();
        }

        public override void OnActivate()
        {
            base.OnActivate();
            this.gameObject.SetActive(true);
        }

        public override void OnInactivate()
        {
            base.OnInactivate();
            this.gameObject.SetActive(false);
        }

        public override bool OnBackKey()
        {
            onBack();
            return true;
        }


        public void RegisterEvent(Action<QuestCategory> onSelectCategory, Action onBack)
        {
            this.onSelectCategory = onSelectCategory;
            this.onBack = onBack;
        }

        public void Setup(IEnumerable<QuestSelectModel.CategoryItem> items)
        {
            foreach (var item in items)
            {
                // A category outside the three keys throws KeyNotFoundException.
                var categoryObject = categoryObjects[item.category];

                // Unreleased categories stay visible but cannot be clicked.
                categoryObject.GetComponent<Button>().interactable = item.clearStatus.isRelease;

                var badgeController = categoryObject.transform.Find("Badge").GetComponent<MultiSpriteImage>();
                // Same badge order as chapter rows: complete (sprite 2) over clear (1) over new
                // (0); otherwise the badge component is disabled.
                if (item.clearStatus.isComplete)
                {
                    badgeController.ChangeSprite(2);
                }
                else if (item.clearStatus.isClear)
                {
                    badgeController.ChangeSprite(1);
                }
                else if (item.clearStatus.isNew)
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
}

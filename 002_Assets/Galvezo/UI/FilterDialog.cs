/*
 * Lets the player pick which rarities and Gokui ids a list is filtered by, for either characters
 * or skill cards. A Setup overload records which kind was opened, copies the caller's current
 * selection into working lists and builds the rarity tab. Switching tabs destroys the item rows
 * and rebuilds them from those lists, and each row's toggle adds or removes its value. OK casts
 * the rarity ints back to the matching enum and passes both lists to the callback given to Setup.
 * Cancel and the back key close without calling it.
 */
using SolteRex;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Galvezo.Utility;
using static Galvezo.UI.WindowExtension;
using UnityEngine.Assertions;
using Debug = UnityEngine.Debug;

namespace Galvezo.UI
{
    public class FilterDialog : Window
    {
        [SerializeField] private FilterDialogItem filterDialogItemPrefab;
        [SerializeField] private Button okButton;
        [SerializeField] private Button cancelButton;
        [SerializeField] private Toggle rarityTab;
        [SerializeField] private Toggle gokuiTab;
        [SerializeField] private RectTransform contentRoot;

        /// <summary>
        /// No-op defaults let OK invoke the callback without a null check; Setup replaces the one
        /// that matches the opened kind.
        /// </summary>
        private Action<List<CharacterRarity>, List<GokuiId>> onCharacterChanged = (a, b) => { };
        private Action<List<SkillCardRarity>, List<GokuiId>> onCardChanged = (a, b) => { };

        /// <summary>
        /// Rarities are kept as ints so one list and one row type serve both CharacterRarity and
        /// SkillCardRarity; openedCharacter decides which enum they are cast back to on OK.
        /// </summary>
        private List<int> filterActivatedRaritys;
        private List<GokuiId> filterActivatedGokuiIds;
        private bool openedCharacter;

        /// <summary>
        /// Rarity rows for the rarity tab, keyed by the enum's int value, with the message used as
        /// the row label; the card table below is used when openedCharacter is false.
        /// </summary>
        private static readonly Dictionary<int, MessageId> CharacterRarityFilterName =
            new Dictionary<int, MessageId>
            {
                {(int) CharacterRarity.UR, new MessageId("Msg_Common_0630")},
                {(int) CharacterRarity.SR, new MessageId("Msg_Common_0620")},
                {(int) CharacterRarity.R, new MessageId("Msg_Common_0610")}
            };

        private static readonly Dictionary<int, MessageId> CardRarityFilterName =
            new Dictionary<int, MessageId>
            {
                {(int) SkillCardRarity.SSR, new MessageId("Msg_Common_0720")},
                {(int) SkillCardRarity.SR, new MessageId("Msg_Common_0710")},
                {(int) SkillCardRarity.R, new MessageId("Msg_Common_0700")}
            };

        public override void OnOpen()
        {
            base.OnOpen();

            // Tab toggles report both selection and deselection; OnChangeTab ignores the deselect,
            // so the content is rebuilt once per switch.
            rarityTab.onValueChanged.AddListener((isSelected) => OnChangeTab(isSelected, TabType.Rarity));
            gokuiTab.onValueChanged.AddListener((isSelected) => OnChangeTab(isSelected, TabType.Gokui));

            okButton.onClick.AddListener(() =>
            {
                // The callback gets a new rarity list and the working Gokui list itself, so the
                // caller sees changes only when OK is pressed.
                if (openedCharacter)
                {
                    var filterActivatedRarityList = filterActivatedRaritys.Select((x) => (CharacterRarity) x).ToList();
                    onCharacterChanged(filterActivatedRarityList, filterActivatedGokuiIds);
                }
                else
                {
                    var filterActivatedRarityList = filterActivatedRaritys.Select((x) => (SkillCardRarity) x).ToList();
                    onCardChanged(filterActivatedRarityList, filterActivatedGokuiIds);
                }
                CloseWindow();
            });
            cancelButton.onClick.AddListener(() => CloseWindow());
        }

        public override void OnClose()
        {
            base.OnClose();
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            CloseWindow();
            return true;
        }

        /// <summary>
        /// The selection is copied with ToList, so toggling rows leaves the caller's lists
        /// untouched and cancel leaves them as they were. Invoking the rarity tab's event fills the
        /// content, which needs the listener from OnOpen to be registered first; the toggle's own
        /// isOn is not changed here.
        /// </summary>
        public void Setup(List<CharacterRarity> filterActivatedRaritys, List<GokuiId> filterActivatedGokuiIds, Action<List<CharacterRarity>, List<GokuiId>> onChanged)
        {
            openedCharacter = true;
            onCharacterChanged = onChanged;
            this.filterActivatedRaritys = filterActivatedRaritys.Select((x) => (int) x).ToList();
            this.filterActivatedGokuiIds = filterActivatedGokuiIds.ToList();
            rarityTab.onValueChanged.Invoke(true);
        }

        /// <summary>
        /// Card version of the Setup above; openedCharacter false makes SetupRarity use the card
        /// rarity names and makes OK call onCardChanged.
        /// </summary>
        public void Setup(List<SkillCardRarity> filterActivatedRaritys, List<GokuiId> filterActivatedGokuiIds, Action<List<SkillCardRarity>, List<GokuiId>> onChanged)
        {
            openedCharacter = false;
            onCardChanged = onChanged;
            this.filterActivatedRaritys = filterActivatedRaritys.Select((x) => (int)x).ToList();
            this.filterActivatedGokuiIds = filterActivatedGokuiIds.ToList();
            rarityTab.onValueChanged.Invoke(true);
        }

        private enum TabType
        {
            Rarity,
            Gokui
        }

        private void OnChangeTab(bool isSelected, TabType tabType)
        {
            if (!isSelected)
            {
                return;
            }

            // Rows from the previous tab are destroyed before the new tab's rows are built.
            foreach (Transform child in contentRoot.transform)
            {
                Destroy(child.gameObject);
            }

            switch (tabType)
            {
                case TabType.Rarity:
                    SetupRarity();
                    break;
                case TabType.Gokui:
                    SetupGokui();
                    break;
                default:
                    break;
            }
        }

        private void SetupRarity()
        {
            // Each row starts on when its int key is already in the working list. Turning it on
            // appends the key, and turning it off removes the first matching entry.
            var rarityDictionary = openedCharacter
                                ? CharacterRarityFilterName
                                : CardRarityFilterName;
            foreach (var kvp in rarityDictionary)
            {
                AddItem(
                    filterActivatedRaritys.Any(x => x == kvp.Key),
                    kvp.Key,
                    Utility.Singleton<Locator>.Instance.Message.GetOrDefault(kvp.Value),
                    (select, rarity) =>
                    {
                        if (select)
                        {
                            filterActivatedRaritys.Add(rarity);
                        }
                        else
                        {
                            filterActivatedRaritys.Remove(rarity);
                        }
                    });
            }
        }

        private void SetupGokui()
        {
            // Rows are ordered by Pickup descending and then by Id, so higher Pickup values come
            // first.
            var settings = Utility.Singleton<Locator>.Instance.Gokui
                .GetAllSettings()
                .OrderByDescending(i => i.Pickup)
                .ThenBy(i => i.Id);
            foreach (var setting in settings)
            {
                var name = Utility.Singleton<Locator>.Instance.Message.GetNameOrDefault(setting.Id.Value);
                AddItem(
                    filterActivatedGokuiIds.Any(x => x == setting.Id),
                    setting.Id,
                    name,
                    (select, id) =>
                    {
                        if (select)
                        {
                            filterActivatedGokuiIds.Add(id);
                        }
                        else
                        {
                            filterActivatedGokuiIds.Remove(id);
                        }
                    });
            }
        }

        private void AddItem<T>(bool isOn, T param, string itemName, Action<bool, T> onValueChanged)
        {
            // worldPositionStays false makes the new row take its layout from contentRoot; the
            // value and callback are passed straight through to the row.
            var item = Instantiate(filterDialogItemPrefab, contentRoot.transform, false);
            item.SetUp(isOn, param, itemName, onValueChanged);
        }
    }
}

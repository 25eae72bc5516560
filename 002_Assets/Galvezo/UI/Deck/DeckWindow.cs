/*
 * Runs the team editing screen. Opening it fetches characters, skill cards and teams from the
 * server, loads the skill card settings, then builds one Deck page per team inside a horizontally
 * snapping scroll view. currentDeck follows the scroll page index, and every edit (character
 * choice, card equipment, automatic formation) goes to that deck through callbacks handed to Deck
 * and to child windows. Closing sends all edited decks in a single update request and saves the
 * page index, which the next opening restores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SolteRex;
using Galvezo.Api;
using Galvezo.UI.Deck;
using Galvezo.Utility;
using Galvezo.Network.Rpc;
using TMPro;
using UniRx;

namespace Galvezo.UI.Deck
{
    using Character = Galvezo.Network.Rpc.Character;
    public class DeckWindow : Window
    {
        private static readonly MessageId TeamMemberEditMessage = new MessageId("Msg_Team_0090");
        private static readonly MessageId teamNumberFormat = new MessageId("Msg_Team_0030");

        [SerializeField] private Deck deckPrefab;
        [SerializeField] private Button teamSelectButton;
        [SerializeField] private SyncText titleText;
        [SerializeField] private GameObject root;
        [SerializeField] private ScrollRect scrollView;
        [SerializeField] private SyncText teamNumberLabel;
        [SerializeField] private InputField teamNameEditor;
        [SerializeField] private Button omakaseButton;
        /// <summary>
        /// These objects are shown while this window is active and hidden when it is inactive or a
        /// child list window is open.
        /// </summary>
        [SerializeField] private List<GameObject> switchingDisplayObjects;

        private ScrollRectSnap scrollRectSnap;
        /// <summary>
        /// Keyed by team id. A page index is mapped to a deck by its position in decks.Values.
        /// </summary>
        private Dictionary<string, Deck> decks = new Dictionary<string, Deck>();
        private Deck currentDeck;

        /// <summary> ムービング中かどうか. </summary>
        public bool IsMoving
        {
            get { return scrollRectSnap.IsMoving; }
        }

        private List<Character> characters;
        private List<SkillCard> skillCards;
        private Window characterListWindow;
        private string teamTitleText;

        public override void OnOpen()
        {
            scrollRectSnap = scrollView.GetComponent<ScrollRectSnap>();
            scrollRectSnap.onUpdatePage += UpdateCurrentDeck;
            // Stores the starting title so OnActivate can restore it after OpenCharacterList has
            // replaced it with the member edit message.
            teamTitleText = titleText.text;

            teamNameEditor.onEndEdit.AddListener(resutString =>
            {
                currentDeck.UpdateDeckName(resutString);
            });

            teamSelectButton.onClick.AddListener(OpenTeamSelect);
            omakaseButton.onClick.AddListener(OnAutoSelect);

            // The darken overlay stays up until the teams are built and the saved page is shown;
            // the Pop inside the load subscription is its only release.
            Darken.Instance.Push();

            Requester.Send(new GetCharactersRequest(), x => { characters = x.response.Characters; });
            Requester.Send(new GetSkillCardsRequest(), x => { skillCards = x.response.SkillCards; });

            Requester.Send(new GetTeamsRequest(),
                x =>
                {
                    // Reads skillCards set by the earlier request's callback, so that response
                    // must arrive before the teams response.
                    var skillCardMasterIDList = skillCards.Select(card => card.MasterSkillCardId);

                    Locator.Instance.SettingLoader.RegisterSkillCard(skillCardMasterIDList)
                        .StartLoadAsync()
                        .Subscribe(_ =>
                        {
                            x.response.Teams.ForEach(team => { AddDeck(team); });
                            // Sets currentDeck from the page before the saved index is applied, so
                            // it is never null between here and the UpdateCurrentDeck call below.
                            currentDeck = decks.Values.ToArray()[scrollRectSnap.hIndex];

                            var lastUsedTeamIndex = ClientSaveData.GetInt(ClientSaveDataKey.UseTeamIndex);
                            // Jumps to the team that was showing when the window last closed.
                            scrollRectSnap.ForceFeedPage(lastUsedTeamIndex, 0, true);

                            UpdateCurrentDeck();
                            Darken.Instance.Pop();
                        })
                        .AddTo(gameObject);
                });
        }

        public override void OnActivate()
        {
            titleText.text = teamTitleText;
            PlayOutReverseAnimation(root.GetComponent<RectTransform>());
            SwitchingDisplayOfTeamDedicatedComponent(true);
        }

        public override void OnInactivate()
        {
            PlayOutAnimation(root.GetComponent<RectTransform>());
            SwitchingDisplayOfTeamDedicatedComponent(false);
        }

        public override void OnClose()
        {
            scrollRectSnap.onUpdatePage -= UpdateCurrentDeck;
            // The update request is sent only if at least one deck reports an edit; otherwise
            // closing makes no server call.
            if (decks.Values.Any(x => x.Edited))
            {
                SendUpdateDeckRequest();
            }
            // Saved so the next OnOpen can jump back to this page.
            ClientSaveData.SetInt(ClientSaveDataKey.UseTeamIndex, scrollRectSnap.hIndex);
            Destroy(gameObject);
        }

        public override bool OnBackKey()
        {
            return true;
        }

        private void SendUpdateDeckRequest()
        {
            // Each edited deck becomes a RequestTeam. Empty slots (null character) are left out,
            // each kept slot uses its dictionary key as Order, and its cards are sent by instance
            // id only.
            Requester.Send(new UpdateTeamsRequest()
                {
                    Teams = decks.Where(i => i.Value.Edited)
                        .Select(i => new RequestTeam()
                        {
                            Name = i.Value.DeckName,
                            Id = i.Value.DeckId,
                            Slots = i.Value.SlotEquipmentDataList
                                .Where(x => x.Value.characterInstanceId != null)
                                .Select(x => new RequestTeamSlot()
                                {
                                    Order = x.Key,
                                    CharacterId = i.Value.SlotEquipmentDataList[x.Key].characterInstanceId,
                                    SkillCards = i.Value.SlotEquipmentDataList[x.Key].cardList
                                        .Select(y => new RequestTeamSkillCard()
                                        {
                                            Id = y.Id
                                        }).ToList()
                                }).ToList()
                        }).ToList()
                },
                res =>
                {
                    foreach (var team in res.response.Teams)
                    {
                        if (decks[team.Id].Equal(team)) continue;
                    }
                });
        }

        private List<Character> GetCharacters()
        {
            return this.characters;
        }

        private void AddDeck(ResponseTeam team)
        {
            // The worldPositionStays argument is false, so the page takes the content's layout
            // space and is not kept at its prefab world position.
            var deck = Instantiate(deckPrefab);
            deck.transform.SetParent(scrollView.content, false);
            decks.Add(team.Id, deck);
            deck.Setup(team, OpenCharacterList, OpenSkillCardEquipment, UpdateCurrentDeck, GetCharacters, this);
            // Recomputed after every add so the snap range covers every page built so far; three
            // teams give three pages.
            scrollRectSnap.HorizontalPages = scrollView.content.childCount;
        }

        private void UpdateCurrentDeck()
        {
            // Guards against a page index with no deck behind it, for example when a page event
            // fires before the teams have loaded.
            if (decks.Count <= scrollRectSnap.hIndex)
            {
                return;
            }

            currentDeck = decks.Values.ToArray()[scrollRectSnap.hIndex];
            // The label is 1-based: page index 0 shows team number 1.
            teamNumberLabel.SyncFormat(teamNumberFormat, scrollRectSnap.hIndex + 1);
            teamNameEditor.text = currentDeck.DeckName;
        }

        private void OpenCharacterList(Deck deck)
        {
            titleText.Sync(TeamMemberEditMessage);
            // charaID is the character in the selected slot, or null when no slot is selected or
            // the slot is empty.
            var charaID = deck.SelectIndex.HasValue
                ? deck.SlotEquipmentDataList[deck.SelectIndex.Value].characterInstanceId
                : null;
            var selectedCharaIDs = deck.SlotEquipmentDataList.Values
                .Select(x => x.characterInstanceId)
                .Where(x => x != null)
                .ToList();

            // The selected slot's own character is taken out of the exclusion list so that it can
            // be picked again. For slots {0: A, 1: B, 2: empty} with slot 0 selected, charaID is A
            // and selectedCharaIDs is [B].
            if (charaID != null)
            {
                selectedCharaIDs.Remove(charaID);
            }

            var window = Controller.Instance.AddWindow<DeckCharacterList>(WindowType.DeckCharacterList, Layer.Back, false);
            // The close callback shows the team components again, undoing the hide just below.
            window.Initilized(characters, OnSelectCharacter, OnLongTapCharacter, charaID, selectedCharaIDs, () =>
            {
                SwitchingDisplayOfTeamDedicatedComponent(true);
            });
            characterListWindow = window;
            SwitchingDisplayOfTeamDedicatedComponent(false);
        }

        private void OnSelectCharacter(string id)
        {
            // The refresh and the list close happen inside Deck's completion callback, so they run
            // only once the edit is done.
            currentDeck.EditDeckCharacter(id, () =>
            {
                UpdateCurrentDeck();
                characterListWindow.CloseWindow();
            });
        }

        private void OnLongTapCharacter(string id)
        {
            Controller.Instance.OpenCharacterDetailWindow(this.characters.FirstOrDefault(x => x.Id == id));
        }

        private void OnSelectDeck(string selectedDeckId)
        {
            // Finds the page position of the chosen team id in the dictionary's enumeration. First
            // throws if the id is not a key.
            var pageIndex = decks.Select((data, index) => new { data, index }).First(i => i.data.Key == selectedDeckId).index;
            scrollRectSnap.ForceFeedPage(pageIndex, 0, true);
            this.UpdateCurrentDeck();
        }

        private void OpenTeamSelect()
        {
            // Ignored while the scroll snap is still animating, because hIndex may not yet match
            // the visible page.
            if (IsMoving)
            {
                return;
            }

            var dialog = Controller.Instance.AddWindow<TeamSelectDialog>(WindowType.TeamSelectDialog, Layer.FrontBack, true);

            dialog.SetUp(
                decks.Select(d => d.Value).ToList(),
                characters,
                decks.Values.ToArray()[scrollRectSnap.hIndex].DeckId,
                OnSelectDeck);
        }

        private void OnAutoSelect()
        {
            if (IsMoving)
            {
                return;
            }

            Controller.Instance.ShowYesNoDialog(Layer.FrontBack,
                new MessageId("Msg_Team_0200"),
                new MessageId("Msg_Team_0210"),
                new MessageId("Msg_Common_1130"),
                answer =>
                {
                    if (!answer)
                    {
                        return;
                    }

                    // Re-reads the deck at the current page before filling it.
                    currentDeck = decks.Values.ToArray()[scrollRectSnap.hIndex];
                    const int deckMemberNum = 3;
                    // Takes the three highest-ranked characters; fewer are returned if the player
                    // owns fewer.
                    var charaIDs = GetSortedCharacterIdListForAutomaticFormation(deckMemberNum);
                    var cards = GetSortedCardListForAutomaticFormation();

                    // カードのセットIDが空ではなく、同じセットIDのカードはセット可能なカードと認めない
                    var choisedCards = cards.Select(i => new Tuple<SkillCard, SkillCardSetting>(
                        i,
                        Locator.Instance.SkillCard.GetOrDefault(new SkillCardId(i.MasterSkillCardId))))
                        .ToList();

                    // Fills three slots in turn. For each slot it walks the remaining cards in
                    // rank order, skips any card whose non-empty category id matches a card
                    // already in that slot, skips cards that are not Party, and stops at three.
                    // The cards taken are then removed from the pool, so the next slot starts from
                    // the next best. With c1(cat X), c2(cat X), c3(no cat), c4(no cat): slot 0
                    // takes c1, c3 and c4, and slot 1 starts with c2.
                    var choisedCardsWithoutSetIdPerDecks = new List<Tuple<SkillCard, SkillCardSetting>>[deckMemberNum];
                    for (int deckNum = 0; deckNum < deckMemberNum; deckNum++)
                    {
                        choisedCardsWithoutSetIdPerDecks[deckNum] = new List<Tuple<SkillCard, SkillCardSetting>>();
                        foreach (Tuple<SkillCard, SkillCardSetting> card in choisedCards)
                        {
                            // 追加済みの同じセットIDのものは除外
                            if (!string.IsNullOrEmpty(card.Item2.categoryId.Value)
                                && choisedCardsWithoutSetIdPerDecks[deckNum].Any(x => x.Item2.categoryId == card.Item2.categoryId))
                            {
                                continue;
                            }

                            if (card.Item2.classification != SkillCardClassification.Party)
                            {
                                continue;
                            }

                            choisedCardsWithoutSetIdPerDecks[deckNum].Add(card);

                            if (choisedCardsWithoutSetIdPerDecks[deckNum].Count >= deckMemberNum)
                            {
                                break;
                            }
                        }

                        foreach (Tuple<SkillCard, SkillCardSetting> card in choisedCardsWithoutSetIdPerDecks[deckNum])
                        {
                            choisedCards.Remove(card);
                        }
                    }

                    // Drops the settings half of each pair, leaving one ordered card list per
                    // slot.
                    var orderedCardsPerDeck = choisedCardsWithoutSetIdPerDecks.Select(x => x.Select(y => y.Item1).ToList()).ToArray();

                    currentDeck.SetTeamData(charaIDs, orderedCardsPerDeck);
                    // Refreshes the label and name field after the deck data has been replaced.
                    UpdateCurrentDeck();
                });
        }

        private void OpenSkillCardEquipment(string id)
        {
            // Returns null if no character has the id.
            var character = this.characters.FirstOrDefault(x => x.Id == id);

            // Passes the cards of every slot, not only the selected one, keyed by slot index.
            var currentEquipCards = currentDeck.SlotEquipmentDataList
               .ToDictionary(x => x.Key, x => x.Value.cardList);

            var window = Controller.Instance.AddWindow<SkillCardEquipmentWindow>(
                    WindowType.SkillCardEquipment, Layer.Back, false);

            window.Setup(
                currentDeck.SelectIndex.Value,
                character,
                currentEquipCards,
                this.skillCards,
                equipCards =>
                {
                    currentDeck.EditCardEquipment(equipCards);
                });
        }

        private List<string> GetSortedCharacterIdListForAutomaticFormation(int takeCount)
        {
            // Ranked by rarity, then level, then limit-break level, all descending; ascending
            // MasterId breaks remaining ties.
            var charasOrder = this.characters
                .OrderByDescending(i => i.Rarity)
                .ThenByDescending(i => i.Level)
                .ThenByDescending(i => i.LimitBreakingLevel)
                .ThenBy(i => i.MasterId);

            return charasOrder.Select(i => i.Id).Take(takeCount).ToList();
        }

        private List<SkillCard> GetSortedCardListForAutomaticFormation()
        {
            // Card rarity comes from the skill card settings lookup rather than the owned card.
            // Ties fall to card level, then skill level (both descending), then ascending master
            // id.
            var cardsOrder = this.skillCards
                .OrderByDescending(i => Locator.Instance.SkillCard.GetOrDefault(new SkillCardId(i.MasterSkillCardId)).rarity)
                .ThenByDescending(i => i.CurrentLevel)
                .ThenByDescending(i => i.SkillCurrentLevel)
                .ThenBy(i => i.MasterSkillCardId);

            return cardsOrder.ToList();
        }

        private void SwitchingDisplayOfTeamDedicatedComponent(bool enabled)
        {
            // Toggles each object in the list; OnActivate, OnInactivate and the character list use
            // it.
            switchingDisplayObjects.ForEach(x => x.SetActive(enabled));
        }
    }
}

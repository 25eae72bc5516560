/*
 * Holds a three-slot team while it is being edited. Each slot pairs a character instance id with
 * its equipped skill card list in slotEquipmentDataList, keyed by slot order 0 to 2. Setup copies
 * a ResponseTeam into those slots and wires up the first three DeckCharacter views, whose tap
 * events come back to the handlers here. Taps are ignored while the window is moving. Selecting a
 * slot stores SelectIndex and calls an outer callback, and the choice made there comes back
 * through EditDeckCharacter or EditCardEquipment. Each edit sets Edited and ends in UpdateDisplay,
 * which redraws the views, calls the updateDisplay callback and shows the summed combat power.
 */
using SolteRex;
using Galvezo.Network.Rpc;
using Galvezo.Status;
using Galvezo.Utility;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Galvezo.UI.Deck
{
    using Character = Galvezo.Network.Rpc.Character;
    public class Deck : MonoBehaviour
    {
        /// <summary>
        /// Mutable per-slot state. FillSlotFromLeft moves these instances between keys, so a
        /// reference to one follows its data, not a fixed slot number.
        /// </summary>
        public class SlotEquipmentData
        {
            public string                   characterInstanceId;
            public List<SkillCard>          cardList;
        }

        [SerializeField] private List<DeckCharacter>        characters              = new List<DeckCharacter>();
        [SerializeField] private SyncText                   teamCombatPowerLabel;
        /// <summary>
        /// Keyed by slot order. Setup creates keys 0, 1 and 2, and later code indexes them
        /// directly, so no other method may run before Setup.
        /// </summary>
        private Dictionary<int, SlotEquipmentData>          slotEquipmentDataList   = new Dictionary<int, SlotEquipmentData>();

        private System.Action<Deck>                         openCharacterList;
        private System.Action<string>                       openSkillCardEquipment;
        private System.Action                               updateDisplay;
        /// <summary>
        /// Supplies the full character list used to resolve slot ids. It is called again on every
        /// lookup rather than cached.
        /// </summary>
        private System.Func<List<Character>>                GetCharacters;
        private DeckWindow                                  window;

        /// <summary>
        /// Remembers the empty-team alert, so repeated attempts while this reference is set do not
        /// open a second dialog.
        /// </summary>
        private Window alertWindow;

        private static readonly MessageId TeamEmptyErrorMessage = new MessageId("Msg_Team_0240");

        /// <summary>デッキID</summary>
        public string DeckId
        { get; private set; }

        /// <summary>編集されたかどうか</summary>
        public bool Edited
        { get; private set; }

        /// <summary>デッキ名</summary>
        public string DeckName
        { get; private set; }

        public Dictionary<int, SlotEquipmentData> SlotEquipmentDataList => slotEquipmentDataList;

        /// <summary>選択されているデッキのインデックス</summary>
        public int? SelectIndex
        { get; private set; }

        /// <summary>
        /// ウィンドウが移動中かの判定
        /// </summary>
        public bool OnMove => window.IsMoving;

        public void Setup
            (
            ResponseTeam team,
            System.Action<Deck> openCharacterList,
            System.Action<string> openSkillCardEquipment,
            System.Action updateDisplay,
            System.Func<List<Character>> getCharacters,
            DeckWindow window
            )
        { 
            DeckName = team.Name;
            DeckId = team.Id;
            Edited = false;

            this.openCharacterList = openCharacterList;
            this.openSkillCardEquipment = openSkillCardEquipment;
            this.updateDisplay = updateDisplay;
            GetCharacters = getCharacters;
            this.window = window;

            // Assumes exactly three slots and at least three entries in characters. Orders missing
            // from team.Slots become empty slots with a fresh card list.
            for (int i = 0; i < 3; i++)
            {
                characters[i].onSelect              += OnSelectCharacter;
                characters[i].onSelectSkillCard     += OnSelectSkillCard;
                characters[i].onLongTapCharacter    += OnLongTapCharacter;
                characters[i].onLongTapSkillCard    += OnLongTapSkillCard;
                characters[i].onTapActiveGokuiDetail += OnTapActiveGokuiDetail;

                var slot = team.Slots.FirstOrDefault(x => x.Order == i);
                if (slot == null)
                {
                    slotEquipmentDataList[i] = new SlotEquipmentData()
                    {
                        characterInstanceId = null,
                        cardList = new List<SkillCard>()
                    };
                }
                else
                {
                    // cardList is the same list object as the response slot's, so later edits such
                    // as Clear also change that list.
                    slotEquipmentDataList[i] = new SlotEquipmentData()
                    {
                        characterInstanceId = slot.CharacterData == null ? null : slot.CharacterData.Id,
                        cardList = slot.SkillCards,
                    };
                }
            }

            UpdateDisplay();
        }

        /// <summary>
        /// 表示の更新
        /// </summary>
        private void UpdateDisplay()
        {
            var characters = GetCharacters();
            for (int i = 0; i < 3; i++)
            {
                Character character = null;
                if (slotEquipmentDataList[i].characterInstanceId != null)
                {
                    // Every stored id must appear in the list from GetCharacters, because First
                    // throws InvalidOperationException when nothing matches.
                    character = characters.First(x => x.Id == slotEquipmentDataList[i].characterInstanceId);
                }

                // デッキ編成でダミーキャラのチェック
                // 「データの取得に失敗しました」が発生するため、
                this.characters[i].gameObject.SetActive(character != null);

                this.characters[i].Setup(i, character, slotEquipmentDataList[i].cardList);
            }

            updateDisplay();
            teamCombatPowerLabel.text = CalculateTotalCombatPower().ToString();
        }

        void OnDestroy()
        {
            characters.ForEach(x =>
            {
                x.onSelect          -= OnSelectCharacter;
                x.onSelectSkillCard -= OnSelectSkillCard;
                x.onLongTapCharacter -= OnLongTapCharacter;
            });
        }

        /// <summary>
        /// デッキ選択
        /// </summary>
        /// <param name="index"></param>
        private void OnSelectCharacter(int index)
        {
            // Input is ignored while the window slides, so a slot cannot be selected mid-move.
            if (OnMove) return;

            // This is the destination slot that EditDeckCharacter reads once a character has been
            // chosen.
            SelectIndex = index;
            openCharacterList(this);
        }

        /// <summary>
        /// デッキ長押し
        /// </summary>
        /// <param name="index"></param>
        private void OnLongTapCharacter(int index)
        {
            if (OnMove) return;

            var character = slotEquipmentDataList[index].characterInstanceId;
            // キャラクター未設定の場合長押ししても開かない。
            if (string.IsNullOrEmpty(character))
            {
                return;
            }

            Controller.Instance.OpenCharacterDetailWindow(GetCharacters().First(x => x.Id == character));
        }

        /// <summary>
        /// スキルカード選択
        /// </summary>
        /// <param name="index"></param>
        private void OnSelectSkillCard(int index)
        {
            if (OnMove) return;

            // Skill cards can only be edited for an occupied slot, and SelectIndex is set only in
            // that case.
            if (slotEquipmentDataList[index].characterInstanceId != null)
            {
                SelectIndex = index;
                openSkillCardEquipment(slotEquipmentDataList[index].characterInstanceId);
            }
        }

        /// <summary>
        /// スキルカード長押し
        /// </summary>
        /// <param name="card"></param>
        private void OnLongTapSkillCard(SkillCard card)
        {
            if (OnMove) return;

            Controller.Instance.OpenSkillCardDetailWindow(card);
        }

        /// <summary>
        /// 極意一覧ボタンタップ
        /// </summary>
        private void OnTapActiveGokuiDetail(List<MasteryId> activeMasteries)
        {
            if(OnMove) return;

            // Opens the popup on the FrontBack layer and hands it the masteries the slot view
            // already computed.
            Controller.Instance
                .AddWindow<ActiveGokuiDetailPopup>(WindowType.ActiveGokuiDetailPopup, Layer.FrontBack, true)
                .SetUp(activeMasteries);
        }

        /// <summary>キャラクターを編集する</summary>
        public void EditDeckCharacter(string characterId, System.Action onComplete)
        {
            // Requires SelectIndex to have been set by OnSelectCharacter; .Value throws
            // InvalidOperationException when it is null.
            int destination = SelectIndex.Value;
            var destinationSlot = slotEquipmentDataList[destination];
            // Finds the slot, if any, that already holds the chosen character. The result picks
            // one of the three cases below.
            var characterSlot   = slotEquipmentDataList.Select(x => x.Value).FirstOrDefault(x => x.characterInstanceId == characterId);

            // 空き所に配置
            if (characterSlot == null)
            {
                // The slot keeps its existing card list, so a character placed over another one
                // inherits that slot's cards.
                destinationSlot.characterInstanceId = characterId;
            }
            // 対象のキャラクターが目的のデッキにいる場合そのデッキからはずす
            else if (characterSlot == destinationSlot)
            {
                // Removing the last remaining character would empty the team, so an alert is shown
                // instead and nothing changes. Example: slots hold A, empty, empty; choosing A
                // again for slot 0 counts 1 and stops here.
                if (slotEquipmentDataList.Count(x => x.Value.characterInstanceId != null) <= 1)
                {
                    if (alertWindow == null)
                    {
                        alertWindow = Controller.Instance.ShowSimpleDialog(TeamEmptyErrorMessage);
                    }
                    return;
                }

                // With no cards there is nothing to lose, so the slot is emptied at once and falls
                // through to the shared finish below.
                if (destinationSlot.cardList.Count == 0)
                {
                    destinationSlot.characterInstanceId = null;
                }
                else
                {
                    // 確認ダイアログ
                    Controller.Instance.ShowYesNoDialog
                        (
                        Layer.Front,
                        new MessageId("Msg_Team_0220"),
                        new MessageId("Msg_Team_0230"),
                        new MessageId("Msg_Common_1130"),
                        (answer) =>
                        {
                            // On "no" the deck is left untouched and onComplete is not called.
                            if (!answer) return;
                            destinationSlot.characterInstanceId = null;
                            destinationSlot.cardList.Clear();

                            SelectIndex = null;
                            Edited = true;

                            // The finishing steps are repeated inside the callback because the
                            // method has already returned by the time the answer arrives.
                            FillSlotFromLeft();

                            UpdateDisplay();
                            onComplete();
                        }
                        );
                    return;
                }
            }
            // スロットの交換
            else if (characterSlot != destinationSlot)
            {
                // Both the id and the card list are swapped, so each character moves together with
                // its cards. Example: slot 0 holds A with cards X and slot 2 holds B with cards Y;
                // choosing B for slot 0 leaves B and Y in slot 0, and A and X in slot 2.
                characterSlot.characterInstanceId = destinationSlot.characterInstanceId;
                destinationSlot.characterInstanceId = characterId;

                var temp                    = characterSlot.cardList;
                characterSlot.cardList      = destinationSlot.cardList;
                destinationSlot.cardList    = temp;
            }

            SelectIndex = null;
            Edited = true;

            // Pushes emptied slots to the right before redrawing.
            FillSlotFromLeft();

            UpdateDisplay();
            onComplete();
        }

        /// <summary>
        /// 別のチームと同じかどうか
        /// </summary>
        public bool Equal(ResponseTeam data)
        {
            // Compares only character ids, slot by slot. It returns false at the first order where
            // one side is empty and the other is not, or where the ids differ.
            for (var i = 0; i < 3; i++)
            {
                var slot = data.Slots.FirstOrDefault(x => x.Order == i);
                
                // どちらも空の場合問題ないので次の処理へ
                if (slot == null)
                {
                    if (slotEquipmentDataList[i].characterInstanceId == null)
                        continue;
                    return false;
                }

                if (slotEquipmentDataList[i].characterInstanceId == null) return false;
                if ((slot.CharacterData == null ? null : slot.CharacterData.Id) != slotEquipmentDataList[i].characterInstanceId) return false;
            }

            return true;
        }

        /// <summary>
        /// カード装備を編集する
        /// </summary>
        /// <param name="equipCards"></param>
        public void EditCardEquipment(Dictionary<int, List<SkillCard>> equipCards)
        {
            foreach (var item in equipCards)
            {
                // Replaces the list reference for each given slot. Slots not in the dictionary
                // keep their cards, and a key outside 0 to 2 throws KeyNotFoundException.
                slotEquipmentDataList[item.Key].cardList = item.Value;
            }
            Edited = true;
            UpdateDisplay();
        }

        /// <summary>
        /// 総合戦闘力の計算
        /// </summary>
        /// <returns></returns>
        public long CalculateTotalCombatPower()
        {
            // Empty slots add 0. For each filled slot the character is looked up again and
            // combined with that slot's cards by StatusCalculator.
            return slotEquipmentDataList.Values.Sum(x =>
            {
                if (string.IsNullOrEmpty(x.characterInstanceId)) return 0;
                var character = GetCharacters().FirstOrDefault(c => c.Id == x.characterInstanceId);
                return StatusCalculator.CalculateTotalCombatPower(character, x.cardList);
            });
        }

        /// <summary>
        /// 名前の変更
        /// </summary>
        /// <param name="newName"></param>
        public void UpdateDeckName(string newName)
        {
            DeckName = newName;
            Edited = true;
        }

        /// <summary>
        /// キャラクター構成をセット
        /// </summary>
        public void SetTeamData(List<string> characterIdList, List<SkillCard>[] cardList)
        {
            for (int i = 0; i < 3; i++)
            {
                // Ids beyond the list's length become empty slots. Example: ids [A, B] fill slots
                // 0 and 1 and clear slot 2 with a new empty list. cardList needs an entry for
                // every id given.
                slotEquipmentDataList[i].characterInstanceId    = characterIdList.Count > i ? characterIdList[i] : null;
                slotEquipmentDataList[i].cardList               = characterIdList.Count > i ? cardList[i] : new List<SkillCard>();
            }

            Edited = true;
            UpdateDisplay();
        }

        /// <summary>
        /// 左から詰める
        /// </summary>
        void FillSlotFromLeft()
        {
            // OrderByDescending is stable, so filled slots keep the order in which the dictionary
            // yields them and move left. Example: empty, A, B becomes A, B, empty, and the
            // SlotEquipmentData objects are reassigned to the new keys.
            var sortedList = slotEquipmentDataList.OrderByDescending(x => x.Value.characterInstanceId != null).ToList();
            for (var i = 0; i < 3; i++)
            {
                slotEquipmentDataList[i] = sortedList[i].Value;
            }
        }
    }
}

/*
 * Lets the player assign equipment-type skill cards to the characters of a team and hands the
 * edited assignment back through a callback. Setup filters the owned cards, rebuilds the
 * per-character equipment map from them and draws the view. Taps on the card list and on equipped
 * slots then go through SkillCardEquipmentInformation, and UpdateEquipments redraws both the
 * equipped slots and the list markers after every change. The OK button passes the map to the
 * callback only when it is marked dirty, while Return (after a confirmation) and the back key
 * close without passing it on. Setup must run before any tap handler, since they all read
 * equipmentInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Network.Rpc;
using UnityEngine;
using MessageId = SolteRex.MessageId;

namespace Galvezo.UI.Deck
{
    using Character = Galvezo.Network.Rpc.Character;
    public class SkillCardEquipmentWindow : Window
    {
        [SerializeField] SkillCardEquipmentView equipmentView;
        [SerializeField] EquipmentCardList cardList;
        [SerializeField] SyncText possessionCountText;

        SkillCardEquipmentInformation equipmentInfo;
        List<SkillCard> skillCardList;
        /// <summary>
        /// No-op default, so the OK button can call it even if Setup never stored a callback.
        /// </summary>
        Action<Dictionary<int, List<SkillCard>>> updateEquipment = a => { };
        static readonly MessageId possessionCountTextFormat = new MessageId("Msg_Team_0150");
        Character character;

        public SkillCardEquipmentWindow() { }

        public override void OnOpen()
        {
            base.OnOpen();
            // Handlers added here are removed in OnClose; the two lists must stay in step, or a
            // reopened window would receive each event more than once.
            equipmentView.OnRemoveCard += RemoveEquipCard;
            equipmentView.OnLongTapCard += OnLongTapEquippedSkillCard;
            equipmentView.OnLongTapCharacterIcon += OnLongTapCharacterIcon;
            transform.Find("button_decision_ok").GetComponent<Button>().onClick.AddListener(() =>
            {
                // Commits only when the equipment info reports a change, so an untouched window
                // sends nothing back.
                if (equipmentInfo.Dirty)
                {
                    updateEquipment(equipmentInfo.equipments);
                }
                CloseWindow();
            });

            transform.Find("button_return").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnClickReturnButton);
        }

        public override void OnClose()
        {
            equipmentView.OnRemoveCard -= RemoveEquipCard;
            equipmentView.OnLongTapCard -= OnLongTapEquippedSkillCard;
            equipmentView.OnLongTapCharacterIcon -= OnLongTapCharacterIcon;
            base.OnClose();
        }

        public override bool OnBackKey()
        {
            PlayBackKeySe();
            // The back key closes without the Return button's confirmation and without committing.
            CloseWindow();
            return true;
        }

        public void Setup(int currentIndex, Character character, Dictionary<int, List<SkillCard>> equipCards, List<SkillCard> skillCardList, Action<Dictionary<int, List<SkillCard>>> updateEquipment)
        {
            this.updateEquipment = updateEquipment;
            this.character = character;

            // 所持スキルカード
            this.skillCardList = skillCardList.Where(x =>
            {
                // Keeps only cards whose master entry is classified as Equipment, so the list and
                // the selection handlers never see other kinds of card.
                var skillCard = Utility.Singleton<Locator>.Instance.SkillCard.GetOrDefault(new SolteRex.SkillCardId(x.MasterSkillCardId));
                // ID指定で取得したスキルカードが装備用スキルカードであるか？
                return skillCard.classification == SolteRex.SkillCardClassification.Equipment;
            }).ToList();
            cardList.Initilized(this.skillCardList, OnSelectSkillCard, OnLongTapSkillCard);

            // 装備情報
            this.equipmentInfo = new SkillCardEquipmentInformation
            {
                currentIndex = currentIndex,
                equipments = new Dictionary<int, List<SkillCard>>()
            };

            // Inside this method the name skillCardList is the parameter, not the filtered field,
            // so each equipped card is looked up among all owned cards by Id. Matching makes the
            // map hold the same instances as the list, and an Id with no match becomes a null
            // entry.
            foreach (var item in equipCards)
            {
                // List<SkillCard>からskillCardをIDから取得し直す
                this.equipmentInfo.equipments.Add(item.Key, item.Value.Select(x => skillCardList.FirstOrDefault(y => x.Id == y.Id)).ToList());
            }

            equipmentView.SetBaseCharacter(character, equipmentInfo.CurrentEquipment);
            UpdateEquipments();

            var possessionLimitCount = Utility.Singleton<Locator>.Instance.General.ItemLimitSetting.SkillCard;
            // skillCardList here is again the parameter, so the count shown is every owned skill
            // card before the Equipment filter, set against the skill card limit.
            possessionCountText.SyncFormat(possessionCountTextFormat, skillCardList.Count, possessionLimitCount);
        }

        void OnSelectSkillCard(string id)
        {
            var card = skillCardList.FirstOrDefault(x => x.Id == id);
            // Duplicate stops with a message and EquippedOther asks first; None and EquippedMyself
            // go straight to EquipCard.
            switch (equipmentInfo.EquippedCheck(card))
            {
                case EquippedError.None:
                case EquippedError.EquippedMyself:  // 既に装備してるキャラクターに対して再装備
                    equipmentInfo.EquipCard(card);
                    UpdateEquipments();
                    break;
                case EquippedError.Duplicate:       // すでに装備してるので装備できない
                    Controller.Instance.ShowSimpleDialog(new MessageId("Msg_Team_0290"));
                    break;
                case EquippedError.EquippedOther:   // 他のキャラクターが装備してるが外して装備するか？
                    // On Yes the card goes to the current character through the same EquipCard
                    // call; on No nothing changes.
                    Controller.Instance.ShowYesNoDialog(new MessageId("Msg_Team_0300"), new MessageId("Msg_Team_0320"), new MessageId("Msg_Team_0330"), (flg) =>
                    {
                        if (flg)
                        {
                            equipmentInfo.EquipCard(card);
                            UpdateEquipments();
                        }
                    });
                    break;
                default:
                    break;
            }
        }

        void OnLongTapSkillCard(string id)
        {
            var card = skillCardList.FirstOrDefault(x => x.Id == id);
            Controller.Instance.OpenSkillCardDetailWindow(card);
        }

        /// <summary>
        /// スキルカードの装備を解除する
        /// </summary>
        void RemoveEquipCard(int index)
        {
            // Slots past the end of the current character's list are empty, so a tap there does
            // nothing.
            if (index >= equipmentInfo.CurrentEquipment.Count)
            {
                return;
            }

            var card = equipmentInfo.CurrentEquipment[index];
            // Removal goes through the same path as selecting the card in the list, so its effect
            // depends on what EquippedCheck and EquipCard do for a card the current character
            // already holds.
            OnSelectSkillCard(card.Id);
        }

        void OnLongTapEquippedSkillCard(int index)
        {
            // Same bounds guard as RemoveEquipCard, so an empty slot opens no detail window.
            if (index >= equipmentInfo.CurrentEquipment.Count)
            {
                return;
            }

            Controller.Instance.OpenSkillCardDetailWindow(equipmentInfo.CurrentEquipment[index]);
        }

        void OnLongTapCharacterIcon(string characterInstanceId)
        {
            // The icon's instance id is ignored; the window always shows the character passed to
            // Setup.
            Controller.Instance.OpenCharacterDetailWindow(character);
        }

        void UpdateEquipments()
        {
            equipmentView.UpdateEquip(equipmentInfo.CurrentEquipment);

            cardList.ParamList.ForEach(param =>
            {
                // Example with currentIndex 1: a card held by character 0 gets equipped true and
                // equipNumbser -1. A card held by character 1 gets equipped false and its slot
                // index. A card giving a negative index gets false and -1.
                var index = this.equipmentInfo.CharacterIndexOf(param.card.Id);
                param.equipped = index != this.equipmentInfo.currentIndex && 0 <= index; // 装備中マーク表示
                param.equipNumbser = index == this.equipmentInfo.currentIndex ? this.equipmentInfo.SlotIndexOf(param.card.Id) : -1; // 選択中のキャラクターの場合は番号表示
            });
            cardList.UpdateList();
        }

        void OnClickReturnButton()
        {
            // With no changes Return closes at once. Otherwise Yes on the confirmation closes and
            // drops the edits, since updateEquipment is not called on this path.
            if (equipmentInfo.Dirty == false)
            {
                CloseWindow();
                return;
            }

            Controller.Instance.ShowYesNoDialog(new MessageId("Msg_Team_0310"), new MessageId("Msg_Team_0340"), new MessageId("Msg_Team_0350"), (value) =>
            {
                if (value) { CloseWindow(); }
            });
        }
    }
}

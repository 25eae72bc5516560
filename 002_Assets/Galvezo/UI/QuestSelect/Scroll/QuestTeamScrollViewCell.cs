/*
 * Draws one team in the team scroll view as a row of character icons and sets its pose from the
 * scroll position. Awake creates one hidden icon per slot. UpdateContent fills those icons from
 * the team's slots sorted by Order. UpdatePosition freezes the scroll animation at the given
 * point, the same way the quest cell does.
 */
using FancyScrollView;
using Galvezo.Icon;
using Galvezo.Network.Rpc;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.QuestSelect.Scroll {
    class QuestTeamScrollViewCell : FancyScrollViewCell<ResponseTeam, ScrollViewContext>, IScrollViewCell {

        [SerializeField]
        private CharacterIcon characterIconPrefab;
        [SerializeField]
        Animator animator;
        [SerializeField]
        private Transform[] characterIconSlots;
        private CharacterIcon[] icons;
        static readonly int scrollTriggerHash = Animator.StringToHash("scroll");
        private float currentPosition = 0;

        private void Awake() {
            // キャラクターアイコンを作っておき全員を納める事も出来る
            icons = new CharacterIcon[characterIconSlots.Length];
            for (int i = 0; i < characterIconSlots.Length; i++) {
                icons[i] = Instantiate(characterIconPrefab, characterIconSlots[i], false);
                icons[i].gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// The slots are sorted by Order, which decides which character goes into which icon slot.
        /// </summary>
        public override void UpdateContent(ResponseTeam itemData) {

            // 対応するチームを取得
            var characters = itemData.Slots.OrderBy(x => x.Order).Select(x => x.CharacterData).ToArray();
            // 事前に保持しているキャラクターアイコンを表示していく
            for (int i = 0; i < icons.Length; i++) {
                // With 4 slots and a 3-member team, icons 0 to 2 are set and shown and icon 3 is
                // hidden. Members beyond the slot count are not shown.
                if (i < characters.Count()) {
                    icons[i].Set(characters[i]);
                    icons[i].gameObject.SetActive(true);
                }
                else {
                    icons[i].gameObject.SetActive(false);
                }
            }
        }
        public override void UpdatePosition(float position) {
            currentPosition = position;

            // Sets the pose at normalized time position and stops the animator there.
            animator.Play(scrollTriggerHash, 0, position);
            animator.speed = 0;
        }
        // GameObject が有効になると同時に呼ばれます
        private void OnEnable() {
            // Puts back the stored pose when the cell is enabled again.
            UpdatePosition(currentPosition);
        }
        int IScrollViewCell.DataIndex {
            get{ return DataIndex; }
        }
    }
}

/*
 * Draws one quest entry in the quest list and forwards its clicks. UpdateContent picks the
 * background, icon, lock and badge state from the quest item and from the shared context's
 * selected index. UpdatePosition freezes an animator so that the scroll position alone sets the
 * cell's pose. Button clicks go to the context's press and double-click actions, which the scroll
 * view fills in.
 */
using FancyScrollView;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using SolteRex;

namespace Galvezo.UI.QuestSelect.Scroll {
    [RequireComponent(typeof(Button))]
    class QuestScrollViewCell : FancyScrollViewCell<QuestSelectModel.QuestItem, ScrollViewContext>, IScrollViewCell {
        [SerializeField]
        private Animator animator;
        [SerializeField]
        private MultiSpriteImage background;
        [SerializeField]
        private GameObject nextLabel;
        [SerializeField]
        private MultiSpriteImage icon;
        [SerializeField]
        private Image lockIcon;
        [SerializeField]
        private MultiSpriteImage badge;

        private ScrollViewContext context;
        /// <summary>
        /// The hash of the state name is computed once and shared by all cells.
        /// </summary>
        static readonly int scrollTriggerHash = Animator.StringToHash("scroll");
        private float currentPosition = 0;
        private void Awake() {
            GetComponent<Button>().onClick.AddListener(OnPressedCell);
            GetComponent<Button>().onDoubleClick.AddListener(OnDoubleClick);
        }
        int IScrollViewCell.DataIndex {
            get { return DataIndex; }
        }
        public override void SetContext(ScrollViewContext context) {
            this.context = context;
        }

        public override void UpdateContent(QuestSelectModel.QuestItem itemData) {
            // The cell is hidden whenever the selected index is not below the item count.
            gameObject.SetActive(context.SelectedIndex < context.DataCount);
            // 選択中は背景、ラベル変化
            if(context.SelectedIndex == DataIndex) {
                // The selected quest uses sprite 2 and shows the next label. Other quests
                // alternate between sprites 0 and 1 by quest number: number 7 gives 1, number 8
                // gives 0.
                background.ChangeSprite(2);
                nextLabel.SetActive(true);
            }
            else {
                background.ChangeSprite(itemData.number % 2);
                nextLabel.SetActive(false);
            }
            // Any type other than the enum's default value uses icon 1.
            icon.ChangeSprite(itemData.type == default(QuestType) ? 0 : 1);

            // クエストが未解放の場合はロックアイコンをつける
            lockIcon.enabled = !itemData.release;
            // Locked quests show the lock icon and no badge.
            badge.gameObject.SetActive(itemData.release);
            badge.enabled = true;
            // The badge follows a fixed order. Complete gives sprite 2, never played gives 0,
            // cleared at least once gives 1, and played but never cleared hides the badge. enabled
            // is set back to true beforehand so that a hidden state from an earlier update does
            // not stay.
            if (itemData.isComplete) {
                badge.ChangeSprite(2);
            }
            else if (itemData.playCount == 0) {
                badge.ChangeSprite(0);
            }
            else if (itemData.clearCount >= 1) {
                badge.ChangeSprite(1);
            }
            else {
                badge.enabled = false;
            } 
        }

        public override void UpdatePosition(float position) {
            currentPosition = position;

            // Playing the state at normalized time equal to position and then setting speed to 0
            // freezes it there. A position of 0.5 shows the pose halfway through the scroll clip.
            animator.Play(scrollTriggerHash, 0, position);
            animator.speed = 0;
        }
        // GameObject が有効になると同時に呼ばれます
        private void OnEnable() {
            // Reapplies the stored position, so a re-enabled cell goes back to its scroll pose
            // instead of the animator's default state.
            UpdatePosition(currentPosition);
        }
        /// <summary>
        /// セルを押した時
        /// </summary>
        private void OnPressedCell() {
            // Does nothing until SetContext has run.
            if(context != null) context.OnPressedCell.Invoke(this);
        }
        /// <summary>
        /// セルをダブルクリックした時
        /// </summary>
        private void OnDoubleClick() {
            if (context != null) context.OnDoubleClickCell.Invoke(this);
        }

    }
}

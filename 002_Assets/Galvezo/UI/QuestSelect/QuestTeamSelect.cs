/*
 * Shows a sideways-scrolling list of teams for a quest and keeps the team name label, the combat
 * power label and the left/right arrow buttons matched to the selected team. Setup builds a
 * ScrollViewContext, hooks its OnChangedIndex to this component, sets the clamped start index and
 * hands data and context to the scroll view. After that, each selection change from an arrow, a
 * pressed cell or the scroll controller is written to the context's SelectedIndex and arrives in
 * OnChangedIndex. Awake must run before Setup, and the arrow handlers use the context that Setup
 * creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Status;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.QuestSelect {
    /// <summary>
    /// クエスト挑戦時のチームを選択する
    /// </summary>
    class QuestTeamSelect : MonoBehaviour {
        [SerializeField]
        private Scroll.QuestTeamScrollView scrollView;
        [SerializeField]
        private Text teamNameLabel;
        [SerializeField]
        private SyncText teamCombatPowerLabel;

        private Scroll.ScrollViewContext context;
        private List<Galvezo.Network.Rpc.ResponseTeam> cellData;
        public int SelectTeamIndex {
            // Returns -1 until Setup has created the context, so callers can tell that no team has
            // been chosen yet.
            get { return context == null ? -1 : context.SelectedIndex; }
        }
        private Button scrollButtonRight;
        private Button scrollButtonLeft;
        private void Awake() {
            // 左右スクロールボタン
            scrollButtonRight = transform.Find("Common_button_right").GetComponent<Button>();
            // The arrow only asks the scroll view to move. The index and the labels change
            // afterwards through the context callback, and SelectCell ignores steps past either
            // end.
            scrollButtonRight.onClick.AddListener(() => {
                // 今の選択位置から右に1個選択位置を変更する
                SelectCell(context.SelectedIndex + 1);
            });

            // 左右スクロールボタン
            scrollButtonLeft = transform.Find("Common_button_left").GetComponent<Button>();
            scrollButtonLeft.onClick.AddListener(() => {
                // 今の選択位置から左に1個選択位置を変更する
                SelectCell(context.SelectedIndex - 1);
            });
        }
        // 値を注入
        public void Setup(int initTeamIndex, List<Galvezo.Network.Rpc.ResponseTeam> teams) {
            cellData = teams;
            context = new Scroll.ScrollViewContext(cellData.Count);
            context.OnChangedIndex = OnChangedIndex;
            // Clamp keeps the start index inside the list: with 3 teams, 5 becomes 2 and -1
            // becomes 0.
            initTeamIndex = Mathf.Clamp(initTeamIndex, 0, teams.Count - 1);
            // The context starts at -1, so this assignment counts as a change and fires
            // OnChangedIndex once. The labels are therefore filled before the first scroll, which
            // is why the callback is hooked up on the line above.
            context.SelectedIndex = initTeamIndex;
            scrollView.UpdateData(cellData, context);
            // UpdateSelection writes the same index to the context again. The value has not
            // changed, so the callback does not fire a second time.
            scrollView.UpdateSelection(context.SelectedIndex);
        }
        /// <summary>
        /// 初期スクロール時
        /// インデックス更新時
        /// から呼ばれる
        /// </summary>
        /// <param name="index">.</param>
        private void OnChangedIndex(int index) {
            // チーム名更新
            var team = cellData[index];
            this.teamNameLabel.text = team.Name;
            // 総戦力更新
            StatusCalculator.CalculateTeamTotalCombatPowerAsync(team).Subscribe(power => {
                // Combat power is worked out asynchronously. The subscription is tied to this
                // GameObject, so it is disposed when the object is destroyed.
                this.teamCombatPowerLabel.text = power.ToString();
            }).AddTo(gameObject);

            // スクロールボタン隠し
            scrollButtonLeft.gameObject.SetActive(index != 0);
            // The arrows are hidden at the ends. With 4 teams, index 0 hides the left arrow and
            // index 3 hides the right one; with a single team both are hidden.
            scrollButtonRight.gameObject.SetActive(index != cellData.Count - 1);
        }
        /// <summary>
        /// セルの選択状態を変更
        /// </summary>
        /// <param name="index">.</param>
        private void SelectCell(int index) {
            // 範囲外は選択状態を変更しない
            if (index < 0 || index >= cellData.Count) return;
            // The scroll view writes the new index into the context, and that triggers
            // OnChangedIndex.
            scrollView.UpdateSelection(index);
        }
    }
}

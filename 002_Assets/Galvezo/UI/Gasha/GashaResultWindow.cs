/*
 * Shows the gasha results and runs the follow-up steps in order before the close and retry buttons
 * appear. SetUp hides both buttons and fills the obtained card view. If there are bonus rewards,
 * it shows one reward popup per bonus in turn, then the character release direction window; if
 * not, it skips ahead. Both paths end in ShowNextBonusResult, which may show a text dialog first.
 * ShowGashaResultButtons then reveals the buttons and starts the tutorial chain.
 */
using System;
using System.Collections.Generic;
using SolteRex;
using Galvezo.Generic;
using Galvezo.Models.Tutorial;
using Galvezo.Network.Rpc;
using Galvezo.Tutorial;
using Galvezo.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Gasha
{
    public class GashaResultWindow : Window
    {
        [SerializeField]
        private GashaObtainedCardView obtainedCardView = null;
        [SerializeField]
        private Button closeButton = null;
        [SerializeField]
        private GashaButton retryButton = null;

        private Action onCloseRequest = null;


        public void SetUp(List<Reward> obtainedCards, List<Reward> obtainedPieces, List<Reward> bonusResult,
            bool includedSentPostItem, CharacterReleaseDirectionData releaseDirectionData,
            GashaButtonData gashaButtonData, List<string> releasedCharacterIds,
            Action onCloseRequest, Action<GashaButtonData> onPressedRetryButton, Action<string> onLongTapCardIcon)
        {
            // Kept in a field because both closeButton and OnBackKey invoke it.
            this.onCloseRequest = onCloseRequest;

            closeButton.onClick.AddListener(() =>
            {
                this.onCloseRequest.Invoke();
            });
            // Stays hidden until ShowGashaResultButtons, so the close button cannot be pressed
            // during the popup sequence.
            closeButton.gameObject.SetActive(false);

            retryButton.SetUp(gashaButtonData,
                (data) =>
                {
                    onPressedRetryButton(data);
                });
            retryButton.gameObject.SetActive(false);

            obtainedCardView.SetUp(obtainedCards, onLongTapCardIcon);

            if (bonusResult.Count > 0)
            {
                ShowBonusItem(bonusResult, 0, () =>
                {
                    // The release direction window opens only on the bonus path; its completion
                    // callback continues the sequence.
                    var windowObject = Controller.Instance.AddWindow<GashaCharacterReleaseDirectionWindow>(WindowType.GashaCharacterReleaseDirectionWindow, Layer.BackFront, false);
                    windowObject.SetUp(releaseDirectionData, () =>
                    {
                        ShowNextBonusResult(includedSentPostItem);
                    });
                });
            }

            else
            {
                ShowNextBonusResult(includedSentPostItem);
            }
        }


        /// <summary>ボーナスのアイテム取得演出</summary>
        private void ShowBonusItem(List<Reward> bonus, int index, System.Action onComplete)
        {
            // Ends the chain once index reaches Count (index 2 for two bonuses) and runs the
            // caller's continuation.
            if ( bonus.Count <= index )
            {
                onComplete();
                return ;
            }

            var reward = bonus[ index ];
            // Each popup's close callback recurses with the next index, so the popups appear one
            // after another rather than all at once.
            Controller.Instance.OpenRecieveRewardPopup(Deserializer.ToRewardType(reward.Type), new RewardID(reward.Id), reward.Count, () => ShowBonusItem(bonus, ++index, onComplete));
        }

        /// <summary>次のボーナスの演出</summary>
        private void ShowNextBonusResult(bool includedSentPostItem)
        {
            if (includedSentPostItem)
            {
                var textID = new MessageId("Msg_Common_5010");
                Controller.Instance.ShowTextDialog(textID, () =>
                {
                    ShowGashaResultButtons();
                });
            }

            else
            {
                ShowGashaResultButtons();
            }
        }

        /// <summary>ガシャ結果のボタンを表示</summary>
        private void ShowGashaResultButtons()
        {
            closeButton.gameObject.SetActive(true);
            retryButton.gameObject.SetActive(true);
            // The second tutorial timing is requested only inside the first one's completion
            // callback, so the two run in sequence.
            TutorialLauncher.PlayTutorial(TutorialStartTiming.AfterCastTutorialGasha, () =>
            {
                TutorialLauncher.PlayTutorial(TutorialStartTiming.AfterTeamTutorial, null);
            });
        }

        public override void OnClose()
        {
            // LayerCanvas.Pop calls OnClose after removing a window from its stack, so popping
            // this window destroys its whole game object.
            Destroy(gameObject);
        }

        //バックキーが押された時の処理
        public override bool OnBackKey()
        {
            // The back key goes through the same close request as closeButton.
            onCloseRequest();
            return true;
        }
    }
}

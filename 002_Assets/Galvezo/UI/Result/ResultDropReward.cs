/*
 * Runs the drop-reward part of the result screen. It clears the scroll content and creates one
 * reward icon per drop. Each icon gets a drop effect and an opening sound, with a delay that grows
 * by 0.1 seconds per item. When the last icon's effect finishes, it plays the released-character
 * sequence, and IsFinished turns true once that sequence reports completion. Long-tapping an icon
 * opens its item detail window.
 */
using Galvezo.Icon;
using Galvezo.Sound;
using Galvezo.Utility;
using SolteRex;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Result {
    /// <summary>
    /// ドロップ報酬演出
    /// リザルト画面出現時から開始する
    /// </summary>
    public class ResultDropReward : MonoBehaviour {
        [SerializeField] private RewardIcon rewardIconPrefab = null;
        [SerializeField] private SpineUIController dropAnimation = null;
        [SerializeField] private ScrollRect scrollView = null;

        private List<uint> openSePlaybackIds = new List<uint>();

        public bool IsFinished { get; private set; } = false;
        /// <summary>
        /// 初期化 後遅れて開始するためStartではない
        /// </summary>
        public void Set(List<Galvezo.Network.Rpc.Reward> rewards, RewardSetting iterationReward) {
            // Icons from an earlier Set are destroyed.
            foreach (Transform n in scrollView.content) {
                Destroy(n.gameObject);
            }

            openSePlaybackIds.Clear();
            // With an empty reward list no icon is created, so nothing sets IsFinished to true.
            IsFinished = false;
            // アイテムアイコン生成
            for (int i = 0; i < rewards.Count; i++) {
                // 最後のアイテム演出終了後ループキャラクター演出開始
                if (i == rewards.Count - 1) {
                    // Delays run 0.5, 0.6, 0.7 seconds and so on. Only the last icon gets the
                    // completion action.
                    CreateRewardIcon(rewards[i], 0.5f + (i * 0.1f), onComplete: () => {
                        StartReleaseDirection(rewards, iterationReward);
                    });
                }
                else {
                    CreateRewardIcon(rewards[i], 0.5f + (i * 0.1f));
                }
            }
        }

        private void StartReleaseDirection(IEnumerable<Galvezo.Network.Rpc.Reward> rewards, RewardSetting iterationReward) {
            var releasedControl = new ResultReleaseCharacter(rewards, iterationReward);
            // IsFinished becomes true only from this callback.
            releasedControl.Play(() => {
                IsFinished = true;
            });
        }

        /// <summary>
        /// アイコン生成 => 二つ目の引数秒後に 落下演出開始 引数はディレイ秒数
        /// </summary>
        private void CreateRewardIcon(Galvezo.Network.Rpc.Reward reward, float delay, System.Action onComplete = null) {
            var icon = Instantiate(rewardIconPrefab, scrollView.content);
            icon.Set(reward);
            icon.OnLongTap += OpenItemDetail;
            // The Icon child stays hidden until the drop effect ends and is then shown.
            var iconImage = icon.transform.Find("Icon");
            iconImage.gameObject.SetActive(false);

            // The effect is placed under the icon and destroyed once it finishes.
            var anime = Instantiate(dropAnimation, icon.transform, false);
            anime.Delay = delay;
            anime.Play(() => {
                iconImage.gameObject.SetActive(true);
                Destroy(anime.gameObject);
                if (onComplete != null)
                {
                    onComplete();
                }
            });
            // Sound ids are kept so that OnDisable can stop these delayed sounds.
            openSePlaybackIds.Add(SoundManager.Instance.DelayedPlay(PlayerCategory.SystemSe, "se_result_drop_open", delay));
        }

        private void OnDisable() {
            foreach (uint playbackId in openSePlaybackIds) {
                SoundManager.Instance.Stop(playbackId);
            }
        }

        /// <summary>
        /// Forwards the long-tapped reward's type, id and count to the controller's item detail
        /// window.
        /// </summary>
        private void OpenItemDetail(RewardType type, RewardID id, int count) {
            SingletonMonoBehaviour<Controller>.Instance.OpenItemDetailWindow(type, id, count);
        }
    }
}

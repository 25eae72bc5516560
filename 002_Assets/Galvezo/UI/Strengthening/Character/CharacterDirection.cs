/*
 * Window that plays a character power-up result. Play instantiates a prefab with Icon, Back and
 * Front children, prepares the stats and the gained EXP hidden, chooses the front animation from
 * the result type, and starts a jingle. Tapping the back animation or pressing back while it runs
 * skips by speeding both skeletons a hundredfold. When the front animation finishes, OnComplete
 * reveals the stats, EXP and return button, plays a voice, and loops the back animation. Closing
 * hides those parts and runs the caller's callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Sound;
using Galvezo.Utility;
using Galvezo.Network.Rpc;
using TMPro;
using SolteRex;

namespace Galvezo.UI.Strengthening.Character
{
    public class CharacterDirection : Window
    {
        [SerializeField] private Button returnButton = default;
        [SerializeField] private CharacterStatusVariationBundle statusVariation = default;

        private IconImage icon = default;
        private SpineUIController back = default;
        private SpineUIController front = default;

        private string characterId;
        /// <summary>
        /// Kept so a skip can stop the jingle that Play started.
        /// </summary>
        private uint jinglePlayId;

        [SerializeField] SyncText expText = default;

        System.Action onClose = default;

        public override void OnOpen()
        {
            base.OnOpen();

            returnButton.onClick.AddListener(CloseWindow);
            returnButton.gameObject.SetActive(false);
        }

        public override void OnClose()
        {
            icon.gameObject.SetActive(false);
            statusVariation.gameObject.SetActive(false);
            expText.enabled = false;

            base.OnClose();
            onClose?.Invoke();
        }

        /// <summary>
        /// The back key is always consumed. It does nothing before Play has set front, skips while
        /// the front animation's track 0 is still running, and closes after that.
        /// </summary>
        public override bool OnBackKey()
        {
            if (front == null) return true;

            if (!this.front.Skeleton.AnimationState.GetCurrent(0).IsComplete)
            {
                this.OnSkip();
            }
            else
            {
                this.CloseWindow();
            }
            return true;
        }

        public void Play(GameObject prefab, Galvezo.Network.Rpc.Character before, Galvezo.Network.Rpc.Character after, int obtainExp, string type, System.Action onClose)
        {
            this.characterId = after.MasterId;

            this.AddDirectionObject(prefab);
            this.statusVariation.Initialize(before, true);
            this.statusVariation.UpdateStatus(before, after);
            statusVariation.gameObject.SetActive(false);
            // The serialized text works as a format template, with {0} replaced by the EXP gained.
            expText.text = string.Format(expText.text, obtainExp);
            expText.enabled = false;
            icon.Set(SolteRex.IconType.Soft, new IconID(after.Icon));

            var button = this.back.GetComponent<Button>();
            button.onClick.AddListener(OnSkip);

            // "大成功" maps to 2, "超成功" to 3, and anything else to 1; for example, "超成功" plays
            // spi_gou_chr_success_front_3.
            var id = 1;
            if (type == "大成功")
            {
                id = 2;
            }
            else if (type == "超成功")
            {
                id = 3;
            }

            this.Play($"spi_gou_chr_success_front_" + id, $"spi_gou_chr_success_back");

            jinglePlayId = SingletonMonoBehaviour<SoundManager>.Instance.PlaySystemSe("jingle_result_rankup");

            //終了時に呼んで貰う処理
            this.onClose = onClose;
        }

        private void AddDirectionObject(GameObject prefab)
        {
            var obj = Instantiate(prefab, this.transform);
            obj.transform.SetAsFirstSibling();
            icon = obj.transform.Find("Icon").GetComponent<IconImage>();
            this.back = obj.transform.Find("Back").GetComponent<SpineUIController>();
            this.front = obj.transform.Find("Front").GetComponent<SpineUIController>();
        }

        private void Play(string frontAnimationName, string backAnimationName)
        {
            // Both skeletons are reset to normal speed so a skip from an earlier run does not
            // carry over.
            this.front.Skeleton.timeScale = 1.0f;
            this.back.Skeleton.timeScale = 1.0f;

            this.front.Play(frontAnimationName, () =>
            {
                // Normal speed is restored after a skip so the looping back animation in
                // OnComplete does not run at a hundred times speed.
                this.front.Skeleton.timeScale = 1.0f;
                this.back.Skeleton.timeScale = 1.0f;
                // Taps after the front animation ends should no longer trigger a skip.
                this.back.GetComponent<Button>().onClick.RemoveAllListeners();
                this.OnComplete();
            });
            this.back.Play(backAnimationName, null);

            var button = this.back.GetComponent<Button>();
            button.onClick.AddListener(OnSkip);
        }

        private void OnSkip()
        {
            SingletonMonoBehaviour<SoundManager>.Instance.Stop(jinglePlayId);

            // A time scale of 100 lets the animations finish almost at once, so the front
            // completion callback and OnComplete still run as usual.
            this.back.Skeleton.timeScale = 100;
            this.front.Skeleton.timeScale = 100;
        }

        protected void OnComplete()
        {
            returnButton.gameObject.SetActive(true);
            statusVariation.gameObject.SetActive(true);
            expText.enabled = true;

            CharacterVoicePlayer.PlayCharacterCommonVoiceWithMasterId(
                this.characterId,
                CharacterVoicePlayer.CommonCharacterVoiceCategory.PowerUpSucces);

            // The back animation switches to a loop that keeps playing while the results stay on
            // screen.
            back.Loop = true;
            back.Play("spi_gou_chr_success_back_loop", null);
        }
    }
}

/*
 * Plays the limit-break cutscene for one character. Play instantiates a prefab with Icon, Back and
 * Front children, fills the icon, starts a jingle and the level display, and runs the front and
 * back Spine animations together. Tapping the back animation, or pressing back while the front one
 * runs, speeds both to 100x. When the front animation completes, OnComplete plays a voice, shows
 * the status panel and return button, and loops the back animation. Play must be called after
 * OnOpen has wired the return button, and the callback given to Play runs from OnClose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Sound;
using Galvezo.Network.Rpc;
using Galvezo.Generic.Character;

namespace Galvezo.UI.Strengthening.Character
{
    public class LimitBreakDirection : Window
    {
        [SerializeField]
        private UnityEngine.UI.Button returnButton;
        [SerializeField]
        private GameObject statusRoot;
        [SerializeField]
        private LevelVariation levelVariation;
        IconImage icon;
        Galvezo.Utility.SpineUIController back;
        Galvezo.Utility.SpineUIController front;
        string characterId;
        uint jinglePlayId;
        Action onClose;
        public override void OnOpen()
        {
            base.OnOpen();
            returnButton.onClick.AddListener(CloseWindow);
            // Kept hidden until OnComplete, so the button cannot close the window while the
            // animation runs.
            returnButton.gameObject.SetActive(false);
        }
        public override void OnClose()
        {
            base.OnClose();
            if (onClose != null)
            {
                onClose();
            }
        }
        public override bool OnBackKey()
        {
            // Before Play has created the animation objects there is nothing to skip or close, but
            // the key is still reported as handled.
            if (front == null)
            {
                return true;
            }

            // Track 0 of the front skeleton drives the sequence: a press while it runs skips, and
            // a press after it completes closes.
            if (!front.Skeleton.AnimationState.GetCurrent(0).IsComplete)
            {
                OnSkip();
            }
            else
            {
                CloseWindow();
            }
            return true;

        }

        public void Play(GameObject prefab, Network.Rpc.Character character, int afterLimitBreakLevel, Action onClose)
        {
            characterId = character.MasterId;
            AddDirectionObject(prefab);
            icon.Set(SolteRex.IconType.Character, new SolteRex.IconID(character.Icon), true, false);
            jinglePlayId = Sound.SoundManager.Instance.PlaySystemSe("se_sys_powerup_genkai");
            levelVariation.SetupLimitBreak(character.GetLimitLevel(), afterLimitBreakLevel);
            statusRoot.SetActive(false);
            Play("spi_gentotsu_front", "spi_gentotsu_back");
            this.onClose = onClose;
        }

        private void AddDirectionObject(GameObject prefab)
        {
            GameObject go = Instantiate(prefab, transform);
            // As first sibling, the cutscene draws behind the window's existing children.
            go.transform.SetAsFirstSibling();
            // The prefab must have children named Icon, Back and Front, or Find returns null and
            // these lookups throw.
            icon = go.transform.Find("Icon").GetComponent<IconImage>();
            back = go.transform.Find("Back").GetComponent<Galvezo.Utility.SpineUIController>();
            front = go.transform.Find("Front").GetComponent<Galvezo.Utility.SpineUIController>();
        }

        private void Play (string frontAnimationName, string backAnimationName)
        {
            // Speeds are reset to normal because OnSkip may have left them at 100.
            front.Skeleton.timeScale = 1f;
            back.Skeleton.timeScale = 1f;
            front.Play(frontAnimationName, () =>
            {
                front.Skeleton.timeScale = 1f;
                back.Skeleton.timeScale = 1f;
                // The skip listener is removed so that tapping the looping back animation
                // afterwards no longer calls OnSkip.
                back.GetComponent<UnityEngine.UI.Button>().onClick.RemoveAllListeners();
                OnComplete();
            });
            back.Play(backAnimationName, null);
            back.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnSkip);
        }

        void OnSkip()
        {
            SoundManager.Instance.Stop(jinglePlayId);
            // At 100x the animations rush to their end, so front's completion callback still fires
            // and OnComplete runs as on a normal finish.
            back.Skeleton.timeScale = 100f;
            front.Skeleton.timeScale = 100f;
        }

        void OnComplete()
        {
            CharacterVoicePlayer.PlayCharacterCommonVoiceWithMasterId(characterId, CharacterVoicePlayer.CommonCharacterVoiceCategory.PowerUpLimitBreak);
            statusRoot.SetActive(true);
            returnButton.gameObject.SetActive(true);
            // The icon stops following the Spine slot color once the sequence is over.
            icon.GetComponent<SpineSlotColorFollower>().enabled = false;
            back.Loop = true;
            back.Play("spi_gentotsu_back_loop", null);
        }
    }
}

/*
 * Shows one skit speech balloon. Setup picks one of three serialized styles, hides the next and
 * speaker icons, shows the name plate only when a character name is given, and plays a 0.2-second
 * pop-in that scales the balloon up while its bottom padding slides back to normal. UpdateText
 * replaces the body text, and the remaining public methods toggle the icons or wire the speaker
 * tap.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Galvezo.UI.Skit
{
    /// <summary>
    /// One balloon style: background sprite and width, outer and text padding, text color, and
    /// where the next icon sits.
    /// </summary>
    [Serializable]
    public class BalloonSetting
    {
        public Sprite sprite;
        public float width;
        public RectOffset backgroundPadding;
        public RectOffset textPadding;
        public Color textColor;
        public Vector2 nextOffset;
    }

    /// <summary>
    /// スキットのテキストバルーン
    /// </summary>
    public class TextBalloon : MonoBehaviour
    {
        [SerializeField] BalloonSetting standard;
        [SerializeField] BalloonSetting emphasis;
        [SerializeField] BalloonSetting prompter;
        [SerializeField] GameObject talker;
        [SerializeField] SyncText characterName;
        [SerializeField]GameObject speakerIcon;
        [SerializeField] SyncText text;
        [SerializeField] GameObject nextIcon;

        /// <summary>
        /// Type 1 selects emphasis, 2 selects prompter, and any other value falls back to standard.
        /// </summary>
        public void Setup(int type, string character = null)
        {
            SwitchBalloon(type);
            ShowNextIcon(false);
            ShowSpeakerIcon(false);

            bool hasCharacter = !String.IsNullOrEmpty(character);
            talker.SetActive(hasCharacter);
            if (hasCharacter) characterName.text = character;

            RectTransform rect = GetComponent<RectTransform>();
            // The balloon starts at zero scale and grows to full size in 0.2 seconds.
            rect.localScale = Vector2.zero;

            //出現アニメーション
            LeanTween.scale(rect, Vector2.one, 0.2f).setEaseOutCubic();

            //下から飛び出てくるような感じのマジックナンバー?
            VerticalLayoutGroup layout = GetComponent<VerticalLayoutGroup>();
            // The original padding is saved so the tween can return to it.
            int prevBottomPadding = layout.padding.bottom;
            // Example: a height of 120 with a bottom padding of 20 starts the padding at -120 and
            // tweens it to 20 over 0.2 seconds; each step is truncated to an int.
            layout.padding.bottom = -(int)rect.sizeDelta.y;
            LeanTween.value(rect.gameObject, (float val) =>
            {
                layout.padding.bottom = (int)val;
            }, 0, prevBottomPadding, 0.2f).setEaseOutCubic();
        }

        public void UpdateText(string text)
        {
            this.text.text = text;
        }

        /// <summary>
        /// 吹き出しのタイプを変更
        /// </summary>
        private void SwitchBalloon(int type)
        {
            //N番目の子以外を非表示にする形にしないと、サイズ変更に弱くなる
            Image image = transform.GetChild(0).GetComponent<Image>();
            VerticalLayoutGroup layout = transform.GetChild(0).GetComponent<VerticalLayoutGroup>();

            BalloonSetting setting = standard;
            switch (type)
            {
                case 1:
                    setting = emphasis;
                    break;
                case 2:
                    setting = prompter;
                    break;
            }

            image.sprite = setting.sprite;
            image.rectTransform.sizeDelta = new Vector2(setting.width, image.rectTransform.sizeDelta.y);
            image.type = Image.Type.Sliced;
            // Text padding goes on the inner layout, while background padding goes on this
            // object's own layout.
            layout.padding = setting.textPadding;
            GetComponent<VerticalLayoutGroup>().padding = setting.backgroundPadding;
            ((RectTransform)nextIcon.transform).anchoredPosition = setting.nextOffset;
            text.color = setting.textColor;
        }

        /// <summary>
        /// コマを送るアイコンの表示設定
        /// </summary>
        public void ShowNextIcon(bool flag)
        {
            nextIcon.SetActive(flag);
        }

        /// <summary>
        /// 話者表示アイコンの表示設定
        /// </summary>
        public void ShowSpeakerIcon(bool flag)
        {
            speakerIcon.SetActive(flag);
        }

        /// <summary>
        /// 話者アイコンにタップ処理を登録
        /// </summary>
        public void SetTappedActionOnSpeaker(UnityEngine.Events.UnityAction call)
        {
            Button button = speakerIcon.GetComponent<Button>();
            // Earlier listeners are cleared, so a tap runs only the most recently set action.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(call);
        }
    }
}

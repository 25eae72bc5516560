/*
 * A footer window of toggle buttons that switches which window fills the Back layer. Awake records
 * the shown and collapsed positions of each button per group. It wires the home and character
 * toggles to swap the visible group and the other toggles to open windows, then fires the home
 * listener. Opening a window fades the BackFront layer out, closes all Back-layer windows, loads
 * that window's message set, waits briefly, adds the window and fades back in, with the back key
 * ignored in between. NowHome tracks whether the lobby is showing. Each change of it mutes or
 * unmutes non-system sound effects.
 */
namespace Galvezo.UI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Chat;
    using Galvezo.Models.Player;
    using Models;
    using Sound;
    using Utility;
    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;
    using Player = Galvezo.Models.Player.Player;

    /// <summary>
    /// フッターメニュー
    /// </summary>
    public class FooterMenu : Window
    {
        /// <summary>
        /// ホーム画面かどうか
        /// </summary>
        [NonSerialized, HideInInspector]
        public BoolReactiveProperty NowHome = new BoolReactiveProperty(true);

        /// <summary>
        /// ボタングループ
        /// </summary>
        public enum FooterButtonGroup
        {
            /// <summary>
            /// 通常
            /// </summary>
            Base,

            /// <summary>
            /// キャラクター
            /// </summary>
            Character,

            /// <summary>
            /// PvP
            /// </summary>
            PvP
        }

        [Header("base buttons")]
        [SerializeField]
        private Toggle homeButton = null;

        [SerializeField]
        private Toggle charaButton = null;
        [SerializeField]
        private Toggle questButton = null;

        [SerializeField]
        private Toggle gasyaButton = null;

        [SerializeField]
        private Toggle menuButton = null;

        [Header("character sub buttons")]
        [SerializeField]
        private Toggle organizationButton = null;

        [SerializeField]
        private Toggle trainingButton = null;
        [SerializeField]
        private Toggle sceneButton = null;
        [SerializeField]
        private Toggle pieceButton = null;

        /// <summary>
        /// For each group, every button graphic maps to a pair: Item1 is where it rests while its
        /// group is visible, and Item2 is the collapsed spot it shrinks into. The PvP group gets no
        /// entries, so switching to it only hides the other groups.
        /// </summary>
        private Dictionary<FooterButtonGroup, Dictionary<Graphic, System.Tuple<Vector2, Vector2>>> buttonGroups = new Dictionary<FooterButtonGroup, Dictionary<Graphic, System.Tuple<Vector2, Vector2>>>()
        {
            {FooterButtonGroup.Base, new Dictionary<Graphic, System.Tuple<Vector2, Vector2>>() },
            {FooterButtonGroup.Character, new Dictionary<Graphic, System.Tuple<Vector2, Vector2>>() },
            {FooterButtonGroup.PvP, new Dictionary<Graphic, System.Tuple<Vector2, Vector2>>() },
        };

        /// <summary>
        /// Message set names passed to Locator.LoadMessage before a window opens. Both
        /// strengthening windows share "Str". A window type not listed here loads no messages.
        /// </summary>
        private static readonly Dictionary<WindowType, string> uiMessageJsonName = new Dictionary<WindowType, string>()
        {
            { WindowType.Deck, "Team" },
            { WindowType.CharacterStrengthening, "Str" },
            { WindowType.SkillCardStrengtheing, "Str" },
            { WindowType.PieceManageWindow, "Piece" },
            { WindowType.QuestController, "QuestSelect" },
            { WindowType.GashaMainWindow, "Gasha" },
            { WindowType.Menu, "Menu" },
        };

        /// <summary>
        /// Dark gray used for both footer fades.
        /// </summary>
        private static readonly Color fadeColor = new Color(0.125f, 0.125f, 0.125f);

        private void Awake()
        {
            // チュートリアルでは表示しないヘッダーメニューを生成
            if (!Player.Instance.IsTutorial)
            {
                // The header is skipped during the tutorial. AddHeaderMenuForFinishTutorial adds
                // it later.
                Controller.Instance.AddWindow<HeaderMenu>(WindowType.HeaderMenu, Layer.Back, CreateType.DontDestroyInScene);
            }

            // Every button in both groups collapses onto the home button's anchored position.
            var charaPoss = homeButton.targetGraphic.rectTransform.anchoredPosition;
            var baseItems = buttonGroups[FooterButtonGroup.Base];
            baseItems.Add(charaButton.targetGraphic, new System.Tuple<Vector2, Vector2>(charaButton.targetGraphic.rectTransform.anchoredPosition, charaPoss));
            baseItems.Add(questButton.targetGraphic, new System.Tuple<Vector2, Vector2>(questButton.targetGraphic.rectTransform.anchoredPosition, charaPoss));
            baseItems.Add(gasyaButton.targetGraphic, new System.Tuple<Vector2, Vector2>(gasyaButton.targetGraphic.rectTransform.anchoredPosition, charaPoss));
            baseItems.Add(menuButton.targetGraphic, new System.Tuple<Vector2, Vector2>(menuButton.targetGraphic.rectTransform.anchoredPosition, charaPoss));

            var charaItems = buttonGroups[FooterButtonGroup.Character];
            // The character sub-buttons line up to the right of home: the first sits 130 units
            // away, then each next one 122 further. With home at x = 0, they sit at 130, 252, 374
            // and 496.
            var space = 122;
            charaItems.Add(organizationButton.targetGraphic, new System.Tuple<Vector2, Vector2>(charaPoss + Vector2.right * 130, charaPoss));
            charaItems.Add(trainingButton.targetGraphic, new System.Tuple<Vector2, Vector2>(charaPoss + Vector2.right * 130 + Vector2.right * space, charaPoss));
            charaItems.Add(sceneButton.targetGraphic, new System.Tuple<Vector2, Vector2>(charaPoss + Vector2.right * 130 + Vector2.right * space * 2, charaPoss));
            charaItems.Add(pieceButton.targetGraphic, new System.Tuple<Vector2, Vector2>(charaPoss + Vector2.right * 130 + Vector2.right * space * 3, charaPoss));

            // The home toggle both shows the base group and runs the open path with Unknown, which
            // means the lobby with no footer window.
            homeButton.onValueChanged.AddListener((f) =>
            {
                ChangeFooterButtonGroup(f, FooterButtonGroup.Base);
                Open(f, WindowType.Unknown);
            });
            // The character toggle only swaps the button group; a sub-button must still be chosen
            // to open a window.
            charaButton.onValueChanged.AddListener((f) => ChangeFooterButtonGroup(f, FooterButtonGroup.Character));

            organizationButton.onValueChanged.AddListener((f) => Open(f, WindowType.Deck));
            trainingButton.onValueChanged.AddListener((f) => Open(f, WindowType.CharacterStrengthening));
            sceneButton.onValueChanged.AddListener((f) => Open(f, WindowType.SkillCardStrengtheing));
            pieceButton.onValueChanged.AddListener((f) => Open(f, WindowType.PieceManageWindow));
            questButton.onValueChanged.AddListener((f) => Open(f, WindowType.QuestController));
            gasyaButton.onValueChanged.AddListener((f) => Open(f, WindowType.GashaMainWindow));
            menuButton.onValueChanged.AddListener((f) => Open(f, WindowType.Menu));


            // Invoke calls the listeners without changing isOn, so the base group is animated into
            // place and the home path runs once at startup.
            homeButton.onValueChanged.Invoke(true);
            // Zipping NowHome with itself shifted by one pairs each value with the one after it,
            // so OnChangeState receives (previous, current).
            NowHome.Zip(NowHome.Skip(1), (x, y) => new System.Tuple<bool, bool>(x, y))
               .Subscribe(tuple => OnChangeState(tuple.Item1, tuple.Item2)).AddTo(gameObject);

            // ヘッダーメニューから次のシーン遷移に行こうとしているので、フッターメニューでも戻る処理をする
            Controller.Instance.OnBack += OnBack;
        }

        /// <summary>
        /// ウィンドウを閉じた時の処理
        /// </summary>
        public override void OnClose()
        {
            // Unsubscribing stops Controller from calling into a closed footer. Sound effects are
            // unmuted in case the footer closes while away from home.
            Controller.Instance.OnBack -= OnBack;
            SoundManager.Instance.SetMuteSeExceptSystemSE(false);

            base.OnClose();
        }

        /// <summary>
        /// バックボタンで遷移したタイミング
        /// </summary>
        /// <param name="key">遷移前のウィンドウ</param>
        private void OnBack(WindowType key)
        {
            // フッターから開くウィンドウから戻った時はHomeボタンが押された状態にする
            switch (key)
            {
                // Returning from any window the footer opens sets home on again. When that changes
                // the toggle, the home listener brings back the base group and the lobby.
                case WindowType.CharacterStrengthening:
                case WindowType.Deck:
                case WindowType.GashaMainWindow:
                case WindowType.Menu:
                case WindowType.PieceManageWindow:
                case WindowType.QuestController:
                case WindowType.SkillCardStrengtheing:
                    homeButton.isOn = true;
                    break;
            }
        }

        /// <summary>
        /// フッターボタンをクリックした時に開く
        /// </summary>
        private void Open(bool onClick, WindowType key)
        {
            // Toggle listeners also fire with false when a toggle turns off. Only the call for the
            // toggle turning on goes on.
            if (!onClick)
            {
                return;
            }

            NowHome.Value = key == WindowType.Unknown;

            // Outside the tutorial, the header counts as one Back-layer child. If only that
            // baseline is left and the target is home, there is nothing to close, so no fade runs.
            // For example, outside the tutorial with just the header, 1 == 1 returns early.
            var childCount = Controller.Instance.GetCanvasChildren(Layer.Back).Count();
            var childBase = Player.Instance.IsTutorial ? 0 : 1;
            if (childCount == childBase && NowHome.Value)
            {
                return;
            }

            FadeOut(() =>
            {
                // The order matters: the old windows are closed while the screen is covered, and
                // the new window is added only after its messages have loaded.
                Controller.Instance.CloseAll(Layer.Back);

                LoadMessage(key, () =>
                {
                    // The 0.2 s wait only happens when more than one Back child existed before
                    // closing; otherwise the timer fires at once.
                    Observable.Timer(TimeSpan.FromSeconds(childCount > 1 ? 0.2f : 0)).Subscribe(_ =>
                    {
                        if (key != WindowType.Unknown)
                        {
                            Open(key);
                            Controller.Instance.UpdateExpansionImage("UI");
                        }
                        else
                        {
                            Controller.Instance.UpdateExpansionImage("Lobby");
                        }

                        FadeIn();
                    }).AddTo(gameObject);
                });
            });
        }

        private void LoadMessage(WindowType windowType, Action onComplete)
        {
            // Unknown, meaning home, completes silently. Any other unlisted type logs a warning.
            // Both call onComplete immediately.
            if (!uiMessageJsonName.ContainsKey(windowType))
            {
                if (windowType != WindowType.Unknown)
                {
                    Debug.LogWarningFormat("Messageが定義されていません WindowType: {0}", windowType);
                }

                onComplete();
                return;
            }

            // onComplete runs for each value the load emits. The subscription is tied to this
            // object's lifetime.
            Singleton<Locator>.Instance.LoadMessage(uiMessageJsonName[windowType])
                .Subscribe(_ => onComplete()).AddTo(gameObject);
        }

        private void Open(WindowType key)
        {
            Controller.Instance.AddWindow(key, Layer.Back);
        }

        /// <summary>
        /// フェードイン
        /// </summary>
        private void FadeIn()
        {
            // The back key is only accepted again once this fade-in completes. Both footer fades
            // pass useEstimatedTime = true.
            Fader.Instance.FadeIn(0.2f, Layer.BackFront, fadeColor, FadeMask.Horizontal, () => UpdateIgnoreBackKey(false), true);

            SoundManager.Instance.PlaySystemSe("se_sys_enter_tab");
        }

        /// <summary>
        /// フェードアウト
        /// </summary>
        private void FadeOut(Action onComplete)
        {
            // The back key is ignored from the start of the fade-out until the matching fade-in
            // finishes.
            UpdateIgnoreBackKey(true);

            Fader.Instance.FadeOut(0.2f, Layer.BackFront, fadeColor, FadeMask.Horizontal, onComplete, true);
        }

        /// <summary>
        /// フッタメニューの画面遷移中の戻るを無視するように更新
        /// </summary>
        private void UpdateIgnoreBackKey(bool ignore)
        {
            // During the tutorial the back key stays ignored, whatever is passed.
            Controller.Instance.IgnoreBackKey = Player.Instance.IsTutorial || ignore;
        }

        /// <summary>
        /// ボタンの表示を更新
        /// </summary>
        private void ShowItem(Dictionary<Graphic, System.Tuple<Vector2, Vector2>> buttons, bool show)
        {
            // The home toggle and this group's raycasts are switched off for the 0.2 s animation.
            // At the end, home is re-enabled and only a shown group takes raycasts again. Each
            // group is animated by its own call.
            homeButton.enabled = false;
            foreach (var button in buttons.Keys)
            {
                button.raycastTarget = false;
            }

            // A shown group grows from 0.8 to full scale while moving out from the collapsed spot;
            // a hidden group does the reverse.
            var startScale = show ? Vector3.one * 0.8f : Vector3.one;
            var endScale = show ? Vector3.one : Vector3.one * 0.8f;

            LeanTween.value(gameObject, (float val) =>
            {
                foreach (var button in buttons)
                {
                    var startPos = show ? button.Value.Item2 : button.Value.Item1;
                    var endPos = show ? button.Value.Item1 : button.Value.Item2;
                    // Buttons already at their end position or scale are skipped. A group that is
                    // hidden again therefore stays put instead of jumping back to its shown spot.
                    if (button.Key.rectTransform.anchoredPosition != endPos)
                    {
                        button.Key.rectTransform.anchoredPosition = Vector2.Lerp(startPos, endPos, val);
                    }

                    if (button.Key.rectTransform.localScale != endScale)
                    {
                        button.Key.rectTransform.localScale = Vector3.Lerp(startScale, endScale, val);
                    }
                }
            }, 0f, 1f, 0.2f).setOnComplete(() =>
            {
                homeButton.enabled = true;
                foreach (var button in buttons.Keys)
                {
                    button.raycastTarget = show ? true : false;
                }
            });
        }

        private void OnChangeState(bool old, bool current)
        {
            // Two consecutive non-home states change nothing. Arriving home unmutes sound effects;
            // leaving home closes the chat log window and mutes every sound effect except system
            // ones.
            if (!old && !current)
            {
                return;
            }

            if (current)
            {
                SoundManager.Instance.SetMuteSeExceptSystemSE(false);
            }

            if (old)
            {
                ChatController.Instance.Window.Footer.CloseLogWindow();
                SoundManager.Instance.SetMuteSeExceptSystemSE(true);
            }
        }

        public void ChangeFooterButtonGroup(bool isOn, FooterButtonGroup group)
        {
            // This also fires when the toggle turns off; only turning on switches groups.
            if (!isOn)
            {
                // changedがfalseのタイミングはスルー
                return;
            }

            // Every group animates on each switch: the chosen one is shown and all others are
            // hidden.
            foreach (var group_items in buttonGroups)
            {
                ShowItem(group_items.Value, group_items.Key == group);
            }

            if (group == FooterButtonGroup.PvP)
            {
                // Selecting PvP turns home off, and since the PvP group is empty, no footer
                // buttons stay visible.
                homeButton.isOn = false;
            }
        }

        public void SelectHomeButton()
        {
            homeButton.isOn = true;
        }

        /// <summary>
        /// クエスト画面を開く
        /// </summary>
        public void OpenQuestSelectWindow()
        {
            questButton.isOn = true;
        }

        /// <summary>
        /// キャラ育成画面を開く
        /// </summary>
        public void OpenCharacterStrengtheningWindow()
        {
            // The character toggle goes first so the sub-button group is shown; turning on the
            // training toggle then opens the window.
            charaButton.isOn = true;
            trainingButton.isOn = true;
        }

        /// <summary>
        /// かけら画面を開く
        /// </summary>
        public void OpenCharacterPieceWindow()
        {
            charaButton.isOn = true;
            pieceButton.isOn = true;
        }

        /// <summary>
        /// スキル画面を開く
        /// </summary>
        public void OpenSkillCardStrengtheingWindow()
        {
            charaButton.isOn = true;
            sceneButton.isOn = true;
        }

        /// <summary>
        /// ギルド画面を開く
        /// </summary>
        public void OpenGuildWindow()
        {
        }

        /// <summary>
        /// チュートリアル終了後にヘッダーメニューを生成する
        /// </summary>
        public void AddHeaderMenuForFinishTutorial()
        {
            // If a HeaderMenu is already among the Back-layer children, nothing is added, so
            // repeated calls create only one header.
            if (Controller.Instance.GetCanvasChildren(Layer.Back).Any(i => i is HeaderMenu))
            {
                return;
            }

            Controller.Instance.AddWindow<HeaderMenu>(WindowType.HeaderMenu, Layer.Back, CreateType.DontDestroyInScene);
        }
    }
}

/*
 * Drives the on-screen side of a skit by subscribing to the SkitSubjects execution streams when
 * the window opens. Each command (text, voice, fade, choice, log clear, movie, name entry) becomes
 * a balloon, a tween, a dialog or movie playback. Every handler reads the shared SkitDirector set
 * by RegisterDirector to check skipping and click blocking and to advance, so that director must
 * be registered before commands arrive. New balloons are inserted as the first child of the scroll
 * content, so child 0 is the newest one. All subscriptions go into one CompositeDisposable, which
 * OnClose disposes together with any open skip dialog and movie.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Galvezo.Skit;
using Galvezo.Skit.Component;
using UnityEngine.Events;
using UnityEngine.Networking;
using Galvezo.UI.Dialog;
using System;
using Galvezo.Sound;
using Galvezo.Utility.Extension;
using SolteRex;

namespace Galvezo.UI.Skit
{
    public class SkitMainWindow : Window
    {
        [SerializeField]
        SpriteController spriteController;
        [SerializeField]
        ScrollRect scrollRect;
        [SerializeField]
        FadeImage upperFadeImage;
        [SerializeField]
        FadeImage screenFadeImage;
        [SerializeField]
        ChoiceContent choice;
        [SerializeField]
        Button skipButton;
        [SerializeField]
        TextBalloon balloonPrefab;
        [SerializeField]
        MovieDirector moviePrefab;

        /// <summary>
        /// When true, a skip happens without confirmation and the movie skip button is not wired.
        /// Name entry is ignored, and a failed movie load ends the movie instead of offering a
        /// retry.
        /// </summary>
        public bool InSkitPlayer { get; set; } = false;

        SkitDirector skitDirector;

        Window skipDialog;

        /// <summary>
        /// Created fresh in InitializeProcess on each open and disposed in OnClose, which stops
        /// handling of further skit commands.
        /// </summary>
        CompositeDisposable disposable;

        MovieDirector movieDirector;

        public override void OnOpen()
        {
            InitializeProcess();
        }

        public override void OnClose()
        {
            if (skipDialog != null)
            {
                skipDialog.CloseWindow();
            }
            if (movieDirector != null)
            {
                Destroy(movieDirector.gameObject);
            }
            disposable.Dispose();
            base.OnClose();
        }

        public override bool OnBackKey()
        {
            // The back key goes through the same skip flow as the skip button.
            ShowSkipDialog();
            return true;
        }

        public void RegisterDirector(SkitDirector director)
        {
            skitDirector = director;
            spriteController.SkitId = director.SkitId.ToString();
        }

        public void ShowSkipDialog()
        {
            // Inside the skit player the skip request goes straight to the director, with
            // choice.Skip passed along. Otherwise a yes/no dialog asks first, and only a yes
            // answer reaches SkipProcess.
            if (InSkitPlayer) skitDirector.SkipProcess(choice.Skip);
            else
            {
                // Kept so that OnClose can close the dialog if it is still showing.
                skipDialog = Controller.Instance.ShowYesNoDialog( CurrentLayer , new MessageId("Msg_Common_3110"), answer =>
                    {
                        if (!answer)
                        {
                            return;
                        }

                        skitDirector.SkipProcess(choice.Skip);
                    });
            }
        }

        public void PopText(PopText popText)
        {
            var balloon = Instantiate(balloonPrefab, scrollRect.content);
            // Putting the balloon first makes it child 0, which ShowSpeakerIconOnTopText and
            // DisableToNextIcon read as the newest balloon.
            balloon.transform.SetAsFirstSibling();

            // AddTo ties the binding to the balloon's GameObject, so it ends when ClearLog
            // destroys the balloon. The text is then reset to empty so the character feed starts
            // from a blank balloon.
            popText.Text.Subscribe(balloon.UpdateText).AddTo(balloon.gameObject);
            popText.Text.Value = string.Empty;

            popText.OnFinishCharacterFeed = () =>
            {
                if (balloon != null)
                {
                    // The next icon shows only when clicks are allowed and no unplayed text
                    // remains. The null check covers a balloon that was destroyed before the feed
                    // finished.
                    balloon.ShowNextIcon(!skitDirector.IgnoreClick && !skitDirector.ExistUnplayedText());
                }
            };
            balloon.Setup((int)popText.Balloon, popText.Talker);

            // Slides the content back to local Y 0 over 0.2 seconds so the newest balloon at the
            // top is in view.
            LeanTween.moveLocalY(scrollRect.content.gameObject, 0, 0.2f).setEaseOutQuint();

            // The message sound is skipped while skipping, so fast-forwarded text plays no sound.
            if (!skitDirector.IsSkipping)
            {
                SoundManager.Instance.PlaySystemSe("se_skit_message_skip");
            }
        }

        private void InitializeProcess()
        {
            var subjects = SkitSubjects.Instance;
            disposable = new CompositeDisposable();

            skipButton.OnClickAsObservable().Subscribe(_ => ShowSkipDialog()).AddTo(disposable);

            subjects
            .Execution<PopText>()
                .Subscribe(x => PopText(x))
                .AddTo(disposable);

            GetStreamForPlayingVoice(subjects).Subscribe(ShowSpeakerIconOnTopText)
                .AddTo(disposable);

            subjects
                .Execution<FadeEffect>()
                .Subscribe(Fade)
                .AddTo(disposable);

            subjects
                .Execution<PopChoice>()
                .Subscribe(ShowChoicePopup)
                .AddTo(disposable);

            subjects
                .Execution<ClearLog>()
                .Subscribe(_ => ClearLog())
                .AddTo(disposable);

            subjects
                .Execution<PlayMovie>()
                .Subscribe(PlayMovie)
                .AddTo(disposable);

            subjects
                .Execution<EnterName>()
                .Subscribe(_ => ShowInputNameDialog())
                .AddTo(disposable);
        }

        /// <summary>
        /// CombineLatest re-emits whenever either a voice or a text arrives, pairing it with the
        /// latest value of the other stream. The Where filter keeps only pairs that the director
        /// says share the current composite, which drops stale pairings such as a new text matched
        /// with an earlier voice. The voice name is then emitted.
        /// </summary>
        IObservable<string> GetStreamForPlayingVoice(SkitSubjects subjects)
        {
            var voice = subjects.Execution<PlayVoice>();
            var popText = subjects.Execution< PopText>();

            return Observable.CombineLatest(voice, popText, (x, y) => new
            {
                Item1 = x,
                Item2 = y
            })
            .Where(t => skitDirector.AreSharedCurrentComposite(t.Item1, t.Item2))
            .Select(t => t.Item1.Name);
        }

        void ShowSpeakerIconOnTopText(string voiceName)
        {
            var top = scrollRect.content.GetChild(0);

            var balloon = top.GetComponent<TextBalloon>();

            balloon.ShowSpeakerIcon(true);
            balloon.SetTappedActionOnSpeaker(() =>
           {
               SoundManager.Instance.PlaySkitVoice(voiceName);
           });
        }

        void Fade(FadeEffect effect)
        {
            //開始、終了の値
            var start = effect.GetStartEnd().Key;
            var end = effect.GetStartEnd().Value;

            FadeImage targetImage = null;

            // Only UpperArea and ScreenAll map to an image; any other type logs an error and
            // returns without fading.
            switch (effect.Type)
            {
                case FadeEffect.FadeType.UpperArea:
                    targetImage = upperFadeImage;
                    break;
                case FadeEffect.FadeType.ScreenAll:
                    targetImage = screenFadeImage;
                    break;
            }

            if (targetImage == null)
            {
                Debug.LogError("参照しようとしてるFadeImageが存在しません。");

                return;
            }

            // Cancels a running fade on the same image so two tweens don't both write Range.
            if (LeanTween.isTweening(targetImage.gameObject))
            {
                LeanTween.cancel(targetImage.gameObject);
            }

            // 色と境界線のテクスチャをセット
            targetImage.color = ColorExtensions.ToColorOrDefault(effect.HtmlString, Color.black);
            // The mask is told whether Range rises, so 0 to 1 passes true and 1 to 0 passes false.
            targetImage.UpdateMaskTexture(effect.FadeMask, start < end);

            // Animates Range from start to end over effect.Duration seconds.
            LeanTween.value(targetImage.gameObject, val =>
            {
                targetImage.Range = val;
            },
            start, end, effect.Duration);
        }

        void ShowChoicePopup(PopChoice popChoice)
        {
            // Logs the chosen label as a plain balloon (style 0, no talker) at the top of the
            // content.
            Action<bool> PopupBallon = (bool isA) =>
            {
                var balloon = Instantiate(balloonPrefab, scrollRect.content);
                balloon.transform.SetAsFirstSibling();

                balloon.Setup(0, null);

                balloon.UpdateText(isA ? popChoice.LabelA : popChoice.LabelB);
            };

            // While skipping, label A is logged and no choice is shown. The director is not
            // notified from this branch.
            if (skitDirector.IsSkipping)
            {
                PopupBallon(true);

                return;
            }
            choice.Setup(popChoice.LabelA, popChoice.LabelB, scrollRect.viewport, isA =>
            {
                // Picks the director callback that matches the chosen label.
                Action onChoiced = isA ? (Action)skitDirector.OnChoicedLabelA : skitDirector.OnChoicedLabelB;

                PopupBallon(isA);

                // 再生中にスキップされた可能性を考慮。
                if (skitDirector.IsSkipping)
                {
                    onChoiced();

                    return;
                }

                // Otherwise the director advances after 0.4 seconds. AddTo(gameObject) drops the
                // timer if this window is destroyed first.
                Observable.Timer(TimeSpan.FromSeconds(0.4f)).Subscribe(_ =>
                {
                    onChoiced();
                }).AddTo(gameObject);

            });
        }

        //一番新しいバルーンのアイコンの非表示
        public void DisableToNextIcon()
        {
            // With no balloons there is no icon to hide.
            if (scrollRect.content.childCount == 0)
            {
                return;
            }
            var top = scrollRect.content.GetChild(0);
            var balloon = top.GetComponent<TextBalloon>();
            balloon.ShowNextIcon(false);
        }

        private void ClearLog()
        {
            // Unity's Destroy takes effect at the end of the frame, so the children can be
            // enumerated while they are being destroyed.
            foreach (Transform tran in scrollRect.content)
            {
                Destroy(tran.gameObject);
            }
        }

        private void PlayMovie(PlayMovie playMovie)
        {
            // The movie is created beside this window under the same parent, and OnClose destroys
            // it.
            movieDirector = Instantiate(moviePrefab, transform.parent);

            // BGM is muted and the voice and SE categories are stopped; on finish only the BGM
            // mute is undone.
            SoundManager.Instance.Volume.BgmMute = true;
            SoundManager.Instance.Stop(PlayerCategory.Voice);
            SoundManager.Instance.Stop(PlayerCategory.GameSe);
            SoundManager.Instance.Stop(PlayerCategory.SystemSe);
            SoundManager.Instance.Stop(PlayerCategory.SkitVoice);

            // スキップボタン
            if (!InSkitPlayer)
            {
                // Outside the skit player, the skip button asks for confirmation and passes the
                // answer, yes or no, to Skip.
                movieDirector.OnSkipButtonPressed += () =>
                {
                    Controller.Instance.ShowYesNoDialog(Layer.Front, new MessageId("Msg_Common_3110"), value =>
                               {
                                   movieDirector.Skip(value);
                               });
                };
            }

            // Blocks click advancing during the movie. OnPlayFinished clears the block before
            // PlayNextComposite resumes the skit.
            skitDirector.IgnoreClick = true;

            // 動画の再生が終わったら非表示に
            movieDirector.OnPlayFinished += () =>
            {
                movieDirector.gameObject.SetActive(false);

                SoundManager.Instance.Volume.BgmMute = false;

                skitDirector.IgnoreClick = false;

                skitDirector.PlayNextComposite();
            };

            // ムービー再生
            MovieBindOnPlay(playMovie.FileName);
        }

        private void ShowInputNameDialog()
        {
            // Returns without calling PlayNextComposite, so this command only advances the skit in
            // the tutorial and outside the skit player.
            if (InSkitPlayer || !skitDirector.InTutorial)
            {
                return;
            }

            NameInputDialog dialog = Controller.Instance.AddWindow<NameInputDialog>(WindowType.DialogNameInput, Layer.Front, false);
            dialog.SetUp((string result) =>
            {
                // Stores the entered name before resuming so the following composites can read it.
                skitDirector.EnteredPlayerName = result;
                skitDirector.PlayNextComposite();
            });
        }

        private void MovieBindOnPlay(string playMovieFileName)
        {
            // In the skit player the callback ends the movie through OnPlayEnd. Otherwise an error
            // dialog offers a retry, which calls this method again with the same file with no
            // limit on attempts, or a return to the title scene.
            movieDirector.BindOnPlay(playMovieFileName, InSkitPlayer, () =>
           {
               if (InSkitPlayer)
               {
                   movieDirector.OnPlayEnd();
                   return;
               }
               Controller.Instance.ShowYesNoErrorDialog("読み込みに失敗しました。\n電波状況を確認してください。\n改善しない場合、時間をおいてから再度お試しください。", "リトライ", "タイトルへ", (answer) =>
               {
                   if (answer)
                   {
                       MovieBindOnPlay(playMovieFileName);
                   }
                   else
                   {
                       SceneController.LoadTitleScene();
                   }
               });
           });
        }
    }
}

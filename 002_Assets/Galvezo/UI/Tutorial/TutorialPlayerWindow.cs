/*
 * Plays a tutorial made of a list of entries, one after another, inside a lobby skit window that
 * it creates once and parents under itself. Each entry plays its skit, then walks through its tap
 * guides, then waits a set time. The steps are chained through completion callbacks, with an index
 * passed along so each step starts the next. A tap guide lays a clone of the real target button
 * over a guide overlay, hides the real button, and turns a tap on the clone into a press of the
 * real one. Check points are registered after each entry and after the whole tutorial, and the
 * window then closes itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Models.Tutorial;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.UI.Tutorial
{
    public class TutorialPlayerWindow : Window
    {
        /// <summary>
        /// Created lazily by the first ShowPlayData call and reused for every later entry and
        /// guide. It stays null until then, which is why Play's completion checks it before calling
        /// OnComplete.
        /// </summary>
        Skit.Lobby.LobbySkit lobbySkitWindow;

        /// <summary>
        /// Completion order: the tutorial-level check point is registered after every entry's own
        /// check point, then the skit window is told, then the caller, and only then does this
        /// window close.
        /// </summary>
        public void Play(TutorialData playData, Action onComplete)
        {
            ToNextPlayData(playData, 0, () =>
            {
                // 再生し終わったら記録する
                if (playData.recordCheckPoint != null)
                {
                    TutorialSettingHoler.RegisterCheckPoint(playData.recordCheckPoint.Value);
                }

                if (lobbySkitWindow)
                {
                    lobbySkitWindow.OnComplete();
                }
                onComplete();
                CloseWindow();
            });
        }

        // 次のデータの再生を実行する
        void ToNextPlayData(TutorialData playTutorialData, int currentPlayIndex, Action onComplete)
        {
            // Ends the chain. With three entries the calls run for indices 0, 1 and 2, and index 3
            // lands here. An empty list completes at once, inside the same call.
            if (currentPlayIndex >= playTutorialData.playDataList.Count)
            {
                onComplete();
            }
            else
            {
                // 暗転中またはフェードアウト中は処理を待つ
                Observable.EveryUpdate()
                    .Where(_ => !Darken.Instance.IsActive() && !Fader.Instance.InFadeOutOrBlack)
                    .First()
                    .Subscribe(_ =>
                    {
                        // First() in the chain above makes the wait one-shot, so each entry starts
                        // exactly once, on the first frame with neither darkening nor fade-out
                        // active. AddTo ties the subscription to this window so nothing runs after
                        // it is destroyed.
                        ShowPlayData(playTutorialData.playDataList[currentPlayIndex], () =>
                        {
                            // 再生し終わったら記録する
                            if (playTutorialData.playDataList[currentPlayIndex].recordCheckPoint != null)
                            {
                                TutorialSettingHoler.RegisterCheckPoint(playTutorialData.playDataList[currentPlayIndex].recordCheckPoint.Value);
                            }

                            // Recursing from inside the callback is what advances the tutorial;
                            // the same onComplete is handed down unchanged until the index runs
                            // past the list.
                            ToNextPlayData(playTutorialData, currentPlayIndex + 1, onComplete);
                        });
                    }).AddTo(gameObject);
            }
        }

        void ShowPlayData(TutorialPlayData playData, Action onComplete)
        {
            // ラボーイが表示されていなかったら生成する
            if (lobbySkitWindow == null)
            {
                // Added on the FrontBack layer and then reparented with worldPositionStays false,
                // so it keeps its local layout relative to this window.
                lobbySkitWindow = Controller.Instance.AddWindow<Skit.Lobby.LobbySkit>(WindowType.LobbySkit, Layer.FrontBack, false);
                lobbySkitWindow.transform.SetParent(transform, false);
            }

            // ラボーイのスキットの再生を指示
            lobbySkitWindow.Play(playData.skitId, () =>
            {
                // Guides start only after the skit reports it has finished. With no guides, the
                // end wait starts immediately.
                ToNextShowTapGuide(playData.guideDataList, 0, () =>
                {
                    // endWaitSecond is a pause after the last guide, before the next entry starts;
                    // a value of zero still goes through the timer.
                    Observable.Timer(TimeSpan.FromSeconds(playData.endWaitSecond))
                        .Subscribe(_ =>
                        {
                            onComplete();
                        }).AddTo(gameObject);
                });
            });
        }

        void ToNextShowTapGuide(List<TutorialGuideData> guideDataList, int currentShowIndex, Action onComplete)
        {
            // Same index-passing chain as ToNextPlayData: each guide is shown only after the tap
            // on the previous one completes it.
            if (currentShowIndex >= guideDataList.Count)
            {
                onComplete();
            }
            else
            {
                ShowTapGuide(guideDataList[currentShowIndex], () =>
                {
                    ToNextShowTapGuide(guideDataList, currentShowIndex + 1, onComplete);
                });
            }
        }

        void ShowTapGuide(TutorialGuideData guideData, Action onComplete)
        {
            // The guide is built only after startWaitSecond. The timer is tied to this window, so
            // destroying the window before then means the guide is never built.
            Observable.Timer(TimeSpan.FromSeconds(guideData.startWaitSecond))
                .Subscribe(_ =>
                {
                    GameObject prefab = TutorialResourceHolder.GetOrDefaultPrefab(guideData.guidePlatePrefabName);
                    // SetAsFirstSibling places the overlay before this window's earlier children
                    // in sibling order, such as the skit window and earlier overlays, so they draw
                    // over it.
                    GameObject generatedObject = Instantiate(prefab, transform, false);
                    generatedObject.transform.SetAsFirstSibling();

                    // First throws InvalidOperationException if no window of the target type is on
                    // that layer, and Find returns null if the object name or path does not match.
                    // Guide data must therefore name an open window and an existing child.
                    var targetButtonParentWindow = Controller.Instance
                        .GetCanvasChildren(guideData.targetButtonParentWindowLayer)
                        .First(x => x.WindowType == guideData.targetButtonParentWindowType);

                    var targetButton = targetButtonParentWindow.transform.Find(guideData.targetButtonObjectName);
                    var targetButtonImage = targetButton.GetComponent<Image>();

                    // The clone is given the original's size and world position so it sits exactly
                    // over the real button. It becomes the overlay's first child so it draws
                    // beneath the overlay's own graphics.
                    var copyTargetButton = Instantiate(targetButton, generatedObject.transform, false);

                    var targetButtonRectTransform = targetButton.GetComponent<RectTransform>();
                    var copyTargetButtonRecTransform = copyTargetButton.GetComponent<RectTransform>();
                    copyTargetButtonRecTransform.sizeDelta = targetButtonRectTransform.sizeDelta;
                    copyTargetButtonRecTransform.position = targetButtonRectTransform.position;
                    copyTargetButton.transform.SetAsFirstSibling();

                    // 手、テキスト等のボタンを押させるのに必要のないゲームオブジェクトたちは、押させたいボタンのゲームオブジェクトに移動させる
                    var tapGuideObject = generatedObject.transform.GetChild(1);
                    // GetChild(1) is read after the clone has become child 0, so it picks the
                    // prefab's own first child; the prefab needs at least one child. Moving it
                    // with worldPositionStays false places the hand and text relative to the
                    // cloned button.
                    tapGuideObject.SetParent(copyTargetButton.transform, false);

                    // 画面をタップしても、何してもボタンを押したことにするアクション
                    Action completeProcess = () =>
                    {
                        // Buttonが存在したら、Buttonを発火させる
                        var button = targetButton.GetComponent<Button>();
                        if (button)
                        {
                            // The real button's listeners run here, not the clone's, so the
                            // tutorial triggers the screen's actual behaviour.
                            button.onClick.Invoke();
                        }

                        // SpriteSwapToggleが存在したら、ボタンを発火させる
                        var toggle = targetButton.GetComponent<SpriteSwapToggle>();
                        // A target that has both a Button and a SpriteSwapToggle gets both
                        // actions.
                        if (toggle)
                        {
                            toggle.isOn = true;
                        }

                        // チュートリアル再生の完了を呼び出す
                        onComplete();
                        // チュートリアルのガイドを消す
                        generatedObject.GetComponent<TutorialGuide>().Disappear();
                        // ボタン以外のところを押しても次のステップに進まないようにブロックしていた、ボタンを押せるようにブロックを解除する
                        lobbySkitWindow.TapFiled.image.raycastTarget = true;

                        // ボタンを見えるようにする
                        if (targetButtonImage)
                        {
                            // Only alpha is restored, to 1; the colour channels keep their current
                            // values.
                            targetButtonImage.color = new Color(targetButtonImage.color.r, targetButtonImage.color.g, targetButtonImage.color.b, 1f);
                        }
                    };

                    // ボタンを押させるように見せていたオブジェクトを、本物のボタンかのようにボタンの機能を持たせる
                    {
                        // Buttonの場合
                        var button = copyTargetButton.GetComponent<Button>();
                        if (button)
                        {
                            // onClickに登録されている本物の処理を削除した上で、チュートリアル用に作ったボタンの有効化処理を登録する
                            button.onClick.RemoveAllListeners();
                            // Clearing the clone's listeners after the first tap makes
                            // completeProcess run once, so a second tap on the fading guide cannot
                            // advance the tutorial again.
                            button.onClick.AddListener(() =>
                            {
                                // ボタンを押したときの処理を実行する
                                completeProcess();
                                // チュートリアル用に作ったボタンの有効化処理を削除し、元あったボタンの有効化処理が登録された状態にする
                                button.onClick.RemoveAllListeners();
                            });
                        }

                        // SpriteSwapToggleの場合
                        var toggle = copyTargetButton.GetComponent<SpriteSwapToggle>();
                        if (toggle)
                        {
                            // onValueChangedに登録されている本物の処理を削除した上で、チュートリアル用に作ったボタンの有効化処理を登録する
                            toggle.onValueChanged.RemoveAllListeners();
                            toggle.onValueChanged.AddListener((isOn) =>
                            {
                                // Only a change to on counts; turning the cloned toggle off is
                                // ignored and the guide stays up.
                                if (isOn)
                                {
                                    // ボタンを押したときの処理を実行する
                                    completeProcess();
                                    // チュートリアル用に作ったボタンの有効化処理を削除し、元あったボタンの有効化処理が登録された状態にする
                                    toggle.onValueChanged.RemoveAllListeners();
                                }
                            });
                        }
                    }

                    // Set after the clone's listeners are wired and reset inside completeProcess,
                    // so the skit's tap field stops catching taps for exactly as long as this
                    // guide is up.
                    lobbySkitWindow.TapFiled.image.raycastTarget = false;
                    // ボタンを見えなくする (見られて困る場合に使用)
                    if (targetButtonImage)
                    {
                        // Alpha 0 hides the real button while its clone is shown but leaves it in
                        // place, so completeProcess can still press it.
                        targetButtonImage.color = new Color(targetButtonImage.color.r, targetButtonImage.color.g, targetButtonImage.color.b, 0);
                    }
                }).AddTo(gameObject);
        }

        /// <summary>
        /// Re-applied every frame, so windows or guides added under the same parent later cannot
        /// stay after this one in sibling order.
        /// </summary>
        void LateUpdate()
        {
            // 常に最下層になるようにする
            transform.SetAsLastSibling();
        }
    }
}

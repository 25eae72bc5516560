/*
 * Drives the end-of-quest presentation: it waits for the server's notice that the quest result has
 * been calculated, fetches that result, and then shows an optional MVP victory sequence followed
 * by the result window. The constructor hooks the receiver's calculation-complete event, which
 * flips completeToCalcurateResult once. ShowQuestResult fades the screen out and waits on that
 * flag before requesting the result. Handlers for stamps, nice reactions and logouts are attached
 * only after the result window exists. Dispose tears down subscriptions, windows, receiver
 * handlers and the sound-effect mute together.
 */
using System;
using System.Linq;
using Galvezo.Api;
using Galvezo.Chat;
using Galvezo.Network.ActionServer;
using Galvezo.Network.Rpc;
using Galvezo.Sound;
using Galvezo.Tutorial;
using Galvezo.UI;
using Galvezo.UI.Result;
using Galvezo.Utility;
using SolteRex;
using SolteRex.Action;
using UniRx;
using UnityEngine;

namespace Galvezo.Scene.Action
{
    public class ResultController : IDisposable
    {
        /// <summary>
        /// Holds the wait-for-calculation subscription and the chat stamp unhook action; it is set
        /// to null once disposed, and RegistEvent checks for that null to refuse late registration.
        /// </summary>
        CompositeDisposable disposable = new CompositeDisposable();

        IReceiver Receiver;

        readonly System.Action<QuestID, int?> onLogout;

        /// <summary>
        /// Becomes true once, when the calculation-complete notice arrives; ShowQuestResult may
        /// subscribe before or after that, because a reactive property hands its current value to
        /// each new subscriber.
        /// </summary>
        BoolReactiveProperty completeToCalcurateResult;

        VictoryDirectionWindow victoryDirection;

        ResultWindow resultWindow;

        public ResultController(IReceiver receiver, System.Action<QuestID, int?> logoutCallback)
        {
            Receiver = receiver;
            completeToCalcurateResult = new BoolReactiveProperty(false);
            // Hooked at construction, so a notice that arrives before ShowQuestResult runs is
            // still recorded in the flag.
            Receiver.OnRecvCompleteToCalculateQuestResult += OnRecvCompleteToCalculateQuestResult;
            onLogout = logoutCallback;
        }

        public void Dispose()
        {
            if (disposable != null && !disposable.IsDisposed)
            {
                // Disposing here also runs the Disposable.Create action from RegistEvent, which
                // removes the chat stamp handler, and cancels a wait for the result calculation
                // that is still pending.
                disposable.Dispose();
                disposable = null;
            }

            if (victoryDirection != null)
            {
                victoryDirection.CloseWindow();
                victoryDirection = null;
            }

            if (resultWindow != null)
            {
                resultWindow.CloseWindow();
                resultWindow = null;
            }

            UnRegistEvent();

            // Undoes the mute applied when the result was shown, so sound effects return for
            // whatever follows.
            SoundManager.Instance.SetMuteSeExceptSystemSE(false);
        }

        /// <summary>
        /// Must run after resultWindow is assigned, because the chat stamp handler is bound to that
        /// window instance.
        /// </summary>
        void RegistEvent()
        {
            // A null set means the controller was already disposed, so nothing is attached that
            // could outlive it.
            if (disposable == null)
            {
                return;
            }

            ChatController.Instance.onRecvStamp += resultWindow.ShowStamp;
            disposable.Add(Disposable.Create(() =>
            {
                ChatController.Instance.onRecvStamp -= resultWindow.ShowStamp;
            }));

            if (Receiver == null)
            {
                return;
            }

            Receiver.OnRecvSyncEmojiStamp += OnRecvNice;
            Receiver.OnRecvLogoutCharacter += OnRecvLogoutCharacter;
        }

        void UnRegistEvent()
        {
            if (Receiver == null)
            {
                return;
            }

            Receiver.OnRecvSyncEmojiStamp -= OnRecvNice;
            Receiver.OnRecvLogoutCharacter -= OnRecvLogoutCharacter;
        }

        void OnRecvCompleteToCalculateQuestResult(CompleteToCalculateQuestResult a)
        {
            // Unhooked at once, so the flag is set from the first notice only.
            Receiver.OnRecvCompleteToCalculateQuestResult -= OnRecvCompleteToCalculateQuestResult;
            completeToCalcurateResult.Value = true;
        }

        public void ShowQuestResult(bool cleared, QuestMasterSetting setting, TimeSpan clearTime
            , PlayerID mvpPlayer, PlayerCharacter myCharacter, PlayerCharacter[] otherCharacters, System.Action onStageClean)
        {
            Fader.Instance.FadeOut(0.3f, FadeMask.Horizontal, () =>
            {
                // The Where filter skips the initial false; if the flag is already true, the
                // subscription fires as soon as it is made.
                completeToCalcurateResult
                    .Where(x => x)
                    .Subscribe(_ =>
                    {
                        Session.Instance.SetErrorIgnore(true);
                        Requester.Send(new GetQuestResultRequest(), (GetQuestResultResponse res) =>
                        {
                            ShowQuestResult(cleared, setting, clearTime, mvpPlayer, myCharacter, otherCharacters, onStageClean, res);
                        });
                    })
                    .AddTo(disposable);
            }, false);
        }

        /// <summary>
        /// Runs once the result response arrives: it prepares the scene, then either shows the MVP
        /// victory sequence first or goes straight to the result window.
        /// </summary>
        void ShowQuestResult(bool cleared, QuestMasterSetting setting, TimeSpan clearTime
                , PlayerID mvpPlayer, PlayerCharacter myCharacter, PlayerCharacter[] otherCharacters, System.Action onStageClean, GetQuestResultResponse res)
        {
            SoundManager.Instance.SetMuteSeExceptSystemSE(true);

            Galvezo.UI.Controller.Instance.UpdateExpansionImage("UI");
            onStageClean();

            System.Action showResultAction = () =>
            {
                Galvezo.UI.Controller.Instance.SetActiveExpansionImage(true);
                ShowResult(cleared, setting, clearTime, myCharacter, otherCharacters, res);
            };

            // Example: a failed quest, or a cleared one with no MVP id, skips the victory sequence
            // entirely.
            if (!cleared || mvpPlayer == null || string.IsNullOrEmpty(mvpPlayer.Value))
            {
                showResultAction();
                return;
            }

            // The MVP may be the local player or any other character; if no character carries that
            // id, the result window is shown directly.
            PlayerCharacter mvpCharacter = myCharacter.PlayerID == mvpPlayer ? myCharacter : otherCharacters.FirstOrDefault(x => x.PlayerID == mvpPlayer);
            if (mvpCharacter == null)
            {
                showResultAction();
                return;
            }

            // Hidden for the victory sequence; showResultAction turns it back on before the result
            // window opens.
            Galvezo.UI.Controller.Instance.SetActiveExpansionImage(false);
            ShowVictoryDirection(Locator.Instance.Message.GetNameOrDefault(setting.questId.Value), clearTime, mvpCharacter, showResultAction);
        }

        public void ShowPvPResult()
        {

        }

        void ShowVictoryDirection(string questName, TimeSpan clearTime, PlayerCharacter mvpCharacter, System.Action onCompleted)
        {
            var characterMasterId = mvpCharacter.CharacterDeck.CurrentCharacter.MasterId;
            var appearance = Locator.Instance.Character.GetOrDefaultAppearance(characterMasterId);

            // Without a model or a victory motion there is nothing to play, so the callback runs
            // at once and the result window still appears.
            if (string.IsNullOrEmpty(appearance.model) || string.IsNullOrEmpty(appearance.victoryMotionId))
            {
                onCompleted();
                return;
            }

            // MVPの場合の勝利演出を再生する
            victoryDirection = Galvezo.UI.Controller.Instance.AddWindow<VictoryDirectionWindow>(WindowType.ResultVictoryDirection, Layer.FrontBack, false);
            victoryDirection.Play(mvpCharacter.PlayerName, questName, clearTime
                                , appearance.model, appearance.victoryMotionId, appearance.victoryEffectId
                                , mvpCharacter.CharacterDeck.CurrentCharacter.MasterId, onCompleted);
        }

        void ShowResult(bool cleard, QuestMasterSetting setting, TimeSpan clearTime
                        , PlayerCharacter myCharacter, PlayerCharacter[] otherCharacters, GetQuestResultResponse res)
        {
            resultWindow = Galvezo.UI.Controller.Instance.AddWindow<ResultWindow>(WindowType.Result, Layer.Back, false);
            // SendNice and onLogout are handed to the window as callbacks, so the window's actions
            // reach the network sender and the logout path through this controller.
            resultWindow.Setup(cleard, setting, myCharacter, otherCharacters, res.response, SendNice, onLogout);
            // Registration follows window creation because every handler it attaches forwards into
            // resultWindow.
            RegistEvent();

            // Reverses the fade-out begun in ShowQuestResult.
            Fader.Instance.FadeIn(0.3f, FadeMask.Horizontal);

            TutorialLauncher.PlayTutorial(Models.Tutorial.TutorialStartTiming.ShowBattleResult);
        }

        void SendNice(PlayerID playerId)
        {
            Session.Instance.Sender.SendEmojiStamp(new SolteRex.Action.EmojiStamp
            {
                playerID = playerId,
                emojiStamp = new IconID(string.Empty)
            });
        }

        /// <summary>
        /// Nice reactions and logouts from other players are forwarded to the result window; these
        /// handlers are attached only in RegistEvent, after the window exists.
        /// </summary>
        void OnRecvNice(SyncEmojiStamp param)
        {
            resultWindow.ShowNice(param.playerID);
        }

        void OnRecvLogoutCharacter(LogoutCharacter param)
        {
            resultWindow.LogoutCharacter(param.playerID);
        }
    }
}

/*
 * Runs the quest selection flow as a root window that stacks a category window, then episode,
 * chapter and quest list windows on its own layer, each added when the window below it reports a
 * selection. A shared counter tracks how many of these child windows are open, so the back action
 * either closes the top one or returns home. The last played quest is loaded from client save data
 * on open, updated on each departure and saved on close, and it is used to reopen the windows
 * leading back to that quest. Skit quests play in place and report completion to the server.
 * Afterwards the code either continues the tutorial or rebuilds the window stack and shows reward
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Api;
using Galvezo.Asset;
using Galvezo.Generic;
using Galvezo.Generic.Quest;
using Galvezo.Models.Player;
using Galvezo.Models.Tutorial;
using Galvezo.Network.Rpc;
using Galvezo.Scene;
using Galvezo.Skit;
using Galvezo.Sound;
using Galvezo.Tutorial;
using Galvezo.UI.QuestSelect.Chapter;
using Galvezo.UI.Skit;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;
using Component = UnityEngine.Component;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace Galvezo.UI.QuestSelect
{
    using Player = Galvezo.Models.Player.Player;
    public class QuestSelectRootWindow : Window
    {
        /// <summary>クエスト背景色(メイン)</summary>
        [SerializeField] private QuestSelectModel.BackgroundColor mainQuestColor;
        /// <summary>クエスト背景色(思い出)</summary>
        [SerializeField] private QuestSelectModel.BackgroundColor memoryQuestColor;
        /// <summary>クエスト背景色(イベント)</summary>
        [SerializeField] private QuestSelectModel.BackgroundColor eventQuestColor;

        /// <summary>
        /// Built in OnOpen from the last played data and the three serialized colors; the Open*
        /// methods take their list contents from it.
        /// </summary>
        private QuestSelectModel model;
        /// <summary>
        /// Teams returned by the server, used by the quest list and for the quest start voice on
        /// departure; stays null until the GetTeamsRequest response arrives.
        /// </summary>
        private List<ResponseTeam> teams;
        /// <summary>
        /// Wraps the saved last played quests; updated in OnSelectQuest and written back to client
        /// save data in OnClose.
        /// </summary>
        private LastPlayedIdHolder lastPlayedData;

        /// <summary>
        /// Number of child windows added through GetBackAction and not yet backed out of: one for
        /// the category window, plus one for each episode, chapter or quest window above it.
        /// </summary>
        private int instanceCount;

        public override void OnOpen()
        {
            base.OnOpen();
            // When nothing has been saved yet, an empty list is used so the holder and the model
            // still have data to work from.
            if (!ClientSaveData.GetData<LastPlayedQuests>(ClientSaveDataKey.LastPlayedQuests, out var last))
            {
                last = new LastPlayedQuests { quests = new List<LastPlayedQuest>() };
            }

            lastPlayedData = new LastPlayedIdHolder(last);
            // 各クエストの背景色を設定
            model = new QuestSelectModel(lastPlayedData, mainQuestColor, memoryQuestColor, eventQuestColor);
            // The category window is opened at once, before the teams request, so it always sits
            // at the bottom of the child stack.
            OpenCategoryWindow();
            Api.Requester.Send(new GetTeamsRequest(), (res) =>
            {
                this.teams = res.response.Teams;
                // The flag asks for the last played path to be restored. It is read only after the
                // teams arrive because the quest list needs them, and it is cleared afterwards so
                // a later open does not restore again unless the flag is set anew.
                SceneShared.Instance.TryGetValue(SceneSharedKey.OpenQuestSelect, out bool open);
                if (open)
                {
                    OpenInternal();
                }

                SceneShared.Instance.Set(SceneSharedKey.OpenQuestSelect, false);
            });
        }

        /// <summary>
        /// クエスト選択トップ画面を閉じる。
        /// </summary>
        public override void OnClose()
        {
            // Persists the last played quests so the next OnOpen can restore them.
            ClientSaveData.SetData(ClientSaveDataKey.LastPlayedQuests, this.lastPlayedData.Data);
            // ロビーのBGMに戻す
            if (SoundManager.Instance.isPlayingBgm)
            {
                // Switches to the lobby track only when some BGM is already playing.
                SoundManager.Instance.PlayBgm(Locator.Instance.General.LobbySetting.BgmName);
            }

            SkitLoader.Clear();
            base.OnClose();
        }

        /// <summary>
        /// Reports the back key as handled without acting on it here; the quest list window calls
        /// its own back action from its OnBackKey.
        /// </summary>
        public override bool OnBackKey()
        {
            return true;
        }

        /// <summary>
        /// Back action handed to every child window. It decrements the counter, and a count of zero
        /// or below means the category window itself is being backed out of, so the player returns
        /// home instead. Example: with category, chapter and quest windows open (count 3), one back
        /// closes the quest window and leaves count 2.
        /// </summary>
        private void OnBack()
        {
            instanceCount--;
            if (instanceCount <= 0)
            {
                Controller.Instance.ReturnHome();
            }
            else
            {
                Controller.Instance.CloseWindow(CurrentLayer);
            }
        }

        /// <summary>
        /// Counts one more child window and returns the shared back action; each Open* method calls
        /// it once, and only when it actually adds a window.
        /// </summary>
        private System.Action GetBackAction()
        {
            instanceCount++;
            return this.OnBack;
        }

        /// <summary>
        /// Reopens the windows leading to the last played quest. When that quest was the final one
        /// in its chapter and was cleared for the first time on that play, a recommended released
        /// chapter is used instead. The original category, episode and chapter IDs are kept so that
        /// windows open only as far as the recommended chapter still matches them.
        /// </summary>
        private void OpenInternal()
        {
            SettingHolderBundle questSettings = Locator.Instance.Quest;
            LastPlayedQuest lastQuest = this.lastPlayedData.GetLastPlayedQuest();
            // A missing chapter setting leaves only the category window open.
            QuestChapterSetting chapter = questSettings.GetOrDefault(new QuestChapterID(lastQuest.chapterId));
            if (chapter == null)
            {
                return;
            }

            QuestCategory category = chapter.category;
            QuestEpisodeID episodeId = chapter.episodeId;
            QuestChapterID chapterId = chapter.chapterId;

            // 最後に遊んだチャプターでクリアしていたら
            if (chapter.quests.Keys.Last().Value == lastQuest.questId)
            {
                // Only the final key of the chapter's quest collection reaches here. A clear count
                // of 1 with a saved before-count of 0 marks this play as the first clear. A clear
                // count of 2 keeps the original chapter.
                int clearCount = Models.Player.Player.Instance.QuestProgress.GetClearCount(new QuestID(lastQuest.questId));
                if (clearCount == 1 && lastQuest.beforeClearCount == 0)
                {
                    // Among the chapters returned as released for this chapter, a Main one is
                    // preferred, otherwise the first; an empty sequence leaves the chapter
                    // unchanged.
                    IEnumerable<QuestChapterID> chapters = questSettings.GetReleasedChapters(chapter.chapterId);
                    QuestChapterID recommendChapterId = chapters.FirstOrDefault(x => questSettings.GetOrDefault(x).category == QuestCategory.Main);
                    recommendChapterId = recommendChapterId ?? chapters.FirstOrDefault();
                    // カテゴリがメインクエストで
                    // 未クリアの最後のメインクエストチャプターがなければ、最初のチャプターを開く
                    if (recommendChapterId != null)
                    {
                        chapter = questSettings.GetOrDefault(recommendChapterId);
                    }
                }
            }

            // A recommended chapter in another category opens nothing beyond the category window.
            if (category != chapter.category)
            {
                return;
            }

            // Memory chapters sit under episodes, so the episode list opens first, and the chapter
            // list opens only when the episode is unchanged.
            if (chapter.category == QuestCategory.Memory)
            {
                OpenEpisodeWindow(chapter.category);
                if (episodeId == chapter.episodeId)
                {
                    OpenChapterWindow(chapter.category, chapter.episodeId);
                }
            }
            else
            {
                OpenChapterWindow(chapter.category);
            }

            // The quest list opens only if the chapter was not swapped; after a recommendation the
            // player lands on the chapter list instead.
            if (chapterId == chapter.chapterId)
            {
                OpenQuestSelectWindow(chapter.chapterId);
            }
        }

        private void OnSelectCategory(QuestCategory category)
        {
            if (category == QuestCategory.Memory)
            {
                OpenEpisodeWindow(category);
            }
            else
            {
                OpenChapterWindow(category);
            }
        }

        private void OnSelectEpisode(QuestCategory category, QuestEpisodeID episodeId)
        {
            OpenChapterWindow(category, episodeId);
        }

        /// <summary>
        /// The chapter number is not used here; OpenQuestSelectWindow reads it from the chapter
        /// setting.
        /// </summary>
        private void OnSelectChapter(int chapterNumber, QuestChapterID chapterId)
        {
            OpenQuestSelectWindow(chapterId);
        }

        private void OnSelectQuest(QuestChapterID chapterId, QuestID questId, bool isPrivate, int teamIndex)
        {
            QuestMasterSetting item = Locator.Instance.Quest.GetOrDefault(chapterId).quests[questId];
            if (item == null)
            {
                return;
            }
            // Records the departure with the synchronized current time, so the holder points at
            // this quest when the window is next restored.
            long nowTicks = TimeSynchronizer.Now.Ticks;
            this.lastPlayedData.UpdateLastPlayQuestId(item.chapterId, item.questId, nowTicks);
            SoundManager.Instance.PlaySystemSe("se_sys_quest_enter");

            if (item.type == QuestType.Battle)
            {
                // Saving the team index lets OpenQuestSelectWindow preselect the same team next
                // time.
                ClientSaveData.SetInt(ClientSaveDataKey.UseTeamIndex, teamIndex);
                // The first slot of the chosen team supplies the quest start voice, which plays
                // once its voice data has loaded; the subscription is tied to this window's game
                // object.
                CharacterMasterId firstCharacter = new CharacterMasterId(teams[teamIndex].Slots[0].CharacterData.MasterId);
                SoundLoader.LoadCharacterVoice(firstCharacter, SoundPurpose.LobbyCharacterVoice).Subscribe(_ =>
                {
                    CharacterVoicePlayer.PlayCharacterCommonVoice(firstCharacter, CharacterVoicePlayer.CommonCharacterVoiceCategory.QuestStart);
                }).AddTo(gameObject);

                // Logs out with the quest reason, then loads the action scene for the quest with
                // the private flag chosen in the quest list.
                SceneController.Logout(LogoutReason.Quest);
                SceneController.LoadActionScene(questId, privateQuest: isPrivate);

            }
            else if (item.type == QuestType.Skit)
            {
                // Skits play without leaving the scene; completion is handled in FinishSkit.
                PlaySkit(item.questId, item.skitId);
            }
        }

        private void OpenCategoryWindow()
        {
            var window = Controller.Instance.AddWindow<QuestCategoryWindow>(WindowType.QuestCategory, CurrentLayer, false);
            window.RegisterEvent(this.OnSelectCategory, this.GetBackAction());
            window.Setup(this.model.GetCategoryItems());
        }

        private void OpenEpisodeWindow(QuestCategory category)
        {
            var window = Controller.Instance.AddWindow<QuestEpisodeSelectWindow>(WindowType.QuestEpisode, CurrentLayer, false);
            window.RegisterEvent(this.GetBackAction(), this.OnSelectEpisode);
            window.Setup(category, this.model.GetEpisodeInformation(category));
        }

        /// <summary>
        /// Main and Memory share one chapter window class under different window types, while Event
        /// uses its own window and ignores the episode. Any other category opens nothing and leaves
        /// the counter unchanged.
        /// </summary>
        private void OpenChapterWindow(QuestCategory category, QuestEpisodeID episodeId = null)
        {
            switch (category)
            {
                case QuestCategory.Main:
                    var windowM = Controller.Instance.AddWindow<QuestChapterSelectWindow>(WindowType.QuestChapterMain, CurrentLayer, false);
                    windowM.RegisterEvent(this.GetBackAction(), this.OnSelectChapter);
                    windowM.Setup(this.model.GetChapterInformation(QuestCategory.Main, episodeId));
                    break;

                case QuestCategory.Memory:
                    var windowE = Controller.Instance.AddWindow<QuestChapterSelectWindow>(WindowType.QuestChapterMemory, CurrentLayer, false);
                    windowE.RegisterEvent(this.GetBackAction(), this.OnSelectChapter);
                    windowE.Setup(this.model.GetChapterInformation(QuestCategory.Memory, episodeId));
                    break;

                case QuestCategory.Event:
                    var windowEvent = Controller.Instance.AddWindow<QuestEventChapterSelectWindow>(WindowType.QuestChapterEvent, CurrentLayer, false);
                    windowEvent.RegisterEvent(this.GetBackAction(), this.OnSelectChapter);
                    windowEvent.Setup(this.model.GetEventChapterInformation());
                    break;
            }
        }

        private void OpenQuestSelectWindow(QuestChapterID chapterId)
        {
            QuestChapterSetting setting = Locator.Instance.Quest.GetOrDefault(chapterId);
            // Returning before AddWindow keeps the counter equal to the number of windows actually
            // open.
            if (setting == null)
            {
                return;
            }
            QuestSelectWindow window = Controller.Instance.AddWindow<QuestSelectWindow>(WindowType.QuestSelect, CurrentLayer, false);
            window.RegisterEvent(this.GetBackAction(), this.OnSelectQuest);

            // Defaults to the first team when no index has been saved.
            int teamIndex = ClientSaveData.GetInt(ClientSaveDataKey.UseTeamIndex, 0);
            window.Setup(setting.chapterNumber, chapterId, this.model.GetQuestInformation(chapterId), teamIndex, this.teams);
        }

        private void PlaySkit(QuestID questId, SkitID skitId)
        {
            // The skit window is added on the front layer only after the director has finished
            // preparing. When playback ends, the player name entered during the skit is passed on
            // to FinishSkit.
            var director = new SkitDirector(skitId, Fader.Instance);
            director.Prepare(() =>
            {
                var window = Controller.Instance.AddWindow<SkitMainWindow>(WindowType.SkitWindow, Layer.FrontBack, false);
                director.Play(window, _ => this.FinishSkit(questId, director.EnteredPlayerName), true, Models.Player.Player.Instance.IsTutorial);
            });
        }

        private void FinishSkit(QuestID questId, string enteredPlayerName)
        {
            // Captured before the request is sent. While the GashaCasted checkpoint has not been
            // passed, finishing a skit continues the tutorial instead of returning to the quest
            // list.
            var completedGashaTutorial = TutorialSettingHoler.CheckWhetherItPassedCheckPoint(TutorialProgress.GashaCasted);
            var request = new FinishSkitQuestRequest { QuestId = questId.Value };
            Requester.Send(request, (res) =>
            {
                Player.Instance.BagInformation.Update();
                // Both branches wait for the refreshed quest progress, and a failure there goes to
                // OnRecieveFinishSkitQuestError.
                Player.Instance.QuestProgress.Update().Subscribe(_ =>
                {
                    if (!completedGashaTutorial)
                    {
                        TutorialSettingHoler.RegisterCheckPoint(TutorialProgress.SecondSkitFinished);
                        // The name is sent only in tutorial mode and only when the skit collected
                        // one. Both paths then select the home footer button, fade in and start
                        // the lobby tutorial.
                        if (Player.Instance.IsTutorial && !string.IsNullOrEmpty(enteredPlayerName))
                        {
                            SendChangePlayerNameRequest(enteredPlayerName, () =>
                            {
                                // InitialEventControllerと状況を合わせる
                                Controller.Instance.GetFooter().SelectHomeButton();
                                Fader.Instance.FadeIn(() =>
                                {
                                    TutorialLauncher.PlayTutorial(TutorialStartTiming.ShowLobbyAfterSkitQuest);
                                });
                            });
                        }
                        else
                        {
                            // InitialEventControllerと状況を合わせる
                            Controller.Instance.GetFooter().SelectHomeButton();
                            Fader.Instance.FadeIn(() =>
                            {
                                TutorialLauncher.PlayTutorial(TutorialStartTiming.ShowLobbyAfterSkitQuest);
                            });
                        }
                    }
                    else
                    {
                        this.OnRecieveFinishSkitQuestResult(res, questId);
                    }
                }, this.OnRecieveFinishSkitQuestError);
            });
        }

        private void SendChangePlayerNameRequest(string playerName, System.Action onCompleted)
        {
            var request = new ChangeAccountNameRequest {Name = playerName};
            Requester.Send(request, res =>
            {
                Account account = res.response.Account;
                // Reinitializes the local player from the account returned by the server before
                // continuing.
                Player.Instance.Initialize(account.ID, account.Name, account.Code);
                onCompleted.Invoke();
            });
        }

        /// <summary>
        /// 完了報酬を取得完了後に行う処理。
        /// </summary>
        private void OnRecieveFinishSkitQuestResult(FinishSkitQuestResponse res, QuestID questId)
        {
            // 回想画面を開く前にクエスト選択画面を閉じておく
            while (this.instanceCount > 1)
            {
                // Each OnBack closes one window and decrements the counter, and stopping at 1
                // means ReturnHome is never reached. Example: category, chapter and quest windows
                // (count 3) take two calls to reach 1.
                this.OnBack();
            }
            // The counter restarts at zero so the category window opened next counts as 1.
            this.instanceCount = 0;

            OpenCategoryWindow();
            // Reopens the path from the last played quest recorded on departure, including the
            // next-chapter recommendation after a chapter's first full clear; unlike OnOpen, this
            // ignores the shared flag.
            OpenInternal();
            Fader.Instance.FadeIn(() =>
            {
                // After the notifications, the review guide is offered only on a first play and
                // only if the player has not reviewed yet.
                this.ShowNotification(questId, res.response.First, res.response.MissionAchieved, () =>
                {
                    if (!ClientSaveData.GetBool(ClientSaveDataKey.Reviewed, false))
                    {
                        if (res.response.First)
                        {
                            OpenGuideReview(questId);
                        }
                    }
                });
            });
        }

        private void OnRecieveFinishSkitQuestError(Exception e)
        {
            // Fades in on every error so the fade is undone; only an RPC error with the code
            // "invalid" is logged.
            Fader.Instance.FadeIn();
            if (e is RpcErrorException)
            {
                string code = (e as RpcErrorException).Response.Content.Code;
                if (code == "invalid")
                {
                    Debug.LogError("Error");
                }
            }
        }

        /// <summary>
        /// Chains three notices in order: the first reward popup, then the first play message, then
        /// the mission notice. Each step calls its callback even when it has nothing to show, so
        /// the chain always reaches onComplete. The mission notice is not waited on.
        /// </summary>
        private void ShowNotification(QuestID questId, bool firstPlay, bool missionAchieved, System.Action onComplete)
        {
            this.ShowFirstRewardNotification(questId, firstPlay,
                () => this.ShowFirstPlayNotification(questId, firstPlay,
                    () =>
                    {
                        this.ShowMissionAchievedNotification(missionAchieved);
                        onComplete();
                    }));
        }

        private void ShowFirstRewardNotification(QuestID questId, bool firstPlay, System.Action onComplete)
        {
            if (!firstPlay)
            {
                onComplete();
                return;
            }

            IEnumerable<QuestIterationRewardSetting> iterationRewards = Locator.Instance.Quest.GetIterationRewards(questId);
            // Only the first iteration reward is shown; without one, the chain continues straight
            // away.
            QuestIterationRewardSetting item = iterationRewards.FirstOrDefault();
            if (item == null)
            {
                onComplete();
                return;
            }
            Controller.Instance.OpenRecieveRewardPopup(item.reward.type, item.reward.id, item.reward.number, onComplete);
        }

        private void ShowFirstPlayNotification(QuestID questId, bool firstPlay, System.Action onComplete)
        {
            if (!firstPlay)
            {
                onComplete();
                return;
            }

            QuestMasterSetting setting = Locator.Instance.Quest.GetOrDefault(questId);
            // Skips the dialog when the quest has no setting or an empty result message ID.
            if (setting == null || string.IsNullOrEmpty(setting.resultMessageId.Value))
            {
                onComplete();
                return;
            }

            Controller.Instance.ShowTextDialog(setting.resultMessageId, onComplete);
        }

        private void ShowMissionAchievedNotification(bool missionAchieved)
        {
            if (missionAchieved)
            {
                Controller.Instance.PopMissionAchiveNotice(0.5f);
            }
        }

        /// <summary>アプリストア評価ダイアログ表示</summary>
        public void OpenGuideReview(QuestID questID)
        {
            // The review guidance window opens only for quests listed in the general settings.
            if (Locator.Instance.General.ReviewGuidSkitQuest.Contains(questID))
            {
                Controller.Instance.AddWindow(WindowType.ReviewGuidance, Layer.FrontBack, true);
            }
        }
    }
}

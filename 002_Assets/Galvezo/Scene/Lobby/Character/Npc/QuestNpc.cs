/*
 * Quest-giving NPC whose visibility and popup follow a chapter's schedules and the player's quest
 * progress. The constructor resolves the chapter and its schedules and subscribes to progress
 * updates, which rebuild the popup for the latest released quest; Dispose removes that
 * subscription. CheckDisplayState maps the synchronized current time onto the schedules, and
 * SwitchDisplay shows the current quest, shows a countdown, or hides the NPC. Clicking the popup
 * opens a detail window whose departure button either plays a skit quest and reports it to the
 * server, or moves the player to the quest's action scene.
 */
using Galvezo.Network;
using Galvezo.Network.LobbyServer;
using Galvezo.Network.Rpc;
using Galvezo.Skit;
using Galvezo.UI;
using Galvezo.UI.QuestSelect;
using Galvezo.Utility;
using SolteRex;
using SolteRex.Lobby;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Galvezo.UI.Skit;
using Galvezo.Models.Player;
using UniRx;

namespace Galvezo.Scene.Lobby.Character.Npc
{
    using Action = System.Action;
    using Player = Galvezo.Models.Player.Player;

    public class QuestNpc : Npc, IDisposable
	{
		private GameObject popupObject;
		private Popup.QuestPopup questPopup;
		private SceneController sceneController;
		private QuestChapterID chapterId;
		private IEnumerable<QuestScheduleSetting> questSchedules;
		private QuestDetailWindow questDetailWindow;

		public QuestNpc(GameObject rootObject, LobbyNpcSetting setting, SceneController sceneController) : base(rootObject, setting)
		{
			this.sceneController = sceneController;
			chapterId = new QuestChapterID(setting.categoryParameter);
			questSchedules = Locator.Instance.Quest.GetOrDefaultQuestSchedule(chapterId);
			// Removed again in Dispose; without that, progress updates would keep reaching a
			// destroyed NPC.
			Player.Instance.QuestProgress.onUpdate += UpdatePopup;
		}

		/// <summary>
		/// Clears the old click listeners before SetPopup runs Setup again, so one click opens one
		/// window.
		/// </summary>
		private void UpdatePopup()
		{
			if (questPopup != null)
			{
				questPopup.Dispose();
			}
			SetPopup(questPopup);
		}

		public void SetPopup(Popup.QuestPopup popupReferecne)
		{
			this.questPopup = popupReferecne;

			var chapter = Locator.Instance.Quest.GetOrDefault(chapterId);
			// With no chapter or no released quest, Setup is not called, so the popup gets no
			// click listener.
			if (chapter == null)
			{
				return;
			}

			var releasedQuests = chapter.quests.Values.Where(x => Player.Instance.QuestProgress.IsRelease(x.chapterId, x.questId));

			if (!releasedQuests.Any())
			{
				return;
			}

            // Takes the highest questNumber among released quests; with ties, the last one in the
            // stable sort wins.
            var latestReleasedQeusts = releasedQuests.OrderBy(x => x.questNumber).Last();

			var isNew = Player.Instance.QuestProgress.IsNew(latestReleasedQeusts.questId);

			questPopup.Setup(latestReleasedQeusts, isNew, () =>
			{
                OnClineGotoButton(latestReleasedQeusts);
			});
		}

		private void OnClineGotoButton(QuestMasterSetting quest)
		{
			Locator.Instance.LoadMessage("QuestSelect").Subscribe(_ =>
			{
				questDetailWindow = QuestDetailWindow.Create(quest.type);
				questDetailWindow.Setup(quest);
				// The window is always created, but outside the active schedule its departure
				// button is disabled and shows a reason.
				switch (displayState.Value)
				{
					case DisplayState.OutOfPeriod:
						if (questDetailWindow != null)
							questDetailWindow.ChangeButtonState(false, Locator.Instance.Message.GetOrDefault(new MessageId("Msg_Common_8210")));
						break;
					case DisplayState.OffHours:
						if (questDetailWindow != null)
							questDetailWindow.ChangeButtonState(false, Locator.Instance.Message.GetOrDefault(new MessageId("Msg_Common_8220")));
						break;
					case DisplayState.DuringPeriod:
						questDetailWindow.ChangeButtonState(true, string.Empty);
						break;
				}

				// GotoQuest checks the display state again, since it may have changed while the
				// window was open.
				questDetailWindow.OnDeparture += () =>
				{
					questDetailWindow.CloseWindow();
                    GotoQuest(quest.questId);
				};
            }).AddTo(sceneController);
		}

		private void GotoQuest(QuestID questId)
		{
			if(displayState.Value != DisplayState.DuringPeriod)
			{
				UI.Controller.Instance.ShowTextDialog(new MessageId("Msg_Common_5070"), null);
				return;
			}

			var master = Locator.Instance.Quest.GetOrDefault(questId);
			// Skit quests skip the release check and the scene change and play in the lobby.
			if(master.type == QuestType.Skit)
			{
				PlaySkit(questId, master.skitId);
				return;
			}

			if (!Player.Instance.QuestProgress.IsRelease(master.questId))
			{
				return;
			}

			// Tells the server which NPC was used, then logs out of the lobby and loads the
			// quest's action scene.
			Session.Instance.Sender.SendMoveToNpc(new MoveToNpc { npcId = new NpcId(setting.id) });
			sceneController.Logout(LogoutReason.ChangeScene);
			sceneController.LoadActionScene(questId);
		}

		/// <summary>
		/// With no schedules the NPC is always available. Otherwise only the schedules whose date
		/// range contains now decide: if any of them also matches the time of day and the weekday
		/// the state is DuringPeriod, and if none does it is OffHours. With no schedule in its date
		/// range the state is OutOfPeriod. Example: a schedule valid this month but only on
		/// weekends gives OffHours on a Tuesday.
		/// </summary>
		protected override DisplayState CheckDisplayState()
		{
			var now = TimeSynchronizer.Now;
			if (!questSchedules.Any())
			{
				return DisplayState.DuringPeriod;
			}

			var inRange = questSchedules.Where(x => x.IsInSeasonDate(now));
			var inSeason = inRange.Any(x => x.IsInSeasonTime(now) && x.IsInSeasonDayOfWeek(now.DayOfWeek));
			if (inRange.Any())
			{
				if (inSeason)
				{
					return DisplayState.DuringPeriod;
				}
				else
				{
					return DisplayState.OffHours;
				}
			}
			return DisplayState.OutOfPeriod;
		}

		protected override void SwitchDisplay(DisplayState displayState)
		{
			var now = TimeSynchronizer.Now;
			var today = TimeSynchronizer.Today;
			switch (displayState)
			{
				case DisplayState.OutOfPeriod:
					rootObject.SetActive(false);
					this.questPopup.InSeason = false;
					if (questDetailWindow != null)
					{
						questDetailWindow.CloseWindow();
					}
					break;
				case DisplayState.OffHours:
					rootObject.SetActive(true);
					this.questPopup.InSeason = true;

					// Among schedules whose next start (ToNearlyDate plus startTimeAt) is still
					// ahead, takes the one FirstMinOrDefault selects by shortest wait. If none is
					// ahead, the countdown is not updated.
					var scheduleMin = questSchedules
						.Where(x => now < x.ToNearlyDate() + x.startTimeAt)
						.FirstMinOrDefault(x => (x.ToNearlyDate() + x.startTimeAt) - now);

					if (scheduleMin != null)
					{
						this.questPopup.ShowNextInterval((scheduleMin.ToNearlyDate() + scheduleMin.startTimeAt) - now);
					}
					// An open detail window is closed whenever the NPC leaves the active period.
					if (questDetailWindow != null)
					{
						questDetailWindow.CloseWindow();
					}
					break;
				case DisplayState.DuringPeriod:
					rootObject.SetActive(true);
					this.questPopup.InSeason = true;
					this.questPopup.ShowCurrentQuest();
					break;
			}

		}
		private void PlaySkit(QuestID questId, SkitID skitId)
		{
			var director = new SkitDirector(skitId, Fader.Instance);

			director.Prepare(() =>
			{
				var window = UI.Controller.Instance.AddWindow<SkitMainWindow>(WindowType.SkitWindow, Layer.FrontBack, false);
				director.Play(window, _ => FinishSkit(questId));
			});
		}

		private void FinishSkit(QuestID questId)
		{
			var request = new FinishSkitQuestRequest {
				QuestId = questId.Value
			};

			Api.Requester.Send(
				request,
				res =>
				{
					Player.Instance.BagInformation.Update();
					// The result handler runs only after quest progress has refreshed, so
					// UpdatePopup sees the new release state.
					Player.Instance.QuestProgress.Update().Subscribe(x =>
					{
						OnRecieveFinishSkitQuestResult(res, questId);
					}).AddTo(rootObject);
				},
				OnRecieveFinishSkitQuestError);
		}

		private void OnRecieveFinishSkitQuestResult(FinishSkitQuestResponse res, QuestID questId)
		{
			UpdatePopup();
			// The notifications start once the fade-in finishes.
			Fader.Instance.FadeIn(() => ShowNotification(questId, res.response.First, res.response.MissionAchieved), false);
		}

		private void OnRecieveFinishSkitQuestError(Exception e)
		{
			Fader.Instance.FadeIn();
			if (e is RpcErrorException)
			{
				var code = (e as RpcErrorException).Response.Content.Code;
				if (code == "invalid")
				{
					Debug.LogError("Error");
				}
				else if (code == "out_of_schedule")
				{
				}
			}
		}

		/// <summary>
		/// Chains the first-reward popup, the first-play dialog and then the mission notice. Each
		/// step calls the next itself, so a skipped step passes straight on.
		/// </summary>
		private void ShowNotification(QuestID questId, bool firstPlay, bool missionAchieved)
		{
			ShowFirstRewardNotification(questId, firstPlay, () =>
			{
				ShowFirstPlayNotification(questId, firstPlay, () =>
				{
					ShowMissionAchievedNotification(missionAchieved);
				});
			});
		}

		private void ShowFirstRewardNotification(QuestID questId, bool firstPlay, Action onComplete)
		{
			if (!firstPlay)
			{
				onComplete();
				return;
			}

			var iterationRewards = Locator.Instance.Quest.GetIterationRewards(questId);
			// Only the first iteration reward is shown.
			var iterationReward = iterationRewards.FirstOrDefault();
			if (iterationReward == null)
			{
				onComplete();
				return;
			}

			UI.Controller.Instance.OpenRecieveRewardPopup(iterationReward.reward.type, iterationReward.reward.id, iterationReward.reward.number, onComplete);
		}

		private void ShowFirstPlayNotification(QuestID questId, bool firstPlay, Action onComplete)
		{
			if (!firstPlay)
			{
				onComplete();
				return;
			}

			var quest = Locator.Instance.Quest.GetOrDefault(questId);
			// Skips the dialog when the quest is unknown or has no result message.
			if(quest == null || string.IsNullOrEmpty(quest.resultMessageId.Value))
			{
				onComplete();
				return;
			}

			UI.Controller.Instance.ShowTextDialog(quest.resultMessageId, onComplete);
		}

		private void ShowMissionAchievedNotification(bool missionAchieved)
		{
			if (missionAchieved)
			{
				UI.Controller.Instance.PopMissionAchiveNotice(0.5f);
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			Player.Instance.QuestProgress.onUpdate -= UpdatePopup;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Host;
using Galvezo.Network.Rpc;
using Galvezo.Server;
using Galvezo.UI;
using Galvezo.Icon;
using Galvezo.Scene;
using Galvezo.UI.Mission;
using Galvezo.UI.Post;
using Galvezo.UI.QuestSelect;
using Galvezo.UI.QuestSelect.Chapter;
using Galvezo.UI.QuestSelect.Scroll;
using Galvezo.Utility;
using SolteRex;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Button = UnityEngine.UI.Button;

namespace Galvezo.Tests
{
	using Player = Galvezo.Models.Player.Player;

	// The lobby's screens (quest select, mission, post box) opened from the host's Lobby scene through its header and footer
	// menus, with the master data from the cache stand-in and their requests answered by the API stand-in.
	public class ScreenTests
	{
		static void Await(IObservable<Unit> load)
		{
			bool done = false;
			load.Subscribe(_ => done = true, () => done = true);
			World.Run(() => done, 60f);
		}

		// The host's Lobby scene and its header menu.
		static HeaderMenu Lobby()
		{
			World.EnterLobby();
			return UnityEngine.Object.FindObjectOfType<HeaderMenu>();
		}

		static T Field<T>(object target, string name)
		{
			return Scenes.Get<T>(target, name);
		}

		[Fact]
		public void MissionWindowListsTheProgressesAndReceivesAReward()
		{
			var header = Lobby();
			header.OnClickMission();
			var mission = World.Opened<MissionWindow>();
			var daily = Field<UnityEngine.UI.ScrollRect>(mission, "dailyView");
			World.Run(() => daily.content.childCount > 0);

			var item = daily.content.GetChild(0).GetComponent<MissionItem>();
			Assert.Equal("1", Field<SyncText>(mission, "dailyBadgeLabel").text);
			Assert.Equal(1, Field<UnityEngine.UI.ScrollRect>(mission, "normalView").content.childCount);
			Assert.Equal(1, Player.Instance.MissionAchievedCount.Count.Value);
			Assert.True(Field<GameObject>(header, "missionCountBadge").activeSelf);

			var receive = Field<Button>(item, "recieveButton");
			Assert.True(receive.gameObject.activeSelf);
			World.Click(receive);
			World.Run(() => ApiServer.LastRequest("/receive_mission_rewards") != null);
			Assert.Equal(new[] { "Mission_Daily_Login" }, ((ReceiveMissionRewardsRequest)ApiServer.LastRequest("/receive_mission_rewards")).MissionIds);
			World.Opened<ReceiveRewardPopup>();
			Assert.Equal(0, daily.content.childCount);
			Assert.False(Field<GameObject>(header, "missionCountBadge").activeSelf);
		}

		[Fact]
		public void PostBoxListsTheParcelsThenReadsAndReceivesOne()
		{
			var header = Lobby();
			header.OnClickPost();
			var post = World.Opened<ParcelList>();
			var button = Field<Transform>(post, "contentRoot").GetComponentsInChildren<ParcelButton>(true)[0];
			World.Run(() => button.gameObject.activeSelf);

			Assert.Equal(ApiAnswers.ParcelId, button.Id);
			Assert.Equal("お詫び", Field<SyncText>(button, "title").text);
			Assert.Equal("1", Field<SyncText>(header, "parcelCountText").text);
			Assert.True(Field<Button>(post, "receiveAllButton").interactable);

			World.Click(button.GetComponent<Button>());
			var detail = World.Opened<ParcelDetail>();
			Assert.Equal(ApiAnswers.ParcelId, ((ReadParcelRequest)ApiServer.LastRequest("/read_parcel")).Id);
			Assert.Equal("メンテナンスのお詫びです。", Field<SyncText>(detail, "message").text);
			Assert.False(Field<BooleanMultiSpriteImage>(button, "notification").Flag);

			World.Click(Field<Button>(detail, "receiveButton"));
			World.Run(() => Field<SyncText>(post, "emptyMessage").gameObject.activeSelf);
			Assert.Equal(ApiAnswers.ParcelId, ((ReceiveParcelRequest)ApiServer.LastRequest("/receive_parcel")).Id);
			Assert.False(button.gameObject.activeSelf);
			Assert.Equal(0, Player.Instance.BagInformation.ParcelCount.Value);
			Assert.False(Field<GameObject>(header, "parcelCountBadge").activeSelf);
		}

		[Fact]
		public void ARequestErrorShowsTheServerErrorDialog()
		{
			var header = Lobby();
			ApiServer.FailNext("/get_mission_progresses", "service_unavailable");
			header.OnClickMission();
			var dialog = World.Opened<Galvezo.UI.Dialog.CommonDialog>();

			Assert.Equal(WindowType.DialogError, dialog.WindowType);
			Assert.Equal(Locator.Instance.Message.GetOrDefault(new MessageId("Msg_Common_4190")), Field<SyncText>(dialog, "bodyText").text);
			Assert.Equal(0, Field<UnityEngine.UI.ScrollRect>(UnityEngine.Object.FindObjectOfType<MissionWindow>(), "dailyView").content.childCount);

			World.Click(Field<Button>(dialog, "closeButton"));
			World.Run(() => dialog == null);
		}

		[Fact]
		public void QuestSelectListsTheChapterQuestsAndABattleQuestStartsTheBattle()
		{
			Lobby();
			bool progress = false;
			Player.Instance.QuestProgress.Update().Subscribe(_ => progress = true);
			World.Run(() => progress);
			// Last played: the chapter's skit (the quest select opens on it, the team select hidden as its cells are made).
			var last = new LastPlayedQuest { dateTime = 1, chapterId = "Chapter_Sto_N_001", questId = "Quest_Sto_N_001_S_001", beforeClearCount = 1 };
			ClientSaveData.SetData(ClientSaveDataKey.LastPlayedQuests, new LastPlayedQuests { quests = new List<LastPlayedQuest> { last } });
			Scenes.Get<UnityEngine.UI.Toggle>(Controller.Instance.GetFooter(), "questButton").isOn = true;	// the footer's quest button
			var root = World.Opened<QuestSelectRootWindow>();
			var category = World.Opened<QuestCategoryWindow>();
			World.Run(() => Field<List<ResponseTeam>>(root, "teams") != null);
			World.Click(category.transform.Find("Quest_Title_Area/Quest_Title_Main").GetComponent<Button>());
			var chapters = World.Opened<QuestChapterSelectWindow>();
			var chapter = Field<UnityEngine.UI.ScrollRect>(chapters, "scrollRect").content.GetComponentsInChildren<QuestChapterItem>().First();
			World.Click(chapter.GetComponent<Button>());
			var select = World.Opened<QuestSelectWindow>();

			// The chapter's quests in order (two skits, then a battle), released, the last played one selected; the team from /get_teams.
			var cells = select.GetComponentsInChildren<QuestScrollViewCell>().OrderBy(c => ((IScrollViewCell)c).DataIndex).ToArray();
			Assert.Equal(new[] { 0, 1, 2 }, cells.Select(c => ((IScrollViewCell)c).DataIndex));
			Assert.Equal(new[] { true, false, false }, cells.Select(c => Field<GameObject>(c, "nextLabel").activeSelf));
			Assert.True(cells.All(c => !Field<UnityEngine.UI.Image>(c, "lockIcon").enabled));
			var team = Field<Component>(select, "teamSelect");
			World.Run(() => Field<UnityEngine.UI.Text>(team, "teamNameLabel").text == "チーム1");

			var battle = Field<Component>(select, "battleInfo");
			var skit = Field<Component>(select, "skitInfo");
			World.Click(cells[0].GetComponent<Button>());
			World.Run(() => skit.gameObject.activeSelf);
			Assert.False(battle.gameObject.activeSelf);

			World.Click(cells[2].GetComponent<Button>());
			World.Run(() => battle.gameObject.activeSelf);
			Assert.False(skit.gameObject.activeSelf);
			Assert.Equal("1000", Field<SyncText>(battle, "recommendedCombatPowerLabel").text);
			Assert.Equal("No.3 " + Locator.Instance.Message.GetNameOrDefault("Quest_Sto_N_001_B_001"), Field<SyncText>(battle, "questTitleLabel").text);

			World.Click(select.transform.Find("LeaveButton_Area/Quest_Leave_Bg/Common_Button_Agree_n").GetComponent<Button>());
			World.Run(() => Engine.LoadedScenes.Contains("Action"));
			Assert.Equal("Quest_Sto_N_001_B_001", SceneShared.Instance.Get<QuestID>(SceneSharedKey.SelectingQuestID).Value);
			Assert.Empty(World.Problems);	// the chapter's banner served, the team cells made
		}
	}
}

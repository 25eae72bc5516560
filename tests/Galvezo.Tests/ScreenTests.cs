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

	// The lobby's screens (quest select, mission, post box) opened through Galvezo.UI.Controller, with the master data
	// from the cache stand-in and their requests answered by the API stand-in.
	public class ScreenTests : IDisposable
	{
		// The asset-bundle loader's download loop is a static coroutine that each test's Engine.Reset stops: drop it, so
		// that the next request (this test's or a later one's) starts it again in its own world (as host's Boot does).
		public ScreenTests()
		{
			Galvezo.Asset.AssetBundle.Loader.Restart();
		}

		public void Dispose()
		{
			Galvezo.Asset.AssetBundle.Loader.Restart();
		}

		static void Await(IObservable<Unit> load)
		{
			bool done = false;
			load.Subscribe(_ => done = true, () => done = true);
			World.Run(() => done, 60f);
		}

		// The window prefabs of the lobby scene's "LobbyPrefabHolder" that these screens open.
		static readonly Dictionary<WindowType, Type> LobbyWindows = new Dictionary<WindowType, Type>
		{
			{ WindowType.HeaderMenu, typeof(HeaderMenu) },
			{ WindowType.MissionWindow, typeof(MissionWindow) },
			{ WindowType.RecieveRewardPopup, typeof(ReceiveRewardPopup) },
			{ WindowType.Post, typeof(ParcelList) },
			{ WindowType.ParcelDetail, typeof(ParcelDetail) },
			{ WindowType.QuestController, typeof(QuestSelectRootWindow) },
			{ WindowType.QuestCategory, typeof(QuestCategoryWindow) },
			{ WindowType.QuestChapterMain, typeof(QuestChapterSelectWindow) },
			{ WindowType.QuestSelect, typeof(QuestSelectWindow) },
		};

		// The lobby's surroundings: master data loaded, the UI root with the screens' window prefabs, and the header menu.
		static HeaderMenu Lobby()
		{
			World.Start();
			Await(new Api.GetSystemGuideRequest().Send());
			Await(Locator.Instance.LoadForTitle());
			Await(Locator.Instance.LoadForLobby());
			Await(Galvezo.Asset.SoundLoader.LoadCommonData());
			Scenes.BuildPersistent();
			Engine.SceneBuilder = name =>
			{
				var holder = new GameObject(name + "PrefabHolder").AddComponent<PrefabHolder>();
				Scenes.AddPrefabs(holder, LobbyWindows);
				// The header's parcel badge holds its count text.
				var badge = Field<GameObject>(Prefab<HeaderMenu>(holder), "parcelCountBadge");
				Part<SyncText>(badge.transform, "Count");
				// A parcel is a button with its deadline texts.
				var parcel = Field<ParcelButton>(Prefab<ParcelList>(holder), "parcelPrefab");
				parcel.gameObject.AddComponent<Galvezo.UI.Button>();
				Part<SyncText>(Field<Transform>(parcel, "deadlineTexts"), "Value");
				BuildQuestSelect(holder);
			};
			SceneManager.LoadScene("Lobby");
			Engine.RunFrames(2);
			Player.Instance.IsTutorial = false;
			var header = Controller.Instance.AddWindow<HeaderMenu>(WindowType.HeaderMenu, Layer.Back, CreateType.DontDestroyInScene);
			Engine.RunFrames(2);
			return header;
		}

		// The named parts of the quest select prefabs that the windows find by path (their buttons are Galvezo.UI.Button).
		static void BuildQuestSelect(PrefabHolder holder)
		{
			var category = Prefab<QuestCategoryWindow>(holder);
			foreach (var name in new[] { "Main", "Remain", "Event" })
				Part<MultiSpriteImage>(Part<Galvezo.UI.Button>(category.transform, "Quest_Title_Area/Quest_Title_" + name).transform, "Badge");
			var chapter = Prefab<QuestChapterSelectWindow>(holder);
			Part<Galvezo.UI.Button>(chapter.transform, "BackButton@button");
			Part<MultiSpriteImage>(Field<SpriteSwapToggle>(chapter, "normalDifficultyToggle").transform, "Badge");
			Part<MultiSpriteImage>(Field<SpriteSwapToggle>(chapter, "hardDifficultyToggle").transform, "Badge");
			var select = Prefab<QuestSelectWindow>(holder);
			foreach (var path in new[] { "BackButton@button", "Common_button_left", "Common_button_right", "LeaveButton_Area/Quest_Leave_Bg/Common_Button_Agree_n" })
				Part<Galvezo.UI.Button>(select.transform, path);
			var privateRoot = Field<Transform>(select, "privateSelectRoot");
			Part<Galvezo.UI.Button>(privateRoot, "Quest_Lock_Bg");
			Part<Transform>(privateRoot, "Open@button");
			Part<Transform>(privateRoot, "Private@button");
			Cells(Field<Component>(select, "scrollView"), typeof(QuestScrollViewCell));
			var team = Field<Component>(select, "teamSelect");
			Part<Galvezo.UI.Button>(team.transform, "Common_button_left");
			Part<Galvezo.UI.Button>(team.transform, "Common_button_right");
			Cells(Field<Component>(team, "scrollView"), typeof(QuestTeamScrollViewCell));
			foreach (var info in new[] { Field<Component>(select, "battleInfo"), Field<Component>(select, "skitInfo") })
			{
				Part<Galvezo.UI.Button>(info.transform, "RewardArea/ButtonArea");
				Part<Galvezo.UI.Button>(info.transform, "DropArea/ButtonArea");
				var iteration = Field<Transform>(info, "iterationRewardRoot");
				Part<RewardIcon>(iteration, "Item");
				Part<Transform>(iteration, "Item/Badge");
				Part<SyncText>(iteration, "label_RewardNum");
			}
			var battle = Field<Component>(select, "battleInfo");
			Part<IconImage>(Field<Transform>(battle, "enemyIconRoot"), "Common_window_2/EnemyIcon");
			Part<IconImage>(Field<Transform>(battle, "enemyIconRoot"), "AttributeIconSize/JankenIcon");
			Part<RewardIcon>(Field<Transform>(battle, "dropRewardRoot"), "Group/Item1");
			Part<RewardIcon>(Field<Transform>(battle, "dropRewardRoot"), "Group/Item2");
		}

		// A FancyScrollView's cell prefab and spacing (five cells across the view, the selected one in the middle).
		static void Cells(Component view, Type cell)
		{
			Scenes.Set(view, "cellBase", Placeholders.Prefab(cell, cell.Name).gameObject);
			Scenes.Set(view, "cellContainer", view.transform);
			Scenes.Set(view, "cellInterval", 0.2f);
			Scenes.Set(view, "cellOffset", 0.5f);
		}

		// The component at a '/' path under parent, made where missing.
		static T Part<T>(Transform parent, string path) where T : Component
		{
			var go = Placeholders.Path(parent, path).gameObject;
			var part = go.GetComponent<T>();
			if (part != null) return part;
			part = go.AddComponent<T>();
			Placeholders.Fill(part, 1);
			return part;
		}

		static T Prefab<T>(PrefabHolder holder) where T : Window
		{
			return (T)holder.prefabs.First(x => x.prefab is T).prefab;
		}

		static T Field<T>(object target, string name)
		{
			return Scenes.Get<T>(target, name);
		}

		// A tap once the button can take it (shown, and its window's popup animation over).
		static void Click(Button button)
		{
			World.Run(() => Taps.Ready(button));
			Taps.Click(button);
		}

		static T Opened<T>() where T : Window
		{
			T window = null;
			World.Run(() => (window = UnityEngine.Object.FindObjectOfType<T>()) != null);
			return window;
		}

		[Fact]
		public void MissionWindowListsTheProgressesAndReceivesAReward()
		{
			var header = Lobby();
			header.OnClickMission();
			var mission = Opened<MissionWindow>();
			var daily = Field<UnityEngine.UI.ScrollRect>(mission, "dailyView");
			World.Run(() => daily.content.childCount > 0);

			var item = daily.content.GetChild(0).GetComponent<MissionItem>();
			Assert.Equal("1", Field<SyncText>(mission, "dailyBadgeLabel").text);
			Assert.Equal(1, Field<UnityEngine.UI.ScrollRect>(mission, "normalView").content.childCount);
			Assert.Equal(1, Player.Instance.MissionAchievedCount.Count.Value);
			Assert.True(Field<GameObject>(header, "missionCountBadge").activeSelf);

			var receive = Field<Button>(item, "recieveButton");
			Assert.True(receive.gameObject.activeSelf);
			Click(receive);
			World.Run(() => ApiServer.LastRequest("/receive_mission_rewards") != null);
			Assert.Equal(new[] { "Mission_Daily_Login" }, ((ReceiveMissionRewardsRequest)ApiServer.LastRequest("/receive_mission_rewards")).MissionIds);
			Opened<ReceiveRewardPopup>();
			Assert.Equal(0, daily.content.childCount);
			Assert.False(Field<GameObject>(header, "missionCountBadge").activeSelf);
		}

		[Fact]
		public void PostBoxListsTheParcelsThenReadsAndReceivesOne()
		{
			var header = Lobby();
			header.OnClickPost();
			var post = Opened<ParcelList>();
			var button = Field<Transform>(post, "contentRoot").GetComponentsInChildren<ParcelButton>(true)[0];
			World.Run(() => button.gameObject.activeSelf);

			Assert.Equal(ApiAnswers.ParcelId, button.Id);
			Assert.Equal("お詫び", Field<SyncText>(button, "title").text);
			Assert.Equal("1", Field<SyncText>(header, "parcelCountText").text);
			Assert.True(Field<Button>(post, "receiveAllButton").interactable);

			Click(button.GetComponent<Button>());
			var detail = Opened<ParcelDetail>();
			Assert.Equal(ApiAnswers.ParcelId, ((ReadParcelRequest)ApiServer.LastRequest("/read_parcel")).Id);
			Assert.Equal("メンテナンスのお詫びです。", Field<SyncText>(detail, "message").text);
			Assert.False(Field<BooleanMultiSpriteImage>(button, "notification").Flag);

			Click(Field<Button>(detail, "receiveButton"));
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
			var dialog = Opened<Galvezo.UI.Dialog.CommonDialog>();

			Assert.Equal(WindowType.DialogError, dialog.WindowType);
			Assert.Equal(Locator.Instance.Message.GetOrDefault(new MessageId("Msg_Common_4190")), Field<SyncText>(dialog, "bodyText").text);
			Assert.Equal(0, Field<UnityEngine.UI.ScrollRect>(UnityEngine.Object.FindObjectOfType<MissionWindow>(), "dailyView").content.childCount);

			Click(Field<Button>(dialog, "closeButton"));
			World.Run(() => dialog == null);
		}

		// The lobby's part for the quest select: it logs out of the lobby and loads the battle.
		sealed class LobbyScene : SceneController
		{
			public LogoutReason? Reason;
			public override void Logout(LogoutReason reason) { Reason = reason; }
			public override void Dispose() { }
		}

		[Fact]
		public void QuestSelectListsTheChapterQuestsAndABattleQuestStartsTheBattle()
		{
			Lobby();
			bool progress = false;
			Player.Instance.QuestProgress.Update().Subscribe(_ => progress = true);
			World.Run(() => progress);
			Await(Locator.Instance.LoadMessage("QuestSelect"));
			// Last played: the chapter's battle quest (the quest select opens on it).
			var last = new LastPlayedQuest { dateTime = 1, chapterId = "Chapter_Sto_N_001", questId = "Quest_Sto_N_001_B_001", beforeClearCount = 1 };
			ClientSaveData.SetData(ClientSaveDataKey.LastPlayedQuests, new LastPlayedQuests { quests = new List<LastPlayedQuest> { last } });
			var lobby = new GameObject("LobbyController").AddComponent<LobbyScene>();
			Controller.Instance.OnOpenWindow += window => window.SetSceneController(lobby);

			var root = Controller.Instance.AddWindow(WindowType.QuestController, Layer.Back);
			var category = Opened<QuestCategoryWindow>();
			World.Run(() => Field<List<ResponseTeam>>(root, "teams") != null);
			Click(category.transform.Find("Quest_Title_Area/Quest_Title_Main").GetComponent<Button>());
			var chapters = Opened<QuestChapterSelectWindow>();
			var chapter = Field<UnityEngine.UI.ScrollRect>(chapters, "scrollRect").content.GetComponentsInChildren<QuestChapterItem>().Single();
			Click(chapter.GetComponent<Button>());
			var select = Opened<QuestSelectWindow>();

			// The chapter's quests in order (a skit, then a battle), released, the last played one selected; the team from /get_teams.
			var cells = select.GetComponentsInChildren<QuestScrollViewCell>().OrderBy(c => ((IScrollViewCell)c).DataIndex).ToArray();
			Assert.Equal(new[] { 0, 1 }, cells.Select(c => ((IScrollViewCell)c).DataIndex));
			Assert.Equal(new[] { false, true }, cells.Select(c => Field<GameObject>(c, "nextLabel").activeSelf));
			Assert.True(cells.All(c => !Field<UnityEngine.UI.Image>(c, "lockIcon").enabled));
			var team = Field<Component>(select, "teamSelect");
			World.Run(() => Field<UnityEngine.UI.Text>(team, "teamNameLabel").text == "チーム1");

			var battle = Field<Component>(select, "battleInfo");
			var skit = Field<Component>(select, "skitInfo");
			Click(cells[0].GetComponent<Button>());
			World.Run(() => skit.gameObject.activeSelf);
			Assert.False(battle.gameObject.activeSelf);

			Click(cells[1].GetComponent<Button>());
			World.Run(() => battle.gameObject.activeSelf);
			Assert.False(skit.gameObject.activeSelf);
			Assert.Equal("1000", Field<SyncText>(battle, "recommendedCombatPowerLabel").text);
			Assert.Equal("No.2 " + Locator.Instance.Message.GetNameOrDefault("Quest_Sto_N_001_B_001"), Field<SyncText>(battle, "questTitleLabel").text);

			Click(select.transform.Find("LeaveButton_Area/Quest_Leave_Bg/Common_Button_Agree_n").GetComponent<Button>());
			World.Run(() => Engine.LoadedScenes.Contains("Action"));
			Assert.Equal(LogoutReason.Quest, lobby.Reason);
			Assert.Equal("Quest_Sto_N_001_B_001", SceneShared.Instance.Get<QuestID>(SceneSharedKey.SelectingQuestID).Value);
		}
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Asset;
using Galvezo.Host;
using Galvezo.Network.Rpc;
using Galvezo.Server;
using Galvezo.UI;
using Galvezo.UI.Deck;
using Galvezo.UI.Gasha;
using Galvezo.UI.Piece;
using Galvezo.UI.Strengthening;
using Galvezo.UI.Strengthening.Character;
using Galvezo.UI.Strengthening.SkillCard;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Button = Galvezo.UI.Button;
using Player = Galvezo.Models.Player.Player;
using GashaButton = Galvezo.UI.Gasha.GashaButton;

namespace Galvezo.Tests
{
	// The growth screens (gasha, character strengthening and limit break, skill cards, pieces, deck), each opened
	// through the UI controller from its window prefab, talking to the API stand-in.
	public class GrowthScreenTests : IDisposable
	{
		const string Messages = "[{\"id\":\"Msg_Str_0100\",\"message\":\"Lv{0}/{1}\"},{\"id\":\"Msg_Str_0240\",\"message\":\"{0}→{2}\"}]";

		static readonly List<Window> s_Prefabs = new List<Window>();

		static void Await<T>(IObservable<T> load)
		{
			bool done = false;
			Exception error = null;
			load.Subscribe(_ => done = true, e => error = e, () => done = true);
			World.Run(() => done || error != null, 60f);
			if (error != null) throw error;
		}

		/// <summary>The stand-ins, the master data (with the messages of the categories) and the player's bag.</summary>
		static void Load(params string[] messageCategories)
		{
			World.Start();
			Await(new Api.GetSystemGuideRequest().Send());
			Await(Locator.Instance.LoadForTitle());
			Await(Locator.Instance.LoadForLobby());
			Await(SoundLoader.LoadCommonData());
			var loader = Locator.Instance.SettingLoader;
			foreach (var category in messageCategories) loader.RegisterMessage(category);
			Await(loader.StartLoadAsync());
			Locator.Instance.Message.Add("growth_test", Messages);
			Await(Player.Instance.BagInformation.UpdateAsync());
		}

		/// <summary>The lobby's UI with the window prefabs made by Window() since Load().</summary>
		static Controller StartUi()
		{
			var builder = Engine.SceneBuilder;
			var prefabs = s_Prefabs.ToList();
			s_Prefabs.Clear();
			Engine.SceneBuilder = name =>
			{
				var holder = new GameObject(name + "PrefabHolder").AddComponent<PrefabHolder>();
				foreach (var prefab in prefabs) holder.prefabs.Add(new PrefabHolder.PrefabData { key = prefab.name, prefab = prefab });
			};
			Scenes.BuildPersistent();
			SceneManager.LoadScene("Lobby");
			Engine.RunFrames(2);
			Engine.SceneBuilder = builder;
			Network.LobbyServer.Session session = null;
			Scene.ConnectRealTimeServer.ConnectToLobbyServer(StandIns.Settings.Host, StandIns.Settings.Lobby).Subscribe(s => session = s);
			World.Run(() => session != null);
			return Controller.Instance;
		}

		public void Dispose()
		{
			if (Network.LobbyServer.Session.Instance != null) Network.LobbyServer.Session.Instance.Disconnect();
		}

		/// <summary>A window prefab for StartUi, its references filled with placeholders, then shaped as the asset is.</summary>
		static T Window<T>(WindowType type, Action<T> shape = null) where T : Window
		{
			var prefab = Placeholders.Prefab<T>(type.ToString());
			if (shape != null) shape(prefab);
			s_Prefabs.Add(prefab);
			return prefab;
		}

		/// <summary>The component T on the child at path (made where missing).</summary>
		static T Part<T>(Component parent, string path) where T : Component
		{
			return Scenes.Part<T>(parent.transform, path);
		}

		static T Get<T>(object target, string field)
		{
			return Scenes.Get<T>(target, field);
		}

		/// <summary>The parts of a status row: before, after and the arrow.</summary>
		static void VariationParts(Component variation)
		{
			Part<SyncText>(variation, "before");
			Part<SyncText>(variation, "after");
			Part<UnityEngine.UI.Image>(variation, "common_arrow");
		}

		/// <summary>The named parts of a status bundle: HP, AP, Attack, Defense and Level.</summary>
		static void StatusParts(Component bundle)
		{
			foreach (var name in new[] { "HP", "AP", "Attack", "Defense" }) VariationParts(Part<StatusVariation>(bundle, name));
			var level = Part<LevelVariation>(bundle, "Level");
			foreach (var name in new[] { "before", "after", "lavelText", "label_exp_next" }) Part<SyncText>(level, name);
			foreach (var name in new[] { "common_exp_gauge", "common_exp_up_gauge", "exp_gauge_base/gauge", "common_arrow" }) Part<UnityEngine.UI.Image>(level, name);
		}

		/// <summary>A cut-in prefab of an asset bundle, kept loaded, with the "Back" (tap to skip) and "Front" animations the
		/// direction windows find in it.</summary>
		static GameObject CutIn(string bundle, string asset)
		{
			GameObject prefab = null;
			Await(Asset.AssetBundle.Loader.CacheLoadAsync<GameObject>(new AssetBundlePath(bundle), new AssetPath(asset), null, null).Do(x => prefab = x));
			Part<Utility.SpineUIController>(prefab.transform, "Back");
			Part<Button>(prefab.transform, "Back");
			Part<Utility.SpineUIController>(prefab.transform, "Front");
			return prefab;
		}

		static void Click(UnityEngine.UI.Button button)
		{
			World.Run(() => button.IsInteractable(), 5f);
			Taps.Click(button);
			Engine.RunFrames(2);
		}

		static void Click(object owner, string button)
		{
			Click(Get<UnityEngine.UI.Button>(owner, button));
		}

		[Fact]
		public void MaterialSelectorKeepsToStockCapAndGold()
		{
			Load();
			var selector = Placeholders.Create<MaterialSelector>("MaterialSelector");
			Func<MaterialItem, Button> plus = item => Get<Button>(item, "plusButton");
			selector.CanAddMaterial = () => selector.ObtainTotalExp < 1000;
			var stock = new Dictionary<string, int> { { "CharaStrMat_Small", 5 }, { "CharaStrMat_Medium", 2 } };
			selector.Setup(stock, 1000, 1f, 1.5f, () => { });

			for (var i = 0; i < 3; i++) Click(plus(selector.Small));
			Click(plus(selector.Medium));
			selector.Small.Plus();

			// 3 x 100 + 500 exp at rate 1.5; the cap stops the fourth small one; no large ones owned.
			Assert.Equal(new[] { 3, 1, 0 }, new[] { selector.Small.SelectCount, selector.Medium.SelectCount, selector.Large.SelectCount });
			Assert.Equal(1200, selector.ObtainTotalExp);
			Assert.Equal(600, selector.NeedsTotalGold);
			Assert.False(plus(selector.Small).interactable);
			Assert.False(plus(selector.Large).interactable);
			Assert.True(selector.CanStrength);

			// Without the cap the long tap takes every owned one, but the gold for them is more than there is.
			selector.CanAddMaterial = () => true;
			selector.Setup(stock, 400, 1f, 1f, () => { });
			plus(selector.Small).onLongTap.Invoke();
			selector.Small.Plus();
			Assert.Equal(5, selector.Small.SelectCount);
			Assert.False(selector.CanStrength);
			Assert.Equal(Color.red, Get<SyncText>(selector, "needsGold").color);

			// Auto select: the larger material while the rest is more than it adds over the next smaller one.
			selector.Setup(stock, 100000, 1f, 1f, () => { });
			selector.CalcTotalNeedExpToMaxLevel = () => 1200;
			selector.AutoSelect();
			Assert.Equal(new[] { 2, 2, 0 }, new[] { selector.Small.SelectCount, selector.Medium.SelectCount, selector.Large.SelectCount });
		}

		/// <summary>The character screen (its list from /get_characters) with the character chosen and "select" pressed.</summary>
		static StrengtheningWindow ChooseForStrengthening(string characterId)
		{
			Load("Str");
			Window<StrengtheningWindow>(WindowType.CharacterStrengthening, prefab =>
			{
				var layout = Get<StrengtheningCharacterListLayout>(Get<StrengtheningCharacterList>(prefab, "characterList"), "layout");
				Placeholders.Fill(Get<StrengtheningCharacterList>(prefab, "characterList").GetComponent<CharacterListDecoration>(), 1);
				Get<UnityEngine.UI.ScrollRect>(layout, "scrollRect").viewport.sizeDelta = new Vector2(500f, 500f);
				var icon = Get<Icon.CharacterIcon>(Get<StrengtheningCharacterListItem>(layout, "itemPrefab"), "characterIconPrefab");
				Placeholders.Fill(icon, 1);
				Get<IconImage>(icon, "iconBackGround").gameObject.AddComponent<Button>();
			});
			Window<CharacterStrengthener>(WindowType.CharacterStrengthener, prefab => StatusParts(Get<Component>(prefab, "strengthStatusVariation")));
			Window<CharacterDirection>(WindowType.CharacterDirection, prefab => StatusParts(Get<Component>(prefab, "statusVariation")));
			Window<CharacterLimitBreaker>(WindowType.CharacterLimitBreaker, prefab =>
			{
				var root = new GameObject("Materials");
				root.transform.SetParent(prefab.transform, false);
				for (var i = 0; i < 4; i++) Placeholders.Fill(Part<MaterialItem>(root.transform, "Material" + i), 1);
				Scenes.Set(prefab, "materialRoots", new[] { root });
			});
			Window<LimitBreakDirection>(WindowType.CharacterLimitBreakDirection, prefab =>
			{
				Part<SyncText>(Get<LevelVariation>(prefab, "levelVariation"), "before");
				Part<SyncText>(Get<LevelVariation>(prefab, "levelVariation"), "after");
			});
			var ui = StartUi();
			Part<IconImage>(CutIn("cutin/strengthchar", "StrengthChar.prefab").transform, "Icon");
			Part<IconImage>(CutIn("cutin/limitbreak", "Gentotsu.prefab").transform, "Icon");

			var window = (StrengtheningWindow)ui.AddWindow(WindowType.CharacterStrengthening, Layer.Back);
			World.Run(() => Shown<Icon.CharacterIcon>().Count() == 2);
			Engine.RunFrames(2);
			Assert.Equal(new[] { "1", "2" }, Shown<Icon.CharacterIcon>().Select(x => Get<string>(x, "characterId")).OrderBy(x => x));
			var chosen = Shown<Icon.CharacterIcon>().First(x => Get<string>(x, "characterId") == characterId);
			Click(Get<IconImage>(chosen, "iconBackGround").GetComponent<Button>());
			Click(window, "selectButton");
			return window;
		}

		static IEnumerable<T> Shown<T>() where T : Component
		{
			return UnityEngine.Object.FindObjectsOfType<T>();
		}

		[Fact]
		public void StrengtheningSendsTheSelectedMaterialsAndShowsTheNewLevel()
		{
			ChooseForStrengthening("2");
			var strengthener = Shown<CharacterStrengthener>().Single();
			var materials = Get<MaterialSelector>(strengthener, "materialSelector");
			for (var i = 0; i < 3; i++) Click(materials.Small, "plusButton");
			Click(strengthener, "invokeButton");
			World.Run(() => Shown<CharacterDirection>().Any());

			var request = (StrengthenCharacterRequest)ApiServer.LastRequest("/strengthen_character");
			Assert.Equal("2", request.CharacterId);
			Assert.Equal("CharaStrMat_Small:3", string.Join(",", request.Materials.Select(m => m.Id + ":" + m.Count)));
			var level = Get<Component>(strengthener, "strengthStatusVariation").transform.Find("Level/lavelText").GetComponent<SyncText>();
			Assert.Equal("Lv5/20", level.text);
		}

		[Fact]
		public void LimitBreakAtTheCapSendsTheCharacterAndRaisesTheCap()
		{
			ChooseForStrengthening("1");
			var breaker = Shown<CharacterLimitBreaker>().Single();
			Assert.Equal("Lv.30/<#F6FF23FF><size=150%>40</size></color>", Get<SyncText>(Get<LimitBreakStatus>(breaker, "limitBreakStatus"), "levelText").text);
			Click(breaker, "invokeButton");
			Click(Shown<UI.Dialog.CommonDialog>().Single(), "yesButton");
			World.Run(() => Shown<LimitBreakDirection>().Any() && Shown<CharacterStrengthener>().Any());

			Assert.Equal("1", ((LimitBreakCharacterRequest)ApiServer.LastRequest("/limit_break_character")).CharacterId);
			var after = Get<LevelVariation>(Shown<LimitBreakDirection>().Single(), "levelVariation").transform.Find("after").GetComponent<SyncText>();
			Assert.Equal("30→40", after.text);
			Assert.False(breaker);
		}

		[Fact]
		public void GashaListsTheGashasAndACastShowsTheCardsDrawn()
		{
			Load("Gasha");
			Window<GashaMainWindow>(WindowType.GashaMainWindow, prefab =>
			{
				Get<GashaHeaderBanner>(Get<GashaHeaderBannerView>(prefab, "headerBannerView"), "headerBannerPrefab").gameObject.AddComponent<IconImage>();
				var button = Get<GashaButton>(Get<GashaButtonView>(prefab, "gashaButtonView"), "gashaButtonPrefab");
				Get<SyncText>(button, "remainingCountText").transform.SetParent(Placeholders.Path(button.transform, "Remaining"), false);
			});
			Window<GashaCastDialog>(WindowType.GashaCastDialog);
			Window<GashaDirectionWindow>(WindowType.GashaDirectionWindow, prefab => Scenes.Set(prefab, "directionDataList",
				Enum.GetValues(typeof(GashaDirectionWindow.DirectionType)).Cast<GashaDirectionWindow.DirectionType>().Select(type => new GashaDirectionWindow.DirectionData
				{
					directionType = type,
					playDataList = new List<GashaDirectionWindow.PlayData> { new GashaDirectionWindow.PlayData { controller = Part<Utility.SpineUIController>(prefab, "Spine" + type), animationName = "play" } },
				}).ToList()));
			Window<GashaResultWindow>(WindowType.GashaResultWindow);
			var ui = StartUi();

			ui.AddWindow(WindowType.GashaMainWindow, Layer.Back);
			World.Run(() => Shown<GashaButton>().Any());
			Assert.Equal(new[] { ApiAnswers.GashaId }, Shown<GashaHeaderBanner>().Select(x => x.RelationData.Id));
			Click(Shown<GashaButton>().Single(), "tapField");
			Click(Shown<GashaCastDialog>().Single(), "castButton");
			World.Run(() => Shown<GashaDirectionWindow>().Any());
			Click(Shown<GashaDirectionWindow>().Single(), "skipButton");
			World.Run(() => Shown<GashaResultWindow>().Any());

			var request = (CastGashaRequest)ApiServer.LastRequest("/cast_gasha");
			Assert.Equal(ApiAnswers.GashaId + " ジェニー 300 x1", request.Id + " " + request.Currency.Type + " " + request.Currency.Count + " x" + request.TotalCastCount);
			var cards = Shown<GashaResultWindow>().Single().GetComponentsInChildren<Icon.SkillCardIcon>(true);
			Assert.Equal(new[] { "Card_Gon_0001" }, cards.Select(x => x.Id));
		}

		[Fact]
		public void SkillCardStrengtheningSendsBaseAndMaterialsAndShowsTheNewLevel()
		{
			Load("Str");
			Window<CardStrengtheningWindow>(WindowType.SkillCardStrengtheing, prefab =>
			{
				var status = Get<SkillCardStatusView>(prefab, "statusView");
				foreach (var row in new[] { "hpVariation", "apVariation", "attackVariation", "defenceVariation" }) VariationParts(Get<StatusVariation>(status, row));
				var list = Get<StrengtheningCardList>(prefab, "cardList");
				Placeholders.Fill(list.GetComponent<CardListDecoration>(), 1);
				var layout = Get<StrengtheningCardListLayout>(list, "layout");
				Get<UnityEngine.UI.ScrollRect>(layout, "scrollRect").viewport.sizeDelta = new Vector2(500f, 500f);
				var item = Get<StrengtheningCardListItem>(layout, "itemPrefab");
				Placeholders.Path(item.transform, "IconRoot");
				var icon = Get<Icon.SkillCardIcon>(item, "cardIconPrefab");
				Placeholders.Fill(icon, 1);
				Get<IconImage>(icon, "frameImage").gameObject.AddComponent<Button>();
			});
			Window<CardStrengtheningConfirmation>(WindowType.SkillCardStrengtheningConfirmation);
			Window<SkillCardDirection>(WindowType.SkillCardDirection, prefab =>
			{
				var bundle = Get<CardStatusVariationBundle>(prefab, "statusResultVariation");
				StatusParts(bundle);
				VariationParts(Part<StatusVariation>(bundle, "SkillLv"));
				VariationParts(Get<StatusVariation>(prefab, "skillLevelUpResultVariation"));
			});
			var ui = StartUi();
			Placeholders.Path(CutIn("cutin/strengthcard", "StrengthCard.prefab").transform, "Content/IconRoot");

			var window = ui.AddWindow(WindowType.SkillCardStrengtheing, Layer.Back);
			Func<string, UnityEngine.UI.Button> card = id => Get<IconImage>(Shown<Icon.SkillCardIcon>().First(x => x.Id == id && x.GetComponentInParent<StrengtheningCardList>() != null), "frameImage").GetComponent<Button>();
			World.Run(() => Shown<Icon.SkillCardIcon>().Count(x => x.GetComponentInParent<StrengtheningCardList>() != null) == 3);
			Engine.RunFrames(2);
			Click(card("c1"));
			Click(window, "nextButton");
			Click(card("c2"));
			Click(window, "determButton");
			Click(Shown<CardStrengtheningConfirmation>().Single(), "okButton");
			World.Run(() => Shown<SkillCardDirection>().Any());

			var request = (StrengthenSkillCardRequest)ApiServer.LastRequest("/strengthen_skill_card");
			Assert.Equal("c1 <- c2", request.SkillCardId + " <- " + string.Join(",", request.MaterialSkillCardIds));
			Assert.Equal(new[] { "c1", "c3" }, Get<StrengtheningCardList>(window, "cardList").ParamList.Select(x => x.card.Id).OrderBy(x => x));
			Assert.Equal("Lv.<size=150%><#FFFFFFFF>3</color></size>/50", Get<SyncText>(Get<SkillCardStatusView>(window, "statusView"), "levelText").text);
		}

		[Fact]
		public void PiecesReleaseAndAwakenTheirCharacters()
		{
			Load("Piece");
			Window<PieceManageWindow>(WindowType.PieceManageWindow, prefab =>
			{
				foreach (var filter in new[] { "filterReleased", "filterNotYet", "filterRarity" }) Get<UnityEngine.UI.Toggle>(prefab, filter).isOn = true;
				foreach (var info in new[] { "Unreleased", "Released", "Max" }) Placeholders.Path(Get<MultiSpriteImage>(Get<CharacterPieceItem>(prefab, "itemPrefab"), "releaseInfo").transform, info);
			});
			Window<CharacterReleaseDirection>(WindowType.PieceCharacterReleaseDirection, prefab =>
			{
				Scenes.Set(prefab, "rarity3Parameter", new CharacterReleaseDirection.PlayParameter { front = "front", back = "back", star = "star" });
				var name = Part<SyncText>(prefab, "NameText");
				name.gameObject.AddComponent<Spine.Unity.BoneFollowerGraphic>();
				name.gameObject.AddComponent<SpineSlotColorFollower>();
			});
			Window<AwakenConfirmationWindow>(WindowType.PieceAwakenConfirmation);
			Window<CharacterAwakenDirection>(WindowType.PieceCharacterAwakenDirection, prefab =>
			{
				Part<SpineSlotColorFollower>(prefab, "TextRoot");
				foreach (var root in new[] { "TextRoot/TextHPRoot", "TextRoot/TextAPRoot", "TextRoot/TextAKRoot", "TextRoot/TextDFRoot", "LevelUpRoot" })
				{
					Part<SyncText>(Placeholders.Path(prefab.transform, root), "Before");
					Part<SyncText>(Placeholders.Path(prefab.transform, root), "After");
				}
			});
			var ui = StartUi();
			var release = CutIn("cutin/release", "Kaihou.prefab");
			Part<IconImage>(release.transform, "CharacterIcon");
			Placeholders.Path(release.transform, "KakeraRoot");
			Part<Utility.SpineUIController>(release.transform, "FrontStar");
			var awaken = CutIn("cutin/awaken", "Kakusei.prefab");
			Part<IconImage>(awaken.transform, "Image");
			Part<IconImage>(awaken.transform, "Image2");

			ui.AddWindow(WindowType.PieceManageWindow, Layer.Back);
			Func<string, CharacterPieceItem> item = id => Shown<CharacterPieceItem>().First(x => Get<string>(x, "pieceId") == id);
			Func<string, string> state = id => string.Join(" ", new[] { "Unreleased", "Released", "Max" }.Where(x => Get<MultiSpriteImage>(item(id), "releaseInfo").transform.Find(x).gameObject.activeSelf))
				+ " " + Get<SyncText>(item(id), "beforeLevel").text + "→" + Get<SyncText>(item(id), "afterLevel").text;
			World.Run(() => Shown<CharacterPieceItem>().Count() == 2);
			Assert.Equal("Unreleased →", state("Chr_Kil_5010"));
			Assert.Equal("Released 0→1", state("Chr_Gon_5010"));

			Click(item("Chr_Kil_5010"), "releaseButton");
			World.Run(() => Shown<CharacterReleaseDirection>().Any());
			Assert.Equal("Chr_Kil_5010", ((ReleaseCharacterRequest)ApiServer.LastRequest("/release_character")).CharacterId);
			Assert.Equal("Released 0→1", state("Chr_Kil_5010"));

			Click(item("Chr_Gon_5010"), "releaseButton");
			Click(Shown<AwakenConfirmationWindow>().Single(), "okButton");
			World.Run(() => Shown<CharacterAwakenDirection>().Any());
			var awakenRequest = (AwakenCharacterRequest)ApiServer.LastRequest("/awaken_character");
			Assert.Equal("Chr_Gon_5010 10+0", awakenRequest.CharacterId + " " + awakenRequest.UseCharacterPieceCount + "+" + awakenRequest.UseUniversalPieceCount);
			Assert.Equal("Released 1→2", state("Chr_Gon_5010"));
		}

		[Fact]
		public void DeckEditIsSavedWithUpdateTeamsWhenTheWindowCloses()
		{
			Load("Team");
			Window<DeckWindow>(WindowType.Deck, prefab =>
			{
				Placeholders.Fill(Get<UnityEngine.UI.ScrollRect>(prefab, "scrollView").gameObject.AddComponent<ScrollRectSnap>(), 1);
				var deckPrefab = Get<Deck>(prefab, "deckPrefab");
				for (var i = 0; i < 3; i++) Get<List<DeckCharacter>>(deckPrefab, "characters").Add(Part<DeckCharacter>(deckPrefab, "Character" + i));
				foreach (var character in Get<List<DeckCharacter>>(deckPrefab, "characters")) Placeholders.Fill(character, 1);
			});
			var ui = StartUi();

			var window = (DeckWindow)ui.AddWindow(WindowType.Deck, Layer.Back);
			World.Run(() => Shown<Deck>().Any() && !window.IsMoving && Get<Deck>(window, "currentDeck") != null);
			Assert.Equal(new[] { "1", null, null }, Shown<Deck>().Single().SlotEquipmentDataList.Values.Select(x => x.characterInstanceId));
			var sent = ApiServer.LastRequest("/update_teams");
			Get<UnityEngine.UI.InputField>(window, "teamNameEditor").onEndEdit.Invoke("新チーム");
			Click(window, "omakaseButton");
			Click(Shown<UI.Dialog.CommonDialog>().Single(), "yesButton");
			Assert.Same(sent, ApiServer.LastRequest("/update_teams"));
			window.CloseWindow();
			World.Run(() => ApiServer.LastRequest("/update_teams") != sent);

			var team = ((UpdateTeamsRequest)ApiServer.LastRequest("/update_teams")).Teams.Single();
			Assert.Equal("1 新チーム", team.Id + " " + team.Name);
			Assert.Equal(new[] { "0:1", "1:2" }, team.Slots.Select(x => x.Order + ":" + x.CharacterId));
		}
	}
}

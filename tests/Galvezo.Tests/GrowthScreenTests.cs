using System;
using System.Collections.Generic;
using System.Linq;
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
using UnityEngine;
using Xunit;
using Button = Galvezo.UI.Button;
using GashaButton = Galvezo.UI.Gasha.GashaButton;

namespace Galvezo.Tests
{
	// The growth screens (gasha, character strengthening and limit break, skill cards, pieces, deck), each opened from the
	// host's Lobby by the footer's buttons, talking to the API stand-in.
	public class GrowthScreenTests : IDisposable
	{
		/// <summary>The host's Lobby, and the screen that the footer's buttons open (the character screens under its character button).</summary>
		static T Open<T>(params string[] buttons) where T : Window
		{
			// The toggles are switched on in the order given, so the character screens need
			// "charaButton" before their own button.
			World.EnterLobby();
			var footer = Controller.Instance.GetFooter();
			foreach (var button in buttons) Get<UnityEngine.UI.Toggle>(footer, button).isOn = true;
			return World.Opened<T>();
		}

		public void Dispose()
		{
			// Runs after each test, so the next test does not start with the lobby session left
			// connected.
			if (Network.LobbyServer.Session.Instance != null) Network.LobbyServer.Session.Instance.Disconnect();
		}

		static T Get<T>(object target, string field)
		{
			return Scenes.Get<T>(target, field);
		}

		static void Click(UnityEngine.UI.Button button)
		{
			// Waits, with 5 as the limit, until the button is interactable, then taps it and runs
			// two frames for the tap's handlers to follow through.
			World.Run(() => button.IsInteractable(), 5f);
			Taps.Click(button);
			Engine.RunFrames(2);
		}

		static void Click(object owner, string button)
		{
			Click(Get<UnityEngine.UI.Button>(owner, button));
		}

		[Fact]
		public void TheFootersCharacterButtonsOpenTheirScreenAgainAfterHome()
		{
			World.EnterLobby();
			var footer = Controller.Instance.GetFooter();
			Action<string> tap = button => Get<UnityEngine.UI.Toggle>(footer, button).isOn = true;
			// Each screen is opened twice, through the character button and then its own button,
			// to show that it opens again after going home.
			foreach (var button in new[] { "trainingButton", "trainingButton", "organizationButton", "organizationButton" })
			{
				tap("charaButton");
				tap(button);
				Window window;
				if (button == "trainingButton") window = World.Opened<StrengtheningWindow>();
				else
				{
					var deck = World.Opened<DeckWindow>();
					// The deck screen is only left once its deck is loaded and it has stopped
					// moving.
					World.Run(() => Get<Deck>(deck, "currentDeck") != null && !deck.IsMoving);
					window = deck;
				}
				tap("homeButton");
				// A destroyed Unity object converts to false, so this waits until the window is
				// closed.
				World.Run(() => !window);
			}
			Assert.Empty(World.Problems);
		}

		[Fact]
		public void MaterialSelectorKeepsToStockCapAndGold()
		{
			World.EnterLobby();
			var holder = GameObject.Find("LobbyPrefabHolder").GetComponent<PrefabHolder>();
			// A copy of the strengthener prefab's material selector, used on its own without the
			// strengthening screen.
			var selector = UnityEngine.Object.Instantiate(Get<MaterialSelector>(Scenes.Prefab<CharacterStrengthener>(holder), "materialSelector"));
			Func<MaterialItem, Button> plus = item => Get<Button>(item, "plusButton");
			// The cap allows another material only while the total exp is under 1000.
			selector.CanAddMaterial = () => selector.ObtainTotalExp < 1000;
			var stock = new Dictionary<string, int> { { "CharaStrMat_Small", 5 }, { "CharaStrMat_Medium", 2 } };
			// The second argument is the gold available and the fourth the exp rate: 1000 gold,
			// rate 1.5.
			selector.Setup(stock, 1000, 1f, 1.5f, () => { });

			// Three small ones reach 3 x 100 x 1.5 = 450, under the cap; the medium one adds 500 x
			// 1.5 = 750 for 1200, so the direct Plus after it is refused and Small stays at 3.
			for (var i = 0; i < 3; i++) Click(plus(selector.Small));
			Click(plus(selector.Medium));
			selector.Small.Plus();

			// 3 x 100 + 500 exp at rate 1.5; the cap stops the fourth small one; no large ones owned.
			Assert.Equal(new[] { 3, 1, 0 }, new[] { selector.Small.SelectCount, selector.Medium.SelectCount, selector.Large.SelectCount });
			Assert.Equal(1200, selector.ObtainTotalExp);
			Assert.Equal(600, selector.NeedsTotalGold);
			// Once the cap is reached the small plus button is disabled; the large one is disabled
			// because none are in stock.
			Assert.False(plus(selector.Small).interactable);
			Assert.False(plus(selector.Large).interactable);
			Assert.True(selector.CanStrength);

			// Without the cap the long tap takes every owned one, but the gold for them is more than there is.
			selector.CanAddMaterial = () => true;
			// With only 400 gold and rate 1, the selection below costs more than there is.
			selector.Setup(stock, 400, 1f, 1f, () => { });
			// The long tap selects all five small ones owned, and the further Plus cannot go past
			// the stock.
			plus(selector.Small).onLongTap.Invoke();
			selector.Small.Plus();
			Assert.Equal(5, selector.Small.SelectCount);
			Assert.False(selector.CanStrength);
			// Not enough gold also colours the needed gold red.
			Assert.Equal(Color.red, Get<SyncText>(selector, "needsGold").color);

			// Auto select: the larger material while the rest is more than it adds over the next smaller one.
			selector.Setup(stock, 100000, 1f, 1f, () => { });
			// Worked example at rate 1 with 1200 needed: medium ones are taken while the rest
			// exceeds 500 − 100, giving 2 x 500; the remaining 200 takes 2 small ones, so 2, 2, 0
			// is exactly 1200.
			selector.CalcTotalNeedExpToMaxLevel = () => 1200;
			selector.AutoSelect();
			Assert.Equal(new[] { 2, 2, 0 }, new[] { selector.Small.SelectCount, selector.Medium.SelectCount, selector.Large.SelectCount });
		}

		/// <summary>The character screen (its list from /get_characters) with the character chosen and "select" pressed.</summary>
		static StrengtheningWindow ChooseForStrengthening(string characterId)
		{
			var window = Open<StrengtheningWindow>("charaButton", "trainingButton");
			// The list holds the two characters from /get_characters; the two extra frames let the
			// icons finish their setup before one is tapped.
			World.Run(() => Shown<Icon.CharacterIcon>().Count() == 2);
			Engine.RunFrames(2);
			Assert.Equal(new[] { "1", "2" }, Shown<Icon.CharacterIcon>().Select(x => Get<string>(x, "characterId")).OrderBy(x => x));
			var chosen = Shown<Icon.CharacterIcon>().First(x => Get<string>(x, "characterId") == characterId);
			// A character icon is tapped through the Button on its iconBackGround image.
			Click(Get<IconImage>(chosen, "iconBackGround").GetComponent<Button>());
			Click(window, "selectButton");
			return window;
		}

		static IEnumerable<T> Shown<T>() where T : Component
		{
			// FindObjectsOfType returns only active objects, so this lists what is on screen.
			return UnityEngine.Object.FindObjectsOfType<T>();
		}

		[Fact]
		public void StrengtheningSendsTheSelectedMaterialsAndShowsTheNewLevel()
		{
			// Character "2" opens the strengthener, and three small materials are sent with it.
			ChooseForStrengthening("2");
			var strengthener = Shown<CharacterStrengthener>().Single();
			var materials = Get<MaterialSelector>(strengthener, "materialSelector");
			for (var i = 0; i < 3; i++) Click(materials.Small, "plusButton");
			Click(strengthener, "invokeButton");
			// The strengthening direction appearing means the API answer has arrived.
			World.Run(() => Shown<CharacterDirection>().Any());

			var request = (StrengthenCharacterRequest)ApiServer.LastRequest("/strengthen_character");
			Assert.Equal("2", request.CharacterId);
			// The request's materials joined as "id:count", here a single entry of three small
			// ones.
			Assert.Equal("CharaStrMat_Small:3", string.Join(",", request.Materials.Select(m => m.Id + ":" + m.Count)));
			var level = Get<Component>(strengthener, "strengthStatusVariation").transform.Find("Level/lavelText").GetComponent<SyncText>();
			// After strengthening, the status shows level 5 with the cap of 20.
			Assert.Equal("Lv5/20", level.text);
			Assert.Empty(World.Problems);
		}

		[Fact]
		public void LimitBreakAtTheCapSendsTheCharacterAndRaisesTheCap()
		{
			// Character "1" is at its level cap, so the screen shows the limit breaker, whose
			// level text gives level 30 and the new cap of 40.
			ChooseForStrengthening("1");
			var breaker = Shown<CharacterLimitBreaker>().Single();
			Assert.Equal("Lv.30/<#F6FF23FF><size=150%>40</size></color>", Get<SyncText>(Get<LimitBreakStatus>(breaker, "limitBreakStatus"), "levelText").text);
			Click(breaker, "invokeButton");
			Click(Shown<UI.Dialog.CommonDialog>().Single(), "yesButton");
			// After the confirmation the break direction plays and the strengthener replaces the
			// breaker.
			World.Run(() => Shown<LimitBreakDirection>().Any() && Shown<CharacterStrengthener>().Any());

			Assert.Equal("1", ((LimitBreakCharacterRequest)ApiServer.LastRequest("/limit_break_character")).CharacterId);
			var after = Get<LevelVariation>(Shown<LimitBreakDirection>().Single(), "levelVariation").transform.Find("after").GetComponent<SyncText>();
			Assert.Equal("30→40", after.text);
			// The breaker has been destroyed.
			Assert.False(breaker);
			Assert.Empty(World.Problems);
		}

		[Fact]
		public void GashaListsTheGashasAndACastShowsTheCardsDrawn()
		{
			Open<GashaMainWindow>("gasyaButton");
			World.Run(() => Shown<GashaButton>().Any());
			Assert.Equal(new[] { ApiAnswers.GashaId }, Shown<GashaHeaderBanner>().Select(x => x.RelationData.Id));
			Click(Shown<GashaButton>().Single(), "tapField");
			Click(Shown<GashaCastDialog>().Single(), "castButton");
			World.Run(() => Shown<GashaDirectionWindow>().Any());
			// Skipping the draw presentation leads to the result window.
			Click(Shown<GashaDirectionWindow>().Single(), "skipButton");
			World.Run(() => Shown<GashaResultWindow>().Any());

			var request = (CastGashaRequest)ApiServer.LastRequest("/cast_gasha");
			// A single cast of that gasha, paid with 300 of the currency named here.
			Assert.Equal(ApiAnswers.GashaId + " ジェニー 300 x1", request.Id + " " + request.Currency.Type + " " + request.Currency.Count + " x" + request.TotalCastCount);
			var cards = Shown<GashaResultWindow>().Single().GetComponentsInChildren<Icon.SkillCardIcon>(true);
			Assert.Equal(new[] { "Card_Gon_0001" }, cards.Select(x => x.Id));
			Assert.Empty(World.Problems);
		}

		[Fact]
		public void SkillCardStrengtheningSendsBaseAndMaterialsAndShowsTheNewLevel()
		{
			var window = Open<CardStrengtheningWindow>("charaButton", "sceneButton");
			// Finds a card only inside the strengthening card list, so icons elsewhere on screen
			// are ignored, and taps the Button on its frameImage.
			Func<string, UnityEngine.UI.Button> card = id => Get<IconImage>(Shown<Icon.SkillCardIcon>().First(x => x.Id == id && x.GetComponentInParent<StrengtheningCardList>() != null), "frameImage").GetComponent<Button>();
			World.Run(() => Shown<Icon.SkillCardIcon>().Count(x => x.GetComponentInParent<StrengtheningCardList>() != null) == 3);
			Engine.RunFrames(2);
			// c1 is chosen as the base, then "next" switches to choosing materials, where c2 is
			// taken.
			Click(card("c1"));
			Click(window, "nextButton");
			Click(card("c2"));
			Click(window, "determButton");
			Click(Shown<CardStrengtheningConfirmation>().Single(), "okButton");
			World.Run(() => Shown<SkillCardDirection>().Any());

			var request = (StrengthenSkillCardRequest)ApiServer.LastRequest("/strengthen_skill_card");
			// The request carries the base and its materials as "c1 <- c2".
			Assert.Equal("c1 <- c2", request.SkillCardId + " <- " + string.Join(",", request.MaterialSkillCardIds));
			// The material c2 was used up, so only c1 and c3 remain in the list.
			Assert.Equal(new[] { "c1", "c3" }, Get<StrengtheningCardList>(window, "cardList").ParamList.Select(x => x.card.Id).OrderBy(x => x));
			// The base card is now level 3 of 50.
			Assert.Equal("Lv.<size=150%><#FFFFFFFF>3</color></size>/50", Get<SyncText>(Get<SkillCardStatusView>(window, "statusView"), "levelText").text);
			Assert.Empty(World.Problems);
		}

		[Fact]
		public void PiecesReleaseAndAwakenTheirCharacters()
		{
			Open<PieceManageWindow>("charaButton", "pieceButton");
			Func<string, CharacterPieceItem> item = id => Shown<CharacterPieceItem>().First(x => Get<string>(x, "pieceId") == id);
			// A piece's state reads as the names of its active release-info children among
			// Unreleased, Released and Max, then "before→after" of its level texts.
			Func<string, string> state = id => string.Join(" ", new[] { "Unreleased", "Released", "Max" }.Where(x => Get<MultiSpriteImage>(item(id), "releaseInfo").transform.Find(x).gameObject.activeSelf))
				+ " " + Get<SyncText>(item(id), "beforeLevel").text + "→" + Get<SyncText>(item(id), "afterLevel").text;
			World.Run(() => Shown<CharacterPieceItem>().Count() == 2);
			// The unreleased piece shows empty level texts; the released one would go from 0 to 1.
			Assert.Equal("Unreleased →", state("Chr_Kil_5010"));
			Assert.Equal("Released 0→1", state("Chr_Gon_5010"));

			// Releasing Kil's piece sends its id and leaves it released at 0→1.
			Click(item("Chr_Kil_5010"), "releaseButton");
			World.Run(() => Shown<CharacterReleaseDirection>().Any());
			Assert.Equal("Chr_Kil_5010", ((ReleaseCharacterRequest)ApiServer.LastRequest("/release_character")).CharacterId);
			Assert.Equal("Released 0→1", state("Chr_Kil_5010"));

			// Tapping Gon's released piece awakens it after the confirmation.
			Click(item("Chr_Gon_5010"), "releaseButton");
			Click(Shown<AwakenConfirmationWindow>().Single(), "okButton");
			World.Run(() => Shown<CharacterAwakenDirection>().Any());
			var awakenRequest = (AwakenCharacterRequest)ApiServer.LastRequest("/awaken_character");
			// The awakening used 10 of the character's own pieces and no universal pieces, moving
			// it from 1→2.
			Assert.Equal("Chr_Gon_5010 10+0", awakenRequest.CharacterId + " " + awakenRequest.UseCharacterPieceCount + "+" + awakenRequest.UseUniversalPieceCount);
			Assert.Equal("Released 1→2", state("Chr_Gon_5010"));
			Assert.Empty(World.Problems);
		}

		[Fact]
		public void DeckEditIsSavedWithUpdateTeamsWhenTheWindowCloses()
		{
			var window = Open<DeckWindow>("charaButton", "organizationButton");
			World.Run(() => Shown<Deck>().Any() && !window.IsMoving && Get<Deck>(window, "currentDeck") != null);
			// The loaded team has character "1" in its first slot and the other two empty.
			Assert.Equal(new[] { "1", null, null }, Shown<Deck>().Single().SlotEquipmentDataList.Values.Select(x => x.characterInstanceId));
			// The last update request before any editing, which may be null; later requests are
			// compared against it.
			var sent = ApiServer.LastRequest("/update_teams");
			Taps.Type(Get<UnityEngine.UI.InputField>(window, "teamNameEditor"), "新チーム");
			Click(window, "omakaseButton");
			Click(Shown<UI.Dialog.CommonDialog>().Single(), "yesButton");
			// Renaming and the automatic pick send nothing: the same request is still the last
			// one.
			Assert.Same(sent, ApiServer.LastRequest("/update_teams"));
			Get<UnityEngine.UI.Toggle>(Controller.Instance.GetFooter(), "homeButton").isOn = true;
			// Going home closes the deck window, and the save request is sent then.
			World.Run(() => ApiServer.LastRequest("/update_teams") != sent);

			var team = ((UpdateTeamsRequest)ApiServer.LastRequest("/update_teams")).Teams.Single();
			Assert.Equal("1 新チーム", team.Id + " " + team.Name);
			// The automatic pick kept character 1 in slot 0 and put character 2 in slot 1.
			Assert.Equal(new[] { "0:1", "1:2" }, team.Slots.Select(x => x.Order + ":" + x.CharacterId));
			Assert.Empty(World.Problems);
		}
	
		[Fact]
		public void DeckSlotTakesACharacterFromTheListAndACardFromTheEquipment()
		{
			var window = Open<DeckWindow>("charaButton", "organizationButton");
			World.Run(() => Get<Deck>(window, "currentDeck") != null && !window.IsMoving);
			// The current deck's first character slot.
			var slot = Get<List<DeckCharacter>>(Get<Deck>(window, "currentDeck"), "characters")[0];
			World.Click(slot, "OnSelect");
			var list = World.Opened<DeckCharacterList>();
			Func<string, Button> character = id => Get<IconImage>(list.GetComponentsInChildren<Icon.CharacterIcon>().First(x => Get<string>(x, "characterId") == id), "iconBackGround").GetComponent<Button>();
			World.Run(() => list.GetComponentsInChildren<Icon.CharacterIcon>().Length == 2);
			Engine.RunFrames(2);
			// A long tap opens the character's detail, which its common button closes again.
			character("2").onLongTap.Invoke();
			Click(World.Opened<CharacterDetail>().transform.Find("Button_Common@button").GetComponent<Button>());
			var bar = list.GetComponent<CharacterListDecoration>();
			Click(bar, "sortButton");
			// A sort option and the filter's OK are gone through before the pick, and the list
			// still offers character "2" after them.
			Click(Get<Transform>(World.Opened<SortWindow>(), "contentRoot").GetChild(1).GetComponent<Button>());
			Click(bar, "filterButton");
			Click(World.Opened<FilterDialog>(), "okButton");
			Click(character("2"));
			// Choosing a character closes the list.
			World.Run(() => !list);

			World.Click(slot, "OnSelectSkillCard");
			var equipment = World.Opened<SkillCardEquipmentWindow>();
			World.Run(() => equipment.GetComponentsInChildren<Icon.SkillCardIcon>().Any(x => x.Id == "c1"));
			// Card c1 is chosen and confirmed, which closes the equipment window.
			Click(Get<IconImage>(equipment.GetComponentsInChildren<Icon.SkillCardIcon>().First(x => x.Id == "c1"), "frameImage").GetComponent<Button>());
			Click(equipment.transform.Find("button_decision_ok").GetComponent<Button>());
			World.Run(() => !equipment);
			// As before, the team is only saved when the deck window closes on going home.
			var sent = ApiServer.LastRequest("/update_teams");
			Get<UnityEngine.UI.Toggle>(Controller.Instance.GetFooter(), "homeButton").isOn = true;
			World.Run(() => ApiServer.LastRequest("/update_teams") != sent);

			var team = ((UpdateTeamsRequest)ApiServer.LastRequest("/update_teams")).Teams.Single();
			// The saved team has one slot, at order 0, with character 2 and card c1.
			Assert.Equal(new[] { "0:2 c1" }, team.Slots.Select(x => x.Order + ":" + x.CharacterId + " " + string.Join(",", x.SkillCards.Select(c => c.Id))));
			Assert.Empty(World.Problems);
		}
	}
}

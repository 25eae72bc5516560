// The host's part of the Lobby scene's growth screens that the footer opens (deck, character strengthening and limit break,
// skill cards, pieces, gasha): their window prefabs and the windows these open in turn, with the named parts their code finds
// by path.
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Icon;
using Galvezo.UI;
using Galvezo.UI.Gasha;
using Galvezo.UI.Piece;
using Galvezo.UI.Strengthening;
using Galvezo.UI.Strengthening.Character;
using Galvezo.UI.Strengthening.SkillCard;
using Galvezo.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Host
{
    public static partial class Scenes
    {
        /// <summary>Window prefabs of the growth screens in the Lobby scene's "LobbyPrefabHolder": the footer's five screens, the windows
        /// they open, and the detail windows (card, character, item, gokui) that their lists open on a long tap.</summary>
        public static readonly Dictionary<WindowType, Type> GrowthWindows = new Dictionary<WindowType, Type>
        {
            { WindowType.Deck, typeof(Galvezo.UI.Deck.DeckWindow) },
            { WindowType.DeckCharacterList, typeof(Galvezo.UI.Deck.DeckCharacterList) },
            { WindowType.TeamSelectDialog, typeof(Galvezo.UI.Deck.TeamSelectDialog) },
            { WindowType.SkillCardEquipment, typeof(Galvezo.UI.Deck.SkillCardEquipmentWindow) },
            { WindowType.SortWindow, typeof(SortWindow) },
            { WindowType.FilterDialog, typeof(FilterDialog) },
            { WindowType.GokuiDetailWindow, typeof(Galvezo.UI.Deck.GokuiDetailWindow) },
            { WindowType.ActiveGokuiDetailPopup, typeof(Galvezo.UI.Deck.ActiveGokuiDetailPopup) },
            { WindowType.CharacterStrengthening, typeof(StrengtheningWindow) },
            { WindowType.CharacterStrengthener, typeof(CharacterStrengthener) },
            { WindowType.CharacterLimitBreaker, typeof(CharacterLimitBreaker) },
            { WindowType.CharacterDirection, typeof(CharacterDirection) },
            { WindowType.CharacterLimitBreakDirection, typeof(LimitBreakDirection) },
            { WindowType.SkillCardStrengtheing, typeof(CardStrengtheningWindow) },
            { WindowType.SkillCardStrengtheningConfirmation, typeof(CardStrengtheningConfirmation) },
            { WindowType.SkillCardDirection, typeof(SkillCardDirection) },
            { WindowType.PieceManageWindow, typeof(PieceManageWindow) },
            { WindowType.PieceAwakenConfirmation, typeof(AwakenConfirmationWindow) },
            { WindowType.PieceCharacterAwakenDirection, typeof(CharacterAwakenDirection) },
            { WindowType.PieceCharacterReleaseDirection, typeof(CharacterReleaseDirection) },
            { WindowType.GashaMainWindow, typeof(GashaMainWindow) },
            { WindowType.GashaCastDialog, typeof(GashaCastDialog) },
            { WindowType.GashaDirectionWindow, typeof(GashaDirectionWindow) },
            { WindowType.GashaResultWindow, typeof(GashaResultWindow) },
            { WindowType.GashaCharacterReleaseDirectionWindow, typeof(GashaCharacterReleaseDirectionWindow) },
            { WindowType.DetailCard, typeof(SkillCardDetailWindow) },
            { WindowType.DetailCharacter, typeof(CharacterDetail) },
            { WindowType.DetailItem, typeof(Galvezo.UI.Common.ItemDetail) },
        };

        /// <summary>The growth screens' prefabs in the holder, shaped as the scene has them.</summary>
        static void BuildGrowthScreens(PrefabHolder holder)
        {
            AddPrefabs(holder, GrowthWindows);
            BuildStrengthening(holder);
            BuildSkillCards(holder);
            BuildPieces(holder);
            BuildGasha(holder);
            BuildDeck(holder);
            BuildDetails(holder);
            Complete(holder, GrowthWindows.Keys);
        }

        /// <summary>The character list (a viewport that shows the icons, an icon tapped on its background),
        /// the strengthener's and direction's status rows, the limit breaker's material row, the limit break direction's level.</summary>
        static void BuildStrengthening(PrefabHolder holder)
        {
            var list = Get<StrengtheningCharacterList>(Prefab<StrengtheningWindow>(holder), "characterList");
            Tappable(Get<CharacterIcon>(ListItem<StrengtheningCharacterListItem>(Get<Component>(list, "layout")), "characterIconPrefab"));

            StatusParts(Get<Component>(Prefab<CharacterStrengthener>(holder), "strengthStatusVariation"));
            StatusParts(Get<Component>(Prefab<CharacterDirection>(holder), "statusVariation"));
            var breaker = Prefab<CharacterLimitBreaker>(holder);
            var materials = Placeholders.Path(breaker.transform, "Materials");
            for (var i = 0; i < 4; i++) Part<MaterialItem>(materials, "Material" + i);
            Set(breaker, "materialRoots", new[] { materials.gameObject });
            var level = Get<LevelVariation>(Prefab<LimitBreakDirection>(holder), "levelVariation");
            Part<SyncText>(level.transform, "before");
            Part<SyncText>(level.transform, "after");
        }

        /// <summary>The card screen's status rows, its card list (viewport, an item's icon root, an icon tapped on its frame), and
        /// the direction's status rows with the skill level.</summary>
        static void BuildSkillCards(PrefabHolder holder)
        {
            var window = Prefab<CardStrengtheningWindow>(holder);
            var status = Get<SkillCardStatusView>(window, "statusView");
            foreach (var row in new[] { "hpVariation", "apVariation", "attackVariation", "defenceVariation" }) VariationParts(Get<StatusVariation>(status, row));
            Tappable(Get<SkillCardIcon>(ListItem<StrengtheningCardListItem>(Get<Component>(Get<Component>(window, "cardList"), "layout")), "cardIconPrefab"));

            var direction = Prefab<SkillCardDirection>(holder);
            var bundle = Get<CardStatusVariationBundle>(direction, "statusResultVariation");
            StatusParts(bundle);
            VariationParts(Part<StatusVariation>(bundle.transform, "SkillLv"));
            VariationParts(Get<StatusVariation>(direction, "skillLevelUpResultVariation"));
        }

        /// <summary>The piece list's filters (all on) and an item's release marks; the release direction's animations per rarity and
        /// its name text that follows the spine; the awaken direction's status texts.</summary>
        static void BuildPieces(PrefabHolder holder)
        {
            var window = Prefab<PieceManageWindow>(holder);
            foreach (var filter in new[] { "filterReleased", "filterNotYet", "filterRarity" }) Get<UnityEngine.UI.Toggle>(window, filter).isOn = true;
            var releaseInfo = Get<MultiSpriteImage>(Get<CharacterPieceItem>(window, "itemPrefab"), "releaseInfo").transform;
            foreach (var info in new[] { "Unreleased", "Released", "Max" }) Placeholders.Path(releaseInfo, info);

            var release = Prefab<CharacterReleaseDirection>(holder);
            foreach (var rarity in new[] { "rarity3Parameter", "rarity4Parameter", "rarity5Parameter" })
                Set(release, rarity, new CharacterReleaseDirection.PlayParameter { front = "front", back = "back", star = "star" });
            var name = Part<SyncText>(release.transform, "NameText");
            name.gameObject.AddComponent<Spine.Unity.BoneFollowerGraphic>();
            name.gameObject.AddComponent<SpineSlotColorFollower>();

            var awaken = Prefab<CharacterAwakenDirection>(holder);
            Part<SpineSlotColorFollower>(awaken.transform, "TextRoot");
            foreach (var root in new[] { "TextRoot/TextHPRoot", "TextRoot/TextAPRoot", "TextRoot/TextAKRoot", "TextRoot/TextDFRoot", "LevelUpRoot" })
            {
                Part<SyncText>(awaken.transform, root + "/Before");
                Part<SyncText>(awaken.transform, root + "/After");
            }
        }

        /// <summary>The gasha banner's icon, a gasha button's remaining count under "Remaining", and the direction's spine per direction type.</summary>
        static void BuildGasha(PrefabHolder holder)
        {
            var window = Prefab<GashaMainWindow>(holder);
            Get<GashaHeaderBanner>(Get<GashaHeaderBannerView>(window, "headerBannerView"), "headerBannerPrefab").gameObject.AddComponent<IconImage>();
            var button = Get<GashaButton>(Get<GashaButtonView>(window, "gashaButtonView"), "gashaButtonPrefab");
            Get<SyncText>(button, "remainingCountText").transform.SetParent(Placeholders.Path(button.transform, "Remaining"), false);

            var direction = Prefab<GashaDirectionWindow>(holder);
            Set(direction, "directionDataList", Enum.GetValues(typeof(GashaDirectionWindow.DirectionType)).Cast<GashaDirectionWindow.DirectionType>().Select(type => new GashaDirectionWindow.DirectionData
            {
                directionType = type,
                playDataList = new List<GashaDirectionWindow.PlayData> { new GashaDirectionWindow.PlayData { controller = Part<SpineUIController>(direction.transform, "Spine" + type), animationName = "play" } },
            }).ToList());
        }

        /// <summary>The deck window's snapping scroll view and a deck's three character slots (their card icons tapped, their buttons
        /// choosing the character and the cards), the
        /// character list to choose from, and the card equipment's list, icons, OK and return buttons and status values.</summary>
        static void BuildDeck(PrefabHolder holder)
        {
            var window = Prefab<Galvezo.UI.Deck.DeckWindow>(holder);
            Placeholders.Fill(Get<ScrollRect>(window, "scrollView").gameObject.AddComponent<ScrollRectSnap>(), 1);
            var deck = Get<Galvezo.UI.Deck.Deck>(window, "deckPrefab");
            for (var i = 0; i < 3; i++)
            {
                var character = Part<Galvezo.UI.Deck.DeckCharacter>(deck.transform, "Character" + i);
                Tappable(Get<SkillCardIcon>(character, "cardIconPrefab"));
                Calls(character, "OnSelect", "OnSelectSkillCard");
                Get<List<Galvezo.UI.Deck.DeckCharacter>>(deck, "characters").Add(character);
            }
            var list = Get<Component>(Prefab<Galvezo.UI.Deck.DeckCharacterList>(holder), "layout");
            Tappable(Get<CharacterIcon>(ListItem<Galvezo.UI.Deck.DeckCharacterListItem>(list), "characterIconPrefab"));
            var equipment = Prefab<Galvezo.UI.Deck.SkillCardEquipmentWindow>(holder);
            Tappable(Get<SkillCardIcon>(ListItem<Galvezo.UI.Deck.EquipmentCardListItem>(Get<Component>(Get<Component>(equipment, "cardList"), "layout")), "cardIconPrefab"));
            var view = Get<Galvezo.UI.Deck.SkillCardEquipmentView>(equipment, "equipmentView");
            Tappable(Get<CharacterIcon>(view, "characterIconPrefab"));
            Tappable(Get<SkillCardIcon>(view, "cardIconPrefab"));
            Part<Galvezo.UI.Button>(equipment.transform, "button_decision_ok");
            Part<Galvezo.UI.Button>(equipment.transform, "button_return");
            foreach (var value in equipment.GetComponentsInChildren<Galvezo.UI.Deck.StatusComparison>(true)) Part<SyncText>(value.transform, "label_value");
        }

        /// <summary>A list's item prefab with its "IconRoot", the list's viewport given room for rows (the recycling layout makes
        /// the rows that show).</summary>
        static T ListItem<T>(Component layout) where T : Component
        {
            Get<ScrollRect>(layout, "scrollRect").viewport.sizeDelta = new Vector2(500f, 500f);
            var item = Get<T>(layout, "itemPrefab");
            Placeholders.Path(item.transform, "IconRoot");
            return item;
        }

        /// <summary>An icon prefab that takes taps and long taps: the button on a character icon's background or a card icon's frame.</summary>
        static void Tappable(Component icon)
        {
            Placeholders.Fill(icon, 1);
            var image = Get<IconImage>(icon, icon is CharacterIcon ? "iconBackGround" : "frameImage");
            if (image.GetComponent<Galvezo.UI.Button>() == null) image.gameObject.AddComponent<Galvezo.UI.Button>();
        }

        /// <summary>The named parts of the windows the lists open: the sort window's rows (a button with its label and toggle) and
        /// cancel button, the character and card details' close buttons and gokui points (a card's each in a row that hides when
        /// unused), and the item detail's scroll bar.</summary>
        static void BuildDetails(PrefabHolder holder)
        {
            var sort = Prefab<SortWindow>(holder);
            var row = Get<GameObject>(sort, "sortListItemPrefab");
            row.AddComponent<Galvezo.UI.Button>();
            Part<SyncText>(row.transform, "label");
            Part<Galvezo.UI.Toggle>(row.transform, "Toggle");
            Part<Galvezo.UI.Button>(sort.transform, "Button_Cancel");

            var character = Prefab<CharacterDetail>(holder);
            Part<Galvezo.UI.Button>(character.transform, "Button_Common@button");
            foreach (var gokui in new[] { "gokui1Root", "gokui2Root", "gokui3Root" }) Part<SyncText>(Get<GameObject>(character, gokui).transform, "label_Gokui_Pt");
            var card = Prefab<SkillCardDetailWindow>(holder);
            Part<Galvezo.UI.Button>(card.transform, "Button_Agree@button");
            Set(card, "gokuiLabels", new[] { 1, 2, 3 }.Select(i => Part<SyncText>(card.transform, "Gokui" + i + "/label")).ToArray());
            var item = Get<ScrollRect>(Prefab<Galvezo.UI.Common.ItemDetail>(holder), "scrollRect");
            item.verticalScrollbar = Part<Scrollbar>(item.transform, "Scrollbar Vertical");
        }

        /// <summary>The parts of a status row: before, after and the arrow.</summary>
        static void VariationParts(Component variation)
        {
            Part<SyncText>(variation.transform, "before");
            Part<SyncText>(variation.transform, "after");
            Part<Image>(variation.transform, "common_arrow");
        }

        /// <summary>The named rows of a status bundle: HP, AP, Attack, Defense and Level.</summary>
        static void StatusParts(Component bundle)
        {
            foreach (var name in new[] { "HP", "AP", "Attack", "Defense" }) VariationParts(Part<StatusVariation>(bundle.transform, name));
            var level = Part<LevelVariation>(bundle.transform, "Level").transform;
            foreach (var name in new[] { "before", "after", "lavelText", "label_exp_next" }) Part<SyncText>(level, name);
            foreach (var name in new[] { "common_exp_gauge", "common_exp_up_gauge", "exp_gauge_base/gauge", "common_arrow" }) Part<Image>(level, name);
        }
    }
}

// The host's part of the tutorial (Lobby and Action scenes): the window that plays a tutorial, the lobby skit it opens, the
// tutorial skit's name input and its confirmation; and the names by which the tutorial's guides find their target buttons
// (TutorialSettingHoler's paths under each window), given to the parts the windows' code finds by field.
using System;
using System.Collections.Generic;
using System.Linq;
using Galvezo.UI;
using UnityEngine;

namespace Galvezo.Host
{
    public static partial class Scenes
    {
        /// <summary>Window prefabs of the tutorial in the Lobby's and Action's holders.</summary>
        public static readonly Dictionary<WindowType, Type> TutorialWindows = new Dictionary<WindowType, Type>
        {
            { WindowType.TutorialPlayerWindow, typeof(Galvezo.UI.Tutorial.TutorialPlayerWindow) },
            { WindowType.LobbySkit, typeof(Galvezo.UI.Skit.Lobby.LobbySkit) },
            { WindowType.DialogNameInput, typeof(Galvezo.UI.Dialog.NameInputDialog) },
            { WindowType.DialogNameConfirm, typeof(Galvezo.UI.Dialog.PlayerNameConfirmWindow) },
        };

        /// <summary>The tutorial's windows in a scene's holder, and the guides' target names on the holder's windows that have them:
        /// the result's "next" and quest-list buttons, the footer's buttons (sprite-swap toggles, all in one group, so that each
        /// opens its window again after another footer button), the quest select's main story and start buttons (with their rects), the chapter list's scroll
        /// area and item, the gasha button and the cast dialog's OK, the team's "omakase".</summary>
        static void BuildTutorial(PrefabHolder holder)
        {
            AddPrefabs(holder, TutorialWindows);
            Complete(holder, TutorialWindows.Keys);
            var skit = Prefab<Galvezo.UI.Skit.Lobby.LobbySkit>(holder);	// its character and text frames fade (their canvas groups), the text in the frame's "Label"
            Get<Component>(skit, "characterPrefab").gameObject.AddComponent<CanvasGroup>();
            var frame = Get<Component>(skit, "textFramePrefab");
            frame.gameObject.AddComponent<CanvasGroup>();
            Part<SyncText>(Get<Component>(frame, "frame").transform, "Label");

            var result = Prefab<Galvezo.UI.Result.ResultWindow>(holder);
            if (result != null)
            {
                Target(result, "nextButton", "button");
                Target(result, "questSelectButton", "end/button_questlist");
            }
            var footer = Prefab<FooterMenu>(holder);
            if (footer != null)
            {
                Group(footer, "Buttons", "homeButton home", "charaButton chara", "questButton quest", "gasyaButton gashya", "menuButton menu",
                    "organizationButton organization", "trainingButton training", "sceneButton scene", "pieceButton piece");
            }
            var category = Prefab<Galvezo.UI.QuestSelect.QuestCategoryWindow>(holder);
            if (category != null) Rect(category.transform.Find("Quest_Title_Area/Quest_Title_Main"));
            var select = Prefab<Galvezo.UI.QuestSelect.QuestSelectWindow>(holder);
            if (select != null) Rect(select.transform.Find("LeaveButton_Area/Quest_Leave_Bg/Common_Button_Agree_n"));
            var chapter = Prefab<Galvezo.UI.QuestSelect.Chapter.QuestChapterSelectWindow>(holder);
            if (chapter != null)
            {
                Get<Component>(chapter, "scrollRect").name = "ScrollArea";
                var item = Get<Component>(chapter, "itemPrefab");
                item.name = "QuestChapterItem";
                Swap<Galvezo.UI.Button>(item.GetComponent<UnityEngine.UI.Button>());
            }
            var gasha = Prefab<Galvezo.UI.Gasha.GashaMainWindow>(holder);
            if (gasha != null)
            {
                var view = Target(gasha, "gashaButtonView", "GashaButtonView");
                Set(view, "contentParent", view.transform);
                var button = Get<Component>(view, "gashaButtonPrefab");
                button.name = "GashaButton";
                Target(button, "tapField", "Button");
                Target(Prefab<Galvezo.UI.Gasha.GashaCastDialog>(holder), "castButton", "Button/OKButton");
            }
            var deck = Prefab<Galvezo.UI.Deck.DeckWindow>(holder);
            if (deck != null) Target(deck, "omakaseButton", "Button_Omakase");
        }

        /// <summary>The common dialog's "yes" as the tutorial's guide finds and fires it: a Galvezo.UI.Button at its path.</summary>
        static void BuildTutorialDialog(Galvezo.UI.Dialog.CommonDialog dialog)
        {
            Set(dialog, "yesButton", Swap<Galvezo.UI.Button>((UnityEngine.UI.Selectable)Target(dialog, "yesButton", "Common_window_2/button_common_ok")));
        }

        /// <summary>The part a field holds, moved to a path under its owner (the parents made where missing) and named for it.</summary>
        static Component Target(Component owner, string field, string path)
        {
            var part = Get<Component>(owner, field);
            var slash = path.LastIndexOf('/');
            part.transform.SetParent(slash < 0 ? owner.transform : Placeholders.Path(owner.transform, path.Substring(0, slash)), false);
            part.name = path.Substring(slash + 1);
            return part;
        }

        /// <summary>A UI part's rect (the guide lays its copy of the button where the button's rect is).</summary>
        static void Rect(Transform part)
        {
            if (!(part is RectTransform)) part.gameObject.AddComponent<RectTransform>();
        }

        /// <summary>The footer's toggles ("field name" each) as the scene has them: sprite-swap toggles (the guides tap
        /// those) named for the guides, in one toggle group.</summary>
        static void Group(FooterMenu footer, string name, params string[] toggles)
        {
            var group = Placeholders.Path(footer.transform, name).gameObject.AddComponent<UnityEngine.UI.ToggleGroup>();
            foreach (var pair in toggles.Select(x => x.Split(' ')))
            {
                var toggle = Swap<SpriteSwapToggle>(Get<UnityEngine.UI.Selectable>(footer, pair[0]));
                Set(footer, pair[0], toggle);
                toggle.group = group;
                toggle.name = pair[1];
            }
        }

        /// <summary>A selectable replaced by one of the kind the scene has there (on the same object, with the same graphic).</summary>
        static T Swap<T>(UnityEngine.UI.Selectable old) where T : UnityEngine.UI.Selectable
        {
            var go = old.gameObject;
            var graphic = old.targetGraphic;
            UnityEngine.Object.DestroyImmediate(old);
            var part = go.AddComponent<T>();
            part.targetGraphic = graphic;
            return part;
        }
    }
}

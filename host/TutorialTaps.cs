// The new player's person (Taps.NewPlayer), one look a frame: the skits tapped through (a choice's first answer taken), the
// name typed into the name input and confirmed, and while the tutorial's player window plays, its lobby skit's lines tapped on
// and each guide's button tapped (the copy the guide lays over the screen); a log line for each tutorial checkpoint the game records.
using System;
using System.Linq;
using Galvezo.Models.Tutorial;
using Galvezo.UI;
using Galvezo.UI.Skit;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace Galvezo.Host
{
    public static class TutorialTaps
    {
        /// <summary>The name the person enters in the skit's name input.</summary>
        public const string PlayerName = "ゴン太";

        static float s_Next;
        static Network.Rpc.TutorialProgress? s_Logged;

        public static void Reset()
        {
            s_Next = 0f;
            s_Logged = null;
        }

        /// <summary>One look at the screen; answers whether it is the tutorial's (a skit, the name input, the tutorial's player window).</summary>
        public static bool Step()
        {
            LogCheckPoint();
            var name = Object.FindObjectOfType<Galvezo.UI.Dialog.NameInputDialog>();
            var confirm = Object.FindObjectOfType<Galvezo.UI.Dialog.PlayerNameConfirmWindow>();
            if (confirm != null) return Tap(Scenes.Get<UnityEngine.UI.Button>(confirm, "yesButton"), "name \"" + Scenes.Get<UnityEngine.UI.Text>(confirm, "nameLabel").text + "\": yes");
            if (name != null)
            {
                var ok = Scenes.Get<UnityEngine.UI.Button>(name, "buttonOK");
                if (Taps.Ready(ok) && Wait())
                {
                    Taps.Type(Scenes.Get<UnityEngine.UI.InputField>(name, "inputField"), PlayerName);
                    Debug.Log("[Host] tutorial: enter the name \"" + PlayerName + "\"; tap OK");
                    Taps.Click(ok);
                }
                return true;
            }
            var skit = Object.FindObjectOfType<SkitMainWindow>();
            if (skit != null) return Skit(skit);
            var direction = Object.FindObjectOfType<Galvezo.UI.Gasha.GashaDirectionWindow>();
            if (direction != null)	// a tap whenever the direction waits for one
                return Scenes.Get<Action>(direction, "onClicked") == null || Tap(Scenes.Get<UnityEngine.UI.Button>(direction, "tapField"), "gasha direction: tap");
            var player = Object.FindObjectOfType<Galvezo.UI.Tutorial.TutorialPlayerWindow>();
            if (player != null) return Guide(player);
            // the tutorial battle's result: its guides lead on
            return Models.Player.Player.Instance.IsTutorial && Object.FindObjectOfType<Galvezo.UI.Result.ResultWindow>() != null;
        }

        /// <summary>The tutorial's player window: the button its guide shows tapped (the copy laid over the screen), else the lobby
        /// skit's line tapped on once it has shown.</summary>
        static bool Guide(Galvezo.UI.Tutorial.TutorialPlayerWindow player)
        {
            var guide = player.GetComponentInChildren<Galvezo.UI.Tutorial.TutorialGuide>();
            if (guide != null && guide.transform.childCount > 0)
            {
                var copy = guide.transform.GetChild(0);
                var button = copy.GetComponent<UnityEngine.UI.Button>();
                var toggle = copy.GetComponent<UnityEngine.UI.Toggle>();
                var what = "guide " + guide.name + ": tap " + copy.name;
                if (button != null) return Tap(button, what);
                if (toggle == null || !Wait()) return true;
                Debug.Log("[Host] tutorial: " + what);
                toggle.OnPointerClick(new PointerEventData(EventSystem.current));
                return true;
            }
            var skit = player.GetComponentInChildren<Galvezo.UI.Skit.Lobby.LobbySkit>();
            var frame = skit == null ? null : skit.GetComponentsInChildren<Galvezo.UI.Skit.Battle.BattleSkitTextFrame>().LastOrDefault();
            if (frame == null || !frame.IsCompleted || !skit.TapFiled.image.raycastTarget || !Wait()) return true;
            Debug.Log("[Host] tutorial: lobby skit \"" + frame.GetComponentInChildren<SyncText>().text + "\"; tap");
            Taps.Click(skit.TapFiled);
            return true;
        }

        /// <summary>A click on a button once it can take it, at a person's pace.</summary>
        static bool Tap(UnityEngine.UI.Button button, string what)
        {
            if (!Taps.Ready(button) || !Wait()) return true;
            Debug.Log("[Host] tutorial: " + what);
            Taps.Click(button);
            return true;
        }

        /// <summary>A skit: a tap on the window when a line has shown (its next icon), the first answer when a choice is open.</summary>
        static bool Skit(SkitMainWindow window)
        {
            var choice = Scenes.Get<ChoiceContent>(window, "choice");
            if (Scenes.Get<Action<bool>>(choice, "onFinish") != null && (Vector2)choice.transform.localScale == Vector2.one)
            {
                var answer = Scenes.Get<UnityEngine.UI.Button>(choice, "choiceButtonA");
                return Tap(answer, "skit: choose \"" + answer.transform.Find("label_choice").GetComponent<SyncText>().text + "\"");
            }
            var content = Scenes.Get<UnityEngine.UI.ScrollRect>(window, "scrollRect").content;
            var top = content.childCount == 0 ? null : content.GetChild(0).GetComponent<TextBalloon>();
            if (top == null || !Scenes.Get<GameObject>(top, "nextIcon").activeSelf || !Wait()) return true;
            Debug.Log("[Host] tutorial: skit \"" + Scenes.Get<SyncText>(top, "text").text + "\"; tap");
            ((IPointerClickHandler)window.GetComponent<UniRx.Triggers.ObservablePointerClickTrigger>()).OnPointerClick(new PointerEventData(EventSystem.current));
            return true;
        }

        /// <summary>Whether a second has passed since the last tap (a person's pace); if so, the next starts now.</summary>
        static bool Wait()
        {
            if (Time.unscaledTime < s_Next) return false;
            s_Next = Time.unscaledTime + 1f;
            return true;
        }

        /// <summary>A log line for each checkpoint the game records (at the login and as the tutorial goes on).</summary>
        static void LogCheckPoint()
        {
            if (s_Logged == null && !Models.Player.Player.Instance.IsTutorial) return;	// set at the login
            var checkPoint = TutorialSettingHoler.GetLatestCheckPoint();
            if (checkPoint == s_Logged) return;
            s_Logged = checkPoint;
            Debug.Log("[Host] tutorial: checkpoint " + checkPoint);
        }
    }
}

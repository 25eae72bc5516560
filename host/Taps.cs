// The person in front of the screen: what they enter and tap at each step (server address, login button, the
// first-login dialogs, closing the mission window, a walk in the lobby, or the mission reward, a parcel and the quest select
// before a battle, an attack in the battle, the result's panels and back to the lobby; as a new player, the character reset
// and the tutorial, TutorialTaps), called once per frame by the host; and a log line for each window the UI opens, each
// character and signboard the lobby shows and the battle's steps.
using System;
using System.Collections.Generic;
using Galvezo.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Object = UnityEngine.Object;

namespace Galvezo.Host
{
    public static class Taps
    {
        /// <summary>
        /// Instance IDs of the objects Once has already acted on.
        /// </summary>
        static readonly HashSet<int> s_Done = new HashSet<int>();
        static readonly HashSet<int> s_Logged = new HashSet<int>();
        /// <summary>
        /// The characters, NPCs, battle characters and result windows already logged, held by
        /// reference.
        /// </summary>
        static readonly HashSet<object> s_LoggedCharacters = new HashSet<object>();
        static float s_LastClick;
        static float? s_LastSync;
        static readonly HashSet<string> s_Enemies = new HashSet<string>();
        static readonly HashSet<string> s_Killed = new HashSet<string>();
        static readonly HashSet<object> s_Signboards = new HashSet<object>();
        static bool s_Moving;
        static bool s_Moved;
        static Galvezo.Network.LobbyServer.Session s_Session;
        static bool s_Delayed;
        const int LobbyMovingId = -2144026399;	// LobbyServerSessionSender.SendMoving

        /// <summary>The quest to start from the lobby's quest select once the own player is there (null: stay in the lobby).</summary>
        public static string Quest;

        /// <summary>Whether the person moves the own avatar once in the lobby (through the lobby's move presenter, as a
        /// drag on the screen does) when no quest is to be started.</summary>
        public static bool Walk;

        /// <summary>Whether ServerSelect goes to the map viewer instead of logging in.</summary>
        public static bool MapViewer;

        /// <summary>Whether the person starts anew at ServerSelect ("reset the character" on) and plays the tutorial.</summary>
        public static bool NewPlayer;

        /// <summary>Whether the run's last step has shown: back in the lobby (faded in) from the battle's result, or the viewer's cut-in played (ViewerTaps).</summary>
        public static bool Done;

        /// <summary>Whether Step may tap (false: only the windows are logged).</summary>
        public static bool Enabled = true;

        /// <summary>A click on a button. Galvezo.UI.Button ignores taps within 0.3 s of the last one (its clock is static and
        /// survives Engine.Reset), so each click is stamped at least a second after the previous one. As the event system does, an
        /// exception in the button's handlers is logged.</summary>
        public static void Click(UnityEngine.UI.Button button)
        {
            // The stamp is the later of now and one second after the previous stamp. Two clicks in
            // the same frame at 5.0 s get 5.0 and 6.0, so the second is not taken as a repeat
            // within 0.3 s.
            s_LastClick = Math.Max(Time.unscaledTime, s_LastClick + 1f);
            try
            {
                button.OnPointerClick(new PointerEventData(EventSystem.current) { clickTime = s_LastClick });
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>Forget what was done (for a new run after Engine.Reset).</summary>
        public static void Reset()
        {
            // s_LastClick is kept across a reset, because the button's clock survives Engine.Reset
            // too.
            s_Done.Clear();
            s_Logged.Clear();
            s_LoggedCharacters.Clear();
            s_LastSync = null;
            s_Enemies.Clear();
            s_Killed.Clear();
            s_Signboards.Clear();
            s_Moving = s_Moved = false;
            s_Session = null;
            s_Delayed = false;
            s_Visit = 0;
            s_After = 0;
            s_Panel = -1;
            Quest = null;
            Walk = false;
            MapViewer = false;
            NewPlayer = false;
            ViewerTaps.Reset();
            TutorialTaps.Reset();
            Done = false;
        }

        /// <summary>One look at the screen: log new windows, then do the one thing the current screen asks for.</summary>
        public static void Step()
        {
            LogWindows();
            // With tapping off, the windows, lobby, battle and time syncs are still logged.
            if (!Enabled) return;
            // While the map viewer is open, ViewerTaps takes every frame and nothing below runs.
            if (Object.FindObjectOfType<Galvezo.Viewer.ViewerController>() != null)	// the map viewer's person
            {
                Done = ViewerTaps.Step();
                return;
            }

            var development = Object.FindObjectOfType<Galvezo.Scene.ServerSelect.DevelopmentController>();
            // The server select is handled once per DevelopmentController, even if the addresses
            // fail.
            if (development != null && Once(development))
            {
                EnterServerAddress(development);
                return;
            }

            var title = Object.FindObjectOfType<Galvezo.UI.Title.TitleWindow>();
            // The login is tapped only after the fade-out, and once per title window.
            if (title != null && Fader.Instance != null && !Fader.Instance.InFadeOutOrBlack && Once(title))
            {
                Debug.Log("[Host] title ready (" + CachedBundles() + " asset bundles in the cache); tap: login button");
                Click(Scenes.Get<Galvezo.UI.Button>(title, "loginButton"));
                return;
            }

            var terms = Object.FindObjectOfType<Galvezo.UI.Title.TermsOfServiceDialog>();
            if (terms != null && Once(terms))
            {
                Debug.Log("[Host] tap: agree with the terms of service");
                terms.AgreeWithTermsOfService();
                return;
            }

            var notes = Object.FindObjectOfType<Galvezo.UI.Title.ChatNotesDialog>();
            if (notes != null && Once(notes))
            {
                Debug.Log("[Host] tap: confirm the chat notes");
                notes.Confirm();
                return;
            }

            // When the tutorial has tapped, the frame ends there, ahead of the mission window and
            // lobby steps.
            if (NewPlayer && TutorialTaps.Step()) return;

            var mission = Object.FindObjectOfType<Galvezo.UI.Mission.MissionWindow>();
            // Ready is checked before Once, because Once marks the window as handled. A close
            // button still in its popup animation leaves the window unmarked and is tried again
            // next frame. When a quest is set, the Visit steps close this window after taking the
            // reward.
            if (Quest == null && mission != null && Ready(Scenes.Get<Galvezo.UI.Button>(mission, "closeButton")) && Once(mission))
            {
                Debug.Log("[Host] tap: close the mission window");
                Click(Scenes.Get<Galvezo.UI.Button>(mission, "closeButton"));
                return;
            }

            var lobby = Object.FindObjectOfType<Galvezo.Scene.Lobby.Controller>();
            // A step that returns false runs again next frame. s_Visit moves on only when the step
            // has tapped, and once all steps are done this branch no longer takes the frame.
            if (Quest != null && lobby != null && lobby.MyPlayer != null && s_Visit < Visit.Length)
            {
                if (Visit[s_Visit]()) s_Visit++;
                return;
            }
            // The walk waits for the mission window to be gone and happens only once per run.
            if (Walk && mission == null && lobby != null && lobby.MyPlayer != null && !s_Moved)
            {
                WalkOnce(lobby);
                return;
            }

            if (Find<Galvezo.UI.Result.ResultWindow>() != null && s_After < After.Length)
            {
                if (After[s_After]()) s_After++;
                return;
            }

            var battle = Object.FindObjectOfType<Galvezo.Scene.Action.Controller>();
            var input = Galvezo.Scene.Action.Input.ActionInputManager.Instance;
            // Only one attack is tapped per battle controller, and only once the attack button is
            // enabled and enemies are present.
            if (battle != null && battle.EnemyCharacters.Count > 0 && input != null && input.Handler.ButtonEnable(Galvezo.Utility.Input.InputType.Attack) && Once(battle))
            {
                Debug.Log("[Host] tap: attack (manual play)");
                // Auto battle is switched off first, so the field tap is taken as manual play.
                battle.MyCharacter.ChangeAutoState(Galvezo.Scene.Action.AutoBattle.AutoBattle.Type.None);
                TapField();
                return;
            }
        }

        /// <summary>Before the quest, in the lobby, one step after the other (each answers whether it tapped): the mission window's
        /// first daily reward received and the window closed; the post box through the header, a parcel read and received; then the
        /// quest select through the footer: the main story, its chapter (once the quest select has the player's teams, which the chapter's
        /// quest list sets up), the quest's cell and its start button.</summary>
        static readonly Func<bool>[] Visit =
        {
            () => Tap(Find<Galvezo.UI.Mission.MissionWindow>(), m => Item(m), "mission window: receive the first daily reward"),
            () => Find<ReceiveRewardPopup>() != null && Scenes.Get<bool>(Find<ReceiveRewardPopup>(), "isComplete") && Do("close the reward popup", () => Find<ReceiveRewardPopup>().OnBackKey()),
            () => Find<ReceiveRewardPopup>() == null && Tap(Find<Galvezo.UI.Mission.MissionWindow>(), m => Scenes.Get<Galvezo.UI.Button>(m, "closeButton"), "close the mission window"),
            () => Find<Galvezo.UI.Mission.MissionWindow>() == null && Find<HeaderMenu>() != null && Do("the header's post box", () => Find<HeaderMenu>().OnClickPost()),
            () => Tap(Find<Galvezo.UI.Post.ParcelList>(), p => Parcel(p), "post box: read the parcel"),
            () => Tap(Find<Galvezo.UI.Post.ParcelDetail>(), d => Scenes.Get<UnityEngine.UI.Button>(d, "receiveButton"), "parcel \"" + Text(Find<Galvezo.UI.Post.ParcelDetail>(), "message") + "\": receive"),
            () => Tap(Find<Galvezo.UI.Dialog.CommonDialog>(), d => Scenes.Get<UnityEngine.UI.Button>(d, "closeButton"), "close the dialog"),
            () => Find<Galvezo.UI.Post.ParcelDetail>() == null && Tap(Find<Galvezo.UI.Post.ParcelList>(), p => Scenes.Get<Galvezo.UI.Button>(p, "closeButton"), "close the post box"),
            () => Find<Galvezo.UI.Post.ParcelList>() == null && Do("the footer's quest button", () => Scenes.Get<UnityEngine.UI.Toggle>(Galvezo.UI.Controller.Instance.GetFooter(), "questButton").isOn = true),
            () => Tap(Find<Galvezo.UI.QuestSelect.QuestCategoryWindow>(), c => c.transform.Find("Quest_Title_Area/Quest_Title_Main").GetComponent<UnityEngine.UI.Button>(), "quest select: the main story"),
            () => Find<Galvezo.UI.QuestSelect.QuestSelectRootWindow>() != null && Scenes.Get<List<Galvezo.Network.Rpc.ResponseTeam>>(Find<Galvezo.UI.QuestSelect.QuestSelectRootWindow>(), "teams") != null
                && Tap(Find<Galvezo.UI.QuestSelect.Chapter.QuestChapterSelectWindow>(), c => Scenes.Get<UnityEngine.UI.ScrollRect>(c, "scrollRect").content.GetComponentInChildren<Galvezo.UI.QuestSelect.Chapter.QuestChapterItem>().GetComponent<UnityEngine.UI.Button>(), "quest select: the chapter"),
            () => Tap(Find<Galvezo.UI.QuestSelect.QuestSelectWindow>(), w => QuestCell(w), "quest select: " + Quest),
            () => Scenes.Get<Component>(Find<Galvezo.UI.QuestSelect.QuestSelectWindow>(), "battleInfo").gameObject.activeSelf
                && Tap(Find<Galvezo.UI.QuestSelect.QuestSelectWindow>(), w => w.transform.Find("LeaveButton_Area/Quest_Leave_Bg/Common_Button_Agree_n").GetComponent<UnityEngine.UI.Button>(),
                    "quest \"" + Text(Scenes.Get<Component>(Find<Galvezo.UI.QuestSelect.QuestSelectWindow>(), "battleInfo"), "questTitleLabel") + "\": start the battle"),
        };
        static int s_Visit;

        /// <summary>After the battle, on the result window: "next" through its panels, each once it has played (the drops fallen,
        /// the tween over); the first clear's message closed; then back to the lobby.</summary>
        static readonly Func<bool>[] After =
        {
            () => NextPanel(Find<Galvezo.UI.Result.ResultWindow>()),
            () => Tap(Find<Galvezo.UI.Dialog.CommonDialog>(), d => Scenes.Get<UnityEngine.UI.Button>(d, "closeButton"), "close the first clear's message"),
            () => Tap(Find<Galvezo.UI.Result.ResultWindow>(), r => Scenes.Get<UnityEngine.UI.Button>(r, "questSelectButton"), "result: back to the lobby"),
        };
        static int s_After;
        static int s_Panel = -1;

        /// <summary>The result's panel shown (logged once), and "next" tapped once it has played; true when the last panel shows.</summary>
        static bool NextPanel(Galvezo.UI.Result.ResultWindow result)
        {
            var panels = Scenes.Get<RectTransform[]>(result, "panels");
            var index = Scenes.Get<int>(result, "panelIndex");
            // A negative index means no panel is shown yet. A panel still tweening is not tapped
            // through.
            if (index < 0 || LeanTween.isTweening(panels[index])) return false;
            var panel = panels[index].GetComponent<MonoBehaviour>();
            // The index only grows while the result window is shown, so each panel is logged once.
            if (s_Panel < index)
            {
                s_Panel = index;
                Debug.Log("[Host] result: panel " + panel.GetType().Name + PanelText(panel));
            }
            var next = Scenes.Get<UnityEngine.UI.Button>(result, "nextButton");
            // An inactive next button marks the last panel. This is the one case that lets After
            // move on.
            if (!next.gameObject.activeSelf) return true;
            var drop = panel as Galvezo.UI.Result.ResultDropReward;
            if (drop != null && !drop.IsFinished) return false;
            Tap(result, r => next, "result: next");
            // The result is false even after a tap, so this step runs again for the following
            // panel.
            return false;
        }

        static string PanelText(MonoBehaviour panel)
        {
            if (panel is Galvezo.UI.Result.ResultClearReward) return ", gold " + Text(panel, "obtainGoldText");
            if (panel is Galvezo.UI.Result.ResultDropReward) return ", " + Scenes.Get<UnityEngine.UI.ScrollRect>(panel, "scrollView").content.childCount + " drops";
            if (panel is Galvezo.UI.Result.ResultIterationReward) return ", clear " + Text(panel, "countText");
            return "";
        }

        static T Find<T>() where T : Object
        {
            return Object.FindObjectOfType<T>();
        }

        static string Text(object owner, string field)
        {
            // An absent owner gives "" so that log texts built ahead of a window's arrival do not
            // throw.
            return owner == null ? "" : Scenes.Get<SyncText>(owner, field).text;
        }

        static bool Do(string what, Action tap)
        {
            Debug.Log("[Host] tap: " + what);
            tap();
            return true;
        }

        /// <summary>A click on a window's button once the window is open and the button can take it.</summary>
        static bool Tap<T>(T window, Func<T, UnityEngine.UI.Button> button, string what) where T : Object
        {
            var target = window == null ? null : button(window);
            // Do always returns true, so Tap is true exactly when it clicked.
            return target != null && Ready(target) && Do(what, () => Click(target));
        }

        static UnityEngine.UI.Button Item(Galvezo.UI.Mission.MissionWindow mission)
        {
            var daily = Scenes.Get<UnityEngine.UI.ScrollRect>(mission, "dailyView").content;
            // With an empty daily list the result is null, so the step waits for an item.
            return daily.childCount == 0 ? null : Scenes.Get<UnityEngine.UI.Button>(daily.GetChild(0).GetComponent<Galvezo.UI.Mission.MissionItem>(), "recieveButton");
        }

        static UnityEngine.UI.Button Parcel(Galvezo.UI.Post.ParcelList post)
        {
            var parcel = Scenes.Get<Transform>(post, "contentRoot").GetComponentInChildren<Galvezo.UI.Post.ParcelButton>();
            return parcel == null ? null : parcel.GetComponent<UnityEngine.UI.Button>();
        }

        /// <summary>The cell of the quest to start, among the chapter's quests the window lists.</summary>
        static UnityEngine.UI.Button QuestCell(Galvezo.UI.QuestSelect.QuestSelectWindow select)
        {
            var quests = Scenes.Get<List<Galvezo.UI.QuestSelect.QuestSelectModel.QuestItem>>(select, "cellData");
            // Only the cells present as children are checked. Each maps to its quest through
            // DataIndex, and a quest with no cell shown gives null, so the step waits.
            foreach (var cell in select.GetComponentsInChildren<Galvezo.UI.QuestSelect.Scroll.QuestScrollViewCell>())
                if (quests[((Galvezo.UI.QuestSelect.Scroll.IScrollViewCell)cell).DataIndex].questId.Value == Quest)
                    return cell.GetComponent<UnityEngine.UI.Button>();
            return null;
        }

        /// <summary>A short tap on the battle field: the press and release gestures recognized in one frame.</summary>
        public static void TapField()
        {
            var gestures = Galvezo.Scene.Action.Input.ActionInputManager.Instance.transform.Find("TouchManager/GestureInput");
            foreach (var gesture in new TouchScript.Gestures.Gesture[] { gestures.GetComponent<TouchScript.Gestures.PressGesture>(), gestures.GetComponent<TouchScript.Gestures.ReleaseGesture>() })
            {
                // Each gesture goes through Possible before Recognized, press before release, all
                // in this one call.
                gesture.INTERNAL_SetState(TouchScript.Gestures.Gesture.GestureState.Possible);
                gesture.INTERNAL_SetState(TouchScript.Gestures.Gesture.GestureState.Recognized);
            }
        }

        /// <summary>The own avatar walks forward: the lobby's move presenter gets the stick's direction (the entry its joystick
        /// drag and keyboard axis both end in), until the lobby stand-in has the Moving message and it has gone a metre; then it stops.</summary>
        static void WalkOnce(Galvezo.Scene.Lobby.Controller lobby)
        {
            var move = Scenes.Get<Galvezo.Scene.Lobby.Input.InputPresenter>(lobby, "inputPresenter").Move;
            if (!s_Moving)
            {
                s_Moving = true;
                // Earlier messages are cleared first, so a Moving the server received before this
                // walk cannot end it.
                Galvezo.Server.LobbyServer.ClearReceived();
                Debug.Log("[Host] lobby: drag forward (move the own avatar)");
                move.UpdateMove(Vector2.up);
                return;
            }
            // The metre is the avatar's distance from the world origin, not from where the walk
            // began. Both it and the server's Moving message are needed before the walk stops.
            if (!Array.Exists(Galvezo.Server.LobbyServer.ReceivedMessageIds, id => id == LobbyMovingId) || lobby.MyPlayer.Controller.transform.position.magnitude < 1f) return;
            move.Stop();
            s_Moved = true;
            Debug.Log("[Host] lobby: moved; the server got Moving (own player at " + lobby.MyPlayer.Controller.transform.position + ")");
        }

        /// <summary>Whether the lobby session is still connected and has not shown its "delayed communication" dialog.</summary>
        public static bool LobbyConnected()
        {
            var session = Galvezo.Network.LobbyServer.Session.Instance;
            return session != null && session.IsConnected && !s_Delayed;
        }

        static int CachedBundles()
        {
            var root = System.IO.Path.Combine(Application.temporaryCachePath, "AssetBundles");
            // This counts every file under the cache's AssetBundles folder, and 0 while the folder
            // does not exist.
            return System.IO.Directory.Exists(root) ? System.IO.Directory.GetFiles(root, "*", System.IO.SearchOption.AllDirectories).Length : 0;
        }

        /// <summary>A button a person can tap: shown and interactable (not during a window's popup animation).</summary>
        public static bool Ready(UnityEngine.UI.Button button)
        {
            return button != null && button.IsActive() && button.IsInteractable();
        }

        /// <summary>ServerSelect: enter the stand-ins' addresses (API, asset bundles, cache) and log in (or go to the map viewer).</summary>
        public static void EnterServerAddress(Galvezo.Scene.ServerSelect.DevelopmentController development)
        {
            var settings = Galvezo.Server.StandIns.Settings;
            var selector = Scenes.Get<Component>(development, "addressSelector");
            Enter(Scenes.Get<Component>(selector, "apiAddress"), settings.Host, settings.Api);
            Enter(Scenes.Get<Component>(selector, "assetBundleAddress"), settings.Host, settings.Assets);
            Enter(Scenes.Get<Component>(selector, "cacheAddress"), settings.Host, settings.Cache);
            if (MapViewer)
            {
                Debug.Log("[Host] entered server address " + settings.Host + " api " + settings.Api + " assets " + settings.Assets + " cache " + settings.Cache + "; map viewer");
                development.TransitionMapViewer();
                return;
            }
            // The toggle is written on every login, so a run without NewPlayer turns it off.
            Scenes.Get<UnityEngine.UI.Toggle>(development, "dataReset").isOn = NewPlayer;
            Debug.Log("[Host] entered server address " + settings.Host + " api " + settings.Api + " assets " + settings.Assets + " cache " + settings.Cache + (NewPlayer ? "; reset the character" : "") + "; login");
            development.Login();
        }

        static void Enter(Component addressInput, string host, int port)
        {
            Type(Scenes.Get<UnityEngine.UI.InputField>(addressInput, "ipAddressInput"), host);
            Type(Scenes.Get<UnityEngine.UI.InputField>(addressInput, "portInput"), port.ToString());
        }

        /// <summary>Typing into an input field: the text, then the end of the edit.</summary>
        public static void Type(UnityEngine.UI.InputField field, string text)
        {
            field.text = text;
            // Setting text does not raise onEndEdit, so it is invoked here for the field's
            // end-of-edit listeners.
            field.onEndEdit.Invoke(text);
        }

        /// <summary>
        /// The check is per instance ID. The same window is handled once, while a window opened
        /// again is a new object and is handled anew.
        /// </summary>
        static bool Once(Object target)
        {
            return s_Done.Add(target.GetInstanceID());
        }

        // ---- what the screen shows ----

        /// <summary>Log lines for what the lobby shows that is not a window: the own player, the other players, the NPCs and
        /// the invitation signboards (and a watch on the session's "delayed communication").</summary>
        static void LogLobby()
        {
            var lobby = Object.FindObjectOfType<Galvezo.Scene.Lobby.Controller>();
            if (lobby == null) return;
            var own = lobby.MyPlayer;
            if (own != null && s_LoggedCharacters.Add(own)) Debug.Log("[Host] lobby: own player " + Describe(own));
            foreach (var other in Scenes.Get<System.Collections.IDictionary>(lobby, "players").Values)
                if (s_LoggedCharacters.Add(other)) Debug.Log("[Host] lobby: other player " + Describe((Galvezo.Scene.Lobby.Character.Player)other));
            foreach (System.Collections.DictionaryEntry npc in Scenes.Get<System.Collections.IDictionary>(lobby, "npcs"))
                if (s_LoggedCharacters.Add(npc.Value)) Debug.Log("[Host] lobby: NPC " + npc.Key);
            var session = Galvezo.Network.LobbyServer.Session.Instance;
            // A handler is added once per session instance. Once the flag is set, it stays until
            // Reset.
            if (session != null && session != s_Session)
            {
                s_Session = session;
                session.onDelayedCommunication += () => s_Delayed = true;
            }
            if (own == null) return;	// the signboards are listed once the own avatar is there
            foreach (var signboard in lobby.GetInvitationSignboardList())
            {
                if (!s_Signboards.Add(signboard)) continue;
                var information = Scenes.Get<Galvezo.Scene.Lobby.Signboard.InvitationSignboardInformation>(signboard, "information");
                Debug.Log("[Host] lobby: signboard " + information.SignboardID.Value + " for " + information.QuestID + " shown");
            }
        }

        static string Describe(Galvezo.Scene.Lobby.Character.Player player)
        {
            return player.PersonalInformation.PlayerID + " " + player.PersonalInformation.PlayerName + " (" + player.MasterId + ") at " + player.Controller.transform.position;
        }

        /// <summary>Log lines for the battle: the login to the action server (the own character there), each enemy spawned and
        /// killed, and the result window.</summary>
        static void LogBattle()
        {
            var battle = Object.FindObjectOfType<Galvezo.Scene.Action.Controller>();
            if (battle == null) return;
            var own = battle.MyCharacter;
            if (own != null && s_LoggedCharacters.Add(own))
                Debug.Log("[Host] action: logged in as " + own.PlayerID.Value + " with " + own.CharacterDeck.Characters.Count + " characters");
            var enemies = battle.EnemyCharacters;
            foreach (var enemy in enemies)
                if (s_Enemies.Add(enemy.Key))
                    Debug.Log("[Host] action: enemy " + enemy.Value.EnemyID + " (" + enemy.Key + ") spawned at " + enemy.Value.Controller.transform.position + " with HP " + enemy.Value.Status.Hp.Value);
            // An enemy seen before and no longer listed is logged as killed whatever removed it.
            // s_Killed keeps it to one line.
            foreach (var id in s_Enemies)
                if (!enemies.ContainsKey(id) && s_Killed.Add(id))
                    Debug.Log("[Host] action: enemy " + id + " killed");
            var result = Object.FindObjectOfType<Galvezo.UI.Result.ResultWindow>();
            // The set of logged characters also holds the result window, so its gold is logged
            // once per window.
            if (result != null && s_LoggedCharacters.Add(result))
                Debug.Log("[Host] action: result window, gold " + Scenes.Get<Galvezo.Network.Rpc.GetQuestResultResponseData>(result, "reward").ObtainedGold);
        }

        /// <summary>A log line when the clock was synchronized with the NTP server (a UDP exchange, so not in the HTTP log).</summary>
        static void LogTimeSync()
        {
            // This is the moment of the last sync on the realtimeSinceStartup clock. At 100.0 s
            // with 40.0 s elapsed it is 60.0, and it stays 60.0 from frame to frame until a new
            // sync drops the elapsed time near zero and moves it to about 100.5.
            var sync = Time.realtimeSinceStartup - Galvezo.Utility.TimeSyncronize.NtpSynchronizer.GetElapsedTimeAfterLastSync();
            // The 0.001 s margin absorbs float rounding between frames. The first call only
            // records the value, so a sync that happened before the first Step is not logged.
            if (s_LastSync.HasValue && Math.Abs(sync - s_LastSync.Value) > 0.001f)
                Debug.Log("[Host] time synchronized with NTP " + Galvezo.Utility.Config.NetworkHost.NtpServerHost + ":" + Galvezo.Utility.Config.NetworkHost.NtpServerPort
                    + ": " + Galvezo.Utility.TimeSynchronizer.Now.ToString("yyyy-MM-dd HH:mm:ss") + " JST");
            s_LastSync = sync;
        }

        /// <summary>A log line for each window the UI opens (with a dialog's text), for the lobby's characters and for time syncs.</summary>
        static void LogWindows()
        {
            LogTimeSync();
            LogLobby();
            LogBattle();
            var lobby = Object.FindObjectOfType<Galvezo.Scene.Lobby.Controller>();
            // Done becomes true only after every After step has tapped, the own player is back in
            // the lobby and the fader no longer shows black or a fade-out.
            if (!Done && s_After == After.Length && lobby != null && lobby.MyPlayer != null && !Fader.Instance.InFadeOutOrBlack)
            {
                Done = true;
                Debug.Log("[Host] lobby: back from the battle, the screen faded in");
            }
            var controller = Object.FindObjectOfType<Controller>();
            if (controller == null) return;
            foreach (Layer layer in Enum.GetValues(typeof(Layer)))
            {
                foreach (var window in controller.GetCanvasChildren(layer))
                {
                    // Each window is logged once, by instance ID, on whichever layer it is found
                    // first.
                    if (window == null || !s_Logged.Add(window.GetInstanceID())) continue;
                    // Any window type with a bodyText field gets its text logged. Other windows,
                    // or an empty text, get the type and layer only.
                    var field = window.GetType().GetField("bodyText", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
                    var text = field != null ? field.GetValue(window) as SyncText : null;
                    var body = text != null && !string.IsNullOrEmpty(text.text) ? ": " + text.text : "";
                    Debug.Log("[Host] window " + window.WindowType + " on " + layer + body);
                }
            }
        }
    }
}

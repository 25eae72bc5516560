/*
 * Runs the title screen. On load it clears the loader caches and installs the asset bundles listed
 * in an embedded text resource, updating a progress bar as it goes. It then loads the title sound
 * data, plays the title music and fades in. A login click starts a chain: first-time players pass
 * a terms-of-service dialog and a chat-notes dialog, then log in to the link server and connect to
 * the game servers. Each outcome leads to an error dialog, a re-login or completion, and
 * completion uses tutorial progress to pick the tutorial skit and battle, the stage scene or the
 * lobby. The dialog field holds the forced dialog shared across these steps, and Darken Push and
 * Pop calls bracket each waiting phase.
 */
using Galvezo.Api;
using Galvezo.Models.Player;
using Galvezo.Models.Tutorial;
using Galvezo.Network.Rpc;
using Galvezo.Skit;
using Galvezo.Sound;
using Galvezo.UI;
using Galvezo.UI.Dialog;
using Galvezo.UI.QuestSelect;
using Galvezo.UI.Skit;
using Galvezo.UI.Title;
using Galvezo.UI.WebView;
using Galvezo.Utility;
using SolteRex;
using System.Linq;
using UniRx;
using UnityEngine;
using Galvezo.Asset;
using Galvezo.Asset.AssetBundle;

namespace Galvezo.Scene.Title
{
	public class Controller : SceneController
	{
		/// <summary>
		/// Kept so Dispose can detach the login handler that Start attached.
		/// </summary>
		private TitleWindow titleWindow;

		/// <summary>
		/// Forced dialog shown while a login step is pending; several callbacks replace or close
		/// it, so it must be set before LoginInternal or the connect callbacks call CloseWindow on
		/// it.
		/// </summary>
		private CommonForcedDialog dialog;

		private LoginFlow loginFlow = new LoginFlow();

		private TitleCallPlayer titleCallPlayer = new TitleCallPlayer();

		private void Awake()
		{
			// Awake runs before Start, so the caches are empty before bundle installation begins.
			ClearLoaderCache();
		}

		private void Start()
		{
			// These handlers are removed again in Dispose; a failed API server connection reloads
			// the title scene.
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.OnBack += OnBackKey;
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ServerErrorDialogBuilder.OnFailedToConnectApiServer += LoadTitleScene;
			titleWindow = SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.AddWindow<TitleWindow>(WindowType.TitleWindow, Layer.FrontBack, false);
			titleWindow.onClickLogin += Login;
			Fader.Instance.SetProgressBarView(progressBarProcessor);
			// A zero-length fade-out hides the screen at once while bundles and sounds load; the
			// fade-in happens only after both finish.
			Fader.Instance.FadeOut(0f, null, false);
			InstallAssetBundles().ContinueWith(SoundLoader.LoadTitleData()).Subscribe(delegate
			{
				SingletonMonoBehaviour<SoundManager>.Instance.PlayBgm("BGM_TITLE");
				titleCallPlayer.Play();
				Fader.Instance.FadeIn(null, false);
			}).AddTo(this.gameObject);
		}

		private System.IObservable<UniRx.Unit> InstallAssetBundles()
		{
			// The resource lists one bundle request per line; if it is absent, the sequence
			// completes at once without touching the progress bar.
			TextAsset textAsset = Resources.Load<TextAsset>("EmbeddedAssetBundles");
			if (textAsset == null)
			{
				return UniRx.Observable.ReturnUnit();
			}
			// Splitting on both '\n' and '\r' leaves empty entries between CRLF pairs, which the
			// Where filter drops.
			string[] requests = textAsset.text.Split(new char[] {
				'\n',
				'\r'
			}).Where((string x) => !string.IsNullOrEmpty(x)).ToArray();
			if (requests.Length == 0)
			{
			    progressBarProcessor.SetPercentage(1f);
				return UniRx.Observable.ReturnUnit();
			}
			// Each request is worth an equal share of the bar; with 4 requests the rate is 0.25.
			float progressRate = 1f / (float)requests.Length;
			var installer = new AssetBundleInstaller(string.Empty, string.Empty);
			// Create defers installation until subscription, and disposing the outer subscription
			// disposes the installer's.
			return UniRx.Observable.Create<UniRx.Unit>(observer =>
			{
				return installer.InstallFromStreamingAssets(requests).Subscribe(count =>
				{
				    // The count is treated as the number still remaining: with 4 requests, a count
				    // of 3 gives 0.25 × (4 − 3) = 0.25, and 0 sets the bar to 1 and ends the
				    // sequence.
				    if (count == 0)
				    {
			            progressBarProcessor.SetPercentage(1f);
				        observer.OnNext(UniRx.Unit.Default);
				        observer.OnCompleted();
				    }
				    else
				    {
			            progressBarProcessor.SetPercentage(progressRate * (requests.Length - count));
				    }
				});
			});
		}

		public override void Logout(LogoutReason reason)
		{
		}

		/// <summary>
		/// Assumes Start has run, since titleWindow is only assigned there.
		/// </summary>
		public override void Dispose()
		{
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.OnBack -= OnBackKey;
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ServerErrorDialogBuilder.OnFailedToConnectApiServer -= LoadTitleScene;
			titleWindow.onClickLogin -= Login;
		}

		private void ClearLoaderCache()
		{
			AnimationLoader.Clear();
			AvatarLoader.Clear();
			EffectLoader.Clear();
			MapObjectLoader.Clear();
			SkillCardMaterialLoader.Clear();
			SkitLoader.Clear();
			IconLoader.Dispose();
			Galvezo.Asset.AssetBundle.Loader.Dispose();
			Singleton<Locator>.Instance.ClearSettings();
		}

		private void OnBackKey(WindowType type)
		{
			// Back presses aimed at other windows are left to their own handlers.
			if (type != WindowType.TitleWindow)
			{
				return;
			}
			// Choosing yes quits the application; no just closes the dialog.
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ShowYesNoDialog(new MessageId("Msg_Common_2240"), new MessageId("Msg_Common_1030"), new MessageId("Msg_Common_1120"), delegate(bool result)
			{
				if (result)
				{
					Application.Quit();
				}
			});
		}

		private void Login()
		{
			Darken.Instance.Push();
			// IsFirstTimeLogin returns synchronously, so LoginInternal removes this darken and
			// dialog within the same call.
			dialog = SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ShowForcedDialog(new MessageId("Msg_Common_4010"));
			bool initialLogin = loginFlow.IsFirstTimeLogin();
			LoginInternal(initialLogin);
		}

		/// <summary>
		/// Defaults to Error for link-server failures; closes any open forced dialog before showing
		/// the matching message.
		/// </summary>
		private void LoginFailed(LoginFlow.State state = LoginFlow.State.Error)
		{
			if (dialog != null)
			{
				dialog.CloseWindow();
			}
			switch (state)
			{
			case LoginFlow.State.Error:
				SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ShowTextErrorDialog(new MessageId("Msg_Common_4310"), null);
				break;
			case LoginFlow.State.DisabledUser:
				SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ShowTextErrorDialog(new MessageId("Msg_Common_4340"), null);
				break;
			case LoginFlow.State.Maintenance:
				// For maintenance, choosing yes opens a web view on the information page.
				SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ShowYesNoDialog(new MessageId("Msg_Common_4350"), new MessageId("Msg_Common_1090"), new MessageId("Msg_Common_1010"), delegate(bool select)
				{
					if (select)
					{
						var webViewWindow = SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ShowWebViewWindow();
						webViewWindow.LoadURL(UrlType.Information);
					}
				});
				break;
			}
		}

		private void LoginInternal(bool initialLogin)
		{
			Darken.Instance.Pop();
			dialog.CloseWindow();
			if (initialLogin)
			{
				// First-time players go through terms of service, then chat notes, and only the
				// chat-notes confirm reaches LoginToGameServers.
				OpenTermsOfServiceDialog();
			}
			else
			{
				LoginToGameServers();
			}
		}

		private void OpenTermsOfServiceDialog()
		{
			var window = SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.AddWindow<TermsOfServiceDialog>(WindowType.TermsOfServiceDialog, Layer.FrontBack, true);
			window.OnAgreeWithTermsOfService = OnAgreeWithTermsOfService;
		}

		private void OnAgreeWithTermsOfService()
		{
			var window = SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.AddWindow<ChatNotesDialog>(WindowType.ChatNotesDialog, Layer.FrontBack, true);
			window.OnConfirm = LoginToGameServers;
		}

		private void LoginToGameServers()
		{
			Darken.Instance.Push();
			dialog = SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ShowForcedDialog(new MessageId("Msg_Common_4020"));
			// The game-server connect runs only after a Success from the link server, nested
			// inside its callback.
			loginFlow.LoginToLinkServer().Subscribe(delegate(LoginFlow.LinkLoginResultArgs linkResult)
			{
				switch (linkResult.result.Code)
				{
				case QuateMex.LinkLoginResultCode.Success:
					loginFlow.Connect(linkResult.token).Subscribe(delegate(LoginFlow.State state)
					{
						switch (state)
						{
						// Reconnected swaps the dialog's message but keeps the darken, waiting for
						// a further state from Connect.
						case LoginFlow.State.Reconnected:
							dialog.CloseWindow();
							dialog = SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ShowForcedDialog(new MessageId("Msg_Common_4030"));
							break;
						case LoginFlow.State.Completed:
							CompletedLogin();
							break;
						// MasterVersion restarts the whole login through ReLogin instead of
						// completing.
						case LoginFlow.State.MasterVersion:
							Darken.Instance.Pop();
							ReLogin();
							break;
						case LoginFlow.State.Error:
						case LoginFlow.State.DisabledUser:
						case LoginFlow.State.Maintenance:
							Darken.Instance.Pop();
							LoginFailed(state);
							break;
						}
					}).AddTo(this.gameObject);
					break;
				case QuateMex.LinkLoginResultCode.DeviceRevoked:
					Darken.Instance.Pop();
					// DeviceRevoked closes the dialog here because it shows its own message
					// instead of going through LoginFailed.
					dialog.CloseWindow();
					SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.ShowTextErrorDialog(new MessageId("Msg_Common_4320"), null);
					break;
				case QuateMex.LinkLoginResultCode.Failure:
				case QuateMex.LinkLoginResultCode.UnauthorizedClient:
					Darken.Instance.Pop();
					LoginFailed();
					break;
				}
			}).AddTo(this.gameObject);
		}

		private void ReLogin()
		{
			// Clears the reference so Login creates a fresh dialog.
			if (dialog != null)
			{
				dialog.CloseWindow();
				dialog = null;
			}
			Darken.Instance.Push();

			var request = new Api.GetSystemGuideRequest();
			// After the system guide response, Login starts again from the top, rechecking
			// first-time login.
			request.Send().Subscribe(_ =>
			{
				Darken.Instance.Pop();
				Login();
			}).AddTo(this.gameObject);
		}

		private void CompletedLogin()
		{
			Darken.Instance.Pop();
			dialog.CloseWindow();
			// Finished decides both the tutorial flag and whether the back key is ignored.
			TutorialSettingHoler.SetTutorialProgress(loginFlow.TutorialProgress);
			var finished = TutorialSettingHoler.CheckWhetherItPassedCheckPoint(TutorialProgress.Finished);
			Galvezo.Models.Player.Player.Instance.IsTutorial = !finished;
			SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.IgnoreBackKey = !finished;
			// Three cases: the tutorial battle not yet passed runs TutorialProcess; the battle
			// passed but Finished not yet reached loads the remaining tutorial resources before
			// LoadScene; both passed go straight to LoadScene.
			bool requireTutorialBattle = !TutorialSettingHoler.CheckWhetherItPassedCheckPoint(TutorialProgress.TutorialBattleFinished);
			if (requireTutorialBattle)
			{
				TutorialProcess();
			}
			else if (!finished)
			{
				LoadTutorialResources().Subscribe(_ =>
				{
					LoadScene();
				}).AddTo(this.gameObject);
			}
			else
			{
				LoadScene();
			}
		}
	    
		private void LoadScene()
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySystemSe("se_sys_title_enter");
			Location currentLocation = loginFlow.CurrentLocation;
			if (currentLocation != null)
			{
				var sceneShared = SceneShared.Instance;
				// A missing value deletes the key so a value set earlier does not carry into the
				// next scene.
				if (currentLocation.IsDisconnected.HasValue)
				{
					sceneShared.Set<bool>(SceneSharedKey.DisconnectedFromQuest, currentLocation.IsDisconnected.Value);
				}
				else
				{
					sceneShared.DeleteKey(SceneSharedKey.DisconnectedFromQuest);
				}
				if (currentLocation.IsQuestFinished.HasValue)
				{
					sceneShared.Set<bool>(SceneSharedKey.FinishedJoiningQuest, currentLocation.IsQuestFinished.Value);
				}
				else
				{
					sceneShared.DeleteKey(SceneSharedKey.FinishedJoiningQuest);
				}
				// Stage locations hand over the real-time server token, address and port for the
				// action scene; any other location goes to the lobby.
				if (currentLocation.IsStage)
				{
					sceneShared.Set<string>(SceneSharedKey.RealTimeServerAuthToken, currentLocation.AuthToken);
					sceneShared.Set<string>(SceneSharedKey.RealTimeServerAdress, currentLocation.IpAddress);
					sceneShared.Set<int>(SceneSharedKey.RealTimeServerPort, currentLocation.Port);
					// A missing Private value counts as not private.
					var isPrivate = currentLocation.Private.HasValue ? currentLocation.Private.Value : false;
					Fader.Instance.FadeOut(() => { LoadActionScene(new QuestID(currentLocation.QuestId), currentLocation.StageInstanceId, isPrivate, false); }, false);
				}
				else
				{
					Fader.Instance.FadeOut(() => { LoadLobbyScene(); }, false);
				}
			}
			else
			{
				Fader.Instance.FadeOut(() => { LoadLobbyScene(); }, false);
			}
		}

		private System.IObservable<UniRx.Unit> LoadTutorialResources()
		{
			var requireTutorialResourceNames = TutorialSettingHoler.GetNotClearedTutorialResourceNames();
			return TutorialResourceHolder.LoadResources(requireTutorialResourceNames);
		}

	    private void TutorialProcess()
		{
			// Lobby data and then the tutorial resources load behind the fade before any skit or
			// battle starts.
			Fader.Instance.FadeOut(null, false);
			Singleton<Locator>.Instance.LoadForLobby().ContinueWith(_ => LoadTutorialResources()).Subscribe(_ =>
			{
				// Players who have not passed FirstSkitFinished see the introduction skit before
				// the tutorial battle; others go straight to the battle.
				var isFirstLogin = !TutorialSettingHoler.CheckWhetherItPassedCheckPoint(TutorialProgress.FirstSkitFinished);
				if (isFirstLogin)
				{
					var director = new SkitDirector(TutorialSettingHoler.IntroductionSkitId, Fader.Instance);
					director.Prepare(() =>
					{
						var skitMainWindow = SingletonMonoBehaviour<Galvezo.UI.Controller>.Instance.AddWindow<SkitMainWindow>(WindowType.SkitWindow, Layer.FrontBack, false);
						director.Play(skitMainWindow, __ =>
						{
	                        var request = new FinishSkitQuestRequest()
	                        {
	                            QuestId = TutorialSettingHoler.IntroductionSkitQuestId.Value,
	                        };
							// The finish request is sent without waiting for its result; the rest
							// of the callback runs immediately.
							request.Send().Subscribe();
				            LastPlayedQuests lastPlayedQuests;
				            // With no saved history, an empty list is used so the holder can add
				            // the first entry.
				            if (!ClientSaveData.GetData(ClientSaveDataKey.LastPlayedQuests, out lastPlayedQuests))
				            {
				                lastPlayedQuests = new LastPlayedQuests()
				                {
				                    quests = new System.Collections.Generic.List<LastPlayedQuest>()
				                };
				            }
				            var playedQuests = new LastPlayedIdHolder(lastPlayedQuests);
				            // Records the introduction skit as the last played quest, stamped with
				            // the synchronized time in ticks.
				            playedQuests.UpdateLastPlayQuestId(TutorialSettingHoler.IntroductionSkitChapterID, TutorialSettingHoler.IntroductionSkitQuestId, TimeSynchronizer.Now.Ticks);
				            ClientSaveData.SetData(ClientSaveDataKey.LastPlayedQuests, playedQuests.Data);
							// Registering the checkpoint here keeps a later login from replaying
							// the skit.
							TutorialSettingHoler.RegisterCheckPoint(TutorialProgress.FirstSkitFinished);
							LoadActionScene(TutorialSettingHoler.TutorialBattleQuestId, null, true, false);
						}, true, false);
					});
				}
				else
				{
					LoadActionScene(TutorialSettingHoler.TutorialBattleQuestId, null, true, false);
				}
			}).AddTo(this.gameObject);
		}
	}
}

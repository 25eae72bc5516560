/*
 * Runs the character viewer scene. Awake creates a static ViewerModel and subscribes handlers to
 * its reactive properties, so changes to the model load maps, create or reskin the character, set
 * the time scale, play motions and skills, move the camera and start the victory presentation.
 * Most subscriptions skip the initial value so nothing runs until a value is set. Load fetches
 * data through Loader, and in the editor it then seeds a map and character, which fires the map
 * and character handlers. Update replays the selected auto input every frame while a character
 * exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Galvezo.Scene.Action;
using Galvezo.Scene.Action.Input;
using Galvezo.UI;
using Galvezo.UI.Result;
using Galvezo.Utility;
using Galvezo.Utility.Config;
using Galvezo.Utility.Develop;
using Galvezo.Environment;
using Galvezo.Viewer.Character;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using SolteRex;

namespace Galvezo.Viewer
{
	public class ViewerController : MonoBehaviour
	{
		[SerializeField] private GameObject playerPrefab;
		[SerializeField] private InputPresenter inputPresenter;
		[SerializeField] private OperationWindow operationWindow;
		[SerializeField] private ViewerCameraController cameraController;
		[SerializeField] private VictoryDirectionWindow victoryDirectionWindowPrefab;

		private BattleBroadcaster battleBroadcaster;
		public static ViewerModel Model { get; private set; }

		private ViewerCharacter character
		{
			get { return Model.Character; }
			set { Model.Character = value; }
		}

		VictoryDirectionWindow victoryDirectionWindow = null;
		IDisposable mapLoadDisposable;
		AppearanceId victoryDirectionId;

		void Awake()
		{
			Model = new ViewerModel();
			// Setting a host in the model starts Load with that host.
			Model.HostData.Skip(1).Subscribe(Load).AddTo(gameObject);
			Model.Fps.Subscribe(ChangeFps).AddTo(gameObject);
			Model.CurrentMapName.Skip(1).Subscribe(LoadLevel).AddTo(gameObject);
			Model.CurrentCharacterId.Skip(1).Subscribe(GenerateCharacterFromMasterId).AddTo(gameObject);
			Model.CurrentAppearanceId.Skip(1).Subscribe(GenerateCharacterFromAppearanceId).AddTo(gameObject);
			Model.IsTimeScale.Skip(1).Subscribe(EnableTimeScale).AddTo(gameObject);
			Model.TimeScale.Skip(1).Subscribe(SetTimeScale).AddTo(gameObject);
			Model.PlayMotion.Skip(1).Subscribe(PlayMotion).AddTo(gameObject);
			Model.PlayEnemySkill.Skip(1).Subscribe(PlayEnemySkill).AddTo(gameObject);
			Model.CameraZoom.Subscribe(x => { cameraController.MoveOnRail(x); }).AddTo(gameObject);
			Model.CameraReset.Where(x => x).Subscribe(_ => { cameraController.ResetPosition(); }).AddTo(gameObject);
			Model.ToggleCameraMode.Where(x => x).Subscribe(_ => { cameraController.ToggleCameraMode(); }).AddTo(gameObject);
			Model.PlayVictoryDirection.Subscribe(PlayVictoryDirection).AddTo(gameObject);
			Galvezo.Environment.Shadows.Initialize();
			battleBroadcaster = new BattleBroadcaster(gameObject);
			operationWindow.Initilized(Model, ReturnTitle);

			// Outside the editor loading starts at once with no host. In the editor it is left to
			// a HostData change.
			if (!Application.isEditor)
			{
				Load();
			}
		}

		IEnumerator Start()
		{
			if (OnScreenTextRenderer.Instance != null)
			{
				OnScreenTextRenderer.Instance.Visible = true;

				// Polls once per frame until the LogHandler component appears, then destroys it.
				// If it never appears, the coroutine keeps yielding every frame.
				while (OnScreenTextRenderer.Instance.GetComponent<LogHandler>() == null)
				{
					yield return null;
				}

				var log = OnScreenTextRenderer.Instance.GetComponent<LogHandler>();
				Destroy(log);
			}
		}

		public void Load(NetworkHostData host = null)
		{
			// A null host keeps the current network address.
			if (host != null)
			{
				NetworkHost.SetAddress(host);
			}

			Loader.LoadAsync()
				.Subscribe(_ =>
				{
					Model.Loaded = true;

					if (!Application.isEditor)
					{
						operationWindow.OpenMapChangeWindow();
					}
					else
					{
						// These assignments fire LoadLevel and GenerateCharacterFromMasterId
						// through the Skip(1) subscriptions in Awake.
						Model.CurrentMapName.Value = "lobby_00020_10";
						Model.CurrentCharacterId.Value = "Chr_Gon_5010";
					}
				})
				.AddTo(gameObject);
		}
		private void OnDestroy()
		{
			battleBroadcaster.Dispose();

			if (character != null)
			{
				character.Dispose();
				character = null;
			}
		}

		void Update()
		{
			if (character == null)
			{
				return;
			}

			// Only the first enabled flag in this order acts each frame. For example, with
			// AutoAttack and AutoWaza both true, only the attack runs.
			if (Model.AutoAttack)
			{
				inputPresenter.Attack.UpdateAttack();
			}
			else if (Model.AutoWaza)
			{
				inputPresenter.Waza.PublishWaza(0, PlayerSkillType.Common);
			}
			else if (Model.AutoChange)
			{
				inputPresenter.Waza.PublishWaza(0, PlayerSkillType.Change);
			}
			else if (Model.AutoFlick)
			{
				inputPresenter.Rolling.Rolling(character.Controller.transform.forward);
			}
		}

		public void ReturnTitle()
		{
			SceneManager.LoadScene("Title");
		}

		private void ChangeFps(int fps)
		{
			GetComponent<FramerateLimitter>().FrameRate = fps;
		}

		private void GenerateCharacterFromMasterId(string masterId)
		{
			GenerateCharacter(masterId);
		}

		private void GenerateCharacterFromAppearanceId(AppearanceId appearanceId)
		{
			var id = appearanceId;
			GenerateCharacter(null, id);
		}

		/// <summary>
		/// The first call instantiates the player prefab under this object and wires input, shadows
		/// and camera to the new character. Later calls keep that character and only swap its
		/// master or appearance ID. masterId takes precedence when both are given.
		/// </summary>
		private void GenerateCharacter(string masterId = null, AppearanceId appearanceId = null)
		{
			if (character == null)
			{
				var playerObject = Instantiate(playerPrefab);
				playerObject.transform.parent = transform;

				if (!string.IsNullOrEmpty(masterId))
				{
					character = new ViewerCharacter(playerObject, masterId, Vector3.zero, 0, battleBroadcaster);
				}
				else if (appearanceId != null)
				{
					character = new ViewerCharacter(playerObject, appearanceId, Vector3.zero, 0, battleBroadcaster);
				}

				inputPresenter.Initilized(character);
				Galvezo.Environment.Shadows.SetLookAtTarget(character.Controller.transform);
				cameraController.SetTarget(character.Controller.transform);
				cameraController.SetGestureEvent(ActionInputManager.Instance.Gesture);
			}
			else
			{
				if (!string.IsNullOrEmpty(masterId))
				{
					character.SetCharacterMasterId(masterId);
				}
				else if (appearanceId != null)
				{
					character.SetCharacterAppearanceId(appearanceId);
				}
			}

			// Enemies store null here, which makes PlayVictoryDirection return early.
			victoryDirectionId = character.IsEnemy ? null : character.CurrentAppearanceId; //生成した自キャラのidを記録しておく

			// Subscribe with no handler just starts the effect load, and it is cancelled if this
			// object is destroyed.
			Locator.Instance.LoadViewerCharacterEffects(character.UsableAppearanceEffect, character.UsableSkills)
				.Subscribe()
				.AddTo(gameObject);
		}

		private void LoadLevel(string sceneName)
		{
			// While a load is running, new map requests are dropped, not queued. The field is
			// cleared in the completion callback below.
			if (mapLoadDisposable != null)
			{
				return;
			}

			var loadedScene = SceneManager.GetActiveScene();

			if (sceneName == loadedScene.name)
			{
				return;
			}

			// The MapViewer scene stays loaded, and any other active scene is unloaded before the
			// new map loads.
			if (loadedScene.name != "MapViewer")
			{
				SceneManager.UnloadSceneAsync(loadedScene);
			}

			mapLoadDisposable = Loader.LoadLevelAsync(sceneName).Subscribe(_ =>
			{
				// Shadows are retargeted at the character once the new map is in.
				if (character != null)
				{
					Galvezo.Environment.Shadows.SetLookAtTarget(character.Controller.transform);
				}

				if (mapLoadDisposable != null)
				{
					mapLoadDisposable.Dispose();
					mapLoadDisposable = null;
				}
			}).AddTo(gameObject);
		}

		void EnableTimeScale(bool enable)
		{
			// IsTimeScale and TimeScale both feed Time.timeScale, and the scale applies only while
			// enabled. For example, TimeScale 0.5 with IsTimeScale off gives 1, and switching it
			// on gives 0.5.
			Time.timeScale = enable ? Model.TimeScale.Value : 1f;
		}

		void SetTimeScale(float scale)
		{
			Time.timeScale = Model.IsTimeScale.Value ? scale : 1f;
		}

		void PlayMotion(string motion)
		{
			if (character == null)
			{
				return;
			}

			character.Controller.Motion.CrossFade(motion, TimeSpan.MaxValue, TimeSpan.Zero, TimeSpan.Zero, 1f);
		}

		void PlayEnemySkill(SkillID skillId)
		{
			if (character == null)
			{
				return;
			}

			// The skill is started facing the character's current y rotation. The two new subjects
			// are not kept by this class.
			character.StartWaza(skillId, 0, PlayerSkillType.Common, character.Controller.transform.eulerAngles.y, new Subject<Unit>(), new Subject<Unit>());
		}

		void PlayVictoryDirection(Unit _)
		{
			// Only one presentation plays at a time, and further requests are ignored until its
			// close callback clears the field.
			if (victoryDirectionWindow != null)
			{ 
				return;
			}

			if (victoryDirectionId == null) //前回プレイした演出キャラのidが無かったら再生しない
			{ 
				return;
			}

			var appearance = Locator.Instance.Character.GetAllAppearance().FirstOrDefault(x => x.id == victoryDirectionId);

			if (appearance == null)
			{
				return;
			}

			// After the fade, every Light found at that moment is disabled while the window plays.
			// The same list is re-enabled when playback ends, so lights created in between are not
			// touched.
			Fader.Instance.FadeOut(0.3f, FadeMask.Horizontal, () =>
			{
				var lights = FindObjectsOfType<Light>().ToList();
				lights.ForEach(x => { x.enabled = false; });

				// Needs a GameObject named Canvas in the scene to parent the window.
				victoryDirectionWindow = Instantiate(victoryDirectionWindowPrefab, GameObject.Find("Canvas").transform, false);
				victoryDirectionWindow.OnOpen();
				victoryDirectionWindow.Play("PlayerName", "QuestName", TimeSpan.Zero, appearance.model, appearance.victoryMotionId, appearance.victoryEffectId, appearance.id.Value, () =>
				{
					victoryDirectionWindow.OnClose();
					victoryDirectionWindow = null;
					lights.ForEach(x => { x.enabled = true; });
				});

			}, false);
		}
	}
}

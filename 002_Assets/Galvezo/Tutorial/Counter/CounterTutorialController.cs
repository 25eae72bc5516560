/*
 * Runs the counter tutorial during a battle. After the first enemy spawns, it waits for the
 * presentation camera to switch off, pops in a description panel, closes the panel on a button
 * tap, then shows the counter telop for five seconds. Each step is started by a callback from the
 * one before, through action server events, UniRx subscriptions and LeanTween completions.
 * OnDestroy cancels the stored tweens and removes the quest-finish handler.
 */
using Galvezo.Tutorial.UI.Navigation;
using Galvezo.Tutorial.UI.Telop;
using SolteRex.Action;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Tutorial.Counter {

	public class CounterTutorialController : MonoBehaviour {

		#region member

		[SerializeField]
		private Canvas foregroundCanvas;

		[SerializeField]
		private GameObject counterTutorialDescriptionPrefab;

		[SerializeField]
		private TutorialTelop telop;

		[SerializeField]
		private UI.Navigation.Navigation tutorialNavigationPrefab;

		/// <summary>
		/// Ids of started tweens, kept so OnDestroy can cancel them.
		/// </summary>
		private List<int> tweens = new List<int>();
		private const string dragonID = "dragon_introduction1";
		private UI.Navigation.Navigation navigation;
		private GameObject description;
		private IDisposable descriptionNextDisposable;

		#endregion

		#region method

		private void OnDestroy() {
			foreach (var i in tweens) {
				LeanTween.cancel(i);
			}

			Network.ActionServer.Session.Instance.Receiver.OnRecvQuestFinishNotification -= DestroyTutorialNavigation;
		}

		public void EnterCounterTutorialStage(Scene.Action.PlayerCharacter myCharacter) {
			Network.ActionServer.Session.Instance.Receiver.OnRecvEnemySpawned += OnSpawnEnemy;
		}
	
		private void OnSpawnEnemy(EnemySpawned param) {
			// Unsubscribing at once means only the first spawn starts the tutorial.
			Network.ActionServer.Session.Instance.Receiver.OnRecvEnemySpawned -= OnSpawnEnemy;
			var controller = Camera.CameraController.Instance;
			var camera = controller.Presentation;
			// Skip(1) ignores the first value, so only a later switch to disabled starts the
			// description; the subscription ends with this GameObject.
			camera.EnableReactiveProperty.Skip(1).Where(x => !x).Subscribe(OnSwitchEnablePresentationCamera).AddTo(gameObject);
		}

		private void OnSwitchEnablePresentationCamera(bool flag) {
			StartCounterTutorial();
		}

		private void StartCounterTutorial() {
			ShowDescription();
		}

		private void ShowDescription() {
			description = Instantiate(counterTutorialDescriptionPrefab);
			// Starts flattened on Y so the tween can grow it to full height over one second; the
			// button is hooked only when the tween completes, so it can't be tapped mid-animation.
			description.transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
			description.transform.SetParent(foregroundCanvas.transform, false);
			description.gameObject.SetActive(false);
			description.gameObject.SetActive(true);
			var button = description.transform.Find("ButtonOn").GetComponent<Button>();
			tweens.Add(LeanTween.scaleY(description, 1.0f, 1.0f).setEase(LeanTweenType.easeOutQuad).setOnComplete(() => RegisterTapToDescriptionButton(button)).id);
		}

		private void RegisterTapToDescriptionButton(Button button) {
			descriptionNextDisposable = button.OnClickAsObservable().Subscribe(OnClickDescriptionNext);
		}

		private void OnClickDescriptionNext(Unit unit) {
			// Disposing first stops repeated taps from starting more closing tweens.
			descriptionNextDisposable.Dispose();
			tweens.Add(LeanTween.scaleY(description, 0.0f, 1.0f).setEase(LeanTweenType.easeInQuad).setOnComplete(() => 
			{ 
				Destroy(description);
				ReleaseCounterSkill();
			}).id);
		}

		private void ReleaseCounterSkill() {
			Network.ActionServer.Session.Instance.Receiver.OnRecvQuestFinishNotification += DestroyTutorialNavigation;
			ShowTutorialTelop(TelopMessageType.CounterTutorial);
		}

		private UI.Navigation.Navigation ShowTutorialNavigation(NavigtionMessageType type) {
			var nav = Instantiate(tutorialNavigationPrefab);
			nav.SetImage(type);
			nav.transform.SetParent(foregroundCanvas.transform, false);
			return nav;
		}

		/// <summary>
		/// Does nothing while no navigation is held, and in that case the handler stays subscribed
		/// until OnDestroy.
		/// </summary>
		private void DestroyTutorialNavigation(object param) {
			if (navigation != null) {
				Destroy(navigation.gameObject);
				navigation = null;
				Network.ActionServer.Session.Instance.Receiver.OnRecvQuestFinishNotification -= DestroyTutorialNavigation;
			}
		}

		private void ShowTutorialTelop(TelopMessageType type) {
			telop.SetMessageType(type);
			telop.Use(true);
			// Hides the telop five seconds later unless this GameObject is destroyed first.
			Observable.Timer(TimeSpan.FromSeconds(5.0)).Subscribe(_ => DisableTutorialTelop()).AddTo(gameObject);
		}

		private void DisableTutorialTelop() {
			telop.Use(false);
		}
		#endregion
	}
}

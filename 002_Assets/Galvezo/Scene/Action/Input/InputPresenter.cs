/*
 * Wires the local player's input presenters. For any character that is not the local player
 * nothing is created and the properties stay null. Auto mode is on only while the character has an
 * auto-battle type other than None and the input manager reports the auto button enabled; each
 * change switches the move and attack presenters between event-driven and auto control. Losing
 * focus or pausing stops movement, and regaining either resets the gesture state.
 */
namespace Galvezo.Scene.Action.Input
{
	using Galvezo.Scene.Action.AutoBattle;
	using UniRx;
	using UnityEngine;

	public class InputPresenter : MonoBehaviour
	{
		public AttackPresenter Attack { get; private set; }

		public WazaPresenter Waza { get; private set; }

		public RollingPresenter Rolling { get; private set; }

		public MovePresenter Move { get; private set; }

		public void Initilized(PlayerCharacter player)
		{
			if (!player.IsMyself)
			{
				return;
			}

			var controller = player.Controller as Galvezo.Character.Avatar.OwnController;
			this.Waza = new WazaPresenter(controller);
			this.Attack = new AttackPresenter(controller);
			// RollingPresenter subscribes to flicks as it is built and is not switched by auto
			// mode below.
			this.Rolling = new RollingPresenter(controller);
			var gesture = ActionInputManager.Instance.Gesture;
			this.Move = new MovePresenter(gesture, controller, player.DefaultSpeed);

			var aiEnabled = player.AutoBattleType.Select(type => type != AutoBattle.Type.None);
			var autoEnabled = ActionInputManager.Instance.AutoEnabled.Select(x => x);
			aiEnabled.CombineLatest(autoEnabled, (ai, enabled) => ai && enabled).Subscribe(auto =>
			{
				if (!auto)
				{
					// Leaving auto mode first clears any drag and stops the character so movement
					// does not carry over.
					this.Move.Reset();
				}

				this.Move.ChangeAutoMode(auto);
				this.Attack.ChangeAutoMode(auto);
			}).AddTo(controller.gameObject);
		}

		// Androidビルド時のみ発生しているが、アプリ内でFocusが変わると入力状態の更新が止まる。
		private void OnApplicationFocus(bool focus)
		{
			if (!focus)
			{
				// Move is null when Initilized has not run or the character is not the local
				// player.
				if (this.Move != null)
				{
					this.Move.Reset();
				}
			}
			else
			{
				ActionInputManager.Instance.ResetGestureState();
			}
		}

		// ホームボタン押下時の挙動をごまかすために要る
		private void OnApplicationPause(bool pause)
		{
			if (pause)
			{
				if (this.Move != null)
				{
					this.Move.Reset();
				}
			}
			else
			{
				ActionInputManager.Instance.ResetGestureState();
			}
		}
	}
}

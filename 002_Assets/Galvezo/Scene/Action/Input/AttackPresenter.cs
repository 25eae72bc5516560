/*
 * Turns taps into normal attacks for the player's own character. Pressed records the press time
 * and clears the flick flag, Flicked sets it, and Released starts an attack only for a press
 * shorter than CanAttackTime with no flick in between. The input events are subscribed only while
 * auto mode is off; in auto mode UpdateAutoAttack is the caller's way to attack instead.
 */
namespace Galvezo.Scene.Action.Input
{
	using System;
	using Galvezo.Character.Avatar;
	using UnityEngine;

	public class AttackPresenter : IDisposable
	{
		OwnController controller;

		/// <summary>
		/// Example: a press at 5.0 released at 5.25 attacks; released at 5.35 it does not.
		/// </summary>
		const float CanAttackTime = 0.3f;
		float pressedTime;
		bool flicked;

		public AttackPresenter(OwnController controller)
		{
			this.controller = controller;
		}

		public void Dispose()
		{
			UnregisterEvent();
		}

		public void ChangeAutoMode(bool enable)
		{
			if (enable)
			{
				UnregisterEvent();
				return;
			}

			// Unregistering first keeps repeated calls with false from adding the handlers twice.
			UnregisterEvent();
			RegisterEvent();
		}

		private void RegisterEvent()
		{
			ActionInputManager.Instance.Pressed += Pressed;
			ActionInputManager.Instance.Released += StartAttack;
			ActionInputManager.Instance.Flicked += Flicked;
		}

		private void UnregisterEvent()
		{
			ActionInputManager.Instance.Pressed -= Pressed;
			ActionInputManager.Instance.Released -= StartAttack;
			ActionInputManager.Instance.Flicked -= Flicked;
		}

		private void Pressed()
		{
			pressedTime = Time.time;
			flicked = false;
		}

		private void Flicked(Vector2 a)
		{
			flicked = true;
		}

		private void StartAttack()
		{
			// 決まった時間に押されて、フリックされていない時のみ通常攻撃する
			if (controller.IsNormalAttackInvokable() && Time.time - pressedTime < CanAttackTime && !flicked)
			{
				controller.AttackControl.UpdateAttack();
			}
		}

		public void UpdateAttack()
		{
			if (!controller.IsNormalAttackInvokable())
			{
				return;
			}

			controller.AttackControl.UpdateAttack();
		}

		public bool UpdateAutoAttack()
		{
			var isUpdated = controller.IsAutoNormalAttackInvokable();
			if (isUpdated)
			{
				controller.AttackControl.UpdateAttack();
			}
			// Returns whether an attack was issued, so the caller can tell if the auto attack went
			// through.
			return isUpdated;
		}
	}
}

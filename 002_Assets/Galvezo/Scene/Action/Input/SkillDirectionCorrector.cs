/*
 * Chooses the yaw for a skill: the current input axis is made camera-relative, and if it is too
 * small to give a direction the character keeps its current turn rotation.
 */
namespace Galvezo.Scene.Action.Input
{
	using Galvezo.Character;
	using Galvezo.Utility.Input;
	using UnityEngine;

	public class SkillDirectionCorrector
	{
		IController controller;

		const float turnThreshold = 0.001f;

		public SkillDirectionCorrector(IController controller)
		{
			this.controller = controller;
		}

		public float GetSkillDirection()
		{
			// ジョイスティックで操作されてるのでスキル出す所、カメラ操作する所でジョイスティックを受け取りに行くようにしてます
			var inputState = StandaloneInput.GetAxis();

			var mainCamera = Camera.main;
			// 現在有効なカメラが無かったら-
			if (mainCamera == null)
			{
				// With no main camera the yaw is 0 degrees.
				return 0;
			}
			// カメラから見たベクトルを計算
			Vector3 forwardXZ = Vector3.Scale(mainCamera.transform.forward, new Vector3(1, 0, 1)).normalized;
			Vector3 forward = inputState.y * forwardXZ + inputState.x * mainCamera.transform.right;

			// Inputs shorter than turnThreshold (0.001) are treated as no input, so the Mover's
			// current yaw is returned.
			if (forward.magnitude >= turnThreshold)
			{
				return Quaternion.LookRotation(forward).eulerAngles.y;
			}

			return this.controller.Mover.TurnRotation.eulerAngles.y;
		}
	}
}

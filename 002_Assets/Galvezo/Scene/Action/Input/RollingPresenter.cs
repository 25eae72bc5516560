/*
 * Turns flick gestures into rolls for the player's own character. The flick handler is attached
 * when the presenter is built and removed in Dispose; each flick is converted to a camera-relative
 * direction and launched as a rolling skill if the controller allows it.
 */
namespace Galvezo.Scene.Action.Input
{
	using Galvezo.Character.Avatar;

	public class RollingPresenter : System.IDisposable
	{
		OwnController controller;

		public RollingPresenter(OwnController controller)
		{
			this.controller = controller;
			ActionInputManager.Instance.Flicked += Rolling;
		}

		public void Dispose()
		{
			ActionInputManager.Instance.Flicked -= Rolling;
		}

		public void Rolling(UnityEngine.Vector2 screenVector)
		{
			if (!this.controller.IsRollingInvokable())
			{
				return;
			}

			// カメラから見たベクトルを計算
			UnityEngine.Vector3 forwardXZ = UnityEngine.Vector3.Scale(UnityEngine.Camera.main.transform.forward, new UnityEngine.Vector3(1, 0, 1)).normalized;
			UnityEngine.Vector3 forward = screenVector.y * forwardXZ + screenVector.x * UnityEngine.Camera.main.transform.right;

			// Atan2(x, z) gives the yaw in degrees from world +Z; example: a rightward flick with
			// the camera facing +Z gives forward (1,0,0) and 90.
			var rotate = UnityEngine.Mathf.Atan2(forward.x, forward.z) * UnityEngine.Mathf.Rad2Deg;
			// スキル発動時スピードが止まるので再設定
			this.controller.Mover.ReangleImmediate(rotate);
			this.controller.WazaControl.Launch(rotate, this.controller.CurrentNumber, SolteRex.PlayerSkillType.ROLLING);
		}
	}
}

/*
 * Shows, hides and places the two UI images of an on-screen stick: a knob and the rim around it.
 * Enabling or disabling the component switches both images and their GameObjects together. The
 * setters move either image, or both, in world space.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Galvezo.Utility.Input
{
	/// <summary>
	/// Joystick.
	/// スティックの表示位置を制御する
	/// </summary>

	public class Joystick : MonoBehaviour
	{

		public Canvas parentCanvas;
		public Image joystickImage;
		public Image rimImage;
		public int rimRadius = 100;

		/// <summary>
		/// ジョイスティックの表示を有効にする
		/// </summary>
		public void OnEnable()
		{
			joystickImage.enabled = rimImage.enabled = true;
			joystickImage.gameObject.SetActive(true);
			rimImage.gameObject.SetActive(true);
		}

		/// <summary>
		/// ジョイスティックの表示を無効にする
		/// </summary>
		public void OnDisable()
		{
			joystickImage.enabled = rimImage.enabled = false;
			joystickImage.gameObject.SetActive(false);
			rimImage.gameObject.SetActive(false);
		}

		/// <summary>
		/// ジョイスティックの位置を設定する
		/// </summary>
		public void SetPosition(Vector3 position)
		{
			// Both images take the same world position, so the knob sits centred in the rim;
			// SetStickPosition then moves only the knob away from that centre.
			joystickImage.rectTransform.position = rimImage.rectTransform.position = position;
		}

		/// <summary>
		/// スティックの位置を設定する
		/// </summary>
		/// <param name="position">设定的位置.</param>
		public void SetStickPosition(Vector3 position)
		{
			joystickImage.rectTransform.position = position;
		}

		/// <summary>
		/// 外枠の位置を設定する
		/// </summary>
		/// <param name="position">设定的位置.</param>
		public void SetRimPosition(Vector3 position)
		{
			rimImage.rectTransform.position = position;
		}

	}

}

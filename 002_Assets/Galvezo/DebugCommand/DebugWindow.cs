/*
 * Base for the debug windows: subclasses describe their controls as Command values, and CreateItem
 * turns each one into a spacer, button, toggle, slider or stepper inside the scroll view, wiring
 * the control's event to the command's action. The other helpers are targets for those actions,
 * covering on-screen debug text, log filtering, frame rate limit, sound volume and a separate user
 * information window. ToggleDisplay and CloseWindow destroy that window before they change this
 * one's visibility.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Galvezo.UI;
using Galvezo.Sound;
using Galvezo.Utility;
using Galvezo.Utility.Develop;

namespace Galvezo.DebugCommand
{
	using Button = UnityEngine.UI.Button;
	using Toggle = UnityEngine.UI.Toggle;
	public abstract class DebugWindow : MonoBehaviour
	{
		[SerializeField]
		ScrollRect scrollRect;
		
		[SerializeField]
		GameObject spacePrefab;
		[SerializeField]
		Button buttonPrefab;
		[SerializeField]
		Toggle togglePrefab;
		[SerializeField]
		SliderButton sliderPrefab;
		[SerializeField]
		StepperButton stepperPrefab;
		[SerializeField]
		UserInformationDebugWindow userInformationPrefab;
		
		UserInformationDebugWindow userInformationWindow;
		
		protected enum ButtonType
		{
			None,
			Button,
			Toggle,
			Slider,
			StepperButton,
		}
		
		/// <summary>
		/// defaultValue must box the type that CreateItem unboxes, which is bool for Toggle and
		/// float for Slider; a mismatch such as a boxed int for a Slider throws
		/// InvalidCastException, and Button and StepperButton ignore the value.
		/// </summary>
		protected struct Command
		{
			public ButtonType type;
			
			public string description;
			
			/// <summary>
			/// Receives null from a button, the bool from a toggle, the float from a slider and the
			/// int from a stepper.
			/// </summary>
			public System.Action<object> action;
			
			public object defaultValue;
		}
		
		public virtual void ToggleDisplay()
		{
			if (userInformationWindow != null)
			{
				// The user information window sits beside this one under the same parent, so
				// deactivating this GameObject would not hide it; it is destroyed instead.
				Destroy(userInformationWindow.gameObject);
				userInformationWindow = null;
			}
			
			gameObject.SetActive(!gameObject.activeSelf);
		}

		public virtual void OnRenderObject()
		{
		}
		
		public virtual void CloseWindow()
		{
			if (userInformationWindow != null)
			{
				Destroy(userInformationWindow.gameObject);
				userInformationWindow = null;
			}
			
			gameObject.SetActive(false);
		}
		
		protected void CreateItem(IEnumerable<Command> commands)
		{
			foreach (var command in commands)
			{
				switch (command.type)
				{
				// 空行
				case ButtonType.None:
					Instantiate(spacePrefab, scrollRect.content);
					break;
				// ボタン
				case ButtonType.Button:
					var b = Instantiate(buttonPrefab, scrollRect.content);
					// Each prefab needs a child named Label carrying a SyncText, otherwise Find
					// returns null and this line throws.
					b.transform.Find("Label").GetComponent<SyncText>().text = command.description;
					b.onClick.AddListener(() => command.action(null));
					break;
				// トグル
				case ButtonType.Toggle:
					var t = Instantiate(togglePrefab, scrollRect.content);
					t.transform.Find("Label").GetComponent<SyncText>().text = command.description;
					t.isOn = (bool)command.defaultValue;
					t.onValueChanged.AddListener((bool isOn) => command.action(isOn));
					break;
				// スライダー
				case ButtonType.Slider:
					var s = Instantiate(sliderPrefab, scrollRect.content);
					s.transform.Find("Label").GetComponent<SyncText>().text = command.description;
					s.RegisterEvent((float)command.defaultValue, (float val) => command.action(val));
					break;
				// 数値入力
				case ButtonType.StepperButton:
					var n = Instantiate(stepperPrefab, scrollRect.content);
					n.transform.Find("Label").GetComponent<SyncText>().text = command.description;
					n.RegisterEvent((int val) => command.action(val));
					break;
				default:
					break;
				}
			}
		}
		
		protected void DisplayDebugInformation(bool isOn)
		{
			var display = OnScreenTextRenderer.Instance;
			display.Visible = isOn;
		}
		
		protected void FilterLogType(bool isOn)
		{
			LogHandler.FilterLogType = isOn;
		}
		
		protected void ChangeFrameRateLimit(int sign)
		{
			FramerateLimitter limitter = SingletonMonoBehaviour<Controller>.Instance.gameObject.GetComponent<FramerateLimitter>();

			// Each step moves the limit by 30 and the result is clamped at 0; for example 60 with
			// sign -1 gives 30, and 0 with sign -1 stays at 0.
			int fps = limitter.FrameRate + sign * 30;
			
			fps = Mathf.Max(0, fps);
			
			limitter.FrameRate = fps;
		}
		
		protected void DisplayUserInformation()
		{
			// The new window is parented to this window's parent rather than to the window itself,
			// with worldPositionStays set to false.
			userInformationWindow = Instantiate(userInformationPrefab, transform.parent, false);
		}
		
		public void ChangeVolume(float value, PlayerCategory category)
		{
			Galvezo.Utility.SingletonMonoBehaviour<Galvezo.Sound.SoundManager>.Instance.Volume.SetVolume(category, value);
			
			// Setting the system SE volume also applies the same value to the environment SE and
			// game SE categories.
			if (category == PlayerCategory.SystemSe)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.Volume.SetVolume(PlayerCategory.EnviromentSe, value);
				SingletonMonoBehaviour<SoundManager>.Instance.Volume.SetVolume(PlayerCategory.GameSe, value);
			}
		}
	}
}

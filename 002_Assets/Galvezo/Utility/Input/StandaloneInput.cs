/*
 * Reads Unity's Horizontal and Vertical input axes into one Vector2, either smoothed through
 * Input.GetAxis or unsmoothed through Input.GetAxisRaw.
 */
using UnityEngine;

namespace Galvezo.Utility.Input
{
	/// <summary>
	/// 支持多平台的输入器.</summary>
	public static class StandaloneInput
	{

		private static readonly string HorizontalText = "Horizontal";
		private static readonly string VerticalText = "Vertical";

		/// <summary>
		/// 获取的轴
		/// </summary>
		/// <returns>the axis.</returns>
		public static Vector2 GetAxis()
		{
			axis.x = GetAxis(HorizontalText, false);
			axis.y = GetAxis(VerticalText, false);

			return axis;
		}

		/// <summary>
		/// 获取的原始数据轴
		/// </summary>
		/// <returns>轴的数据.</returns>
		public static Vector2 GetAxisRaw()
		{
			axis.x = GetAxis(HorizontalText, true);
			axis.y = GetAxis(VerticalText, true);

			return axis;
		}

		private static float GetAxis(string name, bool raw)
		{
			return raw ? UnityEngine.Input.GetAxisRaw(name) : UnityEngine.Input.GetAxis(name);
		}

		/// <summary>
		/// Shared scratch vector that both public methods overwrite; Vector2 is a struct, so each
		/// caller receives its own copy of the result.
		/// </summary>
		private static Vector2 axis;
	}

}

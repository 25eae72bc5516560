namespace Galvezo.Scene.Action.Indication
{
	using UnityEngine;

	public class GuideIndicationArrow : IndicationArrow
	{
		/// <summary>
		/// 次の目標箇所を矢印でさして誘導する
		/// </summary>
		/// <param name="nextPosition">Next position.</param>
		public void SetNextPosition(Vector3 nextPosition)
		{
			// Stores the target and re-aims only while the image is enabled.
			Indicate(nextPosition);
		}
	}
}

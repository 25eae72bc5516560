// Stand-in for TouchScript.Gestures.Gesture (TouchScript): a gesture component. No pointer input reaches it, so its state changes only when
// the game sets it; entering Began, Changed or Recognized (Ended) raises the gesture's events as TouchScript does.
using UnityEngine;

namespace TouchScript.Gestures
{
	public class Gesture : MonoBehaviour
	{
		public enum GestureState
		{
			Idle,
			Possible,
			Began,
			Changed,
			Ended,
			Cancelled,
			Failed,
			Recognized = Ended,
		}

		GestureState m_State = GestureState.Idle;

		// With no pointers the position is TouchScript's invalid position (NaN, NaN).
		public virtual Vector2 ScreenPosition
		{
			get { return new Vector2(float.NaN, float.NaN); }
		}

		public void INTERNAL_SetState(GestureState value)
		{
			if (value == m_State && m_State != GestureState.Changed) return;
			m_State = value;
			switch (value)
			{
				case GestureState.Began: OnBegan(); break;
				case GestureState.Changed: OnChanged(); break;
				case GestureState.Recognized: OnRecognized(); break;
			}
		}

		internal virtual void OnBegan() { }
		internal virtual void OnChanged() { }
		internal virtual void OnRecognized() { }
	}
}

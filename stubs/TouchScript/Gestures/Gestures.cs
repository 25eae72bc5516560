// Stand-in for TouchScript.Gestures TapGesture, PressGesture, ReleaseGesture, FlickGesture and TransformGesture (TouchScript): each raises its events when its state is set (see Gesture); no input drives them.
using System;
using UnityEngine;

namespace TouchScript.Gestures
{
	public class TapGesture : Gesture
	{
		public event EventHandler<EventArgs> Tapped;

		internal override void OnRecognized()
		{
			var handler = Tapped;
			if (handler != null) handler(this, EventArgs.Empty);
		}
	}

	public class PressGesture : Gesture
	{
		public event EventHandler<EventArgs> Pressed;

		internal override void OnRecognized()
		{
			var handler = Pressed;
			if (handler != null) handler(this, EventArgs.Empty);
		}
	}

	public class ReleaseGesture : Gesture
	{
		public event EventHandler<EventArgs> Released;

		internal override void OnRecognized()
		{
			var handler = Released;
			if (handler != null) handler(this, EventArgs.Empty);
		}
	}

	public class FlickGesture : Gesture
	{
		public event EventHandler<EventArgs> Flicked;

		/// <summary>
		/// Never set in this stub, so it stays Vector2.zero; TouchScript fills it in from the
		/// flick.
		/// </summary>
		public Vector2 ScreenFlickVector { get; private set; }

		internal override void OnRecognized()
		{
			var handler = Flicked;
			if (handler != null) handler(this, EventArgs.Empty);
		}
	}

	public class TransformGesture : Gesture
	{
		public event EventHandler<EventArgs> TransformStarted;
		public event EventHandler<EventArgs> Transformed;
		public event EventHandler<EventArgs> TransformCompleted;

		/// <summary>
		/// Always 1 in this stub, whereas TouchScript works it out from the touches.
		/// </summary>
		public float DeltaScale { get; private set; } = 1f;

		internal override void OnBegan() { Raise(TransformStarted); }
		internal override void OnChanged() { Raise(Transformed); }
		internal override void OnRecognized() { Raise(TransformCompleted); }

		void Raise(EventHandler<EventArgs> handler)
		{
			if (handler != null) handler(this, EventArgs.Empty);
		}
	}
}

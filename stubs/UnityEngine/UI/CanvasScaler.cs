// Stand-in for UnityEngine.UI.CanvasScaler: works out the Canvas scaleFactor from the screen size each frame.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode
		{
			ConstantPixelSize,
			ScaleWithScreenSize,
			ConstantPhysicalSize,
		}

		public enum ScreenMatchMode
		{
			MatchWidthOrHeight = 0,
			Expand = 1,
			Shrink = 2,
		}

		[SerializeField] ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
		[SerializeField] Vector2 m_ReferenceResolution = new Vector2(800f, 600f);
		[SerializeField] ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
		[SerializeField] float m_MatchWidthOrHeight;

		public ScaleMode uiScaleMode
		{
			get { return m_UiScaleMode; }
			set { m_UiScaleMode = value; }
		}

		public Vector2 referenceResolution
		{
			get { return m_ReferenceResolution; }
			set { m_ReferenceResolution = value; }
		}

		public ScreenMatchMode screenMatchMode
		{
			get { return m_ScreenMatchMode; }
			set { m_ScreenMatchMode = value; }
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			Handle();
		}

		protected virtual void Update()
		{
			Handle();
		}

		void Handle()
		{
			var canvas = GetComponent<Canvas>();
			if (canvas == null)
				return;
			// Here ConstantPixelSize and ConstantPhysicalSize both give 1. Unity uses the scale
			// factor setting for the first and the screen DPI for the second.
			if (m_UiScaleMode != ScaleMode.ScaleWithScreenSize || m_ReferenceResolution.x <= 0f || m_ReferenceResolution.y <= 0f)
			{
				canvas.scaleFactor = 1f;
				return;
			}
			var w = Screen.width / m_ReferenceResolution.x;
			var h = Screen.height / m_ReferenceResolution.y;
			float scale;
			switch (m_ScreenMatchMode)
			{
				case ScreenMatchMode.Expand:
					scale = Mathf.Min(w, h);
					break;
				case ScreenMatchMode.Shrink:
					scale = Mathf.Max(w, h);
					break;
				default:
					// log-space blend between matching width (0) and height (1)
					scale = (float)System.Math.Pow(2.0, Mathf.Lerp((float)System.Math.Log(w, 2.0), (float)System.Math.Log(h, 2.0), m_MatchWidthOrHeight));
					break;
			}
			if (scale > 0f)
				canvas.scaleFactor = scale;
		}
	}
}

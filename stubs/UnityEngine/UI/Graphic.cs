// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic: color, material and raycast target kept as state; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		static Material s_DefaultUI;

		[SerializeField] Material m_Material;
		[SerializeField] Color m_Color = Color.white;
		[SerializeField] bool m_RaycastTarget = true;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual bool raycastTarget
		{
			get { return m_RaycastTarget; }
			set { m_RaycastTarget = value; }
		}

		public virtual Material material
		{
			get
			{
				if (m_Material != null)
					return m_Material;
				if (s_DefaultUI == null)
					s_DefaultUI = new Material(Shader.Find("UI/Default"));
				return s_DefaultUI;
			}
			set
			{
				if (m_Material == value)
					return;
				m_Material = value;
				SetMaterialDirty();
			}
		}

		public RectTransform rectTransform
		{
			get
			{
				var rt = transform as RectTransform;
				return rt != null ? rt : GetComponent<RectTransform>();
			}
		}

		/// <summary>
		/// Does nothing here. Unity's Graphic registers itself for a material rebuild on the next
		/// canvas update.
		/// </summary>
		public virtual void SetMaterialDirty() { }

		public virtual void SetNativeSize() { }

		// No tween: the CanvasRenderer takes the target color at once.
		public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
		{
			var canvasRenderer = GetComponent<CanvasRenderer>();
			if (canvasRenderer == null)
				canvasRenderer = gameObject.AddComponent<CanvasRenderer>();
			if (!useAlpha)
				targetColor.a = canvasRenderer.color.a;
			canvasRenderer.SetColor(targetColor);
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}

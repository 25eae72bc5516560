// Stand-in for UnityEngine.RectTransform: anchors, pivot, size and anchored position kept as state; rect and corners computed plainly from them and the parent's rect.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public enum Edge
		{
			Left = 0,
			Right = 1,
			Top = 2,
			Bottom = 3,
		}

		public enum Axis
		{
			Horizontal = 0,
			Vertical = 1,
		}

		internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

		internal RectTransform() { }

		public Vector2 anchorMin { get { return m_AnchorMin; } set { var p = anchoredPosition; m_AnchorMin = value; anchoredPosition = p; } }
		public Vector2 anchorMax { get { return m_AnchorMax; } set { var p = anchoredPosition; m_AnchorMax = value; anchoredPosition = p; } }
		public Vector2 pivot { get { return m_Pivot; } set { var p = anchoredPosition; m_Pivot = value; anchoredPosition = p; } }
		public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; hasChanged = true; } }

		Rect ParentRect
		{
			get
			{
				var parentRect = m_Parent as RectTransform;
				return parentRect != null ? parentRect.rect : new Rect(0f, 0f, 0f, 0f);
			}
		}

		// The point in the parent's space that anchoredPosition is measured from.
		Vector2 AnchorReference
		{
			get
			{
				var p = ParentRect;
				return new Vector2(
					p.x + p.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
					p.y + p.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
			}
		}

		public Vector2 anchoredPosition
		{
			get
			{
				var reference = AnchorReference;
				return new Vector2(m_LocalPosition.x - reference.x, m_LocalPosition.y - reference.y);
			}
			set
			{
				var reference = AnchorReference;
				localPosition = new Vector3(reference.x + value.x, reference.y + value.y, m_LocalPosition.z);
			}
		}

		public Vector3 anchoredPosition3D
		{
			get { var p = anchoredPosition; return new Vector3(p.x, p.y, m_LocalPosition.z); }
			set { anchoredPosition = new Vector2(value.x, value.y); localPosition = new Vector3(m_LocalPosition.x, m_LocalPosition.y, value.z); }
		}

		public Rect rect
		{
			get
			{
				var p = ParentRect;
				float w = p.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
				float h = p.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
				return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
			}
		}

		public Vector2 offsetMin
		{
			get
			{
				var a = anchoredPosition;
				return new Vector2(a.x - m_SizeDelta.x * m_Pivot.x, a.y - m_SizeDelta.y * m_Pivot.y);
			}
			set
			{
				var current = offsetMin;
				float dx = value.x - current.x, dy = value.y - current.y;
				m_SizeDelta = new Vector2(m_SizeDelta.x - dx, m_SizeDelta.y - dy);
				var a = anchoredPosition;
				anchoredPosition = new Vector2(a.x + dx * (1f - m_Pivot.x), a.y + dy * (1f - m_Pivot.y));
			}
		}

		public Vector2 offsetMax
		{
			get
			{
				var a = anchoredPosition;
				return new Vector2(a.x + m_SizeDelta.x * (1f - m_Pivot.x), a.y + m_SizeDelta.y * (1f - m_Pivot.y));
			}
			set
			{
				var current = offsetMax;
				float dx = value.x - current.x, dy = value.y - current.y;
				m_SizeDelta = new Vector2(m_SizeDelta.x + dx, m_SizeDelta.y + dy);
				var a = anchoredPosition;
				anchoredPosition = new Vector2(a.x + dx * m_Pivot.x, a.y + dy * m_Pivot.y);
			}
		}

		/// <summary>
		/// An array that is null or shorter than four throws here, while Unity logs an error and
		/// leaves it unchanged.
		/// </summary>
		public void GetLocalCorners(Vector3[] fourCornersArray)
		{
			var r = rect;
			fourCornersArray[0] = new Vector3(r.x, r.y, 0f);
			fourCornersArray[1] = new Vector3(r.x, r.y + r.height, 0f);
			fourCornersArray[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
			fourCornersArray[3] = new Vector3(r.x + r.width, r.y, 0f);
		}

		public void GetWorldCorners(Vector3[] fourCornersArray)
		{
			GetLocalCorners(fourCornersArray);
			for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			var p = ParentRect;
			var s = m_SizeDelta;
			if (axis == Axis.Horizontal) s.x = size - p.width * (m_AnchorMax.x - m_AnchorMin.x);
			else s.y = size - p.height * (m_AnchorMax.y - m_AnchorMin.y);
			sizeDelta = s;
		}

		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			int axis = (edge == Edge.Top || edge == Edge.Bottom) ? 1 : 0;
			bool end = edge == Edge.Top || edge == Edge.Right;
			float anchor = end ? 1f : 0f;
			var min = m_AnchorMin;
			var max = m_AnchorMax;
			var s = m_SizeDelta;
			var a = anchoredPosition;
			if (axis == 0) { min.x = anchor; max.x = anchor; }
			else { min.y = anchor; max.y = anchor; }
			m_AnchorMin = min;
			m_AnchorMax = max;
			if (axis == 0) s.x = size; else s.y = size;
			m_SizeDelta = s;
			float pivot = axis == 0 ? m_Pivot.x : m_Pivot.y;
			float offset = end ? -inset - size * (1f - pivot) : inset + size * pivot;
			if (axis == 0) a.x = offset; else a.y = offset;
			anchoredPosition = a;
		}

		/// <summary>
		/// Empty in this stub, since rect and the positions here are worked out on every read;
		/// Unity's call makes it recompute its cached layout.
		/// </summary>
		public void ForceUpdateRectTransforms() { }
	}
}

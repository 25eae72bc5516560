// Stand-in for UnityEngine.UI.ScrollRect: the normalized scroll position (0..1 per axis) kept as state, moved by drags and linked scrollbars; fires onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField] RectTransform m_Content;
		[SerializeField] RectTransform m_Viewport;
		[SerializeField] Scrollbar m_HorizontalScrollbar;
		[SerializeField] Scrollbar m_VerticalScrollbar;
		[SerializeField] ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		// 0 = left/bottom, 1 = right/top, as in Unity.
		Vector2 m_Normalized = new Vector2(0f, 1f);
		bool m_Dragging;
		Vector2 m_DragStartPointer;
		Vector2 m_DragStartNormalized;

		public RectTransform content
		{
			get { return m_Content; }
			set { m_Content = value; }
		}

		public RectTransform viewport
		{
			get { return m_Viewport; }
			set { m_Viewport = value; }
		}

		public Scrollbar horizontalScrollbar
		{
			get { return m_HorizontalScrollbar; }
			set
			{
				if (m_HorizontalScrollbar != null)
					m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
				m_HorizontalScrollbar = value;
				if (m_HorizontalScrollbar != null)
					m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
			}
		}

		public Scrollbar verticalScrollbar
		{
			get { return m_VerticalScrollbar; }
			set
			{
				if (m_VerticalScrollbar != null)
					m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
				m_VerticalScrollbar = value;
				if (m_VerticalScrollbar != null)
					m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
			}
		}

		public ScrollRectEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public Vector2 normalizedPosition
		{
			get { return m_Normalized; }
			set { SetNormalized(value); }
		}

		public float verticalNormalizedPosition
		{
			get { return m_Normalized.y; }
			set { SetNormalized(new Vector2(m_Normalized.x, value)); }
		}

		void SetHorizontalNormalizedPosition(float value)
		{
			SetNormalized(new Vector2(value, m_Normalized.y));
		}

		void SetVerticalNormalizedPosition(float value)
		{
			SetNormalized(new Vector2(m_Normalized.x, value));
		}

		/// <summary>
		/// The position is clamped to 0..1 and the content is not moved. In Unity an elastic or
		/// unrestricted rect can pass 0 or 1 while dragged, the content's anchored position
		/// follows, and onValueChanged fires from LateUpdate rather than inside this call.
		/// </summary>
		void SetNormalized(Vector2 value)
		{
			value = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
			if (value == m_Normalized)
				return;
			m_Normalized = value;
			if (m_HorizontalScrollbar != null)
				m_HorizontalScrollbar.Set(value.x, false);
			if (m_VerticalScrollbar != null)
				m_VerticalScrollbar.Set(value.y, false);
			m_OnValueChanged.Invoke(value);
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			if (m_HorizontalScrollbar != null)
				m_HorizontalScrollbar.onValueChanged.AddListener(SetHorizontalNormalizedPosition);
			if (m_VerticalScrollbar != null)
				m_VerticalScrollbar.onValueChanged.AddListener(SetVerticalNormalizedPosition);
		}

		protected override void OnDisable()
		{
			if (m_HorizontalScrollbar != null)
				m_HorizontalScrollbar.onValueChanged.RemoveListener(SetHorizontalNormalizedPosition);
			if (m_VerticalScrollbar != null)
				m_VerticalScrollbar.onValueChanged.RemoveListener(SetVerticalNormalizedPosition);
			m_Dragging = false;
			base.OnDisable();
		}

		/// <summary>
		/// There is no button check here. Unity ignores drags made with any button but the left
		/// one.
		/// </summary>
		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (!IsActive())
				return;
			m_DragStartPointer = eventData.position;
			m_DragStartNormalized = m_Normalized;
			m_Dragging = true;
		}

		// Dragging the content by one pixel moves it by one pixel: the normalized step is 1 / (content size - view size).
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || !IsActive() || m_Content == null)
				return;
			var view = m_Viewport != null ? m_Viewport : transform as RectTransform;
			if (view == null)
				return;
			var pointerDelta = eventData.position - m_DragStartPointer;
			var hidden = new Vector2(m_Content.rect.width - view.rect.width, m_Content.rect.height - view.rect.height);
			var position = m_DragStartNormalized;
			if (hidden.x > 0f)
				position.x -= pointerDelta.x / hidden.x;
			if (hidden.y > 0f)
				position.y -= pointerDelta.y / hidden.y;
			SetNormalized(position);
		}

		/// <summary>
		/// The position stops where the drag left it. Unity's default inertia keeps the content
		/// moving after release.
		/// </summary>
		public virtual void OnEndDrag(PointerEventData eventData)
		{
			m_Dragging = false;
		}
	}
}

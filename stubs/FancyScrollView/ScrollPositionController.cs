// Stand-in for FancyScrollView.ScrollPositionController (v1): the scroll position in item units, moved by ScrollTo (eased over frames) and by drags that snap to the nearest item.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FancyScrollView
{
	public class ScrollPositionController : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		enum ScrollDirection { Vertical, Horizontal }

		[SerializeField] RectTransform viewport;
		[SerializeField] ScrollDirection directionOfRecognize = ScrollDirection.Vertical;
		[SerializeField] float scrollSensitivity = 1f;
		[SerializeField] float snapDuration = 0.3f;
		[SerializeField] int dataCount;

		Action<float> onUpdatePosition;
		Action<int> onItemSelected;
		float currentPosition;
		bool dragging;
		Vector2 prevPointer;
		bool autoScrolling;
		float startPosition, endPosition, duration, elapsed;
		int endIndex;

		public void OnUpdatePosition(Action<float> onUpdatePosition)
		{
			this.onUpdatePosition = onUpdatePosition;
		}

		public void OnItemSelected(Action<int> onItemSelected)
		{
			this.onItemSelected = onItemSelected;
		}

		public void SetDataCount(int dataCount)
		{
			this.dataCount = dataCount;
		}

		public void ScrollTo(int index, float duration)
		{
			endIndex = dataCount > 0 ? Mathf.Clamp(index, 0, dataCount - 1) : index;
			if (duration <= 0f)
			{
				autoScrolling = false;
				SetPosition(endIndex);
				if (onItemSelected != null) onItemSelected(endIndex);
				return;
			}
			autoScrolling = true;
			startPosition = currentPosition;
			endPosition = endIndex;
			this.duration = duration;
			elapsed = 0f;
		}

		void Update()
		{
			if (!autoScrolling || dragging) return;
			elapsed += Time.deltaTime;
			float t = Mathf.Clamp01(elapsed / duration);
			// ease in-out cubic
			float u = 2f - 2f * t;
			float eased = t < 0.5f ? 4f * t * t * t : 1f - u * u * u / 2f;
			SetPosition(startPosition + (endPosition - startPosition) * eased);
			if (t >= 1f)
			{
				autoScrolling = false;
				if (onItemSelected != null) onItemSelected(endIndex);
			}
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			dragging = true;
			autoScrolling = false;
			prevPointer = eventData.position;
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (!dragging) return;
			var delta = eventData.position - prevPointer;
			prevPointer = eventData.position;
			var rt = viewport != null ? viewport : transform as RectTransform;
			float size = rt == null ? 0f : directionOfRecognize == ScrollDirection.Horizontal ? rt.rect.width : rt.rect.height;
			if (size <= 0f) return;
			float move = (directionOfRecognize == ScrollDirection.Horizontal ? -delta.x : delta.y) / size * scrollSensitivity;
			float position = currentPosition + move;
			if (dataCount > 0) position = Mathf.Clamp(position, 0f, dataCount - 1);
			SetPosition(position);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			if (!dragging) return;
			dragging = false;
			// A release always snaps straight to the nearest item here, with no inertia.
			// FancyScrollView's controller keeps the scroll moving under its inertia settings and
			// snaps once the speed drops below its snap threshold.
			ScrollTo(Mathf.RoundToInt(currentPosition), snapDuration);
		}

		void SetPosition(float position)
		{
			currentPosition = position;
			if (onUpdatePosition != null) onUpdatePosition(position);
		}
	}
}

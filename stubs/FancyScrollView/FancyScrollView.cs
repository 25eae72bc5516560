// Stand-in for FancyScrollView.FancyScrollView<TData, TContext> (v1): keeps the data list, context and position, and lays pooled cells from cellBase out along [0, 1].
using System.Collections.Generic;
using UnityEngine;

namespace FancyScrollView
{
	public abstract class FancyScrollView<TData, TContext> : MonoBehaviour where TContext : class
	{
		[SerializeField, Range(float.Epsilon, 1f)] protected float cellInterval;
		[SerializeField, Range(0f, 1f)] protected float cellOffset;
		[SerializeField] protected bool loop;
		[SerializeField] protected GameObject cellBase;
		[SerializeField] protected Transform cellContainer;

		protected List<TData> cellData = new List<TData>();
		protected TContext context;

		readonly List<FancyScrollViewCell<TData, TContext>> cells = new List<FancyScrollViewCell<TData, TContext>>();
		float currentPosition;

		protected void SetContext(TContext context)
		{
			this.context = context;
			foreach (var cell in cells) cell.SetContext(context);
		}

		protected void UpdateContents()
		{
			UpdatePosition(currentPosition, true);
		}

		protected void UpdatePosition(float position)
		{
			UpdatePosition(position, false);
		}

		void UpdatePosition(float position, bool forceUpdateContents)
		{
			currentPosition = position;
			if (cellInterval <= 0f) return;

			// slot 0 sits at the first data index at or after the view's start; p is 0..1 across the view
			float p = position - cellOffset / cellInterval;
			int firstIndex = Mathf.CeilToInt(p);
			float firstPosition = (firstIndex - p) * cellInterval;
			int count = Mathf.CeilToInt((1f - firstPosition) / cellInterval);

			while (cells.Count < count) CreateCell();

			var used = new bool[cells.Count];
			int dataCount = cellData == null ? 0 : cellData.Count;
			for (int i = 0; i < count; i++)
			{
				int index = firstIndex + i;
				int cellIndex = CircularIndex(index, cells.Count);
				var cell = cells[cellIndex];
				used[cellIndex] = true;

				if (loop && dataCount > 0) index = CircularIndex(index, dataCount);
				if (index < 0 || index >= dataCount)
				{
					cell.SetVisible(false);
					continue;
				}

				if (forceUpdateContents || cell.DataIndex != index || !cell.gameObject.activeSelf)
				{
					cell.DataIndex = index;
					cell.SetVisible(true);
					cell.UpdateContent(cellData[index]);
				}
				cell.UpdatePosition(firstPosition + i * cellInterval);
			}

			for (int i = 0; i < cells.Count; i++)
				if (!used[i]) cells[i].SetVisible(false);
		}

		void CreateCell()
		{
			// made and activated at the root (its Awake runs even where the container is inactive), then put in the container
			var go = Instantiate(cellBase);
			go.SetActive(true);
			go.transform.SetParent(cellContainer, false);
			var cell = go.GetComponent<FancyScrollViewCell<TData, TContext>>();
			cell.SetContext(context);
			cell.DataIndex = -1;
			cell.SetVisible(false);
			cells.Add(cell);
		}

		static int CircularIndex(int i, int size)
		{
			// A size below 1 gives 0 here; the real one would divide by zero and throw.
			return size < 1 ? 0 : i < 0 ? size - 1 + (i + 1) % size : i % size;
		}
	}
}

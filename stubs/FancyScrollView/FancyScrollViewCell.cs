// Stand-in for FancyScrollView.FancyScrollViewCell<TData, TContext> (v1): the cell component a FancyScrollView fills with data and moves along [0, 1].
using UnityEngine;

namespace FancyScrollView
{
	public abstract class FancyScrollViewCell<TData, TContext> : MonoBehaviour where TContext : class
	{
		public int DataIndex { get; set; }

		public virtual void SetContext(TContext context) { }

		public virtual void SetVisible(bool visible)
		{
			gameObject.SetActive(visible);
		}

		public abstract void UpdateContent(TData itemData);

		public abstract void UpdatePosition(float position);
	}
}

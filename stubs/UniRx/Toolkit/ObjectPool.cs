// Stand-in for UniRx.Toolkit.ObjectPool<T>: a queue of inactive components; Rent activates or creates, Return deactivates, Shrink destroys the surplus.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Toolkit
{
	public abstract class ObjectPool<T> where T : Component
	{
		Queue<T> q;

		protected abstract T CreateInstance();

		/// <summary>
		/// This stub activates the object directly, whereas UniRx's pool calls an overridable
		/// OnBeforeRent, and on Return an OnBeforeReturn.
		/// </summary>
		public T Rent()
		{
			var instance = (q != null && q.Count > 0) ? q.Dequeue() : CreateInstance();
			instance.gameObject.SetActive(true);
			return instance;
		}

		public void Return(T instance)
		{
			if (instance == null) throw new ArgumentNullException("instance");
			if (q == null) q = new Queue<T>();
			instance.gameObject.SetActive(false);
			q.Enqueue(instance);
		}

		public void Shrink(float instanceCountRatio, int minSize, bool callOnBeforeRent = false)
		{
			if (q == null) return;
			if (instanceCountRatio <= 0) instanceCountRatio = 0;
			if (instanceCountRatio >= 1.0f) instanceCountRatio = 1.0f;
			var size = Math.Max(minSize, (int)(q.Count * instanceCountRatio));
			while (q.Count > size)
			{
				var instance = q.Dequeue();
				if (callOnBeforeRent) instance.gameObject.SetActive(true);
				if (instance != null) UnityEngine.Object.Destroy(instance.gameObject);
			}
		}
	}
}

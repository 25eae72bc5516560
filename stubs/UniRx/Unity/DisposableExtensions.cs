// Stand-in for UniRx.DisposableExtensions.AddTo: into a collection, or onto a GameObject/Component so that it is disposed when the object is destroyed.
using System;
using System.Collections.Generic;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
	public static class DisposableExtensions
	{
		public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
		{
			if (disposable == null) throw new ArgumentNullException("disposable");
			if (container == null) throw new ArgumentNullException("container");
			container.Add(disposable);
			return disposable;
		}

		public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
		{
			if (disposable == null) throw new ArgumentNullException("disposable");
			if (gameObject == null)
			{
				disposable.Dispose();
				return disposable;
			}
			// This stub only registers the disposable, whereas UniRx also watches a trigger on an
			// inactive GameObject, where Unity may never call OnDestroy.
			var trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
			if (trigger == null) trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
			trigger.AddDisposableOnDestroy(disposable);
			return disposable;
		}

		public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
		{
			if (disposable == null) throw new ArgumentNullException("disposable");
			if (gameObjectComponent == null)
			{
				disposable.Dispose();
				return disposable;
			}
			return AddTo(disposable, gameObjectComponent.gameObject);
		}
	}
}

/*
 * Binds a CPK archive to its own CriFsBinder so that movies can be loaded from it. BindCpk first
 * releases any earlier binding. It then runs the bind as a coroutine on the given MonoBehaviour
 * and reports the result through the onBinded or onError callbacks. UnbindCpk and Dispose release
 * the binding, and Dispose also frees the binder.
 */
using System;
using System.Collections;
using CriMana;
using UniRx;
using UnityEngine;

namespace Galvezo.Movie
{
	public class MovieResourceBinder
	{
		private uint bindId;
		private IDisposable bindDisposable;
		private MonoBehaviour parentMonoBehavior;

		public MovieResourceBinder(MonoBehaviour parentMonoBehavior)
		{
			CriBinder = new CriFsBinder();
			this.parentMonoBehavior = parentMonoBehavior;
		}
			
		/// <summary>
		/// バインドを開放できないロック状態であるかどうか
		/// </summary>
		private bool LockedBind { get { return bindDisposable != null; } }
		/// <summary>
		/// バインドしているかどうか
		/// </summary>
		public bool IsBind { get { return bindId != 0; } }
		/// <summary>
		/// CRIWAREのビンダー
		/// </summary>
		public CriFsBinder CriBinder { get; private set; }

		/// <summary>
		/// 指定したファイルをバインド
		/// </summary>
		/// <param name="cpkFileName">ファイル名</param>
		public void BindCpk(string cpkFileName, Action onBinded, Action onError)
		{
			//残っているバインドがあれば解除する
			UnbindCpk();

			// Success calls onBinded once. Any error calls onError, and the exception itself is
			// not passed on.
			BindCpkAsync(cpkFileName).Subscribe(
				_ => onBinded(),
				error => onError());
		}

		/// <summary>
		/// パスで指定したCPKファイルを非同期でバインド
		/// </summary>
		/// <param name="cpkContentName">Cpkファイルのパス</param>
		private IObservable<Unit> BindCpkAsync(string cpkContentName)
		{
			return Observable.FromCoroutine<Unit>(o => BindCpkInternal(o, cpkContentName));
		}

		private IEnumerator BindCpkInternal(IObserver<Unit> observer, string cpkContentName)
		{
			var request = CriFsUtility.BindCpk(CriBinder, cpkContentName);
			// The bind ID is stored before the wait, so an UnbindCpk called while loading can
			// still release the binding.
			bindId = request.bindId;
			yield return request.WaitForDone(parentMonoBehavior);

			if (request.error != null)
			{
				// A failed bind reports through OnError and never emits a value.
				observer.OnError(new Exception(request.error));
				yield break;
			}

			observer.OnNext(Unit.Default);
			observer.OnCompleted();
		}

		/// <summary>
		/// ビンダーのバインド解除
		/// </summary>
		public void UnbindCpk()
		{
			if (IsBind)
			{
				CriFsBinder.Unbind(bindId);
				// Resetting the ID to 0 makes IsBind false, so a second call does not unbind
				// again.
				bindId = 0;
			}

			if (LockedBind)
			{
				bindDisposable.Dispose();
				bindDisposable = null;
			}
		}

		public void Dispose()
		{
			UnbindCpk();
			// The binding is released first and then the binder is freed. After this the object
			// should not be bound again.
			CriBinder.Dispose();
		}
	}
}

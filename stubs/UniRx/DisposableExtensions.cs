// Stand-in for UniRx.DisposableExtensions (plug-in UniRx): AddTo a CompositeDisposable adds and returns the
// disposable; AddTo a component disposes it when that component's GameObject is destroyed.
using System;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
	public static class DisposableExtensions
	{
		public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
		{
			container.Add(disposable);
			return disposable;
		}

		public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
		{
			if (gameObjectComponent == null || gameObjectComponent.gameObject == null)
			{
				disposable.Dispose();
				return disposable;
			}
			var gameObject = gameObjectComponent.gameObject;
			var trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
			if (trigger == null)
				trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
			trigger.AddDisposableOnDestroy(disposable);
			return disposable;
		}
	}
}

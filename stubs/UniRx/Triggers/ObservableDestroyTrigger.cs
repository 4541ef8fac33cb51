// Stand-in for UniRx.Triggers.ObservableDestroyTrigger (plug-in UniRx): disposes what was added to it when
// its GameObject is destroyed. A trigger that has not awoken (its object was never active) gets no
// OnDestroy, so, as UniRx does, it is watched each frame until it awakes or its object is gone.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Triggers
{
	public class ObservableDestroyTrigger : MonoBehaviour
	{
		static readonly List<ObservableDestroyTrigger> watched = new List<ObservableDestroyTrigger>();

		static ObservableDestroyTrigger()
		{
			Host.Tick += (scaled, unscaled) => Watch();
			Host.Resetting += () =>
			{
				var pending = watched.ToArray();
				watched.Clear();
				foreach (var trigger in pending)
					trigger.RaiseOnDestroy();
			};
		}

		bool isActivated;
		bool calledDestroy;
		CompositeDisposable disposablesOnDestroy;

		void Awake()
		{
			isActivated = true;
		}

		void OnDestroy()
		{
			RaiseOnDestroy();
		}

		internal void AddDisposableOnDestroy(IDisposable disposable)
		{
			if (calledDestroy)
			{
				disposable.Dispose();
				return;
			}
			if (disposablesOnDestroy == null)
				disposablesOnDestroy = new CompositeDisposable();
			disposablesOnDestroy.Add(disposable);
			if (!isActivated && !watched.Contains(this))
				watched.Add(this);
		}

		void RaiseOnDestroy()
		{
			if (calledDestroy)
				return;
			calledDestroy = true;
			if (disposablesOnDestroy != null)
				disposablesOnDestroy.Dispose();
		}

		static void Watch()
		{
			for (var i = watched.Count - 1; i >= 0; i--)
			{
				var trigger = watched[i];
				if (trigger.isActivated)
					watched.RemoveAt(i);
				else if (trigger == null)
				{
					watched.RemoveAt(i);
					trigger.RaiseOnDestroy();
				}
			}
		}
	}
}

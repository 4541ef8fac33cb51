// Stand-in for UniRx.CompositeDisposable (plug-in UniRx): hands on to System.Reactive's CompositeDisposable
// (Clear disposes the items and stays usable; Add after Dispose disposes the item at once).
using System;

namespace UniRx
{
	public sealed class CompositeDisposable : IDisposable
	{
		readonly System.Reactive.Disposables.CompositeDisposable inner = new System.Reactive.Disposables.CompositeDisposable();

		public bool IsDisposed { get { return inner.IsDisposed; } }
		public int Count { get { return inner.Count; } }

		public void Add(IDisposable item) { inner.Add(item); }
		public void Clear() { inner.Clear(); }
		public void Dispose() { inner.Dispose(); }
	}
}

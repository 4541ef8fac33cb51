// Stand-in for UniRx.CompositeDisposable (plug-in UniRx): hands on to System.Reactive's CompositeDisposable
// (Clear disposes the items and stays usable; Add after Dispose disposes the item at once).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
	public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
	{
		readonly System.Reactive.Disposables.CompositeDisposable inner = new System.Reactive.Disposables.CompositeDisposable();

		public bool IsDisposed { get { return inner.IsDisposed; } }
		public int Count { get { return inner.Count; } }
		public bool IsReadOnly { get { return false; } }

		public void Add(IDisposable item) { inner.Add(item); }
		public bool Remove(IDisposable item) { return inner.Remove(item); }
		public void Clear() { inner.Clear(); }
		public bool Contains(IDisposable item) { return inner.Contains(item); }
		public void CopyTo(IDisposable[] array, int arrayIndex) { inner.CopyTo(array, arrayIndex); }
		public IEnumerator<IDisposable> GetEnumerator() { return inner.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
		public void Dispose() { inner.Dispose(); }
	}
}

// Stand-in for UniRx.ReactiveCollection<T> (plug-in UniRx): a Collection<T> (the constructors copy the
// items given) whose ObserveCountChanged emits the new Count after each add, remove or non-empty clear.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace UniRx
{
	[Serializable]
	public class ReactiveCollection<T> : Collection<T>
	{
		[NonSerialized]
		Subject<int> countChanged;

		public ReactiveCollection() { }

		public ReactiveCollection(IEnumerable<T> collection)
		{
			foreach (var item in collection)
				Add(item);
		}

		public ReactiveCollection(List<T> list) : base(new List<T>(list)) { }

		protected override void InsertItem(int index, T item)
		{
			base.InsertItem(index, item);
			if (countChanged != null)
				countChanged.OnNext(Count);
		}

		protected override void RemoveItem(int index)
		{
			base.RemoveItem(index);
			if (countChanged != null)
				countChanged.OnNext(Count);
		}

		protected override void ClearItems()
		{
			var before = Count;
			base.ClearItems();
			if (before > 0 && countChanged != null)
				countChanged.OnNext(Count);
		}

		public IObservable<int> ObserveCountChanged()
		{
			if (countChanged == null)
				countChanged = new Subject<int>();
			return countChanged;
		}
	}
}

// Stand-in for UniRx.ReactiveDictionary<TKey,TValue> (plug-in UniRx): wraps the dictionary it is given
// (no copy); ObserveCountChanged emits the new Count after each add, remove or non-empty clear.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
	[Serializable]
	public class ReactiveDictionary<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
	{
		readonly Dictionary<TKey, TValue> inner;

		[NonSerialized]
		Subject<int> countChanged;

		public ReactiveDictionary(Dictionary<TKey, TValue> innerDictionary)
		{
			inner = innerDictionary;
		}

		public int Count { get { return inner.Count; } }
		public Dictionary<TKey, TValue>.ValueCollection Values { get { return inner.Values; } }

		public TValue this[TKey key]
		{
			get { return inner[key]; }
			set
			{
				var isNew = !inner.ContainsKey(key);
				inner[key] = value;
				if (isNew)
					NotifyCount();
			}
		}

		public void Add(TKey key, TValue value)
		{
			inner.Add(key, value);
			NotifyCount();
		}

		public void Clear()
		{
			var before = inner.Count;
			inner.Clear();
			if (before > 0)
				NotifyCount();
		}

		public bool ContainsKey(TKey key) { return inner.ContainsKey(key); }
		public bool TryGetValue(TKey key, out TValue value) { return inner.TryGetValue(key, out value); }

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() { return inner.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		/// <summary>
		/// No notifyCurrentCount flag here, unlike UniRx, whose optional flag also emits the
		/// current Count at subscribe time; this one emits only later changes.
		/// </summary>
		public IObservable<int> ObserveCountChanged()
		{
			if (countChanged == null)
				countChanged = new Subject<int>();
			return countChanged;
		}

		void NotifyCount()
		{
			if (countChanged != null)
				countChanged.OnNext(inner.Count);
		}
	}
}

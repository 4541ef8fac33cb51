// Stand-in for UniRx.ReactiveProperty<T> (plug-in UniRx): a serialized `value`; Subscribe emits the current
// value, then each change (setting an equal value does nothing). The subject is made on first use, so
// instances made by a serializer without running a constructor work too.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
	[Serializable]
	public class ReactiveProperty<T> : IObservable<T>, IDisposable
	{
		[SerializeField]
		T value = default(T);

		[NonSerialized]
		Subject<T> publisher;

		[NonSerialized]
		bool isDisposed;

		public ReactiveProperty() { }

		public ReactiveProperty(T initialValue)
		{
			value = initialValue;
		}

		public T Value
		{
			get { return value; }
			set
			{
				if (EqualityComparer<T>.Default.Equals(this.value, value))
					return;
				this.value = value;
				if (publisher != null && !isDisposed)
					publisher.OnNext(this.value);
			}
		}

		public IDisposable Subscribe(IObserver<T> observer)
		{
			if (isDisposed)
			{
				observer.OnCompleted();
				return System.Reactive.Disposables.Disposable.Empty;
			}
			if (publisher == null)
				publisher = new Subject<T>();
			observer.OnNext(value);
			return publisher.Subscribe(observer);
		}

		public void Dispose()
		{
			if (isDisposed)
				return;
			isDisposed = true;
			if (publisher != null)
			{
				publisher.OnCompleted();
				publisher.Dispose();
			}
		}

		public override string ToString()
		{
			return value == null ? "(null)" : value.ToString();
		}
	}

	[Serializable]
	public class IntReactiveProperty : ReactiveProperty<int>
	{
		public IntReactiveProperty() { }
		public IntReactiveProperty(int initialValue) : base(initialValue) { }
	}

	[Serializable]
	public class BoolReactiveProperty : ReactiveProperty<bool>
	{
		public BoolReactiveProperty() { }
		public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
	}

	[Serializable]
	public class FloatReactiveProperty : ReactiveProperty<float>
	{
		public FloatReactiveProperty() { }
		public FloatReactiveProperty(float initialValue) : base(initialValue) { }
	}

	[Serializable]
	public class Vector3ReactiveProperty : ReactiveProperty<Vector3>
	{
		public Vector3ReactiveProperty() { }
	}

	// Inspector-only range for a reactive property field.
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
	public class RangeReactivePropertyAttribute : PropertyAttribute
	{
		public readonly float Min;
		public readonly float Max;

		public RangeReactivePropertyAttribute(float min, float max)
		{
			Min = min;
			Max = max;
		}
	}
}

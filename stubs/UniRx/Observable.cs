// Stand-in for UniRx.Observable (plug-in UniRx): the operators the game calls, handing on to
// System.Reactive. Time operators without a scheduler run on Scheduler.MainThread, as in UniRx.
using System;
using System.Collections.Generic;
using System.Linq;
using RxObservable = System.Reactive.Linq.Observable;

namespace UniRx
{
	public static class Observable
	{
		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) { return RxObservable.Where(source, predicate); }
		public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) { return RxObservable.Select(source, selector); }
		public static IObservable<T> Take<T>(this IObservable<T> source, int count) { return RxObservable.Take(source, count); }
		public static IObservable<T> Take<T>(this IObservable<T> source, TimeSpan duration) { return RxObservable.Take(source, duration, Scheduler.ToRx(Scheduler.MainThread)); }
		public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count) { return RxObservable.Buffer(source, count); }
		public static IObservable<T> AsObservable<T>(this IObservable<T> source) { return RxObservable.AsObservable(source); }
		public static IObservable<TResult> Cast<TSource, TResult>(this IObservable<TSource> source) { return RxObservable.Select(source, x => (TResult)(object)x); }
		public static IObservable<Unit> AsUnitObservable<T>(this IObservable<T> source) { return RxObservable.Select(source, _ => Unit.Default); }
		public static IObservable<T> ToObservable<T>(this IEnumerable<T> source) { return RxObservable.ToObservable(source); }

		public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds)
		{
			return RxObservable.Merge(new[] { first }.Concat(seconds));
		}

		public static IObservable<long> Timer(TimeSpan dueTime) { return Timer(dueTime, Scheduler.MainThread); }
		public static IObservable<long> Timer(TimeSpan dueTime, IScheduler scheduler) { return RxObservable.Timer(dueTime, Scheduler.ToRx(scheduler)); }
		public static IObservable<long> Interval(TimeSpan period, IScheduler scheduler) { return RxObservable.Interval(period, Scheduler.ToRx(scheduler)); }
	}
}

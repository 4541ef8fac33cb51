// Stand-in for UniRx.ObservableExtensions (plug-in UniRx): Subscribe with delegates (no onError: errors
// are thrown), and the closure-free SubscribeWithState forms (state is handed back unchanged).
using System;
using RxSubscribe = System.ObservableExtensions;

namespace UniRx
{
	public static class ObservableExtensions
	{
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) { return RxSubscribe.Subscribe(source, onNext); }
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted) { return RxSubscribe.Subscribe(source, onNext, onCompleted); }

		public static IDisposable SubscribeWithState<T, TState>(this IObservable<T> source, TState state, Action<T, TState> onNext)
		{
			return RxSubscribe.Subscribe(source, x => onNext(x, state));
		}

		public static IDisposable SubscribeWithState2<T, TState1, TState2>(this IObservable<T> source, TState1 state1, TState2 state2, Action<T, TState1, TState2> onNext)
		{
			return RxSubscribe.Subscribe(source, x => onNext(x, state1, state2));
		}
	}
}

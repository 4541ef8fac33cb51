// Stand-in for UniRx.IScheduler / UniRx.Scheduler (plug-in UniRx): the main-thread schedulers are
// System.Reactive virtual-time clocks advanced by the engine frame loop (Host.Tick): MainThread by the
// scaled delta (stops while Time.timeScale is 0), MainThreadIgnoreTimeScale by the unscaled delta.
// Host.Resetting drops everything still scheduled.
using System;
using System.Reactive.Concurrency;
using UnityEngine;
using RxScheduler = System.Reactive.Concurrency.IScheduler;

namespace UniRx
{
	public interface IScheduler { }

	public static class Scheduler
	{
		static readonly MainThreadScheduler mainThread = new MainThreadScheduler();
		static readonly MainThreadScheduler mainThreadIgnoreTimeScale = new MainThreadScheduler();

		static Scheduler()
		{
			Host.Tick += (scaled, unscaled) => { mainThread.Advance(scaled); mainThreadIgnoreTimeScale.Advance(unscaled); };
			Host.Resetting += () => { mainThread.Reset(); mainThreadIgnoreTimeScale.Reset(); };
		}

		public static IScheduler MainThread { get { return mainThread; } }
		public static IScheduler MainThreadIgnoreTimeScale { get { return mainThreadIgnoreTimeScale; } }

		internal static RxScheduler ToRx(IScheduler scheduler) { return (RxScheduler)scheduler; }
	}

	// Forwards to the current clock, so work scheduled before a reset never runs after it.
	internal sealed class MainThreadScheduler : IScheduler, RxScheduler
	{
		HistoricalScheduler clock = new HistoricalScheduler();

		public DateTimeOffset Now { get { return clock.Now; } }

		public IDisposable Schedule<TState>(TState state, Func<RxScheduler, TState, IDisposable> action) { return clock.Schedule(state, action); }
		public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<RxScheduler, TState, IDisposable> action) { return clock.Schedule(state, dueTime, action); }
		public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<RxScheduler, TState, IDisposable> action) { return clock.Schedule(state, dueTime, action); }

		internal void Advance(float seconds)
		{
			if (seconds <= 0f)
				return;
			// Whole 100 ns ticks, rounded, so 60 frames of 1/60 s make at least one second.
			var current = clock;
			try { current.AdvanceBy(TimeSpan.FromTicks((long)Math.Round(seconds * (double)TimeSpan.TicksPerSecond))); }
			finally { if (current.IsEnabled) current.Stop(); }
		}

		internal void Reset() { clock = new HistoricalScheduler(); }
	}
}

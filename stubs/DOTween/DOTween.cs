// Stand-in for DOTween (DG.Tweening): the DOTween entry class and its enums; tweens advance on the
// engine stand-in's frame tick (scaled time, or unscaled for independent-update tweens).
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Linear, OutQuad, InCubic, OutCubic, InExpo, OutExpo, InBack, OutBack }

	public enum LoopType { Restart, Yoyo }

	public enum LogBehaviour { Verbose }

	// Fixed tweens advance on the frame's scaled time like Normal ones (the stand-in runs one fixed step a frame).
	public enum UpdateType { Normal, Fixed }

	public interface IDOTweenInit
	{
		IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity);
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();

		static DOTween()
		{
			Host.Tick += Update;
			Host.Resetting += () => KillAll();
		}

		sealed class Settings : IDOTweenInit
		{
			public IDOTweenInit SetCapacity(int tweenersCapacity, int sequencesCapacity)
			{
				tweens.Capacity = System.Math.Max(tweens.Count, tweenersCapacity + sequencesCapacity);
				return this;
			}
		}

		// Recycling and logging options are accepted; safe mode is always on.
		public static IDOTweenInit Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
			return new Settings();
		}

		public static Tweener To(System.Func<float> getter, System.Action<float> setter, float endValue, float duration)
		{
			return new TweenerCore<float>(null, getter, setter, endValue, duration, Lerp.Float);
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		public static int KillAll(bool complete = false)
		{
			var all = tweens.FindAll(t => t.active);
			tweens.Clear();
			foreach (var t in all)
				t.Kill(complete);
			return all.Count;
		}

		internal static void Add(Tween t)
		{
			tweens.Add(t);
		}

		internal static void Remove(Tween t)
		{
			tweens.Remove(t);
		}

		internal static int Kill(object target, bool complete)
		{
			int n = 0;
			foreach (var t in tweens.ToArray())
				if (t.active && ReferenceEquals(t.target, target))
				{
					t.Kill(complete);
					n++;
				}
			tweens.RemoveAll(t => !t.active);
			return n;
		}

		static void Update(float scaledDelta, float unscaledDelta)
		{
			foreach (var t in tweens.ToArray())
			{
				// Safe mode: an error in one tween's callback is logged and the others still play.
				try { t.Step(t.isIndependentUpdate ? unscaledDelta : scaledDelta); }
				catch (System.Exception e) { Debug.LogException(e); }
			}
			tweens.RemoveAll(t => !t.active);
		}
	}
}

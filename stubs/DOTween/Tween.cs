// Stand-in for DOTween (DG.Tweening): Tween, Tweener and Sequence, advanced by DOTween's frame hook.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public abstract class Tween
	{
		public object target;
		internal float duration;
		internal float delay;
		internal int loops = 1;
		internal LoopType loopType = LoopType.Restart;
		internal Ease ease = Ease.OutQuad;
		internal bool isIndependentUpdate;
		internal UpdateType updateType = UpdateType.Normal;
		internal TweenCallback onStart, onUpdate, onComplete;
		internal bool active = true, isComplete, started;
		internal float elapsed;
		float delayElapsed;

		internal float fullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

		// Captures start values the first time the tween plays (after its delay).
		internal virtual void Startup() {}

		// Sets the tweened value for the time moved from `from` to `to` (loops included).
		internal abstract void Apply(float from, float to);

		// Safe mode: a tween whose target is a destroyed engine object stops.
		bool TargetGone()
		{
			var o = target as UnityEngine.Object;
			return (object)o != null && o == null;
		}

		internal void Step(float dt)
		{
			if (!active || isComplete)
				return;
			if (TargetGone())
			{
				active = false;
				return;
			}
			if (delayElapsed < delay)
			{
				delayElapsed += dt;
				if (delayElapsed < delay)
					return;
				dt = delayElapsed - delay;
			}
			if (!started)
			{
				started = true;
				Startup();
				if (onStart != null)
					onStart();
				if (!active)
					return;
			}
			GoTo(elapsed + dt);
		}

		internal void GoTo(float time)
		{
			if (!started)
			{
				started = true;
				Startup();
			}
			float from = elapsed;
			elapsed = Math.Min(time, fullDuration);
			Apply(from, elapsed);
			if (!active)
				return;
			if (onUpdate != null)
				onUpdate();
			if (!active || elapsed < fullDuration)
				return;
			isComplete = true;
			if (onComplete != null)
				onComplete();
			active = false;
		}

		internal void Kill(bool complete)
		{
			if (!active)
				return;
			if (complete)
				Complete();
			active = false;
		}

		internal void Complete()
		{
			if (active && !isComplete && loops >= 0)
				GoTo(fullDuration);
		}

		// Eased 0..1 position inside the current loop (Yoyo plays odd loops backwards).
		internal float EasedPosition(float time)
		{
			int loop;
			float p;
			if (duration <= 0f || time >= fullDuration)
			{
				loop = Math.Max(loops, 1) - 1;
				p = 1f;
			}
			else
			{
				loop = (int)(time / duration);
				p = (time - loop * duration) / duration;
			}
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
				p = 1f - p;
			return Evaluate(ease, p);
		}

		const float Overshoot = 1.70158f;

		static float Evaluate(Ease e, float t)
		{
			switch (e)
			{
				case Ease.Linear: return t;
				case Ease.OutQuad: return -t * (t - 2f);
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
				case Ease.InExpo: return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
				case Ease.OutExpo: return t == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
				case Ease.InBack: return t * t * ((Overshoot + 1f) * t - Overshoot);
				case Ease.OutBack: t -= 1f; return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
			}
			return t;
		}
	}

	public abstract class Tweener : Tween {}

	// A tweener over one value read and written through the target's getter and setter.
	internal sealed class TweenerCore<T> : Tweener
	{
		readonly Func<T> getter;
		readonly Action<T> setter;
		readonly T endValue;
		readonly Func<T, T, float, T> lerp;
		T startValue;

		internal TweenerCore(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.lerp = lerp;
			DOTween.Add(this);
		}

		internal override void Startup()
		{
			startValue = getter();
		}

		internal override void Apply(float from, float to)
		{
			setter(lerp(startValue, endValue, EasedPosition(to)));
		}
	}

	// Plays appended tweens and callbacks one after another; its own ease and loops are not used.
	public sealed class Sequence : Tween
	{
		readonly List<KeyValuePair<float, object>> items = new List<KeyValuePair<float, object>>();
		readonly HashSet<int> fired = new HashSet<int>();

		internal Sequence()
		{
			ease = Ease.Linear;
			DOTween.Add(this);
		}

		internal void Add(object item, float length)
		{
			items.Add(new KeyValuePair<float, object>(duration, item));
			duration += length;
		}

		internal override void Apply(float from, float to)
		{
			for (int i = 0; i < items.Count && items[i].Key <= to; i++)
			{
				var item = items[i];
				var callback = item.Value as TweenCallback;
				if (callback != null)
				{
					if (fired.Add(i))
						callback();
				}
				else
					((Tween)item.Value).Step(to - Math.Max(from, item.Key));
				if (!active)
					return;
			}
		}
	}
}

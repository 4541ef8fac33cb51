// Stand-in for DOTween (DG.Tweening): tween settings and control extensions, and the DOxxx shortcuts
// the game calls (Transform, Rigidbody2D, SpriteRenderer, RectTransform, CanvasGroup, UI Image/Text, TMP_Text).
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static Sequence Append(this Sequence s, Tween t)
		{
			// Unlike DOTween, which ignores Append once the sequence has started or when the tween
			// is inactive or already nested, this stub always adds the tween. It goes at the
			// sequence's current end and fills its delay plus all its loops.
			DOTween.Remove(t);
			s.Add(t, t.delay + t.fullDuration);
			return s;
		}

		public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
		{
			s.Add(callback, 0f);
			return s;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

		public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }

		public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }

		public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }

		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

		// -1 loops forever; 0 counts as one play, as in DOTween.
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			t.loops = loops < 0 ? -1 : Math.Max(loops, 1);
			t.loopType = loopType;
			return t;
		}

		public static T SetUpdate<T>(this T t, UpdateType updateType) where T : Tween
		{
			t.updateType = updateType;
			t.isIndependentUpdate = false;
			return t;
		}

		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.updateType = UpdateType.Normal;
			t.isIndependentUpdate = isIndependentUpdate;
			return t;
		}
	}

	public static class TweenExtensions
	{
		public static bool IsActive(this Tween t) { return t.active; }

		public static bool IsPlaying(this Tween t) { return t.active && !t.isComplete; }

		// Loops included: an endless tween counts as 0.
		public static float ElapsedPercentage(this Tween t)
		{
			if (!t.active)
				return 0f;
			return t.fullDuration > 0f ? t.elapsed / t.fullDuration : (t.isComplete ? 1f : 0f);
		}

		public static void Complete(this Tween t) { t.Complete(); }

		public static void Kill(this Tween t, bool complete = false) { t.Kill(complete); }
	}

	static class Lerp
	{
		internal static float Float(float a, float b, float f) { return a + (b - a) * f; }
		internal static Vector2 Vector2(Vector2 a, Vector2 b, float f) { return a + (b - a) * f; }
		internal static Vector3 Vector3(Vector3 a, Vector3 b, float f) { return a + (b - a) * f; }

		internal static Tweener Alpha(object target, Func<Color> getter, Action<Color> setter, float endValue, float duration)
		{
			return new TweenerCore<float>(target, () => getter().a, a => { Color c = getter(); c.a = a; setter(c); }, endValue, duration, Float);
		}

		internal static Tweener LocalAxis(Transform target, int axis, float endValue, float duration, bool snapping)
		{
			return new TweenerCore<float>(target, () => Axis(target.localPosition, axis), v =>
			{
				Vector3 p = target.localPosition;
				v = snapping ? (float)Math.Round(v) : v;
				target.localPosition = new Vector3(axis == 0 ? v : p.x, axis == 1 ? v : p.y, axis == 2 ? v : p.z);
			}, endValue, duration, Float);
		}

		static float Axis(Vector3 p, int axis) { return axis == 0 ? p.x : axis == 1 ? p.y : p.z; }
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) { return Lerp.LocalAxis(target, 0, endValue, duration, snapping); }

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) { return Lerp.LocalAxis(target, 1, endValue, duration, snapping); }

		public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false) { return Lerp.LocalAxis(target, 2, endValue, duration, snapping); }

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3>(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp.Vector3);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		// Kills the tweens whose target is this exact component.
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}
	}

	public static class DOTweenModulePhysics2D
	{
		public static Tweener DOMove(this Rigidbody2D target, Vector2 endValue, float duration)
		{
			return new TweenerCore<Vector2>(target, () => target.position, target.MovePosition, endValue, duration, Lerp.Vector2);
		}
	}

	public static class DOTweenModuleSprite
	{
		public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
		{
			return new TweenerCore<Color>(target, () => target.color, c => target.color = c, endValue, duration, Color.Lerp);
		}
	}

	public static class DOTweenModuleUI
	{
		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
		{
			return new TweenerCore<float>(target, () => target.anchoredPosition.y, y =>
			{
				Vector2 p = target.anchoredPosition;
				p.y = y;
				target.anchoredPosition = p;
			}, endValue, duration, Lerp.Float);
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
		{
			return new TweenerCore<Vector2>(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, Lerp.Vector2);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return new TweenerCore<float>(target, () => target.alpha, a => target.alpha = a, endValue, duration, Lerp.Float);
		}

		public static Tweener DOFade(this Image target, float endValue, float duration)
		{
			return Lerp.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
		}

		public static Tweener DOFade(this Text target, float endValue, float duration)
		{
			return Lerp.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
		}
	}

	public static class ShortcutExtensionsTMPText
	{
		public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
		{
			return Lerp.Alpha(target, () => target.color, c => target.color = c, endValue, duration);
		}

		// Sets maxVisibleCharacters from its current value to endValue over the duration.
		public static Tweener DOMaxVisibleCharacters(this TMP_Text target, int endValue, float duration)
		{
			return new TweenerCore<int>(target, () => target.maxVisibleCharacters, n => target.maxVisibleCharacters = n, endValue, duration,
				(a, b, f) => (int)Math.Round(a + (b - a) * f));
		}

		// Types endValue in: the text holds its first characters so far (rich-text tags kept whole).
		public static Tweener DOText(this TMP_Text target, string endValue, float duration)
		{
			int length = TMP_Text.CountVisible(endValue);
			return new TweenerCore<string>(target, () => target.text, s => target.text = s, endValue, duration,
				(a, b, f) => TMP_Text.VisiblePrefix(b, Math.Min(length, (int)Math.Round(length * f))));
		}
	}
}

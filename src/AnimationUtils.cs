using System;
using System.Globalization;
using DG.Tweening;
using TMPro;
using UnityEngine;

public static class AnimationUtils {
	/// <summary>
	/// Counts the number a label shows now (0 if it shows none) to the value given, over duration
	/// seconds after delay, while its color goes from fromColor to toColor. Any running animation
	/// of the label is killed first.
	/// </summary>
	public static void AnimateText<T>(ref TextMeshProUGUI label, T value, float duration, float delay, Color fromColor, Color toColor) {
		// A ref parameter cannot be captured by the tween callbacks, so they use a copy.
		TextMeshProUGUI target = label;
		double from;
		if (!double.TryParse(target.text, NumberStyles.Float, CultureInfo.InvariantCulture, out from)) {
			from = 0;
		}
		double to = Convert.ToDouble(value, CultureInfo.InvariantCulture);

		target.DOKill();
		target.color = fromColor;

		float progress = 0f;
		DOTween.To(() => progress, p => {
			progress = p;
			object shown = Convert.ChangeType(from + (to - from) * p, typeof(T), CultureInfo.InvariantCulture);
			target.text = Convert.ToString(shown, CultureInfo.InvariantCulture);
			target.color = Color.Lerp(fromColor, toColor, p);
		}, 1f, duration)
			.SetDelay(delay)
			.SetEase(Ease.Linear)
			.SetTarget(target)
			.OnComplete(() => {
				target.text = Convert.ToString(value, CultureInfo.InvariantCulture);
				target.color = toColor;
			});
	}
}

using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An icon beside a text label, as used for rewards, costs and stat badges. A null icon hides the
/// icon image.
/// </summary>
public class IconText : MonoBehaviour {
	[SerializeField]
	private Image icon;

	[SerializeField]
	private TextMeshProUGUI text;

	public void SetIcon(Sprite sprite) {
		icon.sprite = sprite;
		icon.gameObject.SetActive(sprite != null);
	}

	public void SetText(string value) {
		text.DOKill();
		text.text = value;
	}

	/// <summary>
	/// For amounts such as a cost.
	/// </summary>
	public void SetText(int value) {
		SetText(value.ToString());
	}

	public void SetTextColor(Color color) {
		text.color = color;
	}

	/// <summary>
	/// Counts the number shown now up (or down) to value over duration while the color goes from
	/// fromColor to toColor. A value that is not a number is set at once in toColor.
	/// </summary>
	public void SetTextAnimated(string value, float duration, Color fromColor, Color toColor) {
		int target;
		if (!int.TryParse(value, out target)) {
			SetText(value);
			text.color = toColor;
			return;
		}

		AnimationUtils.AnimateText(ref text, target, duration, 0f, fromColor, toColor);
	}

	public void Set(Sprite sprite, string value) {
		SetIcon(sprite);
		SetText(value);
	}
}

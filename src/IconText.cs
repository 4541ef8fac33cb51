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
	/// fromColor to toColor.
	/// </summary>
	public void SetTextAnimated(string value, float duration, Color fromColor, Color toColor) {
		AnimationUtils.AnimateText(ref text, int.Parse(value), duration, 0f, fromColor, toColor);
	}

	public void Set(Sprite sprite, string value) {
		SetIcon(sprite);
		SetText(value);
	}
}

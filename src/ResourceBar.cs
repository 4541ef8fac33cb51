/*
 * Draws a horizontal fill bar. It sizes the foreground image to a fraction of the background's
 * width, optionally tweens it, and mirrors the value in an optional label.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResourceBar : MonoBehaviour
{

  [SerializeField]
  protected Image backgroundBar;

  [SerializeField]
  protected Image foregroundBar;

  [SerializeField]
  protected TextMeshProUGUI foregroundText;

  public void UpdateBar(int value, int max, bool animated = true)
  {
    // The fraction is clamped to 0..1, so values above max fill the bar and negative values empty
    // it. For example, 30 of 120 gives a quarter of the background width, at the background's full
    // height.
    float percentage = Mathf.Clamp01(value / (float)max);
    Rect backgroundRect = this.backgroundBar.rectTransform.rect;
    Vector2 sizeDelta = new Vector2(
        percentage * backgroundRect.width,
        backgroundRect.height
    );

    // Animated updates tween over 0.2 seconds; passing false snaps the bar immediately.
    if (animated) {
      this.foregroundBar.rectTransform.DOSizeDelta(sizeDelta, 0.2f);
    } else {
      this.foregroundBar.rectTransform.sizeDelta = sizeDelta;
    }

    this.UpdateBarText(value.ToString());
  }

  public void UpdateBarText(string value)
  {
    // The label is optional; without it, only the bar changes.
    if (null == this.foregroundText)
    {
      return;
    }
    
    foregroundText.text = value;
  }

  public void ChangeBar(Sprite sprite)
  {
    this.foregroundBar.sprite = sprite;
  }
}

/*
 * Shows an image with an optional caption in a message box that scales in and out under a bobbing
 * arrow. SetData swaps the sprite, fades in the caption and publishes MESSAGE_SHOWN; Hide shrinks
 * the box and publishes MESSAGE_HIDDEN. Left clicks publish UI_NEXT only while isShowing, which
 * holds from the end of the show animation until the next Hide.
 */
using DG.Tweening;
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class GalleryPanel : MonoBehaviour
{
	#region Serialized Fields

	[SerializeField]
  private Image panel;
  public Image image;
  public TextMeshProUGUI caption;
  [SerializeField]
  private Image arrow;
  [SerializeField]
  private RectTransform messageBoxTransform;

  #endregion

  private bool isShowing;

  private Tween tween;

  private Vector2 cachedArrowPosition;
  /// <summary>
  /// Enlarged to 1.25 in Awake on small devices.
  /// </summary>
  private Vector3 desiredScale = Vector3.one;
 
  private void Awake()
	{
    if (Game.instance.gameData.system.IsSmallDevice)
    {
      desiredScale = new Vector3(1.25f, 1.25f, 1f);
    }
		cachedArrowPosition = arrow.rectTransform.anchoredPosition;
	}

  private void Update()
  {
    if (Input.GetMouseButtonDown(0))
    {
      if (!isShowing)
      {
        return;
      }
      Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.UI_NEXT });
    }
  }

  #region Public Methods

  public void Show(Action onShow = null)
  {
    isShowing = false;
		arrow.rectTransform.DOKill();
		arrow.rectTransform.anchoredPosition = cachedArrowPosition;
		// Restoring the rest position first keeps a repeated Show from starting the bob
		// mid-movement.
		arrow.rectTransform.DOLocalMoveY(-15, 0.2f).SetLoops(-1, LoopType.Yoyo);

    messageBoxTransform.localScale = Vector3.zero;
    // Dropping any running shrink keeps it from pulling the box back down during the pop.
    messageBoxTransform.DOKill();
    messageBoxTransform.DOScale(desiredScale, Game.instance.staticGameData.values.panelSystem.messagePanelShowTime)
      .SetEase(Ease.OutBack)
      .OnComplete(() =>
      {
        if (onShow != null)
        {
          onShow();
        }

        isShowing = true;
      });
  }

  public void Hide(Action onHide = null)
	{
    isShowing = false;
    messageBoxTransform.DOKill();
    messageBoxTransform.DOScale(Vector3.zero, Game.instance.staticGameData.values.panelSystem.messagePanelHideTime)
      .SetEase(Ease.InBack)
      .OnComplete(() =>
      {
        if (onHide != null)
        {
          onHide();
        }
      });

    // Published right away, before the shrink animation ends.
    Game.gameStream.Publish(new PanelSystemEvent() { type = PanelSystemEvent.EventType.MESSAGE_HIDDEN });
  }

  public void SetData(string image, string caption)
	{
		this.caption.font = LocalizationManager.instance.GetPrimaryFont(LocalizationManager.instance.currentLanguage);

    var sprite = SpriteLoader.Get("Sprites/ui", image);

    // The same sprite keeps its current look; only a new one restarts the fade from transparent.
    if(sprite != this.image.sprite)
		{
      this.image.sprite = sprite;

      this.image.SetAlpha(0f);
      this.image.DOFade(1f, 0.5f);
    }

    // An empty caption hides the label; the caption still fades in on every call.
    this.caption.gameObject.SetActive(!string.IsNullOrEmpty(caption));
    this.caption.text = caption.Replace(@"\n", "\n");

    this.caption.alpha = 0f;
    this.caption.DOFade(1f, 0.5f);

    Game.gameStream.Publish(new PanelSystemEvent() { type = PanelSystemEvent.EventType.MESSAGE_SHOWN });
  }

  #endregion
}

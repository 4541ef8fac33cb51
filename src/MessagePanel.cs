/*
 * Shows a MessageBlock one line at a time in a message box that scales in and out, typing each
 * line with a DOText tween. Next finishes a line still typing or, once it is done, moves to the
 * next line; ended is true when the last line has finished typing. SetString instead shows one
 * centered string at once and marks it ended. Clicks on the panel image publish UI_NEXT, and
 * MESSAGE_SHOWN and MESSAGE_HIDDEN events announce each new text and each Hide.
 */
using DG.Tweening;
using System;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MessagePanel : MonoBehaviour
{
  #region Serialized Fields

	[SerializeField]
  private Image panel;
  public TextMeshProUGUI message;
  [SerializeField]
  private Image arrow;
  [SerializeField]
  private RectTransform messageBoxTransform;

  #endregion

  /// <summary>
  /// Set when the show animation completes and cleared by Hide; Next does nothing while false.
  /// </summary>
  private bool isShowing;

  private Tween tween;

  private MessageBlock block;
  private int index;
  private bool ended;
  private Vector2 cachedArrowPosition;
  private Vector3 desiredScale = Vector3.one;

  private void Awake()
	{
    if (Game.instance.gameData.system.IsSmallDevice)
    {
      desiredScale = new Vector3(1.25f, 1.25f, 1f);
    }

		cachedArrowPosition = arrow.rectTransform.anchoredPosition;
	}

	private void Start()
  {
    // AddTo ties the subscription to this component, so it ends when the object is destroyed.
    panel.OnPointerClickAsObservable().Subscribe(e =>
    {
      Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.UI_NEXT });
    }).AddTo(this);
  }

  #region Public Methods

  public void Show(Action onShow = null)
  {
		arrow.rectTransform.DOKill();
		arrow.rectTransform.anchoredPosition = cachedArrowPosition;
		arrow.rectTransform.DOLocalMoveY(-15, 0.2f).SetLoops(-1, LoopType.Yoyo);

    messageBoxTransform.localScale = Vector3.zero;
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

    Game.gameStream.Publish(new PanelSystemEvent() { type = PanelSystemEvent.EventType.MESSAGE_HIDDEN });
  }

  public void SetData(MessageBlock block)
  {
    this.block = block;
    index = 0;
    ended = false;

    // The block must hold at least one line, or this index throws.
    SetData(block.lines[index].ToString());

    Game.gameStream.Publish(new PanelSystemEvent() { type = PanelSystemEvent.EventType.MESSAGE_SHOWN });
  }

  public void SetString(string message)
  {
    this.message.font = LocalizationManager.instance.GetPrimaryFont(LocalizationManager.instance.currentLanguage);
    this.message.alignment = TextAlignmentOptions.Center;
    this.message.text = message;
    ended = true;

    Game.gameStream.Publish(new PanelSystemEvent() { type = PanelSystemEvent.EventType.MESSAGE_SHOWN });
	}

  private void SetData(string message)
  {
		this.message.font = LocalizationManager.instance.GetPrimaryFont(LocalizationManager.instance.currentLanguage);
		this.message.alignment = TextAlignmentOptions.Left;
		this.message.text = string.Empty;
    // The text is cleared first so typing starts from nothing, and every line types in the same
    // fixed time whatever its length.
    tween = this.message.DOText(message.Replace(@"\n", "\n"), Game.instance.staticGameData.values.panelSystem.messagePanelDisplayTime).SetEase(Ease.Linear);
    tween.OnComplete(() =>
    {
      ended = (index == block.lines.Length - 1);
    });
  }

  public void Next()
  {
    if (!isShowing)
    {
      return;
    }

    // Complete jumps the typing to its end and runs its OnComplete, so one click shows the whole
    // line and the next one advances.
    if (tween != null && tween.IsPlaying() && tween.ElapsedPercentage() < 1f)
    {
      tween.Complete();
    }
    else
    {
      // Recomputed here as well; a string shown through SetString has no block and counts as
      // ended.
      ended = (block == null || index == block.lines.Length - 1);

      // With three lines index goes 0, 1, 2; at index 2 ended is true and further calls change
      // nothing.
      if (!ended)
      {
        ++index;
        SetData(block.lines[index].ToString());

        Game.gameStream.Publish(new PanelSystemEvent() { type = PanelSystemEvent.EventType.MESSAGE_SHOWN });
      }
    }
  }

  public bool HasEnded()
  {
    return ended;
  }

  #endregion

  private void OnDestroy()
  {
		// Stops the arrow's endless bob loop, which nothing else in this panel ends.
		arrow.rectTransform.DOKill();
	}
}

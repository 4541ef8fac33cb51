/*
 * Runs a speech-bubble dialog through a DialogBlock one line at a time, parking each speaker's NPC
 * in the left or right container and revealing the text character by character with speech beeps.
 * SetData(block) loads the first line, Show scales the bubble in and then OnShow starts the
 * reveal. Each Next call either finishes the running reveal or moves to the following line, and
 * OnNext pops the bubble again only when the speaker or side changed. The isDialogBoxAppearing and
 * isDialogPlaying flags decide what Next does, and ended turns true once the last line's reveal
 * completes.
 */
using DG.Tweening;
using System;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DialogPanel2 : MonoBehaviour
{
  private readonly Vector3 desiredScale = Vector3.one;
	#region Serialized Fields

	[SerializeField]
  private Image panel;
  [SerializeField]
  private RectTransform dialogBoxTransform;
  [SerializeField]
  private TextMeshProUGUI message;
  [SerializeField]
  private Image arrow;
  [SerializeField]
  private LayoutElement bubbleLayoutElement;
  [SerializeField]
  private RectTransform leftNpcContainer;
  [SerializeField]
  private RectTransform rightNpcContainer;
  [SerializeField]
  private VerticalLayoutGroup verticalLayoutGroup;
  [SerializeField]
  private LayoutElement layoutElement;

  #endregion

  private Tween tween;
  private string textToShow;

  private DialogBlock block;
  private int speakerIndex;
  private int lineIndex;
  private bool ended;

  /// <summary>
  /// Bubble height fixed in Awake; every later repositioning keeps this y and changes only x.
  /// </summary>
  private float bubbleYPos;

  /// <summary>
  /// True while the bubble scales in; Next returns at once, so a click cannot skip or advance
  /// during the pop.
  /// </summary>
  private bool isDialogBoxAppearing;
  /// <summary>
  /// True from the reveal tween's start to its completion; meanwhile Next completes the reveal
  /// instead of advancing.
  /// </summary>
  private bool isDialogPlaying;
  /// <summary>
  /// Speaker and side of the last line shown, compared in OnNext to decide whether the bubble must
  /// pop again.
  /// </summary>
  private string previousSpeaker;
  private DialogBlock.Speaker.Side previousSide;

  /// <summary>
  /// Resting arrow position, read before any bob tween moves it, so Show can restore it.
  /// </summary>
  private Vector2 cachedArrowPosition;

  private void Awake()
	{
    var anchor = dialogBoxTransform.anchoredPosition;
    // Small devices get the whole panel scaled by 1.25 and the bubble placed at y 140 instead of
    // 250.
    if (Game.instance.gameData.system.IsSmallDevice)
    {
      transform.localScale = new Vector3(1.25f, 1.25f, 1f);
      anchor.y = 140f;
    }
    else
		{
      anchor.y = 250f;
    }
    dialogBoxTransform.anchoredPosition = anchor;
    bubbleYPos = dialogBoxTransform.anchoredPosition.y;
    cachedArrowPosition = arrow.rectTransform.anchoredPosition;
  }

  private void Start()
  {
    Game.gameStream.EventsOfType<SystemEvent>().Where(e => e.type == SystemEvent.EventType.RESET).Subscribe(Reset);
  }

  private void Update()
  {
    if(Input.GetMouseButtonDown(0))
    {
      Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.UI_NEXT });
    }
  }

  #region Public Methods

  public void Show(Action onShow = null)
  {
    // Killing the old bob and restoring the rest position keeps a repeated Show from starting the
    // loop mid-bob.
    arrow.rectTransform.DOKill();
    arrow.rectTransform.anchoredPosition = cachedArrowPosition;
    arrow.rectTransform.DOAnchorPosY(10f, 0.2f).SetLoops(-1, LoopType.Yoyo);
    dialogBoxTransform.localScale = Vector3.zero;
    // Next is ignored until this pop finishes; only then is onShow called and the text reveal
    // begun.
    dialogBoxTransform.DOScale(desiredScale, Game.instance.staticGameData.values.panelSystem.dialogPanelShowTime)
      .SetEase(Ease.OutBack)
      .OnStart(() =>
      {
        isDialogBoxAppearing = true;
      })
      .OnComplete(() =>
      {
        isDialogBoxAppearing = false;
        if (onShow != null)
        {
          onShow();
        }
        OnShow();
      });
  }

  public void Hide(Action onHide = null)
  {
    Game.instance.audioManager.PlayButtonPress();

    dialogBoxTransform.DOScale(Vector3.zero, Game.instance.staticGameData.values.panelSystem.dialogPanelHideTime)
      .SetEase(Ease.InBack)
      .OnComplete(() =>
      {
        if (onHide != null)
        {
          onHide();
        }
      });
  }

  public void SetData(DialogBlock block)
  {
    // Seeding the previous speaker with the first one means OnNext pops the bubble only on a real
    // change of speaker or side. The block needs at least one speaker with at least one line, or
    // these indexes throw.
    previousSide = block.speakers[0].side;
    previousSpeaker = block.speakers[0].name;

    this.block = block;
    speakerIndex = 0;
    lineIndex = 0;

    ended = false;

    SetData(
      block.speakers[0].name,
      block.speakers[0].side,
      block.speakers[0].lines[0].ToString()
    );
  }

  #endregion

  #region Private Methods

  private void SetData(string npcId, DialogBlock.Speaker.Side side, string messageText)
  {
    // The reveal tween targets message, so this stops any reveal still running for the old line.
    message.DOKill();
    message.font = LocalizationManager.instance.GetPrimaryFont(LocalizationManager.instance.currentLanguage);

    // NPCs already in either container are deactivated and moved under the panel system's
    // transform before the current speaker is placed.
    for (int i = 0; i < leftNpcContainer.childCount; ++i)
		{
      Transform t = leftNpcContainer.GetChild(i);
      t.gameObject.SetActive(false);
      t.transform.SetParent(Game.instance.guiSystem.panelSystem.transform, false);
    }

    for (int i = 0; i < rightNpcContainer.childCount; ++i)
    {
      Transform t = rightNpcContainer.GetChild(i);
      t.gameObject.SetActive(false);
      t.transform.SetParent(Game.instance.guiSystem.panelSystem.transform, false);
    }

    bool isLeft = side == DialogBlock.Speaker.Side.Left;

		// Turns the two-character sequence backslash-n from the data into a real line break.
		textToShow = messageText.Replace(@"\n", "\n");
    message.text = textToShow;
    // The text stays hidden until the tween in OnShow raises the visible count.
    message.maxVisibleCharacters = 0;
    GameObject npc = Game.instance.npcManager.GetNPC(npcId);
    npc.transform.SetParent(isLeft ? leftNpcContainer : rightNpcContainer, false);
    npc.transform.localPosition = Vector3.zero;

    // Measures the wrapped text at the layout width with no height limit, then adds the bottom
    // padding so the bubble fits the whole line.
    Vector2 preferredValues = message.GetPreferredValues(textToShow, layoutElement.preferredWidth, float.PositiveInfinity);
    layoutElement.preferredHeight = preferredValues.y + verticalLayoutGroup.padding.bottom;

    // Left speakers get a bottom-left pivot at minus half the bubble width, right speakers a
    // bottom-right pivot at plus half; a width of 400 gives x -200 or 200, so the pop grows from
    // the speaker's side.
    dialogBoxTransform.pivot = new Vector2(isLeft ? 0 : 1, 0f);
    dialogBoxTransform.anchoredPosition = new Vector2(bubbleLayoutElement.preferredWidth * 0.5f * (isLeft ? -1 : 1), bubbleYPos);
  }

  public void Next()
  {
    // Return if dialog box is just appearing
    if (isDialogBoxAppearing)
    {
      return;
    }

    // Dialog is playing
    if (isDialogPlaying)
    {
      // Kill(true) jumps the reveal to its end and runs OnComplete, so the whole line shows,
      // isDialogPlaying clears and ended is updated; the next call then advances.
      if (tween.IsPlaying() && tween.ElapsedPercentage() < 1f)
      {
        tween.Kill(true);
      }
    }
    // Dialog is not playing
    else
    {
      // False only on the last line of the last speaker. With speakers of 2 and 1 lines the steps
      // are (0,0), (0,1), (1,0), after which Next only plays the button sound.
      var hasNext = !(speakerIndex == block.speakers.Length - 1 && lineIndex == block.speakers[speakerIndex].lines.Length - 1);
      if (hasNext)
			{
        // At a speaker's last line the next speaker starts from its first line.
        if (lineIndex == (block.speakers[speakerIndex].lines.Length - 1))
        {
          lineIndex = 0;
          ++speakerIndex;
        }
        else
        {
          ++lineIndex;
        }

        SetData(
          block.speakers[speakerIndex].name,
          block.speakers[speakerIndex].side,
          block.speakers[speakerIndex].lines[lineIndex].ToString()
        );
        OnNext();
      }

      Game.instance.audioManager.PlayButtonPress();
    }
  }

  public bool HasEnded()
  {
    return ended;
  }

  private void OnShow()
  {
    message.DOKill();
    var textInfo = message.GetTextInfo(textToShow);
    var beepInterval = Game.instance.staticGameData.values.panelSystem.dialogBeepInterval;
    var charsPerBeep = Game.instance.staticGameData.values.panelSystem.dialogCharsPerBeep;
    // A started beep counts whole: 25 characters at 10 per beep gives 3 beeps.
    var beeps = Mathf.CeilToInt(textInfo.characterCount / charsPerBeep);

    var elapsed = 0f;
    var beepCount = 0;

    // The reveal lasts one beep interval per beep; at an interval of 0.1 and 3 beeps every
    // character is visible after 0.3 seconds.
    tween = message.DOMaxVisibleCharacters(textInfo.characterCount, beepInterval * beeps)
      .SetEase(Ease.Linear)
      .OnStart(() =>
      {
        // Resets the beep clock and plays the first beep at once, counting it as beep 1.
        elapsed = 0f;
        Game.instance.audioManager.PlayEffect(SoundEffect.Speech);
        beepCount = 1;
        isDialogPlaying = true;
      })
      .OnUpdate(() =>
      {
        elapsed += Time.deltaTime;
        // Subtracting the interval instead of zeroing keeps the leftover time so beeps stay evenly
        // spaced; beepCount caps the total at beeps.
        if (elapsed > beepInterval && beepCount < beeps)
        {
          Game.instance.audioManager.PlayEffect(SoundEffect.Speech);
          elapsed -= beepInterval;
          beepCount++;
        }
      })
      .OnComplete(() =>
      {
        // Only the completed reveal of the last speaker's last line sets ended to true.
        ended = (speakerIndex == block.speakers.Length - 1 &&
          lineIndex == block.speakers[speakerIndex].lines.Length - 1);
        isDialogPlaying = false;
      });
  }

  private void OnNext()
  {
    var side = block.speakers[speakerIndex].side;
    var speakerName = block.speakers[speakerIndex].name;

    // A new speaker or side moves the bubble and pops it in again before the reveal; the same
    // speaker keeps the bubble and the reveal starts at once.
    if (side != previousSide || speakerName != previousSpeaker)
    {
      previousSide = side;
      previousSpeaker = speakerName;

      var isLeft = side == DialogBlock.Speaker.Side.Left;
      dialogBoxTransform.pivot = new Vector2(isLeft ? 0 : 1, 0f);
      dialogBoxTransform.anchoredPosition = new Vector2(bubbleLayoutElement.preferredWidth * 0.5f * (isLeft ? -1 : 1), bubbleYPos);

      dialogBoxTransform.localScale = Vector2.zero;
      dialogBoxTransform.DOScale(desiredScale, Game.instance.staticGameData.values.panelSystem.dialogPanelShowTime)
        .SetEase(Ease.OutBack)
        .OnStart(() =>
        {
          isDialogBoxAppearing = true;
        })
        .OnComplete(() =>
        {
          isDialogBoxAppearing = false;
          OnShow();
        });
    }
    else
		{
      OnShow();
		}
  }

  private void Reset(SystemEvent e)
  {
    // Clearing both flags lets Next act again after a reset.
    isDialogBoxAppearing = false;
    isDialogPlaying = false;
    if (tween != null && tween.IsActive())
    {
      // Kill(false) stops the reveal without running OnComplete, so ended keeps its previous
      // value.
      tween.Kill(false);
    }
    // Stops any pop still running before the bubble is hidden at scale zero.
    dialogBoxTransform.DOKill();
    dialogBoxTransform.localScale = Vector2.zero;
  }

  #endregion
}

/*
 * Drives a two-page title menu (normal game and mew game), each page with new game, continue and
 * settings entries at indices 0, 1 and 2. Mouse pointer events, controller and keyboard actions
 * from Game.gameStream, and the page arrows all change one shared _selectionIndex and _pageIndex.
 * UpdateMenu then restyles both pages from those two values. Select fires the event matching the
 * page and entry. The arrow buttons don't turn the page directly: they publish UI_PAGE_LEFT or
 * UI_PAGE_RIGHT onto the stream, and HandlePlayerAction toggles the page and runs the scroll
 * animation.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using TMPro;
using Tweens;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Title_Menu_Console : TitleMenuBase
{
    /// <summary>
    /// Index of the highlighted entry on the current page: -1 means nothing is highlighted, 0 to 2
    /// map to new game, continue and settings.
    /// </summary>
    private int _selectionIndex;

    /// <summary>
    /// These selection events are raised only by Select, after checking that a handler is attached.
    /// </summary>
    public event Action OnNormalNewGameSelect;

    public event Action OnNormalContinueSelect;

    public event Action OnMewNewGameSelect;

    public event Action OnMewContinueSelect;

    public event Action OnSettingsSelect;

    /// <summary>
    /// Raised when a page scroll tween finishes, not when the page index changes.
    /// </summary>
    public event Action OnMenuChange;

    public int SelectionIndex
    {
        get { return _selectionIndex; }
    }

    /// <summary>
    /// Builds the dividers, wires pointer, stream and arrow input, then reacts to the controller
    /// and mew unlock state. Subscriptions go into subs, except the controller one, which is tied
    /// to this component.
    /// </summary>
    public void Init()
    {
        // Puts a divider at each entry's sibling slot, so it lands just before that entry,
        // skipping the first entry. Walking backwards keeps the earlier entries' sibling indices
        // valid while the dividers are inserted. With three entries this makes two dividers.
        for (int i = texts.Count - 1; i > 0; i--)
        {
            int index = texts[i].transform.GetSiblingIndex();
            GameObject divider = UnityEngine.Object.Instantiate(HGroupDividerPrefab, normalRectTransform);
            divider.GetComponent<Image>().color = Game.instance.staticGameData.values.typography.lightBrownTextColor;
            divider.transform.SetSiblingIndex(index);
        }
        for (int j = mewGameTexts.Count - 1; j > 0; j--)
        {
            int index = mewGameTexts[j].transform.GetSiblingIndex();
            GameObject divider = UnityEngine.Object.Instantiate(HGroupDividerPrefab, mewRectTransform);
            divider.GetComponent<Image>().color = Color.white;
            divider.transform.SetSiblingIndex(index);
        }

        SetupPointerEvents(texts);
        SetupPointerEvents(mewGameTexts);

        leftArrow.OnButtonPress += LeftArrow_OnButtonPress;
        rightArrow.OnButtonPress += RightArrow_OnButtonPress;
        // All keyboard and controller navigation, and the arrow buttons' page turns, arrive
        // through this subscription.
        Game.gameStream.EventsOfType<PlayerAction>().Subscribe(HandlePlayerAction).AddTo(subs);

        // _selectionIndex starts at 0, so this sets it to -1, plays the select sound and draws the
        // menu with nothing highlighted.
        UpdateSelection(-1);

        // When a controller is present, a highlight is required: continue is preselected if a
        // saved game exists, otherwise new game.
        Game.instance.input.HasController
        .Subscribe(v =>
        {
            if (v)
            {
                _selectionIndex = 0;

                if (Game.instance.saveManager.HasSavedGame())
                {
                    _selectionIndex = 1;
                }

                UpdateSelection(_selectionIndex);
            }
        })
        .AddTo(this);

        // Hides the mew page and its navigation while mew is locked, and refreshes localized
        // strings whenever the state changes.
        Game.instance.gameData.mew.isUnlocked
        .Subscribe(
            v =>
        {
            leftArrow.gameObject.SetActive(v);
            rightArrow.gameObject.SetActive(v);
            mewRectTransform.gameObject.SetActive(v);
            leftButtonHint.gameObject.SetActive(v);
            rightButtonHint.gameObject.SetActive(v);
            LocalizationManager.instance.UpdateStrings();
        }
        )
        .AddTo(subs);

        // A click on the notification turns the page once.
        mewGameNotif.OnPointerClickAsObservable()
        .Subscribe(_ =>
        {
            RightArrow_OnButtonPress();
        })
        .AddTo(subs);
    }

    /// <summary>
    /// Plays the select sound only when the index actually changes, but always redraws. Calling it
    /// with the current index is therefore a silent refresh.
    /// </summary>
    private void UpdateSelection(int index)
    {
        if (_selectionIndex != index)
        {
            _selectionIndex = index;

            Game.instance.audioManager.PlayButtonSelect();
        }

        UpdateMenu();
    }

    /// <summary>
    /// Styles only the current page. The other page's entries have their tweens killed and are
    /// reset to normal scale, so a highlight never stays on the hidden page.
    /// </summary>
    public void UpdateMenu()
    {
        if (_pageIndex == 0)
        {
            topLine.color = Game.instance.staticGameData.values.typography.lightBrownTextColor;
            bottomLine.color = Game.instance.staticGameData.values.typography.lightBrownTextColor;
            paw.DOFade(0f, 0.25f).SetEase(Ease.InCubic);
            mewGameNotifCanvasGroup.DOFade(1f, 0.25f).SetEase(Ease.OutCubic);

            for (int i = 0; i < mewGameTexts.Count; i++)
            {
                mewGameTexts[i].transform.DOKill();
                mewGameTexts[i].transform.DOScale(1f, 0.2f).SetEase(Ease.Linear);
            }

            for (int i = 0; i < texts.Count; i++)
            {
                // Continue is greyed out when there is no normal save. It is matched by reference
                // to texts[1], so the list needs at least two entries.
                if (texts[i] == texts[1] && !Game.instance.saveManager.HasSavedGame())
                { 
                    texts[i].color = Color.gray;
                }
                else
                {
                    texts[i].color = Game.instance.staticGameData.values.typography.lightBrownTextColor;

                    // The highlighted entry turns gold and grows to 1.25 scale; the others ease
                    // back to 1.
                    if (i == _selectionIndex)
                    {
                        texts[i].color = Game.instance.staticGameData.values.typography.goldTextColor;
                        texts[i].transform.DOScale(1.25f, 0.2f).SetEase(Ease.OutExpo);
                    }
                    else
                    {
                        texts[i].transform.DOScale(1f, 0.2f).SetEase(Ease.Linear);
                    }
                }
            }
        }

        // Mirrors page 0, using white instead of light brown and checking the mew save for the
        // continue entry.
        if (_pageIndex == 1)
        {
            topLine.color = Color.white;
            bottomLine.color = Color.white;
            paw.DOFade(1f, 0.25f).SetEase(Ease.OutCubic);
            mewGameNotifCanvasGroup.DOFade(0f, 0.25f).SetEase(Ease.InCubic);

            for (int i = 0; i < texts.Count; i++)
            {
                texts[i].transform.DOKill();
                texts[i].transform.DOScale(1f, 0.2f).SetEase(Ease.Linear);
            }

            for (int i = 0; i < mewGameTexts.Count; i++)
            {
                if (mewGameTexts[i] == mewGameTexts[1] && !Game.instance.saveManager.HasSavedMewGame())
                 {
                    mewGameTexts[i].color = Color.gray;
                 }
                 else
                 {
                    mewGameTexts[i].color = Color.white;

                    if (i == _selectionIndex)
                    {
                        mewGameTexts[i].color = Game.instance.staticGameData.values.typography.goldTextColor;
                        mewGameTexts[i].transform.DOScale(1.25f, 0.2f).SetEase(Ease.OutExpo);
                    }
                    else
                    {
                        mewGameTexts[i].transform.DOScale(1f, 0.2f).SetEase(Ease.Linear);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Ignores input once subs has been disposed, or when nothing is highlighted. Otherwise it maps
    /// the current page and index to one event; settings is shared by both pages.
    /// </summary>
    private void Select()
    {
        if (subs.IsDisposed)
            return;

        if (_selectionIndex < 0)
            return;

        if (_pageIndex == 0)
        {
            switch (_selectionIndex)
            {
                case 0:
                    if (OnNormalNewGameSelect != null)
                        OnNormalNewGameSelect();
                    break;

                case 1:
                    if (OnNormalContinueSelect != null)
                        OnNormalContinueSelect();
                    break;

                case 2:
                    if (OnSettingsSelect != null)
                        OnSettingsSelect();
                    break;
            }
        }

        if (_pageIndex == 1)
        {
            switch (_selectionIndex)
            {
                case 0:
                    if (OnMewNewGameSelect != null)
                        OnMewNewGameSelect();
                    break;

                case 1:
                    if (OnMewContinueSelect != null)
                        OnMewContinueSelect();
                    break;

                case 2:
                    if (OnSettingsSelect != null)
                        OnSettingsSelect();
                    break;
            }
        }
    }

    /// <summary>
    /// Entry i of the list maps to selection index i, so both page lists share the same 0 to 2
    /// meaning. The index is passed as subscription state instead of being captured by the lambda.
    /// </summary>
    private void SetupPointerEvents(List<TextMeshProUGUI> pageTexts)
    {
        for (int i = 0; i < pageTexts.Count; i++)
        {
            var txt = pageTexts[i];

            txt.OnPointerEnterAsObservable()
            .SubscribeWithState(i, (PointerEventData e, int txtIndex) =>
            {
                UpdateSelection(txtIndex);
            })
            .AddTo(subs);

            // Leaving any entry clears the highlight, so a click only selects while the pointer is
            // over an entry.
            txt.OnPointerExitAsObservable()
            .SubscribeWithState(i, (PointerEventData e, int txtIndex) =>
            {
                UpdateSelection(-1);
            })
            .AddTo(subs);

            // Pressing shrinks the entry to 0.9 and releasing restores it, as instant press
            // feedback separate from the selection tweens.
            txt.OnPointerDownAsObservable()
            .SubscribeWithState2(i, txt, (PointerEventData e, int txtIndex, TextMeshProUGUI t) =>
            {
                t.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
            })
            .AddTo(subs);

            txt.OnPointerUpAsObservable()
            .SubscribeWithState2(i, txt, (PointerEventData e, int txtIndex, TextMeshProUGUI t) =>
            {
                t.transform.localScale = Vector3.one;
            })
            .AddTo(subs);

            txt.OnPointerClickAsObservable()
            .Subscribe(e =>
            {
                Select();
            })
            .AddTo(subs);
        }
    }

    /// <summary>
    /// Left and right step through the three entries, skip a disabled continue, and wrap around the
    /// ends by also asking for a page turn.
    /// </summary>
    public void HandlePlayerAction(PlayerAction a)
    {
        int selectionIndex = Game.instance.input.HasController.Value ? 0 : -1;

        switch (a.type)
        {
            case PlayerAction.ActionType.UI_LEFT:

                // For example, moving left from settings (2) to continue (1) with no save goes on
                // to 0. With nothing highlighted (-1) the result is -2, and neither branch below
                // acts.
                selectionIndex = _selectionIndex - 1;

                if (selectionIndex == 1)
                {
                    if (_pageIndex == 0 && !Game.instance.saveManager.HasSavedGame())
                        selectionIndex = 0;

                    if (_pageIndex == 1 && !Game.instance.saveManager.HasSavedMewGame())
                        selectionIndex = 0;
                }

                // Moving left past new game wraps to settings and requests a page turn. If mew is
                // locked, the page-turn handler does nothing, so the selection just wraps on the
                // same page.
                if (selectionIndex == -1)
                {
                    selectionIndex = 2;
                    UpdateSelection(selectionIndex);
                    Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.UI_PAGE_LEFT });
                }
                else if (selectionIndex >= 0)
                {
                    UpdateSelection(selectionIndex);
                    Game.instance.audioManager.PlayButtonPress();
                }
                break;

            case PlayerAction.ActionType.UI_RIGHT:

                // Moving right from -1 highlights new game. From new game with continue disabled
                // it jumps to 2, and from settings (3) it wraps to 0 and turns the page.
                selectionIndex = _selectionIndex + 1;

                if (selectionIndex == 1)
                {
                    if (_pageIndex == 0 && !Game.instance.saveManager.HasSavedGame())
                        selectionIndex = 2;

                    if (_pageIndex == 1 && !Game.instance.saveManager.HasSavedMewGame())
                        selectionIndex = 2;
                }

                if (selectionIndex == 3)
                {
                    selectionIndex = 0;
                    UpdateSelection(selectionIndex);
                    Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.UI_PAGE_RIGHT });
                }
                else if (selectionIndex < 3)
                {
                    UpdateSelection(selectionIndex);
                    Game.instance.audioManager.PlayButtonPress();
                }
                break;

            case PlayerAction.ActionType.UI_NEXT:
                Select();
                break;

            // With only two pages, both page-left and page-right toggle the page index. They
            // differ only in their scroll direction and in which page's continue check they apply.
            case PlayerAction.ActionType.UI_PAGE_LEFT:

                if (Game.instance.gameData.mew.isUnlocked.Value)
                {
                    _pageIndex = 1 - _pageIndex;

                    // When landing on a page whose continue entry is disabled, the selection
                    // moves from continue to new game.
                    if (_pageIndex == 1 && _selectionIndex == 1 && !Game.instance.saveManager.HasSavedMewGame())
                        _selectionIndex = 0;

                    ScrollLeft();

                    // The index usually hasn't changed here, so this redraws without the select
                    // sound.
                    UpdateSelection(_selectionIndex);

                    Game.instance.audioManager.PlayButtonPress();
                }

                break;

            case PlayerAction.ActionType.UI_PAGE_RIGHT:

                if (Game.instance.gameData.mew.isUnlocked.Value)
                {
                    _pageIndex = 1 - _pageIndex;

                    if (_pageIndex == 0 && _selectionIndex == 1 && !Game.instance.saveManager.HasSavedGame())
                        _selectionIndex = 0;

                    ScrollRight();

                    UpdateSelection(_selectionIndex);

                    Game.instance.audioManager.PlayButtonPress();
                }

                break;
        }
    }

    /// <summary>
    /// Runs after _pageIndex has been toggled. The arriving page sits at 0, the page being left is
    /// placed 870 to the left, and the content is reset to -850 before sliding.
    /// </summary>
    private void ScrollLeft()
    {
        scrollRectContentTransform.anchoredPosition = new Vector2(-850f, 0f);

        if (_pageIndex == 0)
        {
            normalRectTransform.anchoredPosition = new Vector2(-870f, 0f);
            mewRectTransform.anchoredPosition = new Vector2(0f, 0f);
        }

        if (_pageIndex == 1)
        {
            normalRectTransform.anchoredPosition = new Vector2(0f, 0f);
            mewRectTransform.anchoredPosition = new Vector2(-870f, 0f);
        }

        // Killing the running scroll first keeps rapid page turns from stacking tweens. A killed
        // tween doesn't run its OnComplete, so OnMenuChange fires once per scroll that actually
        // finishes.
        scrollRectContentTransform.DOKill();
        scrollRectContentTransform.DOLocalMoveX(20f, 0.25f, false)
        .OnComplete(() =>
        {
            if (OnMenuChange != null)
                OnMenuChange();
        });
    }

    /// <summary>
    /// Same setup as ScrollLeft, but the page being left is placed 870 to the right and the content
    /// slides the other way.
    /// </summary>
    private void ScrollRight()
    {
        scrollRectContentTransform.anchoredPosition = new Vector2(-850f, 0f);

        if (_pageIndex == 0)
        {
            normalRectTransform.anchoredPosition = new Vector2(870f, 0f);
            mewRectTransform.anchoredPosition = new Vector2(0f, 0f);
        }

        if (_pageIndex == 1)
        {
            normalRectTransform.anchoredPosition = new Vector2(0f, 0f);
            mewRectTransform.anchoredPosition = new Vector2(870f, 0f);
        }

        scrollRectContentTransform.DOKill();
        scrollRectContentTransform.DOLocalMoveX(-1720f, 0.25f, false)
        .OnComplete(() =>
        {
            if (OnMenuChange != null)
                OnMenuChange();
        });
    }

    private void LeftArrow_OnButtonPress()
    {
        Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.UI_PAGE_LEFT });
    }

    private void RightArrow_OnButtonPress()
    {
        Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.UI_PAGE_RIGHT });
    }

    /// <summary>
    /// Jumps straight to a page without animation, the unlock check or a menu-change event. The
    /// active page is put at 0, the other at 870, and the paw and notification alphas are set
    /// immediately.
    /// </summary>
    public void SetPageIndex(int index)
    {
        _pageIndex = index;

        scrollRectContentTransform.anchoredPosition = new Vector2(-850f, 0f);

        if (_pageIndex == 0)
        {
            normalRectTransform.anchoredPosition = new Vector2(0f, 0f);
            mewRectTransform.anchoredPosition = new Vector2(870f, 0f);

            paw.SetAlpha(0f);
            mewGameNotifCanvasGroup.alpha = 1f;
        }

        if (_pageIndex == 1)
        {
            normalRectTransform.anchoredPosition = new Vector2(870f, 0f);
            mewRectTransform.anchoredPosition = new Vector2(0f, 0f);

            paw.SetAlpha(1f);
            mewGameNotifCanvasGroup.alpha = 0f;
        }

        UpdateMenu();
    }
}

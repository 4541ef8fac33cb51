using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

/// <summary>
/// The touch title menu. Each page has 0 new game, 1 continue and 2 settings, and a tap on an entry
/// selects it. The arrows publish page actions, which turn to the other page once the mew mode is
/// unlocked; the pages sit side by side in the scrolled content.
/// </summary>
public class Title_Menu_Mobile : TitleMenuBase {
	const float PageWidth = 870f;

	public event Action OnNormalNewGameSelect;
	public event Action OnNormalContinueSelect;
	public event Action OnMewNewGameSelect;
	public event Action OnMewContinueSelect;
	public event Action OnSettingsSelect;
	public event Action OnMenuChange;

	public void Init() {
		normalRectTransform.anchoredPosition = Vector2.zero;
		mewRectTransform.anchoredPosition = new Vector2(PageWidth, 0f);
		SetupPointerEvents(texts, 0);
		SetupPointerEvents(mewGameTexts, 1);

		leftArrow.OnButtonPress += () => Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.UI_PAGE_LEFT });
		rightArrow.OnButtonPress += () => Game.gameStream.Publish(new PlayerAction { type = PlayerAction.ActionType.UI_PAGE_RIGHT });

		// With two pages, either direction turns to the other one.
		Game.gameStream.EventsOfType<PlayerAction>()
			.Where(a => (a.type == PlayerAction.ActionType.UI_PAGE_LEFT || a.type == PlayerAction.ActionType.UI_PAGE_RIGHT) && Game.instance.gameData.mew.isUnlocked.Value)
			.Subscribe(a => {
				_pageIndex = 1 - _pageIndex;
				scrollRectContentTransform.DOKill();
				scrollRectContentTransform.DOLocalMoveX(-PageWidth * _pageIndex, 0.25f, false).OnComplete(() => {
					if(OnMenuChange != null) {
						OnMenuChange();
					}
				});
				UpdateMenu();
				Game.instance.audioManager.PlayButtonPress();
			})
			.AddTo(subs);

		Game.instance.gameData.mew.isUnlocked.Subscribe(v => {
			leftArrow.gameObject.SetActive(v);
			rightArrow.gameObject.SetActive(v);
			mewRectTransform.gameObject.SetActive(v);
			// Bound texts refresh, so new game shows its " +" once the mew mode is unlocked.
			LocalizationManager.instance.UpdateStrings();
		})
		.AddTo(subs);

		SetPageIndex(0);
	}

	public void SetPageIndex(int index) {
		_pageIndex = index;
		scrollRectContentTransform.localPosition = new Vector3(-PageWidth * _pageIndex, 0f, 0f);
		UpdateMenu();
	}

	/// <summary>
	/// Continue is grey on a page with no save to continue.
	/// </summary>
	public void UpdateMenu() {
		ColorTexts(texts, Game.instance.saveManager.HasSavedGame(), Game.instance.staticGameData.values.typography.lightBrownTextColor);
		ColorTexts(mewGameTexts, Game.instance.saveManager.HasSavedMewGame(), Color.white);
	}

	void ColorTexts(List<TextMeshProUGUI> pageTexts, bool hasSave, Color color) {
		for(int i = 0; i < pageTexts.Count; i++) {
			pageTexts[i].color = (i == 1 && !hasSave) ? Color.gray : color;
		}
	}

	void SetupPointerEvents(List<TextMeshProUGUI> pageTexts, int page) {
		for(int i = 0; i < pageTexts.Count; i++) {
			int index = i;
			pageTexts[i].OnPointerClickAsObservable().Subscribe(e => Select(page, index)).AddTo(subs);
		}
	}

	void Select(int page, int index) {
		Action[] actions = page == 0
			? new Action[] { OnNormalNewGameSelect, OnNormalContinueSelect, OnSettingsSelect }
			: new Action[] { OnMewNewGameSelect, OnMewContinueSelect, OnSettingsSelect };
		if(actions[index] != null) {
			actions[index]();
		}
	}
}

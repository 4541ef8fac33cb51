/*
 * Shows the end-of-demo menu with two text options driven by pointer input. Start puts the two
 * texts in a list whose positions serve as selection indices, then wires hover to highlighting and
 * press/release to choosing. UpdateSelection restyles every entry on each call, and Select acts on
 * the chosen index, with the started flag keeping the return to the title scene from running
 * twice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UniRx;
using UniRx.Triggers;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class DemoEnd : MonoBehaviour {
	[SerializeField]
	UnityEngine.UI.Image		title;
	[SerializeField]
	TextMeshProUGUI buyNowText;
	[SerializeField]
	TextMeshProUGUI returnToTitleText;

	bool started = false;

	/// <summary>
	/// -1 means nothing is highlighted; Select ignores that value and UpdateSelection gives no
	/// entry the gold style.
	/// </summary>
	int selectionIndex = -1;
	IList<TextMeshProUGUI> 		texts = new List<TextMeshProUGUI>();

	/// <summary>
	/// Holds the hover, exit and press subscriptions made in Start.
	/// </summary>
	CompositeDisposable subs = new CompositeDisposable();

	void Awake() {
		this.title.sprite = LocalizationManager.instance.GetTitleSprite(LocalizationManager.instance.currentLanguage);
	}

	// Use this for initialization
	void Start () {
		this.texts.Add(this.buyNowText);
		this.texts.Add(this.returnToTitleText);

		// Configure text input
		for (int i = 0; i < this.texts.Count; i++) {
			TextMeshProUGUI text = this.texts[i];

			// The loop index is passed as subscription state rather than captured, because a
			// lambda capturing the for variable would see its final value, 2, in every handler.
			text.OnPointerEnterAsObservable().SubscribeWithState(i, (e, idx) => {
				this.UpdateSelection(idx);
			}).AddTo(this.subs);

			text.OnPointerExitAsObservable().SubscribeWithState(i, (e, idx) => {
				// Setting -1 before the call means UpdateSelection sees no change, so leaving an
				// entry plays no select sound and only resets every entry to its base look.
				this.selectionIndex = -1;
				this.UpdateSelection(this.selectionIndex);
			}).AddTo(this.subs);

			text.OnPointerDownAsObservable().SubscribeWithState2(i, text, (e, idx, txt) => {
				txt.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);

				// A press shrinks the text to 0.9; the next pointer-up before the scene change
				// starts restores its scale and selects.
				txt.OnPointerUpAsObservable().Where(_ => !this.started).Take(1).Subscribe(e2 => {
					txt.transform.localScale = Vector3.one;
					this.Select();
				});
			}).AddTo(this.subs);
		}

		this.UpdateSelection(this.selectionIndex);

		Game.instance.audioManager.PlayMusic(SoundEffect.VictoryMusic);
	}

	/// <summary>
	/// Plays the select sound only when the index changes, then gives every entry the light brown
	/// color and scale 1.0; the selected one gets gold and scale 1.25 instead. For example, index 1
	/// leaves buy-now at 1.0 and grows return-to-title to 1.25 over 0.2 seconds.
	/// </summary>
	private void UpdateSelection(int index) {
		if (this.selectionIndex != index) {
			this.selectionIndex = index;
			Game.instance.audioManager.PlayButtonSelect();
		}

		for (int i = 0; i < this.texts.Count; i++) {
			this.texts[i].color = Game.instance.staticGameData.values.typography.lightBrownTextColor;
			if (i == this.selectionIndex) {
				this.texts[i].color = Game.instance.staticGameData.values.typography.goldTextColor;
				this.texts[i].transform.DOScale(1.25f, 0.2f).SetEase(Ease.OutExpo);
			}
			else {
				this.texts[i].transform.DOScale(1.0f, 0.2f).SetEase(Ease.Linear);
			}
		}
	}

	private void Select() {
		if (this.started) { return; }
		if (this.selectionIndex < 0) { return; }

		if (this.texts[this.selectionIndex] == this.buyNowText) {
		}
		else if (this.texts[this.selectionIndex] == this.returnToTitleText) {
			// Set before the scene change so further releases return early.
			this.started = true;

			Game.instance.Reset();
			// Reset runs at once, while LateReset waits for the progress callback to report at
			// least 0.9.
			Game.instance.sceneManager.ChangeScene("Title", null, o => {
				if (o >= 0.9f) {
					Game.instance.LateReset(false);
				}
			});
		}
	}

	public void OnTitleAppeared() {}
}

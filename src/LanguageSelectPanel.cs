/*
 * Builds one button on Awake for each code in LocalizationManager's supported list, giving it that
 * language's sprite, and turns a press into OnLanguageSelected with that code. A pressed button is
 * mapped back to its code through its position in m_Buttons. The close button hides the panel, and
 * ShowCloseButton decides whether it is offered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Offers one LanguageSelectButton per supported language, in LocalizationManager's order, and
/// raises OnLanguageSelected with the chosen code; applying it is left to the listener.
/// </summary>
public class LanguageSelectPanel : MonoBehaviour {
	public event Action<string> OnLanguageSelected;

	[SerializeField] GameObject m_ButtonPrefab = null;
	[SerializeField] Transform m_ButtonContainer = null;
	[SerializeField] IconButton m_CloseButton = null;

	List<LanguageSelectButton> m_Buttons = new List<LanguageSelectButton>();

	void Awake() {
		List<string> codes = LocalizationManager.instance.SupportedLanguages;
		for(int i = 0; i < codes.Count; i++) {
			LanguageSelectButton button = Instantiate(m_ButtonPrefab, m_ButtonContainer).GetComponent<LanguageSelectButton>();
			button.SetCountrySprite(LocalizationManager.instance.GetLanguageSprite(codes[i]));
			button.OnButtonPress += Button_OnButtonPress;
			m_Buttons.Add(button);
		}

		m_CloseButton.OnButtonPress += Hide;
	}

	void Button_OnButtonPress(LanguageSelectButton button) {
		if(OnLanguageSelected != null) {
			// A button's index in m_Buttons equals its code's index in SupportedLanguages, because
			// Awake filled both in the same order.
			OnLanguageSelected(LocalizationManager.instance.SupportedLanguages[m_Buttons.IndexOf(button)]);
		}
	}

	public void Show() {
		gameObject.SetActive(true);
	}

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void ShowCloseButton(bool show) {
		m_CloseButton.gameObject.SetActive(show);
	}
}
